/*
 * Binds the functions exported by liblasertrackerdriver.dll through private P/Invoke declarations,
 * and gives each one a public instance method that passes its arguments through unchanged and
 * returns the native result, usually an int. The class has no instance fields, so every instance
 * drives the same process-wide native driver, and all connection, mode and measurement state lives
 * on the native side. If SetDllDirectoryFunc is used, it must run before any other method, because
 * the first import call is what makes the runtime load the library. Many operations are split into
 * a Start call and separate Get calls, which copy results into arrays, structs or references that
 * the caller allocates. Two 16-bit enums at the end give names to device model codes and task
 * codes, and GetDeviceModelFunc converts its native result to the first of them.
 */
using System;
using System.Runtime.InteropServices;

namespace laser_tracker_driver_wrapper
{
    /// <summary>
    /// Stateless forwarding layer: it validates nothing, converts nothing (apart from the device
    /// model cast) and does not check return codes, so callers see exactly what the native driver
    /// reports.
    /// </summary>
    public class LaserTrackerDriverWrapper
    {
        /// <summary>
        /// This is only the library's name. Every DllImport below repeats the literal instead of
        /// using this constant, so changing this value alone does not change which library is
        /// loaded.
        /// </summary>
        public const string dll_location = "liblasertrackerdriver.dll";

        #region  DLL imports

