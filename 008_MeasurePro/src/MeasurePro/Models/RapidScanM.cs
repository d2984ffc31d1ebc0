/*
 * Drives the stereo-camera scanner through the IRapidScanInterface SDK wrapper and turns its scans
 * into point clouds in the model tree. ConnectDevice starts three loops: a video task copying both
 * camera frames into WriteableBitmaps, a task that reads camera info, and a thread that waits for
 * finished reconstructions. A capture calls StartScan with a stitch id; when tracker stitching is
 * on, a laser-tracker SMR measurement runs at the same time and its fitted matrix is stored under
 * that id in TrackerTransformationMatrixList. The SDK's completion callback wakes the display
 * thread, which fetches the cloud and looks up the matrix with the same id. It transforms the
 * points and adds surface and boundary clouds to the tree. Exposure, projector mode and feature
 * profiles (copies of the parameter folder) are kept in step with the device through
 * ConfigurationParameters and the bound properties; DisconnectDevice must stop the loops before
 * the SDK disconnect.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Threading;
using MathNet.Numerics.LinearAlgebra;
using Newtonsoft.Json;
using RapidScanInterfaceCSharpWrapper;
using Point3D = RapidScanInterfaceCSharpWrapper.Point3D;
using API.Globals;
using MeasurePro.Models.Instruments;
using MeasurePro.Utilities;
using MeasurePro.Dialogues;
using MeasurePro.Properties;
using System.Threading.Tasks;
using MeasurePro.ViewModels;
using Microsoft.Win32;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.CommandManager;
using System.Threading;
using MeasurePro.MpRobotSimulation;
using MeasurePro.Views;

namespace MeasurePro.Models
{
    #region RapidScan - Managed Instrument Class

    /// <summary>
    /// Instrument model for the scanner, also the binding source for its view. One instance is
    /// touched by the UI thread (property setters), the video and camera-info tasks, the
    /// point-cloud display thread, one short thread per SDK result, and the capture tasks. Shared
    /// fields such as ISRapidScanCapturing, RSStitchingMethod and the stitch-id dictionaries are
    /// therefore read and written from several threads.
    /// </summary>
    public class RapidScanM : Instrument, INotifyPropertyChanged
    {
        #region : Declarations
        public static UNIT_TYPE RapidScanType = UNIT_TYPE.RAPIDSCAN_2_PLUS;
        readonly MainWindowM MainWinM;

        /// <summary>
        /// Stays null when the constructor finds fewer than five files in dllPath; ConnectDevice
        /// creates it later once the folder check passes.
        /// </summary>
        public IRapidScanInterface RapidScanDevice { get; private set; } = null;

        /// <summary>
        /// Size of one camera frame in pixels; both the byte buffers and the WriteableBitmaps are
        /// built from these two values, so they must match what GetCameraImages writes.
        /// </summary>
        readonly int VideoHeight = 2048;
        readonly int VideoWidth = 2432;
        readonly AccessXml camSetXml;
        readonly AccessXml reconSetXml;

        /// <summary>
        /// Frame buffers filled by GetCameraImages in VideoStreamer and copied into the bitmaps by
        /// DisplayVideoRaw. Each holds 3 bytes per pixel: 3 × 2048 × 2432 = 14,942,208 bytes.
        /// </summary>
        byte[] LeftCameraVideoStreamBitMap;
        byte[] RightCameraVideoStreamBitMap;
        /// <summary>
        /// One delegate instance is built in the constructor and passed to every SDK ConnectDevice
        /// call, both on first connect and on reconnect.
        /// </summary>
        TaskUpdateCallBack RapidScanTaskCallBack;
        /// <summary>
        /// The entry assembly's folder (its path cut at the last backslash) plus API\Rapidscan. The
        /// constructor and ConnectDevice refuse to go on when this folder holds fewer than five
        /// files.
        /// </summary>
        readonly string dllPath = Path.Combine(System.Reflection.Assembly.GetEntryAssembly().Location.Substring(0, System.Reflection.Assembly.GetEntryAssembly().Location.LastIndexOf('\\')), @"API\Rapidscan");
        /// <summary>
        /// Set by each capture method (ALONE or TRACKER) and read again only when a reconstructed
        /// cloud arrives, so a cloud is handled with the method of the most recent capture call,
        /// not necessarily the one that produced it.
        /// </summary>
        RSStitchingMethod RSStitchingMethod = RSStitchingMethod.ALONE;
        readonly int VideoStreamFrameRate = 5;
        bool IsTrackerMeasurementCompleted = false;
        /// <summary>
        /// Count of scans started but not yet reported back: each successful StartScan adds one and
        /// each reconstruction callback subtracts one, whether that reconstruction succeeded or
        /// not. UpdateReconstructInfo shows the count.
        /// </summary>
        public int iTotalReconstructionWaiting = 0;
        /// <summary>
        /// Base capture folder. ConnectDevice replaces it with a dated per-device subfolder, and
        /// each capture then creates a timestamped folder inside that.
        /// </summary>
        public string RSCapturePath = MainWindowM.RapidScanCapturePath;
        public string RSCalibPathDefault = "D:\\Calibration\\";
        public string RSCalibPathCurrent = "D:\\Calibration\\";
        public string RSCurrentParamPath = Directory.GetCurrentDirectory() + "\\";
        /// <summary>
        /// Each saved feature profile is a subfolder here named after the profile; see
        /// SaveProfileSettings and LoadProfile.
        /// </summary>
        public string RSFeatureProfileMainPath = Directory.GetCurrentDirectory() + "\\FeatureProfiles\\";
        public bool bUseTrackerInCalibration = true;
        /// <summary>
        /// Reset to -1 when the tracker has no part or teach mode is off. StepIDLoaded rises by one
        /// after each tracker-stitched capture whose matrix was accepted.
        /// </summary>
        public int PartIDLoaded = -1;
        public int StepIDLoaded = 0;
        /// <summary>
        /// When true, the capture methods run a tracker SMR measurement alongside the scan and
        /// store its matrix for stitching; when false they wait for the scan alone.
        /// </summary>
        public bool UseTrackerStitch = true;
        public string strRobotModelFile = "";
        public List<SCRIPT_STITCH> scriptStitch = new List<SCRIPT_STITCH>();

        /// <summary>
        /// Stitch id to a row-major 4×4 scanner-to-tracker matrix (16 doubles). Capture methods add
        /// one entry per tracker-stitched scan, and GetTransformationMatrix removes it when the
        /// cloud with that id arrives. Every access locks on the dictionary itself because writers
        /// and readers run on different threads.
        /// </summary>
        Dictionary<int, double[]> TrackerTransformationMatrixList = new Dictionary<int, double[]>();
        /// <summary>
        /// Stitch id to dump folder, filled only by RapidScanCalibrationCapture when the tracker
        /// fit was accepted. The surface-cloud task removes the entry once the cloud with that id
        /// comes back.
        /// </summary>
        Dictionary<int, string> RSCalibReconstructCaptureAndPathToDumpDict = new Dictionary<int, string>();
        bool CalibrationCapture = false;
        public MpRobotSimulation.MpRobotModel StitchRbtModel;
        public delegate void SetRbtStitchDelegate(bool bUseTkrStitch, string strModel);
        public SetRbtStitchDelegate SetRbtStitch;
        /// <summary>
        /// Signalled by TaskCallBackHandle for each successful reconstruction, and by disconnect or
        /// reconnect to wake the display thread so it can exit. ConnectDevice and
        /// RapidScanReconnect replace it with a fresh unsignalled event before starting the thread.
        /// </summary>
        AutoResetEvent PointCloudAvailable = new AutoResetEvent(false);

        public int RSCalibIndex = 0;
        const int CALIB_TOTAL_STEP = 75; //Total poses: 75

        /// <summary>
        /// Scanner parameter folder under the configured parameter directory. It is a StringBuilder
        /// because it goes straight to the SDK ConnectDevice call; feature profiles copy its files
        /// out and back.
        /// </summary>
        public StringBuilder ParamPath = new StringBuilder(Path.Combine(MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.ParameterDirectorySettings, "RapidScan"));

        public CAMERA_TYPE RsCamera;
        int testcounter = 0;

        WriteableBitmap writeableBitmapL;
        WriteableBitmap writeableBitmapR;


        /// <summary>
        /// Row-major identity. A tracker matrix equal to it means the SMR fit never ran or failed,
        /// because MeasureScannerSMRs only overwrites trans_mat on a successful fit; such matrices
        /// are refused for stitching.
        /// </summary>
        readonly double[] IdentityTransMatrix = new double[] { 1.0, 0, 0, 0, 0, 1.0, 0, 0, 0, 0, 1.0, 0, 0, 0, 0, 1.0 };
        Task VideoStreamTask;
        Task CameraInfoDisplayTask;
        /// <summary>
        /// A dedicated thread rather than a pool task; it blocks on PointCloudAvailable for as long
        /// as the device is connected.
        /// </summary>
        Thread DisplayPointCloudTask;
        /// <summary>
        /// Loop condition for VideoStreamer and DisplayCamInfo; clearing it ends each loop after
        /// its current sleep (60 ms and 200 ms).
        /// </summary>
        bool VideoStreamingOn = false;
        bool DisplayPointCloudThreadActive = false;
        /// <summary>
        /// True while a capture call is running; the video and camera-info loops skip their SDK
        /// calls during that time so they do not run beside StartScan or
        /// CaptureImagesForCalibration.
        /// </summary>
        bool ISRapidScanCapturing = false;
        /// <summary>
        /// Pre-incremented just before each stitched StartScan, so the first id is 1. The SDK hands
        /// the id back with the cloud, which ties the cloud to the tracker matrix stored under the
        /// same key. Disconnect and reconnect do not reset it.
        /// </summary>
        int TrackerStitchIdentifier = 0;
        int VideoStreamErrorCounter = 0;
        public int NoPointsCount = 0;
        public RapidScanSwHwInfo RapidScanSwHwInfo { get; private set; }

        /// <summary>
        /// Local copy of the device settings. UpdateConfigFile refreshes it from the SDK, and the
        /// exposure code edits it and writes it back with SetConfigurationParameters. Its
        /// save_images value decides whether captures save images and parameters.
        /// </summary>
        ConfigurationParameters ConfigurationParameters;

        DelegateCommand _SaveLinePeakCommand;
        DelegateCommand _SaveFeatureProfileCommand;
        DelegateCommand _LoadProfileCommand;
        #endregion

        #region : Constructors
        /// <summary>
        /// Builds the commands, checks the SDK folder, allocates the frame buffers and bitmaps, and
        /// sets the initial UI state. It does not connect; ConnectDevice does. Exceptions are shown
        /// and logged rather than rethrown, so the object can exist with RapidScanDevice still
        /// null.
        /// </summary>
        public RapidScanM(MainWindowM _MainWinM, string display_name = "") : base(display_name, InstrumentType.RapidScan)
        {
            try
            {
                _SaveLinePeakCommand = new DelegateCommand(SavePeak, null, null);
                _SaveFeatureProfileCommand = new DelegateCommand(SaveProfile, "SaveFeatureProfile", null);
                _LoadProfileCommand = new DelegateCommand(LoadProfileCmd, "LoadProfile", null);

                MainWinM = _MainWinM;

                camSetXml = new AccessXml();
                reconSetXml = new AccessXml();

                // With fewer than five files the user is told and RapidScanDevice stays null; the
                // rest of the constructor still runs, so the bitmaps and bound properties exist
                // either way.
                if (Directory.EnumerateFiles(dllPath).Count() < 5)
                {
                    MeasureProUtilities.DisplayMessageBox(
                        MethodBase.GetCurrentMethod().Name, 
                        "Relevant RapidScan files not found. Please contact Veltrix Support for more details", 
                        Resources.PopUpMeasureProRapidScanHandle, 
                        MessageBoxButton.OK, 
                        MessageBoxImage.Hand, 
                        false,
                        ".ctor",
                        true);
                }
                else
                {
                    // The SDK must be told where its native files are before any other call on the
                    // device.
                    RapidScanDevice = new RapidScan();
                    RapidScanDevice.SetDllDirectory(dllPath);
                }

                RapidScanTaskCallBack = new TaskUpdateCallBack(TaskUpdate);
                // Same size as the bitmaps below; VideoStreamer also reallocates them if they are
                // ever null.
                LeftCameraVideoStreamBitMap = new byte[3 * this.VideoHeight * this.VideoWidth];
                RightCameraVideoStreamBitMap = new byte[3 * this.VideoHeight * this.VideoWidth];


                this.RSStitchingMethod = RSStitchingMethod.ALONE;
                this.TrackerTransformationMatrixList = new Dictionary<int, double[]>();
                this.RSCalibReconstructCaptureAndPathToDumpDict = new Dictionary<int, string>();
                this.IsTrackerMeasurementCompleted = false;
                // Bgr24 uses the same 3 bytes per pixel as the frame buffers, so DisplayVideoRaw
                // can copy a whole frame with a stride of VideoWidth × 3 = 7296 bytes.
                this.writeableBitmapL = new WriteableBitmap(this.VideoWidth, this.VideoHeight, 96, 96, PixelFormats.Bgr24, null);
                this.ImageL = this.writeableBitmapL;
                this.writeableBitmapR = new WriteableBitmap(this.VideoWidth, this.VideoHeight, 96, 96, PixelFormats.Bgr24, null);
                this.ImageR = this.writeableBitmapR;

                this.AreaInfoVisibility = Visibility.Hidden;
                this.LEDEnable = true;
                this.PatternEnable = true;
                this.TrackerStitchIdentifier = 0;
                this.ExpSliderEnabled = true;
                // Runs the ExpItem setter: it refreshes the configuration (a no-op while
                // disconnected), sets the item label and resets the slider.
                this.ExpItem = (int)API.Globals.RSExposureItem.All;
                this.RapidScanSwHwInfo = new RapidScanSwHwInfo();
                this.CalibrationCapture = false;

                // Passing None falls through to the default of 1.0f in the converter, so the
                // slider starts at 1.0. The slider setter pushes exposure to the SDK only when the
                // device is connected, which it is not yet.
                this.ExpSliderValue = ConvertExpValuesFromSDKToMeasureProSlider(RSCameraExposure.None);

            }
            catch (DllNotFoundException dlle)
            {
                MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "Required RapidScan SDK Dlls or its dependencies not found. Please contact Veltrix Support.", Resources.PopUpMeasureProRapidScanHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, ".ctor", true);
                LogError.logger.Error("DllNotFoundException Message: " + dlle.Message);
                LogError.logger.Error("DllNotFoundException Stack Trace: " + dlle.StackTrace);
            }
            catch (Exception ex)
            {
                MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "RapidScan Connection Exception: " + ex.Message, Resources.PopUpMeasureProRapidScanHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, ".ctor", true);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        #endregion

        #region : Interface Implementation - REF: Instrument
        //DeInitialize
        public override MPError.ErrorCode ClearDataAfterDelete()
        {
            try
            {
                // Nothing held by this instrument needs clearing after it is deleted, so success
                // is returned straight away.
                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return MPError.ErrorCode.MP_THREW_EXCEPTION;
        }

        /// <summary>
        /// Connects the scanner and, on success, starts the video, camera-info and point-cloud
        /// loops, reads the SDK version and serial number, loads the configuration and prepares the
        /// dated capture and calibration folders. Returns MP_TASK_SUCCESS,
        /// MP_INSTRUMENT_ALREADY_CONNECTED, MP_INSTRUMENT_DLLS_NOT_FOUND, or
        /// MP_INSTRUMENT_CONNECTION_FAILED for an SDK error or exception.
        /// </summary>
        public override MPError.ErrorCode ConnectDevice()
        {
            MPError.ErrorCode retVal = MPError.ErrorCode.MP_INSTRUMENT_CONNECTION_FAILED;
            try
            {
                // The folder is checked again here because it could have been incomplete at
                // construction time; the loading animation is hidden first so the message box is
                // not covered.
                if (Directory.EnumerateFiles(dllPath).Count() < 5)
                {
                    LoadingAnimationModel.Instance.ShowAnimation(false, false);
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, "Relevant RapidScan files not found. Please contact Veltrix Support for more details", Resources.PopUpMeasureProRapidScanHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "ConnectDevice", true);
                    return MPError.ErrorCode.MP_INSTRUMENT_DLLS_NOT_FOUND;
                }

                // Created here when the constructor's folder check had failed.
                if (RapidScanDevice == null)
                {
                    RapidScanDevice = new RapidScan();
                    RapidScanDevice.SetDllDirectory(dllPath);
                }

                // An already connected device returns before any loop is started, so calling this
                // twice never starts a second set of loops.
                if (RapidScanDevice.IsDeviceConnected())
                {
                    LogError.logger.Info("RapidScan is Already Connected.");

                    return MPError.ErrorCode.MP_INSTRUMENT_ALREADY_CONNECTED;
                }


                // Rebuilt from the current settings, so a parameter directory changed since
                // construction takes effect; created if missing because the SDK receives this
                // folder on connect.
                ParamPath = new StringBuilder(Path.Combine(MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.ParameterDirectorySettings, "RapidScan"));

                if (!Directory.Exists(ParamPath.ToString()))
                {
                    Directory.CreateDirectory(ParamPath.ToString());
                }

                // A result of 0 is success; any other code is turned into text by
                // GetErrorDescription in the else branch.
                int resultFlag = RapidScanDevice.ConnectDevice(RapidScanTaskCallBack, IntPtr.Zero, ParamPath);

                if (resultFlag == 0)
                {
                    this.VideoStreamingOn = true;
                    this.ISRapidScanCapturing = false;


                    // The loops start only after a successful connect because each of them calls
                    // the device. VideoStreamingOn is set before they start so their while
                    // conditions hold on the first check.
                    this.VideoStreamTask = new Task(() => VideoStreamer());
                    this.VideoStreamTask.Start();


                    this.CameraInfoDisplayTask = new Task(() => DisplayCamInfo());
                    this.CameraInfoDisplayTask.Start();
                    // A fresh event is made before the display thread starts, so a signal left
                    // over from a previous session cannot trigger a fetch at once.
                    this.PointCloudAvailable = new AutoResetEvent(false);
                    this.DisplayPointCloudThreadActive = true;

                    this.DisplayPointCloudTask = new Thread(() => DisplayRapidScanPointCloudThread());
                    this.DisplayPointCloudTask.Start();

                    this.imageLVisibility = Visibility.Visible;
                    this.imageRVisibility = Visibility.Visible;
                    // Both the version and the serial number are read into 255-character buffers;
                    // an empty or blank answer is stored as "NA" so the info text never shows a
                    // blank.
                    StringBuilder strSdkVersionNumber = new StringBuilder(255);
                    RapidScanDevice.GetSdkVersionNumber(strSdkVersionNumber);
                    string sdkVersionStr = strSdkVersionNumber?.ToString() ?? "";
                    if (string.IsNullOrEmpty(sdkVersionStr) || string.IsNullOrWhiteSpace(sdkVersionStr))
                    {
                        sdkVersionStr = "NA";
                    }
                    this.RapidScanSwHwInfo.SDKVersion = sdkVersionStr;

                    StringBuilder strDeviceSrNumber = new StringBuilder(255);
                    RapidScanDevice.GetDeviceSerialNumber(strDeviceSrNumber);
                    string deviceSerialNumberStr = strDeviceSrNumber?.ToString() ?? "";
                    if (string.IsNullOrEmpty(deviceSerialNumberStr) || string.IsNullOrWhiteSpace(deviceSerialNumberStr))
                    {
                        deviceSerialNumberStr = "NA";
                    }
                    this.RapidScanSwHwInfo.DeviceSerialNumber = deviceSerialNumberStr;

                    // UpdateConfigFile must run before the next line, because ExpSliderValue reads
                    // led_exposure from the configuration it loads.
                    UpdateReconstructInfo();
                    UpdateConfigFile();

                    // This is float division, so 2500 gives 2.5. The line below sets the slider
                    // again from the float conversion.
                    ExpSliderValue = ConfigurationParameters.led_exposure / 1000f;
                    // Folder name is the RSCapturePath base plus the date in yyyyMMdd form, "_RS"
                    // and the device serial, ending in a backslash; captures later add a
                    // timestamped subfolder inside it.
                    string capturePath = RSCapturePath + string.Format("{0:yyyyMMdd}_RS", DateTime.Now) + deviceSerialNumberStr + @"\";
                    if (!Directory.Exists(capturePath))
                        Directory.CreateDirectory(capturePath);
                    RSCapturePath = capturePath;

                    // Calibration captures get a matching dated per-device folder under the
                    // calibration base path.
                    RSCalibPathCurrent = Path.Combine(RSCalibPathCurrent + string.Format("{0:yyyyMMdd}_RS", DateTime.Now) + deviceSerialNumberStr + @"\");

                    if (!Directory.Exists(RSCalibPathCurrent))
                        Directory.CreateDirectory(RSCalibPathCurrent);

                    var ltrackerControl = MainWinM.TreeModel.GetActiveInstrument(InstrumentType.LaserTracker) as LaserTrackerHandle;

                    this.CalibrationCapture = false;

                    // Sets the slider once more from the LED exposure now in the refreshed
                    // configuration; this setter also sends the value back to the SDK when it lies
                    // between 0.1 and 10.
                    this.ExpSliderValue = ConvertExpValuesFromSDKToMeasureProSlider(RSCameraExposure.LED);

                    retVal = MPError.ErrorCode.MP_TASK_SUCCESS;
                    LogError.logger.Info($"Connected RapidScan Details: {this.RapidScanSwHwInfo.ToString()}");
                }
                else
                {
                    // On failure nothing was started, so only the animation is hidden and the
                    // SDK's error text is shown; retVal keeps MP_INSTRUMENT_CONNECTION_FAILED.
                    LoadingAnimationModel.Instance.HideAnimation();
                    StringBuilder message = new StringBuilder(255);
                    RapidScanDevice.GetErrorDescription(ref resultFlag, message);
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, $"Rapid Scan Connect Unsuccessful. {message}", Resources.PopUpMeasureProRapidScanHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "ConnectDevice", true);
                }

                return retVal;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return retVal;
        }
        /// <summary>
        /// Stops the loops started by ConnectDevice and then disconnects the SDK. The order
        /// matters: the display thread is woken and joined first, then the pollers are stopped and
        /// awaited, and only then is the device released.
        /// </summary>
        public override MPError.ErrorCode DisconnectDevice()
        {
            MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // With no device, or a device that is not connected, the
                // MP_INSTRUMENT_ALREADY_CONNECTED code is logged and returned, and nothing is
                // stopped.
                if (RapidScanDevice == null || !this.IsRSDeviceConnected())
                {
                    LogError.logger.Warn(MPError.ErrorCode.MP_INSTRUMENT_ALREADY_CONNECTED);
                    return MPError.ErrorCode.MP_INSTRUMENT_ALREADY_CONNECTED;
                }

                // The flag has to be cleared before the Set, because the display thread rechecks
                // it right after WaitOne returns and exits instead of fetching.
                this.DisplayPointCloudThreadActive = false;


                // Without this Set the thread would stay blocked in WaitOne and Join would never
                // return.
                PointCloudAvailable.Set();
                DisplayPointCloudTask.Join();

                // The visibility properties are bound to the view, so they are changed through the
                // UI dispatcher.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    imageLVisibility = Visibility.Hidden;
                    imageRVisibility = Visibility.Hidden;
                });

                // Clearing the flag ends both polling loops; the Waits block until the video
                // loop's 60 ms sleep and the info loop's 200 ms sleep run out.
                VideoStreamingOn = false;
                VideoStreamTask.Wait();
                CameraInfoDisplayTask.Wait();

                if (RapidScanDevice.IsDeviceConnected())
                {
                    RapidScanDevice.DisconnectDevice();
                }

                // Resets the bound status texts so the view shows the disconnected state.
                this.StitchResultDis = "";
                this.CamLText = "Disconnected";
                this.CamRText = "Disconnected";
                ResetIndex_Calibration();
                retVal = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return retVal;
        }

        /// <summary>
        /// Disconnects and reconnects the SDK in one step and restarts the video loop and display
        /// thread. Returns the SDK's connect code, 0 when there is no device object, 40 when the
        /// device still reports connected after the disconnect, or -1 on exception.
        /// </summary>
        int RapidScanReconnect()
        {
            var retVal = -1;
            try
            {
                if (RapidScanDevice == null)
                {
                    return 0;
                }

                // Same shutdown of the display thread as in DisconnectDevice: flag first, then
                // Set, then Join.
                this.DisplayPointCloudThreadActive = false;

                PointCloudAvailable.Set();
                DisplayPointCloudTask.Join();

                // Set directly here rather than through the UI dispatcher as DisconnectDevice
                // does.
                this.imageLVisibility = Visibility.Hidden;
                this.imageRVisibility = Visibility.Hidden;

                // The SDK disconnect runs before the video loop is stopped; the loop's
                // GetCameraImages calls made in between only have their results ignored.
                retVal = RapidScanDevice.DisconnectDevice();
                this.StitchResultDis = "";
                this.CamLText = "Disconnected";
                this.CamRText = "Disconnected";
                ResetIndex_Calibration();

                VideoStreamingOn = false;
                // Waits at most 10 seconds for the video loop; CameraInfoDisplayTask is neither
                // awaited nor restarted here.
                VideoStreamTask.Wait(10000);


                // Connection text for the main window; set back to "RS" only after a successful
                // reconnect.
                this.MainWinM.RapidScanConnection = "NO RS";

                if (RapidScanDevice == null)
                {
                    RapidScanDevice = new RapidScan();
                    RapidScanDevice.SetDllDirectory(dllPath);
                }

                if (RapidScanDevice.IsDeviceConnected())
                {
                    return 40;
                }

                // Unlike ConnectDevice, no parameter path is passed here.
                retVal = RapidScanDevice.ConnectDevice(RapidScanTaskCallBack, IntPtr.Zero, null);
                if (retVal == 0)
                {
                    this.VideoStreamingOn = true;
                    this.ISRapidScanCapturing = false;

                    this.VideoStreamTask = new Task(() => VideoStreamer());
                    this.VideoStreamTask.Start();
                    this.PointCloudAvailable = new AutoResetEvent(false);
                    this.DisplayPointCloudThreadActive = true;
                    this.DisplayPointCloudTask = new Thread(() => DisplayRapidScanPointCloudThread());
                    this.DisplayPointCloudTask.Start();

                    // Same dated-folder scheme as ConnectDevice, but with the literal 200 where
                    // ConnectDevice puts the serial number.
                    string capturePath = MainWindowM.RapidScanCapturePath + string.Format("{0:yyyyMMdd}_RS", DateTime.Now) + 200 + @"\";
                    if (!Directory.Exists(capturePath))
                        Directory.CreateDirectory(capturePath);
                    RSCapturePath = capturePath;

                    var ltrackerControl = MainWinM.TreeModel.GetActiveInstrument(InstrumentType.LaserTracker) as LaserTrackerHandle;
                    if (ltrackerControl == null)
                        LogError.logger.Warn("trackerControl is null or not found. Cannot call SetRSCapturePath");


                    StringBuilder strSdkVersionNumber = new StringBuilder(255);
                    RapidScanDevice.GetSdkVersionNumber(strSdkVersionNumber);
                    string sdkVersionStr = strSdkVersionNumber?.ToString() ?? "";
                    if (string.IsNullOrEmpty(sdkVersionStr) || string.IsNullOrWhiteSpace(sdkVersionStr))
                    {
                        sdkVersionStr = "NA";
                    }

                    this.MainWinM.RapidScanConnection = "RS";
                    UpdateReconstructInfo();
                }

                return retVal;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return retVal;
        }

        /// <summary>
        /// Runs a single scan with no tracker involved, so its cloud stays in the scanner frame.
        /// Runs on the caller's thread and blocks for the StartScan call. Every exit path
        /// re-enables the scan button and reports the command result.
        /// </summary>
        public void RapidScanReconstructAlone()
        {
            try
            {
                if (RapidScanDevice == null)
                {
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        this.MainWinM.RapidScanEnable = true;
                    });
                    MeasureProCommandManager.CommandFinished("Reconstruct Alone", false);
                    return;
                }
                if (!RapidScanDevice.IsDeviceConnected())
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "Please connect RapidScan", Resources.PopUpMeasureProRapidScanHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "RapidScanReconstructAlone", true);
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        this.MainWinM.RapidScanEnable = true;
                    });
                    MeasureProCommandManager.CommandFinished("Reconstruct Alone", false);
                    return;
                }
                LogError.logger.Debug("Start");

                this.RSStitchingMethod = RSStitchingMethod.ALONE;

                // A new folder named by the current time down to the second; two captures in the
                // same second share it.
                string pathToSaveImagesCloud = Path.Combine(RSCapturePath, string.Format("{0:yyyyMMdd_HHmmss}\\", DateTime.Now));
                if (!Directory.Exists(pathToSaveImagesCloud))
                    Directory.CreateDirectory(pathToSaveImagesCloud);


                // Pauses the video and camera-info loops for the length of StartScan.
                ISRapidScanCapturing = true;
                StringBuilder path = null;
                // Images are saved only when save_images is 1; the parameter files are then copied
                // beside them. Otherwise a null path is passed, but the empty timestamped folder
                // has still been created.
                if (ConfigurationParameters.save_images == 1)
                {
                    path = new StringBuilder(pathToSaveImagesCloud);
                    MeasureProUtilities.CopyAllFiles(ParamPath.ToString(), pathToSaveImagesCloud);
                }
                // Stitch id -1 stores no tracker matrix; because the method was set to ALONE,
                // GetTransformationMatrix then returns identity at once for this cloud.
                int still_picture_ret = RapidScanDevice.StartScan(path, -1);
                ISRapidScanCapturing = false;
                if (still_picture_ret != 0)
                {
                    LogError.logger.Warn("Start Scan failed with error: " + still_picture_ret.ToString());
                    MeasureProCommandManager.CommandFinished("Reconstruct Alone", false);
                }
                else
                {
                    // Counted as waiting until the SDK reconstruction callback comes back.
                    this.iTotalReconstructionWaiting++;
                    UpdateReconstructInfo();
                    MeasureProCommandManager.CommandFinished("Reconstruct Alone", true);

                    // Resets the exposure item to All and the projector to mode 0; both setters
                    // push their changes to the SDK.
                    this.ExpItem = (int)API.Globals.RSExposureItem.All;
                    this.ProjectionMode = 0;

                }
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    this.MainWinM.RapidScanEnable = true;
                }, true);
            }
            catch (Exception ex)
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    this.MainWinM.RapidScanEnable = true;
                });
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished("Reconstruct Alone", false);
                this.ISRapidScanCapturing = false;
            }
        }

        /// <summary>
        /// Scans while the laser tracker measures the SMRs on the scanner, so the cloud can be
        /// moved into the tracker frame. The two run as parallel tasks joined with a 60-second
        /// wait. The resulting matrix is stored under the scan's stitch id for
        /// GetTransformationMatrix, and the command reports success only when a non-identity matrix
        /// was obtained.
        /// </summary>
        public void RapidScanReconstructIxtevio()
        {
            var ret = false;
            try
            {
                if (RapidScanDevice == null)
                {
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        this.MainWinM.RapidScanEnable = true;
                    });
                    LogError.logger.Warn("RapidScanDevice is Null");
                    MeasureProCommandManager.CommandFinished("Reconstruct Ixtevio", ret);
                    return;
                }
                if (!RapidScanDevice.IsDeviceConnected())
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "Please connect RapidScan", Resources.PopUpMeasureProRapidScanHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "RapidScanReconstructIxtevio", true);
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        this.MainWinM.RapidScanEnable = true;
                    });
                    LogError.logger.Warn("RapidScanDevice not connected.");
                    MeasureProCommandManager.CommandFinished("Reconstruct Ixtevio", false);
                    return;
                }

                // A connected tracker is required even when UseTrackerStitch is false.
                var trackerControl = MainWinM.TreeModel.GetActiveInstrument(InstrumentType.LaserTracker);

                if (trackerControl == null || !(trackerControl as LaserTrackerHandle).IsDeviceConnected)
                {

                    ShowRSWarning("Stitching Failed! Tracker not connected", 1);

                    LogError.logger.Warn("Stitching will fail. Point clouds in RS Frame as Tracker is not connected.");
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "Please connect Laser Tracker and try again. Or use Reconstruct to get point clouds in RapidScan frame", Resources.PopUpMeasureProRapidScanHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "RapidScanReconstructIxtevio", true);
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        this.MainWinM.RapidScanEnable = true;
                    });
                    MeasureProCommandManager.CommandFinished("Reconstruct Ixtevio", false);
                    return;
                }


                // Only the tracker path changes the stitching method; with UseTrackerStitch false,
                // RSStitchingMethod keeps whatever value it had.
                if (this.UseTrackerStitch)
                {
                    RSStitchingMethod = RSStitchingMethod.TRACKER;

                    if (MainWinM.TeachModeChecked)
                    {
                        var inProcPartID = (trackerControl as LaserTrackerHandle).LaserTrackerViewModel.TrackerPartNumber;
                        // "None" means the tracker has no part loaded: PartIDLoaded becomes -1 and
                        // the code pauses 10 ms.
                        if (inProcPartID == "None")
                        {
                            PartIDLoaded = -1;
                            System.Threading.Thread.Sleep(10);
                        }
                        else
                        {
                            try
                            {
                                // A number that does not parse throws, which turns teach mode off
                                // and fails the command. A parsed id between 1 and 998,998 only
                                // logs StepIDLoaded; PartIDLoaded is not set from it.
                                var partId = Int32.Parse(inProcPartID);
                                if (partId > 0 && partId < 999999)
                                {
                                    LogError.logger.Info("StepID: " + StepIDLoaded.ToString());
                                }
                            }
                            catch (Exception ex)
                            {
                                MainWinM.TeachModeChecked = false;
                                MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "Part Id error, use tracker normal mode", Resources.PopUpMeasureProRapidScanHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "RapidScanReconstructIxtevio", true);
                                MeasureProUtilities.InvokeUIAction(() =>
                                {
                                    this.MainWinM.RapidScanEnable = true;
                                });
                                LogError.logger.Error("Exception Message: " + ex.Message);
                                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                                MeasureProCommandManager.CommandFinished("Reconstruct Ixtevio", ret);
                                return;

                            }
                        }
                    }
                    else
                    {
                        PartIDLoaded = -1;
                    }
                }

                // Timestamped folder as in RapidScanReconstructAlone; it is filled only when
                // save_images is 1.
                string pathToSaveImages_Ixtevio = Path.Combine(RSCapturePath, string.Format("{0:yyyyMMdd_HHmmss}\\", DateTime.Now));
                if (!Directory.Exists(pathToSaveImages_Ixtevio))
                    Directory.CreateDirectory(pathToSaveImages_Ixtevio);
                int still_picture_ret = -1;

                StringBuilder path = null;
                if (ConfigurationParameters.save_images == 1)
                {
                    path = new StringBuilder(pathToSaveImages_Ixtevio);
                    MeasureProUtilities.CopyAllFiles(ParamPath.ToString(), pathToSaveImages_Ixtevio);
                }
                String[] retIxtevio = null;
                // Starts as identity; MeasureScannerSMRs overwrites it in place only when an SMR
                // fit succeeds, which is how identity later marks a failed tracker step.
                double[] trans_mat = new double[] { 1.0, 0, 0, 0, 0, 1.0, 0, 0, 0, 0, 1.0, 0, 0, 0, 0, 1.0 };
                int retTrans = -1;

                LogError.logger.Debug("Start");

                Task tTk = null;
                try
                {
                    // Tracker task. Its measured lines, the return code and trans_mat are captured
                    // by the closure and read after the join below.
                    tTk = new Task(() =>
                    {
                        {
                            if (this.UseTrackerStitch)
                            {
                                this.IsTrackerMeasurementCompleted = false;
                                retIxtevio = MeasureScannerSMRs(trackerControl as LaserTrackerHandle, trans_mat, out retTrans);
                                this.IsTrackerMeasurementCompleted = true;
                            }
                        }
                    });
                    tTk.Start();
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }

                this.ISRapidScanCapturing = true;

                // Scan task. The id is incremented inside it, so TrackerStitchIdentifier holds
                // this scan's id once the join has returned, and the matrix is stored under that
                // value.
                Task tRs = new Task(() =>
                {
                    {
                        still_picture_ret = RapidScanDevice.StartScan(path, ++TrackerStitchIdentifier);
                        if (still_picture_ret == 0)
                        {
                            this.iTotalReconstructionWaiting++;
                            UpdateReconstructInfo();
                            this.ExpItem = (int)API.Globals.RSExposureItem.All;
                            this.ProjectionMode = 0;
                        }

                    }
                });
                tRs.Start();

                if (this.UseTrackerStitch)
                {
                    try
                    {
                        // The Boolean is not used: if 60 seconds pass, the code continues with
                        // still_picture_ret as it stands, which is -1 if the scan had not
                        // returned. A fault inside either task ends up in the outer catch.
                        bool aTaskCompleted = Task.WhenAll(tTk, tRs).Wait(TimeSpan.FromSeconds(60));
                    }
                    catch (OperationCanceledException oce)
                    {
                        LogError.logger.Error("OperationCanceledException Message: " + oce.Message);
                        LogError.logger.Error("OperationCanceledException Stack Trace: " + oce.StackTrace);
                    }
                    catch (TimeoutException tex)
                    {
                        LogError.logger.Error("TimeoutException Message: " + tex.Message);
                        LogError.logger.Error("TimeoutException Stack Trace: " + tex.StackTrace);
                    }

                    this.ISRapidScanCapturing = false;
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        this.MainWinM.RapidScanEnable = true;
                    });

                    // A failed scan returns before any matrix is stored, so no cloud will come
                    // back under this id.
                    if (still_picture_ret != 0)
                    {
                        MeasureProCommandManager.CommandFinished("Reconstruct Ixtevio", false);
                        LogError.logger.Warn("RS Capture Returned: " + still_picture_ret.ToString());
                        return;
                    }

                    // retIxtevio is null only when the tracker measured no SMRs or the measurement
                    // call failed.
                    if (retIxtevio != null)
                    {

                        LogError.logger.Debug("TrackerStitchIdentifier : " + TrackerStitchIdentifier + " TransMatrix return: " + retTrans + ", 1:" + trans_mat[0] + ", 4:" + trans_mat[3] + ", 8: " + trans_mat[7] + ", 16: " + trans_mat[15]);
                        // MeasureScannerSMRs sets retTrans to 0 only together with writing
                        // trans_mat, so either test catches a fit that never happened.
                        if (trans_mat.SequenceEqual(IdentityTransMatrix) || retTrans != 0)
                        {
                            LogError.logger.Warn("GetSMRTransformationMatrix returned: " + retTrans);
                            LogError.logger.Warn("Multi SMR returned Identity Matrix. Discarding this measurement.");
                            ShowRSWarning("Stitching Failed! Tracker measurement returned identity matrix", 1);
                        }
                        else
                        {
                            ret = true;
                        }
                    }
                    else
                    {
                        LogError.logger.Info("Multiple SMR failed. Adding identity matrix TrackerStitchIdentifier : " + TrackerStitchIdentifier + " TransMatrix return: " + retTrans + ", 1:" + trans_mat[0] + ", 4:" + trans_mat[3] + ", 8: " + trans_mat[7] + ", 16: " + trans_mat[15]);
                    }

                    // Stored even when it is the identity, so GetTransformationMatrix finds an
                    // entry for this id instead of waiting out its 20-second poll; it then refuses
                    // identity matrices itself.
                    lock (TrackerTransformationMatrixList)
                    {
                        TrackerTransformationMatrixList.Add(TrackerStitchIdentifier, trans_mat);
                    }
                }
                else
                {
                    // Without tracker stitching only the scan is awaited, with no time limit, and
                    // no matrix is stored.
                    tRs.Wait();
                    this.ISRapidScanCapturing = false;
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        this.MainWinM.RapidScanEnable = true;
                    });
                }
            
            // Step ids advance only for captures whose tracker matrix was accepted.
            if (ret)
            {
                    StepIDLoaded++;
            }
                MeasureProCommandManager.CommandFinished("Reconstruct Ixtevio", ret);
                LogError.logger.Debug("Completed");

            }
            catch (Exception ex)
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    this.MainWinM.RapidScanEnable = true;
                });
                MeasureProCommandManager.CommandFinished("Reconstruct Ixtevio", false);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }


        /// <summary>
        /// Takes one set of calibration images into dump_path at the given index by calling the SDK
        /// synchronously. Returns -1 with no device, with the device not connected, or on
        /// exception, and 0 otherwise; the SDK's own return value is not checked.
        /// </summary>
        public int RapidScanCapture(string dump_path, int index)
        {
            try
            {
                if (RapidScanDevice == null)
                {
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        this.MainWinM.RapidScanEnable = true;
                    });
                    return -1;
                }
                if (!RapidScanDevice.IsDeviceConnected())
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpGenericPleaseConnect + "RapidScan", Resources.PopUpMeasureProRapidScanHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "RapidScanCapture", true);
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        this.MainWinM.RapidScanEnable = true;
                    });
                    return -1;
                }

                LogError.logger.Debug("Start");

                this.RSStitchingMethod = RSStitchingMethod.ALONE;
                this.ISRapidScanCapturing = true;

                StringBuilder path = new StringBuilder(dump_path);
                // The final argument 1 is passed to the SDK unchanged.
                RapidScanDevice.CaptureImagesForCalibration(path, index, 1);

                this.ISRapidScanCapturing = false;
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    this.MainWinM.RapidScanEnable = true;
                });
                return 0;
            }
            catch (Exception ex)
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    this.MainWinM.RapidScanEnable = true;
                });
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished("RapidScanCapture", false);
                this.ISRapidScanCapturing = false;
            }
            return -1;
        }

        /// <summary>
        /// Calibration version of the stitched capture: a scan and a tracker SMR measurement run in
        /// parallel. On an accepted fit, the measured SMR lines are written to ixteVioResult.txt in
        /// dump_path and the folder is recorded under the stitch id. Returns 0 when the sequence
        /// completes or tracker stitching was skipped, and -1 on a missing device, a failed scan, a
        /// part-id error or an exception.
        /// </summary>
        public int RapidScanCalibrationCapture(string dump_path)
        {
            bool ret = false;
            try
            {
                if (RapidScanDevice == null)
                {
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        this.MainWinM.RapidScanEnable = true;
                    });
                    return -1;
                }
                if (!RapidScanDevice.IsDeviceConnected())
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpGenericPleaseConnect + "RapidScan", Resources.PopUpMeasureProRapidScanHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "RapidScanCalibrationCapture", true);
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        this.MainWinM.RapidScanEnable = true;
                    }, showWaitCursor: true);
                    return -1;
                }

                var trackerControl = MainWinM.TreeModel.GetActiveInstrument(InstrumentType.LaserTracker);
                // With tracker stitching on but no connected tracker, a red warning is shown and 0
                // is returned without scanning.
                if (UseTrackerStitch)
                {
                    if (trackerControl == null || !trackerControl.IsDeviceConnected)
                    {
                        ShowRSWarning("Stitching Will Fail! Tracker not connected", 1);
                        LogError.logger.Debug("Completed: ");
                        return 0;
                    }
                    else
                    {
                        RSStitchingMethod = RSStitchingMethod.TRACKER;

                        if (MainWinM.TeachModeChecked)
                        {
                            var inProcPartID = (trackerControl as LaserTrackerHandle).LaserTrackerViewModel.TrackerPartNumber;
                            if (inProcPartID == "None")
                            {
                                PartIDLoaded = -1;
                                System.Threading.Thread.Sleep(10);
                            }
                            else
                            {
                                try
                                {
                                    var partId = Int32.Parse(inProcPartID);
                                    if (partId > 0 && partId < 999999)
                                    {
                                        LogError.logger.Info("StepID: " + StepIDLoaded.ToString());
                                    }
                                }
                                catch (Exception ex)
                                {
                                    MainWinM.TeachModeChecked = false;
                                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "Part Id error, use tracker normal mode", Resources.PopUpMeasureProRapidScanHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "RapidScanCalibrationCapture", true);
                                    MeasureProUtilities.InvokeUIAction(() =>
                                    {
                                        this.MainWinM.RapidScanEnable = true;
                                    });
                                    LogError.logger.Error("Exception Message: " + ex.Message);
                                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                                    return -1;
                                }
                            }
                        }
                        else
                        {
                            PartIDLoaded = -1;
                        }
                    }
                }

                int still_picture_ret = -1;
                StringBuilder path = new StringBuilder(dump_path);
                String[] retIxtevio = null;
                double[] trans_mat = new double[] { 1.0, 0, 0, 0, 0, 1.0, 0, 0, 0, 0, 1.0, 0, 0, 0, 0, 1.0 };
                int retTrans = -1;

                LogError.logger.Debug("Start");
                this.ISRapidScanCapturing = true;
                // Here the scan task starts before the tracker task, the reverse of
                // RapidScanReconstructIxtevio; the join below waits for both either way.
                Task t_rs = new Task(() =>
                {
                    {
                        still_picture_ret = RapidScanDevice.StartScan(path, ++TrackerStitchIdentifier);
                        if (still_picture_ret == 0)
                        {
                            this.iTotalReconstructionWaiting++;
                            UpdateReconstructInfo();
                        }
                    }
                });

                t_rs.Start();

                Task t_tk = null;
                try
                {
                    t_tk = new Task(() =>
                    {
                        {
                            if (this.UseTrackerStitch)
                            {
                                this.IsTrackerMeasurementCompleted = false;
                                retIxtevio = MeasureScannerSMRs(trackerControl as LaserTrackerHandle, trans_mat, out retTrans);
                                this.IsTrackerMeasurementCompleted = true;
                            }
                        }
                    });
                    t_tk.Start();
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }

                if (this.UseTrackerStitch)
                {
                    try
                    {
                        // As in RapidScanReconstructIxtevio, a timeout is not checked; the scan
                        // result as it stands after 60 seconds decides the next step.
                        bool aTaskCompleted = Task.WhenAll(t_tk, t_rs).Wait(TimeSpan.FromSeconds(60));
                    }
                    catch (OperationCanceledException oce)
                    {
                        LogError.logger.Error("OperationCanceledException Message: " + oce.Message);
                        LogError.logger.Error("OperationCanceledException Stack Trace: " + oce.StackTrace);
                    }
                    catch (TimeoutException tex)
                    {
                        LogError.logger.Error("TimeoutException Message: " + tex.Message);
                        LogError.logger.Error("TimeoutException Stack Trace: " + tex.StackTrace);
                    }

                    this.ISRapidScanCapturing = false;
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        this.MainWinM.RapidScanEnable = true;
                    });

                    // A failed scan stores no matrix and records no dump folder.
                    if (still_picture_ret != 0)
                    {
                        LogError.logger.Warn(" RS Capture Returned: " + still_picture_ret.ToString());
                        return -1;
                    }

                    if (retIxtevio != null)
                    {
                        LogError.logger.Debug("TrackerStitchIdentifier : " + TrackerStitchIdentifier + " TransMatrix return: " + retTrans + ", 1:" + trans_mat[0] + ", 4:" + trans_mat[3] + ", 8: " + trans_mat[7] + ", 16: " + trans_mat[15]);
                        if (trans_mat.SequenceEqual(IdentityTransMatrix) || retTrans != 0)
                        {
                            LogError.logger.Warn("GetSMRTransformationMatrix returned: " + retTrans);
                            LogError.logger.Warn("Multi SMR returned Identity Matrix. Discarding this measurement.");
                            ShowRSWarning("Stitching Failed! Tracker measurement returned identity matrix", 1);
                        }
                        else
                        {
                            ret = true;
                        }
                    }
                    else
                    {
                        LogError.logger.Warn("Multiple SMR failed. Adding identity matrix TrackerStitchIdentifier : " + TrackerStitchIdentifier + " TransMatrix return: " + retTrans + ", 1:" + trans_mat[0] + ", 4:" + trans_mat[3] + ", 8: " + trans_mat[7] + ", 16: " + trans_mat[15]);
                    }

                    // Same keying as in RapidScanReconstructIxtevio: one matrix per stitch id, and
                    // a duplicate id makes Add throw.
                    lock (TrackerTransformationMatrixList)
                    {
                        TrackerTransformationMatrixList.Add(TrackerStitchIdentifier, trans_mat);
                    }

                    if (ret)
                    {
                        // dump_path is joined by plain concatenation, so it must already end with
                        // a directory separator.
                        File.WriteAllLines(dump_path + "ixteVioResult.txt", retIxtevio);
                        lock (RSCalibReconstructCaptureAndPathToDumpDict)
                        {
                            // Read by the surface-cloud task in DisplayRapidScanPointCloud when
                            // the cloud with this id arrives; Add throws if the id is already
                            // present.
                            RSCalibReconstructCaptureAndPathToDumpDict.Add(TrackerStitchIdentifier, dump_path);
                        }
                        if (retTrans != 0)
                        {
                            LogError.logger.Warn("GetSMRTransformationMatrix returned: " + retTrans);
                        }
                    }
                }
                else
                {
                    t_rs.Wait();
                    this.ISRapidScanCapturing = false;
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        this.MainWinM.RapidScanEnable = true;
                    });
                }


                if (ret)
                {
                    StepIDLoaded++;
                }

                LogError.logger.Debug("Completed: ");
                return 0;
            }
            catch (Exception ex)
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    this.MainWinM.RapidScanEnable = true;
                });
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return -1;
        }

        /// <summary>
        /// The tracker step of a stitched scan: the tracker measures the SMRs on the scanner
        /// (multi-SMR measurement), and the scanner's own SMR positions (All_SMRs_RS.txt of the
        /// LaserTracker parameters, one "x y z" a line) are fitted onto them, each paired with the
        /// measured SMR that fits best. trans_mat gets the fit as a row-major scanner-to-tracker
        /// matrix and ret 0. Returns the measured SMRs as "x y z" lines, null when the tracker
        /// measured none.
        /// </summary>
        internal string[] MeasureScannerSMRs(LaserTrackerHandle tracker, double[] trans_mat, out int ret)
        {
            ret = -1;
            // A missing tracker, a failed measurement or an empty result returns null with ret -1,
            // and trans_mat stays untouched.
            if (tracker == null || tracker.CollectixteVioMultiSMRMeasurement() != MPError.ErrorCode.MP_TASK_SUCCESS || tracker.LastMultiSMRMeasurement.Count == 0)
                return null;
            var measured = tracker.LastMultiSMRMeasurement;
            // Built before the fit, so the caller gets the measured SMR lines even when the fit
            // fails or the nominal file cannot be read.
            string[] result = measured.Select(p => p.X + " " + p.Y + " " + p.Z).ToArray();
            try
            {
                var nominal = new List<double>();
                // Separators may be commas, semicolons, spaces or tabs; any line that is not
                // exactly three parseable numbers, such as a header, is skipped. Numbers are
                // parsed with the current culture.
                foreach (string line in File.ReadAllLines(Path.Combine(tracker.ParamPath.ToString(), "All_SMRs_RS.txt")))
                {
                    string[] words = line.Split(new[] { ',', ';', ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    if (words.Length == 3 && words.All(w => double.TryParse(w, out _)))
                        nominal.AddRange(words.Select(double.Parse));
                }
                // Number of nominal SMRs, three coordinates each.
                int n = nominal.Count / 3;
                // At least three nominal points are needed for a fit, and each needs its own
                // measured point; otherwise the measured lines are returned with ret still -1.
                if (n < 3 || measured.Count < n)
                    return result;
                double bestError = double.MaxValue;
                var fit = new RapidScanInfieldCal();
                // Tries every ordered choice of n distinct measured points, count!/(count-n)! fits
                // in all: 4 nominal and 5 measured gives 120, and 4 and 4 gives 24.
                foreach (int[] pairing in Pairings(n, measured.Count, new int[0]))
                {
                    double[] dst = pairing.SelectMany(i => new[] { measured[i].X, measured[i].Y, measured[i].Z }).ToArray();
                    // A pairing whose transform cannot be computed is skipped; if all are skipped,
                    // ret stays -1.
                    if (!fit.CalculateTransform(nominal.ToArray(), dst, 3 * n, out double[] m))
                        continue;
                    // m is column-major: x' = m0 x + m4 y + m8 z + m12.
                    double error = 0;
                    // Sum of squared distances between each nominal point mapped through m and its
                    // paired measured point, over n points and 3 axes.
                    for (int k = 0; k < n; k++)
                        for (int r = 0; r < 3; r++)
                            error += Math.Pow(m[r] * nominal[3 * k] + m[4 + r] * nominal[3 * k + 1] + m[8 + r] * nominal[3 * k + 2] + m[12 + r] - dst[3 * k + r], 2);
                    // Only a strictly smaller error replaces the kept fit; on a tie the earlier
                    // pairing wins.
                    if (error >= bestError)
                        continue;
                    bestError = error;
                    // Transposes the column-major m into row-major trans_mat (trans_mat[4r+c] =
                    // m[4c+r]), so the translation m[12], m[13], m[14] lands in trans_mat[3], [7]
                    // and [11], where StitchPointClouds reads it.
                    for (int r = 0; r < 4; r++)
                        for (int c = 0; c < 4; c++)
                            trans_mat[4 * r + c] = m[4 * c + r];
                    // Set with every accepted fit, so ret 0 always comes with trans_mat written
                    // from the best fit so far.
                    ret = 0;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return result;
        }

        /// <summary>Every choice of distinct measured SMRs (of count) for the n nominal ones, in order.</summary>
        private static IEnumerable<int[]> Pairings(int n, int count, int[] chosen)
        {
            // A full pairing is yielded as is; each level builds a new array, so callers never see
            // one array reused.
            if (chosen.Length == n)
            {
                yield return chosen;
                yield break;
            }
            // Depth-first over unused indexes in ascending order. For n = 2 and count = 3 the
            // order is [0,1], [0,2], [1,0], [1,2], [2,0], [2,1].
            for (int i = 0; i < count; i++)
                if (!chosen.Contains(i))
                    foreach (int[] pairing in Pairings(n, count, chosen.Concat(new[] { i }).ToArray()))
                        yield return pairing;
        }

        public void ResetIndex_Calibration()
        {

        }

        public void Index_StartCalibration()
        {

        }


        /// <summary>
        /// Shows a message in the main window's warning banner in green for 0, red for 1 and black
        /// for any other value. Each call starts its own thread that hides the banner 3000 ms
        /// later.
        /// </summary>
        public void ShowRSWarning(string sContent, int iWrongColor = 2)
        {
            try
            {
                MainWinM.RSWarning = sContent;
                switch (iWrongColor)
                {
                    case 0:
                        MainWinM.RSWarningColor = "Green";
                        break;
                    case 1:
                        MainWinM.RSWarningColor = "Red";
                        break;
                    default:
                        MainWinM.RSWarningColor = "Black";
                        break;
                }

                MainWinM.RSWarningVisibility = Visibility.Visible;

                Thread t = new Thread(StopRSWarning);
                t.Start();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Takes led, low and high exposure as integer strings, in that order, and writes them to
        /// the device at once. Returns -1 for a list that is not three long or for a parse failure
        /// (logged), and 0 otherwise.
        /// </summary>
        public int SetRSExposure(List<string> values)
        {
            int retVal = -1;
            try
            {
                if (values != null && values.Count != 3)
                {
                    return retVal;
                }
                ConfigurationParameters.led_exposure = Int32.Parse(values[0]);
                ConfigurationParameters.low_exposure = Int32.Parse(values[1]);
                ConfigurationParameters.high_exposure = Int32.Parse(values[2]);
                RapidScanDevice.SetConfigurationParameters((ConfigurationParameters));
                return 0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return retVal;
        }

        /// <summary>
        /// Returns the exposures as strings in the order led, low, high. When connected they are
        /// read from the device. When not, they are derived from the slider value v: led = 60·3^v,
        /// high = 6·3^v, low = 100·v, applied only to the fields the current ExpItem covers; v = 2
        /// gives led 540, high 54, low 200.
        /// </summary>
        public List<string> GetRSExposure()
        {
            List<string> exposure_values = new List<string>(3);
            try
            {
                if (!RapidScanDevice.IsDeviceConnected())
                {
                    var ledExposure = (int)(60 * Math.Pow(3, this.ExpSliderValue));
                    var highExposure = (int)(6 * Math.Pow(3, this.ExpSliderValue));
                    var lowExposure = (int)(100 * this.ExpSliderValue);

                    if ((API.Globals.RSExposureItem)this.ExpItem == API.Globals.RSExposureItem.All ||
                        (API.Globals.RSExposureItem)this.ExpItem == API.Globals.RSExposureItem.LED)
                    {
                        ConfigurationParameters.led_exposure = ledExposure;

                    }
                    if ((API.Globals.RSExposureItem)this.ExpItem == API.Globals.RSExposureItem.All ||
                        (API.Globals.RSExposureItem)this.ExpItem == API.Globals.RSExposureItem.Pattern)
                    {
                        ConfigurationParameters.low_exposure = lowExposure;
                        ConfigurationParameters.high_exposure = highExposure;
                    }
                }
                else
                {
                    UpdateConfigFile();
                }
                exposure_values.Add(ConfigurationParameters.led_exposure.ToString());
                exposure_values.Add(ConfigurationParameters.low_exposure.ToString());
                exposure_values.Add(ConfigurationParameters.high_exposure.ToString());
                return exposure_values;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return exposure_values;
        }

        /// <summary>
        /// Refreshes the configuration from the device and hands it back through the ref argument;
        /// returns 0 when connected and -1 otherwise, leaving the argument as it was.
        /// </summary>
        public int GetConfigurationParameters(ref ConfigurationParameters configurationParameters)
        {
            try
            {
                if (RapidScanDevice.IsDeviceConnected())
                {
                    UpdateConfigFile();
                    configurationParameters = this.ConfigurationParameters;
                    return 0;
                }
                return -1;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }
        /// <summary>
        /// Same as the ref overload but returns a default-constructed ConfigurationParameters when
        /// the device is not connected or an error occurs.
        /// </summary>
        public ConfigurationParameters GetConfigurationParameters()
        {
            ConfigurationParameters configurationParameters = new ConfigurationParameters();
            try
            {
                if (RapidScanDevice.IsDeviceConnected())
                {
                    UpdateConfigFile();
                    configurationParameters = this.ConfigurationParameters;
                    return configurationParameters;
                }
                return configurationParameters;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return configurationParameters;
            }
        }

        /// <summary>
        /// The local copy is replaced even when the device is not connected; in that case -1 is
        /// returned and nothing reaches the SDK until a later exposure change sends the whole copy.
        /// </summary>
        public int RSSetConfigurationParameters(ConfigurationParameters configurationParameters)
        {
            try
            {
                this.ConfigurationParameters = configurationParameters;
                if (RapidScanDevice != null && RapidScanDevice.IsDeviceConnected())
                {
                    RapidScanDevice.SetConfigurationParameters(this.ConfigurationParameters);
                    return 0;
                }
                return -1;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// Null-safe connection check; an exception from the SDK is logged and reads as not
        /// connected.
        /// </summary>
        public bool IsRSDeviceConnected()
        {
            try
            {
                if (RapidScanDevice == null)
                {
                    return false;
                }
                return RapidScanDevice.IsDeviceConnected();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return false;
            }
        }
        #endregion

        #region : Pvt_Functions

        /// <summary>
        /// SDK completion callback. The result is copied into a local because a lambda cannot
        /// capture a ref parameter, and the handling moves to a new thread, so the callback returns
        /// without waiting for it.
        /// </summary>
        void TaskUpdate(ref TaskResult taskResult, IntPtr ptr)
        {
            try
            {
                var task_result_ = taskResult;
                new Thread(() => TaskCallBackHandle(task_result_)).Start();
                LogError.logger.Debug("TaskCallBackHandle Thread started");
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Only reconstruction results are handled. Each one lowers the waiting count, success or
        /// not. Only a successful one signals PointCloudAvailable; a Set on an event that is
        /// already signalled adds nothing, so two completions arriving before the display thread
        /// wakes produce one wake.
        /// </summary>
        private void TaskCallBackHandle(TaskResult task_result_)
        {
            try
            {
                if (task_result_.task == TaskMode.Reconstruction)
                {
                    this.iTotalReconstructionWaiting--;
                    UpdateReconstructInfo();

                    if (task_result_.error_code == 0)
                    {
                        PointCloudAvailable.Set();
                        LogError.logger.Debug("Reconstruction Complete");


                    }
                    else
                    {
                        LogError.logger.Warn("Reconstruction Unsuccessful");
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }



        /// <summary>
        /// Polls both cameras about every 60 ms while VideoStreamingOn is set, skipping the SDK
        /// call while a capture runs. A frame is drawn only when GetCameraImages returns 0. An
        /// exception ends the loop for good until the next connect.
        /// </summary>
        void VideoStreamer()
        {
            try
            {
                while (VideoStreamingOn)
                {
                    if (!this.ISRapidScanCapturing){

                        if (this.LeftCameraVideoStreamBitMap == null)
                        {
                            this.LeftCameraVideoStreamBitMap = new byte[3 * this.VideoHeight * this.VideoWidth];
                        }
                        if (this.RightCameraVideoStreamBitMap == null)
                        {
                            this.RightCameraVideoStreamBitMap = new byte[3 * this.VideoHeight * this.VideoWidth];
                        }

                        var RDid_LC = 0;
                        var RDid_RC = 0;
                        if (RapidScanDevice.GetCameraImages(this.LeftCameraVideoStreamBitMap, this.RightCameraVideoStreamBitMap, ref RDid_LC, ref RDid_RC) == 0)
                        {
                            DisplayVideoRaw();
                        }
                    }

                    Thread.Sleep(60);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Copies the whole frame of each buffer into its bitmap on the UI dispatcher, between Lock
        /// and Unlock, and marks the full area dirty so the view redraws. Returns false only if an
        /// exception reaches this method.
        /// </summary>
        bool DisplayVideoRaw()
        {
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    this.writeableBitmapL.Lock();
                    this.writeableBitmapL.WritePixels(new Int32Rect(0, 0, VideoWidth, VideoHeight), this.LeftCameraVideoStreamBitMap, VideoWidth * 3, 0);
                    this.writeableBitmapL.AddDirtyRect(new Int32Rect(0, 0, VideoWidth, VideoHeight));
                    this.writeableBitmapL.Unlock();
                }, false, DispatcherPriority.Normal);

                MeasureProUtilities.InvokeUIAction(() =>
                {
                    this.writeableBitmapR.Lock();
                    this.writeableBitmapR.WritePixels(new Int32Rect(0, 0, VideoWidth, VideoHeight), this.RightCameraVideoStreamBitMap, VideoWidth * 3, 0);
                    this.writeableBitmapR.AddDirtyRect(new Int32Rect(0, 0, VideoWidth, VideoHeight));
                    this.writeableBitmapR.Unlock();
                }, false, DispatcherPriority.Normal);

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Waits for a completed reconstruction and starts one fetch task per wake, so fetches for
        /// consecutive scans can overlap. It exits when the flag is found cleared after a wake,
        /// which is how disconnect and reconnect end it.
        /// </summary>
        void DisplayRapidScanPointCloudThread()
        {
            try
            {
                while (DisplayPointCloudThreadActive)
                {
                    PointCloudAvailable.WaitOne();

                    if (!DisplayPointCloudThreadActive)
                        break;

                    Task t = new Task(() => { DisplayRapidScanPointCloud(); });
                    t.Start();
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Fetches the newest reconstruction in two SDK calls (sizes, then points with the stitch
        /// id), resolves the tracker matrix for that id, and adds the surface and boundary clouds
        /// to the model tree on separate tasks. An SDK error or a refused matrix in a stitched mode
        /// drops the cloud after logging or a warning.
        /// </summary>
        void DisplayRapidScanPointCloud()
        {
            try
            {
                uint ptcount_rs = 0, ptcount_tps = 0;//rs --->surface, tps ---> boundary
                double[] transformation_matrix = new double[16];
                bool bResult = false;

                var ret = RapidScanDevice.GetScanPointCloudsSize(ref ptcount_rs, ref ptcount_tps);
                if (ret != 0)
                {
                    LogError.logger.Warn("Could not retrieve Point Clouds size from RS SDK. Error: " + ret.ToString());
                    return;
                }

                // Arrays are sized from the first call, so the second call must report the same
                // counts.
                var pnts_rs = new Point3D[ptcount_rs];
                var pnts_tps = new Point3D[ptcount_tps];
                int stitch_id = -1;

                ret = RapidScanDevice.GetScanPointCloudsInRSFrame(pnts_rs, ptcount_rs, pnts_tps, ptcount_tps, ref stitch_id);
                if (ret != 0)
                {
                    LogError.logger.Warn("Could not retrieve Point Clouds from RS SDK. Error: " + ret.ToString());
                    return;
                }

                // Called even for ALONE scans, where it just leaves the identity; in TRACKER mode
                // it can block up to about 20 seconds waiting for the matrix and removes the entry
                // once found.
                bResult = GetTransformationMatrix(transformation_matrix, stitch_id);
                if (this.RSStitchingMethod != RSStitchingMethod.ALONE)
                {
                    if (bResult)
                    {
                        LogError.logger.Debug("Stitching Succeeded! with stitch_id : " + stitch_id.ToString() + " Stitching method: " + this.RSStitchingMethod);
                    }
                    else
                    {
                        MainWinM.RapidScanControl.ShowRSWarning("Stitching Failed!", 1);
                        LogError.logger.Warn("Stitch failed. with stitch_id : " + stitch_id.ToString() + " Stitching method: " + this.RSStitchingMethod);
                        return;
                    }
                }

                var internal_names = new List<string> { };
                var list_task = new List<System.Threading.Tasks.Task>();
                Task surface_point_cloud_stitch = null;
                // A count of 0 skips that cloud entirely, so nothing empty is added to the tree.
                if (ptcount_rs > 0)
                {
                    var tree_internal_name = "";
                    var points = new List<PointInPointCloud>((int)ptcount_rs);
                    // SDK points are copied into the tree's point type; the SDK arrays are not
                    // used after this.
                    for (int i = 0; i < (long)ptcount_rs; i++)
                    {
                        points.Add(new PointInPointCloud((double)pnts_rs[i].x, (double)pnts_rs[i].y, (double)pnts_rs[i].z));
                    }

                    surface_point_cloud_stitch = new Task(() =>
                    {
                        {
                            if (this.RSStitchingMethod != RSStitchingMethod.ALONE)
                            {
                                // The dump-folder entry for this id, present only for accepted
                                // calibration captures, is removed here under its lock; the
                                // boundary task does not touch it.
                                lock (this.RSCalibReconstructCaptureAndPathToDumpDict)
                                {
                                    if (this.RSCalibReconstructCaptureAndPathToDumpDict.Count > 0 && this.RSCalibReconstructCaptureAndPathToDumpDict.ContainsKey(stitch_id))
                                    {
                                        LogError.logger.Debug("Dumping point Cloud id " + stitch_id.ToString());
                                        if (this.RSCalibReconstructCaptureAndPathToDumpDict.TryGetValue(stitch_id, out var path_to_dump))
                                        {
                                            this.RSCalibReconstructCaptureAndPathToDumpDict.Remove(stitch_id);
                                        }
                                    }
                                }
                                // Points are moved into the tracker frame in place before the
                                // cloud is created, so the tree only ever receives the transformed
                                // coordinates.
                                this.StitchPointClouds(ref points, transformation_matrix);
                            }

                            tree_internal_name = MainWinM.TreeModel.CreatePointCloudWithoutViz(points, "Surface", "", this.DisplayName, PointCloudType.PointCloudType_Surface, isnormalpresent: false, instrument: InstrumentType.None);
                            internal_names.Add(tree_internal_name);
                            // Normals are computed at this step; the cloud was created without
                            // them, so the stitching above only moved coordinates.
                            MainWinM.TreeModel.FinishScanAndUpdate(tree_internal_name, calculateNormals: true);

                            if (surface_point_cloud_stitch != null)
                                list_task.Add(surface_point_cloud_stitch);
                        }
                    });
                    surface_point_cloud_stitch.Start();
                }

                Task boundary_point_cloud_stitch = null;
                if (ptcount_tps > 0)
                {
                    var tree_internal_name = "";
                    var points = new List<PointInPointCloud>((int)ptcount_tps); //RapidScan Boundary
                    for (int i = 0; i < (long)ptcount_tps; i++)
                        points.Add(new PointInPointCloud((double)pnts_tps[i].x, (double)pnts_tps[i].y, (double)pnts_tps[i].z));

                    boundary_point_cloud_stitch = new Task(() =>
                    {
                        {
                            if (this.RSStitchingMethod != RSStitchingMethod.ALONE)
                            {
                                this.StitchPointClouds(ref points, transformation_matrix);
                            }

                            tree_internal_name = MainWinM.TreeModel.CreatePointCloudWithoutViz(points, "Boundary", "", this.DisplayName, PointCloudType.PointCloudType_Boundary, isnormalpresent: false, instrument: InstrumentType.None);
                            internal_names.Add(tree_internal_name);
                            MainWinM.TreeModel.FinishScanAndUpdate(tree_internal_name, calculateNormals: true);

                            if (boundary_point_cloud_stitch != null)
                                list_task.Add(boundary_point_cloud_stitch);
                        }
                    });
                    boundary_point_cloud_stitch.Start();
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Updates the main window's waiting text on the UI dispatcher: 1 gives "1 task waiting", 3
        /// gives "3 tasks waiting", and 0 or any negative count gives "All tasks completed".
        /// </summary>
        public void UpdateReconstructInfo()
        {
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    if (this.iTotalReconstructionWaiting == 1)
                    {
                        MainWinM.ReconstructWaiting = true;
                        MainWinM.ReconstructInfo = "1 task waiting";
                    }
                    else if (this.iTotalReconstructionWaiting > 1)
                    {
                        MainWinM.ReconstructWaiting = true;
                        MainWinM.ReconstructInfo = this.iTotalReconstructionWaiting.ToString() + " tasks waiting";
                    }
                    else
                    {
                        MainWinM.ReconstructWaiting = false;
                        MainWinM.ReconstructInfo = "All tasks completed";
                    }
                }, false, DispatcherPriority.Normal);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Fills transformation_matrix with the row-major matrix for stitch_id and returns whether
        /// the cloud may be stitched with it. ALONE returns true with the identity. TRACKER polls
        /// for the stored matrix and consumes it. Any other method returns false.
        /// </summary>
        bool GetTransformationMatrix(double[] transformation_matrix, int stitch_id, double[,] marker_centers = null, int marker_centers_size = 0)
        {
            try
            {
                bool ret;
                // Sets the identity first: indexes 0, 5, 10 and 15 (i % 5 == 0) get 1, all others
                // 0, which is what the caller uses whenever no matrix is found.
                for (int i = 0; i < 16; i++)
                {
                    transformation_matrix[i] = 0;
                    if (i % 5 == 0)
                        transformation_matrix[i] = 1;
                }

                ret = false;
                switch (RSStitchingMethod)
                {
                    case RSStitchingMethod.ALONE:
                        ret = true;
                        break;
                    case RSStitchingMethod.TRACKER:
                        {

                            // Polls 2000 times at 10 ms, about 20 seconds, because the capture
                            // method stores the matrix only after both the scan and the tracker
                            // task have finished.
                            int time_out = 2000;
                            int count = 0;
                            double[] matrix = new double[16];
                            for (count = 0; !HasTrackerMatrix(stitch_id) && count < time_out; count++)
                                Thread.Sleep(10);
                            if (count >= time_out)
                            {
                                ret = false;
                                LogError.logger.Warn("count >= time_out_count Timed Out 2");
                            }
                            else
                            {
                                try
                                {
                                    if (!TryGetTrackerMatrix(stitch_id, out matrix))
                                    {
                                        ret = false;
                                        LogError.logger.Warn("could not find stitch id from RS SDK " + stitch_id.ToString());
                                    }
                                    else
                                    {
                                        // The entry is removed once read, so each stored matrix
                                        // serves one cloud only.
                                        lock (TrackerTransformationMatrixList)
                                        {
                                            TrackerTransformationMatrixList.Remove(stitch_id);
                                        }
                                        // An identity entry is the one capture methods store for a
                                        // failed tracker step; finding it returns false, so the
                                        // caller drops the cloud instead of adding it in the
                                        // scanner frame.
                                        if (matrix.SequenceEqual(IdentityTransMatrix))
                                        {
                                            ret = false;
                                            LogError.logger.Info("Found stitch id from RS SDK but will not stitch since the matrix is identity. " + stitch_id.ToString());
                                        }
                                        else
                                        {
                                            ret = true;
                                            LogError.logger.Info("Found stitch id from RS SDK " + stitch_id.ToString());
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    LogError.logger.Error("Exception Input Details: stitch_id: " + stitch_id.ToString());
                                    LogError.logger.Error("Exception Message: " + ex.Message);
                                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                                    ret = false;
                                }
                                // Each entry passes through float, so the matrix used for
                                // stitching keeps single precision only. It is copied even when
                                // ret is false.
                                for (int i = 0; i < 16; i++)
                                    transformation_matrix[i] = (float)matrix[i];

                                LogError.logger.Info("Stitch Id: " + stitch_id.ToString() + ", Transformation Matrix: " + string.Join(" ", transformation_matrix));
                            }
                        }
                        break;
                    default:
                        ret = false;
                        break;
                }
                return ret;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return false;
            }
        }
        /// <summary>
        /// Locked lookup used in the polling loop; it shares its lock with the capture methods that
        /// add entries.
        /// </summary>
        private bool HasTrackerMatrix(int stitch_id)
        {
            lock (TrackerTransformationMatrixList)
            {
                return TrackerTransformationMatrixList.ContainsKey(stitch_id);
            }
        }

        /// <summary>
        /// Locked read; removal happens afterwards in a separate lock in GetTransformationMatrix.
        /// </summary>
        private bool TryGetTrackerMatrix(int stitch_id, out double[] matrix)
        {
            lock (TrackerTransformationMatrixList)
            {
                return TrackerTransformationMatrixList.TryGetValue(stitch_id, out matrix);
            }
        }

        /// <summary>
        /// Applies the row-major matrix to every point in place: x' = m0·x + m1·y + m2·z + m3, and
        /// likewise rows 4–7 and 8–11; the bottom row is not read. With m3 = 10 and an identity
        /// rotation, (1, 2, 3) becomes (11, 2, 3). When normals exist they get the 3×3 rotation
        /// part only, with no translation.
        /// </summary>
        void StitchPointClouds(APIPointClouds pointClouds, double[] transformation_matrix)
        {
            try
            {
                /* x y z */
                var points = pointClouds.Points;
                bool nv = pointClouds.IsNormalCalculated;
                int len = points.Count;
                for (int i = 0; i < len; i++)
                {

                    // The new coordinates go into a temporary first, because writing X before
                    // computing Y and Z would feed the already moved X into them.
                    double[] tmp = new double[6];
                    tmp[0] = points[i].CoordinatePoint.X * transformation_matrix[0] + points[i].CoordinatePoint.Y * transformation_matrix[1] + points[i].CoordinatePoint.Z * transformation_matrix[2] + transformation_matrix[3];
                    tmp[1] = points[i].CoordinatePoint.X * transformation_matrix[4] + points[i].CoordinatePoint.Y * transformation_matrix[5] + points[i].CoordinatePoint.Z * transformation_matrix[6] + transformation_matrix[7];
                    tmp[2] = points[i].CoordinatePoint.X * transformation_matrix[8] + points[i].CoordinatePoint.Y * transformation_matrix[9] + points[i].CoordinatePoint.Z * transformation_matrix[10] + transformation_matrix[11];

                    points[i].CoordinatePoint.X = tmp[0];
                    points[i].CoordinatePoint.Y = tmp[1];
                    points[i].CoordinatePoint.Z = tmp[2];

                    if (nv)
                    {
                        tmp[3] = points[i].NormalVector.I * transformation_matrix[0] + points[i].NormalVector.J * transformation_matrix[1] + points[i].NormalVector.K * transformation_matrix[2];
                        tmp[4] = points[i].NormalVector.I * transformation_matrix[4] + points[i].NormalVector.J * transformation_matrix[5] + points[i].NormalVector.K * transformation_matrix[6];
                        tmp[5] = points[i].NormalVector.I * transformation_matrix[8] + points[i].NormalVector.J * transformation_matrix[9] + points[i].NormalVector.K * transformation_matrix[10];

                        points[i].NormalVector.I = tmp[3];
                        points[i].NormalVector.J = tmp[4];
                        points[i].NormalVector.K = tmp[5];
                    }
                }
                LogError.logger.Debug("Stitching Completed");
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Same row-major transform for the tree's point list; nv is fixed to false, so normals are
        /// not touched here and are computed later by FinishScanAndUpdate.
        /// </summary>
        void StitchPointClouds(ref List<PointInPointCloud> point_clouds, double[] transformation_matrix)
        {
            try
            {
                /* x y z */
                bool nv = false;
                int len = point_clouds.Count;
                for (int i = 0; i < len; i++)
                {

                    double[] tmp = new double[6];
                    tmp[0] = point_clouds[i].CoordinatePoint.X * transformation_matrix[0] + point_clouds[i].CoordinatePoint.Y * transformation_matrix[1] + point_clouds[i].CoordinatePoint.Z * transformation_matrix[2] + transformation_matrix[3];
                    tmp[1] = point_clouds[i].CoordinatePoint.X * transformation_matrix[4] + point_clouds[i].CoordinatePoint.Y * transformation_matrix[5] + point_clouds[i].CoordinatePoint.Z * transformation_matrix[6] + transformation_matrix[7];
                    tmp[2] = point_clouds[i].CoordinatePoint.X * transformation_matrix[8] + point_clouds[i].CoordinatePoint.Y * transformation_matrix[9] + point_clouds[i].CoordinatePoint.Z * transformation_matrix[10] + transformation_matrix[11];

                    point_clouds[i].CoordinatePoint.X = tmp[0];
                    point_clouds[i].CoordinatePoint.Y = tmp[1];
                    point_clouds[i].CoordinatePoint.Z = tmp[2];

                    if (nv)
                    {
                        tmp[3] = point_clouds[i].NormalVector.I * transformation_matrix[0] + point_clouds[i].NormalVector.J * transformation_matrix[1] + point_clouds[i].NormalVector.K * transformation_matrix[2];
                        tmp[4] = point_clouds[i].NormalVector.I * transformation_matrix[4] + point_clouds[i].NormalVector.J * transformation_matrix[5] + point_clouds[i].NormalVector.K * transformation_matrix[6];
                        tmp[5] = point_clouds[i].NormalVector.I * transformation_matrix[8] + point_clouds[i].NormalVector.J * transformation_matrix[9] + point_clouds[i].NormalVector.K * transformation_matrix[10];

                        point_clouds[i].NormalVector.I = tmp[3];
                        point_clouds[i].NormalVector.J = tmp[4];
                        point_clouds[i].NormalVector.K = tmp[5];
                    }
                }
                LogError.logger.Debug("Stitching Completed");
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Runs on the thread started by ShowRSWarning and hides the banner after 3000 ms, whatever
        /// message is showing by then.
        /// </summary>
        void StopRSWarning()
        {
            try
            {
                Thread.Sleep((int)TimeSpan.FromMilliseconds(3000).TotalMilliseconds);
                MainWinM.RSWarningVisibility = Visibility.Hidden;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Writes the image as a single-frame PNG, replacing any existing file; an empty file name
        /// does nothing, and errors are logged.
        /// </summary>
        void CreateThumbnail(string filename, System.Windows.Media.Imaging.BitmapSource image5)
        {
            try
            {
                if (filename != string.Empty)
                {
                    using (var fileStream = new FileStream(filename, FileMode.Create))
                    {
                        PngBitmapEncoder encoder = new PngBitmapEncoder();
                        encoder.Frames.Add(BitmapFrame.Create(image5));
                        encoder.Save(fileStream);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Counts ProcessValue from 1 to 100, sleeping ceil(ProcessTime·10) ms per step, so the
        /// whole run takes about ProcessTime seconds: 2.5 gives 25 ms × 100 = 2.5 s. It then sets
        /// the value back to 0.
        /// </summary>
        void RSProcess(float ProcessTime)
        {
            try
            {
                ProcessValue = 0;
                while (ProcessValue < 100)
                {
                    ProcessValue = ProcessValue + 1;
                    Thread.Sleep((int)Math.Ceiling(ProcessTime * 10));
                }
                ProcessValue = 0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Sends the current projection mode to the projectors and sets its label. Modes outside
        /// 0–9, or a device that is not connected, change nothing. Mode 1 also shows the
        /// line-quality area, and modes 1 and 2 clear the stitch result text.
        /// </summary>
        private void UpdateProjectionMode()
        {
            try
            {
                int Mode = this._ProjectionMode;

                if (RapidScanDevice != null && RapidScanDevice.IsDeviceConnected() && Mode >= 0 && Mode <= 9)
                {
                    this.LineQualityVisibility = Visibility.Hidden;
                    RapidScanDevice.ControlProjectorsForVideoStream(Mode);
                    switch (Mode)
                    {
                        case 0:
                            this.ProjectionModeText = "LED low";
                            break;
                        case 1:
                            this.ProjectionModeText = "Pattern 1";
                            this.LineQualityVisibility = Visibility.Visible;
                            this.StitchResultDis = "";
                            break;
                        case 2:
                            this.ProjectionModeText = "Pattern 2";
                            this.StitchResultDis = "";
                            break;
                        case 3:
                            this.ProjectionModeText = "Pattern all";
                            break;
                        case 4:
                            this.ProjectionModeText = "Dots 1";
                            break;
                        case 5:
                            this.ProjectionModeText = "Dots 2";
                            break;
                        case 6:
                            this.ProjectionModeText = "Dots 3";
                            break;
                        case 7:
                            this.ProjectionModeText = "Dots 4";
                            break;
                        case 8:
                            this.ProjectionModeText = "LED medium";
                            break;
                        case 9:
                            this.ProjectionModeText = "LED high";
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Writes a slider value in ms to the configuration as integer exposures: led = v·1000,
        /// high = led/10, low = led/20. For v = 2.5 that gives 2500, 250 and 125. All sets all
        /// three, LED sets led only, and any other item sets high and low. The configuration is
        /// refreshed from the device first and the whole of it written back. Does nothing while
        /// disconnected but still returns true.
        /// </summary>
        private bool CheckExpValueThenUpdataPrm(float expValue)
        {
            try
            {
                if (RapidScanDevice != null && RapidScanDevice.IsDeviceConnected())
                {
                    UpdateConfigFile();
                    ///////the exposure time is convert into ms
                    if (this.ExpItem == (int)API.Globals.RSExposureItem.All)
                    {
                        int LedValue = (int)(expValue * 1000);
                        int HighValue = (int)((expValue * 1000) / 10);
                        int LowValue = (int)((expValue * 1000) / 20);
                        ConfigurationParameters.led_exposure = LedValue;
                        ConfigurationParameters.low_exposure = LowValue; ;
                        ConfigurationParameters.high_exposure = HighValue; ;

                    }
                    else if (this.ExpItem == (int)API.Globals.RSExposureItem.LED)
                    {
                        ConfigurationParameters.led_exposure = (int)(expValue * 1000);
                    }
                    else
                    {
                        ConfigurationParameters.high_exposure = (int)(expValue * 1000) / 10;
                        ConfigurationParameters.low_exposure = (int)(expValue * 1000) / 20;
                    }

                    RapidScanDevice.SetConfigurationParameters(this.ConfigurationParameters);
                }
                return true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return false;
            }
        }
        /// <summary>
        /// Turns stored exposures back into the slider's ms scale, undoing
        /// CheckExpValueThenUpdataPrm: led 2500 gives 2.5, low 125 gives 125/1000·20 = 2.5, high
        /// 250 gives 250/1000·10 = 2.5. Returns 1.0 when disconnected, for None, or on error.
        /// </summary>
        private float ConvertExpValuesFromSDKToMeasureProSlider(RSCameraExposure rSCameraExposure)
        {
            try
            {
                if (RapidScanDevice != null && RapidScanDevice.IsDeviceConnected())
                {
                    UpdateConfigFile();
                    if (rSCameraExposure == RSCameraExposure.LED)
                    {
                        return (float)(ConfigurationParameters.led_exposure / 1000f);
                    }
                    else if (rSCameraExposure == RSCameraExposure.Low)
                    {
                        return (float)(ConfigurationParameters.low_exposure / 1000f * 20f);
                    }
                    else if (rSCameraExposure == RSCameraExposure.High)
                    {
                        return (float)(ConfigurationParameters.high_exposure / 1000f * 10f);
                    }
                }
                return 1.0f;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return 1.0f;
            }
        }




        /// <summary>
        /// Reloads ConfigurationParameters from the device; while disconnected it keeps the last
        /// copy.
        /// </summary>
        void UpdateConfigFile()
        {
            try
            {
                if (RapidScanDevice != null && RapidScanDevice.IsDeviceConnected())
                {
                    RapidScanDevice.GetConfigurationParameters(ref ConfigurationParameters);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Polls every 200 ms until both cameras report valid info, then sets both labels once and
        /// returns, so the labels show the first valid reading only. The shown text holds serial
        /// number, temperature status and °C; the frame count argument ({2}) is not part of the
        /// format.
        /// </summary>
        void DisplayCamInfo()
        {
            try
            {
                CameraInfo RcameraInfoLeft = new CameraInfo();
                CameraInfo RcameraInfoRight = new CameraInfo();

                while (VideoStreamingOn)
                {
                    if (!ISRapidScanCapturing)
                    {
                        RapidScanDevice.GetCameraInformation(ref RcameraInfoLeft, ref RcameraInfoRight);

                        if (RcameraInfoLeft.valid && RcameraInfoRight.valid)
                        {
                            var temperatureStatusLeft = "No Status";
                            if (RcameraInfoLeft.temperature_status == (int)TemperatureStatus.Ok)
                                temperatureStatusLeft = "Ok";
                            else if (RcameraInfoLeft.temperature_status == (int)TemperatureStatus.Critical)
                                temperatureStatusLeft = "Critical";
                            else if (RcameraInfoLeft.temperature_status == (int)TemperatureStatus.Error)
                                temperatureStatusLeft = "Error";

                            var infoStr = string.Format("[Left Camera] Serial Num: {0}, Temperature Status: {1}, Temperature Value(C): {3}",
                                RcameraInfoLeft.serial_number, temperatureStatusLeft, RcameraInfoLeft.frame_count, RcameraInfoLeft.temperature_degree_celcius);
                            MeasureProUtilities.InvokeUIAction(() => CamLText = infoStr, true, DispatcherPriority.Normal);

                            var temperatureStatusRight = "No Status";
                            if (RcameraInfoRight.temperature_status == (int)TemperatureStatus.Ok)
                                temperatureStatusRight = "Ok";
                            else if (RcameraInfoRight.temperature_status == (int)TemperatureStatus.Critical)
                                temperatureStatusRight = "Critical";
                            else if (RcameraInfoRight.temperature_status == (int)TemperatureStatus.Error)
                                temperatureStatusRight = "Error";



                            var rightinfoStr = string.Format("[Right Camera] Serial Num: {0}, Temperature Status: {1}, Temperature Value(C): {3}",
                                RcameraInfoRight.serial_number, temperatureStatusRight, RcameraInfoRight.frame_count, RcameraInfoRight.temperature_degree_celcius);
                            MeasureProUtilities.InvokeUIAction(() => CamRText = rightinfoStr, false, DispatcherPriority.Normal);
                            return;

                        }
                    }

                    Thread.Sleep(200);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }


        /// <summary>
        /// Only values from 0.1 to 10 inclusive reach the device; anything outside returns false
        /// and leaves the device unchanged.
        /// </summary>
        bool UpdateExpSliderValueToSDK(float val)
        {
            bool ret = false;
            try
            {
                if (val >= 0.1 && val <= 10)
                    ret = CheckExpValueThenUpdataPrm(val);
                
                return ret;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return ret;
            }
        }

        void SavePeak()
        {
            String strRscFilePath = @"D:\RSCapture\LinePeak\";
            if (!Directory.Exists(strRscFilePath))
                Directory.CreateDirectory(strRscFilePath);
            string strLeftPath = strRscFilePath + "LeftPeak_" + System.DateTime.Now.ToString("MMddyyyyHHmmss") + ".png";
            string strRightPath = strRscFilePath + "RightPeak_" + System.DateTime.Now.ToString("MMddyyyyHHmmss") + ".png";
        }

        /// <summary>
        /// Opens the feature-profile dialog modally and reports the command as successful however
        /// the dialog was closed.
        /// </summary>
        public void SaveProfile()
        {
            FeatureProfileSettings fpSettings = new FeatureProfileSettings(this.MainWinM) { Owner = MainWindow.Instance };
            fpSettings.ShowDialog();
            MeasureProCommandManager.CommandFinished("SaveFeatureProfile", true);
        }

        /// <summary>
        /// Command entry point for loading a profile; it reports success even if LoadProfile logged
        /// an error.
        /// </summary>
        public void LoadProfileCmd(string sProfileName)
        {
            LoadProfile(sProfileName);
            MeasureProCommandManager.CommandFinished("LoadProfile", true);
        }

        /// <summary>
        /// A feature profile is a copy of the scanner's parameter files (ParamPath) in a folder of
        /// its own name under RSFeatureProfileMainPath, with its comments in Comments.txt. Loading
        /// copies the files back over the parameters.
        /// </summary>
        public void LoadProfile(string sProfileName)
        {
            try
            {
                // Existing parameter files with the same names are overwritten. Files in ParamPath
                // that the profile lacks are left as they are. A missing profile folder throws and
                // is only logged.
                foreach (string file in Directory.GetFiles(Path.Combine(RSFeatureProfileMainPath, sProfileName)))
                    if (Path.GetFileName(file) != "Comments.txt")
                        File.Copy(file, Path.Combine(ParamPath.ToString(), Path.GetFileName(file)), true);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Deletes the profile folder with all its files; if that throws, the name stays in
        /// FeatureProfile.
        /// </summary>
        public void DeleteProfile(string sProfileName)
        {
            try
            {
                Directory.Delete(Path.Combine(RSFeatureProfileMainPath, sProfileName), true);
                FeatureProfile.Remove(sProfileName);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Saves the current parameter files as a profile, creating or overwriting its folder.
        /// </summary>
        public void SaveProfileSettings(string profileName, string profileComments)
        {
            try
            {
                string profilePath = Path.Combine(RSFeatureProfileMainPath, profileName);
                // CreateDirectory does nothing when the folder exists, so saving under an existing
                // name overwrites that profile's files.
                Directory.CreateDirectory(profilePath);
                foreach (string file in Directory.GetFiles(ParamPath.ToString()))
                    File.Copy(file, Path.Combine(profilePath, Path.GetFileName(file)), true);
                // Written after the copy, so these comments replace any Comments.txt that came
                // over from ParamPath.
                File.WriteAllText(Path.Combine(profilePath, "Comments.txt"), profileComments);
                // The name is added once, so the bound list has no duplicates when a profile is
                // saved again.
                if (!FeatureProfile.Contains(profileName))
                    FeatureProfile.Add(profileName);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        #endregion

        #region : Properties
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the named property; the bound properties below call it from
        /// whatever thread sets them.
        /// </summary>
        protected void RaisedPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        private WriteableBitmap _ImageR = null;
        /// <summary>
        /// Bound to the left camera view; the constructor sets it to the bitmap that
        /// DisplayVideoRaw writes into.
        /// </summary>
        public WriteableBitmap ImageL
        {
            get => _ImageL;
            set
            {
                _ImageL = value;
                RaisedPropertyChanged("ImageL");
            }
        }
        WriteableBitmap _ImageL = null;
        public WriteableBitmap ImageR
        {
            get => _ImageR;
            set
            {
                _ImageR = value;
                RaisedPropertyChanged("ImageR");
            }
        }

        string _CamLText = "";
        public string CamLText
        {
            get => _CamLText;
            set
            {
                _CamLText = value;
                RaisedPropertyChanged("CamLText");
            }
        }
        string _CamRText = "";
        public string CamRText
        {
            get => _CamRText;
            set
            {
                _CamRText = value;
                RaisedPropertyChanged("CamRText");
            }
        }
        string _LeftBlur = "";
        public string LeftBlur
        {
            get => _LeftBlur;
            set
            {
                _LeftBlur = value;
                RaisedPropertyChanged("LeftBlur");
            }
        }
        string _RightBlur = "";
        public string RightBlur
        {
            get => _RightBlur;
            set
            {
                _RightBlur = value;
                RaisedPropertyChanged("RightBlur");
            }
        }
        string _StitchResultDis = "";
        public string StitchResultDis
        {
            get => _StitchResultDis;
            set
            {
                _StitchResultDis = value;
                RaisedPropertyChanged("StitchResultDis");
            }
        }
        float _ExpSliderValue = 0;
        /// <summary>
        /// Setting the slider disables it, sets the label (2.5 becomes "2.50 ms"), sends the value
        /// to the device through UpdateExpSliderValueToSDK and enables it again. Any assignment
        /// from code, for example in ConnectDevice or ExpItem, therefore also writes exposure to
        /// the device.
        /// </summary>
        public float ExpSliderValue
        {
            get => _ExpSliderValue;
            set
            {
                try
                {
                    this.ExpSliderEnabled = false;
                    _ExpSliderValue = value;
                    ExpValue = (value).ToString("F2") + " ms";
                    UpdateExpSliderValueToSDK(value);
                    RaisedPropertyChanged("ExpSliderValue");
                    this.ExpSliderEnabled = true;
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }
            }
        }

        string _ExpValue = "";
        public string ExpValue
        {
            get => _ExpValue;
            set
            {
                _ExpValue = value;
                RaisedPropertyChanged("ExpValue");
            }
        }

        float _ZoomValueLeft = 0;
        public float ZoomValueLeft
        {
            get => _ZoomValueLeft;
            set
            {
                _ZoomValueLeft = value;
                RaisedPropertyChanged("ZoomValueLeft");
            }
        }

        float _ZoomValueRight = 0;
        public float ZoomValueRight
        {
            get => _ZoomValueRight;
            set
            {
                _ZoomValueRight = value;
                RaisedPropertyChanged("ZoomValueRight");
            }
        }

        bool _ExpSliderEnabled = true;
        public bool ExpSliderEnabled
        {
            get => _ExpSliderEnabled;
            set
            {
                _ExpSliderEnabled = value;
                RaisedPropertyChanged("ExpSliderEnabled");
            }
        }

        int _ProcessValue = 0;
        public int ProcessValue
        {
            get => _ProcessValue;
            set
            {
                _ProcessValue = value;
                RaisedPropertyChanged("ProcessValue");
            }
        }
        Visibility _imageLVisibility = Visibility.Visible;
        public Visibility imageLVisibility
        {
            get => _imageLVisibility;
            set
            {
                _imageLVisibility = value;
                RaisedPropertyChanged("imageLVisibility");
            }
        }
        Visibility _imageRVisibility = Visibility.Visible;
        public Visibility imageRVisibility
        {
            get => _imageRVisibility;
            set
            {
                _imageRVisibility = value;
                RaisedPropertyChanged("imageRVisibility");
            }
        }

        Visibility _AreaInfoVisibility = Visibility.Hidden;
        public Visibility AreaInfoVisibility
        {
            get => _AreaInfoVisibility;
            set
            {
                _AreaInfoVisibility = value;
                RaisedPropertyChanged("AreaInfoVisibility");
            }
        }
        ObservableCollection<string> _FeatureProfile = new ObservableCollection<string>();
        public ObservableCollection<string> FeatureProfile
        {
            get => _FeatureProfile;
            set
            {
                _FeatureProfile = value;
                RaisedPropertyChanged("FeatureProfile");
            }
        }
        bool _LEDEnable = true;
        public bool LEDEnable
        {
            get => _LEDEnable;
            set
            {
                _LEDEnable = value;
                RaisedPropertyChanged("LEDEnable");
            }
        }
        bool _PatternEnable = true;
        public bool PatternEnable
        {
            get => _PatternEnable;
            set
            {
                _PatternEnable = value;
                RaisedPropertyChanged("PatternEnable");
            }
        }
        int _ProjectionMode = 0;
        /// <summary>
        /// Every assignment, even with an unchanged value, goes on to UpdateProjectionMode and so
        /// to the projectors.
        /// </summary>
        public int ProjectionMode
        {
            get => _ProjectionMode;
            set
            {
                _ProjectionMode = value;
                RaisedPropertyChanged("ProjectionMode");
                UpdateProjectionMode();
            }
        }
        bool bThStart = false;
        /// <summary>
        /// Starts LEDOn for a mode unless one is already running. If one is, it waits 3000 ms,
        /// longer than LEDOn's 2900 ms sleep, so a loop whose mode has changed has time to end and
        /// clear the flag. If the flag is still set, it gives up.
        /// </summary>
        void StartLEDThread(int mode)
        {
            if (bThStart)
            {
                Thread.Sleep(3000);

                if (bThStart)
                    return;
            }


            bThStart = true;
            Thread t = new Thread(() => LEDOn(mode));
            t.Start();
        }
        /// <summary>
        /// Resends the mode to the projectors every 2900 ms for as long as ProjectionMode equals
        /// it; after the mode changes it exits within one sleep and clears bThStart.
        /// </summary>
        void LEDOn(int mode)
        {
            while (this.ProjectionMode == mode)
            {
                if (RapidScanDevice != null && RapidScanDevice.IsDeviceConnected())
                    RapidScanDevice.ControlProjectorsForVideoStream(mode);
                Thread.Sleep(2900);
            }
            bThStart = false;
        }

        string _ProjectionModeText = "";
        public string ProjectionModeText
        {
            get => _ProjectionModeText;
            set
            {
                _ProjectionModeText = value;
                RaisedPropertyChanged("ProjectionModeText");
            }
        }

        Visibility _LineQualityVisibility = Visibility.Hidden;
        public Visibility LineQualityVisibility
        {
            get => _LineQualityVisibility;
            set
            {
                _LineQualityVisibility = value;
                RaisedPropertyChanged("LineQualityVisibility");
            }
        }

        int _ExpItem;
        /// <summary>
        /// Stores the item, refreshes the configuration from the device, then sets the label, the
        /// slider and the LED/pattern switches. Value 1 also selects projection mode 9 ("LED high")
        /// and value 2 mode 3 ("Pattern all"); other values only store the item. The field is set
        /// before the slider, so the slider write uses the new item: with high 250 and low 100,
        /// choosing 2 sets the slider to 2.5 and rewrites low to 125.
        /// </summary>
        public int ExpItem
        {
            get => _ExpItem;
            set
            {
                _ExpItem = value;
                RaisedPropertyChanged("ExpItem");
                UpdateConfigFile();
                switch (value)
                {
                    case 0:
                        this.ExpItemText = "All";
                        this.ExpSliderValue = ConvertExpValuesFromSDKToMeasureProSlider(RSCameraExposure.LED);
                        this.LEDEnable = true;
                        this.PatternEnable = true;
                        break;
                    case 1:
                        this.ExpItemText = "LED";
                        this.ExpSliderValue = ConvertExpValuesFromSDKToMeasureProSlider(RSCameraExposure.LED);
                        this.LEDEnable = true;
                        this.PatternEnable = false;
                        this.ProjectionMode = 9;
                        break;
                    case 2:
                        this.ExpItemText = "Pattern";
                        this.ExpSliderValue = ConvertExpValuesFromSDKToMeasureProSlider(RSCameraExposure.High);
                        this.LEDEnable = false;
                        this.PatternEnable = true;
                        this.ProjectionMode = 3;
                        break;
                }

            }
        }
        string _ExpItemText = "";
        public string ExpItemText
        {
            get => _ExpItemText;
            set
            {
                _ExpItemText = value;
                RaisedPropertyChanged("ExpItemText");
            }
        }

        #endregion
    }
    #endregion

}
