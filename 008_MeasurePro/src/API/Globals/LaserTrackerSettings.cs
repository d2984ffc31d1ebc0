/*
 * Holds the laser tracker configuration as 22 public properties and moves it between three forms:
 * built-in defaults, a JSON token, and a copy of another instance. Every constructor first calls
 * Initialize, so each property starts at its default. The copy constructor then takes every
 * property from the source. The JToken constructor overwrites only the keys it finds in the token.
 * GetJObject writes the same key names the JToken constructor reads, so its output can be fed back
 * to rebuild the settings. Exceptions in the constructors, Initialize and ToString are logged
 * through LogError and swallowed, not rethrown.
 */
using MeasurePro.Utilities.ErrorHandle;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;

namespace API.Globals
{
    [Serializable]
    public class LaserTrackerSettings : IAPISettings
    {
        #region Public Properties
        public string DeviceSerialNumber { get; set; }
        public string DisplayName { get; set; }
        public uint MeasurementAverageTime { get; set; }
        public uint BufferSize { get; set; }
        public uint StableWindowSize { get; set; }
        public float StableCriteria { get; set; }
        public float MovingCriteria { get; set; }
        /// <summary>
        /// In JSON this value does not travel as a plain token. GetJObject stores its serialized
        /// text as a string, and the JToken constructor parses that string back with
        /// DeserializeObject.
        /// </summary>
        public API.Globals.SMRSize SMRSize { get; set; }
        public string TrackerIP { get; set; }
        public bool LTRSUseSingleSMRStrategy { get; set; }
        public uint LTSingleSMRInitLoopsText { get; set; }
        public bool LTTurnOnCameraSearchIfSMRNotFoundAfterPointTo { get; set; }
        public float ActiveTargetOffset { get; set; }
        public uint DynSMRProbingTemporal { get; set; }
        public float DynSMRProbingSpatial { get; set; }
        public bool LTAutoHomeAfterConnect { get; set; }
        public float PointDeviationThreshold { get; set; }
        public bool CalculateGrid { get; set; }
        public bool IScan3DAutoExposureEnabled { get; set; }
        public double IScan3DManualExposureValue { get; set; }
        public bool AddTTLDataAsPointclouds { get; set; }
        public string LaserTrackerixteVioIP { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Yields an instance holding only the defaults set in Initialize.
        /// </summary>
        public LaserTrackerSettings()
        {
            Initialize();
        }

        /// <summary>
        /// Below constructor is used for deep copy 
        /// </summary>
        public LaserTrackerSettings(LaserTrackerSettings rhs)
        {
            // If rhs is null, reading its first property throws a NullReferenceException. That
            // exception is caught below, so the new object keeps the defaults from Initialize.
            try
            {
                // Sets the defaults before copying. The catch leaves the object partly copied, so
                // every property not yet reached still holds a defined value. Every property is
                // then overwritten from rhs.
                Initialize();
                // Each copied property is a value type or a string, so later changes to either
                // object do not show in the other. A new property must be added here as well, or
                // copies will silently hold its default.
                MeasurementAverageTime = rhs.MeasurementAverageTime;
                BufferSize = rhs.BufferSize;
                StableWindowSize = rhs.StableWindowSize;
                StableCriteria = rhs.StableCriteria;
                MovingCriteria = rhs.MovingCriteria;
                TrackerIP = rhs.TrackerIP;
                DeviceSerialNumber = rhs.DeviceSerialNumber;
                DisplayName = rhs.DisplayName;
                LTRSUseSingleSMRStrategy = rhs.LTRSUseSingleSMRStrategy;
                LTSingleSMRInitLoopsText = rhs.LTSingleSMRInitLoopsText;
                LTTurnOnCameraSearchIfSMRNotFoundAfterPointTo = rhs.LTTurnOnCameraSearchIfSMRNotFoundAfterPointTo;
                SMRSize = rhs.SMRSize;
                ActiveTargetOffset = rhs.ActiveTargetOffset;
                DynSMRProbingTemporal = rhs.DynSMRProbingTemporal;
                DynSMRProbingSpatial = rhs.DynSMRProbingSpatial;
                LTAutoHomeAfterConnect = rhs.LTAutoHomeAfterConnect;
                PointDeviationThreshold = rhs.PointDeviationThreshold;
                CalculateGrid = rhs.CalculateGrid;
                IScan3DAutoExposureEnabled = rhs.IScan3DAutoExposureEnabled;
                IScan3DManualExposureValue = rhs.IScan3DManualExposureValue;
                AddTTLDataAsPointclouds = rhs.AddTTLDataAsPointclouds;
                LaserTrackerixteVioIP = rhs.LaserTrackerixteVioIP;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        //constructor to load from user settings setup jstring received from the settings in JTOKEN format
        public LaserTrackerSettings(JToken val)
        {
            // A missing key, or a null token, leaves the matching property at its default. Loading
            // an empty object therefore gives the same settings as the parameterless constructor.
            try
            {
                // Defaults must be in place before the optional keys are read, because each key
                // only overwrites when present.
                Initialize();
                // With val null, all defaults are kept and the Info log below still runs.
                if (val != null)
                {
                    // Keys are read in a fixed order, and a conversion failure jumps to the catch.
                    // For example, if BufferSize held text that cannot convert to UInt32, then
                    // TrackerIP, MeasurementAverageTime and the two single-SMR keys keep their
                    // loaded values. Every key from BufferSize on keeps its default.
                    if (val["TrackerIP"] != null)
                    {
                        TrackerIP = val["TrackerIP"].Value<string>();
                    }
                    if (val["MeasurementAverageTime"] != null)
                    {
                        MeasurementAverageTime = val["MeasurementAverageTime"].Value<UInt32>();
                    }
                    if (val["LTRSUseSingleSMRStrategy"] != null)
                    {
                        LTRSUseSingleSMRStrategy = val["LTRSUseSingleSMRStrategy"].Value<Boolean>();
                    }
                    if (val["LTSingleSMRInitLoopsText"] != null)
                    {
                        LTSingleSMRInitLoopsText = val["LTSingleSMRInitLoopsText"].Value<UInt32>();
                    }
                    if (val["BufferSize"] != null)
                    {
                        BufferSize = val["BufferSize"].Value<UInt32>();
                    }
                    if (val["StableWindowSize"] != null)
                    {
                        StableWindowSize = val["StableWindowSize"].Value<UInt32>();
                    }
                    if (val["StableCriteria"] != null)
                    {
                        StableCriteria = val["StableCriteria"].Value<float>();
                    }
                    if (val["MovingCriteria"] != null)
                    {
                        MovingCriteria = val["MovingCriteria"].Value<float>();
                    }
                    if (val["DeviceSerialNumber"] != null)
                    {
                        DeviceSerialNumber = val["DeviceSerialNumber"].Value<string>();
                    }
                    if(val["DisplayName"] != null)
                    {
                        DisplayName = val["DisplayName"].Value<string>();
                    }
                    if (val["LTTurnOnCameraSearchIfSMRNotFoundAfterPointTo"] != null)
                    {
                        LTTurnOnCameraSearchIfSMRNotFoundAfterPointTo = val["LTTurnOnCameraSearchIfSMRNotFoundAfterPointTo"].Value<Boolean>();
                    }
                    // The token's value is read as a string and parsed a second time, matching how
                    // GetJObject writes it. A SMRSize key holding a bare value rather than
                    // serialized text would not round-trip this way.
                    if (val["SMRSize"] != null)
                    {
                        SMRSize = Newtonsoft.Json.JsonConvert.DeserializeObject<API.Globals.SMRSize>(val["SMRSize"].Value<string>());
                    }
                    if (val["ActiveTargetOffset"] != null)
                    {
                        ActiveTargetOffset = val["ActiveTargetOffset"].Value<float>();
                    }
                    if (val["DynSMRProbingTemporal"] != null)
                    {
                        DynSMRProbingTemporal = val["DynSMRProbingTemporal"].Value<uint>();
                    }
                    if (val["DynSMRProbingSpatial"] != null)
                    {
                        DynSMRProbingSpatial = val["DynSMRProbingSpatial"].Value<float>();
                    }
                    if (val["LTAutoHomeAfterConnect"] != null)
                    {
                        LTAutoHomeAfterConnect = val["LTAutoHomeAfterConnect"].Value<Boolean>();
                    }
                    if(val["PointDeviationThreshold"] != null)
                    {
                        PointDeviationThreshold = val["PointDeviationThreshold"].Value<float>();
                    }
                    if (val["CalculateGrid"] != null)
                    {
                        CalculateGrid = val["CalculateGrid"].Value<Boolean>();
                    }
                    if (val["IScan3DAutoExposureEnabled"]!= null)
                    {
                        IScan3DAutoExposureEnabled = val["IScan3DAutoExposureEnabled"].Value<Boolean>();
                    }
                    if (val["IScan3DManualExposureValue"] != null)
                    {
                        IScan3DManualExposureValue = val["IScan3DManualExposureValue"].Value<double>();
                    }
                    if (val["AddTTLDataAsPointclouds"] != null)
                    {
                        AddTTLDataAsPointclouds = val["AddTTLDataAsPointclouds"].Value<Boolean>();
                    }
                    if (val["LaserTrackerixteVioIP"] != null)
                    {
                        LaserTrackerixteVioIP = val["LaserTrackerixteVioIP"].Value<string>();
                    }
                }
                // Runs only when every present key converted without error. It records the
                // settings actually in effect after defaults and overrides.
                LogError.logger.Info(ToString());
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }


        #endregion

        #region Public Functions
        /// <summary>
        /// Builds a fresh JObject with one entry per property, under the same key names the JToken
        /// constructor looks up. Passing the result back through that constructor rebuilds the same
        /// values. Each key is added once; JObject.Add throws if the same key is added twice, so a
        /// new entry needs a name not yet used.
        /// </summary>
        public JObject GetJObject()
        {
            JObject val = new JObject();
            val.Add("TrackerIP", TrackerIP);
            val.Add("MeasurementAverageTime", MeasurementAverageTime);
            val.Add("LTRSUseSingleSMRStrategy", LTRSUseSingleSMRStrategy);
            val.Add("LTSingleSMRInitLoopsText", LTSingleSMRInitLoopsText);
            val.Add("BufferSize", BufferSize);
            val.Add("StableWindowSize", StableWindowSize);
            val.Add("StableCriteria", StableCriteria);
            val.Add("MovingCriteria", MovingCriteria);
            val.Add("DeviceSerialNumber", DeviceSerialNumber);
            val.Add("DisplayName",DisplayName);
            val.Add("LTTurnOnCameraSearchIfSMRNotFoundAfterPointTo", LTTurnOnCameraSearchIfSMRNotFoundAfterPointTo);
            // SMRSize is stored as the serialized text produced with a StringEnumConverter, not as
            // a nested object. The JToken constructor undoes this by reading the string and
            // deserializing it.
            val.Add("SMRSize", Newtonsoft.Json.JsonConvert.SerializeObject(SMRSize, new StringEnumConverter()));
            val.Add("ActiveTargetOffset", ActiveTargetOffset);
            val.Add("DynSMRProbingTemporal", DynSMRProbingTemporal);
            val.Add("DynSMRProbingSpatial", DynSMRProbingSpatial);
            val.Add("LTAutoHomeAfterConnect", LTAutoHomeAfterConnect);
            val.Add("PointDeviationThreshold", PointDeviationThreshold);
            val.Add("CalculateGrid", CalculateGrid);
            val.Add("IScan3DAutoExposureEnabled", IScan3DAutoExposureEnabled);
            val.Add("IScan3DManualExposureValue", IScan3DManualExposureValue);
            val.Add("AddTTLDataAsPointclouds", AddTTLDataAsPointclouds);
            val.Add("LaserTrackerixteVioIP", LaserTrackerixteVioIP);
            return val;
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// Despite its region, this is public. Calling it on an existing instance resets all 22
        /// properties to these defaults, discarding any loaded or copied values. Each constructor
        /// relies on it running first.
        /// </summary>
        public void Initialize()
        {
            try
            {
                // The numeric defaults are used unchanged whenever a loaded token lacks the key.
                // For example, a token without BufferSize leaves it at 3600000, and one without
                // StableCriteria leaves it at 0.03.
                MeasurementAverageTime = 1000;
                BufferSize = 3600000;
                StableWindowSize = 400;
                StableCriteria = 0.03f;
                MovingCriteria = 0.3f;
                // Default network addresses for the tracker and the ixteVio device; loaded
                // settings override them whenever the keys are present.
                TrackerIP = "192.168.0.168";
                DeviceSerialNumber = "Default";
                DisplayName = "Laser Tracker";
                LTRSUseSingleSMRStrategy = false;
                LTSingleSMRInitLoopsText = 3;
                LTTurnOnCameraSearchIfSMRNotFoundAfterPointTo = false;
                // This default is what a deep copy or a token without a SMRSize key will report.
                SMRSize = API.Globals.SMRSize.OneHalfInch;
                ActiveTargetOffset = 0f;
                DynSMRProbingTemporal = 500;
                DynSMRProbingSpatial = 1f;
                LTAutoHomeAfterConnect = true;
                PointDeviationThreshold = 0.5f;
                CalculateGrid = true;
                IScan3DAutoExposureEnabled = true;
                IScan3DManualExposureValue = 5.0;
                AddTTLDataAsPointclouds = true;
                LaserTrackerixteVioIP = "192.168.0.236";
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Produces one log-friendly line block, with a line break after every fifth field. The
        /// placeholders run from {0} to {21}, and their order must match the argument list below. A
        /// new property must be added to both, with the next index, or values land under the wrong
        /// label.
        /// </summary>
        public override string ToString()
        {
            // Returned unchanged when String.Format throws. For example, a placeholder index
            // beyond the argument count raises a FormatException, and callers then get an empty
            // string instead of an exception.
            string str = "";
            try
            {
                str = String.Format("LaserTrackerSettings:- "
                    + "DeviceSerialNumber: {0},"
                    + "DisplayName: {1},"
                    + "MeasurementAverageTime: {2}, "
                    + "BufferSize: {3}, "
                    + "StableWindowSize: {4},\n"
                    + "StableCriteria: {5}, "
                    + "MovingCriteria: {6}, "
                    + "SMRSize: {7}, "
                    + "TrackerIP: {8}, "
                    + "LTRSUseSingleSMRStrategy: {9},\n"
                    + "LTSingleSMRInitLoopsText: {10}, "
                    + "LTTurnOnCameraSearchIfSMRNotFoundAfterPointTo: {11}, "
                    + "ActiveTargetOffset: {12}, "
                    + "DynSMRProbingTemporal: {13}, "
                    + "DynSMRProbingSpatial: {14},\n"
                    + "LTAutoHomeAfterConnect: {15}, "
                    + "PointDeviationThreshold: {16}, "
                    + "CalculateGrid: {17}, "
                    + "IScan3DAutoExposureEnabled: {18}, "
                    + "IScan3DManualExposureValue: {19},\n"
                    + "AddTTLDataAsPointclouds: {20}, "
                    + "LaserTrackerixteVioIP: {21} \n",
                    DeviceSerialNumber,
                    DisplayName,
                    MeasurementAverageTime,
                    BufferSize,
                    StableWindowSize,
                    StableCriteria,
                    MovingCriteria,
                    SMRSize.ToString(),
                    TrackerIP,
                    LTRSUseSingleSMRStrategy,
                    LTSingleSMRInitLoopsText,
                    LTTurnOnCameraSearchIfSMRNotFoundAfterPointTo,
                    ActiveTargetOffset,
                    DynSMRProbingTemporal,
                    DynSMRProbingSpatial,
                    LTAutoHomeAfterConnect,
                    PointDeviationThreshold,
                    CalculateGrid,
                    IScan3DAutoExposureEnabled,
                    IScan3DManualExposureValue,
                    AddTTLDataAsPointclouds,
                    LaserTrackerixteVioIP
                    );
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            // The empty string here signals that formatting failed and the error was already
            // logged.
            return str;
        }
        #endregion
    }
}
