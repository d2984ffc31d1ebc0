/*
 * Records the SDK version, serial number and firmware versions of a laser radar and its digitizer
 * and camera, and formats them as one comma-separated line. The parameterless constructor fills
 * every value with "NA"; the other constructor takes all five values from the caller.
 */
using System;
using System.Windows.Media.Media3D;

namespace API.Globals
{
    [System.Serializable]
    public class LaserRadarSwHwInfo
    {
        /// <summary>
        /// These empty-string initializers run first, but both constructors then overwrite all five
        /// properties, so no constructed object keeps them.
        /// </summary>
        public string SDKVersion { get; set; } = string.Empty;
        public string SerialNumber { get; set; } = string.Empty;
        public string FirmwareVersion { get; set; } = string.Empty;
        public string DigitizerFirmwareVersion { get; set; } = string.Empty;
        public string CameraFirmwareVersion { get; set; } = string.Empty;

        public LaserRadarSwHwInfo()
        {
            try
            {
                SDKVersion = "NA";
                SerialNumber = "NA";
                FirmwareVersion = "NA";
                DigitizerFirmwareVersion = "NA";
                CameraFirmwareVersion = "NA";
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            
        }

        /// <summary>
        /// Stores the five arguments without checks or a try block, so a null argument stays null
        /// and prints as empty text in ToString.
        /// </summary>
        public LaserRadarSwHwInfo(string sdkversion, string serialnumber,string firmwareversion,string digitizerfirmwareversion, string camerafirmwareversion)
        {
            SDKVersion = sdkversion;
            SerialNumber = serialnumber;
            FirmwareVersion = firmwareversion;
            DigitizerFirmwareVersion = digitizerfirmwareversion;
            CameraFirmwareVersion = camerafirmwareversion;
            
        }

        /// <summary>
        /// On an exception the error is logged and an empty string is returned, never partial text.
        /// </summary>
        public override string ToString()
        {
            try
            {
                return $"SDKVersion: {SDKVersion},SerialNumber: {SerialNumber}," +
                    $"FirmwareVersion: {FirmwareVersion},DigitizerFirmwareVersion: {DigitizerFirmwareVersion}," +
                    $"CameraFirmwareVersion: {CameraFirmwareVersion}";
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
