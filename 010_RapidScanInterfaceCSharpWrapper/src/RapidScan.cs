/*
 * Binds functions exported by librsinterface.dll through P/Invoke and exposes them as
 * IRapidScanInterface, along with the structs and callback delegate whose memory layout must match
 * the native side. Each interface method is implemented explicitly and forwards to a private
 * static extern of the same name, in most cases returning the native status unchanged.
 * SetDllDirectory points Windows at the folder holding the library and then calls Initialize, so
 * it comes before the other calls. The finalizer calls Destroy. Point clouds are read in two
 * steps: query the sizes, then pass arrays of those lengths to be filled.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace RapidScanInterfaceCSharpWrapper
{

    /// <summary>
    /// Cdecl lets the library call this as a plain C function pointer. The marshaler hands native
    /// code a thunk for this delegate instance. If the delegate is garbage-collected while native
    /// code still holds that pointer, later callbacks fail, so the caller must keep its own
    /// reference to it.
    /// </summary>
    [UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
    public delegate void TaskUpdateCallBack(ref TaskResult result, IntPtr className);


    /// <summary>
    /// Backed by ushort, so as the first field of TaskResult it takes two bytes; default sequential
    /// layout then pads two more so error_code sits at offset 4.
    /// </summary>
    [ComVisible(true)]
    [Serializable()]
    public enum TaskMode : ushort
    {
        Idle         = 0,
        Reconstruction   = 1
    };
    /// <summary>
    /// Received by reference in TaskUpdateCallBack; fields map to the native struct by position, so
    /// their order and types must stay as they are.
    /// </summary>
    public struct TaskResult
    {
        public TaskMode task;
        public int error_code;
    }

    /// <summary>
    /// Three floats with no padding, 12 bytes, so arrays of this struct are blittable and native
    /// code writes into the caller's array memory directly.
    /// </summary>
    public struct Point3D
    {
        public float x;
        public float y;
        public float z;
    }

    public struct ScanData
    {
        public int number_of_points;

        /// <summary>
        /// ByValArray makes the marshaled struct carry SizeConst Point3D values inline rather than
        /// a pointer; number_of_points is a separate field and does not change that fixed size.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4980736)]
        public Point3D[] points;
    }

    /// <summary>
    /// Passed by value to SetConfigurationParameters and by reference to
    /// GetConfigurationParameters, so fields must keep the native struct's order and types; adding,
    /// removing or reordering one shifts every later offset.
    /// </summary>
    [Serializable]
    public struct ConfigurationParameters
    {
        public int subtract_background;
        public float point_clouds_resolution;
        public int bilateral_edge;
        // Bilateral Filter Parameters
        public int BFWindowSize;
        public float BFSigmaColor;
        public int BFSigmaSpace;
        // Boundary Detection Parameters
        public int subpixel;
        public int edge_detection_threshold;
        public float line_profile_filter_threshold;
        public int min_line_length;
        public int boundary_margin;
        public float line_pixel_diff_threshold;
        public int line_smooth_window_size;
        public int boundary_detection_threshold;
        public int boundary_speckle_noise_size;
        // Boundary Enhancement Parameters
        public int resample;
        // Area of Interest Parameters
        public int manual_aoi;
        public int aoi_start_row;
        public int aoi_end_row;
        // Stereo Match Parameters
        public float edge_ratio;
        public float ratio_threshold;
        // Speckle Detection Parameters
        public int speckle_difference;
        // Exposure times
        public int high_exposure;
        public int low_exposure;

        // Save Images
        public int save_images;
        // LED Intensity
        public int led_exposure;

        // Sphere Distortion Compensation
        public int sphere_compensation;
        public float sphere_scalefactor;

        /// <summary>
        /// Generates a CSV string of parameter values. Does not include spaces after commas.
        /// </summary>
        public override string ToString()
        {
            // Fields are written in declaration order, each followed by a comma, so the result
            // ends with a trailing comma: subtract_background 1 and point_clouds_resolution 0.5
            // begin the string as "1,0.5,". Interpolation formats floats with the current culture,
            // so under a culture whose decimal separator is a comma, each float value itself
            // contains a comma.
            StringBuilder b = new StringBuilder();
            b.Append($"{subtract_background},");
            b.Append($"{point_clouds_resolution},");
            b.Append($"{bilateral_edge},");
            b.Append($"{BFWindowSize},");
            b.Append($"{BFSigmaColor},");
            b.Append($"{BFSigmaSpace},");
            b.Append($"{subpixel},");
            b.Append($"{edge_detection_threshold},");
            b.Append($"{line_profile_filter_threshold},");
            b.Append($"{min_line_length},");
            b.Append($"{boundary_margin},");
            b.Append($"{line_pixel_diff_threshold},");
            b.Append($"{line_smooth_window_size},");
            b.Append($"{boundary_detection_threshold},");
            b.Append($"{boundary_speckle_noise_size},");
            b.Append($"{resample},");
            b.Append($"{manual_aoi},");
            b.Append($"{aoi_start_row},");
            b.Append($"{aoi_end_row},");
            b.Append($"{edge_ratio},");
            b.Append($"{ratio_threshold},");
            b.Append($"{speckle_difference},");
            b.Append($"{high_exposure},");
            b.Append($"{low_exposure},");
            b.Append($"{save_images},");
            b.Append($"{led_exposure},");
            b.Append($"{sphere_compensation},");
            b.Append($"{sphere_scalefactor},");

            return b.ToString();
        }
    }

    /// <summary>
    /// Values of CameraInfo.temperature_status.
    /// </summary>
    public enum TemperatureStatus
    {
        /// <summary>
        /// CameraInfo stores temperature_status as a plain int, so cast it to this enum to compare
        /// against these values.
        /// </summary>
        Ok = 0,
        Critical = 1,
        Error = 2
    };

    [Serializable]
    public struct CameraInfo
    {
        /// <summary>
        /// A bool field is marshaled by default as a 4-byte Win32 BOOL, unlike the
        /// IsDeviceConnected return value, which is marked I1 as a single byte.
        /// </summary>
        public bool valid;
        public int fw_version_major;
        public int fw_version_minor;
        public int temperature_status;
        public int frame_count;
        public int serial_number;
        public double temperature_degree_celcius;

        /// <summary>
        /// Generates a CSV string of camera info values. Does not include spaces after commas.
        /// </summary>
        public override string ToString()
        {
            // Booleans appear as True or False and the double uses current-culture formatting;
            // like ConfigurationParameters, the result ends with a trailing comma.
            StringBuilder b = new StringBuilder();
            b.Append($"{valid},");
            b.Append($"{fw_version_major},");
            b.Append($"{fw_version_minor},");
            b.Append($"{temperature_status},");
            b.Append($"{frame_count},");
            b.Append($"{serial_number},");
            b.Append($"{temperature_degree_celcius},");
            return b.ToString();
        }
    }


    public class RapidScan :IRapidScanInterface
    {
        /// <summary>
        /// Windows resolves this name through its DLL search order the first time any import using
        /// it is called, which is why SetDllDirectory has to run before any of them when the
        /// library sits in a custom folder.
        /// </summary>
        const string DLLFileName = "librsinterface.dll";

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        static extern bool SetDllDirectory(string lpPathName);

        /// <summary>
        /// Neither Destroy nor Initialize takes a handle or argument, so nothing ties a call to a
        /// particular RapidScan instance.
        /// </summary>
        [DllImport(RapidScan.DLLFileName, EntryPoint = "Destroy", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern int Destroy();

        [DllImport(RapidScan.DLLFileName, EntryPoint = "Initialize", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern int Initialize();

        /// <summary>
        /// CharSet is not set, so StringBuilder arguments here and below are marshaled as ANSI
        /// buffers sized by the builder's Capacity; output builders need enough capacity before the
        /// call. A null sPath is passed as a null pointer.
        /// </summary>
        [DllImport(RapidScan.DLLFileName, EntryPoint = "ConnectDevice", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern int ConnectDevice(TaskUpdateCallBack callBack, IntPtr caller, StringBuilder sPath);

        [DllImport(RapidScan.DLLFileName, EntryPoint = "DisconnectDevice", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern int DisconnectDevice();

        /// <summary>
        /// I1 reads the native return as one byte; without it the marshaler would treat the return
        /// as a 4-byte BOOL.
        /// </summary>
        [DllImport(RapidScan.DLLFileName, EntryPoint = "IsDeviceConnected", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool IsDeviceConnected();

        [DllImport(RapidScan.DLLFileName, EntryPoint = "StartScan", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern int StartScan(StringBuilder sPath, int scan_id);

        [DllImport(RapidScan.DLLFileName, EntryPoint = "StopScan", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern int StopScan();

        [DllImport(RapidScan.DLLFileName, EntryPoint = "GetScanPointCloudsSize", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern int GetScanPointCloudsSize(ref uint surface_points_size, ref uint boundary_points_size);

        /// <summary>
        /// [In, Out] makes the values written by the library visible in the caller's arrays after
        /// the call; scan_id is passed by reference so the library can write it.
        /// </summary>
        [DllImport(RapidScan.DLLFileName, EntryPoint = "GetScanPointCloudsInRSFrame", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern int GetScanPointCloudsInRSFrame([In, Out] Point3D[] surface_points, uint surface_points_size, [In, Out] Point3D[] boundary_points, uint boundary_points_size, ref int scan_id);

        /// <summary>
        /// byte[] is blittable and passed as a pointer to its first element; the caller allocates
        /// both buffers, and the width and height are passed by reference.
        /// </summary>
        [DllImport(RapidScan.DLLFileName, EntryPoint = "GetCameraImages", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern int GetCameraImages(Byte[] left_image, Byte[] right_image, ref int image_width, ref int image_height);

        [DllImport(RapidScan.DLLFileName, EntryPoint = "GetSdkVersionNumber", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern int GetSdkVersionNumber(StringBuilder version_number);

        [DllImport(RapidScan.DLLFileName, EntryPoint = "ControlProjectorsForVideoStream", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern int ControlProjectorsForVideoStream(int mode);

        [DllImport(RapidScan.DLLFileName, EntryPoint = "SetConfigurationParameters", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void SetConfigurationParameters(ConfigurationParameters parameters);

        [DllImport(RapidScan.DLLFileName, EntryPoint = "GetConfigurationParameters", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern int GetConfigurationParameters(ref ConfigurationParameters parameters);

        [DllImport(RapidScan.DLLFileName, EntryPoint = "GetErrorDescription", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern int GetErrorDescription(ref int error_code, StringBuilder error_string);

        [DllImport(RapidScan.DLLFileName, EntryPoint = "GetCameraInformation", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern int GetCameraInformation(ref CameraInfo left_camera, ref CameraInfo right_camera);

        [DllImport(RapidScan.DLLFileName, EntryPoint = "CaptureImagesForCalibration", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern int CaptureImagesForCalibration(StringBuilder save_path, int index, int intensity);

        [DllImport(RapidScan.DLLFileName, EntryPoint = "GetDeviceSerialNumber", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern int GetDeviceSerialNumber(StringBuilder serial_number);

        /// <summary>
        /// Runs on the finalizer thread whenever the garbage collector reclaims the object, at no
        /// fixed time. Because Destroy takes no argument, each finalized RapidScan object makes the
        /// same call however many other instances exist.
        /// </summary>
        ~RapidScan()
        {
            Destroy();
        }

        /// <summary>
        /// The RapidScan. prefix names the private static extern. Explicit implementation means
        /// these members can be called only through an IRapidScanInterface reference.
        /// </summary>
        int IRapidScanInterface.ConnectDevice(TaskUpdateCallBack callBack, IntPtr caller, StringBuilder sPath)
        {
            return RapidScan.ConnectDevice(callBack, caller, sPath);
        }

        int IRapidScanInterface.DisconnectDevice()
        {
            // The native status is not passed on; callers always receive 0 from this method.
            RapidScan.DisconnectDevice();
            return 0;
        }

        bool IRapidScanInterface.IsDeviceConnected()
        {
            return RapidScan.IsDeviceConnected();
        }

        int IRapidScanInterface.StartScan(StringBuilder sPath, int scan_id)
        {
            return RapidScan.StartScan(sPath, scan_id);
        }

        int IRapidScanInterface.StopScan()
        {
            return RapidScan.StopScan();
        }

        void IRapidScanInterface.SetDllDirectory(string lpPathName)
        {
            try
            {
                // The search folder is set before Initialize, the first call into
                // librsinterface.dll here, so Windows loads the library from lpPathName. Reversing
                // the two would load it through the default search path, and a missing library
                // surfaces as DllNotFoundException.
                RapidScan.SetDllDirectory(lpPathName);
                RapidScan.Initialize();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        int IRapidScanInterface.GetSdkVersionNumber(StringBuilder version_number)
        {
            return RapidScan.GetSdkVersionNumber(version_number);
        }

        /// <summary>
        /// First step of reading a scan: gets the point counts used to size the arrays passed to
        /// GetScanPointCloudsInRSFrame.
        /// </summary>
        int IRapidScanInterface.GetScanPointCloudsSize(ref uint surface_points_size, ref uint boundary_points_size)
        {
            return RapidScan.GetScanPointCloudsSize(ref surface_points_size, ref boundary_points_size);
        }

        int IRapidScanInterface.GetScanPointCloudsInRSFrame([In, Out] Point3D[] surface_points, uint surface_points_size, [In, Out] Point3D[] boundary_points, uint boundary_points_size, ref int scan_id)
        {
            return RapidScan.GetScanPointCloudsInRSFrame(surface_points, surface_points_size, boundary_points, boundary_points_size, ref scan_id);
        }

        int IRapidScanInterface.GetCameraImages(Byte[] left_image, Byte[] right_image, ref int image_width, ref int image_height)
        {
            return RapidScan.GetCameraImages(left_image, right_image, ref image_width, ref image_height);
        }

        int IRapidScanInterface.ControlProjectorsForVideoStream(int mode)
        {
            return RapidScan.ControlProjectorsForVideoStream(mode);
        }

        void IRapidScanInterface.SetConfigurationParameters(ConfigurationParameters parameters)
        {
            // The struct is copied into the call, so later edits to the caller's copy reach the
            // library only when this is called again.
            RapidScan.SetConfigurationParameters(parameters);
        }

        int IRapidScanInterface.GetConfigurationParameters(ref ConfigurationParameters parameters)
        {
            // The library fills the caller's struct through the ref; reading the current values
            // with this before SetConfigurationParameters keeps any fields the caller does not
            // change.
            return RapidScan.GetConfigurationParameters(ref parameters);
        }

        int IRapidScanInterface.GetErrorDescription(ref int error_code, StringBuilder error_string)
        {
            // error_code is passed by reference and error_string must have enough Capacity for the
            // description the library writes.
            return RapidScan.GetErrorDescription(ref error_code, error_string);
        }

        int IRapidScanInterface.GetCameraInformation(ref CameraInfo left_camera, ref CameraInfo right_camera)
        {
            return RapidScan.GetCameraInformation(ref left_camera, ref right_camera);
        }

        int IRapidScanInterface.CaptureImagesForCalibration(StringBuilder save_path, int index, int intensity)
        {
            return RapidScan.CaptureImagesForCalibration(save_path, index, intensity);
        }

        int IRapidScanInterface.GetDeviceSerialNumber(StringBuilder serial_number)
        {
            return RapidScan.GetDeviceSerialNumber(serial_number);
        }
    }
}
