/*
 * Handles task-completion reports from the laser radar SDK and runs the periodic timers that poll
 * the device for live data. TaskCallBackHandle takes a TaskResult and branches on its task mode.
 * Depending on the mode, it updates state flags, shows an error box with the SDK's text for the
 * error code, and stores the code for scripts through SetInstrumentErrorMessageForScript. It then
 * signals whatever waits on that task: a reset event, a LadarTaskUpdateEvent or
 * ToolBallScanCompleteEvent listener, or MeasureProCommandManager.CommandFinished. A successful
 * connect starts the real-time, weather-station and connection-check timers, and
 * DisplayRealTimeData fills the shared realTimeStruct whose timestamp
 * TimerForConnectionCheck_Elapsed compares between ticks. Every handler here catches and logs its
 * own exceptions instead of letting them escape.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Timers;
using LadarInterfaceCSharpWrapper;
using API.Globals;
using MeasurePro.CommandManager;
using MeasurePro.Models.Instruments;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;
using Microsoft.CSharp.RuntimeBinder;

namespace MeasurePro.Models
{
    #region LADAR
    public partial class LADARHandle : Instrument
    {
        #region CallBack Methods

        /// <summary>
        /// Each TaskResult is handled by at most one branch, chosen by its task mode, and a mode
        /// with no branch is only logged. Branches that pair a result flag with a reset event
        /// assign the flag before calling Set, so the thread blocked on that event reads this
        /// report's outcome when it wakes.
        /// </summary>
        private void TaskCallBackHandle(TaskResult task_result_)
        {
            try
            {
                // Every report is logged before any branch runs, including reports for modes that
                // no branch handles, so the log always holds the task number, success flag and raw
                // error code.
                StringBuilder debugMsg = new StringBuilder($"Task Update: Task Number: {task_result_.task}," +
                    $"Success: {task_result_.success},Error Code: {task_result_.error_code}");
                LogError.logger.Info(debugMsg.ToString());
                
                if (task_result_.task == TaskMode.TaskMode_Connect)
                {

                    // These args carry the connect outcome and are raised at the end of this
                    // branch for both success and failure, after the reset event has been set.
                    LDTaskUpdateArgs ld_event_args_ = new LDTaskUpdateArgs(task_result_.success, DisplayName);
                    // Capacity buffer for the SDK's error text. It is only filled on the failure
                    // path, and MAX_ERRORSTRING_LENGTH sets how many characters the SDK may write.
                    StringBuilder error_string = new StringBuilder(MAX_ERRORSTRING_LENGTH);

                    if (task_result_.success)
                    {
                        // The device is marked connected before the timers start, because
                        // DisplayRealTimeData and the connection check skip all their work while
                        // IsDeviceConnected is false.
                        IsDeviceConnected = true;
                        CurrentLRMode = InstrumentServoMode.Servo;

                        // System.Timers.Timer raises Elapsed on a thread-pool thread every
                        // Constants.RealTimeDisplayTimerTickValue milliseconds. That is why
                        // DisplayRealTimeData sends its view-model update through InvokeUIAction
                        // instead of touching the view model directly.
                        timerForRealTimeDisplay = new System.Timers.Timer();
                        timerForRealTimeDisplay.Elapsed += new ElapsedEventHandler(this.DisplayRealTimeData);
                        timerForRealTimeDisplay.Interval = Constants.RealTimeDisplayTimerTickValue;
                        timerForRealTimeDisplay.Enabled = true;
                        timerForRealTimeDisplay.Start();

                        // The weather station is polled by a second timer on its own interval. Its
                        // handler checks only that laserRadarDevice exists, not IsDeviceConnected.
                        timerForRealTimeDisplayForWeatherStation = new System.Timers.Timer();
                        timerForRealTimeDisplayForWeatherStation.Elapsed += new ElapsedEventHandler(this.DisplayRealTimeDataWeatherStation);
                        timerForRealTimeDisplayForWeatherStation.Interval = Constants.LDWeatherStationRealTimeDisplayTimerTickValue;
                        timerForRealTimeDisplayForWeatherStation.Enabled = true;
                        timerForRealTimeDisplayForWeatherStation.Start();

                        // Any earlier connection-check timer is stopped and its handler detached
                        // before it is replaced, so a reconnect does not leave the old timer
                        // firing alongside the new one. Removing with a new delegate works because
                        // delegates to the same method on the same instance compare equal.
                        if (timerForConnectionCheck != null)
                        {
                            timerForConnectionCheck.Stop();
                            timerForConnectionCheck.Elapsed -= new ElapsedEventHandler(TimerForConnectionCheck_Elapsed);
                            timerForConnectionCheck = null;
                        }
                        timerForConnectionCheck = new System.Timers.Timer();
                        timerForConnectionCheck.Elapsed += new ElapsedEventHandler(TimerForConnectionCheck_Elapsed);
                        timerForConnectionCheck.Interval = Constants.ConnectionStatusCheckTimerTickValue;
                        timerForConnectionCheck.Enabled = true;
                        timerForConnectionCheck.Start();

                        // A zero return from GetDeviceInformation means the structure was filled.
                        // Any other code is stored for scripts, and the serial number and firmware
                        // versions keep whatever values they already held.
                        LadarInterfaceCSharpWrapper.DeviceInformation deviceInformation = new LadarInterfaceCSharpWrapper.DeviceInformation();
                        int infoResult = laserRadarDevice.GetDeviceInformation(out deviceInformation);
                        if (infoResult == 0)
                        {
                            LadarSwHwInfo.SerialNumber = ReadToNull(deviceInformation.serial_number);
                            LadarSwHwInfo.FirmwareVersion = ReadToNull(deviceInformation.device_firmware_version);
                            LadarSwHwInfo.CameraFirmwareVersion = ReadToNull(deviceInformation.camera_firmware_version);
                            LadarSwHwInfo.DigitizerFirmwareVersion = ReadToNull(deviceInformation.digitizer_firmware_version);
                        }
                        else
                        {
                            // device information not retrieved successfully - Error Code will be set with accurate Error and Commands will not be executed
                            SetInstrumentErrorMessageForScript(infoResult);
                        }

                        // The SDK writes its version into a 255-character buffer. An empty or
                        // blank result is stored as "NA", so SDKVersion is never set to an empty
                        // string here.
                        StringBuilder versionToCheck = new StringBuilder(255);
                        laserRadarDevice.GetSdkVersionNumber(versionToCheck);
                        string version = versionToCheck?.ToString() ?? "";
                        if (string.IsNullOrEmpty(version) || string.IsNullOrWhiteSpace(version))
                            version = "NA";
                        LadarSwHwInfo.SDKVersion = version;
                        // ToolballScanDataCallback is registered on every successful connect, with
                        // IntPtr.Zero passed as its context pointer.
                        laserRadarDevice.SetToolballScanDataCallback(ToolballScanDataCallback, IntPtr.Zero);
                        ReadLD2LTaccessoryTransformationMatrixFile();

                        // Setting LADAR Max and Min limits from SDK Dll
                        float minDist, maxDist;
                        laserRadarDevice.GetDeviceDistanceLimits(out maxDist, out minDist);
                        LADARViewModel.LADARSettings.LDCADContourPathSettings.LDMaximumDistance = minDist;
                        LADARViewModel.LADARSettings.LDCADContourPathSettings.LDMinimumDistance = maxDist;

                        // The view model is told of the connection using the serial number read
                        // above. If GetDeviceInformation failed, it receives whatever SerialNumber
                        // held before this connect.
                        LADARViewModel.LRConnected(LadarSwHwInfo.SerialNumber);                        
                        UpdateLRGuiSettigs();
                        LogError.logger.Info("Connected LADAR Details: " + LadarSwHwInfo.ToString());

                        ConnectionIPAddress = LADARViewModel.LROmapIP;
                    }
                    else
                    {
                        // On failure the loading animation is hidden first, then the SDK text for
                        // the error code is fetched and shown after the numeric code. For example,
                        // code 5 appears as the resource text, ": 5", a line break and the SDK
                        // message.
                        LoadingAnimationModel.Instance.HideAnimation();
                        laserRadarDevice.GetErrorMessage(task_result_.error_code, error_string);
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.ConnectionFailedWithError + ": " + task_result_.error_code + "\n" + error_string?.ToString(), Properties.Resources.PopUpMeasureProLADARHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);

                        // device connection not connected successfully- Error Code will be set with accurate Error and Commands will not be executed
                        SetInstrumentErrorMessageForScript(task_result_.error_code);
                    }

                    IsDeviceConnected = task_result_.success;

                    // Releases the thread waiting on ConnectionResetEvent for both outcomes, so
                    // the waiter must read IsDeviceConnected to learn whether the connect worked.
                    ConnectionResetEvent.Set();

                    ld_event_args_.LDUpdateEvent = LDUpdateEvent.Connection;
                    // Listeners hear the outcome only after the waiter has been released. The
                    // null-conditional call skips raising the event when nobody is subscribed.
                    LadarTaskUpdateEvent?.Invoke(this, ld_event_args_);
                }
                else if (task_result_.task == TaskMode.TaskMode_Idle)
                {
                    // Only a successful idle report turns the idle indicator green; a failed one
                    // changes nothing and stores no error code.
                    if (task_result_.success)
                    {
                        LADARViewModel.LrIdleBackground = "Green";
                    }
                    
                }
                else if (task_result_.task == TaskMode.TaskMode_Scan)
                {
                    // Scan completion clears IsScanning and lowers the active-scan count whatever
                    // the outcome. For example, with two scans running, the first report leaves
                    // NumberOfScansActive at 1.
                    IsScanning = false;
                    NumberOfScansActive--;

                    LogError.logger.Info("Scan Completed for LADAR: " + DisplayName + " For PC: " + treeCurrentInternalName );
                    // FinishScan runs on its own thread so this callback does not wait for it. The
                    // lambda captures task_result_, so the thread gets the success flag of this
                    // report.
                    new Thread(() => FinishScan(task_result_.success)).Start();
                    LADARViewModel.LrServoBackground = "Green";
                    if (task_result_.success == false)
                    {
                        StringBuilder error_string = new StringBuilder(MAX_ERRORSTRING_LENGTH);
                        laserRadarDevice.GetErrorMessage(task_result_.error_code, error_string);
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpScanningFailedWithError + ": " + task_result_.error_code + "\n" + error_string?.ToString(), Properties.Resources.PopUpMeasureProLADARHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);

                        // Scan Completion Failed - Error Code will be set with accurate Error and Commands will not be executed
                        SetInstrumentErrorMessageForScript(task_result_.error_code);
                    }
                }
                else if (task_result_.task == TaskMode.TaskMode_GeneratePath)
                {

                    // On success the generated path is added on a new thread using
                    // SaveGeneratedPaths. Only the failure path raises the PathGenerated event
                    // from this method.
                    if (task_result_.success)
                    {
                        new Thread(() => AddGeneratedPath(SaveGeneratedPaths)).Start();
                    }
                    else
                    {
                        LDTaskUpdateArgs ld_event_args_ = new LDTaskUpdateArgs(task_result_.success, DisplayName);
                        StringBuilder error_string = new StringBuilder(MAX_ERRORSTRING_LENGTH);
                        laserRadarDevice.GetErrorMessage(task_result_.error_code, error_string);
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpGeneratePathFailedWithError + ": " + task_result_.error_code + "\n" + error_string?.ToString(), Properties.Resources.PopUpMeasureProLADARHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                        ld_event_args_.LDUpdateEvent = LDUpdateEvent.PathGenerated;
                        LadarTaskUpdateEvent?.Invoke(this, ld_event_args_);

                        // Path generation  failed - Error Code will be set with accurate Error and Commands will not be executed
                        SetInstrumentErrorMessageForScript(task_result_.error_code);
                    }
                }

                else if (task_result_.task == TaskMode.TaskMode_ToolBallScan)
                {
                    // A failed tool-ball scan is logged, shown and stored first. The
                    // ToolBallScanCompleted event below is raised for both outcomes, and listeners
                    // read the result from the args.
                    if (task_result_.success == false)
                    {
                        LogError.logger.Warn($"Tool ball Scan Unsuccessful. Error Code: {task_result_.error_code}");
                        StringBuilder error_string = new StringBuilder(MAX_ERRORSTRING_LENGTH);
                        laserRadarDevice.GetErrorMessage(task_result_.error_code, error_string);
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpToolballScanFailedWithError + ": " + task_result_.error_code + "\n" + error_string?.ToString(), Properties.Resources.PopUpMeasureProLADARHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                        // Scan Completion Failed -Error Code will be set with accurate Error and Commands will not be executed
                        SetInstrumentErrorMessageForScript(task_result_.error_code);
                    }
                    LDTaskUpdateArgs ld_event_args_ = new LDTaskUpdateArgs(task_result_.success, DisplayName);
                    ld_event_args_.LDUpdateEvent = LDUpdateEvent.ToolBallScanCompleted;
                    LogError.logger.Debug($"Calling Toolball Scan Event for {DisplayName}");

                    ToolBallScanCompleteEvent?.Invoke(this, ld_event_args_);
                    // The point-cloud count is hidden and set to "!" through InvokeUIAction, as
                    // with the other view-model writes made from this callback.
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        MainWinM.PointCloudCountVisibility = System.Windows.Visibility.Hidden;
                        MainWinM.PointCloudCount = "!";
                    });
                }
                else if (task_result_.task == TaskMode.TaskMode_ToolballScanWithCenter)
                {
                    // Only on success are the parameters read. task_parameters points at
                    // task_parameters_size floats in unmanaged memory, which are copied here on
                    // the callback thread. The worker thread below receives only the managed copy,
                    // never the pointer.
                    if (task_result_.success == true)
                    {                      
                        //Copying center and radius of the Tool Ball detected by ladar to array from pointer using marshal.copy method                   
                        float[] task_result_parameter = new float[task_result_.task_parameters_size];
                        Marshal.Copy(task_result_.task_parameters, task_result_parameter, 0, task_result_.task_parameters_size);

                        // Converting float[] to string for logging purpose
                        string task_result_parameter_string = "";
                        // Builds a space-separated string for the debug log. For example, values
                        // 1.5, 2 and 3 become "1.5 2 3 " with a trailing space.
                        for (int count = 0; count < task_result_.task_parameters_size; count++)
                        {
                            task_result_parameter_string += task_result_parameter[count].ToString() + " ";
                        }
                        LogError.logger.Debug("Tool ball Scan With Center Parameter: " + task_result_parameter_string);
                        
                        // The copied values go to GetToolBallScanDataWithCentre on a new thread,
                        // so the callback returns without waiting for the scan data to be
                        // processed.
                        new Thread(() => GetToolBallScanDataWithCentre(task_result_parameter)).Start();
                    }
                    else
                    {
                        LogError.logger.Warn($"Tool ball Scan With Center Unsuccessful. Error Code: {task_result_.error_code}");
                        StringBuilder error_string = new StringBuilder(MAX_ERRORSTRING_LENGTH);
                        laserRadarDevice.GetErrorMessage(task_result_.error_code, error_string);
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpToolballScanFailedWithError + ": " + task_result_.error_code + "\n" + error_string?.ToString(), Properties.Resources.PopUpMeasureProLADARHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);

                        // Scan Completion Failed - Error Code will be set with accurate Error and Commands will not be executed
                        SetInstrumentErrorMessageForScript(task_result_.error_code);
                    }
                    // The point-cloud count is hidden and reset to "!" after both outcomes of this
                    // mode.
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        MainWinM.PointCloudCountVisibility = System.Windows.Visibility.Hidden;
                        MainWinM.PointCloudCount = "!";
                    });
                }
                else if (task_result_.task == TaskMode.TaskMode_GetPoint)
                {
                    // A default point is created first so that a failed report still hands a value
                    // to AddGetPointFromLDSDK. Only success fills it from GetMeasuredPoint, and
                    // taskSuccess tells the receiver which case it got.
                    Vector3 retMeasuredPoint;
                    retMeasuredPoint = new Vector3();

                    if (task_result_.success)
                    {
                        laserRadarDevice.GetMeasuredPoint(ref retMeasuredPoint);
                    }

                    AddGetPointFromLDSDK(retMeasuredPoint,taskSuccess:task_result_.success);
                    // The "LD Get Point" command is marked finished with the report's flag only
                    // after the point has been passed on.
                    MeasureProCommandManager.CommandFinished("LD Get Point", task_result_.success);
                }
                else if (task_result_.task == TaskMode.TaskMode_SetPoint)
                {
                    // setting flag for sucess or error value from task_result.success
                    IsSetPointSuccessful = task_result_.success;

                    // this releases stalling method 
                    getPointResetEvent.Set();
                }
                else if (task_result_.task == TaskMode.TaskMode_VirtualLevel)
                {
                    // The loading animation is hidden before either outcome is handled. The
                    // failure box and SaveVirtualLevelFrame are both sent through InvokeUIAction,
                    // then "LD Virtual Level" is finished with the report's flag.
                    LoadingAnimationModel.Instance.HideAnimation();
                    if (task_result_.success == false)
                    {
                        LogError.logger.Warn("Virtual Level Unsuccessful. Error Code: " + task_result_.error_code);

                        StringBuilder error_string = new StringBuilder(MAX_ERRORSTRING_LENGTH);
                        laserRadarDevice.GetErrorMessage(task_result_.error_code, error_string);
                        MeasureProUtilities.InvokeUIAction(() => MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpVirtualLevelOperationFailedWithError + ": " + task_result_.error_code + "\n" + error_string?.ToString(), Properties.Resources.PopUpMeasureProLADARHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error));

                        // Virtual Level Failed - Error Code will be set with accurate Error and Commands will not be executed
                        SetInstrumentErrorMessageForScript(task_result_.error_code);
                    }
                    else
                    {
                        MeasureProUtilities.InvokeUIAction(() => SaveVirtualLevelFrame());
                    }
                    MeasureProCommandManager.CommandFinished("LD Virtual Level", task_result_.success);
                }
                else if (task_result_.task == TaskMode.TaskMode_PointTo3d)
                {
                    // PointToDone is set true for every point-to report, whether or not it
                    // succeeded; the success flag and error code are not read here.
                    PointToDone = true;
                }
                else if (task_result_.task == TaskMode.TaskMode_Home)
                {
                    // Success and failure play different sounds. A failure is logged, but no error
                    // box is shown and no error code is stored in this branch.
                    if (task_result_.success == false)
                    {
                        PlaySound(API.Globals.PlaySound.HomingFailed);
                        LogError.logger.Warn("Homing Unsuccessful. Error Code: " + task_result_.error_code);
                    }
                    else
                    {
                        PlaySound(API.Globals.PlaySound.HomingSuccess);
                    }
                    MeasureProCommandManager.CommandFinished("LD Home", true);
                    
                }
                else if (task_result_.task == TaskMode.TaskMode_SearchFocus)
                {
                    // On failure this branch plays TaskFailure, logs the code, shows the box
                    // through InvokeUIAction and stores the code. On success it plays SearchFocus.
                    // Either way "LD AutoFocus" is finished with the report's flag.
                    if (task_result_.success == false)
                    {
                        PlaySound(API.Globals.PlaySound.TaskFailure);
                        LogError.logger.Warn("Search Focus Unsuccessful. Error Code: " + task_result_.error_code);

                        StringBuilder error_string = new StringBuilder(MAX_ERRORSTRING_LENGTH);
                        laserRadarDevice.GetErrorMessage(task_result_.error_code, error_string);
                        MeasureProUtilities.InvokeUIAction(() => MeasureProUtilities.DisplayMessageBox(null, MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpSearchFocusFailedWithError  + ": "+ task_result_.error_code + "\n" + error_string?.ToString(), Properties.Resources.PopUpMeasureProLADARHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error));

                        // Search Focus Failed - Error Code will be set with accurate Error and Commands will not be executed
                        SetInstrumentErrorMessageForScript(task_result_.error_code);
                    }
                    else
                    {
                        PlaySound(API.Globals.PlaySound.SearchFocus);
                    }
                    MeasureProCommandManager.CommandFinished("LD AutoFocus", task_result_.success);
                }
                else if (task_result_.task == TaskMode.TaskMode_SetLadarGuiSettings)
                {
                    // A failed settings write reads nothing back, so the GUI keeps the values it
                    // already showed.
                    if (task_result_.success == true)
                    {                      
                        // Get updated values from LADAR to refresh data on the GUI
                        GetLRGuiSettigsAndUpdate();
                    }
                }
                else if (task_result_.task == TaskMode.TaskMode_BatchSinglePointMeasurement)
                {
                    // The batch report raises StaringStoringPoints to listeners before finishing
                    // the command. This CommandFinished overload also receives the
                    // commandArguments field along with the success flag.
                    LDTaskUpdateArgs ld_event_args_ = new LDTaskUpdateArgs(task_result_.success, LDUpdateEvent.StaringStoringPoints, DisplayName);
                    LadarTaskUpdateEvent?.Invoke(this, ld_event_args_);
                    MeasureProCommandManager.CommandFinished("LD Batch Single Point Measurement", commandArguments, task_result_.success);
                }

                else if (task_result_.task == TaskMode.TaskMode_QvcMeasurement)
                {
                    // IsQvcStepCompleted is assigned before QvcStepCompleted.Set so the waiting
                    // step reads this report's result. A failure here is logged and stored but
                    // shows no box.
                    IsQvcStepCompleted = task_result_.success;
                    if (task_result_.success == false)
                    {
                        LogError.logger.Warn($"Steps QVC Unsuccessful. Error Code: {task_result_.error_code}");
                        SetInstrumentErrorMessageForScript(task_result_.error_code);
                    }
                    QvcStepCompleted.Set();
                }
                else if (task_result_.task == TaskMode.TaskMode_AutomaticQvcMeasurement)
                {
                    // Automatic QVC shares its flag and reset event with stepped QVC. Here a
                    // failure also shows an error box, and the event is set only after that call
                    // and the stored error code.
                    IsQvcStepCompleted = task_result_.success;
                    if (task_result_.success == false)
                    {
                        StringBuilder error_string = new StringBuilder(MAX_ERRORSTRING_LENGTH);
                        laserRadarDevice.GetErrorMessage(task_result_.error_code, error_string);
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpAutomaticQVCFailedWithError + ": " + task_result_.error_code + "\n" + error_string?.ToString(), Properties.Resources.PopUpMeasureProLADARHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                        // Automatic QVC failed - Error Code will be set with accurate Error and Commands will not be executed
                        SetInstrumentErrorMessageForScript(task_result_.error_code);
                    }
                    QvcStepCompleted.Set();
                }

                else if (task_result_.task == TaskMode.TaskMode_FrontSightBackSightVerification)
                {
                    // The flag and FSBSCallBackReceived are both set before the failure handling
                    // below. The waiter is therefore released first, and the error box and stored
                    // error code follow.
                    IsFSBSSuccessful = task_result_.success;
                    FSBSCallBackReceived.Set();
                    if (task_result_.success == false)
                    {
                        StringBuilder error_string = new StringBuilder(MAX_ERRORSTRING_LENGTH);
                        laserRadarDevice.GetErrorMessage(task_result_.error_code, error_string);
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpFSBSFailedWithError + ": " + task_result_.error_code + "\n" + error_string?.ToString(), Properties.Resources.PopUpMeasureProLADARHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);

                        // FSBS Failed - Error Code will be set with accurate Error and Commands will not be executed
                        SetInstrumentErrorMessageForScript(task_result_.error_code);
                    }
                }
                else if (task_result_.task == TaskMode.TaskMode_FlipFSBS)
                {
                    // Flip FSBS reuses the FSBS failure text, but it reports through
                    // CommandFinished rather than through a reset event and result flag.
                    if (task_result_.success == false)
                    {
                        StringBuilder error_string = new StringBuilder(MAX_ERRORSTRING_LENGTH);
                        laserRadarDevice.GetErrorMessage(task_result_.error_code, error_string);
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpFSBSFailedWithError + ": " + task_result_.error_code + "\n" + error_string?.ToString(), Properties.Resources.PopUpMeasureProLADARHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);

                        // FSBS Failed - Error Code will be set with accurate Error and Commands will not be executed
                        SetInstrumentErrorMessageForScript(task_result_.error_code);
                    }
                    MeasureProCommandManager.CommandFinished("LD Flip Frontsight Backsight", task_result_.success);

                }
                else if (task_result_.task == TaskMode.TaskMode_InFieldCalibration)
                {
                    // In-field calibration and scalebar verification share IsScalebarCaliCompleted
                    // and ScalebarCaliCompleted. Each assigns the flag first and sets the event
                    // last, after logging and storing any failure code, and neither shows an error
                    // box.
                    IsScalebarCaliCompleted = task_result_.success;
                    if (task_result_.success == false)
                    {
                        LogError.logger.Warn("Scalebar IFC failed with Error Code: " + task_result_.error_code);
                        // Scalebar IFC Failed - Error Code will be set with accurate Error and Commands will not be executed
                        SetInstrumentErrorMessageForScript(task_result_.error_code);
                    }
                    ScalebarCaliCompleted.Set();
                }
                else if (task_result_.task == TaskMode.TaskMode_ScalebarVerification)
                {
                    // Same order as calibration: the flag is set from the report, any failure is
                    // logged and stored, and the shared event is set last.
                    IsScalebarCaliCompleted = task_result_.success;
                    if (task_result_.success == false)
                    {
                        LogError.logger.Warn("Scalebar Verification failed with Error Code: " + task_result_.error_code);
                        // Scalebar Verification Failed - Error Code will be set with accurate Error and Commands will not be executed
                        SetInstrumentErrorMessageForScript(task_result_.error_code);
                    }
                    ScalebarCaliCompleted.Set();
                }

            }
            catch (Exception ex)
            {
                // An exception in any branch is logged with its message and stack trace, and the
                // point-cloud count is hidden and reset to "!". Work after the throwing line in
                // that branch, including any reset event or CommandFinished call, does not run.
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    MainWinM.PointCloudCountVisibility = System.Windows.Visibility.Hidden;
                    MainWinM.PointCloudCount = "!";
                });
            }
        }

        // This timer check is implementued to handle cases where LADAR is disconnected while soft failure (like network failure)
        private void TimerForConnectionCheck_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                // The check runs only while connected. It compares
                // previousTimeStampForConnectionCheck with realTimeStruct.timestamp, which
                // DisplayRealTimeData refreshes on its own timer.
                if (IsDeviceConnected)
                {
                    // A previous stamp of 0 or less skips the comparison, so the first tick only
                    // records a stamp. Later ticks log when the two stamps differ by more than
                    // 50000 in either direction. For example, 10000 then 70000 gives 60000 and
                    // logs, while 10000 then 40000 gives 30000 and does not. The check only writes
                    // a log line.
                    if ((previousTimeStampForConnectionCheck > 0) && ((Math.Abs(realTimeStruct.timestamp - previousTimeStampForConnectionCheck)) > 50000))
                    {
                        LogError.logger.Info("LADAR is not updating. Looks like connection is lost.  Current Time Stamp: " + realTimeStruct.timestamp + " Previous Time Stamp: " + previousTimeStampForConnectionCheck);
                        
                    }
                    // The stamp is saved on every connected tick, whether or not a log line was
                    // written, so each comparison spans one timer interval.
                    previousTimeStampForConnectionCheck = realTimeStruct.timestamp;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        private void TimerForVideoStreaming_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                // While connected, each tick pulls one frame from GetVideoStreamImage. A non-zero
                // return is logged and stored for scripts, and no event is raised. A zero return
                // raises LDVideoStreamEvent with the bytes, width and height. While disconnected,
                // a warning is logged on every tick.
                if (IsDeviceConnected)
                {
                    int ret_;
                    Byte[] data_;
                    uint height_, width_;
                    ret_ = laserRadarDevice.GetVideoStreamImage(out data_, out width_, out height_);
                    if (ret_ != 0)
                    {
                        LogError.logger.Info("SDK Returned: " + ret_);
                        SetInstrumentErrorMessageForScript(ret_);
                    }
                    else
                    {
                        LDVideoStreamEvent?.Invoke(this, new LDVideoStreamingArgs(data_, width_, height_));
                    }
                }
                else
                {
                    LogError.logger.Warn("LADAR " + Properties.Resources.NotConnected);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        private void DisplayRealTimeData(object sender, EventArgs e)
        {
            try
            {                
                // Both a device object and a connected state are required. Without them the tick
                // does nothing, so the shared realTimeStruct stops changing while disconnected.
                if (laserRadarDevice != null && IsDeviceConnected)
                {
                    // Live data is read into the shared realTimeStruct field before the
                    // LADARViewModel null check, so the connection check still sees fresh
                    // timestamps when no view model exists.
                    laserRadarDevice.GetRealTimeData(ref realTimeStruct);
                    var localRealTimeStructObj = realTimeStruct;
                    if (LADARViewModel == null)
                        return;

                    // UpdateData runs on the timer thread. Only the view-model refresh that
                    // follows is marshalled to the UI thread through InvokeUIAction.
                    LadarRealTimeDataForDisplay.UpdateData(localRealTimeStructObj);

                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        LADARViewModel.UpdateLADARRealTimeInfo(LadarRealTimeDataForDisplay);
                    });

                    
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        private void DisplayRealTimeDataWeatherStation(object sender, EventArgs e)
        {
            try
            {
                // Only the device object's existence is checked here, not IsDeviceConnected. Each
                // tick builds a new three-element MaterialTemp array from the three material
                // temperature readings before passing the full weather data on for display.
                if (laserRadarDevice != null)
                {
                    laserRadarDevice.GetWeatherStationData(ref weatherStationData);
                    MaterialTemp = new float[3] { weatherStationData.material_temperature_1, weatherStationData.material_temperature_2, weatherStationData.material_temperature_3 };
                    DisplayRealTimeWeatherStation(weatherStationData);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }
        #endregion
    }
    #endregion
}
