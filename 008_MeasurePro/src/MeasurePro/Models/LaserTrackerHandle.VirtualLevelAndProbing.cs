using API.Globals;
using api_csharp.lt;
using MeasurePro.CommandManager;
using MeasurePro.Dialogues;
using MeasurePro.Hoops;
using MeasurePro.Models.Instruments;
using MeasurePro.Properties;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace MeasurePro.Models
{
    public partial class LaserTrackerHandle : Instrument
    {
        #region public

        /// <summary>
        /// Returns MP_TASK_SUCCESS when a stored matrix was applied and MP_TASK_STARTED when a new
        /// leveling run began on the device, which callers await through FinishedEvent. Returns
        /// MP_LT_NOT_CONNECTED or MP_INSTR_SDK_FAILED on those failures, and MP_TASK_FAILED for any
        /// exception.
        /// </summary>
        public MPError.ErrorCode VirtualLevel(bool applyLevel)
        {
            try
            {
                // Live query of the device. A lost connection also clears the cached
                // IsDeviceConnected flag, which the other methods here test instead of querying
                // the device.
                if (!trackerInterface.IsDeviceConnected())
                {
                    IsDeviceConnected = false;
                    return MPError.ErrorCode.MP_LT_NOT_CONNECTED;
                }

                // Stored matrices are kept per tracker under HKEY_CURRENT_USER, with the device
                // serial number as the last part of the key path.
                String rregKey = "SOFTWARE\\API Metrology\\VirtualLevel\\" + LTDevice.serial_number;
                ErrorType ret = ErrorType.ET_FAILED;
                RegistryKey key = Registry.CurrentUser.OpenSubKey(rregKey, true);
                // A stored matrix is used only when the key exists, has values, VL splits on
                // commas into exactly nine parts and applyLevel is true. In every other case
                // control falls through to start a fresh level, e.g. a stored "1,0,0,0,1,0" gives
                // six parts and triggers a new run.
                if (key is not null && key.ValueCount > 0)
                {
                    var vllist = key.GetValue("VL").ToString().Split(',');
                    key.Close();
                    if (vllist.Length == 9)
                    {
                        if (applyLevel)
                        {
                            Single[] virtual_level_frame = new Single[9];
                            for (var n = 0; n < 9; n++)
                            {
                                // Convert.ToSingle uses the invariant culture, so a stored value
                                // that is not a valid number can throw and end in the catch as
                                // MP_TASK_FAILED.
                                virtual_level_frame[n] = Convert.ToSingle(vllist[n], CultureInfo.InvariantCulture);
                            }
                            LogError.logger.Info("virtual_level_frame: " + virtual_level_frame?.ToString());
                            // Applying a stored matrix finishes within this call, so this path
                            // returns MP_TASK_SUCCESS and never shows the loading animation.
                            ret = trackerInterface.SetVirtualLevelMatrix(virtual_level_frame);
                            if (ret != ErrorType.ET_NONE)
                            {
                                LogError.logger.Info("SDK Returned: " + ret.ToString());
                                SetInstrumentErrorMessageForScript(ret);
                                return MPError.ErrorCode.MP_INSTR_SDK_FAILED;
                            }
                            return MPError.ErrorCode.MP_TASK_SUCCESS;
                        }                
                    }
                }
                // Starts a leveling run on the device. A result other than ET_NONE is shown to the
                // user together with the SDK's own error text and is also stored for scripts.
                ret = trackerInterface.VirtualLevel();
                if (ret != ErrorType.ET_NONE)
                {
                    trackerInterface.GetErrorMessage(ret, out String errorString);

                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                        Resources.PopUpVirtualLevelOperationFailedWithError + ": " + ret.ToString() + "\n" + errorString, Resources.PopUpMeasureProTrackerHandle,
                        MessageBoxButton.OK, MessageBoxImage.Error, false, "VirtualLevel");

                    SetInstrumentErrorMessageForScript(ret);

                    return MPError.ErrorCode.MP_INSTR_SDK_FAILED;
                }

                LogError.logger.Info("SDK Returned: " + ret.ToString());

                // ET_NONE here only means the run began, so the loading animation is shown and
                // MP_TASK_STARTED tells callers to wait for completion.
                LoadingAnimationModel.Instance.ShowAnimation(true);

                return MPError.ErrorCode.MP_TASK_STARTED;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return MPError.ErrorCode.MP_TASK_FAILED;
            }
        }

        /// <summary>
        /// Expresses the level matrix as a plane: a plane through the origin with normal +Z is
        /// rotated about its own centre by the 3x3 matrix. With identity rows
        /// {1,0,0},{0,1,0},{0,0,1} the plane stays horizontal. Returns null when the tracker is not
        /// connected, leveling or the matrix read fails, or an exception occurs.
        /// </summary>
        public async Task<Plane3d> CreatePlaneFromVirtualLevel()
        {
            try
            {
                // Called without an argument, so both outcomes are handled below: an immediate
                // MP_TASK_SUCCESS and a started run (MP_TASK_STARTED) that must be awaited.
                var ret = VirtualLevel();

                if (MPError.ErrorCode.MP_TASK_SUCCESS == ret)
                {
                    // The list has capacity 9 but starts empty. GetVirtualLevelMatrix has to fill
                    // all nine entries, otherwise the indexing below throws and the catch makes
                    // the method return null.
                    List<float> virtual_level_matrix = new List<float>(9);
                    if (trackerInterface.GetVirtualLevelMatrix(virtual_level_matrix) == ErrorType.ET_NONE)
                    {
                        Plane3d planeInstance = new API.Globals.Plane3d(new Point3D(), new SpatialVector3d(0, 0, 1));
                        // Values are read row-major: elements 0–2 form the first row, 3–5 the
                        // second and 6–8 the third.
                        planeInstance = planeInstance.Rotate(new Rotation(new API.Globals.Matrix3d(new Double[,] { { virtual_level_matrix[0], virtual_level_matrix[1], virtual_level_matrix[2] },
                                                                                            { virtual_level_matrix[3], virtual_level_matrix[4], virtual_level_matrix[5] },
                                                                                            { virtual_level_matrix[6], virtual_level_matrix[7], virtual_level_matrix[8] } })),
                                                    planeInstance.Center);

                        return planeInstance;
                    }
                }
                else if (MPError.ErrorCode.MP_TASK_STARTED == ret)
                {
                    // A fresh TaskCompletionSource replaces the shared FinishedEvent before
                    // awaiting. Whatever signals the end of the run must complete this instance;
                    // completing an earlier one would leave this await pending.
                    FinishedEvent = new TaskCompletionSource<bool>();
                    await FinishedEvent.Task;
                    // Once the await returns, the task has completed, so this check holds whenever
                    // the await does not throw.
                    if (FinishedEvent.Task.IsCompleted)
                    {
                        List<float> virtual_level_matrix = new List<float>(9);
                        if (trackerInterface.GetVirtualLevelMatrix(virtual_level_matrix) == ErrorType.ET_NONE)
                        {
                            Plane3d planeInstance = new API.Globals.Plane3d(new Point3D(), new SpatialVector3d(0, 0, 1));
                            planeInstance = planeInstance.Rotate(new Rotation(new API.Globals.Matrix3d(new Double[,] { { virtual_level_matrix[0], virtual_level_matrix[1], virtual_level_matrix[2] },
                                                                                            { virtual_level_matrix[3], virtual_level_matrix[4], virtual_level_matrix[5] },
                                                                                            { virtual_level_matrix[6], virtual_level_matrix[7], virtual_level_matrix[8] } })),
                                                    planeInstance.Center);

                            return planeInstance;
                        }
                    }
                }
                else if (MPError.ErrorCode.MP_LT_NOT_CONNECTED == ret)
                {
                    // A missing connection is the only failure reported to the user here; other
                    // failures just return null after logging.
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                        Resources.PopUpPleaseConnectDeviceToPerformThisOperation, Resources.PopUpMeasureProConstructFrameHandle,
                        MessageBoxButton.OK, MessageBoxImage.Asterisk, false, "CreatePlaneFromVirtualLevel");
                }

            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Like the overload above, this waits on FinishedEvent only when VirtualLevel reports that
        /// a level was started, and resumes once something completes FinishedEvent.
        /// </summary>
        public async Task<Plane3d> CreatePlaneFromVirtualLevel(bool applyLevel)
        {
            try
            {
                // Only the MP_TASK_STARTED outcome builds a plane. MP_TASK_SUCCESS, which
                // VirtualLevel returns when applyLevel applies a stored matrix, matches neither
                // branch, so the method returns null.
                var ret = VirtualLevel(applyLevel);

                if (MPError.ErrorCode.MP_TASK_STARTED == ret)
                {
                    FinishedEvent = new TaskCompletionSource<bool>();
                    await FinishedEvent.Task;
                }

                // The same condition is tested again so the matrix is read only after the awaited
                // run has finished.
                if (MPError.ErrorCode.MP_TASK_STARTED == ret)
                {
                    List<float> virtual_level_matrix = new List<float>(9);
                    if (trackerInterface.GetVirtualLevelMatrix(virtual_level_matrix) == ErrorType.ET_NONE)
                    {
                        Plane3d planeInstance = new API.Globals.Plane3d(new Point3D(), new SpatialVector3d(0, 0, 1));
                        planeInstance = planeInstance.Rotate(new Rotation(new API.Globals.Matrix3d(new Double[,] { { virtual_level_matrix[0], virtual_level_matrix[1], virtual_level_matrix[2] },
                                                                                            { virtual_level_matrix[3], virtual_level_matrix[4], virtual_level_matrix[5] },
                                                                                            { virtual_level_matrix[6], virtual_level_matrix[7], virtual_level_matrix[8] } })),
                                                    planeInstance.Center);

                        return planeInstance;
                    }
                }
                else if (MPError.ErrorCode.MP_LT_NOT_CONNECTED == ret)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                        Resources.PopUpPleaseConnectDeviceToPerformThisOperation, Resources.PopUpMeasureProConstructFrameHandle,
                        MessageBoxButton.OK, MessageBoxImage.Asterisk, false, "CreatePlaneFromVirtualLevel");
                }

            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return null;

        }

        /// <summary>
        /// Passes the SDK answer through unchanged; an exception is logged and read as not locked.
        /// </summary>
        public bool IsBeamLockedOnAcc()
        {
            try
            {
                return trackerInterface.IsBeamLockedOnAcc();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Opens the SDK control window after two connection checks. A null trackerInterface or a
        /// cleared cached flag returns MP_INSTR_SDK_FAILED without touching the device. A failed
        /// live check clears the flag and returns MP_LT_NOT_CONNECTED.
        /// </summary>
        public MPError.ErrorCode StartIxteVio()
        {
            ErrorType sdkret;
            try
            {
                if (trackerInterface is null || !IsDeviceConnected)
                {
                    LogError.logger.Warn("Laser Tracker Not Connected");
                    return MPError.ErrorCode.MP_INSTR_SDK_FAILED;
                }

                if (!trackerInterface.IsDeviceConnected())
                {
                    IsDeviceConnected = false;
                    return MPError.ErrorCode.MP_LT_NOT_CONNECTED;
                }

                // Preset to ET_FAILED so that, if the UI action does not assign it, the call is
                // reported as failed. The SDK call runs inside InvokeUIAction, so the window is
                // opened from the UI dispatcher at Background priority.
                sdkret = ErrorType.ET_FAILED;
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    sdkret = trackerInterface.OpenIxtevioControlWindow();
                }, true, DispatcherPriority.Background);

                if (sdkret != ErrorType.ET_NONE)
                {
                    trackerInterface.GetErrorMessage(sdkret, out String errorString);

                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                        Resources.GenericOperationFailedWithError + ": " + sdkret.ToString() + "\n" + errorString, Resources.PopUpMeasureProTrackerHandle,
                        MessageBoxButton.OK, MessageBoxImage.Error, false, "StartIxteVio");

                    return MPError.ErrorCode.MP_TASK_FAILED;
                }

                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return MPError.ErrorCode.MP_TASK_FAILED;
            }
        }

        /// <summary>
        /// Only the cached IsDeviceConnected flag is checked, not the live connection.
        /// CameraSingleSearchEnableOrDisable changes only after the SDK accepts the request, so it
        /// keeps its previous value on failure.
        /// </summary>
        public MPError.ErrorCode SingleSMRCameraSearch(bool EnableOrDisable)
        {
            try
            {
                if (!IsDeviceConnected)
                {
                    return MPError.ErrorCode.MP_LT_NOT_CONNECTED;
                }

                var ret = trackerInterface.EnableCameraSearch(EnableOrDisable);
                if (ret != ErrorType.ET_NONE)
                {
                    LogError.logger.Warn("SDK Returned: " + ret.ToString());

                    SetInstrumentErrorMessageForScript(ret);

                    return MPError.ErrorCode.MP_INSTR_SDK_FAILED;
                }
                else
                {
                    CameraSingleSearchEnableOrDisable = EnableOrDisable;
                    return MPError.ErrorCode.MP_TASK_SUCCESS;
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);

                MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                        Resources.PopUpSMRDataCollectionFailedWithError + ": " + e.Message, Resources.PopUpMeasureProTrackerHandle,
                        MessageBoxButton.OK, MessageBoxImage.Error, false, "SingleSMRCameraSearch");

                return MPError.ErrorCode.MP_TASK_FAILED;
            }
        }

        /// <summary>
        /// Takes one averaged point using the MeasurementAverageTime setting. The point goes into
        /// the tree as a measured point only when its RMS is below PointDeviationThreshold;
        /// otherwise the method returns MP_INSTR_RMS_ERROR.
        /// </summary>
        public MPError.ErrorCode SinglePointMeasurement(string groupName = "")
        {
            try
            {
                if (!IsDeviceConnected)
                {
                    return MPError.ErrorCode.MP_LT_NOT_CONNECTED;
                }

                Vector3 coordinateInMountingFrame = new Vector3();
                float rms = 0;

                // coordinateInMountingFrame and rms are filled by the SDK through ref; their
                // initial values matter only if the call fails, and then they are not used.
                var ret = trackerInterface.GetSinglePointMeasurement(LaserTrackerViewModel.TrackerSettings.MeasurementAverageTime, ref coordinateInMountingFrame, ref rms);
                if (ret != ErrorType.ET_NONE)
                {
                    LogError.logger.Warn("SDK Returned: " + ret.ToString());

                    SetInstrumentErrorMessageForScript(ret);

                    trackerInterface.GetErrorMessage(ret, out String errorString);

                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                        Resources.GenericOperationFailedWithError + ": " + ret.ToString() + "\n" + errorString, Resources.PopUpMeasureProTrackerHandle,
                        MessageBoxButton.OK, MessageBoxImage.Error, false, "SinglePointMeasurement");

                    return MPError.ErrorCode.MP_INSTR_SDK_FAILED;
                }
                else
                {
                    // The comparison is strict: with a threshold of 0.05, an RMS of exactly 0.05
                    // is rejected and the failure sound plays.
                    if (Convert.ToDouble(rms) < LaserTrackerViewModel.PointDeviationThreshold)
                    {
                        PlaySound(API.Globals.PlaySound.DataCollectionSuccess);
                        Point3D coordinateInInstrumentFrame = new Point3D(coordinateInMountingFrame.x, coordinateInMountingFrame.y, coordinateInMountingFrame.z);
                        Vector3f normal = new Vector3f(0f, 0f, 0f);
                        uint smrSize = LaserTrackerViewModel.SMRSize;
                        // Offsets are millimetre values of the inch sizes in the neighbouring
                        // comments, e.g. 0.75 × 25.4 = 19.05. Any SMRSize other than 1 or 2,
                        // including 0, keeps 19.05.
                        float SMROffset = 19.05f;      // 3/4 inch for type 0       
                        
                        if (smrSize == 1)
                        {
                            SMROffset = 11.1125f;      // 7/16 inch for type 1
                        }
                        else if (smrSize == 2)
                        {
                            SMROffset = 6.35f;         // 1/4 inch for type 2
                        }
                        PointFeature point = new PointFeature(new FeatureDetails("SMR " + Resources.Point, API.Globals.FeatureType.Point, FeatureNominalType.Measured),
                                                                                coordinateInInstrumentFrame);
                        point.FeatureProperties.UpdateRadialOffset(SMROffset);

                        point.DeviceUsed = InstrumentType.LaserTracker;
                        point.InstrumentName = DisplayName;

                        // A non-empty group is created in the tree through a UI action before the
                        // point is inserted. An empty name skips creation, and the point keeps an
                        // empty group name.
                        if (!String.IsNullOrEmpty(groupName))
                        {
                            MeasureProUtilities.InvokeUIAction(() =>
                            {
                                MainWinM.TreeModel.TreeViewModel.AddAPointGroup(groupName, FeatureNominalType.Measured, true, true);
                            }, true, DispatcherPriority.Normal);
                        }

                        point.PointGroupNameInTree = groupName;
                        // The normal stored is the zero vector built above; nothing in this method
                        // measures a direction.
                        point.UpdateNormal(new SpatialVector3d(normal));

                        // The instrument's CoordinateFrame and DisplayName go into the tree
                        // together with the point.
                        MainWinM.TreeModel.InsertPointFromInstrument(point, CoordinateFrame, DisplayName, true);

                        LogError.logger.Info("Get Single Point:  " + coordinateInInstrumentFrame);

                        return MPError.ErrorCode.MP_TASK_SUCCESS;
                    }
                    else
                    {
                        PlaySound(API.Globals.PlaySound.DataCollectionFailed);
                        LogError.logger.Warn("Get Single Point RMS: " + rms +  ", MP Threshold: " + LaserTrackerViewModel.PointDeviationThreshold);

                        // Among this method's exits, only the rejected-RMS path reports the "LT
                        // Get Single Point Measurement" command through CommandFinished.
                        MeasureProCommandManager.CommandFinished("LT Get Single Point Measurement", false);

                        return MPError.ErrorCode.MP_INSTR_RMS_ERROR;
                    }
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                        Resources.PopUpSMRDataCollectionFailedWithError + ": " + e.Message, Resources.PopUpMeasureProTrackerHandle,
                        MessageBoxButton.OK, MessageBoxImage.Error, false, "SinglePointMeasurement");
                return MPError.ErrorCode.MP_TASK_FAILED;
            }
        }

        /// <summary>
        /// Ends any running dynamic measurement and resets the shared scan state so the next
        /// probing run starts from zero. The progress dialog is closed first, even when
        /// disconnected. When disconnected, it reports the two "Stop" commands and returns without
        /// clearing state. Otherwise, including after an exception, it reports the two "Start"
        /// commands with its result.
        /// </summary>
        public MPError.ErrorCode StopProbing()
        {
            MPError.ErrorCode commandRet = MPError.ErrorCode.MP_TASK_FAILED;
            ErrorType ret;
            try
            {
                ret = ErrorType.ET_FAILED;

                if (DataCollectionPogressDialog != null)
                {
                    MeasureProUtilities.InvokeUIAction(() => {

                        DataCollectionPogressDialog.Close();
                        DataCollectionPogressDialog = null;

                    }, true, DispatcherPriority.Normal);
                }

                if (!IsDeviceConnected)
                {
                    commandRet = MPError.ErrorCode.MP_LT_NOT_CONNECTED;
                    MeasureProCommandManager.CommandFinished("LT Stop SMR Stable Points", commandRet);
                    MeasureProCommandManager.CommandFinished("LT Stop SMR Probing", commandRet);
                    return commandRet;
                }

                // The SDK result is only logged. A failed stop still resets all state and returns
                // MP_TASK_SUCCESS.
                ret = trackerInterface.StopMeasurement();
                LogError.logger.Warn("StopMeasurement SDK Returned: " + ret.ToString());

                // Results go to the script handle before the fields holding them are cleared. A
                // scan stores the current point-cloud tree name once; a stable-point run stores
                // each collected point name under "Point".
                if (IsScanning)
                {
                    MainWinM.ScriptHandle.StoreVariable("Pointcloud", treeCurrentInternalName);
                }
                else if (StablePointCollection && PointsCollected != null)
                {
                    foreach (String s in PointsCollected)
                    {
                        MainWinM.ScriptHandle.StoreVariable("Point", s);
                    }
                }

                // After the names above are read, every flag, counter, buffer and mode returns to
                // its idle value, and the view-update timer used while scanning is stopped.
                PointsCollected = null;
                StablePointCollection = false;
                IsScanning = false;
                
                MainWinM.PointCloudCountVisibility = Visibility.Hidden;
                MainWinM.PointCloudCount = "";
                treeCurrentInternalName = "";
                ActivePointGroup = "";
                scanIndex = 0;

                IsDynamicMeasurementOn = false;
                
                MovingWindowIndex = 0;

                StableDCXBuffer.Clear();
                StableDCYBuffer.Clear();
                StableDCZBuffer.Clear();

                VisualizeUtilities.StopTimerForViewUpdateWhileScanning();

                DROInformation.Mode = TrackerMode.None;
                TrackerMode = TrackerMode.None;

                commandRet = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                commandRet = MPError.ErrorCode.MP_TASK_FAILED;
            }

            MeasureProCommandManager.CommandFinished("LT Start SMR Stable Points", commandRet);
            MeasureProCommandManager.CommandFinished("LT Start SMR Probing", commandRet);
            return commandRet;
        }

        /// <summary>
        /// Starts temporal SMR probing. It resets through StopProbing, waits for a valid
        /// measurement behind a cancellable dialog, and starts the SDK's temporal dynamic
        /// measurement with the DynSMRProbingTemporal setting feeding MeasurementUpdateCallBack. It
        /// then runs ScanDataThread on a new task. Every exit reports "LT Start SMR Probing"
        /// through CommandFinished.
        /// </summary>
        public MPError.ErrorCode TemporalProbing()
        {
            MPError.ErrorCode commandRet = MPError.ErrorCode.MP_TASK_FAILED;
            ErrorType ret;
            try
            {
                ret = ErrorType.ET_FAILED;

                if (!IsDeviceConnected)
                {
                    commandRet = MPError.ErrorCode.MP_LT_NOT_CONNECTED;
                    MeasureProCommandManager.CommandFinished("LT Start SMR Probing", commandRet);
                    return commandRet;
                }

                // Clearing state first stops counters and buffers from an earlier run from
                // carrying into this one.
                StopProbing();

                // The wait below is skipped when the tracker already reports a valid measurement.
                trackerInterface.GetRealTimeData(out RealTimeInfo realTimeInfo);
                if (!realTimeInfo.is_measurement_valid)
                {
                    ProgressDialog waitProgressDialog = null;

                    MeasureProUtilities.InvokeUIAction(() => {

                        waitProgressDialog = new ProgressDialog(MainWinM.MainWin, Resources.DialogueWaitingForSMRToLockON,
                            Resources.DialogueSMRStabilityProgressDialog, true, true);
                        waitProgressDialog.Show();

                    }, true, DispatcherPriority.Normal);

                    trackerInterface.GetRealTimeData(out realTimeInfo);

                    // Polls every 5 ms on the calling thread until the measurement is valid or the
                    // user presses Cancel. There is no timeout, so the dialog is the only way out
                    // if the beam never locks.
                    while (!realTimeInfo.is_measurement_valid && !waitProgressDialog.IsCancelledClicked)
                    {
                        trackerInterface.GetRealTimeData(out realTimeInfo);
                        Thread.Sleep(5);
                    }

                    MeasureProUtilities.InvokeUIAction(() => {

                        waitProgressDialog.Close();

                    }, true, DispatcherPriority.Normal);

                    // Cancelling returns MP_USER_CANCELLED_THE_OPERATION before any SDK
                    // measurement starts, so no scan state has been set.
                    if (waitProgressDialog.IsCancelledClicked)
                    {
                        commandRet = MPError.ErrorCode.MP_USER_CANCELLED_THE_OPERATION;
                        MeasureProCommandManager.CommandFinished("LT Start SMR Probing", commandRet);
                        return commandRet;
                    }
                }

                ret = trackerInterface.StartTemporalDynamicMeasurement(LaserTrackerViewModel.TrackerSettings.DynSMRProbingTemporal, MeasurementUpdateCallBack);
                if (ret != ErrorType.ET_NONE)
                {
                    LogError.logger.Warn("SDK Returned: " + ret.ToString());

                    SetInstrumentErrorMessageForScript(ret);

                    commandRet = MPError.ErrorCode.MP_INSTR_SDK_FAILED;

                    MeasureProCommandManager.CommandFinished("LT Start SMR Probing", commandRet);

                    return MPError.ErrorCode.MP_INSTR_SDK_FAILED;
                }

                // The visible count and counters are reset only after the SDK start succeeds.
                // IsScanning is set before the task starts, and StopProbing later tests it to
                // decide what to store.
                MainWinM.PointCloudCountVisibility = Visibility.Visible;
                MainWinM.PointCloudCount = "0";

                TotalPointCloudCount = 0;
                IsScanning = true;
                scanIndex = 0;

                // The task is created, started and kept in ScanDataUpdateTask; this method does
                // not wait for it.
                ScanDataUpdateTask = new Task(() =>
                {
                    ScanDataThread();
                });
                ScanDataUpdateTask.Start();

                // Both the DRO display mode and the handle's own mode switch to SMRTemporal;
                // StopProbing sets both back to None.
                DROInformation.Mode = TrackerMode.SMRTemporal;
                TrackerMode = TrackerMode.SMRTemporal;

                commandRet = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                commandRet = MPError.ErrorCode.MP_TASK_FAILED;
            }

            MeasureProCommandManager.CommandFinished("LT Start SMR Probing", commandRet);
            return commandRet;
        }

        /// <summary>
        /// Follows the same sequence as TemporalProbing but starts spatial dynamic measurement with
        /// the DynSMRProbingSpatial setting and reports "LT Start SMR Spatial Probing". On an SDK
        /// failure it also shows the SDK error text to the user.
        /// </summary>
        public MPError.ErrorCode SpacialProbing()
        {
            MPError.ErrorCode commandRet = MPError.ErrorCode.MP_TASK_FAILED;
            ErrorType ret;
            try
            {
                ret = ErrorType.ET_FAILED;

                if (!IsDeviceConnected)
                {
                    commandRet = MPError.ErrorCode.MP_LT_NOT_CONNECTED;
                    MeasureProCommandManager.CommandFinished("LT Start SMR Spatial Probing", commandRet);
                    return commandRet;
                }

                // StopProbing reports its own completion under the non-spatial "Start" command
                // names, separately from the spatial name used here.
                StopProbing();

                trackerInterface.GetRealTimeData(out RealTimeInfo realTimeInfo);
                if (!realTimeInfo.is_measurement_valid)
                {
                    ProgressDialog waitProgressDialog = null;

                    MeasureProUtilities.InvokeUIAction(() => {

                        waitProgressDialog = new ProgressDialog(MainWinM.MainWin, Resources.DialogueWaitingForSMRToLockON,
                            Resources.DialogueSMRStabilityProgressDialog, true, true);
                        waitProgressDialog.Show();

                    }, true, DispatcherPriority.Normal);

                    trackerInterface.GetRealTimeData(out realTimeInfo);

                    // Same 5 ms polling as in TemporalProbing, ended only by a valid measurement
                    // or by Cancel.
                    while (!realTimeInfo.is_measurement_valid && !waitProgressDialog.IsCancelledClicked)
                    {
                        trackerInterface.GetRealTimeData(out realTimeInfo);
                        Thread.Sleep(5);
                    }

                    MeasureProUtilities.InvokeUIAction(() => {

                        waitProgressDialog.Close();

                    }, true, DispatcherPriority.Normal);

                    if (waitProgressDialog.IsCancelledClicked)
                    {
                        commandRet = MPError.ErrorCode.MP_USER_CANCELLED_THE_OPERATION;
                        MeasureProCommandManager.CommandFinished("LT Start SMR Spatial Probing", commandRet);
                        return commandRet;
                    }
                }

                ret = trackerInterface.StartSpatialDynamicMeasurement(LaserTrackerViewModel.TrackerSettings.DynSMRProbingSpatial, MeasurementUpdateCallBack);
                if (ret != ErrorType.ET_NONE)
                {
                    LogError.logger.Warn("SDK Returned: " + ret.ToString());

                    SetInstrumentErrorMessageForScript(ret);

                    commandRet = MPError.ErrorCode.MP_INSTR_SDK_FAILED;

                    MeasureProCommandManager.CommandFinished("LT Start SMR Spatial Probing", commandRet);

                    trackerInterface.GetErrorMessage(ret, out String errorString);

                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                        Resources.GenericOperationFailedWithError + ": " + ret.ToString() + "\n" + errorString, Resources.PopUpMeasureProTrackerHandle,
                        MessageBoxButton.OK, MessageBoxImage.Error, false, "SpacialProbing");

                    return MPError.ErrorCode.MP_INSTR_SDK_FAILED;
                }

                // As in TemporalProbing, counters reset and IsScanning is set only after the SDK
                // start succeeds.
                MainWinM.PointCloudCountVisibility = Visibility.Visible;
                MainWinM.PointCloudCount = "0";

                TotalPointCloudCount = 0;
                IsScanning = true;
                scanIndex = 0;

                ScanDataUpdateTask = new Task(() =>
                {
                    ScanDataThread();
                });
                ScanDataUpdateTask.Start();

                // Both modes switch to SMRSpatial; StopProbing sets both back to None.
                DROInformation.Mode = TrackerMode.SMRSpatial;
                TrackerMode = TrackerMode.SMRSpatial;

                commandRet = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                commandRet = MPError.ErrorCode.MP_TASK_FAILED;
            }

            MeasureProCommandManager.CommandFinished("LT Start SMR Spatial Probing", commandRet);
            return commandRet;
        }

        #endregion public
    }
}
