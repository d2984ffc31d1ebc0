/*
 * Carries one command from a client: the command name and a list of named, untyped parameter
 * values. APITaskManager.CreateCommandSubQueue looks the name up in MethodDictionary, matches each
 * Parameter to an expected parameter by exact name and converts its value to the expected type, so
 * parameter order in the list does not matter.
 */
using System;
using System.Collections.Generic;

namespace MeasurePro.Communication.APICommunication
{
    /// <summary>
    /// Class for commands from the client to the server
    /// </summary>
    public class ScriptCommand
    {
        /// <summary>
        /// The type of message.
        /// </summary>
        /// <value>The type of the message.</value>
        public string CommandName { get; set; }

        /// <summary>
        /// The data that is being sent/received
        /// </summary>
        /// <value>The data.</value>
        public List<Parameter> Parameters { get; set; }

        /// <summary>
        /// Parameters starts null, which the task manager treats as no parameters passed: only
        /// commands whose parameters are all optional then succeed.
        /// </summary>
        public ScriptCommand()
        {
            try
            {
                CommandName = string.Empty;
                Parameters = null;
            }
            catch (Exception e)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {e.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
        }

        public ScriptCommand(string name, List<Parameter> param)
        {
            try
            {
                CommandName = name;
                Parameters = param;
            }
            catch (Exception e)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {e.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
        }

        /// <summary>
        /// ParameterValue is left as object; the task manager converts it with Convert.ChangeType,
        /// with ToEnum for enum targets, or by enumerating it for List targets, so it needs to be
        /// convertible by the matching route.
        /// </summary>
        public class Parameter
        {
            public string ParameterName {  get; set; }
            public object ParameterValue { get; set; }

            public Parameter()
            {
                try
                {
                    ParameterName = string.Empty;
                    ParameterValue = null;
                }
                catch (Exception e)
                {
                    Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {e.Message}");
                    Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
                }
            }

            public Parameter(string name, object value)
            {
                try
                {
                    ParameterName = name;
                    ParameterValue = value;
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
