/*
 * Drives a laser tracker through its SDK interface for stable-point probing, multi-target
 * measurement, real-time position reads, pointing the beam at coordinates, instrument checks and
 * stopping measurements. Many public methods check the connection, call one SDK operation and map
 * its ErrorType onto an MPError code, logging, passing the error to scripting and showing a
 * message box on failure. Stable-point probing is a toggle held in StablePointCollection: one call
 * starts SDK measurement, a progress dialog, a data task and a UI-update task, and the next call
 * stops it. Multi-target measurement and the front/back sight check block on wait handles this
 * code does not set itself, with 60-second timeouts. Calls that open SDK windows are routed onto
 * the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading.Tasks;
using API.Globals;
using api_csharp.lt;
using MeasurePro.CommandManager;
using MeasurePro.Models.Instruments;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System.Threading;
using System.Collections.ObjectModel;
using MeasurePro.Dialogues;
using System.Windows;
using MeasurePro.Properties;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using MeasurePro.ViewModels;
using System.Windows.Threading;
using Microsoft.Win32;
using MeasurePro.Views;

namespace MeasurePro.Models
{
    public partial class LaserTrackerHandle : Instrument
    {
        /// <summary>
        /// Exposing probing and scanning functionality.
        /// </summary>
        #region [Probing and Scanning]
        public MPError.ErrorCode StablePointsProbing()
        {
            // Starts as failure so that only a start that gets through every step reports
            // MP_TASK_STARTED.
            MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                //Probing and Scanning
                ErrorType sdkret = ErrorType.NO_ERROR;
                // Even when nothing can start, the command manager is told the command finished,
                // so a waiting caller is not left hanging.
                if (IsDeviceConnected == false)
                {
                    errorCode = MPError.ErrorCode.MP_LT_NOT_CONNECTED;
                    MeasureProCommandManager.CommandFinished("LT Start SMR Stable Points", errorCode);
                    return errorCode;
                }

                // The same entry point works as a toggle: while collection is running, this call
                // stops it through StopProbing, clears the flag and returns StopProbing's result
                // instead of starting again.
                if (StablePointCollection == true)
                {
                    // If Stable Point Measurement is ON, STOP MEASUREMENT
                    errorCode = StopProbing();
                    StablePointCollection = false;
                    MeasureProCommandManager.CommandFinished("LT Start SMR Stable Points", errorCode);
                    return errorCode;
                }

                //Start Stable Measurement
                StablePointDataCollectionCriteria StablePointCollectionDict = new StablePointDataCollectionCriteria();
                // The stable-criteria values are read from tracker settings on every start, so
                // changed settings take effect the next time collection starts: the window size
                // sets the distance buffer, and separate thresholds apply to the moving and stable
                // states.
                StablePointCollectionDict.distance_buffer_size = LaserTrackerViewModel.TrackerSettings.StableWindowSize;
                StablePointCollectionDict.distance_error_moving = LaserTrackerViewModel.TrackerSettings.MovingCriteria;
                StablePointCollectionDict.distance_error_stable = LaserTrackerViewModel.TrackerSettings.StableCriteria;
                // The SDK delivers readings to MeasurementUpdateCallBack using the averaging time
                // from settings. No local state changes before this call succeeds, so a refused
                // start leaves StablePointCollection false.
                sdkret = trackerInterface.StartStablePointMeasurement(LaserTrackerViewModel.TrackerSettings.MeasurementAverageTime, MeasurementUpdateCallBack, null, StablePointCollectionDict);

                // On refusal the error is logged, handed to scripting, the command is finished,
                // and the SDK's own message text is appended to the box shown to the user.
                if (sdkret != ErrorType.NO_ERROR)
                {
                    LogError.logger.Warn("SDK Returned: " + sdkret.ToString());
                    SetInstrumentErrorMessageForScript(sdkret);
                    errorCode = MPError.ErrorCode.MP_INSTR_SDK_FAILED;
                    MeasureProCommandManager.CommandFinished("LT Start SMR Stable Points", errorCode);
                    trackerInterface.GetErrorMessage(sdkret, out string errorMessage);
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.GenericOperationFailedWithError + ": " + sdkret.ToString() + "\n" + errorMessage, Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, nameof(StablePointsProbing), true);
                    return errorCode;
                }

                //This is Needed to Fix the Data Processing Code
                StablePointCollection = true;
                // The flag is set only after the SDK accepted the start, and the collected list is
                // replaced with an empty one so points from an earlier run are not counted in this
                // one.
                PointsCollected = [];

                //Close Existing Progress Dialog if Open
                if (DataCollectionPogressDialog != null)
                {
                    // An earlier dialog is closed and cleared on the UI thread before a new one is
                    // made, because WPF windows may only be touched from the thread that owns
                    // them.
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        DataCollectionPogressDialog.Close();
                        DataCollectionPogressDialog = null;
                    });
                }

                // Launch Progress Dialog
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    // The dialog's stop action is wired to StopStablePointProbing, giving the user
                    // a way out of collection from the dialog; its third button is relabelled
                    // "Finish".
                    DataCollectionPogressDialog = new ProgressDialog(MainWinM.MainWin, MeasurePro.Properties.Resources.DialogueWaitingForMove, MeasurePro.Properties.Resources.DialogueStableDataCollection,
                        true, true, StopStablePointProbing);
                    DataCollectionPogressDialog.UpdateText(StableCriteriaPopUpText.WaitingForMove);
                    DataCollectionPogressDialog.UpdateUIElemenNames("", "", "Finish");
                    DataCollectionPogressDialog.Show();
                });

                //Start Data Thread
                ScanDataUpdateTask = new(() => { ScanDataThread(); });
                // ScanDataThread runs on a thread-pool task kept in ScanDataUpdateTask; the SDK
                // start above must already have succeeded before this task begins.
                ScanDataUpdateTask.Start();

                //Start UI Update Process
                var StableDataCollectionUIUpdater = new Task(() => { StableDataCollectionUIUpdateThread(); });
                // The UI-update task is not stored in any field, so nothing here can wait on it or
                // observe its exceptions.
                StableDataCollectionUIUpdater.Start();

                //Add Point Group for stable points
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    // The new group is created on the UI thread and stored as ActivePointGroup, so
                    // stable points from this run have a group of their own.
                    ActivePointGroup = MainWinM.TreeModel.TreeViewModel.AddAPointGroup("Stable Point Group", FeatureNominalType.Measured, false);
                }, false);

                //Measuring
                DROInformation.Mode = TrackerMode.SMRStablePoint;
                // MP_TASK_STARTED means collection is now running, not that it has finished; the
                // DRO mode set just before marks the stable-point mode for readers of
                // DROInformation.
                errorCode = MPError.ErrorCode.MP_TASK_STARTED;

                // The point counter is made visible and reset to "0" for the new run.
                MainWinM.PointCloudCountVisibility = Visibility.Visible;
                MainWinM.PointCloudCount = "0";
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                // The catch only logs and reports failure; it does not close the dialog or stop
                // the tasks if they were already started when the exception occurred.
                errorCode = MPError.ErrorCode.MP_TASK_FAILED;
            }
            // The normal start path and the exception path finish the command here; every early
            // return above has already finished it.
            MeasureProCommandManager.CommandFinished("LT Start SMR Stable Points", errorCode);
            return errorCode;
        }

        /// <summary>
        /// Starts multi-target measurement and blocks the calling thread until
        /// MultiSMRDataCollectionCompletedEvent is signalled or 60 seconds pass, so it should not
        /// be called on the UI thread if that thread is needed for the signal.
        /// </summary>
        public MPError.ErrorCode CollectixteVioMultiSMRMeasurement()
        {
            try
            {
                if (IsDeviceConnected == false)
                {
                    return MPError.ErrorCode.MP_LT_NOT_CONNECTED;
                }

                //Multi SMR Mode ON - START
                ErrorType sdkret = trackerInterface.StartMultiSmrMeasurement(LaserTrackerViewModel.TrackerSettings.MeasurementAverageTime, MeasurementUpdateMultiSMRCallBackFunc,
                                                                            null);
                // An SDK refusal is logged, passed to scripting and shown with the SDK's message
                // text; no wait happens in that case.
                if (sdkret != ErrorType.NO_ERROR)
                {
                    LogError.logger.Warn("SDK Returned: " + sdkret.ToString());
                    SetInstrumentErrorMessageForScript(sdkret);
                    trackerInterface.GetErrorMessage(sdkret, out string errorMessage);
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.GenericOperationFailedWithError + ": " + sdkret.ToString() + "\n" + errorMessage,
                        Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, nameof(CollectixteVioMultiSMRMeasurement), true);
                    return MPError.ErrorCode.MP_INSTR_SDK_FAILED;
                }

                //Wait for Measurement to Finish
                if (MultiSMRDataCollectionCompletedEvent.WaitOne(60000) == false)
                {
                    // WaitOne(60000) waits up to 60 seconds; a false result means the completion
                    // event was not set in time and is reported as a timeout, and the SDK
                    // measurement is not stopped here.
                    return MPError.ErrorCode.MP_TASK_TIMEOUT;
                }

                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                // Unlike the timeout path, an exception also shows a message box to the user.
                MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpSMRDataCollectionFailedWithError + ": " + ex.Message,
                    Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, nameof(CollectixteVioMultiSMRMeasurement), true);
                return MPError.ErrorCode.MP_TASK_FAILED;
            }
        }
        #endregion

        /// <summary>
        /// Handling Real Time Data
        /// </summary>
        #region [Realtime Data]
        public bool GetRealTimeXYZ(out PointFeature point, bool applyOffset = false)
        {
            // point stays null on every false return, so callers can test either the result or the
            // point.
            point = null;
            bool RetStat = false;
            try
            {
                RealTimeInfo data;
                var ret = trackerInterface.GetRealTimeData(out data);
                if (ret == ErrorType.NO_ERROR)
                {
                    // Readings taken in VCI_MODE are not used as points; the method returns false
                    // with point still null.
                    if (data.operation_mode == OperationMode.VCI_MODE)
                    {
                        //Not a valid point need to wait for Measurement 
                        return false;
                    }

                    // The raw tracker coordinates are transformed by the inverse of
                    // CoordinateFrame before any probe handling.
                    point = new PointFeature(data.x, data.y, data.z);
                    point.ConvertToCoord(CoordinateFrame.GetInverse4d());

                    // When the probe reports lock-on, the beam point is discarded and replaced by
                    // the probe tip position with pitch, yaw and roll, transformed the same way,
                    // and its radial offset comes from half the stylus diameter.
                    if (data.vp2_info.is_locked_on == true)
                    {
                        point = new PointFeature(data.vp2_info.tip_position.x,
                            data.vp2_info.tip_position.y,
                            data.vp2_info.tip_position.z,
                            data.vp2_info.pitch,
                            data.vp2_info.yaw,
                            data.vp2_info.roll);
                        point.ConvertToCoord(CoordinateFrame.GetInverse4d());
                        point.FeatureProperties.UpdateRadialOffset(ProbeStylusDetails.diameter / 2);
                    }
                    else if ((IsBeamLockedOnAcc() == false) && (data.sts_info.is_sts_data_available == false))
                    {
                        //Beam is Locked on but we have cam estimate only so STS data is not available
                        //Choose diameter based on settings in MP
                        //HardCoded at SMR 1.5 inch for Stable Point Collection
                        uint PointDiameterSize = LaserTrackerViewModel.SMRSize;
                        // The fallback diameter is picked by SMRSize: 1 gives 11.1125, 2 gives
                        // 6.35, and any other value, including 0, keeps 19.05.
                        float DiameterInMM = 19.05f;
                        if (PointDiameterSize == 1)
                        {
                            DiameterInMM = 11.1125f;
                        }
                        else if (PointDiameterSize == 2)
                        {
                            DiameterInMM = 6.35f;
                        }
                        point.FeatureProperties.UpdateRadialOffset(DiameterInMM);
                    }
                    // True whenever the SDK read succeeded outside VCI mode, whichever offset
                    // branch applied; when neither branch applies, the point carries no radial
                    // offset from this method.
                    RetStat = true;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return RetStat;
        }

        public TrackerDRO GetDRO()
        {
            TrackerDRO DRO = null;
            try
            {
                // Returns whatever DROInformation holds at the moment of the call; the result is
                // null only if reading it throws.
                DRO = this.DROInformation;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return (DRO);
        }
        #endregion

        /// <summary>
        /// Tracker Specific Functions like QVC, VirtualLevel, and FSBS
        /// </summary>
        #region [Laser Tracker Specific Functions]
        public bool CheckVirtualLevelPersistence()
        {
            bool RetStat = false;
            try
            {
                // Each tracker has its own key under the current user's hive, built from the
                // connected device's serial number.
                string subkey = @"SOFTWARE\API Metrology\VirtualLevel\" + LTDevice.serial_number;
                RegistryKey key = Registry.CurrentUser.OpenSubKey(subkey, true);
                if (key != null)
                {
                    //Check to ensure array has all 9 values needed in VL component
                    string[] arrData = key.GetValue("VL").ToString().Split(',');
                    key.Close();
                    // Only the field count is checked: nine comma-separated entries count as
                    // persisted, while eight or ten return false. The entries themselves are not
                    // parsed.
                    if (arrData.Length == 9)
                    {
                        return (true);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return (RetStat);
        }

        public MPError.ErrorCode FSBSCheck()
        {
            try
            {
                // Asks the SDK directly instead of trusting the cached flag, and clears the cached
                // flag when the tracker is gone.
                if (trackerInterface.IsDeviceConnected() == false)
                {
                    IsDeviceConnected = false;
                    // The failure exits hide the loading animation here; on success
                    // FSBSCheckDisplayResult hides it.
                    LoadingAnimationModel.Instance.HideAnimation();
                    return MPError.ErrorCode.MP_LT_NOT_CONNECTED;
                }

                // Reset before the check starts, so a signal left over from an earlier run cannot
                // satisfy the wait below.
                FSBSCallBackReceived.Reset();

                //Call FSBS Check
                ErrorType ret = trackerInterface.PerformFrontsightBacksightCheck();
                if (ret != ErrorType.NO_ERROR)
                {
                    trackerInterface.GetErrorMessage(ret, out string errorMessage);
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.GenericOperationFailedWithError + ": " + ret.ToString() + "\n" + errorMessage,
                        Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, nameof(FSBSCheck), true);
                    LogError.logger.Warn("SDK Returned: " + ret.ToString());
                    SetInstrumentErrorMessageForScript(ret);
                    LoadingAnimationModel.Instance.HideAnimation();
                    return MPError.ErrorCode.MP_INSTR_SDK_FAILED;
                }

                //Check if Callback function was Called to see if FSBS was Sucessful
                if (FSBSCallBackReceived.WaitOne(60000)) // 60 sec timeout
                {
                    // Results are fetched only once the callback has signalled. MP_TASK_SUCCESS is
                    // returned even if fetching them then fails, since FSBSCheckDisplayResult
                    // reports nothing back.
                    FSBSCheckDisplayResult();
                }
                else
                {
                    LoadingAnimationModel.Instance.HideAnimation();
                    return MPError.ErrorCode.MP_TASK_TIMEOUT;
                }

                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                LoadingAnimationModel.Instance.HideAnimation();
                return MPError.ErrorCode.MP_TASK_FAILED;
            }
        }

        private void FSBSCheckDisplayResult()
        {
            try
            {
                Single diffAz = 0;
                Single diffEl = 0;
                bool isWithinTolerance = false;

                // The three values are filled by reference: the azimuth and elevation differences
                // and whether they are within tolerance. Their zero and false starting values
                // remain if the call fails.
                ErrorType ret = trackerInterface.GetFrontsightBacksightResults(ref diffAz, ref diffEl, ref isWithinTolerance);
                LogError.logger.Info("SDK Returned: " + ret.ToString());
                // The animation is hidden before the status is checked, so it goes away on both
                // outcomes.
                LoadingAnimationModel.Instance.HideAnimation();
                if (ret == ErrorType.NO_ERROR)
                {
                    // The message is built and shown on the UI thread, with the raw values in
                    // default formatting.
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        string popupMessage = string.Format("Az Diff: {0}\nEl Diff: {1}\nValues Within Tolerance: {2}\n", diffAz, diffEl, isWithinTolerance);
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, popupMessage,
                            Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Information, false, nameof(FSBSCheckDisplayResult));
                    });
                }
                else
                {
                    // On SDK failure nothing is shown to the user; only the scripting error
                    // message is set.
                    SetInstrumentErrorMessageForScript(ret);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }


        /// <summary>
        /// Quick View Camera Fpr checking Tracker Targeting
        /// </summary>
        public MPError.ErrorCode QVC()
        {
            try
            {
                // Same direct connection check as FSBSCheck, updating the cached flag when
                // disconnected.
                if (trackerInterface.IsDeviceConnected() == false)
                {
                    IsDeviceConnected = false;
                    return MPError.ErrorCode.MP_LT_NOT_CONNECTED;
                }
                ErrorType ret = ErrorType.NO_ERROR;

                // ret is read right after this call, so the code relies on InvokeUIAction having
                // run the action by the time it returns.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    //OpenQvcCalibrationWindow Should be called on UI Thread
                    ret = trackerInterface.OpenQvcCalibrationWindow();
                }, true, DispatcherPriority.Background);

                if (ret != ErrorType.NO_ERROR)
                {
                    trackerInterface.GetErrorMessage(ret, out string errorMessage); MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.GenericOperationFailedWithError + ": " + ret.ToString() + "\n" + errorMessage,
                        Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, nameof(QVC), true);
                    LogError.logger.Warn("SDK Returned: " + ret.ToString());
                    SetInstrumentErrorMessageForScript(ret);
                    return MPError.ErrorCode.MP_INSTR_SDK_FAILED;
                }

                // MP_TASK_STARTED only reports that the window was opened; nothing done in it is
                // reported back.
                return MPError.ErrorCode.MP_TASK_STARTED;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return MPError.ErrorCode.MP_TASK_FAILED;
            }
        }

        /// <summary>
        /// Point To XYZ
        /// </summary>
        public MPError.ErrorCode PointTo(Point3D PointTo, RPW angles = null)
        {
            // This failure value is also what a disconnected tracker returns, with nothing logged
            // in that case.
            MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (IsDeviceConnected == true)
                {
                    //Single SMR Camera Search Off unless enabled in settings
                    if (LaserTrackerViewModel.TrackerSettings.LTTurnOnCameraSearchIfSMRNotFoundAfterPointTo == false)
                    {
                        // Camera search is switched off before moving unless the setting allows
                        // it; when the setting is on, search is left as it was, not switched on
                        // here.
                        SingleSMRCameraSearch(false);
                    }

                    ErrorType ret = ErrorType.NO_ERROR;
                    // Coordinates are cast to Single to fill the SDK vector, and are passed as
                    // given with no CoordinateFrame transform.
                    Vector3 conv = new()
                    {
                        x = (Single)PointTo.X,
                        y = (Single)PointTo.Y,
                        z = (Single)PointTo.Z
                    };

                    // A successful call is reported as MP_TASK_STARTED, not as a finished move; an
                    // SDK refusal is only logged and leaves MP_TASK_FAILED.
                    ret = trackerInterface.PointToCartesian(conv);

                    if (ret != ErrorType.NO_ERROR)
                    {
                        LogError.logger.Warn("PointToFunc SDK Returned: " + ret.ToString());
                    }
                    else
                    {
                        errorCode = MPError.ErrorCode.MP_TASK_STARTED;
                    }
                    return errorCode;
                }
                return errorCode;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return errorCode;
            }
        }

        /// <summary>
        /// Same steps as the Point3D overload, with the coordinates taken from a PointFeature
        /// instead.
        /// </summary>
        public MPError.ErrorCode PointTo(PointFeature Point)
        {
            MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (IsDeviceConnected == true)
                {
                    //Single SMR Camera Search Off unless enabled in settings
                    if (LaserTrackerViewModel.TrackerSettings.LTTurnOnCameraSearchIfSMRNotFoundAfterPointTo == false)
                    {
                        SingleSMRCameraSearch(false);
                    }

                    ErrorType ret = ErrorType.NO_ERROR;
                    Vector3 conv = new()
                    {
                        x = (Single)Point.X,
                        y = (Single)Point.Y,
                        z = (Single)Point.Z
                    };

                    ret = trackerInterface.PointToCartesian(conv);

                    if (ret != ErrorType.NO_ERROR)
                    {
                        LogError.logger.Warn("PointToFunc SDK Returned: " + ret.ToString());
                    }
                    else
                    {
                        errorCode = MPError.ErrorCode.MP_TASK_STARTED;
                    }
                    return errorCode;
                }
                return errorCode;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return errorCode;
            }
        }


        /// <summary>
        /// Single Point Measurement at each point of the list
        /// </summary>
        public MPError.ErrorCode StartBatchSinglePointMeasurement(List<Point3D> points)
        {
            // Stays failure when the tracker is disconnected or an exception is thrown, including
            // a null list.
            MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (IsDeviceConnected == true)
                {
                    foreach (Point3D point in points)
                    {
                        // PointTo(point) resolves to the Point3D overload, and measurement is
                        // requested only when pointing was accepted.
                        if (PointTo(point) == MPError.ErrorCode.MP_TASK_STARTED)
                        {
                            // A point that fails either step is logged and skipped, and the loop
                            // moves on to the next one.
                            if (SinglePointMeasurement("") != MPError.ErrorCode.MP_TASK_STARTED)
                            {
                                LogError.logger.Warn("SinglePointMeasurement Failed. Moving on! Point " + point);
                            }
                        }
                        else
                        {
                            LogError.logger.Warn("PointTo Failed. Moving on! Point " + point);
                        }
                    }
                    // Success once the loop ends, even if every point failed; an empty list also
                    // returns success.
                    errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return errorCode;
        }

        public MPError.ErrorCode LaserTrackerWirelessConfigFunc()
        {
            try
            {
                // Same direct connection check as QVC, clearing the cached flag when disconnected.
                if (trackerInterface.IsDeviceConnected() == false)
                {
                    IsDeviceConnected = false;
                    return MPError.ErrorCode.MP_LT_NOT_CONNECTED;
                }
                ErrorType ret = ErrorType.NO_ERROR;

                // ret is read right after, so this relies on the window-opening action having run
                // when InvokeUIAction returns.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    //OpenWirelessConfigurationWindow Should be called on UI Thread
                    ret = trackerInterface.OpenWirelessConfigurationWindow();
                }, true, DispatcherPriority.Background);

                if (ret != ErrorType.NO_ERROR)
                {
                    trackerInterface.GetErrorMessage(ret, out string errorMessage);
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.GenericOperationFailedWithError + ": " + ret.ToString() + "\n" + errorMessage,
                        Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, nameof(LaserTrackerWirelessConfigFunc), true);
                    LogError.logger.Warn("SDK Returned: " + ret.ToString());
                    SetInstrumentErrorMessageForScript(ret);
                    return MPError.ErrorCode.MP_INSTR_SDK_FAILED;
                }

                // Reports only that the configuration window was opened, not what was changed in
                // it.
                return MPError.ErrorCode.MP_TASK_STARTED;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return MPError.ErrorCode.MP_TASK_FAILED;
            }
        }
        #endregion

        #region [Laser Scan Specific Functionality]
        public MPError.ErrorCode StopAllOngoingMeasurements()
        {
            // Failed when the tracker is not connected or a call throws. Otherwise it is success
            // unless the SDK refuses one of the stops.
            MPError.ErrorCode RetStat = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (IsDeviceConnected == true)
                {
                    ErrorType sdkret;
                    // Starts as success once connected and is lowered to MP_INSTR_SDK_FAILED by
                    // any refused stop.
                    RetStat = MPError.ErrorCode.MP_TASK_SUCCESS;
                    //Turn Off Tracker OPS
                    //Stop TTL
                    sdkret = trackerInterface.StopTTLMeasurement();
                    // Each stop is attempted in turn whatever the earlier ones returned, and every
                    // refusal is logged under its own call name.
                    if (sdkret != ErrorType.NO_ERROR)
                    {
                        LogError.logger.Warn("StopTTLMeasurement Returned: " + sdkret.ToString());
                        RetStat = MPError.ErrorCode.MP_INSTR_SDK_FAILED;
                    }
                    //Stop Scanning if Enabled
                    sdkret = trackerInterface.StopIscan3dScanning();
                    if (sdkret != ErrorType.NO_ERROR)
                    {
                        LogError.logger.Warn("StopIscan3dScanning Returned: " + sdkret.ToString());
                        RetStat = MPError.ErrorCode.MP_INSTR_SDK_FAILED;
                    }
                    //Stop Probing if Enabled
                    sdkret = trackerInterface.StopMeasurement();
                    if (sdkret != ErrorType.NO_ERROR)
                    {
                        LogError.logger.Warn("StopMeasurement Returned: " + sdkret.ToString());
                        RetStat = MPError.ErrorCode.MP_INSTR_SDK_FAILED;
                    }
                }
                else
                {
                    // A disconnected tracker keeps MP_TASK_FAILED and no stop is sent.
                    LogError.logger.Warn("Device Not Connected");
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                RetStat = MPError.ErrorCode.MP_TASK_FAILED;
            }
            return RetStat;
        }
        #endregion
    }
}
