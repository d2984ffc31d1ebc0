/*
 * Wraps a laser tracker SDK interface for one instrument and turns its asynchronous callbacks into
 * application state, UI messages and signals that waiting code can block on. The constructor
 * creates the SDK interface and stores delegates to the handler methods in readonly fields. Task
 * results arrive at TaskUpdate, which starts a new thread running TaskCallBackHandle for each
 * result. That method dispatches on the task kind and sets the wait handles or the FinishedEvent
 * source, and connect, home and virtual level chain into one connect sequence. Measurement
 * callbacks route points by mode: plain results go to scannedPointCloudsQueue, or to a
 * stable-point thread while StablePointCollection is on. Probe results go by TrackerMode, and
 * multi-SMR results collect until a scan-stopped code ends the run.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

using MeasurePro.Utilities;
using MeasurePro.Dialogues;
using MeasurePro.ViewModels;
using MeasurePro.Models.Instruments;
using MeasurePro.Views;
using MeasurePro.CommandManager;
using static MeasurePro.DialoguesModels.MeasureProSetting;
using MeasurePro.Utilities.ErrorHandle;

using API.Globals;

using MessagePack.Resolvers;

using System.Windows.Threading;
using System.Windows;
using System.Windows.Threading;
using System.Diagnostics;
using System.Windows.Media.Animation;
using System.Text;
using System.Security.Policy;
using System.Windows.Media.Media3D;
using Excel = Microsoft.Office.Interop.Excel;
using Winform = System.Windows.Forms;
using IxMilia.Iges;
using IxMilia.Iges.Entities;
using System.Data.SqlClient;
using Microsoft.Office.Interop.Excel;
using System.ServiceModel.PeerResolvers;
using System.IdentityModel;
using static MeasurePro.Dialogues.ProgressDialog;
using System.Drawing;
using System.Management.Instrumentation;


namespace MeasurePro.Models
{
    [Serializable]
    public partial class LaserTrackerHandle : Instrument
    {
        /// <summary>
        /// SDK handle created in the constructor. The callback handlers use it to turn error codes
        /// into text and to read device information, and the finalizer uses it to disconnect.
        /// </summary>
        [field: NonSerializedAttribute()] private api_csharp.lt.LaserTrackerInterface trackerInterface { get; set; }

        [field: NonSerializedAttribute()] private MainWindowM MainWinM { get; set; }
        [field: NonSerializedAttribute()] public LaserTrackerViewModel LaserTrackerViewModel { get; private set; }
        /// <summary>
        /// Holding each handler delegate in a readonly field keeps it reachable for as long as this
        /// handle lives, independent of any caller that receives it.
        /// </summary>
        [NonSerialized] private readonly api_csharp.lt.TaskUpdateCallBackDelegate taskUpdateCallBack;
        [NonSerialized] private readonly api_csharp.lt.MeasurementCallBackDelegate MeasurementUpdateCallBack;
        [NonSerialized] private readonly api_csharp.lt.MeasurementCallbackProbeDelegate MeasurementProbeUpdateCallBack;
        [NonSerialized] private readonly api_csharp.lt.StylusChangeCallbackDelegate StylusChangeCallBack;
        [NonSerialized] private readonly api_csharp.lt.ProbeSmartButtonCallbackDelegate ProbeSmartButtonCallbac;
        [NonSerialized] private readonly api_csharp.lt.MeasurementCallBack6DDelegate MeasurementCallBack6D;
        [NonSerialized] private readonly api_csharp.lt.ScanLineDataCallbackDelegate ScanLineDataCallback;
        [NonSerialized] private readonly api_csharp.lt.MeasurementCallbackTTLDelegate MeasurementCallbackTTLCallBack;
        /// <summary>
        /// Same delegate type as MeasurementUpdateCallBack, but it points at the multi-SMR handler,
        /// which collects points into MuliSMRCollectedData instead of the scan queue.
        /// </summary>
        [NonSerialized] private readonly api_csharp.lt.MeasurementCallBackDelegate MeasurementUpdateMultiSMRCallBack;
        /// <summary>
        /// Static, so one event is shared by every LaserTrackerHandle. Each constructor call adds
        /// MainWinM.ScriptHandle.SetInstrumentErrorMessage to it.
        /// </summary>
        [field: NonSerializedAttribute()] public static event InstrumentSDKErrorUpdateDelegate InstrumentSDKErrorUpdateEvent;
        [NonSerialized] private api_csharp.lt.RealTimeInfo RTData;
        /// <summary>
        /// Manual reset: once set it stays signalled until reset. TaskCallBackHandle sets it when
        /// the connect sequence ends in any of these cases: connect fails, auto-home is off, homing
        /// succeeds without an accessory, or a post-connect virtual level completes.
        /// </summary>
        [NonSerialized] private ManualResetEvent ConnectionResetEvent = new ManualResetEvent(false);
        [field: NonSerializedAttribute()] public api_csharp.lt.DeviceInformation LTDevice { get; set; }
        [field: NonSerializedAttribute()] private System.Timers.Timer RealTimeDisplayTimer { get; set; }
        [field: NonSerializedAttribute()] private System.Timers.Timer TimerForRealTimeDisplayForWeatherStation { get; set; }
        /// <summary>
        /// Filled by MeasurementCallbackFunc from SDK callback threads. ConcurrentQueue allows
        /// those threads to enqueue without an explicit lock.
        /// </summary>
        [field: NonSerializedAttribute()] private ConcurrentQueue<API.Globals.Point3D> scannedPointCloudsQueue { get; set; }
        /// <summary>
        /// Not marked NonSerialized, unlike most fields here, so it is kept when the handle is
        /// serialized.
        /// </summary>
        private UInt64 TotalPointCloudCount { get; set; }
        /// <summary>
        /// While true, MeasurementCallbackFunc sends every result, including results that carry an
        /// error code, to AppendStableDataCollectionData before any error check runs.
        /// </summary>
        public Boolean StablePointCollection { get; private set; } = false;
        private bool IsScanning { get; set; } = false;
        private string ActivePointGroup { get; set; } = "";
        [field: NonSerializedAttribute()] private UInt64 scanIndex { get; set; }
        [field: NonSerializedAttribute()] private string treeCurrentInternalName { get; set; }
        [field: NonSerializedAttribute()] private System.Threading.Tasks.Task ScanDataUpdateTask { get; set; }
        [NonSerialized] private api_csharp.lt.WeatherStationInfo WeatherStationInfo;
        [field: NonSerializedAttribute()] public float[] MaterialTemp { get; set; }

        [field: NonSerializedAttribute()] public API.Globals.TrackerDRO DROInformation { get; private set; }
        /// <summary>
        /// Completed with the success flag of a virtual level task. The null-conditional call makes
        /// this a no-op when no source exists, and TrySetResult ignores any completion after the
        /// first.
        /// </summary>
        [NonSerialized] private TaskCompletionSource<Boolean> FinishedEvent;
        [field: NonSerializedAttribute()] private List<string> PointsCollected { get; set; }
        [field: NonSerializedAttribute()] public bool IsDynamicMeasurementOn { get; set; } = false;
        /// <summary>
        /// Per-axis buffers for stable-point data. MovingWindowSize sets their window length, which
        /// defaults to 25 samples.
        /// </summary>
        [field: NonSerializedAttribute()] private Queue<float> StableDCXBuffer { get; set; }
        [field: NonSerializedAttribute()] private Queue<float> StableDCYBuffer { get; set; }
        [field: NonSerializedAttribute()] private Queue<float> StableDCZBuffer { get; set; }
        [field: NonSerializedAttribute()] private int MovingWindowIndex { get; set; }
        [field: NonSerializedAttribute()] private int MovingWindowSize { get; set; } = 25;

        public API.Globals.LaserTrackerSwHwInfo LaserTrackerSwHwInfo { get; set; }
        [field: NonSerializedAttribute()] public api_csharp.lt.ProbeStylusDetails ProbeStylusDetails { get; private set; }
        [field: NonSerializedAttribute()] private int NumberOfPointsToUpdateInVisualize { get; set; }
        [field: NonSerializedAttribute()] private string DefaultPointCloudsScanName { get; set; } = "LTScan";
        /// <summary>
        /// Set after every FSBS task result, whether or not it succeeded, so a waiter is released
        /// in both cases.
        /// </summary>
        [NonSerialized] private ManualResetEvent FSBSCallBackReceived = new ManualResetEvent(false);
        [field: NonSerializedAttribute()] private ulong ScanVizUpdateRate { get; set; } = 20;
        [field: NonSerializedAttribute()] private bool ApplyOffset { get; set; }
        /// <summary>
        /// Set after the first successful homing handled in TaskCallBackHandle. While it is true,
        /// later successful homings do not start the automatic virtual level step.
        /// </summary>
        [field: NonSerializedAttribute()] private bool HomedAfterConnect { get; set; }
        /// <summary>
        /// Marks a virtual level that was started by the connect sequence, so only that run signals
        /// ConnectionResetEvent. It is cleared after each virtual level result.
        /// </summary>
        [field: NonSerializedAttribute()] private bool VirtualLevelAfterConnect { get; set; }
        [field: NonSerializedAttribute()] public api_csharp.lt.DeviceModel DeviceModel { get; private set; }
        [field: NonSerializedAttribute()] public API.Globals.TrackerMode TrackerMode { get; private set; }
        [field: NonSerializedAttribute()] public event EventHandler LockedOn;
        /// <summary>
        /// Auto reset, so each single-probe result releases exactly one waiting thread. It is set
        /// only after the point has been added.
        /// </summary>
        [NonSerialized] private AutoResetEvent ProbeSinglePointTriggerAutoEvent = new AutoResetEvent(false);
        /// <summary>
        /// Released once per ProbeSinglePointMatrix result, after
        /// ProbeSinglePointTransformationMatrix has been replaced.
        /// </summary>
        [NonSerialized] private AutoResetEvent ProbeSinglePointMatrixAutoEvent = new AutoResetEvent(false);
        [field: NonSerializedAttribute()] private List<API.Globals.PointInPointCloud> Iscan3DScannedData { get; set; } = new List<API.Globals.PointInPointCloud>();
        [field: NonSerializedAttribute()] private List<MeasurePro.Wrappers.Vector3> DirectionVector { get; set; } = new List<MeasurePro.Wrappers.Vector3>();
        [field: NonSerializedAttribute()] private List<int> IScan3DScannedLineCount { get; set; } = new List<int>();
        [field: NonSerializedAttribute()] private Thread AddIscanThread { get; set; }
        [field: NonSerializedAttribute()] private ConcurrentQueue<api_csharp.lt.ScanLineData> IScanScannedData { get; set; }
        [field: NonSerializedAttribute()] private ulong ScanVizUpdateRate_ { get; set; } = 6;
        [field: NonSerializedAttribute()] private string ScanDataName { get; set; } = "LTIScan";
        [field: NonSerializedAttribute()] private string TreeCurrentInternalNamePC { get; set; }
        /// <summary>
        /// Holds a 4x4 matrix in row-major order: three rows of rotation values with the tip x, y
        /// or z as the fourth entry, then 0, 0, 0, 1.
        /// </summary>
        [field: NonSerializedAttribute()] private List<double> ProbeSinglePointTransformationMatrix { get; set; } = new List<double>();
        [field: NonSerializedAttribute()] private int NumberOfPointsToUpdateInVisualize_ { get; set; }
        [field: NonSerializedAttribute()] private UInt64 TotalScannedlinesCloudCount { get; set; }
        public string ComboLADARInstrumentName { get; set; } = string.Empty;
        public string ComboParentInstrumentName { get; set; } = string.Empty;
        /// <summary>
        /// Set after every point-to task result, successful or not.
        /// </summary>
        [NonSerialized] private ManualResetEvent PointToCallBackReceivedEvent = new ManualResetEvent(false);
        [field: NonSerializedAttribute()] public bool CameraSingleSearchEnableOrDisable { get; set; }
        [NonSerialized] private AutoResetEvent StablePointCollectionStateEvent = new AutoResetEvent(false);
        [NonSerialized] public api_csharp.lt.AccessoryModel AccessoryModel;
        [field: NonSerializedAttribute()] public bool TTLMeasurementON { get; private set; }
        [field: NonSerializedAttribute()] private bool AddTTLDataAsPointclouds { get; set; }
        [field: NonSerializedAttribute()] private Task TTLDataAdditionTask { get; set; }
        [field: NonSerializedAttribute()] private ProgressDialog DataCollectionPogressDialog { get; set; }
        [field: NonSerializedAttribute()] private api_csharp.lt.StablePointCollectionState StablePointCollectionState { get; set; }
        /// <summary>
        /// The multi-SMR callback adds to this list without creating it, so it must be assigned
        /// before that callback fires.
        /// </summary>
        [field: NonSerializedAttribute()] private List<API.Globals.Point3D> MuliSMRCollectedData { get; set; }
        /// <summary>The SMRs of the last multi-SMR measurement, in the tracker frame.</summary>
        [field: NonSerializedAttribute()] public List<API.Globals.Point3D> LastMultiSMRMeasurement { get; private set; } = new List<API.Globals.Point3D>();
        /// <summary>
        /// Serialized with the handle. It starts as the parameter directory from settings combined
        /// with a "LaserTracker" subfolder.
        /// </summary>
        public StringBuilder ParamPath = new StringBuilder(Path.Combine(MPSettings.ParameterDirectorySettings, "LaserTracker"));
        [NonSerialized] public api_csharp.lt.OperationMode previousLockOn;
        /// <summary>
        /// Auto reset, so each signal releases a single waiter.
        /// </summary>
        [NonSerialized] private AutoResetEvent MultiSMRDataCollectionCompletedEvent = new AutoResetEvent(false);
        #region Constructor/Destructor
        /// <summary>
        /// Builds the view model and SDK interface, binds each handler method to its delegate
        /// field, and subscribes the static SDK error event and LockedOn to the main window. The
        /// view model must exist before any connect result arrives, because TaskCallBackHandle
        /// reads LaserTrackerIP and ILTAutoHomeAfterConnect from it. An exception is only logged,
        /// so a failure partway through leaves the fields after that point at their defaults while
        /// the object is still returned.
        /// </summary>
        public LaserTrackerHandle(MainWindowM _MainWinM, string display_name = "") : base(display_name, API.Globals.InstrumentType.LaserTracker)
        {
            try
            {
                MainWinM = _MainWinM;
                LaserTrackerSwHwInfo = new API.Globals.LaserTrackerSwHwInfo();
                LaserTrackerViewModel = new LaserTrackerViewModel(this, MainWinM);
                taskUpdateCallBack = new api_csharp.lt.TaskUpdateCallBackDelegate(TaskUpdate);
                trackerInterface = new api_csharp.lt.LaserTrackerInterface();
                MeasurementUpdateCallBack = new api_csharp.lt.MeasurementCallBackDelegate(MeasurementCallbackFunc);
                MeasurementUpdateMultiSMRCallBack = new api_csharp.lt.MeasurementCallBackDelegate(MeasurementUpdateMultiSMRCallBackFunc);
                MeasurementProbeUpdateCallBack = new api_csharp.lt.MeasurementCallbackProbeDelegate(MeasurementCallbackProbeFunc);
                StylusChangeCallBack = new api_csharp.lt.StylusChangeCallbackDelegate(StylusChangeCallBackFunc);
                ProbeSmartButtonCallbac = new api_csharp.lt.ProbeSmartButtonCallbackDelegate(ProbeSmartButtonCallbacFunc);
                MeasurementCallBack6D = new api_csharp.lt.MeasurementCallBack6DDelegate(MeasurementCallBack6DFunc);
                ScanLineDataCallback = new api_csharp.lt.ScanLineDataCallbackDelegate(ScanLineDataCallbackFunc);
                MeasurementCallbackTTLCallBack = new api_csharp.lt.MeasurementCallbackTTLDelegate(MeasurementCallbackTTLCallBackFunc);
                trackerInterface.SetDirectory(sTrackerFolder);
                TotalPointCloudCount = 0;
                treeCurrentInternalName = "";
                IsDynamicMeasurementOn = false;
                StableDCXBuffer = new Queue<float>();
                StableDCYBuffer = new Queue<float>();
                StableDCZBuffer = new Queue<float>();
                scannedPointCloudsQueue = new ConcurrentQueue<API.Globals.Point3D>();
                MaterialTemp = null;
                // The event is static, so this subscription stays on the shared event after this
                // handle is cleared or deleted.
                InstrumentSDKErrorUpdateEvent += MainWinM.ScriptHandle.SetInstrumentSDKErrorMessage;
                DROInformation = new API.Globals.TrackerDRO();
                // Starts with an empty stylus description of zero diameter, zero length and an
                // empty id.
                ProbeStylusDetails = new api_csharp.lt.ProbeStylusDetails { diameter = 0, length = 0, id = "" };
                LockedOn += MainWinM.TrackerLockedOnEvent;
                IScanScannedData = new ConcurrentQueue<api_csharp.lt.ScanLineData>();
                TreeCurrentInternalNamePC = "IScanData";
                CameraSingleSearchEnableOrDisable = false;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Runs on the finalizer thread at a time chosen by the garbage collector. It releases the
        /// view model and disconnects only while IsDeviceConnected is true. Exceptions are caught
        /// because an exception that escapes a finalizer ends the process.
        /// </summary>
        ~LaserTrackerHandle()
        {
            try
            {
                if (LaserTrackerViewModel != null)
                {
                    LaserTrackerViewModel.ClearDataAfterDelete();
                    LaserTrackerViewModel = null;
                }
                if (trackerInterface != null && IsDeviceConnected)
                {
                    trackerInterface.Disconnect();
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        #endregion
        /// <summary>
        /// Releases the view model only. The tracker connection and the event subscriptions are
        /// left as they are. A second call finds the view model already null and still reports
        /// success.
        /// </summary>
        public override MPError.ErrorCode ClearDataAfterDelete()
        {
            try
            {

                if (LaserTrackerViewModel != null)
                {
                    LaserTrackerViewModel.ClearDataAfterDelete();
                    LaserTrackerViewModel = null;
                }
                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return MPError.ErrorCode.MP_THREW_EXCEPTION;
        }
        #region API CallBack
        /// <summary>
        /// Copies the result and hands it to a new thread, so the SDK callback returns at once.
        /// Because each result gets its own thread, two results that arrive close together may be
        /// handled in either order.
        /// </summary>
        private void TaskUpdate(api_csharp.lt.TaskResult e, Object sender)
        {
            api_csharp.lt.TaskResult task_result_;

            try
            {
                task_result_ = e;

                Thread TaskHandlingThread = new Thread(() => TaskCallBackHandle(task_result_));
                TaskHandlingThread.Start();
                LogError.logger.Debug("TaskCallBackHandle Thread started");
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Dispatches one task result on its kind. Failures are shown as a message box with the SDK
        /// error text and passed to SetInstrumentErrorMessageForScript. Each branch then sets the
        /// wait handle or command completion its caller waits on.
        /// </summary>
        private void TaskCallBackHandle(api_csharp.lt.TaskResult task_result_)
        {
            try
            {
                StringBuilder sb = new StringBuilder("Task Update: Task Number: " + task_result_.task.ToString() + ",Success: " + task_result_.success.ToString() + ",Error Code: " + task_result_.error_code.ToString());
                LogError.logger.Info(sb.ToString());

                if (task_result_.task == api_csharp.lt.TaskMode.TaskConnect)
                {
                    if (task_result_.success == false)
                    {
                        // For this error the handling moves to a separate task and the method
                        // returns. As a result, IsDeviceConnected, DROInformation.IsConnected and
                        // ConnectionResetEvent are not updated here.
                        if (task_result_.error_code == api_csharp.lt.ErrorType.ErrorProbePRMNotFound)
                        {
                            Task UpdateTaskFailureReason = new Task(() => HandleIfProbePRMNotFound());
                            UpdateTaskFailureReason.Start();
                            return;
                        }
                        else
                        {
                            string error_string;
                            trackerInterface.GetErrorMessage(task_result_.error_code, out error_string);
                            MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.ConnectionFailedWithError + ": " + task_result_.error_code + "\n" + error_string, MeasurePro.Properties.Resources.PopUpMeasureProTrackerHandle);
                            SetInstrumentErrorMessageForScript(task_result_.error_code);
                        }
                    }
                    else
                    {
                        // AccessoryModel, read from the device here, later decides whether a
                        // successful homing goes on to a virtual level.
                        LTDevice = trackerInterface.GetDeviceInformation();
                        AccessoryModel = LTDevice.accessory_model;
                        UpdateSDKAndTrackerVersions(LTDevice);
                    }

                    // The chained assignment gives the handle and the DRO data the same connected
                    // flag.
                    IsDeviceConnected = DROInformation.IsConnected = task_result_.success;
                    ConnectionIPAddress = LaserTrackerViewModel.LaserTrackerIP;

                    // With auto-home on, the connect waiter is released by the end of the chain.
                    // For example, with a probe accessory: Home runs, then the homing result sets
                    // HomedAfterConnect and starts VirtualLevel, and that result finally sets
                    // ConnectionResetEvent. Without an accessory, the event is set after homing.
                    // If homing fails, none of these branches set it.
                    if (LaserTrackerViewModel.ILTAutoHomeAfterConnect == true && task_result_.success)
                    {
                        Home();
                        LogError.logger.Info("Home called after Connect");
                    }
                    else
                    {
                        ConnectionResetEvent.Set();
                    }
                }
                else if (task_result_.task == api_csharp.lt.TaskMode.TaskVirtualLevel)
                {
                    LoadingAnimationModel.Instance.HideAnimation();
                    if (task_result_.success == false)
                    {
                        LogError.logger.Warn("Virtual Level Unsuccessful. Error Code: " + task_result_.error_code);
                        string error_string;
                        trackerInterface.GetErrorMessage(task_result_.error_code, out error_string);
                        // This handler runs on a worker thread, so the message box is marshalled
                        // to the UI thread.
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpVirtualLevelOperationFailedWithError + ": " + task_result_.error_code + "\n" + error_string, MeasurePro.Properties.Resources.PopUpMeasureProTrackerHandle);
                        });

                        SetInstrumentErrorMessageForScript(task_result_.error_code);
                        MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Tracker Virtual Level Failed.", API.Globals.StatusBarMessage.Failed);
                    }
                    else
                    {
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            // Saving the level frame also runs on the UI thread.
                            SaveVirtualLevelFrame();
                        });
                        MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Tracker Virtual Level Successful.", API.Globals.StatusBarMessage.Successful);
                    }

                    // Only a virtual level started by the connect sequence releases the connect
                    // waiter. Clearing the flag afterwards keeps manual virtual levels from
                    // setting the event.
                    if (VirtualLevelAfterConnect == true)
                    {
                        ConnectionResetEvent.Set();
                    }
                    VirtualLevelAfterConnect = false;
                    FinishedEvent?.TrySetResult(task_result_.success);
                    // Both command names are reported so that either command that started the
                    // level is marked finished.
                    MeasureProCommandManager.CommandFinished("LT Virtual Level", task_result_.success);
                    MeasureProCommandManager.CommandFinished("LT Virtual Level UI", task_result_.success);
                }
                else if (task_result_.task == api_csharp.lt.TaskMode.TaskHoming)
                {
                    // The busy animation is hidden first, whatever the outcome.
                    LoadingAnimationModel.Instance.HideAnimation();
                    if (task_result_.success == false)
                    {
                        string error_string;
                        trackerInterface.GetErrorMessage(task_result_.error_code, out error_string);
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpHomingFailedWithError + ": " + task_result_.error_code + "\n" + error_string, MeasurePro.Properties.Resources.PopUpMeasureProTrackerHandle);
                        SetInstrumentErrorMessageForScript(task_result_.error_code);
                        MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Tracker Homing Failed.", API.Globals.StatusBarMessage.Failed);
                    }
                    else
                    {
                        MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Tracker Homed.", API.Globals.StatusBarMessage.Successful);
                    }

                    MeasureProCommandManager.CommandFinished("LT Home", task_result_.success);
                    // The success check keeps a failed first homing from marking the connect chain
                    // as done, so a later successful homing can still continue it.
                    if (HomedAfterConnect == false && task_result_.success == true)
                    {
                        HomedAfterConnect = true;
                        if (AccessoryModel != api_csharp.lt.AccessoryModel.AccessoryModelNone)
                        {
                            VirtualLevelAfterConnect = true;
                            VirtualLevel();
                        }
                        else
                        {
                            ConnectionResetEvent.Set();
                        }
                    }
                }
                else if (task_result_.task == api_csharp.lt.TaskMode.TaskJoggingByRelativeXYZ)
                {
                    if (task_result_.success == false)
                    {
                        string error_string;
                        trackerInterface.GetErrorMessage(task_result_.error_code, out error_string);
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpJogByFailedWithError + ": " + task_result_.error_code + "\n" + error_string, MeasurePro.Properties.Resources.PopUpMeasureProTrackerHandle);
                        SetInstrumentErrorMessageForScript(task_result_.error_code);
                    }
                    // The animation is hidden after the result for both success and failure.
                    LoadingAnimationModel.Instance.HideAnimation();
                }
                else if (task_result_.task == api_csharp.lt.TaskMode.TaskJoggingByAzEl)
                {
                    if (task_result_.success == false)
                    {
                        string error_string;
                        trackerInterface.GetErrorMessage(task_result_.error_code, out error_string);
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpJogByFailedWithError + ": " + task_result_.error_code + "\n" + error_string, MeasurePro.Properties.Resources.PopUpMeasureProTrackerHandle);
                        SetInstrumentErrorMessageForScript(task_result_.error_code);
                    }
                    LoadingAnimationModel.Instance.HideAnimation();
                }
                else if (task_result_.task == api_csharp.lt.TaskMode.TaskPointTo)
                {
                    if (task_result_.success == false)
                    {
                        string error_string;
                        trackerInterface.GetErrorMessage(task_result_.error_code, out error_string);
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpJogByFailedWithError + ": " + task_result_.error_code + "\n" + error_string, MeasurePro.Properties.Resources.PopUpMeasureProTrackerHandle);
                        SetInstrumentErrorMessageForScript(task_result_.error_code);
                    }
                    // Releases the point-to waiter for both outcomes, then reports both point-to
                    // command names.
                    PointToCallBackReceivedEvent.Set();
                    MeasureProCommandManager.CommandFinished("LT Point to", task_result_.success);
                    MeasureProCommandManager.CommandFinished("LT Point to Set XYZ", task_result_.success);
                }
                else if (task_result_.task == api_csharp.lt.TaskMode.TaskRunFSBS)
                {
                    if (task_result_.success == false)
                    {
                        string error_string;
                        trackerInterface.GetErrorMessage(task_result_.error_code, out error_string);
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpFSBSFailedWithError + ": " + task_result_.error_code + "\n" + error_string, MeasurePro.Properties.Resources.PopUpMeasureProTrackerHandle);
                        SetInstrumentErrorMessageForScript(task_result_.error_code);
                    }
                    FSBSCallBackReceived.Set();
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Acts only on error-free results while the probe accessory is active, and routes each one
        /// by TrackerMode. Results in any other mode or accessory state are dropped without a log
        /// entry. Results that carry an error code are only logged.
        /// </summary>
        private void MeasurementCallbackProbeFunc(api_csharp.lt.MeasurementResultProbe result, Object param)
        {
            try
            {
                if (result.error_code == api_csharp.lt.ErrorType.ErrorNone)
                {
                    if (AccessoryModel == api_csharp.lt.AccessoryModel.AccessoryModelProbe && TrackerMode == API.Globals.TrackerMode.ProbeContiProbing)
                    {
                        AddProbeSinglePoint(result);
                    }
                    else if (AccessoryModel == api_csharp.lt.AccessoryModel.AccessoryModelProbe && TrackerMode == API.Globals.TrackerMode.ProbeScan)
                    {
                        AddProbeScanData(result);
                    }
                    else if (AccessoryModel == api_csharp.lt.AccessoryModel.AccessoryModelProbe && TrackerMode == API.Globals.TrackerMode.ProbeSingle)
                    {
                        // The point is added before the event is set, so a released waiter already
                        // sees it.
                        AddProbeSinglePoint(result);
                        ProbeSinglePointTriggerAutoEvent.Set();
                    }
                    else if (AccessoryModel == api_csharp.lt.AccessoryModel.AccessoryModelProbe && TrackerMode == API.Globals.TrackerMode.ProbeSinglePointMatrix)
                    {
                        // A new list is assigned instead of changing the old one. The layout is
                        // row-major: rotation values 0–2 then tip x, values 3–5 then tip y, values
                        // 6–8 then tip z, then the row 0, 0, 0, 1.
                        ProbeSinglePointTransformationMatrix = new List<Double>(16) { result.rotation_matrix[0], result.rotation_matrix[1], result.rotation_matrix[2], result.tip_position.x
                        ,result.rotation_matrix[3], result.rotation_matrix[4], result.rotation_matrix[5], result.tip_position.y
                        ,result.rotation_matrix[6], result.rotation_matrix[7], result.rotation_matrix[8], result.tip_position.z
                        ,0, 0, 0, 1};
                        ProbeSinglePointMatrixAutoEvent.Set();
                    }

                }
                else
                {
                    LogError.logger.Warn("CallBack From SDK returned Error Code" + result.error_code);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        private void MeasurementCallbackFunc(api_csharp.lt.MeasurementResult result, Object param)
        {
            try
            {
                Console.WriteLine("result.stable_point_collection_state: " + result.stable_point_collection_state + ". result.error_code: " + result.error_code);
                // This check comes before any error handling, so stable collection receives
                // errored results too. Each result starts its own thread, and the threads can
                // finish in any order.
                if (StablePointCollection == true)
                {
                    //StablePointCollection CallBack processing goes here
                    new Thread(() => AppendStableDataCollectionData(result)).Start();
                    return;
                }

                if (result.error_code == api_csharp.lt.ErrorType.ErrorNone)
                {
                    // Only error-free points are queued; the conversion uses the Point3D
                    // constructor that takes the measured point.
                    scannedPointCloudsQueue.Enqueue(new API.Globals.Point3D(result.measured_point));
                }
                else
                {
                    // When the SMR is lost, probing is stopped in the background through the main
                    // window, and then a message tells the user the measurement stopped. Any other
                    // error code is only logged.
                    if (result.error_code == api_csharp.lt.ErrorType.ErrorSMRNotFound)
                    {
                        Task MouseLeftUpTask = new Task(() => MainWinM.LaserTrackerStopProbingFunc(this.DisplayName));
                        MouseLeftUpTask.Start();
                        string error_string;
                        trackerInterface.GetErrorMessage(result.error_code, out error_string);
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpSMRMeasurementFailedWithError + ": " + result.error_code + "\n" + MeasurePro.Properties.Resources.PopUpMeasurementStopped, MeasurePro.Properties.Resources.PopUpMeasureProTrackerHandle);
                    }
                    LogError.logger.Warn("CallBack From SDK returned Error Code" + result.error_code);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Appends each error-free point to MuliSMRCollectedData and shows the running count in the
        /// main window.
        /// </summary>
        private void MeasurementUpdateMultiSMRCallBackFunc(api_csharp.lt.MeasurementResult result, Object param)
        {
            try
            {
                LogError.logger.Info("CallBack From SDK returned Error Code" + result.error_code);
                if (result.error_code == api_csharp.lt.ErrorType.ErrorNone)
                {
                    MuliSMRCollectedData.Add(new API.Globals.Point3D(result.measured_point));
                    // The "#,##" format groups thousands, so 1234 shows as "1,234" and 1 shows as
                    // "1". The count is at least 1 here because a point was just added.
                    MainWinM.PointCloudCount = MuliSMRCollectedData.Count.ToString("#,##");
                }
                else if (result.error_code == api_csharp.lt.ErrorType.ErrorScanStopped)
                {
                    // A scan-stopped code marks the end of the run. The collected points are then
                    // handed to AddMultiSMRCollectedData on a new thread, so the callback returns
                    // immediately.
                    new Thread(() => AddMultiSMRCollectedData()).Start();
                }
                else
                {
                    // Any other error code shows the SDK code and tells the user the measurement
                    // stopped. The collected points are not processed in this case.
                    string error_string;
                    trackerInterface.GetErrorMessage(result.error_code, out error_string);
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpixteVioMultiSMRMeasurementFailedWithError + ": " + result.error_code + "\n" + MeasurePro.Properties.Resources.PopUpMeasurementStopped, MeasurePro.Properties.Resources.PopUpMeasureProTrackerHandle);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        #endregion
    }
}
