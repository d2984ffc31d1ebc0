/*
 * Declares the scanner operations callers depend on: connecting, scanning, reading point clouds
 * and camera images, configuration, error text and device information. Fourteen of its seventeen
 * methods return an int status code; IsDeviceConnected returns a bool, and SetDllDirectory and
 * SetConfigurationParameters return nothing.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace RapidScanInterfaceCSharpWrapper
{
    /// <summary>
    /// Interface for communicating with the RapidScan DLL.
    /// </summary>
    public interface IRapidScanInterface
    {
        int ConnectDevice(TaskUpdateCallBack callBack, IntPtr caller, StringBuilder sPath = null);
        int DisconnectDevice();
        bool IsDeviceConnected();
        /// <summary>
        /// sPath defaults to null and scan_id to -1; these defaults apply only when the call is
        /// made through this interface type.
        /// </summary>
        int StartScan(StringBuilder sPath = null, int scan_id = -1);
        int StopScan();

        int GetSdkVersionNumber(StringBuilder version_number);

        void SetDllDirectory(string lpPathName);

        /// <summary>
        /// Call this before GetScanPointCloudsInRSFrame and allocate both point arrays with the
        /// counts it returns, since that method takes each array together with its size.
        /// </summary>
        int GetScanPointCloudsSize(ref uint surface_points_size, ref uint boundary_points_size);

        int GetScanPointCloudsInRSFrame([In, Out] Point3D[] surface_points, uint surface_points_size, [In, Out] Point3D[] boundary_points, uint boundary_points_size, ref int scan_id);

        int GetCameraImages(Byte[] left_image, Byte[] right_image, ref int image_width, ref int image_height);

        int ControlProjectorsForVideoStream(int mode);

        void SetConfigurationParameters(ConfigurationParameters parameters);

        int GetConfigurationParameters(ref ConfigurationParameters parameters);

        int GetErrorDescription(ref int error_code, StringBuilder error_string);

        int GetCameraInformation(ref CameraInfo left_camera, ref CameraInfo right_camera);

        int CaptureImagesForCalibration(StringBuilder save_path, int index, int intensity);

        int GetDeviceSerialNumber(StringBuilder serial_number);
    }
}
