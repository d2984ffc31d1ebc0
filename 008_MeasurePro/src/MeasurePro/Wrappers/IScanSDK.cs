using MeasurePro.DialoguesModels;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Threading;
using API.Globals;
using System.Linq;



namespace MeasurePro.Wrappers
{ 
    /// <summary>
    /// Wrapper over the native ScanTechSDK.dll. The SDK holds one global device session, and this
    /// instance adds the project data handle and the scanner or tracker choice. Methods log SDK
    /// failures and return codes or empty results rather than throwing, except the constructor.
    /// </summary>
    public class IScanSDK
    {
        #region Setup

        /// <summary>
        /// Native sdk wrapped: ScanTechSDK.dll
        /// </summary>
        const string scantechSDK = "ScanTechSDK.dll";


        /// <summary>
        /// Function to set where the props dll's will be called from
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        [return: MarshalAs(UnmanagedType.Bool)]
        static extern bool SetDllDirectory(string lpPathName);


        /// <summary>
        /// Initialize the device to get the device handle for other functions.
        /// The time cost of this interface is linear with the timeout value.
        /// </summary>
        /// <param name="stateFn">Device status changed callback function</param>
        /// <param name="signalFn">Device signal changed callback function</param>
        /// <param name="pSerialNum">It stores the serial number of the device</param>
        /// <param name="pLen">The length of the char array pointed by pSerialNum</param>
        /// <param name="TimeoutMs">The maximum timeout value for initializing the device</param>
        /// <returns>0 on success, failure if otherwise</returns>
        [DllImport(scantechSDK)]
        private static extern int initScanner(ScannerState_Func stateFn,
                                       ScannerSignal_Func signalFn,
                                       IntPtr pSerialNum,
                                       IntPtr pLen,
                                       uint TimeoutMs);

        /// <summary>
        /// Initialize the tracker to get the device handle for other functions
        /// </summary>
        /// <param name="stateFn">Device status changed callback function</param>
        /// <param name="signalFn">Device signal changed callback function</param>
        /// <returns>0 on success, failure if otherwise</returns>
        [DllImport(scantechSDK)]
        private static extern int initTracker(ScannerState_Func stateFn,
                                       ScannerSignal_Func signalFn);

        /// <summary>
        /// Close scanner handle when exiting the software
        /// </summary>
        /// <returns>0 on success, failure if otherwise</returns>
        [DllImport(scantechSDK)]
        private static extern int closeScanner();

        #endregion

        #region Scanning


        /// <summary>
        /// Operations before starting scan
        /// 1. Start the device.
        /// 2. Set current data handle.
        /// </summary>
        /// <param name="hProjectData">The project data handle obtained when creating project data</param>
        /// <param name="param">Scanning parameter</param>
        /// <returns>0 on success, failure if otherwise</returns>
        [DllImport(scantechSDK)]
        private static extern int startScan(IntPtr hProjectData, tagScanParam param);

        /// <summary>
        /// Pausing the device from doing any actions
        /// </summary>
        /// <returns>0 on success, failure if otherwise</returns>
        [DllImport(scantechSDK)]
        private static extern int pauseScan();

        /// <summary>
        /// End any device tasks
        /// </summary>
        /// <param name="param">Stop parameter</param>
        /// <returns>0 on success, failure if otherwise</returns>
        [DllImport(scantechSDK)]
        private static extern int stopScan(tagStopParam param);

        /// <summary>
        /// Returns a pointer to ANSI text describing an SDK return code. Callers read it with
        /// PtrToStringAnsi and never free it.
        /// </summary>
        [DllImport(scantechSDK)]
        public static extern IntPtr skGetErrorInfo(int id);

        /// <summary>
        /// Create iScan project data handle
        /// </summary>
        /// <param name="pProjectData">It will store the handle</param>
        /// <param name="pStream">Used for reading projects stream</param>
        /// <returns>0 on success, failure if otherwise</returns>
        [DllImport(scantechSDK)]
        private static extern int createProjectData(out IntPtr pProjectData, IntPtr pStream);


        /// <summary>
        /// Get scanned point (activated when startScan is called)
        /// </summary>
        /// <param name="fn">Scan frame data callback function</param>
        /// <returns>0 on success, failure if otherwise</returns>
        [DllImport(scantechSDK)]
        private static extern int setRecvScanFrameDataCallback(ScanFrameData_Func fn);

