/*
 * Holds the SDK version and serial number of a scanning device, each "NA" until set, and formats
 * them as one comma-separated line.
 */
using System;
using System.Windows.Media.Media3D;

namespace API.Globals
{
    [System.Serializable]
    public class RapidScanSwHwInfo
    {
        public string SDKVersion { get; set; }
        public string DeviceSerialNumber { get; set; }

        /// <summary>
        /// Both values start as "NA", so ToString never sees null until a caller assigns one.
        /// </summary>
        public RapidScanSwHwInfo()  //Rapid Scan
        {
            try
            {
                SDKVersion = "NA";
                DeviceSerialNumber = "NA";
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Null values print as empty text; if formatting throws, the error is logged and an empty
        /// string is returned.
        /// </summary>
        public override string ToString()
        {
            try
            {
                return $"SDKVersion: {SDKVersion},DeviceSerialNumber: {DeviceSerialNumber}";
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
