/*
 * Runs the laser tracker measurement commands of the main window model. Each method looks up the
 * tracker handle by name through GetLTInstrument. If no handle comes back, or the device is not
 * connected, it shows a message box and a status bar message and returns early. Otherwise it makes
 * one call on the handle and mirrors the resulting MPError code onto the matching ribbon toggle of
 * MainWin through InvokeUIAction. Some commands also report completion to
 * MeasureProCommandManager. Exceptions are logged and not rethrown, so every method ends by
 * returning an error code rather than throwing.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Management;
using System.Reflection;
using System.Runtime.Remoting.Channels;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Resources;
using System.Windows.Threading;
using API;
using API.Globals;
using LadarInterfaceCSharpWrapper;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Complex;
using MathNet.Numerics.LinearAlgebra.Solvers;
using MeasurePro.CommandManager;
using MeasurePro.Properties;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using MeasurePro.Views;
using Microsoft.Office.Interop.Excel;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Owin;
using RapidScanInterfaceCSharpWrapper;
using SuperSimpleTcp;
using Action = System.Action;
using Application = System.Windows.Application;
using Binding = System.Windows.Data.Binding;
using CultureInfo = System.Globalization.CultureInfo;
using DataFormats = System.Windows.DataFormats;
using DependencyProperty = System.Windows.DependencyProperty;
using DialogResult = System.Windows.Forms.DialogResult;
using Task = System.Threading.Tasks.Task;

namespace MeasurePro.Models
{
    public partial class MainWindowM : WithNotification
    {
        #region Laser Tracker Measure Functions

        /// <summary>
        /// Handles LaserTracker TTL functions.
        /// </summary>
        /// <param name="instrumentName"></param>
        /// <returns></returns>
        public MPError.ErrorCode LaserTrackerTTLMeasurementFunc(string instrumentName = "LaserTracker")
        {
            // Stays MP_TASK_FAILED unless StartTTLMeasurement returns, so an exception thrown
            // before that call completes yields a failed result.
            var measurementStatus = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                /// get LT instrument
                var ltHandle = GetLTInstrument(instrumentName);

                /// check to make sure LT is available
                if (ltHandle == null)
                {
                    // Reported both as a modal box and on the status bar, after which the TTL
                    // toggle is forced off so it does not stay pressed for a command that never
                    // ran.
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod()?.Name, "Tracker " + Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound, Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "LaserTrackerTTLMeasurementFunc", true);
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Tracker " + Resources.StatusBarGenericInstrumentNotFound, StatusBarMessage.Failed, 10000, "LaserTrackerTTLMeasurementFunc");

                    /// turn off button. 
                    MeasureProUtilities.InvokeUIAction((() =>
                    {
                        this.MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTTTLMeasurement, LTRibbonTabGroupNames.RibbonGroupSMR, false);
                    }));

                    // A missing handle gives MP_INSTRUMENT_NOT_FOUND here, distinct from the
                    // not-connected code below, so a caller of this method can tell the two cases
                    // apart.
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }

                /// check to make sure LT is connected.
                if (!ltHandle.IsDeviceConnected)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod()?.Name, Resources.PopUpGenericPleaseConnect + " Tracker", Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "LaserTrackerTTLMeasurementFunc", true);
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Tracker " + Resources.NotConnected, StatusBarMessage.Failed, 10000, "LaserTrackerTTLMeasurementFunc");

                    /// turn off button. 
                    MeasureProUtilities.InvokeUIAction((() =>
                    {
                        this.MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTTTLMeasurement, LTRibbonTabGroupNames.RibbonGroupSMR, false);
                    }));

                    // Same clean-up as the missing-handle case, but with the not-connected code;
                    // the tracker is never called on either path.
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                /// execute TTL measurement
                measurementStatus = ltHandle.StartTTLMeasurement();
                // Only an MP_TASK_SUCCESS result lets the toggle follow the handle; every other
                // code turns it off.
                if (measurementStatus == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    /// set toggle button to the measurement status.
                     
                    MeasureProUtilities.InvokeUIAction((() =>
                    {
                        // The toggle takes the handle's TTLMeasurementON flag rather than a fixed
                        // true, read when the UI action runs, so the button shows whatever TTL
                        // state the handle reports after the start call.
                        this.MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTTTLMeasurement, LTRibbonTabGroupNames.RibbonGroupSMR, ltHandle.TTLMeasurementON);
                    }));
                }
                else
                {
                    /// set to false as the measurement error has occurred. 
                     
                    MeasureProUtilities.InvokeUIAction((() =>
                    {
                        // Any non-success code forces the toggle off, whatever its previous state.
                        this.MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTTTLMeasurement, LTRibbonTabGroupNames.RibbonGroupSMR, false);
                    }));
                }

            }
            catch (Exception e)
            {
                // Message and stack trace are logged and the exception is swallowed; if
                // StartTTLMeasurement had already returned and only the UI update threw, the code
                // it returned is still what this method gives back.
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            // Reached on the success, failure and exception paths; the two guard exits above
            // return before this.
            return measurementStatus;
        }

        #region ixteVio MultiSMR Measurement

        /// <summary>
        /// Triggers an ixteVio multi-SMR collection on the named tracker and reports the outcome to
        /// the command manager under "LT Trigger ixteVio Multi SMR". Unlike the TTL and STS
        /// commands, no path in it touches a ribbon button.
        /// </summary>
        public MPError.ErrorCode LaserTrackerixteVioMultiSMRMeasurement(string instrumentName = "LaserTracker")
        {
            var measureStatus = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                /// get LT instrument
                LaserTrackerHandle ltHandle = GetLTInstrument(instrumentName);

                /// check to make sure LT is available
                if (ltHandle == null)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod()?.Name, "Tracker " + Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound, Resources.PopUpMeasureProTrackerHandle, System.Windows.MessageBoxButton.OK, MessageBoxImage.Error, false, "LaserTrackerixteVioMultiSMRMeasurement", true);
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Tracker " + Resources.StatusBarGenericInstrumentNotFound, StatusBarMessage.Failed, 10000, "LaserTrackerixteVioMultiSMRMeasurement");

                    // Returning here leaves the method before the CommandFinished call at its end,
                    // so this exit and the not-connected exit make no completion report.
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }

                /// check to make sure LT is connected
                if (!ltHandle.IsDeviceConnected)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod()?.Name, Resources.PopUpGenericPleaseConnect + " Tracker", Resources.PopUpMeasureProTrackerHandle, System.Windows.MessageBoxButton.OK, MessageBoxImage.Error, false, "LaserTrackerixteVioMultiSMRMeasurement", true);
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Tracker " + Resources.NotConnected, StatusBarMessage.Failed, 10000, "LaserTrackerixteVioMultiSMRMeasurement");

                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                // The handle's code is kept unchanged and becomes both the reported and the
                // returned result.
                measureStatus = ltHandle.CollectixteVioMultiSMRMeasurement();

            }
            catch (Exception e)
            {
                // After logging, control falls through to the completion report with measureStatus
                // still MP_TASK_FAILED if the collection call never returned.
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            // Sits outside the try block, so it runs on the measurement path and on the exception
            // path; this overload takes the error code itself rather than a bool.
            MeasureProCommandManager.CommandFinished("LT Trigger ixteVio Multi SMR", measureStatus);
            return measureStatus;
        }

        #endregion ixteVio MultiSMR Measurement

        #region Singlepoint STS Measurement

        /// <summary>
        /// LaserTracker Single point measurement.
        /// </summary>
        /// <returns></returns>
        private MPError.ErrorCode LaserTrackerSinglePointSTSFunc(string instrumentName = "LaserTracker")
        {
            // Collapses the outcome to two values: MP_TASK_SUCCESS, or MP_TASK_FAILED for every
            // other result of the handle call and for exceptions.
            var status = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                /// get LT instrument
                LaserTrackerHandle ltHandle = GetLTInstrument(instrumentName);

                /// check to make sure LT instrument is available
                if (ltHandle == null)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod()?.Name, "Tracker " + Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound, Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "LaserTrackerSinglePointSTSFunc", true);
                    ChangeBottomMessage("Tracker " + Resources.StatusBarGenericInstrumentNotFound, StatusBarMessage.Failed, 10000);
                    // The guard exits report completion with false themselves before returning,
                    // because a return from inside the try skips the report after the catch block.
                    MeasureProCommandManager.CommandFinished("LT STS Single Point Measurement", false);

                    // Returns MP_INSTRUMENT_NOT_FOUND for a missing handle, while the disconnected
                    // case below returns MP_INSTRUMENT_NOT_CONNECTED.
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }

                /// check to make sure LT instrument is connected.
                if (!ltHandle.IsDeviceConnected)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod()?.Name, Resources.PopUpGenericPleaseConnect + " Tracker", Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "LaserTrackerSinglePointSTSFunc", true);
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Tracker " + Resources.NotConnected, StatusBarMessage.Failed, 10000, "LaserTrackerSinglePointSTSFunc");
                    MeasureProCommandManager.CommandFinished("LT STS Single Point Measurement", false);

                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                /// perform single point measurement
                if (ltHandle.SinglePointSTSMeasurement() == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    // Only success is copied; any other code from SinglePointSTSMeasurement leaves
                    // status at MP_TASK_FAILED, so the specific failure code is not passed on.
                    status = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            // Uses the bool overload, derived from status; the guard exits have already reported
            // and returned, so this covers the measurement and exception paths.
            MeasureProCommandManager.CommandFinished("LT STS Single Point Measurement", status == MPError.ErrorCode.MP_TASK_SUCCESS);


            return status;
        }

        #endregion Singlepoint STS Measurement

        #region Start STS Dynamic data collection.

        /// <summary>
        /// Start Station Synchronized Dynamic data collection.
        /// </summary>
        /// <returns></returns>
        private MPError.ErrorCode LaserTrackerStartSTSDynamicDataFunc(string instrumentName = "LaserTracker")
        {
            // Keeps the STS dynamic collection toggle in step with the start attempt: on after
            // success, off after any guard failure or non-success result.
            var measurementStatus = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                /// get LT instrument
                var ltHandle = GetLTInstrument(instrumentName);

                /// check to make sure LT is available. 
                if (ltHandle == null)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod()?.Name, "Tracker " + Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound, Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "LaserTrackerStartSTSDynamicDataFunc", true);
                    ChangeBottomMessage("Tracker " + Resources.StatusBarGenericInstrumentNotFound, StatusBarMessage.Failed, 10000);

                    /// toggle button back to false if function did not run. 
                    MeasureProUtilities.InvokeUIAction((() =>
                    {
                        this.MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTSTSDynaCollection, LTRibbonTabGroupNames.RibbonGroupSTS, false);
                    }));

                    // In this method both the missing-handle case and the disconnected case return
                    // MP_INSTRUMENT_NOT_CONNECTED, unlike the TTL command, which returns
                    // MP_INSTRUMENT_NOT_FOUND for a missing handle.
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                /// check to make sure LT is connected. 
                if (!ltHandle.IsDeviceConnected)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod()?.Name, Resources.PopUpGenericPleaseConnect + " Tracker", Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "LaserTrackerStartSTSDynamicDataFunc", true);
                    ChangeBottomMessage("Tracker " + Resources.NotConnected, StatusBarMessage.Failed, 10000);

                    /// toggle button back to false if function did not run. 
                    MeasureProUtilities.InvokeUIAction((() =>
                    {
                        this.MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTSTSDynaCollection, LTRibbonTabGroupNames.RibbonGroupSTS, false);

                    }));

                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                /// execute STS dynamic data collection.
                measurementStatus = ltHandle.StartSTSDynamicDataCollection();
                if (measurementStatus == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    /// set toggle button to the measurement status.
                    MeasureProUtilities.InvokeUIAction((() =>
                    {
                        // Set to a fixed true after success, not to a flag read back from the
                        // handle as the TTL command does.
                        this.MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTSTSDynaCollection, LTRibbonTabGroupNames.RibbonGroupSTS, true);
                    }));
                }
                else
                {
                    MeasureProUtilities.InvokeUIAction((() =>
                    {
                        /// turn off STS dynamic measurement
                        this.MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTSTSDynaCollection, LTRibbonTabGroupNames.RibbonGroupSTS, false);
                    }));
                }

            }

            catch (Exception e)
            {
                // If StartSTSDynamicDataCollection returned success and only the ribbon update
                // threw, the success code is still returned after logging.
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }


            return measurementStatus;
        }

        #endregion Start STS Dynamic data collection.

        #region Stop STS Dynamic data collection.

        /// <summary>
        /// Stop Station Synchronized Dynamic data collection.
        /// </summary>
        /// <returns></returns>
        private MPError.ErrorCode LaserTrackerStopSTSDynamicDataFunc(string instrumentName = "LaserTracker")
        {
            // Mirror image of the start method: the same guards, but the toggle is left on when
            // the stop cannot be sent and turned off only when the stop succeeds.
            var measurementStatus = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                /// get LT instrument
                var ltHandle = GetLTInstrument(instrumentName);

                /// check to make sure LT is available. 
                if (ltHandle == null)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod()?.Name, "Tracker " + Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound, Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "LaserTrackerStopSTSDynamicDataFunc", true);
                    ChangeBottomMessage("Tracker " + Resources.StatusBarGenericInstrumentNotFound, StatusBarMessage.Failed, 10000);

                    /// toggle button back to true if function did not run correctly.
                    MeasureProUtilities.InvokeUIAction((() =>
                    {
                        // Restores the toggle to on rather than off, treating collection as still
                        // active because StopSTSDynamicDataCollection was never called.
                        this.MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTSTSDynaCollection, LTRibbonTabGroupNames.RibbonGroupSTS, true);
                    }));

                    // As in the start method, a missing handle also returns
                    // MP_INSTRUMENT_NOT_CONNECTED.
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                /// check to make sure LT is connected. 
                if (!ltHandle.IsDeviceConnected)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod()?.Name, Resources.PopUpGenericPleaseConnect + " Tracker", Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "LaserTrackerStopSTSDynamicDataFunc", true);
                    ChangeBottomMessage("Tracker " + Resources.NotConnected, StatusBarMessage.Failed, 10000);

                    /// toggle button back to true if function did not run correctly.
                    MeasureProUtilities.InvokeUIAction((() =>
                    {
                        this.MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTSTSDynaCollection, LTRibbonTabGroupNames.RibbonGroupSTS, true);
                    }));

                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                /// stop STS dynamic data collection.
                measurementStatus = ltHandle.StopSTSDynamicDataCollection();
                // There is no else branch, so a failed stop returns its error code and leaves the
                // toggle as it was.
                if (measurementStatus == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    /// set toggle button to the measurement status.
                    MeasureProUtilities.InvokeUIAction((() =>
                    {
                        this.MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTSTSDynaCollection, LTRibbonTabGroupNames.RibbonGroupSTS, false);
                    }));
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            // Gives the handle's stop result, or MP_TASK_FAILED if an exception came before the
            // stop call returned.
            return measurementStatus;
        }

        #endregion Stop STS Dynamic data collection.

        #region Start Stop Toggle for Dynamic Data collection

        /// <summary>
        /// Single entry point that picks start or stop from the tracker's current TrackerMode.
        /// STSDynamic stops collection, None starts it, and any other mode is refused without
        /// calling the tracker. For example, in mode None a successful start turns the toggle on
        /// and returns MP_TASK_SUCCESS. Called again in mode STSDynamic, a successful stop turns it
        /// off.
        /// </summary>
        private MPError.ErrorCode LaserTrackerStartStopSTSDynamicDataFunc(string instrumentName = "LaserTracker")
        {
            // In the refused-mode branch nothing assigns this, so that branch returns
            // MP_TASK_FAILED.
            var measurementStatus = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                /// get LT instrument
                var ltHandle = GetLTInstrument(instrumentName);

                /// check to make sure LT is available. 
                if (ltHandle == null)
                {
                    // The guard exits turn the toggle off, as in the start-only method, whichever
                    // direction the toggle was meant to go.
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod()?.Name, "Tracker " + Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound, Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "LaserTrackerStartStopSTSDynamicDataFunc", true);
                    ChangeBottomMessage("Tracker " + Resources.StatusBarGenericInstrumentNotFound, StatusBarMessage.Failed, 10000);

                    /// toggle button back to false if function did not run. 
                    MeasureProUtilities.InvokeUIAction((() =>
                    {
                        this.MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTSTSDynaCollection, LTRibbonTabGroupNames.RibbonGroupSTS, false);
                    }));

                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                /// check to make sure LT is connected. 
                if (!ltHandle.IsDeviceConnected)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod()?.Name, Resources.PopUpGenericPleaseConnect + " Tracker", Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "LaserTrackerStartStopSTSDynamicDataFunc", true);
                    ChangeBottomMessage("Tracker " + Resources.NotConnected, StatusBarMessage.Failed, 10000);

                    /// toggle button back to false if function did not run. 
                    MeasureProUtilities.InvokeUIAction((() =>
                    {
                        this.MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTSTSDynaCollection, LTRibbonTabGroupNames.RibbonGroupSTS, false);
                    }));

                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                /// check to make sure current mode is correct.
                if (ltHandle.TrackerMode == TrackerMode.STSDynamic)
                {
                    // Collection is already running in this mode, so the toggle press is treated
                    // as a stop request.
                    measurementStatus = ltHandle.StopSTSDynamicDataCollection();

                    // A failed stop leaves the toggle untouched, matching the stop-only method.
                    if (measurementStatus == MPError.ErrorCode.MP_TASK_SUCCESS)
                    {
                        /// set toggle button to the measurement status.
                        MeasureProUtilities.InvokeUIAction((() =>
                        {
                            this.MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTSTSDynaCollection, LTRibbonTabGroupNames.RibbonGroupSTS, false);
                        }));

                    }
                }
                else if (ltHandle.TrackerMode == TrackerMode.None)
                {
                    // The tracker is idle, so collection is started; success turns the toggle on
                    // and any other result turns it off, matching the start-only method.
                    measurementStatus = ltHandle.StartSTSDynamicDataCollection();
                    if (measurementStatus == MPError.ErrorCode.MP_TASK_SUCCESS)
                    {
                        /// set toggle button to the measurement status.
                        MeasureProUtilities.InvokeUIAction((() =>
                        {
                            this.MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTSTSDynaCollection, LTRibbonTabGroupNames.RibbonGroupSTS, true);
                        }));

                    }
                    else
                    {
                        MeasureProUtilities.InvokeUIAction((() =>
                        {
                            /// turn off STS dynamic measurement
                            this.MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTSTSDynaCollection, LTRibbonTabGroupNames.RibbonGroupSTS, false);
                        }));
                    }
                }
                else
                {
                    /// turn btn OFF since something is running already. We wont allow 2 different mode concurrent run
                    MeasureProUtilities.InvokeUIAction((() =>
                    {
                        // Another mode is active, so collection is neither started nor stopped;
                        // the toggle is turned off.
                        this.MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTSTSDynaCollection, LTRibbonTabGroupNames.RibbonGroupSTS, false);
                    }));
                    // The TrackerMode value is appended to the status bar text by its enum name,
                    // so the user sees which mode blocked the request.
                    ChangeBottomMessage("Tracker Operation Failed. Current Mode Is: " + ltHandle.TrackerMode, StatusBarMessage.Failed, 10000);
                }
            }
            catch (Exception ex)
            {
                // Logged and swallowed like the other commands; the return below then gives
                // whatever code the chosen branch had already stored.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            // Returns the handle's code from the start or stop branch, or MP_TASK_FAILED for the
            // refused mode or an exception raised before a handle call returned.
            return measurementStatus;
        }

        #endregion Start Stop Toggle for Dynamic Data collection

        #endregion Laser Tracker Measure Functions

        #region Tracker Probe commands

        #region TriggerSinglePointMeasurement

        /// <summary>
        /// Triggers a single probe point on the named tracker by calling TriggerSingleProbePoint
        /// with false. The outcome is reported to the command manager under "LT iProbe Single
        /// Start"; no ribbon button is changed.
        /// </summary>
        public MPError.ErrorCode LaserTrackerTriggerProbeSinglePointCommandFunc(string instrumentName = "LaserTracker")
        {
            var measurementStatus = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                /// get LT instrument
                var ltHandle = GetLTInstrument(instrumentName);

                /// check to make sure LT is available. 
                if (ltHandle == null)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod()?.Name, "Tracker " + Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound, Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "LaserTrackerTriggerProbeSinglePointCommandFunc", true);
                    ChangeBottomMessage("Tracker " + Resources.StatusBarGenericInstrumentNotFound, StatusBarMessage.Failed, 10000);
                    // A missing handle returns MP_INSTRUMENT_NOT_CONNECTED, the same code as a
                    // disconnected tracker.
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                /// check to make sure LT is connected. 
                if (!ltHandle.IsDeviceConnected)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod()?.Name, Resources.PopUpGenericPleaseConnect + " Tracker", Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "LaserTrackerTriggerProbeSinglePointCommandFunc", true);
                    ChangeBottomMessage("Tracker " + Resources.NotConnected, StatusBarMessage.Failed, 10000);
                    // Neither guard exit reaches the CommandFinished call after the catch block,
                    // so these paths make no completion report.
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                /// trigger single probe point execution.
                measurementStatus = ltHandle.TriggerSingleProbePoint(false);
                

            }
            catch (Exception e)
            {
                // After logging, control falls through to the completion report with
                // MP_TASK_FAILED if TriggerSingleProbePoint never returned.
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            // Uses the error-code overload, as the ixteVio command does; it covers the trigger
            // path and the exception path.
            MeasureProCommandManager.CommandFinished("LT iProbe Single Start", measurementStatus);

            return measurementStatus;
        }

        #endregion
        #endregion
    }
}
