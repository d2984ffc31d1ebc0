/*
 * Represents one 3D point as a feature: a Center plus an optional normal, axis, pitch/yaw/roll
 * angles, point-cloud color, weather readings and a measured counterpart. Every constructor runs
 * Initialize first to clear state, then fills in whichever parts it was given; setters and
 * UpdateFeature change those parts later. Frame and coordinate conversions transform Center,
 * Normal, Axis and, for coordinates, Angles in place. The string and annotation builders instead
 * work on the feature returned by ConvertToCoordNew for the active coordinate frame. Nearly every
 * method catches exceptions, logs the message and stack trace, and returns an empty or default
 * result instead of throwing.
 */
using MathNet.Numerics.Distributions;
using MeasurePro.ResourceConverters;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using MessagePack;

namespace API.Globals
{
    /// <summary>
    /// Point feature built on APIFeatureBase, which supplies the Normal, Axis, FeatureDetails,
    /// FeatureProperties, WeatherData and corresponding-feature map used throughout.
    /// </summary>
    [Serializable]
    [MessagePackObject(false)]
    public class PointFeature : APIFeatureBase
    {
        /// <summary>
        /// Holds the coordinates, and X, Y and Z read and write through it, so they need Center to
        /// exist. It is null right after Initialize until a constructor or setter assigns it.
        /// </summary>
        public Point3D Center { get; private set; }
        /// <summary>
        /// Optional pitch, yaw and roll (plus Az and El where supplied). Stays null unless a
        /// constructor or AddAngles sets it, and AllToStringCollection adds angle lines only when
        /// it is present.
        /// </summary>
        public RPW Angles { get; private set; } = null;

        /// <summary>
        /// Integer MessagePack keys 0 to 2 place the three coordinates in the serialized array.
        /// Each setter writes into the existing Center object rather than creating one, so Center
        /// must already be set.
        /// </summary>
        [Key(0)]
        public double X
        {
            get
            {
                return Center.X;
            }
            set
            {
                Center.X = value;
            }
        }

        [Key(1)]
        public double Y
        {
            get
            {
                return Center.Y;
            }
            set
            {
                Center.Y = value;
            }
        }

        [Key(2)]
        public double Z
        {
            get
            {
                return Center.Z;
            }
            set
            {
                Center.Z = value;
            }
        }

        /// <summary>
        /// Per-point color; null after Initialize. The copy constructor always assigns a
        /// PointColor, which is empty when the source had none.
        /// </summary>
        public PointColor PointCloudColors { get; set; } = null;
        /// <summary>
        /// Defaults to the 4x4 identity written as 16 values; SetStitchTransformationMatrixInverse
        /// accepts only arrays of exactly that length.
        /// </summary>
        public double[] StitchTransformationMatrixInverse { get; set; } = new double[16]
            { 1, 0, 0, 0,
                0, 1, 0, 0,
                 0, 0, 1, 0,
                  0, 0,0, 1 };

