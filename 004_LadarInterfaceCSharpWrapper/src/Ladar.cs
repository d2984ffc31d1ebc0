/*
 * Wraps a native ladar device library behind LadarInterface: each native export is bound with
 * P/Invoke, and each interface call is forwarded to it with this instance's device index appended.
 * A Ladar is tied to one slot index fixed at construction. ConnectDevice initializes and connects
 * that slot, DisconnectDevice disconnects and destroys it, and the finalizer destroys it if no
 * disconnect has run since the last connect. Most methods are one-line pass-throughs that return
 * the native status code unchanged, and zero is treated as success wherever the code checks a
 * status. A few methods do more: they size buffers with a null first call before fetching data,
 * unpack a packed RGB buffer into Pixel structs, or copy native scan lines into managed arrays
 * before handing them to the caller's scan callback.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.IO;
using System.Text;

namespace LadarInterfaceCSharpWrapper
{
    public class Ladar : LadarInterface
    {
        /// <summary>
        /// Every import below except SetDllDirectory binds to this file name, which is resolved
        /// when the first such call runs. A directory set through SetDllDirectory therefore affects
        /// the lookup only if it is set before any device call, including the finalizer's Destroy.
        /// </summary>
        private const string DLLFileName = "liblddeviceexports.dll";

        //@@PREFAST_DISABLE(*DLLIMPORT*, "NativeDllInterface")
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool SetDllDirectory(string lpPathName);

        /// <summary>
        /// Releases one slot's native resources. Both DisconnectDevice and the finalizer call it,
        /// and m_SlotReleased stops the finalizer from repeating it after a disconnect.
        /// </summary>
        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int Destroy(int device_index);

        /// <summary>
        /// Prepares a slot before connecting from the dependency folder, the parameter-file path
        /// and the slot index; the wrapper's ConnectDevice calls it first every time.
        /// </summary>
        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int Initialize(string dll_directory, string prm_files_path, int device_index);

        /// <summary>
        /// The managed name ConnectDevice maps to the export ConnectDeviceWrapped. The callback and
        /// caller pointer reach the native side together with the address and slot.
        /// </summary>
        [DllImport(DLLFileName, EntryPoint = "ConnectDeviceWrapped", CallingConvention = CallingConvention.Cdecl)]
        static extern int ConnectDevice(TaskUpdateCallBack callBack, IntPtr caller, string ip, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int DisconnectDevice(int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int IsDeviceConnected(int device_index);
        
        /// <summary>
        /// The delegate goes straight to native code. Unlike the scan callback, this class keeps no
        /// reference to it, so keeping it reachable is left to the caller.
        /// </summary>
        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int SetRealTimeDataCallback(LadarRealTimeDataDelegate del, IntPtr caller, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int GetRealTimeData(ref RealTimeData val, int device_index);

        /// <summary>
        /// Second overload of GetRealTimeData, bound to the GetRealTimeDataInternal export. C#
        /// overload resolution picks it when the argument is a RealTimeDataInternal.
        /// </summary>
        [DllImport(DLLFileName, EntryPoint = "GetRealTimeDataInternal", CallingConvention = CallingConvention.Cdecl)]
        static extern int GetRealTimeData(ref RealTimeDataInternal val, int device_index);


        /// <summary>
        /// Settings go by value and the path as a pointer to its first element. size travels
        /// separately and is not checked here against path.Length. The delegate is the marshalled
        /// kind, whose line carries a raw pointer that ScanLineCallback unpacks.
        /// </summary>
        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int StartScan(ScanSettings settings, [MarshalAs(UnmanagedType.LPArray)]ScanPathPoint[] path, Int32 size, LadarScanMarshalledDataDelegate del, IntPtr caller, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int StopScan(int device_index);

        /// <summary>
        /// The planar and spiral generators take their parameter struct by ref, so any fields the
        /// native side writes back are visible to the caller afterwards.
        /// </summary>
        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int GeneratePlanarPath(ref ScanParams2dTriangle parameters, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int GenerateSpiralPath(ref ScanParamsSphere parameters, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int GeneratePlanarPathForCircle(ref ScanParamsCircleCSharp parameters, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int GeneratePlanarPathForRectangle(ref ScanParamsRectangleCSharp parameters, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int GeneratePlanarPathForSlot(ref ScanParamsSlotCSharp parameters, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int GeneratePlanarPathForCylinder(ref ScanParamsCylinderCSharp parameters, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int GeneratePlanarPathForFlushAndGap(ref ScanParamsFlushAndGapCSharp parameters, int device_index);

        /// <summary>
        /// The [In, Out] arrays are marshaled in both directions, so native changes to the
        /// tessellation points or face indices are copied back. Their counts are passed as separate
        /// arguments.
        /// </summary>
        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int GeneratePlanarPathForContour([In, Out] Vector3[] tesslation_points, uint num_tessaltion_points, [In, Out] int[] triangle_face_list, uint num_triangle_face_list, ref ScanParamsContourDetailsCSharp parameters, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int JogTo(float az, float el, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int JogBy(float az, float el, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int OpenIxtevioControlWindow(int device_index);


        /// <summary>
        /// Fills path and updates size through ref. Unlike the offline variant further down, the
        /// wrapper makes no sizing pass for it.
        /// </summary>
        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int GetGeneratedPath([In, Out] ScanPathPoint[] path, ref Int32 size, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int SearchFocus(int device_index);

        /// <summary>
        /// Writes the message text into the StringBuilder's buffer and returns no status, so the
        /// caller must give the builder enough capacity beforehand.
        /// </summary>
        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern void GetErrorMessage(int error_code, StringBuilder error_string, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern void CollectHardwareDiagnosticData(bool start, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int DriveLinearMotor(float encoder_value, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int SwitchModeToIdle(int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int SwitchModeToServo(int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int PowerEnableDisable(bool enable_or_disble, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int Home(bool goto_previous_position, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int SwitchDigitizerOperationMode(int operation_mode, float distance, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int StartToolballScan(ScanParamsToolBall parameters, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int GetToolballPointClouds([In, Out] Vector3[] point_clouds, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int ControlFlashLight(bool switch_on, int device_index);

        /// <summary>
        /// The three data-log switches return nothing, so the wrapper has no status to pass back;
        /// frequency is forwarded as given.
        /// </summary>
        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern void SetDigitizerDataLog(bool start, float frequency, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern void SetHardwareDataLog(bool start, float frequency, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern void SetGimbalDataLog(bool start, float frequency, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int SetPoint(Vector3 point, uint averaging_time, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int PointTo3d(Vector3 point, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern void CollectOfflineData(bool start, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int SetPIDControlParameters(float kp, float ki, float kd, float anti_windup, int motor_id, int device_index);

        /// <summary>
        /// All four gains come back through out parameters for the motor selected by motor_id.
        /// </summary>
        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int GetPIDControlParameters(out float kp, out float ki, out float kd, out float anti_windup, int motor_id, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int GetMeasuredPoint(ref Vector3 point, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int GetScanDataPoints(ref ScanLine point, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int SetCameraExposure(float exposure, int device_index);


        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int GetWeatherStationData(ref WeatherStationData data, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int SetScanningSpeed(float speed, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int VirtualLevel(int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int GetVirtualLevelFrame(float[] matrix, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int SetVirtualLevelFrame(float[] matrix, int device_index);

        /// <summary>
        /// First half of the snapshot read: reports the image dimensions so that GetSnapshotImage
        /// can size the buffer it passes to CopySnapshotImage.
        /// </summary>
        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int GetSnapshotImageAndReturnSize(out uint width, out uint height, int device_index);

        /// <summary>
        /// [Out] marks the byte buffer for copy-back only. bytes_written lets GetSnapshotImage
        /// confirm that the whole buffer was filled.
        /// </summary>
        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int CopySnapshotImage([Out] byte[] buf_out, uint buf_size_in_bytes, out uint bytes_written, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int SetLadarGuiSettings(ref LadarGuiSettings settings, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int GetLadarGuiSettings(out LadarGuiSettings settings, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int GetDeviceInformation(out DeviceInformation device_info, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int GetDeviceInformationInternal(out DeviceInformationInternal device_info, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int GetDeviceDistanceLimits(out float min_distance, out float max_distance, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int GetSdkVersionNumber(StringBuilder version_number, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int SetWeatherStationData(float air_temperature, float air_pressure, float humidity, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int SetToolballScanDataCallback(ToolballScanDataCallback callback_fn, System.IntPtr callback_param, int device_index);

        /// <summary>
        /// The wrapper calls this twice: once with a null array so that size holds the count, then
        /// with an array of that length.
        /// </summary>
        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int GetFilteredScanDataPoints([In, Out] ScanPoint[] scan_points, ref int size, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int RestorePositionFromPark(int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int GetPoint(uint averaging_time, int device_index);

        /// <summary>
        /// The points array goes with an explicit count. The callback and its parameter go straight
        /// to native code with no reference kept here.
        /// </summary>
        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int StartBatchSinglePointMeasurement(Vector3[] points, uint points_size, BatchSinglePointMeasurementCallback callback_function, IntPtr callback_param, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int FlipFrontSightBackSight(int device_index);

        /// <summary>
        /// The native bool is one byte wide, so the return is marshaled as I1 instead of the
        /// default four-byte Win32 BOOL.
        /// </summary>
        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool IsLevelSensorPresent(int device_index);

        /// <summary>
        /// Used in two passes as well: a null image asks only for width and height, then a second
        /// call fills an RGB buffer sized from them.
        /// </summary>
        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int GetVideoStreamImage(byte[] image, out uint width, out uint height, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int StartQvcCalibrationProcedure(bool ignore_warmpup, int device_index);

        /// <summary>
        /// position is a plain int here; the interface method narrows the QvcPositions enum to byte
        /// before it reaches this parameter.
        /// </summary>
        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int PerformQvcMeasurement(int position, Vector3 toolball_location, float toolball_radius, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int CalculateQvcParameters(int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int FinishQvcCalibrationProcedure(int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool IsQvcDataCollectionCompleted(int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int SaveQvcHtmlReport(string file_directory, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int PerformFullQvcCalibration(bool ignore_warmup, Vector3[] toolball_location, uint toolball_location_size, float toolball_radius, bool generate_report, string report_file_directory, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int PerformCalibrationBasedOnScaleBar(ScaleBarEndpoints[] scalebar, int scalebar_size, bool ignore_warmup, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int AbortCurrentRunningTask(int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int FrontSightBackSightVerification(float toolball_radius, int device_index);

        /// <summary>
        /// is_within_tolerance comes back as a one-byte bool.
        /// </summary>
        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int GetFrontSightBackSightVerificationResults(out float diff_az, out float diff_el, [MarshalAs(UnmanagedType.I1)] out bool is_within_tolerance, int device_index);

        /// <summary>
        /// The offline generators and GetGeneratedPathOffline take no device index and receive
        /// their parameters by value. The wrapper runs one generator, then calls
        /// GetGeneratedPathOffline twice to size and fetch the result.
        /// </summary>
        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int GeneratePlanarPathOfflineForCircle(ScanParamsCircleCSharp parameters, bool is_gimble_fronsight);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int GeneratePlanarPathOfflineForRectangle(ScanParamsRectangleCSharp parameters, bool is_gimbal_frontface);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int GeneratePlanarPathOfflineForSlot(ScanParamsSlotCSharp parameters, bool is_gimbal_frontface);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int GeneratePlanarPathOfflineForCylinder(ScanParamsCylinderCSharp parameters, bool is_gimbal_frontface);

        /// <summary>
        /// The wrapper first passes null with path_size at zero and reads the size back, then
        /// passes an array of that length.
        /// </summary>
        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int GetGeneratedPathOffline([In, Out] ScanPathPoint[] path, ref UInt32 path_size);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int StartDigitizerDiagnosticDataTransmission(int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int StopDigitizerDiagnosticDataTransmission(int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int PerformVerificationBasedOnScaleBar(ScaleBarEndpoints scaleBar, int device_index);

        /// <summary>
        /// Unlike GetFrontSightBackSightVerificationResults, this out bool has no MarshalAs
        /// attribute, so the default four-byte BOOL marshaling applies.
        /// </summary>
        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int GetScaleBarVerificationResults(out float measured_length, out float measurement_error, out float tolerance, out bool is_within_tolerance, int device_index);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int DumpRejectionAnalysis(string base_path, int device_index);

        //@@PREFAST_ENABLE

        private LadarScanDataDelegate scan_callback_member;
        /// <summary>
        /// Together with scan_callback_member, holds the caller's delegate and context from the
        /// last StartScan. ScanLineCallback reads both on every line, so a new StartScan redirects
        /// all later lines.
        /// </summary>
        private IntPtr scan_callback_parameter;
        /// <summary>
        /// The marshalled delegate handed to native StartScan. Holding it in a field keeps it
        /// reachable for as long as this Ladar is, since the native side receives only a function
        /// pointer.
        /// </summary>
        private LadarScanMarshalledDataDelegate newdel;

        /// <summary>
        /// Slot index passed to every per-device native call. The constructor always overwrites the
        /// initial -1.
        /// </summary>
        private int m_DeviceIndex = -1;

        /// <summary>
        /// Set once DisconnectDevice has destroyed the slot, and cleared again on connect, so the
        /// finalizer does not destroy a slot this instance no longer holds.
        /// </summary>
        private bool m_SlotReleased = false;

        /// <summary>
        /// device_index selects the native slot. Two instances given the same index pass the same
        /// slot to every native call, including Destroy.
        /// </summary>
        public Ladar(int device_index = 0)
        {
            try
            {
                m_DeviceIndex = device_index;
            }
            catch (System.Exception error)
            {
                MessageBox.Show(error.Message);
            }
        }

        /// <summary>
        /// Runs on the finalizer thread when the object is collected. It destroys the slot unless
        /// DisconnectDevice has run since the last connect. An instance that never connected still
        /// calls Destroy for its index.
        /// </summary>
        ~Ladar()
        {
            if (!m_SlotReleased)
            {
                Destroy(m_DeviceIndex);
            }
        }
        /// <summary>
        /// Initialize has to run before the native connect. Clearing m_SlotReleased first makes the
        /// finalizer responsible for the slot again. Initialize's status is not returned, so the
        /// result comes from the connect call alone.
        /// </summary>
        int LadarInterface.ConnectDevice(TaskUpdateCallBack callBack, IntPtr caller, string prm_files_path, string ip_address, string dll_directory)
        {
            m_SlotReleased = false;
            Initialize(dll_directory, prm_files_path, m_DeviceIndex);
            return ConnectDevice(callBack, caller, ip_address, m_DeviceIndex);
        }

        /// <summary>
        /// Disconnects, then destroys the slot and marks it released so the finalizer skips it. The
        /// native status codes are discarded and 0 is returned in every case.
        /// </summary>
        int LadarInterface.DisconnectDevice()
        {
            DisconnectDevice(m_DeviceIndex);
            Destroy(m_DeviceIndex);
            m_SlotReleased = true;
            return 0;
        }

        int LadarInterface.IsDeviceConnected()
        {
            return IsDeviceConnected(m_DeviceIndex);
        }

        /// <summary>
        /// del and caller go straight to the native side; this class keeps no reference to the
        /// delegate.
        /// </summary>
        int LadarInterface.SetRealTimeDataCallback(LadarRealTimeDataDelegate del, IntPtr caller)
        {
            return SetRealTimeDataCallback(del, caller, m_DeviceIndex);
        }

        int LadarInterface.GeneratePlanarPath(ref ScanParams2dTriangle parameters)
        {
            return GeneratePlanarPath(ref parameters, m_DeviceIndex);
        }

        int LadarInterface.GenerateSpiralPath(ref ScanParamsSphere parameters)
        {
            return GenerateSpiralPath(ref parameters, m_DeviceIndex);
        }

        int LadarInterface.GeneratePlanarPathForCircle(ref ScanParamsCircleCSharp parameters)
        {
            return GeneratePlanarPathForCircle(ref parameters, m_DeviceIndex);
        }

        int LadarInterface.GeneratePlanarPathForRectangle(ref ScanParamsRectangleCSharp parameters)
        {
            return GeneratePlanarPathForRectangle(ref parameters, m_DeviceIndex);
        }

        int LadarInterface.GeneratePlanarPathForSlot(ref ScanParamsSlotCSharp parameters)
        {
            return GeneratePlanarPathForSlot(ref parameters, m_DeviceIndex);
        }

        int LadarInterface.GeneratePlanarPathForCylinder(ref ScanParamsCylinderCSharp parameters)
        {
            return GeneratePlanarPathForCylinder(ref parameters, m_DeviceIndex);
        }

        int LadarInterface.GeneratePlanarPathForFlushAndGap(ref ScanParamsFlushAndGapCSharp parameters)
        {
            return GeneratePlanarPathForFlushAndGap(ref parameters, m_DeviceIndex);
        }

        int LadarInterface.GeneratePlanarPathForContour([In, Out] Vector3[] tesslation_points, uint num_tessaltion_points, [In, Out] int[] triangle_face_list, uint num_triangle_face_list, ref ScanParamsContourDetailsCSharp parameters)
        {
            return GeneratePlanarPathForContour(tesslation_points, num_tessaltion_points, triangle_face_list, num_triangle_face_list, ref parameters, m_DeviceIndex);
        }

        int LadarInterface.GetRealTimeData(ref RealTimeData val)
        {
            return GetRealTimeData(ref val, m_DeviceIndex);
        }

        /// <summary>
        /// Same interface name as the method above; the argument type decides which native export,
        /// GetRealTimeData or GetRealTimeDataInternal, is called.
        /// </summary>
        int LadarInterface.GetRealTimeData(ref RealTimeDataInternal val)
        {
            return GetRealTimeData(ref val, m_DeviceIndex);
        }

        /// <summary>
        /// Stores the caller's delegate and context, then gives native StartScan this instance's
        /// ScanLineCallback in their place. The native caller pointer is zero, so the context
        /// reaches the caller only through scan_callback_parameter.
        /// </summary>
        int LadarInterface.StartScan(ScanSettings settings, ScanPathPoint[] path, int size, LadarScanDataDelegate del, IntPtr caller)
        {
            scan_callback_member = del;
            scan_callback_parameter = caller;

            if (newdel != null)
            {
                newdel = null;
            }
            // A fresh delegate is created on each StartScan and replaces the previous one in
            // newdel.
            newdel = ScanLineCallback;

            return StartScan(settings, path, size, newdel, (IntPtr)0, m_DeviceIndex);
        }

        int LadarInterface.StopScan()
        {
            return StopScan(m_DeviceIndex);
        }

        int LadarInterface.JogTo(float az, float el)
        {
            return JogTo(az, el, m_DeviceIndex);
        }

        int LadarInterface.JogBy(float az, float el)
        {
            return JogBy(az, el, m_DeviceIndex);
        }

        int LadarInterface.SearchFocus()
        {
            return SearchFocus(m_DeviceIndex);
        }

        int LadarInterface.OpenIxtevioControlWindow()
        {
            return OpenIxtevioControlWindow(m_DeviceIndex);
        }

        /// <summary>
        /// The caller supplies the array and its capacity in size; no sizing pass is made here.
        /// </summary>
        int LadarInterface.GetGeneratedPath(ScanPathPoint[] path, ref Int32 size)
        {
            return GetGeneratedPath(path, ref size, m_DeviceIndex);
        }

        /// <summary>
        /// error_string must already have room for the message, because the native side writes into
        /// its buffer.
        /// </summary>
        void LadarInterface.GetErrorMessage(int error_code, StringBuilder error_string)
        {
            GetErrorMessage(error_code, error_string, m_DeviceIndex);
        }

        void LadarInterface.CollectHardwareDiagnosticData(bool start)
        {
            CollectHardwareDiagnosticData(start, m_DeviceIndex);
        }

        int LadarInterface.DriveLinearMotor(float encoder_value)
        {
            return DriveLinearMotor(encoder_value, m_DeviceIndex);
        }

        int LadarInterface.SwitchModeToIdle()
        {
            return SwitchModeToIdle(m_DeviceIndex);
        }

        int LadarInterface.SwitchModeToServo()
        {
            return SwitchModeToServo(m_DeviceIndex);
        }

        int LadarInterface.PowerEnableDisable(bool enable_or_disble)
        {
            return PowerEnableDisable(enable_or_disble, m_DeviceIndex);
        }

        int LadarInterface.Home(bool goto_previous_position)
        {
            return Home(goto_previous_position, m_DeviceIndex);
        }

        int LadarInterface.SwitchDigitizerOperationMode(int mode, float distance)
        {
            return SwitchDigitizerOperationMode(mode, distance, m_DeviceIndex);
        }

        int LadarInterface.StartToolballScan(ScanParamsToolBall parameters)
        {
            // The parameters struct goes by value, so nothing the native side writes into it
            // reaches the caller.
            return StartToolballScan(parameters, m_DeviceIndex);
        }

        int LadarInterface.GetToolballPointClouds([In, Out] Vector3[] point_clouds)
        {
            // No length travels with point_clouds, so the caller must allocate it before the call.
            return GetToolballPointClouds(point_clouds, m_DeviceIndex);
        }

        int LadarInterface.ControlFlashLight(bool switch_on)
        {
            return ControlFlashLight(switch_on, m_DeviceIndex);
        }

        void LadarInterface.SetDigitizerDataLog(bool start, float frequency)
        {
            SetDigitizerDataLog(start, frequency, m_DeviceIndex);
        }

        void LadarInterface.SetHardwareDataLog(bool start, float frequency)
        {
            SetHardwareDataLog(start, frequency, m_DeviceIndex);
        }

        void LadarInterface.SetGimbalDataLog(bool start, float frequency)
        {
            SetGimbalDataLog(start, frequency, m_DeviceIndex);
        }

        int LadarInterface.SetPoint(Vector3 point, uint averaging_time)
        {
            return SetPoint(point, averaging_time, m_DeviceIndex);
        }

        void LadarInterface.CollectOfflineData(bool start)
        {
            CollectOfflineData(start, m_DeviceIndex);
        }

        int LadarInterface.SetPIDControlParameters(float kp, float ki, float kd, float anti_windup, int motor_id)
        {
            return SetPIDControlParameters(kp, ki, kd, anti_windup, motor_id, m_DeviceIndex);
        }

        int LadarInterface.GetPIDControlParameters(out float kp, out float ki, out float kd, out float anti_windup, int motor_id)
        {
            return GetPIDControlParameters(out kp, out ki, out kd, out anti_windup, motor_id, m_DeviceIndex);
        }

        /// <summary>
        /// Forwards to kernel32 SetDllDirectory, which changes the search directory for later
        /// library loads in this process. The Boolean result is not returned to the caller.
        /// </summary>
        void LadarInterface.SetDllDirectory(string lpPathName)
        {
            try
            {
                SetDllDirectory(lpPathName);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        int LadarInterface.GetMeasuredPoint(ref Vector3 measure_points)
        {
            return GetMeasuredPoint(ref measure_points, m_DeviceIndex);
        }

        int LadarInterface.GetScanDataPoints(ref ScanLine point)
        {
            return GetScanDataPoints(ref point, m_DeviceIndex);
        }

        int LadarInterface.SetCameraExposure(float exposure)
        {
            return SetCameraExposure(exposure, m_DeviceIndex);
        }

        int LadarInterface.GetWeatherStationData(ref WeatherStationData data)
        {
            return GetWeatherStationData(ref data, m_DeviceIndex);
        }

        int LadarInterface.SetScanningSpeed(float speed)
        {
            return SetScanningSpeed(speed, m_DeviceIndex);
        }

        int LadarInterface.VirtualLevel()
        {
            return VirtualLevel(m_DeviceIndex);
        }

        /// <summary>
        /// matrix is passed as a plain float array with no count, so the caller allocates it.
        /// </summary>
        int LadarInterface.GetVirtualLevelFrame(float[] matrix)
        {
            return GetVirtualLevelFrame(matrix, m_DeviceIndex);
        }

        int LadarInterface.SetVirtualLevelFrame(float[] matrix)
        {
            return SetVirtualLevelFrame(matrix, m_DeviceIndex);
        }

        /// <summary>
        /// Reads the snapshot in two calls: dimensions first, then a packed RGB buffer of three
        /// bytes per pixel, which is unpacked into img.pixels in row-major order. img is left
        /// untouched if any step fails.
        /// </summary>
        int LadarInterface.GetSnapshotImage(ref SnapshotImage img)
        {
            uint width;
            uint height;

            int error_code = GetSnapshotImageAndReturnSize(out width, out height, m_DeviceIndex);
            if (error_code != 0)
            {
                return error_code;
            }

            // The dimensions are unsigned, so the pixel and byte counts are computed in uint. A 4
            // x 2 image gives 8 pixels and a 24-byte buffer.
            uint num_of_pixels = width * height;

            byte[] rgbBuffer = new byte[num_of_pixels * 3];
            uint bytesCopied;
            error_code = CopySnapshotImage(rgbBuffer, (uint)rgbBuffer.Count(), out bytesCopied, m_DeviceIndex);
            if (error_code != 0)
            {
                return error_code;
            }

            // A short copy is rejected with -2 before img is modified, so the caller never
            // receives a partly filled image.
            if (bytesCopied != rgbBuffer.Count())
            {
                return -2;
            }

            img.width = (int)width;
            img.height = (int)height;
            img.pixels = new Pixel[num_of_pixels];

            // current_index moves three bytes per pixel while the pixel index is row * width +
            // col. In the 4 x 2 example, row 1 col 2 is pixel 6 and reads bytes 18, 19 and 20.
            int current_index = 0;
            for (int current_row = 0; current_row < height; ++current_row)
            {
                // Read the current row

                for (int current_col = 0; current_col < width; ++current_col)
                {
                    // Read the current col

                    img.pixels[(current_row * width) + current_col].r = rgbBuffer[current_index];     // R
                    img.pixels[(current_row * width) + current_col].g = rgbBuffer[current_index + 1]; // G
                    img.pixels[(current_row * width) + current_col].b = rgbBuffer[current_index + 2]; // B

                    current_index += 3;
                }
            }

            return 0;
        }

        int LadarInterface.PointTo3d(Vector3 point)
        {
            return PointTo3d(point, m_DeviceIndex);
        }

        int LadarInterface.GetLadarGuiSettings(out LadarGuiSettings settings)
        {
            return GetLadarGuiSettings(out settings, m_DeviceIndex);
        }

        int LadarInterface.SetLadarGuiSettings(ref LadarGuiSettings settings)
        {
            return SetLadarGuiSettings(ref settings, m_DeviceIndex);
        }

        int LadarInterface.GetDeviceInformation(out DeviceInformation device_info)
        {
            return GetDeviceInformation(out device_info, m_DeviceIndex);
        }

        int LadarInterface.GetDeviceInformationInternal(out DeviceInformationInternal device_info)
        {
            return GetDeviceInformationInternal(out device_info, m_DeviceIndex);
        }


        int LadarInterface.GetDeviceDistanceLimits(out float min_distance, out float max_distance)
        {
            return GetDeviceDistanceLimits(out min_distance, out max_distance, m_DeviceIndex);
        }

        /// <summary>
        /// Writes into the caller's StringBuilder, which must already be large enough. The native
        /// status is dropped and nothing is returned.
        /// </summary>
        void LadarInterface.GetSdkVersionNumber(StringBuilder version_number)
        {
            GetSdkVersionNumber(version_number, m_DeviceIndex);
        }

        int LadarInterface.SetWeatherStationData(float air_temperature, float air_pressure, float humidity)
        {
            return SetWeatherStationData(air_temperature, air_pressure, humidity, m_DeviceIndex);
        }

        /// <summary>
        /// callback_fn and callback_param go to native code directly; this class keeps no reference
        /// to the delegate.
        /// </summary>
        int LadarInterface.SetToolballScanDataCallback(ToolballScanDataCallback callback_fn, IntPtr callback_param)
        {
            return SetToolballScanDataCallback(callback_fn, callback_param, m_DeviceIndex);
        }

        /// <summary>
        /// Two-pass read: the first call passes null so that size holds the point count, then an
        /// array of exactly that length is allocated and filled. If the first call fails,
        /// scan_points keeps the array the caller passed in. A count of zero yields an empty array.
        /// </summary>
        int LadarInterface.GetFilteredScanDataPoints(ref ScanPoint[] scan_points, ref int size)
        {
            int error_code = GetFilteredScanDataPoints(null, ref size, m_DeviceIndex);

            if (error_code == 0)
            {
                scan_points = new ScanPoint[size];

                // size is passed by ref again, so the caller sees the count reported by this
                // second call.
                error_code = GetFilteredScanDataPoints(scan_points, ref size, m_DeviceIndex);
            }

            return error_code;
        }

        int LadarInterface.RestorePositionFromPark()
        {
            return RestorePositionFromPark(m_DeviceIndex);
        }

        int LadarInterface.GetPoint(uint averaging_time)
        {
            return GetPoint(averaging_time, m_DeviceIndex);
        }

        /// <summary>
        /// points_size is forwarded as given, not derived from points.Length.
        /// </summary>
        int LadarInterface.StartBatchSinglePointMeasurement(Vector3[] points, uint points_size, BatchSinglePointMeasurementCallback callback_function, IntPtr callback_param)
        {
            return StartBatchSinglePointMeasurement(points, points_size, callback_function, callback_param, m_DeviceIndex);
        }

        int LadarInterface.FlipFrontSightBackSight()
        {
            return FlipFrontSightBackSight(m_DeviceIndex);
        }

        bool LadarInterface.IsLevelSensorPresent()
        {
            return IsLevelSensorPresent(m_DeviceIndex);
        }

        /// <summary>
        /// Asks for the dimensions with a null buffer, then allocates width * height * 3 bytes and
        /// fills them; 640 x 480, for example, gives 921,600 bytes. If the first call fails, image
        /// is a one-byte array rather than null.
        /// </summary>
        int LadarInterface.GetVideoStreamImage(out byte[] image, out uint width, out uint height)
        {
            int error = GetVideoStreamImage(null, out width, out height, m_DeviceIndex);

            if (error != 0)
            {
                image = new byte[1];
                return error;
            }

            image = new byte[width * height * 3];
            // width and height are overwritten by this second call as well.
            error = GetVideoStreamImage(image, out width, out height, m_DeviceIndex);

            return error;
        }

        int LadarInterface.StartQvcCalibrationProcedure(bool ignore_warmup)
        {
            return StartQvcCalibrationProcedure(ignore_warmup, m_DeviceIndex);
        }


        /// <summary>
        /// The enum is cast to byte and then widened to int, so only its low eight bits reach the
        /// native call.
        /// </summary>
        int LadarInterface.PerformQvcMeasurement(QvcPositions position, Vector3 toolball_location, float toolball_radius)
        {
            return PerformQvcMeasurement((byte)position, toolball_location, toolball_radius, m_DeviceIndex);
        }

        int LadarInterface.CalculateQvcParameters()
        {
            return CalculateQvcParameters(m_DeviceIndex);
        }

        bool LadarInterface.IsQvcDataCollectionCompleted()
        {
            return IsQvcDataCollectionCompleted(m_DeviceIndex);
        }

        int LadarInterface.SaveQvcHtmlReport(string file_directory)
        {
            return SaveQvcHtmlReport(file_directory, m_DeviceIndex);
        }

        int LadarInterface.FinishQvcCalibrationProcedure()
        {
            return FinishQvcCalibrationProcedure(m_DeviceIndex);
        }

        /// <summary>
        /// toolball_location_size is forwarded as given, and a single toolball_radius is passed for
        /// all locations.
        /// </summary>
        int LadarInterface.PerformFullQvcCalibration(bool ignore_warmup, Vector3[] toolball_location, uint toolball_location_size, float toolball_radius, bool generate_report, string report_file_directory)
        {
            return PerformFullQvcCalibration(ignore_warmup, toolball_location, toolball_location_size, toolball_radius, generate_report, report_file_directory, m_DeviceIndex);
        }

        /// <summary>
        /// scalebar_size is forwarded separately from the array, not taken from its length.
        /// </summary>
        int LadarInterface.PerformCalibrationBasedOnScaleBar(ScaleBarEndpoints[] scalebar, int scalebar_size, bool ignore_warmup)
        {
            return PerformCalibrationBasedOnScaleBar(scalebar, scalebar_size, ignore_warmup, m_DeviceIndex);
        }

        int LadarInterface.PerformVerificationBasedOnScaleBar(ScaleBarEndpoints scalebar)
        {
            return PerformVerificationBasedOnScaleBar(scalebar, m_DeviceIndex);
        }

        int LadarInterface.GetScaleBarVerificationResults(out float measured_length, out float measurement_error, out float tolerance, out bool is_within_tolerance)
        {
            return GetScaleBarVerificationResults(out measured_length, out measurement_error, out tolerance, out is_within_tolerance, m_DeviceIndex);
        }

        int LadarInterface.AbortCurrentRunningTask()
        {
            return AbortCurrentRunningTask(m_DeviceIndex);
        }

        int LadarInterface.FrontSightBackSightVerification(float toolball_radius)
        {
            return FrontSightBackSightVerification(toolball_radius, m_DeviceIndex);
        }

        int LadarInterface.GetFrontSightBackSightVerificationResults(out float diff_az, out float diff_el, out bool is_within_tolerance)
        {
            return GetFrontSightBackSightVerificationResults(out diff_az, out diff_el, out is_within_tolerance, m_DeviceIndex);
        }

        int LadarInterface.StartDigitizerDiagnosticDataTransmission()
        {
            return StartDigitizerDiagnosticDataTransmission(m_DeviceIndex);
        }

        int LadarInterface.StopDigitizerDiagnosticDataTransmission()
        {
            return StopDigitizerDiagnosticDataTransmission(m_DeviceIndex);
        }

        /// <summary>
        /// Three steps: run the offline generator, pass null to GetGeneratedPathOffline to learn
        /// the path length, then allocate and fetch. generated_path is null if either of the first
        /// two steps fails, but stays allocated if only the final fetch fails.
        /// </summary>
        int LadarInterface.GeneratePlanarPathOfflineForCircle(ScanParamsCircleCSharp parameters, bool is_gimble_fronface, out ScanPathPoint[] generated_path)
        {
            int error = GeneratePlanarPathOfflineForCircle(parameters, is_gimble_fronface);

            if (error != 0)
            {
                generated_path = null;
                return error;
            }
            UInt32 path_size = 0;
            error = GetGeneratedPathOffline(null, ref path_size);

            if (error != 0)
            {
                generated_path = null;
                return error;
            }

            generated_path = new ScanPathPoint[path_size];
            error = GetGeneratedPathOffline(generated_path, ref path_size);
            return error;
        }

        /// <summary>
        /// Same three-step sequence and null rules as the circle variant, using the rectangle
        /// generator.
        /// </summary>
        int LadarInterface.GeneratePlanarPathOfflineForRectangle(ScanParamsRectangleCSharp parameters, bool is_gimbal_frontface, out ScanPathPoint[] generated_path)
        {
            int error = GeneratePlanarPathOfflineForRectangle(parameters, is_gimbal_frontface);
            if (error != 0)
            {
                generated_path = null;
                return error;
            }
            UInt32 path_size = 0;
            error = GetGeneratedPathOffline(null, ref path_size);

            if (error != 0)
            {
                generated_path = null;
                return error;
            }

            generated_path = new ScanPathPoint[path_size];
            error = GetGeneratedPathOffline(generated_path, ref path_size);
            return error;
        }

        /// <summary>
        /// Same three-step sequence and null rules as the circle variant, using the slot generator.
        /// </summary>
        int LadarInterface.GeneratePlanarPathOfflineForSlot(ScanParamsSlotCSharp parameters, bool is_gimbal_frontface, out ScanPathPoint[] generated_path)
        {
            int error = GeneratePlanarPathOfflineForSlot(parameters, is_gimbal_frontface);
            if (error != 0)
            {
                generated_path = null;
                return error;
            }
            UInt32 path_size = 0;
            error = GetGeneratedPathOffline(null, ref path_size);

            if (error != 0)
            {
                generated_path = null;
                return error;
            }

            generated_path = new ScanPathPoint[path_size];
            error = GetGeneratedPathOffline(generated_path, ref path_size);
            return error;
        }

        /// <summary>
        /// Same three-step sequence and null rules as the circle variant, using the cylinder
        /// generator.
        /// </summary>
        int LadarInterface.GeneratePlanarPathOfflineForCylinder(ScanParamsCylinderCSharp parameters, bool is_gimbal_frontface, out ScanPathPoint[] generated_path)
        {
            int error = GeneratePlanarPathOfflineForCylinder(parameters, is_gimbal_frontface);
            if (error != 0)
            {
                generated_path = null;
                return error;
            }
            UInt32 path_size = 0;
            error = GetGeneratedPathOffline(null, ref path_size);

            if (error != 0)
            {
                generated_path = null;
                return error;
            }

            generated_path = new ScanPathPoint[path_size];
            error = GetGeneratedPathOffline(generated_path, ref path_size);
            return error;
        }

        /// <summary>
        /// Declared public instead of as an explicit LadarInterface member like the others;
        /// base_path goes to the native dump for this slot.
        /// </summary>
        public int DumpRejectionAnalysis(string base_path)
        {
            return DumpRejectionAnalysis(base_path, m_DeviceIndex);
        }


        /// <summary>
        /// Receives each native scan line, whose points field is a raw pointer to size_of_the_array
        /// packed ScanPoint structs. It copies them into a new managed ScanLine and passes that to
        /// the delegate stored by StartScan, together with the stored context. The native param
        /// argument is not used.
        /// </summary>
        public void ScanLineCallback(ref ScanLineMarshalled line, IntPtr param)
        {
            try
            {


                ScanLine newLine = new ScanLine();
                newLine.size_of_the_array = line.size_of_the_array;
                // The stride between points is the marshaled size of ScanPoint. With a 24-byte
                // struct, for instance, point 3 is read at offset 72.
                int size = Marshal.SizeOf(typeof(ScanPoint));
                newLine.points = new ScanPoint[line.size_of_the_array];
                for (int ii = 0; ii < line.size_of_the_array; ii++)
                {
                    var aPtr = IntPtr.Add(line.points, ii * size);
                    var data = (ScanPoint)Marshal.PtrToStructure(aPtr, typeof(ScanPoint));
                    newLine.points[ii] = data;
                }

                // If no StartScan has stored a delegate, this call throws and control passes to
                // the catch below.
                scan_callback_member(ref newLine, scan_callback_parameter);
            }
            catch (Exception e)
            {
                // Any exception from the copy or from the caller's delegate stops here instead of
                // returning into native code. The message is appended to a text file resolved
                // against the current directory, and that line's data is dropped.
                using (StreamWriter sw = new StreamWriter("CSharpWrapperEception.txt", true))
                {
                    sw.WriteLine("Exception: " + e.Message);
                }
            }
        }
    }
}
