/*
 * Holds LADAR device settings: defaults, a copy constructor, a loader from a Json.NET token, and a
 * writer back to a JObject. Two members are nested settings objects, each with its own JToken
 * constructor, GetJObject and ToString. Those three methods here hand the matching work to the
 * nested objects. Every constructor calls Initialize first, so anything the constructor does not
 * set keeps its default. Keys are the property names through nameof, with one exception: the scan
 * resolution is written under "LDScanQualitySettings". The loader accepts that key when its own
 * name is absent.
 */
using LadarInterfaceCSharpWrapper;
using MeasurePro.Utilities.ErrorHandle;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace API.Globals
{
    /// <summary>
    /// Any property added here needs a line in Initialize, the copy constructor, the JToken
    /// constructor, GetJObject and ToString. Otherwise it is silently dropped on copy or save.
    /// </summary>
    [Serializable]
    public class LADARSettings : IAPISettings
    {
        public bool LDGoBackAfterHomeSettings { get; set; }
        public int LDGroupAVerageValueSettings { get; set; }
        public bool LDAcquireColorSettings { get; set; }
        public bool LDAutoFitSphereAfterToolBallSettings { get; set; }
        public float LDSetAirTempValueSettings { get; set; }
        public float LDSetAirPressureValueSettings { get; set; }
        public float LDSetAirHumidityValueSettings { get; set; }
        public float LDToolBallScanRadiusSettings { get; set; }
        public float LDToolBallScanResolutionSettings { get; set; }
        public string LDOmapIPSettings { get; set; }
        public bool LDFitSphereDuringScaleBarTest { get; set; }
        public bool LDUseAreaFilter { get; set; }
        public LadarGuiSettings.ScanResolution LDScanResolutionSettings { get; set; }
        /// <summary>
        /// The initializer and Initialize both give "Default"; the string constructor replaces it
        /// afterwards.
        /// </summary>
        public string DeviceSerialNumber { get; set; } = "Default";
        public uint LDNumNNPointsSettings { get; set; }
        public float LDPointDensityScaleSettings { get; set; }
        public float LDPCRetainPercentageSettings { get; set; }
        public uint LDIterationCountSettings { get; set; }
        public bool LDParkSettings { get; set; }

        /// <summary>
        /// Initialize gives both nested objects fresh instances. GetJObject and ToString call
        /// methods on both, so neither may be null when those run.
        /// </summary>
        public LADARPathGenerationSettings LADARPathGenerationSettings { get; set; }
        public LDCADContourPathSettings LDCADContourPathSettings { get; set; }

        public uint LDSinglePointAvgTime { get; set; }
        public double LDScaleBarCalibrationTestSBNominalLength { get; set; }
        public bool CalculateGrid { get; set; }
        /// <summary>
        /// Initialize already catches its own exceptions, so this catch only covers failures
        /// outside it.
        /// </summary>
        public LADARSettings()
        {
            try
            {
                Initialize();
            }
            catch (Exception m)
            {
                LogError.logger.Error("Exception Message: " + m.Message);
                LogError.logger.Error("Exception Stack Trace: " + m.StackTrace);
            }
        }

        /// <summary>
        /// Initialize must run before the assignment, because it resets DeviceSerialNumber to
        /// "Default"; swapping the two lines would lose defaultName.
        /// </summary>
        public LADARSettings(string defaultName)
        {
            try
            {
                Initialize();
                DeviceSerialNumber = defaultName;
            }
            catch (Exception m)
            {
                LogError.logger.Error("Exception Message: " + m.Message);
                LogError.logger.Error("Exception Stack Trace: " + m.StackTrace);
            }
        }
        /// <summary>
        /// Copies each property from rhs after setting defaults. If rhs is null, the first read
        /// throws; the catch logs it, and the new object keeps every default from Initialize.
        /// </summary>
        public LADARSettings(LADARSettings rhs)
        {
            try
            {
                Initialize();
                LDGoBackAfterHomeSettings = rhs.LDGoBackAfterHomeSettings;
                LDGroupAVerageValueSettings = rhs.LDGroupAVerageValueSettings;
                LDAcquireColorSettings = rhs.LDAcquireColorSettings;
                LDAutoFitSphereAfterToolBallSettings = rhs.LDAutoFitSphereAfterToolBallSettings;
                LDSetAirTempValueSettings = rhs.LDSetAirTempValueSettings;
                LDSetAirPressureValueSettings = rhs.LDSetAirPressureValueSettings;
                LDSetAirHumidityValueSettings = rhs.LDSetAirHumidityValueSettings;
                LDToolBallScanRadiusSettings = rhs.LDToolBallScanRadiusSettings;
                LDToolBallScanResolutionSettings = rhs.LDToolBallScanResolutionSettings;
                LDOmapIPSettings = rhs.LDOmapIPSettings;
                LDFitSphereDuringScaleBarTest = rhs.LDFitSphereDuringScaleBarTest;
                LDUseAreaFilter = rhs.LDUseAreaFilter;
                LDScanResolutionSettings = rhs.LDScanResolutionSettings;
                DeviceSerialNumber = rhs.DeviceSerialNumber;
                LDNumNNPointsSettings = rhs.LDNumNNPointsSettings;
                LDPointDensityScaleSettings = rhs.LDPointDensityScaleSettings;
                LDPCRetainPercentageSettings = rhs.LDPCRetainPercentageSettings;
                LDIterationCountSettings = rhs.LDIterationCountSettings;
                LDParkSettings = rhs.LDParkSettings;
                // The nested settings are taken from rhs directly, not rebuilt through their
                // constructors as the JToken path does.
                this.LDCADContourPathSettings = rhs.LDCADContourPathSettings;
                this.LADARPathGenerationSettings = rhs.LADARPathGenerationSettings;
                LDSinglePointAvgTime = rhs.LDSinglePointAvgTime;
                LDScaleBarCalibrationTestSBNominalLength = rhs.LDScaleBarCalibrationTestSBNominalLength;
                CalculateGrid = rhs.CalculateGrid;
            }
            catch (Exception m)
            {
                LogError.logger.Error("Exception Message: " + m.Message);
                LogError.logger.Error("Exception Stack Trace: " + m.StackTrace);
            }
        }
        public LADARSettings(JToken val)
        {
            try
            {
                // Defaults come first, because each key below is applied only when present; a null
                // val leaves the object at its defaults.
                Initialize();
                if (val != null)
                {
                    // Each key is read only if the indexer finds it. A value that cannot convert
                    // to the property type throws, and the catch only logs. Keys read before the
                    // failure stay loaded, and those after it, nested objects included, keep their
                    // defaults.
                    if (val[nameof(LDGoBackAfterHomeSettings)] != null)
                    {
                        LDGoBackAfterHomeSettings = (bool)val[nameof(LDGoBackAfterHomeSettings)];
                    }
                    if (val[nameof(LDGroupAVerageValueSettings)] != null)
                    {
                        LDGroupAVerageValueSettings = (int)val[nameof(LDGroupAVerageValueSettings)];
                    }
                    if (val[nameof(LDAcquireColorSettings)] != null)
                    {
                        LDAcquireColorSettings = (bool)val[nameof(LDAcquireColorSettings)];
                    }
                    if (val[nameof(LDAutoFitSphereAfterToolBallSettings)] != null)
                    {
                        LDAutoFitSphereAfterToolBallSettings = (bool)val[nameof(LDAutoFitSphereAfterToolBallSettings)];
                    }
                    if (val[nameof(LDSetAirTempValueSettings)] != null)
                    {
                        LDSetAirTempValueSettings = (float)val[nameof(LDSetAirTempValueSettings)];
                    }
                    if (val[nameof(LDSetAirPressureValueSettings)] != null)
                    {
                        LDSetAirPressureValueSettings = (float)val[nameof(LDSetAirPressureValueSettings)];
                    }
                    if (val[nameof(LDSetAirHumidityValueSettings)] != null)
                    {
                        LDSetAirHumidityValueSettings = (float)val[nameof(LDSetAirHumidityValueSettings)];
                    }
                    if (val[nameof(LDToolBallScanRadiusSettings)] != null)
                    {
                        LDToolBallScanRadiusSettings = (float)val[nameof(LDToolBallScanRadiusSettings)];
                    }
                    if (val[nameof(LDToolBallScanResolutionSettings)] != null)
                    {
                        LDToolBallScanResolutionSettings = (float)val[nameof(LDToolBallScanResolutionSettings)];
                    }
                    if (val[nameof(LDOmapIPSettings)] != null)
                    {
                        LDOmapIPSettings = (string)val[nameof(LDOmapIPSettings)];
                    }
                    if (val[nameof(LDFitSphereDuringScaleBarTest)] != null)
                    {
                        LDFitSphereDuringScaleBarTest = (bool)val[nameof(LDFitSphereDuringScaleBarTest)];
                    }
                    if (val[nameof(LDUseAreaFilter)] != null)
                    {
                        LDUseAreaFilter = (bool)val[nameof(LDUseAreaFilter)];
                    }
                    // The property's own name wins when present. Otherwise "LDScanQualitySettings"
                    // is read, which is the key GetJObject writes, so a saved object always comes
                    // back through the else branch. Either value is JSON text such as
                    // "\"NoChange\"", which DeserializeObject parses into the enum.
                    if (val[nameof(LDScanResolutionSettings)] != null)
                    {
                        LDScanResolutionSettings = JsonConvert.DeserializeObject<LadarGuiSettings.ScanResolution>(
                            (string)val[nameof(LDScanResolutionSettings)]
                            );
                    }
                    else if (val["LDScanQualitySettings"] != null)
                    {
                        LDScanResolutionSettings = JsonConvert.DeserializeObject<LadarGuiSettings.ScanResolution>(
                            (string)val["LDScanQualitySettings"]
                            );
                    }
                    if (val[nameof(DeviceSerialNumber)] != null)
                    {
                        DeviceSerialNumber = (string)val[nameof(DeviceSerialNumber)];
                    }
                    if (val[nameof(LDNumNNPointsSettings)] != null)
                    {
                        LDNumNNPointsSettings = (uint)val[nameof(LDNumNNPointsSettings)];
                    }
                    if (val[nameof(LDPointDensityScaleSettings)] != null)
                    {
                        LDPointDensityScaleSettings = (float)val[nameof(LDPointDensityScaleSettings)];
                    }
                    if (val[nameof(LDPCRetainPercentageSettings)] != null)
                    {
                        LDPCRetainPercentageSettings = (float)val[nameof(LDPCRetainPercentageSettings)];
                    }
                    if (val[nameof(LDIterationCountSettings)] != null)
                    {
                        LDIterationCountSettings = (uint)val[nameof(LDIterationCountSettings)];
                    }
                    if (val[nameof(LDParkSettings)] != null)
                    {
                        LDParkSettings = (bool)val[nameof(LDParkSettings)];
                    }
                    if (val[nameof(LADARPathGenerationSettings)] != null)
                    {
                        // The sub-token is handed to the nested type's own JToken constructor.
                        // When the key is absent, the fresh instance from Initialize stays.
                        this.LADARPathGenerationSettings =
                            new LADARPathGenerationSettings(val[nameof(LADARPathGenerationSettings)]);
                    }
                    if (val[nameof(LDCADContourPathSettings)] != null)
                    {
                        this.LDCADContourPathSettings =
                            new LDCADContourPathSettings(val[nameof(LDCADContourPathSettings)]);
                    }
                    if (val[nameof(LDSinglePointAvgTime)] != null)
                    {
                        LDSinglePointAvgTime = (uint)val[nameof(LDSinglePointAvgTime)];
                    }

                    if (val[nameof(LDScaleBarCalibrationTestSBNominalLength)] != null)
                    {
                        LDScaleBarCalibrationTestSBNominalLength = (double)val[nameof(LDScaleBarCalibrationTestSBNominalLength)];
                    }

                    if (val[nameof(CalculateGrid)] != null)
                    {
                        CalculateGrid = (bool)val[nameof(CalculateGrid)];
                    }
                }
                // Logs the loaded state at Info, including the nested settings through their
                // ToString.
                LogError.logger.Info(ToString());
            }
            catch (Exception m)
            {
                LogError.logger.Error("Exception Message: " + m.Message);
                LogError.logger.Error("Exception Stack Trace: " + m.StackTrace);
            }
        }

        /// <summary>
        /// Requires both nested settings to be non-null, since their GetJObject is called with no
        /// check and this method has no catch. The result, passed to the JToken constructor,
        /// rebuilds an equal set of values.
        /// </summary>
        public JObject GetJObject()
        {
            var value = new JObject();
            value.Add(nameof(LDGoBackAfterHomeSettings), LDGoBackAfterHomeSettings);
            value.Add(nameof(LDGroupAVerageValueSettings), LDGroupAVerageValueSettings);
            value.Add(nameof(LDAcquireColorSettings), LDAcquireColorSettings);
            value.Add(nameof(LDAutoFitSphereAfterToolBallSettings), LDAutoFitSphereAfterToolBallSettings);
            value.Add(nameof(LDSetAirTempValueSettings), LDSetAirTempValueSettings);
            value.Add(nameof(LDSetAirPressureValueSettings), LDSetAirPressureValueSettings);
            value.Add(nameof(LDSetAirHumidityValueSettings), LDSetAirHumidityValueSettings);
            value.Add(nameof(LDToolBallScanRadiusSettings), LDToolBallScanRadiusSettings);
            value.Add(nameof(LDToolBallScanResolutionSettings), LDToolBallScanResolutionSettings);
            value.Add(nameof(LDOmapIPSettings), LDOmapIPSettings);
            value.Add(nameof(LDFitSphereDuringScaleBarTest), LDFitSphereDuringScaleBarTest);
            value.Add(nameof(LDUseAreaFilter), LDUseAreaFilter);
            // Written only under "LDScanQualitySettings", never under the property's own name. The
            // value is the JSON text of the enum name, for example "\"NoChange\"" with quotes. The
            // JToken constructor's fallback branch reads it back.
            value.Add("LDScanQualitySettings", JsonConvert.SerializeObject(LDScanResolutionSettings, new StringEnumConverter()));
            value.Add(nameof(DeviceSerialNumber), DeviceSerialNumber);
            value.Add(nameof(LDNumNNPointsSettings), LDNumNNPointsSettings);
            value.Add(nameof(LDPointDensityScaleSettings), LDPointDensityScaleSettings);
            value.Add(nameof(LDPCRetainPercentageSettings), LDPCRetainPercentageSettings);
            value.Add(nameof(LDIterationCountSettings), LDIterationCountSettings);
            value.Add(nameof(LDParkSettings), LDParkSettings);
            // Embeds the nested objects as child JObjects, which the JToken constructor passes to
            // the nested constructors.
            value.Add(nameof(LADARPathGenerationSettings), LADARPathGenerationSettings.GetJObject());
            value.Add(nameof(LDCADContourPathSettings), LDCADContourPathSettings.GetJObject());
            value.Add(nameof(LDSinglePointAvgTime), LDSinglePointAvgTime);
            value.Add(nameof(LDScaleBarCalibrationTestSBNominalLength), LDScaleBarCalibrationTestSBNominalLength);
            value.Add(nameof(CalculateGrid), CalculateGrid);
            return value;
        }

        /// <summary>
        /// Sets the value every constructor starts from and every missing JSON key falls back to.
        /// </summary>
        public void Initialize()
        {
            try
            {
                LDGoBackAfterHomeSettings = true;
                LDGroupAVerageValueSettings = 5;
                LDAcquireColorSettings = true;
                LDAutoFitSphereAfterToolBallSettings = true;
                LDSetAirTempValueSettings = 20f;
                LDSetAirPressureValueSettings = 760f;
                LDSetAirHumidityValueSettings = 50f;
                LDToolBallScanRadiusSettings = 19.05f;
                LDToolBallScanResolutionSettings = 1f;
                LDOmapIPSettings = "192.168.0.168";
                LDFitSphereDuringScaleBarTest = false;
                LDUseAreaFilter = false;
                LDScanResolutionSettings = LadarInterfaceCSharpWrapper.LadarGuiSettings.ScanResolution.NoChange;
                DeviceSerialNumber = "Default";
                LDNumNNPointsSettings = 24;
                LDPointDensityScaleSettings = 2.0f;
                LDPCRetainPercentageSettings = 75f;
                LDIterationCountSettings = 3;
                LDParkSettings = true;
                // New nested instances on each call mean two objects built from defaults never
                // hold the same nested instance.
                LADARPathGenerationSettings = new LADARPathGenerationSettings();
                LDCADContourPathSettings = new LDCADContourPathSettings();
                LDSinglePointAvgTime = 100;
                LDScaleBarCalibrationTestSBNominalLength = 0.0;
                CalculateGrid = false;
            }
            catch (Exception m)
            {
                LogError.logger.Error("Exception Message: " + m.Message);
                LogError.logger.Error("Exception Stack Trace: " + m.StackTrace);
            }
        }

        public override string ToString()
        {
            // ret is assigned only once the whole string is built. If any part throws, for example
            // a null nested object, the method returns this empty string.
            var ret = "";
            try
            {
                // The embedded "\n" pieces break the log text into several lines of a few fields
                // each; the empty $"" pieces add nothing.
                ret = $"LADARSettings:- DeviceSerialNumber: {DeviceSerialNumber}," +
                    $"LDGroupAVerageValueSettings: {LDGroupAVerageValueSettings}," +
                    $"LDAcquireColorSettings: {LDAcquireColorSettings}," +
                    $"LDAutoFitSphereAfterToolBallSettings: {LDAutoFitSphereAfterToolBallSettings},"

                    + $"LDSetAirTempValueSettings: {LDSetAirTempValueSettings}," +
                    $"\n" + $"" +
                    $"LDSetAirPressureValueSettings: {LDSetAirPressureValueSettings}," +
                    $"LDSetAirHumidityValueSettings: {LDSetAirHumidityValueSettings}," +
                    $"LDToolBallScanRadiusSettings: {LDToolBallScanRadiusSettings},"
                    + $"LDToolBallScanResolutionSettings: {LDToolBallScanResolutionSettings}," +
                    $"LDOmapIPSettings: {LDOmapIPSettings}," +
                    $"\n" + $"" +
                    $"LDFitSphereDuringScaleBarTest: {LDFitSphereDuringScaleBarTest}," +
                    $"LDUseAreaFilter: {LDUseAreaFilter}, " +
                    $"LDGoBackAfterHomeSettings: {LDGoBackAfterHomeSettings}," +
                    $"LDScanResolutionSettings: {LDScanResolutionSettings.ToString()}," +
                    $"LDNumNNPointsSettings: {LDNumNNPointsSettings}," +
                    $"\n" + $"" +
                    $"LDPointDensityScaleSettings: {LDPointDensityScaleSettings}," +
                    $"LDPCRetainPercentageSettings: {LDPCRetainPercentageSettings}," +
                    $"LDIterationCountSettings: {LDIterationCountSettings}," +
                    $"LDParkSettings: {LDParkSettings}," +
                    $"LADARPathGenerationSettings: {LADARPathGenerationSettings.ToString()}," +
                    $"\n" +
                    $"LDCADContourPathSettings: {LDCADContourPathSettings.ToString()}," +
                    $"LDSinglePointAvgTime: {LDSinglePointAvgTime}, " +
                    $"LDScaleBarCalibrationTestSBNominalLength: {LDScaleBarCalibrationTestSBNominalLength}, " +
                    $"CalculateGrid: {CalculateGrid} " +
                    $"\n";
            }
            catch (Exception m)
            {
                LogError.logger.Error("Exception Message: " + m.Message);
                LogError.logger.Error("Exception Stack Trace: " + m.StackTrace);
            }
            return ret;
        }
    }
}
