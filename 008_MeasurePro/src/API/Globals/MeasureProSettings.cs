/*
 * Holds the user-adjustable application settings and converts them to and from a JSON object. The
 * JToken constructor first resets every property through Initialize and then overwrites only the
 * keys found in the token, so a partial or older settings file still gives a complete object.
 * Nested groups are handed to their own types' JToken constructors on load and to their GetJObject
 * methods on save. GetJObject writes enums and the tolerance dictionary as JSON-encoded strings,
 * which the constructor decodes again. Failures while loading, resetting or formatting are logged
 * through LogError instead of being thrown.
 */
using log4net;
using MeasurePro.Utilities.ErrorHandle;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;


namespace API.Globals
{
    /// <summary>
    /// MeasureProSettings data of the project.
    /// This will hold all Settings set by user for MeasureProSettings
    /// </summary>
    [Serializable]
    public class MeasureProSettings : IAPISettings
    {
        #region private member variable
        /// <summary>
        /// Backing field for MetricOnlyVisibility, so the setter can force the units. It is not
        /// written by GetJObject or read by the JToken constructor, so it is false after every
        /// construction.
        /// </summary>
        private bool _MetricOnlyVisibility;
        #endregion

        #region public properties
        public bool IsDeptOfFieldAvailable { get; set; }

        public float GetDeptOfFieldValue { get; set; }

        public LengthUnitType LengthUnit { get; set; }

        public TemperatureUnitType TempUnit { get; set; }

        public AngleUnitType AngleUnit { get; set; }

        public string PolyWorksVersionSettings { get; set; }

        public string ParameterDirectorySettings { get; set; }

        public bool CADAutoExtractFeaturesInVizAfterImport { get; set; }

        public bool EnableDisableDetailedLogs { get; set; }

        public List<InstrumentType> InstrumentsAdded { get; set; }

        public List<SupportingInstrumentType> SupportingInstrumentsAdded { get; set; }

        public int MaxPointsImportFromFileOrFromPointClouds { get; set; }

        public bool MeasureProCheckUnSavedProjectAfterStart { get; set; }

        public bool MeasureProMultipleInstrumentsAllowed { get; set; }

        public int DisplayPrecision { get; set; }

        public int DisplayPrecisionAngle { get; set; }

        public int DisplayPrecisionOrientation { get; set; }

        public float FeatureMatchingDuplicateThreshold { get; set; }

        public float FeatureMatchingThreshold { get; set; }

        public CoordinateSystem CoordinateSystem { get; set; }

        public RobotType LastRobotUsed { get; set; }

        public bool CalculateNormalDuringScan { get; set; }

        /// <summary>
        /// Setting this to true also forces millimetres, Celsius and degrees onto LengthUnit,
        /// TempUnit and AngleUnit. Setting it to false leaves the current units unchanged. The
        /// units stay settable afterwards, so a later assignment can move them off metric while
        /// this flag still reads true.
        /// </summary>
        public bool MetricOnlyVisibility
        {
            get { return _MetricOnlyVisibility; }
            set
            {
                _MetricOnlyVisibility = value;
                if (_MetricOnlyVisibility)
                {
                    LengthUnit = LengthUnitType.LengthUnit_MM;
                    TempUnit = TemperatureUnitType.TempUnit_C;
                    AngleUnit = AngleUnitType.AngleUnit_Deg;
                }
            }
        }

        /// <summary>
        /// Only this initializer sets the log path: Initialize does not touch it, and it is neither
        /// saved nor loaded. ToString still reports it.
        /// </summary>
        public string LogFilePath { get; set; } = @"C:\Users\Public\Documents\MeasurePro\MPLogs\MeasurePro.log";

        public string MeasureProTempDirectory { get; set; } = Path.GetTempPath();

        public string MeasureProNewProjectDirectory { get; set; } = Path.GetTempPath();

        /// <summary>
        /// Initialize runs after this initializer and sets the value to 4, so a new instance starts
        /// with 4. The 2 here has no effect unless Initialize fails before reaching that
        /// assignment.
        /// </summary>
        public int OpenRecentFilesShortCutNumberOfFiles { get; set; } = 2;

        public PLCType LastPLCTypeUsed { get; set; } = PLCType.IxdaVia;

        public NewProjectRetentionPolicy NewProjectRetentionPolicy { get; set; }

        public bool MuteSounds { get; set; }

        public bool CompactModeOnStartupChecked { get; set; }

        /// <summary>
        /// Initialize overwrites this empty default with a fixed install path. A loaded
        /// "PolyWorksExeLocation" key replaces that path in turn.
        /// </summary>
        public string PolyWorksExeLocation { get; set; } = string.Empty;

        public SPCType LastSPCTypeUsed { get; set; } = SPCType.IxdaVia;

        public LinearRailType LastLinearTypeUsed { get; set; } = LinearRailType.API;

        public string PythonEXEDirectorySettings { get; set; } = string.Empty;

        /// <summary>
        /// Not a setting but a constant value.
        /// </summary>
        public double ReportCgTolerancePercent { get; set; } = 20;

