/*
 * Holds what the server reports back for one queued command: its name, task ID, status text, error
 * code text and a list of named result variables. APITaskManager stores one instance per task and
 * mutates it in place from the worker, so a caller that keeps the object sees the status move on.
 * Variable holds one result with its type given as a string and its value as an untyped object.
 */
using System;
using System.Collections.Generic;

namespace MeasurePro.Communication.APICommunication
{
    /// <summary>
    /// Class for responses from the server to the client
    /// </summary>
    public class CommandResponse
    {
        /// <summary>
        /// The type of message.
        /// </summary>
        /// <value>The type of the message.</value>
        public string CommandName { get; set; }

        /// <summary>
        /// 0 on responses created for rejected commands and by the parameterless constructor;
        /// otherwise the ID under which APITaskManager registered the task.
        /// </summary>
        public int TaskID { get; set; }

        /// <summary>
        /// Free text rather than an enum; the task manager fills it with strings produced by
        /// MeasureProUtilities.ToEnumString and compares it against string literals.
        /// </summary>
        public string Status { get; set; }

        public string ErrorCode {  get; set; } 

        /// <summary>
        /// Null until the worker has finished the command and copied its variables.
        /// </summary>
        public List<Variable> VariableResults { get; set; }

        public CommandResponse()
        {
            try
            {
                CommandName = string.Empty;
                TaskID = 0;
                Status = string.Empty;
                ErrorCode = string.Empty;
                VariableResults = null;
            }
            catch (Exception e)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {e.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
        }

        public CommandResponse(string name, int taskid, string status, string error, List<Variable> list)
        {
            try
            {
                CommandName = name;
                TaskID = taskid;
                Status = status;
                ErrorCode = error;
                VariableResults = list;
            }
            catch (Exception e)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {e.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
        }

        public class Variable
        {
            public string VariableName { get; set; }
            public string VariableType { get; set; }
            /// <summary>
            /// Holds the value as produced by the script, without conversion.
            /// </summary>
            public object VariableValue { get; set; }

            public Variable()
            {
                try
                {
                    VariableName = string.Empty;
                    VariableType = string.Empty;
                    VariableValue = null;
                }
                catch (Exception e)
                {
                    Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {e.Message}");
                    Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
                }
            }

            public Variable(string name, string type, object value)
            {
                try
                {
                    VariableName = name;
                    VariableType = type;
                    VariableValue = value;
                }
                catch (Exception e)
                {
                    Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {e.Message}");
                    Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
                }
            }
        }
    }
}
