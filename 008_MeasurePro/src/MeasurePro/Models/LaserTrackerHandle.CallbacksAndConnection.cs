/*
 * Connects to and drives a laser tracker through an SDK interface object, and turns SDK
 * notifications into application data. SDK callbacks push iScan lines into IScanScannedData, TTL
 * points into scannedPointCloudsQueue, 6D results into AddSTSScanData and stylus data into
 * ProbeStylusDetails, while GetScanDataUpdate builds a point cloud in the tree from point batches.
 * ConnectDevice pings the host, connects, then blocks on ConnectionResetEvent, which
 * HandleIfProbePRMNotFound and VirtualLevel signal, before it starts the display timers and probe
 * callbacks. DisconnectDevice undoes that state. Home, LaserTrackerJog and VirtualLevel ask the
 * SDK for a live connection first and report MP_TASK_STARTED once a command is accepted.
 */
using API.Globals;
using api_csharp.lt;

using log4net;
using MathNet.Numerics.LinearAlgebra.Double;
using MathNet.Numerics.LinearAlgebra.Factorization;
using static MeasurePro.DialoguesModels.MeasureProSetting;
using MeasureProSetting = MeasurePro.DialoguesModels.MeasureProSetting;
using MeasurePro.Hoops;
using MeasurePro.Properties;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using static MeasurePro.Utilities.ErrorHandle.MPError;
using MeasurePro.Views;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Security.Policy;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using Timer = System.Timers.Timer;
using System.ServiceModel.Channels;

namespace MeasurePro.Models
{
    public partial class LaserTrackerHandle : Instruments.Instrument
    {

        #region PrivateVars

