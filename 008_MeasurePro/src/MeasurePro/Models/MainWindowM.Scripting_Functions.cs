/*
 * Drives the script handle for loading, saving, running, single-line running, offline scripting
 * and stopping, and updates the script window and overlay bindings around those actions. Each
 * method that touches ScriptHandle first checks it and backs out with a warning log when it is
 * null. Depending on the method it then returns MP_SCRIPT_INITIALIZE_ERROR, an empty string or
 * nothing. Every run path clears RecordScript before running, with a status-bar note if recording
 * was on, so playback is not recorded. Loads accept only the .apispt and .apisptree extensions and
 * wrap ScriptHandle.Load, where 0 means success, in a loading animation. Exceptions are logged,
 * never rethrown.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;


using Microsoft.Win32;
using System.IO;
using MeasurePro.Utilities.ErrorHandle;
using API.Globals;
using MeasurePro.DialoguesModels;
using MeasurePro.Utilities;
using MeasurePro.Views;
using System.Windows.Threading;

namespace MeasurePro.Models
{
    public partial class MainWindowM
    {

        #region Script_Properties
        #endregion

        /// <summary>
        /// Calls RunScriptFrom directly, not through InvokeUIAction. Returns MP_TASK_SUCCESS as
        /// soon as that call returns without throwing; an exception leaves MP_TASK_FAILED.
        /// </summary>
        public MPError.ErrorCode RunScript()
        {
            MPError.ErrorCode rc = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // A null handle is treated as a setup problem: the method returns
                // MP_SCRIPT_INITIALIZE_ERROR before RecordScript is read or changed.
                if (ScriptHandle == null)
                {
                    LogError.logger.Warn("ScriptHandle is Null for some reason");
                    return MPError.ErrorCode.MP_SCRIPT_INITIALIZE_ERROR;
                }
                // The status-bar note appears only when recording was actually on, but
                // RecordScript is cleared in either case.
                if (RecordScript)
                {
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Execute the script. The script recording status is canceled.", StatusBarMessage.Information);
                }
                RecordScript = false;//if the script is played; recording mode will be reset to false; we do not want to record while if in playblack mode  //When scrit is played
                ScriptHandle.RunScriptFrom();
                rc = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
            return rc;
        }

        /// <summary>
        /// Follows the same steps as RunScript, but wraps RunScriptFrom in InvokeUIAction. An
        /// exception returns MP_SCRIPT_START_ERROR instead of MP_TASK_FAILED, so a failed start is
        /// told apart from a missing handle.
        /// </summary>
        public MPError.ErrorCode RunScriptWithRet()
        {
            try
            {
                if (ScriptHandle == null)
                {
                    LogError.logger.Warn("ScriptHandle is Null for some reason");
                    return MPError.ErrorCode.MP_SCRIPT_INITIALIZE_ERROR;
                }
                if (RecordScript)
                {
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Execute the script. The script recording status is canceled.", StatusBarMessage.Information);

                }
                RecordScript = false;//if the script is played; recording mode will be reset to false; we do not want to record while if in playblack mode  //When scrit is played
                MeasureProUtilities.InvokeUIAction(() => { ScriptHandle.RunScriptFrom(); });
                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
            return MPError.ErrorCode.MP_SCRIPT_START_ERROR;
        }


        /// <summary>
        /// Executes a single step through ScriptHandle.RunOneLine instead of the whole script.
        /// Recording is cleared first, exactly as for a full run.
        /// </summary>
        public MPError.ErrorCode RunOneLineScript()
        {
            MPError.ErrorCode rc = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (ScriptHandle == null)
                {
                    LogError.logger.Warn("ScriptHandle is Null for some reason");
                    return MPError.ErrorCode.MP_SCRIPT_INITIALIZE_ERROR;
                }
                if (RecordScript)
                {
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Execute the script. The script recording status is canceled.", StatusBarMessage.Information);

                }
                RecordScript = false;//if the script is played; recording mode will be reset to false; we do not want to record while if in playblack mode  //When scrit is played
                ScriptHandle.RunOneLine();
                rc = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
            return rc;
        }

        /// <summary>
        /// Loads the script into the data model but doesn't run
        /// </summary>
        public MPError.ErrorCode LoadScript(string file_location)
        {
            // Becomes MP_TASK_SUCCESS once Load has been attempted. A non-zero Load result is
            // reported only through the error box, not through this return value, while handle and
            // format problems return their own codes.
            MPError.ErrorCode rc = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (ScriptHandle == null)
                {
                    LogError.logger.Warn("ScriptHandle is Null for some reason");
                    return MPError.ErrorCode.MP_SCRIPT_INITIALIZE_ERROR;
                }
                //ask to save the current script if it is not empty
                if (this.ScriptHandle.ScriptLines.Count > 0)
                {
                    string message = MeasurePro.Properties.Resources.PopUpDoYouWantToSaveTheCurrentScript;
                    string caption = MeasurePro.Properties.Resources.SaveScript;
                    // The prompt is offered only when the current script has at least one line.
                    // Answering No skips saving and the load goes ahead.
                    MessageBoxResult result = MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, message, caption, MessageBoxButton.YesNo, MessageBoxImage.Information, false, "LoadScript");
                    if (result == MessageBoxResult.Yes)
                    {
                        // The SaveScript result is ignored, so the load continues even if the save
                        // did not succeed.
                        SaveScript();
                    }
                }

                //get the script location
                if (string.IsNullOrEmpty(file_location) && !File.Exists(file_location))
                {
                    // The dialog opens only when no path was passed; a non-empty path is used as
                    // given, whether or not the file exists. If the user cancels, the path stays
                    // empty and the extension check below rejects it.
                    OpenFileDialog openFileDialog = new OpenFileDialog();
                    openFileDialog.InitialDirectory = MeasureProSetting.ScriptSettings.DefaultScriptPath;
                    openFileDialog.RestoreDirectory = true;
                    openFileDialog.Title = MeasurePro.Properties.Resources.PopUpSelectAnMPScriptToRun;
                    openFileDialog.Multiselect = false;
                    openFileDialog.DefaultExt = "apispt";
                    openFileDialog.Filter = "Script Files(*.apispt)|*.APISPT|Script Tree Files (*.apisptree)|*.APISPTREE|All files (*.*)|*.*";
                    if (openFileDialog.ShowDialog() == true)
                    {
                        file_location = openFileDialog.FileName;
                    }
                }
                string file_extn = Path.GetExtension(file_location);
                // The comparison is exact and case-sensitive. "C:\s\a.apispt" passes, while
                // "a.APISPT" or a cancelled dialog (empty or null extension) shows the format box
                // and returns MP_SCRIPT_FILE_FORMATTING_WRONG.
                if (file_extn != ".apispt" && file_extn != ".apisptree")
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpIncorrectScriptFormat, MeasurePro.Properties.Resources.PopUpMeasureProScriptHandle, MessageBoxButton.OK, MessageBoxImage.Information, false, "LoadScript");
                    return MPError.ErrorCode.MP_SCRIPT_FILE_FORMATTING_WRONG;
                }
                // Shown only after every early return. HideAnimation sits after the catch block,
                // so it runs on both the normal and the exception path and always pairs with this
                // call.
                LoadingAnimationModel.Instance.ShowAnimation(true, false);
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    // Load returning 0 means success. Only then is the script window shown, the
                    // script tab selected and the path recorded as the latest load.
                    if (ScriptHandle.Load(file_location) == 0)
                    {
                        MainWin.Script_Window.IsVisible = true;
                        MainWin.ScriptTab.IsSelected = true;

                        TreeModel.UpdateRegistrywithRecentProjectLoad(file_location);//Keep Track of the script that has been Loaded Last
                    }
                    else
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpCouldNotLoadTheScript, MeasurePro.Properties.Resources.PopUpMeasureProScriptHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "LoadScript");
                    }

                });
                rc = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }

            LoadingAnimationModel.Instance.HideAnimation();
            return rc;
        }

        /// <summary>
        /// Provides the api to load script and let you load a new script and return the name of that new script file. 
        /// </summary>
        /// <param name="file_location"></param>
        public string LoadScriptReturnFileLocation(string file_location)
        {
            try
            {
                if (ScriptHandle == null)
                {
                    LogError.logger.Warn("ScriptHandle is Null for some reason");
                    // With no handle this returns an empty string instead of an error code, the
                    // same value a rejected extension produces.
                    return string.Empty;
                }
                //ask to save the current script if it is not empty
                if (this.ScriptHandle.ScriptLines.Count > 0)
                {
                    string message = MeasurePro.Properties.Resources.PopUpDoYouWantToSaveTheCurrentScript;
                    string caption = MeasurePro.Properties.Resources.SaveScript;
                    MessageBoxResult result = MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, message, caption, MessageBoxButton.YesNo, MessageBoxImage.Information, false, "LoadScriptReturnFileLocation");
                    if (result == MessageBoxResult.Yes)
                    {
                        SaveScript();
                    }
                }

                //get the script location
                if (string.IsNullOrEmpty(file_location) && !File.Exists(file_location))
                {
                    // Opens the same kind of dialog as LoadScript, but without the default script
                    // folder as the starting directory and with a different title resource.
                    OpenFileDialog openFileDialog = new OpenFileDialog();
                    openFileDialog.RestoreDirectory = true;
                    openFileDialog.Title = MeasurePro.Properties.Resources.SelectMPScriptToRun;
                    openFileDialog.Multiselect = false;
                    openFileDialog.DefaultExt = "apispt";
                    openFileDialog.Filter = "Script Files(*.apispt)|*.APISPT|Script Tree Files (*.apisptree)|*.APISPTREE|All files (*.*)|*.*";
                    if (openFileDialog.ShowDialog() == true)
                    {
                        file_location = openFileDialog.FileName;
                    }
                }
                string file_extn = Path.GetExtension(file_location);
                if (file_extn != ".apispt" && file_extn != ".apisptree")
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpIncorrectScriptFormat, MeasurePro.Properties.Resources.PopUpMeasureProScriptHandle, MessageBoxButton.OK, MessageBoxImage.Information, false, "LoadScriptReturnFileLocation");
                    // An empty result also covers a cancelled dialog, because the missing
                    // extension fails this check.
                    return string.Empty;
                }
                LoadingAnimationModel.Instance.ShowAnimation(true, false);
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    if (ScriptHandle.Load(file_location) == 0)
                    {
                        MainWin.Script_Window.IsVisible = true;
                        MainWin.ScriptTab.IsSelected = true;

                        TreeModel.UpdateRegistrywithRecentProjectLoad(file_location);//Keep Track of the script that has been Loaded Last
                    }
                    else
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpCouldNotLoadTheScript, MeasurePro.Properties.Resources.PopUpMeasureProScriptHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "LoadScriptReturnFileLocation");
                    }

                });

            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }

            LoadingAnimationModel.Instance.HideAnimation();
            // Returns the resolved path, passed in or picked, even if Load failed or an exception
            // was logged after the path was set. Only the handle and extension checks return
            // empty.
            return file_location;
        }

        /// <summary>
        /// Launches the dialog to Save the script file for loading and running later
        /// </summary>
        public void SaveAsScript()
        {
            // Calls SaveAs with an empty path and shows the script window only when it reports
            // MP_TASK_SUCCESS. Any other result leaves the UI unchanged and nothing is returned to
            // the caller.
            try
            {
                if (ScriptHandle == null)
                {
                    LogError.logger.Warn("ScriptHandle is Null for some reason");
                    return;
                }
                if (ScriptHandle.SaveAs("") == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        MainWin.Script_Window.IsVisible = true;

                    });
                }
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
        }

        /// <summary>
        /// Returns the code from ScriptHandle.Save, called with an empty path, as is. LoadScript
        /// and LoadScriptReturnFileLocation call this when the user agrees to save before loading.
        /// </summary>
        public MPError.ErrorCode SaveScript()
        {
            MPError.ErrorCode rc = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (ScriptHandle == null)
                {
                    LogError.logger.Warn("ScriptHandle is Null for some reason");
                    return MPError.ErrorCode.MP_SCRIPT_INITIALIZE_ERROR;
                }
                rc = ScriptHandle.Save("");
                if (rc == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        MainWin.Script_Window.IsVisible = true;

                    });
                }
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
            return rc;
        }

        public MPError.ErrorCode OfflineScript()
        {
            MPError.ErrorCode rc = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (ScriptHandle == null)
                {
                    LogError.logger.Warn("ScriptHandle is Null for some reason");
                    return MPError.ErrorCode.MP_SCRIPT_INITIALIZE_ERROR;
                }
                // OfflineScripting and showing the script window run together inside one
                // InvokeUIAction. rc is set to success after that call returns, with no result
                // taken from OfflineScripting.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    ScriptHandle.OfflineScripting();
                    MainWin.Script_Window.IsVisible = true;

                }); rc = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
            return rc;
        }

        public MPError.ErrorCode StopScript()
        {
            MPError.ErrorCode rc = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {

                if (ScriptHandle == null)
                {
                    LogError.logger.Warn("ScriptHandle is Null for some reason");
                    return MPError.ErrorCode.MP_SCRIPT_INITIALIZE_ERROR;
                }
                // StopScriptF runs through InvokeUIAction. A success return only means no
                // exception reached this method.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    ScriptHandle.StopScriptF();

                }); rc = MPError.ErrorCode.MP_TASK_SUCCESS;
            }

            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
            return rc;
        }

        /// <summary>
        /// Script Running so update the visibility of certain elements such as the text above the Viz and the Red Record button
        /// </summary>
        public void ScriptIconUpdate(SciptCurrentState sciptCurrentState)//MainWin can be used for UI updates
        {
            // Drives the overlay bindings from the given state. The script window is shown for
            // every state, then Record and Run set the two visibility properties in opposite ways.
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    MainWin.Script_Window.IsVisible = true;
                    // Record hides the running banner, shows the status button and switches its
                    // image to the record icon. ScriptUpdateText is left as it was.
                    if (sciptCurrentState == SciptCurrentState.Record)
                    {
                        ScriptRecrordingInProgressVisibility = Visibility.Collapsed;
                        ScriptRecrordingStatusButtonVisibility = Visibility.Visible;//Script Icon  buttons should not be pressed now
                        SciptStatusButtonImage = @"..\Images\VisualizationOverlaysIcons\ScriptRecord.png";

                    }
                    else if (sciptCurrentState == SciptCurrentState.Run)
                    {
                        ScriptRecrordingInProgressVisibility = Visibility.Visible;
                        ScriptRecrordingStatusButtonVisibility = Visibility.Collapsed;
                        SciptImage = @"..\Images\VisualizationOverlaysIcons\ScriptRun.png";
                        ScriptUpdateText = MeasurePro.Properties.Resources.VizMessRunningScript;
                    }
                    else
                    {
                        // Any state other than Record or Run collapses both elements but leaves
                        // the images and the text at their last values.
                        ScriptRecrordingInProgressVisibility = Visibility.Collapsed;
                        ScriptRecrordingStatusButtonVisibility = Visibility.Collapsed;
                    }

                });
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
        }

        /// <summary>
        /// Loads the given path and runs it in one step, without the save prompt or file dialog
        /// that LoadScript uses.
        /// </summary>
        public void LoadAndRunScript(string file_location)
        {
            try
            {
                if (ScriptHandle == null)
                {
                    LogError.logger.Warn("ScriptHandle is Null for some reason");
                    return;
                }
                string file_extn = Path.GetExtension(file_location);
                bool loaded = false;
                // The format box appears only for an existing file with a wrong extension. An
                // empty path or a path to no existing file skips this check and goes straight to
                // Load.
                if (!string.IsNullOrEmpty(file_location) && File.Exists(file_location) && (file_extn != ".apispt" && file_extn != ".apisptree"))
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpIncorrectScriptFormat, MeasurePro.Properties.Resources.PopUpMeasureProScriptHandle, MessageBoxButton.OK, MessageBoxImage.Information, false, "LoadAndRunScript");
                    return;
                }
                LoadingAnimationModel.Instance.ShowAnimation(true, false);

                // loaded is written inside the UI action and read after it. The run decision below
                // therefore depends on this action having finished by the time InvokeUIAction
                // returns.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    if (ScriptHandle.Load(file_location) == 0)
                    {
                        MainWin.Script_Window.IsVisible = true;
                        MainWin.ScriptTab.IsSelected = true;

                        TreeModel.UpdateRegistrywithRecentProjectLoad(file_location);//Keep Track of the script that has been Loaded Last
                        loaded = true;
                    }
                    else
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpCouldNotLoadTheScript, MeasurePro.Properties.Resources.PopUpMeasureProScriptHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "LoadAndRunScript");
                    }

                });

                if (RecordScript)
                {
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar(MeasurePro.Properties.Resources.StatusBarMessRunningTheScriptNowRecordingCanceled, StatusBarMessage.Information);
                }
                // Recording is cleared even when the load failed and nothing will run.
                RecordScript = false;//if the script is played; recording mode will be reset to false; we do not want to record while if in playblack mode  //When scrit is played

                // The run starts only if Load succeeded.
                if (loaded)
                    ScriptHandle.RunScriptFrom(); //Avoid Issues with line 0 being referenced
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
            // Runs after a normal finish or a logged exception. The returns that skip it all
            // happen before the animation is shown.
            LoadingAnimationModel.Instance.HideAnimation();
        }
    }
}