        /// <summary>
        /// Win32 SetDllDirectory adds one directory to the search path Windows uses when loading
        /// DLLs. SetLastError lets Marshal.GetLastWin32Error report why it failed, and CharSet.Auto
        /// selects the wide-character entry point on NT-based Windows.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        static extern bool SetDllDirectory(string lpPathName); // Set environment path
        /// <summary>
        /// When no EntryPoint is given, DllImport binds by method name, so each extern name here
        /// must match the native export exactly, including case. Imports marked with [return:
        /// MarshalAs(UnmanagedType.I1)] read a one-byte bool, whereas the default marshaller would
        /// read a four-byte Win32 BOOL.
        /// </summary>
        [DllImport("liblasertrackerdriver.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool LoadTrackerLibrary(TrackerType type,
                                       [MarshalAs(UnmanagedType.LPTStr)] string path);
        [DllImport("liblasertrackerdriver.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern void FreeTrackerLibrary();
        /// <summary>
        /// The callback delegate is turned into a native function pointer. The driver may call it
        /// after this import returns, so the caller must keep the delegate referenced; otherwise
        /// the garbage collector can reclaim it while native code still holds the pointer.
        /// </summary>
        [DllImport("liblasertrackerdriver.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern int Connect([MarshalAs(UnmanagedType.LPTStr)] string sPath,
                                       [MarshalAs(UnmanagedType.LPTStr)] string lpszIP,
                                       bool auto_home_after_connect,
                                       SmartButtonCallBack callBack);
        [DllImport("liblasertrackerdriver.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern int DisConnect();
        [DllImport("liblasertrackerdriver.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool IsConnected();
        [DllImport("liblasertrackerdriver.dll")]
        static extern int Home(int index);
        [DllImport("liblasertrackerdriver.dll")]
        static extern int VirtualLevel();
        [DllImport("liblasertrackerdriver.dll")]
        static extern int ApplyVirtualLevel(double[] fixedRxyz);
        /// <summary>
        /// [In, Out] on an array lets native code write into the caller's buffer. No length is
        /// passed, so the caller must allocate at least as many elements as the native function
        /// writes.
        /// </summary>
        [DllImport("liblasertrackerdriver.dll")]
        static extern int GetT3VirtualLevelFrame([In, Out] double[] fixedRxyz);
        [DllImport("liblasertrackerdriver.dll")]
        static extern int JogTo(float az, float el);
        [DllImport("liblasertrackerdriver.dll")]
        static extern int JogBy(float az, float el);
        [DllImport("liblasertrackerdriver.dll")]
        static extern int PointTo(PointToTarget pointto, bool TurnOnCameraSearchIfSMRNotFound);
        /// <summary>
        /// The struct is passed by pointer and filled by native code. [In, Out] makes the
        /// marshaller copy the result back even when the struct layout is not blittable.
        /// </summary>
        [DllImport("liblasertrackerdriver.dll")]
        static extern int GetRTData([In, Out] ref REALTIME_INFO rtInfo);
        [DllImport("liblasertrackerdriver.dll")]
        static extern int GetCurrentTask();
        [DllImport("liblasertrackerdriver.dll")]
        static extern int GetDataCaptureMode([In, Out] ref TCK_CAPTUREMODE mode);
        /// <summary>
        /// Both arguments go by reference. For the string, native code receives a pointer to a
        /// native copy, and whatever string it holds on return is converted into a new managed
        /// string for the caller.
        /// </summary>
        [DllImport("liblasertrackerdriver.dll")]
        static extern void GetApiErrorMessage(ref int error_code,
                                       [In, Out] [MarshalAs(UnmanagedType.LPTStr)] ref string error_message);
        [DllImport("liblasertrackerdriver.dll")]
        static extern void DisplayErrorMessage(ref int error_code);
        [DllImport("liblasertrackerdriver.dll")]
        static extern int SwitchToIdle();
        [DllImport("liblasertrackerdriver.dll")]
        static extern int SwitchToPosition();
        [DllImport("liblasertrackerdriver.dll")]
        static extern int SwitchToTrack();
        [DllImport("liblasertrackerdriver.dll")]
        static extern int EnableCameraMode(bool bFlag);

        /// <summary>
        /// The IntPtr is handed over as a raw pointer-sized value; the wrapper neither allocates it
        /// nor releases it.
        /// </summary>
        [DllImport("liblasertrackerdriver.dll")]
        static extern int EnableCameraWithIxtevioMode(int ixtevioMode, int avg_time, int mode, IntPtr p);

        [DllImport("liblasertrackerdriver.dll")]
        static extern int OpenIxtevioDlg(IntPtr p);

        [DllImport("liblasertrackerdriver.dll")]
        static extern int CloseIxtevioDlg();

        [DllImport("liblasertrackerdriver.dll")]
        static extern int TargetSearch(float fEstDis,
                                        float fEstRadius,
                                        float fTimeOut);

        [DllImport("liblasertrackerdriver.dll")]
        static extern int StopMeasure();
        [DllImport("liblasertrackerdriver.dll")]
        static extern int StartSigmaMeasure(ulong avgTime, int sigma);
        /// <summary>
        /// All arrays and ref arguments are outputs. The ref bool parameters carry no MarshalAs, so
        /// they are passed as pointers to four-byte BOOL values.
        /// </summary>
        [DllImport("liblasertrackerdriver.dll")]
        static extern int GetSigmaMeasurement([In, Out] double[] result, ref bool bDone, ref bool bValid, ref double average, ref double max, ref double rms, [In, Out] double[] stsRotationAngles, ref bool bIsAccData);

        [DllImport("liblasertrackerdriver.dll")]
        static extern int StartRateFilterMeasure(int iPeriod);

        [DllImport("liblasertrackerdriver.dll")]
        static extern int GetRateFilterMeasurement([In, Out] ref Point3D point);

        [DllImport("liblasertrackerdriver.dll")]
        static extern int StartSpatialDynamicMeasurement(float distance);

        [DllImport("liblasertrackerdriver.dll")]
        static extern int TrackerCommandTrigger();
        [DllImport("liblasertrackerdriver.dll")]
        static extern bool IsBeamLockedOnAcc();
        [DllImport("liblasertrackerdriver.dll")]
        static extern int StartContinuousProbing();
        /// <summary>
        /// The default of null reaches native code as a null function pointer. A non-null delegate
        /// has the same lifetime rule as the Connect callback.
        /// </summary>
        [DllImport("liblasertrackerdriver.dll")]
        static extern int StartSinglePointProbing(int avg_time, AccMeasureCallBack callBack = null);
        [DllImport("liblasertrackerdriver.dll")]
        static extern int StopProbing();
        [DllImport("liblasertrackerdriver.dll")]
        static extern int TriggerProbe();
        /// <summary>
        /// Returns a one-byte bool instead of an int code. All four arrays are written in place and
        /// have no length argument.
        /// </summary>
        [DllImport("liblasertrackerdriver.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool GetContinuousProbingMeasurement([In, Out] double[] tip_position, [In, Out] double[] deviation, [In, Out] double[] direction_vector, [In, Out] double[] pMatrix);
        [DllImport("liblasertrackerdriver.dll")]
        static extern int GetSinglePointProbingMeasurement([In, Out] double[] tip_position, [In, Out] double[] deviation, [In, Out] double[] direction_vector, [In, Out] double[] pMatrix);

        [DllImport("liblasertrackerdriver.dll")]
        static extern int SetProbingDynamicDistance(double fDistance);

        [DllImport("liblasertrackerdriver.dll")]
        static extern int OpenAccOffsetDlg();
        [DllImport("liblasertrackerdriver.dll")]
        static extern int GetActiveProbeStylus([In, Out] float[] tipoffset, ref float length, ref float diameter, ref uint tipPos);

        [DllImport("liblasertrackerdriver.dll")]
        static extern int StartScanning();
        /// <summary>
        /// Native code writes a line count through this reference. GetRemainingScannedData takes
        /// only an array with no length, so this count is the size information the shown code
        /// provides for it.
        /// </summary>
        [DllImport("liblasertrackerdriver.dll")]
        static extern int StopScanning(ref uint remainig_lines);
        [DllImport("liblasertrackerdriver.dll")]
        static extern int GetRemainingScannedData([In, Out] ScanLine[] lines);
        /// <summary>
        /// Copies a single ScanLine into the caller's struct per call and returns a one-byte bool.
        /// </summary>
        [DllImport("liblasertrackerdriver.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool GetScanLines(ref ScanLine line);
        [DllImport("liblasertrackerdriver.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool IsScanning();

        /// <summary>
        /// auto_exposure is marshalled as one byte here, whereas bool parameters on the other
        /// imports use the default four-byte Win32 BOOL.
        /// </summary>
        [DllImport("liblasertrackerdriver.dll")]
        static extern int SetIs3CameraExposure([MarshalAs(UnmanagedType.I1)] bool auto_exposure, float exposure_value);

        [DllImport("liblasertrackerdriver.dll")]
        static extern int StartSTSDynamicMeasurement();
        [DllImport("liblasertrackerdriver.dll")]
        static extern int GetSTSDynamicMeasurement([In, Out] double[] data);
        [DllImport("liblasertrackerdriver.dll")]
        static extern int StsJogBy(float az, float el);
        [DllImport("liblasertrackerdriver.dll")]
        static extern int StsJogTo(float az, float el);

        [DllImport("liblasertrackerdriver.dll")]
        static extern int SetInspectionPartID(int partNumber, bool bReteachPart);
        [DllImport("liblasertrackerdriver.dll")]
        static extern int ResetInspectionPath();
        [DllImport("liblasertrackerdriver.dll")]
        static extern int SetInspectionStepID(int iStepNumber, bool bReteachStep);
        [DllImport("liblasertrackerdriver.dll")]
        static extern int GetSMRTransformationMatrix([In, Out] double[] pMatrix);
        [DllImport("liblasertrackerdriver.dll")]
        static extern int MeasureMultipleSmr(int avg_time, int mode, int number_loops_for_prediction, IntPtr p);
        /// <summary>
        /// The cartesian_measurement elements are written in place. The array length is not passed,
        /// so the caller decides how much room the native side gets.
        /// </summary>
        [DllImport("liblasertrackerdriver.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern int GetSmrMeasurements([In, Out] cartesian_measurement[] smr_measurements);
        [DllImport("liblasertrackerdriver.dll")]
        static extern int IncrementStepNumber();
        [DllImport("liblasertrackerdriver.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool GetReconstructSignal();
        [DllImport("liblasertrackerdriver.dll")]
        static extern int SetReconstructSignal(bool bFlag);

        [DllImport("liblasertrackerdriver.dll")]
        static extern int Calibration(int RScal, int iGroupNumber);

        [DllImport("liblasertrackerdriver.dll")]
        static extern int SetTeachMode(bool teach_mode);
        [DllImport("liblasertrackerdriver.dll")]
        static extern int GetTrackerSerialNumber(ref int serial_number);
        /// <summary>
        /// Like the other ref string imports, the version text comes back as a new managed string
        /// built from what native code leaves behind the pointer.
        /// </summary>
        [DllImport("liblasertrackerdriver.dll")]
        static extern int GetFirmwareVersion([In, Out] [MarshalAs(UnmanagedType.LPTStr)] ref string version);
        [DllImport("liblasertrackerdriver.dll")]
        static extern int GetSdkVersion([In, Out] [MarshalAs(UnmanagedType.LPTStr)] ref string version);
        [DllImport("liblasertrackerdriver.dll")]
        static extern int GetAccessorySerialNumber(ref int serial_number);
        [DllImport("liblasertrackerdriver.dll")]
        static extern int GetAccessoryType([In, Out] [MarshalAs(UnmanagedType.LPTStr)] ref string acc_type);
        [DllImport("liblasertrackerdriver.dll")]
        static extern int setIvisonResultPath([MarshalAs(UnmanagedType.LPTStr)] string path);
        [DllImport("liblasertrackerdriver.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern int getTrackerInfo([In, Out] ref TrackerInfo info);
        [DllImport("liblasertrackerdriver.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern int SetSMRPrediction(bool bEnable, int iInitialLoops);
        [DllImport("liblasertrackerdriver.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern int GetApiDeviceModel();
        [DllImport("liblasertrackerdriver.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern int SetTargetADMOffset(float adm_offset); //Sets the XD ADM beam offset correction

        [DllImport("liblasertrackerdriver.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern int GetSpatialDynamicMeasurement(float adm_offset);
        #endregion

        #region Function warpping

        /// <summary>
        /// Must be called before any method that reaches liblasertrackerdriver.dll. The runtime
        /// resolves that DLL on the first import call, and changing the search directory later does
        /// not affect a module that is already loaded.
        /// </summary>
        public void SetDllDirectoryFunc(string lpPathName)
        { 
            try
            {
                // A directory that exists but does not hold the library does not fail here. It
                // shows up as a DllNotFoundException from the first tracker import call.
                SetDllDirectory(lpPathName);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The default path is an empty string, so native code receives an empty string, not a null
        /// pointer.
        /// </summary>
        public bool LoadTrackerLibraryFunc(TrackerType type, string path = "")
        {
            return LoadTrackerLibrary(type, path);
        }

        /// <summary>
        /// The wrapper keeps no loaded or connected flag, so ordering this call against
        /// LoadTrackerLibraryFunc and DisconnectFunc is the caller's responsibility.
        /// </summary>
        public void FreeTrackerLibraryFunc()
        {
            FreeTrackerLibrary();
        }        

        /// <summary>
        /// With all defaults, both strings reach native code as empty strings,
        /// auto_home_after_connect is true, and the callback is a null function pointer. A supplied
        /// callback must stay referenced for as long as the connection can raise it.
        /// </summary>
        public int ConnectFunc(string sPath = "", string lpszIP = "", bool auto_home_after_connect = true, SmartButtonCallBack callBack = null)
        {
            return Connect(sPath, lpszIP, auto_home_after_connect, callBack);
        }

        public int DisconnectFunc()
        {
            return DisConnect();
        }

        /// <summary>
        /// The result is read as a single byte and converted to a managed bool.
        /// </summary>
        public bool IsConnectedFunc()
        {
            return IsConnected();
        }        

        public int HomeFunc(int index)
        {
            return Home(index);
        }

        public int VirtualLevelFucn()
        {
            return VirtualLevel();
        }

        public int ApplyVirtualLevelFunc(double[] fixedRxyz)
        {
            return ApplyVirtualLevel(fixedRxyz);
        }

        public int GetT3VirtualLevelFrameFunc(double[] fixedRxyz)
        {
            return GetT3VirtualLevelFrame(fixedRxyz);
        }

        public int JogToFunc(float az, float el)
        {
            return JogTo(az, el);
        }

        public int JogByFunc(float az, float el)
        {
            return JogBy(az, el);
        }

        public int PointToFunc(PointToTarget pointto, bool TurnOnCameraSearchIfSMRNotFound)
        {
            return PointTo(pointto, TurnOnCameraSearchIfSMRNotFound);
        }

        /// <summary>
        /// Pass an existing REALTIME_INFO variable. Native code fills it, and the updated value is
        /// written back to the caller's variable before this method returns.
        /// </summary>
        public int GetRTDataFunc(ref REALTIME_INFO rtInfo)
        {
            return GetRTData(ref rtInfo);
        }

        public int GetCurrentTaskFunc()
        {
            return GetCurrentTask();
        }

        public int GetDataCaptureModeFunc(ref TCK_CAPTUREMODE mode)
        {
            return GetDataCaptureMode(ref mode);
        }

        public void GetApiErrorMessageFunc(ref int error_code, ref string error_message)
        {
            GetApiErrorMessage(ref error_code, ref error_message);
        }

        public void DisplayErrorMessageFunc(ref int error_code)
        {
            DisplayErrorMessage(ref error_code);
        }

        public int SwitchToIdleFunc()
        {
            return SwitchToIdle();
        }

        public int SwitchToPositionFunc()
        {
            return SwitchToPosition();
        }

        public int SwitchToTrackFunc()
        {
            return SwitchToTrack();
        }

        public int EnableCameraModeFunc(bool bFlag)
        {
            return EnableCameraMode(bFlag);
        }

        /// <summary>
        /// The caller owns p and its lifetime; it is forwarded unchanged together with the three
        /// ints.
        /// </summary>
        public int EnableCameraWithIxtevioModeFunc(int ixtevioMode, int avg_time, int mode, IntPtr p)
        {
            return EnableCameraWithIxtevioMode(ixtevioMode, avg_time, mode, p);
        }

        public int OpenIxtevioDlgFunc(IntPtr p)
        {
            return OpenIxtevioDlg(p);
        }

        public int CloseIxtevioDlgFunc()
        {
            return CloseIxtevioDlg();
        }

        public int TargetSearchFunc(float fEstDis, float fEstRadius, float fTimeOut)
        {
            return TargetSearch(fEstDis, fEstRadius, fTimeOut);
        }

        public int StopMeasureFunc()
        {
            return StopMeasure();
        }        

        public int StartSigmaMeasureFunc(ulong aveTime, int sigma)
        {
            return StartSigmaMeasure(aveTime, sigma);
        }       
        /// <summary>
        /// Each call copies the driver's current values into the supplied references and arrays.
        /// Only the native int is returned, so callers must read bDone and bValid themselves to
        /// tell whether result holds usable data.
        /// </summary>
        public int GetSigmaMeasurementFunc(double[] result, ref bool bDone, ref bool bValid, ref double average, ref double max, ref double rms, double[] stsRotationAngles, ref bool bIsAccData)
        {
            return GetSigmaMeasurement(result, ref bDone, ref bValid, ref average, ref max, ref rms, stsRotationAngles, ref bIsAccData);
        }

        public int StartRateFilterMeasureFunc(int iPeriod)
        {
            return StartRateFilterMeasure(iPeriod);
        }

        public int GetRateFilterMeasurementFunc(ref Point3D point)
        {
            return GetRateFilterMeasurement(ref point);
        }

        public int StartSpatialDynamicMeasurementFunc(float distance)
        {
            return StartSpatialDynamicMeasurement(distance);
        }

        public int TrackerCommandTriggerFunc()
        {
            return TrackerCommandTrigger();
        }

        public bool IsBeamLockedOnAccFunc()
        {
            return IsBeamLockedOnAcc();
        }

        public int StartContinuousProbingFunc()
        {
            return StartContinuousProbing();
        }

        /// <summary>
        /// callBack is optional. When given, it must outlive the probing run, because native code
        /// keeps only its function pointer.
        /// </summary>
        public int StartSinglePointProbingFunc(int avg_time, AccMeasureCallBack callBack= null)
        {
            return StartSinglePointProbing(avg_time, callBack);
        }

        public int StopProbingFunc()
        {
            return StopProbing();
        }

        public int TriggerProbeFunc()
        {
            return TriggerProbe();
        }

        /// <summary>
        /// Unlike most methods, this returns a bool. tip_position, deviation, direction_vector and
        /// pMatrix must be preallocated, because they are filled in place.
        /// </summary>
        public bool GetContinuousProbingMeasurementFunc(double[] tip_position, double[] deviation, double[] direction_vector, double[] pMatrix)
        {
            return GetContinuousProbingMeasurement(tip_position, deviation, direction_vector, pMatrix);
        }

        public int GetSinglePointProbingMeasurementFunc(double[] tip_position, double[] deviation, double[] direction_vector, double[] pMatrix)
        {
            return GetSinglePointProbingMeasurement(tip_position, deviation, direction_vector, pMatrix);
        }

        public int SetProbingDynamicDistanceFunc(double fDistance)
        {
            return SetProbingDynamicDistance(fDistance);
        }

        public int OpenAccOffsetDlgFunc()
        {
            return OpenAccOffsetDlg();
        }

        /// <summary>
        /// tipoffset is a float array, not double, and is filled in place. length, diameter and
        /// tipPos come back through references.
        /// </summary>
        public int GetActiveProbeStylusFunc(float[] tipoffset, ref float length, ref float diameter, ref uint tipPos)
        {
            return GetActiveProbeStylus(tipoffset, ref length, ref diameter, ref tipPos);
        }

        public int StartScanningFunc()
        {
            return StartScanning();
        }

        /// <summary>
        /// The count returned here is what the shown code offers for sizing the array passed to
        /// GetRemainingScannedDataFunc.
        /// </summary>
        public int StopScanningFunc(ref uint remaining_scanned_lines_count)
        {
            return StopScanning(ref remaining_scanned_lines_count);
        }

        /// <summary>
        /// lines is filled in place, and its length is not passed, so it has to be large enough for
        /// every line native code writes.
        /// </summary>
        public int GetRemainingScannedDataFunc(ScanLine[] lines)
        {
            return GetRemainingScannedData(lines);
        }

        /// <summary>
        /// Returns the native bool unchanged; line holds the copied ScanLine after the call.
        /// </summary>
        public bool GetScanLinesFunc(ref ScanLine line)
        {
            return GetScanLines(ref line);
        }

        public bool IsScanningFunc()
        {
            return IsScanning();
        }

        /// <summary>
        /// auto_exposure crosses as one byte, as the I1 marking on the import specifies.
        /// </summary>
        public int SetIs3CameraExposureFunc(bool auto_exposure, float exposure_value)
        {
            return SetIs3CameraExposure(auto_exposure,exposure_value);
        }

        public int StartSTSDynamicMeasurementFunc()
        {
            return StartSTSDynamicMeasurement();
        }

        public int GetSTSDynamicMeasurementFunc(double[] data)
        {
            return GetSTSDynamicMeasurement(data);
        }

        public int StsJogByFunc(float az, float el)
        {
            return StsJogBy(az, el);
        }

        public int StsJogToFunc(float az, float el)
        {
            return StsJogTo(az, el);
        }

        /// <summary>
        /// When the caller omits bReteachPart, native code receives false.
        /// </summary>
        public int SetInspectionPartIDFunc(int partNumber, bool bReteachPart = false)
        {
            return SetInspectionPartID(partNumber, bReteachPart);
        }

        public int ResetInspectionPathFunc()
        {
            return ResetInspectionPath();
        }

        public int SetInspectionStepIDFunc(int iStepNumber, bool bReteachStep)
        {
            return SetInspectionStepID(iStepNumber, bReteachStep);
        }

        public int GetSMRTransformationMatrixFunc(double[] pMatrix)
        {
            return GetSMRTransformationMatrix(pMatrix);
        }

        /// <summary>
        /// p is forwarded untouched. avg_time, mode and number_loops_for_prediction are plain ints
        /// passed in that order.
        /// </summary>
        public int MeasureMultipleSmrFunc(int avg_time, int mode, int number_loops_for_prediction, IntPtr p)
        {
            return MeasureMultipleSmr(avg_time, mode, number_loops_for_prediction, p);
        }

        /// <summary>
        /// The caller allocates smr_measurements, and native code overwrites its elements in place.
        /// </summary>
        public int GetSmrMeasurementsFunc(cartesian_measurement[] smr_measurements)
        {
            return GetSmrMeasurements(smr_measurements);
        }

        public int IncrementStepNumberFunc()
        {
            return IncrementStepNumber();
        }

        public bool GetReconstructSignalFunc()
        {
            return GetReconstructSignal();
        }

        public int SetReconstructSignalFunc(bool bFlag)
        {
            return SetReconstructSignal(bFlag);
        }

        public int CalibrationFunc(int RSCal, int iGroupNumber)
        {
            return Calibration(RSCal, iGroupNumber);
        }

        public int SetTeachModeFunc(bool teach_mode)
        {
            return SetTeachMode(teach_mode);
        }

        public int GetTrackerSerialNumberFunc(ref int serial_number)
        {
            return GetTrackerSerialNumber(ref serial_number);
        }

        /// <summary>
        /// version is replaced by a new managed string built from the native text, so the caller's
        /// variable holds the driver's value on return.
        /// </summary>
        public int GetFirmwareVersionFunc(ref string version)
        {
            return GetFirmwareVersion(ref version);
        }

        public int GetSdkVersionFunc(ref string version)
        {
            return GetSdkVersion(ref version);
        }

        public int GetAccessorySerialNumberFunc(ref int serial_number)
        {
            return GetAccessorySerialNumber(ref serial_number);
        }

        /// <summary>
        /// acc_type is marshalled like the version strings: its value on return comes from native
        /// code.
        /// </summary>
        public int GetAccessoryTypeFunc(ref string acc_type)
        {
            return GetAccessoryType(ref acc_type);
        }

        public int setIvisonResultPathFunc(string path)
        {
            return setIvisonResultPath(path);
        }

        /// <summary>
        /// The lower-case native name is kept in the import because binding is by name; only this
        /// public wrapper name can be changed freely.
        /// </summary>
        public int getTrackerInfoFunc(ref TrackerInfo tracker_info)
        {
            return getTrackerInfo(ref tracker_info);
        }

        public int SetSMRPredictionFunc(bool bEnable, int iInitialLoops)
        {
            return SetSMRPrediction( bEnable, iInitialLoops);
        }

        /// <summary>
        /// The int is converted to the ushort-backed enum. For example, 0x0154 becomes
        /// APIDEVICE_STS, and 7 becomes an unnamed value that Enum.IsDefined reports as undefined.
        /// In an unchecked context, bits above 16 are dropped first, so 0x10154 also yields
        /// APIDEVICE_STS.
        /// </summary>
        public APIDEVICE_MODEL GetDeviceModelFunc()
        {
            return (APIDEVICE_MODEL)GetApiDeviceModel();
        }

        public int SetTargetADMOffsetFunc(float adm_offset)
        {
            return SetTargetADMOffset(adm_offset);
        }       
        #endregion
    }

    #region Enumerate

    /// <summary>
    /// Codes returned by GetApiDeviceModel, reached through GetDeviceModelFunc's cast. A native
    /// value not listed here still converts, but it has no name.
    /// </summary>
    [Serializable]
    [ComVisible(true)]
    public enum APIDEVICE_MODEL : ushort
    {
        /// <summary>
        /// This is the only member below 0x0140. Comparing the result against it is how a caller
        /// can detect this code after the cast.
        /// </summary>
        ERROR = 0x0001,           //!<	ERROR
        APIDEVICE_TRACKER = 0x0140, //!< API device model
        APIDEVICE_IPROBE = 0x014A, //!< API device model
        APIDEVICE_IPROBE3 = 0x014B, //!< API device model
        APIDEVICE_STS = 0x0154,
        APIDEVICE_ISCANNER = 0x015E, //!< API device model
        APIDEVICE_VPROBE = 0x0168, //!< API device model
        APIDEVICE_ISCAN2PLUS = 0x0172, //!< API device model
        APIDEVICE_NSTS = 0x017C, //!< API device model
        APIDEVICE_ISCAN3 = 0x0186, //!< API device model
        APIDEVICE_VPROBE2 = 0x0190
    }

    /// <summary>
    /// Named 16-bit task codes. Every value from 0x0000 through 0x0029 has exactly one member, so
    /// any int in that range can be cast to a named member.
    /// </summary>
    [Serializable]
    [ComVisible(true)]
    public enum APIDEVICE_TASK : ushort
    {
        /// <summary>
        /// Zero is both the default value of the enum and this member, so an uninitialised
        /// APIDEVICE_TASK reads as APIDEVICE_IDLE.
        /// </summary>
        APIDEVICE_IDLE = 0x0000,
        APIDEVICE_CONNECT = 0x0001,
        APIDEVICE_DISCONNECT = 0x0002,
        APIDEVICE_HOME = 0x0003,
        APIDEVICE_JOGBY = 0x0004,
        APIDEVICE_JOGTO = 0x0005,
        APIDEVICE_POINTTO = 0x0006,
        APIDEVICE_SPIRAL_SEARCH = 0x0007,
        APIDEVICE_ADM_SEARCH = 0x0008,
        APIDEVICE_TARGET_SEARCH = 0x0009,
        APIDEVICE_ACC_SEARCH = 0x000A, //!< acc task if cmm becomes verified
        APIDEVICE_VIRTUAL_LEVEL = 0x000B,
        APIDEVICE_NESTREADING = 0x000C /*!<	Nest Reading measurement - available without Vision License */,
        APIDEVICE_ADMBEAMOFFSET = 0x000D, /*!<	ADM Beam Offset measurement - available without Vision License*/
        APIDEVICE_REMOTEHOME = 0x000E /*!<	Remote Home command*/,
        APIDEVICE_BKSIGHT_OPERATION = 0x000F /*!<iBlade Operating mode */,
        APIDEVICE_BKSIGHT_CHECKING = 0x0010 /*!<iBlade Checking mode */,
        APIDEVICE_QVC = 0x0011,
        /// <summary>
        /// These switch codes sit beside the SwitchToIdle, SwitchToPosition and SwitchToTrack
        /// imports, but the wrapper returns task values only as int, with no cast to this enum.
        /// </summary>
        APIDEVICE_SWITCH_IDLE = 0x0012,
        APIDEVICE_SWITCH_POSITION = 0x0013,
        APIDEVICE_SWITCH_TRACK = 0x0014,
        APIDEVICE_SWITCH_TRACK_TUNE = 0x0015,
        APIDEVICE_POWER_ENABLE = 0x0016,
        APIDEVICE_POWER_DISABLE = 0x0017,
        APIDEVICE_INDEX_SEARCH = 0x0018, /*!<	STS Index Point task*/
        APIDEVICE_STS_INDEX = 0x0019, /*!<	STS Index Point task*/
        APIDEVICE_STS_JOGBY = 0x001A,
        APIDEVICE_STS_JOGTO = 0x001B,
        APIDEVICE_IP_SINGLEMEAS = 0x001C,/*!<	iProbe Single Meas*/
        APIDEVICE_IP_OFFSETCAL = 0x001D, /*!<	iProbe Offset Cal*/
        APIDEVICE_IP_GLBMODEL = 0x001E, /*!<	iProbe Global model*/
        APIDEVICE_IS_SCAN = 0x001F,
        APIDEVICE_IP_SCAN = 0x0020,
        APIDEVICE_HOLD_POSITION = 0x0021, /*!<	To maintain the last commanded azimuth and elevation, but disable the closed loop control. If the Tracker moves off
                                             position, it will not move back to the position.  Holdposition is used when the Home position is below the axis of rotation.  */
        APIDEVICE_IP_INSPECT = 0x0022,
        APIDEVICE_JOG_SEARCH = 0x0023,/*!<	Move the Tracker axes if an infinite search pattern is used based on joystick input.*/
        APIDEVICE_EXTERNAL_TRIGGER = 0x0024,/*!<	To allow external trigger via the PBD port */
        APIDEVICE_WIRELESS_LOOPBACK = 0x0025,/*!<	For wireless loopback */
        APIDEVICE_DISABLE_WIRELESS_LOOPBACK = 0x0026, /*!<	To disable wireless loopback */
        APIDEVICE_SWITCH_PRELOAD = 0x0027,
        APIDEVICE_INNOVO_DATA = 0x0028,
        /// <summary>
        /// The highest value, 0x0029. A new member needs a code above it so that no existing value
        /// shifts.
        /// </summary>
        APIDEVICE_GENERIC = 0x0029
    }

    #endregion
}
