/*
 * Carries serial numbers and firmware versions for a scanner and its tracker, with "NA" as the
 * value until real ones are set, and formats them as one comma-separated line for display or
 * logging.
 */
using System;
using System.Windows.Media.Media3D;

namespace API.Globals
{
    [System.Serializable]
    public class IScanSwHwInfo
    {
        public string ScannerSerialNumber { get; set; }
        public string ScannerFirmwareVersion { get; set; }
        public string TrackerSerialNumber { get; set; }
        public string TrackerFirmwareVersion { get; set; }

        /// <summary>
        /// "NA" stands in for each value until the device reports it, so none of the four
        /// properties starts null.
        /// </summary>
        public IScanSwHwInfo()
        {
            try
            {
                ScannerSerialNumber = "NA";
                ScannerFirmwareVersion = "NA";
                TrackerSerialNumber = "NA";
                TrackerFirmwareVersion = "NA";
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// A property set to null prints as empty text; if formatting throws, the error is logged
        /// and an empty string is returned.
        /// </summary>
        public override string ToString()
        {
            try
            {
                return $"ScannerSerialNumber: {ScannerSerialNumber},ScannerFirmwareVersion: {ScannerFirmwareVersion}," +
                              $"TrackerSerialNumber: {TrackerSerialNumber},TrackerFirmwareVersion: {TrackerFirmwareVersion}";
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
