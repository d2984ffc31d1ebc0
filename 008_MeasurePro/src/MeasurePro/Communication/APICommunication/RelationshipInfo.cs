/*
 * Describes a relationship between two features, referenced by name rather than by object, with a
 * type string and one numeric value.
 */
using System;

namespace MeasurePro.Communication.APICommunication
{
    public class RelationshipInfo
    {
        public string Name { get; set; }

        public string RelationshipType { get; set; }

        /// <summary>
        /// Feature1Name and Feature2Name are plain strings; nothing here checks that the named
        /// features exist.
        /// </summary>
        public string Feature1Name { get; set; }

        public string Feature2Name { get; set; }

        /// <summary>
        /// A single double for the relationship, 0.0 after the parameterless constructor.
        /// </summary>
        public double Value { get; set; }
        public RelationshipInfo()
        {
            try
            {
                Name = string.Empty;
                RelationshipType = string.Empty;
                Feature1Name = string.Empty;
                Feature2Name = string.Empty;
                Value = 0.0;
            }
            catch (Exception e)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {e.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
        }

        /// <summary>
        /// Arguments are stored in order: name, type, the two feature names, then value.
        /// </summary>
        public RelationshipInfo(string name, string type, string feature1, string feature2, double value)
        {
            try
            {
                Name = name;
                RelationshipType = type;
                Feature1Name = feature1;
                Feature2Name = feature2;
                Value = value;
            }
            catch (Exception e)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {e.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
        }
    }
}
