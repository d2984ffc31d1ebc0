/*
 * Runs a list of script items one step at a time for a parent ScriptHandle. Before each item is
 * dispatched through the command manager, '#'-prefixed variable references in its parameters are
 * resolved. Items come from a .apispt file, one XML-serialized item per line, or from a list
 * passed in directly. ExecuteScript drives ScriptLineExecute, which runs the item at CurScriptIdx
 * through ExecuteCommand and then advances the index; a run stops on cancel, failure, end of list
 * or an unhit breakpoint. Each command writes a CommandError variable on the parent, and when the
 * last nested sub-queue finishes, the index, loop stack and local variables are copied onto the
 * parent.
 */
using log4net.Core;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace MeasurePro.Models
{
    /// <summary>
    /// Holds the state of one sub-script run: its items, cursor, local variables and loop stack.
    /// The parent handle supplies the stop and pause flags, the completion status and the global
    /// variables shared with the main script.
    /// </summary>
    public class SubScriptExecutionHandle
    {
        // Handle to main execute commnands 
        private ScriptHandle Handle = null;
        /// <summary>
        /// Active Script Commands List 
        /// </summary>
        public List<ViewModels.ScriptItemNew> ScriptLines = new List<ViewModels.ScriptItemNew>();
        /// <summary>
        /// Cast sub script as script item 
        /// assuming the parent script is the command 
        /// that run the sub script
        /// </summary>
        public ViewModels.ScriptItemNew Parent = null;

        /// <summary>
        /// Item most recently run by ScriptLineExecute. It is kept so that item's tree view
        /// selection can be cleared after CurScriptIdx has already moved on.
        /// </summary>
        private ViewModels.ScriptItemNew LastRan = null;

        /// <summary>
        /// Current Executing Script Index
        /// </summary>
        public int CurScriptIdx = 0;

        /// <summary>
        /// Current script identifier (script can call child script)
        /// </summary>
        public int Identifier = 0;

        /// <summary>
        /// Command name of the item currently being run; it is used in error prompts, in logs and
        /// to tell the parent which command's variable storage to empty.
        /// </summary>
        private string PreviousCommandName { get; set; } = "";

        /// <summary>
        /// Global Variables buffer to store user variables
        /// </summary>
        public Dictionary<string, API.Globals.ScriptVariable> Variables { get; private set; }
        public Dictionary<string, ViewModels.ScriptItemNew> LabelNodes {get;set;}

        /// <summary>
        /// Set only by a successful LoadScript and empty for queues loaded with LoadQueue.
        /// ExecuteScript passes it to CommandFinished when it ends.
        /// </summary>
        private string FilePath = "";

        /// <summary>
        /// Loop records with the newest on top. ExecuteScript pops the records whose
        /// LoopIndentifier is above the current item's before running, and hands the remaining
        /// stack to the parent (or null if empty) when the last sub-queue ends.
        /// </summary>
        public Stack<ScriptLoopDetails> InternalLoops;

        /// <summary>
        /// When true, a failed command is logged instead of prompting the user, and the main
        /// window's script icon is left untouched when the run ends.
        /// </summary>
        public bool RuninBackground = false;
        /// <summary>
        /// Leaves Handle null. Most assignments repeat the field initializers, but Variables and
        /// InternalLoops have no initializer and get their instances only here.
        /// </summary>
        public SubScriptExecutionHandle()
        {
            Handle = null;
            ScriptLines = new List<ViewModels.ScriptItemNew>();
            Parent = null;
            LastRan = null;
            CurScriptIdx = 0;
            Identifier = 0;
            FilePath = "";
            Variables = new Dictionary<string, API.Globals.ScriptVariable>();
            InternalLoops = new Stack<ScriptLoopDetails>();
            RuninBackground = false;
        }
        /// <summary>
        /// Same initial state as the parameterless constructor, but bound to the parent handle
        /// whose flags, status and variables the execution methods read and write.
        /// </summary>
        public SubScriptExecutionHandle(ScriptHandle handle)
        {
            Handle = handle;
            ScriptLines = new List<ViewModels.ScriptItemNew>();
            Parent = null;
            LastRan = null;
            CurScriptIdx = 0;
            Identifier = 0;
            FilePath = "";
            Variables = new Dictionary<string, API.Globals.ScriptVariable>();
            InternalLoops = new Stack<ScriptLoopDetails>();
            RuninBackground = false;
        }

        /// <summary>
        /// Accepts only files whose extension is exactly '.apispt'; the string comparison is
        /// case-sensitive. Any other extension, or a missing file, returns
        /// MP_INPUTS_INVALID_PARAMETER without touching the current items. Read or parse exceptions
        /// are logged and return MP_TASK_FAILED, possibly after the list has already been cleared.
        /// </summary>
        public MPError.ErrorCode LoadScript(string filePath)
        {

            try
            {
                if (Path.GetExtension(filePath) == ".apispt")
                {
                    if (!File.Exists(filePath))
                    {

                        return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                    }
                    // Remove all of the previous loaded commnands 
                    ScriptLines.Clear();
                    // Clearing the loop stack and Parent drops run state tied to the old items.
                    // Variables is not reset, and CurScriptIdx is reset only after the whole file
                    // has been read.
                    InternalLoops.Clear();
                    Parent = null;

                    string line = "";
                    using (StreamReader stream = new System.IO.StreamReader(filePath))
                    {
                        // Each line is deserialized as one SerializableScriptItem; a line whose
                        // result is not that type adds no item.
                        while ((line = stream.ReadLine()) != null)
                        {
                            {

                                // DRY LOGIC START
                                object returnedObj = MeasureProUtilities.XmlDeserializeFromString(line, typeof(SerializableScriptItem));
                                
                                if(returnedObj is SerializableScriptItem serializableItem)
                                {


                                    // Each item is constructed and appended inside InvokeUIAction,
                                    // the same route ScriptLineExecute uses to change tree view
                                    // selection.
                                    MeasureProUtilities.InvokeUIAction(() =>
                                    {
                                        // The new item is bound to the parent handle and named by
                                        // the serialized command, and the serialized return
                                        // variable name is copied onto it.
                                        ViewModels.ScriptItemNew si = new ViewModels.ScriptItemNew(_ScriptControl: Handle, null, serializableItem.Name) { ReturnVariablename = serializableItem.ReturnVariableName };

                                        // Each saved parameter keeps its runtime type, and its
                                        // type is recorded at the same position, so
                                        // InputParameters and ArgumentTypesArray stay aligned by
                                        // index.
                                        foreach (var inputParam in serializableItem.InputParameters)
                                        {
                                            si.InputParameters.Add(inputParam);
                                            si.ArgumentTypesArray.Add(inputParam.GetType());
                                        }

                                        ScriptLines.Add(si);

                                    });
                                }
                                // DRY LOGIC END
                            }
                        }
                    }

                    // Reset handle's main working index  
                    // Script main executing index is served by handle
                    CurScriptIdx = 0;
                    FilePath = filePath;

                    return MPError.ErrorCode.MP_TASK_SUCCESS;

                }
                else
                {
                    return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return MPError.ErrorCode.MP_TASK_FAILED;
            }

        }
        /// <summary>
        /// Load a script solely from a Dragged block of scripts in script editor 
        /// </summary>
        /// <param name="lines"></param>
        /// <returns></returns>
        public MPError.ErrorCode LoadQueue(List<ViewModels.ScriptItemNew> lines)
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Remove all of the previous loaded commnands 
                ScriptLines.Clear();
                ScriptLines = lines;
                ret = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }
        /// <summary>
        /// Runs one item: index selects the item whose parameters are resolved, while command_name
        /// selects what the command manager runs. Returns the command's own status. A parameter
        /// that names a variable resolving to nothing gives MP_SCRIPT_NULL_VARIABLE, and any
        /// exception, such as an index outside ScriptLines, gives MP_TASK_FAILED.
        /// </summary>
        public async Task<MPError.ErrorCode> ExecuteCommand(string command_name, int index)
        {
            MPError.ErrorCode execute_command_status = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                var currentCommand = ScriptLines[index];

                // Fetch all variables existing in each scriptlines as inputs of the command
                // Note: input parameter is always an object of the command with a basic type
                // Possible basic type are int, double, string and list<string>
                // parameter of a script item is always stored as string
                object[] input_params;
                if (currentCommand.InputParameters != null)
                {
                    //Populate each input values of the command with actual parameter passed
                    int index1 = 0;
                    // ToArray gives a separate array, so the substitutions below never change the
                    // item's stored parameters, and the same item resolves afresh on every run.
                    input_params = currentCommand.InputParameters.ToArray();
                    foreach (var item in input_params)
                    {
                        // Commands listed in the parent's VariablePassList receive their
                        // parameters unresolved, for example raw '#name' text.
                        if (!Handle.VariablePassList.Contains(command_name))
                        {
                            // Update the passed command inputs with actual variable values from script
                            if (item is string)
                            {
                                // A string parameter is replaced by the variable's value when
                                // GetVariableValue resolves it; for example, '#count' with
                                // Variables["count"] holding 5 passes 5. Unresolved text is passed
                                // through as a literal, and 'Assign Variable' always gets the
                                // literal whenever lookup fails.
                                string variableName = (string)item;
                                KeyValuePair<string, API.Globals.ScriptVariable> variableValue = GetVariableValue(variableName);
                                //It worked
                                if (variableValue.Value != null)
                                {
                                    input_params[index1] = variableValue.Value.VariableValue;
                                }
                                else if (!Variables.ContainsKey(variableName) || command_name == "Assign Variable")
                                    // Store user string input
                                    input_params[index1] = item;
                                else if (Variables.ContainsKey(variableName) && Variables[variableName] != null)
                                    // Store user string input
                                    input_params[index1] = item;
                                else
                                {
                                    // Reached only when the text is a key of Variables whose entry
                                    // is null. The command is not run, and the parent's
                                    // CommandError variable is set to this error unless the
                                    // command is 'Error Handle'.
                                    execute_command_status = MPError.ErrorCode.MP_SCRIPT_NULL_VARIABLE;
                                    string handlehead = "CommandError";
                                    if (command_name != "Error Handle")
                                    {
                                        Handle.ScriptVariable(handlehead, API.Globals.VariableType.ErrorCode,
                                        execute_command_status.ToEnumString(),
                                        true);
                                    }
                                    return execute_command_status;
                                }
                            }
                            else if (item is List<string>)
                            {
                                // List parameters are flattened to a list of strings: list
                                // variables expand to one entry per element and scalars are
                                // converted to string.
                                List<string> dataVariable = new List<string>();

                                // For example, ['#names', 'x'], where names is a ListString
                                // holding a List<object> of 'a' and 'b', becomes ['a', 'b', 'x'].
                                foreach (var variable in ((List<string>)item))
                                {
                                    KeyValuePair<string, API.Globals.ScriptVariable> ListVariableValue = GetVariableValue(variable);

                                    if (ListVariableValue.Value != null)
                                    {
                                        if (ListVariableValue.Value.VariableType == API.Globals.VariableType.ListString
                                            || ListVariableValue.Value.VariableType == API.Globals.VariableType.ListVariable)
                                        {
                                            // A single element indexed out of a list by
                                            // GetVariableValue keeps the list's type but holds a
                                            // string, so it is added as one entry rather than
                                            // enumerated.
                                            if (ListVariableValue.Value.VariableValue is String)
                                            {
                                                dataVariable.Add((string)ListVariableValue.Value.VariableValue);
                                            }
                                            else
                                            {
                                                // Any other value of a list-typed variable must be a
                                                // List<object>; a value of a different type throws,
                                                // and ExecuteCommand returns MP_TASK_FAILED.
                                                foreach (var listdata in (List<object>)ListVariableValue.Value.VariableValue)
                                                {
                                                    dataVariable.Add(listdata.ToString());
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Scalar variables contribute their string form, and a
                                            // null value adds a null entry.
                                            dataVariable.Add(ListVariableValue.Value.VariableValue?.ToString());
                                        }

                                    }
                                    else
                                    {
                                        // check if the list has null value Variables
                                        if (variable.Substring(0, 1) == "#") // Implement variable with #
                                        {

                                            execute_command_status = MPError.ErrorCode.MP_SCRIPT_NULL_VARIABLE;
                                            string handlehead = "CommandError";
                                            if (command_name != "Error Handle")
                                            {
                                                Handle.ScriptVariable(handlehead, API.Globals.VariableType.ErrorCode,
                                                    execute_command_status.ToEnumString(),
                                                    true);
                                            }
                                            return execute_command_status;
                                        }
                                        else
                                        {
                                            dataVariable.Add(variable);
                                        }
                                    } //END LIST OF USER STRING INPUT PARAM

                                } // END FOREACH LOOP OF USER STRING PARAM

                                // The flattened list replaces the parameter at the same position.
                                // Parameters that are neither string nor List<string> pass
                                // unchanged.
                                input_params[index1] = dataVariable;

                            }// END USER STRING PARAM PROCESSING
                        } // END VARIABLE CHECK
                        index1++;
                    } // END INPUT PARAMS FOREACH LOOP
                }
                else
                {
                    input_params = null;
                } // END INPUT IS ZERO

                
                // Reports the command on the main window's status bar before it runs.
                MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Executing Command:" + command_name, API.Globals.StatusBarMessage.Information, 10000, "ExecuteCommand");
                // Start of execution process
                execute_command_status = await CommandManager.MeasureProCommandManager.RunCommandAsync(command_name, input_params)
                    .ConfigureAwait(false);
                
                // Because of ConfigureAwait(false), the code after the await may run on a
                // thread-pool thread rather than the caller's context. CommandError is taken from
                // the parent's PreviousCommandCompletionStatus, not from the status just returned.
                // Since 'Error Handle' never overwrites it, an Error Handle item still sees the
                // value left by the command before it.
                string handlehead2 = "CommandError";
                if (command_name != "Error Handle")
                {
                    Handle.ScriptVariable(handlehead2, API.Globals.VariableType.ErrorCode,
                        Handle.PreviousCommandCompletionStatus.ToEnumString(),
                        true);
                }
                // Stop of execution process
                return execute_command_status;

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return MPError.ErrorCode.MP_TASK_FAILED;
            }
        } // ExecuteCommand routine
        /// <summary>
        /// Performs one step at CurScriptIdx and reports whether the caller may continue. It
        /// returns MP_TASK_SUCCESS after running an item, skipping one or reaching a stop point,
        /// and MP_TASK_CANCELLED on stop, pause or a declined error prompt. An empty list gives
        /// MP_PROJECT_INPUT_INVALID, and an exception gives MP_TASK_FAILED. Exits that end the run
        /// clear ScriptRunning and HidePopups.
        /// </summary>
        private async Task<MPError.ErrorCode> ScriptLineExecute()
        {
            try
            {
                // The parent's variable storage is emptied at the start of every step, even one
                // that then stops.
                Handle.VariableStorage.Clear(); // Variable storage prototype - clear engine storage,
                // StopScript is consumed here, so a later run is not cancelled by the same
                // request. ScriptPaused is left set, so a paused script keeps returning
                // MP_TASK_CANCELLED until the flag is cleared.
                if (Handle.StopScript || Handle.ScriptPaused)
                {
                    LogError.logger.Info("Script Stopped");
                    Handle.StopScript = false;
                    ScriptHandle.ScriptRunning = false;
                    MeasureProUtilities.HidePopups = false;
                    return MPError.ErrorCode.MP_TASK_CANCELLED;
                }
                if (ScriptLines.Count < 1)
                {
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                        Properties.Resources.PopUpPleaseChooseAScriptToRun,
                        Properties.Resources.PopUpMeasureProScriptHandle,
                       MessageBoxButton.OK, 
                       MessageBoxImage.Hand, false,
                       "ScriptLineExecute");
                    ScriptHandle.ScriptRunning = false;
                    MeasureProUtilities.HidePopups = false;
                    return MPError.ErrorCode.MP_PROJECT_INPUT_INVALID;


                }
                // Because && binds tighter than ||, this stops either past the end or at a
                // breakpoint not yet hit. The item is then marked hit so the next call runs it.
                // With a breakpoint on item 3, the first call at index 3 stops and the second runs
                // it; running clears bHit again, so it stops on the next pass.
                if (CurScriptIdx >= ScriptLines.Count || ScriptLines[CurScriptIdx].bStop && !ScriptLines[CurScriptIdx].bHit)
                {
                    if (CurScriptIdx >= ScriptLines.Count)
                    {
                        // Handle the case where there is a manual stop at the end of a script
                        // Script may be set to repeat - best to reset to beginning
                        CurScriptIdx = 0;
                    }
                    Handle.StopScript = false;
                    // In the past-the-end case, this marks item 0 after the wrap above.
                    ScriptLines[CurScriptIdx].bHit = true;
                    ScriptHandle.ScriptRunning = false;
                    MeasureProUtilities.HidePopups = false;
                    return MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                if (ScriptLines[CurScriptIdx].Enable)
                {
                    ScriptLines[CurScriptIdx].bHit = false;
                    PreviousCommandName = ScriptLines[CurScriptIdx].CommandName;
                    LastRan = ScriptLines[CurScriptIdx];
                    // The failing status overwrites the parent's completion status, while a
                    // success leaves whatever status the parent already holds.
                    MPError.ErrorCode command_status = await ExecuteCommand(PreviousCommandName, CurScriptIdx);
                    if (command_status != MPError.ErrorCode.MP_TASK_SUCCESS)
                        Handle.PreviousCommandCompletionStatus = command_status;
                    // This reads the parent's status rather than command_status, so an error the
                    // command recorded on the parent is also handled here.
                    if (Handle.PreviousCommandCompletionStatus != MPError.ErrorCode.MP_TASK_SUCCESS)
                    {
                        // No prompt is shown when the next item is 'Error Handle'. The status then
                        // stays non-success for that item to deal with.
                        bool pop_up = true;
                        // Check if Error handle is next as a workaround to reduce complexity for user
                        if (ScriptLines.Count > CurScriptIdx + 1 && ScriptLines[CurScriptIdx + 1].CommandName == "Error Handle")
                        {
                            // Handle the error but DONT pop up
                            pop_up = false;
                        }
                        // Raise popup error - Stops script and informs use the error has occured
                        // Try not to poproll inside a backkground session
                        if (pop_up && !RuninBackground)
                        {
                            string info_msg = "";
                            // For instrument SDK failures, the parent's SDK error message is
                            // appended to the prompt text.
                            if (Handle.PreviousCommandCompletionStatus == MPError.ErrorCode.MP_INSTR_SDK_FAILED)
                            {
                                info_msg = PreviousCommandName + " " + 
                                    Properties.Resources.PopUpCommandWasUnsuccessfullWithError + ": "
                                +Handle.PreviousCommandCompletionStatus.ToEnumString() + ". " 
                                + Handle.InstrumentSDKErrorMessage +
                                Properties.Resources.PopUpDoYouWishToDiscardAndContinue ;
                            }
                            else
                            {
                                info_msg = PreviousCommandName + " " +
                                    Properties.Resources.PopUpCommandWasUnsuccessfullWithError + ": "
                                                            + Handle.PreviousCommandCompletionStatus.ToEnumString()
                                                            + Properties.Resources.PopUpDoYouWishToDiscardAndContinue;
                            }
                            
                            // The prompt asks whether to discard the error and continue. No ends
                            // the run with CurScriptIdx still on the failing item; Yes resets the
                            // status and moves on.
                            var user_popup_input = MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                                            info_msg, Properties.Resources.PopUpMeasureProScriptHandle,
                                           MessageBoxButton.YesNo, MessageBoxImage.Hand, true,
                                           "ScriptLineExecute");
                            // Stop the script from running 
                            if (user_popup_input == MessageBoxResult.No)
                            {
                                ScriptHandle.ScriptRunning = false;
                                MeasureProUtilities.HidePopups = false;
                                LogError.logger.Debug("ScriptTimer: " + "Previous command  "
                                    + PreviousCommandName + "  was unsuccessful. "
                                    + "User Stopped Script");
                                return MPError.ErrorCode.MP_TASK_CANCELLED;
                            }
                            else
                            {
                                // Set the status to success so the script does not stop again on the same error
                                Handle.PreviousCommandCompletionStatus = MPError.ErrorCode.MP_TASK_SUCCESS;

                                LogError.logger.Debug("ScriptTimer: " + "Previous command  "
                                    + PreviousCommandName + "  was unsuccessful. "
                                    + "User Ignored Error");
                            }
                        }
                        else
                        {
                            // Reached when 'Error Handle' is next or when running in the
                            // background; the error is only logged and the step continues.
                            LogError.logger.Info("ScriptTimer: " + "Current Command " 
                                + PreviousCommandName
                                + " Executed. Errorcode " + Handle.PreviousCommandCompletionStatus.ToString() 
                                + " occured but user has Error Handle set");
                        }
                    } // END if(Handle.PreviousCommandCompletionStatus != MPError.ErrorCode.MP_TASK_SUCCESS)
                    LogError.logger.Info("ScriptTimer: " + "Current Command " + PreviousCommandName + " Executed. CurScriptIdx: " + CurScriptIdx.ToString());
                    Handle.EmptyVariableStorage(PreviousCommandName); // Handle Deletion of message from executed input (Communication Blocks)
                    // Advances after the command even when the user chose to continue past an
                    // error.
                    CurScriptIdx++;

                    //Set last Script as deselected.
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        // Uses LastRan because CurScriptIdx has already advanced by the time this
                        // runs.
                        MultiSelectTreeView.SetIsItemSelected(LastRan, false);
                    });

                    // Condition to improve performance
                    if (CurScriptIdx >= ScriptLines.Count)
                    {
                        // Past the last item there is nothing to select; the next call wraps the
                        // index, or the caller's loop ends.
                        return MPError.ErrorCode.MP_TASK_SUCCESS;
                    }
                    
                    //Next script as selected
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        // NOTE: if this throws an exception indexoutofrange ,  
                        // check if the plate layout or script editor doesn't have any commands.
                        MultiSelectTreeView.SetIsItemSelected(ScriptLines[CurScriptIdx], true);

                    });

                }
                else if (!ScriptLines[CurScriptIdx].Enable)
                {
                    // Disabled items are skipped without touching bHit or the parent's status. The
                    // breakpoint check comes first, so a breakpoint on a disabled item still stops
                    // the run.
                    CurScriptIdx++;
                }
                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {

                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                // An exception clears the run flags just as a stop does.
                ScriptHandle.ScriptRunning = false;
                MeasureProUtilities.HidePopups = false;
                return MPError.ErrorCode.MP_TASK_FAILED;
            }

        }
        /// <summary>
        /// Executes the loaded script lines
        /// </summary>
        /// <param name="RunSingle"> Fill with true to set to RUNSINGLE script state else RunCommand is called</param>
        /// <returns></returns>
        public async Task<MPError.ErrorCode> ExecuteScript(bool RunSingle = false)
        {

            // Returned unchanged if an exception occurs before any step runs; otherwise it holds
            // the status of the last step.
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {

                // It is cleared again only when the last sub-queue ends or a step ends the run, so
                // a nested sub-queue leaves it set.
                ScriptHandle.ScriptRunning = true;

                if (InternalLoops.Count != 0 && CurScriptIdx <= ScriptLines.Count - 1)
                {
                    // Drops loop records that the current item has left. First() on a Stack
                    // returns the top, and the for loop never increments i, so it pops while the
                    // stack is non-empty and the top's identifier is above the item's. With tops
                    // 3, 2, 1 and an item at 1, it pops 3 and 2 and keeps 1.
                    if (InternalLoops.First().LoopIndentifier != ScriptLines[CurScriptIdx].LoopIndentifier)
                    {
                        // Pop all the loops that are no longer essential 
                        for (int i = 0; i < InternalLoops.Count;)
                        {

                            if (InternalLoops.First().LoopIndentifier <= ScriptLines[CurScriptIdx].LoopIndentifier)
                                break;
                            else
                            {
                                InternalLoops.Pop();
                            }
                        }
                    }
                }
                // RunSingle performs exactly one step from the current index; otherwise a full run
                // restarts from item 0.
                if (RunSingle)
                {
                    ret = await ScriptLineExecute();
                }
                else
                {
                    CurScriptIdx = 0;
                    while (CurScriptIdx < ScriptLines.Count)
                    {

                        // Read before the step, because ScriptLineExecute marks the breakpoint as
                        // hit. Checked afterwards, the flag would already be set and the loop
                        // would not stop there.
                        bool stopAtBreakpoint = ScriptLines[CurScriptIdx].bStop && !ScriptLines[CurScriptIdx].bHit;
                        ret = await ScriptLineExecute();
                        // Blocks the current thread for 10 ms between steps.
                        Thread.Sleep(10);
                        if (ret != MPError.ErrorCode.MP_TASK_SUCCESS || stopAtBreakpoint)
                        {
                            break;
                        }
                        // Reset Script Index if user has flagged script to repeat  
                        if (Handle.MainWinM.RepeatScript)
                        {
                            // With RepeatScript set, running past the last item wraps the index to
                            // 0. The loop then continues until a stop, failure, declined prompt or
                            // breakpoint.
                            if (CurScriptIdx >= ScriptLines.Count)
                            {
                                CurScriptIdx = 0;
                            }
                        }

                    } // Execute 

                } // Run Batch scripts 
                // Each ExecuteScript call pops one entry from the parent's sub-queue. State is
                // handed back to the parent only when that queue is empty, that is, when the
                // outermost sub-script finishes.
                Handle.SubQueueHandle.Pop();
                if (Handle.SubQueueHandle.Count == 0)
                {
                    // The parent resumes from this sub-script's index and receives its variables
                    // and its loop stack, or null when there is none.
                    Handle.CurScriptIdx = CurScriptIdx;
                    Handle.SubQueueExecution = false;
                    PublishToGlobal();
                    if (this.InternalLoops.Count > 0)
                    {
                        Handle.InternalLoops = this.InternalLoops;
                    }
                    else
                    {
                        Handle.InternalLoops = null;
                    }
                    MeasureProUtilities.HidePopups = false;
                    ScriptHandle.ScriptRunning = false;
                    if (!RuninBackground)
                    {

                        Handle.MainWinM.ScriptIconUpdate(API.Globals.SciptCurrentState.None);
                    }

                }
                // Reported on every call, nested or not; FilePath is empty for queues loaded with
                // LoadQueue.
                CommandManager.MeasureProCommandManager.CommandFinished("Execute Script", new object[] { FilePath }, ret);
            }
            catch (Exception ex)
            {
                // An exception skips both the hand-back to the parent and the CommandFinished
                // report.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Resolves '#name' or '#name:i:j...' to a key and a variable. Anything else, including
        /// null, empty or text without a leading '#', gives an empty key and a null value. Index
        /// parts may be integers or '#'-prefixed Int variables; for example, '#data:#i' with i = 2
        /// yields element 2 of data. Exceptions, such as an index out of range, are logged and also
        /// give the null result.
        /// </summary>
        public KeyValuePair<string, API.Globals.ScriptVariable> GetVariableValue(string name)
        {

            try
            {

                if (string.IsNullOrEmpty(name))
                {
                    return new KeyValuePair<string, API.Globals.ScriptVariable>(
                        "", null);
                }
                // The '#' is stripped before lookup, so Variables keys are stored without it.
                if (name.Substring(0, 1) == "#")
                {
                    var actual_variable_name = name.Substring(1, name.Length - 1);
                    string[] variable_splits = actual_variable_name.Split(':');
                    if (variable_splits.Count() > 1)
                    {
                        // For an indexed name, the base must be a key of Variables, even when it
                        // is also a tree view group.
                        if (Variables.ContainsKey(variable_splits[0]))
                        {


                            API.Globals.ScriptVariable returnVariable = new API.Globals.ScriptVariable();

                            for (int i = 1; i <= variable_splits.Length - 1; i++)
                            {
                                int index = 0;

                                // A non-integer part is resolved recursively, so it succeeds only
                                // if it carries its own '#' prefix, and the result must be of type
                                // Int.
                                if (!int.TryParse(variable_splits[i], out index))
                                {
                                    var idxObj = GetVariableValue(variable_splits[i]);

                                    if (idxObj.Value != null)
                                    {
                                        if (idxObj.Value.VariableType != API.Globals.VariableType.Int)
                                        {
                                            return new KeyValuePair<string, API.Globals.ScriptVariable>(
                                                           "", null);
                                        }
                                        else
                                        {
                                            // The value must be a boxed int here; otherwise the
                                            // cast throws and the null result is returned.
                                            index = (int)idxObj.Value.VariableValue;
                                        }

                                    }
                                    else
                                    {
                                        return new KeyValuePair<string, API.Globals.ScriptVariable>(
                                                "", null);
                                    }
                                }


                                //When accessig first variable index check if name is treeview group
                                if (Handle.TreeViewGroupList.Contains(variable_splits[0]))
                                {
                                    // Tree view groups read their elements from FetchTreeviewData
                                    // instead of the stored value; the group test always uses the
                                    // base name.
                                    var listedTreeviewG = Handle.FetchTreeviewData(variable_splits[0]);
                                    returnVariable.VariableType = Variables[variable_splits[i - 1]].VariableType;
                                    returnVariable.VariableValue = listedTreeviewG[index];
                                }
                                else
                                {
                                    // Other lists must hold a List<object>. variable_splits[i - 1]
                                    // names the list being indexed, which is the base name on the
                                    // first pass.
                                    List<object> variableValue = (List<object>)Variables[variable_splits[i - 1]].VariableValue;

                                    // The element carries the list's type rather than its own, so
                                    // an item taken from a ListString is reported as ListString.
                                    // ExecuteCommand relies on this when it meets a string value
                                    // of a list type.
                                    returnVariable.VariableType = Variables[variable_splits[i - 1]].VariableType;
                                    returnVariable.VariableValue = variableValue[index];
                                }

                                // When more parts follow, a ListVariable element holds the
                                // '#'-prefixed name of another list. That name, minus its first
                                // character, is written into the current slot so the next pass
                                // indexes that list. Example: '#a:0:2', where a[0] is '#b',
                                // continues as b[2].
                                if (i + 1 <= variable_splits.Length - 1)
                                {
                                    if (returnVariable.VariableType == API.Globals.VariableType.ListVariable)
                                    {
                                        string variableName = (string)returnVariable.VariableValue;
                                        variable_splits[i] = variableName.Substring(1);
                                    }
                                }
                                else
                                {
                                    // On the last part, a ListVariable element that names a known
                                    // variable returns that whole variable under the base name
                                    // instead of the element.
                                    if (returnVariable.VariableType == API.Globals.VariableType.ListVariable)
                                    {
                                        string variableName = (string)returnVariable.VariableValue;


                                        if (Handle.TreeViewGroupList.Contains(variableName))
                                        {
                                            var listedTreeviewG = Handle.FetchTreeviewData(variableName);
                                            returnVariable.VariableType = Variables[variableName].VariableType;
                                            returnVariable.VariableValue = listedTreeviewG;
                                        }


                                        if (Variables.ContainsKey(variableName.Substring(1)))
                                        {
                                            return new KeyValuePair<string, API.Globals.ScriptVariable>(
                                            variable_splits[0], Variables[variableName.Substring(1)]);
                                        }

                                    }
                                }
                            }

                            // Otherwise, the element itself is returned under the base name.
                            return new KeyValuePair<string, API.Globals.ScriptVariable>(
                                variable_splits[0], returnVariable);
                        }
                    }
                    else if (Variables.ContainsKey(actual_variable_name))
                    {
                        // A plain tree view group name yields a new ListString variable built from
                        // the tree view data instead of the stored entry.
                        if (Handle.TreeViewGroupList.Contains(actual_variable_name))
                        {
                            var listedTreeviewG = Handle.FetchTreeviewData(actual_variable_name);
                            return new KeyValuePair<string, API.Globals.ScriptVariable>(
                                variable_splits[0],
                                new API.Globals.ScriptVariable(API.Globals.VariableType.ListString, listedTreeviewG, true)
                                );
                        }
                        else
                        {
                            // Returns the stored ScriptVariable object itself, not a copy.
                            return new KeyValuePair<string, API.Globals.ScriptVariable>(
                            actual_variable_name, Variables[actual_variable_name]);
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            

            return new KeyValuePair<string, API.Globals.ScriptVariable>(
                "", null);
        }
        /// <summary>
        /// Copies every local variable into the parent's GlobalVariables, replacing entries with
        /// the same key and adding the rest. The same ScriptVariable objects end up in both
        /// dictionaries. An exception partway through leaves only the entries copied so far.
        /// </summary>
        private void PublishToGlobal()
        {
            try
            {

                foreach (var item in Variables)
                {
                    if (Handle.GlobalVariables.ContainsKey(item.Key))
                    {
                        Handle.GlobalVariables[item.Key] = item.Value;
                    }
                    else
                    {
                        Handle.GlobalVariables.Add(item.Key, item.Value);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }

    }
}