        /// <summary>
        /// Not a setting but a constant value.
        /// </summary>
        public double ReportCgNumStdDev { get; set; } = 6;

        /// <summary>
        /// Saved and loaded as plain doubles. Initialize resets them to 1.0 and 0.5, the same
        /// values as these initializers.
        /// </summary>
        public double ScaleBarTestNominalValue { get; set; } = 1;

        public double ScaleBarTestDeviationValue { get; set; } = 0.5;

        public MPLanguage MPLanguage { get; set; }

        /// <summary>
        /// Each nested settings group below is created here, created again in Initialize, and
        /// replaced through its JToken constructor when the matching key is present in loaded JSON.
        /// </summary>
        public PointCloudSelectionModeSettings PointCloudSelectionModeSettings { get; set; } = new PointCloudSelectionModeSettings();

        public ScanParameterSettings ScanParameterSettings { get; set; } = new ScanParameterSettings();

        #region Feature Extraction
        public FeatureProperties FeatureProperties { get; set; } = new FeatureProperties();
        #endregion

        public VisualizeSettings VisualizeSettings { get; set; } = new VisualizeSettings();
        
        public CADImportSettings CADImportSettings { get; set; } = new CADImportSettings();


        #region AutoSave
        /// <summary>
        /// AutoSaveFreq is stored as a JSON-encoded enum name, like the other enum settings.
        /// </summary>
        public bool AutoSaveEnable { get; set; } = true;

        public AutoSaveFrequency AutoSaveFreq { get; set; } = AutoSaveFrequency.TenMinutes;
        #endregion

        public EngineeringSettings EngineeringSettings { get; set; } = new EngineeringSettings();

        /// <summary>
        /// Length and angle tolerances, keyed by device.
        /// </summary>
        public Dictionary<string, DeviceTolerances> Tolerances { get; set; } = new Dictionary<string, DeviceTolerances>();
        #endregion public properties

        /// <summary>
        /// Fills every property with its default by calling Initialize.
        /// </summary>
        public MeasureProSettings()
        {
            Initialize();
        }

