/*
 * Runs the laser tracker probing, probe scanning, probe calibration and 3D scanning commands for a
 * tracker looked up by name, which defaults to "LaserTracker". Every method follows the same path.
 * It resolves the tracker with GetLTInstrument and stops early with MP_INSTRUMENT_NOT_CONNECTED if
 * the tracker is missing or disconnected. It then reads TrackerMode to decide whether to start,
 * stop or refuse, and mirrors the outcome on a ribbon toggle through
 * MeasureProUtilities.InvokeUIAction. Each result starts as MP_TASK_FAILED, and any exception is
 * only logged. Only some methods report their result to MeasureProCommandManager.CommandFinished;
 * the rest just return it.
 */
using log4net;
using MeasurePro.Utilities;
using MeasurePro.Properties;
using System.Reflection;
using System.Windows;
using System.Runtime.CompilerServices;
using MeasurePro.CommandManager;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Windows.Threading;
using System.Collections.Generic;
using API.Globals;
using System.Windows.Controls;
using System.Diagnostics;
using System.Windows.Controls.Primitives;


namespace MeasurePro.Models
{
    public partial class MainWindowM : WithNotification
    {
        /// <summary>
        /// Laser Tracker single point probing
        /// </summary>
        /// <param name="instrumentName"></param>
        /// <returns></returns>
        public MPError.ErrorCode LaserTrackerStartStopSinglePointProbingCommandFunc(string instrumentName = "LaserTracker")
        {
            // Starts as a failure so that every path that never assigns a tracker result returns
            // MP_TASK_FAILED. Examples are an exception thrown before a tracker call, or the
            // fallback branch for an unexpected mode.
            MPError.ErrorCode _rc = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // The lookup is by the instrument name. A null result is treated like a
                // disconnected device, except that the pop-up and status texts differ.
                LaserTrackerHandle _tracker = GetLTInstrument(instrumentName);

                // This early return, like the disconnected one below it, leaves before the
                // CommandFinished call at the end of the method. The command manager is therefore
                // told only about paths that reach the bottom.
                if (_tracker == null)
                {
                    MeasureProUtilities.DisplayMessageBox(
                    System.Reflection.MethodBase.GetCurrentMethod().Name,
                    "Tracker " + Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound,
                    Resources.PopUpMeasureProTrackerHandle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand, false, "LaserTrackerStartStopSinglePointProbingCommandFunc");
                    ChangeBottomMessage("Tracker " + Resources.StatusBarGenericInstrumentNotFound, StatusBarMessage.Failed, 10000);
                    // Clears the continuous-probing toggle so the ribbon does not stay pressed for
                    // a command that never started.
                    MeasureProUtilities.InvokeUIAction(() => { MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTContiProbing, LTRibbonTabGroupNames.RibbonGroupProbe, false); });
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                // Connection is checked only after the null check, because reading
                // IsDeviceConnected on a null handle would throw into the catch block and skip the
                // user message.
                if (_tracker.IsDeviceConnected == false)
                {
                    MeasureProUtilities.DisplayMessageBox(
                    System.Reflection.MethodBase.GetCurrentMethod().Name,
                    Resources.PopUpGenericPleaseConnect + " Tracker",
                    Resources.PopUpMeasureProTrackerHandle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand, false, "LaserTrackerStartStopSinglePointProbingCommandFunc");
                    ChangeBottomMessage("Tracker " + Resources.NotConnected, StatusBarMessage.Failed, 10000);
                    MeasureProUtilities.InvokeUIAction(() => { MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTContiProbing, LTRibbonTabGroupNames.RibbonGroupProbe, false); });
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                // This acts as a toggle. When the tracker already reports ProbeContiProbing, the
                // same command stops the measurement instead of starting another.
                if (_tracker.TrackerMode == TrackerMode.ProbeContiProbing)
                {
                    _rc = _tracker.StopMeasurement();

                    // If the stop fails, the toggle is left untouched. The button keeps its
                    // pressed state while _rc carries the failure code from StopMeasurement.
                    if (_rc == MPError.ErrorCode.MP_TASK_SUCCESS)
                    {
                        MeasureProUtilities.InvokeUIAction(() => { MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTContiProbing, LTRibbonTabGroupNames.RibbonGroupProbe, false); });
                    }
                }
                else if (_tracker.TrackerMode == TrackerMode.None)
                {
                    // A start is attempted only from TrackerMode.None, so a tracker busy with any
                    // other measurement is never sent a second start.
                    _rc = _tracker.StartProbeSinglePointProbing();

                    // The toggle is set to pressed only on success. A failed start leaves the
                    // ribbon as it was and returns the tracker's own error code.
                    if (_rc == MPError.ErrorCode.MP_TASK_SUCCESS)
                    {
                        MeasureProUtilities.InvokeUIAction(() => { MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTContiProbing, LTRibbonTabGroupNames.RibbonGroupProbe, true); });
                    }
                }
                else
                {
                    // Any mode other than ProbeContiProbing or None lands here. For example, with
                    // the tracker in ProbeScan the toggle is cleared, the status bar names
                    // ProbeScan, and _rc stays MP_TASK_FAILED because nothing reassigns it.
                    MeasureProUtilities.InvokeUIAction(() => { MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTContiProbing, LTRibbonTabGroupNames.RibbonGroupProbe, false); });
                    ChangeBottomMessage("Tracker Operation Failed. Current Mode Is: " + _tracker.TrackerMode.ToString(), StatusBarMessage.Failed, 10000);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not shown to the user. _rc keeps whatever was last
                // assigned, so a tracker success followed by a throw still returns success.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            // Reports under the label "LT iProbe Single Start" whichever branch ran, whether stop,
            // start or refusal.
            MeasureProCommandManager.CommandFinished("LT iProbe Single Start", _rc);
            return _rc;
        }

        /// <summary>
        /// Laser Tracker continuous probing.
        /// </summary>
        /// <param name="instrumentName"></param>
        /// <returns></returns>
        public MPError.ErrorCode LaserTrackerStartContiProbingCommandFunc(string instrumentName = "LaserTracker")
        {
            // Defaults to failure. This value is returned unchanged only when an exception escapes
            // before a branch assigns a code.
            MPError.ErrorCode _rc = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Same lookup as the toggle variant above. The method differs only in refusing to
                // stop a running measurement.
                LaserTrackerHandle _tracker = GetLTInstrument(instrumentName);

                // Same missing-tracker handling as the toggle variant. The continuous-probing
                // toggle is cleared and the early return skips CommandFinished.
                if (_tracker == null)
                {
                    MeasureProUtilities.DisplayMessageBox(
                    System.Reflection.MethodBase.GetCurrentMethod().Name,
                    "Tracker " + Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound,
                    Resources.PopUpMeasureProTrackerHandle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand, false, "LaserTrackerStartContiProbingCommandFunc");
                    ChangeBottomMessage("Tracker " + Resources.StatusBarGenericInstrumentNotFound, StatusBarMessage.Failed, 10000);
                    MeasureProUtilities.InvokeUIAction(() => { MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTContiProbing, LTRibbonTabGroupNames.RibbonGroupProbe, false); });
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                // A tracker that is added but disconnected gets the "please connect" pop-up. It
                // returns the same code as a missing one.
                if (_tracker.IsDeviceConnected == false)
                {
                    MeasureProUtilities.DisplayMessageBox(
                    System.Reflection.MethodBase.GetCurrentMethod().Name,
                    Resources.PopUpGenericPleaseConnect + " Tracker",
                    Resources.PopUpMeasureProTrackerHandle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand, false, "LaserTrackerStartContiProbingCommandFunc");
                    ChangeBottomMessage("Tracker " + Resources.NotConnected, StatusBarMessage.Failed, 10000);
                    MeasureProUtilities.InvokeUIAction(() => { MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTContiProbing, LTRibbonTabGroupNames.RibbonGroupProbe, false); });
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                // Start-only: a start is issued only from None. A second press while probing does
                // not stop anything; it goes to the else branch.
                if (_tracker.TrackerMode == TrackerMode.None)
                {
                    // Calls the same tracker start as the single-point toggle, and the button it
                    // drives is still the continuous-probing toggle.
                    _rc = _tracker.StartProbeSinglePointProbing();

                    if (_rc == MPError.ErrorCode.MP_TASK_SUCCESS)
                    {
                        MeasureProUtilities.InvokeUIAction(() => { MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTContiProbing, LTRibbonTabGroupNames.RibbonGroupProbe, true); });
                    }
                    else
                    {
                        // On a failed start the toggle is explicitly cleared, unlike the toggle
                        // variant, which leaves it alone.
                        MeasureProUtilities.InvokeUIAction(() => { MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTContiProbing, LTRibbonTabGroupNames.RibbonGroupProbe, false); });
                    }
                }
                else
                {
                    // Any active mode is refused with MP_INSTRUMENT_OTHER_TASK_RUNNING rather than
                    // the generic failure. The toggle is cleared even if that mode was started
                    // from this same button.
                    _rc = MPError.ErrorCode.MP_INSTRUMENT_OTHER_TASK_RUNNING;
                    MeasureProUtilities.InvokeUIAction(() => { MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTContiProbing, LTRibbonTabGroupNames.RibbonGroupProbe, false); });
                }
            }
            catch (Exception ex)
            {
                // Logged only. The ribbon is not updated from here, so it may keep the state set
                // before the exception.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            // Uses the same "LT iProbe Single Start" label as the toggle variant. The command
            // manager cannot tell the two commands apart by label.
            MeasureProCommandManager.CommandFinished("LT iProbe Single Start", _rc);
            return _rc;
        }

        /// <summary>
        /// Laser Tracker continuous probing
        /// </summary>
        /// <param name="instrumentName"></param>
        /// <returns></returns>
        public MPError.ErrorCode LaserTrackerStartProbeScanCommandFunc(string instrumentName = "LaserTracker")
        {
            // Start-only probe scanning. It drives the probe-scanning toggle instead of the
            // continuous-probing one.
            MPError.ErrorCode _rc = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // The tracker is resolved by the given name, with no fallback to another
                // instrument if that name is unknown.
                LaserTrackerHandle _tracker = GetLTInstrument(instrumentName);

                if (_tracker == null)
                {
                    MeasureProUtilities.DisplayMessageBox(
                    System.Reflection.MethodBase.GetCurrentMethod().Name,
                    "Tracker " + Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound,
                    Resources.PopUpMeasureProTrackerHandle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand, false, "LaserTrackerStartProbeScanCommandFunc");
                    ChangeBottomMessage("Tracker " + Resources.StatusBarGenericInstrumentNotFound, StatusBarMessage.Failed, 10000);
                    // Clears the probe-scanning toggle, because that is the button this command
                    // pressed.
                    MeasureProUtilities.InvokeUIAction(() => { MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTProbeScanning, LTRibbonTabGroupNames.RibbonGroupProbe, false); });
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                if (_tracker.IsDeviceConnected == false)
                {
                    MeasureProUtilities.DisplayMessageBox(
                    System.Reflection.MethodBase.GetCurrentMethod().Name,
                    Resources.PopUpGenericPleaseConnect + " Tracker",
                    Resources.PopUpMeasureProTrackerHandle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand, false, "LaserTrackerStartProbeScanCommandFunc");
                    ChangeBottomMessage("Tracker " + Resources.NotConnected, StatusBarMessage.Failed, 10000);
                    // Same reset for a disconnected tracker, so the ribbon never shows scanning on
                    // a device that cannot scan.
                    MeasureProUtilities.InvokeUIAction(() => { MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTProbeScanning, LTRibbonTabGroupNames.RibbonGroupProbe, false); });
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                // Starts only from None. Any other mode is refused below with
                // MP_INSTRUMENT_OTHER_TASK_RUNNING.
                if (_tracker.TrackerMode == TrackerMode.None)
                {
                    // Continuous measurement is the start call behind probe scanning. The toggle
                    // that follows reflects its result directly: pressed on success, cleared on
                    // failure.
                    _rc = _tracker.StartProbeContinuousMeasurement();

                    if (_rc == MPError.ErrorCode.MP_TASK_SUCCESS)
                    {
                        MeasureProUtilities.InvokeUIAction(() => { MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTProbeScanning, LTRibbonTabGroupNames.RibbonGroupProbe, true); });
                    }
                    else
                    {
                        MeasureProUtilities.InvokeUIAction(() => { MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTProbeScanning, LTRibbonTabGroupNames.RibbonGroupProbe, false); });
                    }
                }
                else
                {
                    // The toggle is cleared before the refusal code is set. Both happen for every
                    // mode other than None, including an existing ProbeScan.
                    MeasureProUtilities.InvokeUIAction(() => { MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTProbeScanning, LTRibbonTabGroupNames.RibbonGroupProbe, false); });
                    _rc = MPError.ErrorCode.MP_INSTRUMENT_OTHER_TASK_RUNNING;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // No CommandFinished call in this method, so the command manager is not notified of
            // probe-scan starts.
            return _rc;
        }

        /// <summary>
        /// Toggle form of probe scanning: the same command stops a running ProbeScan or starts one
        /// from None.
        /// </summary>
        public MPError.ErrorCode LaserTrackerStartStopProbeScanCommandFunc(string instrumentName = "LaserTracker")
        {
            MPError.ErrorCode _rc = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Missing and disconnected trackers are handled exactly as in the start-only probe
                // scan, including clearing the probe-scanning toggle.
                LaserTrackerHandle _tracker = GetLTInstrument(instrumentName);

                if (_tracker == null)
                {
                    MeasureProUtilities.DisplayMessageBox(
                    System.Reflection.MethodBase.GetCurrentMethod().Name,
                    "Tracker " + Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound,
                    Resources.PopUpMeasureProTrackerHandle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand, false, "LaserTrackerStartStopProbeScanCommandFunc");
                    ChangeBottomMessage("Tracker " + Resources.StatusBarGenericInstrumentNotFound, StatusBarMessage.Failed, 10000);
                    MeasureProUtilities.InvokeUIAction(() => { MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTProbeScanning, LTRibbonTabGroupNames.RibbonGroupProbe, false); });
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                if (_tracker.IsDeviceConnected == false)
                {
                    MeasureProUtilities.DisplayMessageBox(
                    System.Reflection.MethodBase.GetCurrentMethod().Name,
                    Resources.PopUpGenericPleaseConnect + " Tracker",
                    Resources.PopUpMeasureProTrackerHandle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand, false, "LaserTrackerStartStopProbeScanCommandFunc");
                    ChangeBottomMessage("Tracker " + Resources.NotConnected, StatusBarMessage.Failed, 10000);
                    MeasureProUtilities.InvokeUIAction(() => { MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTProbeScanning, LTRibbonTabGroupNames.RibbonGroupProbe, false); });
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                // The stop branch is taken only for ProbeScan. A tracker in ProbeContiProbing is
                // not stopped here and falls through to the last branch.
                if (_tracker.TrackerMode == TrackerMode.ProbeScan)
                {
                    // After a successful stop the toggle is cleared. After a failed stop it stays
                    // pressed and the tracker's error code is returned.
                    _rc = _tracker.StopMeasurement();

                    if (_rc == MPError.ErrorCode.MP_TASK_SUCCESS)
                    {
                        MeasureProUtilities.InvokeUIAction(() => { MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTProbeScanning, LTRibbonTabGroupNames.RibbonGroupProbe, false); });
                    }
                }
                else if (_tracker.TrackerMode == TrackerMode.None)
                {
                    // Starting from None mirrors the start-only method: the toggle is pressed on
                    // success and cleared on failure.
                    _rc = _tracker.StartProbeContinuousMeasurement();

                    if (_rc == MPError.ErrorCode.MP_TASK_SUCCESS)
                    {
                        MeasureProUtilities.InvokeUIAction(() => { MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTProbeScanning, LTRibbonTabGroupNames.RibbonGroupProbe, true); });
                    }
                    else
                    {
                        MeasureProUtilities.InvokeUIAction(() => { MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTProbeScanning, LTRibbonTabGroupNames.RibbonGroupProbe, false); });
                    }
                }
                else
                {
                    // For example, in iScanDynamic mode the status bar shows that mode, the toggle
                    // is cleared and _rc stays MP_TASK_FAILED, since no tracker call was made.
                    ChangeBottomMessage("Tracker Operation Failed. Current Mode Is: " + _tracker.TrackerMode.ToString(), StatusBarMessage.Failed, 10000);
                    MeasureProUtilities.InvokeUIAction(() => { MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTProbeScanning, LTRibbonTabGroupNames.RibbonGroupProbe, false); });
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // Returns without CommandFinished, like the start-only probe scan.
            return _rc;
        }

        /// <summary>
        /// Stops whatever measurement is running without checking TrackerMode first. It clears both
        /// probing toggles when the stop succeeds.
        /// </summary>
        public MPError.ErrorCode LaserTrackerStopAllProbingCommandFunc(string instrumentName = "LaserTracker")
        {
            MPError.ErrorCode _rc = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Unlike the other probing commands, neither early return touches the ribbon. A
                // missing or disconnected tracker leaves both toggles as they were.
                LaserTrackerHandle _tracker = GetLTInstrument(instrumentName);

                if (_tracker == null)
                {
                    MeasureProUtilities.DisplayMessageBox(
                    System.Reflection.MethodBase.GetCurrentMethod().Name,
                    "Tracker " + Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound,
                    Resources.PopUpMeasureProTrackerHandle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand, false, "LaserTrackerStopAllProbingCommandFunc");
                    ChangeBottomMessage("Tracker " + Resources.StatusBarGenericInstrumentNotFound, StatusBarMessage.Failed, 10000);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                if (_tracker.IsDeviceConnected == false)
                {
                    MeasureProUtilities.DisplayMessageBox(
                    System.Reflection.MethodBase.GetCurrentMethod().Name,
                    Resources.PopUpGenericPleaseConnect + " Tracker",
                    Resources.PopUpMeasureProTrackerHandle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand, false, "LaserTrackerStopAllProbingCommandFunc");
                    ChangeBottomMessage("Tracker " + Resources.NotConnected, StatusBarMessage.Failed, 10000);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                // StopMeasurement is called even in TrackerMode.None. The returned code is what
                // decides whether the ribbon is reset.
                _rc = _tracker.StopMeasurement();

                if (_rc == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    // Both toggles are reset inside one UI action because a single stop ends
                    // either kind of probing, and the code does not know which was active.
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTContiProbing, LTRibbonTabGroupNames.RibbonGroupProbe, false);
                        MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTProbeScanning, LTRibbonTabGroupNames.RibbonGroupProbe, false);
                    });
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // The result is returned as the tracker reported it, with no CommandFinished call.
            return _rc;
        }

        /// <summary>
        /// Opens the tracker's probe calibration window. It makes no mode check and no ribbon
        /// change.
        /// </summary>
        public MPError.ErrorCode LaserTrackerProbeIFCCommandFunc(string instrumentName = "LaserTracker")
        {
            MPError.ErrorCode _rc = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Same lookup and connection checks as the other commands, but the early returns
                // only show the pop-up and status message.
                LaserTrackerHandle _tracker = GetLTInstrument(instrumentName);

                if (_tracker == null)
                {
                    MeasureProUtilities.DisplayMessageBox(
                    System.Reflection.MethodBase.GetCurrentMethod().Name,
                    "Tracker " + Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound,
                    Resources.PopUpMeasureProTrackerHandle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand, false, "LaserTrackerProbeIFCCommandFunc");
                    ChangeBottomMessage("Tracker " + Resources.StatusBarGenericInstrumentNotFound, StatusBarMessage.Failed, 10000);

                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                if (_tracker.IsDeviceConnected == false)
                {
                    MeasureProUtilities.DisplayMessageBox(
                    System.Reflection.MethodBase.GetCurrentMethod().Name,
                    Resources.PopUpGenericPleaseConnect + " Tracker",
                    Resources.PopUpMeasureProTrackerHandle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand, false, "LaserTrackerProbeIFCCommandFunc");
                    ChangeBottomMessage("Tracker " + Resources.NotConnected, StatusBarMessage.Failed, 10000);

                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                // The window call's code is returned directly. A non-success result gets no extra
                // message from this method.
                _rc = _tracker.OpenProbeCalWindow();
            }
            catch (Exception ex)
            {
                // Logged only. _rc stays MP_TASK_FAILED if OpenProbeCalWindow throws.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return _rc;
        }

        /// <summary>
        /// Toggles 3D scanning on the iScan3D ribbon group: it stops when the tracker is in
        /// iScanDynamic and starts from None.
        /// </summary>
        public MPError.ErrorCode LaserTrackeriScan3DStartStopScanning(string instrumentName = "LaserTracker")
        {
            MPError.ErrorCode _rc = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Failure paths clear the 3D-scanning toggle in the iScan3D group instead of any
                // probe toggle.
                LaserTrackerHandle _tracker = GetLTInstrument(instrumentName);

                if (_tracker == null)
                {
                    MeasureProUtilities.DisplayMessageBox(
                    System.Reflection.MethodBase.GetCurrentMethod().Name,
                    "Tracker " + Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound,
                    Resources.PopUpMeasureProTrackerHandle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand, false, "LaserTrackeriScan3DStartStopScanning");
                    ChangeBottomMessage("Tracker " + Resources.StatusBarGenericInstrumentNotFound, StatusBarMessage.Failed, 10000);
                    MeasureProUtilities.InvokeUIAction(() => { MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTStartStopIScan3D, LTRibbonTabGroupNames.RibbonGroupIscan3D, false); });
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                if (_tracker.IsDeviceConnected == false)
                {
                    MeasureProUtilities.DisplayMessageBox(
                    System.Reflection.MethodBase.GetCurrentMethod().Name,
                    Resources.PopUpGenericPleaseConnect + " Tracker",
                    Resources.PopUpMeasureProTrackerHandle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand, false, "LaserTrackeriScan3DStartStopScanning");
                    ChangeBottomMessage("Tracker " + Resources.NotConnected, StatusBarMessage.Failed, 10000);
                    MeasureProUtilities.InvokeUIAction(() => { MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTStartStopIScan3D, LTRibbonTabGroupNames.RibbonGroupIscan3D, false); });
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                // Only iScanDynamic counts as the running state here. A tracker in ProbeScan or
                // ProbeContiProbing is not stopped by this command.
                if (_tracker.TrackerMode == TrackerMode.iScanDynamic)
                {
                    // Uses the dedicated 3D stop call, not StopMeasurement. A failed stop leaves
                    // the toggle pressed.
                    _rc = _tracker.StopIScan3DMeasurement();

                    if (_rc == MPError.ErrorCode.MP_TASK_SUCCESS)
                    {
                        MeasureProUtilities.InvokeUIAction(() => { MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTStartStopIScan3D, LTRibbonTabGroupNames.RibbonGroupIscan3D, false); });
                    }
                }
                else if (_tracker.TrackerMode == TrackerMode.None)
                {
                    // On a successful start the toggle is pressed, and on failure it is cleared,
                    // matching the probe-scan toggle.
                    _rc = _tracker.StartIScan3DMeasurement();

                    if (_rc == MPError.ErrorCode.MP_TASK_SUCCESS)
                    {
                        MeasureProUtilities.InvokeUIAction(() => { MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTStartStopIScan3D, LTRibbonTabGroupNames.RibbonGroupIscan3D, true); });
                    }
                    else
                    {
                        MeasureProUtilities.InvokeUIAction(() => { MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTStartStopIScan3D, LTRibbonTabGroupNames.RibbonGroupIscan3D, false); });
                    }
                }
                else
                {
                    // For any other mode only the status bar is updated. The toggle is not reset
                    // here, unlike the probing toggles, and _rc stays MP_TASK_FAILED.
                    ChangeBottomMessage("Tracker Operation Failed. Current Mode Is: " + _tracker.TrackerMode.ToString(), StatusBarMessage.Failed, 10000);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged only and the method still reaches CommandFinished below,
                // so a thrown error reports whatever _rc last held.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            // Reports under the same "LT iProbe Single Start" label as the probing commands, even
            // though this method controls 3D scanning.
            MeasureProCommandManager.CommandFinished("LT iProbe Single Start", _rc);
            return _rc;
        }
    }
}
