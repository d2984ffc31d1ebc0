/*
 * Holds the SDK version and the model, serial number and firmware of a laser tracker, together
 * with the type and serial number of an attached accessory and the camera firmware. All values
 * default to "NA", and ToString joins them into one line.
 */
using System;
using System.Windows.Media.Media3D;

namespace API.Globals
{
    [System.Serializable]
    public class LaserTrackerSwHwInfo 
    {
        public string SDKVersion { get; set; }
        public string DeviceSerialNumber { get; set; }//serial number of main device
        public string FWVersion { get; set; }//firmware version of main device
        /// <summary>
        /// Kept as free text and shown as it is; nothing here checks it against known accessory
        /// types.
        /// </summary>
        public string AccType { get; set; }//type of accessory connected to device
        public string AccSerialNumber { get; set; }//serial number of accessory
        public string CameraFirmware { get; set; }
        public string DeviceModel { get; set; }


        /// <summary>
        /// Sets all seven properties to "NA", so none starts null before device data arrives.
        /// </summary>
        public LaserTrackerSwHwInfo()  
        {
            try
            {
                SDKVersion = "NA";
                DeviceSerialNumber = "NA";
                FWVersion = "NA";
                AccType = "NA";
                AccSerialNumber = "NA";
                CameraFirmware = "NA";
                DeviceModel = "NA";
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Null properties print as empty text; on an exception the error is logged and an empty
        /// string is returned.
        /// </summary>
        public override string ToString()
        {
            try
            {
                return $"SDKVersion: {SDKVersion}, DeviceSerialNumber: {DeviceSerialNumber}, FWVersion: {FWVersion}, AccType: {AccType}, AccSerialNumber: {AccSerialNumber} CameraFirmware: {CameraFirmware}, " +
                    $"DeviceModel: {DeviceModel} ";
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return string.Empty;
        }
    }
}
