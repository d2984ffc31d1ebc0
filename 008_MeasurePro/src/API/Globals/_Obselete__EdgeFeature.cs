/*
 * Models an edge-type measurement feature, with a centre, normal, edge type, height, width and an
 * optional list of edge points, plus a NurbsFeature subclass that carries its own point list. Each
 * constructor runs Initialize to reset every field and only then assigns its arguments. Display
 * and export methods read from the feature converted into the active coordinate frame by
 * ConvertToCoordNew and format lengths through UnitsConverter. ConvertToFrame and ConvertToCoord
 * instead act on this feature's own points and vectors. Most methods catch and log exceptions
 * instead of throwing, so a failure can leave the object partly updated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeasurePro.ResourceConverters;
using MeasurePro.Utilities.ErrorHandle;

namespace API.Globals
{
    /// <summary>
    /// Height and Width satisfy IHasHeight and IHasWidth, and their setters are private, so only
    /// the constructors and UpdateFeature can change them.
    /// </summary>
    [Serializable]
    public class EdgeFeature : APIFeatureBase, IHasHeight, IHasWidth
    {
        /// <summary>
        /// Null after Initialize until a constructor, UpdateFeature or SetCenter sets it;
        /// AllToStringCollection returns an empty list while it is null.
        /// </summary>
        public Point3D Center { get; private set; }
        /// <summary>
        /// Reset to EdgeFeatureType.None by Initialize; unlike Height and Width it has a public
        /// setter.
        /// </summary>
        public EdgeFeatureType EdgeFeatureType { get; set; }
        /// <summary>
        /// Zero after Initialize; AllToString writes it as the last field, after Width.
        /// </summary>
        public double Height { get; private set; }
        public double Width { get; private set; }
        /// <summary>
        /// Null after Initialize; filled from flat coordinate arrays by the
        /// UpdatePointsUsedForFitt… methods or from a list by NurbsFeature, and walked point by
        /// point by ConvertToFrame and ConvertToCoord.
        /// </summary>
        public List<Point3D> EdgePoints { get; set; }

        /// <summary>
        /// Leaves every field in the Initialize state: null centre, normal and points, type None,
        /// zero sizes.
        /// </summary>
        public EdgeFeature()
        {
            try
            {
                Initialize();
            }
            catch (Exception e)
            {
                log4net.ILog logger = LogError.logger;
                logger.Error("Exception Message: " + e.Message);
                logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// The base constructor takes the details first, then Initialize clears the geometry fields
        /// of this class.
        /// </summary>
        public EdgeFeature(FeatureDetails featureDetails)
            : base(featureDetails)
        {
            try
            {
                Initialize();
            }
            catch (Exception e)
            {
                log4net.ILog logger = LogError.logger;
                logger.Error("Exception Message: " + e.Message);
                logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// The type is assigned after Initialize because Initialize resets it to None.
        /// </summary>
        public EdgeFeature(FeatureDetails featureDetails, EdgeFeatureType edgeFeatureType)
        : base(featureDetails)
        {
            try
            {
                // Must stay before the assignment below, or the reset would wipe the given type.
                Initialize();
                EdgeFeatureType = edgeFeatureType;
            }
            catch (Exception e)
            {
                log4net.ILog logger = LogError.logger;
                logger.Error("Exception Message: " + e.Message);
                logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Initialize runs before the assignments so its resets cannot overwrite the arguments;
        /// centre and normal are stored as the results of Copy rather than the caller's objects. If
        /// an assignment throws, it is logged and the later fields keep their reset values.
        /// </summary>
        public EdgeFeature(FeatureDetails featureDetails, Point3D center, SpatialVector3d normal, EdgeFeatureType edgeFeature, double height, double width)
            : base(featureDetails)
        {
            try
            {
                Initialize();
                this.Center = center.Copy();
                this.EdgeFeatureType = edgeFeature;
                this.Height = height;
                this.Width = width;
                this.Normal = normal.Copy();
            }
            catch (Exception e)
            {
                log4net.ILog logger = LogError.logger;
                logger.Error("Exception Message: " + e.Message);
                logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Same assignments as the constructor above, but the base is built without FeatureDetails.
        /// </summary>
        public EdgeFeature(Point3D center, SpatialVector3d normal, EdgeFeatureType edgeFeature, double height, double width)
            : base()
        {
            try
            {
                Initialize();
                this.Center = center.Copy();
                this.EdgeFeatureType = edgeFeature;
                this.Height = height;
                this.Width = width;
                this.Normal = normal.Copy();
            }
            catch (Exception e)
            {
                log4net.ILog logger = LogError.logger;
                logger.Error("Exception Message: " + e.Message);
                logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Resets Normal, Center, type, sizes and EdgePoints, then sets up the annotation flags
        /// that AllToAnnotationString reads; Axis is not touched here.
        /// </summary>
        private void Initialize()
        {
            try
            {
                Normal = null;
                Center = null;
                EdgeFeatureType = EdgeFeatureType.None;
                Height = 0;
                Width = 0;
                EdgePoints = null;
                InitializeAnnotationFields();
            }
            catch (Exception e)
            {
                log4net.ILog logger = LogError.logger;
                logger.Error("Exception Message: " + e.Message);
                logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Reassigns all five values in order without calling Initialize, so EdgePoints are kept.
        /// If Copy of the centre throws, nothing changes; if Copy of the normal throws, centre,
        /// type and sizes are already replaced while Normal stays as it was.
        /// </summary>
        public void UpdateFeature(Point3D center, SpatialVector3d normal, EdgeFeatureType edgeFeature, double height, double width)
        {
            try
            {
                this.Center = center.Copy();
                this.EdgeFeatureType = edgeFeature;
                this.Height = height;
                this.Width = width;
                this.Normal = normal.Copy();
            }
            catch (Exception e)
            {
                log4net.ILog logger = LogError.logger;
                logger.Error("Exception Message: " + e.Message);
                logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Same as the overload above except that EdgeFeatureType keeps its current value.
        /// </summary>
        public void UpdateFeature(Point3D center, SpatialVector3d normal, double height, double width)
        {
            try
            {
                this.Center = center.Copy();
                this.Height = height;
                this.Width = width;
                this.Normal = normal.Copy();
            }
            catch (Exception e)
            {
                log4net.ILog logger = LogError.logger;
                logger.Error("Exception Message: " + e.Message);
                logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Builds one delimited row: name, centre X/Y/Z, normal X/Y/Z, width, height. On any
        /// exception the logged error leaves ret as an empty string.
        /// </summary>
        public override string AllToString(string delimiter)
        {
            var ret = string.Empty;
            try
            {
                // All values below are read from temp, the feature expressed in the active
                // coordinate frame; the cast assumes ConvertToCoordNew returns an EdgeFeature.
                var temp = (EdgeFeature)ConvertToCoordNew(MeasurePro.Models.TreeModel.ActiveCoordinateFrame);
                string normal = "";
                // The null test is on this feature's Normal, but the formatted values come from
                // temp.Normal.
                if (Normal != null)
                {

                    // The format string is "F" plus the display precision, so with precision 3 a
                    // normal X of 0.5 is written as 0.500.
                    normal = delimiter + temp.Normal.X.ToString("F" + MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.DisplayPrecision) + delimiter +
                        temp.Normal.Y.ToString("F" + MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.DisplayPrecision) + delimiter +
                        temp.Normal.Z.ToString("F" + MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.DisplayPrecision);
                }
                else
                {
                    // With no normal, three literal zeros are written without the precision
                    // format, e.g. ",0,0,0" for a comma delimiter.
                    normal = delimiter + 0 + delimiter + 0 + delimiter + 0;
                }

                // Width comes before Height in the row, the reverse of the constructor argument
                // order.
                ret = FeatureDetails.FeatureName + delimiter +
                    UnitsConverter.ConvertToSelectedLengthUnitAndToString(temp.Center.X) + delimiter +
                    UnitsConverter.ConvertToSelectedLengthUnitAndToString(temp.Center.Y) + delimiter +
                    UnitsConverter.ConvertToSelectedLengthUnitAndToString(temp.Center.Z) + normal +
                     delimiter + UnitsConverter.ConvertToSelectedLengthUnitAndToString(temp.Width)
                     + delimiter + UnitsConverter.ConvertToSelectedLengthUnitAndToString(temp.Height);
            }
            catch (Exception e)
            {
                log4net.ILog logger = LogError.logger;
                logger.Error("Exception Message: " + e.Message);
                logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Returns the centre coordinates in the active frame as labelled lines, plus an RMS line
        /// for measured features only.
        /// </summary>
        public override System.Collections.ObjectModel.ObservableCollection<string> AllToStringCollection()
        {
            System.Collections.ObjectModel.ObservableCollection<string> list = new System.Collections.ObjectModel.ObservableCollection<string>();
            try
            {
                // Without a centre there is nothing to list, so the empty collection is returned
                // before any frame conversion.
                if (Center == null)
                    return list;
                var temp = (EdgeFeature)ConvertToCoordNew(MeasurePro.Models.TreeModel.ActiveCoordinateFrame);
                list.Add(MeasurePro.Properties.Resources.Center + " X: " + UnitsConverter.ConvertToSelectedLengthUnitAndToString(temp.Center.X));
                list.Add(MeasurePro.Properties.Resources.Center + " Y: " + UnitsConverter.ConvertToSelectedLengthUnitAndToString(temp.Center.Y));
                list.Add(MeasurePro.Properties.Resources.Center + " Z: " + UnitsConverter.ConvertToSelectedLengthUnitAndToString(temp.Center.Z));

                // Nominal features have no fit, so the RMS line is added only when the details
                // mark this feature as Measured.
                if (this.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                    list.Add(MeasurePro.Properties.Resources.ReportRMS + ": " + UnitsConverter.ConvertToSelectedLengthUnitAndToString(FeatureDetails.RMS));
            }
            catch (Exception e)
            {
                log4net.ILog logger = LogError.logger;
                logger.Error("Exception Message: " + e.Message);
                logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return list;

        }

        /// <summary>
        /// Lists body and air temperature, air pressure and humidity from the first WeatherData
        /// entry only, then the creation time; with no weather data only the time line is present.
        /// </summary>
        public override System.Collections.ObjectModel.ObservableCollection<string> CollectionInfoToString()
        {
            System.Collections.ObjectModel.ObservableCollection<string> additionalItemList = new System.Collections.ObjectModel.ObservableCollection<string>();
            try
            {
                if (WeatherData.Count != 0)
                {
                    additionalItemList.Add(MeasurePro.Properties.Resources.BodyTemperature + ": " + WeatherData[0].BodyTemperature.ToString("F" + MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.DisplayPrecision));
                    additionalItemList.Add(MeasurePro.Properties.Resources.AirTemperature + ": " + WeatherData[0].AirTemperature.ToString("F" + MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.DisplayPrecision));
                    additionalItemList.Add(MeasurePro.Properties.Resources.DialogueAirPressure + ": " + WeatherData[0].AirPressure.ToString("F" + MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.DisplayPrecision));
                    additionalItemList.Add(MeasurePro.Properties.Resources.AirHumidity + ": " + WeatherData[0].AirHumdity.ToString("F" + MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.DisplayPrecision));
                }
                // A culture is built from the current culture's IETF tag and used to format
                // CreationTime.
                var culture = new System.Globalization.CultureInfo(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag);
                additionalItemList.Add(MeasurePro.Properties.Resources.ReportCreationTime + ": " + CreationTime.ToString(culture));
            }
            catch (Exception e)
            {
                log4net.ILog logger = LogError.logger;
                logger.Error("Exception Message: " + e.Message);
                logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return additionalItemList;

        }

        /// <summary>
        /// Yields one formatted length when a radial offset is recorded; an offset of exactly zero
        /// gives an empty list.
        /// </summary>
        public override System.Collections.ObjectModel.ObservableCollection<string> RadialOffsetInfoToString()
        {
            System.Collections.ObjectModel.ObservableCollection<string> additionalItemList = new System.Collections.ObjectModel.ObservableCollection<string>();
            try
            {
                if (FeatureProperties.Offsets.RadialOffset == 0)
                    return additionalItemList;
                additionalItemList.Add(UnitsConverter.ConvertToSelectedLengthUnitAndToString(FeatureProperties.Offsets.RadialOffset));
            }
            catch (Exception e)
            {
                log4net.ILog logger = LogError.logger;
                logger.Error("Exception Message: " + e.Message);
                logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return additionalItemList;
        }

        /// <summary>
        /// Planar offsets are never listed for this feature, even after ApplyPlanarOffset records
        /// one.
        /// </summary>
        public override System.Collections.ObjectModel.ObservableCollection<string> PlanarOffsetInfoToString()
        {
            return new System.Collections.ObjectModel.ObservableCollection<string>();
        }

        /// <summary>
        /// No report rows are produced, so callers get an empty list rather than null.
        /// </summary>
        public override List<(string, ReportItemProperty, string, string, string)> GenerateReportDetails()
        {
            return new List<(string, ReportItemProperty, string, string, string)>();
        }

        /// <summary>
        /// Returns null, not an empty dictionary, so callers must test for null before reading
        /// properties.
        /// </summary>
        public override Dictionary<ReportItemProperty, List<double>> GenerateGeometryControlProperties()
        {
            return null;
        }

        /// <summary>
        /// Collects (property, axis label, measured value, nominal value) tuples for the centre and
        /// hands them to the visualisation code for the given segment key.
        /// </summary>
        public override void AllToAnnotationString(HPS.SegmentKey keyToInsert, bool updateLocation = true)
        {
            try
            {
                // Ensures the flag dictionary exists before ContainsKey below reads it.
                if (AnnotationFields == null)
                    InitializeAnnotationFields();

                var values = new List<(ReportItemProperty, string, double, double)>();
                var temp = (EdgeFeature)ConvertToCoordNew(MeasurePro.Models.TreeModel.ActiveCoordinateFrame);
                // Only the first corresponding feature is used as the nominal, converted into the
                // active frame and cast to EdgeFeature; a different type makes the cast throw,
                // which is logged and no annotation is set.
                var nominal = CorrespondingNominalOrMeasuredFeatures.Count > 0 ? (EdgeFeature)CorrespondingNominalOrMeasuredFeatures.First().Value.ConvertToCoordNew(MeasurePro.Models.TreeModel.ActiveCoordinateFrame) : null;
                // Null when there is no corresponding feature; each missing nominal coordinate is
                // then reported as 0.
                var nominalCenter = nominal?.GetCenter();
                // A missing key counts as disabled; when disabled, SetFeatureAnnotation is still
                // called, with an empty value list.
                if (AnnotationFields.ContainsKey(ReportItemProperty.Center) && AnnotationFields[ReportItemProperty.Center])
                {
                    values.AddRange(new List<(ReportItemProperty, string, double, double)>
                    {
                        (ReportItemProperty.Center, "X", temp.Center.X, nominalCenter != null ? nominalCenter.X : 0),
                        (ReportItemProperty.Center, "Y", temp.Center.Y, nominalCenter != null ? nominalCenter.Y : 0),
                        (ReportItemProperty.Center, "Z", temp.Center.Z, nominalCenter != null ? nominalCenter.Z : 0)
                    });
                }

                MeasurePro.Hoops.VisualizeUtilities.SetFeatureAnnotation(keyToInsert, this, values, updateLocation);
            }
            catch (Exception e)
            {
                log4net.ILog logger = LogError.logger;
                logger.Error("Exception Message: " + e.Message);
                logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Returns the stored Center object itself, whereas GetNormal and GetAxis return the result
        /// of Copy.
        /// </summary>
        public override Point3D GetCenter()
        {
            return Center;
        }

        public override SpatialVector3d GetNormal()
        {
            return Normal.Copy();
        }

        public override Vector3D GetAxis()
        {
            return Axis.Copy();
        }

        /// <summary>
        /// Stores the given point directly, without the Copy used by the constructors and
        /// UpdateFeature.
        /// </summary>
        public override void SetCenter(Point3D p)
        {
            try
            {
                Center = p;
            }
            catch (Exception e)
            {
                log4net.ILog logger = LogError.logger;
                logger.Error("Exception Message: " + e.Message);
                logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Stores the given vector directly, without Copy.
        /// </summary>
        public override void SetAxis(Vector3D a)
        {
            try
            {
                Axis = a;
            }
            catch (Exception e)
            {
                log4net.ILog logger = LogError.logger;
                logger.Error("Exception Message: " + e.Message);
                logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Stores the given normal directly, without Copy.
        /// </summary>
        public override void SetNormal(SpatialVector3d n)
        {
            try
            {
                Normal = n;
            }
            catch (Exception e)
            {
                log4net.ILog logger = LogError.logger;
                logger.Error("Exception Message: " + e.Message);
                logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Reads a flat x, y, z array, e.g. [1,2,3,4,5,6] gives points (1,2,3) and (4,5,6). With a
        /// length of 7, the read at index 7 throws after two points, so EdgePoints keeps those two;
        /// a null array leaves an empty list.
        /// </summary>
        public void UpdatePointsUsedForFittin(double[] doublePoints)
        {
            try
            {
                // Any previous points are discarded before the new ones are added.
                EdgePoints = new List<Point3D>();
                for (int i = 0; i < doublePoints.Length; i = i + 3)
                {
                    EdgePoints.Add(new Point3D(doublePoints[i], doublePoints[i + 1], doublePoints[i + 2]));
                }
            }
            catch (Exception e)
            {
                log4net.ILog logger = LogError.logger;
                logger.Error("Exception Message: " + e.Message);
                logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Same layout and edge cases as the double overload, for float input.
        /// </summary>
        public void UpdatePointsUsedForFitting(float[] doublePoints)
        {
            try
            {
                EdgePoints = new List<Point3D>();
                for (int i = 0; i < doublePoints.Length; i = i + 3)
                {
                    EdgePoints.Add(new Point3D(doublePoints[i], doublePoints[i + 1], doublePoints[i + 2]));
                }
            }
            catch (Exception e)
            {
                log4net.ILog logger = LogError.logger;
                logger.Error("Exception Message: " + e.Message);
                logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Moves the points and centre in place with ConvertToFrame, while Normal and Axis go
        /// through RotateToThisFrame. Returns true only when no step threw; on failure, items
        /// handled earlier stay converted.
        /// </summary>
        public override bool ConvertToFrame(AlignmentFrame alignmentFrame)
        {
            var ret = false;
            try
            {
                // Null members are skipped, so a feature that has only some of its geometry can
                // still be converted.
                if (EdgePoints != null)
                    for (var i = 0; i < EdgePoints.Count; i++)
                        EdgePoints[i].ConvertToFrame(alignmentFrame);
                if (Center != null)
                    Center.ConvertToFrame(alignmentFrame);
                if (Normal != null)
                    Normal.RotateToThisFrame(alignmentFrame);

                if (Axis != null)
                    Axis.RotateToThisFrame(alignmentFrame);

                ret = true;
            }
            catch (Exception e)
            {
                log4net.ILog logger = LogError.logger;
                logger.Error("Exception Message: " + e.Message);
                logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Records the frame's display name first, then converts each non-null point and vector in
        /// place; Height and Width are left unchanged, and failures are only logged.
        /// </summary>
        public override void ConvertToCoord(CoordinateFrame coordinateFrame)
        {
            try
            {
                CoordinateFrameName = coordinateFrame.DisplayName;
                if (EdgePoints != null)
                    for (var i = 0; i < EdgePoints.Count; i++)
                        EdgePoints[i].ConvertToCoord(coordinateFrame);
                if (Center != null)
                    Center.ConvertToCoord(coordinateFrame);
                if (Normal != null)
                    Normal.ConvertToCoord(coordinateFrame);

                if (Axis != null)
                    Axis.ConvertToCoord(coordinateFrame);
            }
            catch (Exception e)
            {
                log4net.ILog logger = LogError.logger;
                logger.Error("Exception Message: " + e.Message);
                logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// No distance is defined for this feature: every point gives 0.
        /// </summary>
        public override double DistanceTo(Point3D p)
        {
            return 0;
        }

        /// <summary>
        /// Offsets cannot be reversed here; false is returned and nothing changes.
        /// </summary>
        public override bool ReverseRadialOffset(bool direction)
        {
            return false;
        }

        public override bool ReversePlanarOffset(bool direction)
        {
            return false;
        }
        /// <summary>
        /// Only stores the offset in FeatureProperties when updateOffset is true, where
        /// RadialOffsetInfoToString reads it; the geometry and the reverse flag are not used.
        /// </summary>
        public override void ApplyRadialOffset(double offset, bool reverse, bool updateOffset = true)
        {
            try
            {
                if (updateOffset) FeatureProperties.UpdateRadialOffset(offset);
            }
            catch (Exception e)
            {
                log4net.ILog logger = LogError.logger;
                logger.Error("Exception Message: " + e.Message);
                logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

        }
        /// <summary>
        /// Stores the planar offset only when UpdateOffset is true; the geometry is not moved.
        /// </summary>
        public override void ApplyPlanarOffset(double offset, bool reverse, bool UpdateOffset = true)
        {
            try
            {
                if (UpdateOffset) FeatureProperties.UpdatePlanarOffset(offset);
            }
            catch (Exception e)
            {
                log4net.ILog logger = LogError.logger;
                logger.Error("Exception Message: " + e.Message);
                logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

        }

        /// <summary>
        /// Feature-to-feature distance is not supported: distance is set to 0 and the
        /// unsupported-operation code is returned unchanged after the int round trip.
        /// </summary>
        public override MPError.ErrorCode DistanceTo(APIFeatureBase p, out double distance)
        {

            var ret = (int)MPError.ErrorCode.MP_OPERATION_NOT_SUPPORTED_ON_THIS_ITEM;
            distance = 0;
            return (MPError.ErrorCode)ret;
        }

        /// <summary>
        /// Mirroring is refused with the same unsupported code, leaving the feature unchanged.
        /// </summary>
        public override MPError.ErrorCode MirrorFeature(Plane3d plane)
        {
            return MPError.ErrorCode.MP_OPERATION_NOT_SUPPORTED_ON_THIS_ITEM;

        }

        /// <summary>
        /// MaxValue signals that the feature has no radius to compare, as for a point.
        /// </summary>
        public override double RadiusDifference(APIFeatureBase featureBase)
        {
            return double.MaxValue;
        }

        /// <summary>
        /// Side of the surface the point lies on, from the sign of DistanceTo: -1 inside, 0 on it (within 1e-6), 1 outside.
        /// </summary>
        internal override int _PointLocation(Point3D p)
        {
            // For EdgeFeature and NurbsFeature DistanceTo returns 0, so d is 0 and every point
            // yields 0.
            double d = DistanceTo(p);
            return Math.Abs(d) < 1e-6 ? 0 : Math.Sign(d);
        }
    }

    /// <summary>
    /// Reuses the base storage, constructors and frame conversion, hides its centre from GetCenter
    /// and reports only RMS in its display list.
    /// </summary>
    [Serializable]
    public class NurbsFeature : EdgeFeature
    {
        /// <summary>
        /// Each constructor below forwards to the matching EdgeFeature constructor, so Initialize
        /// resets run the same way.
        /// </summary>
        public NurbsFeature()
            : base()
        {
        }

        public NurbsFeature(FeatureDetails featureDetails)
            : base(featureDetails)
        {
        }

        public NurbsFeature(FeatureDetails featureDetails, EdgeFeatureType edgeFeature)
        : base(featureDetails, edgeFeature)
        {
        }

        public NurbsFeature(FeatureDetails featureDetails, Point3D center, SpatialVector3d normal, EdgeFeatureType edgeFeature, double height, double width)
            : base(featureDetails, center, normal, edgeFeature, height, width)
        {
        }

        public NurbsFeature(Point3D center, SpatialVector3d normal, EdgeFeatureType edgeFeature, double height, double width)
            : base(center, normal, edgeFeature, height, width)
        {
        }

        /// <summary>
        /// The point list is assigned after the base constructor has run Initialize, which would
        /// otherwise reset EdgePoints to null. ToList makes a new list holding the same Point3D
        /// objects, and a null list makes ToList throw ArgumentNullException out of this
        /// constructor, since no try block surrounds it.
        /// </summary>
        public NurbsFeature(FeatureDetails featureDetails, Point3D center, SpatialVector3d normal, EdgeFeatureType edgeFeature, double height, double width, List<Point3D> nurbsPoint)
            : base(featureDetails, center, normal, edgeFeature, height, width)
        {
            this.EdgePoints = nurbsPoint.ToList();
        }

        /// <summary>
        /// Same as the constructor above, without FeatureDetails.
        /// </summary>
        public NurbsFeature(Point3D center, SpatialVector3d normal, EdgeFeatureType edgeFeature, double height, double width, List<Point3D> nurbsPoint)
            : base(center, normal, edgeFeature, height, width)
        {
            this.EdgePoints = nurbsPoint.ToList();
        }

        /// <summary>
        /// The base part runs first; a null point list then throws inside the try, so centre,
        /// normal, type and sizes are updated while EdgePoints keeps its old value.
        /// </summary>
        public void UpdateFeature(Point3D center, SpatialVector3d normal, EdgeFeatureType edgeFeature, double height, double width, List<Point3D> nurbsPoint)
        {
            try
            {
                base.UpdateFeature(center, normal, edgeFeature, height, width);
                this.EdgePoints = nurbsPoint.ToList();
            }
            catch (Exception e)
            {
                log4net.ILog logger = LogError.logger;
                logger.Error("Exception Message: " + e.Message);
                logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        /// <summary>
        /// Curves contribute an empty string to delimited exports.
        /// </summary>
        public override string AllToString(string delimiter)
        {
            return string.Empty;
        }

        /// <summary>
        /// Lists only the RMS line, whatever the nominal type, and does not require a centre.
        /// </summary>
        public override System.Collections.ObjectModel.ObservableCollection<string> AllToStringCollection()
        {
            System.Collections.ObjectModel.ObservableCollection<string> list = new System.Collections.ObjectModel.ObservableCollection<string>();
            try
            {
                list.Add(MeasurePro.Properties.Resources.ReportRMS + ": " + UnitsConverter.ConvertToSelectedLengthUnitAndToString(FeatureDetails.RMS));
            }
            catch (Exception e)
            {
                log4net.ILog logger = LogError.logger;
                logger.Error("Exception Message: " + e.Message);
                logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return list;
        }

        /// <summary>
        /// Produces the same weather and creation-time lines as the base version.
        /// </summary>
        public override System.Collections.ObjectModel.ObservableCollection<string> CollectionInfoToString()
        {
            System.Collections.ObjectModel.ObservableCollection<string> additionalItemList = new System.Collections.ObjectModel.ObservableCollection<string>();
            try
            {
                if (WeatherData.Count != 0)
                {
                    additionalItemList.Add(MeasurePro.Properties.Resources.BodyTemperature + ": " + WeatherData[0].BodyTemperature.ToString("F" + MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.DisplayPrecision));
                    additionalItemList.Add(MeasurePro.Properties.Resources.AirTemperature + ": " + WeatherData[0].AirTemperature.ToString("F" + MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.DisplayPrecision));
                    additionalItemList.Add(MeasurePro.Properties.Resources.DialogueAirPressure + ": " + WeatherData[0].AirPressure.ToString("F" + MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.DisplayPrecision));
                    additionalItemList.Add(MeasurePro.Properties.Resources.AirHumidity + ": " + WeatherData[0].AirHumdity.ToString("F" + MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.DisplayPrecision));
                }
                var culture = new System.Globalization.CultureInfo(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag);
                additionalItemList.Add(MeasurePro.Properties.Resources.ReportCreationTime + ": " + CreationTime.ToString(culture));
            }
            catch (Exception e)
            {
                log4net.ILog logger = LogError.logger;
                logger.Error("Exception Message: " + e.Message);
                logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return additionalItemList;

        }

        /// <summary>
        /// Same rule as the base: nothing for a zero radial offset, else one formatted length.
        /// </summary>
        public override System.Collections.ObjectModel.ObservableCollection<string> RadialOffsetInfoToString()
        {
            System.Collections.ObjectModel.ObservableCollection<string> additionalItemList = new System.Collections.ObjectModel.ObservableCollection<string>();
            try
            {
                if (FeatureProperties.Offsets.RadialOffset == 0)
                    return additionalItemList;
                additionalItemList.Add(UnitsConverter.ConvertToSelectedLengthUnitAndToString(FeatureProperties.Offsets.RadialOffset));
            }
            catch (Exception e)
            {
                log4net.ILog logger = LogError.logger;
                logger.Error("Exception Message: " + e.Message);
                logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return additionalItemList;
        }

        /// <summary>
        /// Planar offsets are not listed for curves either.
        /// </summary>
        public override System.Collections.ObjectModel.ObservableCollection<string> PlanarOffsetInfoToString()
        {
            return new System.Collections.ObjectModel.ObservableCollection<string>();
        }

        /// <summary>
        /// No report rows for curves.
        /// </summary>
        public override List<(string, ReportItemProperty, string, string, string)> GenerateReportDetails()
        {
            return new List<(string, ReportItemProperty, string, string, string)>();
        }

        public override Point3D GetCenter()
        {
            // Null is returned even when Center is set, so code that asks for a centre treats
            // curves as having none. The base AllToAnnotationString therefore shows zero nominal
            // centre values for a curve used as the linked nominal.
            return null;
        }

        /// <summary>
        /// Same result as the base GetNormal: the result of Copy on Normal.
        /// </summary>
        public override SpatialVector3d GetNormal()
        {
            return Normal.Copy();
        }
    }
}
