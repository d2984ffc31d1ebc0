/*
 * Runs LADAR commands from the main window model. Each command finds a LADARHandle, either by
 * display name through TreeModel or as the active LADAR. If none is found or the device is not
 * connected, it shows a message box and a failed status-bar message. Otherwise it calls the
 * handle's operation and turns its integer result into an MPError.ErrorCode, where 0 means
 * success. Outcomes go to MeasureProCommandManager.CommandFinished under labels such as "LD Home",
 * but each method reports on a different set of paths. Caught exceptions are logged and the method
 * returns whatever ErrorCode holds at that point, usually MP_TASK_FAILED.
 */
using LadarInterfaceCSharpWrapper;
using MeasurePro.CommandManager;
using MeasurePro.Dialogues;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Models.Instruments;
using MeasurePro.Properties;
using MeasurePro.Views;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using API.Globals;

#pragma warning disable 169

namespace MeasurePro.Models
{
    public partial class MainWindowM : WithNotification
    {
        /// <summary>
        /// Starts a focus search on the named LADAR and returns MP_TASK_STARTED when SearchFocus
        /// returns 0. The not-found, not-connected, nonzero-result and exception paths all report
        /// "LD AutoFocus" finished with false. The success path reports nothing here.
        /// </summary>
        public MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode LRAutoFocus(string displayName = "LADAR")
        {
            // Stays MP_TASK_FAILED unless SearchFocus returns 0, so the nonzero-result and
            // exception paths return it unchanged.
            MPError.ErrorCode ErrorCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                var instrument = GetLADARInstrument(displayName);
                // Null covers four cases: TreeModel is null, no instrument has this display name,
                // the instrument is not a LADARHandle, or the lookup threw and was logged inside
                // GetLADARInstrument.
                if (instrument == null)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                        "LADAR " + MeasurePro.Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound, MeasurePro.Properties.Resources.PopUpMeasureProLADARHandle,
                        MessageBoxButton.OK, MessageBoxImage.Hand, false, nameof(LRAutoFocus), true);

                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("LADAR "+MeasurePro.Properties.Resources.StatusBarGenericInstrumentNotFound,
                         StatusBarMessage.Failed, 10000, nameof(LRAutoFocus));

                    // Reported as failed to the command manager before the early return; the
                    // method's final return does not report.
                    MeasureProCommandManager.CommandFinished("LD AutoFocus", false);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }

