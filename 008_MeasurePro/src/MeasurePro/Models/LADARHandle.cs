using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;

using API;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Models.Instruments;
using LadarInterfaceCSharpWrapper;
using MeasurePro.ViewModels;
using MeasurePro.DialoguesModels;

using Point = API.Globals.Point3D;
using API.Globals;
using Globals = API.Globals;
using static API.Globals.Constants;



using static MeasurePro.DialoguesModels.MeasureProSetting;
using Unity;

namespace MeasurePro.Models
{
    [Serializable]
    public partial class LADARHandle : Instrument
    {
        #region Events -- 

        /// <summary>
        /// None of the fields below take part in serialization. A deserialized instance has no
        /// device, timers or events until these are set up again.
        /// </summary>
        [NonSerialized]
        private MainWindowM MainWinM;

        [NonSerialized]
        private LadarInterface laserRadarDevice;
        /// <summary>
        /// The SDK callback delegates are kept in fields so they stay alive for as long as the
        /// native side can call them.
        /// </summary>
        [NonSerialized]
        private readonly TaskUpdateCallBack taskUpdateCallBack;
        [NonSerialized]
        private readonly LadarScanDataDelegate laserRadarScanDataDelegate;
        [NonSerialized]
        private readonly BatchSinglePointMeasurementCallback BatchSinglePointMeasurementCallbackDelegate;

        /// <summary>
        /// These events are static, so every LADAR instance shares the same subscribers.
        /// </summary>
        [field: NonSerialized]
        public static event ToolBallDataCompletedDelegate ToolBallDataCompleteEvent;
        [field: NonSerialized]
        public static event LDTaskUpdateDelegate LadarTaskUpdateEvent;
        [field: NonSerialized]
        public static event ToolBallScanCompletedDelegate ToolBallScanCompleteEvent;
        [field: NonSerialized]
        public static event LDVideoStream LDVideoStreamEvent;
        [field: NonSerialized]
        public static event InstrumentSDKErrorUpdateDelegate InstrumentSDKErrorUpdateEvent;
        #endregion

        /// <summary>
        /// The folder is built from the entry assembly's location by cutting at the last backslash,
        /// so it is always the API\LADAR folder beside the executable.
        /// </summary>
        [NonSerialized]
        private readonly string dllPath = Assembly.GetEntryAssembly().Location.Substring(0, Assembly.GetEntryAssembly().Location.LastIndexOf('\\')) + "\\API\\LADAR";

        #region Timers -- 
        [NonSerialized]
        private System.Timers.Timer timerForRealTimeDisplay;

        [NonSerialized]
        private System.Timers.Timer timerForConnectionCheck;

        [NonSerialized]
        private System.Timers.Timer timerForRealTimeDisplayForWeatherStation;

        [NonSerialized]
        private System.Timers.Timer timerForVideoStreaming;
        #endregion

        /// <summary>
        /// A value of -1 means no connection-check timestamp has been seen yet.
        /// </summary>
        [NonSerialized]
        private int previousTimeStampForConnectionCheck = -1;

        #region Properties -- 
        [NonSerialized]
        private RealTimeData realTimeStruct;

        [NonSerialized]
        private WeatherStationData weatherStationData;

        [field: NonSerialized]
        public bool IsScanning { get; private set; }

        [field: NonSerialized]
        public bool IsSetPointSuccessful { get; private set; }

        [NonSerialized]
        public ScanSettings scanSettings;

        [NonSerialized]
        private readonly string LastestGePointValueString;

        [field: NonSerialized]
        public bool ScanningStopped { get; private set; }
        [NonSerialized]
        private string treeCurrentInternalName;

        [field: NonSerialized]
        public ulong TotalNumberOfScannedPoints { get; private set; } = 0;


        [NonSerialized]
        private int numberOfPointsToUpdateInVisualize;

        [NonSerialized]
        private Vector3 lastestGetPointValue;

        [NonSerialized]
        private int scanIndex;

        [NonSerialized]
        private string defaultPointCloudsScanName_;

