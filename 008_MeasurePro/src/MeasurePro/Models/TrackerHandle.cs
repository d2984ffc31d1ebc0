/*
 * Wraps a laser tracker driver as an Instrument. The constructor sets the starting state and
 * builds the two driver callback delegates. ConnectDevice creates the driver when first needed,
 * loads its library from dllPath once, and connects with ParamPath, ConnectionIPAddress and
 * SBCallback. DisconnectDevice only works after a successful connect, and it reads the connection
 * state back from the driver. ClearDataAfterDelete resets the stable-point history and the
 * counters without touching the connection.
 */
using System;
using System.Text;
using System.IO;
using System.Reflection;
using API.Globals;

namespace MeasurePro.Models
{
    [Serializable]
    public class TrackerHandle : Instruments.Instrument
    {
        /// <summary>
        /// Takes the entry assembly's location up to its last backslash and appends "\API\LT", so
        /// "C:\App\MeasurePro.exe" gives "C:\App\API\LT"; a location without a backslash makes
        /// LastIndexOf return -1, and Substring(0, -1) throws.
        /// </summary>
        public static string sTrackerFolder = Assembly.GetEntryAssembly().Location.Substring(0, Assembly.GetEntryAssembly().Location.LastIndexOf('\\')) + "\\API\\LT";
        public API.Globals.LaserTrackerSwHwInfo LaserTrackerSwHwInfo { get; set; }
        public API.Globals.LaserTrackerType RadianType { get; private set; }
        public laser_tracker_driver_wrapper.APIDEVICE_MODEL APIDEVICEMODEL { get; private set; }

        public bool AccessoryConnected { get; private set; }
        public string sAccType = "";
        public int iAccSn;

        /// <summary>
        /// Zero means no ixteVio handle has been obtained yet.
        /// </summary>
        private nint TrackerIxteVioHandle = (IntPtr)(0);
        public static string IXTEVIO_RESULT_FILENAME = "ixtevio_result.txt";
        public static string ROBOT_MATRIX_FILENAME = "RobotMatrix.txt";
        public static readonly int SMR_NUM = 4;
        /// <summary>
        /// Assigned only in the constructor, so it stays null if construction fails before that
        /// line.
        /// </summary>
        object StablePointDataCollectionLock; 

        bool calib_reset_ = true;
        private ulong scan_viz_update_rate_ = 200;  //modify this to be independent of display rate


        /// <summary>
        /// Settings parameter directory joined with "LaserTracker"; ConnectDevice passes it to
        /// ConnectFunc as a string.
        /// </summary>
        public StringBuilder ParamPath = new StringBuilder(Path.Combine(DialoguesModels.MeasureProSetting.MPSettings.ParameterDirectorySettings, "LaserTracker"));
        /// <summary>
        /// Built the same way as sTrackerFolder; ConnectDevice loads the RADIAN_PRO library from
        /// this folder.
        /// </summary>
        string dllPath = Assembly.GetEntryAssembly().Location.Substring(0, Assembly.GetEntryAssembly().Location.LastIndexOf('\\')) + "\\API\\LT";
        double single_point_measure_rms_threshold_ = 0.5;
        public int number_loops_for_prediction_ = 0;
        public bool is_dynamic_measurement_on_ = false;

        public float[] MaterialTemp = null;

        string tree_current_internal_name_pc_ = "";

        private int number_of_points_to_update_in_visualize_ =0; // updates data since the callback last started in pointcloud monitor
        private string rs_capture_path;
        private ulong total_point_cloud_count_ = 0;
        private string probe_data_name_ = "LTProbing";

