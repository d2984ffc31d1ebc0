/*
 * Accepts named script commands, turns each into a one-item SubScriptExecutionHandle with typed
 * arguments, and runs the handles one at a time on a background worker while callers poll by task
 * ID. CreateCommandSubQueue converts the arguments, registers a CommandResponse under a random ID,
 * enqueues the handle and starts ExecuteQueue when no worker is running. The worker executes each
 * handle and writes its variables and a Complete status into that same CommandResponse, which
 * GetTaskStatus hands back. CommandQueue, CommandDictionary and isExecuting are shared between
 * callers and the worker under queueLock.
 */
using MeasurePro.Models;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace MeasurePro.Communication.APICommunication
{
    class APITaskManager
    {
        /// <summary>
        /// Handles waiting to run, in arrival order; filled by CreateCommandSubQueue and drained
        /// only by ExecuteQueue, both under queueLock.
        /// </summary>
        public Queue<SubScriptExecutionHandle> CommandQueue;

        /// <summary>
        /// Set by the caller thread and cleared by the worker, both under queueLock, so only one
        /// worker is started at a time.
        /// </summary>
        public bool isExecuting;

        /// <summary>
        /// Maps task ID to response; an entry is added when a command is queued and removed by
        /// GetTaskStatus once a finished status has been read.
        /// </summary>
        public Dictionary<int, CommandResponse> CommandDictionary;
        /// <summary>
        /// CreateCommandSubQueue and ExecuteQueue dereference this, so it must be set before the
        /// first command is queued; the parameterless constructor leaves it null.
        /// </summary>
        public ScriptHandle ScriptHandle;
        private readonly object queueLock = new object();

        public APITaskManager()
        {
            try
            {
                CommandQueue = new Queue<SubScriptExecutionHandle>();
                CommandDictionary = new Dictionary<int, CommandResponse>();
                isExecuting = false;
            }
            catch (Exception e)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {e.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
        }

        public APITaskManager(ScriptHandle scriptHandle)
        {
            try
            {
                CommandQueue = new Queue<SubScriptExecutionHandle>();
                CommandDictionary = new Dictionary<int, CommandResponse>();
                isExecuting = false;
                ScriptHandle = scriptHandle;
            }
            catch (Exception e)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {e.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
        }

        /// <summary>
        /// Returns the registered response with status Executing or Pending. An unmatched parameter
        /// name or a missing required parameter returns a ParameterInvalid response with TaskID 0
        /// and queues nothing. Any exception is logged and whatever response exists at that point,
        /// possibly null, is returned.
        /// </summary>
        public CommandResponse CreateCommandSubQueue(ScriptCommand message)
        {
            CommandResponse returnResponse = null;
            try
            {
                ScriptItemNew curItem = null;

                // The item is built through InvokeUIAction and read back from the captured
                // curItem; its arguments are attached further down.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    curItem = new ScriptItemNew(ScriptHandle, null, message.CommandName);
                }, true);

                var data = MeasurePro.Utilities.MethodDictionary.GetDataPair(message.CommandName);
                // Both arrays are positional: slot j holds the converted value and type for the
                // j-th expected parameter, in whatever order the caller sent them.
                object[] inputs = new object[data.Value.Parameters.Count];
                Type[] types = new Type[data.Value.Parameters.Count];

                if (message.Parameters != null)
                {
                    //iterate through passed params
                    for (int i = 0; i < message.Parameters.Count; i++)
                    {
                        var parameter = new MethodDictionary.ParameterInformation();
                        int foundIndex = -1;

                        //iterate through the expected commands params for a match
                        for (int j = 0; j < data.Value.Parameters.Count; j++)
                        {
                            // Ordinal, case-sensitive name match; if the caller sends one name
                            // twice, the later value overwrites the same slot.
                            if (message.Parameters[i].ParameterName == data.Value.Parameters[j].ParameterName)
                            {
                                foundIndex = j;
                                parameter = data.Value.Parameters[j];
                                break;
                            }
                        }

                        if (foundIndex > -1)
                        {
                            // ToEnum<T> is closed over the expected enum type at run time because
                            // T is only known from the parameter metadata.
                            if (parameter.ParameterType.IsEnum)
                            {
                                // Get the generic method ToEnum<T>()
                                MethodInfo methodToEnum = typeof(MeasureProUtilities).GetMethod("ToEnum")
                                                                    .MakeGenericMethod(new Type[] { parameter.ParameterType });

                                // Dynamically call the method with the specified type
                                object[] method_params = new object[] { message.Parameters[i].ParameterValue };
                                object enumValue = methodToEnum.Invoke(null, method_params);

                                inputs[foundIndex] = enumValue;
                                types[foundIndex] = parameter.ParameterType;
                            }
                            else if (parameter.ParameterType.Name == "List`1")
                            {
                                // Any generic List type passes the List`1 name check, and each
                                // element is converted to string, so the slot receives a
                                // List<string>: a passed [1, 2] becomes ["1", "2"].
                                var ls1 = ((IEnumerable)message.Parameters[i].ParameterValue).Cast<object>().ToList();
                                List<object> ls = ls1.ToList().Select(item => System.Convert.ChangeType(item, typeof(string))).ToList();
                                inputs[foundIndex] = ls.Select(item => (string)item).ToList<string>();
                                types[foundIndex] = parameter.ParameterType;
                            }
                            else
                            {
                                // Convert.ChangeType does the rest, so a passed 3.0 for an int
                                // parameter becomes 3, and an unconvertible value throws into the
                                // catch below.
                                object val = Convert.ChangeType(message.Parameters[i].ParameterValue, parameter.ParameterType);
                                inputs[foundIndex] = val;
                                types[foundIndex] = parameter.ParameterType;
                            }
                        }
                        else
                        {
                            returnResponse = new CommandResponse(message.CommandName, 0, MeasureProUtilities.ToEnumString<CommandStatus>(CommandStatus.ParameterInvalid), MeasureProUtilities.ToEnumString<MPError.ErrorCode>(MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER), null);
                            return returnResponse;
                        }
                    }
                }

                //iterate through commmand params and default to not passed in params
                for(int i =0; i < inputs.Length; i++)
                {
                    // Still null means not passed, or passed as a value that converted to null
                    // such as a null string; both are handled alike.
                    if (inputs[i] == null)
                    {
                        var parameter = data.Value.Parameters[i];
                        // Optional parameters take their DefaultValue through the same three
                        // conversions used for passed values; a required one with no value rejects
                        // the command.
                        if (!parameter.ParameterRequired)
                        {
                            if (parameter.ParameterType.IsEnum)
                            {
                                // Get the generic method ToEnum<T>()
                                MethodInfo methodToEnum = typeof(MeasureProUtilities).GetMethod("ToEnum")
                                                                    .MakeGenericMethod(new Type[] { parameter.ParameterType });

                                // Dynamically call the method with the specified type
                                object[] method_params = new object[] { parameter.DefaultValue };
                                object enumValue = methodToEnum.Invoke(null, method_params);

                                inputs[i] = enumValue;
                                types[i] = parameter.ParameterType;
                            }
                            else if (parameter.ParameterType.Name == "List`1")
                            {
                                var ls1 = ((IEnumerable)parameter.DefaultValue).Cast<object>().ToList();
                                List<object> ls = ls1.ToList().Select(item => System.Convert.ChangeType(item, typeof(string))).ToList();
                                inputs[i] = ls.Select(item => (string)item).ToList<string>();
                                types[i] = parameter.ParameterType;
                            }
                            else
                            {
                                object val = Convert.ChangeType(parameter.DefaultValue, parameter.ParameterType);
                                inputs[i] = val;
                                types[i] = parameter.ParameterType;
                            }
                        }
                        else
                        {
                            returnResponse = new CommandResponse(message.CommandName, 0, MeasureProUtilities.ToEnumString<CommandStatus>(CommandStatus.ParameterInvalid), MeasureProUtilities.ToEnumString<MPError.ErrorCode>(MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER), null);
                            return returnResponse;
                        }
                    }
                }

                curItem.InputParameters = inputs.ToList<object>();

                curItem.ArgumentTypesArray = types.ToList<System.Type>();

                // Each command gets its own handle holding only this item, set to run in the
                // background.
                var handle = new SubScriptExecutionHandle(ScriptHandle);

                var items = new List<ScriptItemNew>();
                items.Add(curItem);
                handle.LoadQueue(items);
                handle.RuninBackground = true;

                returnResponse = new CommandResponse(message.CommandName, 0,MeasureProUtilities.ToEnumString<CommandStatus>(CommandStatus.Executing), string.Empty, null);

                bool Found = false; 
                int identifier = 0;

                // IDs are drawn from 0 to 9999 and redrawn until unused; the check and the Add sit
                // under one lock, so two callers cannot take the same ID.
                Random random = new Random();
                while (!Found)
                {
                    identifier = random.Next(10000);
                    lock (queueLock)
                    if (!CommandDictionary.ContainsKey(identifier))
                    {
                        returnResponse.TaskID = identifier;
                        CommandDictionary.Add(identifier, returnResponse);
                        handle.Identifier = identifier;
                        Found = true;
                    }
                }

                // Enqueue and the isExecuting test share the lock used by HasQueuedCommands, so a
                // handle enqueued after the worker found the queue empty starts a new worker
                // instead of being stranded.
                lock (queueLock)
                {
                    CommandQueue.Enqueue(handle);

                    if (!isExecuting)
                    {
                        isExecuting = true;
                        Task task = new Task(() => ExecuteQueue());
                        task.Start();
                        // Set only when a worker starts; this class never resets them.
                        MeasureProUtilities.HidePopups = true;
                        ScriptHandle.SubQueueExecution = true;
                    }
                    else
                    {
                        // A worker is already busy, so this command waits behind earlier ones;
                        // ExecuteQueue never changes this status to Executing, only to Complete.
                        returnResponse.Status = MeasureProUtilities.ToEnumString<CommandStatus>(CommandStatus.Pending);
                    }
                }
            }
            catch (Exception e)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {e.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
            return returnResponse;
        }

        /// <summary>
        /// Returns the live response object, so it shows whatever the worker has written so far.
        /// When its status equals either literal string checked here, the entry is removed, so a
        /// second call for that ID, like any unknown ID, gets a new response with status
        /// DoesNotExist.
        /// </summary>
        public CommandResponse GetTaskStatus(int TaskID)
        {
            CommandResponse response = null;
            try
            {
                lock (queueLock)
                if (CommandDictionary.ContainsKey(TaskID))
                {
                    response = CommandDictionary[TaskID];
                    if (response.Status == "Complete" || response.Status == "Parameter Name is invalid")
                    {
                        CommandDictionary.Remove(TaskID);
                    }
                }
                if (response == null)
                {
                    response = new CommandResponse();
                    response.Status = MeasureProUtilities.ToEnumString<CommandStatus>(CommandStatus.DoesNotExist);
                }
            }
            catch (Exception e)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {e.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
            return response;
        }


        /// <summary>
        /// Runs as async void inside the Task started by CreateCommandSubQueue, so that Task ends
        /// at the first await and failures surface only through the catch below. A handle is taken
        /// only while ScriptHandle.SubQueueHandle is empty; otherwise the loop repeats at once
        /// until it is.
        /// </summary>
        private async void ExecuteQueue()
        {
            try
            {
                while (HasQueuedCommands())
                {
                    if (ScriptHandle.SubQueueHandle.Count == 0)
                    {
                        SubScriptExecutionHandle handle;
                        lock (queueLock) handle = CommandQueue.Dequeue();
                        ScriptHandle.SubQueueHandle.Push(handle);

                        if (handle != null)
                        {
                            await handle.ExecuteScript(false);
                            CommandResponse response;
                            // Same object the caller received, so the fields set below are what
                            // GetTaskStatus returns.
                            lock (queueLock) response = CommandDictionary[handle.Identifier];
                            List<CommandResponse.Variable> results = new List<CommandResponse.Variable>();
                            foreach (var variable in handle.Variables)
                            {
                                // CommandError is not returned as a result; its value is cast to
                                // MPError.ErrorCode and stored as the ErrorCode string.
                                if (variable.Key == "CommandError")
                                {
                                    response.ErrorCode = MeasureProUtilities.ToEnumString<MPError.ErrorCode>((MPError.ErrorCode)variable.Value.VariableValue);
                                }
                                else
                                {
                                    CommandResponse.Variable var = new CommandResponse.Variable();
                                    var.VariableName = variable.Key;
                                    var.VariableType = MeasureProUtilities.ToEnumString<API.Globals.VariableType>(variable.Value.VariableType);
                                    var.VariableValue = variable.Value.VariableValue;
                                    results.Add(var);
                                }
                            }
                            response.VariableResults = results;
                            response.Status = MeasureProUtilities.ToEnumString<CommandStatus>(CommandStatus.Complete);
                        }
                    }
                }
                // isExecuting is cleared by HasQueuedCommands when it finds the queue empty.
            }
            catch (Exception e)
            {
                // Lets the next CreateCommandSubQueue start a new worker; handles still queued
                // wait until then.
                lock (queueLock) isExecuting = false;
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {e.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
        }

        /// <summary>
        /// Checks for queued handles and, under the same lock, clears isExecuting when there are
        /// none, which is what CreateCommandSubQueue tests to decide whether to start a worker.
        /// </summary>
        private bool HasQueuedCommands()
        {
            lock (queueLock)
            {
                if (CommandQueue.Count == 0)
                    isExecuting = false;
                return CommandQueue.Count != 0;
            }
        }

    }
}
