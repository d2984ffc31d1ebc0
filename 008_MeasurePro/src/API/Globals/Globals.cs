/*
 * Defines plain data types shared across the program: a snapshot of one LADAR real-time sample,
 * recent-file entries, per-line scan buffers, a JSON-backed configuration record, camera details,
 * three-point stitching and calibration data, point-cloud points, rapid scan settings, tracker
 * readout strings and system version info. Most constructors call a private Initialize first to
 * set defaults and then overwrite from their arguments, so any field not supplied keeps its zero,
 * false or identity value. Nearly every method wraps its body in a try/catch that logs the message
 * and stack trace through LogError.logger and carries on, so a failure leaves an object partly
 * filled rather than throwing to the caller. The stitching and calibration types share a
 * MatchInputPointsOrder that passes their three stored points and the caller's three points to
 * MeasureProUtilities.MatchInputFeatures, and it reports success only when three matched points
 * come back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Threading;
using System.Xml.Linq;
using AvalonDock.Layout;
using MeasurePro;
using Microsoft.Office.Interop.Word;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Windows;
using System.Data.Common;
using RobotInterface;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using static MeasurePro.MainWindow;
using static API.Globals.Constants;
using Microsoft.Win32;
using System.Diagnostics.Eventing.Reader;
using MeasurePro.Utilities;
using static MeasurePro.Utilities.MeasureProUtilities;
using MeasurePro.Utilities.ErrorHandle;

namespace API.Globals
{
    #region Tables_Used
    /// <summary>
    /// Flat copy of one LADAR real-time sample. Every constructor sets all thirteen fields, and
    /// fields that are not passed in get zero or false.
    /// </summary>
    [Serializable]
    public class LADARRealTimeDataForDisplay
    {
        /// <summary>
        /// Copied from the source sample. Constructors that take coordinates instead of a sample
        /// leave it at 0.
        /// </summary>
        public int timestamp;
        public double x;
        public double y;
        public double z;
        public double az;
        public double el;
        public double distance;
        public double encoder_az;
        public double encoder_el;
        public double body_temp;
        /// <summary>
        /// Only a copy from a RealTimeData sample can set this to true. Instances built from
        /// coordinates are never marked valid.
        /// </summary>
        public bool distance_valid;
        public double level_1;
        public double level_2;

        public LADARRealTimeDataForDisplay()
        {
            try
            {
                this.timestamp = 0;
                this.x = 0.0;
                this.y = 0.0;
                this.z = 0.0;
                this.az = 0.0;
                this.el = 0.0;
                this.distance = 0.0;
                this.encoder_az = 0;
                this.encoder_el = 0;
                this.body_temp = 0.0;
                this.distance_valid = false;
                this.level_1 = 0.0;
                this.level_2 = 0.0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public LADARRealTimeDataForDisplay(double _x, double _y, double _z)
        {
            try
            {
                this.timestamp = 0;
                this.x = _x;
                this.y = _y;
                this.z = _z;
                this.az = 0.0;
                this.el = 0.0;
                this.distance = 0.0;
                this.encoder_az = 0;
                this.encoder_el = 0;
                this.body_temp = 0.0;
                this.distance_valid = false;
                this.level_1 = 0.0;
                this.level_2 = 0.0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Takes position, angles and distance. Timestamp, encoder, temperature and level fields
        /// stay zero, and distance_valid stays false.
        /// </summary>
        public LADARRealTimeDataForDisplay(double _x, double _y, double _z, double _az, double _el, double _dist)
        {
            try
            {
                this.timestamp = 0;
                this.x = _x; ;
                this.y = _y;
                this.z = _z;
                this.az = _az;
                this.el = _el;
                this.distance = _dist;
                this.encoder_az = 0;
                this.encoder_el = 0;
                this.body_temp = 0.0;
                this.distance_valid = false;
                this.level_1 = 0.0;
                this.level_2 = 0.0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Same as the six-value constructor but reads the coordinates from a Point3D. A null
        /// point3D throws on X, which is caught and logged, so every field keeps its language
        /// default of zero or false.
        /// </summary>
        public LADARRealTimeDataForDisplay(Point3D point3D, double _az, double _el, double _dist)
        {
            try
            {
                this.timestamp = 0;
                this.x = point3D.X;
                this.y = point3D.Y;
                this.z = point3D.Z;
                this.az = _az;
                this.el = _el;
                this.distance = _dist;
                this.encoder_az = 0;
                this.encoder_el = 0;
                this.body_temp = 0.0;
                this.distance_valid = false;
                this.level_1 = 0.0;
                this.level_2 = 0.0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Delegates to UpdateData, so a new instance is filled exactly the way a later refresh of
        /// an existing one is.
        /// </summary>
        public LADARRealTimeDataForDisplay(LadarInterfaceCSharpWrapper.RealTimeData LADARData)
        {
            try
            {
                UpdateData(LADARData);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Overwrites every field from the wrapper's sample, so one instance can be refreshed for
        /// each new sample rather than reallocated.
        /// </summary>
        public void UpdateData(LadarInterfaceCSharpWrapper.RealTimeData LADARData)
        {
            try
            {
                this.timestamp = LADARData.timestamp;
                this.x = LADARData.x;
                this.y = LADARData.y;
                this.z = LADARData.z;
                this.az = LADARData.az;
                this.el = LADARData.el;
                this.distance = LADARData.distance;
                this.encoder_az = LADARData.encoder_az;
                this.encoder_el = LADARData.encoder_el;
                this.body_temp = LADARData.body_temp;
                this.distance_valid = LADARData.distance_valid;
                this.level_1 = LADARData.level_1;
                this.level_2 = LADARData.level_2;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

    }

    /// <summary>
    /// Pairs a file path with an image path. Unlike the other types here, its constructors swallow
    /// exceptions without logging.
    /// </summary>
    public class RecentFileListHeaderImages
    {
        public string FilePath { get; set; }
        public string ImagePath { get; set; }

        public RecentFileListHeaderImages(string filePath, string imagePath)
        {
            try
            {
                this.FilePath = filePath;
                this.ImagePath = imagePath;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The image path comes from ImportKindImageDict by file kind. If that lookup throws, the
        /// exception is dropped silently, leaving FilePath set and ImagePath null.
        /// </summary>
        public RecentFileListHeaderImages(string filePath, ImportExportFileKind importExportFileKind)
        {
            try
            {
                this.FilePath = filePath;
                this.ImagePath = ImportKindImageDict[importExportFileKind];
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Buffers scanned points per line number, with one list per line, created up front in the
    /// constructor.
    /// </summary>
    public class IScanData
    {
        /// <summary>
        /// Keys start at 1, not 0. For example, numberOfLines 3 gives keys 1, 2 and 3, each with an
        /// empty list.
        /// </summary>
        public Dictionary<int, List<PointInPointCloud>> ScannedData { get; private set; }
        /// <summary>
        /// Starts as a default Vector3D. It can be changed only from inside this class because of
        /// the private setter.
        /// </summary>
        public Vector3D DirectionVector { get; private set; } = new Vector3D();

        public IScanData(int numberOfLines)
        {
            try
            {
                // A negative numberOfLines makes the Dictionary constructor throw. That is caught
                // and logged, and ScannedData stays null, so later Add and Get calls hit a null
                // reference that they also catch and log.
                ScannedData = new Dictionary<int, List<PointInPointCloud>>(numberOfLines);

                for (int i = 1; i <= numberOfLines; i++)
                {
                    ScannedData.Add(i, new List<PointInPointCloud>());
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }


        /// <summary>
        /// Replaces, rather than appends to, the stored list for an existing line. ConvertAll(p
        /// =&gt; p) builds a new list holding the same point references, so later changes to the
        /// caller's list do not reach the buffer. A scanIndex that the constructor did not create
        /// is ignored without a log entry.
        /// </summary>
        public void Add(int scanIndex, List<PointInPointCloud> pointClouds)
        {
            try
            {
                if (ScannedData.ContainsKey(scanIndex))
                {
                    ScannedData[scanIndex] = pointClouds.ConvertAll(p => p);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

            }
        }

        /// <summary>
        /// Returns a copy of a line's points, then trims the stored list to its last three points.
        /// For example, with 10 points all 10 are returned, and RemoveRange(0, 7) leaves the points
        /// that were at indices 7, 8 and 9. With fewer than three points, Count - 3 is negative, so
        /// RemoveRange throws and is logged; the copy is still returned and the stored list is left
        /// untouched. An unknown scanIndex returns an empty list.
        /// </summary>
        public List<PointInPointCloud> GetDataForAppendAndDeleteLeavingSome(int scanIndex)
        {
            List<PointInPointCloud> pointInPointClouds = new List<PointInPointCloud>();

            try
            {
                if (ScannedData.ContainsKey(scanIndex))
                {
                    pointInPointClouds = ScannedData[scanIndex].ConvertAll(p => p);

                    ScannedData[scanIndex].RemoveRange(0, ScannedData[scanIndex].Count - 3);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return pointInPointClouds;
        }
    }

    /// <summary>
    /// Configuration record with one boolean setting, readable from and writable to JSON.
    /// </summary>
    [Serializable]
    public class MPConfigurationFile
    {
        public bool EnableWelleraPLCInstrument { get; set; }

        public MPConfigurationFile()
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
        /// Copies the single setting from rhs after resetting defaults. A null rhs throws, is
        /// logged, and leaves the setting false.
        /// </summary>
        public MPConfigurationFile(MPConfigurationFile rhs)
        {
            try
            {
                Initialize();
                EnableWelleraPLCInstrument = rhs.EnableWelleraPLCInstrument;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }


        /// <summary>
        /// Starts from the false default and overrides it only when both the token and its key are
        /// present. A value that cannot be converted to bool throws inside Value&lt;bool&gt;, is
        /// logged, and leaves the setting false.
        /// </summary>
        public MPConfigurationFile(JToken val)
        {
            try
            {
                Initialize();

                //MP configuration file
                if (val != null && val["EnableWelleraPLCInstrument"] != null)
                {
                    EnableWelleraPLCInstrument = val["EnableWelleraPLCInstrument"].Value<bool>();
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

            }
        }

        /// <summary>
        /// Writes the same key that the JToken constructor reads, so the output round-trips through
        /// that constructor.
        /// </summary>
        public JObject GetJObject()
        {
            return new JObject
            {
                { "EnableWelleraPLCInstrument", EnableWelleraPLCInstrument }
            };
        }

        void Initialize()
        {
            try
            {
                EnableWelleraPLCInstrument = false;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

            }
        }

        /// <summary>
        /// Produces one line ending in a space and newline. The empty string comes back only if
        /// formatting throws.
        /// </summary>
        public override string ToString()
        {
            try
            {
                return string.Format("MPConfigurationFile:- EnableWelleraPLCInstrument:{0} \n",
                        EnableWelleraPLCInstrument);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Camera position, target, up vector and view size, with a flag that stays false until a
    /// caller sets it.
    /// </summary>
    [Serializable]
    public class HoopsCameraDetails
    {
        public Point3D CameraPosition { get; set; }
        public Point3D CameraTarget { get; set; }
        public Vector3D CameraUpVector { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public bool isDataValid { get; set; }


        public HoopsCameraDetails()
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
        /// Builds new Point3D and Vector3D instances from rhs rather than sharing its references.
        /// If rhs or one of its members is null, the exception is logged; members assigned before
        /// the failure keep the copied values and the rest keep the Initialize defaults.
        /// </summary>
        public HoopsCameraDetails(HoopsCameraDetails rhs)
        {
            try
            {
                Initialize();

                CameraPosition = new Point3D(rhs.CameraPosition);
                CameraTarget = new Point3D(rhs.CameraTarget);
                CameraUpVector = new Vector3D(rhs.CameraUpVector);
                Width = rhs.Width;
                Height = rhs.Height;
                isDataValid = rhs.isDataValid;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

            }
        }



        private void Initialize()
        {
            try
            {
                CameraPosition = new Point3D();
                CameraTarget = new Point3D();
                CameraUpVector = new Vector3D();
                Width = 0;
                Height = 0;
                isDataValid = false;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

            }
        }

        /// <summary>
        /// Each part is formatted by the member types' own ToString. A null member throws, is
        /// logged, and yields an empty string.
        /// </summary>
        public override string ToString()
        {
            try
            {
                return string.Format("HoopsCameraDetails:- CameraPosition:{0}, CameraTarget:{1}, CameraUpVector:{2}, Width:{3}, Height:{4}, isDataValid:{5} \n",
                    CameraPosition.ToString(), CameraTarget.ToString(), CameraUpVector.ToString(), Width, Height, isDataValid);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Three reference points, an origin and two others, plus their distances from the origin.
    /// </summary>
    [Serializable]
    public class LDLTComboSMRStitchingData
    {
        public Point3D Origin { get; private set; }
        public Point3D Point1 { get; private set; }
        public Point3D Point2 { get; private set; }

        /// <summary>
        /// Set by CalculateDistances only in the three-point constructor; otherwise they stay zero.
        /// </summary>
        private double DistanceOriginPoint1 { get; set; }
        private double DistanceOriginPoint2 { get; set; }

        public LDLTComboSMRStitchingData()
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
        /// Stores Copy() of each argument first, and only then calls CalculateDistances, which
        /// reads the stored Origin, Point1 and Point2, so the two steps must stay in this order. A
        /// null argument throws, is logged, and leaves the remaining points at the zero points set
        /// by Initialize.
        /// </summary>
        public LDLTComboSMRStitchingData(Point3D origin, Point3D point1, Point3D point2)
        {
            try
            {
                Initialize();

                Origin = origin.Copy();
                Point1 = point1.Copy();
                Point2 = point2.Copy();

                CalculateDistances();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }


        private void Initialize()
        {
            try
            {
                Origin = new Point3D(0, 0, 0);
                Point1 = new Point3D(0, 0, 0);
                Point2 = new Point3D(0, 0, 0);

                DistanceOriginPoint1 = 0;
                DistanceOriginPoint2 = 0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

            }
        }


        private void CalculateDistances()
        {
            try
            {
                DistanceOriginPoint1 = Origin.DistanceTo(Point1);
                DistanceOriginPoint2 = Origin.DistanceTo(Point2);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

            }
        }


        /// <summary>
        /// Passes the stored {Origin, Point1, Point2} and the three inputs to MatchInputFeatures
        /// with its final flag set to true. Only when the returned top list holds exactly three
        /// points are they returned, in the order MatchInputFeatures gives, with true.
        /// </summary>
        public bool MatchInputPointsOrder(Point3D point1, Point3D point2, Point3D point3, out Tuple<Point3D, Point3D, Point3D> matchedPoints)
        {
            // Assigned before the try, so on a failed match or any exception the caller gets the
            // inputs back in their given order along with false.
            matchedPoints = new Tuple<Point3D, Point3D, Point3D>(point1, point2, point3);

            try
            {
                List<Point3D> mPoints;
                List<Point3D> top;

                MeasureProUtilities.MatchInputFeatures(new List<Point3D>(3) { Origin, Point1, Point2 },
                    new List<Point3D>(3) { point1, point2, point3 }, out mPoints, out top, true);

                if (top.Count == 3)
                {
                    matchedPoints = new Tuple<Point3D, Point3D, Point3D>(top[0], top[1], top[2]);
                    return true;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return false;
        }
    }

    /// <summary>
    /// Calibration data for one accessory kind: three points and a 16-value transformation frame
    /// that defaults to identity.
    /// </summary>
    [Serializable]
    public class LD2LTaccessoryComboCalibrationData
    {
        /// <summary>
        /// Readonly, so only constructors set it. It is None unless the JSON constructor is given
        /// another kind.
        /// </summary>
        public readonly LDLTComboStitchingAccessory LDLTComboStitchingAccessory;

        public Point3D Origin { get; private set; }
        public Point3D Point1 { get; private set; }
        public Point3D Point2 { get; private set; }

        /// <summary>
        /// Sixteen values; Initialize fills them with the 4x4 identity pattern.
        /// </summary>
        public List<double> LD2LTaccessoryTransformationFrame { get; private set; }

        public LD2LTaccessoryComboCalibrationData()
        {
            try
            {
                Initialize();

                LDLTComboStitchingAccessory = LDLTComboStitchingAccessory.None;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public LD2LTaccessoryComboCalibrationData(Point3D origin, Point3D point1, Point3D point2)
        {
            try
            {
                Initialize();

                LDLTComboStitchingAccessory = LDLTComboStitchingAccessory.None;

                Origin = origin.Copy();
                Point1 = point1.Copy();
                Point2 = point2.Copy();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }


        /// <summary>
        /// Which JSON key is read depends on the accessory kind. ThreeSMRs reads
        /// "TransformationMatrix" plus optional "Origin", "Point1" and "Point2". i360 reads
        /// "LD2i360", and STS reads "LD2STS". A missing array key makes ToString on null throw,
        /// which is logged and leaves the frame empty.
        /// </summary>
        public LD2LTaccessoryComboCalibrationData(JObject jsonObject, LDLTComboStitchingAccessory lDLTComboStitchingAccessory)
        {
            try
            {
                Initialize();

                LDLTComboStitchingAccessory = lDLTComboStitchingAccessory;

                // Clearing before the branch means any kind not handled below, such as None, ends
                // with an empty frame rather than the identity that Initialize set.
                LD2LTaccessoryTransformationFrame.Clear();
                if (LDLTComboStitchingAccessory == LDLTComboStitchingAccessory.ThreeSMRs)
                {
                    // The array is parsed from the token's string form, and each element is
                    // converted to double. The number of values is not checked against 16.
                    foreach (var value in JArray.Parse(jsonObject["TransformationMatrix"].ToString()))
                    {
                        LD2LTaccessoryTransformationFrame.Add(value.Value<double>());
                    }

                    // If any of the three point keys is absent, the parsed matrix is kept and all
                    // three points stay at zero.
                    if (jsonObject["Origin"] == null || jsonObject["Point1"] == null || jsonObject["Point2"] == null)
                        return;

                    // Each point is held as a JSON string inside the object, so it is read as a
                    // string first and then deserialized into a Point3D.
                    Origin = JsonConvert.DeserializeObject<Point3D>(jsonObject["Origin"].Value<string>());
                    Point1 = JsonConvert.DeserializeObject<Point3D>(jsonObject["Point1"].Value<string>());
                    Point2 = JsonConvert.DeserializeObject<Point3D>(jsonObject["Point2"].Value<string>());

                }
                else if (LDLTComboStitchingAccessory == LDLTComboStitchingAccessory.i360)
                {
                    LD2LTaccessoryTransformationFrame.Clear();
                    foreach (var value in JArray.Parse(jsonObject["LD2i360"].ToString()))
                    {
                        // Values are read as float and then widened, so they carry only float
                        // precision. For example, 0.1 becomes 0.100000001490116.
                        LD2LTaccessoryTransformationFrame.Add((double)value.Value<float>());
                    }
                }
                else if (LDLTComboStitchingAccessory == LDLTComboStitchingAccessory.STS)
                {
                    // Same float-then-double conversion as the i360 branch, so the same precision
                    // limit applies.
                    foreach (var value in JArray.Parse(jsonObject["LD2STS"].ToString()))
                    {
                        LD2LTaccessoryTransformationFrame.Add((double)value.Value<float>());
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }


        private void Initialize()
        {
            try
            {
                Origin = new Point3D(0, 0, 0);
                Point1 = new Point3D(0, 0, 0);
                Point2 = new Point3D(0, 0, 0);

                LD2LTaccessoryTransformationFrame = new List<double>(16) { 1, 0, 0, 0,
                                                                           0, 1, 0, 0,
                                                                           0, 0, 1, 0,
                                                                           0, 0, 0, 1 };
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Same matching as the stitching type: the stored points are matched against the three
        /// inputs, and the inputs are returned in their given order with false if no three-point
        /// match comes back.
        /// </summary>
        public bool MatchInputPointsOrder(Point3D point1, Point3D point2, Point3D point3, out Tuple<Point3D, Point3D, Point3D> matchedPoints)
        {
            matchedPoints = new Tuple<Point3D, Point3D, Point3D>(point1, point2, point3);

            try
            {
                List<Point3D> mPoints;
                List<Point3D> top;

                MeasureProUtilities.MatchInputFeatures(new List<Point3D>(3) { Origin, Point1, Point2 },
                    new List<Point3D>(3) { point1, point2, point3 }, out mPoints, out top, true);

                if (top.Count == 3)
                {
                    matchedPoints = new Tuple<Point3D, Point3D, Point3D>(top[0], top[1], top[2]);
                    return true;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return false;
        }

        /// <summary>
        /// Requires exactly three points and returns false otherwise. Unlike the three-argument
        /// overload, its fallback tuple is three references to Origin, not the inputs.
        /// </summary>
        public bool MatchInputPointsOrder(List<Point3D> points, out Tuple<Point3D, Point3D, Point3D> matchedPoints)
        {
            matchedPoints = new Tuple<Point3D, Point3D, Point3D>(Origin, Origin, Origin);

            try
            {
                if (points.Count != 3)
                {
                    return false;
                }

                List<Point3D> mPoints;
                List<Point3D> top;

                MeasureProUtilities.MatchInputFeatures(new List<Point3D>(3) { Origin, Point1, Point2 }, points, out mPoints, out top, true);

                if (top.Count == 3)
                {
                    matchedPoints = new Tuple<Point3D, Point3D, Point3D>(top[0], top[1], top[2]);
                    return true;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return false;
        }
    }
    #endregion
    #region Data_Structures

    /// <summary>
    /// A point with an optional normal vector, each copied into new instances on construction.
    /// </summary>
    [Serializable]
    public class PointInPointCloudWCF
    {
        public Point3D CoordinatePoint { get; set; }
        public Vector3D NormalVector { get; set; }

        /// <summary>
        /// Writes X,Y,Z,I,J,K separated by commas, using the current culture's number format. For
        /// example, point (1, 2, 3) without a normal gives "1,2,3,,,".
        /// </summary>
        public override string ToString()
        {
            return CoordinatePoint.X.ToString() + "," + CoordinatePoint.Y.ToString() + "," + CoordinatePoint.Z.ToString() + "," +
                NormalVector?.I.ToString() + "," + NormalVector?.J.ToString() + "," + NormalVector?.K.ToString();
        }

        /// <summary>
        /// Builds a new Point3D from the components. NormalVector stays null.
        /// </summary>
        public PointInPointCloudWCF(Point3D coordinate)
        {
            CoordinatePoint = new Point3D(coordinate.X, coordinate.Y, coordinate.Z);
        }

        public PointInPointCloudWCF(Point3D coordinate, Vector3D normal)
        {
            CoordinatePoint = new Point3D(coordinate.X, coordinate.Y, coordinate.Z);
            // A null normal leaves NormalVector null, and ToString then writes the normal's three
            // fields empty.
            if (normal != null)
            {
                NormalVector = new Vector3D(normal.I, normal.J, normal.K);
            }
        }

        /// <summary>
        /// Members that are null in copy stay null here. Non-null ones are rebuilt as new
        /// instances.
        /// </summary>
        public PointInPointCloudWCF(PointInPointCloudWCF copy)
        {
            if (copy.CoordinatePoint != null)
            {
                CoordinatePoint = new Point3D(copy.CoordinatePoint);
            }

            if (copy.NormalVector != null)
            {
                NormalVector = new Vector3D(copy.NormalVector);
            }
        }
    }

    /// <summary>
    /// Scan settings held as public fields with no constructor, so every value starts at zero until
    /// assigned.
    /// </summary>
    [Serializable]
    public class RapidScanConfig
    {
        public int boundary_speckle_noise_size;
        public int boundary_detection_threshold;
        public int boundary_margin;
        public int edge_detection_threshold;
        public int subpixel;
        public float point_clouds_resolution;
        public float line_pixel_diff_threshold;
    }

    /// <summary>
    /// Tracker readout: position, orientation, stylus and form values held as strings, plus
    /// connection flags and mode enums.
    /// </summary>
    public class TrackerDRO
    {
        public string X { get; set; }
        public string Y { get; set; }
        public string Z { get; set; }

        public string Pitch { get; set; }
        public string Roll { get; set; }
        public string Yaw { get; set; }

        public string StylusLength { get; set; }
        public string StylusRadius { get; set; }

        public string FormError { get; set; }

        public bool IsConnected { get; set; }
        public bool DistanceError { get; set; }

        public RadianRealTimeDataForDisplay.LockedAccessory Accessory { get; set; }

        public TrackerMode Mode { get; set; }

        public MPOperationMode OPMode { get; set; }

        public LaserTrackerType TrackerType { get; set; }
        public bool isTracking { get; set; }
        public APIAccessory ConnectedAccessory { get; set; }

        /// <summary>
        /// Numeric readouts start as "0", flags start false and the mode enums start at None.
        /// ConnectedAccessory starts at ERROR instead of a none value.
        /// </summary>
        public TrackerDRO()
        {
            try
            {
                X = "0";
                Y = "0";
                Z = "0";

                Pitch = "0";
                Roll = "0";
                Yaw = "0";

                StylusLength = "0";
                StylusRadius = "0";

                FormError = "0";

                IsConnected = false;
                DistanceError = false;

                Accessory = RadianRealTimeDataForDisplay.LockedAccessory.ACCESSORY_NONE;

                Mode = TrackerMode.None;

                OPMode = MPOperationMode.None;

                TrackerType = LaserTrackerType.None;

                isTracking = false;

                ConnectedAccessory = API.Globals.APIAccessory.ERROR;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

    }

    /// <summary>
    /// Software and hardware versions and serial numbers as strings. All of them are empty until
    /// one of the Populate methods fills them.
    /// </summary>
    public class SystemInfo
    {
        //Common 
        public String MeasureProVersion { get; set; }
        public String LADARSDKVersion { get; set; }
        public String TrackerSDKVersion { get; set; }

        //LADAR 
        public String LDSerialNumber { get; set; }
        public String LDFirmwareVersion { get; set; }
        public String LDCameraFirmwareVersion { get; set; }
        public String LDDigitizerFirmwareVersion { get; set; }

        //LaserTracker
        public String LTSerialNumber { get; set; }
        public String LTFirmwareVersion { get; set; }
        public String LTAccessorySerialNumber { get; set; }

        public bool PersistenceLevelExists { get; set; }

        public SystemInfo()
        {
            try
            {
                //Common 
                MeasureProVersion = string.Empty;
                LADARSDKVersion = string.Empty;
                TrackerSDKVersion = string.Empty;

                //LADAR 
                LDSerialNumber = string.Empty;
                LDFirmwareVersion = string.Empty;
                LDCameraFirmwareVersion = string.Empty;
                LDDigitizerFirmwareVersion = string.Empty;

                //LaserTracker
                LTSerialNumber = string.Empty;
                LTFirmwareVersion = string.Empty;
                LTAccessorySerialNumber = string.Empty;

                PersistenceLevelExists = false;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Fills only the LADAR SDK version and LADAR fields, leaving tracker fields untouched, so
        /// this and a tracker Populate call can both be applied to one instance.
        /// </summary>
        public void PopulateLaserRadarInfo(LaserRadarSwHwInfo laserRadarSwHwInfo)
        {
            try
            {
                this.LADARSDKVersion = laserRadarSwHwInfo.SDKVersion;

                //LADAR 
                this.LDSerialNumber = laserRadarSwHwInfo.SerialNumber;
                this.LDFirmwareVersion = laserRadarSwHwInfo.FirmwareVersion;
                this.LDCameraFirmwareVersion = laserRadarSwHwInfo.CameraFirmwareVersion;
                this.LDDigitizerFirmwareVersion = laserRadarSwHwInfo.DigitizerFirmwareVersion;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Fills the tracker SDK version, serial, firmware and accessory serial from the tracker
        /// info object.
        /// </summary>
        public void PopulateLaserTrackerInfo(LaserTrackerSwHwInfo laserTrackerSwHwInfo)
        {
            try
            {
                this.TrackerSDKVersion = laserTrackerSwHwInfo.SDKVersion;

                //LaserTracker
                this.LTSerialNumber = laserTrackerSwHwInfo.DeviceSerialNumber;
                this.LTFirmwareVersion = laserTrackerSwHwInfo.FWVersion;
                this.LTAccessorySerialNumber = laserTrackerSwHwInfo.AccSerialNumber;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// This overload sets only the serial and firmware. TrackerSDKVersion and
        /// LTAccessorySerialNumber keep whatever values they already held.
        /// </summary>
        public void PopulateLaserTrackerInfo(api_csharp.lt.DeviceInformation laserTrackerSwHwInfo)
        {
            try
            {
                //LaserTracker
                this.LTSerialNumber = laserTrackerSwHwInfo.serial_number;
                this.LTFirmwareVersion = laserTrackerSwHwInfo.device_firmware_version;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
    }
    #endregion
}
