/*
 * Reports whether deleting the named item succeeded, as a name and a flag that is false unless
 * set.
 */
using System;
using System.Collections.Generic;

namespace MeasurePro.Communication.APICommunication
{
    public class DeletionResult
    {
        public string Name {  get; set; }

        /// <summary>
        /// False after the parameterless constructor, so a result never explicitly set reads as a
        /// failure.
        /// </summary>
        public bool Success { get; set; }

        public DeletionResult()
        {
            try
            {
                Name = string.Empty;
                Success = false;
            }
            catch (Exception e)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {e.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
        }

        /// <summary>
        /// Stores the name and flag as given; a null name is accepted.
        /// </summary>
        public DeletionResult(string name, bool success)
        {
            try
            {
                Name = name;
                Success = success;
            }
            catch (Exception e)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {e.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
        }
    }
}
