/*
 * Loads, holds and saves the application's settings as static state: device settings sit in
 * dictionaries keyed by serial number or by a device-type enum, and general, script and display
 * settings sit in single objects. ReadConfigFile finds the JSON config under the parameter
 * directory and seeds it from a copy beside the executable when it is absent. Only when the file
 * carries a SettingsVersion field does it rebuild every section through ReadConfigFileNewVersion
 * and then write the result straight back through WriteConfigFileNewVersion. Each section is read
 * and written inside its own try block, so one malformed section is logged and skipped while the
 * rest still load or save. ReadConfigurationFile reads a separate file from the executable's
 * directory, and RestoreDefaults resets the general and display settings in memory only.
 */
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Utilities;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System;
using API.Globals;
using System.Reflection;


namespace MeasurePro.DialoguesModels
{
    /// <summary>
    /// Shared settings store with no instances. Every member is static, so all callers see and
    /// change the same dictionaries and objects.
    /// </summary>
    static public class MeasureProSetting
    {
        /// <summary>
        /// Assigned once in the static constructor and readonly after that. Loading a different
        /// parameter directory from the file later does not move the config file within the same
        /// run.
        /// </summary>
        private static readonly string ConfigFilePath;
        /// <summary>
        /// Every dictionary starts with one seeded default entry, so lookups find something before
        /// any file is read. The read step swaps in a fresh dictionary per section rather than
        /// merging into the old one.
        /// </summary>
        static public Dictionary<string, LaserTrackerSettings> TrackerSettingsDict { get; set; } = new Dictionary<string, LaserTrackerSettings>() { { "Default", new LaserTrackerSettings() } };
        static public Dictionary<string, LADARSettings> LADARSettingsDict { get; set; } = new Dictionary<string, LADARSettings>() { { "Default", new LADARSettings() } };
        static public Dictionary<string, RapidScanSettings> RSSettingsDict { get; set; } = new Dictionary<string, RapidScanSettings>() { { "Default", new RapidScanSettings() } };
        /// <summary>
        /// The enum-keyed dictionaries hold at most one settings object per device type. On read, a
        /// type that appears twice in the file keeps only its last entry.
        /// </summary>
        static public Dictionary<RobotType, RobotSettings> RobotSettingsDict { get; set; } = new Dictionary<RobotType, RobotSettings>() { { RobotType.FANUC, new RobotSettings() } };
        static public Dictionary<PLCType, PLCSettings> PLCSettingsDict { get; set; } = new Dictionary<PLCType, PLCSettings>() { { PLCType.None, new PLCSettings() } };
        static public Dictionary<SPCType, SPCSettings> SPCSettingsDict { get; set; } = new Dictionary<SPCType, SPCSettings>() { { SPCType.None, new SPCSettings() } };
        static public Dictionary<LinearRailType, LinearRailSettings> LinearRailSettingsDict { get; set; } = new Dictionary<LinearRailType, LinearRailSettings>() { { LinearRailType.None, new LinearRailSettings() } };
        static public Dictionary<SerialCommPortDeviceType, SerialCommSettings> SerialCommPortettingsDict { get; set; } = new Dictionary<SerialCommPortDeviceType, SerialCommSettings>() { { SerialCommPortDeviceType.None, new SerialCommSettings() } };
        static public Dictionary<string, IScanSettings> IScanSettingsDict { get; set; } = new Dictionary<string, IScanSettings>() { { "Default", new IScanSettings() } };
        /// <summary>
        /// Replaced as a whole when the MeasurePro section is read and when RestoreDefaults runs.
        /// Code that cached the old reference keeps seeing the old values.
        /// </summary>
        static public MeasureProSettings MPSettings { get; set; } = new MeasureProSettings();
        static public ScriptSettings ScriptSettings { get; set; } = new ScriptSettings();
        static public DisplaySettings DisplaySettings { get; set; } = new DisplaySettings();

