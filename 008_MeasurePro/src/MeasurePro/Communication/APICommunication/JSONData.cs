/*
 * Defines the objects that the API controllers return and Web API serializes to JSON: a DRO
 * snapshot split into instrument state and readout, CAD inspection rows, mode information, name
 * lists, and point and pointcloud details. DROContent is the only type that converts a source
 * object. It renders a TrackerDRO's enum fields as strings through ToEnumString and copies its
 * readout values into a nested DRO. Each constructor wraps its assignments in a try/catch that
 * logs the message and stack trace to LogError.logger and carries on, so a failed construction
 * gives a partly filled object rather than an exception. Parameterless constructors set strings to
 * string.Empty and numbers to zero or false, while a few collections are left null.
 */
using System;
using System.Collections.Generic;
using MeasurePro.Utilities.ErrorHandle;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using MeasurePro.Utilities;
using API.Globals;
using static API.Globals.RadianRealTimeDataForDisplay;

namespace MeasurePro.Communication.APICommunication
{
    /// <summary>
    /// The two nested objects, instrument and dro, make up the GET /api/v1/DRO response. The
    /// parameterless constructor fills both with empty defaults, so a fresh instance serializes
    /// them with empty values instead of null.
    /// </summary>
    public class DROContent
    {
        public Instrument instrument { get; set; }
        public DRO dro { get; set; }