        /// <summary>
        /// Display color chosen from the nominal type alone: nominal and measured features get
        /// fixed constants, any other type gets null, and PointCloudColors plays no part.
        /// </summary>
        public PointColor PointColor
        {
            get
            {
                if (this.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal)
                    return Constants.ColorNominal;
                else if (this.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                    return Constants.ColorMeasured;
                else
                    return null;
            }
        }

        public InstrumentType DeviceUsed { get; set; } = InstrumentType.None;

        public string PointGroupNameInTree { get; set; } = string.Empty;

        /// <summary>
        /// Builds a new Vector3D from the current coordinate values on each read, so changes to the
        /// vector do not move the point.
        /// </summary>
        public Vector3D ToMathVector
        {
            get
            {
                return new Vector3D(X, Y, Z);
            }
        }

        public SpatialVector3d ToVector
        {
            get
            {
                return new SpatialVector3d(this.Center);
            }
        }

        /// <summary>
        /// Assigned only by UpdateMeasureFeature, and only on nominal features; null otherwise.
        /// </summary>
        public PointFeature MeasuredFeature { get; private set; } = null;

        public string PointPickedFromCADName { get; set; } = string.Empty;
        /// <summary>
        /// All constructors wrap their work in a try, so a failure is logged and leaves a partly
        /// filled object instead of throwing. Constructors without FeatureDetails run the base
        /// default constructor.
        /// </summary>
        public PointFeature()
        {
            try
            {
                Initialize();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        public PointFeature(FeatureDetails featureDetails):base(featureDetails)
        {
            try
            {
                Initialize();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// The normal is copied last, so a null normal throws after Center is set. The exception is
        /// logged and the point keeps its Center with a null Normal.
        /// </summary>
        public PointFeature(FeatureDetails featureDetails, double x, double y, double z, SpatialVector3d normal):base(featureDetails)
        {
            try
            {
                Initialize();
                Center = new Point3D(x, y, z);
                Normal = normal.Copy();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// PointCloudColors stores the caller's PointColor reference, while the normal goes through
        /// Copy().
        /// </summary>
        public PointFeature(FeatureDetails featureDetails, double x, double y, double z, SpatialVector3d normal, PointColor pointColor):base(featureDetails)
        {
            try
            {
                Initialize();
                Center = new Point3D(x, y, z);
                PointCloudColors = pointColor;
                Normal = normal.Copy();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// DeviceUsed is assigned after normal.Copy(), so a null normal leaves DeviceUsed at None
        /// even though the coordinates and colors are already set.
        /// </summary>
        public PointFeature(FeatureDetails featureDetails, double x, double y, double z, SpatialVector3d normal, InstrumentType instrumentType, PointColor pointColor):base(featureDetails)
        {
            try
            {
                Initialize();
                Center = new Point3D(x, y, z);
                PointCloudColors = pointColor;
                Normal = normal.Copy();
                DeviceUsed = instrumentType;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        public PointFeature(FeatureDetails featureDetails, double x, double y, double z, SpatialVector3d normal, InstrumentType instrumentType):base(featureDetails)
        {
            try
            {
                Initialize();
                Center = new Point3D(x, y, z);
                Normal = normal.Copy();
                DeviceUsed = instrumentType;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        public PointFeature(FeatureDetails featureDetails, double x, double y, double z, InstrumentType instrumentType):base(featureDetails)
        {
            try
            {
                Initialize();
                Center = new Point3D(x, y, z);
                DeviceUsed = instrumentType;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        public PointFeature(double x, double y, double z)
        {
            try
            {
                Initialize();
                Center = new Point3D(x, y, z);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        public PointFeature(FeatureDetails featureDetails, double x, double y, double z):base(featureDetails)
        {
            try
            {
                Initialize();
                Center = new Point3D(x, y, z);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Takes p through Copy() rather than storing the caller's instance, unlike SetCenter.
        /// </summary>
        public PointFeature(FeatureDetails featureDetails, Point3D p):base(featureDetails)
        {
            try
            {
                Initialize();
                Center = p.Copy();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Only pitch, yaw and roll are passed on, so any Az and El in angles are dropped;
        /// AddAngles and the copy constructor pass all five.
        /// </summary>
        public PointFeature(FeatureDetails featureDetails, Point3D p, RPW angles):base(featureDetails)
        {
            try
            {
                Initialize();
                Center = p.Copy();
                Angles =new RPW(angles.Pitch, angles.Yaw, angles.Roll);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        public PointFeature(FeatureDetails featureDetails, Point3D p, SpatialVector3d normal):base(featureDetails)
        {
            try
            {
                Initialize();
                Center = p.Copy();
                Normal = normal.Copy();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        public PointFeature(Point3D p)
        {
            try
            {
                Initialize();
                Center = p.Copy();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        public PointFeature(Point3D p, PointColor pointColor)
        {
            try
            {
                Initialize();
                Center = p.Copy();
                PointCloudColors = pointColor;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Float inputs are widened to double without further rounding, but they carry only about
        /// seven significant digits to begin with.
        /// </summary>
        public PointFeature(float x, float y, float z)
        {
            try
            {
                Initialize();
                Center = new Point3D(x, y, z);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Colors are set before the normal copy, so a null normal still leaves the coordinates and
        /// colors in place.
        /// </summary>
        public PointFeature(FeatureDetails featureDetails, float x, float y, float z, PointColor pointColor, SpatialVector3d normal):base(featureDetails)
        {
            try
            {
                Initialize();
                Center = new Point3D(x, y, z);
                PointCloudColors = pointColor;
                Normal = normal.Copy();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Uses the first three elements as X, Y and Z and ignores any further ones.
        /// </summary>
        public PointFeature(FeatureDetails featureDetails, double[] a):base(featureDetails)
        {
            try
            {
                // GetUpperBound(0) is the length minus one, so arrays shorter than three fail
                // here; for example {1, 2} gives 1 < 2. This check, or a null array, throws before
                // Initialize runs, so that object keeps only what the base constructor set and
                // Center stays null.
                if (a.GetUpperBound(0) < 2)
                {
                    throw new Exception("PointFeature: Array size mismatch");
                }

                Initialize();
                Center = new Point3D(a[0], a[1], a[2]);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        public PointFeature(FeatureDetails featureDetails, Vector3D vec):base(featureDetails)
        {
            try
            {
                Initialize();
                Center = new Point3D(vec.x, vec.y, vec.z);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Builds Angles through RPW's three-argument constructor from pitch, yaw and roll only.
        /// </summary>
        public PointFeature(double x, double y, double z, double pitch, double yaw, double roll)
        {
            try
            {
                Initialize();
                Center = new Point3D(x, y, z);
                Angles = new RPW(pitch, yaw, roll);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        public PointFeature(Point3D center, SpatialVector3d normal)
        {
            try
            {
                Initialize();
                Center = center.Copy();
                Normal = normal.Copy();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        public PointFeature(PointFeature copy) : base(copy)
        {
            try
            {
                // Initialize is not called here, so fields come from the base copy plus the
                // assignments below. Center is rebuilt from copy's coordinates, which needs
                // copy.Center to be non-null; otherwise the exception is logged and nothing after
                // this line is copied.
                Center = new Point3D(copy.X, copy.Y, copy.Z);
                DeviceUsed = copy.DeviceUsed;
                // Assigns the same array instance, so both features share one matrix array until
                // SetStitchTransformationMatrixInverse replaces it on either of them.
                StitchTransformationMatrixInverse = copy.StitchTransformationMatrixInverse;
                PointGroupNameInTree = copy.PointGroupNameInTree;
                // A missing source color becomes an empty PointColor rather than null, so copies
                // differ from freshly built points here.
                if (copy.PointCloudColors != null)
                {
                    PointCloudColors = new PointColor(copy.PointCloudColors);
                }
                else
                {
                    PointCloudColors = new PointColor();
                }
                // Angles keep all five values; when the source has no angles they stay at their
                // null default.
                if (copy.Angles != null)
                {
                    Angles = new RPW(copy.Angles.Pitch, copy.Angles.Yaw, copy.Angles.Roll, copy.Angles.Az, copy.Angles.El);
                }

                // WeatherData shares the source's list instance, so readings added to one list
                // appear in the other.
                WeatherData = copy.WeatherData;
                CreationTime = copy.CreationTime;
                //Override default search distance
                this.FeatureProperties.EdgeSearchDistance = 45.0;
                AnnotationFields = DeepCopyAClass.DeepClone(copy.AnnotationFields);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }


        /// <summary>
        /// Resets the point's values; used by the constructors only.
        /// </summary>
        private void Initialize()
        {
            // Must run before a constructor sets its own values, because it nulls Center, Normal,
            // PointCloudColors and Angles. WeatherData gets a new empty list, and
            // InitializeAnnotationFields prepares the AnnotationFields read by
            // AllToAnnotationString.
            try
            {
                Center = null;
                Normal = null;
                PointCloudColors = null;
                Angles = null;
                WeatherData = new List<PointWeatherData>();
                //Override default search distance
                this.FeatureProperties.EdgeSearchDistance = 45.0;
                InitializeAnnotationFields();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// The point and normal go through Copy(), while the color reference is stored as given.
        /// Center is assigned first, so a null normal still moves the point before the exception is
        /// logged.
        /// </summary>
        public void UpdateFeature(Point3D point, SpatialVector3d normal, PointColor pointColor)
        {
            try
            {
                Center = point.Copy();
                Normal = normal.Copy();
                PointCloudColors = pointColor;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        public void UpdateFeature(Point3D center, SpatialVector3d normal)
        {
            try
            {
                this.Center = center.Copy();
                this.Normal = normal.Copy();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Replaces any existing angles with a new RPW built from all five values of the argument.
        /// </summary>
        public void AddAngles(RPW angles)
        {
            try
            {
                Angles = new RPW(angles.Pitch, angles.Yaw, angles.Roll, angles.Az, angles.El);

            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Acts only when this point is nominal: it wraps nominalFeature in a new PointFeature
        /// through the copy constructor, stores it as MeasuredFeature and returns true. Any other
        /// nominal type returns false and leaves MeasuredFeature as it was. A non-point argument
        /// becomes null through the as cast before it reaches the copy constructor.
        /// </summary>
        public override bool UpdateMeasureFeature(APIFeatureBase nominalFeature)
        {
            try
            {
                if (this.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal)
                {
                    this.MeasuredFeature = new PointFeature(nominalFeature as PointFeature);
                    return true;

                }

                return false;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return false;
        }

        /// <summary>
        /// Moves Center and rotates Normal and Axis into alignmentFrame in place; unlike
        /// ConvertToCoord, Angles are not touched. Returns true only when no step threw, and a
        /// throw midway leaves the earlier parts already converted.
        /// </summary>
        public override bool ConvertToFrame(AlignmentFrame alignmentFrame)
        {
            bool result = false;
            try
            {
                if (Center != null)
                {
                    Center.ConvertToFrame(alignmentFrame);
                }

                if (Normal != null)
                {
                    Normal.RotateToThisFrame(alignmentFrame);
                }

                if (Axis != null)
                {
                    Axis.RotateToThisFrame(alignmentFrame);
                }

                result = true;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return result;
        }


        /// <summary>
        /// Records the frame's display name before converting, then converts each part that is
        /// present in place. Absent parts are skipped rather than treated as errors.
        /// </summary>
        public override void ConvertToCoord(CoordinateFrame coordinateFrame)
        {
            try
            {
                this.CoordinateFrameName = coordinateFrame.DisplayName;

                if (Center != null)
                {
                    Center.ConvertToCoord(coordinateFrame);
                }

                if (Normal != null)
                {
                    Normal.ConvertToCoord(coordinateFrame);
                }

                if (Axis != null)
                {
                    Axis.ConvertToCoord(coordinateFrame);
                }

                if (Angles != null)
                {
                    Angles.ConvertToCoord(coordinateFrame);
                }

            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Builds a new point through the six-argument constructor, so only FeatureDetails, the
        /// coordinates, Normal and PointCloudColors carry over. Angles, DeviceUsed, weather data,
        /// group name and matrix start at their defaults. FeatureDetails and the color are passed
        /// by reference. With a null Normal, the constructor's normal.Copy() throws after the
        /// coordinates and color are set, so the copy still has them.
        /// </summary>
        public PointFeature Copy()
        {
            return new PointFeature(this.FeatureDetails, X, Y, Z, Normal, this.PointCloudColors);
        }

        /// <summary>
        /// Adds component-wise on a Copy(), leaving both operands unchanged; for example (1, 2, 3)
        /// plus (4, 5, 6) gives (5, 7, 9), keeping this point's normal and color.
        /// </summary>
        public PointFeature Add(PointFeature p)
        {
            PointFeature f = Copy();
            f.X = f.X + p.X;
            f.Y = f.Y + p.Y;
            f.Z = f.Z + p.Z;
            return f;
        }
        /// <summary>
        /// Component-wise on a Copy(); for example (5, 7, 9) minus (4, 5, 6) gives (1, 2, 3).
        /// </summary>
        public PointFeature Subtract(PointFeature p)
        {
            PointFeature f = Copy();
            f.X = f.X - p.X;
            f.Y = f.Y - p.Y;
            f.Z = f.Z - p.Z;
            return f;
        }
        /// <summary>
        /// Scales about the origin on a Copy(); for example (1, -2, 3) times 2 gives (2, -4, 6).
        /// The normal is left as it is.
        /// </summary>
        public PointFeature Scale(double d)
        {
            PointFeature f = Copy();
            f.X = f.X * d;
            f.Y = f.Y * d;
            f.Z = f.Z * d;
            return f;
        }
        /// <summary>
        /// Produces one delimited row: the three coordinates in the selected length unit, then
        /// three normal components, all taken from the feature converted to the active frame.
        /// Returns an empty string if any step throws.
        /// </summary>
        public override string AllToString(string delimiter)
        {
            string result = string.Empty;
            try
            {
                PointFeature newFeature = (PointFeature)this.ConvertToCoordNew(MeasurePro.Models.TreeModel.ActiveCoordinateFrame);
                string txtNormal = "";
                // The test reads this.Normal but the values come from the converted feature. Each
                // component uses fixed-point format with DisplayPrecision decimals, so a precision
                // of 3 writes three digits after the separator.
                if (Normal != null)
                {
                    txtNormal = delimiter + newFeature.Normal.X.ToString("F" + MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.DisplayPrecision.ToString()) + delimiter + newFeature.Normal.Y.ToString("F" + MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.DisplayPrecision.ToString()) + delimiter + newFeature.Normal.Z.ToString("F" + MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.DisplayPrecision.ToString());
                }
                else
                {
                    // A point without a normal still gets three zero columns, so every row has six
                    // fields.
                    txtNormal = delimiter + "0" + delimiter + "0" + delimiter + "0";
                }

                result += MeasurePro.ResourceConverters.UnitsConverter.ConvertToSelectedLengthUnitAndToString(newFeature.Center.X) + delimiter + MeasurePro.ResourceConverters.UnitsConverter.ConvertToSelectedLengthUnitAndToString(newFeature.Center.Y) + delimiter + MeasurePro.ResourceConverters.UnitsConverter.ConvertToSelectedLengthUnitAndToString(newFeature.Center.Z) + txtNormal;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return result;
        }

        /// <summary>
        /// Returns an empty list when Center is null. Otherwise it lists X, Y and Z in the active
        /// frame and length unit, plus pitch, yaw and roll in the selected angle unit when the
        /// converted feature has angles.
        /// </summary>
        public override ObservableCollection<string> AllToStringCollection()
        {
            ObservableCollection<string> result = new ObservableCollection<string>();

            try
            {
                if (this.Center == null)
                    return result;

                PointFeature newFeature = (PointFeature)this.ConvertToCoordNew(MeasurePro.Models.TreeModel.ActiveCoordinateFrame);
                result.Add("X: " + MeasurePro.ResourceConverters.UnitsConverter.ConvertToSelectedLengthUnitAndToString(newFeature.Center.X));
                result.Add("Y: " + MeasurePro.ResourceConverters.UnitsConverter.ConvertToSelectedLengthUnitAndToString(newFeature.Center.Y));
                result.Add("Z: " + MeasurePro.ResourceConverters.UnitsConverter.ConvertToSelectedLengthUnitAndToString(newFeature.Center.Z));

                if (newFeature.Angles != null)
                {
                    result.Add(MeasurePro.Properties.Resources.DialoguePitch + ": " + MeasurePro.ResourceConverters.UnitsConverter.ConvertToSelectedAngleUnitAndToString(newFeature.Angles.Pitch));
                    result.Add(MeasurePro.Properties.Resources.DialogueYaw + ": " + MeasurePro.ResourceConverters.UnitsConverter.ConvertToSelectedAngleUnitAndToString(newFeature.Angles.Yaw));
                    result.Add(MeasurePro.Properties.Resources.DialogueRoll + ": " + MeasurePro.ResourceConverters.UnitsConverter.ConvertToSelectedAngleUnitAndToString(newFeature.Angles.Roll));
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return result;
        }

        /// <summary>
        /// Shows only the first weather entry, as four lines in DisplayPrecision fixed-point
        /// format, and then always adds the creation time. With no weather data, only the time line
        /// is added.
        /// </summary>
        public override ObservableCollection<string> CollectionInfoToString()
        {
            var result = new ObservableCollection<string>();
            try
            {
                if (WeatherData.Count != 0)
                {
                    //BodyTemperature
                    result.Add(MeasurePro.Properties.Resources.BodyTemperature + ": " + WeatherData[0].BodyTemperature.ToString("F" + MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.DisplayPrecision.ToString()));
                    //AirTemperature
                    result.Add(MeasurePro.Properties.Resources.AirTemperature + ": " + WeatherData[0].AirTemperature.ToString("F" + MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.DisplayPrecision.ToString()));
                    //AirPressure
                    result.Add(MeasurePro.Properties.Resources.DialogueAirPressure + ": " + WeatherData[0].AirPressure.ToString("F" + MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.DisplayPrecision.ToString()));
                    //AirHumdity
                    result.Add(MeasurePro.Properties.Resources.AirHumidity + ": " + WeatherData[0].AirHumdity.ToString("F" + MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.DisplayPrecision.ToString()));
                }

                // Builds a CultureInfo from the current culture's IETF tag so CreationTime is
                // formatted with that language's conventions.
                System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag);
                //CreationTime
                result.Add(MeasurePro.Properties.Resources.ReportCreationTime + ": " + CreationTime.ToString(culture));
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return result;
        }

        /// <summary>
        /// Returns an empty list when the radial offset is exactly zero; any other value gives a
        /// single entry in the selected length unit.
        /// </summary>
        public override ObservableCollection<string> RadialOffsetInfoToString()
        {
            ObservableCollection<string> result = new ObservableCollection<string>();
            try
            {
                if (FeatureProperties.Offsets.RadialOffset == 0)
                    return result;

                result.Add(MeasurePro.ResourceConverters.UnitsConverter.ConvertToSelectedLengthUnitAndToString(FeatureProperties.Offsets.RadialOffset));
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return result;
        }

        /// <summary>
        /// Points carry no planar offset text, so this is always empty.
        /// </summary>
        public override ObservableCollection<string> PlanarOffsetInfoToString()
        {
            return new ObservableCollection<string>();
        }

        /// <summary>
        /// Each tuple holds the row name, property, label, this feature's value and the
        /// corresponding feature's value, with null where a side has no value. Values come from
        /// Center as stored, not from a feature converted to the active frame.
        /// </summary>
        public override List<(string, ReportItemProperty, string, string, string)> GenerateReportDetails()
        {
            var reportItems = new List<(string, ReportItemProperty, string, string, string)>();
            try
            {
                // Report settings for points; a null entry leaves the list empty.
                var reportStatus = MeasurePro.ViewModels.ReportSettingsViewModel.ReportTemplates[ReportItemType.Point];

                if (reportStatus != null)
                {
                    // Standalone point: three center rows, added only when the template enables
                    // Center, followed by the shared trailing rows for this feature.
                    if (this.CorrespondingNominalOrMeasuredFeatures.Count == 0)
                    {
                        if (reportStatus.ContainsKey(ReportItemProperty.Center))
                        {
                            if (reportStatus[ReportItemProperty.Center] == true)
                            {
                                reportItems.AddRange([
                                    (this.FeatureDetails.FeatureName, ReportItemProperty.Center, MeasurePro.Properties.Resources.Center + " X", MeasurePro.ResourceConverters.UnitsConverter.ConvertToSelectedLengthUnitAndToString(Center.X), null),
                                    (this.FeatureDetails.FeatureName, ReportItemProperty.Center, MeasurePro.Properties.Resources.Center + " Y", MeasurePro.ResourceConverters.UnitsConverter.ConvertToSelectedLengthUnitAndToString(Center.Y), null),
                                    (this.FeatureDetails.FeatureName, ReportItemProperty.Center, MeasurePro.Properties.Resources.Center + " Z", MeasurePro.ResourceConverters.UnitsConverter.ConvertToSelectedLengthUnitAndToString(Center.Z), null),
                                    ]);
                            }
                        }

                        reportItems.AddRange(APIFeatureBase.GenerateLastReportDetails(this));

                    }
                    else
                    {
                        // Each paired feature adds its own block named "this ; other". A value in
                        // the map that is not a PointFeature throws a cast error, and the catch
                        // then returns an empty list.
                        foreach (PointFeature correspondingFeature in this.CorrespondingNominalOrMeasuredFeatures.Values)
                        {
                            string featurePairName = this.FeatureDetails.FeatureName + " ; " + correspondingFeature.FeatureDetails.FeatureName;
                            if (reportStatus.ContainsKey(ReportItemProperty.Center))
                            {
                                if (reportStatus[ReportItemProperty.Center] == true)
                                {
                                    reportItems.AddRange([
                                        (featurePairName, ReportItemProperty.Center, MeasurePro.Properties.Resources.Center + " X", MeasurePro.ResourceConverters.UnitsConverter.ConvertToSelectedLengthUnitAndToString(Center.X), MeasurePro.ResourceConverters.UnitsConverter.ConvertToSelectedLengthUnitAndToString(correspondingFeature.Center.X)),
                                    (featurePairName, ReportItemProperty.Center, MeasurePro.Properties.Resources.Center + " Y", MeasurePro.ResourceConverters.UnitsConverter.ConvertToSelectedLengthUnitAndToString(Center.Y), MeasurePro.ResourceConverters.UnitsConverter.ConvertToSelectedLengthUnitAndToString(correspondingFeature.Center.Y)),
                                    (featurePairName, ReportItemProperty.Center, MeasurePro.Properties.Resources.Center + " Z", MeasurePro.ResourceConverters.UnitsConverter.ConvertToSelectedLengthUnitAndToString(Center.Z), MeasurePro.ResourceConverters.UnitsConverter.ConvertToSelectedLengthUnitAndToString(correspondingFeature.Center.Z)),
                                    ]);
                                }
                            }

                            // Added whether or not Center is enabled. The straight-line distance
                            // between centers goes in the last slot and this feature's value slot
                            // is null; for example centers (0, 0, 0) and (3, 4, 0) give 5 before
                            // unit conversion.
                            reportItems.Add((featurePairName, ReportItemProperty.Distance, "Distance", null, MeasurePro.ResourceConverters.UnitsConverter.ConvertToSelectedLengthUnitAndToString(Center.DistanceTo(correspondingFeature.Center))));

                            reportItems.AddRange(APIFeatureBase.GenerateLastReportDetails(correspondingFeature));
                        }
                    }

                    // Runs after all rows are built, so it sees the complete list.
                    this.ReverseReportDetailsIfMeasured(ref reportItems);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                // Discards rows built before the exception, so callers never receive a partial
                // report.
                reportItems = new List<(string, ReportItemProperty, string, string, string)>();
            }

            return reportItems;
        }

        /// <summary>
        /// Returns a single entry mapping Center to [X, Y, Z] in the feature's own frame, or null
        /// when reading Center throws.
        /// </summary>
        public override Dictionary<ReportItemProperty, List<double>> GenerateGeometryControlProperties()
        {
            Dictionary<ReportItemProperty, List<double>> hashtable = new Dictionary<ReportItemProperty, List<double>>();
            try
            {
                hashtable.Add(ReportItemProperty.Center, new List<double> { Center.X, Center.Y, Center.Z });


                return hashtable;

            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return null;
        }

        /// <summary>
        /// With Center enabled, builds three rows holding an axis label, the active-frame
        /// coordinate, and the matching coordinate of the first corresponding feature (or 0 when
        /// there is none). It then passes them to SetFeatureAnnotation together with
        /// updateLocation.
        /// </summary>
        public override void AllToAnnotationString(HPS.SegmentKey keyToInsert, bool updateLocation = true)
        {
            try
            {

                // Recreates the annotation settings when they are null, so the ContainsKey lookup
                // below has a collection to read.
                if (AnnotationFields == null)
                {
                    InitializeAnnotationFields();
                }

                PointFeature newFeature = (PointFeature)this.ConvertToCoordNew(MeasurePro.Models.TreeModel.ActiveCoordinateFrame);
                // Only the first entry enumerated from the corresponding-feature map is used,
                // converted to the active frame like this point.
                PointFeature NominalFeature = this.CorrespondingNominalOrMeasuredFeatures.Count > 0 ? (PointFeature)(this.CorrespondingNominalOrMeasuredFeatures.First().Value.ConvertToCoordNew(MeasurePro.Models.TreeModel.ActiveCoordinateFrame)) : (null);

                List<(ReportItemProperty, string, Double, Double)> stringUnits = new List<(ReportItemProperty, string, Double, Double)>();

                if (AnnotationFields.ContainsKey(ReportItemProperty.Center))
                {
                    if (AnnotationFields[ReportItemProperty.Center] == true)
                    {
                        stringUnits.AddRange([(ReportItemProperty.Center, "X", newFeature.Center.X, this.CorrespondingNominalOrMeasuredFeatures.Count > 0 ? NominalFeature.GetCenter().X : 0),
                       (ReportItemProperty.Center, "Y", newFeature.Center.Y, this.CorrespondingNominalOrMeasuredFeatures.Count > 0 ? NominalFeature.GetCenter().Y : 0),
                       (ReportItemProperty.Center, "Z", newFeature.Center.Z, this.CorrespondingNominalOrMeasuredFeatures.Count > 0 ? NominalFeature.GetCenter().Z : 0),

                    ]);
                    }
                }


                MeasurePro.Hoops.VisualizeUtilities.SetFeatureAnnotation(keyToInsert, this, stringUnits, updateLocation);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        #region Feature Spatial API

        /// <summary>
        /// Returns a new Point3D built from Center rather than Center itself.
        /// </summary>
        public override Point3D GetCenter()
        {
            return new Point3D(Center);
        }

        public override SpatialVector3d GetNormal()
        {
            if (Normal == null)
            {
                return null;
            }
            return Normal.Copy();
        }

        public override Vector3D GetAxis()
        {
            return Axis.Copy();
        }
        /// <summary>
        /// Stores the caller's Point3D itself, unlike the constructors and UpdateFeature, which use
        /// Copy(). Point3D is a class, as the X setter writing Center.X shows, so later edits to p
        /// move this point.
        /// </summary>
        public override void SetCenter(Point3D p)
        {
            try
            {
                Center = p;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        public override void SetAxis(Vector3D a)
        {
            try
            {
                Axis = a;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Stores n as given, without Copy().
        /// </summary>
        public override void SetNormal(SpatialVector3d n)
        {
            try
            {
                Normal = n;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Ignores null or any array whose length is not 16 and keeps the current matrix; otherwise
        /// stores the result of DeepCopyAClass.DeepClone(values).
        /// </summary>
        public void SetStitchTransformationMatrixInverse(double[] values)
        {
            try
            {
                if (values == null || values.Length != 16)
                    return;
                StitchTransformationMatrixInverse = new double[16];
                StitchTransformationMatrixInverse = DeepCopyAClass.DeepClone(values);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// A point has no radius to compare, so the difference is always double.MaxValue.
        /// </summary>
        public override double RadiusDifference(APIFeatureBase featureBase)
        {
            return double.MaxValue;
        }

        /// <summary>
        /// Returns direction unchanged, since a point has no radial side to flip.
        /// </summary>
        public override bool ReverseRadialOffset(bool direction)
        {
            return direction;
        }

        public override bool ReversePlanarOffset(bool direction)
        {
            return direction;
        }

        /// <summary>
        /// Only records the offset in FeatureProperties when updateOffset is true; Center is never
        /// moved. With updateOffset false, nothing changes.
        /// </summary>
        public override void ApplyRadialOffset(double offset, bool reverse, bool updateOffset = true)
        {
            try
            {
                if (updateOffset == false)
                {
                    return;
                }
                FeatureProperties.UpdateRadialOffset(offset);
                return;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return;
        }

        /// <summary>
        /// As with the radial offset, only FeatureProperties is updated, and only when UpdateOffset
        /// is true.
        /// </summary>
        public override void ApplyPlanarOffset(double offset, bool reverse, bool UpdateOffset = true)
        {
            try
            {
                if (UpdateOffset == false)
                {
                    return;
                }
                FeatureProperties.UpdatePlanarOffset(offset);
                return;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return;
        }



        /// <summary>
        /// Delegates to Point3D.DistanceTo, so both centers must be set.
        /// </summary>
        public double DistanceTo(PointFeature p)
        {
            return Center.DistanceTo(p.Center);
        }

        /// <summary>
        /// Euclidean distance from the coordinates; for example (0, 0, 0) to (3, 4, 0) gives sqrt(9
        /// + 16 + 0) = 5. The result is never negative.
        /// </summary>
        public override double DistanceTo(Point3D p)
        {
            return Math.Sqrt((X - p.X) * (X - p.X) + (Y - p.Y) * (Y - p.Y) + (Z - p.Z) * (Z - p.Z));
        }

        /// <summary>
        /// Perpendicular distance to the line. The cross product's length is |v| times |n| times
        /// the sine of the angle between them, so dividing by |n| leaves the distance. For example,
        /// the point (0, 1, 0) against a line through the origin along (2, 0, 0) gives 2 / 2 = 1. A
        /// zero direction gives 0 / 0, which is NaN.
        /// </summary>
        public double DistanceTo(Line3d l)
        {
            SpatialVector3d v = new SpatialVector3d(Center, l.Center);
            return v.Cross(l.Normal).Norm / l.Normal.Norm;
        }

        public double DistanceTo(Plane3d s)
        {
            return Center.DistanceTo(s);
        }

        public double DistanceTo(Segment3d s)
        {
            return Center.DistanceTo(s);
        }

        public double DistanceTo(Sphere s)
        {
            return Center.DistanceTo(s);
        }

        /// <summary>
        /// Delegates to the circle's own distance method, passing this point.
        /// </summary>
        public double DistanceTo(Circle3d c)
        {
            return c.DistanceTo(this);
        }

        /// <summary>
        /// Only point-to-point distance is supported; any other feature type returns the
        /// not-supported code with distance 0. A throw in the point case also leaves the
        /// not-supported code.
        /// </summary>
        public override MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode DistanceTo(APIFeatureBase p, out double distance)
        {
            MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode result = MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode.MP_FEATURE_DISTANCE_FEATURES_NOT_SUPPORTED;
            distance = 0.0;
            try
            {
                if (p is PointFeature)
                {
                    distance = this.DistanceTo(p as PointFeature);
                    result = MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS;
                }

            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return result;
        }

        /// <summary>
        /// Success is reported only when Center exists and was reflected across the plane. Mirrored
        /// is toggled on every call that reaches it, so mirroring twice sets it back to false.
        /// MirroredPlane receives DeepCopyAClass.DeepClone(plane) when a plane is given.
        /// </summary>
        public override MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode MirrorFeature(Plane3d plane)
        {
            MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode result = MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode.MP_OPERATION_NOT_SUPPORTED_ON_THIS_ITEM;
            try
            {
                if (this.Center != null)
                {
                    this.Center.MirrorCurrentPointToPlane(plane);
                    result = MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS;
                }

                if (this.Normal != null)
                {
                    this.Normal.ToMathVector().MirrorCurrentPointToPlane(plane.Normal.ToMathVector());
                }

                this.Mirrored = !this.Mirrored;

                if (plane != null)
                {
                    this.MirroredPlane = DeepCopyAClass.DeepClone(plane);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return result;
        }
        #endregion

        /// <summary>
        /// Side of the surface the point lies on, from the sign of DistanceTo: -1 inside, 0 on it (within 1e-6), 1 outside.
        /// </summary>
        internal override int _PointLocation(Point3D p)
        {
            // DistanceTo(Point3D) is a square root and never negative, so the result is 0 within
            // 1e-6 of the point and 1 otherwise; for example 5e-7 gives 0 and 0.1 gives 1. A NaN
            // distance fails the tolerance test, and Math.Sign then throws ArithmeticException.
            double d = DistanceTo(p);
            return Math.Abs(d) < 1e-6 ? 0 : Math.Sign(d);
        }
    }


}