        /// <summary>
        /// Get laser point data set (activated when startScan is called)
        /// </summary>
        /// <param name="fn">Add laser point callback function</param>
        /// <returns>0 on success, failure if otherwise</returns>
        [DllImport(scantechSDK)]
        private static extern int setAddLaserPointCallback(AddLaserPoint_Func fn);

        /// <summary>
        /// Set scanning type
        /// </summary>
        /// <param name="scanObject">Scanning type</param>
        /// <returns>0 on success, failure if otherwise</returns>
        [DllImport(scantechSDK)]
        private static extern int setScaningObject(emScanningObject scanObject);

        /// <summary>
        /// Set dynamic tracking type
        /// </summary>
        /// <param name="scanObject">Scanning type</param>
        /// <returns>0 on success, failure if otherwise</returns>
        [DllImport(scantechSDK)]
        private static extern int setDynamicTrackingObject(emScanningObject scanObject);

        /// <summary>
        /// Set scanner to a different vendor
        /// </summary>
        /// <param name="type">Scanning vendor</param>
        /// <returns>0 on success, failure if otherwise</returns>
        [DllImport(scantechSDK)]
        private static extern int setScanLaserType(int type);

        /// <summary>
        /// Set scanner laser exposure
        /// </summary>
        /// <param name="value">Laser exposure</param>
        /// <returns>0 on success, failure if otherwise</returns>
        [DllImport(scantechSDK)]
        private static extern int setLaserExposure(float value);

        /// <summary>
        /// Set the handle to point to smart markpoint
        /// </summary>
        /// <param name="hProjectData">pointer to the datahandle</param>
        /// <param name="useSmartMarkPoint">Set to smart mark point</param>
        /// <returns>0 on success, failure if otherwise</returns>
        [DllImport(scantechSDK)]
        private static extern int setSmartMarkPoint(IntPtr hProjectData, bool useSmartMarkPoint);

        /// <summary>
        /// Set diameter of markpoints
        /// </summary>
        /// <param name="pDiameter">pointer to the markpoint diameters</param>
        /// <param name="count">markpoint diameter count</param>
        /// <returns>0 on success, failure if otherwise</returns>
        [DllImport(scantechSDK)]
        private static extern int setMarkPointDiameter(IntPtr pDiameter, int count);


        /// <summary>
        /// Toggle the scanner's laser
        /// </summary>
        /// <param name="isOpen">laser on off bool</param>
        /// <param name="scannerOnline">has scanner connected?</param>
        /// <param name="isPreviewer">Is this previewing the laser state?</param>
        /// <returns>0 on success, failure if otherwise</returns>
        [DllImport(scantechSDK)]
        private static extern int switchLaser(bool isOpen, bool scannerOnline, bool isPreviewer);


        /// <summary>
        /// Toggle the distance alarm
        /// </summary>
        /// <param name="onOff">function on off bool</param>
        /// <returns>0 on success, failure if otherwise</returns>
        [DllImport(scantechSDK)]
        private static extern int switchDistanceAlarm(bool onOff);

        #endregion


        #region Settings


        /// <summary>
        /// Get device details
        /// </summary>
        /// <param name="details">See 'tagDeviceDetails'</param>
        /// <param name="count">Given when connected and count will be assigned the device details when exciting this function </param>
        /// <returns>0 on success, failure if otherwise</returns>
        [DllImport(scantechSDK)]
        private static extern int getDeviceDetails(IntPtr details, IntPtr count);

        /// <summary>
        /// Get serial number of the scanner
        /// </summary>
        /// <param name="pSerialNum">Serial number pointer</param>
        /// <param name="pLen">Serial number length pointer</param>
        /// <returns>0 on success, failure if otherwise</returns>
        [DllImport(scantechSDK)]
        private static extern int getScannerSerialNum(IntPtr pSerialNum, IntPtr pLen);

        /// <summary>
        /// Get serial number of the tracker
        /// </summary>
        /// <param name="pSerialNum">Serial number pointer</param>
        /// <param name="pLen">Serial number length pointer</param>
        /// <returns>0 on success, failure if otherwise</returns>
        [DllImport(scantechSDK)]
        private static extern int getTrackerSerialNum(IntPtr pSerialNum, IntPtr pLen);

        /// <summary>
        /// Get the tracker's current firmware version
        /// </summary>
        /// <param name="pTrackerVersion">Firmwware version pointer</param>
        /// <param name="pTrackerLen">Firmwware char count pointer</param>
        /// <returns>0 on success, failure if otherwise</returns>
        [DllImport(scantechSDK)]
        private static extern int getTrackerFirmwareVersion(IntPtr pTrackerVersion, IntPtr pTrackerLen);

