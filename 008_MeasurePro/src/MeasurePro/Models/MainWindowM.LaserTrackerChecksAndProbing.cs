/*
 * Runs laser tracker checks, single-point measurement and probing-mode changes for the main window
 * model, with one public method per operation. Each method looks up a LaserTrackerHandle by name.
 * If the tracker is missing or disconnected, it shows a message box and a status bar message and
 * returns a distinct error code. Otherwise it calls the matching handle method and returns that
 * MPError.ErrorCode. Exceptions raised inside the try blocks are caught and logged, so the methods
 * return a code instead of throwing. Several methods report to MeasureProCommandManager and
 * refresh the tracker's SMR ribbon buttons. The stable and stop methods also end feature-scoped
 * probing on TreeModel.FeatureProbingViewModel, the same view model the StopProbing command is
 * built around.
 */
using MeasurePro.CommandManager;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using MeasurePro.Views;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Web.Http;
using Microsoft.SqlServer.Server;
using System.Reflection;
using Microsoft.Win32;
using System.Windows.Media.Media3D;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Microsoft.Office.Interop.Word;
using Unity;
using Microsoft.Win32.SafeHandles;
using MeasurePro.Properties;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows.Input;
using LadarInterfaceCSharpWrapper;
using System.Windows.Controls.Ribbon;
using System.Diagnostics;
using RobotInterface;
using MessagePack.LZ4;
using UserControl = System.Windows.Controls.UserControl;
using Window = System.Windows.Window;
using Button = System.Windows.Controls.Button;
using MessageBox = System.Windows.MessageBox;
using Task = System.Threading.Tasks.Task;
using API.Globals;
using Exception = System.Exception;

namespace MeasurePro.Models
{
    public partial class MainWindowM : WithNotification
    {
        /// <summary>
        /// Stop Probing command to cancel probing. 
        /// Being first defined in MainWindowM, changes by ProbingProcedure can affect any additional command instances.
        /// Therefore, to use per-command context, instances of StopProbingCommand should be constructed and dependency injected, as via StartProbingCommandHSA.
        /// </summary>
        private ICommand _stopProbing;
        /// <summary>
        /// Created lazily on first read and then reused, so every caller binding to StopProbing
        /// shares one StopProbingCommand built around the tree model's FeatureProbingViewModel.
        /// </summary>
        public ICommand StopProbing
        {
            get
            {
                if (_stopProbing == null)
                {
                    // TreeModel is dereferenced here only on the first read, so it must already be
                    // set before anything reads StopProbing. Later reads return the same instance
                    // without touching TreeModel again.
                    _stopProbing = new StopProbingCommand(TreeModel.FeatureProbingViewModel);
                }
                return _stopProbing;
            }
        }

