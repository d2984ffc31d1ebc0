/*
 * Models a cylinder as a center, an axis, a radius and a height, together with the two end-circle
 * centers, and keeps those two descriptions in step. Constructors and UpdateFeature either take
 * the middle center plus height and derive the end centers, or take the end centers and derive the
 * middle center and, optionally, the height. Every constructor runs Initialize first, which clears
 * the geometry, and only then assigns values. The formatting methods read the instance that
 * ConvertToCoordNew returns for the active frame and turn it into text lines, delimited rows,
 * report tuples and annotation tuples, pairing it with corresponding nominal or measured cylinders
 * where those exist. Other methods apply radial offsets, transform the geometry between frames in
 * place, and measure or filter point clouds against the cylinder surface. Nearly every method
 * catches and logs exceptions instead of rethrowing them, so failures show up as partly set
 * fields, empty collections or fallback return values.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Resources;
using System.Windows;
using System.Linq;
using Newtonsoft.Json;
using MeasurePro.Wrappers;
using Cylinder = MeasurePro.Wrappers.Cylinder;
using MeasurePro.Utilities.ErrorHandle;
using HPS;
using MeasurePro.Models;
using MeasurePro.ResourceConverters;
using MeasurePro.Utilities;
using MeasurePro.ViewModels;
using MeasurePro.DialoguesModels;
using MeasurePro.Hoops;
using MathNet.Numerics.LinearAlgebra;
using Properties = MeasurePro.Properties;
using Utilities = MeasurePro.Utilities;

namespace API.Globals

{
    /// <summary>
    /// Center and the two end centers describe the same axis segment. The update paths derive one
    /// from the other, but SetCenter, SetRadius, SetHeight and the offset methods change single
    /// values without rederiving the rest.
    /// </summary>
    [Serializable]

    public class CylinderFeature : APIFeatureBase, ICircularObject, IHasHeight, IAxial
    {
        /// <summary>
        /// End-circle centers. They are set directly from two-center inputs or derived from Center,
        /// Axis and Height, and stay null until geometry is supplied.
        /// </summary>
        public Point3D CircleCenter1 { get; private set; }
        public Point3D CircleCenter2 { get; private set; }
        public Point3D Center { get; private set; }
        /// <summary>
        /// Some constructors take Height as given and others derive it from the end-center
        /// distance. A given Height is not checked against that distance.
        /// </summary>
        public double Height { get; private set; }
        public double Radius { get; private set; }
        /// <summary>
        /// The default is read from the global settings once, when the instance is created, so
        /// later changes to the settings do not reach existing features.
        /// </summary>
        public double DiameterTolerance { get; set; } = MeasureProSetting.MPSettings.FeatureProperties.GDTToleranceLength;

        /// <summary>
        /// Leaves Center and both end centers null, so AllToStringCollection returns an empty list
        /// until geometry is supplied through UpdateFeature or the setters. An exception in
        /// Initialize is logged rather than thrown.
        /// </summary>
        public CylinderFeature()
        {
            try
            {
                Initialize();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Same as the parameterless form, but the feature details go to the base constructor. The
        /// geometry stays null.
        /// </summary>
        public CylinderFeature(FeatureDetails featureDetails) : base(featureDetails)
        {
            try
            {
                Initialize();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Builds the cylinder from its middle center. Initialize must run first because it nulls
        /// the centers, and CalculateTwoCentersFromConeCenter must run last because it reads
        /// Center, Axis and Height.
        /// </summary>
        public CylinderFeature(FeatureDetails featureDetails, Point3D center, Vector3D axis, double radius, double height) : base(featureDetails)
        {
            try
            {
                Initialize();
                Center = center.Copy();
                Axis = axis.Copy();
                Height = height;
                Radius = radius;
                // Example: Center (0,0,0), Axis (0,0,1) and Height 10 give CircleCenter1 (0,0,5)
                // and CircleCenter2 (0,0,-5).
                CalculateTwoCentersFromConeCenter();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Same steps as the previous constructor, without passing feature details to the base.
        /// </summary>
        public CylinderFeature(Point3D center, Vector3D axis, double radius, double height)
        {
            try
            {
                Initialize();
                Center = center.Copy();
                Axis = axis.Copy();
                Height = height;
                Radius = radius;
                CalculateTwoCentersFromConeCenter();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Builds the cylinder from its two end centers. Height is taken as given and is not
        /// compared with the distance between the centers, while Center is derived as their
        /// midpoint.
        /// </summary>
        public CylinderFeature(FeatureDetails featureDetails, Point3D center1, Point3D center2, Vector3D axis, double radius, double height) : base(featureDetails)
        {
            try
            {
                Initialize();
                CircleCenter1 = center1.Copy();
                CircleCenter2 = center2.Copy();
                Radius = radius;
                Axis = axis.Copy();
                Height = height;
                // Example: end centers (0,0,0) and (0,0,10) give Center (0,0,5).
                CalculateCylinderCenterFromCircleCenters();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        public CylinderFeature(Point3D center1, Point3D center2, Vector3D axis, double radius, double height)
        {
            try
            {
                Initialize();
                CircleCenter1 = center1.Copy();
                CircleCenter2 = center2.Copy();
                Radius = radius;
                Axis = axis.Copy();
                Height = height;
                CalculateCylinderCenterFromCircleCenters();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Height is derived from the end centers. UpdateHeight and the midpoint step both read the
        /// centers, so they must follow the two assignments. Example: centers (0,0,0) and (3,4,0)
        /// give Height 5 and Center (1.5,2,0).
        /// </summary>
        public CylinderFeature(FeatureDetails featureDetails, Point3D center1, Point3D center2, Vector3D axis, double radius) : base(featureDetails)
        {
            try
            {
                Initialize();
                CircleCenter1 = center1.Copy();
                CircleCenter2 = center2.Copy();
                Radius = radius;
                Axis = axis.Copy();
                UpdateHeight();
                CalculateCylinderCenterFromCircleCenters();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        public CylinderFeature(Point3D center1, Point3D center2, Vector3D axis, double radius)
        {
            try
            {
                Initialize();
                CircleCenter1 = center1.Copy();
                CircleCenter2 = center2.Copy();
                Radius = radius;
                Axis = axis.Copy();
                UpdateHeight();
                CalculateCylinderCenterFromCircleCenters();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Reads a fitted result given as two end centers, a diameter and a normal, which becomes
        /// Axis.
        /// </summary>
        public CylinderFeature(FeatureDetails featureDetails, Cylinder2Centers Cylinder) : base(featureDetails)
        {
            try
            {
                Initialize();

                // Radius is half the diameter; a diameter of 10 gives Radius 5.
                this.Radius = Cylinder.diameter / 2;

                this.CircleCenter1 = new Point3D(Cylinder.center1.x, Cylinder.center1.y, Cylinder.center1.z);
                this.CircleCenter2 = new Point3D(Cylinder.center2.x, Cylinder.center2.y, Cylinder.center2.z);

                this.Axis = new Vector3D(Cylinder.normal.x, Cylinder.normal.y, Cylinder.normal.z);

                // Height is the Euclidean distance between the raw end centers; (1,2,3) and
                // (1,2,8) give 5. UpdateHeight below then sets it again from the new Point3D
                // objects.
                this.Height = Math.Sqrt(Math.Pow(Cylinder.center2.x - Cylinder.center1.x, 2) +
                                        Math.Pow(Cylinder.center2.y - Cylinder.center1.y, 2) +
                                        Math.Pow(Cylinder.center2.z - Cylinder.center1.z, 2));

                // The midpoint needs both end centers assigned above; otherwise it would return
                // early and leave Center null.
                CalculateCylinderCenterFromCircleCenters();
                UpdateHeight();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Reads a fitted result given as a middle center, an axis, a diameter and a height, then
        /// stores the fit statistics.
        /// </summary>
        public CylinderFeature(FeatureDetails featureDetails, Cylinder Cylinder, FeatureStatistics stats) : base(featureDetails)
        {
            try
            {
                Initialize();

                // Goes through UpdateFeature so the end centers are derived exactly as in the
                // center-based constructors; a diameter of 8 gives Radius 4.
                UpdateFeature(new Point3D(Cylinder.center.x, Cylinder.center.y, Cylinder.center.z), new Vector3D(Cylinder.axis.x, Cylinder.axis.y, Cylinder.axis.z), Cylinder.diameter/2, Cylinder.height);
                

                // Runs even when the geometry update logged an error, because UpdateFeature does
                // not pass its exceptions on. A null stats object throws here, and the catch below
                // logs it.
                UpdateFeatureStats(stats.rmsError, stats.minDeviation, stats.maxDeviation);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
       
        /// <summary>
        /// Resets the centers and Normal to null and sets up the annotation flags. Radius, Height
        /// and Axis are not touched. Because every constructor calls this first, any geometry a
        /// constructor assigns afterwards survives.
        /// </summary>
        private void Initialize()
        {
            try
            {
                CircleCenter1 = null;
                CircleCenter2 = null;
                Center = null;
                Normal = null;
                InitializeAnnotationFields();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Replaces the geometry from a middle center and recomputes the end centers. Unlike the
        /// constructors, it does not call Initialize, so a previously set Normal stays and still
        /// takes precedence in GetNormal.
        /// </summary>
        public void UpdateFeature(Point3D center, Vector3D axis, double radius, double height)
        {
            try
            {
                Center = center.Copy();
                Axis = axis.Copy();
                Height = height;
                Radius = radius;
                CalculateTwoCentersFromConeCenter();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Replaces the geometry from two end centers with an explicit Height and recomputes Center
        /// as their midpoint.
        /// </summary>
        public void UpdateFeature(Point3D center1, Point3D center2, Vector3D axis, double radius, double height)
        {
            try
            {
                CircleCenter1 = center1.Copy();
                CircleCenter2 = center2.Copy();
                Radius = radius;
                Axis = axis.Copy();
                Height = height;
                CalculateCylinderCenterFromCircleCenters();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Like the previous overload, but Height is derived from the end-center distance, so
        /// UpdateHeight has to follow the assignments of both centers.
        /// </summary>
        public void UpdateFeature(Point3D center1, Point3D center2, Vector3D axis, double radius)
        {
            try
            {
                CircleCenter1 = center1.Copy();
                CircleCenter2 = center2.Copy();
                Radius = radius;
                Axis = axis.Copy();
                UpdateHeight();
                CalculateCylinderCenterFromCircleCenters();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Places the end centers half the height on either side of Center along Axis, with
        /// CircleCenter1 on the +Axis side. They end up Height apart only when Axis is a unit
        /// vector; Axis (0,0,2) with Height 10 would put them 20 apart. A null Center or Axis
        /// throws before either center is assigned, so the previous end centers remain.
        /// </summary>
        private void CalculateTwoCentersFromConeCenter()
        {
            try
            {
                double HalfHeight = Height / 2;

                CircleCenter1 = new Point3D(Center.X + Axis.x * HalfHeight, Center.Y + Axis.y * HalfHeight, Center.Z + Axis.z * HalfHeight);
                CircleCenter2 = new Point3D(Center.X - Axis.x * HalfHeight, Center.Y - Axis.y * HalfHeight, Center.Z - Axis.z * HalfHeight);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Sets Center to the midpoint of the end centers. If either end is missing it returns
        /// early and leaves Center as it was, which is null after Initialize.
        /// </summary>
        private void CalculateCylinderCenterFromCircleCenters()
        {
            try
            {
                if (CircleCenter1 == null || CircleCenter2 == null)
                {
                    return;
                }
                Center = new Point3D((CircleCenter1.X + CircleCenter2.X) / 2.0, (CircleCenter1.Y + CircleCenter2.Y) / 2.0, (CircleCenter1.Z + CircleCenter2.Z) / 2.0);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Sets Height to the distance between the end centers. A null CircleCenter1 makes the call
        /// throw inside; that is logged and Height keeps its previous value.
        /// </summary>
        private void UpdateHeight()
        {
            try
            {
                this.Height = CircleCenter1.DistanceTo(CircleCenter2);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Builds one delimited row in this order: name, center X/Y/Z in the selected length unit,
        /// axis I/J/K with DisplayPrecision decimals, diameter, height. If anything throws, the
        /// empty string is returned, because the row is assigned only after it has been fully
        /// built.
        /// </summary>
        public override string AllToString(string delimiter)
        {
            string toStringWithDelimiter = string.Empty;
            try
            {
                // Values are written in the active coordinate frame, taken from the instance
                // ConvertToCoordNew returns, and not in the frame the feature is stored in.
                CylinderFeature cylinderFeatureOutInOtherCoordinateFrame = (CylinderFeature)this.ConvertToCoordNew(TreeModel.ActiveCoordinateFrame);
                string AxisString = "";
                // The null check looks at this feature's Axis, while the printed values come from
                // the converted instance. A missing axis prints as three "0.0" entries.
                if (Axis != null)
                {
                    // With DisplayPrecision 3 the format is "F3", so an axis component of
                    // 0.70710678 prints as 0.707.
                    AxisString = delimiter + cylinderFeatureOutInOtherCoordinateFrame.Axis.x.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString()) + delimiter +
                                         cylinderFeatureOutInOtherCoordinateFrame.Axis.y.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString()) + delimiter +
                                         cylinderFeatureOutInOtherCoordinateFrame.Axis.z.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString());
                }
                else
                {
                    AxisString = delimiter + "0.0" + delimiter + "0.0" + delimiter + "0.0";
                }

                // The diameter column is Radius times two; Radius 2.5 is written as 5 in the
                // selected length unit.
                toStringWithDelimiter = FeatureDetails.FeatureName + delimiter +
                                        cylinderFeatureOutInOtherCoordinateFrame.Center.X.ConvertToSelectedLengthUnitAndToString() + delimiter +
                                        cylinderFeatureOutInOtherCoordinateFrame.Center.Y.ConvertToSelectedLengthUnitAndToString() + delimiter +
                                        cylinderFeatureOutInOtherCoordinateFrame.Center.Z.ConvertToSelectedLengthUnitAndToString() +
                                        AxisString + delimiter +
                                        (cylinderFeatureOutInOtherCoordinateFrame.Radius * 2).ConvertToSelectedLengthUnitAndToString() + delimiter +
                                        cylinderFeatureOutInOtherCoordinateFrame.Height.ConvertToSelectedLengthUnitAndToString();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return toStringWithDelimiter;
        }

        /// <summary>
        /// Lists labelled values of the feature in the active frame for display. A feature without
        /// a Center yields an empty list. After an exception, the lines added so far are returned.
        /// </summary>
        public override ObservableCollection<string> AllToStringCollection()
        {
            ObservableCollection<string> allToString = new ObservableCollection<string>();
            try
            {
                if (Center == null)
                {
                    return allToString;
                }
                
                CylinderFeature cylinderFeatureOutInOtherCoordinateFrame = (CylinderFeature)this.ConvertToCoordNew(TreeModel.ActiveCoordinateFrame);
                allToString.Add(Properties.Resources.Center + " X: " + cylinderFeatureOutInOtherCoordinateFrame.Center.X.ConvertToSelectedLengthUnitAndToString());
                allToString.Add(Properties.Resources.Center + " Y: " + cylinderFeatureOutInOtherCoordinateFrame.Center.Y.ConvertToSelectedLengthUnitAndToString());
                allToString.Add(Properties.Resources.Center + " Z: " + cylinderFeatureOutInOtherCoordinateFrame.Center.Z.ConvertToSelectedLengthUnitAndToString());

                if (Axis != null)
                {
                    string formatString = "F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString();
                    allToString.Add(Properties.Resources.Axis + " I: " + cylinderFeatureOutInOtherCoordinateFrame.Axis.x.ToString(formatString));
                    allToString.Add(Properties.Resources.Axis + " J: " + cylinderFeatureOutInOtherCoordinateFrame.Axis.y.ToString(formatString));
                    allToString.Add(Properties.Resources.Axis + " K: " + cylinderFeatureOutInOtherCoordinateFrame.Axis.z.ToString(formatString));
                }
                allToString.Add(Properties.Resources.ReportDiameter + ": " + (cylinderFeatureOutInOtherCoordinateFrame.Radius * 2).ConvertToSelectedLengthUnitAndToString());
                allToString.Add(Properties.Resources.ReportHeight + ": " + cylinderFeatureOutInOtherCoordinateFrame.Height.ConvertToSelectedLengthUnitAndToString());

                // RMS appears only for features whose nominal type is Measured.
                if (FeatureDetails.FeatureNominalType==FeatureNominalType.Measured)
                {
                    allToString.Add(Properties.Resources.ReportRMS + ": " + FeatureDetails.RMS.ConvertToSelectedLengthUnitAndToString());
                }

                // One line per GDT entry follows the geometric values, in list order.
                foreach (GDT gdt in FeatureDetails.GDTList)
                {
                    allToString.Add(gdt.ToStringCollection());
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return allToString;
        }

        /// <summary>
        /// Shows only the first weather record, each value with DisplayPrecision decimals. The
        /// creation time is added whether or not there is any weather data.
        /// </summary>
        public override ObservableCollection<string> CollectionInfoToString()
        {
            ObservableCollection<string> infoCollection = new ObservableCollection<string>();
            try
            {
                if (WeatherData.Count != 0)
                {
                    string weatherFormat = "F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString();
                    infoCollection.Add(Properties.Resources.BodyTemperature + ": " + WeatherData[0].BodyTemperature.ToString(weatherFormat));
                    infoCollection.Add(Properties.Resources.AirTemperature + ": " + WeatherData[0].AirTemperature.ToString(weatherFormat));
                    infoCollection.Add(Properties.Resources.DialogueAirPressure + ": " + WeatherData[0].AirPressure.ToString(weatherFormat));
                    infoCollection.Add(Properties.Resources.AirHumidity + ": " + WeatherData[0].AirHumdity.ToString(weatherFormat));
                }
                // The creation time is formatted with a culture built from the current culture's
                // IETF tag; "en-US", for example, gives month-first dates.
                System.Globalization.CultureInfo cInfo = new System.Globalization.CultureInfo(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag);
                infoCollection.Add(Properties.Resources.ReportCreationTime + ": " + CreationTime.ToString(cInfo));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return infoCollection;
        }

        /// <summary>
        /// Returns a one-line list holding the radial offset in the selected length unit, or an
        /// empty list when the offset is exactly zero.
        /// </summary>
        public override ObservableCollection<string> RadialOffsetInfoToString()
        {
            ObservableCollection<string> offsetInfoCollection = new ObservableCollection<string>();
            try
            {
                if (FeatureProperties.Offsets.RadialOffset == 0)
                {
                    return offsetInfoCollection;
                }
                offsetInfoCollection.Add(FeatureProperties.Offsets.RadialOffset.ConvertToSelectedLengthUnitAndToString());
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return offsetInfoCollection;
        }

        /// <summary>
        /// A cylinder lists no planar offset, so this returns a new empty collection on every call.
        /// </summary>
        public override ObservableCollection<string> PlanarOffsetInfoToString()
        {
            return new ObservableCollection<string>();
        }
        /// <summary>
        /// Produces report rows as (row name, property, label, this feature's value, compared
        /// value). The cylinder report template decides which rows appear: a property is included
        /// only when its key exists and is set to true. Values come from the stored geometry,
        /// without conversion to the active frame. Any exception discards every row and returns an
        /// empty list.
        /// </summary>
        public override List<(string, ReportItemProperty, string, string, string)> GenerateReportDetails()
        {
            List<(string, ReportItemProperty, string, string, string)> reportDetails = new List<(string, ReportItemProperty, string, string, string)>();
            try
            {
                Dictionary<ReportItemProperty, bool> cylinderFeatureProperties = ReportSettingsViewModel.ReportTemplates[ReportItemType.Cylinder];
                string formatString = "F" + MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.DisplayPrecision.ToString();
                // A missing cylinder template yields no rows.
                if (cylinderFeatureProperties != null)
                {
                    // Without corresponding features, each row carries this feature's value and
                    // null in the compared slot.
                    if (CorrespondingNominalOrMeasuredFeatures.Count == 0)
                    {
                        if (cylinderFeatureProperties.ContainsKey(ReportItemProperty.Center) && cylinderFeatureProperties[ReportItemProperty.Center])
                        {
                            reportDetails.AddRange(new List<(string, ReportItemProperty, string, string, string)>()
                            {
                                (FeatureDetails.FeatureName,ReportItemProperty.Center, Properties.Resources.Center + " X",Center.X.ConvertToSelectedLengthUnitAndToString(),null),
                                (FeatureDetails.FeatureName,ReportItemProperty.Center, Properties.Resources.Center + " Y",Center.Y.ConvertToSelectedLengthUnitAndToString(),null),
                                (FeatureDetails.FeatureName,ReportItemProperty.Center, Properties.Resources.Center + " Z",Center.Z.ConvertToSelectedLengthUnitAndToString(),null),
                            });
                        }

                        if (cylinderFeatureProperties.ContainsKey(ReportItemProperty.Axis) && cylinderFeatureProperties[ReportItemProperty.Axis])
                        {
                            reportDetails.AddRange(new List<(string, ReportItemProperty, string, string, string)>()
                            {
                                (FeatureDetails.FeatureName,ReportItemProperty.Axis,Properties.Resources.Axis + " I",Axis.x.ToString(formatString),null),
                                (FeatureDetails.FeatureName,ReportItemProperty.Axis, Properties.Resources.Axis + " J",Axis.y.ToString(formatString),null),
                                (FeatureDetails.FeatureName,ReportItemProperty.Axis, Properties.Resources.Axis + " K",Axis.z.ToString(formatString),null),
                            });
                        }

                        if (cylinderFeatureProperties.ContainsKey(ReportItemProperty.Diameter) && cylinderFeatureProperties[ReportItemProperty.Diameter])
                        {
                            reportDetails.Add((FeatureDetails.FeatureName, ReportItemProperty.Diameter, Properties.Resources.ReportDiameter, (Radius * 2).ConvertToSelectedLengthUnitAndToString(), null));
                        }

                        if (cylinderFeatureProperties.ContainsKey(ReportItemProperty.Height) && cylinderFeatureProperties[ReportItemProperty.Height])
                        {
                            reportDetails.Add((FeatureDetails.FeatureName, ReportItemProperty.Height, Properties.Resources.ReportHeight, Height.ConvertToSelectedLengthUnitAndToString(), null));
                        }

                        reportDetails.AddRange(GenerateLastReportDetails(this));
                    }
                    else
                    {
                        // Each corresponding feature must be a CylinderFeature. Otherwise Cast
                        // throws, and the catch below empties the whole result.
                        foreach (var eachNominalOrMeasuredFeature in CorrespondingNominalOrMeasuredFeatures.Values.Cast<CylinderFeature>())
                        {
                            // Example: "Cyl1" compared with "Cyl1_nom" gives the row name "Cyl1 ;
                            // Cyl1_nom".
                            string compareName = FeatureDetails.FeatureName + " ; " + eachNominalOrMeasuredFeature.FeatureDetails.FeatureName;

                            if (cylinderFeatureProperties.ContainsKey(ReportItemProperty.Center) && cylinderFeatureProperties[ReportItemProperty.Center])
                            {
                                reportDetails.AddRange(new List<(string, ReportItemProperty, string, string, string)>()
                                {
                                    (compareName,ReportItemProperty.Center,Properties.Resources.Center + " X",Center.X.ConvertToSelectedLengthUnitAndToString(),eachNominalOrMeasuredFeature.Center.X.ConvertToSelectedLengthUnitAndToString()),
                                    (compareName,ReportItemProperty.Center,Properties.Resources.Center + " Y",Center.Y.ConvertToSelectedLengthUnitAndToString(),eachNominalOrMeasuredFeature.Center.Y.ConvertToSelectedLengthUnitAndToString()),
                                    (compareName,ReportItemProperty.Center,Properties.Resources.Center + " Z",Center.Z.ConvertToSelectedLengthUnitAndToString(),eachNominalOrMeasuredFeature.Center.Z.ConvertToSelectedLengthUnitAndToString()),
                                });
                            }

                            if (cylinderFeatureProperties.ContainsKey(ReportItemProperty.Axis) && cylinderFeatureProperties[ReportItemProperty.Axis])
                            {
                                reportDetails.AddRange(new List<(string, ReportItemProperty, string, string, string)>()
                                {
                                    (compareName,ReportItemProperty.Axis,Properties.Resources.Axis + " I",Axis.x.ToString(formatString),eachNominalOrMeasuredFeature.Axis.x.ToString(formatString)),
                                    (compareName,ReportItemProperty.Axis,Properties.Resources.Axis + " J", Axis.y.ToString(formatString),eachNominalOrMeasuredFeature.Axis.y.ToString(formatString)),
                                    (compareName,ReportItemProperty.Axis,Properties.Resources.Axis + " K",Axis.z.ToString(formatString),eachNominalOrMeasuredFeature.Axis.z.ToString(formatString)),
                                });
                            }

                            if (cylinderFeatureProperties.ContainsKey(ReportItemProperty.Diameter) && cylinderFeatureProperties[ReportItemProperty.Diameter])
                            {
                                reportDetails.Add((compareName, ReportItemProperty.Diameter, Properties.Resources.ReportDiameter, (Radius * 2).ConvertToSelectedLengthUnitAndToString(), (eachNominalOrMeasuredFeature.Radius * 2).ConvertToSelectedLengthUnitAndToString()));
                            }

                            if (cylinderFeatureProperties.ContainsKey(ReportItemProperty.Height) && cylinderFeatureProperties[ReportItemProperty.Height])
                            {
                                reportDetails.Add((compareName, ReportItemProperty.Height, Properties.Resources.ReportHeight, Height.ConvertToSelectedLengthUnitAndToString(), eachNominalOrMeasuredFeature.Height.ConvertToSelectedLengthUnitAndToString()));
                            }

                            // The center-to-center distance row is added for every pair whatever
                            // the template says, with null in the value slot and the distance in
                            // the compared slot.
                            reportDetails.Add((compareName, ReportItemProperty.Diameter, Properties.Resources.Distance, null, Center.DistanceTo(eachNominalOrMeasuredFeature.Center).ConvertToSelectedLengthUnitAndToString()));

                            reportDetails.AddRange(GenerateLastReportDetails(eachNominalOrMeasuredFeature));
                        }
                    }
                    // Applied once to the finished list from either branch. The list is passed by
                    // reference, so the method can replace it outright.
                    ReverseReportDetailsIfMeasured(ref reportDetails);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                reportDetails = new List<(string, ReportItemProperty, string, string, string)>();
            }
            return reportDetails;
        }
        /// <summary>
        /// Returns the raw numbers used by geometry control, keyed by property: three center
        /// coordinates, three axis components, the diameter, the height and the RMS. The values are
        /// unformatted and come from the stored frame. A null Center or Axis throws inside and the
        /// method returns null, so callers must handle a null result.
        /// </summary>
        public override Dictionary<ReportItemProperty, List<double>> GenerateGeometryControlProperties()
        {
            try
            {
                return new Dictionary<ReportItemProperty, List<double>>()
                {
                    {ReportItemProperty.Center, new List<double>(3) { Center.X, Center.Y, Center.Z } },
                    {ReportItemProperty.Axis, new List<double>(3) { Axis.x, Axis.y, Axis.z } },
                    {ReportItemProperty.Diameter, new List<double>(1) { Radius * 2 } },
                    {ReportItemProperty.Height, new List<double>(1) { Height } },
                    {ReportItemProperty.RMS, new List<double>(1) { FeatureDetails.RMS } },
                };
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return null;
            }
        }
        /// <summary>
        /// Collects (property, label, this value, compared value) entries for the enabled
        /// annotation fields and hands them to VisualizeUtilities.SetFeatureAnnotation for the
        /// given segment. This feature and the first corresponding feature are both read in the
        /// active frame. Further corresponding features are ignored, and with none the compared
        /// value is 0.0.
        /// </summary>
        public override void AllToAnnotationString(SegmentKey keyToInsert, bool updateLocation = true)
        {
            try
            {
                // AnnotationFields is rebuilt when it is null, so the key lookups below do not
                // throw.
                if (AnnotationFields == null)
                {
                    InitializeAnnotationFields();
                }
                List<(ReportItemProperty, string, double, double)> annotationStringList = new List<(ReportItemProperty, string, double, double)>();
                CylinderFeature currentCylinderFeature = (CylinderFeature)this.ConvertToCoordNew(TreeModel.ActiveCoordinateFrame);
                // Only the first entry of CorrespondingNominalOrMeasuredFeatures is used. It must
                // be a CylinderFeature, or the cast throws and no annotation is set.
                CylinderFeature correspondingNomCylinderFeature = CorrespondingNominalOrMeasuredFeatures.Count > 0 ? (CylinderFeature)CorrespondingNominalOrMeasuredFeatures.First().Value.ConvertToCoordNew(TreeModel.ActiveCoordinateFrame) : null;
                // The compared center comes from GetCenter, the midpoint of the other feature's
                // end centers, while this feature's own value is its Center property.
                if (AnnotationFields.ContainsKey(ReportItemProperty.Center) && AnnotationFields[ReportItemProperty.Center])
                {
                    annotationStringList.AddRange(new List<(ReportItemProperty, string, double, double)>()
                    {
                        (ReportItemProperty.Center, "X", currentCylinderFeature.Center.X, CorrespondingNominalOrMeasuredFeatures.Count > 0 ? correspondingNomCylinderFeature.GetCenter().X : 0.0),
                        (ReportItemProperty.Center, "Y", currentCylinderFeature.Center.Y, CorrespondingNominalOrMeasuredFeatures.Count > 0 ? correspondingNomCylinderFeature.GetCenter().Y : 0.0),
                        (ReportItemProperty.Center, "Z", currentCylinderFeature.Center.Z, CorrespondingNominalOrMeasuredFeatures.Count > 0 ? correspondingNomCylinderFeature.GetCenter().Z : 0.0),
                    });
                }
                if (AnnotationFields.ContainsKey(ReportItemProperty.Axis) && AnnotationFields[ReportItemProperty.Axis])
                {
                    annotationStringList.AddRange(new List<(ReportItemProperty, string, double, double)>()
                    {
                        (ReportItemProperty.Center, "I", currentCylinderFeature.Axis.x, CorrespondingNominalOrMeasuredFeatures.Count > 0 ? correspondingNomCylinderFeature.Axis.x : 0.0),
                        (ReportItemProperty.Center, "J", currentCylinderFeature.Axis.y, CorrespondingNominalOrMeasuredFeatures.Count > 0 ? correspondingNomCylinderFeature.Axis.y : 0.0),
                        (ReportItemProperty.Center, "K", currentCylinderFeature.Axis.z, CorrespondingNominalOrMeasuredFeatures.Count > 0 ? correspondingNomCylinderFeature.Axis.z : 0.0),
                    });
                }
                if (AnnotationFields.ContainsKey(ReportItemProperty.Diameter) && AnnotationFields[ReportItemProperty.Diameter])
                {
                    annotationStringList.Add((ReportItemProperty.Diameter, Properties.Resources.ReportDiameter, currentCylinderFeature.Radius * 2, CorrespondingNominalOrMeasuredFeatures.Count > 0 ? correspondingNomCylinderFeature.Radius * 2 : 0.0));
                }
                if (AnnotationFields.ContainsKey(ReportItemProperty.Height) && AnnotationFields[ReportItemProperty.Height])
                {
                    annotationStringList.Add((ReportItemProperty.Height, Properties.Resources.ReportHeight, currentCylinderFeature.Height, CorrespondingNominalOrMeasuredFeatures.Count > 0 ? correspondingNomCylinderFeature.Height : 0.0));
                }
                if (AnnotationFields.ContainsKey(ReportItemProperty.RMS) && AnnotationFields[ReportItemProperty.RMS])
                {
                    annotationStringList.Add((ReportItemProperty.RMS, Properties.Resources.ReportRMS, currentCylinderFeature.FeatureDetails.RMS, CorrespondingNominalOrMeasuredFeatures.Count > 0 ? correspondingNomCylinderFeature.FeatureDetails.RMS : 0.0));
                }
                VisualizeUtilities.SetFeatureAnnotation(keyToInsert, this, annotationStringList, updateLocation);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Grows the radius by offset, or shrinks it when reverse is true. Only Radius changes;
        /// Height and the centers are untouched. With updateOffset false the radius moves without
        /// recording the offset, which ReverseRadialOffset relies on.
        /// </summary>
        public override void ApplyRadialOffset(double offset, bool reverse, bool updateOffset = true)
        {
            try
            {
                if (reverse)
                {
                    // Shrinking below zero is refused with a message box, and both the radius and
                    // the recorded offset stay unchanged. Radius 2 with offset 3 would give -1 and
                    // is refused; Radius 3 with offset 3 gives 0 and is allowed.
                    if (Radius - offset < 0)
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.WarningCannotApplyOffset
                            , Properties.Resources.Error, MessageBoxButton.OK, MessageBoxImage.Hand, false, "ApplyRadialOffset", true);
                        return;
                    }
                    Radius -= offset;
                }
                else
                {
                    Radius += offset;
                }
                if (updateOffset)
                {
                    FeatureProperties.UpdateRadialOffset(offset);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Records the planar offset when asked to, but changes no geometry of the cylinder.
        /// </summary>
        public override void ApplyPlanarOffset(double offset, bool reverse, bool updateOffset = true)
        {
            try
            {
                if (updateOffset)
                {
                    FeatureProperties.UpdatePlanarOffset(offset);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Recomputes the midpoint of the end centers on each call instead of returning Center, so
        /// it follows the end centers even after SetCenter has set Center directly. There is no
        /// catch here: a null end center throws to the caller.
        /// </summary>
        public override Point3D GetCenter()
        {
            return new Point3D((CircleCenter1.X + CircleCenter2.X) / 2.0, (CircleCenter1.Y + CircleCenter2.Y) / 2.0, (CircleCenter1.Z + CircleCenter2.Z) / 2.0);
        }

        /// <summary>
        /// Prefers an explicitly set Normal and otherwise builds a vector from the Axis components.
        /// Initialize clears Normal, so the Axis path applies until SetNormal assigns one.
        /// </summary>
        public override SpatialVector3d GetNormal()
        {
            if (Normal != null)
            {
                return Normal.Copy();
            }
            return new SpatialVector3d(Axis.x, Axis.y, Axis.z);
        }

        /// <summary>
        /// There is no catch here, so a null Axis throws to the caller.
        /// </summary>
        public override Vector3D GetAxis()
        {
            return Axis.Copy();
        }

        public override double GetRadius()
        {
            double radius = 0.0;
            try
            {
                radius = Radius;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return radius;
        }

        /// <summary>
        /// Takes a float, so the stored double carries only float precision; 0.1f is stored as
        /// about 0.100000001. Only Radius changes; the centers and Height stay as they were.
        /// </summary>
        public void SetRadius(float radius)
        {
            try
            {
                Radius = radius;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Sets Height from a float without moving the end centers, so Height and the end-center
        /// distance can disagree afterwards.
        /// </summary>
        public void SetHeight(float height)
        {
            try
            {
                Height = height;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Stores the given point object itself and does not move the end centers. The frame
        /// conversions below call methods on Center without reassigning it, so they act on the
        /// caller's object.
        /// </summary>
        public override void SetCenter(Point3D p)
        {
            try
            {
                Center = p;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Stores the given vector object itself. The frame conversions below act on it without
        /// reassigning Axis.
        /// </summary>
        public override void SetAxis(Vector3D a)
        {
            try
            {
                Axis = a;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// A non-null Normal set here takes precedence over Axis in GetNormal.
        /// </summary>
        public override void SetNormal(SpatialVector3d n)
        {
            try
            {
                Normal = n;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Moves the feature into the alignment frame in place. Points are converted, while Normal
        /// and Axis, being directions, are only rotated; Radius and Height are left alone, and null
        /// members are skipped. Returns true only if every step ran without an exception; after a
        /// failure, the members already converted stay converted.
        /// </summary>
        public override bool ConvertToFrame(AlignmentFrame alignmentFrame)
        {
            bool success = false;
            try
            {
                if (CircleCenter1 != null)
                    CircleCenter1.ConvertToFrame(alignmentFrame);
                if (CircleCenter2 != null)
                    CircleCenter2.ConvertToFrame(alignmentFrame);
                if (Center != null)
                    Center.ConvertToFrame(alignmentFrame);
                if (Normal != null)
                    Normal.RotateToThisFrame(alignmentFrame);
                if (Axis != null)
                    Axis.RotateToThisFrame(alignmentFrame);
                success = true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return success;
        }

        /// <summary>
        /// Converts each non-null point and vector to the given coordinate frame in place and
        /// records the frame's display name. The name is set first, so it changes even if a later
        /// conversion throws.
        /// </summary>
        public override void ConvertToCoord(CoordinateFrame coordinateFrame)
        {
            try
            {
                CoordinateFrameName = coordinateFrame.DisplayName;
                if (CircleCenter1 != null)
                    CircleCenter1.ConvertToCoord(coordinateFrame);
                if (CircleCenter2 != null)
                    CircleCenter2.ConvertToCoord(coordinateFrame);
                if (Center != null)
                    Center.ConvertToCoord(coordinateFrame);
                if (Normal != null)
                    Normal.ConvertToCoord(coordinateFrame);
                if (Axis != null)
                    Axis.ConvertToCoord(coordinateFrame);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Euclidean distance from p to Center minus Radius: negative within Radius of Center,
        /// positive beyond it. Example: Center (0,0,0), Radius 2 and p (3,4,0) give 5 - 2 = 3. On
        /// an exception, for example a null Center, -1 is returned, and -1 can also be a real
        /// result.
        /// </summary>
        public override double DistanceTo(Point3D p)
        {
            double ret = -1;
            try
            {
                return Math.Sqrt((Center.X - p.X) * (Center.X - p.X) + (Center.Y - p.Y) * (Center.Y - p.Y) + (Center.Z - p.Z) * (Center.Z - p.Z)) - Radius;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Flips the applied radial offset. It moves the radius by twice the recorded offset in the
        /// given direction without recording a new offset, then stores the direction. Example:
        /// radius 5 with offset 0.5 applied outward is 5.5, and reversing inward gives 5.5 - 1.0 =
        /// 4.5. If the shrink is refused, the direction is still stored.
        /// </summary>
        public override bool ReverseRadialOffset(bool direction)
        {
            try
            {
                ApplyRadialOffset(FeatureProperties.Offsets.RadialOffset * 2, direction, false);
                FeatureProperties.UpdateRadialOffsetDirection(direction);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return direction;
        }

        public override bool ReversePlanarOffset(bool direction)
        {
            try
            {
                ApplyPlanarOffset(FeatureProperties.Offsets.RadialOffset * 2, direction, false);
                FeatureProperties.UpdatePlanarOffsetDirection(direction);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return direction;
        }

        /// <summary>
        /// Defined only for cylinder pairs: any other feature leaves the not-supported code and a
        /// distance of 0. For a cylinder, success is returned once a distance has been assigned,
        /// and an exception, for example from a null Center, keeps the not-supported code.
        /// </summary>
        public override Utilities.ErrorHandle.MPError.ErrorCode DistanceTo(APIFeatureBase p, out double distance)
        {
            Utilities.ErrorHandle.MPError.ErrorCode ret = Utilities.ErrorHandle.MPError.ErrorCode.MP_FEATURE_DISTANCE_FEATURES_NOT_SUPPORTED;
            distance = 0;
            try
            {
                CylinderFeature cylinder = p as CylinderFeature;
                if (cylinder != null)
                {
                    var c1 = this.Center;
                    var r1 = this.Radius;
                    var h1 = this.Height;
                    var c2 = cylinder.Center;
                    var r2 = cylinder.Radius;
                    var h2 = cylinder.Height;
                    //https://stackoverflow.com/questions/47692579/distance-between-two-cylinders-in-space

                    // The condition is ||C1.x - C2.x|| < r1 + r2
                    // r1 and r2 are the radius of the 2 cylinders
                    if ((Math.Abs(c1.X - c2.X) > r1 + r2) || (Math.Abs(c1.Z - c2.Z) > r1 + r2))
                    {
                        var dist = Math.Min(
                            //If cylinders vertically overlapping
                            Math.Sqrt(Math.Pow(c1.X - c2.X, 2) + Math.Pow(c1.Z - c2.Z, 2)),
                            //If not vertically overlapping, which points are closer
                            Math.Sqrt(Math.Pow(c1.X - c2.X, 2) + Math.Pow(c1.Z - c2.Z, 2) + Math.Pow(h1 + h2, 2))
                            );
                        distance = dist;
                    }
                    else
                    {
                        var dist = Math.Abs(h1 - h2) + Math.Min(
                            //If cylinders vertically overlapping
                            Math.Sqrt(Math.Pow(c1.X - c2.X, 2) + Math.Pow(c1.Z - c2.Z, 2)),
                            //If not vertically overlapping, which points are closer
                            Math.Sqrt(Math.Pow(c1.X - c2.X, 2) + Math.Pow(c1.Z - c2.Z, 2) + Math.Pow(r1 + r2, 2))
                            );
                        distance = dist;
                    }

                    ret = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Returns one signed radial deviation per input point, in input order, with the radial
        /// offset removed. Each point is projected onto the axis line from CircleCenter1: the
        /// absolute axial distance is stepped back from CircleCenter1 against Axis. That lands on
        /// the axis foot for points between the ends when CircleCenter1 is the +Axis end, as
        /// CalculateTwoCentersFromConeCenter places it, and Axis has unit length.
        /// </summary>
        public List<double> PointCloudDistance(List<Point3D> points)
        {
            List<double> result = new List<double>();
            try
            {
                var circleCenter = CircleCenter1;

                foreach (var point in points)
                {
                    var circleToPoint = new Vector3D(point.X - circleCenter.X, point.Y - circleCenter.Y, point.Z - circleCenter.Z);
                    var distance = Math.Abs(circleToPoint.Dot(Axis));
                    var vectorCurrToTheoretical = new Vector3D(circleCenter.X - distance * Axis.x, circleCenter.Y - distance * Axis.y, circleCenter.Z - distance * Axis.z);
                    // The deviation is the distance from the axis foot to the point minus Radius:
                    // positive outside the surface, negative inside.
                    var deviation = vectorCurrToTheoretical.Distance(point.ToMathVector) - this.Radius;
                    // The radial offset pulls each deviation toward zero on either side. Example:
                    // Radius 5 and offset 0.1 turn a point 5.3 from the axis into 0.3 - 0.1 = 0.2,
                    // and one at 4.8 into -0.2 + 0.1 = -0.1.
                    result.Add(deviation >= 0 ? deviation - this.FeatureProperties.Offsets.RadialOffset : deviation + this.FeatureProperties.Offsets.RadialOffset);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // If a point throws, the deviations computed so far are returned, so the list is
            // shorter than the input.
            return result;
        }
        /// <summary>
        /// Picks points that lie close to the cylinder surface and inside a depth window, and
        /// records their indices under their names in PointsUsedForFittingFiltered. This method
        /// only adds to that dictionary and never clears it, so repeated calls accumulate and can
        /// record the same index twice.
        /// </summary>
        public Utilities.ErrorHandle.MPError.ErrorCode PointcloudFilter(List<Point3> points)
        {
            Utilities.ErrorHandle.MPError.ErrorCode ret = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                var circleCenter = CircleCenter1;
                foreach (var point in points)
                {
                    var currentPoint = new Point3D(point.x, point.y, point.z);
                    var circleToPoint = new Vector3D(point.x - circleCenter.X, point.y - circleCenter.Y, point.z - circleCenter.Z);
                    var distance = Math.Abs(circleToPoint.Dot(Axis));
                    var vectorCurrToTheoretical = new Vector3D(circleCenter.X - distance * Axis.x, circleCenter.Y - distance * Axis.y, circleCenter.Z - distance * Axis.z);
                    // First test: the radial distance must be within EdgeSearchDistance of Radius.
                    // With Radius 5 and EdgeSearchDistance 0.2, a point 5.1 from the axis is kept
                    // and one at 5.3 is dropped.
                    if (Math.Abs(vectorCurrToTheoretical.Distance(currentPoint.ToMathVector) - Radius) < this.FeatureProperties.EdgeSearchDistance)
                    {
                        // Second test: the point's axis foot must lie within DepthSearchRadius of
                        // Center shifted by DepthOffset along Axis, which limits accepted points
                        // to one band along the axis.
                        var modifiedCenter = Center.ToMathVector + (this.FeatureProperties.DepthOffset) * Axis;
                        if (vectorCurrToTheoretical.Distance(modifiedCenter) < this.FeatureProperties.DepthSearchRadius)
                        {
                            // A name seen for the first time gets a new index list before its
                            // index is added.
                            if (this.PointsUsedForFittingFiltered.ContainsKey(point.Name))
                            {
                                this.PointsUsedForFittingFiltered[point.Name].Add(point.Index);
                            }
                            else
                            {
                                this.PointsUsedForFittingFiltered.Add(point.Name, new List<ulong>());
                                this.PointsUsedForFittingFiltered[point.Name].Add(point.Index);
                            }
                        }
                    }
                }
                // Success requires every point to have been processed. A failure partway through
                // keeps the indices already recorded but returns the failed code.
                ret = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Mirroring is not supported for cylinders, and the feature is left unchanged.
        /// </summary>
        public override Utilities.ErrorHandle.MPError.ErrorCode MirrorFeature(Plane3d plane)
        {
            return Utilities.ErrorHandle.MPError.ErrorCode.MP_OPERATION_NOT_SUPPORTED_ON_THIS_ITEM;
        }

        /// <summary>
        /// This feature's radius minus the other feature's radius.
        /// </summary>
        public override double RadiusDifference(APIFeatureBase featureBase)
        {
            return GetRadius() - featureBase.GetRadius();
        }

        /// <summary>
        /// Side of the surface the point lies on, from the sign of DistanceTo: -1 inside, 0 on it (within 1e-6), 1 outside.
        /// </summary>
        internal override int _PointLocation(Point3D p)
        {
            double d = DistanceTo(p);
            // Example: d = 3 gives 1, d = -0.5 gives -1, and d = 4e-7 gives 0.
            return Math.Abs(d) < 1e-6 ? 0 : Math.Sign(d);
        }
    }
}