        /// <summary>
        /// Get the scanner's current firmware version
        /// </summary>
        /// <param name="pScannerVersion">Firmwware version pointer</param>
        /// <param name="pScannerLen">Firmwware char count pointer</param>
        /// <returns>0 on success, failure if otherwise</returns>
        [DllImport(scantechSDK)]
        private static extern int getScannerFirmwareVersion(IntPtr pScannerVersion, IntPtr pScannerLen);

        /// <summary>
        /// Clear scan data including markpoint from present scanning
        /// </summary>
        /// <param name="hData">Project Data</param>
        /// <param name="clearMarkPoint">Clear markpoint data or not</param>
        /// <returns>0 on success, failure if otherwise</returns>
        [DllImport(scantechSDK)]
        private static extern int clearData(IntPtr hData, bool clearMarkPoint);

        /// <summary>
        /// Get laser point scanned data
        /// </summary>
        /// <param name="hData">Project Data</param>
        /// <param name="pPoints">Return point position pointer</param>
        /// <param name="pNum">Returns the quantitive value of all scanned points</param>
        /// <returns>0 on success, failure if otherwise</returns>
        [DllImport(scantechSDK)]
        private static extern int getPointsData(IntPtr hData, IntPtr pPoints, IntPtr pNum);

        /// <summary>
        /// Get total number of laser point scanned
        /// </summary>
        /// <param name="hData">Project Data</param>
        /// <param name="pNum">Returns the quantitive value of all scanned points</param>
        /// <returns>0 on success, failure if otherwise</returns>
        [DllImport(scantechSDK)]
        private static extern int getPointsNum(IntPtr hData, IntPtr pNum);

        /// <summary>
        /// Get markpoint scanned data
        /// </summary>
        /// <param name="hData">Project Data</param>
        /// <param name="pPoints">Return point position pointer</param>
        /// <param name="pNum">Returns the quantitive value of all scanned points</param>
        /// <returns>0 on success, failure if otherwise</returns>
        [DllImport(scantechSDK)]
        private static extern int getMarkPointsData(IntPtr hData, IntPtr pPoints, IntPtr pNum);

        /// <summary>
        /// Get total number of markpoints from the last scan
        /// </summary>
        /// <param name="hProjectData">Project Data</param>
        /// <param name="pNum">Returns the quantitive value of all scanned markpoints</param>
        /// <returns>0 on success, failure if otherwise</returns>
        [DllImport(scantechSDK)]
        private static extern int getMarkPointsNum(IntPtr hProjectData, IntPtr pNum);

        /// <summary>
        /// Close the handle when finished using it (memmory freed).
        /// </summary>
        /// <param name="pData">Project Data</param>
        /// <returns>0 on success, failure if otherwise</returns>
        [DllImport(scantechSDK)]
        private static extern int closeDataHandle(out IntPtr pData);

        /// <summary>
        /// Create .log file of iScan sdk processes
        /// </summary>
        /// <param name="path">Logfile path</param>
        /// <param name="len">Logfile name length</param>
        /// <returns>0 on success, failure if otherwise</returns>
        [DllImport(scantechSDK)]
        private static extern int createLog(IntPtr path, Int16 len);

        /// <summary>
        /// Set the level of the log for the logfile
        /// </summary>
        /// <param name="level">level of log to be saved in the log</param>
        /// <returns>0 on success, failure if otherwise</returns>
        [DllImport(scantechSDK)]
        private static extern int setLogLevel(int level);

        /// <summary>
        /// Update the device license in the software
        /// </summary>
        /// <param name="pSn">Pointer to the device serial number</param>
        /// <param name="lenSn">Serial number length given</param>
        /// <param name="pPath">Pointer to license file path</param>
        /// <param name="lenPath">License file path length</param>
        /// <returns>0 on success, failure if otherwise</returns>
        [DllImport(scantechSDK)]
        private static extern int updateDeviceLicense(IntPtr pSn, int lenSn, IntPtr pPath, uint lenPath);

        /// <summary>
        /// Get supported laser types that can be set to the scanner using 'SetCurrentLaserType(int type = 0);'
        /// </summary>
        /// <returns>0 on success, failure if otherwise</returns>
        [DllImport(scantechSDK)]
        private static extern int getSupportLaserTypes();