        public DROContent()
        {
            try
            {
                instrument = new Instrument();
                dro = new DRO();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        /// <summary>
        /// Builds the instrument part first, then dro. If trackerDRO is null, the first member
        /// access throws, the catch logs it, and both properties stay null. If only the DRO
        /// arguments fail, instrument is already set and dro stays null.
        /// </summary>
        public DROContent(TrackerDRO trackerDRO)
        {
            try
            {
                // Each enum member is rendered by ToEnumString with its own enum type as the type
                // argument. trackerDRO.isTracking fills the sdkMode parameter, which the
                // Instrument constructor stores in isTracking.
                instrument = new Instrument(trackerDRO.IsConnected, trackerDRO.DistanceError,
                    trackerDRO.Mode.ToEnumString<TrackerMode>(), trackerDRO.Accessory.ToEnumString<LockedAccessory>(),
                    trackerDRO.TrackerType.ToEnumString<LaserTrackerType>(), trackerDRO.OPMode.ToEnumString<MPOperationMode>(),
                    trackerDRO.isTracking, trackerDRO.ConnectedAccessory.ToEnumString<APIAccessory>());
                // The readout values are passed as they are; the DRO constructor takes strings, so
                // no number formatting happens at this point.
                dro = new DRO(trackerDRO.X, trackerDRO.Y, trackerDRO.Z, trackerDRO.Pitch, trackerDRO.Roll, trackerDRO.Yaw,
                    trackerDRO.StylusLength, trackerDRO.StylusRadius, trackerDRO.FormError);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        /// <summary>
        /// Holds connection and mode state. Mode, accessory, instrument type, operating mode and
        /// connected accessory are strings, so their enum names reach JSON as text.
        /// </summary>
        public class Instrument
        {
            public bool IsConnected { get; set; }
            public bool DistanceError { get; set; }
            public string Mode { get; set; }
            public string Accessory { get; set; }
            public string InstrumentType { get; set; }
            public string OperatingMode { get; set; }
            public bool isTracking { get; set; }
            public string ConnectedAccessory { get; set; }

            public Instrument()
            {
                try
                {
                    this.IsConnected = false;
                    this.DistanceError = false;
                    this.Mode = string.Empty;
                    this.Accessory = string.Empty;
                    this.InstrumentType = string.Empty;
                    this.OperatingMode = string.Empty;
                    this.isTracking = false;
                    this.ConnectedAccessory = string.Empty;
                }
                catch (Exception e)
                {
                    LogError.logger.Error("Exception Message: " + e.Message);
                    LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                }
            }
            /// <summary>
            /// All eight arguments are positional, so order matters: the seventh, sdkMode, lands in
            /// isTracking and the eighth in ConnectedAccessory.
            /// </summary>
            public Instrument(bool connected, bool distanceerror, string mode, string accessory, string instrumenttype, string opMode, bool sdkMode, string cAccessory)
            {
                try
                {
                    this.IsConnected = connected;
                    this.DistanceError = distanceerror;
                    this.Mode = mode;
                    this.Accessory = accessory;
                    this.InstrumentType = instrumenttype;
                    this.OperatingMode = opMode;
                    this.isTracking = sdkMode;
                    this.ConnectedAccessory = cAccessory;
                }
                catch (Exception e)
                {
                    LogError.logger.Error("Exception Message: " + e.Message);
                    LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                }
            }
        }
        /// <summary>
        /// Position, orientation and stylus readout, all held as strings; the parameterless form
        /// uses empty strings, so an unfilled readout serializes as empty text rather than null.
        /// </summary>
        public class DRO
        {
            public string X { get; set; }
            public string Y { get; set; }
            public string Z { get; set; }
            public string Pitch { get; set; }
            public string Roll { get; set; }
            public string Yaw { get; set; }
            public string StylusLength { get; set; }
            public string StylusDiameter { get; set; }
            public string FormError { get; set; }

            public DRO()
            {
                try
                {
                    this.X = string.Empty;
                    this.Y = string.Empty;
                    this.Z = string.Empty;
                    this.Pitch = string.Empty;
                    this.Roll = string.Empty;
                    this.Yaw = string.Empty;
                    this.StylusLength = string.Empty;
                    this.StylusDiameter = string.Empty;
                    this.FormError = string.Empty;
                }
                catch (Exception e)
                {
                    LogError.logger.Error("Exception Message: " + e.Message);
                    LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                }
            }

            /// <summary>
            /// Arguments map one to one in order: x, y, z, pitch, roll, yaw, then length to
            /// StylusLength, diameter to StylusDiameter and error to FormError.
            /// </summary>
            public DRO(string x, string y, string z, string pitch, string roll, string yaw, string length, string diameter, string error)
            {
                try
                {
                    this.X = x;
                    this.Y = y;
                    this.Z = z;
                    this.Pitch = pitch;
                    this.Roll = roll;
                    this.Yaw = yaw;
                    this.StylusLength = length;
                    this.StylusDiameter = diameter;
                    this.FormError = error;
                }
                catch (Exception e)
                {
                    LogError.logger.Error("Exception Message: " + e.Message);
                    LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                }
            }
        }
    }

    /// <summary>
    /// Pairs a CAD coordinate with an inspected coordinate, a deviation and a colour given as
    /// separate R, G, B integers. The coordinates and deviation are strings, and the colour
    /// channels default to 0.
    /// </summary>
    public class CADInspection
    {
        public string CADx { get; set; }
        public string CADy { get; set; }
        public string CADz { get; set; }
        public string Inspectx { get; set; }
        public string Inspecty { get; set; }
        public string Inspectz { get; set; }
        public string Deviation { get; set; }
        public int R { get; set; }
        public int G { get; set; }
        public int B { get; set; }

        public CADInspection()
        {
            try
            {
                this.CADx = string.Empty;
                this.CADy = string.Empty;
                this.CADz = string.Empty;
                this.Inspectx = string.Empty;
                this.Inspecty = string.Empty;
                this.Inspectz = string.Empty;
                this.Deviation = string.Empty;
                this.R = 0;
                this.G = 0;
                this.B = 0;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        /// <summary>
        /// Purely positional: the first three arguments fill the CAD coordinates, the next three
        /// the inspected ones, then deviation, r, g and b.
        /// </summary>
        public CADInspection(string cx, string cy, string cz, string ix, string iy, string iz, string deviation, int r, int g, int b)
        {
            try
            {
                this.CADx = cx;
                this.CADy = cy;
                this.CADz = cz;
                this.Inspectx = ix;
                this.Inspecty = iy;
                this.Inspectz = iz;
                this.Deviation = deviation;
                this.R = r;
                this.G = g;
                this.B = b;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
    }

    /// <summary>
    /// Pairs an operation mode name with a map from string keys to string lists. The parameterless
    /// constructor leaves InfoCollection null, while ModeInformation(opMode) creates an empty
    /// dictionary, so only an instance built the second way can take entries at once without a null
    /// check.
    /// </summary>
    public class ModeInformation
    {
        public Dictionary<string, List<string>> InfoCollection { get; set; }
        public string OperationMode { get; set; }
        public ModeInformation()
        {
            try
            {
                this.InfoCollection = null;
                this.OperationMode = string.Empty;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        public ModeInformation(string opMode)
        {
            try
            {
                InfoCollection = new Dictionary<string, List<string>>();
                this.OperationMode = opMode;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
    }

    /// <summary>
    /// A name list together with its count, returned by the list endpoints.
    /// </summary>
    public class AllNames
    {
        public int Count { get; set; }
        public List<string> Names { get; set; }

        public AllNames()
        {
            try
            {
                this.Names = null;
                this.Count = 0;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        /// <summary>
        /// Names keeps the caller's list by reference, and Count is read only once, here. For
        /// example, a list of 3 gives Count 3, and adding a fourth item afterwards shows up in
        /// Names but leaves Count at 3. A null list throws on Names.Count; the catch logs it, and
        /// the object keeps Names null and Count 0.
        /// </summary>
        public AllNames(List<string> names)
        {
            try
            {
                Names = names;
                this.Count = Names.Count;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
    }

    /// <summary>
    /// Summary of one pointcloud: its name, number of points, whether normals were calculated, and
    /// device position and alignment frame strings.
    /// </summary>
    public class PointcloudInfo
    {
        public string Name { get; set; }
        public int PointCount { get; set; }
        public bool NormalsCalculated { get; set; }
        public string DevicePosition { get; set;}
        public string AlignmentFrame { get; set;}

        public PointcloudInfo()
        {
            try
            {
                Name = string.Empty;
                PointCount = 0;
                NormalsCalculated = false;
                DevicePosition = string.Empty;
                AlignmentFrame = string.Empty;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        /// <summary>
        /// Arguments are stored in order: name, count into PointCount, normals into
        /// NormalsCalculated, then position and frame.
        /// </summary>
        public PointcloudInfo(string name, int count, bool normals, string position, string frame)
        {
            try
            {
                this.Name = name;
                this.PointCount = count;
                this.NormalsCalculated = normals;
                this.DevicePosition = position;
                this.AlignmentFrame = frame;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
    }

    /// <summary>
    /// Coordinates here are doubles, unlike the string readout in DROContent.DRO, and they default
    /// to 0.
    /// </summary>
    public class PointInfo
    {
        public string Name { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public string Device { get; set; }
        public string DevicePosition { get; set; }
        public string AlignmentFrame { get; set; }
        public string NominalType { get; set; }
        public List<string> AssociatedNodes { get; set; }

        /// <summary>
        /// AssociatedNodes is not set here, so a default PointInfo serializes it as null while
        /// every string field is empty.
        /// </summary>
        public PointInfo()
        {
            try
            {
                Name = string.Empty;
                X = 0;
                Y = 0;
                Z = 0;
                Device = string.Empty;
                DevicePosition = string.Empty;
                AlignmentFrame = string.Empty;
                NominalType = string.Empty;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        /// <summary>
        /// children is stored by reference as AssociatedNodes, so later changes to that list show
        /// up in this object.
        /// </summary>
        public PointInfo(string name, double x, double y, double z, string device, string position, string frame, string nominalType, List<string> children)
        {
            try
            {
                this.Name = name;
                this.X = x;
                this.Y = y;
                this.Z = z;
                this.Device = device;
                this.DevicePosition = position;
                this.AlignmentFrame = frame;
                this.NominalType = nominalType;
                this.AssociatedNodes = children;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
    }
}