        /// <summary>
        /// Loads settings from a token written by GetJObject. Any exception from a bad value is
        /// caught and logged, so the object is returned half-loaded: keys handled before the
        /// failure keep their loaded values and all later keys keep their defaults. For example, a
        /// non-numeric "DisplayPrecision" stops the load there, and every key after it is not
        /// applied.
        /// </summary>
        public MeasureProSettings(JToken val)
        {
            try
            {
                // Resetting first is what lets each missing key below fall back to its default
                // instead of keeping a zero or null.
                Initialize();

                // With a null token, only the defaults from Initialize remain.
                if (val != null)
                {
                    // This flag is written by GetJObject but never read back here, so detailed
                    // logging starts off after every load.
                    EnableDisableDetailedLogs = false;
                    // Each null check only catches a missing key. A key that is present with a
                    // JSON null still reaches the cast, which can throw and end the load through
                    // the catch below.
                    if (val["IsDeptOfFieldAvailable"] != null)
                    {
                        IsDeptOfFieldAvailable = (bool)val["IsDeptOfFieldAvailable"];
                    }

                    if (val["GetDeptOfFieldValue"] != null)
                    {
                        GetDeptOfFieldValue = (float)val["GetDeptOfFieldValue"];
                    }

                    // Enum keys hold the JSON text made by GetJObject's StringEnumConverter,
                    // meaning an enum name wrapped in its own quotes. The string cast takes that
                    // text, and DeserializeObject turns it back into the enum. A number string
                    // would also map to an enum value.
                    if (val["LengthUnit"] != null)
                    {
                        LengthUnit = JsonConvert.DeserializeObject<LengthUnitType>((string)val["LengthUnit"]);
                    }

                    if (val["TempUnit"] != null)
                    {
                        TempUnit = JsonConvert.DeserializeObject<TemperatureUnitType>((string)val["TempUnit"]);
                    }

                    if (val["AngleUnit"] != null)
                    {
                        AngleUnit = JsonConvert.DeserializeObject<AngleUnitType>((string)val["AngleUnit"]);
                    }
                    if (val["DisplayPrecision"] != null)
                    {
                        DisplayPrecision = (int)val["DisplayPrecision"];
                    }

                    if (val["DisplayPrecisionAngle"] != null)
                    {
                        DisplayPrecisionAngle = (int)val["DisplayPrecisionAngle"];
                    }

                    if (val["DisplayPrecisionOrientation"] != null)
                    {
                        DisplayPrecisionOrientation = (int)val["DisplayPrecisionOrientation"];
                    }

                    if (val["PolyWorksVersionSettings"] != null)
                    {
                        PolyWorksVersionSettings = (string)val["PolyWorksVersionSettings"];
                    }

                    if (val["ParameterDirectorySettings"] != null)
                    {
                        ParameterDirectorySettings = (string)val["ParameterDirectorySettings"];
                    }

                    if (val["CADAutoExtractFeaturesInVizAfterImport"] != null)
                    {
                        CADAutoExtractFeaturesInVizAfterImport = (bool)val["CADAutoExtractFeaturesInVizAfterImport"];
                    }
                    // The list is recreated rather than appended to, so loaded instruments replace
                    // the empty default list instead of adding to it.
                    if (val["InstrumentsAdded"] != null)
                    {
                        InstrumentsAdded = new List<InstrumentType>();

                        // The token's text is parsed again as an array. Each element is a
                        // JSON-encoded enum name, written the same way as the single enum keys,
                        // and is decoded one by one.
                        var jarray = JArray.Parse(val["InstrumentsAdded"].ToString());
                        foreach (var item in jarray)
                        {
                            InstrumentsAdded.Add(JsonConvert.DeserializeObject<InstrumentType>((string)item));
                        }
                    }

                    /// SupportingInstruments
                    if (val["SupportingInstrumentsAdded"] != null)
                    {
                        // Handled the same way as InstrumentsAdded. GetJObject writes every
                        // supporting instrument with no type filter, so these round-trip
                        // unchanged.
                        SupportingInstrumentsAdded = new List<SupportingInstrumentType>();

                        var jarray = JArray.Parse(val["SupportingInstrumentsAdded"].ToString());
                        foreach (var item in jarray)
                        {
                            SupportingInstrumentsAdded.Add(JsonConvert.DeserializeObject<SupportingInstrumentType>((string)item));
                        }
                    }

                    if (val["MaxPointsImportFromFileOrFromPointClouds"] != null)
                    {
                        MaxPointsImportFromFileOrFromPointClouds = (int)val["MaxPointsImportFromFileOrFromPointClouds"];
                    }

                    if (val["MeasureProCheckUnSavedProjectAfterStart"] != null)
                    {
                        MeasureProCheckUnSavedProjectAfterStart = (bool)val["MeasureProCheckUnSavedProjectAfterStart"];
                    }

                    if (val["MeasureProMultipleInstrumentsAllowed"] != null)
                    {
                        MeasureProMultipleInstrumentsAllowed = (bool)val["MeasureProMultipleInstrumentsAllowed"];
                    }

                    if (val["FeatureMatchingDuplicateThreshold"] != null)
                    {
                        FeatureMatchingDuplicateThreshold = (float)val["FeatureMatchingDuplicateThreshold"];
                    }

                    if (val["FeatureMatchingThreshold"] != null)
                    {
                        FeatureMatchingThreshold = (float)val["FeatureMatchingThreshold"];
                    }

                    //Cartesian Or Spherical
                    if (val["CoordinateSystem"] != null)
                    {
                        CoordinateSystem = JsonConvert.DeserializeObject<CoordinateSystem>((string)val["CoordinateSystem"]);
                    }

                    if (val["LastRobotUsed"] != null)
                    {
                        LastRobotUsed = JsonConvert.DeserializeObject<RobotType>((string)val["LastRobotUsed"]);
                    }

                    if (val["OpenRecentFilesShortCutNumberOfFiles"] != null)
                    {
                        OpenRecentFilesShortCutNumberOfFiles = (int)val["OpenRecentFilesShortCutNumberOfFiles"];
                    }

                    if (val["CalculateNormalDuringScan"] != null)
                    {
                        CalculateNormalDuringScan = (bool)val["CalculateNormalDuringScan"];
                    }

                    if (val["MuteSounds"] != null)
                    {
                        MuteSounds = (bool)val["MuteSounds"];
                    }

                    if (val["NewProjectRetentionPolicy"] != null)
                    {
                        // The retention policy decodes its own nested object. Without this key it
                        // keeps the new instance made in Initialize.
                        NewProjectRetentionPolicy = new NewProjectRetentionPolicy(val["NewProjectRetentionPolicy"]);
                    }

                    if (val["MeasureProTempDirectory"] != null)
                    {
                        MeasureProTempDirectory = (string)val["MeasureProTempDirectory"];
                    }

                    if (val["MeasureProNewProjectDirectory"] != null)
                    {
                        MeasureProNewProjectDirectory = (string)val["MeasureProNewProjectDirectory"];
                    }

                    if (val["CompactModeOnStartupChecked"] != null)
                    {
                        CompactModeOnStartupChecked = (bool)val["CompactModeOnStartupChecked"];
                    }

                    if (val["LastPLCTypeUsed"] != null)
                    {
                        LastPLCTypeUsed = JsonConvert.DeserializeObject<PLCType>((string)val["LastPLCTypeUsed"]);
                    }
                    
                    if (val["PolyWorksExeLocation"] != null)
                    {
                        PolyWorksExeLocation = (string)val["PolyWorksExeLocation"];
                    }
                    if (val["LastSPCTypeUsed"] != null)
                    {
                        LastSPCTypeUsed = JsonConvert.DeserializeObject<SPCType>((string)val["LastSPCTypeUsed"]);
                    }

                    if (val["LastLinearTypeUsed"] != null)
                    {
                        LastLinearTypeUsed = JsonConvert.DeserializeObject<LinearRailType>((string)val["LastLinearTypeUsed"]);
                    }

                    if (val["PythonEXEDirectorySettings"] != null)
                    {
                        PythonEXEDirectorySettings = (string)val["PythonEXEDirectorySettings"];
                    }

                    if (val["PointCloudSelectionModeSettings"] != null)
                    {
                        PointCloudSelectionModeSettings = new PointCloudSelectionModeSettings(val["PointCloudSelectionModeSettings"]);
                    }

                    if (val["ScanParameterSettings"] != null)
                    {
                        ScanParameterSettings = new ScanParameterSettings(val["ScanParameterSettings"]);
                    }

                    // The ReportCg values are written by GetJObject but not read here, so they
                    // always come back as the 20 and 6 set in Initialize.
                    if (val["ScaleBarTestNominalValue"] != null)
                    {
                        ScaleBarTestNominalValue = (double)val["ScaleBarTestNominalValue"];
                    }

                    if (val["ScaleBarTestDeviationValue"] != null)
                    {
                        ScaleBarTestDeviationValue = (double)val["ScaleBarTestDeviationValue"];
                    }

                    if (val["MPLanguage"] != null)
                    {
                        MPLanguage = JsonConvert.DeserializeObject<MPLanguage>((string)val["MPLanguage"]);
                    }

                    // The nested "FeatureProperties" object is preferred. Without it, the else
                    // branch builds the object from older flat top-level keys, so settings saved
                    // in either shape still load.
                    if (val["FeatureProperties"] != null)
                    {
                        FeatureProperties = new FeatureProperties(val["FeatureProperties"]);
                    }
                    else
                    {
                        // A fresh instance is made here so that any flat key that is missing keeps
                        // that type's own default.
                        FeatureProperties = new FeatureProperties(); // will be initialize here.
                        if (val["GDTTolerance"] != null)
                        {
                            // The flat key "GDTTolerance" maps to GDTToleranceLength.
                            // "AutoFeaturExtractionFittingType" and "EnableFeatureAnnotions" are
                            // matched exactly as spelled, so renaming them would stop older files
                            // from loading those values.
                            FeatureProperties.GDTToleranceLength = (double)val["GDTTolerance"];
                        }
                        if (val["GDTToleranceAngle"] != null)
                        {
                            FeatureProperties.GDTToleranceAngle = (double)val["GDTToleranceAngle"];
                        }
                        if (val["AutoFeaturExtractionFittingType"] != null)
                        {
                            FeatureProperties.AutoFeatureExtractFittingType = JsonConvert.DeserializeObject<FittingType>((string)val["AutoFeaturExtractionFittingType"]);
                        }
                        if (val["AutoFeatureExtractPointCloudSelectionConstraint"] != null)
                        {
                            FeatureProperties.AutoFeatureExtractPointCloudSelectionConstraint = (double)val["AutoFeatureExtractPointCloudSelectionConstraint"];
                        }
                        if (val["EnableFeatureAnnotions"] != null)
                        {
                            FeatureProperties.DisplayAnnotations = (bool)val["EnableFeatureAnnotions"];
                        }
                    }
                    // Same fallback as FeatureProperties, except that the flat keys write into the
                    // VisualizeSettings instance already created by Initialize, so it is not
                    // replaced.
                    if (val["VisualizeSettings"] != null)
                    {
                        VisualizeSettings = new VisualizeSettings(val["VisualizeSettings"]);
                    }
                    else
                    {
                        if (val["UseDifferentColorForPC"] != null)
                        {
                            VisualizeSettings.UseDifferentColorForPC = (bool)val["UseDifferentColorForPC"];
                        }

                        if (val["TrueColorForPointCloudsSettings"] != null)
                        {
                            VisualizeSettings.TrueColorForPointCloudsSettings = (bool)val["TrueColorForPointCloudsSettings"];
                        }

                        if (val["PointCloudColorMapOptions"] != null)
                        {
                            VisualizeSettings.PointCloudColorMapOptions = JsonConvert.DeserializeObject<PCColorMapTypes>((string)val["PointCloudColorMapOptions"]);
                        }

                        if (val["CADInspectionColorMapMin"] != null)
                        {
                            VisualizeSettings.CADInspectionColorMapMin = (double)val["CADInspectionColorMapMin"];
                        }

                        if (val["CADInspectionColorMapMax"] != null)
                        {
                            VisualizeSettings.CADInspectionColorMapMax = (double)val["CADInspectionColorMapMax"];
                        }

                        if (val["DisableAutoFitViewWhileScanningSettings"] != null)
                        {
                            VisualizeSettings.DisableAutoFitViewWhileScanningSettings = (bool)val["DisableAutoFitViewWhileScanningSettings"];
                        }

                        if (val["VizBackgroundColor1"] != null)
                        {
                            // Colours and display modes are decoded with DeserializeObject from a
                            // string, so each must hold JSON text for that type, not a nested
                            // object.
                            VisualizeSettings.VizBackgroundColor1 = JsonConvert.DeserializeObject<PointColor>((string)val["VizBackgroundColor1"]);
                        }

                        if (val["VizBackgroundColor2"] != null)
                        {
                            VisualizeSettings.VizBackgroundColor2 = JsonConvert.DeserializeObject<PointColor>((string)val["VizBackgroundColor2"]);
                        }

                        if (val["VizBackgroundGradientColor"] != null)
                        {
                            VisualizeSettings.VizBackgroundGradientColor = (bool)val["VizBackgroundGradientColor"];
                        }

                        if (val["PointCloudNormalsColor"] != null)
                        {
                            VisualizeSettings.PointCloudNormalsColor = JsonConvert.DeserializeObject<PointColor>((string)val["PointCloudNormalsColor"]);
                        }

                        if (val["PointCloudSelectedHighlightColor"] != null)
                        {
                            VisualizeSettings.PointCloudSelectedHighlightColor = JsonConvert.DeserializeObject<PointColor>((string)val["PointCloudSelectedHighlightColor"]);
                        }

                        if (val["AnnotationStyle"] != null)
                        {
                            VisualizeSettings.AnnotationStyle = JsonConvert.DeserializeObject<AnnotationDisplaySettings>((string)val["AnnotationStyle"]);
                        }

                        if (val["AnnotationSize"] != null)
                        {
                            VisualizeSettings.AnnotationSize = JsonConvert.DeserializeObject<AnnotationSizeSettings>((string)val["AnnotationSize"]);
                        }

                        if (val["NormalLinesDisplaySettings"] != null)
                        {
                            VisualizeSettings.NormalLinesDisplaySettings = JsonConvert.DeserializeObject<NormalLinesDisplaySettings>((string)val["NormalLinesDisplaySettings"]);
                        }

                        if (val["NormalLinesVizLength"] != null)
                        {
                            VisualizeSettings.NormalLinesVizLength = (float)val["NormalLinesVizLength"];
                        }

                        if (val["PointCloudDefaultColor"] != null)
                        {
                            VisualizeSettings.PointCloudDefaultColor = JsonConvert.DeserializeObject<PointColor>((string)val["PointCloudDefaultColor"]);
                        }
                    }

                    if (val["CADImportSettings"] != null)
                    {
                        // CADImportSettings has no flat-key fallback; without the nested key it
                        // keeps its default instance.
                        CADImportSettings = new CADImportSettings(val["CADImportSettings"]);
                    }

                    if (val["AutoSaveEnable"] != null)
                    {
                        AutoSaveEnable = (bool)val["AutoSaveEnable"];
                    }

                    if (val["AutoSaveFreq"] != null)
                    {
                        // Decoded from a JSON-encoded enum name, matching how GetJObject writes
                        // it.
                        AutoSaveFreq = JsonConvert.DeserializeObject<AutoSaveFrequency>((string)val["AutoSaveFreq"]);
                    }

                    if (val["EngineeringSettings"] != null)
                    {
                        EngineeringSettings = new EngineeringSettings(val["EngineeringSettings"]);
                    }

                    // The whole dictionary is replaced, so a loaded "Tolerances" value drops the
                    // four default device entries unless it contains them itself. The value must
                    // be a string holding JSON, as written by GetJObject.
                    if (val["Tolerances"] != null)
                    {
                        Tolerances = JsonConvert.DeserializeObject<Dictionary<string, DeviceTolerances>>((string)val["Tolerances"]);
                    }
                }
                // Logs the full settings dump after loading, including when the token was null. It
                // is skipped only when an exception ended the load.
                LogError.logger.Info(ToString());
            }
            catch (Exception ex)
            {
                // The exception is not rethrown, so callers always get an instance and have to
                // rely on the log to find load problems.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }


        /// <summary>
        /// Encodes these settings as a JObject.
        /// </summary>
        /// <returns></returns>
        public JObject GetJObject()
        {
            // First put into saveableinstruments.
            var instruments = new JArray();
            // Builds the saved instrument list. Each entry is the enum written as JSON text, such
            // as a quoted "LADAR".
            foreach (InstrumentType instrumentinlist in InstrumentsAdded)
            {
                // Only the five listed instrument types are saved. Any other value in
                // InstrumentsAdded has no case here and is left out of the JSON, so it is gone
                // after the next load.
                switch (instrumentinlist)
                {
                    case InstrumentType.LADAR:
                    case InstrumentType.LaserTracker:
                    case InstrumentType.IScan:
                    case InstrumentType.ProGage:
                    case InstrumentType.ComboLTLD:
                        instruments.Add(JsonConvert.SerializeObject(instrumentinlist, new Newtonsoft.Json.Converters.StringEnumConverter()));
                        break;
                }
            }

            // Supporting instruments are saved with no filtering.
            var supportinginstruments = new JArray();
            foreach (SupportingInstrumentType instrumentinlist in SupportingInstrumentsAdded)
            {
                supportinginstruments.Add(JsonConvert.SerializeObject(instrumentinlist, new Newtonsoft.Json.Converters.StringEnumConverter()));
            }

            // Simple values are stored as JSON primitives. Enums go in as strings holding
            // JSON-encoded names, and nested groups go in as objects from their own GetJObject.
            // Each key name must match the one the JToken constructor reads, or that value falls
            // back to its default on load.
            var result = new JObject
            {
                ["IsDeptOfFieldAvailable"] = IsDeptOfFieldAvailable,
                ["GetDeptOfFieldValue"] = GetDeptOfFieldValue,
                ["LengthUnit"] = JsonConvert.SerializeObject(LengthUnit, new Newtonsoft.Json.Converters.StringEnumConverter()),
                ["TempUnit"] = JsonConvert.SerializeObject(TempUnit, new Newtonsoft.Json.Converters.StringEnumConverter()),
                ["AngleUnit"] = JsonConvert.SerializeObject(AngleUnit, new Newtonsoft.Json.Converters.StringEnumConverter()),
                ["DisplayPrecision"] = DisplayPrecision,
                ["DisplayPrecisionAngle"] = DisplayPrecisionAngle,
                ["DisplayPrecisionOrientation"] = DisplayPrecisionOrientation,
                ["PolyWorksVersionSettings"] = PolyWorksVersionSettings,
                ["ParameterDirectorySettings"] = ParameterDirectorySettings,
                ["CADAutoExtractFeaturesInVizAfterImport"] = CADAutoExtractFeaturesInVizAfterImport,
                ["EnableDisableDetailedLogs"] = EnableDisableDetailedLogs,
                ["MaxPointsImportFromFileOrFromPointClouds"] = MaxPointsImportFromFileOrFromPointClouds,
                ["MeasureProCheckUnSavedProjectAfterStart"] = MeasureProCheckUnSavedProjectAfterStart,
                ["MeasureProMultipleInstrumentsAllowed"] = MeasureProMultipleInstrumentsAllowed,
                ["FeatureMatchingDuplicateThreshold"] = FeatureMatchingDuplicateThreshold,
                ["FeatureMatchingThreshold"] = FeatureMatchingThreshold,
                ["CoordinateSystem"] = JsonConvert.SerializeObject(CoordinateSystem, new Newtonsoft.Json.Converters.StringEnumConverter()),
                ["LastRobotUsed"] = JsonConvert.SerializeObject(LastRobotUsed, new Newtonsoft.Json.Converters.StringEnumConverter()),
                ["InstrumentsAdded"] = instruments,
                ["SupportingInstrumentsAdded"] = supportinginstruments,
                ["OpenRecentFilesShortCutNumberOfFiles"] = OpenRecentFilesShortCutNumberOfFiles,
                ["CalculateNormalDuringScan"] = CalculateNormalDuringScan,
                ["MuteSounds"] = MuteSounds,
                ["NewProjectRetentionPolicy"] = NewProjectRetentionPolicy.GetJObject(),
                ["MeasureProTempDirectory"] = MeasureProTempDirectory,
                ["MeasureProNewProjectDirectory"] = MeasureProNewProjectDirectory,
                ["CompactModeOnStartupChecked"] = CompactModeOnStartupChecked,
                ["LastPLCTypeUsed"] = JsonConvert.SerializeObject(LastPLCTypeUsed, new Newtonsoft.Json.Converters.StringEnumConverter()),
                ["PolyWorksExeLocation"] = PolyWorksExeLocation,
                ["LastSPCTypeUsed"] = JsonConvert.SerializeObject(LastSPCTypeUsed, new Newtonsoft.Json.Converters.StringEnumConverter()),
                ["LastLinearTypeUsed"] = JsonConvert.SerializeObject(LastLinearTypeUsed, new Newtonsoft.Json.Converters.StringEnumConverter()),
                ["PythonEXEDirectorySettings"] = PythonEXEDirectorySettings,
                ["ReportCgTolerancePercent"] = ReportCgTolerancePercent,
                ["ReportCgNumStdDev"] = ReportCgNumStdDev,
                ["ScaleBarTestNominalValue"] = ScaleBarTestNominalValue,
                ["ScaleBarTestDeviationValue"] = ScaleBarTestDeviationValue,
                ["MPLanguage"] = JsonConvert.SerializeObject(MPLanguage, new Newtonsoft.Json.Converters.StringEnumConverter()),
                ["PointCloudSelectionModeSettings"] = PointCloudSelectionModeSettings.GetJObject(),
                ["ScanParameterSettings"] = ScanParameterSettings.GetJObject(),
                ["FeatureProperties"] = FeatureProperties.GetJObject(),
                ["VisualizeSettings"] = VisualizeSettings.GetJObject(),
                ["CADImportSettings"] = CADImportSettings.GetJObject(),
                ["AutoSaveEnable"] = AutoSaveEnable,
                ["AutoSaveFreq"] = JsonConvert.SerializeObject(AutoSaveFreq, new Newtonsoft.Json.Converters.StringEnumConverter()),
                ["EngineeringSettings"] = EngineeringSettings.GetJObject(),
                ["Tolerances"] = JsonConvert.SerializeObject(Tolerances),
            };
            // The returned object includes EnableDisableDetailedLogs and both ReportCg values,
            // none of which the JToken constructor reads back.
            return result;
            
        }


        /// <summary>
        /// Init
        /// </summary>
        public void Initialize()
        {
            // Sets every default in one place. Both constructors call this, and calling it again
            // resets everything, including replacing every nested settings instance and the
            // tolerance dictionary.
            try
            {
                FeatureMatchingDuplicateThreshold = 0.01f;
                FeatureMatchingThreshold = 2.5f;
                IsDeptOfFieldAvailable = true;
                GetDeptOfFieldValue = 19.0f;
                LengthUnit = LengthUnitType.LengthUnit_MM;
                TempUnit = TemperatureUnitType.TempUnit_C;
                AngleUnit = AngleUnitType.AngleUnit_Deg;
                // Plain string defaults; a loaded key overwrites them.
                PolyWorksVersionSettings = "2021";
                // Builds the default parameter directory under the machine's shared documents
                // folder.
                ParameterDirectorySettings = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), "MeasurePro");
                CADAutoExtractFeaturesInVizAfterImport = true;
                EnableDisableDetailedLogs = false;
                InstrumentsAdded = new List<InstrumentType>();
                SupportingInstrumentsAdded = new List<SupportingInstrumentType>();
                MaxPointsImportFromFileOrFromPointClouds = 10000;
                MeasureProCheckUnSavedProjectAfterStart = true;
                MeasureProMultipleInstrumentsAllowed = false;
                DisplayPrecision = 3;
                DisplayPrecisionAngle = 4;
                DisplayPrecisionOrientation = 6;
                CoordinateSystem = Globals.CoordinateSystem.Cartesian;
                LastRobotUsed = RobotType.FANUC;
                // Assigned through the property setter. False leaves the units set just above
                // unchanged, whereas true would force them to metric again.
                MetricOnlyVisibility = false;
                // This value replaces the property initializer's 2, so a new instance starts with
                // 4 recent files.
                OpenRecentFilesShortCutNumberOfFiles = 4;
                CalculateNormalDuringScan = false;
                MuteSounds = false;
                NewProjectRetentionPolicy = new NewProjectRetentionPolicy();
                MeasureProTempDirectory = Path.GetTempPath();
                MeasureProNewProjectDirectory = Path.GetTempPath();
                CompactModeOnStartupChecked = false;
                LastPLCTypeUsed = PLCType.IxdaVia;
                // Replaces the empty-string initializer with a fixed executable path. Nothing here
                // checks that the file exists.
                PolyWorksExeLocation = @"C:\Program Files\InnovMetric\PolyWorks MS 2023\bin\iminspect.exe";
                LastSPCTypeUsed = SPCType.IxdaVia;
                LastLinearTypeUsed = LinearRailType.API;
                PythonEXEDirectorySettings = string.Empty;
                /// Report Stuff
                ReportCgTolerancePercent = 20;
                ReportCgNumStdDev = 6;
                ScaleBarTestNominalValue = 1.0d;
                ScaleBarTestDeviationValue = 0.5d;
                /// Language
                MPLanguage = MPLanguage.EnglishUSA;
                PointCloudSelectionModeSettings = new PointCloudSelectionModeSettings();
                ScanParameterSettings = new ScanParameterSettings();
                FeatureProperties = new FeatureProperties();
                VisualizeSettings = new VisualizeSettings();
                CADImportSettings = new CADImportSettings();
                AutoSaveEnable = true;
                AutoSaveFreq = AutoSaveFrequency.TenMinutes;
                EngineeringSettings = new EngineeringSettings();
                // A new dictionary is created before the four Add calls. Adding into the previous
                // one would throw on the duplicate keys if Initialize ran a second time.
                Tolerances = new Dictionary<string, DeviceTolerances>();
                // Four device entries are seeded, each with two numbers. A loaded "Tolerances"
                // value replaces the whole set.
                Tolerances.Add("LADAR", new DeviceTolerances(37.5, 9));
                Tolerances.Add("iLT", new DeviceTolerances(25, 15));
                Tolerances.Add("RadianPro", new DeviceTolerances(10, 5));
                Tolerances.Add("RadianPlus", new DeviceTolerances(15, 5));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// OverRide String
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Starts empty so that a failure while formatting returns an empty string instead of
            // throwing.
            string ret = "";
            try
            {
                string _InstrumentsAdded = string.Empty;
                string _SupportingInstrumentsAdded = string.Empty;
                // Enum names are joined with no separator. For example, LADAR then IScan gives
                // "LADARIScan".
                foreach (InstrumentType item in InstrumentsAdded)
                {
                    _InstrumentsAdded += item.ToString();
                }
                foreach (SupportingInstrumentType instrumentinlist in SupportingInstrumentsAdded)
                {
                    _SupportingInstrumentsAdded += instrumentinlist.ToString();
                }
                // Each numbered placeholder picks the argument at that position in the list below.
                // Adding a setting means adding both a placeholder and an argument at the matching
                // index, or string.Format throws a FormatException, which is caught and logged and
                // leaves an empty result.
                ret = string.Format("MeasureProSettings:- " +
                          "IsDeptOfFieldAvailable: {0}," +
                          "GetDeptOfFieldValue: {1}," +
                          "LengthUnit: {2}," +
                          "TempUnit: {3}," +
                          "AngleUnit: {4},\n" +
                          "PolyWorksVersionSettings: {5}," +
                          "ParameterDirectorySettings: {6}," +
                          "CADAutoExtractFeaturesInVizAfterImport: {7}," +
                          "EnableDisableDetailedLogs: {8}," +
                          "MaxPointsImportFromFileOrFromPointClouds: {9},\n" +
                          "MeasureProCheckUnSavedProjectAfterStart: {10}," +
                          "MeasureProMultipleInstrumentsAllowed: {11}," +
                          "DisplayPrecision: {12}," +
                          "FeatureMatchingDuplicateThreshold: {13}," +
                          "FeatureMatchingThreshold: {14},\n" +
                          "CoordinateSystem: {15}," +
                          "LastRobotUsed: {16}," +
                          "OpenRecentFilesShortCutNumberOfFiles: {17}," +
                          "MetricOnlyVisibility: {18}," +
                          "CalculateNormalDuringScan: {19},\n" +
                          "MuteSounds: {20}," +
                          "LogFilePath: {21}," +
                          "MeasureProNewProjectDirectory: {22}," +
                          "MeasureProTempDirectory: {23}," +
                          "NewProjectRetentionPolicy: {24},\n" +
                          "InstrumentsAdded: {25}, " +
                          "CompactModeOnStartupChecked: {26}, " +
                          "LastPLCTypeUsed: {27}," +
                          "PolyWorksExeLocation: {28}," +
                          "LastSPCTypeUsed: {29},\n" +
                          "LastLinearTypeUsed: {30}," +
                          "PythonEXEDirectorySettings {31}," +
                          "PointCloudSelectionModeSettings: {32}, " +
                          "ScanParameterSettings {33}," +
                          "FeatureProperties: {34},\n" +
                          "VisualizeSettings: {35}, " +
                          "ReportCgTolerancePercent: {36}, " +
                          "ReportCgNumStdDev: {37}, " +
                          "ScaleBarTestNominalValue: {38}, " +
                          "ScaleBarTestDeviationValue: {39}, \n" +
                          "MPLanguage: {40}, " +
                          "AutoSaveEnable: {41}, " +
                          "AutoSaveFreq: {42}, " +
                          "EngineeringSettings: {43}, " +
                          "DisplayPrecisionAngle: {44} \n" +
                          "DisplayPrecisionOrientation: {45}, " +
                          "CADImportSettings: {46}, " +
                          "SupportingInstrumentsAdded: {47} \n"
                        , IsDeptOfFieldAvailable
                        , GetDeptOfFieldValue
                        , LengthUnit.ToString()
                        , TempUnit.ToString()
                        , AngleUnit.ToString()
                        , PolyWorksVersionSettings
                        , ParameterDirectorySettings
                        , CADAutoExtractFeaturesInVizAfterImport
                        , EnableDisableDetailedLogs
                        , MaxPointsImportFromFileOrFromPointClouds
                        , MeasureProCheckUnSavedProjectAfterStart
                        , MeasureProMultipleInstrumentsAllowed
                        , DisplayPrecision
                        , FeatureMatchingDuplicateThreshold
                        , FeatureMatchingThreshold
                        , CoordinateSystem.ToString()
                        , LastRobotUsed.ToString()
                        , OpenRecentFilesShortCutNumberOfFiles
                        , MetricOnlyVisibility
                        , CalculateNormalDuringScan
                        , MuteSounds
                        , LogFilePath
                        , MeasureProNewProjectDirectory
                        , MeasureProTempDirectory
                        , NewProjectRetentionPolicy
                        , _InstrumentsAdded
                        , CompactModeOnStartupChecked
                        , LastPLCTypeUsed.ToString()
                        , PolyWorksExeLocation
                        , LastSPCTypeUsed
                        , LastLinearTypeUsed
                        , PythonEXEDirectorySettings
                        , PointCloudSelectionModeSettings
                        , ScanParameterSettings.ToString()
                        , FeatureProperties.ToString()
                        , VisualizeSettings.ToString()
                        , ReportCgTolerancePercent
                        , ReportCgNumStdDev
                        , ScaleBarTestNominalValue
                        , ScaleBarTestDeviationValue
                        , MPLanguage.ToString()
                        , AutoSaveEnable.ToString()
                        , AutoSaveFreq.ToString()
                        , EngineeringSettings.ToString()
                        , DisplayPrecisionAngle
                        , DisplayPrecisionOrientation
                        , CADImportSettings.ToString()
                        , _SupportingInstrumentsAdded
                        );
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // Returns the formatted dump, or the empty string if formatting failed.
            return ret;
        }
    }
}
