/*
 * Connects to and disconnects from the laser radar through the SDK wrapper, jogs it, and runs
 * scans whose point data is turned into point clouds in the tree. ConnectDevice makes the
 * parameter folder and status file, starts the SDK connection on the UI thread, and then waits on
 * ConnectionResetEvent before trusting IsDeviceConnected. StartScan both starts and stops a scan,
 * and on a successful start it launches ScanDataThread to consume scannedPointCloudsQueue.
 * StartAllScan calls StartScan once per path and blocks between paths on startScanResetEvent and
 * the scanning flags. The shared flags IsDeviceConnected, IsScanning, ScanningStopped and
 * ScanAllInProgress decide which branch runs and whether a command is reported finished.
 */
using API.Globals;
using HPS;
using LadarInterfaceCSharpWrapper;
using MeasurePro.CommandManager;
using static MeasurePro.DialoguesModels.MeasureProSetting;
using MeasureProSetting = MeasurePro.DialoguesModels.MeasureProSetting;
using MeasurePro.Hoops;
using MeasurePro.Models.Instruments;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;
using MeasurePro.ViewModels;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Threading;
using static API.Globals.Constants;
using static LadarInterfaceCSharpWrapper.LadarGuiSettings;
using static MeasurePro.Utilities.ErrorHandle.MPError;
namespace MeasurePro.Models
{
    public partial class LADARHandle : Instrument
    {
        #region Public Methods