        /// <summary>
        /// Call 'getSupportLaserTypes()' before calling the device option type before this
        /// </summary>
        /// <param name="type">0 => Use default of the scanner</param>
        /// <returns>0 on success, failure if otherwise</returns>
        [DllImport(scantechSDK)]
        private static extern int SetCurrentLaserType(int type);

        #endregion

        #region Methods


        /// <summary>
        /// Project data handle from createProjectData. It is valid between a successful Connect and
        /// Disconnect.
        /// </summary>
        IntPtr pHandle;
        bool scannerOrTracker;

        /// <summary>
        /// Sets the native DLL search folder and starts the SDK log. Any failure here is logged and
        /// rethrown.
        /// </summary>
        public IScanSDK()
        {
            try
            {
                string sdkLocation = Assembly.GetEntryAssembly().Location;
                // Points the native loader at the "Others\IScan" folder beside the entry
                // executable. This must run before the first call into ScanTechSDK.dll, because
                // that DLL is resolved on first use. That is why setLogLevel comes after this
                // line.
                string d = sdkLocation.Substring(0, sdkLocation.LastIndexOf('\\')) + "\\Others\\IScan";
                // The Boolean result is not checked. If the folder is wrong, the failure shows up
                // as an exception from the first SDK call below.
                SetDllDirectory(d);

                // One log file per construction, named with the local time to the second in
                // MMddyyyy_HHmmss form, inside an "iScanLite" folder under the parameter
                // directory.
                string logPath = System.IO.Path.Combine(System.IO.Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "iScanLite"), $"iScanLite_{DateTime.Now.ToString("MMddyyyy_HHmmss")}.log");

                // Create log
                Int32 ret = setLogLevel(0);
                // The path is marshalled as UTF-16, and the length passed is its character count,
                // not its byte count. The cast to Int16 limits that count to 32767.
                ret = createLog(Marshal.StringToHGlobalUni(logPath), (Int16)logPath.Length);

                LogError.logger.Info($"logPath : {logPath}");
                // The SDK's text for the return code is logged even when creating the log
                // succeeded.
                LogError.logger.Info($"Create log   ------>   {Marshal.PtrToStringAnsi(skGetErrorInfo(ret))}");
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                // Rethrown so that constructing the wrapper fails outright when the SDK cannot be
                // loaded or the log cannot be set up.
                throw ex;
            }
        }

