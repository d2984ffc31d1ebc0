/*
 * Keeps the report templates, which map each report item type to a set of property flags, and the
 * report graph settings in static properties backed by the JSON file ReportSettings.config under
 * MPSettings.ParameterDirectorySettings. The constructor first appends the common feature
 * properties to DefaultReportTemplates, then imports the file. Import falls back to the defaults
 * when the file is missing or empty; otherwise it overlays the file's values on a DeepClone of the
 * defaults and writes the merged result back, so the file picks up any newly added defaults.
 * SaveReportSettings serializes the current static state, and OpenControlsTemplateWindow shows the
 * templates in an editor window. Errors are logged and swallowed.
 */
using API.Globals;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MeasurePro.Dialogues;
using static MeasurePro.DialoguesModels.MeasureProSetting;
using MeasurePro.Models;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MeasurePro.ViewModels
{
    public class ReportSettingsViewModel
    {
        /// <summary>
        /// Computed once at type initialization; every load and save uses this single path.
        /// </summary>
        private readonly static string ReportSettingsFilePath = Path.Combine(MPSettings.ParameterDirectorySettings, "ReportSettings.config");
        /// <summary>
        /// Each bool is the value a property takes when the file does not set it. The keys also
        /// decide which types and properties an import reads: anything absent here is ignored in
        /// the file.
        /// </summary>
        public static readonly Dictionary<ReportItemType, Dictionary<ReportItemProperty, bool>> DefaultReportTemplates = new Dictionary<ReportItemType, Dictionary<ReportItemProperty, bool>>
        {
            { ReportItemType.Circle,
                new Dictionary<ReportItemProperty, bool>() {
                    {ReportItemProperty.Center, true},
                    {ReportItemProperty.Normal, false},
                    {ReportItemProperty.Diameter, true},
                }
            },
            { ReportItemType.Cylinder,
                new Dictionary<ReportItemProperty, bool> {
                    {ReportItemProperty.Center, true},
                    {ReportItemProperty.Axis, false},
                    {ReportItemProperty.Diameter, true},
                    {ReportItemProperty.Height, true},
                }
            },
            { ReportItemType.Cone,
                new Dictionary<ReportItemProperty, bool> {
                    {ReportItemProperty.Apex, true},
                    {ReportItemProperty.Axis, false},
                    {ReportItemProperty.Height, true},
                    {ReportItemProperty.DistanceToApex, true},
                    {ReportItemProperty.ApexAngle, true},
                }
            },
            { ReportItemType.Line,
                new Dictionary<ReportItemProperty, bool> {
                    {ReportItemProperty.Center, true},
                    {ReportItemProperty.Axis, false},
                    {ReportItemProperty.Length, true},
                }
            },
            { ReportItemType.Point,
                new Dictionary<ReportItemProperty, bool>() {
                    { ReportItemProperty.Center, true }
                }
            },
            { ReportItemType.Plane,
                new Dictionary<ReportItemProperty, bool> {
                    {ReportItemProperty.Center, true},
                    {ReportItemProperty.Normal, false},
                }
            },
            { ReportItemType.Sphere,
                new Dictionary<ReportItemProperty, bool> {
                    {ReportItemProperty.Center, true},
                    {ReportItemProperty.Diameter, true},
                }
            },
            { ReportItemType.Slot,
                new Dictionary<ReportItemProperty, bool> {
                    {ReportItemProperty.Center, true},
                    {ReportItemProperty.Normal, false},
                    {ReportItemProperty.Axis, false},
                    {ReportItemProperty.Length, true},
                    {ReportItemProperty.Width, true},
                }
            },
            { ReportItemType.Rectangle,
                new Dictionary<ReportItemProperty, bool> {
                    {ReportItemProperty.Center, true},
                    {ReportItemProperty.Normal, false},
                    {ReportItemProperty.Axis, false},
                    {ReportItemProperty.Length, true},
                    {ReportItemProperty.Width, true},
                }
            },
            { ReportItemType.Distance,
                new Dictionary<ReportItemProperty, bool> {
                    {ReportItemProperty.Distance, true},
                    {ReportItemProperty.XDistance, true},
                    {ReportItemProperty.YDistance, true},
                    {ReportItemProperty.ZDistance, true},
                    {ReportItemProperty.DistanceA, false},
                    {ReportItemProperty.DistanceB, false},
                }
            },
            { ReportItemType.Angle,
                new Dictionary<ReportItemProperty, bool> {
                    {ReportItemProperty.Angle, true},
                    {ReportItemProperty.XYAngle, true},
                    {ReportItemProperty.YZAngle, true},
                    {ReportItemProperty.XZAngle, true},
                }
            },
            { ReportItemType.AlignmentFrame,
                new Dictionary<ReportItemProperty, bool> {
                    {ReportItemProperty.TransformationMatrix, true},
                }
            },
            { ReportItemType.CoordinateFrame,
                new Dictionary<ReportItemProperty, bool> {
                    {ReportItemProperty.TransformationMatrix, true},
                }
            },
        };
        /// <summary>
        /// Shared across all instances; it starts empty and holds the merged templates after an
        /// import or SaveDefaultSettings.
        /// </summary>
        public static Dictionary<ReportItemType, Dictionary<ReportItemProperty, bool>> ReportTemplates { get; set; } = new Dictionary<ReportItemType, Dictionary<ReportItemProperty, bool>>();
        /// <summary>
        /// Serialized through GetJObject by SaveReportSettings; replaced on import and on reset to
        /// defaults.
        /// </summary>
        public static ReportGraphSettings ReportGraphSettings { get; set; } = new ReportGraphSettings();
        private MainWindowM MainWindow { get; set; }
        private ReportControlsTemplates ReportControlsTemplatesWindow { get; set; }

        public ReportSettingsViewModel(MainWindowM mainWindow)
        {
            try
            {
                MainWindow = mainWindow;
                // This window is not shown here; OpenControlsTemplateWindow builds and shows a
                // fresh one whenever the stored one reports IsOpen as false.
                ReportControlsTemplatesWindow = new ReportControlsTemplates();
                // Add remaining default properties
                foreach (ReportItemType reportItem in DefaultReportTemplates.Keys)
                {
                    // Only items that are also feature types get the common properties
                    if (Enum.GetNames(typeof(FeatureType)).Contains(Enum.GetName(typeof(ReportItemType), reportItem)))
                    {
                        // Add RMS if item is not a point
                        if (reportItem != ReportItemType.Point)
                            DefaultReportTemplates[reportItem].Add(ReportItemProperty.RMS, false);
                        // Add remaining properties to all feature items
                        DefaultReportTemplates[reportItem].Add(ReportItemProperty.CreationTime, false);
                        DefaultReportTemplates[reportItem].Add(ReportItemProperty.DevicePosition, false);
                        DefaultReportTemplates[reportItem].Add(ReportItemProperty.CoordinateFrame, false);
                    }
                }
                // Must follow the additions above, because ReportTemplatesFromJson reads only the
                // types and properties present in DefaultReportTemplates; importing first would
                // drop the common properties from the loaded templates. The additions persist in
                // the static dictionary for the rest of the process.
                ImportReportSettings();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        private static void ImportReportSettings()
        {
            try
            {
                // Ensure report settings file exists
                if (!File.Exists(ReportSettingsFilePath))
                {
                    // Creating the file from the defaults also resets both static properties to
                    // the built-in values.
                    SaveDefaultSettings();
                    return;
                }

                // If report settings file exists check if the contents are valid
                StreamReader sr = File.OpenText(ReportSettingsFilePath);
                // JToken.ReadFrom below throws on malformed JSON, and the cast throws when the
                // root is not an object; the outer catch logs it, no file is written, and the
                // templates keep their prior contents, an empty dictionary on the first load.
                JsonTextReader reader = new JsonTextReader(sr);
                // Read both detects a file holding no JSON token, such as an empty or
                // whitespace-only file, and positions the reader on the root token that
                // JToken.ReadFrom then consumes.
                if (!reader.Read())
                {
                    sr.Close();
                    SaveDefaultSettings();
                    return;
                }

                // Ensure report settings file is a valid JSON
                JObject jsonReportSettings = (JObject)JToken.ReadFrom(reader);
                // Example: a file holding only {"ReportTemplates":{"Circle":{"Center":false}}}
                // loads Circle with Center false and Diameter true from the defaults, and the
                // rewrite below then stores every default type and property.
                sr.Close();

                // Parse json properties
                ReportTemplatesFromJson(jsonReportSettings["ReportTemplates"]);
                ReportGraphSettings = new ReportGraphSettings(jsonReportSettings["ReportGraphSettings"]);

                // Add new items (if any) to report settings file
                SaveReportSettings();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Replaces both static properties with the built-in values and overwrites the file with
        /// them.
        /// </summary>
        public static void SaveDefaultSettings()
        {
            try
            {
                ReportTemplates = DeepCopyAClass.DeepClone<Dictionary<ReportItemType, Dictionary<ReportItemProperty, bool>>>(DefaultReportTemplates);
                ReportGraphSettings = new ReportGraphSettings();

                SaveReportSettings();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Writes an object with ReportTemplates and ReportGraphSettings keys in JObject.ToString's
        /// indented form, overwriting any existing file; a failed write, such as into a missing
        /// directory, is only logged.
        /// </summary>
        public static void SaveReportSettings()
        {
            try
            {
                JObject jsonReportSettings = new JObject
                {
                    { "ReportTemplates", ReportTemplatesToJObject() },
                    { "ReportGraphSettings", ReportGraphSettings.GetJObject() },
                };
                File.WriteAllText(ReportSettingsFilePath, jsonReportSettings.ToString());
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Starts from the defaults and overlays only type and property names that
        /// DefaultReportTemplates knows; a null token leaves pure defaults.
        /// </summary>
        private static void ReportTemplatesFromJson(JToken reportTemplate)
        {
            try
            {
                ReportTemplates = DeepCopyAClass.DeepClone<Dictionary<ReportItemType, Dictionary<ReportItemProperty, bool>>>(DefaultReportTemplates);
                if (reportTemplate == null)
                    return;

                foreach (ReportItemType itemType in DefaultReportTemplates.Keys)
                {
                    string reportItemType = itemType.ToString();
                    // If an item cannot be indexed by property name, such as an array, only that
                    // type is logged and left at its defaults; if the whole ReportTemplates token
                    // is not an object, every type fails this way.
                    try
                    {
                        // Get JToken item for the object
                        if (reportTemplate[reportItemType] == null)
                            continue;

                        JToken item = reportTemplate[reportItemType];
                        // Iterate through all item properties and type convert the string to the desired type
                        foreach (ReportItemProperty itemProperty in DefaultReportTemplates[itemType].Keys)
                        {
                            string reportItemProperty = itemProperty.ToString();
                            // A value that Value<bool> cannot convert is logged with its type and
                            // property names and keeps its default while the other properties
                            // still load; {"Circle":{"Center":false,"Diameter":"maybe"}} gives
                            // Center false and Diameter true.
                            try
                            {
                                if (item[reportItemProperty] == null)
                                    continue;

                                ReportTemplates[itemType][itemProperty] = item[reportItemProperty].Value<bool>();
                            }
                            catch (Exception ex)
                            {
                                LogError.logger.Error("Error parsing for " + reportItemProperty + " in " + reportItemType + " Report Template.");
                                LogError.logger.Error("Exception Message: " + ex.Message);
                                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Error("Error parsing for " + reportItemType + " Report Template.");
                        LogError.logger.Error("Exception Message: " + ex.Message);
                        LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Serializes the live ReportTemplates rather than the defaults, naming types with
        /// Enum.GetName and properties with ToString, the same names ReportTemplatesFromJson looks
        /// up; on error it logs and returns null.
        /// </summary>
        private static JObject ReportTemplatesToJObject()
        {
            try
            {
                JObject reportTemplateJsonObjects = new JObject();
                foreach (ReportItemType itemType in ReportTemplates.Keys)
                {
                    JObject jsonReportItemProperties = new JObject();
                    foreach (ReportItemProperty itemProperty in ReportTemplates[itemType].Keys)
                        jsonReportItemProperties.Add(new JProperty(itemProperty.ToString(), ReportTemplates[itemType][itemProperty]));
                    reportTemplateJsonObjects.Add(new JProperty(Enum.GetName(typeof(ReportItemType), itemType), jsonReportItemProperties));
                }
                return reportTemplateJsonObjects;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Keeps at most one editor open: while the stored window reports IsOpen the call does
        /// nothing, otherwise a new window is filled from the current ReportTemplates and shown.
        /// </summary>
        public void OpenControlsTemplateWindow()
        {
            try
            {
                if (ReportControlsTemplatesWindow == null || !ReportControlsTemplatesWindow.IsOpen)
                {
                    ReportControlsTemplatesWindow = new ReportControlsTemplates();
                    ReportControlsTemplatesWindow.SetupControlTemplateLists(ReportTemplates);
                    ReportControlsTemplatesWindow.Show();
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
    }
}
