/*
 * Drives a coordinate-measuring arm through a native SDK wrapper and turns its events into
 * measurement data in the main window's tree. ConnectDevice hands two static callback delegates to
 * the SDK and starts a timer that decides whether the live position readout is still fresh. Probe
 * events are handled on new tasks: a click in idle mode adds one point feature, hold events during
 * continuous probing feed a queue, and clicks during a scan switch line recording on and off. Scan
 * lines and hold points go into concurrent queues that background tasks (RecordScanData,
 * RecordHoldData) drain into a growing point cloud. Both loops share the cloud name and point
 * counters, and each Stop method clears its flag before waiting on its task so the queue is
 * drained first.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;
using System.Windows;
using API.Globals;
using static MeasurePro.DialoguesModels.MeasureProSetting;
using MeasurePro.Hoops;
using MeasurePro.Properties;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;
using MeasurePro.Wrappers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MeasurePro.Models
{
    /// <summary>
    /// Fields marked NonSerialized are left out of binary serialization, so a deserialized instance
    /// has no window, SDK wrapper, view model, timer or worker tasks, and none of them are
    /// restored.
    /// </summary>
    [Serializable]
    public class ProGageHandle : Instruments.Instrument
    {
        [NonSerialized]
        private MainWindowM MainWinM;

        [NonSerialized]
        private MeasurePro.Wrappers.ProGageSDKWrapper _progage_sdk_wrapper;

        [field: NonSerialized]
        public ViewModels.ProGageViewModel ProGageViewModel { get; private set; }

        public API.Globals.ProGageSwHwInfo ProGageSwHwInfo { get; private set; }

        public string ArmID { get; private set; }

        [NonSerialized]
        private bool canUpdateDRO;
        [NonSerialized]
        private MeasurePro.Wrappers.POINT_DATA rtPoint = new MeasurePro.Wrappers.POINT_DATA();
        [NonSerialized]
        private System.Timers.Timer real_time_display_timer_;

        /// <summary>
        /// The delegates are held in static fields so they stay referenced after ConnectFunc
        /// receives them. Each new instance overwrites both, so they always point at the most
        /// recently constructed handle.
        /// </summary>
        private static MeasurePro.Wrappers.ProbeHandleCallBack probeCallBack;
        private static MeasurePro.Wrappers.ScannerHandleCallBack scannerCallBack;
        /// <summary>
        /// Half of the diameter decoded from the last PROBEUPDATE event. It stays 0 until the first
        /// such event arrives and is used as the radial offset for every point and cloud created
        /// here.
        /// </summary>
        private double probeRadius { get; set; }
        /// <summary>
        /// Null until the first single-point click. It then holds the group name returned by
        /// AddAPointGroup, and later clicks reuse that group.
        /// </summary>
        private string ActivePointGroup;

        [NonSerialized]
        private System.Threading.Tasks.Task holdThread;
        /// <summary>
        /// Created anew by each StartContinuousDataCollection call and null before the first one,
        /// which is why ProbeCallBack checks it for null before enqueueing.
        /// </summary>
        private ConcurrentQueue<MeasurePro.Wrappers.POINT_DATA> hold_data;
        public bool is_continuous_probing { get; private set; }


        [NonSerialized]
        private System.Threading.Tasks.Task scanThread;
        private ConcurrentQueue<MeasurePro.Wrappers.ARMPOINTS> scan_data;
        public bool is_scanning { get; private set; }

        /// <summary>
        /// Toggled by each CLICK or SURE event during a scan. StartScan resets it to false, so scan
        /// lines are dropped until the operator clicks once, and a second click pauses recording.
        /// </summary>
        private bool recordScanData;

        /// <summary>
        /// Only every fourth recorded scan line is queued. With the counter at 3, the next line
        /// makes it 4, the line is enqueued and the counter returns to 0. The other three lines of
        /// each group of four are discarded.
        /// </summary>
        private readonly int scan_enqueue_rate = 4;
        private int scan_enqueue_counter;
        /// <summary>
        /// Counts the non-empty lines RecordScanData has processed. The first line (count 0)
        /// creates the cloud, and the modulo checks on this count decide when to append and when to
        /// refresh the view.
        /// </summary>
        private ulong total_scanned_lines_count;
        /// <summary>
        /// Shared by both recording loops. Each start and each stop resets it to 0.
        /// </summary>
        private ulong total_pc_point_count_;

        /// <summary>
        /// Points and per-line point counts waiting to be appended to the scan cloud. They are
        /// flushed every fifth line and once more when the scan stops.
        /// </summary>
        private List<PointInPointCloud> pc_data_to_add = new List<PointInPointCloud>();
        private List<int> scanned_line_point_counts = new List<int>();
        /// <summary>
        /// Empty means no cloud has been created yet in the current session. Otherwise it holds the
        /// internal name used for every append, view update and finish call.
        /// </summary>
        private string current_pc_internal_name_;

        /// <summary>
        /// Points added since the last UpdateVisualization call. The view is refreshed every 50
        /// points while probing and every 50 lines while scanning.
        /// </summary>
        private int num_of_points_to_update_in_visualize_;
        private ulong scan_viz_update_rate_ = 50;

        public ProGageHandle(MainWindowM mainWindow, string displayName = "")
            :base(displayName, InstrumentType.ProGage)
        {
            // Any exception is only logged, so a failure partway through leaves the remaining
            // fields at their defaults. The hold queue is not created here;
            // StartContinuousDataCollection creates it.
            try
            {
                this.MainWinM = mainWindow;
                this.ProGageViewModel = new ViewModels.ProGageViewModel(this, this.MainWinM);

                this._progage_sdk_wrapper = new MeasurePro.Wrappers.ProGageSDKWrapper();

                this.ProGageSwHwInfo = new API.Globals.ProGageSwHwInfo();

                this.is_continuous_probing = false;
                this.is_scanning = false;

                this.total_pc_point_count_ = 0;

                this.scan_data = new ConcurrentQueue<MeasurePro.Wrappers.ARMPOINTS>();

                ProGageHandle.probeCallBack = new MeasurePro.Wrappers.ProbeHandleCallBack(this.ProbeCallBack);
                ProGageHandle.scannerCallBack = new MeasurePro.Wrappers.ScannerHandleCallBack(this.ScannerCallBack);
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
            }
        }

        public override MPError.ErrorCode ClearDataAfterDelete()
        {
            try
            {
                // This instrument keeps no data that needs clearing after a delete, so the method
                // only reports success.
                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
            }
            return MPError.ErrorCode.MP_THREW_EXCEPTION;
        }

        public override MPError.ErrorCode ConnectDevice()
        {
            MPError.ErrorCode retCode = MPError.ErrorCode.MP_INSTRUMENT_CONNECTION_FAILED;
            try
            {
                int sdkRet = 0;
                // The SDK connect runs through InvokeUIAction on the UI dispatcher. sdkRet is
                // filled inside the lambda and read right after the call returns.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    String sdk_log_directory_path = Path.Combine(MPSettings.ParameterDirectorySettings, "ProGageLog\\");
                    sdkRet = this._progage_sdk_wrapper.ConnectFunc(ProGageHandle.probeCallBack, ProGageHandle.scannerCallBack, sdk_log_directory_path);
                }, true, System.Windows.Threading.DispatcherPriority.Normal);
                LogError.logger.Info("SDK Ret: " + sdkRet.ToString());
                // A return of 0 from the SDK counts as success. Any other value leaves the result
                // at MP_INSTRUMENT_CONNECTION_FAILED without starting the timer.
                if (sdkRet == 0)
                {
                    this.IsDeviceConnected = true;
                    // A new timer is created on each successful connect. Its Elapsed handler
                    // re-arms canUpdateDRO, which limits live readout updates to one per tick and
                    // marks the readout invalid when a tick passes without a SHOW event.
                    this.real_time_display_timer_ = new System.Timers.Timer();
                    this.real_time_display_timer_.Elapsed += new ElapsedEventHandler(this.RealTimeDisplayTimerElapsed);
                    this.real_time_display_timer_.Interval = Constants.RealTimeDisplayTimerTickValue;
                    this.real_time_display_timer_.Enabled = true;
                    this.real_time_display_timer_.Start();

                    retCode = MPError.ErrorCode.MP_TASK_SUCCESS;
                }

                return retCode;
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
            }
            return retCode;
        }

        public override MPError.ErrorCode DisconnectDevice()
        {
            try
            {
                if (!this.IsDeviceConnected)
                {
                    LogError.logger.Warn(MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                // The timer is stopped first so the readout logic no longer runs against a device
                // that is going away.
                if (this.real_time_display_timer_ != null)
                {
                    this.real_time_display_timer_.Stop();
                    this.real_time_display_timer_ = null;
                }

                // Both stops run while IsDeviceConnected is still true. StopScan returns early
                // when the flag is false, so clearing it first would skip the drain of the scan
                // task.
                this.StopHoldDataCollection();
                this.StopScan();

                bool sdkDisconRet = this._progage_sdk_wrapper.DisconnectFunc();
                // The connected flag is cleared only when the SDK confirms the disconnect. If
                // DisconnectFunc returns false, the method returns MP_TASK_FAILED and the handle
                // still reports itself as connected.
                if (sdkDisconRet)
                {
                    this.IsDeviceConnected = false;
                    return MPError.ErrorCode.MP_TASK_SUCCESS;
                }
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
            }
            return MPError.ErrorCode.MP_TASK_FAILED;
        }

        public MPError.ErrorCode StartScan()
        {
            try
            {
                if (!this.IsDeviceConnected)
                {
                    LogError.logger.Warn(MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                // is_scanning is set before the consumer task starts, so RecordScanData's loop
                // condition is already true when the task begins.
                this.is_scanning = true;

                // Recording starts paused and the decimation counter starts from 0, so a click is
                // needed before the fourth recorded line is queued.
                this.recordScanData = false;
                this.scan_enqueue_counter = 0;

                // The consumer task starts before the SDK scan, so lines queued by ScannerCallBack
                // as soon as scanning begins already have a reader.
                this.scanThread = new System.Threading.Tasks.Task(this.RecordScanData);
                this.scanThread.Start();

                int sdkRet = this._progage_sdk_wrapper.StartScanFunc();
                if (sdkRet == 0)
                {
                    return MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                else
                {
                    // If the SDK refuses the scan, clearing the flag lets the already-started
                    // RecordScanData loop exit once the queue is empty.
                    this.is_scanning = false;
                }
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
            }
            return MPError.ErrorCode.MP_TASK_FAILED;
        }

        public MPError.ErrorCode StopScan()
        {
            MPError.ErrorCode retCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (!this.IsDeviceConnected)
                {
                    LogError.logger.Warn(MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                // If no scan is running, the result stays MP_TASK_FAILED.
                if (this.is_scanning)
                {
                    // The SDK scan is stopped before the collection is stopped, so no new lines
                    // arrive while StopScanDataCollection waits for the queue to drain. The drain
                    // runs even when the SDK reports an error.
                    int sdkRet = this._progage_sdk_wrapper.StopScanFunc();
                    this.StopScanDataCollection();
                    if (sdkRet == 0)
                    {
                        retCode = MPError.ErrorCode.MP_TASK_SUCCESS;
                    }
                }
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
            }
            return retCode;
        }
        
        public MPError.ErrorCode StartContinuousDataCollection()
        {
            try
            {
                if (!this.IsDeviceConnected)
                {
                    LogError.logger.Warn(MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                // A fresh queue per session keeps hold events from an earlier session out of the
                // new cloud. The flag is set before the task starts so RecordHoldData's loop runs.
                this.hold_data = new ConcurrentQueue<MeasurePro.Wrappers.POINT_DATA>();
                this.is_continuous_probing = true;
                this.holdThread = new System.Threading.Tasks.Task(this.RecordHoldData);
                this.holdThread.Start();

                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
            }
            return MPError.ErrorCode.MP_TASK_FAILED;
        }
        
        public MPError.ErrorCode StopContinuousDataCollection()
        {
            try
            {
                if (!this.IsDeviceConnected)
                {
                    LogError.logger.Warn(MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                this.StopHoldDataCollection();
                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
            }
            return MPError.ErrorCode.MP_TASK_FAILED;
        }
        
        public MPError.ErrorCode Calibrate()
        {
            try
            {
                if (!this.IsDeviceConnected)
                {
                    LogError.logger.Warn(MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                // Calibration is refused with a warning dialog while a scan is active. The SDK
                // call's own result is not checked, so success here only means the call did not
                // throw.
                if (this.is_scanning)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpScanningInProcessPleaseStopScanToProceed, Properties.Resources.PopUpMeasureProProGageHandle, MessageBoxButton.OK, MessageBoxImage.Warning, false, "Calibrate");
                    return MPError.ErrorCode.MP_TASK_FAILED;
                }

                this._progage_sdk_wrapper.CalibrateFunc();

                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
            }
            return MPError.ErrorCode.MP_TASK_FAILED;
        }
        
        public MPError.ErrorCode ShowConfiguration()
        {
            try
            {
                if (!this.IsDeviceConnected)
                {
                    LogError.logger.Warn(MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                // Same rule as Calibrate: the configuration dialog is not opened during a scan,
                // and the SDK call's result is not checked.
                if (this.is_scanning)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpScanningInProcessPleaseStopScanToProceed, Properties.Resources.PopUpMeasureProProGageHandle, MessageBoxButton.OK, MessageBoxImage.Warning, false, "ShowConfiguration");
                    return MPError.ErrorCode.MP_TASK_FAILED;
                }

                this._progage_sdk_wrapper.ShowConfigurationFunc();

                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
            }
            return MPError.ErrorCode.MP_TASK_FAILED;
        }

        //This method is called from a different thread, not from the UI thread, so no restriction on whether it can be executed on a different thread or not.
        private void ProbeCallBack(int eventCode, MeasurePro.Wrappers.POINT_DATA point, string id, nint probeDiaPtr)
        {
            try
            {
                // The probe diameter bytes are copied while the callback is still running, because
                // the native memory is only valid during the call.
                byte[] probeDiaBytes = null;
                // PROBEUPDATE passes the diameter as 8 raw bytes, the size of a double. They are
                // read here so the task below only uses the managed copy.
                if ((PROGAGE_EVENT_CODE)eventCode == PROGAGE_EVENT_CODE.PROBEUPDATE)
                {
                    probeDiaBytes = new byte[8];
                    Marshal.Copy(probeDiaPtr, probeDiaBytes, 0, probeDiaBytes.Length);
                }
                // The event handling runs on a new task, so the callback returns right after the
                // copy. Branch order sets priority: SHOW is handled in every mode, then continuous
                // probing accepts only HOLD, then scanning accepts only CLICK or SURE. Idle mode
                // handles CLICK, PROBEUPDATE and ID, so probe and ID updates are ignored while
                // probing or scanning.
                System.Threading.Tasks.Task task = new System.Threading.Tasks.Task(
                obj =>
                {
                    PROGAGE_EVENT_CODE wEventp = (PROGAGE_EVENT_CODE)eventCode;
                    if (wEventp == PROGAGE_EVENT_CODE.SHOW)
                    {
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            // canUpdateDRO lets only the first SHOW after each timer tick update
                            // the readout and rtPoint. Later SHOW events in the same interval are
                            // dropped until the timer sets the flag again.
                            if (this.canUpdateDRO)
                            {
                                rtPoint = point;
                                this.ProGageViewModel.UpdateRealTimeInfo(point);
                                this.canUpdateDRO = false;
                            }
                        }, false, System.Windows.Threading.DispatcherPriority.Normal);

                    }
                    else if (this.is_continuous_probing)
                    {
                        if (wEventp == PROGAGE_EVENT_CODE.HOLD && this.is_continuous_probing)
                        {
                            if (this.hold_data != null)
                            {
                                this.hold_data.Enqueue(point);
                            }
                        }
                    }
                    else if (this.is_scanning)
                    {
                        if ((wEventp == PROGAGE_EVENT_CODE.CLICK) || (wEventp == PROGAGE_EVENT_CODE.SURE))
                        {
                            // Each click or SURE event flips recording, so the first press starts
                            // collecting lines and the next one pauses, within the same scan.
                            this.recordScanData = !this.recordScanData;
                        }
                    }
                    else
                    {
                        if (wEventp == PROGAGE_EVENT_CODE.CLICK)
                        {
                            LogError.logger.Debug("Event: CLICK");
                            this.SinglePointDataCollection(point);
                        }
                        else if (wEventp == PROGAGE_EVENT_CODE.PROBEUPDATE)
                        {
                            LogError.logger.Debug("Event: PROBE UPDATE");
                            byte[] pValue = probeDiaBytes;
                            // The 8 copied bytes are read as a double diameter. A diameter of 6.0
                            // gives a probeRadius of 3.0.
                            var result = BitConverter.ToDouble(pValue, 0);
                            this.probeRadius = result / 2.0;
                        }
                        else if (wEventp == PROGAGE_EVENT_CODE.ID)
                        {
                            // The serial number is updated only when the reported ID differs from
                            // the stored one.
                            if (this.ArmID != id)
                            {
                                this.ArmID = id;
                                this.ProGageSwHwInfo.DeviceSerialNumber = id;
                            }
                        }
                    }

                }, "alpha");
                // Start the task.
                task.Start();
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
            }
        }

        //This method is called from a different thread, not from the UI thread, so no restriction on whether it can be executed on a different thread or not.
        private void ScannerCallBack(MeasurePro.Wrappers.ARMPOINTS armPoints)
        {
            try
            {
                // recordScanData is read without any lock. Lines that arrive while recording is
                // paused are dropped without being counted.
                if (recordScanData)
                {
                    scan_enqueue_counter++;
                    // consider add the scan data every N scanline, in order to improve performance.
                    if (scan_enqueue_counter % scan_enqueue_rate == 0)
                    {
                        scan_enqueue_counter = 0;
                        scan_data.Enqueue(armPoints);
                    }
                }
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
            }
        }

        public bool GetRealTimeXYZ(out API.Globals.PointFeature point, Boolean applyOffset = false)
        {
            point = null;
            Boolean retFlag = false;
            try
            {
                // An all-zero rtPoint means no live reading. The timer resets rtPoint to zeros
                // whenever a tick passes without a SHOW event, so a stale position is not
                // returned. In that case point stays null and the method returns false.
                if (rtPoint.Xe != 0 || rtPoint.Ye != 0 || rtPoint.Ze != 0)
                {
                    point = new API.Globals.PointFeature(rtPoint.Xe, rtPoint.Ye, rtPoint.Ze);
                    // The raw arm coordinates are converted with the inverse of the instrument's
                    // CoordinateFrame, and the probe radius is stored as the point's radial
                    // offset.
                    point.ConvertToCoord(this.CoordinateFrame.GetInverse4d());
                    point.FeatureProperties.UpdateRadialOffset(this.probeRadius);
                    retFlag = true;
                }
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
            }
            return retFlag;
        }

        public double GetProbeSize()
        {
            double result = 0;
            try
            {
                // Returns the radius, not the diameter: a 6.0 diameter from the SDK is reported as
                // 3.0, and 0 before any PROBEUPDATE.
                result = probeRadius;
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
            }
            return result;
        }

        private void RealTimeDisplayTimerElapsed(System.Object sender, System.EventArgs e)
        {
            try
            {
                if (!this.IsDeviceConnected)
                {
                    return;
                }
                // If the flag is still true at a tick, no SHOW event was taken since the previous
                // tick. The position is then zeroed and the view shows an invalid reading. For
                // example, a SHOW shortly after a tick clears the flag, so the next tick skips
                // this step.
                if (canUpdateDRO)
                {
                    this.rtPoint = new POINT_DATA();
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        this.ProGageViewModel.UpdateRealTimeInfoInvalid();
                    }, false, System.Windows.Threading.DispatcherPriority.Normal);
                }
                // Re-arming the flag lets the next SHOW event update the readout.
                this.canUpdateDRO = true;
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
            }
        }

        private void SinglePointDataCollection(MeasurePro.Wrappers.POINT_DATA pointData)
        {
            try
            {
                if (!this.IsDeviceConnected)
                {
                    return;
                }

                LogError.logger.Debug("Collecting Single Point");

                // The point group is created once, on the UI thread, the first time a single point
                // is taken after construction.
                if (string.IsNullOrEmpty(this.ActivePointGroup))
                {
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        this.ActivePointGroup = this.MainWinM.TreeModel.TreeViewModel.AddAPointGroup(MeasurePro.Properties.Resources.ProGagePointGroup);
                    }, true, System.Windows.Threading.DispatcherPriority.Background);
                }

                double pointRadius = this.probeRadius;

                var point3d = new API.Globals.Point3D(pointData.Xe, pointData.Ye, pointData.Ze);
                var pointFeature = new API.Globals.PointFeature(new API.Globals.FeatureDetails("ProGage " + Resources.Point, API.Globals.FeatureType.Point), point3d);
                pointFeature.FeatureProperties.UpdateRadialOffset(pointRadius);
                pointFeature.DeviceUsed = InstrumentType.ProGage;
                pointFeature.PointGroupNameInTree = this.ActivePointGroup;
                // The point keeps raw arm coordinates and the probe radius as its offset. The tree
                // model receives the instrument's CoordinateFrame together with it.
                this.MainWinM.TreeModel.InsertPointFromInstrument(pointFeature, this.CoordinateFrame);
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
            }
        }

        private void RecordHoldData()
        {
            try
            {
                this.current_pc_internal_name_ = "";
                this.total_pc_point_count_ = 0;
                VisualizeUtilities.StopTimerForViewUpdateWhileScanning();
                VisualizeUtilities.StartTimerForViewUpdateWhileScanning(50.0);
                VisualizeUtilities.DownsampleValueWhileScanning = 1;

                this.MainWinM.PointCloudCountVisibility = Visibility.Visible;
                this.MainWinM.PointCloudCount = "0";

                // The loop keeps running after is_continuous_probing is cleared until the queue is
                // empty, so hold points queued before the stop still reach the cloud. It polls the
                // queue with no wait between checks.
                while (this.is_continuous_probing || (this.hold_data.Count > 0))
                {
                    if (this.hold_data.Count >= 1)
                    {
                        if (this.hold_data.TryDequeue(out var pointData))
                        {
                            List<PointInPointCloud> processed_pc_to_send = new List<PointInPointCloud>();
                            double pointRadius = this.probeRadius;

                            // Each dequeued hold point is sent on its own as a one-element list,
                            // converted to float coordinates.
                            processed_pc_to_send.Add(new API.Globals.PointInPointCloud((float)pointData.Xe, (float)pointData.Ye, (float)pointData.Ze));
                            lock (this.current_pc_internal_name_)
                            {
                                // The first point of a session creates the cloud, using that
                                // point's I, J, K as the vector argument. Every later point is
                                // appended to the same cloud.
                                if (string.IsNullOrEmpty(this.current_pc_internal_name_))
                                {
                                    this.current_pc_internal_name_ = MainWinM.TreeModel.CreatePointCloudWithoutViz(processed_pc_to_send, "ProGage " + Resources.ContinuousProbingData, "", this.DisplayName, API.Globals.PointCloudType.PointCloudType_Surface, false, pointRadius, new API.Globals.Vector3D(pointData.I, pointData.J, pointData.K));

                                    this.MainWinM.TreeModel.UpdatePointCloudGeneratedInstrument(this.current_pc_internal_name_, PointCloudGeneratedInstrument.PROGAGE);
                                }
                                else
                                {
                                    this.MainWinM.TreeModel.AppendPointCloud(processed_pc_to_send, this.current_pc_internal_name_, false);
                                }
                            }

                            //if we add enough points, update visualization
                            if ((total_pc_point_count_ % scan_viz_update_rate_) == 0)
                            {
                                this.MainWinM.TreeModel.UpdateVisualization(current_pc_internal_name_, num_of_points_to_update_in_visualize_);
                                num_of_points_to_update_in_visualize_ = 0;
                            }

                            this.total_pc_point_count_++;
                            num_of_points_to_update_in_visualize_++;
                            this.MainWinM.PointCloudCount = total_pc_point_count_.ToString();
                        }
                    }
                }
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
            }
        }

        private void StopHoldDataCollection()
        {
            try
            {
                // The loading animation covers the wait for the hold task. HideAnimation sits
                // outside the try so it runs even if an exception was logged.
                LoadingAnimationModel.Instance.ShowAnimation(false, false);
                if (this.is_continuous_probing)
                {
                    // Clearing the flag before Wait lets RecordHoldData drain the remaining queue
                    // and then leave its loop, after which the cloud is finalized and the counters
                    // reset.
                    this.is_continuous_probing = false;
                    this.holdThread.Wait();

                    this.MainWinM.TreeModel.FinishScanAndUpdate(this.current_pc_internal_name_);

                    this.current_pc_internal_name_ = "";
                    this.total_pc_point_count_ = 0;

                    this.MainWinM.PointCloudCountVisibility = Visibility.Hidden;
                    this.MainWinM.PointCloudCount = "";

                    VisualizeUtilities.StopTimerForViewUpdateWhileScanning();
                }
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
            }
            LoadingAnimationModel.Instance.HideAnimation();
        }

        private void RecordScanData()
        {
            try
            {
                // The session state is reset on the worker task itself, before the first line is
                // dequeued.
                this.num_of_points_to_update_in_visualize_ = 0;
                this.current_pc_internal_name_ = "";
                this.total_pc_point_count_ = 0;
                VisualizeUtilities.StopTimerForViewUpdateWhileScanning();
                VisualizeUtilities.StartTimerForViewUpdateWhileScanning(50.0);
                VisualizeUtilities.DownsampleValueWhileScanning = 1;

                this.MainWinM.PointCloudCountVisibility = Visibility.Visible;
                this.MainWinM.PointCloudCount = "0";

                this.pc_data_to_add = new List<PointInPointCloud>();
                this.total_scanned_lines_count = 0;
                this.scanned_line_point_counts = new List<int>();

                while (this.is_scanning || (this.scan_data.Count > 0))
                {
                    if (this.scan_data.TryDequeue(out var scanPointList))
                    {
                        try
                        {
                            // Lines with no points are skipped without being counted, so they
                            // neither create the cloud nor move the append and refresh schedule.
                            if (scanPointList.PointNums < 1)
                            {
                                continue;
                            }

                            // The line's IJK vector is negated and normalized, and every point of
                            // that line gets the same normal.
                            var normalVec = new API.Globals.Vector3D(-scanPointList.IJK[0],
                                                                     -scanPointList.IJK[1],
                                                                     -scanPointList.IJK[2]);
                            normalVec.Normalize();

                            for (int i = 0; i < scanPointList.PointNums; i++)
                            {
                                this.pc_data_to_add.Add(new PointInPointCloud(new Point3D(scanPointList.Lines[i].x, scanPointList.Lines[i].y, scanPointList.Lines[i].z), normal: normalVec));
                            }
                            this.scanned_line_point_counts.Add(scanPointList.PointNums);

                            this.total_pc_point_count_ += (ulong)scanPointList.PointNums;
                            this.num_of_points_to_update_in_visualize_ += scanPointList.PointNums;

                            //Create a point cloud
                            if (this.total_scanned_lines_count == 0)
                            {
                                this.current_pc_internal_name_ = MainWinM.TreeModel.CreatePointCloudWithoutViz(this.pc_data_to_add, "ProGage " + Resources.ScanData, "", this.DisplayName, API.Globals.PointCloudType.PointCloudType_Surface, true, this.probeRadius, null, this.scanned_line_point_counts);
                                this.MainWinM.TreeModel.UpdatePointCloudGeneratedInstrument(this.current_pc_internal_name_, PointCloudGeneratedInstrument.PROGAGE);
                                this.MainWinM.TreeModel.GetPointCloud(this.current_pc_internal_name_).IsNormalDirectionVectorsAvailable = true;

                                this.pc_data_to_add.Clear();
                                this.scanned_line_point_counts.Clear();
                            }
                            else
                            {
                                if ((total_scanned_lines_count % 5) == 0)
                                {
                                    MainWinM.TreeModel.AppendPointCloud(this.pc_data_to_add, this.current_pc_internal_name_, MPSettings.CalculateNormalDuringScan, this.scanned_line_point_counts);
                                    this.pc_data_to_add.Clear();
                                    this.scanned_line_point_counts.Clear();
                                }

                            }

                            //if we add enough points, update visualization
                            if ((total_scanned_lines_count % scan_viz_update_rate_) == 0)
                            {
                                this.MainWinM.TreeModel.UpdateVisualization(current_pc_internal_name_, num_of_points_to_update_in_visualize_);
                                num_of_points_to_update_in_visualize_ = 0;
                            }

                            this.total_scanned_lines_count++;
                            // The count is shown with thousands separators, for example 12345 as
                            // "12,345".
                            this.MainWinM.PointCloudCount = total_pc_point_count_.ToString("#,##");
                        }
                        catch (Exception ee)
                        {
                            LogError.logger.Error("Exception Message: " + ee.Message);
                            LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
                        }
                    }
                }

            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
            }
        }

        private void StopScanDataCollection()
        {
            try
            {
                if (this.is_scanning)
                {
                    // Clearing the flag and then waiting lets RecordScanData drain the queue
                    // before the final flush reads the shared buffers, so the worker no longer
                    // touches them.
                    this.is_scanning = false;
                    this.scanThread.Wait();

                    if (pc_data_to_add.Count > 0)
                    {
                        MainWinM.TreeModel.AppendPointCloud(this.pc_data_to_add, this.current_pc_internal_name_, MPSettings.CalculateNormalDuringScan, this.scanned_line_point_counts);

                        pc_data_to_add.Clear();
                        this.scanned_line_point_counts.Clear();
                    }

                    VisualizeUtilities.StopTimerForViewUpdateWhileScanning();
                    // The cloud is finalized, and the name and counters are reset so the next scan
                    // or probing session starts a new cloud.
                    this.MainWinM.TreeModel.FinishScanAndUpdate(this.current_pc_internal_name_);

                    this.current_pc_internal_name_ = "";
                    this.total_pc_point_count_ = 0;

                    this.MainWinM.PointCloudCountVisibility = Visibility.Hidden;
                    this.MainWinM.PointCloudCount = "";
                }
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
            }
        }
    }
}
