/*
 * Runs commands registered by name in MethodDictionary.MethodDict and turns each run into a single
 * ErrorCode, waiting when a command only reports that it has started. Every run pushes a new
 * AutoResetEvent onto a per-name stack and calls MethodDictionary.Intercept. On MP_TASK_STARTED
 * the runner blocks on the top event until a CommandFinished overload writes the outcome into
 * MainWinM.ScriptHandle and sets that event, and the runner then reads
 * PreviousCommandCompletionStatus. Any other returned code counts as immediate completion.
 * GetAllModel has to supply MainWinM before commands run or finish, and all state lives in static
 * dictionaries shared by every caller.
 */
using API;
using MeasurePro.Models;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using ErrorCode = MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode;
using Globals = API.Globals;

namespace MeasurePro.CommandManager
{
    public static class MeasureProCommandManager
    {
        /// <summary>
        /// Main window model given by GetAllModel. The runners and CommandFinished reach
        /// ScriptHandle, RecordScript and AllowScriptUIUpdate through it, so while it is null their
        /// catch blocks handle the resulting exception.
        /// </summary>
        private static MainWindowM MainWinM = null;
        /// <summary>
        /// Per-name outcome of the last completion: set to false when a run starts, and set to true
        /// only when CommandFinished receives success (true or MP_TASK_SUCCESS).
        /// </summary>
        private static Dictionary<string, bool> _CommandStatusDict = new Dictionary<string, bool>();
        private static Dictionary<string, string> _CommandRecordDict = new Dictionary<string, string>();
        /// <summary>
        /// Per-name stack of completion events, which lets runs of the same name nest. If command A
        /// starts while another A is waiting, the stack holds [e1, e2] and CommandFinished sets e2,
        /// the top. The inner run pops e2, and the next CommandFinished then sets e1 for the outer
        /// run.
        /// </summary>
        private static Dictionary<string, Stack<AutoResetEvent>> CommandFinishedResetEvet = new Dictionary<string, Stack<AutoResetEvent>>();
        /// <summary>
        /// Name of the command most recently started by a runner; it is cleared only after a
        /// successful run that gets recorded.
        /// </summary>
        private static string CurrentCommand="";
        /// <summary>
        /// Stores the model reference; call it before RunCommand, RunCommandAsync or
        /// CommandFinished, all of which dereference it.
        /// </summary>
        public static void GetAllModel(MainWindowM _MainWinM)
        {
            try 
            {
                MainWinM = _MainWinM;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// True exactly when the name is a key of MethodDictionary.MethodDict. An exception from
        /// the lookup, such as a null name, is logged and gives false.
        /// </summary>
        public static bool CommandExist(string sName)
        {
            try {
                if (MethodDictionary.MethodDict.ContainsKey(sName))
                {
                    return true; 
                }
                return false;
                }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return false;
            }
        }
        public static void AddCommand(DelegateCommand curCmd, string name) { try {
            } catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            } }
        /// <summary>
        /// Pre-creates the per-name event stack with one event, plus the status entry. Both
        /// dictionaries use Add and there is no catch here, so adding a name twice, or after a
        /// runner already created it, throws ArgumentException to the caller. A later run still
        /// pushes its own event above this one.
        /// </summary>
        public static void AddCommand(string name)
        {
            CommandFinishedResetEvet.Add(name, new Stack<AutoResetEvent>());
            CommandFinishedResetEvet[name].Push(new AutoResetEvent(false));
            _CommandStatusDict.Add(name, false);
        }
        public static void RunCommand(string sName, string strArg, bool bScriptEnable = false)
        {}