                // This check has no SimulationModeON bypass, unlike LRGetPoint and
                // LRHomeCommandFunc, so autofocus needs a connected device even in simulation.
                if (instrument.IsDeviceConnected == false)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                        MeasurePro.Properties.Resources.PopUpGenericPleaseConnect + "LADAR", MeasurePro.Properties.Resources.PopUpMeasureProLADARHandle,
                        MessageBoxButton.OK, MessageBoxImage.Hand, false, nameof(LRAutoFocus), true);

                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("LADAR " + MeasurePro.Properties.Resources.NotConnected,
                        StatusBarMessage.Failed, 10000, nameof(LRAutoFocus));

                    MeasureProCommandManager.CommandFinished("LD AutoFocus", false);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                var result = instrument.SearchFocus();
                // Any nonzero value from SearchFocus counts as failure; the code treats only 0 as
                // success.
                if (result != 0)
                {
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("LADAR Auto Focus " + MeasurePro.Properties.Resources.Unsuccessful,
                        StatusBarMessage.Failed, 10000, nameof(LRAutoFocus));

                    MeasureProCommandManager.CommandFinished("LD AutoFocus", false);
                }
                else
                {
                    // STARTED rather than SUCCESS, and no CommandFinished call on this path, so
                    // this method does not report the focus search as finished.
                    ErrorCode = MPError.ErrorCode.MP_TASK_STARTED;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the lookup or from SearchFocus end here; the method still
                // returns the default MP_TASK_FAILED.
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished("LD AutoFocus", false);
            }

            return ErrorCode;
        }

        /// <summary>
        /// Returns the instrument TreeModel marks as active for InstrumentType.LADAR. Returns null
        /// if TreeModel is null, the active instrument is not a LADARHandle, or the lookup throws.
        /// The exception is logged, not rethrown. Callers treat null as "not found".
        /// </summary>
        public LADARHandle GetActiveLADAR()
        {
            try
            {
                if (TreeModel != null)
                {
                    // The as cast yields null, not an exception, when the active instrument is
                    // some other handle type.
                    return TreeModel.GetActiveInstrument(InstrumentType.LADAR) as LADARHandle;
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return null;
        }

        /// <summary>
        /// Finds an instrument by its display name and returns it only if it is a LADARHandle.
        /// Otherwise it returns null, including when TreeModel is null or the lookup throws, which
        /// is logged. Every name-based command here calls this first.
        /// </summary>
        public LADARHandle GetLADARInstrument(string displayName)
        {
            try
            {
                if (TreeModel != null)
                {
                    // The as cast means a wrong-typed instrument under this name looks the same to
                    // callers as a missing one.
                    return TreeModel.GetInstrument(displayName) as LADARHandle;
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return null;
        }

        
        /// <summary>
        /// Opens the diagnostic task window for the named LADAR. The not-found and not-connected
        /// paths return early without calling CommandFinished. The success and exception paths both
        /// reach the single "LD Diagnostic" report with true.
        /// </summary>
        public MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode LaserRadarDiagnostic(string displayName = "LADAR")
        {
            // Declared outside the try so the UI lambda below captures the handle resolved inside
            // it.
            LADARHandle radarHandle;
            MPError.ErrorCode ErrorCode = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                radarHandle = GetLADARInstrument(displayName);

                if (radarHandle == null)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                        "LADAR " + MeasurePro.Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound, MeasurePro.Properties.Resources.PopUpMeasureProLADARHandle,
                        MessageBoxButton.OK, MessageBoxImage.Hand, false, nameof(LaserRadarDiagnostic), true);

                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("LADAR "+MeasurePro.Properties.Resources.StatusBarGenericInstrumentNotFound,
                        StatusBarMessage.Failed, 10000, nameof(LaserRadarDiagnostic));

                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }

                if (radarHandle.IsDeviceConnected == false)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                        MeasurePro.Properties.Resources.PopUpGenericPleaseConnect + "LADAR", MeasurePro.Properties.Resources.PopUpMeasureProLADARHandle,
                        MessageBoxButton.OK, MessageBoxImage.Hand, false, nameof(LaserRadarDiagnostic), true);

                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("LADAR " + MeasurePro.Properties.Resources.NotConnected,
                        StatusBarMessage.Failed, 10000, nameof(LaserRadarDiagnostic));

                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }
                
                // The window is closed, created and shown inside InvokeUIAction, since WPF windows
                // belong to the thread that created them.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    // Keeps at most one diagnostic window: an existing one is closed and cleared
                    // before a new one is built for this handle, so repeated calls replace the
                    // window rather than stacking them.
                    if (LDTaskInfoWindow != null)
                    {
                        LDTaskInfoWindow.Close();
                        LDTaskInfoWindow = null;
                    }

                    LDTaskInfoWindow = new MeasurePro.Views.LadarDiagnosticTaskInformation(radarHandle);
                    // Show is modeless, unlike the ShowDialog call in LRSettingsCommandFunc.
                    LDTaskInfoWindow.Show();
                });

                // Set only after InvokeUIAction returns without throwing.
                ErrorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

                // A caught exception shows the "not connected" status text, whatever the exception
                // was.
                MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("LADAR "+MeasurePro.Properties.Resources.NotConnected,
                    StatusBarMessage.Failed, 10000, nameof(LaserRadarDiagnostic));
            }

            // Reached after both success and a caught exception, but not after either early
            // return.
            MeasureProCommandManager.CommandFinished("LD Diagnostic", true);

            return ErrorCode;
        }

        /// <summary>
        /// Validates the named LADAR, then runs TreeModel.StartScan with path_name and displayName
        /// on a new Task. It returns nothing and never calls CommandFinished, so the caller gets no
        /// result. path_name is passed as given, including the default empty string.
        /// </summary>
        public void LRStartScan(string displayName = "LADAR", string path_name = "")
        {
            try
            {
                LADARHandle instrument = GetLADARInstrument(displayName);
                if (instrument == null)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                        "LADAR " + MeasurePro.Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound, MeasurePro.Properties.Resources.PopUpMeasureProLADARHandle,
                        MessageBoxButton.OK, MessageBoxImage.Hand, false, nameof(LRStartScan), true);

                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("LADAR "+MeasurePro.Properties.Resources.StatusBarGenericInstrumentNotFound,
                        StatusBarMessage.Failed, 10000, nameof(LRStartScan));
                    return;
                }

                if (instrument.IsDeviceConnected == false)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                        MeasurePro.Properties.Resources.PopUpGenericPleaseConnect + "LADAR", MeasurePro.Properties.Resources.PopUpMeasureProLADARHandle,
                        MessageBoxButton.OK, MessageBoxImage.Hand, false, nameof(LRStartScan), true);

                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("LADAR " + MeasurePro.Properties.Resources.NotConnected,
                        StatusBarMessage.Failed, 10000, nameof(LRStartScan));
                    return;
                }

                // The Task is created and then started separately; Start schedules it on the
                // default scheduler, and the method returns without waiting for the scan.
                var thr = new Task(() =>
                {
                    // Anything StartScan throws is stored on the Task, not caught by the catch
                    // block below. TreeModel was non-null when the instrument was found, because
                    // GetLADARInstrument returns null otherwise.
                    TreeModel.StartScan(path_name, displayName);
                });

                thr.Start();
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Measures a point on the named LADAR with averaging parameter avgTime. The not-found,
        /// not-connected and exception paths report "LD Get Point" with the arguments array and the
        /// current ErrorCode. A nonzero result only updates the status bar, and a zero result
        /// returns MP_TASK_STARTED without reporting.
        /// </summary>
        public MPError.ErrorCode LRGetPoint(string displayName = "LADAR", int avgTime = 0)
        {
            // Remains MP_TASK_FAILED on the nonzero-result and exception paths.
            MPError.ErrorCode ErrorCode = MPError.ErrorCode.MP_TASK_FAILED;
            
            try
            {
                var instrument = GetLADARInstrument(displayName);
                if (instrument == null)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                        "LADAR " + MeasurePro.Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound, MeasurePro.Properties.Resources.PopUpMeasureProLADARHandle,
                        MessageBoxButton.OK, MessageBoxImage.Hand, false, nameof(LRGetPoint), true);

                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("LADAR " + MeasurePro.Properties.Resources.StatusBarGenericInstrumentNotFound,
                        StatusBarMessage.Failed, 10000, nameof(LRGetPoint));

                    ErrorCode = MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                    // The arguments are packed as a one-element object array, e.g. avgTime 5
                    // becomes { 5 }, alongside the code MP_INSTRUMENT_NOT_FOUND.
                    MeasureProCommandManager.CommandFinished("LD Get Point", new object[]{avgTime}, ErrorCode);
                    return ErrorCode;
                }

                // In simulation mode the connection check is skipped, so a disconnected handle
                // still reaches GetPoint.
                if (instrument.IsDeviceConnected == false && !SimulationModeON)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                        MeasurePro.Properties.Resources.PopUpGenericPleaseConnect + "LADAR", MeasurePro.Properties.Resources.PopUpMeasureProLADARHandle,
                        MessageBoxButton.OK, MessageBoxImage.Hand, false, nameof(LRGetPoint), true);

                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("LADAR " + MeasurePro.Properties.Resources.NotConnected,
                        StatusBarMessage.Failed, 10000, nameof(LRGetPoint));

                    ErrorCode = MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                    MeasureProCommandManager.CommandFinished("LD Get Point", new object[]{avgTime}, ErrorCode);
                    return ErrorCode;
                }

                // The int is cast to uint; in the default unchecked context a negative value
                // wraps, e.g. -1 becomes 4294967295, while 0 stays 0.
                var result = instrument.GetPoint((uint)avgTime);
                // A nonzero result only sets the status bar; this path neither reports to the
                // command manager nor changes ErrorCode.
                if (result != 0)
                {
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("LADAR Get Point " + MeasurePro.Properties.Resources.Unsuccessful,
                        StatusBarMessage.Failed, 10000, nameof(LRGetPoint));
                }
                else
                {
                    // STARTED, and CommandFinished is not called on this path.
                    ErrorCode = MPError.ErrorCode.MP_TASK_STARTED;
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                // The exception path reports with ErrorCode as it stands, which is MP_TASK_FAILED
                // because nothing after the STARTED assignment can throw.
                MeasureProCommandManager.CommandFinished("LD Get Point", new object[]{avgTime}, ErrorCode);
            }
            
            return ErrorCode;
        }

        /// <summary>
        /// Opens the LADAR settings dialog for the named instrument. There is no connection check,
        /// so settings open for a disconnected device too. The not-found path reports and returns
        /// early. Success and exception both fall through to one report at the end, so each path
        /// reports exactly once.
        /// </summary>
        public MPError.ErrorCode LRSettingsCommandFunc(string displayName = "LADAR")
        {
            MPError.ErrorCode ErrorCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                var instrument = GetLADARInstrument(displayName);
                if (instrument == null)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                        "LADAR " + MeasurePro.Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound, MeasurePro.Properties.Resources.PopUpMeasureProLADARHandle,
                        MessageBoxButton.OK, MessageBoxImage.Hand, false, nameof(LRSettingsCommandFunc), true);

                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("LADAR "+MeasurePro.Properties.Resources.StatusBarGenericInstrumentNotFound,
                        StatusBarMessage.Failed, 10000, nameof(LRSettingsCommandFunc));

                    ErrorCode = MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                    MeasureProCommandManager.CommandFinished("LD Settings Menu", ErrorCode);
                    return ErrorCode;
                }

                MeasureProUtilities.InvokeUIAction(() =>
                {
                    // Owner is set to MainWindow.Instance so the dialog is tied to the main
                    // window.
                    var laserRadarSettings = new LaserRadarSettings(instrument) {Owner = MainWindow.Instance};
                    // ShowDialog is modal, so the lambda does not finish until the dialog is
                    // closed.
                    laserRadarSettings.ShowDialog();
                });

                // Set once InvokeUIAction returns without throwing.
                ErrorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            // The exception path reports MP_TASK_FAILED here; the not-found path has already
            // returned with its own report.
            MeasureProCommandManager.CommandFinished("LD Settings Menu", ErrorCode);
            return ErrorCode;
        }

        /// <summary>
        /// Applies the given scan settings to the active LADAR, not to one chosen by name. It
        /// copies three scan values into the LADARSettings, stores both objects on the handle and
        /// refreshes its GUI. There is no connection check, and the not-found path returns without
        /// calling CommandFinished.
        /// </summary>
        public MPError.ErrorCode LRSettingsCommandFunc(LadarInterfaceCSharpWrapper.ScanSettings scanSettings, API.Globals.LADARSettings settings)
        {
            MPError.ErrorCode ErrorCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Uses GetActiveLADAR, so this overload always acts on whichever LADAR TreeModel
                // marks active.
                LADARHandle instrument = GetActiveLADAR();
                if (instrument == null)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                        "LADAR " + MeasurePro.Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound, MeasurePro.Properties.Resources.PopUpMeasureProLADARHandle,
                        MessageBoxButton.OK, MessageBoxImage.Hand, false, nameof(LRSettingsCommandFunc), true);

                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("LADAR "+MeasurePro.Properties.Resources.StatusBarGenericInstrumentNotFound,
                        StatusBarMessage.Failed, 10000, nameof(LRSettingsCommandFunc));

                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }

                // Only exactly 1 enables colour acquisition; 0, 2 or any other value sets it
                // false.
                if (scanSettings.color_point_cloud == 1)
                {
                    settings.LDAcquireColorSettings = true;
                }
                else
                {
                    settings.LDAcquireColorSettings = false;
                }

                // Same rule for the area filter: 1 means true, every other value means false.
                if (scanSettings.apply_area_filter == 1)
                {
                    settings.LDUseAreaFilter = true;
                }
                else
                {
                    settings.LDUseAreaFilter = false;
                }

                // The group average size is copied unchanged, with no range check.
                settings.LDGroupAVerageValueSettings = scanSettings.temporal_group_average_size;

                // The GUI update below runs only after both the view-model settings and the
                // handle's scanSettings have been replaced.
                instrument.LADARViewModel.LADARSettings = settings;
                instrument.scanSettings = scanSettings;
                instrument.UpdateLRGuiSettigs();

                // Success reports "LD Settings" with both objects and true; the exception path
                // reports false with no arguments.
                MeasureProCommandManager.CommandFinished("LD Settings", new object[] { scanSettings, settings }, true);

                ErrorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                // The settings may already be partly applied when an exception lands here, since
                // the assignments happen one after another.
                MeasureProCommandManager.CommandFinished("LD Settings", false);
            }

            return ErrorCode;
        }

        /// <summary>
        /// Homes the named LADAR, skipping the connection check in simulation mode. Not-found and
        /// not-connected report "LD Home" with their codes and return. A nonzero result only shows
        /// a status message, and a zero result does not report here.
        /// </summary>
        public MPError.ErrorCode LRHomeCommandFunc(string displayName = "LADAR")
        {
            MPError.ErrorCode ErrorCode = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                var instrument = GetLADARInstrument(displayName);
                if (instrument == null)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                        "LADAR " + MeasurePro.Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound, MeasurePro.Properties.Resources.PopUpMeasureProLADARHandle,
                        MessageBoxButton.OK, MessageBoxImage.Hand, false, nameof(LRHomeCommandFunc), true);

                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("LADAR " + MeasurePro.Properties.Resources.StatusBarGenericInstrumentNotFound,
                        StatusBarMessage.Failed, 10000, nameof(LRHomeCommandFunc));

                    ErrorCode = MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                    MeasureProCommandManager.CommandFinished("LD Home", ErrorCode);
                    return ErrorCode;
                }

                // In simulation a disconnected handle still gets Home.
                if (instrument.IsDeviceConnected == false && !SimulationModeON)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                        MeasurePro.Properties.Resources.PopUpGenericPleaseConnect + "LADAR", MeasurePro.Properties.Resources.PopUpMeasureProLADARHandle,
                        MessageBoxButton.OK, MessageBoxImage.Hand, false, nameof(LRHomeCommandFunc), true);

                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("LADAR " + MeasurePro.Properties.Resources.NotConnected,
                        StatusBarMessage.Failed, 10000, nameof(LRHomeCommandFunc));

                    ErrorCode = MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                    MeasureProCommandManager.CommandFinished("LD Home", ErrorCode);
                    return ErrorCode;
                }

                var result = instrument.Home();
                // Nonzero means failure; ErrorCode stays MP_TASK_FAILED and nothing is reported.
                if (result != 0)
                {
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("LADAR Home " + MeasurePro.Properties.Resources.Unsuccessful,
                        StatusBarMessage.Failed, 10000, nameof(LRHomeCommandFunc));
                }
                else
                {
                    // A zero result becomes MP_TASK_SUCCESS with SimulationModeON true and
                    // MP_TASK_STARTED with it false.
                    ErrorCode = SimulationModeON ? MPError.ErrorCode.MP_TASK_SUCCESS : MPError.ErrorCode.MP_TASK_STARTED;
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                // Reports MP_TASK_FAILED, since the only assignment after the checks cannot throw.
                MeasureProCommandManager.CommandFinished("LD Home", ErrorCode);
            }

            return ErrorCode;
        }

        /// <summary>
        /// Runs VirtualLevel with no arguments on the named LADAR. A zero result returns
        /// MP_TASK_SUCCESS without reporting. A nonzero result reports "LD Virtual Level" with
        /// MP_TASK_FAILED before updating the status bar. A caught exception is only logged. This
        /// overload reports with no arguments array, unlike the bool overload.
        /// </summary>
        public MPError.ErrorCode LRVirtualLevelCommandFunc(string displayName = "LADAR")
        {
            MPError.ErrorCode ErrorCode = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                var instrument = GetLADARInstrument(displayName);
                if (instrument == null)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                        "LADAR " + MeasurePro.Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound, MeasurePro.Properties.Resources.PopUpMeasureProLADARHandle,
                        MessageBoxButton.OK, MessageBoxImage.Hand, false, nameof(LRVirtualLevelCommandFunc), true);

                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("LADAR "+MeasurePro.Properties.Resources.StatusBarGenericInstrumentNotFound,
                        StatusBarMessage.Failed, 10000, nameof(LRVirtualLevelCommandFunc));

                    ErrorCode = MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                    MeasureProCommandManager.CommandFinished("LD Virtual Level", ErrorCode);
                    return ErrorCode;
                }

                // No simulation bypass here.
                if (instrument.IsDeviceConnected == false)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                        MeasurePro.Properties.Resources.PopUpGenericPleaseConnect + "LADAR", MeasurePro.Properties.Resources.PopUpMeasureProLADARHandle,
                        MessageBoxButton.OK, MessageBoxImage.Hand, false, nameof(LRVirtualLevelCommandFunc), true);

                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("LADAR " + MeasurePro.Properties.Resources.NotConnected,
                        StatusBarMessage.Failed, 10000, nameof(LRVirtualLevelCommandFunc));

                    ErrorCode = MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                    MeasureProCommandManager.CommandFinished("LD Virtual Level", ErrorCode);
                    return ErrorCode;
                }

                var result = instrument.VirtualLevel();
                if (result != 0)
                {
                    // ErrorCode is still MP_TASK_FAILED at this point, so that is the code
                    // reported.
                    MeasureProCommandManager.CommandFinished("LD Virtual Level", ErrorCode);

                    // This message is a fixed literal rather than built from a resource string
                    // like the other failure messages.
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("LADAR Virtual Level Unsuccessful",
                        StatusBarMessage.Failed, 10000, nameof(LRVirtualLevelCommandFunc));
                }
                else
                {
                    ErrorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ErrorCode;
        }

        /// <summary>
        /// Runs VirtualLevel(applyLevel) on the active LADAR. The early returns report with
        /// applyLevel and their own codes. Every other path reaches one final report with {
        /// applyLevel } and the resulting code: STARTED on zero, FAILED on nonzero or exception.
        /// </summary>
        public MPError.ErrorCode LRVirtualLevelCommandFunc(bool applyLevel)
        {
            MPError.ErrorCode ErrorCode = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                // Picks the active LADAR, not a named one, as the settings overload that takes
                // objects does.
                LADARHandle instrument = GetActiveLADAR();
                if (instrument == null)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                        "LADAR " + MeasurePro.Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound, MeasurePro.Properties.Resources.PopUpMeasureProLADARHandle,
                        MessageBoxButton.OK, MessageBoxImage.Hand, false, nameof(LRVirtualLevelCommandFunc), true);

                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("LADAR "+MeasurePro.Properties.Resources.StatusBarGenericInstrumentNotFound,
                        StatusBarMessage.Failed, 10000, nameof(LRVirtualLevelCommandFunc));

                    ErrorCode = MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                    MeasureProCommandManager.CommandFinished("LD Virtual Level", new object[] { applyLevel}, ErrorCode);
                    return ErrorCode;
                }

                if (instrument.IsDeviceConnected == false)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                        MeasurePro.Properties.Resources.PopUpGenericPleaseConnect + "LADAR", MeasurePro.Properties.Resources.PopUpMeasureProLADARHandle,
                        MessageBoxButton.OK, MessageBoxImage.Hand, false, nameof(LRVirtualLevelCommandFunc), true);

                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("LADAR " + MeasurePro.Properties.Resources.NotConnected,
                        StatusBarMessage.Failed, 10000, nameof(LRVirtualLevelCommandFunc));

                    ErrorCode = MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                    MeasureProCommandManager.CommandFinished("LD Virtual Level", new object[] { applyLevel }, ErrorCode);
                    return ErrorCode;
                }

                var result = instrument.VirtualLevel(applyLevel);
                // Nonzero leaves ErrorCode as MP_TASK_FAILED; the shared report below still runs.
                if (result != 0)
                {
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("LADAR Virtual Level "+MeasurePro.Properties.Resources.Unsuccessful,
                        StatusBarMessage.Failed, 10000, nameof(LRVirtualLevelCommandFunc));
                }
                else
                {
                    ErrorCode = MPError.ErrorCode.MP_TASK_STARTED;
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            // The single report point for the success, nonzero and exception paths.
            MeasureProCommandManager.CommandFinished("LD Virtual Level", new object[] { applyLevel }, ErrorCode);
            return ErrorCode;
        }

        /// <summary>
        /// Shows the virtual level information of the named LADAR through ShowVirtualLevelInfo and
        /// returns MP_TASK_SUCCESS on a zero result. No path calls CommandFinished, and failures
        /// surface only through the message box, the status bar or the log.
        /// </summary>
        public MPError.ErrorCode LRShowVirtualLevelCommandFunc(string displayName = "LADAR")
        {
            MPError.ErrorCode ErrorCode = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                var instrument = GetLADARInstrument(displayName);
                if (instrument == null)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                        "LADAR " + MeasurePro.Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound, MeasurePro.Properties.Resources.PopUpMeasureProLADARHandle,
                        MessageBoxButton.OK, MessageBoxImage.Hand, false, nameof(LRShowVirtualLevelCommandFunc), true);

                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("LADAR "+MeasurePro.Properties.Resources.StatusBarGenericInstrumentNotFound,
                        StatusBarMessage.Failed, 10000, nameof(LRShowVirtualLevelCommandFunc));
                    
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }

                // No simulation bypass here either.
                if (instrument.IsDeviceConnected == false)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                        MeasurePro.Properties.Resources.PopUpGenericPleaseConnect + "LADAR", MeasurePro.Properties.Resources.PopUpMeasureProLADARHandle,
                        MessageBoxButton.OK, MessageBoxImage.Hand, false, nameof(LRShowVirtualLevelCommandFunc), true);

                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("LADAR " + MeasurePro.Properties.Resources.NotConnected,
                        StatusBarMessage.Failed, 10000, nameof(LRShowVirtualLevelCommandFunc));

                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                var result = instrument.ShowVirtualLevelInfo();
                // A nonzero result leaves MP_TASK_FAILED and only updates the status bar.
                if (result != 0)
                {
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("LADAR Show Virtual Level Frame  " + MeasurePro.Properties.Resources.Unsuccessful,
                        StatusBarMessage.Failed, 10000, nameof(LRShowVirtualLevelCommandFunc));
                }
                else
                {
                    ErrorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
            }
            catch (Exception ex)
            {
                // An exception from the lookup or from ShowVirtualLevelInfo is logged and the
                // default MP_TASK_FAILED is returned.
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return ErrorCode;
        }
    }
}