        /// <summary>
        /// Adds one batch of scanned points to the model tree. The first batch, when scanIndex is
        /// 0, creates a surface point cloud and keeps its internal name in treeCurrentInternalName.
        /// Each later batch is appended to that cloud. For example, a 200-point batch creates the
        /// cloud and sets scanIndex to 1, and a following 150-point batch is appended, redrawn with
        /// a count of 150 and sets scanIndex to 2. A new cloud is started only when scanIndex is
        /// zero again.
        /// </summary>
        private void GetScanDataUpdate(List<Point3D> scanResults)
        {
            try
            {

                List<PointInPointCloud> points = new List<PointInPointCloud>(scanResults.Count);

                for (int i = 0; i < scanResults.Count; i++)
                {
                    // Each result is wrapped with an empty PointExtraDetails, so no per-point
                    // extras come from the scan.
                    Point3D pt = new Point3D(scanResults[i]);
                    points.Add(new PointInPointCloud() { CoordinatePoint = pt, PointExtraDetails = new PointExtraDetails() });
                }

                if (scanIndex == 0)
                {
                    // The counter goes up before the cloud is created, so the next batch takes the
                    // append branch.
                    scanIndex++;
                    // The probe diameter comes from the table keyed by the SMR size setting in the
                    // view model. It is stored with the cloud when the cloud is created.
                    float probeDiameter = Constants.SMRSizeValues[(SMRSize)LaserTrackerViewModel.SMRSize];
                    treeCurrentInternalName = MainWinM.TreeModel.CreatePointCloudWithoutViz(points, DefaultPointCloudsScanName,
                        "", DisplayName, PointCloudType.PointCloudType_Surface, false, probeDiameter, null, null, InstrumentType.None);
                    // The first batch only creates the cloud. The visualization call below runs
                    // for the later batches.
                    return;
                }
                else
                {
                    // The batch goes to the tree as a separate list, made by ToList, and is linked
                    // to the cloud by the stored internal name.
                    MainWinM.TreeModel.AppendPointCloud(points.ToList(), treeCurrentInternalName, false, null);
                    // The count passed is this batch's size, not the cloud's running total.
                    MainWinM.TreeModel.UpdateVisualization(treeCurrentInternalName, points.Count, 0.1f);
                    scanIndex++;
                }

                points.Clear();
                points = null;
            }
            catch (Exception e)
            {
                // Exceptions are logged and not rethrown, so the caller never sees a failed batch.
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Stylus-change notification, registered in ConnectDevice only for the vProbe accessory
        /// and with a null param. Each notification replaces ProbeStylusDetails with a new object
        /// that holds the reported diameter, length and id.
        /// </summary>
        private void StylusChangeCallBackFunc(ProbeStylusDetails stylus, object param)
        {
            try
            {
                ProbeStylusDetails = new api_csharp.lt.ProbeStylusDetails()
                {
                    diameter = stylus.diameter,
                    length = stylus.length,
                    id = stylus.id
                };
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Smart-button notification for the vProbe. The signal is logged as an integer. Values 1
        /// and 2 both stop the current measurement, and any other value is only logged.
        /// </summary>
        private void ProbeSmartButtonCallbacFunc(Enum signal, object param)
        {
            try
            {
                LogError.logger.Info("Signal: " + Convert.ToInt32(signal).ToString());
                if (Convert.ToInt32(signal) == 1)
                {
                    StopMeasurement();
                }
                else if (Convert.ToInt32(signal) == 2)
                {
                    StopMeasurement();
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// 6D measurement notification. Only results with SE_OK go on to AddSTSScanData, and
        /// results with any other error code are dropped without a log entry.
        /// </summary>
        private void MeasurementCallBack6DFunc(api_csharp.lt.MeasurementResult6D measurementResult6D, object param)
        {
            try
            {
                if (measurementResult6D.error_code == api_csharp.lt.ErrorType.SE_OK)
                {
                    AddSTSScanData(measurementResult6D);
                }
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }



        /// <summary>
        /// Scan-line notification. Lines are queued only in iScanDynamic mode and only when the
        /// queue exists, so in other modes incoming lines are ignored. Processing of the queued
        /// lines happens elsewhere.
        /// </summary>
        private void ScanLineDataCallbackFunc(ScanLineData scanLineData, object param)
        {
            try
            {

                if (TrackerMode == TrackerMode.iScanDynamic && IScanScannedData != null)
                {

                    if (scanLineData != null && scanLineData.points_size > 0)
                    {
                        // Only lines that carry at least one point reach the queue.
                        IScanScannedData.Enqueue(scanLineData);

                    }
                    else
                    {
                        // The null-conditional read means a null line logs an empty size instead
                        // of throwing.
                        LogError.logger.Warn("scanLineData is null or pointsize is zero. scanLineData.points_size: " + (scanLineData?.points_size).ToString());
                    }
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// TTL notification. In TTL mode each successful result adds one Point3D, built from
        /// measured_point, to scannedPointCloudsQueue. Results in other modes or with errors are
        /// discarded.
        /// </summary>
        private void MeasurementCallbackTTLCallBackFunc(api_csharp.lt.MeasurementResultTTL ttlData, object param)
        {
            try
            {
                if (TrackerMode == TrackerMode.TTL)
                {
                    if (ttlData.error_code == api_csharp.lt.ErrorType.SE_OK)
                    {
                        this.scannedPointCloudsQueue.Enqueue(new Point3D(ttlData.measured_point));
                    }
                }
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        #endregion
        /// <summary>
        /// Connects the tracker in stages: reachability check, SDK Connect, a wait for the
        /// connection to finish, and then setup of timers, probe callbacks and linked LADAR state.
        /// Every exit after the ping prompt hides the loading animation, except the
        /// already-connected early return.
        /// </summary>
        public override ErrorCode ConnectDevice()
        {
            try
            {
                // A second connect while connected returns before any SDK call or UI change.
                if (IsDeviceConnected)
                {
                    return ErrorCode.MP_INSTRUMENT_ALREADY_CONNECTED;
                }

                ErrorCode ret;

                // A failed ping does not end the connection attempt. The user chooses whether to
                // try anyway, and only "No" cancels.
                if ((ret = MeasureProUtilities.PingHost(LaserTrackerViewModel.LaserTrackerIP)) != ErrorCode.MP_TASK_SUCCESS)
                {
                    if (MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                        $"{MeasureProUtilities.ToEnumString(ret)} {LaserTrackerViewModel.LaserTrackerIP}. {Resources.GenericMessDoYouWishToContinue}",
                        Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.YesNo, MessageBoxImage.Question, false, "ConnectDevice") == MessageBoxResult.No)
                    {
                        LoadingAnimationModel.Instance.HideAnimation();
                        return ErrorCode.MP_TASK_CANCELLED;
                    }
                }

                // The interface object is created once and reused on later connects.
                if (trackerInterface == null)
                {
                    trackerInterface = new LaserTrackerInterface();
                }

                // The SDK gets a LaserTracker folder under the configured parameter directory. The
                // folder is created if it is missing.
                ParamPath = new StringBuilder(Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "LaserTracker"));
                if (!Directory.Exists(ParamPath.ToString()))
                {
                    Directory.CreateDirectory(ParamPath.ToString());
                }

                // sdkRet starts as an undefined error, so a Connect that never assigns it is
                // handled as a failure.
                ErrorType sdkRet = ErrorType.SE_INSTRUMENT_UNDEFINED_ERROR;
                // The event is cleared before Connect, so a signal left over from an earlier
                // attempt cannot satisfy the wait below.
                ConnectionResetEvent.Reset();
                // Connect runs through the UI invoker and writes its result back into sdkRet from
                // inside the lambda.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    sdkRet = trackerInterface.Connect(LaserTrackerViewModel.LaserTrackerIP,
                                                       LaserTrackerViewModel.LaserTrackerixteVioIP,
                                                       this.taskUpdateCallBack,
                                                       IntPtr.Zero,
                                                       ParamPath.ToString(), sTrackerFolder);
                });
                // A rejected Connect call shows the SDK's own message text, records the error for
                // scripts and returns without waiting.
                if (sdkRet != ErrorType.SE_OK)
                {
                    LoadingAnimationModel.Instance.HideAnimation();
                    trackerInterface.GetErrorMessage(sdkRet, out string sdkErrorMessage);
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                                                       $"{Resources.ConnectionFailedWithError}: {sdkRet}\n{sdkErrorMessage}",
                                                       Resources.PopUpMeasureProTrackerHandle,
                                                       MessageBoxButton.OK,
                                                       MessageBoxImage.Error,
                                                       functionName: "ConnectDevice");
                    SetInstrumentErrorMessageForScript(sdkRet);
                    return ErrorCode.MP_INSTR_SDK_FAILED;
                }
                LogError.logger.Info("SDK Returned" + sdkRet.ToString());

                // The wait is bounded by DeviceConnectionTimeout. The timeout box appears only
                // when the event was not signalled and the device still reports not connected.
                if (!this.ConnectionResetEvent.WaitOne(Constants.DeviceConnectionTimeout) && !IsDeviceConnected)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                                                       Resources.ConnectionTimedOut,
                                                       Resources.PopUpMeasureProTrackerHandle,
                                                       MessageBoxButton.OK,
                                                       MessageBoxImage.Error,
                                                       functionName: "ConnectDevice");
                }
                // This check covers every way of not being connected, both a timeout and an event
                // set by HandleIfProbePRMNotFound after it cleared IsDeviceConnected. In each case
                // the SDK session is disconnected before returning.
                if (!IsDeviceConnected)
                {
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        sdkRet = trackerInterface.Disconnect();
                    }, false);
                    LogError.logger.Info("Disconnect: SDK Returned" + sdkRet.ToString());
                    LoadingAnimationModel.Instance.HideAnimation();
                    return ErrorCode.MP_INSTR_SDK_FAILED;
                }

                // A new real-time display timer is made on each successful connect, and
                // DisconnectDevice stops it and sets it to null. System.Timers.Timer raises
                // Elapsed on a thread-pool thread, not on the UI thread.
                RealTimeDisplayTimer = new Timer();
                RealTimeDisplayTimer.Elapsed += new ElapsedEventHandler(RealTimeDisplayTimerElapsed);
                RealTimeDisplayTimer.Interval = Constants.RealTimeDisplayTimerTickValue;
                RealTimeDisplayTimer.Enabled = true;
                RealTimeDisplayTimer.Start();

                // The weather-station display timer has its own interval constant and follows the
                // same lifecycle as the timer above.
                TimerForRealTimeDisplayForWeatherStation = new Timer();
                TimerForRealTimeDisplayForWeatherStation.Elapsed += new ElapsedEventHandler(DisplayRealTimeDataWeatherStationElapsed);
                TimerForRealTimeDisplayForWeatherStation.Interval = Constants.LDWeatherStationRealTimeDisplayTimerTickValue;
                TimerForRealTimeDisplayForWeatherStation.Enabled = true;
                TimerForRealTimeDisplayForWeatherStation.Start();

                // Both probe events are cleared so that a signal left from an earlier session
                // cannot trigger a single-point or matrix read.
                ProbeSinglePointTriggerAutoEvent.Reset();
                ProbeSinglePointMatrixAutoEvent.Reset();

                // Button and stylus callbacks are registered only for the vProbe accessory. If
                // registration fails, the failure is logged and the connection still succeeds.
                if (AccessoryModel == AccessoryModel.vProbe)
                {
                    //Setting Callback
                    try
                    {
                        trackerInterface.RegisterForStylusChangeNotification(StylusChangeCallBackFunc, null);
                        trackerInterface.RegisterForProbeSmartButtonNotification(ProbeSmartButtonCallbacFunc, null);

                    }
                    catch (Exception e)
                    {
                        LogError.logger.Error("Exception While Registering Callbacks Message: " + e.Message);
                        LogError.logger.Error("Exception While Registering CallbacksStack Trace: " + e.StackTrace);
                    }
                }

                // The device model is copied from LTDevice on every successful connect.
                DeviceModel = LTDevice.device_model;

                // If the named LADAR instrument is already connected, it loads its LD-to-LT
                // accessory transformation file and is marked as having seen both devices.
                if (MainWinM.TreeModel.GetInstrument(ComboLADARInstrumentName) is LADARHandle instObj && instObj.IsDeviceConnected)
                {
                    instObj.ReadLD2LTaccessoryTransformationMatrixFile();
                    instObj.LTandi360Detected = true;
                }


                // Multi-SMR data starts empty on each connect.
                MuliSMRCollectedData = new List<Point3D>();
                LoadingAnimationModel.Instance.HideAnimation();
                return ErrorCode.MP_TASK_SUCCESS;

            }
            catch (System.Exception ex)
            {
                // Any exception ends the attempt with MP_TASK_FAILED and hides the animation, and
                // the SDK connection is left as it is.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                LoadingAnimationModel.Instance.HideAnimation();
                return ErrorCode.MP_TASK_FAILED;
            }
        }

        /// <summary>
        /// Fills LaserTrackerSwHwInfo from the SDK's device information plus the SDK version
        /// string, and logs it. Callers may pass information they already have, and null makes the
        /// method fetch it. The info object is created only if it does not exist, so existing
        /// fields are overwritten in place.
        /// </summary>
        private void UpdateSDKAndTrackerVersions(DeviceInformation deviceInformation = null)
        {
            try
            {
                if (deviceInformation == null)
                {
                    deviceInformation = trackerInterface.GetDeviceInformation();
                }
                if (LaserTrackerSwHwInfo == null)
                {
                    LaserTrackerSwHwInfo = new LaserTrackerSwHwInfo();
                }
                LaserTrackerSwHwInfo.DeviceSerialNumber = deviceInformation.serial_number;
                LaserTrackerSwHwInfo.AccSerialNumber = deviceInformation.accessory_serial_number;
                LaserTrackerSwHwInfo.FWVersion = deviceInformation.device_firmware_version;
                LaserTrackerSwHwInfo.AccType = deviceInformation.accessory_model.ToString();
                LaserTrackerSwHwInfo.CameraFirmware = deviceInformation.camera_firmware_version.ToString();
                LaserTrackerSwHwInfo.DeviceModel = deviceInformation.device_model.ToString();

                trackerInterface.GetSdkVersionNumber(out string sdkVer);
                LaserTrackerSwHwInfo.SDKVersion = sdkVer;
                LogError.logger.Info("Connected Tracker Details: " + LaserTrackerSwHwInfo.ToString());
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Offers to import a missing accessory PRM file. On Yes, a chosen file and an SDK accept,
        /// it disconnects, pauses 500 ms, clears ConnectionResetEvent, shows the animation and
        /// returns the result of a fresh ConnectDevice. Every other outcome (No, an empty selection
        /// or an SDK rejection) reaches the end, which clears IsDeviceConnected and sets
        /// ConnectionResetEvent. That lets a ConnectDevice waiting on the event stop waiting and
        /// take its not-connected path, and this method then returns MP_TASK_FAILED.
        /// </summary>
        private ErrorCode HandleIfProbePRMNotFound()
        {
            ErrorType sdkRet;
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                sdkRet = ErrorType.SE_INSTRUMENT_UNDEFINED_ERROR;
                if (MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                    Resources.PopUpAccessoryPRMFileNotFoundDoYouWantToImportNow,
                    Resources.PopUpMeasureProTrackerHandle,
                    MessageBoxButton.YesNo, MessageBoxImage.Error, functionName: "HandleIfProbePRMNotFound") == MessageBoxResult.Yes)
                {
                    string file_location = string.Empty;
                    // The file dialog runs through the UI invoker. A cancelled dialog leaves the
                    // path empty and skips the import.
                    MeasureProUtilities.InvokeUIAction(() => { file_location = CFileHandle.OpenFileDialogGetFullFileLocation("Choose vProbe PRM File.", "File(*..prm)|*.prm|All files (*.*)|*.*"); });
                    if (!string.IsNullOrEmpty(file_location))
                    {
                        sdkRet = trackerInterface.SetAccessoryPrmFile(file_location);
                        LogError.logger.Info("SetAccessoryPrmFile SDK Returned: " + sdkRet.ToString());
                        if (sdkRet == ErrorType.SE_OK)
                        {
                            // The SDK session is disconnected so that ConnectDevice, called below,
                            // can open a new one.
                            MeasureProUtilities.InvokeUIAction(() => { sdkRet = trackerInterface.Disconnect(); });
                            LogError.logger.Info("Disconnect SDK Returned: " + sdkRet.ToString());
                            Thread.Sleep(500);
                            // The event is cleared again so the nested ConnectDevice waits for the
                            // new connection and not for an earlier signal.
                            ConnectionResetEvent.Reset();
                            LoadingAnimationModel.Instance.ShowAnimation(disable_ribbon: false);
                            return ConnectDevice();
                        }
                    }
                }
                LogError.logger.Info("User Clicked No. Cancelling");
                IsDeviceConnected = false;
                ConnectionResetEvent.Set();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Disconnects the SDK and resets the connection state. If the device is not connected, or
        /// trackerInterface was never created, it returns MP_INSTRUMENT_NOT_CONNECTED without any
        /// SDK call. If Disconnect fails, timers and flags are left unchanged. Exceptions after the
        /// SDK call are logged and the method still returns MP_TASK_SUCCESS.
        /// </summary>
        public override ErrorCode DisconnectDevice()
        {
            ErrorType sdkRet = ErrorType.SE_INSTRUMENT_UNDEFINED_ERROR;
            try
            {
                if (trackerInterface == null || !IsDeviceConnected)
                {
                    LogError.logger.Warn("Laser Tracker Not Connected");
                    return ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                MeasureProUtilities.InvokeUIAction(() => { sdkRet = trackerInterface.Disconnect(); });

                if (sdkRet != ErrorType.SE_OK)
                {
                    SetInstrumentErrorMessageForScript(sdkRet);
                    return ErrorCode.MP_INSTR_SDK_FAILED;
                }

                // Both timers are stopped and set to null, so the next ConnectDevice creates new
                // ones.
                if (RealTimeDisplayTimer != null)
                {
                    RealTimeDisplayTimer.Stop();
                    RealTimeDisplayTimer = null;
                }

                if (TimerForRealTimeDisplayForWeatherStation != null)
                {
                    TimerForRealTimeDisplayForWeatherStation.Stop();
                    TimerForRealTimeDisplayForWeatherStation = null;
                }

                // reset the relevant variables
                IsDeviceConnected = DROInformation.IsConnected = false;
                // The homing and virtual-level flags are cleared so that a later session does not
                // treat them as already done.
                HomedAfterConnect = false;
                VirtualLevelAfterConnect = false;

                // The laser-line display for this instrument is reset to the origin.
                VisualizeUtilities.UpdateLaserLineDisplay(DisplayName, new HPS.Point(0, 0, 0), true);
                TrackerMode = TrackerMode.None;
                CameraSingleSearchEnableOrDisable = false;
                
                // If the iScan worker thread is running, Join blocks this call until that thread
                // ends.
                if ((AddIscanThread != null) && (AddIscanThread.ThreadState == System.Threading.ThreadState.Running))
                {
                    AddIscanThread.Join();
                }

                LogError.logger.Debug("Laser Tracker Disconnected");
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ErrorCode.MP_TASK_SUCCESS;
        }

        /// <summary>
        /// Starts homing. It checks the live connection and the warm-up state, maps the SMR size
        /// setting to the SDK's size value and issues Home. MP_TASK_STARTED means the SDK accepted
        /// the command. On that path the loading animation stays on, and the failure paths hide it.
        /// </summary>
        public ErrorCode Home()
        {
            try
            {
                // The connection is checked through the SDK, not the cached flag. A lost
                // connection also clears IsDeviceConnected.
                if (!trackerInterface.IsDeviceConnected())
                {
                    IsDeviceConnected = false;
                    return ErrorCode.MP_LT_NOT_CONNECTED;
                }

                LoadingAnimationModel.Instance.ShowAnimation(disable_ribbon: false);
                trackerInterface.GetRealTimeData(out RealTimeInfo realTimeInfo);
                // A tracker that is not warmed up is not homed. The status bar keeps the warm-up
                // notice for 180000 ms, which is three minutes.
                if (!realTimeInfo.is_warmed_up)
                {
                    LoadingAnimationModel.Instance.HideAnimation();
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, $"{Resources.PopUpLaserTrackerIsNotWarmedUpYet} {Resources.GenericPleaseWait}",
                                                       Resources.PopUpMeasureProTrackerHandle,
                                                       MessageBoxButton.OK,
                                                       MessageBoxImage.Error,
                                                       functionName: "Home");
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Tracker Warming Up. Please Wait.", StatusBarMessage.Information, 180000, "Home");
                    return ErrorCode.MP_TASK_FAILED;
                }
                // The size defaults to 1.5 inch. HalfInch maps to 0.5 inch and SeventhEigthInch to
                // 0.875 inch, and any other setting keeps 1.5 inch.
                SmrSize smrSize = SmrSize.SE_SMRSIZE_1_PT_5_INCH;
                if (LaserTrackerViewModel.TrackerSettings.SMRSize == SMRSize.HalfInch)
                {
                    smrSize = SmrSize.SE_SMRSIZE_0_PT_5_INCH;
                }
                else if (LaserTrackerViewModel.TrackerSettings.SMRSize == SMRSize.SeventhEigthInch)
                {
                    smrSize = SmrSize.SE_SMRSIZE_0_PT_875_INCH;
                }
                LogError.logger.Info("SMR Size Selected From Settings : " + smrSize.ToString());

                MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Tracker Homing.", StatusBarMessage.Information, 10000, "Home");
                ErrorType sdkRet = trackerInterface.Home(smrSize);
                LogError.logger.Warn("SDK Returned: " + sdkRet.ToString());

                if (sdkRet != ErrorType.SE_OK)
                {
                    LoadingAnimationModel.Instance.HideAnimation();
                    SetInstrumentErrorMessageForScript(sdkRet);
                    trackerInterface.GetErrorMessage(sdkRet, out string errorMsg);
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                                                       $"Homing Failed with error code: {sdkRet}\n{errorMsg}",
                                                       Resources.PopUpMeasureProTrackerHandle,
                                                       MessageBoxButton.OK,
                                                       MessageBoxImage.Error,
                                                       functionName: "Home");
                    return ErrorCode.MP_INSTR_SDK_FAILED;
                }
                return ErrorCode.MP_TASK_STARTED;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return ErrorCode.MP_TASK_FAILED;
            }
        }

        /// <summary>
        /// Jogs the tracker by az and el. When the tracker jog option is checked, JogBy is called
        /// with its match flag set to false, and an SDK rejection is recorded for scripts.
        /// </summary>
        public ErrorCode LaserTrackerJog(float az, float el)
        {
            ErrorType sdkRet = ErrorType.SE_INSTRUMENT_UNDEFINED_ERROR;

            try
            {
                if (!trackerInterface.IsDeviceConnected())
                {
                    IsDeviceConnected = false;
                    return ErrorCode.MP_LT_NOT_CONNECTED;
                }

                if (LaserTrackerViewModel.TrackerJogChecked)
                {
                    bool match = false;
                    sdkRet = trackerInterface.JogBy(az, el, match);
                    if (sdkRet != ErrorType.SE_OK)
                    {
                        LogError.logger.Warn("SDK Returned: " + sdkRet.ToString());

                        SetInstrumentErrorMessageForScript(sdkRet);
                        return ErrorCode.MP_INSTR_SDK_FAILED;
                    }
                }
                else if (LaserTrackerViewModel.StsJogChecked)
                {
                    if (sdkRet != ErrorType.SE_OK)
                    {
                        LogError.logger.Warn("SDK Returned: " + sdkRet.ToString());

                        return ErrorCode.MP_INSTR_SDK_FAILED;
                    }
                }
                return ErrorCode.MP_TASK_STARTED;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return ErrorCode.MP_TASK_FAILED;
            }

        }

        /// <summary>
        /// Levels the tracker. A frame saved in the current user's registry under the device serial
        /// number can be applied directly. Otherwise the SDK runs a live virtual level. Applying
        /// the saved frame finishes at once, returns MP_TASK_SUCCESS and sets ConnectionResetEvent.
        /// The live run returns MP_TASK_STARTED with the animation showing. A saved value with
        /// other than nine parts returns MP_INSTR_VIRTUAL_LEVEL_SIZE without leveling.
        /// </summary>
        public ErrorCode VirtualLevel()
        {
            try
            {
                ErrorType sdkRet = ErrorType.SE_INSTRUMENT_UNDEFINED_ERROR;
                if (!trackerInterface.IsDeviceConnected())
                {
                    IsDeviceConnected = false;
                    return ErrorCode.MP_LT_NOT_CONNECTED;
                }

                string keyPath = $"SOFTWARE\\API Metrology\\VirtualLevel\\{LTDevice.serial_number}";
                // The key is opened writable. A missing key gives null and leads to the live path.
                RegistryKey key = Registry.CurrentUser.OpenSubKey(keyPath, true);
                if (key != null)
                {
                    if (key.ValueCount > 0 && key.GetValue("VL") != null)
                    {
                        // The "VL" value is a comma-separated list. For example,
                        // "1,0,0,0,1,0,0,0,1" splits into nine parts and passes the size check.
                        string[] PersistenceFrame = key.GetValue("VL").ToString().Split(',');
                        if (PersistenceFrame.Length != 9)
                        {
                            LogError.logger.Warn("Persistence frame not correct. Size: " + PersistenceFrame.Length);
                            return ErrorCode.MP_INSTR_VIRTUAL_LEVEL_SIZE;
                        }
                        else
                        {
                            bool ret_messagbebox = false;
                            // The prompt runs through the UI invoker, and its answer is carried
                            // out in ret_messagbebox.
                            MeasureProUtilities.InvokeUIAction(() =>
                            {
                                var result = MeasureProUtilities.DisplayMessageBox(
                                MethodBase.GetCurrentMethod().Name,
                                Resources.PopUpPersistenceVirtualLevelFrameFoundDoYouWantToApply,
                                Resources.PopUpMeasureProTrackerHandle,
                                MessageBoxButton.YesNo,
                                MessageBoxImage.Question, functionName: "VirtualLevel");
                                // Yes and OK both count as accepting the saved frame.
                                ret_messagbebox = (result == MessageBoxResult.Yes || result == MessageBoxResult.OK) ? true : false;
                            });

                            // Declining the saved frame falls through to the live virtual level
                            // below.
                            if (ret_messagbebox)
                            {
                                List<float> matrix = new List<float>(9);
                                for (int i = 0; i < 9; i++)
                                {
                                    // float.Parse uses the invariant culture. A value saved under a
                                    // culture that uses ',' as the decimal mark would already have
                                    // split into more than nine parts. A bad number throws, and
                                    // the outer catch returns MP_TASK_FAILED.
                                    matrix.Add(float.Parse(PersistenceFrame[i], System.Globalization.CultureInfo.InvariantCulture));
                                }
                                // The nine parsed values go to the SDK in the order they were
                                // stored.
                                sdkRet = trackerInterface.SetVirtualLevelMatrix(matrix);
                                if (sdkRet != ErrorType.SE_OK)
                                {
                                    LogError.logger.Info("SDK Returned: " + sdkRet.ToString());
                                    trackerInterface.GetErrorMessage(sdkRet, out string sdkErrorMessage);
                                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                                                                       $"{Resources.PopUpVirtualLevelOperationFailedWithError}: {sdkRet}\n{sdkErrorMessage}",
                                                                       Resources.PopUpMeasureProTrackerHandle,
                                                                       MessageBoxButton.OK,
                                                                       MessageBoxImage.Error,
                                                                       functionName: "VirtualLevel");
                                    SetInstrumentErrorMessageForScript(sdkRet);
                                    // ConnectionResetEvent is signalled on both outcomes of
                                    // applying the saved frame. This is the event ConnectDevice
                                    // waits on.
                                    ConnectionResetEvent.Set();
                                    return ErrorCode.MP_INSTR_SDK_FAILED;
                                }

                                ConnectionResetEvent.Set();
                                return ErrorCode.MP_TASK_SUCCESS;
                            }
                        }
                    }
                    else
                    {
                        // A key with no "VL" value shows an information box and then takes the
                        // live path.
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "Performing Virtual Level",
                                               Resources.PopUpMeasureProTrackerHandle,
                                               MessageBoxButton.OK,
                                               MessageBoxImage.Asterisk, functionName: "VirtualLevel");
                    }
                }
                else
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "Performing Virtual Level",
                                           Resources.PopUpMeasureProTrackerHandle,
                                           MessageBoxButton.OK,
                                           MessageBoxImage.Asterisk, functionName: "VirtualLevel");
                }

                // The live run is reached when there is no key, no saved value, or the saved frame
                // was declined.
                sdkRet = trackerInterface.VirtualLevel();
                if (sdkRet != ErrorType.SE_OK)
                {
                    trackerInterface.GetErrorMessage(sdkRet, out string sdkErrorMessage);
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                                                       $"{Resources.PopUpVirtualLevelOperationFailedWithError}: {sdkRet}\n{sdkErrorMessage}",
                                                       Resources.PopUpMeasureProTrackerHandle,
                                                        MessageBoxButton.OK,
                                                       MessageBoxImage.Error,
                                                       functionName: "VirtualLevel");
                    SetInstrumentErrorMessageForScript(sdkRet);
                    return ErrorCode.MP_INSTR_SDK_FAILED;
                }
                LogError.logger.Info("SDK Returned: " + sdkRet.ToString());
                // The animation is shown here and stays on, since the call only reports that the
                // SDK accepted the run.
                LoadingAnimationModel.Instance.ShowAnimation();
                return ErrorCode.MP_TASK_STARTED;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return ErrorCode.MP_TASK_FAILED;
            }
        }

    }
}
