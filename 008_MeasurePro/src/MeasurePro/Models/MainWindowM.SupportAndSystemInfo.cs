/*
 * Gathers MainWindowM operations for support diagnostics, project recovery, view and window modes,
 * license-driven UI locking, and reporting of version, instrument, setting and operation-mode data
 * to callers. Every method wraps its body in a try/catch that logs the exception message and stack
 * trace and never rethrows. Methods returning MPError.ErrorCode start from MP_TASK_FAILED and
 * switch to MP_TASK_SUCCESS only as the last step of the try block. The Get methods instead return
 * whatever object they have built so far. Work that touches the Hoops canvas, windows or UI-bound
 * lists goes through MeasureProUtilities.InvokeUIAction, and shared state such as MPSettings,
 * EngineeringVisibility, VizStepsContent, EnableUI and CompactModeWindow is read and written by
 * several of these methods.
 */
using API.Globals;
using HPS;
using MeasurePro.Utilities.ErrorHandle;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using Input = System.Windows.Input;
using Application = System.Windows.Application;
using Brushes = System.Windows.Media.Brushes;
using Control = System.Windows.Controls.Control;
using Visibility = System.Windows.Visibility;
using MeasurePro.DialoguesModels;
using static MeasurePro.DialoguesModels.MeasureProSetting;
using System.Windows.Threading;
using Microsoft.Win32.SafeHandles;
using System.Windows.Interop;
using System.Net.NetworkInformation;
using System.Data;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using Newtonsoft.Json;
using Path = System.IO.Path;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Window = System.Windows.Window;
using System.Runtime.Remoting.Channels;
using System.Net.Mime;
using System.Windows.Documents;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using System.Security.Principal;
using Newtonsoft.Json.Linq;
using System.Security.Policy;
using System.Windows.Media.TextFormatting;
using System.Security.Cryptography;
using System.Windows.Media.Animation;
using System.Management;
using MeasurePro.Utilities;
using System.ComponentModel;
using System.ServiceModel.Channels;

namespace MeasurePro.Models
{
    public partial class MainWindowM : WithNotification
    {
        #region API command