        [NonSerialized]
        private int scanVizUpdateRate;

        [NonSerialized]
        private const int MAX_ERRORSTRING_LENGTH = 1024;
        [field: NonSerialized]
        public API.Globals.InstrumentServoMode CurrentLRMode { get; private set; } = API.Globals.InstrumentServoMode.Servo;

        [NonSerialized]
        private ConcurrentQueue<ScanLine> scannedPointCloudsQueue;
        [NonSerialized]
        private Thread ScanDataUpdateTask;

        [NonSerialized]
        private ToolballScanDataCallback ToolballScanDataCallback;
        [NonSerialized]
        public LadarGuiSettings LadarGUISettings;

        [NonSerialized]
        private bool ScanAllInProgress;
        [NonSerialized]
        public ScanParamsToolBall ScanParamsToolBall;

        [NonSerialized]
        private string CurrentToolBallScanName;
        [NonSerialized]
        private bool ScaleBarTestInProgress;
        [NonSerialized]
        private bool EndToolballScanAll;

        [NonSerialized]
        private string ScanStatusDumpFileName;

        [NonSerialized]
        public object[] commandArguments;
        [NonSerialized]
        private List<string> ScanPathNames = new List<string>();

        [NonSerialized]
        private ManualResetEvent ConnectionResetEvent = new ManualResetEvent(false);

        [NonSerialized]
        private LADARRealTimeDataForDisplay LadarRealTimeDataForDisplay = new LADARRealTimeDataForDisplay();

        [NonSerialized]
        private List<PointInPointCloud> ScannedData = new List<PointInPointCloud>();
        [field: NonSerialized]
        private List<int> ScannedLineCount { get; set; } = new List<int>();

        [field: NonSerialized]
        public bool LTandi360Detected { get; set; }
        [field: NonSerialized]
        public bool LDi360FileRead { get; set; }
     
        [field: NonSerialized]
        private ManualResetEvent startScanResetEvent
        {
            get; set;
        } = new ManualResetEvent(false);

        [field: NonSerialized]
        private bool SaveGeneratedPaths { get; set; } = true;

        [NonSerialized]
        public float[] MaterialTemp;

        [field: NonSerialized]
        private ManualResetEvent getPointResetEvent
        {
            get; set;
        } = new ManualResetEvent(false);

        [field: NonSerialized]
        public MeasurePro.ViewModels.LADARViewModel LADARViewModel { get; private set; }

        [field: NonSerialized]
        private List<List<Point>> LDScanningSimulationPoints { get; set; } = new List<List<Point>>();

        [field: NonSerialized]
        private bool SimulatingPointClouds { get; set; }

        [field: NonSerialized]
        public bool PointToDone { get; set; }

        [field: NonSerialized]
        public string ToolballGroupName { get; set; } = "";

        [field: NonSerialized]
        private ManualResetEvent toolballDataCollectionResetEvent
        {
            get; set;
        } = new ManualResetEvent(false);

        [field: NonSerialized]
        public API.Globals.LaserRadarSwHwInfo LadarSwHwInfo { get; set; } = new API.Globals.LaserRadarSwHwInfo();

   
        [field: NonSerialized]
        private bool IsQvcStepCompleted { get; set; }

        [field: NonSerialized]
        private bool IsFSBSSuccessful { get; set; }

        #region Scale Bar Calibration -- 

        [field: NonSerialized]
        public bool LDLTI360IFCProcessActive { get; set; }

        [field: NonSerialized]
        private bool IsScalebarCaliCompleted { get; set; }
        #endregion

        [field: NonSerialized]
        private Globals.LD2LTaccessoryComboCalibrationData LD2LTaccessoryComboCalibrationData { get; set; }
        #endregion

        #region LADAR Multiple Devices fields -- 
        /// <summary>
        /// These two names are the only fields here that are serialized; both default to empty.
        /// </summary>
        public string ComboTrackerInstrumentName { get; set; } = string.Empty;
        public string ComboParentInstrumentName { get; set; } = string.Empty;
        #endregion