        /// <summary>
        /// Resolves to a MeasurePro folder under the machine-wide Public Documents folder. It is a
        /// plain public static field, so any caller can reassign it.
        /// </summary>
        static public string DefaultParamPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), "MeasurePro");
        
        static MeasureProSetting()
        {
            // Static field initializers run before this body, so MPSettings is already a
            // default-constructed MeasureProSettings here. The path therefore comes from the
            // default parameter directory, not from any value later read from the file.
            ConfigFilePath = Path.Combine(MPSettings.ParameterDirectorySettings, "MPConfig.config");
        }

        /// <summary>
        /// Entry point for loading settings. It returns false when no config can be found or
        /// seeded, or when opening or parsing the file throws. Section-level failures inside
        /// ReadConfigFileNewVersion are only logged and still end in true.
        /// </summary>
        public static bool ReadConfigFile()
        {
            try
            {
                // A missing config is seeded once from the copy shipped beside the executable.
                // Later runs then read and update the copy in the parameter directory.
                if (!System.IO.File.Exists(ConfigFilePath))
                {
                    //copy default config from base directory to target directory
                    string sourceFilePath = AppDomain.CurrentDomain.BaseDirectory + "MPConfig.config";
                    // With no shipped copy either, nothing is read, and every static member keeps
                    // its built-in default.
                    if (System.IO.File.Exists(sourceFilePath))
                    {
                        // The destination is known to be absent, so the copy needs no overwrite
                        // flag. A missing target directory makes the copy throw, which lands in
                        // the catch below and returns false.
                        System.IO.File.Copy(sourceFilePath, ConfigFilePath);
                        LogError.logger.Info("Config File Was Copied from " + sourceFilePath + " to " + ConfigFilePath);
                    }
                    else
                        return false;
                }

                // The reader is closed right after parsing because WriteConfigFileNewVersion
                // rewrites this same path a few steps later.
                StreamReader streamReader = System.IO.File.OpenText(ConfigFilePath);
                // The parsed root is cast to JObject. A file whose root is a JSON array or a plain
                // value throws InvalidCastException and returns false through the catch.
                JObject jsonObject = (JObject)JToken.ReadFrom(new JsonTextReader(streamReader));
                streamReader.Close();

                //settings version check
                if (jsonObject["SettingsVersion"] != null)
                {
                    // Reading runs only for files that carry SettingsVersion, and only its
                    // presence is tested, never its value. Without the field, the in-memory
                    // defaults stay in place, and the method still returns true. The bool returned
                    // here is ignored.
                    ReadConfigFileNewVersion(jsonObject);
                    // Writes the freshly read state straight back. The file is normalised to the
                    // current layout, and in-memory overrides applied during the read reach disk,
                    // such as CalculateNormalDuringScan forced to false and the grid reset.
                    WriteConfigFileNewVersion();
                }

                //Set default python path
                string PythonDirectory = string.Empty;
                // Fills the Python directory only when the setting is empty and the utility
                // reports 0, which this code treats as success. This runs after the write-back
                // above, so the discovered path reaches the file only on a later write.
                if (string.IsNullOrEmpty(MPSettings.PythonEXEDirectorySettings) && MeasureProUtilities.GetPythonInstalledPath(ref PythonDirectory) == 0)
                {
                    MPSettings.PythonEXEDirectorySettings = PythonDirectory;
                }

                LogError.logger.Info("Config File Read.");

            }
            catch (Exception e)
            {
                // Any exception from the copy, the open, the parse or the write-back is logged
                // with its stack trace and turned into a false return.
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rebuilds each settings area from its named top-level property of the parsed config. Each
        /// area is wrapped in its own try/catch, so a failure in one area leaves that area at its
        /// fresh defaults, or partly filled, while later areas still load.
        /// </summary>
        public static bool ReadConfigFileNewVersion(JObject jsonObject)
        {
            try
            {
                //MeasurePro related settings
                try
                {
                    // MPSettings is only reassigned when the constructor succeeds. If it throws,
                    // the previously held MPSettings object stays in use.
                    MPSettings = new MeasureProSettings(jsonObject["MeasurePro"]);
                    // Checks this assembly's own version: only a major of 5 with a minor of 1
                    // qualifies, for example 5.1.x.x. Other versions never take this branch.
                    if (Assembly.GetExecutingAssembly().GetName().Version.Major == 5 && Assembly.GetExecutingAssembly().GetName().Version.Minor == 1)
                    {
                        // The first-start flag is only read here, not cleared. While it stays set,
                        // the grid reset repeats on every read.
                        if (Properties.Settings.Default.FirstTimeStartAfterInstallation)
                        {
                            // Reset the default grid size to a smaller value
                            LogError.logger.Info("Reset GridForMeshDataSettings");
                            // Replaces the grid settings just loaded from the file with a newly
                            // constructed object, so the file's grid values are dropped. The
                            // write-back in ReadConfigFile then stores the new values.
                            MPSettings.ScanParameterSettings.GridForMeshDataSettings = new GridForMeshDataSettings();
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception during reading MeasurePro related settings from config");
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }

                //LADAR related settings
                try
                {
                    // A fresh dictionary with only the Default entry replaces the old one before
                    // parsing. Entries from an earlier read never survive, and if parsing fails
                    // partway, entries added before the failure remain alongside Default.
                    LADARSettingsDict = new Dictionary<string, LADARSettings>() { { "Default", new LADARSettings() } };
                    // There is no null check here, unlike the Robot, PLC, SPC, LinearRail and
                    // SerialComm sections. A config without a LADAR property throws when Children
                    // is called, and the catch leaves just the Default entry.
                    JEnumerable<JToken> enumerable = jsonObject["LADAR"].Children();
                    foreach (var token in enumerable)
                    {
                        // The expected shape is an array of objects, each holding one or more
                        // properties whose values are settings objects. For example: [ { "SN1":
                        // {...} }, { "SN2": {...} } ].
                        if (token != null)
                        {
                            // Each array element must be a JSON object. Any other element, such as
                            // a string, fails this cast and ends the whole section in the catch.
                            List<string> propertyList = ((JObject)token).Properties().Select(p => p.Name).ToList();
                            if (propertyList.Count > 0)
                            {
                                //Only one node should present for LADAR. Multiple is for other devices
                                foreach (var prop in propertyList)
                                {
                                    // The property name itself is not used as the key. Only its
                                    // value is passed on.
                                    JToken subToken = token[prop];

                                    // The dictionary key comes from the DeviceSerialNumber field
                                    // inside the value, not from the property name. A value
                                    // without that field throws and ends the section.
                                    string deviceSerialNumber = subToken["DeviceSerialNumber"].Value<string>();
                                    // Removing before adding makes the last entry with a given
                                    // serial win. Two entries both carrying "A" leave only the
                                    // second one, and a file entry whose serial is "Default"
                                    // replaces the seeded default.
                                    if (LADARSettingsDict.ContainsKey(deviceSerialNumber))
                                    {
                                        LADARSettingsDict.Remove(deviceSerialNumber);
                                    }
                                    LADARSettingsDict.Add(deviceSerialNumber, new LADARSettings(subToken));
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception during reading LADAR related settings from config");
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }

                //RapidScan related settings
                try
                {
                    // Same shape and rules as the LADAR section: reset to Default, no null check
                    // on the RapidScan property, key from DeviceSerialNumber, last duplicate wins.
                    RSSettingsDict = new Dictionary<string, RapidScanSettings>() { { "Default", new RapidScanSettings() } };
                    JEnumerable<JToken> enumerable = jsonObject["RapidScan"].Children();
                    foreach (var token in enumerable)
                    {
                        if (token != null)
                        {
                            List<string> propertyList = ((JObject)token).Properties().Select(p => p.Name).ToList();
                            if (propertyList.Count > 0)
                            {
                                //Only one node should present for RapidScan. Multiple is for other devices
                                foreach (var prop in propertyList)
                                {
                                    JToken subToken = token[prop];

                                    string deviceSerialNumber = subToken["DeviceSerialNumber"].Value<string>();
                                    if (RSSettingsDict.ContainsKey(deviceSerialNumber))
                                    {
                                        RSSettingsDict.Remove(deviceSerialNumber);
                                    }
                                    RSSettingsDict.Add(deviceSerialNumber, new RapidScanSettings(subToken));
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception during reading RapidScan related settings from config");
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }

                //Tracker settings
                try
                {
                    // Same shape and rules as the LADAR section, applied to the LaserTracker
                    // property and keyed by each entry's DeviceSerialNumber.
                    TrackerSettingsDict = new Dictionary<string, LaserTrackerSettings>() { { "Default", new LaserTrackerSettings() } };
                    JEnumerable<JToken> enumerable = jsonObject["LaserTracker"].Children();
                    foreach (var token in enumerable)
                    {
                        if (token != null)
                        {
                            List<string> propertyList = ((JObject)token).Properties().Select(p => p.Name).ToList();
                            if (propertyList.Count > 0)
                            {
                                //Only one node should present for radian. Multiple is for other devices
                                foreach (var prop in propertyList)
                                {
                                    JToken subToken = token[prop];

                                    string deviceSerialNumber = subToken["DeviceSerialNumber"].Value<string>();
                                    if (TrackerSettingsDict.ContainsKey(deviceSerialNumber))
                                    {
                                        TrackerSettingsDict.Remove(deviceSerialNumber);
                                    }
                                    TrackerSettingsDict.Add(deviceSerialNumber, new LaserTrackerSettings(subToken));
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception during reading Radian related settings from config");
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }

                //Robot related Settings
                try
                {
                    // Seeded with a FANUC entry, not a "Default" key. A robot entry of type FANUC
                    // in the file replaces this seed.
                    RobotSettingsDict = new Dictionary<RobotType, RobotSettings>() { { RobotType.FANUC, new RobotSettings() } };
                    // A missing Robot section is logged and the seed is kept without throwing. The
                    // seed is then written out on the next write.
                    if (jsonObject["Robot"] != null)
                    {
                        JEnumerable<JToken> enumerable = jsonObject["Robot"].Children();
                        foreach (var token in enumerable)
                        {
                            if (token != null)
                            {
                                List<string> propertyList = ((JObject)token).Properties().Select(p => p.Name).ToList();
                                if (propertyList.Count > 0)
                                {
                                    foreach (var prop in propertyList)
                                    {
                                        JToken subToken = token[prop];
                                        // The inner RobotType string is handed to JsonConvert as
                                        // JSON text and turned into the enum. The key comes from
                                        // this field, not from the property name, and a value that
                                        // will not convert throws and ends the section.
                                        var RobotType = JsonConvert.DeserializeObject<RobotType>(subToken["RobotType"].Value<string>());

                                        if (RobotSettingsDict.ContainsKey(RobotType))
                                        {
                                            RobotSettingsDict.Remove(RobotType);
                                        }
                                        RobotSettingsDict.Add(RobotType, new RobotSettings(subToken));
                                    }
                                }
                            }
                        }
                    }
                    else
                        LogError.logger.Error("No Robot settings found!. A default one will be added when MP is closed");
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception during reading Robot related settings from config");
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }

                //PLC related Settings
                try
                {
                    // Seeded with PLCType.None. The section is read the same way as Robot:
                    // optional section, key from the inner PLCType field, last duplicate wins.
                    PLCSettingsDict = new Dictionary<PLCType, PLCSettings>() { { PLCType.None, new PLCSettings() } };
                    if (jsonObject["PLC"] != null)
                    {
                        JEnumerable<JToken> enumerable = jsonObject["PLC"].Children();
                        foreach (var token in enumerable)
                        {
                            if (token != null)
                            {
                                List<string> propertyList = ((JObject)token).Properties().Select(p => p.Name).ToList();
                                if (propertyList.Count > 0)
                                {
                                    foreach (var prop in propertyList)
                                    {
                                        JToken subToken = token[prop];
                                        var PLCType = JsonConvert.DeserializeObject<PLCType>(subToken["PLCType"].Value<string>());

                                        if (PLCSettingsDict.ContainsKey(PLCType))
                                        {
                                            PLCSettingsDict.Remove(PLCType);
                                        }
                                        PLCSettingsDict.Add(PLCType, new PLCSettings(subToken));
                                    }
                                }
                            }
                        }
                    }
                    else
                        LogError.logger.Error("No PLC settings found!. A default one will be added when MP is closed");
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception during reading PLC related settings from config");
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }

                //SPC related Settings
                try
                {
                    // Seeded with SPCType.None and read the same way as Robot. The key comes from
                    // the inner SPCType field, so two SPC entries of the same type keep only the
                    // last.
                    SPCSettingsDict = new Dictionary<SPCType, SPCSettings>() { { SPCType.None, new SPCSettings() } };
                    if (jsonObject["SPC"] != null)
                    {
                        JEnumerable<JToken> enumerable = jsonObject["SPC"].Children();
                        foreach (var token in enumerable)
                        {
                            if (token != null)
                            {
                                List<string> propertyList = ((JObject)token).Properties().Select(p => p.Name).ToList();
                                if (propertyList.Count > 0)
                                {
                                    foreach (var prop in propertyList)
                                    {
                                        JToken subToken = token[prop];
                                        var type = JsonConvert.DeserializeObject<SPCType>(subToken["SPCType"].Value<string>());

                                        if (SPCSettingsDict.ContainsKey(type))
                                        {
                                            SPCSettingsDict.Remove(type);
                                        }
                                        SPCSettingsDict.Add(type, new SPCSettings(subToken));
                                    }
                                }
                            }
                        }
                    }
                    else
                        LogError.logger.Error("No SPC settings found!. A default one will be added when MP is closed");
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception during reading SPC related settings from config");
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }

                //Script related Settings
                try
                {
                    // The Script section is taken as a single object, not an array. If the
                    // constructor throws, the previously held ScriptSettings object stays in
                    // place.
                    ScriptSettings = new ScriptSettings(jsonObject["Script"]);
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception during reading Script related settings from config");
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }

                //LinearRail related Settings
                try
                {
                    // Seeded with LinearRailType.None. The key comes from each entry's inner
                    // LinearRailType field, with the same optional-section handling as Robot.
                    LinearRailSettingsDict = new Dictionary<LinearRailType, LinearRailSettings>() { { LinearRailType.None, new LinearRailSettings() } };
                    if (jsonObject["LinearRail"] != null)
                    {
                        JEnumerable<JToken> enumerable = jsonObject["LinearRail"].Children();
                        foreach (var token in enumerable)
                        {
                            if (token != null)
                            {
                                List<string> propertyList = ((JObject)token).Properties().Select(p => p.Name).ToList();
                                if (propertyList.Count > 0)
                                {
                                    foreach (var prop in propertyList)
                                    {
                                        JToken subToken = token[prop];
                                        var RailType = JsonConvert.DeserializeObject<LinearRailType>(subToken["LinearRailType"].Value<string>());

                                        if (LinearRailSettingsDict.ContainsKey(RailType))
                                        {
                                            LinearRailSettingsDict.Remove(RailType);
                                        }
                                        LinearRailSettingsDict.Add(RailType, new LinearRailSettings(subToken));
                                    }
                                }
                            }
                        }
                    }
                    else
                        LogError.logger.Error("No Linear Rail settings found!. A default one will be added when MP is closed");
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception during reading LinearRail related settings from config");
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }

                //Display Settings
                try
                {
                    // Display settings are one object read from the DisplaySettings property. On
                    // an exception, the current DisplaySettings object is kept.
                    DisplaySettings = new DisplaySettings(jsonObject["DisplaySettings"]);
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception during reading Script related settings from config");
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }

                //SerialComm Settings
                try
                {
                    // Seeded with SerialCommPortDeviceType.None. Entries are keyed by their inner
                    // SerialCommPortDeviceType field, and a missing SerialCommSettings section
                    // only logs.
                    SerialCommPortettingsDict = new Dictionary<SerialCommPortDeviceType, SerialCommSettings>() { { SerialCommPortDeviceType.None, new SerialCommSettings() } };
                    if (jsonObject["SerialCommSettings"] != null)
                    {
                        JEnumerable<JToken> enumerable = jsonObject["SerialCommSettings"].Children();
                        foreach (var token in enumerable)
                        {
                            if (token != null)
                            {
                                List<string> propertyList = ((JObject)token).Properties().Select(p => p.Name).ToList();
                                if (propertyList.Count > 0)
                                {
                                    foreach (var prop in propertyList)
                                    {
                                        JToken subToken = token[prop];
                                        var PortType = JsonConvert.DeserializeObject<SerialCommPortDeviceType>(subToken["SerialCommPortDeviceType"].Value<string>());

                                        if (SerialCommPortettingsDict.ContainsKey(PortType))
                                        {
                                            SerialCommPortettingsDict.Remove(PortType);
                                        }
                                        SerialCommPortettingsDict.Add(PortType, new SerialCommSettings(subToken));
                                    }
                                }
                            }
                        }
                    }
                    else
                        LogError.logger.Error("No Serial Comm settings found!. A default one will be added when MP is closed");
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception during reading LinearRail related settings from config");
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }

                //IScan related settings
                try
                {
                    // Same layout as LADAR, also with no null check on the IScan property. A
                    // config without it leaves only the Default entry.
                    IScanSettingsDict = new Dictionary<string, IScanSettings>() { { "Default", new IScanSettings() } };
                    JEnumerable<JToken> enumerable = jsonObject["IScan"].Children();
                    foreach (var token in enumerable)
                    {
                        if (token != null)
                        {
                            List<string> propertyList = ((JObject)token).Properties().Select(p => p.Name).ToList();
                            if (propertyList.Count > 0)
                            {
                                foreach (var prop in propertyList)
                                {
                                    JToken subToken = token[prop];

                                    // Unlike the other serial-keyed sections, this one reads its
                                    // key from ScannerSerialNumber, matching the field the writer
                                    // uses for property names.
                                    string deviceSerialNumber = subToken["ScannerSerialNumber"].Value<string>();
                                    if (IScanSettingsDict.ContainsKey(deviceSerialNumber))
                                    {
                                        IScanSettingsDict.Remove(deviceSerialNumber);
                                    }
                                    IScanSettingsDict.Add(deviceSerialNumber, new IScanSettings(subToken));
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception during reading LADAR related settings from config");
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }

                LogError.logger.Info("Config File Read.");

                // Applied after every section, whatever the file held. Because ReadConfigFile
                // writes back right after this method, the file ends up storing false as well.
                MPSettings.CalculateNormalDuringScan = false;
                LogError.logger.Info("Overriding CalculateNormalDuringScan to false");
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                // Reached only by exceptions outside the per-section blocks. Sections already
                // loaded before the failure keep their new values.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Serialises the whole in-memory state and replaces the config file. Each area is built in
        /// its own try/catch, so a failing area is left out of the file instead of stopping the
        /// write. The return is false only when the final file write or code outside the blocks
        /// throws.
        /// </summary>
        public static bool WriteConfigFileNewVersion()
        {
            try
            {
                // This empty object is the fallback if building the MeasurePro part below throws.
                // The later sections are then added to it directly.
                JObject topObject = new JObject();

                //measurepro related settings
                try
                {
                    // The version string marks the file for ReadConfigFile, which tests only that
                    // the field exists. If this block throws, the file is written without
                    // MeasurePro and SettingsVersion, and the next ReadConfigFile skips the
                    // section reading.
                    topObject = new JObject
                    {
                        new JProperty("MeasurePro", MPSettings.GetJObject()),
                        {"SettingsVersion", "1.2"}
                    };
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception during writing Radian related settings from config");
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }

                //Tracker
                try
                {
                    // Mirrors the layout the reader expects: an array of single-property objects,
                    // each named by the settings' own serial number. For example, serials A and B
                    // give [ { "A": {...} }, { "B": {...} } ].
                    var childTrackerArray = new JArray();
                    foreach (var pair in TrackerSettingsDict)
                    {
                        childTrackerArray.Add(new JObject
                        {
                            { pair.Value.DeviceSerialNumber, pair.Value.GetJObject()}
                        });
                    }
                    // The section is only added once the whole array is built. If the loop throws,
                    // LaserTracker is absent from the file, and the next read falls back to the
                    // Default entry alone.
                    topObject.Add(new JProperty("LaserTracker", childTrackerArray));
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception during writing Radian related settings from config");
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }

                //LADAR settings
                try
                {
                    var childLADARArray = new JArray();
                    foreach (var pair in LADARSettingsDict)
                    {
                        childLADARArray.Add(new JObject
                        {
                            {pair.Value.DeviceSerialNumber, pair.Value.GetJObject()}
                        });
                    }
                    topObject.Add(new JProperty("LADAR", childLADARArray));
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception during writing LADAR related settings from config");
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }

                //RapidScan settings
                try
                {
                    var childRSArray = new JArray();
                    foreach (var pair in RSSettingsDict)
                    {
                        childRSArray.Add(new JObject
                        {
                            {pair.Value.DeviceSerialNumber, pair.Value.GetJObject()}
                        });
                    }
                    topObject.Add(new JProperty("RapidScan", childRSArray));
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception during writing RapidScan related settings from config");
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }

                //Robot related Settings
                try
                {
                    // Enum-keyed sections use the settings' type name as the property name. The
                    // reader ignores that name and takes its key from the type field inside each
                    // value.
                    var childRobotArray = new JArray();
                    foreach (var pair in RobotSettingsDict)
                    {
                        childRobotArray.Add(new JObject
                        {
                            {pair.Value.RobotType.ToString(), pair.Value.GetJObject()}
                        });
                    }
                    topObject.Add(new JProperty("Robot", childRobotArray));
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception during writing Robot related settings from config");
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }

                //PLC related Settings
                try
                {
                    var childPLCArray = new JArray();
                    foreach (var pair in PLCSettingsDict)
                    {
                        childPLCArray.Add(new JObject
                        {
                            {pair.Value.PLCType.ToString(), pair.Value.GetJObject()}
                        });
                    }
                    topObject.Add(new JProperty("PLC", childPLCArray));
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception during writing PLC related settings from config");
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }

                //SPC related Settings
                try
                {
                    var childSPCArray = new JArray();
                    foreach (var pair in SPCSettingsDict)
                    {
                        childSPCArray.Add(new JObject
                        {
                            {pair.Value.SPCType.ToString(), pair.Value.GetJObject()}
                        });
                    }
                    topObject.Add(new JProperty("SPC", childSPCArray));
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception during writing SPC related settings from config");
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }

                //Display Settings
                try
                {
                    // Display and Script settings are stored as single objects under their names,
                    // matching the single-object reads in ReadConfigFileNewVersion.
                    topObject.Add(new JProperty("DisplaySettings", DisplaySettings.GetJObject()));
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception during writing Script related settings from config");
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }

                //LinearRail related settings
                try
                {
                    var childLRArray = new JArray();
                    foreach (var pair in LinearRailSettingsDict)
                    {
                        childLRArray.Add(new JObject
                        {
                            {pair.Value.LinearRailType.ToString(), pair.Value.GetJObject()}
                        });
                    }
                    topObject.Add(new JProperty("LinearRail", childLRArray));
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception during writing SPC related settings from config");
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }

                //Script related Settings
                try
                {
                    topObject.Add(new JProperty("Script", ScriptSettings.GetJObject()));
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception during writing Script related settings from config");
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }

                //SerialComm Settings
                try
                {
                    var childSCArray = new JArray();
                    foreach (var pair in SerialCommPortettingsDict)
                    {
                        childSCArray.Add(new JObject
                        {
                            {pair.Value.SerialCommPortDeviceType.ToString(), pair.Value.GetJObject()}
                        });
                    }
                    topObject.Add(new JProperty("SerialCommSettings", childSCArray));
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception during writing SPC related settings from config");
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }

                //IScan settings
                try
                {
                    // IScan entries are named by ScannerSerialNumber. A value whose serial is null
                    // or duplicated produces the same shape the reader handles, with the last
                    // duplicate winning on read.
                    var childIScanArray = new JArray();
                    foreach (var pair in IScanSettingsDict)
                    {
                        childIScanArray.Add(new JObject
                        {
                            {pair.Value.ScannerSerialNumber, pair.Value.GetJObject()}
                        });
                    }
                    topObject.Add(new JProperty("IScan", childIScanArray));
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception during writing IScan related settings from config");
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }

                //Write file
                System.IO.File.WriteAllText(ConfigFilePath, topObject.ToString());
                // The write just above replaces the whole file with the assembled object. Any
                // section that failed to build is simply missing from it, and a failing write
                // returns false through the catch below.
                LogError.logger.Info("Config File Updated.");
                LogError.logger.Info("MP Settings: " + MPSettings.ToString());
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return false;
            }
            return true;

        }

        /// <summary>
        /// Reads a separate, read-only configuration file that is never written by this class.
        /// Missing, unreadable or unparsable files all yield a default-constructed
        /// MPConfigurationFile instead of an exception.
        /// </summary>
        public static MPConfigurationFile ReadConfigurationFile()
        {
            MPConfigurationFile Config = new MPConfigurationFile();
            try
            {
                // This file is looked up in the executable's own directory, not in the parameter
                // directory used for the main config.
                string ConfigurationFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MPConfiguration.config");
                if (!System.IO.File.Exists(ConfigurationFile))
                {
                    LogError.logger.Info("No MPConfiguration File Found.");
                    // With no file present, the default instance is returned without logging an
                    // error.
                    return Config;
                }

                StreamReader streamReader = System.IO.File.OpenText(ConfigurationFile);
                // The inner try keeps a parse or constructor failure from skipping the Close
                // below. Config then stays the default instance created at the top.
                try
                {
                    Config = new MPConfigurationFile((JObject)JToken.ReadFrom(new JsonTextReader(streamReader)));
                }
                catch (Exception e)
                {
                    LogError.logger.Error("Exception Message: " + e.Message);
                    LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                }
                streamReader.Close();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            // Never null. Callers receive either the parsed configuration or the default instance.
            return Config;
        }

        /// <summary>
        /// Resets only the general MeasurePro settings and the display settings. The device
        /// dictionaries and the script settings are left untouched.
        /// </summary>
        public static void RestoreDefaults()
        {
            try
            {
                LogError.logger.Info("Settings Before Reset To Defaults: " + MPSettings.ToString());
                // Nothing is written to disk here. The reset reaches the config file only when
                // WriteConfigFileNewVersion runs later, and the before and after values are logged
                // for comparison.
                MPSettings = new MeasureProSettings();
                LogError.logger.Info("Settings After Reset To Defaults: " + MPSettings.ToString());
                LogError.logger.Info("DisplaySettings Before Reset To Defaults: " + DisplaySettings.ToString());
                // DisplaySettings is replaced by a newly constructed object, so holders of the old
                // reference keep the old values.
                DisplaySettings = new DisplaySettings();
                LogError.logger.Info("DisplaySettings After Reset To Defaults: " + DisplaySettings.ToString());
                LogError.logger.Info("Settings Reset To Defaults Succesful");
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

    }
}