        /// <summary>
        /// Runs a front sight / back sight check on the named tracker. The check runs on a
        /// background task that this method waits for, so the value returned here is the check's
        /// outcome, unless the instrument lookup or connection test fails first.
        /// </summary>
        public MPError.ErrorCode LaserTrackerFSBSCheckFunc(string instrumentName = "LaserTracker")
        {
            // MP_TASK_FAILED is the fallback result. It is returned unchanged if an exception is
            // caught before the task assigns ret.
            var ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // GetLTInstrument resolves the handle from the given name. A null result means no
                // matching tracker is available, and the method stops at the next check.
                LaserTrackerHandle ltHandle = GetLTInstrument(instrumentName);
                if (ltHandle == null)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                                            "Tracker " + Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound,
                                           Resources.PopUpMeasureProTrackerHandle);
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Tracker " + Resources.StatusBarGenericInstrumentNotFound,
                                                   StatusBarMessage.Failed, 10000);
                    // The failed attempt is reported to the command manager with false before
                    // returning. No report is made on the path that runs the check.
                    MeasureProCommandManager.CommandFinished("LaserTracker Home", false);
                    // The missing-tracker and disconnected cases return different codes,
                    // MP_INSTRUMENT_NOT_FOUND here and MP_INSTRUMENT_NOT_CONNECTED below, so
                    // callers can tell them apart.
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }
                // This runs only after the null check above, since IsDeviceConnected is read from
                // the handle itself.
                if (!ltHandle.IsDeviceConnected)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                                           Resources.PopUpGenericPleaseConnect + " Tracker",
                                           Resources.PopUpMeasureProTrackerHandle);
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Tracker " + Resources.NotConnected, StatusBarMessage.Failed, 10000);
                    MeasureProCommandManager.CommandFinished("LaserTracker Home", false);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }
                // The loading animation is shown just before the blocking wait, so it is visible
                // for the duration of the check.
                Views.LoadingAnimationModel.Instance.ShowAnimation();
                MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Performing Front Sight Back Sight Check", StatusBarMessage.Information, 20000, "LaserTrackerFSBSCheckFunc");
                // The task assigns FSBSCheck's result to ret, which this method returns once the
                // task has finished.
                var PerFSBSCheck = new Task(() => { ret = ltHandle.FSBSCheck(); });

                // Start schedules the task on the thread pool, and Wait blocks until the check is
                // done, so an exception thrown inside FSBSCheck reaches the catch block below.
                PerFSBSCheck.Start();
                // Because of this Wait, the call is effectively synchronous for its caller, who
                // cannot continue until FSBSCheck returns.
                PerFSBSCheck.Wait();
            }
            catch (Exception ex)
            {
                // An exception thrown inside the task reaches here wrapped in an
                // AggregateException by Task.Wait. The logged message and stack trace are
                // therefore the wrapper's, not those of the exception FSBSCheck threw.
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            // Returns FSBSCheck's code on the normal path, or MP_TASK_FAILED if an exception was
            // caught first.
            return ret;
        }

        /// <summary>
        /// Runs the tracker's quick verification check synchronously on the calling thread and
        /// returns its error code. As with the wireless setup, a started check is reported
        /// finished here, as nothing else reports it to the command manager.
        /// </summary>
        public MPError.ErrorCode LaserTrackerQVCFunc(string instrumentName = "LaserTracker")
        {
            var ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                LaserTrackerHandle ltHandle = GetLTInstrument(instrumentName);
                if (ltHandle == null)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                                            "Tracker " + Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound,
                                           Resources.PopUpMeasureProTrackerHandle);
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Tracker " + Resources.StatusBarGenericInstrumentNotFound,
                                                   StatusBarMessage.Failed, 10000);
                    // Unlike the front sight / back sight check, the lookup failures here return
                    // without calling CommandFinished.
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }
                if (!ltHandle.IsDeviceConnected)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                                           Resources.PopUpGenericPleaseConnect + " Tracker",
                                           Resources.PopUpMeasureProTrackerHandle);
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Tracker " + Resources.NotConnected, StatusBarMessage.Failed, 10000);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }
                // QVC's code becomes the result directly. MP_TASK_FAILED remains only if QVC or an
                // earlier step throws.
                ret = ltHandle.QVC();
                // Only MP_TASK_STARTED is reported, and it is reported as true. MP_TASK_SUCCESS or
                // any failure code is returned without a command manager report.
                if (ret == MPError.ErrorCode.MP_TASK_STARTED)
                {
                    MeasureProCommandManager.CommandFinished("LT QVC", true);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return ret;
        }

        /// <summary>
        /// Runs the tracker's wireless setup synchronously with the same lookup and connection
        /// checks. The window has closed when the handle returns, so a started setup is reported
        /// finished here.
        /// </summary>
        public MPError.ErrorCode LaserTrackerWirelessConfigFunc(string instrumentName = "LaserTracker")
        {
            var ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                LaserTrackerHandle ltHandle = GetLTInstrument(instrumentName);
                if (ltHandle == null)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                                            "Tracker " + Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound,
                                           Resources.PopUpMeasureProTrackerHandle);
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Tracker " + Resources.StatusBarGenericInstrumentNotFound,
                                                   StatusBarMessage.Failed, 10000);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }
                if (!ltHandle.IsDeviceConnected)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                                           Resources.PopUpGenericPleaseConnect + " Tracker",
                                           Resources.PopUpMeasureProTrackerHandle);
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Tracker " + Resources.NotConnected, StatusBarMessage.Failed, 10000);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }
                // The handle's method of the same name does the setup work, and its error code is
                // returned unchanged.
                ret = ltHandle.LaserTrackerWirelessConfigFunc();
                // Only MP_TASK_STARTED leads to a report. Any other returned code reaches the
                // caller without one.
                if (ret == MPError.ErrorCode.MP_TASK_STARTED)
                {
                    MeasureProCommandManager.CommandFinished("LT Wireless Configuration", true);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return ret;
        }

        /// <summary>
        /// Takes one point measurement through the handle and always reports the result under "LT
        /// Get Single Point Measurement". groupName defaults to an empty string and is passed to
        /// SinglePointMeasurement unchanged.
        /// </summary>
        public MPError.ErrorCode LaserTrackerGetSinglePointMeasurement(string instrumentName = "LaserTracker", string groupName = "")
        {
            var ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                LaserTrackerHandle ltHandle = GetLTInstrument(instrumentName);
                if (ltHandle == null)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                                            "Tracker " + Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound,
                                           Resources.PopUpMeasureProTrackerHandle);
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Tracker " + Resources.StatusBarGenericInstrumentNotFound,
                                                   StatusBarMessage.Failed, 10000);
                    // This early exit reports false itself and then returns, skipping the
                    // CommandFinished call at the end. Each path therefore reports exactly once.
                    MeasureProCommandManager.CommandFinished("LT Get Single Point Measurement", false);

                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }
                if (!ltHandle.IsDeviceConnected)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                                           Resources.PopUpGenericPleaseConnect + " Tracker",
                                           Resources.PopUpMeasureProTrackerHandle);
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Tracker " + Resources.NotConnected, StatusBarMessage.Failed, 10000);
                    MeasureProCommandManager.CommandFinished("LT Get Single Point Measurement", false);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }
                
                // The handle decides what an empty or unknown groupName means. This method does
                // not check the value.
                ret = ltHandle.SinglePointMeasurement(groupName);
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            // Reached after success, after failure codes from the handle, and after a caught
            // exception. In the exception case the overload taking an error code receives
            // MP_TASK_FAILED, unless SinglePointMeasurement had already returned.
            MeasureProCommandManager.CommandFinished("LT Get Single Point Measurement", ret);
            return ret;
        }

        /// <summary>
        /// Switches the tracker to temporal probing through the handle. On success it refreshes the
        /// temporal-probing ribbon button for the same tracker, then reports the result under "iLT
        /// Start Temporal Probing".
        /// </summary>
        public MPError.ErrorCode LaserTrackerTemporalProbingFunc(string instrumentName = "LaserTracker")
        {
            var ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                LaserTrackerHandle ltHandle = GetLTInstrument(instrumentName);
                if (ltHandle == null)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                                            "Tracker " + Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound,
                                           Resources.PopUpMeasureProTrackerHandle);
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Tracker " + Resources.StatusBarGenericInstrumentNotFound,
                                                   StatusBarMessage.Failed, 10000);
                    MeasureProCommandManager.CommandFinished("LaserTracker Home", false);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }
                if (!ltHandle.IsDeviceConnected)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                                           Resources.PopUpGenericPleaseConnect + " Tracker",
                                           Resources.PopUpMeasureProTrackerHandle);
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Tracker " + Resources.NotConnected, StatusBarMessage.Failed, 10000);
                    MeasureProCommandManager.CommandFinished("LaserTracker Home", false);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }
                // TemporalProbing's code is the method's result. MP_TASK_FAILED stays only if
                // something in the try block throws first.
                ret = ltHandle.TemporalProbing();                
                
                // Only MP_TASK_SUCCESS refreshes the ribbon. MP_TASK_STARTED and every failure
                // code leave the buttons as they are.
                if (ret == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        // The last argument is null because this plain button is passed no state.
                        // The stable-point toggle below, by contrast, is passed a bool.
                        MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonButtonLTSMRTemporalProbing, LTRibbonTabGroupNames.RibbonGroupSMR, null);
                    });
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            // Early exits have already reported and returned, so only the normal and exception
            // paths reach this report. Both pass ret.
            MeasureProCommandManager.CommandFinished("iLT Start Temporal Probing", ret);
            return ret;
        }

        /// <summary>
        /// Switches the tracker to spatial probing through the handle, following the same steps as
        /// the temporal method. It refreshes the spatial-probing button on success and reports ret
        /// at the end.
        /// </summary>
        public MPError.ErrorCode LaserTrackerSpatialProbingFunc(string instrumentName = "LaserTracker")
        {
            var ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                LaserTrackerHandle ltHandle = GetLTInstrument(instrumentName);
                if (ltHandle == null)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                                            "Tracker " + Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound,
                                           Resources.PopUpMeasureProTrackerHandle);
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Tracker " + Resources.StatusBarGenericInstrumentNotFound,
                                                   StatusBarMessage.Failed, 10000);
                    MeasureProCommandManager.CommandFinished("LaserTracker Home", false);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }
                if (!ltHandle.IsDeviceConnected)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                                           Resources.PopUpGenericPleaseConnect + " Tracker",
                                           Resources.PopUpMeasureProTrackerHandle);
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Tracker " + Resources.NotConnected, StatusBarMessage.Failed, 10000);
                    MeasureProCommandManager.CommandFinished("LaserTracker Home", false);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }
                // The result of the handle's spatial probing call decides whether the ribbon is
                // refreshed below.
                ret = ltHandle.SpacialProbing();                
                
                // As in temporal probing, MP_TASK_STARTED is not treated as success for the ribbon
                // update.
                if (ret == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonButtonLTSMRSpatialProbing, LTRibbonTabGroupNames.RibbonGroupSMR, null);
                    });
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            // Reports ret for the normal and exception paths. The early exits have reported false
            // and returned before reaching this line.
            MeasureProCommandManager.CommandFinished("iLT Start Spacial Probing", ret);
            return ret;
        }

        /// <summary>
        /// Runs the handle's stable-point probing and mirrors its StablePointCollection flag onto
        /// the SMR stable-point toggle button. When collection is off, it also ends any
        /// feature-scoped probing that is under way.
        /// </summary>
        public MPError.ErrorCode LaserTrackerStableProbingFunc(string instrumentName = "LaserTracker")
        {
            var ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                LaserTrackerHandle ltHandle = GetLTInstrument(instrumentName);
                if (ltHandle == null)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                                            "Tracker " + Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound,
                                           Resources.PopUpMeasureProTrackerHandle);
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Tracker " + Resources.StatusBarGenericInstrumentNotFound,
                                                   StatusBarMessage.Failed, 10000);
                    MeasureProCommandManager.CommandFinished("LaserTracker Home", false);
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        // Each failed lookup forces the toggle off, so the button does not appear
                        // on when no tracker could be used.
                        MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTSMRStablePoint, LTRibbonTabGroupNames.RibbonGroupSMR, new object[] { false });
                    });
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }
                if (!ltHandle.IsDeviceConnected)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                                           Resources.PopUpGenericPleaseConnect + " Tracker",
                                           Resources.PopUpMeasureProTrackerHandle);
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Tracker " + Resources.NotConnected, StatusBarMessage.Failed, 10000);
                    MeasureProCommandManager.CommandFinished("LaserTracker Home", false);
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTSMRStablePoint, LTRibbonTabGroupNames.RibbonGroupSMR, new object[] { false });
                    });
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }
                // The handle's StablePointCollection flag is read after this call. It reflects
                // whatever state StablePointsProbing left behind.
                ret = ltHandle.StablePointsProbing();                
                
                // Unlike temporal and spatial probing, both MP_TASK_STARTED and MP_TASK_SUCCESS
                // count as success here.
                if (ret == MPError.ErrorCode.MP_TASK_STARTED || ret == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    // Feature probing is ended only when both conditions hold. For example, if
                    // collection is still on afterwards, or no feature probing has begun, nothing
                    // is ended.
                    if (!ltHandle.StablePointCollection && (TreeModel.FeatureProbingViewModel.ProbingBegun))
                    {
                        // EndProbing is called directly on the current thread, not through
                        // InvokeUIAction like the ribbon update.
                        TreeModel.FeatureProbingViewModel.EndProbing();
                    }
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        // The lambda reads ltHandle.StablePointCollection when it runs, not when
                        // it is created. The toggle therefore shows the flag's value at that
                        // moment.
                        MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTSMRStablePoint, LTRibbonTabGroupNames.RibbonGroupSMR, new object[] { ltHandle.StablePointCollection });
                    });
                }
                else
                {
                    // Any other code, including MP_TASK_FAILED, forces the toggle off.
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTSMRStablePoint, LTRibbonTabGroupNames.RibbonGroupSMR, new object[] { false });
                    });
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

            // Reports ret for the normal and exception paths. If StablePointsProbing threw, the
            // toggle was not updated and ret is MP_TASK_FAILED.
            MeasureProCommandManager.CommandFinished("iLT Start Stable Probing", ret);
            return ret;
        }

        /// <summary>
        /// Stops tracker probing and leaves feature-scoped probing. It defaults to "LaserTracker1"
        /// and looks the tracker up through GetActiveLaserTracker, whereas the other methods use
        /// GetLTInstrument with "LaserTracker".
        /// </summary>
        public MPError.ErrorCode LaserTrackerStopProbingFunc(string instrumentName = "LaserTracker1")
        {
            var ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // A null result from GetActiveLaserTracker is handled with the same message,
                // status text and MP_INSTRUMENT_NOT_FOUND code as the other lookups.
                LaserTrackerHandle ltHandle = GetActiveLaserTracker(instrumentName);
                if (ltHandle == null)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                                            "Tracker " + Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound,
                                           Resources.PopUpMeasureProTrackerHandle);
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Tracker " + Resources.StatusBarGenericInstrumentNotFound,
                                                   StatusBarMessage.Failed, 10000);
                    MeasureProCommandManager.CommandFinished("LaserTracker Home", false);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }
                if (!ltHandle.IsDeviceConnected)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                                           Resources.PopUpGenericPleaseConnect + " Tracker",
                                           Resources.PopUpMeasureProTrackerHandle);
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Tracker " + Resources.NotConnected, StatusBarMessage.Failed, 10000);
                    MeasureProCommandManager.CommandFinished("LaserTracker Home", false);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }
                // The stop result controls only the ribbon refresh below. It does not control
                // whether feature probing is ended.
                ret = ltHandle.StopProbing();
                

                // Runs whatever StopProbing returned, so feature probing is left even when the
                // tracker reports a failure code. It is skipped only if an exception jumps to the
                // catch first.
                if (TreeModel.FeatureProbingViewModel.ProbingBegun)
                {
                    //Upon performing Stop, check if we are in probing mode (Feature scoped) and exit
                    TreeModel.FeatureProbingViewModel.EndProbing();
                }

                // The stop button is refreshed only on MP_TASK_SUCCESS. On other codes the ribbon
                // is left as it was, even though feature probing may have been ended above.
                if (ret == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        // Passes null for the button state, as the temporal and spatial buttons
                        // do.
                        MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonButtonLTStopProbing, LTRibbonTabGroupNames.RibbonGroupSMR, null);
                    });
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            // Every path that gets past the early exits reports ret here once, including the
            // exception path with MP_TASK_FAILED.
            MeasureProCommandManager.CommandFinished("iLT Start Stable Probing", ret);
            return ret;
        }        
    }
}
