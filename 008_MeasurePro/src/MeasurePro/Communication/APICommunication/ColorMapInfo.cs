/*
 * Describes a color map for a named feature: its name, visibility and the minimum and maximum of
 * its value range, as a plain data object.
 */
using System;

namespace MeasurePro.Communication.APICommunication
{
    public class ColorMapInfo
    {
        public string Name { get; set; }
        public string FeatureName {  get; set; }
        public bool IsVisible { get; set; }

        /// <summary>
        /// MinValue and MaxValue are stored as given; no ordering between them is enforced, and
        /// both are 0.0 after the parameterless constructor.
        /// </summary>
        public double MinValue { get; set; }
        public double MaxValue { get; set; }

        public ColorMapInfo()
        {
            try
            {
                Name = string.Empty;
                FeatureName = string.Empty;
                IsVisible = false;
                MinValue = 0.0;
                MaxValue = 0.0;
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
        public ColorMapInfo(string name, string featurename, bool visible, double min, double max)
        {
            // Copies the five arguments into the properties unchanged; empty or null names are
            // accepted.
            try
            {
                Name = name;
                FeatureName = featurename;
                IsVisible = visible;
                MinValue = min;
                MaxValue = max;
            }
            catch (Exception e)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {e.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
        }
    }
}