        /// <summary>
        /// Connects to the device
        /// </summary>
        public override MPError.ErrorCode ConnectDevice()
        {
            try
            {
                // A second connect attempt is refused before anything is touched, so the parameter
                // folder, status file and reset events keep their state.
                if (IsDeviceConnected)
                {
                    return MPError.ErrorCode.MP_INSTRUMENT_ALREADY_CONNECTED;
                }
                // The SDK receives this folder as its parameter path, and the code-31 message
                // below expects depth_of_field.json inside it. The folder is created when missing
                // so the status file can be written into it.
                StringBuilder ParamPath = new StringBuilder(Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "LaserRadar"));
                if (!Directory.Exists(ParamPath.ToString()))
                {
                    Directory.CreateDirectory(ParamPath.ToString());
                }
                int sdkRet = -1;
                // The event is cleared before the SDK call so that a signal left over from an
                // earlier connection cannot end the wait below early.
                ConnectionResetEvent.Reset();
                ScanStatusDumpFileName = Path.Combine(ParamPath.ToString(), "LADARScanningStatus.txt");
                // The scanning-status file is set to 0 at connect, and StartScan writes 1 when a
                // scan starts.
                UpdateScanningStatusToFile(0);
                // The SDK connect runs on the UI thread and is given taskUpdateCallBack. A return
                // of 0 means the connection has started, not that it is finished, which is why the
                // code below waits.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    sdkRet = laserRadarDevice.ConnectDevice(taskUpdateCallBack, IntPtr.Zero, ParamPath.ToString(), LADARViewModel.LROmapIP, this.dllPath);
                });
                // Return code 31 gets its own message naming depth_of_field.json in the parameter
                // folder. Every other nonzero code gets its text from the SDK's GetErrorMessage.
                if (sdkRet == 31)
                {
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.ConnectionFailedWithError + ": " + sdkRet.ToString() + "\n" + ParamPath.ToString() + "\\depth_of_field.json Not Found.", MeasurePro.Properties.Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "ConnectDevice");
                    SetInstrumentErrorMessageForScript(sdkRet);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }
                else if (sdkRet != 0)
                {
                    StringBuilder errorString = new StringBuilder(MAX_ERRORSTRING_LENGTH);
                    laserRadarDevice.GetErrorMessage(sdkRet, errorString);
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.ConnectionFailedWithError + ": " + sdkRet.ToString() + "\n" + errorString, MeasurePro.Properties.Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "ConnectDevice");
                    SetInstrumentErrorMessageForScript(sdkRet);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }
                startScanResetEvent.Reset();
                LogError.logger.Info("SDK Returned" + sdkRet.ToString());
                // This waits at most Constants.DeviceConnectionTimeout for ConnectionResetEvent. A
                // timeout alone is not treated as failure: the message appears only if
                // IsDeviceConnected is still false once the wait ends.
                if (!ConnectionResetEvent.WaitOne(Constants.DeviceConnectionTimeout))
                {
                    if(!IsDeviceConnected)
                    {
                        LoadingAnimationModel.Instance.HideAnimation();
                        MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, "LADAR Connection Timedout ", MeasurePro.Properties.Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "ConnectDevice");
                    }
                }
                // This check runs whether or not the wait timed out. A half-open SDK session is
                // disconnected before MP_INSTR_SDK_FAILED is returned, so a retry starts from a
                // clean state.
                if (!IsDeviceConnected)
                {
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        laserRadarDevice.DisconnectDevice();
                    }, false);
                    return MPError.ErrorCode.MP_INSTR_SDK_FAILED;
                }
                // After a successful connect, one weather-station reading fills MaterialTemp with
                // the three material temperatures and is shown at once.
                laserRadarDevice.GetWeatherStationData(ref weatherStationData);
                MaterialTemp = new float[]{weatherStationData.material_temperature_1,
                                                         weatherStationData.material_temperature_2,
                                                         weatherStationData.material_temperature_3};
                DisplayRealTimeWeatherStation(weatherStationData);                
                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }

            catch (DllNotFoundException dnfe)
            {
                MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUPRequiredSDKDllsOrItsDependenciesNotFound + " " + MeasurePro.Properties.Resources.PleaseContactAPISupport, MeasurePro.Properties.Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "ConnectDevice");
                LogError.logger.Error("DllNotFoundException Message: " + dnfe.Message);
                LogError.logger.Error("DllNotFoundException Stack Trace: " + dnfe.StackTrace);
                return MPError.ErrorCode.MP_INSTRUMENT_DLLS_NOT_FOUND;
            }

            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return MPError.ErrorCode.MP_THREW_EXCEPTION;
            }
        }

        /// <summary>
        /// Disconnects from the device
        /// </summary>
        public override MPError.ErrorCode DisconnectDevice()
        {
            // The result stays MP_TASK_FAILED unless the whole teardown completes. An exception
            // partway through therefore still returns failure, after logging.
            MPError.ErrorCode errCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // With no device object or no connection, nothing is torn down; the method only
                // logs a warning and returns early.
                if ((laserRadarDevice == null) || (IsDeviceConnected == false))
                {
                    LogError.logger.Warn(MPError.ErrorCode.MP_INSTRUMENT_ALREADY_CONNECTED);
                    return MPError.ErrorCode.MP_INSTRUMENT_ALREADY_CONNECTED;
                }
                else
                {
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        laserRadarDevice.DisconnectDevice();
                    });

                    // The flag is cleared right after the SDK disconnect, before the timers are
                    // stopped, and the LDI360 transformation frame is reset along with it.
                    IsDeviceConnected = false;
                    LogError.logger.Info("LADAR Disconnected");
                    ResetLDI360TransformationFrame();
                    // Each timer is stopped, has its Elapsed handler removed so no tick reaches
                    // this instance afterwards, and is set to null so the null checks skip it on
                    // the next disconnect.
                    if (timerForConnectionCheck != null)
                    {
                        timerForConnectionCheck.Stop();
                        timerForConnectionCheck.Elapsed -= TimerForConnectionCheck_Elapsed;
                        timerForConnectionCheck = null;
                        LogError.logger.Debug("timerForConnectionCheck stopped and unsubscribed");
                    }
                    if (timerForRealTimeDisplay != null)
                    {
                        timerForRealTimeDisplay.Stop();
                        timerForRealTimeDisplay.Elapsed -= DisplayRealTimeData;
                        timerForRealTimeDisplay = null;
                        LogError.logger.Debug("timerForRealTimeDisplay stopped and unsubscribed");
                    }
                    if (timerForRealTimeDisplayForWeatherStation != null)
                    {
                        timerForRealTimeDisplayForWeatherStation.Stop();
                        timerForRealTimeDisplayForWeatherStation.Elapsed -= DisplayRealTimeDataWeatherStation;
                        LogError.logger.Debug("timerForRealTimeDisplayForWeatherStation stopped and unsubscribed");
                        timerForRealTimeDisplayForWeatherStation = null;
                    }
                    if (this.timerForVideoStreaming != null)
                    {
                        this.timerForVideoStreaming.Stop();
                        this.timerForVideoStreaming.Elapsed -= TimerForVideoStreaming_Elapsed;
                        this.timerForVideoStreaming = null;
                        LogError.logger.Debug("timerForVideoStreaming stopped and unsubscribed");
                    }
                    errCode = MPError.ErrorCode.MP_TASK_SUCCESS;
                    // Updates the laser line display for this instrument with the point (0, 0, 0)
                    // and true.
                    VisualizeUtilities.UpdateLaserLineDisplay(this.DisplayName, new HPS.Point(0, 0, 0), true);
                }
            }

            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);             
            }
            return errCode;
        }

        /// <summary>
        /// Reports whether scanned points should be stitched through the I360 frame. That is the
        /// case only when an LT i360 has been detected, its file has been read, and the LDLTI360
        /// IFC process is not active. Any exception yields false.
        /// </summary>
        public bool I360FrameAvailable()
        {
            try
            {
                if (((LTandi360Detected == true) && (LDi360FileRead == true)) && !LDLTI360IFCProcessActive)
                {                    
                    return true;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return false;
        }

        /// <summary>
        /// To rotate the laser radar device
        /// </summary>
        public void LaserRadarJogTo()
        {
            try
            {

                int sdkRet = -1;
                if (IsDeviceConnected)
                {
                    // Both angles come from view-model strings. Text that float.Parse cannot read
                    // throws, and the catch below logs it.
                    float az = float.Parse(this.LADARViewModel.LrJogToValueAz);
                    float el = float.Parse(this.LADARViewModel.LrJogToValueEl);
                    // Both angles must lie in -180..180. For az = 200, JogTo is skipped, sdkRet
                    // stays -1, and the nonzero check below passes -1 to
                    // SetInstrumentErrorMessageForScript.
                    if (az >= -180 && az <= 180 && el >= -180 && el <= 180)
                    {
                        sdkRet = laserRadarDevice.JogTo(az, el);
                    }
                    if (sdkRet != 0)
                    {
                        SetInstrumentErrorMessageForScript(sdkRet);
                    }
                }
                else
                {
                    LogError.logger.Warn("LD Not Connected");
                }
                LogError.logger.Debug("SDK Returned" + sdkRet.ToString());
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Turns the laser radar by az and el degrees from where it points (the jog buttons).
        /// </summary>
        public void LaserRadarJogBy(float az, float el)
        {
            try
            {
                int sdkRet = -1;
                if (IsDeviceConnected)
                {
                    // A relative move, with no range check here: the offsets go straight to the
                    // SDK, and only a nonzero return is reported.
                    sdkRet = laserRadarDevice.JogBy(az, el);
                    if (sdkRet != 0)
                    {
                        SetInstrumentErrorMessageForScript(sdkRet);
                    }
                }
                else
                {
                    LogError.logger.Warn("LD Not Connected");
                }
                LogError.logger.Debug("SDK Returned" + sdkRet.ToString());
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Plane estimation measures the reference points and has the planar path generated on a
        /// thread of its own, as PlaneScan does.
        /// </summary>
        public void PlaneEstimation()
        {
            // The thread is started without any loading animation, unlike PlaneScan. As a default
            // Thread it is a foreground thread.
            Thread PlaneEstimationThread = new Thread(PlaneEstimationAnimation);
            PlaneEstimationThread.Start();
        }

        /// <summary>
        /// Starterd Planescan shows LoadingAnimation and Starts Thread
        /// </summary>
        public void PlaneScan()
        {
            // The animation is shown on the calling thread before the worker thread starts, so it
            // is visible while PlaneScanAnimation runs.
            LoadingAnimationModel.Instance.ShowAnimation(false, false);
            Thread PlaneScanThread = new Thread(PlaneScanAnimation);
            PlaneScanThread.Start();
        }

        public void StopPlaneScan()
        {
            try
            {
                // StopScan is sent only while connected and scanning. Otherwise nothing is sent,
                // yet the command below is still reported finished with success.
                if (this.IsDeviceConnected && this.IsScanning)
                {
                    this.laserRadarDevice.StopScan();
                    this.LADARViewModel.PlaneEstimationMessage = "Scan stopped";
                }
            }
            catch (Exception ex)
            {
                MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpStopScanUnsuccessful + $": Exception: {ex.Message}" , MeasurePro.Properties.Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "StopPlaneScan");
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // This runs on every path, including after an exception, so a script waiting on
            // LrStopPlaneScan always gets its completion.
            MeasureProCommandManager.CommandFinished("LrStopPlaneScan", true);
        }

        /// <summary>
        /// Opens up LaserRadar Control Window using sdk
        /// </summary>
        /// 
        public void OpenixteVio()
        {
            int ret = -1;
            try
            {
                if (laserRadarDevice == null)
                {
                    // The wrapper is created here when no connection has made one yet, with the
                    // same dllPath, so the control window can open without a device connection.
                    laserRadarDevice = new LadarInterfaceCSharpWrapper.Ladar(0);
                    this.laserRadarDevice.SetDllDirectory(dllPath);
                }
                MeasureProUtilities.InvokeUIAction(
                    () =>
                    {
                        // The window is opened on the UI thread at Background priority. The true
                        // argument and the result read afterwards rely on InvokeUIAction having
                        // run the action by the time ret is checked.
                        ret = laserRadarDevice.OpenIxtevioControlWindow();
                    }
                    , true, DispatcherPriority.Background);
                if (ret == 0)
                {
                    // Only a Meter length unit maps to Metric; every other length unit maps to
                    // US_Customary before the GUI settings are pushed.
                    if (MeasureProSetting.MPSettings.LengthUnit == LengthUnitType.LengthUnit_Meter)
                    {
                        LadarGUISettings.unit = MeasurementUnits.Metric;
                    }
                    else
                    {
                        LadarGUISettings.unit = MeasurementUnits.US_Customary;
                    }
                    UpdateLRGuiSettigs();
                }
                else
                {
                    LogError.logger.Info("SDK Returned" + ret.ToString());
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
        /// Scans the given paths one after another, each through StartScan, and reports "LD Start
        /// All Scan" finished once. The names list is only logged.
        /// </summary>
        public void StartAllScan(List<GeneratedPath> paths, List<string> names)
        {
            try
            {
                // The flag is cleared up front so that a stop from an earlier run does not
                // interrupt this one at once.
                ScanningStopped = false;
                if (!IsDeviceConnected)
                {
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpPleaseConnectLADARToPerformThisOperation, MeasurePro.Properties.Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "StartAllScan");
                    LogError.logger.Warn("LADAR Not connected");
                    MeasureProCommandManager.CommandFinished("LD Start All Scan", false);
                }
                else
                {
                    LogError.logger.Info($"Number of paths to scan: {names.Count.ToString()}. Path names: {string.Join(",",names)}");
                    // While this flag is set, StartScan and StopScan do not report "LD StartScan"
                    // themselves, so only this method reports completion.
                    ScanAllInProgress = true;
                    foreach (var path in paths)
                    {
                        if (StartScan(path) == Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_STARTED)
                        {
                            // IndexOf is zero-based, so the first of 3 paths logs "Scanning 0 out
                            // of 3".
                            LogError.logger.Info($"Started Scanning Path: {path.DisplayName}. Scanning {paths.IndexOf(path)} out of {paths.Count}paths. Waiting for complete.");
                            int timeCounter = 1;
                            // The loop keeps going while any part holds: the 20-second wait on
                            // startScanResetEvent times out, timeCounter is below 60, or
                            // IsScanning is set. timeCounter runs 1, 2 … 60 and is reset to 0 once
                            // it passes 60, so the loop can end only on a pass where the event is
                            // signalled, timeCounter is exactly 60 and IsScanning is false.
                            while (!startScanResetEvent.WaitOne(TimeSpan.FromSeconds(20)) || timeCounter < 60 || IsScanning)
                            {
                                // ScanningStopped is checked on every pass of the wait loop, so a
                                // stop during the wait ends the whole batch with failure.
                                if (ScanningStopped)
                                {
                                    LogError.logger.Warn($"Scanning Interrupted. Path: {path.DisplayName}.Returning");
                                    ScanAllInProgress = false;
                                    MeasureProCommandManager.CommandFinished("LD Start All Scan", false);
                                    return;
                                }
                                timeCounter++;
                                if (timeCounter > 60)
                                {
                                    timeCounter = 0;
                                }
                            }
                        }
                        else
                        {
                            // If any path fails to start, the remaining paths are not attempted
                            // and the batch is reported as failed.
                            MeasureProCommandManager.CommandFinished("LD Start All Scan", false);
                            ScanAllInProgress = false;
                            return;
                        }
                        // This catches a stop that arrived after the path's wait ended, before the
                        // next path starts.
                        if (ScanningStopped)
                        {
                            LogError.logger.Info($"StartAllScan : Scanning Stopped after scan was finished "+path.DisplayName);
                            ScanAllInProgress = false;
                            MeasureProCommandManager.CommandFinished("LD Start All Scan", false);
                            return;
                        }
                    }
                    LogError.logger.Info("Scanning All Paths Completed.");
                    ScanAllInProgress = false;
                    MeasureProCommandManager.CommandFinished("LD Start All Scan", true);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                // After an exception ScanAllInProgress is cleared, but no CommandFinished is sent
                // here.
                this.ScanAllInProgress = false;
            }
        }

        /// <summary>
        /// Starts Scanning if there are paths that were set by the user.
        /// </summary>
        public Utilities.ErrorHandle.MPError.ErrorCode StartScan(GeneratedPath scan_parameter = null)
        {
            // The result stays MP_TASK_FAILED when the device is missing or not connected, or when
            // an exception is thrown.
            Utilities.ErrorHandle.MPError.ErrorCode errCode = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                int sdkRet = -1;
                //Reset Point Cloud Count
                TotalNumberOfScannedPoints = 0;
                if ((laserRadarDevice != null) && (IsDeviceConnected == true))
                {
                    // The method is a toggle. When no scan is running it starts one; when a scan
                    // is running it stops it and returns MP_TASK_CANCELLED.
                    if (!IsScanning)
                    {
                        ScanPathNames.Clear();
                        // With no path argument, null paths and a count of 0 go to the SDK, and an
                        // empty name is recorded for the scan. Only this branch shows a message
                        // box when the SDK call fails.
                        if (scan_parameter == null)
                        {
                            LogError.logger.Info("LD Scan Settings. apply_area_filter :" + scanSettings.apply_area_filter + " scanSettings.color_point_cloud: " + scanSettings.color_point_cloud);
                            sdkRet = laserRadarDevice.StartScan(scanSettings, null, 0, laserRadarScanDataDelegate, IntPtr.Zero);
                            if (sdkRet != 0)
                            {
                                StringBuilder errorString = new StringBuilder(MAX_ERRORSTRING_LENGTH);
                                laserRadarDevice.GetErrorMessage(sdkRet, errorString);
                                MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "Start Scan Failed with error code: " + sdkRet.ToString() + "\n" + errorString, MeasurePro.Properties.Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "StartScan");
                                SetInstrumentErrorMessageForScript(sdkRet);
                            }
                            else
                            {
                                ScanPathNames.Add("");
                                LogError.logger.Info("Started Scan with sdk using previously saved path in Instruement: " + DisplayName);
                            }
                        }
                        else
                        {
                            LogError.logger.Info("StartScan: StartScan path count is" + scan_parameter.Paths.Length);
                            LogError.logger.Info("LD Scan Settings. apply_area_filter :" + scanSettings.apply_area_filter  + " scanSettings.color_point_cloud: " + scanSettings.color_point_cloud);
                            sdkRet = laserRadarDevice.StartScan(scanSettings, scan_parameter.Paths, scan_parameter.Paths.Length, laserRadarScanDataDelegate, IntPtr.Zero);
                            ScanPathNames.Add(scan_parameter.DisplayName);
                            LogError.logger.Info("Started Scan : "+scan_parameter.DisplayName+" in Instruement: " + DisplayName);
                        }
                        // Both branches meet here. On success the per-scan state is reset: the
                        // scan counter goes up, the status file is set to 1, startScanResetEvent
                        // is cleared for StartAllScan, scanIndex and the pending-point count go to
                        // 0, and the tree name is emptied.
                        if (sdkRet == 0)
                        {
                            NumberOfScansActive++;
                            UpdateScanningStatusToFile(1);
                            startScanResetEvent.Reset();
                            ScanningStopped = false;
                            scanIndex = 0;
                            numberOfPointsToUpdateInVisualize = 0;
                            defaultPointCloudsScanName_ = "LADARScan-1";
                            treeCurrentInternalName = "";
                            IsScanning = true;
                            MainWinM.IScanScanning = true;
                            // The ribbon button, point-count label and scanning background are
                            // UI-bound, so they are set through InvokeUIAction.
                            MeasureProUtilities.InvokeUIAction(() =>
                            {
                                MainWinM.MainWin.UpdateLDRibbonButtons(DisplayName, LDRibbonTabNames.RibbonButtonStartStopScan, LDRibbonTabGroupNames.RibbonGroupBasic, MainWinM.IScanScanning);
                                MainWinM.PointCloudCountVisibility = Visibility.Visible;                               
                                MainWinM.PointCloudCount = MeasurePro.Properties.Resources.GenericScanning;
                                this.LADARViewModel.LrScanningBackground = "Green";
                            });

                            // The view is redrawn every 500 ms while scanning, and StopScan stops
                            // this timer.
                            VisualizeUtilities.StartTimerForViewUpdateWhileScanning(500);

                            // The consumer thread is started only after IsScanning is true,
                            // because ScanDataThread's first loop runs only while that flag holds.
                            ScanDataUpdateTask = new Thread(() => ScanDataThread());
                            ScanDataUpdateTask.Start();

                            // The refresh rate is tuned only when explicit paths were given, using
                            // their path count.
                            if (scan_parameter != null)
                            {
                                UpdateRefreshRateBasedOnPathGeneratedSize(scan_parameter.Paths.Length);
                            }

                            LDTaskUpdateArgs ldTaskUpdate_ = new LDTaskUpdateArgs(true, this.DisplayName);                          
                            ldTaskUpdate_.LDUpdateEvent = LDUpdateEvent.PathScanStarted;
                            LadarTaskUpdateEvent?.Invoke(this, ldTaskUpdate_);

                            PlaySound(API.Globals.PlaySound.Scanning);
                            // MP_TASK_STARTED means the scan is running; completion is signalled
                            // later, which StartAllScan waits for.
                            errCode = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_STARTED;
                        }
                        else
                        {
                            // On an SDK failure the flags are set as if the scan had stopped, and
                            // the ribbon button is reverted. A single StartScan reports "LD
                            // StartScan" failed, while inside StartAllScan that report is left to
                            // the batch.
                            IsScanning = false;
                            ScanningStopped = true;
                            MainWinM.IScanScanning = false;
                            numberOfPointsToUpdateInVisualize = 0;
                            MeasureProUtilities.InvokeUIAction(() =>
                            {
                                MainWinM.MainWin.UpdateLDRibbonButtons(DisplayName, LDRibbonTabNames.RibbonButtonStartStopScan, LDRibbonTabGroupNames.RibbonGroupBasic, MainWinM.IScanScanning);
                            });
                            if (!ScanAllInProgress)
                                MeasureProCommandManager.CommandFinished("LD StartScan", false);
                            SetInstrumentErrorMessageForScript(sdkRet);
                            errCode = MPError.ErrorCode.MP_INSTR_SDK_FAILED;
                        }
                        LogError.logger.Info("SDK Returned: " + sdkRet.ToString());
                        return errCode;
                    }
                    else
                    {
                        // The stop branch duplicates StopScan, but returns MP_TASK_CANCELLED and
                        // does not check the SDK return value.
                        sdkRet = laserRadarDevice.StopScan();
                        VisualizeUtilities.StopTimerForViewUpdateWhileScanning();
                        ScanningStopped = true;
                        LogError.logger.Info("StopScan SDK Returned" + sdkRet.ToString());
                        if (!ScanAllInProgress)
                            MeasureProCommandManager.CommandFinished("LD StartScan", false);
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            ScanningSound.Close();
                        });
                        return MPError.ErrorCode.MP_TASK_CANCELLED;
                    }
                }
                else
                {
                    // Unlike the other branches, this one reports "LD StartScan" failed even while
                    // ScanAllInProgress is set.
                    MeasureProCommandManager.CommandFinished("LD StartScan", false);
                    LogError.logger.Warn("LD Not Connected");
                    LogError.logger.Debug("StartScan: SDK Returned" + sdkRet.ToString());
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return errCode;
        }

        /// <summary>
        /// Consumes scannedPointCloudsQueue on its own thread: first while IsScanning is true, then
        /// by draining whatever is left once scanning ends.
        /// </summary>
        public void ScanDataThread()
        {
            try
            {
                // During scanning, each dequeued line goes to GetScanDataUpdate, with a 1 ms sleep
                // only after a line has been taken.
                while (IsScanning)
                {
                    if (scannedPointCloudsQueue.Count() >= 1)
                    {
                        LadarInterfaceCSharpWrapper.ScanLine scanLine;
                        if (scannedPointCloudsQueue.TryDequeue(out scanLine))
                        {
                            GetScanDataUpdate(scanLine);
                        }
                        Thread.Sleep(1);
                    }
                }

                // After IsScanning turns false, the remaining lines are converted here instead of
                // through GetScanDataUpdate.
                while(!scannedPointCloudsQueue.IsEmpty)
                {
                    LadarInterfaceCSharpWrapper.ScanLine scanLine;
                    if (scannedPointCloudsQueue.TryDequeue(out scanLine))
                    {
                        // The list is presized to the line's full array size, although points with
                        // NaN intensity are skipped below.
                        List<PointInPointCloud> pointCloudPoints = new List<PointInPointCloud>((int)scanLine.size_of_the_array);                        
                        for (long i = 0; i < (long)scanLine.size_of_the_array; i++)
                        {
                            if (!double.IsNaN(scanLine.points[i].intensity))
                            {
                                Point3D point = new Point3D(scanLine.points[i].x, scanLine.points[i].y, scanLine.points[i].z);
                                // When the I360 frame is available, each point is passed to
                                // StitchPoint before it is stored. The same frame check runs again
                                // for every point.
                                if(I360FrameAvailable())
                                {
                                    MeasureProUtilities.StitchPoint(point, this.DisplayName);
                                }
                                // Colour is attached only when the scan settings ask for a
                                // coloured cloud; otherwise each point carries only its intensity.
                                if (scanSettings.color_point_cloud != 0)
                                {
                                    pointCloudPoints.Add(new PointInPointCloud()
                                    {
                                        CoordinatePoint = point,
                                        PointExtraDetails = new PointExtraDetails(scanLine.points[i].intensity),
                                        PointCloudColors = new PointColor(scanLine.points[i].color_r, scanLine.points[i].color_g, scanLine.points[i].color_b )
                                    });
                                }
                                else
                                {
                                    pointCloudPoints.Add(new PointInPointCloud()
                                    {
                                        CoordinatePoint = point,
                                        PointExtraDetails = new PointExtraDetails(scanLine.points[i].intensity)
                                    });
                                }
                            }
                            else
                            {
                                LogError.logger.Debug($"NaN encountered in intensity");
                            }
                        }

                        // The recorded count is the raw array size, NaN points included. The list
                        // is cleared after each append, so every AppendPointCloud call carries
                        // exactly one line's count.
                        ScannedLineCount.Add((int)scanLine.size_of_the_array);

                        // ToList hands the tree a new list, and points are appended under
                        // treeCurrentInternalName, which StartScan set to empty.
                        MainWinM.TreeModel.AppendPointCloud(pointCloudPoints.ToList(), treeCurrentInternalName,
                                MeasureProSetting.MPSettings.CalculateNormalDuringScan, ScannedLineCount);
                        ScannedLineCount.Clear();
                        Thread.Sleep(1);
                    }
                }

                // A garbage collection is forced once more than 2,000,000 points were scanned in
                // the run.
                if (TotalNumberOfScannedPoints > 2000000)
                {
                    MeasureProUtilities.ForceGarbageCollector();
                }
            }
            catch(Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Stops Scanning if it was scanning
        /// </summary>
        public int StopScan()
        {
            {
                try
                {
                    if ((laserRadarDevice != null) && (IsDeviceConnected == true))
                    {
                        int sdkRet = -1;
                        // A nonzero SDK result is passed to SetInstrumentErrorMessageForScript,
                        // but the timer, flag and sound cleanup below still runs.
                        sdkRet = laserRadarDevice.StopScan();
                        if (sdkRet != 0)
                        {
                            SetInstrumentErrorMessageForScript(sdkRet);
                        }
                        VisualizeUtilities.StopTimerForViewUpdateWhileScanning();
                        // Setting ScanningStopped is what ends StartAllScan's wait loop and stops
                        // it from starting the next path.
                        ScanningStopped = true;
                        LogError.logger.Info("StopScan SDK Returned" + sdkRet.ToString());
                        if (!ScanAllInProgress)
                            MeasureProCommandManager.CommandFinished("LD StartScan", false);
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            ScanningSound.Close();
                        });
                        return -2;
                    }
                    else
                    {
                        LogError.logger.Warn("LD Not Connected");
                    }
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                    // The scanning sound is closed on the UI thread even when the stop failed, so
                    // it does not keep playing after an error.
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        ScanningSound.Close();
                    });
                }
            }
            return -1;
        }
        #endregion
    }
}
