/*
 * Handles application shutdown, the UI commands that scripts and remote callers can trigger, and a
 * few keyboard-shortcut toggles for the main window model. Closing follows one path through
 * OnWindowClosing, whether the user closes the window or CloseMeasurePro requests it. That path
 * may ask to save the project, then tears down instruments, WCF hosts, the Hoops view and any
 * secondary windows, and records an exit code in user settings. The shortcut toggles flip a value
 * in MeasureProSetting.MPSettings or call TreeModel on a thread-pool thread, and report an
 * ErrorCode instead of throwing. The remaining members build the recent-files menu and open
 * dialogs, the manual and imports.
 */
using API.Globals;
using MeasurePro.CommandManager;
using MeasurePro.Communication.WcfCommunication;
using static MeasurePro.DialoguesModels.MeasureProSetting;
using MeasureProSetting = MeasurePro.DialoguesModels.MeasureProSetting;
using MeasurePro.Dialogues;
using MeasurePro.Hoops;
using MeasurePro.Properties;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using static MeasurePro.Utilities.ErrorHandle.MPError;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls.Ribbon;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace MeasurePro.Models
{
    public partial class MainWindowM : WithNotification
    {
        public async Task<ErrorCode> ExecuteUICommand(string name, object[] parameters = null, bool awaitRet = false)
        {
            // Starts as failure so that a command that throws, after being logged, is reported as
            // MP_TASK_FAILED.
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                // Script-driven UI updates are cleared before any command runs, and this method
                // does not restore them.
                this.AllowScriptUIUpdate = false;
                LogError.logger.Info($"Command Name: {name}. awaitRet: {awaitRet}");
                // With awaitRet the command runs on the calling thread and its own ErrorCode is
                // returned. Otherwise it is only queued, and the caller gets success as soon as it
                // is queued.
                if (awaitRet)
                {
                    return MeasureProCommandManager.RunCommand(name, parameters);
                }
                // The discarded task means an exception inside RunCommandAsync is not seen here,
                // and the catch below only covers failures to start it.
                _ = Task.Run(() => MeasureProCommandManager.RunCommandAsync(name, parameters));
                ret = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return ret;
        }

        /// <summary>
        /// AppWindow Closing WindowEvent Handling Function
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public async void OnWindowClosing(object sender, CancelEventArgs e)
        {
            // The outer catch writes exit code -1 and still shuts the application down, so any
            // failure during closing still ends the process.
            try
            {
                // CloseMeasureProWithoutConfirmation is set by CloseMeasurePro. When it is true,
                // the save prompt is skipped and the handler goes straight to cleanup.
                if (!CloseMeasureProWithoutConfirmation)
                {
                    TreeModel.CheckIfProjectIsSavedOrSavable();
                    LogError.logger.Info(Utilities.ErrorHandle.MPError.ErrorCode.MP_PROJECT_SAVE.ToEnumString());
                    try
                    {
                        // The prompt is shown only when TreeModel has not marked the project as
                        // closable without saving. Answering No falls through to the cleanup below
                        // with the window still allowed to close.
                        if (TreeModel.CloseWithOutSaving != true)
                        {
                            MessageBoxResult result = MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                            Resources.PopUpDoYouWantToSaveTheProject, "MeasurePro", MessageBoxButton.YesNoCancel, MessageBoxImage.Warning, false, "OnWindowClosing", true);

                            // Cancel keeps the window open and returns before any cleanup, so
                            // instruments and services stay connected.
                            if (result == MessageBoxResult.Cancel)
                            {
                                e.Cancel = true;
                                return;
                            }
                            else
                            if (result == MessageBoxResult.Yes)
                            {
                                // The status-bar duration of 1000000 keeps the saving notice
                                // visible for the whole save, since the application shuts down
                                // afterwards anyway.
                                MeasureProUtilities.SendMessageToMainWindowBottomStatusBar(Resources.PopUpSavingInProgressMeasureProWillBeClosedOnceFinished, StatusBarMessage.Information, 1000000, "OnWindowClosing");

                                //Make sure project saving only does saving data and not closing
                                TreeModel.CloseWithOutSaving = false;
                                // The event args are only read by WPF until this async void
                                // handler reaches its first await. Cancel is therefore set before
                                // awaiting, so the window stays open while saving runs.
                                e.Cancel = true;

                                // Waits for any save already running before starting a new one, so
                                // the two saves below do not overlap it. ConfigureAwait(false)
                                // moves the rest of this branch off the UI thread.
                                await Task.Run(() => TreeModel.CheckIfSavingIsInProgress()).ConfigureAwait(false);
                                // Save and wait for project save to finish
                                await Task.Run(() => TreeModel.SaveProject("")).ConfigureAwait(false);
                                // Save and wait for tree save to finish
                                await Task.Run(() => TreeModel.SaveTreeDetails(TreeModel.ProjectDirectory)).ConfigureAwait(false);
                                //Allow project saving to close the Instance
                                TreeModel.CloseWithOutSaving = true;
                                // Close project if saved or no need to save
                                MeasureProUtilities.InvokeUIAction(() =>
                                {
                                    // Shutdown must run on the UI thread because the awaits above
                                    // continued on the thread pool. The return only leaves the
                                    // lambda.
                                    Application.Current.Shutdown();
                                    return;
                                });
                                // The Yes branch ends here and skips the cleanup steps further
                                // down in this pass.
                                return;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure while prompting or saving is only logged, and the method
                        // continues into the cleanup below.
                        LogError.logger.Error($"Exception Message: {ex.Message}");
                        LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                    }
                }
                else
                {
                    LogError.logger.Info($"MeasurePro closed without user confirmation");
                }

                // The camera state is saved before the temporary project directory is deleted on
                // the next steps.
                TreeModel.SaveHoopsCameraDetails(TreeModel.ProjectDirectory);
                // Marks the project as closable so later closing logic does not ask to save again.
                TreeModel.CloseWithOutSaving = true;

                //Clear Temp Contents
                TreeModel.DeleteTempProjectDirectory();

                // Disconnect all ConnectedInstruments
                MainWin.FilterWindow.CloseThreads();
                // Filter threads are stopped first, then the connected instruments are
                // disconnected.
                TreeModel.DisconnectAllConnectedInstruments();

                // Stop Visualize timer
                VisualizeUtilities.StopTimerForViewUpdateWhileScanning();

                //  Write the Settings
                MeasureProSetting.WriteConfigFileNewVersion();

                // Resetting all command awaiters
                MeasureProCommandManager.ResetAllEventsForExit();

                // Kill all Wcf Services
                if (RapidScanControl != null)
                {
                    // The two RapidScan communication hosts are quit only when RapidScanControl
                    // exists. The API host below is quit in every case.
                    MeasureProWcfComm.quitCommHost();
                    MeasureProRScanMainWinComm.quitCommHost();
                }
                MeasureProWcfApiComm.quitCommHost();

                //Clear Visualize and dispose hoops
                try
                {
                    // Segments are cleared and HPS memory released before the Hoops window is
                    // destroyed. A failure here is logged and does not stop the window destruction
                    // that follows.
                    VisualizeUtilities.ClearAllSegments();
                    // A failure in either call only skips the rest of this try block.
                    HPS.Database.RelinquishMemory();
                }
                catch (Exception ex)
                {
                    LogError.logger.Error($"Exception Message ClearAllSegments: {ex.Message}");
                    LogError.logger.Error($"Exception Stack Trace ClearAllSegments: {ex.StackTrace}");
                }

                //Quit Hoops
                try
                {
                    // Runs in its own try, so a failure to destroy the Hoops window does not stop
                    // the secondary windows from being closed.
                    MainWin.HoopsWindow.Destroy();
                }
                catch (Exception ex)
                {
                    LogError.logger.Error($"Exception Message Destroy Hoops Windows: {ex.Message}");
                    LogError.logger.Error($"Exception Stack Trace Destroy Hoops Windows: {ex.StackTrace}");
                }

                // Close all Opened Windows
                try
                {
                    // The compact mode view model is destroyed and set to null so it is not
                    // destroyed a second time.
                    CompactModeWindow?.CloseWindow();
                    if (CompactModeViewModel != null)
                    {
                        CompactModeViewModel.Destroy();
                        CompactModeViewModel = null;
                    }
                }
                catch (Exception ex)
                {
                    // Only logged; the remaining windows are still closed below.
                    LogError.logger.Error($"Exception Message CompactModeWindow.Close(): {ex.Message}");
                    LogError.logger.Error($"Exception Stack Trace CompactModeWindow.Close(): {ex.StackTrace}");
                }

                // Kept in a separate try so a failure in compact mode does not stop the other
                // windows from closing.
                try
                {
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        // Every window other than the main window is closed on the UI thread. The
                        // main window is left for Application.Current.Shutdown to close.
                        foreach (Window window in Application.Current.Windows)
                        {
                            if (window != MainWindow.Instance)
                            {
                                LogError.logger.Info($"Closing Open Window: {window.Title}");
                                window.Close();
                            }
                        }
                    }, true);
                }
                catch (Exception ex)
                {
                    LogError.logger.Error($"Exception Message Closing Open Windows: {ex.Message}");
                    LogError.logger.Error($"Exception Stack Trace Closing Open Windows: {ex.StackTrace}");
                }

                // Exit code 0 is written and saved before Shutdown, so a crash during shutdown
                // cannot overwrite it with -1 first.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    // A code of 0 records a graceful exit. The outer catch writes -1 instead, so
                    // ReadMpExitedStatusFromSettings can tell whether the last run ended normally.
                    WriteMpExitedStatusToSettings(0);
                    Application.Current.Shutdown();
                });
                // This may be logged before the queued Shutdown has actually run.
                LogError.logger.Info("Closing Gracefully Now");
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                // Exit code -1 marks an abnormal close, and the application is still shut down.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    WriteMpExitedStatusToSettings(-1);
                    Application.Current.Shutdown();
                });
            }
        }

        /// <summary>
        /// Closing requested by a command rather than by the user. It saves only when asked, then
        /// shuts down without the save prompt.
        /// </summary>
        public ErrorCode CloseMeasurePro(bool SaveProject = false, string ProjectSaveDirectory = "")
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            // Returns MP_TASK_SUCCESS once shutdown has been requested, even though the actual
            // teardown happens later in OnWindowClosing.
            try
            {
                // Ignore the actual command running flag when quitting
                MeasureProCommandManager.CommandFinished("Close MeasurePro", new object[2] { SaveProject, ProjectSaveDirectory }, true);

                // Saving happens only when SaveProject is true and a non-blank directory is given.
                // For example, (true, "   ") closes without saving.
                if (SaveProject && !string.IsNullOrWhiteSpace(ProjectSaveDirectory))
                {
                    TreeModel.SaveProject(ProjectSaveDirectory);
                }

                // Filter threads are stopped here as well as in OnWindowClosing, before the UI
                // thread receives the shutdown request.
                MainWin.FilterWindow.CloseThreads();
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    // Setting the flag on the UI thread, right before Shutdown, lets
                    // OnWindowClosing skip the save prompt and log the unconfirmed close.
                    CloseMeasureProWithoutConfirmation = true;
                    Application.Current.Shutdown();
                }, true);

                ret = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

            return ret;
        }

        private void DecideMenuVisibility(MainWindowM _MainWinM)
        {
        }

        private bool CommandEnable()
        {
            return true;
        }

        /// <summary>
        /// Persists the code in the user settings so it survives the process. Callers in this file
        /// pass 0 for a normal close and -1 when closing failed.
        /// </summary>
        private void WriteMpExitedStatusToSettings(int val)
        {
            try
            {
                LogError.logger.Info("Updated");
                // If writing or saving fails, the error is only logged and the previously stored
                // code stays in place.
                Settings.Default["ExitedGracefullyCode"] = val;
                Settings.Default.Save();
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Returns the code saved by WriteMpExitedStatusToSettings from the previous run.
        /// </summary>
        private int ReadMpExitedStatusFromSettings()
        {
            // If reading the setting throws, 0 is returned. That is the same value a normal exit
            // writes, so a read failure looks like a graceful exit.
            int ret = 0;
            try
            {
                ret = Settings.Default.ExitedGracefullyCode;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return ret;
        }

        /// <summary>
        /// Shortcut that flips the true-color setting for point clouds and applies the new value to
        /// the tree.
        /// </summary>
        public async Task<ErrorCode> ToggleTrueColorKeyBoardShortcutFunc()
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                // The setting is flipped before the tree call. For example, false becomes true and
                // true is passed on. If the tree call throws, the flipped value stays saved and
                // failure is returned.
                MeasureProSetting.MPSettings.VisualizeSettings.TrueColorForPointCloudsSettings = !MeasureProSetting.MPSettings.VisualizeSettings.TrueColorForPointCloudsSettings;
                // The call runs on the thread pool so the UI thread is not blocked while point
                // clouds are recoloured.
                await Task.Run(() => TreeModel.ShowOrHideTrueColorsOfPointClouds(MeasureProSetting.MPSettings.VisualizeSettings.TrueColorForPointCloudsSettings, false)).ConfigureAwait(false);
                ret = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

            return ret;
        }

        /// <summary>
        /// Toggles the visibility of every extracted AutoCAD feature type at once by passing
        /// ExtractFeaturesEnum.All.
        /// </summary>
        public async Task<ErrorCode> ToggleVisibilityAutoCADFeaturesShortcutFunc()
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                await Task.Run(() => TreeModel.ToggleVisibilityAutoCADFeatures(ExtractFeaturesEnum.All)).ConfigureAwait(false);
                ret = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

            return ret;
        }

        /// <summary>
        /// Same as the All shortcut but limited to spheres.
        /// </summary>
        public async Task<ErrorCode> ToggleVisibilityAutoCADFeaturesSphereShortcutFunc()
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                await Task.Run(() => TreeModel.ToggleVisibilityAutoCADFeatures(ExtractFeaturesEnum.Sphere)).ConfigureAwait(false);
                ret = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

            return ret;
        }

        /// <summary>
        /// Same as the All shortcut but limited to circles.
        /// </summary>
        public async Task<ErrorCode> ToggleVisibilityAutoCADFeaturesCircleShortcutFunc()
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                await Task.Run(() => TreeModel.ToggleVisibilityAutoCADFeatures(ExtractFeaturesEnum.Circle)).ConfigureAwait(false);
                ret = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

            return ret;
        }

        /// <summary>
        /// Same as the All shortcut but limited to cylinders.
        /// </summary>
        public async Task<ErrorCode> ToggleVisibilityAutoCADFeaturesCylinderShortcutFunc()
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                await Task.Run(() => TreeModel.ToggleVisibilityAutoCADFeatures(ExtractFeaturesEnum.Cylinder)).ConfigureAwait(false);
                ret = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

            return ret;
        }

        public async Task<ErrorCode> ToggleVisibilityAutoCADFeaturesConeShortcutFunc()
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                ret = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

            return ret;
        }

        /// <summary>
        /// Shortcut that flips the annotation display setting and shows or hides all annotations to
        /// match.
        /// </summary>
        public async Task<ErrorCode> ShowOrHideAnnotationShortcutFunc()
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                MeasureProSetting.MPSettings.FeatureProperties.DisplayAnnotations = !MeasureProSetting.MPSettings.FeatureProperties.DisplayAnnotations;
                // The new value is copied into a local before Task.Run, so the lambda uses the
                // value from this toggle even if the setting changes again before it runs.
                var showOrHide = MeasureProSetting.MPSettings.FeatureProperties.DisplayAnnotations;

                await Task.Run(() => TreeModel.ShowOrHideAllAnnotations(showOrHide).ConfigureAwait(false));

                ret = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

            return ret;
        }

        /// <summary>
        /// Builds the recent-files entries followed by one clear entry. For example, with
        /// NumberOfFilesForRecentFiles at 10, RecentFilesList gains 11 items and the clear item is
        /// at index 10.
        /// </summary>
        public void InitializeRecentListMenu()
        {
            try
            {
                for (int i = 0; i < Constants.NumberOfFilesForRecentFiles; i++)
                {
                    // The recent-file items are created without headers, and all of them share
                    // MainWin.RecentFiles_Click.
                    RibbonApplicationMenuItem ribbonApplicationMenuItem = new RibbonApplicationMenuItem();
                    ribbonApplicationMenuItem.Click += MainWin.RecentFiles_Click;
                    RecentFilesList.Add(ribbonApplicationMenuItem);
                }

                var clearRecentListMenuItem = new RibbonApplicationMenuItem();
                clearRecentListMenuItem.Header = "Clear Recent List";

                // If this image cannot be loaded, the exception is logged after the recent-file
                // items were added but before the clear item is added.
                string imageUri = "pack://application:,,/src/Images/RibbonIcons/RibbonApplicationMenu/recent.png";
                clearRecentListMenuItem.ImageSource = new BitmapImage(new Uri(imageUri));
                // The clear item is wired to this class rather than to MainWin, and is appended
                // last so it sits below the file entries.
                clearRecentListMenuItem.Click += Clear_recent_file_Click;
                RecentFilesList.Add(clearRecentListMenuItem);
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Any exception from clearing the list is logged here so it does not propagate out of the
        /// click handler.
        /// </summary>
        private void Clear_recent_file_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                RecentFilesListClearAllFunc();
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Opens the Info dialog, but only when the named laser tracker exists and is connected.
        /// </summary>
        public ErrorCode Help(string instrumentName = "LaserTracker")
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                var ltInst = GetLTInstrument(instrumentName);
                // A missing instrument and a disconnected one are handled the same way: an error
                // box, a status-bar message shown for 10000, and MP_INSTRUMENT_NOT_CONNECTED
                // without opening the dialog.
                if (ltInst == null || !ltInst.IsDeviceConnected)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpGenericPleaseConnect + " Tracker", Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "Help", true);
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Tracker " + Resources.NotConnected, StatusBarMessage.Failed, 10000, "Help");
                    return ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }
                // The dialog gets a five-element array with null entries and is owned by the main
                // window, so it stays on top of it.
                Info info = new Info(new string[5])
                {
                    Owner = MainWindow.Instance
                };
                // ShowDialog blocks until the dialog is closed, so success is returned only after
                // the user dismisses it.
                info.ShowDialog();
                ret = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

            return ret;
        }

        /// <summary>
        /// Changes the main window state and reports the result to the command manager.
        /// </summary>
        public ErrorCode MinimizeOrRestoreWindow(ApplicationWindowState applicationWindowState)
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                MainWin.MinimizeOrRestoreWindow(applicationWindowState);
                // On success the command manager gets the requested state back as the command
                // parameter. In the catch below it gets false instead.
                MeasureProCommandManager.CommandFinished("Minimize Or Restore Window", new object[] { applicationWindowState }, true);
                ret = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                MeasureProCommandManager.CommandFinished("Minimize Or Restore Window", false);
            }
            return ret;
        }

        /// <summary>
        /// Open MeasurePro Dialog with details of fixes and additions
        /// </summary>
        public void CheckFirstTimeRunAfterInstallationAndDisplayReleaseNotes()
        {
            try
            {
                // The flag is set in the user settings. When it is false this method does nothing.
                if (Settings.Default.FirstTimeStartAfterInstallation)
                {
                    // The release notes are shown first, and the auto-save notice follows once
                    // that dialog has been closed.
                    DisplayReleaseNotes();

                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "From 2025R version, MeasurePro does not auto save data in real time. Auto Save frequency can be changed in preferences and clicking on Save Project is advised whenever necessary.", Resources.PopUpMeasureProProjectHandle, MessageBoxButton.OK, MessageBoxImage.Asterisk, true, "CheckFirstTimeRunAfterInstallationAndDisplayReleaseNotes", true);

                    // Inside this branch the flag is true, so flipping it stores false. Saving
                    // makes later starts skip the notes and the notice.
                    Settings.Default["FirstTimeStartAfterInstallation"] = !Settings.Default.FirstTimeStartAfterInstallation;
                    Settings.Default.Save();
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Shows the release notes dialog through InvokeUIAction so it is created on the UI thread
        /// even when called from elsewhere.
        /// </summary>
        private ErrorCode DisplayReleaseNotes()
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    WhatsNewReleaseNotesWindow whatsNewRelease = new WhatsNewReleaseNotesWindow();
                    whatsNewRelease.OnShowDialog();
                }, true);
                ret = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return ret;
        }

        /// <summary>
        /// Opens the PDF manual with Process.Start when the file is found.
        /// </summary>
        private ErrorCode OpenUserManualCommandFunc()
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                // The relative path is resolved against the process's current directory, not the
                // executable's folder.
                if (File.Exists("Markdowns\\APIMeasureProUserManual.pdf"))
                {
                    Process.Start("Markdowns\\APIMeasureProUserManual.pdf");
                }
                else
                {
                    LogError.logger.Warn($"Manual Not Found");
                }
                // A missing manual only logs a warning and still returns MP_TASK_SUCCESS.
                ret = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return ret;
        }

        /// <summary>
        /// Shows the third-party license dialog through InvokeUIAction so it is created on the UI
        /// thread.
        /// </summary>
        private ErrorCode OpenThirdPartySoftwaresCommandFunc()
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    ThirdPartySoftwareLicense thirdPartySoftwareLicense = new ThirdPartySoftwareLicense();
                    thirdPartySoftwareLicense.OnShowDialog();
                }, true);
                ret = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return ret;
        }

        /// <summary>
        /// Only logs a warning. ret is never set to success, so the command manager receives
        /// MP_TASK_FAILED.
        /// </summary>
        private ErrorCode RestartMeasureProClient()
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                LogError.logger.Warn($"NOT SUPPORTED ANYMORE");
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            finally
            {
                // The finally block reports the command as finished even if logging throws, so the
                // command manager is not left waiting.
                MeasureProCommandManager.CommandFinished("Restart MeasurePro", ret);
            }
            return ret;
        }

        /// <summary>
        /// Wraps a single path in a one-element array and imports it through the same
        /// TreeModel.ImportData call as the array overload.
        /// </summary>
        public void Import(string file_path)
        {
            try
            {
                TreeModel.ImportData(new string[] { file_path });
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Passes the whole array of paths to TreeModel.ImportData in one call. Exceptions are
        /// logged and not rethrown, so callers get no failure signal.
        /// </summary>
        public void Import(string[] file_path)
        {
            try
            {
                TreeModel.ImportData(file_path);
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }
    }
}