        private int TubeCalibrationGroupID = 0;
        public int TubeCalibrationStepID = 0;
        /// <summary>
        /// The timestamp is fixed when the object is created, so one instance writes every dump to
        /// the same file name.
        /// </summary>
        private string vProbeSinglePointDumpFileName = "vProbePoints" + System.DateTime.Now.ToString("yyyy-MM-dd_HH_mm_ss") + ".txt";
        int MovingWindowSize = 25;
        LTStablePointStatus LTDataCollectionState = LTStablePointStatus.Initialization;
        private LTStableCriteria IFMStable;
        private int MovingWindowIndex=0;
        LTStableCriteria PreIFMStatus;
        Point3D HistoryPos = new Point3D();
        private bool Current_PE = false;
        string ActivePointGroup = "";
        /// <summary>
        /// Several fields set here already have the same values from their initializers. Any
        /// exception is logged and swallowed, so a caller still gets an object, possibly with a
        /// null lock or null callbacks.
        /// </summary>
        public TrackerHandle(MainWindowM main_window, string display_name = "") : base(display_name, InstrumentType.Radian)
        {
           
            try
            {
               
                single_point_measure_rms_threshold_ = 0.5;
                number_loops_for_prediction_ = 0;
                StablePointDataCollectionLock = new object();
                RadianType = LaserTrackerType.RadianPro;

                is_dynamic_measurement_on_ = false;

                total_point_cloud_count_ = 0;

                tree_current_internal_name_pc_ = "";
                probe_data_name_ = "LTProbing";

                HistoryPos = new Point3D();
                MovingWindowIndex = 0;

                ApplyOffset = false;

                MaterialTemp = null;

                // The delegates are held in fields; SBCallback is the one handed to the driver in
                // ConnectDevice.
                accMeasCallback = new laser_tracker_driver_wrapper.AccMeasureCallBack(AccMeasureCallBack);
                SBCallback = new laser_tracker_driver_wrapper.SmartButtonCallBack(SmartButtonCallBack);
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            

        }
        #region public method

        private void AccMeasureCallBack()
        {

        }

        private void SmartButtonCallBack(int result)
        {

        }
        /// <summary>
        /// NonSerialized keeps these driver delegates out of the serialized state of this
        /// [Serializable] class.
        /// </summary>
        [NonSerialized] public laser_tracker_driver_wrapper.AccMeasureCallBack accMeasCallback;
        [NonSerialized] public laser_tracker_driver_wrapper.SmartButtonCallBack SBCallback;
        #endregion
   
        private bool IsTrackerDllsLoaded = false;
        private bool ApplyOffset = false;
        private bool ProbeTriggered = false;
        public laser_tracker_driver_wrapper.OPERATION_MODE previousLockOn;

        /// <summary>
        /// Created on the first ConnectDevice call and then reused for later connects and
        /// disconnects.
        /// </summary>
        [NonSerialized]
        private laser_tracker_driver_wrapper.LaserTrackerDriverWrapper trackerDriver;

        /// <summary>
        /// Loads the tracker driver library from dllPath once, then connects to the tracker at
        /// ConnectionIPAddress with the parameters in ParamPath; the driver returns 0 on success.
        /// </summary>
        public override MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode ConnectDevice()
        {
            try
            {
                // Returns a separate code and leaves the driver untouched, so a second connect
                // neither reloads nor reconnects.
                if (IsDeviceConnected)
                    return MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode.MP_INSTRUMENT_ALREADY_CONNECTED;
                if (trackerDriver == null)
                    trackerDriver = new laser_tracker_driver_wrapper.LaserTrackerDriverWrapper();
                // Stores the result of the load, so a successful load happens only once; a failed
                // load stays false and is tried again on the next call.
                if (!IsTrackerDllsLoaded)
                    IsTrackerDllsLoaded = trackerDriver.LoadTrackerLibraryFunc(laser_tracker_driver_wrapper.TrackerType.RADIAN_PRO, dllPath);
                // The && ensures ConnectFunc runs only after the library has loaded. Any non-zero
                // return, or an exception, ends at MP_INSTRUMENT_CONNECTION_FAILED with
                // IsDeviceConnected unchanged.
                if (IsTrackerDllsLoaded && trackerDriver.ConnectFunc(ParamPath.ToString(), ConnectionIPAddress, true, SBCallback) == 0)
                {
                    IsDeviceConnected = true;
                    return MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS;
                }
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode.MP_INSTRUMENT_CONNECTION_FAILED;
        }

        public override MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode DisconnectDevice()
        {
            try
            {
                // Without a prior successful connect there is no driver session, so this returns
                // before any driver call.
                if (!IsDeviceConnected || trackerDriver == null)
                    return MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                int ret = trackerDriver.DisconnectFunc();
                // The state is read back from the driver rather than assumed. If DisconnectFunc
                // returns 0 but the driver still reports a connection, the method returns
                // MP_TASK_FAILED and IsDeviceConnected stays true.
                IsDeviceConnected = trackerDriver.IsConnectedFunc();
                if (ret == 0 && !IsDeviceConnected)
                    return MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
        }

        /// <summary>
        /// Drops the data gathered for the deleted instrument: the stable-point history and the counters.
        /// </summary>
        public override MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode ClearDataAfterDelete()
        {
            // Only the collected data is reset; the driver, the connection state and the
            // loaded-library flag are kept as they are.
            HistoryPos = new Point3D();
            MovingWindowIndex = 0;
            MaterialTemp = null;
            total_point_cloud_count_ = 0;
            number_of_points_to_update_in_visualize_ = 0;
            return MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS;
        }
    }

}
