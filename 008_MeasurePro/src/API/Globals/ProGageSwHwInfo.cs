/*
 * Holds the serial number of one device and renders it as a single labelled line for display or
 * logging, with "NA" until a real value is set.
 */
using System;
using System.Windows.Media.Media3D;

namespace API.Globals
{
    [System.Serializable]
    public class ProGageSwHwInfo
    {
        public string DeviceSerialNumber { get; set; }

        /// <summary>
        /// "NA" keeps DeviceSerialNumber from being null before the device reports it.
        /// </summary>
        public ProGageSwHwInfo()
        {
            try
            {
                DeviceSerialNumber = "NA";
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// A null serial prints as empty text; on an exception the error is logged and an empty
        /// string is returned.
        /// </summary>
        public override string ToString()
        {
            try
            {
                return $"DeviceSerialNumber: {DeviceSerialNumber}";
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