        /// <summary>
        /// method to create support file and open directory with it in explorer/launcher 
        /// Creates a support log file with logs from all devices.
        /// </summary>
        /// <returns></returns>
        public MPError.ErrorCode GenerateSupportFileAndOpenDirectoryFunc(bool showPopUp = true, bool openDirectoryInExplorer = true)
        {
            // Any exception while gathering logs, copying the script, packaging or opening
            // explorer skips the success assignment at the end, so the caller receives
            // MP_TASK_FAILED.
            MPError.ErrorCode returnCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Line limit passed to ExtractLastLinesFromAFileAndCreateANewFile together with
                // the whole file list built below.
                const int maxLines = 25000;

                //ladar driver files
                string ladarLoggingFilePath = Path.Combine(Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "LaserRadar"), "LADARLogging.log");
                // Each device log sits in its own subfolder of the parameter directory, for
                // example ParameterDirectorySettings\LaserTracker\LaserTrackerLogging.log. These
                // paths are built without checking that the files exist.
                string laserTrackerFilePath = Path.Combine(Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "LaserTracker"), "LaserTrackerLogging.log");
                string rapidScanFilePath = Path.Combine(Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "RapidScan"), "RapidScan.log");

                // Starts with four entries: the three instrument driver logs and the main log.
                // Path.Combine given a one-element array just yields LogFilePath unchanged.
                List<String> filesPath = new List<String>()
                {
                    ladarLoggingFilePath,
                    laserTrackerFilePath,
                    rapidScanFilePath,
                    Path.Combine(new string[] { MeasureProSetting.MPSettings.LogFilePath }) //main log
                };

                //iscanlite files
                if (Directory.Exists(Path.Combine(MPSettings.ParameterDirectorySettings, "iScanLite")))
                {
                    // Every file directly in the iScanLite folder is added, whatever its
                    // extension. Subfolders are not searched, and nothing is added when the folder
                    // is missing.
                    foreach (string file in Directory.EnumerateFiles(Path.Combine(MPSettings.ParameterDirectorySettings, "iScanLite")))
                    {
                        // These entries come after the four fixed logs, so the list order is the
                        // fixed logs first, then the iScanLite files in enumeration order.
                        filesPath.Add(file);
                    }
                }

                //extract needed logs from all files and create a new file with merged logs
                var distDir = CFileHandle.ExtractLastLinesFromAFileAndCreateANewFile(filesPath, maxLines);

                // ScriptHandle is checked for null before its path is read. A loaded script with
                // an empty path is skipped like no script at all.
                if (ScriptHandle != null && !string.IsNullOrEmpty(ScriptHandle.LoadedScriptFullPath))
                {
                    // The script is copied into distDir before packaging so that it is inside the
                    // generated support file. Its name is LoadedScriptName with ".apispt"
                    // appended.
                    MeasureProUtilities.CopyFile(ScriptHandle.LoadedScriptFullPath, Path.Combine(distDir, ScriptHandle.LoadedScriptName) + ".apispt");
                    LogError.logger.Info("Script Added to support Log.");
                }

                // Runs after every copy into distDir, so the script copy above is already there
                // when the directory is packaged.
                MeasureProUtilities.GenerateMPSupportFileAndDeleteDirectory(distDir);

                //open directory to show support file
                if (openDirectoryInExplorer)
                {
                    // Opens the parent folder of distDir in explorer, not distDir itself.
                    Process.Start("explorer.exe", Path.GetDirectoryName(distDir));
                }

                //pop up
                if (showPopUp)
                {
                    // The message embeds distDir in quotes between the resource text and the
                    // contact line. The method name is passed as the first argument.
                    MeasureProUtilities.DisplayMessageBox(
                        MethodBase.GetCurrentMethod().Name,
                        Properties.Resources.PopUpPleaseSendThisSupportFileLocatedIn + " \"" + distDir + "\" To support@vendor.example Or To Your Vendor Contact.\n\n",
                        Properties.Resources.PopUpMeasureProCrashHandle,
                        MessageBoxButton.OK,
                        MessageBoxImage.Asterisk);
                }

                // Reached only after packaging and the optional explorer and popup steps have all
                // completed without throwing.
                returnCode = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed here, so returnCode is the only failure
                // signal the caller gets.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return returnCode;
        }


        /// <summary>
        /// method to recover a corrupt project or tree
        /// </summary>
        /// <returns></returns>
        public MPError.ErrorCode RecoverCorruptedProjectFunc()
        {
            // Same failure-first pattern: success is set only if the notice, the recovery and the
            // status message all complete.
            MPError.ErrorCode returnCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // The recovery notice is shown before the tree is touched, so the user sees it
                // before recovery starts.
                MeasureProUtilities.DisplayMessageBox(
                    MethodBase.GetCurrentMethod().Name,
                    Properties.Resources.PopUpCorruptProjectRecovery,
                    Properties.Resources.PopUpMeasureProCrashHandle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Asterisk);

                // If tree recovery throws, the completion message on the status bar is skipped and
                // MP_TASK_FAILED is returned.
                TreeModel.RecoverCorruptedTreeFileFromData();

                // Only reached after RecoverCorruptedTreeFileFromData returned normally, so the
                // status bar reports completion only for a recovery that did not throw.
                MeasureProUtilities.SendMessageToMainWindowBottomStatusBar(Properties.Resources.PopUpProjectRecoveryCompleted, StatusBarMessage.Successful, 50000);

                returnCode = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return returnCode;
        }


        /// <summary>
        /// Loads the colormap details control into the filter window first and then brings the
        /// filter tab forward, so the tab opens on that control.
        /// </summary>
        public void ColorMapDetailsWindowOpenFunc()
        {
            try
            {
                MainWin.FilterWindow.SetColormapDetailsUserControl();

                // Display the Filter Tab
                MainWin.DisplayFilterTab();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// The signature fits a CancelEventHandler, so this can be attached to a window Closing
        /// event. It never sets e.Cancel, so closing goes ahead and only the filter window's
        /// threads are stopped.
        /// </summary>
        public void CloseFilterWindow(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                MainWin.FilterWindow.CloseThreads();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Shows or hides the engineering options from a value under the current user's registry
        /// hive. When the key is absent, EngineeringVisibility is left as it was.
        /// </summary>
        private bool ReadEngineeringOptionsRegistry()
        {
            // This local is returned on both the normal and the exception path.
            bool result = false;
            try
            {
                //Read Registry for software private group. 
                bool EngineeringOptionsEnabled = false;
                // Opened read-only (second argument false). OpenSubKey returns null when the key
                // does not exist.
                var LicenseKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\API Metrology\\MeasurePro\\License", false);
                if (LicenseKey != null)
                {
                    // The null check comes first because GetValue returns null for a missing
                    // value, and calling ToString on it would throw. The comparison that follows
                    // is case-sensitive and must match "APIMP" exactly.
                    if (LicenseKey.GetValue("APIEngineering") != null
                        && String.Compare(LicenseKey.GetValue("APIEngineering").ToString(), "APIMP") == 0)
                    {
                        // The guard means APIEngineeringProductionMode is set only when the
                        // options are being switched on, not when they are already visible.
                        if (EngineeringVisibility != Visibility.Visible)
                        {
                            EngineeringVisibility = Visibility.Visible;
                            MainWindow.APIEngineeringProductionMode = true;
                        }
                        LogError.logger.Info("Vendor R&D Options enabled");
                        EngineeringOptionsEnabled = true;
                    }

                    // Collapses the options when the value is missing or has any other content.
                    // For example, "APIMP" keeps them visible, while "apimp" hides them.
                    if ((!EngineeringOptionsEnabled) && EngineeringVisibility != Visibility.Collapsed)
                    {
                        EngineeringVisibility = Visibility.Collapsed;
                    }

                    // The key is closed only on the normal path; an exception between OpenSubKey
                    // and here skips the Close.
                    LicenseKey.Close();
                }
                return result;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return result;
            }
        }

        /// <summary>
        /// Makes both the developer and the engineering options visible and raises logging to
        /// Debug. Unlike the registry path, it does not touch APIEngineeringProductionMode.
        /// </summary>
        public void EnableAPIInternalMode()
        {
            try
            {
                SoftwareTeamDevelopmentVisibility = Visibility.Visible;
                EngineeringVisibility = Visibility.Visible;
                LogError.logger.Info("APIInternalMode Options enabled");

                //Enable Log to Full
                if (log4net.LogManager.GetRepository() is log4net.Repository.Hierarchy.Hierarchy)
                {
                    ((log4net.Repository.Hierarchy.Hierarchy)log4net.LogManager.GetRepository()).Root.Level = log4net.Core.Level.Debug;
                }
                ((log4net.Repository.Hierarchy.Hierarchy)log4net.LogManager.GetRepository()).RaiseConfigurationChanged(EventArgs.Empty);
                // Written after the root level has been lowered to Debug and the configuration
                // change has been raised.
                LogError.logger.Warn("Detailed Log enabled");
                // Recording the switch in settings keeps the detailed-log setting in line with the
                // logger level just applied.
                MeasureProSetting.MPSettings.EnableDisableDetailedLogs = true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Switches the 3D view between wireframe and shaded display and stores the choice in the
        /// visualize settings.
        /// </summary>
        private MPError.ErrorCode WireFrameEnableCommandFunc(bool enableDisable)
        {
            MPError.ErrorCode returnCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // All steps run inside InvokeUIAction because they change the Hoops canvas and its
                // segments. Success is set once that call returns.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    // The setting is saved first, then the CAD and mesh segment wireframe flags
                    // are set, then the front view's rendering mode: true gives Wireframe and
                    // false gives Phong.
                    MPSettings.VisualizeSettings.WireFrameVisible = enableDisable;
                    Hoops.VisualizeUtilities.EnableDisableWireFrameCADSegments(enableDisable);
                    Hoops.VisualizeUtilities.EnableDisableWireFrameMeshSegments(enableDisable);
                    if (enableDisable == true)
                        Views.ToolGrid.HoopsSprocketControl.Canvas.GetFrontView().SetRenderingMode(HPS.Rendering.Mode.Wireframe);
                    else
                        Views.ToolGrid.HoopsSprocketControl.Canvas.GetFrontView().SetRenderingMode(HPS.Rendering.Mode.Phong);
                    // Redraws the canvas so the new rendering mode appears immediately.
                    Views.ToolGrid.HoopsSprocketControl.Canvas.Update();

                });
                returnCode = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return returnCode;
        }

        /// <summary>
        /// Enable Compact Mode where program UI is hidden and only visualization is displayed
        /// </summary>
        public MPError.ErrorCode CompactModeEnableDisableCommandFunc(bool enableDisable)
        {
            // An exception thrown inside the UI action and surfacing here leaves the result at
            // MP_TASK_FAILED.
            MPError.ErrorCode returnCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {

                    if (enableDisable)
                    {
                        // The compact window is created on the first enable and reused afterwards.
                        // Disabling only minimizes it, so the same instance is shown again on the
                        // next enable.
                        if (CompactModeWindow == null) CompactModeWindow = new CompactModeWindow(this);
                        // The main window is hidden before the compact window is shown, so only
                        // the visualization window remains on screen.
                        MainWin.MinimizeOrRestoreWindow(ApplicationWindowState.Hidden);
                        CompactModeWindow.Show();
                        // Maximized after Show, so the window is already on screen when its state
                        // is changed.
                        CompactModeWindow.WindowState = WindowState.Maximized;
                    }
                    else
                    {
                        // The null check covers a disable that arrives before any enable, when no
                        // compact window has been created yet.
                        if (CompactModeWindow != null)
                            CompactModeWindow.WindowState = WindowState.Minimized;
                        MainWin.MinimizeOrRestoreWindow(ApplicationWindowState.Maximized);
                    }

                    // The canvas redraw runs on both branches, after the window switch.
                    Views.ToolGrid.HoopsSprocketControl.Canvas.Update();
                });
                returnCode = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return returnCode;
        }

        /// <summary>
        /// Load recent files. By default loads the number of files set in MPSettings.cs => OpenRecentFilesShortCutNumberOfFiles
        /// Load only the number of files that is present if the number of files is lesser than OpenRecentFilesShortCutNumberOfFiles
        /// Load the number of files mentioned in the command parameter
        /// </summary>
        public MPError.ErrorCode LoadRecentFilesCommandFunc(int numberOfFiles = 0)
        {
            MPError.ErrorCode returnCode = MPError.ErrorCode.MP_TASK_FAILED;
            string[] recentFilesListPath;

            try
            {
                //if number of files to load is lesser than required reassign
                if (numberOfFiles < 1)
                {
                    // Zero or a negative count means the configured default is used. For example,
                    // a call with no argument and a setting of 5 asks for 5 files before the
                    // list-size cut below.
                    numberOfFiles = MeasureProSetting.MPSettings.OpenRecentFilesShortCutNumberOfFiles;
                }

                // When the recent list holds fewer entries than the requested count, the
                // count is cut to the list size. For example, 3 entries with a setting of 10 loads
                // 3 files.
                if (MainWinM.RecentFilesList.Count < numberOfFiles)
                {
                    numberOfFiles = MainWinM.RecentFilesList.Count;
                }

                // The array is sized after the count is cut to the list size, so the loop below
                // fills every slot and never indexes past the list.
                recentFilesListPath = new string[numberOfFiles];

                //Get the number of files from recent file list
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    // Runs inside InvokeUIAction because RecentFilesList holds UI items. The first
                    // numberOfFiles entries are taken in list order.
                    for (int fileIndex = 0; fileIndex < numberOfFiles; fileIndex++)
                    {
                        // The file path is read from the entry's ToolTip. A ToolTip that is not a
                        // string becomes null through the "as" cast.
                        recentFilesListPath[fileIndex] = MainWinM.RecentFilesList[fileIndex].ToolTip as string;
                    }
                });
                // Import runs after the UI action, once all paths are collected. With an empty
                // recent list, it receives an empty array.
                Import(recentFilesListPath);
                returnCode = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return returnCode;
        }

        /// <summary>
        /// Opens the parameter file directory in explorer
        /// </summary>
        /// <returns></returns>
        private MPError.ErrorCode OpenParameterDirectoryCommandFunc()
        {
            MPError.ErrorCode returnCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // A missing directory is not treated as an error: explorer is not started, but
                // MP_TASK_SUCCESS is still returned.
                if (Directory.Exists(MPSettings.ParameterDirectorySettings))
                {
                    Process.Start("explorer.exe", MPSettings.ParameterDirectorySettings);
                }
                returnCode = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return returnCode;
        }        
        #endregion

        //useful methods

        /// <summary>
        /// Function to Enable or Disable the UI window. This is here for license pending warning message.  
        /// </summary>
        /// <param name="enableOrDisable"></param>
        public void EnableDisableUI(bool enableOrDisable)
        {
            try
            {
                // Nothing changes when the UI is already in the requested state, so repeated calls
                // do not stack the license notice or toggle the ribbon again.
                if (EnableUI != enableOrDisable)
                {
                    //Creates the message to be displayed in the visualization window
                    string KeyName = "Alt + L";
                    // Uses the user's configured gesture for OpenLicenseInfoText when one is
                    // registered, and falls back to the text "Alt + L" otherwise.
                    if (ShortcutsHandleM.ShortcutGesturesPair.ContainsKey("OpenLicenseInfoText"))
                    {
                        KeyName = ShortcutsHandleM.ShortcutGesturesPair["OpenLicenseInfoText"].ToString();
                    }
                    string LicensePendingMessage = "MeasurePro Is Disabled Due To Invalid License. Please Plug In Dongle or Enter "
                                                    + KeyName + " To Update License.";

                    // A null value is replaced with an empty string so that the Contains, IndexOf
                    // and Substring calls below cannot fail on null.
                    VizStepsContent = VizStepsContent ?? "";

                    if (!enableOrDisable)
                    {
                        // Disabling sets dark blue text, and enabling sets light goldenrod yellow
                        // further down, so the text colour tracks the lock state.
                        VizStepsContentFontForeground = Brushes.DarkBlue;

                        //If there are any guidance messages, add it to the LicensePendingMessage
                        if (!VizStepsContent.Contains(LicensePendingMessage) && !string.IsNullOrEmpty(VizStepsContent))
                        {
                            // Existing guidance is kept after the notice. For example, content
                            // "Pick a point." becomes the notice followed directly by "Pick a
                            // point.".
                            VizStepsContent = LicensePendingMessage + VizStepsContent;
                        }
                        else
                        {
                            // Reached when the content is empty or already contains the notice. In
                            // both cases the whole content is replaced by the notice alone.
                            VizStepsContent = LicensePendingMessage;
                        }

                        // The overlay is made visible whenever the UI is locked, so the notice is
                        // always shown.
                        VizOverlayContentVis = Visibility.Visible;
                    }
                    //Remove the LicensePendingMessage from the Visualization window guidance
                    else
                    {
                        if (!string.IsNullOrEmpty(VizStepsContent) && VizStepsContent.Contains(LicensePendingMessage))
                        {
                            // Keeps only the text after the first occurrence of the notice. This
                            // undoes the prefixing done when disabling: notice plus "Pick a
                            // point." becomes "Pick a point.", and the overlay stays visible for
                            // that remaining guidance.
                            int startIndex = VizStepsContent.IndexOf(LicensePendingMessage, 0) + LicensePendingMessage.Length;
                            VizStepsContent = VizStepsContent.Substring(startIndex);
                        }
                        else
                        {
                            // The overlay is hidden only when there is no notice to strip.
                            VizOverlayContentVis = Visibility.Collapsed;
                        }

                        VizStepsContentFontForeground = Brushes.LightGoldenrodYellow;
                    }

                    // Stored after the message update. The guard at the top of the method compares
                    // against this value on the next call.
                    EnableUI = enableOrDisable;

                    // The instruments ribbon tabs are enabled or disabled along with the rest of
                    // the UI, using the same flag.
                    MainWin.EnableDisableAllInstrumentsRibbonTab(enableOrDisable);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public MPError.ErrorCode MuteSoundsFunc()
        {
            MPError.ErrorCode returnCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Flips the current setting, and the status bar reports the new value, for example
                // "Sounds Muted: True".
                MPSettings.MuteSounds = !MPSettings.MuteSounds;
                MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Sounds Muted: " + MPSettings.MuteSounds.ToString(), StatusBarMessage.Information, 2000);
                returnCode = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return returnCode;
        }

        /// <summary>
        /// Samples this process's working set and CPU use five times, 500 ms apart, so it blocks
        /// the calling thread for about 2.5 seconds.
        /// </summary>
        private void CheckCommitMemory()
        {
            try
            {
                Process proc = Process.GetCurrentProcess();
                var procName = proc.ProcessName;

                // The counters use the current process name as their instance name under the
                // "Process" category.
                var ramCounter = new PerformanceCounter("Process", "Working Set", procName);
                var cpuCounter = new PerformanceCounter("Process", "% Processor Time", procName);
                var ramCounter1 = new PerformanceCounter("Process", "Working Set", procName);

                for (int i = 0; i < 5; i++)
                {
                    // The pause comes before each read because a rate counter such as "% Processor
                    // Time" returns 0 on its first NextValue and needs an interval between
                    // samples.
                    Thread.Sleep(500);

                    double ram = ramCounter.NextValue();
                    double cpu = cpuCounter.NextValue();
                    double ram1 = ramCounter1.NextValue();

                    // Working set is in bytes and is divided by 1024 twice to give MB, for example
                    // 524288000 bytes gives 500 MB.
                    var message = $" RAM: {ram / 1024 / 1024} MB\n CPU:{cpu} %\n Comm Mem {ram1 / 1024 / 1024} MB";
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Always returns a SystemInfo object. The version is set first, and the instrument
        /// sections are filled only for instruments that are currently active.
        /// </summary>
        public API.Globals.SystemInfo GetSystemInfo()
        {
            API.Globals.SystemInfo systemInfo = new API.Globals.SystemInfo();
            try
            {
                // Built from the executing assembly's version, prefixed with "MeasurePro v".
                systemInfo.MeasureProVersion = "MeasurePro v" + Assembly.GetExecutingAssembly().GetName().Version.ToString();
                LADARHandle ladarHandle = GetActiveLADAR();

                // With no active laser radar, its fields in systemInfo keep their defaults.
                if (ladarHandle != null)
                {
                    systemInfo.PopulateLaserRadarInfo(ladarHandle.LadarSwHwInfo);
                }

                // The "as" cast yields null when the active instrument is not a
                // LaserTrackerHandle, which skips the tracker section.
                LaserTrackerHandle laserTrackerHandle = MainWinM.TreeModel.GetActiveInstrument(API.Globals.InstrumentType.LaserTracker) as LaserTrackerHandle;

                if (laserTrackerHandle != null)
                {
                    systemInfo.PopulateLaserTrackerInfo(laserTrackerHandle.LTDevice);
                    // The persistence flag is read only when a tracker is active, so without one
                    // it keeps its default.
                    systemInfo.PersistenceLevelExists = laserTrackerHandle.CheckVirtualLevelPersistence();
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return systemInfo;
        }

        /// <summary>
        /// Returns a default-constructed CADInspection when no inspection model exists or when any
        /// step throws.
        /// </summary>
        public Communication.APICommunication.CADInspection GetCADInspectionInfo()
        {
            var CADInspectinInfo = new Communication.APICommunication.CADInspection();
            try
            {
                string distFormat = "F" + MPSettings.DisplayPrecision.ToString();

                if (CADInspectionModel != null)
                {
                    // Deviation is stored as a string and parsed to a double. A value that does
                    // not parse throws, and the default object is returned. The colour is looked
                    // up between the configured colormap minimum and maximum.
                    var ColorMap = Hoops.VisualizeUtilities.GetHeatMapColorMap(double.Parse(CADInspectionModel.Deviation), 
                        MeasureProSetting.MPSettings.VisualizeSettings.CADInspectionColorMapMin, MeasureProSetting.MPSettings.VisualizeSettings.CADInspectionColorMapMax);
                    // Colour components are multiplied by 255 and truncated by the int cast, so
                    // 0.5 gives 127.
                    CADInspectinInfo = new Communication.APICommunication.CADInspection(CADInspectionModel.CADx, CADInspectionModel.CADy, CADInspectionModel.CADz,
                         CADInspectionModel.InspectX, CADInspectionModel.InspectY, CADInspectionModel.InspectZ,
                         CADInspectionModel.Deviation,
                         (int)(ColorMap.red * 255), (int)(ColorMap.green * 255), (int)(ColorMap.blue * 255));
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return CADInspectinInfo;
        }

        /// <summary>
        /// Only the exact, case-sensitive request "Tracker" is handled. Any other request, or a
        /// tracker that is not active, returns an empty list.
        /// </summary>
        public List<Communication.APICommunication.SystemSetting> GetSystemSettings(string request)
        {
            var fetchedSettings = new List<Communication.APICommunication.SystemSetting>();
            try
            {
                if (request == "Tracker")
                {
                    LaserTrackerHandle hd = MainWinM.TreeModel.GetActiveInstrument(API.Globals.InstrumentType.LaserTracker) as LaserTrackerHandle;

                    if (hd != null)
                    {
                        // The tracker settings are read once as a JObject, and each entry below
                        // pulls one key from it.
                        JObject trackerSettings = hd.LaserTrackerViewModel.TrackerSettings.GetJObject();
                        // Each entry holds a display label, the JSON token and the .NET type name
                        // of that token object, such as "JValue". A missing key gives a null
                        // token, so GetType throws, and the list is returned with only the entries
                        // added before it.
                        fetchedSettings.Add(new Communication.APICommunication.SystemSetting("Measurement Time", trackerSettings["MeasurementAverageTime"], trackerSettings["MeasurementAverageTime"].GetType().Name));
                        fetchedSettings.Add(new Communication.APICommunication.SystemSetting("Window Size", trackerSettings["StableWindowSize"], trackerSettings["StableWindowSize"].GetType().Name));
                        fetchedSettings.Add(new Communication.APICommunication.SystemSetting("Stable Criteria", trackerSettings["StableCriteria"], trackerSettings["StableCriteria"].GetType().Name));
                        fetchedSettings.Add(new Communication.APICommunication.SystemSetting("Moving Criteria", trackerSettings["MovingCriteria"], trackerSettings["MovingCriteria"].GetType().Name));
                        // This entry passes the literal "SMRSize" as its type field instead of the
                        // token's type name.
                        fetchedSettings.Add(new Communication.APICommunication.SystemSetting("SMR Radius", trackerSettings["SMRSize"], "SMRSize"));
                        fetchedSettings.Add(new Communication.APICommunication.SystemSetting("Target ADM Offset", trackerSettings["ActiveTargetOffset"], trackerSettings["ActiveTargetOffset"].GetType().Name));
                        fetchedSettings.Add(new Communication.APICommunication.SystemSetting("Temporal Criteria", trackerSettings["DynSMRProbingTemporal"], trackerSettings["DynSMRProbingTemporal"].GetType().Name));
                        fetchedSettings.Add(new Communication.APICommunication.SystemSetting("Spatial Criteria", trackerSettings["DynSMRProbingSpatial"], trackerSettings["DynSMRProbingSpatial"].GetType().Name));
                        fetchedSettings.Add(new Communication.APICommunication.SystemSetting("Deviation Threshold", trackerSettings["PointDeviationThreshold"], trackerSettings["PointDeviationThreshold"].GetType().Name));
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return fetchedSettings;
        }

        /// <summary>
        /// Returns null when the current operation mode is not one of the four handled below. If a
        /// step throws after modeData is created, the partly filled object is returned.
        /// </summary>
        public Communication.APICommunication.ModeInformation GetModeSync()
        {
            Communication.APICommunication.ModeInformation modeData = null;
            try
            {
                if (TreeModel.MPCurrentOperationMode == MPOperationMode.Align321Pick)
                {
                    var name = API.Globals.MPOperationMode.Align321Pick.ToEnumString<API.Globals.MPOperationMode>();
                    var cad = new List<string>();
                    cad.Add(Align321PickHandle.CADSelectedName);
                    // The mode name from ToEnumString becomes the identifier of the returned
                    // information.
                    modeData = new Communication.APICommunication.ModeInformation(name);

                    //call model population values.
                    modeData.InfoCollection.Add("Nominal", Align321PickHandle.GetNominalPoints());
                    // Nominal and measured point lists are added under fixed keys, so consumers
                    // look them up by "Nominal" and "Measured".
                    modeData.InfoCollection.Add("Measured", Align321PickHandle.GetMeasuredPoints());
                }
                else if (TreeModel.MPCurrentOperationMode == MPOperationMode.AlignPlaneLinePointPick)
                {
                    // For plane-line-point alignment, the plane, line and origin points go in as
                    // lists, and the flags and names go in as single-item lists.
                    modeData = new Communication.APICommunication.ModeInformation(API.Globals.MPOperationMode.AlignPlaneLinePointPick.ToEnumString<API.Globals.MPOperationMode>());

                    //call model population values.
                    modeData.InfoCollection.Add("Plane", AlignPlaneLinePointModel.GetPlanePoints());
                    modeData.InfoCollection.Add("Line", AlignPlaneLinePointModel.GetLinePoints());
                    modeData.InfoCollection.Add("Point", AlignPlaneLinePointModel.GetOriginPoint());
                    // Booleans are sent as their ToString text, "True" or "False".
                    modeData.InfoCollection.Add("UseVirtualLevelPlane", new List<string>() { AlignPlaneLinePointModel.UseVirtualLevelPlane.ToString() });
                    modeData.InfoCollection.Add("VirtualLevelPlane", new List<string>() { AlignPlaneLinePointModel.GetVirtualLevelName() });
                    modeData.InfoCollection.Add("StopPlaneCollection",new List<string>() { AlignPlaneLinePointModel.GetPlaneCollectionStatus() });

                }
                else if (TreeModel.MPCurrentOperationMode == MPOperationMode.ProbingFeature)
                {
                    modeData = new Communication.APICommunication.ModeInformation(API.Globals.MPOperationMode.ProbingFeature.ToEnumString<API.Globals.MPOperationMode>());

                    // FittingInfo is added directly as the value for "Measured".
                    modeData.InfoCollection.Add("Measured", FeatureProbingModel.FittingInfo);
                    modeData.InfoCollection.Add("Feature Name", new List<string>() { FeatureProbingModel.feature_probing_viewmodel_.FeatureName });
                    // The selected indexes are cast straight to the enums, so the order of the UI
                    // choices must match the enum order.
                    modeData.InfoCollection.Add("Feature Type", new List<string>() { ((API.Globals.FeatureType)FeatureProbingModel.feature_probing_viewmodel_.FeatureTypeSelected).ToEnumString<API.Globals.FeatureType>() });
                    modeData.InfoCollection.Add("Probing Type", new List<string>() { ((API.Globals.ProbingType)FeatureProbingModel.feature_probing_viewmodel_.ProbingIndexSelected).ToEnumString<API.Globals.ProbingType>() });
                    modeData.InfoCollection.Add("Fitting Type", new List<string>() { ((API.Globals.FittingType)FeatureProbingModel.feature_probing_viewmodel_.FittingTypeSelected).ToEnumString<API.Globals.FittingType>() });
                    modeData.InfoCollection.Add("Form Tolerance", new List<string>() { FeatureProbingModel.feature_probing_viewmodel_.GDTTolderanceValue.ToString() });
                    modeData.InfoCollection.Add("Outlier Rejection", new List<string>() { FeatureProbingModel.feature_probing_viewmodel_.OutlierRejectionValue.ToString() });
                    if (FeatureProbingModel.feature_probing_viewmodel_.PlaneConstrainEnable)
                    {
                        // PlaneSelected indexes PlaneNameComboSource. An index outside the list
                        // throws, and modeData is returned without this key or the ones after it.
                        modeData.InfoCollection.Add("Plane Constraint", new List<string>() { FeatureProbingModel.feature_probing_viewmodel_.PlaneNameComboSource[FeatureProbingModel.feature_probing_viewmodel_.PlaneSelected] });
                    }
                    else
                    {
                        // An empty string keeps the "Plane Constraint" key present when no
                        // constraint is used, so every probing result carries the same keys.
                        modeData.InfoCollection.Add("Plane Constraint", new List<string>() { "" });
                    }
                    modeData.InfoCollection.Add("Feature Preview", new List<string>() { FeatureProbingModel.feature_probing_viewmodel_.PreviewEnabled.ToString() });
                }
                else if (TreeModel.MPCurrentOperationMode == MPOperationMode.CADInspection)
                {
                    // For CAD inspection, the CAD name, point names, pointcloud names and last
                    // deviation come from the inspection model.
                    modeData = new Communication.APICommunication.ModeInformation(API.Globals.MPOperationMode.CADInspection.ToEnumString<API.Globals.MPOperationMode>());
                    modeData.InfoCollection.Add("CADName", new List<string>() { CADInspectionModel.GetCADName() });
                    modeData.InfoCollection.Add("Points", CADInspectionModel.GetPointNames());
                    modeData.InfoCollection.Add("Pointclouds", CADInspectionModel.GetPointcloudNames());
                    modeData.InfoCollection.Add("Deviation", CADInspectionModel.GetLastDeviation());
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // May be null, or partly filled when an exception interrupted the collection.
            return modeData;
        }
    }
}
