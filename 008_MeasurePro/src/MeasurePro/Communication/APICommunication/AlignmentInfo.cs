/*
 * Carries one alignment as a device position, an alignment frame name, an active flag and a matrix
 * of doubles, in a plain data object.
 */
using System;

namespace MeasurePro.Communication.APICommunication
{
    public class AlignmentInfo
    {
        public string DevicePosition { get; set; }
        public string AlignmentFrame { get; set; }
        public bool IsActive { get; set; }

        /// <summary>
        /// No length or layout is enforced; it is null after the parameterless constructor.
        /// </summary>
        public double[] Matrix { get; set; }

        /// <summary>
        /// Defaults to empty strings, inactive and a null Matrix; any exception is logged and
        /// swallowed.
        /// </summary>
        public AlignmentInfo()
        {
            try
            {
                DevicePosition = string.Empty;
                AlignmentFrame = string.Empty;
                IsActive = false;
                Matrix = null;
            }
            catch (Exception e)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {e.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
        }

        /// <summary>
        /// constructor
        /// </summary>
        public AlignmentInfo(string position, string frame, bool active, double[] matrix)
        {
            // Stores the arguments as given, including the caller's array reference rather than a
            // copy.
            try
            {
                DevicePosition = position;
                AlignmentFrame = frame;
                IsActive = active;
                Matrix = matrix;
            }
            catch (Exception e)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {e.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
        }
    }
}