        #region Constructor-destructor -- 
        /// <summary>
        /// Registers this unit's display name with its device number, then takes a slot in
        /// Initialize. A failure is only logged, so the object can come out partly set up.
        /// </summary>
        public LADARHandle(MainWindowM _MainWinM, string display_name = "") : base(display_name, InstrumentType.LADAR)
        {
            try
            {
                MainWinM = _MainWinM;
                taskUpdateCallBack = TaskUpdate;
                laserRadarScanDataDelegate = GetScanData;
                BatchSinglePointMeasurementCallbackDelegate = GetBatchSinglePointMeasurement;
                /* To solve the issue when more than 4 LADARS are added in the GUI...
                 * If there are 4 LADARs, then device name will be refered as "Ladar4" when added for a 5th time.
                 * With this, Manufacturer - Ladar does not allow more than 4 device connections. (which is not true realtime as per SDK)
                 * So, to start the count from device 1 or 2 (which ever available first), this LDDisplayNameSDKCounter is added which mantains the list of LADARs added so for to the GUI.
                
                 * NOTE : This LDDisplayNameSDKCounter list CAN NOT be cleared without which this objective will not be achieved. */

                LDDisplayNameSDKCounter.Add(this.DisplayName, DeviceCounterForMultiDevice);
                // The label is set here because the field is readonly and can only be assigned in
                // a constructor.
                LastestGePointValueString = "LADAR " + MeasurePro.Properties.Resources.Point;
                // Initialize runs after the name has been registered, since its slot search reads
                // LDDisplayNameSDKCounter.
                Initialize();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Releases the device slot only if the device is still connected. Timers are stopped
        /// without null checks, and an exception here is only logged.
        /// </summary>
        ~LADARHandle()
        {
            try
            {
                if (laserRadarDevice != null && IsDeviceConnected)
                {
                    laserRadarDevice.DisconnectDevice();
                    timerForRealTimeDisplay.Stop();
                    timerForRealTimeDisplayForWeatherStation.Stop();
                    timerForConnectionCheck.Stop();

                    // The counter decrement and name removal mirror the registration in the
                    // constructor; skipping them keeps the slot taken.
                    DeviceCounterForMultiDevice--;
                    LDDisplayNameSDKCounter.Remove(this.DisplayName); // see constructor for more details on LDDisplayNameSDKCounter.

                    if (LADARViewModel != null)
                    {
                        LADARViewModel.ClearDataAfterDelete();
                        LADARViewModel = null;
                    }
                }
            } catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Creates a new LADAR object with the display name of the passed LADAR object.
        /// </summary>
        /// <param name="ladar">The LADAR object whose display name is used.</param>
        public LADARHandle(MainWindowM _MainWinM, LADARHandle ladar) : base(ladar.DisplayName, InstrumentType.LADAR)
        {
            try
            {
                MainWinM = _MainWinM;
                taskUpdateCallBack = TaskUpdate;
                laserRadarScanDataDelegate = GetScanData;
                BatchSinglePointMeasurementCallbackDelegate = GetBatchSinglePointMeasurement;
                /* To solve the issue when more than 4 LADARS are added in the GUI...
                 * If there are 4 LADARs, then device name will be refered as "Ladar4" when added for a 5th time.
                 * With this, Manufacturer - Ladar does not allow more than 4 device connections. (which is not true realtime as per SDK)
                 * So, to start the count from device 1 or 2 (which ever available first), this LDDisplayNameSDKCounter is added which mantains the list of LADARs added so for to the GUI.
                 * NOTE : This LDDisplayNameSDKCounter list CAN NOT be cleared without which this objective will not be achieved. */
                LDDisplayNameSDKCounter.Add(this.DisplayName, DeviceCounterForMultiDevice);
                LastestGePointValueString = "LADAR " + MeasurePro.Properties.Resources.Point;

                Initialize();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        #endregion
        #region Other methods -- 
        private void Initialize()
        {
            try
            {
                LADARViewModel = new ViewModels.LADARViewModel(this, MainWinM);

                ToolballScanDataCallback = GetToolBallScanData;

                /* check comments LDDisplayNameSDKCounter in constructor for details */
                DeviceCounterForMultiDevice++;
                LDDisplayNameSDKCounter.Remove(this.DisplayName);
                // Multi-unit numbering: after the increment, a number already held by another
                // unit, or a count above 4, is replaced by the first free number from 1 to 4.
                if (LDDisplayNameSDKCounter.ContainsValue(DeviceCounterForMultiDevice) || DeviceCounterForMultiDevice > 4)
                {
                    if (LDDisplayNameSDKCounter.Count <= 3)
                    {
                        // The numbers 1 to 4 add up to 10, so with at most three units listed, 10
                        // minus the sum of their numbers is the one free number only when exactly
                        // three are listed. Example: units 1, 2 and 4 give 10 - 7 = 3. With fewer
                        // units listed the result can be 5 or more and is discarded, and the
                        // check below picks the number.
                        int newDeviceCount = 10 - LDDisplayNameSDKCounter.Values.Sum(x => x);
                        if (newDeviceCount < 5)
                        {
                            DeviceCounterForMultiDevice = newDeviceCount;
                        }
                    }
                }
                // A number still taken, or above 4, is replaced by the first free number from 1 to 4.
                if (LDDisplayNameSDKCounter.ContainsValue(DeviceCounterForMultiDevice) || DeviceCounterForMultiDevice > 4)
                {
                    int freeDeviceNumber = Enumerable.Range(1, 4).FirstOrDefault(n => !LDDisplayNameSDKCounter.ContainsValue(n));
                    if (freeDeviceNumber != 0)
                    {
                        DeviceCounterForMultiDevice = freeDeviceNumber;
                    }
                }
                LDDisplayNameSDKCounter[this.DisplayName] = DeviceCounterForMultiDevice;

                // The device object is created with the numbered slot chosen above, so that number
                // must be final before this line.
                laserRadarDevice = new Ladar(DeviceCounterForMultiDevice);

                IsDeviceConnected = false;
                IsScanning = false;
                realTimeStruct = new RealTimeData();
                weatherStationData = new WeatherStationData();
                ScanningStopped = false;
                treeCurrentInternalName = "";
                defaultPointCloudsScanName_ = "LADARScan";
                scanIndex = 0;
                scanVizUpdateRate = 10;
                numberOfPointsToUpdateInVisualize = 0;
                scannedPointCloudsQueue = new ConcurrentQueue<ScanLine>();
                ScanDataUpdateTask = null;
                MaterialTemp = null;
                // These are static events, so this handler keeps the instance alive until it is
                // unsubscribed.
                MainWindowM.UnitsUpdateEvent += UnitsChangedUpdate;
                MainWindowM.PrecisionUpdateEvent += PrecisionChangedUpdate;
                // This handler goes on a static event too, so it is kept for every instance
                // created.
                InstrumentSDKErrorUpdateEvent += MainWinM.ScriptHandle.SetInstrumentSDKErrorMessage; 

                LadarGUISettings = new LadarGuiSettings();
                LadarGUISettings.unit = default(LadarGuiSettings.MeasurementUnits);
                // ScanParamsToolBall receives scanSettings here, before anything has assigned it
                // in this class.
                ScanParamsToolBall.settings = scanSettings;

                LADARViewModel.InitialGUIUpdates();
                /* Read L2L accessory calibration matrix on startup. */
                ReadLD2LTaccessoryTransformationMatrixFile(null);

                // The SDK DLL folder is set before any call that needs the native library.
                laserRadarDevice.SetDllDirectory(dllPath);

                StringBuilder sdkVersion = new StringBuilder(255);
                // Right after construction IsDeviceConnected is false, so the version query is
                // skipped and the version shows as "NA".
                if (IsDeviceConnected)
                {
                    laserRadarDevice.GetSdkVersionNumber(sdkVersion);
                }
                string sdkVersionString = sdkVersion?.ToString() ?? "";
                // IsNullOrWhiteSpace already covers the empty case; either way the stored version
                // is never empty.
                if (string.IsNullOrEmpty(sdkVersionString) || string.IsNullOrWhiteSpace(sdkVersionString))
                    sdkVersionString = "NA";
                LadarSwHwInfo.SDKVersion = sdkVersionString ?? "";

                /* FSBS completion will be delayed if 'QVC' and 'FSBS' are executing in parallel.. So wait-handle added */
                IsQvcStepCompleted = false;
                // The QVC wait handle is reset per instance, so a later FSBS step waits for this
                // unit's own QVC step rather than a signal left from before.
                QvcStepCompleted.Reset();

                IsScalebarCaliCompleted = false;
                // The scale bar calibration handle is reset the same way, so a waiting step does
                // not pass on an old signal.
                ScalebarCaliCompleted.Reset();

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Stops any timers that exist, drops the view model, and gives back this unit's slot and
        /// name entry.
        /// </summary>
        public override Utilities.ErrorHandle.MPError.ErrorCode ClearDataAfterDelete()
        {
            try
            {
                if (timerForRealTimeDisplay != null)
                {
                    timerForRealTimeDisplay.Stop();
                }

                if (timerForRealTimeDisplayForWeatherStation != null)
                {
                    timerForRealTimeDisplayForWeatherStation.Stop();
                }

                if (timerForConnectionCheck != null)
                {
                    timerForConnectionCheck.Stop();
                }

                if (LADARViewModel != null)
                {
                    LADARViewModel.ClearDataAfterDelete();
                    LADARViewModel = null;
                }
                // Each call decrements the counter again, so calling this twice, or calling it and
                // then the finalizer on a connected unit, lowers the count twice for one unit.
                DeviceCounterForMultiDevice--;
                LDDisplayNameSDKCounter.Remove(this.DisplayName); // see constructor for more details on LDDisplayNameSDKCounter.

                return Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return Utilities.ErrorHandle.MPError.ErrorCode.MP_THREW_EXCEPTION;
        }

        /// <summary>
        /// Refreshes the labels, then maps the length unit: meters only when the setting is M.
        /// Every other length unit becomes feet.
        /// </summary>
        private void UnitsChangedUpdate(object sender, UnitsUpdatedArgs e)
        {
            try
            {
                UpdateLaserRadarTaskInformationLabels();
                UpdateLaserRadarSettingsLabels();
                if (LADARViewModel != null)
                {
                    // The air temperature label is reset to fixed text whenever the units change.
                    LADARViewModel.LRSetLrAirTempLabel = "Air Temp";
                }
                if (MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.LengthUnit == LengthUnitType.LengthUnit_Meter)
                {

                    LadarGUISettings.unit = LadarGuiSettings.MeasurementUnits.Metric;
                }
                else
                {
                    LadarGUISettings.unit = LadarGuiSettings.MeasurementUnits.US_Customary;
                }
                UpdateLRGuiSettigs();

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Precision changes are subscribed to but do nothing here.
        /// </summary>
        private void PrecisionChangedUpdate(object sender, PrecisionUpdatedArgs e)
        {
        }
        #endregion

        #region Callback -- 

        /// <summary>
        /// Method called by the SDK when a task update is received. Hands the task result to the task callback handler on a new thread.
        /// </summary>
        /// <param name="taskResult">The task result sent by the SDK.</param>
        /// <param name="ptr">Pointer passed by the SDK.</param>

        void TaskUpdate(ref TaskResult taskResult, IntPtr ptr)
        {
            try
            {
                // The copy has to be taken before the thread starts; capturing the ref parameter
                // itself is not allowed inside a lambda.
                TaskResult task_result_ = taskResult;
                LogError.logger.Debug("Enter Callback for " + DisplayName);
                // The SDK passes the result by reference, so it is copied into a local first; the
                // new thread reads that copy and never touches the SDK's memory after this
                // callback returns.
                new Thread(() => { TaskCallBackHandle(task_result_); }).Start();
                LogError.logger.Info("TaskCallBackHandle Thread started for " + DisplayName);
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
