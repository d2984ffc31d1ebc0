/*
 * Backs the script settings dialog. It edits a copy of the global MeasureProSetting.ScriptSettings
 * and writes a new copy back to that global only when OkClick passes its checks. Each bound
 * property setter updates its backing field and the working copy. The two chooser commands set
 * those properties from a file dialog and a folder dialog. OkClick first checks that the startup
 * script file exists when running it is enabled, then that the default script folder exists. On
 * either failure it shows a message and returns false without saving.
 */
using MeasurePro.DialoguesModels;
using MeasurePro.Models;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace MeasurePro.ViewModels
{
    public class ScriptSettingsViewModel : WithNotification
    {
        private DelegateCommand _StartupScriptPathChoose, _DefaultScriptPathChoose;
        /// <summary>
        /// Working copy edited by the dialog; the global settings change only when OkClick assigns
        /// a new copy.
        /// </summary>
        public API.Globals.ScriptSettings ScriptSettings { get; private set; }

        /* Constructor */
        /******************************************/
        public ScriptSettingsViewModel()
        {
            try
            {
                ScriptSettings = new API.Globals.ScriptSettings();
                InitialGUIUpdates();
                // The commands are created after InitialGUIUpdates; they read and write the
                // working copy loaded there.
                _StartupScriptPathChoose = new DelegateCommand(StartupScriptPathChooseFunc);
                _DefaultScriptPathChoose = new DelegateCommand(DefaultScriptPathChooseFunc);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /* Methods */
        /******************************************/
        private void InitialGUIUpdates()
        {
            try
            {
                // Copies the global settings so edits stay local until OkClick. The setters below
                // write the same values back into this copy while filling the backing fields for
                // the view.
                ScriptSettings = new API.Globals.ScriptSettings(MeasureProSetting.ScriptSettings);
                RunStartUpScript = ScriptSettings.RunStartUpScript;
                StartupScriptPath = ScriptSettings.StartupScriptFilePath;
                DefaultScriptPath = ScriptSettings.DefaultScriptPath;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        private void StartupScriptPathChooseFunc()
        {
            try
            {
                // The current DefaultScriptPath is passed to the dialog helper as its last
                // argument.
                string savePath = Utilities.CFileHandle.OpenFileDialogGetFullFileLocation("Choose Startup Script File.", "MP Script files (*.apispt)|*.apispt|All files (*.*)|*.*", false, ScriptSettings.DefaultScriptPath);
                // An empty result or a path to a file that does not exist leaves StartupScriptPath
                // unchanged.
                if (string.IsNullOrEmpty(savePath) || !File.Exists(savePath))
                {
                    return;
                }
                StartupScriptPath = savePath;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        private void DefaultScriptPathChooseFunc()
        {
            try
            {
                string savePath = CFileHandle.GetSaveDirectory(MeasurePro.Properties.Resources.PopUpChooseDirectoryToUseAsDefaultScriptLocationForMeasureProANewDirectoryWillBeCreated);
                if (string.IsNullOrEmpty(savePath))
                {
                    return;
                }
                // Creating the folder here means a chosen path passes OkClick's Directory.Exists
                // check. If creation throws, the catch logs it and DefaultScriptPath keeps its old
                // value.
                if (!Directory.Exists(savePath))
                {
                    Directory.CreateDirectory(savePath);
                }
                DefaultScriptPath = savePath;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        public bool OkClick()
        {
            try
            {
                // The file check applies only when RunStartUpScript is on; with it off, an empty
                // or missing startup path still passes. File.Exists returns false for a null or
                // empty path rather than throwing.
                if (!File.Exists(ScriptSettings.StartupScriptFilePath) && ScriptSettings.RunStartUpScript)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpStartupScriptPathShouldBeAnMeasureProScriptFile + " ( .apispt)!", MeasurePro.Properties.Resources.PopUpMeasureProScriptHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false);
                    return false;
                }
                // Checked whether or not the startup script runs; Directory.Exists also returns
                // false for null or empty, so a default path that was never set blocks saving.
                if (!Directory.Exists(ScriptSettings.DefaultScriptPath))
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpDefaultScriptPathDoesntExist, MeasurePro.Properties.Resources.PopUpMeasureProScriptHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false);
                    return false;
                }
                // Stores a copy, so further edits in this dialog do not change the global
                // settings.
                MeasureProSetting.ScriptSettings = new API.Globals.ScriptSettings(ScriptSettings);
                LogError.logger.Info("Settings: " + ScriptSettings.ToString());
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            // Also returns true after a caught exception; only the two checks above return false.
            return true;
        }

        /* Properties */
        /******************************************/
        public bool RunStartUpScript { get => _RunStartUpScript; set { _RunStartUpScript = value; ScriptSettings.RunStartUpScript = value; RaisedPropertyChanged(); } }
        private bool _RunStartUpScript;

        public string StartupScriptPath { get => _StartupScriptPath; set { _StartupScriptPath = value; ScriptSettings.StartupScriptFilePath = value; RaisedPropertyChanged(); } }
        private string _StartupScriptPath;

        public string DefaultScriptPath { get => _DefaultScriptPath; set { _DefaultScriptPath = value; ScriptSettings.DefaultScriptPath = value; RaisedPropertyChanged(); } }
        private string _DefaultScriptPath;

        public ICommand StartupScriptPathChoose { get => _StartupScriptPathChoose; }
        public ICommand DefaultScriptPathChoose { get => _DefaultScriptPathChoose; }

        /// <summary>
        /// Works on the shared display setting directly, so a change takes effect at once and is
        /// not subject to OkClick's checks.
        /// </summary>
        public System.Windows.Media.Brush RectangleStrokeBrush
        { get => MeasureProSetting.DisplaySettings.RectangleBorderForSettingsWindowStrokeBrushColor; set { MeasureProSetting.DisplaySettings.RectangleBorderForSettingsWindowStrokeBrushColor = value; RaisedPropertyChanged(); } }
    }
}