        /// <summary>
        /// Connects either the scanner (true) or the tracker (false) and creates a fresh project
        /// data handle. The state and signal callbacks are handed to the SDK, which may call them
        /// later.
        /// </summary>
        public int Connect(bool scannerOrTracker, ScannerState_Func scannerStateCallBack, ScannerSignal_Func scannerSignalCallBack, out string serialNumber)
        {
            serialNumber = "";
            try
            {
                // Disconnect first or connecting will not do anything
                int ret = closeScanner();
                if (ret != 0)
                {
                    LogError.logger.Error($"Disconnect (before connecting)   ------>   {Marshal.PtrToStringAnsi(skGetErrorInfo(ret))}");
                    return ret;
                }

                // Toggle between tthem
                this.scannerOrTracker = scannerOrTracker;

                // Intitialize
                if (scannerOrTracker)       // If true
                {
                    IntPtr serialNum = Marshal.AllocHGlobal(32);
                    IntPtr datalength = Marshal.AllocHGlobal(4);
                    // 32 bytes are reserved for the serial number, and 4 bytes receive its length
                    // as an Int32. The timeout is 30000 ms (30 s), and the SDK states that
                    // initialisation time grows with this value.
                    ret = initScanner(scannerStateCallBack, scannerSignalCallBack, serialNum, datalength, 30000);
                    Int32 dataCount = Marshal.ReadInt32(datalength);
                    // The length is read whatever initScanner returned. A non-zero length is taken
                    // as a successful connection, and the serial number is read from exactly that
                    // many ANSI bytes.
                    if (dataCount != 0)      // ConnectToDevice is success
                    {
                        serialNumber = Marshal.PtrToStringAnsi(serialNum, dataCount);
                    }
                }
                else
                {
                    // The tracker path passes no serial buffer, so serialNumber stays "" for a
                    // tracker.
                    ret = initTracker(scannerStateCallBack, scannerSignalCallBack);
                }
                if (ret != 0)
                {
                    LogError.logger.Error($"Connect   ------>   {Marshal.PtrToStringAnsi(skGetErrorInfo(ret))}");
                    return ret;
                }

                // Create project data hnadle
                pHandle = IntPtr.Zero;
                // The project data handle is created only after the device initialised
                // successfully. StartScan, GetMarkPoints, GetLaserPoints and Disconnect all use
                // this handle.
                ret = createProjectData(out pHandle, IntPtr.Zero);
                if (ret != 0)
                {
                    LogError.logger.Error($"Create project data   ------>   {Marshal.PtrToStringAnsi(skGetErrorInfo(ret))}");
                }
                // The return is 0 only when both initialisation and project data creation
                // succeeded. Otherwise it is the SDK code of the step that failed.
                return ret;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            // Returned only when an exception was thrown. SDK failures return their own codes
            // instead.
            return -1;
        }

        /// <summary>
        /// Queries the SDK for the attached devices and returns their details as managed copies.
        /// </summary>
        public List<tagDeviceDetails> CheckConnection()
        {
            try
            {
                Int32 detailSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(MeasurePro.Wrappers.tagDeviceDetails));
                // The buffer has room for exactly two tagDeviceDetails entries. At most two are
                // read back below.
                IntPtr pDetails = System.Runtime.InteropServices.Marshal.AllocHGlobal(detailSize * 2);      // Pointer
                IntPtr pCount = System.Runtime.InteropServices.Marshal.AllocHGlobal(4);
                int ret = getDeviceDetails(pDetails, pCount);
                if (ret != 0)
                {
                    LogError.logger.Error($"Get device details   ------>   {Marshal.PtrToStringAnsi(skGetErrorInfo(ret))}");
                    // An SDK failure and an exception both give an empty list, so callers cannot
                    // tell them apart by the result.
                    return new List<MeasurePro.Wrappers.tagDeviceDetails>();
                }
                Int32 detailCount = System.Runtime.InteropServices.Marshal.ReadInt32(pCount);

                List<MeasurePro.Wrappers.tagDeviceDetails> devices = new List<MeasurePro.Wrappers.tagDeviceDetails>();
                // The first entry is read and added whatever count the SDK reported.
                devices.Add(Marshal.PtrToStructure<MeasurePro.Wrappers.tagDeviceDetails>(pDetails));            // Add first one
                if (detailCount == 2)
                {
                    // The second entry starts one struct size after the first. For example, if the
                    // struct size is 100 bytes, it is read from pDetails + 100.
                    IntPtr pDetails2 = new IntPtr(pDetails.ToInt64() + detailSize);
                    devices.Add(Marshal.PtrToStructure<MeasurePro.Wrappers.tagDeviceDetails>(pDetails2));       // Add second one
                }
                Marshal.FreeHGlobal(pDetails);
                Marshal.FreeHGlobal(pCount);

                return devices;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return new List<MeasurePro.Wrappers.tagDeviceDetails>();
        }

        /// <summary>
        /// Releases the project data handle and the SDK device session. Call it before connecting
        /// another device or exiting.
        /// </summary>
        public int Disconnect()
        {
            try
            {
                // The project data handle is closed before the scanner. The SDK writes back
                // through pHandle.
                int ret = closeDataHandle(out pHandle);           // Close current data handle
                if (ret != 0)
                {
                    LogError.logger.Error($"Close project data   ------>   {Marshal.PtrToStringAnsi(skGetErrorInfo(ret))}");
                }
                // ret is overwritten here, so the value returned reflects only the scanner close.
                // A failed data handle close is only logged.
                ret = closeScanner();
                if (ret != 0)
                {
                    LogError.logger.Error($"Disconnect   ------>   {Marshal.PtrToStringAnsi(skGetErrorInfo(ret))}");
                }
                return ret;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return -1;
        }

        /// <summary>
        /// Returns the scanner serial number, or "" when the SDK call fails or throws.
        /// </summary>
        public string GetScannerSerialNum()
        {
            try
            {
                // 32 bytes are reserved for the text and 4 bytes for its length. The SDK fills in
                // the length, and exactly that many ANSI bytes are read.
                IntPtr pSerialNum = System.Runtime.InteropServices.Marshal.AllocHGlobal(32);      // Pointer
                IntPtr pLen = System.Runtime.InteropServices.Marshal.AllocHGlobal(4);
                int ret = getScannerSerialNum(pSerialNum, pLen);
                if (ret == 0)
                {
                    int lenght = System.Runtime.InteropServices.Marshal.ReadInt32(pLen);
                    return Marshal.PtrToStringAnsi(pSerialNum, lenght);
                }
                else
                {
                    LogError.logger.Error($"Start scan   ------>   {Marshal.PtrToStringAnsi(skGetErrorInfo(ret))}");
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return "";
        }
        /// <summary>
        /// Returns the scanner firmware version, or "" on failure. The buffer sizes match those
        /// used for the serial number.
        /// </summary>
        public string GetScannerFirmwareVer()
        {
            try
            {
                IntPtr pSerialNum = System.Runtime.InteropServices.Marshal.AllocHGlobal(32);      // Pointer
                IntPtr pLen = System.Runtime.InteropServices.Marshal.AllocHGlobal(4);
                int ret = getScannerFirmwareVersion(pSerialNum, pLen);
                if (ret == 0)
                {
                    int lenght = System.Runtime.InteropServices.Marshal.ReadInt32(pLen);
                    return Marshal.PtrToStringAnsi(pSerialNum, lenght);
                }
                else
                {
                    LogError.logger.Error($"Start scan   ------>   {Marshal.PtrToStringAnsi(skGetErrorInfo(ret))}");
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return "";
        }
        /// <summary>
        /// Returns the tracker serial number, or "" on failure.
        /// </summary>
        public string GetTrackerSerialNum()
        {
            try
            {
                IntPtr pSerialNum = System.Runtime.InteropServices.Marshal.AllocHGlobal(32);      // Pointer
                IntPtr pLen = System.Runtime.InteropServices.Marshal.AllocHGlobal(4);
                int ret = getTrackerSerialNum(pSerialNum, pLen);
                if (ret == 0)
                {
                    int lenght = System.Runtime.InteropServices.Marshal.ReadInt32(pLen);
                    return Marshal.PtrToStringAnsi(pSerialNum, lenght);
                }
                else
                {
                    LogError.logger.Error($"Start scan   ------>   {Marshal.PtrToStringAnsi(skGetErrorInfo(ret))}");
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return "";
        }
        /// <summary>
        /// Returns the tracker firmware version, or "" on failure.
        /// </summary>
        public string GetTrackerFirmwareVer()
        {
            try
            {
                IntPtr pSerialNum = System.Runtime.InteropServices.Marshal.AllocHGlobal(32);      // Pointer
                IntPtr pLen = System.Runtime.InteropServices.Marshal.AllocHGlobal(4);
                int ret = getTrackerFirmwareVersion(pSerialNum, pLen);
                if (ret == 0)
                {
                    int lenght = System.Runtime.InteropServices.Marshal.ReadInt32(pLen);
                    return Marshal.PtrToStringAnsi(pSerialNum, lenght);
                }
                else
                {
                    LogError.logger.Error($"Start scan   ------>   {Marshal.PtrToStringAnsi(skGetErrorInfo(ret))}");
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return "";
        }

        /// <summary>
        /// Asks the user for a .RGF licence file and applies it to the connected tracker's serial
        /// number. It returns the SDK code, or -1 on exception.
        /// </summary>
        public Int32 UpdateTrackerLicense()
        {
            try
            {
                // When the tracker serial number cannot be read, this is "" and is passed to the
                // SDK as is.
                string sn = GetTrackerSerialNum();
                string path = "";
                // The file dialog has to open on the UI dispatcher. The call is made with true so
                // this method gets the selected path before continuing.
                Utilities.MeasureProUtilities.InvokeUIAction(() => { path = CFileHandle.OpenFileDialogGetFullFileLocation($"Select License RGF File For Device {sn}", "License files (*.RGF)|*.RGF", true, ""); }, true, DispatcherPriority.Normal);

                // Both strings are marshalled as UTF-16, and their lengths are given as character
                // counts.
                int ret = updateDeviceLicense(Marshal.StringToHGlobalUni(sn), sn.Length, Marshal.StringToHGlobalUni(path), (UInt32)path.Length);
                if (ret != 0)
                {
                    LogError.logger.Error($"Update license   ------>   {Marshal.PtrToStringAnsi(skGetErrorInfo(ret))}");
                }
                return ret;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return -1;
        }


        /// <summary>
        /// Registers the data callbacks, clears earlier data and applies the scan settings, then
        /// starts scanning. The laser type and marker diameters are applied only after a successful
        /// start.
        /// </summary>
        public int StartScan(ScanFrameData_Func scannerLiveDataCallBack, AddLaserPoint_Func addLaserPointCallBack, IScanSettings settings, emScanningObject scanObjectType)
        {
            try
            {
                // Each SDK call below overwrites ret. Only setScaningObject, setLaserExposure and
                // startScan have their results logged or checked. The earlier callback, clear and
                // tracking calls are not checked.
                int ret = -1;
                //For laser point data
                if (scannerOrTracker)       // If true
                {
                    // Live frame data is registered only for a scanner. A tracker gets no frame
                    // callback.
                    ret = setRecvScanFrameDataCallback(scannerLiveDataCallBack);
                }

                //If laser point measuring type
                if (scanObjectType == emScanningObject.ScanningObject_LaserPoint)
                {
                    // Clear data
                    clearData(pHandle, false);
                    //For point set
                    ret = setAddLaserPointCallback(addLaserPointCallBack);
                }
                //For other tracking types
                else
                {
                    // Clear data
                    clearData(pHandle, true);

                    //Set type
                    ret = setDynamicTrackingObject(scanObjectType);

                    // Smart marker points are switched on only for tracking types other than laser
                    // point.
                    ret = setSmartMarkPoint(pHandle, true);
                }

                // Set Scaning type
                ret = setScaningObject(scanObjectType);
                LogError.logger.Info($"Set scan object   ------>   {Marshal.PtrToStringAnsi(skGetErrorInfo(ret))}");
                ret = setLaserExposure(settings.Exposure);
                LogError.logger.Info($"Set laser exposure   ------>   {Marshal.PtrToStringAnsi(skGetErrorInfo(ret))}");

                // Start
                tagScanParam startParam;
                startParam.m_DataDensity = settings.Resolution;
                // The fine level is always 0. Only the data density comes from the settings.
                startParam.m_FineLevel = 0;
                // Starts scanning into the project data handle made in Connect. This requires that
                // Connect succeeded.
                ret = startScan(pHandle, startParam);

                if (ret == 0)
                {
                    //Set laser kind
                    if (scanObjectType == emScanningObject.ScanningObject_LaserPoint)
                    {
                        // From here on, result codes are added to ret rather than replacing it.
                        // Any non-zero total after the laser type and marker diameter steps stops
                        // the scan that has just started.
                        ret += SetCurrentLaserType((int)settings.ScannerLaserType);
                    }
                    if (scannerOrTracker)       // If true
                    {
                        // Each slot holds a marker diameter to enable, or 0 when that size is off.
                        // The fourth slot is always 0, and the count passed is always 4. For
                        // example, with Marker3 and Marker12 set and Marker6 clear, the array is
                        // {3, 0, 12, 0}.
                        Double[] markpoints = { settings.Marker3 ? 3 : 0, settings.Marker6 ? 6 : 0, settings.Marker12 ? 12 : 0, 0 };
                        ret += setMarkPointDiameter(Marshal.UnsafeAddrOfPinnedArrayElement(markpoints, 0), 4);
                    }
                    
                    // Reached only after startScan returned 0. A failure in a post-start setting
                    // therefore calls StopScan, so the device is not left scanning with
                    // half-applied settings.
                    if (ret != 0)
                    {
                        LogError.logger.Error($"Set laser/markpoint diameter   ------>   {Marshal.PtrToStringAnsi(skGetErrorInfo(ret))}");
                        StopScan();
                    }
                    return ret;
                }
                else
                {
                    LogError.logger.Error($"Start scan   ------>   {Marshal.PtrToStringAnsi(skGetErrorInfo(ret))}");
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            // Returned when startScan fails as well as on an exception. The SDK code is logged in
            // the first case.
            return -1;
        }
        /// <summary>
        /// Stops the current scan. It is also called from StartScan when post-start settings fail.
        /// </summary>
        public int StopScan()
        {
            try
            {
                tagStopParam stopParam;
                // A fixed marker point extension of 3 is passed on every stop.
                stopParam.m_MarkPointExtension = 3;
                int ret = stopScan(stopParam);
                if (ret != 0)
                {
                    LogError.logger.Error($"Stop scan   ------>   {Marshal.PtrToStringAnsi(skGetErrorInfo(ret))}");
                }
                return ret;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return -1;
        }


        /// <summary>
        /// Reads all marker points from the current project data handle, in two steps: count, then
        /// data.
        /// </summary>
        public MeasurePro.Wrappers.tagMarkPoint[] GetMarkPoints()
        {
            try
            {
                MeasurePro.Wrappers.tagMarkPoint[] points;

                // Get count
                IntPtr pCount = System.Runtime.InteropServices.Marshal.AllocHGlobal(4);
                int ret = getMarkPointsNum(pHandle, pCount);
                // This count sizes the buffer. A count of 0 gives a zero-byte allocation and an
                // empty array.
                Int32 count = System.Runtime.InteropServices.Marshal.ReadInt32(pCount);

                // Get points
                Int32 pSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(MeasurePro.Wrappers.tagMarkPoint));
                IntPtr ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(pSize * count);
                // pCount is passed in again, and the SDK writes back the count it actually filled.
                // That count is reread below rather than relying on the first one.
                ret = getMarkPointsData(pHandle, ptr, pCount);
                if (ret != 0)
                {
                    LogError.logger.Error($"Get markpoints data   ------>   {Marshal.PtrToStringAnsi(skGetErrorInfo(ret))}");
                    // null means an SDK failure or exception. An empty array means the project
                    // holds no marker points.
                    return null;
                }

                // The array is sized by the count from getMarkPointsData, which the buffer from
                // the earlier count must be able to hold.
                Int32 points_count = System.Runtime.InteropServices.Marshal.ReadInt32(pCount);
                points = new MeasurePro.Wrappers.tagMarkPoint[points_count];
                for (int i = 0; i < points_count; i++)
                {
                    // Each element is read at offset i × struct size. For example, element 2 of a
                    // 40-byte struct is read from ptr + 80.
                    MeasurePro.Wrappers.tagMarkPoint point = System.Runtime.InteropServices.Marshal.PtrToStructure<MeasurePro.Wrappers.tagMarkPoint>(new IntPtr(ptr.ToInt64() + i * pSize));
                    // Each point is cloned so the returned array does not share data read from SDK
                    // memory.
                    points[i] = point.DeepClone();
                }

                return points;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return null;
        }

        /// <summary>
        /// Reads all laser points from the current project data handle. It returns null on failure
        /// and an empty array when there are no points.
        /// </summary>
        public MeasurePro.Wrappers.tagLaserPoint[] GetLaserPoints()
        {
            try
            {
                MeasurePro.Wrappers.tagLaserPoint[] points;

                // Get count
                IntPtr pCount = System.Runtime.InteropServices.Marshal.AllocHGlobal(4);
                int ret = getPointsNum(pHandle, pCount);
                // Same two-step read as GetMarkPoints. The first count sizes the buffer, and the
                // count written by getPointsData sizes the result.
                Int32 count = System.Runtime.InteropServices.Marshal.ReadInt32(pCount);

                // Get points
                Int32 pSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(MeasurePro.Wrappers.tagLaserPoint));
                IntPtr ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(pSize * count);
                ret = getPointsData(pHandle, ptr, pCount);
                if (ret != 0)
                {
                    LogError.logger.Error($"Get points data   ------>   {Marshal.PtrToStringAnsi(skGetErrorInfo(ret))}");
                    return null;
                }

                // Rereads the count the SDK wrote during the data call.
                Int32 points_count = System.Runtime.InteropServices.Marshal.ReadInt32(pCount);
                points = new MeasurePro.Wrappers.tagLaserPoint[points_count];
                for (int i = 0; i < points_count; i++)
                {
                    MeasurePro.Wrappers.tagLaserPoint point = System.Runtime.InteropServices.Marshal.PtrToStructure<MeasurePro.Wrappers.tagLaserPoint>(new IntPtr(ptr.ToInt64() + i * pSize));
                    points[i] = point.DeepClone();
                }

                return points;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return null;
        }

        /// <summary>
        /// Static, because the SDK state is global and no project handle is needed. It always
        /// reports the scanner as online and never uses preview mode.
        /// </summary>
        public static Int32 ToggleLaser(bool onOff)
        {
            try
            {
                int ret = switchLaser(onOff, true, false);
                if (ret != 0)
                {
                    LogError.logger.Error($"Toggle laser   ------>   {Marshal.PtrToStringAnsi(skGetErrorInfo(ret))}");
                }
                return ret;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return -1;
        }
        /// <summary>
        /// Static for the same reason as ToggleLaser. It returns the SDK code, or -1 on exception.
        /// </summary>
        public static Int32 ToggleDistanceAlarm(bool onOff)
        {
            try
            {
                int ret = switchDistanceAlarm(onOff);
                if (ret != 0)
                {
                    LogError.logger.Error($"Toggle distance alarm   ------>   {Marshal.PtrToStringAnsi(skGetErrorInfo(ret))}");
                }
                return ret;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return -1;
        }
        #endregion
    }
}
