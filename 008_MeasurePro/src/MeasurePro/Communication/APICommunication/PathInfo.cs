/*
 * Identifies a path by name together with a device position string and an alignment frame string,
 * as a plain data object.
 */
using System;

namespace MeasurePro.Communication.APICommunication
{
    public class PathInfo
    {
        public string Name { get; set; }

        /// <summary>
        /// The same pair of text fields that AlignmentInfo and FeatureInfo carry.
        /// </summary>
        public string DevicePosition { get; set; }
        public string AlignmentFrame { get; set; }

        /// <summary>
        /// All three strings start empty rather than null; exceptions are logged and swallowed.
        /// </summary>
        public PathInfo()
        {
            try
            {
                Name = string.Empty;
                DevicePosition = string.Empty;
                AlignmentFrame = string.Empty;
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
        public PathInfo(string name, string position, string frame)
        {
            // Stores name, position and frame unchanged, so null arguments remain null.
            try
            {
                Name = name;
                DevicePosition = position;
                AlignmentFrame = frame;
            }
            catch (Exception e)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {e.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
        }
    }
}
