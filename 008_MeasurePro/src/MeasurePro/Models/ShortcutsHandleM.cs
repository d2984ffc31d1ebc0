/*
 * Holds the shortcut table, keyed by command name. The constructor fills built-in defaults and
 * then overlays entries from MPShortcuts.config in the parameter directory, copying that file from
 * the application's base directory when the parameter directory has none. UpdateShortcuts merges
 * edited entries and RestoreDefaults resets to the defaults, and both then rewrite the whole file.
 * The file is a JSON array of single-property objects mapping a name to Shortcuts.GetJObject
 * output. Failures are logged rather than thrown, so the table keeps whatever was applied before
 * the failure.
 */
using MeasurePro.DialoguesModels;
using MeasurePro.Utilities.ErrorHandle;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MeasurePro.Models
{
    public class ShortcutsHandleM : WithNotification
    {
        public Dictionary<string, Shortcuts> ShortcutGesturesPair { get; set; } = new Dictionary<string, Shortcuts>();

        public ShortcutsHandleM()
        {
            try
            {
                // Defaults go in first, so names missing from the file keep a shortcut and entries
                // in the file override them.
                Initialize();
                ReadShortcutsToFile();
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
                // Clearing lets repeat calls use Add, which throws on a duplicate name, and drops
                // names that came only from the file; a throw part-way leaves the table partly
                // filled.
                ShortcutGesturesPair.Clear();
                // No two defaults share a combination: the Control letters are all distinct, and
                // Alt is used only with S, C, L and M.
                ShortcutGesturesPair.Add("NewProject", new Shortcuts("N", new List<string> { "Control" }));
                ShortcutGesturesPair.Add("OpenProject", new Shortcuts("O", new List<string> { "Control" }));
                ShortcutGesturesPair.Add("SaveProject", new Shortcuts("S", new List<string> { "Control" }));
                ShortcutGesturesPair.Add("ToggleCartesianAndSphericalInLiveData", new Shortcuts("S", new List<string> { "Alt" }));
                ShortcutGesturesPair.Add("TogglePointCloudsTrueColor", new Shortcuts("C", new List<string> { "Alt" }));
                ShortcutGesturesPair.Add("OpenParameterDirectoryInExplorer", new Shortcuts("P", new List<string> { "Control" }));
                ShortcutGesturesPair.Add("GenerateMPSupportFile", new Shortcuts("G", new List<string> { "Control" }));
                ShortcutGesturesPair.Add("OpenLogs", new Shortcuts("L", new List<string> { "Control" }));
                ShortcutGesturesPair.Add("MuteSounds", new Shortcuts("M", new List<string> { "Control" }));
                ShortcutGesturesPair.Add("HideShowAnnotations", new Shortcuts("A", new List<string> { "Control" }));
                ShortcutGesturesPair.Add("ReverseSelectedPointClouds", new Shortcuts("R", new List<string> { "Control" }));
                ShortcutGesturesPair.Add("FitViewWithEverythingInVisualiztion", new Shortcuts("F", new List<string> { "Control" }));
                ShortcutGesturesPair.Add("HideShowScannablePartOfCADAfterAlignment", new Shortcuts("V", new List<string> { "Control" }));
                ShortcutGesturesPair.Add("FrameSizeIncrease", new Shortcuts("I", new List<string> { "Control" }));
                ShortcutGesturesPair.Add("FrameSizeDecrease", new Shortcuts("D", new List<string> { "Control" }));
                ShortcutGesturesPair.Add("OpenLicenseInfo", new Shortcuts("L", new List<string> { "Alt" }));
                ShortcutGesturesPair.Add("EnableDisableSelectionMode", new Shortcuts("B", new List<string> { "Control" }));
                ShortcutGesturesPair.Add("EnableDisableCADMove", new Shortcuts("M", new List<string> { "Alt" }));
                ShortcutGesturesPair.Add("ToggleDragDropEnableDisable", new Shortcuts("Y", new List<string> { "Control" }));
                ShortcutGesturesPair.Add("ToggleShowHide", new Shortcuts("W", new List<string> { "Control" }));
                ShortcutGesturesPair.Add("ToggleCollapseExpand", new Shortcuts("Q", new List<string> { "Control" }));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public void RestoreDefaults()
        {
            try
            {
                // Initialize clears the table, so names that came only from the file or from edits
                // are dropped, and the rewrite then removes them from the file too.
                Initialize();
                WriteShortcutsToFile();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        private bool WriteShortcutsToFile()
        {
            bool isSuccessful = false;
            try
            {
                // Same path that ReadShortcutsToFile loads, so the saved table is what the next
                // start reads.
                var configFilePath = Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "MPShortcuts.config");
                JArray MPShortcutsConfig = new JArray();
                foreach (var item in ShortcutGesturesPair)
                {
                    // One single-property object per entry, such as
                    // {"SaveProject":{"KeyGesture":{...}}}; if GetJObject failed, the value is
                    // written as null.
                    MPShortcutsConfig.Add(
                        new JObject { 
                        { item.Key, item.Value.GetJObject() } });
                }
                // Overwrites the whole file with the current table.
                File.WriteAllText(configFilePath, MPShortcutsConfig.ToString());
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return isSuccessful;
        }

        private bool ReadShortcutsToFile()
        {
            bool isSuccessful = false;
            try
            {
                var configFilePath = Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "MPShortcuts.config");
                // Without a file in the parameter directory, a copy beside the executable becomes
                // the starting file; with neither, the defaults stay in effect.
                if (!File.Exists(configFilePath))
                {
                    string sourceFile = AppDomain.CurrentDomain.BaseDirectory + "MPShortcuts.config";
                    if (File.Exists(sourceFile))
                    {
                        File.Copy(sourceFile, configFilePath);
                        LogError.logger.Info("Config File Was Copied from " + sourceFile + " to " + configFilePath);
                    }
                    else
                    {
                        return false;
                    }
                }
                StreamReader streamReader = File.OpenText(configFilePath);
                // The inner try keeps Close running when the content fails to parse; entries
                // applied before the failure stay in the table.
                try
                {
                    // The root must be an array, or the cast throws and no entry is applied.
                    JArray MPShortcutsConfig = (JArray)JToken.ReadFrom(new JsonTextReader(streamReader));
                    string keyName = "";
                    foreach (JObject item in MPShortcutsConfig.Children())
                    {
                        // Takes the last property name of the object; each entry written by
                        // WriteShortcutsToFile has exactly one.
                        foreach (JProperty property in item.Properties())
                        {
                            keyName = property.Name;
                        }
                        // Known names are replaced and unknown names are added; an entry that
                        // fails to parse still replaces its default, with an empty Key.None
                        // gesture, because that constructor logs the error instead of throwing.
                        if (!ShortcutGesturesPair.ContainsKey(keyName))
                            ShortcutGesturesPair.Add(keyName, new Shortcuts(item[keyName]));
                        else
                            ShortcutGesturesPair[keyName] = new Shortcuts(item[keyName]);
                    }

                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }
                streamReader.Close();
                
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return isSuccessful;
        }

        public void UpdateShortcuts(Dictionary<string, Shortcuts> shortcutGesturesPairEdited)
        {
            try
            {
                foreach (var item in shortcutGesturesPairEdited)
                {
                    if (ShortcutGesturesPair.ContainsKey(item.Key))
                    {
                        // Copies through the copy constructor, so the table holds its own gesture
                        // objects rather than the caller's.
                        ShortcutGesturesPair[item.Key] = new Shortcuts(item.Value);
                    }
                    else
                    {
                        ShortcutGesturesPair.Add(item.Key, new Shortcuts(item.Value));
                    }
                }
                // Names absent from the edited set keep their current shortcut, and the whole
                // table, not only the edits, is written.
                WriteShortcutsToFile();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
    }
}
