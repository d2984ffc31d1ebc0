/*
 * Drives a scanner or tracker device through IScanSDK. It connects with interactive license
 * repair, starts and stops scans, and turns SDK callbacks into point clouds and mark points in the
 * main window. Connect(bool) registers the state and signal callbacks, polls until enough devices
 * report in, and calls itself again after the user supplies license files. StartScan resets
 * per-scan state, runs RecordScanData on a task, and hands the frame and laser callbacks to the
 * SDK; AddLaserPointCallBackFunc fills a concurrent queue that RecordScanData drains into a
 * growing preview cloud. Mark points travel from ScanFrameDataCallBackFunc through a static event
 * to MarkPointUpdatedEventHandle. StopScan clears IsScanning, waits for the recording task, and
 * then replaces the preview with the SDK's final point and mark point lists.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Collections.Generic;

using MeasurePro.Properties;
using MeasurePro.Utilities;
using MeasurePro.Hoops;
using MeasurePro.Views;
using MeasurePro.ViewModels;
using API.Globals;
using MeasurePro.Wrappers;
using MeasurePro.Utilities.ErrorHandle;
using System.Linq;
using System.Windows.Threading;
using System.Reflection;

namespace MeasurePro.Models
{
    /// <summary>
    /// Only the members without NonSerialized are written when the instrument is serialized:
    /// IScanSwHwInfo, the two license folder paths and the path separator, plus whatever the base
    /// class holds. Everything tied to a live connection or a running scan is left out.
    /// </summary>
    [Serializable]
    public class IScanHandle : MeasurePro.Models.Instruments.Instrument
    {
        //Objects
        [NonSerialized()] private MainWindowM MainWinM;
        /// <summary>
        /// Created once in the constructor and used for every connect, scan and license call. Each
        /// SDK call returns an int status, and 0 is treated as success throughout.
        /// </summary>
        [NonSerialized()] private IScanSDK _iscan_sdk = null;
        [field: NonSerialized()] public IScanViewModel IScanViewModel { get; private set; } = null;
        /// <summary>
        /// Replaced with a fresh instance at the start of every Connect call, so serial numbers and
        /// firmware versions from an earlier session never carry over.
        /// </summary>
        public IScanSwHwInfo IScanSwHwInfo { get; private set; } = null;
        /// <summary>
        /// License root used in scanner mode. Per-device license files live in a subfolder named
        /// after the cleaned serial number, for example
        /// &lt;CommonDocuments&gt;\Scanner\ScanViewer\SET\&lt;serial&gt;\&lt;serial&gt;.RGF.
        /// </summary>
        private readonly string _scannerLicenseFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), "Scanner", "ScanViewer", "SET");
        /// <summary>
        /// License root used in tracker mode; CopySetFolderAndReconnect and CopyLicenseFile pick
        /// between this and the scanner root from _scannerOrTracker.
        /// </summary>
        private readonly string _trackerLicenseFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), "Scanner", "TViewer", "LowPartSW", "SET");
        /// <summary>
        /// Overwritten in the constructor with whichever separator the scanner license path
        /// actually contains. CopySetFolderAndReconnect uses it to split and build folder paths.
        /// </summary>
        private string _pathSeparator = @"\";

        //Functions
        [NonSerialized()] private ScannerState_Func _scannerStateCallBack;
        /// <summary>
        /// The callback delegates are kept in fields so the same instances stay referenced by this
        /// object for as long as the SDK holds them.
        /// </summary>
        [NonSerialized()] private ScannerSignal_Func _scannerSignalCallBack;
        /// <summary>
        /// Passed to the SDK in StartScan; it delivers mark points per frame and reaches
        /// ScanFrameDataCallBackFunc.
        /// </summary>
        [NonSerialized()] private ScanFrameData_Func _scanFrameDataCallBack;
        /// <summary>
        /// Passed to the SDK in StartScan; it delivers each batch of laser points to
        /// AddLaserPointCallBackFunc.
        /// </summary>
        [NonSerialized()] private AddLaserPoint_Func _addLaserPointCallBack;

        //Events and Delegates
        [field: NonSerialized()] private static event MarkPointUpdatedDelegate _markPointUpdatedEvent;

        //Flags
        [NonSerialized()] private emScannerState _connectedState;
        /// <summary>
        /// True selects scanner mode and false selects tracker mode. The value is set by Connect
        /// and then read by the license paths, DisconnectDevice, StartScan, the signal callback and
        /// StopScanDataCollection.
        /// </summary>
        [NonSerialized()] private bool _scannerOrTracker;
        /// <summary>
        /// Limits the "still warming up" popup to one per connection. Connect sets it true while
        /// connecting and false only after a successful connect.
        /// </summary>
        [NonSerialized()] private bool _alrShowedNotWarmedUpStatus;
        /// <summary>
        /// Set before the recording task starts and cleared in StopScanDataCollection.
        /// RecordScanData loops while it is true, so clearing it is what ends the task.
        /// </summary>
        [field: NonSerialized()] public bool IsScanning { get; private set; }
        /// <summary>
        /// Toggled by the device's switch button in tracker mode. It starts false on every scan,
        /// and while it is false RecordScanData takes its bulk-drain path.
        /// </summary>
        [NonSerialized()] private bool _recordingScanData;

        //Scan Parameters
        [NonSerialized()] private Task _scanThread;
        /// <summary>
        /// Hand-off between the SDK laser callback thread and RecordScanData. Each element is one
        /// callback's thinned array of points, counted as one scanned line.
        /// </summary>
        [NonSerialized()] private ConcurrentQueue<tagLaserPoint[]> _scanDataLaser;
        [NonSerialized()] private emScanningObject _scanObjectType = emScanningObject.ScanningObject_LaserPoint;

        //MarkPoint Data
        [NonSerialized()] private int _markpointCounter;
        /// <summary>
        /// Keyed by the device's m_Index for the mark point. Each value holds the visual segment
        /// name and the last point seen for it. It is written under a lock in
        /// MarkPointUpdatedEventHandle.
        /// </summary>
        [NonSerialized()] private Dictionary<int, (string, tagMarkPoint)> _scanDataMarkpt;

        //Scan Visualization Parameters
        [NonSerialized()] private ulong _totalScannedLinesCount;
        /// <summary>
        /// Internal name of the preview point cloud created on the first scanned line. It stays
        /// empty until then, and StopScanDataCollection uses an empty name to tell that no preview
        /// exists.
        /// </summary>
        [NonSerialized()] private string _currentPCInternalName;
        [NonSerialized()] private List<PointInPointCloud> _pcDataToAdd = new List<PointInPointCloud>();
        [NonSerialized()] private List<int> _scannedLinePointCounts = new List<int>();
        /// <summary>
        /// Keep-every-Nth step used when copying laser points. StartScan sets it to 10 for a cross
        /// laser and 5 otherwise.
        /// </summary>
        [NonSerialized()] private int _scanViewDataInterval;
        /// <summary>
        /// Points added since the last UpdateVisualization call; it is passed as the update size
        /// and then reset to 0.
        /// </summary>
        [NonSerialized()] private int _numOfPointsToUpdateInVisualize;
        /// <summary>
        /// Lines between appends to the preview cloud; StartScan sets it to 5 for laser scans.
        /// </summary>
        [NonSerialized()] private ulong _scanPtsUpdateRate = 5;
        /// <summary>
        /// Lines between visualization refreshes. The default is 50, and StartScan lowers it to 15
        /// for laser scans.
        /// </summary>
        [NonSerialized()] private ulong _scanVizUpdateRate = 50;

        /// <summary>
        /// Any exception during construction is logged and swallowed, so a failure part way leaves
        /// the later fields null or unset.
        /// </summary>
        public IScanHandle(MainWindowM mainWindow, string displayName = "") : base(displayName, InstrumentType.IScan)
        {
            try
            {
                MainWinM = mainWindow;
                IScanSwHwInfo = new IScanSwHwInfo();
                _iscan_sdk = new IScanSDK();
                IScanViewModel = new IScanViewModel(this);
                IsScanning = false;
                // Every SDK callback is bound to an instance method, so device events are routed
                // back to this handle's state.
                _scannerStateCallBack = new ScannerState_Func(ScannerStateCallBackFunc);
                _scannerSignalCallBack = new ScannerSignal_Func(ScannerSignalCallBackFunc);
                _scanFrameDataCallBack = new ScanFrameData_Func(ScanFrameDataCallBackFunc);
                _addLaserPointCallBack = new AddLaserPoint_Func(AddLaserPointCallBackFunc);
                // On Windows the scanner path contains "\", so that separator is chosen; the
                // alternate separator is used only if the primary one does not appear.
                _pathSeparator = _scannerLicenseFolder.Contains(Path.DirectorySeparatorChar.ToString()) ? Path.DirectorySeparatorChar.ToString() : Path.AltDirectorySeparatorChar.ToString();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        
        /// <summary>
        /// There is nothing instrument-specific to release, so this reports success.
        /// </summary>
        public override MPError.ErrorCode ClearDataAfterDelete() 
        {
            try
            {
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
        /// The parameterless override returns MP_THREW_EXCEPTION without doing any work. Connecting
        /// goes through Connect(bool), which needs the scanner-or-tracker choice.
        /// </summary>
        public override MPError.ErrorCode ConnectDevice() { return MPError.ErrorCode.MP_THREW_EXCEPTION; }
        /// <summary>
        /// Returns MP_TASK_SUCCESS only after the required devices report in with valid licenses.
        /// License problems open dialogs on the UI thread and then call Connect again, so one call
        /// can recurse several times until licenses are valid or the user declines. Any exception
        /// shows a generic failure popup and returns MP_TASK_FAILED.
        /// </summary>
        public MPError.ErrorCode Connect(bool scannerOrTracker)
        {
            try
            {
                _scannerOrTracker = scannerOrTracker; //True for Scanner, False for Tracker
                IScanSwHwInfo = new IScanSwHwInfo();
                // Setting this to true suppresses the warm-up popup while connecting; it is
                // cleared after a successful connect.
                _alrShowedNotWarmedUpStatus = true; //To Reset
                string scannerSN = "";
                // Registers the state and signal callbacks with the SDK. The serial number
                // returned here is used only by the missing-license-file branch below.
                int result = _iscan_sdk.Connect(scannerOrTracker, _scannerStateCallBack, _scannerSignalCallBack, out scannerSN);

                // Resets the state that the state callback updates. The polling loop stops early
                // once that callback reports ScannerState_ConfigFileError or any later enum value.
                _connectedState = emScannerState.ScannerState_None;

                //Wait for connection
                if (result == 0)
                {
                    // Scanner mode needs one device and tracker mode needs two, so in tracker mode
                    // the loop keeps polling until both appear in CheckConnection.
                    var nOfDevicesToConnect = scannerOrTracker ? 1 : 2;
                    var checkConnectionResult = new List<tagDeviceDetails>();

                    // The stopwatch is paused only while its elapsed time is checked. Polling
                    // gives up after about 30 seconds with whatever devices were found.
                    var stopWatch = Stopwatch.StartNew();
                    // The loop polls CheckConnection without any delay between calls.
                    while (checkConnectionResult.Count < nOfDevicesToConnect && _connectedState < emScannerState.ScannerState_ConfigFileError)
                    {
                        checkConnectionResult = _iscan_sdk.CheckConnection();
                        stopWatch.Stop();
                        if (stopWatch.Elapsed > TimeSpan.FromSeconds(30.0))
                        {
                            break;
                        }
                        else
                        {
                            stopWatch.Start();
                        }
                    }

                    // An empty result, or a first entry of DeviceType_None, means nothing answered
                    // in time.
                    if (checkConnectionResult.Count == 0 || checkConnectionResult[0].m_Type == emDeviceType.DeviceType_None)
                    {
                        return MPError.ErrorCode.MP_TASK_TIMEOUT;
                    }

                    // Short of the required count, only tracker mode can reach here. If the one
                    // device found is the tracker, the scanner is the missing one, and the other
                    // way round.
                    if (checkConnectionResult.Count < nOfDevicesToConnect)
                    {
                        if (checkConnectionResult[0].m_Type == emDeviceType.DeviceType_Tracker)
                        {
                            return MPError.ErrorCode.MP_INSTRUMENT_ISCAN_SCANNER_CONNECTION_FAIL;
                        }
                        else
                        {
                            return MPError.ErrorCode.MP_INSTRUMENT_ISCAN_TRACKER_CONNECTION_FAIL;
                        }
                    }

                    // Counts devices whose m_LicenseDay is negative. Only the first expired device
                    // triggers the Yes/No prompt, so one answer covers every device in the list.
                    var nOfLicenseExpiredDevices = 0;
                    foreach (tagDeviceDetails tagDeviceDetails in checkConnectionResult)
                    {
                        // A negative day count marks an expired license; zero and above pass.
                        if (tagDeviceDetails.m_LicenseDay < 0)
                        {
                            nOfLicenseExpiredDevices += 1;

                            if (nOfLicenseExpiredDevices == 1)
                            {
                                LoadingAnimationModel.Instance.HideAnimation();
                                var licenseCopyResult = MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod()!.Name, Resources.PopUpTheLicenseForThisDeviceHasExpiredWouldYouLikeToUpdateTheLicenseFiles, Resources.PopUpMeasureProIScanHandle, MessageBoxButton.YesNo, MessageBoxImage.Hand, false, "Connect");
                                if (licenseCopyResult == MessageBoxResult.No)
                                {
                                    return MPError.ErrorCode.MP_INSTRUMENT_ISCANMAGIC_ISCANLITE_ISCANNIMBLE_LICENSE_NOT_FOUND;
                                }
                            }

                            // Scanner licenses are fixed by copying a user-chosen RGF file;
                            // tracker licenses are refreshed by the SDK itself.
                            if (tagDeviceDetails.m_Type == emDeviceType.DeviceType_Scanner)
                            {
                                scannerSN = new string(tagDeviceDetails.m_SerialNum);
                                
                                //To force the last character to be 0 (i.e. NULL) for some reason 
                                //(this in NOT a trouble because in C++ is consider this value NULL and will stop substring in him)
                                if (tagDeviceDetails.m_SerialNum.Contains('\u0000'))
                                {
                                    // Cuts the character array at its first NUL. For example,
                                    // {'A','B','-','1','\0','\0'} becomes "AB-1".
                                    scannerSN = new string(tagDeviceDetails.m_SerialNum, 0, Array.IndexOf(tagDeviceDetails.m_SerialNum, '\u0000'));
                                }
                                // Removes every character except ASCII letters, digits, space and
                                // hyphen, so the serial can be used safely as a folder and file
                                // name.
                                var regex = new Regex(@"[^a-zA-Z0-9 -]");
                                scannerSN = regex.Replace(scannerSN, "");
                                CopyLicenseFile(scannerSN);

                            }
                            else if (tagDeviceDetails.m_Type == emDeviceType.DeviceType_Tracker)
                            {
                                result = _iscan_sdk.UpdateTrackerLicense();
                                if (result != 0)
                                {
                                    return MPError.ErrorCode.MP_INSTRUMENT_ISCAN_UPDATE_LICENSE_FAIL;
                                }
                            }
                        }
                    }
                    // After any license repair the whole connect is run again. The retry repeats
                    // this device check and only succeeds once no expired license remains.
                    if (nOfLicenseExpiredDevices > 0)
                    {
                        LoadingAnimationModel.Instance.ShowAnimation(false, false);// retry
                        return Connect(scannerOrTracker);
                    }


                    //Successfully Connected
                    var scannerSerialNum = _iscan_sdk.GetScannerSerialNum();
                    IScanSwHwInfo.ScannerSerialNumber = scannerSerialNum;
                    IScanSwHwInfo.ScannerFirmwareVersion = _iscan_sdk.GetScannerFirmwareVer();
                    IScanViewModel.IScanConnected(scannerSerialNum, scannerOrTracker);
                    if (!scannerOrTracker) //Tracker
                    {
                        IScanSwHwInfo.TrackerSerialNumber = _iscan_sdk.GetTrackerSerialNum();
                        IScanSwHwInfo.TrackerFirmwareVersion = _iscan_sdk.GetTrackerFirmwareVer();
                    }
                    IsDeviceConnected = true;
                    // Re-enables the warm-up warning, so the first LeaveThermalBalance signal
                    // after this connect shows the popup once.
                    _alrShowedNotWarmedUpStatus = false; //for warm up
                    return MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                else
                {
                    // These branches handle non-zero SDK connect codes. Code 5 is the missing
                    // license file case, as its inline comment says, and it relies on the serial
                    // number returned by the SDK call above.
                    if (result == 1)
                    {
                        return MPError.ErrorCode.MP_INSTRUMENT_ISCAN_LICENSE_MISMATCH;
                    }
                    else if (result == 10001)//already connected
                    {
                        // An already-connected result is reported as a scanner connection failure.
                        return MPError.ErrorCode.MP_INSTRUMENT_ISCAN_SCANNER_CONNECTION_FAIL;
                    }
                    else if (result == 5)//MISSING_LICENSE_FILE
                    {
                        if (scannerSN.Length > 0)
                        {
                            LoadingAnimationModel.Instance.HideAnimation();
                            var directory = System.IO.Path.Combine(_scannerLicenseFolder, scannerSN);
                            // A serial folder with two files or fewer is treated as a missing
                            // license folder, and the user is asked for a whole SET folder instead
                            // of one RGF file. If the folder does not exist at all, GetFiles
                            // throws, and the outer catch shows the generic connection-failed
                            // popup.
                            if (Directory.GetFiles(directory).Length <= 2)
                            {
                                //Info
                                MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod()!.Name, Resources.PopUpTheLicenseFolderIsMissingPleaseSelectTheLicenseSETFolder, Resources.PopUpMeasureProIScanHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "Connect");

                                //Copy folder and reconnect
                                return CopySetFolderAndReconnect();
                            } //else update license      
                            var licenseCopyResult = MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod()!.Name, Resources.PopUpTheLicenseForThisDeviceHasExpiredWouldYouLikeToUpdateTheLicenseFiles, Resources.PopUpMeasureProIScanHandle, MessageBoxButton.YesNo, MessageBoxImage.Hand, false, "Connect");
                            if (licenseCopyResult == MessageBoxResult.No)
                            {
                                return MPError.ErrorCode.MP_INSTRUMENT_ISCANMAGIC_ISCANLITE_ISCANNIMBLE_LICENSE_NOT_FOUND;
                            }

                            //Copy RGF file and reconnect
                            CopyLicenseFile(scannerSN);
                            LoadingAnimationModel.Instance.ShowAnimation(false, false);// retry
                            // This retry always reconnects in scanner mode, since this branch only
                            // runs when the SDK returned a scanner serial.
                            return Connect(true);
                        }
                        else
                        {
                            return CopySetFolderAndReconnect();
                        }
                    }
                    else if (result == 10002)//MISSING_LICENSE
                    {
                        //Copy folder and reconnect
                        MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod()!.Name, Resources.PopUpTheLicenseFolderIsMissingPleaseSelectTheLicenseSETFolder, Resources.PopUpMeasureProIScanHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "Connect");
                        // Asks the user for a license folder, copies it under the matching license
                        // root, and reconnects.
                        return CopySetFolderAndReconnect();
                    }
                    else if (result == 12008)//license error GUI
                    {
                        LoadingAnimationModel.Instance.HideAnimation();
                        // Uses the same expired-license prompt as above. Answering No returns
                        // without copying anything, and Yes copies an RGF file for scannerSN and
                        // then reconnects in the current mode.
                        var licenseCopyResult = MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod()!.Name, Resources.PopUpTheLicenseForThisDeviceHasExpiredWouldYouLikeToUpdateTheLicenseFiles, Resources.PopUpMeasureProIScanHandle, MessageBoxButton.YesNo, MessageBoxImage.Hand, false, "Connect");
                        if (licenseCopyResult == MessageBoxResult.No)
                        {
                            return MPError.ErrorCode.MP_INSTRUMENT_ISCANMAGIC_ISCANLITE_ISCANNIMBLE_LICENSE_NOT_FOUND;
                        }

                        //Copy RGF file and reconnect
                        CopyLicenseFile(scannerSN);
                        LoadingAnimationModel.Instance.ShowAnimation(false, false);// retry
                        return Connect(scannerOrTracker);
                    }
                    else
                    {
                        // For any other code, the SDK's error text for that code is read from a
                        // native ANSI string pointer and added to the popup.
                        MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod()!.Name, Resources.PopUpIScanConnectionFailed + " " + Marshal.PtrToStringAnsi(IScanSDK.skGetErrorInfo(result)), Resources.PopUpMeasureProIScanHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "Connect");
                        return MPError.ErrorCode.MP_TASK_FAILED;
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod()!.Name, Resources.PopUpIScanConnectionFailed, Resources.PopUpMeasureProIScanHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "Connect");
            }
            return MPError.ErrorCode.MP_TASK_FAILED;
        }
        /// <summary>
        /// Hides the loading animation while the folder dialog is open and restores it before
        /// reconnecting. The result is whatever the nested Connect(_scannerOrTracker) returns, or
        /// MP_TASK_FAILED if copying throws.
        /// </summary>
        private MPError.ErrorCode CopySetFolderAndReconnect()
        {
            try
            {
                LoadingAnimationModel.Instance.HideAnimation();
                var licenseFolder = "";
                // The dialog runs through InvokeUIAction on the dispatcher, and the chosen path is
                // captured in licenseFolder for use after the call.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    licenseFolder = CFileHandle.OpenFolderDialog((Resources.DialogueSelectLicenseSETFolder));
                }, true, DispatcherPriority.Normal);
                // Takes the last path segment. For example, C:\lic\AB-1 gives "AB-1", which is
                // then copied into <root>\AB-1; a folder named SET is merged straight into the
                // root.
                var s = licenseFolder.Substring(licenseFolder.LastIndexOf(_pathSeparator) + 1);
                var parentLicenseFolder = _scannerOrTracker ? _scannerLicenseFolder : _trackerLicenseFolder;

                if (s != "SET")
                {
                    parentLicenseFolder = parentLicenseFolder + _pathSeparator + s;
                }
                // The recursive copy puts the chosen folder's contents into the target, so a later
                // Connect finds the license files where the SDK looks for them.
                MeasureProUtilities.DirectoryCopy(licenseFolder, parentLicenseFolder, true);
                LoadingAnimationModel.Instance.ShowAnimation(false, false);
                //reconnect
                return Connect(_scannerOrTracker);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return MPError.ErrorCode.MP_TASK_FAILED;
        }
        /// <summary>
        /// Asks the user for an RGF file and copies it, overwriting any existing file, to
        /// &lt;root&gt;\&lt;sn&gt;\&lt;sn&gt;.RGF. It returns that path, or "" if the dialog or the
        /// copy throws. Callers do not check the result and reconnect either way.
        /// </summary>
        private string CopyLicenseFile(string sn)
        {
            try
            {
                //Copy License
                var licenseFile = "";
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    // The serial number is added to the dialog title so the user knows which
                    // device the file is for.
                    licenseFile = CFileHandle.OpenFileDialogGetFullFileLocation(Resources.DialogueSelectLicenseRGFFileForDevice + sn, "License files (*.RGF)|*.RGF");
                }, true, DispatcherPriority.Normal);

                var parentLicenseFolder = _scannerOrTracker ? _scannerLicenseFolder : _trackerLicenseFolder;
                var pathString = Path.Combine(parentLicenseFolder, sn, sn + ".RGF");
                File.Copy(licenseFile, pathString, true);
                return pathString;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return "";
        }
        /// <summary>
        /// IsDeviceConnected is cleared only when the SDK reports a clean disconnect. Any other SDK
        /// result returns MP_TASK_FAILED and leaves the instrument marked as connected.
        /// </summary>
        public override MPError.ErrorCode DisconnectDevice()
        {
            try
            {
                if (IsDeviceConnected == false)
                {
                    LogError.logger.Warn(MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                if (_scannerOrTracker) //Scanner
                {
                    // In scanner mode, mark points shown from the session are removed before the
                    // device goes away.
                    VisualizeUtilities.ClearMarkPoints();
                }

                var result = _iscan_sdk.Disconnect();
                if (result == 0)
                {
                    IsDeviceConnected = false;
                    return MPError.ErrorCode.MP_TASK_SUCCESS;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return MPError.ErrorCode.MP_TASK_FAILED;
        }
        /// <summary>
        /// The order matters. Per-scan state, the queue and the recording task must exist before
        /// the SDK starts firing callbacks, and IsScanning must be true before the task starts or
        /// its loop exits at once. If the SDK start fails, IsScanning is cleared, which also ends
        /// the recording task.
        /// </summary>
        public MPError.ErrorCode StartScan(emScanningObject scanObjectType)
        {
            try
            {
                if (IsDeviceConnected == false)
                {
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }
                _scanObjectType = scanObjectType;

                if (scanObjectType == emScanningObject.ScanningObject_LaserPoint)
                {
                    // Scanner mode always uses cross thinning; tracker mode follows the laser type
                    // from the settings.
                    var ltEmScannerLaserType = _scannerOrTracker ? emScannerLaserType.Cross : IScanViewModel.IScanSettings.ScannerLaserType;
                    if (ltEmScannerLaserType == emScannerLaserType.Cross)
                    {
                        // With an interval of 10, a 95-point line keeps points 0, 10, …, 90, which
                        // is 10 points; with 5 it keeps 19.
                        _scanViewDataInterval = 10;
                    }
                    else
                    {
                        _scanViewDataInterval = 5;
                    }
                    _scanPtsUpdateRate = 5; //Number of scans between a treenode update
                    _scanVizUpdateRate = 15; //Number of scans between visualization update
                }
                IsScanning = true;
                // Recording starts paused. In tracker mode the switch button toggles it, and while
                // it is false RecordScanData drains the queue in bulk.
                _recordingScanData = false;

                //Only if Scanner
                if (_scannerOrTracker)
                {
                    VisualizeUtilities.ClearMarkPoints();
                    _markpointCounter = 0; //For Integration
                    _scanDataMarkpt = new Dictionary<int, (string, tagMarkPoint)>();
                    // Subscribes this handle to the static mark point event.
                    // StopScanDataCollection removes the same handler in scanner mode.
                    _markPointUpdatedEvent += new MarkPointUpdatedDelegate(MarkPointUpdatedEventHandle);
                }

                if (scanObjectType == emScanningObject.ScanningObject_LaserPoint)
                {
                    // A new queue for each scan, so lines left from an earlier scan are never
                    // drained into the new cloud.
                    _scanDataLaser = new ConcurrentQueue<tagLaserPoint[]>();
                    VisualizeUtilities.StopTimerForViewUpdateWhileScanning();
                    // The display timer is restarted here and again at the top of RecordScanData,
                    // each time with a 50 interval.
                    VisualizeUtilities.StartTimerForViewUpdateWhileScanning(50); //To Stop the screen from flickering

                    _scanThread = new Task(RecordScanData);
                    _scanThread.Start();
                }
                else
                {
                    // For a mark point scan there is no recording task; only the overlay text is
                    // shown.
                    UpdateText(Resources.VizMarkPointScanning);
                }

                var result = _iscan_sdk.StartScan(_scanFrameDataCallBack, _addLaserPointCallBack, IScanViewModel.IScanSettings, scanObjectType);
                if (result == 0)
                {
                    return MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                else
                {
                    IsScanning = false;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return MPError.ErrorCode.MP_TASK_FAILED;
        }
        /// <summary>
        /// Returns success when no scan is running, so calling it twice is harmless. All the real
        /// work, and the order it must follow, is in StopScanDataCollection.
        /// </summary>
        public MPError.ErrorCode StopScan()
        {
            try
            {
                if (IsDeviceConnected == false)
                {
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                if (IsScanning == false)
                {
                    return MPError.ErrorCode.MP_TASK_SUCCESS;
                }

                // An empty string hides the overlay (see UpdateText).
                UpdateText("");

                var result = StopScanDataCollection();
                if (result == 0)
                {
                    IsScanning = false;
                    return MPError.ErrorCode.MP_TASK_SUCCESS;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return MPError.ErrorCode.MP_TASK_FAILED;
        }
        public MPError.ErrorCode ShowConfiguration()
        {
            try
            {
                // Settings can only be opened between scans, since StartScan passes IScanSettings
                // to the SDK.
                if (IsScanning)
                {
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod()!.Name, Resources.PopUpScanningInProcessPleaseStopScanToProceed, Resources.PopUpMeasureProIScanHandle, MessageBoxButton.OK, MessageBoxImage.Exclamation, false, "ShowConfiguration");
                    return MPError.ErrorCode.MP_TASK_FAILED;
                }
                else
                {
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        IScanViewModel.OpenSettingsWindow();
                    }, true, DispatcherPriority.Normal);
                }
                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return MPError.ErrorCode.MP_TASK_FAILED;
        }
        /// <summary>
        /// Runs on the SDK's callback thread. Storing the state is what Connect's polling loop
        /// reads; the switch only logs it.
        /// </summary>
        private void ScannerStateCallBackFunc(emScannerState state, nint param)
        {
            try
            {
                _connectedState = state;
                switch (state)
                {
                    case emScannerState.ScannerState_Online:
                        LogError.logger.Info("Scanner online" + "\n");
                        break;
                    case emScannerState.ScannerState_Initializing:
                        LogError.logger.Info("Scanner Initializing" + "\n");
                        break;
                    case emScannerState.ScannerState_Offline:
                        LogError.logger.Info("Scanner offline" + "\n");
                        break;
                    case emScannerState.ScannerState_InsufficientBandwidth:
                        LogError.logger.Info("Scanner Insufficient Bandwidth" + "\n");
                        break;
                    case emScannerState.ScannerState_ConfigFileError:
                        LogError.logger.Info("Scanner Config file error" + "\n");
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Handles button, thermal and temperature signals from the SDK. For the button and
        /// temperature signals, param points to a native struct that is copied out with
        /// PtrToStructure.
        /// </summary>
        private void ScannerSignalCallBackFunc(emScannerSignal signal, nint param)
        {
            try
            {
                if (signal == emScannerSignal.ScannerSignal_ButtonTrigger)
                {
                    tagScannerButtonTriggerInfo decodeResultObj = Marshal.PtrToStructure<tagScannerButtonTriggerInfo>(param);

                    //Scanner Laser switch button
                    if (decodeResultObj.m_ButtonId == emScannerButtonId.ScannerButton_Switch)  //SK_START_STOP_SCAN_KEY_EVENT
                    {
                        // The switch button only toggles recording during a tracker-mode scan
                        // (_scannerOrTracker false). Each press flips _recordingScanData and the
                        // laser power together, so both stay in step.
                        if (IsScanning && _scannerOrTracker == false) //only when scanning and not for markpoint
                        {
                            _recordingScanData = !_recordingScanData;
                            if (_recordingScanData)
                            {
                                // The laser is switched on a separate task, so the SDK callback
                                // returns without waiting for the device.
                                var setLaserPowerTask = new Task(() =>
                                {
                                    IScanSDK.ToggleLaser(true);
                                });
                                setLaserPowerTask.Start();
                            }
                            else
                            {
                                var setLaserPowerTask = new Task(() =>
                                {
                                    IScanSDK.ToggleLaser(false);
                                });
                                setLaserPowerTask.Start();
                            }
                        }
                    }
                }
                else if (signal == emScannerSignal.ScannerSignal_EnterThermalBalance)
                {
                    IScanViewModel.WarmUpStatus = Resources.DialogueFinished;
                }
                else if (signal == emScannerSignal.ScannerSignal_LeaveThermalBalance)
                {
                    IScanViewModel.WarmUpStatus = Resources.DialogueNotFinished;
                    // Entering thermal balance only updates the status. Leaving it also warns once
                    // per connection, using the flag that Connect resets.
                    if (_alrShowedNotWarmedUpStatus == false)
                    {
                        MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod()!.Name, Resources.PopUpDeviceIsStillWarmingUpScanningIsEnabledButDataMayNotBeAccurate, Resources.PopUpMeasureProIScanHandle, MessageBoxButton.OK, MessageBoxImage.Exclamation, false, "ScannerSignalCallBackFunc");
                        _alrShowedNotWarmedUpStatus = true;
                    }
                }
                else if (signal == emScannerSignal.ScannerSignal_DeviceTemperature)
                {
                    tagDeviceTemperatureInfo temperatureInfo = Marshal.PtrToStructure<tagDeviceTemperatureInfo>(param);
                    IScanViewModel.SetTemp(temperatureInfo);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Only scanner mode handles mark points. New device indices raise an add event, and in a
        /// mark point scan a known index whose confidence changed raises an update event. Because
        /// the event is static, every currently subscribed handler receives it.
        /// </summary>
        private void ScanFrameDataCallBackFunc(tagFrameData data)
        {
            try
            {
                if (_scannerOrTracker) //Only when scanning data
                {
                    var szMarkPoint = Marshal.SizeOf(typeof(tagMarkPoint));
                    // Steps through the native array by byte offset: element i is at m_pMarkPoints
                    // + i × the struct's marshalled size, so a 40-byte struct would put element 2
                    // at base + 80.
                    for (int i = 0; i < data.m_MarkPointList.m_Count; i++)
                    {
                        var obj = Marshal.PtrToStructure<tagMarkPoint>(new IntPtr(((IntPtr)data.m_MarkPointList.m_pMarkPoints).ToInt64() + i * szMarkPoint));
                        tagMarkPoint markpoint = DeepCopyAClass.DeepClone(obj);

                        //Add mark point to list
                        if (!_scanDataMarkpt.ContainsKey(markpoint.m_Index)) //Add new mark point (no this index key yet)
                        {
                            // The counter goes up as soon as a new index is seen, before the
                            // handler adds that index to the dictionary.
                            _markpointCounter += 1;
                            var mpIndex = _markpointCounter;
                            var segmentName = "markpoint-" + mpIndex;

                            var markPointUpdatedArgs = new MarkPointUpdatedArgs(true, segmentName, markpoint);
                            _markPointUpdatedEvent?.Invoke(this, markPointUpdatedArgs);
                        }
                        else if (_scanObjectType == emScanningObject.ScanningObject_MarkPoint)  //Update exiting mark point
                        {
                            (var segmentName, var mpPointUpdate) = _scanDataMarkpt[markpoint.m_Index];
                            // Updates are raised only when the confidence differs from the stored
                            // copy; unchanged repeats are ignored.
                            if (markpoint.m_Confidence != mpPointUpdate.m_Confidence)
                            {
                                var markPointUpdatedArgs = new MarkPointUpdatedArgs(false, segmentName, markpoint);
                                _markPointUpdatedEvent?.Invoke(this, markPointUpdatedArgs);
                            }
                        }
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
        /// Applies the change raised by ScanFrameDataCallBackFunc. It stores the point under its
        /// device index, then adds a new visual (highlighted during a mark point scan) or updates
        /// the confidence of an existing one. Dictionary.Add throws on an index that is already
        /// stored; the catch logs it and no visual is added.
        /// </summary>
        private void MarkPointUpdatedEventHandle(object sender, MarkPointUpdatedArgs e)
        {
            try
            {
                if (e.AddedOrUpdated)
                {
                    lock(_scanDataMarkpt)
                    {
                        _scanDataMarkpt.Add(e.Point.m_Index, (e.SegmentName, e.Point));
                    }
                    VisualizeUtilities.AddMarkPoint(e.Point, e.SegmentName, _scanObjectType == emScanningObject.ScanningObject_MarkPoint);
                    

                }
                else
                {
                    lock (_scanDataMarkpt)
                    {
                        _scanDataMarkpt[e.Point.m_Index] = (e.SegmentName, e.Point);
                    }
                    VisualizeUtilities.UpdateMarkPoint(e.SegmentName, e.Point.m_Confidence);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Called by the SDK once per laser line. It copies every _scanViewDataInterval-th point
        /// out of native memory and enqueues them as one array for RecordScanData. For example, 23
        /// points with interval 5 keep indices 0, 5, 10, 15 and 20.
        /// </summary>
        private void AddLaserPointCallBackFunc(tagLaserPointsList pointList)
        {
            try
            {
                int sizeOfPoint = Marshal.SizeOf(typeof(tagLaserPoint));
                var tempPointList = new List<tagLaserPoint>();
                for (int i = 0; i < pointList.m_Count; i += _scanViewDataInterval)
                {
                    // Same offset arithmetic as for mark points: the base pointer plus i times the
                    // marshalled size of tagLaserPoint.
                    tagLaserPoint point = Marshal.PtrToStructure<tagLaserPoint>(new IntPtr(((IntPtr)pointList.m_pLaserPoints).ToInt64() + i * sizeOfPoint));
                    tagLaserPoint pointCopy = DeepCopyAClass.DeepClone(point);
                    tempPointList.Add(pointCopy);
                }
                _scanDataLaser.Enqueue(tempPointList.ToArray());
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Only the first literal two-character backslash-n in the text becomes a real line break.
        /// For example, "Step 1\nStep 2" from a resource is shown on two lines, and any later
        /// backslash-n stays as typed.
        /// </summary>
        private void UpdateText(string val)
        {
            string valWithNewLine;
            try
            {
                //Next Steps String update
                valWithNewLine = val;
                if (val.Contains(@"\n"))
                {
                    valWithNewLine = val.Substring(0, val.IndexOf(@"\n")) + "\n" + val.Substring(val.IndexOf(@"\n") + 2);
                }

                MeasureProUtilities.InvokeUIAction(() =>
                {
                    MainWinM.VizStepsContent = valWithNewLine;
                    // The test uses the original text, so an empty string collapses the overlay
                    // and anything else shows it.
                    MainWinM.VizOverlayContentVis = val == string.Empty ? Visibility.Collapsed : Visibility.Visible;
                }, true, DispatcherPriority.Normal);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Runs on the scan task until IsScanning goes false. The first line creates the preview
        /// cloud, later lines are appended every _scanPtsUpdateRate lines, and the view is
        /// refreshed every _scanVizUpdateRate lines. The loop polls the queue without waiting when
        /// it is empty.
        /// </summary>
        private void RecordScanData()
        {
            try
            {
                //For Scanner only timer view update when scanning
                _numOfPointsToUpdateInVisualize = 0;
                _currentPCInternalName = "";
                VisualizeUtilities.DownsampleValueWhileScanning = 1;
                _totalScannedLinesCount = 0;
                _scannedLinePointCounts = new List<int>();

                if (_scanObjectType == emScanningObject.ScanningObject_LaserPoint)
                {
                    VisualizeUtilities.StopTimerForViewUpdateWhileScanning();
                    VisualizeUtilities.StartTimerForViewUpdateWhileScanning(50); //To Stop the screen from flickering
                    // Each pass takes one of two paths. The bulk path drains the whole queue at
                    // once. The single-line path handles one queued line and increments
                    // _totalScannedLinesCount by one.
                    while (IsScanning)
                    {
                        if (_totalScannedLinesCount != 0 && ((_totalScannedLinesCount % _scanVizUpdateRate == 0) || _recordingScanData == false))
                        {
                            try
                            {
                                int scannedLines = 0;
                                _pcDataToAdd = new List<PointInPointCloud>();

                                // Draining stops as soon as IsScanning goes false, so
                                // StopScanDataCollection's Wait is not held up by a long queue.
                                while (_scanDataLaser.TryDequeue(out tagLaserPoint[] points) && IsScanning)
                                {
                                    if (points.Length >= 0)
                                    {
                                        for (int i = 0; i < points.Length; i++)
                                        {
                                            var point = points[i];
                                            var normal = new Vector3D(point.m_Normal[0], point.m_Normal[1], point.m_Normal[2]);
                                            var p = new Point3D(point.m_Point[0], point.m_Point[1], point.m_Point[2]);
                                            _pcDataToAdd.Add(new PointInPointCloud(p, normal));
                                        }
                                        _scannedLinePointCounts.Add(points.Length);
                                        _numOfPointsToUpdateInVisualize += points.Length;
                                        scannedLines += 1;
                                    }
                                }
                                // Adds the drained lines to the existing preview cloud, refreshes
                                // the view, and then advances the line count by the number of
                                // lines drained.
                                MainWinM.TreeModel.AppendPointCloud(_pcDataToAdd, _currentPCInternalName, false, _scannedLinePointCounts);
                                _pcDataToAdd.Clear();
                                _scannedLinePointCounts.Clear();
                                MainWinM.TreeModel.UpdateVisualization(_currentPCInternalName, _numOfPointsToUpdateInVisualize, 0.1f);
                                _numOfPointsToUpdateInVisualize = 0;
                                _totalScannedLinesCount += (ulong)scannedLines;
                            }
                            catch (Exception ex)
                            {
                                LogError.logger.Error("Exception Message: " + ex.Message);
                                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                            }
                        }
                        else if (_scanDataLaser.TryDequeue(out tagLaserPoint[] points))
                        {
                            try
                            {
                                if (points.Length < 0)
                                {
                                    continue;
                                }
                                for (int i = 0; i < points.Length; i++)
                                {
                                    var point = points[i];
                                    var normal = new Vector3D(point.m_Normal[0], point.m_Normal[1], point.m_Normal[2]);
                                    var p = new Point3D(point.m_Point[0], point.m_Point[1], point.m_Point[2]);
                                    _pcDataToAdd.Add(new PointInPointCloud(p, normal));
                                }
                                _scannedLinePointCounts.Add(points.Length);
                                _numOfPointsToUpdateInVisualize += points.Length;

                                // The very first line creates the preview cloud without drawing it
                                // and stores its internal name for every later append.
                                if (_totalScannedLinesCount == 0)
                                {
                                    //Create a new pc and update visualize
                                    _currentPCInternalName = MainWinM.TreeModel.CreatePointCloudWithoutViz(_pcDataToAdd, "IScan " + Resources.ScanData, "", DisplayName, PointCloudType.PointCloudType_Surface, true, 0, null, _scannedLinePointCounts);
                                    _pcDataToAdd.Clear();
                                    _scannedLinePointCounts.Clear();
                                }
                                else if (_totalScannedLinesCount % _scanPtsUpdateRate == 0)
                                {
                                    MainWinM.TreeModel.AppendPointCloud(_pcDataToAdd, _currentPCInternalName, false, _scannedLinePointCounts);
                                    _pcDataToAdd.Clear();
                                    _scannedLinePointCounts.Clear();
                                }
                                // At count 0 this is also true, so the first line triggers a
                                // refresh right after the cloud is created.
                                if (_totalScannedLinesCount % _scanVizUpdateRate == 0)
                                {
                                    MainWinM.TreeModel.UpdateVisualization(_currentPCInternalName, _numOfPointsToUpdateInVisualize, 0.1f);
                                    _numOfPointsToUpdateInVisualize = 0;
                                }
                                _totalScannedLinesCount += 1;
                            }
                            catch (Exception ex)
                            {
                                LogError.logger.Error("Exception Message: " + ex.Message);
                                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                            }
                        }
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
        /// Returns 0 on success, the SDK's non-zero code if stopping fails, or -1 if a final list
        /// is null or anything throws. IsScanning is cleared first and the recording task is
        /// awaited before the preview cloud is touched, so no append can run against a cloud that
        /// is being deleted.
        /// </summary>
        private int StopScanDataCollection()
        {
            try
            {
                if (IsScanning)
                {
                    IsScanning = false;
                    if (_scanObjectType == emScanningObject.ScanningObject_LaserPoint)
                    {
                        _scanThread.Wait();
                    }

                    VisualizeUtilities.StopTimerForViewUpdateWhileScanning();

                    var result = _iscan_sdk.StopScan();

                    if (result != 0)
                    {
                        return result;
                    }

                    if (_scannerOrTracker) //Only for Mark points
                    {
                        // A new delegate for the same method on the same object compares equal, so
                        // this removes the handler added in StartScan.
                        _markPointUpdatedEvent -= new MarkPointUpdatedDelegate(MarkPointUpdatedEventHandle);

                        VisualizeUtilities.ClearMarkPoints();
                        _markpointCounter = 0;
                        // Replaces the live mark point visuals with the SDK's final list,
                        // renumbered from "markpoint-1" and not highlighted.
                        var markpoints = _iscan_sdk.GetMarkPoints();
                        if (markpoints == null)
                        {
                            return -1;
                        }

                        foreach (var point in markpoints)
                        {
                            _markpointCounter += 1;
                            var mpIndex = _markpointCounter;
                            var segmentName = "markpoint-" + mpIndex;

                            VisualizeUtilities.AddMarkPoint(point, segmentName, false);
                        }
                    }

                    if (_scanObjectType == emScanningObject.ScanningObject_LaserPoint)
                    {
                        var points = new List<PointInPointCloud>();
                        // The SDK's own point list replaces the thinned preview built during the
                        // scan.
                        var laserPoints = _iscan_sdk.GetLaserPoints();
                        if (laserPoints == null)
                        {
                            return -1;
                        }

                        //Toss the recorded thread results
                        if (_currentPCInternalName.Length > 0)
                        {
                            MainWinM.TreeModel.DeleteAllPointClouds(new List<string>(1) { _currentPCInternalName });
                            //Remove the point cloud from the treeview which was created during the scan
                            MainWinM.TreeModel.TreeViewModel.DeleteNode(_currentPCInternalName);
                        }
                        else
                        {
                            _currentPCInternalName = "IScan " + Resources.ScanData;
                        }

                        foreach (var point in laserPoints)
                        {
                            var normal = new Vector3D(point.m_Normal[0], point.m_Normal[1], point.m_Normal[2]);
                            var p = new Point3D(point.m_Point[0], point.m_Point[1], point.m_Point[2]);
                            points.Add(new PointInPointCloud(p, normal));
                        }
                        // An empty final list adds no cloud, but the preview has already been
                        // deleted at this point.
                        if (points.Count > 0)
                        {
                            MainWinM.TreeModel.AddPointCloudFromInstrument(points, _currentPCInternalName, CoordinateFrame, DisplayName);
                        }
                        // Cleared so the next scan starts with no preview cloud recorded.
                        _currentPCInternalName = "";
                    }
                }

                return 0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return -1;
        }

        //Class for delegate and events
        private class MarkPointUpdatedArgs
        {
            public string SegmentName { get; private set; }
            public tagMarkPoint Point { get; private set; }
            public bool AddedOrUpdated { get; private set; }

            public MarkPointUpdatedArgs(bool addedOrUpdated, string segment, tagMarkPoint point)
            {
                try
                {
                    AddedOrUpdated = addedOrUpdated;
                    SegmentName = segment;
                    Point = point;
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// This delegate type is private, so only code inside IScanHandle can subscribe to or raise
        /// the mark point event.
        /// </summary>
        private delegate void MarkPointUpdatedDelegate(object sender, MarkPointUpdatedArgs e);
    }
}