        /// <summary>
        /// Awaitable runner with the same steps as the synchronous RunCommand. It returns the
        /// command's ErrorCode, MP_TASK_DOES_NOT_EXIST for an unregistered name,
        /// MP_INPUTS_INVALID_PARAMETER when the command yields neither an ErrorCode nor a
        /// Task&lt;ErrorCode&gt; (or yields MP_TASK_DOES_NOT_EXIST itself), and MP_TASK_FAILED on
        /// any exception.
        /// </summary>
        public async static Task<ErrorCode> RunCommandAsync(string sName, Object[] strArg) { try { if (MethodDictionary.MethodDict.ContainsKey(sName))
                {
                    // The first run of a name creates its stack and status entry, and later runs
                    // only push. Either way, each run owns the event on top of the stack while it
                    // executes.
                    if (!(CommandFinishedResetEvet.ContainsKey(sName)))
                    {
                        CommandFinishedResetEvet.Add(sName, new Stack<AutoResetEvent>());
                        CommandFinishedResetEvet[sName].Push(new AutoResetEvent(false));
                        _CommandStatusDict.Add(sName, false);
                    }
                    else
                    {
                        CommandFinishedResetEvet[sName].Push(new AutoResetEvent(false));
                    }
                    // Makes sure the top event starts unsignaled, so WaitOne returns only after
                    // this run's completion is reported.
                    CommandFinishedResetEvet[sName].Peek().Reset();
                    _CommandStatusDict[sName] = false;
                    DateTime startTime = DateTime.Now;
                    CurrentCommand = sName;
                    // Intercept runs the command. Its return value is handled by the two type
                    // checks below, and at most one of them can match.
                    var ret = MethodDictionary.Intercept(sName, strArg);
                    // The starting value doubles as the marker for 'no usable result'. If neither
                    // type check matches, it survives to the check below and the method returns
                    // MP_INPUTS_INVALID_PARAMETER.
                    ErrorCode retcode=ErrorCode.MP_TASK_DOES_NOT_EXIST;
                    if (ret is ErrorCode)
                    {
                        retcode = (ErrorCode)ret;
                        // MP_TASK_STARTED means the command reports its outcome later through
                        // CommandFinished. The real code is read from ScriptHandle after the event
                        // is set, because CommandFinished writes it there before setting the
                        // event.
                        if (ErrorCode.MP_TASK_STARTED == retcode)
                        {
                            // Task.Run moves the blocking WaitOne to a thread-pool thread, so the
                            // awaiting caller is not blocked. With ConfigureAwait(false), the code
                            // after this await can continue on a pool thread instead of the
                            // captured context.
                            await (Task.Run(() => { return CommandFinishedResetEvet[sName].Peek().WaitOne(); }).ConfigureAwait(false));
                            CommandFinishedResetEvet[sName].Pop();
                            retcode = MainWinM.ScriptHandle.PreviousCommandCompletionStatus;
                        }
                        else
                        {
                            // On an immediate result this run's event is popped unused.
                            // CommandFinished then publishes the code to ScriptHandle and the
                            // CommandError script variable, and the event it sets is whichever one
                            // is now on top of the stack.
                            CommandFinishedResetEvet[sName].Pop();
                            MainWinM.ScriptHandle.SetPreviousCommandState(sName, retcode);
                            CommandFinished(sName, strArg, retcode);
                        }
                    }
                    // A Task<ErrorCode> is awaited first, and its result is then handled just like
                    // a directly returned ErrorCode, including the wait on MP_TASK_STARTED.
                    if (ret is Task<ErrorCode>)
                    {
                        Task<ErrorCode> commandTask = (Task<ErrorCode>)ret;
                        // If the command's task faults, await rethrows its exception and the catch
                        // returns MP_TASK_FAILED.
                        await commandTask;
                        if (ErrorCode.MP_TASK_STARTED == commandTask.Result)
                        {
                            // This await has no ConfigureAwait(false), so it resumes on the
                            // captured synchronization context when there is one.
                            await (Task.Run(() => { return CommandFinishedResetEvet[sName].Peek().WaitOne(); }));
                            CommandFinishedResetEvet[sName].Pop();
                            retcode = MainWinM.ScriptHandle.PreviousCommandCompletionStatus;
                        }
                        else
                        {
                            CommandFinishedResetEvet[sName].Pop();
                            MainWinM.ScriptHandle.SetPreviousCommandState(sName, commandTask.Result);
                            CommandFinished(sName, strArg, commandTask.Result);
                            retcode = commandTask.Result;
                        }
                    }
                    MainWinM.AllowScriptUIUpdate = true;
                    // For example, MP_TASK_SUCCESS with RecordScript on is recorded and returned,
                    // while MP_TASK_FAILED is returned without recording. A return of any other
                    // type leaves retcode at MP_TASK_DOES_NOT_EXIST and ends as
                    // MP_INPUTS_INVALID_PARAMETER.
                    if (retcode != ErrorCode.MP_TASK_DOES_NOT_EXIST)
                    {
                        if (MainWinM.RecordScript && ErrorCode.MP_TASK_SUCCESS == retcode)
                        {
                            // Recording is handed to MeasureProUtilities.InvokeUIAction at Normal
                            // dispatcher priority. The RecordCommand overload that takes the
                            // argument array is used only when strArg is not null.
                            MeasureProUtilities.InvokeUIAction(() =>
                            {
                                if (strArg != null)
                                {
                                    MainWinM.ScriptHandle.RecordCommand(sName, strArg, "");
                                }
                                else
                                {
                                    MainWinM.ScriptHandle.RecordCommand(sName, "");
                                }
                            }, false, DispatcherPriority.Normal);
                            CurrentCommand = "";
                        }
                        return retcode;
                    }
                    LogError.logger.Warn("Message:" + sName + " Function does not match MeasurePro's Internal Standards. Does not return an ErrorCode and may not execute properly.");
                    return ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                }
                // An unregistered name returns without touching the event stacks or the status
                // dictionary.
                LogError.logger.Warn("This command is not registered. : " + sName) ;
                        return ErrorCode.MP_TASK_DOES_NOT_EXIST;
                    }  catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return ErrorCode.MP_TASK_FAILED;
            }
            
        }
        /// <summary>
        /// Blocking twin of RunCommandAsync with the same push, Intercept, wait and record steps.
        /// It waits with WaitOne and Task.Wait on the calling thread, so the caller is held until
        /// CommandFinished sets the event. Unlike the async version, it does not log an
        /// unregistered name.
        /// </summary>
        static public ErrorCode RunCommand(string sName, Object[] strArg) { ErrorCode ret = ErrorCode.MP_TASK_DOES_NOT_EXIST; try { if (MethodDictionary.MethodDict.ContainsKey(sName))
                {
                    if (!(CommandFinishedResetEvet.ContainsKey(sName)))
                    {
                        CommandFinishedResetEvet.Add(sName, new Stack<AutoResetEvent>());
                        CommandFinishedResetEvet[sName].Push(new AutoResetEvent(false));
                        _CommandStatusDict.Add(sName, false);
                    }
                    else
                    {
                        CommandFinishedResetEvet[sName].Push(new AutoResetEvent(false));
                    }
                    CommandFinishedResetEvet[sName].Peek().Reset();
                    _CommandStatusDict[sName] = false;
                    DateTime startTime = DateTime.Now;
                    CurrentCommand = sName;
                    var retObj = MethodDictionary.Intercept(sName, strArg);
                    
                    //error code return is deducted when return status is returned
                    if (retObj is ErrorCode)
                    {
                        ret = (ErrorCode)retObj;
                        if (ErrorCode.MP_TASK_STARTED == ret)
                        {
                            // Blocks this thread with no timeout until a CommandFinished overload
                            // sets the top event.
                            CommandFinishedResetEvet[sName].Peek().WaitOne();
                            CommandFinishedResetEvet[sName].Pop();
                            ret = MainWinM.ScriptHandle.PreviousCommandCompletionStatus;
                        }
                        else
                        {
                            CommandFinishedResetEvet[sName].Pop();
                            MainWinM.ScriptHandle.SetPreviousCommandState(sName, ret);
                            CommandFinished(sName, strArg, ret);
                        }
                    }
                    //Task is deducted when a call is an asynchronous call
                    if (retObj is Task<ErrorCode>)
                    {
                        Task<ErrorCode> commandTask = (Task<ErrorCode>)retObj;
                        // Task.Wait blocks until the command's task completes. A faulted task
                        // throws here, and the catch returns MP_TASK_FAILED.
                        commandTask.Wait();
                        if (ErrorCode.MP_TASK_STARTED == commandTask.Result)
                        {
                            CommandFinishedResetEvet[sName].Peek().WaitOne();
                            CommandFinishedResetEvet[sName].Pop();
                            ret = MainWinM.ScriptHandle.PreviousCommandCompletionStatus;
                        }
                        else
                        {
                            CommandFinishedResetEvet[sName].Pop();
                            MainWinM.ScriptHandle.SetPreviousCommandState(sName, commandTask.Result);
                            CommandFinished(sName, strArg, commandTask.Result);
                            ret= commandTask.Result;
                        }
                    }
                    MainWinM.AllowScriptUIUpdate = true;
                    if (ret != ErrorCode.MP_TASK_DOES_NOT_EXIST)
                    {
                        if (MainWinM.RecordScript && ErrorCode.MP_TASK_SUCCESS == ret)
                        {
                            MeasureProUtilities.InvokeUIAction(() =>
                            {
                                if (strArg != null)
                                {
                                    MainWinM.ScriptHandle.RecordCommand(sName, strArg, "");
                                }
                                else
                                {
                                    MainWinM.ScriptHandle.RecordCommand(sName, "");
                                }
                            }, false, DispatcherPriority.Normal);
                            CurrentCommand = "";
                        }
                        return ret;
                    }
                    LogError.logger.Warn("Message:"  + sName + " Function does not match MeasurePro's Internal Standards. Does not return an ErrorCode and may not execute properly.");
                    return ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                }
            return ErrorCode.MP_TASK_DOES_NOT_EXIST;
                    }  catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return ErrorCode.MP_TASK_FAILED;
            } }

        /// <summary>
        /// Its signature fits a thread-pool WaitCallback. It holds its thread for 300 minutes and
        /// then sets the ManualResetEvent passed as state, and a state of any other type throws
        /// InvalidCastException.
        /// </summary>
        static void WaitEventFunc(object state)
        {
            ManualResetEvent waitEvent = (ManualResetEvent)state;
            Thread.Sleep(TimeSpan.FromMinutes(300));
            waitEvent.Set();
        }
        /// <summary>
        /// Returns every stacked completion event of each name in MethodDict to unsignaled, so a
        /// Set that no runner consumed cannot release a later WaitOne. Names absent from MethodDict
        /// are skipped.
        /// </summary>
        public static void ResetAllEventsForExit() { try {
                // Reset ALl Thread
                foreach (string sName in MethodDictionary.MethodDict.Keys)
                {
                    if (CommandFinishedResetEvet.ContainsKey(sName))
                    {
                        foreach (AutoResetEvent finishedEvent in CommandFinishedResetEvet[sName])
                        {
                            finishedEvent.Reset();
                        }
                    }
                }
            } catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            } }
        public static void RunCommand_NoWait(string sName, string strArg)
        { }
        // Mark this command completed
        public static void CommandFinished(string sName, bool Successful = true) { try {
                if (MethodDictionary.MethodDict.ContainsKey(sName))
                {
                    ErrorCode error = Successful ? ErrorCode.MP_TASK_SUCCESS : ErrorCode.MP_TASK_FAILED;
                    // The outcome is written to ScriptHandle and the CommandError script variable
                    // before the event is set, because the waiting runner reads
                    // PreviousCommandCompletionStatus as soon as WaitOne returns.
                    MainWinM.ScriptHandle.SetPreviousCommandState(sName, error);
                    MainWinM.ScriptHandle.ScriptVariable("CommandError", Globals.VariableType.ErrorCode, MeasureProUtilities.ToEnumString(error), true);
                    _CommandStatusDict[sName] = Successful;
                    // The 50 ms pause sits between storing the state and setting the event, so a
                    // waiting runner resumes no earlier than 50 ms after the outcome was stored.
                    Thread.Sleep(50);
                    // Sets only the top event, which releases the most recent waiting run of this
                    // name. If the name has no event stack yet, the lookup throws and the catch
                    // logs the exception together with the command name.
                    CommandFinishedResetEvet[sName].Peek().Set();

                    LogError.logger.Info("Command " + sName + " Successful :" + Successful.ToString());
                }
                else
                {
                    LogError.logger.Warn("Command "+ sName + " Not Registered");
                }
                }catch(Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                LogError.logger.Error("Exception Input Command name: " + sName);
            } }
        /// <summary>
        /// The ErrorCode form stores the code as given, and the status entry becomes true only for
        /// MP_TASK_SUCCESS. For example, MP_TASK_FAILED or any other code stores false.
        /// </summary>
        public static void CommandFinished(string sName, ErrorCode Successful) { try {
                if (MethodDictionary.MethodDict.ContainsKey(sName))
                  {
                    bool bSuccessful = Successful == ErrorCode.MP_TASK_SUCCESS;
                    MainWinM.ScriptHandle.SetPreviousCommandState(sName, Successful);
                    MainWinM.ScriptHandle.ScriptVariable("CommandError", Globals.VariableType.ErrorCode, MeasureProUtilities.ToEnumString(Successful), true);
                    _CommandStatusDict[sName] = bSuccessful;
                    Thread.Sleep(50);
                    CommandFinishedResetEvet[sName].Peek().Set();

                    LogError.logger.Info("Command " + sName + " Successful :" + Successful.ToString());
                }
                else
                {
                    LogError.logger.Warn("Command "+ sName + " Not Registered");
                }
                }catch(Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                LogError.logger.Error("Exception Input Command name: " + sName);
            } }
        /// <summary>
        /// Follows the two-argument bool form step for step.
        /// </summary>
        public static void CommandFinished(string sName, object[] input_parameters, bool Successful = true) { try {
                if (MethodDictionary.MethodDict.ContainsKey(sName))
                {
                    ErrorCode error = Successful ? ErrorCode.MP_TASK_SUCCESS : ErrorCode.MP_TASK_FAILED;
                    MainWinM.ScriptHandle.SetPreviousCommandState(sName, error);
                    MainWinM.ScriptHandle.ScriptVariable("CommandError", Globals.VariableType.ErrorCode, MeasureProUtilities.ToEnumString(error), true);
                    _CommandStatusDict[sName] = Successful;
                    Thread.Sleep(50);
                    CommandFinishedResetEvet[sName].Peek().Set();

                    LogError.logger.Info("Command " + sName + " Successful :" + Successful.ToString());
                }
                else
                {
                    LogError.logger.Warn("Command "+ sName + " Not Registered");
                }
                }catch(Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                LogError.logger.Error("Exception Input Command name: " + sName);
            } }
        /// <summary>
        /// The runners call this overload after an immediate result, and it behaves like the
        /// two-argument ErrorCode form.
        /// </summary>
        public static void CommandFinished(string sName, object[] input_parameters, ErrorCode Successful) { try {
                if (MethodDictionary.MethodDict.ContainsKey(sName))
                {
                    
                    bool bSuccessful = Successful == ErrorCode.MP_TASK_SUCCESS;
                    MainWinM.ScriptHandle.SetPreviousCommandState(sName, Successful);
                    MainWinM.ScriptHandle.ScriptVariable("CommandError", Globals.VariableType.ErrorCode, MeasureProUtilities.ToEnumString(Successful), true);
                    _CommandStatusDict[sName] = bSuccessful;
                    Thread.Sleep(50);
                    CommandFinishedResetEvet[sName].Peek().Set();

                    LogError.logger.Info("Command " + sName + " Successful :" + Successful.ToString());
                }
                else
                {
                    LogError.logger.Warn("Command "+ sName + " Not Registered");
                }
                }catch(Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                LogError.logger.Error("Exception Input Command name: " + sName);
            } }
        /// <summary>
        /// Shows 'Run Command: ' plus the name on the main window status bar, but only while the
        /// script-recording indicator is Visible; with no model set it does nothing.
        /// </summary>
        public static void WriteCmdHistory(string sName) { try {
                //If the current state == Recording 
                if (MainWinM != null && MainWinM.ScriptRecrordingInProgressVisibility == System.Windows.Visibility.Visible)
                {
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Run Command: " + sName, Globals.StatusBarMessage.Information, 10000, "WriteCmdHistory");
                }
                }catch(Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            } }

    }

}
