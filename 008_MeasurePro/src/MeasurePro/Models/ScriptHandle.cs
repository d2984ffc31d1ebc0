/*
 * Holds an editable, runnable script of named commands. ScriptLines is a flat list in execution
 * order, mirrored by a tree in which block openers (loops, If/Elif/Else, error handles, foreach)
 * own their body lines and their closing marker. Lines are recorded through NodeAdder and
 * LoopAssigner, or loaded from a file with one item per line and rebuilt into the tree by
 * TreeBuilder, which also links each opener to its closer through jumpPosition. A run pushes a
 * SubScriptExecutionHandle onto SubQueueHandle and starts it on another thread or task. The
 * control-flow and variable commands here then read and move the top handle's CurScriptIdx,
 * InternalLoops and Variables. Variable names start with '#' and may be indexed with ':'. They are
 * stored in GlobalVariables until SubQueueExecution is set, and in the top handle after that.
 */
using System;
using System.IO;
using System.Linq;

using System.ComponentModel;
using System.Timers;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Diagnostics;
using System.Threading;
using System.Runtime.Serialization.Formatters;

using MeasurePro.ViewModels;
using MeasurePro.Dialogues;
using MeasurePro.DialoguesModels;
using MeasurePro.CommandManager;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Properties;

using API.Globals;

using log4net;

using Microsoft.Win32;

namespace MeasurePro.Models
{
    /// <summary>
    /// Notifying model behind the script view. One instance owns the script lines, the tree parent
    /// cursor and the run handles. ScriptRunning and ScriptUpdateEvent are static, so every
    /// instance shares them.
    /// </summary>
    public class ScriptHandle : WithNotification, INotifyPropertyChanged
    {
        /// <summary>
        /// Status of the last finished command, set together with PreviousCommandName by
        /// SetPreviousCommandState. RunScriptFrom resets it to MP_TASK_SUCCESS before each run.
        /// </summary>
        public MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode PreviousCommandCompletionStatus { get; set; }
        /// <summary>
        /// Static, so one handler hears Load's Loaded update and RunQueue's Started update from any
        /// instance. The first argument is the line count from
        /// CalculateTotalNumberOfLinesInAScript, passed as text.
        /// </summary>
        public static event ScriptUpdate? ScriptUpdateEvent;
        /// <summary>
        /// Overwritten by every CalculateTotalNumberOfLinesInAScript call. After RunQueue it
        /// therefore holds the count for the slice being run, not for the whole script.
        /// </summary>
        public int TotalNumberOfLinesInTheScript { get; private set; }
        /// <summary>
        /// Reset to 0 by Load and by RunQueue.
        /// </summary>
        public int CurrentExceutingLineNumber { get; private set; }
        /// <summary>
        /// Command names that open a block. The constructor sets this to an empty list, and
        /// InitializeScriptFunctionsList then replaces it with the real names. Lines of these kinds
        /// become tree parents and raise LoopIndentifier by one for themselves and for the lines
        /// inside them.
        /// </summary>
        public List<string> ParentList { get; set; }
        /// <summary>
        /// Command names that close a block. A closer is a child of its opener in the tree.
        /// NodeAdder treats a selected closer as a position after the block, and both delete
        /// methods stop when a selected line is one of these.
        /// </summary>
        public List<string> EndChildList { get; set; }
        /// <summary>
        /// Commands whose string arguments ExecuteCommand passes on unresolved, because the command
        /// reads '#' names itself. For example, If compares raw text or variable values, and
        /// Foreach Loop looks up its list by name.
        /// </summary>
        public List<string> VariablePassList { get; set; }
        /// <summary>
        /// Tree-view group names that act as read-only list variables. GetVariableValue turns
        /// '#Points' and the like into a fresh list from the tree model. ScriptVariable refuses to
        /// assign a non-empty value to any of these names.
        /// </summary>
        public List<string> TreeViewGroupList { get; set; }
        /// <summary>
        /// Values a running command hands back through StoreVariable, keyed by container name and
        /// kept in call order. EmptyVariableStorage turns them into the current line's return
        /// variable and then clears the dictionary.
        /// </summary>
        public Dictionary<string, List<object>> VariableStorage { get; set; }
        /// <summary>
        /// Latest message received by SetInstrumentSDKErrorMessage.
        /// </summary>
        public string InstrumentSDKErrorMessage { get; set; }
        /// <summary>
        /// Set when a handle is pushed. While it is true, ScriptVariable writes into the top
        /// handle, and the branch commands move the top handle's index instead of this object's own
        /// list and index.
        /// </summary>
        public bool SubQueueExecution { get; set; }
        /// <summary>
        /// Stack of execution handles, whose top entry is the running script. RunQueue refuses to
        /// start while it holds any handle. Most command methods here act on Peek(), which throws
        /// on an empty stack, so those calls land in their catch blocks.
        /// </summary>
        public Stack<SubScriptExecutionHandle> SubQueueHandle { get; set; }
        /// <summary>
        /// Variables created while no handle is in use, such as the R-numbered return slots made
        /// during recording. It is seeded with one entry per tree-view group name, and
        /// PublishVariablesFromGlobal copies its entries into every new run handle.
        /// </summary>
        public Dictionary<string, ScriptVariable> GlobalVariables { get; private set; }
        /// <summary>
        /// Stored by RunQueue from its argument; RunScriptFrom passes true.
        /// </summary>
        private bool StartScriptFromBeginning { get; set; }
        /// <summary>
        /// Empty until a save or load succeeds. Save hands over to SaveAs while this is empty, and
        /// CleanCurrentScript empties it again.
        /// </summary>
        public string LoadedScriptFullPath { get; private set; } = string.Empty;
        /// <summary>
        /// Name half of the previous-command pair; SetPreviousCommandState sets both halves
        /// together.
        /// </summary>
        public string PreviousCommandName { get; set; } = "";

        /// <summary>
        /// Maps each Label line's name to its line object so GoTo can find its position. Load and
        /// the argument form of RecordCommand fill it. Run handles receive this same dictionary by
        /// reference, not a copy.
        /// </summary>
        private Dictionary<string, ScriptItemNew> LabelNodes { get; set; }

        /// <summary>
        /// Script tree view model, whose TreeViewRoot holds the top-level lines. Set by
        /// SetTreeViewModel. Load, CleanCurrentScript, the delete methods and NodeAdder dereference
        /// it with the null-forgiving operator, so it must be set before they run.
        /// </summary>
        public ScriptViewModel? tree_view_;

        /// <summary>
        /// Every line in execution order, closing markers included. The tree mirrors this list.
        /// CurScriptIdx, jumpPosition lookups and the R-numbered variable names all refer to
        /// positions in it.
        /// </summary>
        private ObservableCollection<ScriptItemNew> _ScriptLines = new ObservableCollection<ScriptItemNew>();

        /// <summary>
        /// Handed to each new run handle when it is not null.
        /// </summary>
        public Stack<ScriptLoopDetails> InternalLoops;

        /// <summary>
        /// ScriptPaused is set by Pause and cleared when a run starts or a loop command runs.
        /// isMenuOpen keeps OfflineScripting from opening another offline window while one is
        /// marked open.
        /// </summary>
        public bool ScriptPaused, isMenuOpen;

        /// <summary>
        /// 10 ms auto-reset timer, created disabled; Pause stops it if it is running.
        /// </summary>
        private System.Timers.Timer ScriptRunTimer;

        /// <summary>
        /// Tree parent cursor. NodeAdder chooses the parent for the next recorded line here, and
        /// TreeBuilder moves it down and up while rebuilding. Load and CleanCurrentScript reset it
        /// to null, and DeleteScriptLine leaves it at the deleted line's parent.
        /// </summary>
        public ScriptItemNew Parent = null;
        /// <summary>
        /// Main window model, used for the recording flag, the script toolbar icon and the
        /// tree-view data behind group variables.
        /// </summary>
        public MainWindowM MainWinM;

        /// <summary>
        /// Total appended by the RemainingLoops setter; 0 is displayed as ∞.
        /// </summary>
        private int TotalLoopCount;

        private ScriptItemNew LastRan = null;

        /// <summary>
        /// Static flag shared by all instances, set when a run starts and cleared when it ends or
        /// fails. StoreVariable keeps nothing while it is false. RunOneLine and RunScriptFrom
        /// return early when it is set and a handle exists.
        /// </summary>
        public static bool ScriptRunning;

        /// <summary>
        /// Backing fields for the ICommand properties further down. BindingInitialization creates
        /// the stop, add-line, close, run-one, run-from and delete-line commands.
        /// </summary>
        private DelegateCommand _SleepCommand;
        private DelegateCommand _PauseCommand;
        private DelegateCommand _CommentCommand;
        private DelegateCommand _WaitReconstructionCommand;
        private DelegateCommand _CallPyScriptCommand;
        private DelegateCommand _ResetStereoIndexCommand;
        private DelegateCommand _SetTubeGroupCommand;
        private DelegateCommand _SendPointCloudCommand;
        private DelegateCommand _StopScriptCommand;
        private DelegateCommand _MoveScriptCommand;
        private DelegateCommand _AddLineCommand;
        private DelegateCommand _CloseScriptCommand;
        private DelegateCommand _StartOneCommand;
        private DelegateCommand _DeleteLineCommand;
        private DelegateCommand _StartFromCommand;
        private DelegateCommand _BreakPointCommand;
        private DelegateCommand _DisableScriptCommand;
        private DelegateCommand _ForEachCommand;

        /// <summary>
        /// The steps run in order inside one try block, so an exception leaves every later field at
        /// its default and is only logged. GlobalVariables must be created before
        /// InitializeScriptFunctionsList, which adds the group names to it.
        /// </summary>
        public ScriptHandle(MainWindowM _MainWinM)
        {
            try
            {
                ParentList = new List<string>();
                EndChildList = new List<string>();
                VariablePassList = new List<string>();
                VariableStorage = new Dictionary<string, List<object>>();

                LabelNodes = new Dictionary<string, ScriptItemNew>();

                MainWinM = _MainWinM;
                BindingInitialization();

                StartScriptFromBeginning = false;

                ScriptEnable = true;
                ScriptRunTimer = new System.Timers.Timer(10);
                ScriptRunTimer.Enabled = false;
                ScriptRunTimer.AutoReset = true;
                ScriptPaused = false;

                // The loop counter box stays hidden until LoopStart or ForeachLoop makes it
                // visible.
                RemainingLoopsTextBoxVisibility = System.Windows.Visibility.Collapsed;

                MoveScript = false;

                SubQueueHandle = new Stack<SubScriptExecutionHandle>();
                SubQueueExecution = false;

                // Must exist before the call below, which seeds it with the tree-view group names.
                GlobalVariables = new Dictionary<string, ScriptVariable>();

                ScriptRunning = false;

                // Replaces the empty name lists made at the top of this constructor with the fixed
                // command-name lists.
                InitializeScriptFunctionsList();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Stores the tree view model that later load, clear, delete and record steps need. Returns
        /// 0, or -1 only from the catch.
        /// </summary>
        public int SetTreeViewModel(ScriptViewModel tree_view)
        {
            try
            {
                tree_view_ = tree_view;

                LogError.logger.Debug("Complete");
                return 0;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// Asks for a file and writes every line as one serialized item per text line, in
        /// ScriptLines order. The file_name argument is replaced by the dialog's choice. On success
        /// it records the name and path and returns MP_TASK_SUCCESS. An empty chosen name returns
        /// MP_SAVE_LOCATION_INVALID. An empty script, a cancelled dialog or an exception all return
        /// MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION.
        /// </summary>
        public MPError.ErrorCode SaveAs(string file_name = "")
        {
            MPError.ErrorCode retVal = MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
            try
            {
                if (_ScriptLines.Count > 0)
                {
                    Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();

                    saveFileDialog.InitialDirectory = MeasureProSetting.ScriptSettings.DefaultScriptPath;
                    saveFileDialog.Title = "Save current script";
                    saveFileDialog.DefaultExt = "apispt";
                    saveFileDialog.Filter = "Script Files(*.apispt)|*.APISPT";
                    saveFileDialog.FileName = "MeasureProScript";
                    saveFileDialog.RestoreDirectory = true;

                    if (saveFileDialog.ShowDialog() == true)
                    {
                        file_name = saveFileDialog.FileName;

                        if (string.IsNullOrEmpty(file_name))
                        {
                            MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpPleaseSelectAFileToSave, Resources.PopUpMeasureProScriptHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "SaveAs", true);
                            return MPError.ErrorCode.MP_SAVE_LOCATION_INVALID;
                        }

                        StreamWriter file = new StreamWriter(file_name);

                        foreach (ScriptItemNew item in ScriptLines)
                        {
                            // Only the command name, argument types, argument values and return
                            // variable name are written. Breakpoints, the enable flag and tree
                            // links are not written; Load rebuilds the tree from line order alone.
                            SerializableScriptItem serializableSript = new SerializableScriptItem(item.CommandName, item.ArgumentTypesArray, item.InputParameters, item.ReturnVariablename);
                            // Load parses each text line on its own, so an item's serialized form
                            // must fit on one line.
                            file.WriteLine(MeasureProUtilities.Serialize(serializableSript));
                        }
                        file.Close();

                        // The display name drops the folder and extension; for example
                        // "C:\s\Probe.apispt" becomes "Probe".
                        LoadedScriptName = Path.GetFileNameWithoutExtension(file_name);
                        LoadedScriptFullPath = file_name;
                        retVal = MPError.ErrorCode.MP_TASK_SUCCESS;
                    }
                }
                else
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpPleaseCreateAScriptToSave, Resources.PopUpMeasureProScriptHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "SaveAs", true);
                    return retVal;
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpSavingFailedWithError + ": " + e.Message, Resources.PopUpMeasureProScriptHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "SaveAs", true);
            }

            return retVal;
        }

        /// <summary>
        /// Writes to the path of the last load or save, overwriting it, or hands over to SaveAs
        /// when there is no path yet. Unlike SaveAs, it leaves LoadedScriptFullPath as it is. An
        /// empty script only shows a message and returns MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION.
        /// </summary>
        public MPError.ErrorCode Save(string file_name = "")
        {
            MPError.ErrorCode retVal = MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
            try
            {
                if (_ScriptLines.Count > 0)
                {
                    if (string.IsNullOrEmpty(LoadedScriptFullPath)) // Null script
                    {
                        // SaveAs shows its own dialog, and its result is returned unchanged.
                        retVal = SaveAs();
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(LoadedScriptFullPath))
                        {
                            MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpPleaseSelectAFileToSave, Resources.PopUpMeasureProScriptHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "Save", true);
                            return MPError.ErrorCode.MP_SAVE_LOCATION_INVALID;
                        }

                        // The StreamWriter constructor replaces the file's previous contents.
                        StreamWriter file = new StreamWriter(LoadedScriptFullPath);

                        foreach (ScriptItemNew item in ScriptLines)
                        {
                            SerializableScriptItem serializableSript = new SerializableScriptItem(item.CommandName, item.ArgumentTypesArray, item.InputParameters, item.ReturnVariablename);
                            file.WriteLine(MeasureProUtilities.Serialize(serializableSript));
                        }
                        file.Close();

                        LoadedScriptName = Path.GetFileNameWithoutExtension(LoadedScriptFullPath);
                        retVal = MPError.ErrorCode.MP_TASK_SUCCESS;
                    }
                }
                else
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpPleaseCreateAScriptToSave, Resources.PopUpMeasureProScriptHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "Save", true);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpSavingFailedWithError + ": " + e.Message, Resources.PopUpMeasureProScriptHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "Save", true);
            }

            return retVal;
        }

        /// <summary>
        /// Replaces the current script with the lines in an .apispt file, one serialized item per
        /// text line. Returns 0 on success, or -1 for another extension, a missing file or any
        /// exception. The extension test is an exact, case-sensitive comparison, so a name ending
        /// in '.APISPT' is refused. Lines that do not deserialize are skipped without a message.
        /// </summary>
        public int Load(string file_name)
        {
            try
            {
                if (Path.GetExtension(file_name) == ".apispt")
                {
                    if (!File.Exists(file_name))
                    {
                        return -1;
                    }

                    // Clearing happens before reading, so a failure later on leaves a partly
                    // loaded script rather than the old one. If the tree view model was never set,
                    // the next statement throws and the load returns -1 with the lines already
                    // cleared.
                    _ScriptLines.Clear();
                    LabelNodes.Clear();
                    tree_view_!.TreeViewRoot!.Items.Clear();

                    // TreeBuilder starts from a null parent, so the first loaded line lands at the
                    // tree root.
                    Parent = null;
                    string line = "";

                    using (StreamReader file = new StreamReader(file_name))
                    {
                        while ((line = file.ReadLine()) != null)
                        {
                            SerializableScriptItem serializableArgs = MeasureProUtilities.XmlDeserializeFromString(line, typeof(SerializableScriptItem)) as SerializableScriptItem;

                            if (serializableArgs != null)
                            {
                                LogError.logger.Info("Script Node: " + serializableArgs.Name);
                                ScriptItemNew newNode = new ScriptItemNew(this, null, serializableArgs.Name);
                                newNode.ReturnVariablename = serializableArgs.ReturnVariableName;

                                // ArgumentTypesArray is rebuilt from each value's runtime type
                                // instead of being read back from the file. A null argument throws
                                // in GetType and ends the load with -1.
                                foreach (object input in serializableArgs.InputParameters)
                                {
                                    newNode.InputParameters.Add(input);
                                    newNode.ArgumentTypesArray.Add(input.GetType());
                                }
                                _ScriptLines.Add(newNode);

                                if (newNode.CommandName == "Label")
                                {
                                    string labelName = (string)newNode.InputParameters[0];
                                    // Expects the label name as a string in the first argument. A
                                    // label name that appears twice in the file throws here, and
                                    // the whole load then returns -1.
                                    LabelNodes.Add(labelName, newNode);
                                }
                            }
                        }
                    }

                    // Links parents, nesting levels and each opener's jumpPosition, all of which
                    // the loop and branch commands rely on at run time.
                    TreeBuilder();

                    LoadedScriptName = Path.GetFileNameWithoutExtension(file_name);

                    // The insertion and run position goes back to the first line.
                    CurScriptIdx = 0;
                    TotalNumberOfLinesInTheScript = CalculateTotalNumberOfLinesInAScript(ScriptLines.ToList<ScriptItemNew>());
                    CurrentExceutingLineNumber = 0;
                    // Handlers run before LoadedScriptFullPath is updated on the next line, so
                    // that property still holds the previous path; the new path travels in the
                    // event arguments.
                    ScriptUpdateEvent?.Invoke(this, new ScriptUpdateArgs(TotalNumberOfLinesInTheScript.ToString(), MPError.ErrorCode.MP_TASK_SUCCESS, SciptCurrentState.Loaded, file_name));
                    LoadedScriptFullPath = file_name;

                    return 0;
                }

                return -1;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// Adds a line of the named command after the current line, unless the command's
        /// MethodDictionary entry says it cannot be recorded. NodeAdder places the line in the tree
        /// first, and LoopAssigner then inserts it into ScriptLines, so the tree parent is known
        /// when the nesting level is set. A block opener has its closer recorded right after it,
        /// and the opener's jumpPosition points at that closer.
        /// </summary>
        public void RecordCommand(string command_name, string returnVariable = "")
        {

            try
            {
                ScriptItemNew newNode = new ScriptItemNew(this, null, command_name);
                if (!MethodDictionary.GetDataPair(command_name).Value.Recordable) return;
                NodeAdder(newNode);
                LoopAssigner(newNode);
                string errorVariableName;
                // After insertion this points at the new line, or one past the end when the line
                // went in at the end of the script.
                CurScriptIdx++;
                // Named from the new line count, so a line appended as the third line gets R3. For
                // the running line, EmptyVariableStorage fills R{index + 1}. The slot starts empty
                // in whichever store ScriptVariable is writing to.
                string defaultReturnVariableName = $"R{ScriptLines.Count}";
                ScriptVariable(defaultReturnVariableName, VariableType.Empty, "");
                // The recursive call runs with CurScriptIdx on the opener, so the closer goes in
                // directly after it and NodeAdder makes it the opener's child. IndexOf + 1 then
                // finds that closer.
                if (newNode.CommandName == "Loop Start")
                {
                    RecordCommand("Loop End");
                    newNode.jumpPosition = ScriptLines[ScriptLines.IndexOf(newNode) + 1];
                }
                else if (newNode.CommandName == "If" || newNode.CommandName == "Elif" || newNode.CommandName == "Else")
                {
                    // If, Elif and Else each get their own End If, so an If/Elif/Else chain is a
                    // row of sibling blocks. Elif and Else read the previous block's outcome from
                    // the End If just above them.
                    RecordCommand("End If");
                    newNode.jumpPosition = ScriptLines[ScriptLines.IndexOf(newNode) + 1];
                }
                else if (newNode.CommandName == "Error Handle")
                {
                    RecordCommand("End Error Handle");
                    newNode.jumpPosition = ScriptLines[ScriptLines.IndexOf(newNode) + 1];
                }
                else if (newNode.CommandName == "Foreach Loop")
                {
                    RecordCommand("Foreach End");
                    newNode.jumpPosition = ScriptLines[ScriptLines.IndexOf(newNode) + 1];
                }

                if (newNode.CommandName == "Assign Variable")
                {
                    // Assign Variable runs as soon as it is recorded, so its variable exists for
                    // the lines recorded after it. The returned task is not awaited, so recording
                    // carries on while the command runs.
                    ExecuteCommand(newNode.CommandName, CurScriptIdx);
                }


                if (returnVariable != "")
                {
                    // A caller-given return name is registered as an extra empty variable; the
                    // R-numbered slot made above stays as well.
                    newNode.ReturnVariablename = returnVariable;
                    ScriptVariable(newNode.ReturnVariablename, VariableType.Empty, "");
                }

                errorVariableName = $"CommandError";
                // CommandError is registered again after every recording as an ErrorCode variable,
                // replacing any earlier value in the store being written to.
                ScriptVariable(errorVariableName, VariableType.ErrorCode, "");
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Same steps as the name-only overload, plus storing the arguments and registering Label
        /// names. The caller's array is copied item by item, so later changes to it do not reach
        /// the line. A null argument throws in GetType before the line is placed, so nothing is
        /// added.
        /// </summary>
        public void RecordCommand(string command_name, object[] args, string returnVariable = "")
        {
            try
            {
                ScriptItemNew newNode = new ScriptItemNew(this, null, command_name);
                if (!MethodDictionary.GetDataPair(command_name).Value.Recordable) return;
                // Replaces the parameter list the node was created with, sized to the argument
                // count. ArgumentTypesArray is appended to, not replaced.
                newNode.InputParameters = new List<object>(args.Length);
                for (int i = 0; i < args.Length; i++)
                {
                    newNode.InputParameters.Add(args[i]);
                    newNode.ArgumentTypesArray.Add(args[i].GetType());
                }
                NodeAdder(newNode);
                LoopAssigner(newNode);

                string errorVariableName;


                CurScriptIdx++;
                string defaultReturnVariableName = $"R{ScriptLines.Count}";
                ScriptVariable(defaultReturnVariableName, VariableType.Empty, "");
                if (newNode.CommandName == "Loop Start")
                {
                    RecordCommand("Loop End");
                    newNode.jumpPosition = ScriptLines[ScriptLines.IndexOf(newNode) + 1];
                }
                else if (newNode.CommandName == "If" || newNode.CommandName == "Elif" || newNode.CommandName == "Else")
                {
                    RecordCommand("End If");
                    newNode.jumpPosition = ScriptLines[ScriptLines.IndexOf(newNode) + 1];
                }
                else if (newNode.CommandName == "Error Handle")
                {
                    RecordCommand("End Error Handle");
                    newNode.jumpPosition = ScriptLines[ScriptLines.IndexOf(newNode) + 1];
                }
                else if (newNode.CommandName == "Foreach Loop")
                {
                    RecordCommand("Foreach End");
                    newNode.jumpPosition = ScriptLines[ScriptLines.IndexOf(newNode) + 1];
                }

                if (newNode.CommandName == "Assign Variable")
                {
                    // CurScriptIdx equals ScriptLines.Count after a line is appended at the end.
                    // Pulling it back to the last index makes ExecuteCommand run the line just
                    // added. Example: with two lines and CurScriptIdx 2, a third line goes in at
                    // 2, the index rises to 3, and it is clamped back to 2.
                    if (CurScriptIdx >= ScriptLines.Count)
                    {
                        CurScriptIdx = ScriptLines.Count - 1;
                    }

                    ExecuteCommand(newNode.CommandName, CurScriptIdx);
                }

                if (newNode.CommandName == "Label")
                {
                    // The label name must be the first argument and a string; any other type makes
                    // the cast throw.
                    string labelName = (string)newNode.InputParameters[0];
                    // Registered after insertion. A name already in LabelNodes makes Add throw,
                    // which skips the return-variable and CommandError steps below, although the
                    // line stays in the script.
                    LabelNodes.Add(labelName, newNode);
                }

                if (returnVariable != "")
                {
                    newNode.ReturnVariablename = returnVariable;
                    ScriptVariable(newNode.ReturnVariablename, VariableType.Empty, "");
                }

                errorVariableName = $"CommandError";
                ScriptVariable(errorVariableName, VariableType.ErrorCode, "");
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Runs one line by command name through MeasureProCommandManager and stores the result in
        /// the CommandError variable. The exception is the Error Handle command itself, so that
        /// CommandError keeps the code of the command before it. Returns the command's result,
        /// MP_SCRIPT_NULL_VARIABLE, or MP_TASK_FAILED on any exception, including an index outside
        /// ScriptLines.
        /// </summary>
        public async Task<MPError.ErrorCode> ExecuteCommand(string command_name, int index)
        {
            MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                ScriptItemNew line = ScriptLines[index];

                object[] argsArray;
                if (line.InputParameters != null)
                {
                    // ToArray gives a separate array, so resolved values replace entries only for
                    // this call, and the stored line keeps its '#' names for the next run.
                    argsArray = line.InputParameters.ToArray();

                    int i = 0;
                    foreach (object arg in argsArray)
                    {
                        // Commands in VariablePassList get their text untouched, and non-string
                        // arguments are never changed.
                        if (arg is string && !VariablePassList.Contains(command_name))
                        {
                            string str = (string)arg;
                            // GetVariableValue answers only for '#' names it can find in the top
                            // run handle, so plain text comes back with a null value.
                            KeyValuePair<string, ScriptVariable> pair = GetVariableValue(str);

                            if (pair.Value != null)
                            {
                                argsArray[i] = pair.Value.VariableValue;
                            }
                            else if ((GlobalVariables.ContainsKey(str) == true && command_name != "Assign Variable"))
                            {
                                retVal = MPError.ErrorCode.MP_SCRIPT_NULL_VARIABLE;

                                string str1 = $"CommandError";
                                if (command_name != "Error Handle")
                                {
                                    ScriptVariable(str1, VariableType.ErrorCode, retVal.ToEnumString());
                                }

                                return retVal;
                            }
                            else
                            {
                                // Unmatched text is passed as literal input.
                                argsArray[i] = arg;
                            }
                        }
                        i++;
                    }
                }
                else
                {
                    // A line with no parameter list sends null, not an empty array, to the command
                    // manager.
                    argsArray = null!;
                }

                MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Executing Command:" + command_name, StatusBarMessage.Information, 10000, nameof(ExecuteCommand));
                // ConfigureAwait(false) lets the rest of this method, including the CommandError
                // write, continue on a pool thread rather than the caller's thread, such as the UI
                // thread.
                retVal = await MeasureProCommandManager.RunCommandAsync(command_name, argsArray).ConfigureAwait(false);

                string str2 = $"CommandError";
                if (command_name != "Error Handle")
                {
                    ScriptVariable(str2, VariableType.ErrorCode, retVal.ToEnumString());
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return MPError.ErrorCode.MP_TASK_FAILED;
            }

            return retVal;
        }

        /// <summary>
        /// Empties the script after offering to save it. Yes saves first, No discards, and Cancel
        /// leaves everything as it is. Save's result is not checked, so a cancelled SaveAs dialog
        /// still lets the clearing go ahead. GlobalVariables and the handles on the stack stay;
        /// only the top handle's loop records are cleared.
        /// </summary>
        public void CleanCurrentScript()
        {
            try
            {
                if (ScriptLines.Count > 0)
                {
                    MessageBoxResult result = MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpDoYouWantToSaveCurrentScriptBeforeClearingTheScript, Resources.PopUpMeasureProScriptHandle, MessageBoxButton.YesNoCancel, MessageBoxImage.Hand, false, "CleanCurrentScript", true);

                    if (result == MessageBoxResult.Yes)
                    {
                        Save();
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        return;
                    }
                }

                LoadedScriptName = "";
                LoadedScriptFullPath = string.Empty;
                ScriptLines.Clear();
                LabelNodes.Clear();
                tree_view_!.TreeViewRoot!.Items.Clear();

                if (SubQueueHandle.Count > 0)
                {
                    SubQueueHandle.Peek().InternalLoops.Clear();
                }
                Parent = null;
                // -1 marks an empty insertion point. NodeAdder treats it like the end of the
                // script, and LoopAssigner then puts the next recorded line at position 0.
                CurScriptIdx = -1;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Context-menu handler that toggles the breakpoint on every selected line, walking
        /// ScriptLines and asking the tree which lines are selected, then updates each toggled
        /// line's marker. RunOneLine will not run a line whose bStop is set.
        /// </summary>
        public void BreakPoint(object sender, RoutedEventArgs e)
        {
            try
            {
                for (int i = 0; i < ScriptLines.Count; i++)
                {
                    if (MultiSelectTreeView.GetIsItemSelected(ScriptLines[i]))
                    {
                        ScriptLines[i].ChangeBreak();
                        ScriptLines[i].TreeNodeDetails.TreeNodeUIElements.UpdateBreakpoint(ScriptLines[i].bStop);
                    }
                }
            }
            catch (Exception e0)
            {
                LogError.logger.Error("Exception Message: " + e0.Message);
                LogError.logger.Error("Exception Stack Trace: " + e0.StackTrace);
            }
        }

        /// <summary>
        /// Removes one line, and the lines still nested under it, from the list, and the line from
        /// its tree parent. CurScriptIdx moves back one for each line, but never below 0.
        /// </summary>
        public void DeleteScript(ScriptItemNew item)
        {
            try
            {
                // The snapshot keeps this loop from reading a tree collection that the recursive
                // calls may change.
                foreach (ScriptItemNew childItem in item.Items.Cast<ScriptItemNew>().ToList())
                {
                    DeleteScript(childItem);
                }
                // Moves back once per removed line, since each line removed ahead of the index
                // shifts the lines after it.
                CurScriptIdx--;
                ScriptLines.Remove(item);
                
                if (item.Parent != null)
                {
                    // A nested line is taken out of its parent's Children, and a top-level line
                    // out of the tree root's Items.
                    item.Parent.Children.Remove(item);
                }
                else
                {
                    tree_view_!.TreeViewRoot!.Items.Remove(item);
                }

                // Each call clamps on its own. Example: deleting a block of three lines with
                // CurScriptIdx 5 leaves 2, while starting from 1 gives 0, then 0, then 0.
                if (CurScriptIdx < 0)
                {
                    CurScriptIdx = 0;
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Runs the line at CurScriptIdx through a new run handle on a background task, with popups
        /// hidden and recording switched off. A disabled or breakpointed line is not run. Instead,
        /// the selection and CurScriptIdx move to the next line, so repeated calls step past it.
        /// </summary>
        public void RunOneLine()
        {
            try
            {
                // Both conditions must hold to refuse; a handle left on the stack without
                // ScriptRunning set does not block a single-line run.
                if (ScriptRunning == true && SubQueueHandle.Count > 0)
                {
                    return;
                }

                // Set before the checks below, so each early return has to clear it again along
                // with HidePopups.
                ScriptRunning = true;
                MeasureProUtilities.HidePopups = true;
                // A run ends any recording in progress; the status bar says so before the flag is
                // cleared further down.
                if (MainWinM.RecordScript)
                {
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Execute the script. The script recording status is canceled.", StatusBarMessage.Information, 10000, nameof(RunOneLine));
                }

                if (_ScriptLines.Count < 1)
                {
                    MeasureProUtilities.HidePopups = false;
                    ScriptRunning = false;
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpSelectAnMPScriptToRun, Resources.PopUpMeasureProScriptHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "RunOneLine", true);
                    return;
                }

                if (ScriptLines.Count <= CurScriptIdx)
                {
                    MeasureProUtilities.HidePopups = false;
                    ScriptRunning = false;
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpPleaseSelectANewNodeToRunFrom, Resources.PopUpMeasureProScriptHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "RunOneLine", true);
                }
                ScriptPaused = false;
                MainWinM.RecordScript = false;

                int iStartIdx = 0;

                iStartIdx = CurScriptIdx;

                if (ScriptLines.Count == iStartIdx)
                {
                    iStartIdx--;
                }

                // A skipped line moves the selection one line on. The method then returns with
                // ScriptRunning and HidePopups cleared.
                if (ScriptLines[iStartIdx].Enable == false || ScriptLines[iStartIdx].bStop == true)
                {
                    MeasureProUtilities.InvokeUIAction(() => MultiSelectTreeView.SetIsItemSelected(ScriptLines[CurScriptIdx], false), true, DispatcherPriority.Normal);
                    CurScriptIdx++;
                    MeasureProUtilities.InvokeUIAction(() => MultiSelectTreeView.SetIsItemSelected(ScriptLines[CurScriptIdx], true), true, DispatcherPriority.Normal);
                    MeasureProUtilities.HidePopups = false;
                    ScriptRunning = false;
                    return;
                }

                // The Task is created and started separately so that RunOneLine returns to its
                // caller at once. RunOneLineQueue runs on the current task scheduler, normally a
                // pool thread.
                Task Queue = new Task(() =>
                {
                    RunOneLineQueue(iStartIdx);
                });

                Queue.Start();
            }
            catch (Exception e0)
            {
                LogError.logger.Error("Exception Message: " + e0.Message);
                LogError.logger.Error("Exception Stack Trace: " + e0.StackTrace);
                MeasureProUtilities.HidePopups = false;
                ScriptRunning = false;
            }
        }

        /// <summary>
        /// Builds a run handle holding the whole script, starting at CurScriptIdx. The global
        /// variables are copied in, and the label dictionary and any InternalLoops are shared by
        /// reference. The handle is pushed as the top handle and its run is awaited. The run flags
        /// are cleared when it finishes or fails; this method does not pop the handle.
        /// </summary>
        public async void RunOneLineQueue(int idx)
        {
            try
            {
                SubScriptExecutionHandle handle = new SubScriptExecutionHandle(this);

                // ToList hands the handle its own list of the same line objects, so its indexes
                // match the main list's.
                handle.LoadQueue(ScriptLines.ToList<ScriptItemNew>());

                handle.CurScriptIdx = CurScriptIdx;

                PublishVariablesFromGlobal(handle);

                // From here, ScriptVariable and the branch commands act on the pushed handle.
                SubQueueExecution = true;
                SubQueueHandle.Push(handle);

                if (InternalLoops != null)
                {
                    handle.InternalLoops = InternalLoops;
                }
                handle.LabelNodes = LabelNodes;
                // Lowers any stop request left by StopScriptF before the run begins.
                StopScript = false;

                // ExecuteScript is called with true here, and with false by RunQueue and
                // RunSubScript.
                await handle.ExecuteScript(true);
                MeasureProUtilities.HidePopups = false;
                ScriptRunning = false;
            }
            catch (Exception e0)
            {
                LogError.logger.Error("Exception Message: " + e0.Message);
                LogError.logger.Error("Exception Stack Trace: " + e0.StackTrace);
                MeasureProUtilities.HidePopups = false;
                ScriptRunning = false;
            }
        }

        /// <summary>
        /// Runs from CurScriptIdx to the end of the script on a new thread and returns at once;
        /// nothing happens while any handle is on the stack. The handle gets a list of the same
        /// line objects from CurScriptIdx on, so its index 0 is the main list's CurScriptIdx. Loop
        /// start indexes and GoTo targets inside the run use the handle's numbering. A label before
        /// the starting line is not in that list, so IndexOf gives -1 for it.
        /// </summary>
        public async void RunQueue(bool bStartFromIdx = false)
        {
            if (SubQueueHandle.Count > 0)
            {
                return;
            }

            try
            {
                ScriptRunning = true;
                MeasureProUtilities.HidePopups = true;
                StartScriptFromBeginning = bStartFromIdx;
                SubScriptExecutionHandle handle = new SubScriptExecutionHandle(this);
                // This local list hides the ScriptLines property, which is reached through
                // this.ScriptLines below.
                List<ScriptItemNew> ScriptLines = new List<ScriptItemNew>();

                for (int i = CurScriptIdx; i < this.ScriptLines.Count; i++)
                {
                    ScriptLines.Add(this.ScriptLines[i]);
                }

                // Labels are shared as a whole, but GoTo looks each label's line up in the
                // handle's shorter list.
                handle.LabelNodes = LabelNodes;
                handle.LoadQueue(ScriptLines.ToList<ScriptItemNew>());

                PublishVariablesFromGlobal(handle);

                if (InternalLoops != null)
                {
                    handle.InternalLoops = InternalLoops;
                }

                SubQueueExecution = true;
                SubQueueHandle.Push(handle);
                StopScript = false;

                // A dedicated thread runs the handle, and the task that ExecuteScript returns is
                // not awaited here. On success this method does not clear ScriptRunning or
                // HidePopups.
                new Thread(() =>
                {
                    handle.ExecuteScript(false);
                }).Start();

                MainWinM.ScriptIconUpdate(SciptCurrentState.Run);

                CurrentExceutingLineNumber = 0;
                // The count covers the copied slice, and the call also stores it in
                // TotalNumberOfLinesInTheScript.
                ScriptUpdateEvent?.Invoke(this, new ScriptUpdateArgs(CalculateTotalNumberOfLinesInAScript(ScriptLines).ToString(), MPError.ErrorCode.MP_TASK_SUCCESS, SciptCurrentState.Started));


            }
            catch (Exception e0)
            {
                LogError.logger.Error("Exception Message: " + e0.Message);
                LogError.logger.Error("Exception Stack Trace: " + e0.StackTrace);
                MeasureProUtilities.HidePopups = false;
                ScriptRunning = false;
            }
        }

        /// <summary>
        /// Shows the add-line dialog modally, owned by the main window, so this call returns only
        /// after it closes.
        /// </summary>
        public void AddScriptLine()
        {
            try
            {
                AddScriptItem AddWindow = new AddScriptItem(MainWinM);
                AddWindow.Owner = MainWindow.Instance;
                AddWindow.ShowDialog();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Opens the offline add-line window without blocking and marks it open. Nothing in this
        /// method resets isMenuOpen, so later calls do nothing until other code clears it.
        /// </summary>
        public void OfflineScripting()
        {
            try
            {
                if (!isMenuOpen)
                {
                    OfflineAddScriptItem AddWindow = new OfflineAddScriptItem(MainWinM, this);
                    AddWindow.Owner = MainWindow.Instance;
                    AddWindow.Show();
                    isMenuOpen = true;

                    // The new window's own tree starts with nothing selected.
                    MultiSelectTreeView.ClearSelectedItems(AddWindow.TreeViewModel.TreeViewRoot!);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Deletes every selected line, with the lines inside its block, from both the tree and
        /// ScriptLines. A selected closing marker stops the whole loop at that line, leaving the
        /// lines before it deleted and the selection uncleared; closers go only with their opener,
        /// as its children. After each deletion, Parent moves to that line's parent, so the next
        /// recorded line lands at the same level.
        /// </summary>
        public void DeleteScriptLine()
        {
            List<ScriptItemNew> items;
            try
            {
                items = MultiSelectTreeView.GetSelectedItems(tree_view_!.TreeViewRoot!);

                foreach (ScriptItemNew item in items)
                {
                    if (EndChildList.Contains(item.CommandName))
                    {
                        return;
                    }

                    // Children are copied out first because removing them from item.Items while
                    // enumerating it would throw.
                    if (item.Items.Count > 0)
                    {
                        List<ScriptItemNew> childItems = new List<ScriptItemNew>();
                        foreach (var child in item.Items)
                        {
                            childItems.Add((ScriptItemNew)child);
                        }

                        foreach (ScriptItemNew childItem in childItems)
                        {
                            // Each child leaves this Items view here, and DeleteScript then
                            // removes it and its own children from ScriptLines and from their
                            // parent's Children.
                            item.Items.Remove(childItem);
                            DeleteScript(childItem);
                        }
                    }

                    if (item.Parent != null)
                    {
                        item.Parent.Items.Remove(item);
                        LogError.logger.Info("Deleting Node " + item.CommandName + " at Index " + ScriptLines.IndexOf(item) + " from Parent Node " + item.Parent.CommandName); ;
                    }
                    else
                    {
                        tree_view_!.TreeViewRoot!.Items.Remove(item);
                        LogError.logger.Info("Deleting Node " + item.CommandName + " at Index " + ScriptLines.IndexOf(item) + " from Parent Node Treeview Root");
                    }

                    // item.Items is empty by now, so this removes only the selected line itself
                    // and steps CurScriptIdx back once more.
                    DeleteScript(item);
                    Parent = item.Parent; //Call to revert to parent on last line of selection
                }

                // Clearing the selection stops the removed lines from staying marked as selected
                // in the tree.
                MultiSelectTreeView.ClearSelectedItems(tree_view_.TreeViewRoot);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                MultiSelectTreeView.ClearSelectedItems(tree_view_!.TreeViewRoot!);
            }
        }

        /// <summary>
        /// Context-menu form of the delete, with the same steps, except that it leaves the Parent
        /// cursor alone and writes no per-line log entries.
        /// </summary>
        public void DeleteScriptLine(object sender, RoutedEventArgs e)
        {
            List<ScriptItemNew> items;
            try
            {
                items = MultiSelectTreeView.GetSelectedItems(tree_view_!.TreeViewRoot!);

                foreach (ScriptItemNew item in items)
                {
                    if (EndChildList.Contains(item.CommandName))
                    {
                        return;
                    }

                    if (item.Items.Count > 0)
                    {
                        // The ToList copy plays the same part as the separate child list in the
                        // overload without parameters.
                        foreach (ScriptItemNew childItem in item.Items.Cast<ScriptItemNew>().ToList())
                        {
                            item.Items.Remove(childItem);
                            DeleteScript(childItem);
                        }
                    }

                    if (item.Parent != null)
                    {
                        item.Parent.Items.Remove(item);
                    }
                    else
                    {
                        tree_view_!.TreeViewRoot!.Items.Remove(item);
                    }

                    DeleteScript(item);
                }
                MultiSelectTreeView.ClearSelectedItems(tree_view_.TreeViewRoot);
            }
            catch (Exception e0)
            {
                LogError.logger.Error("Exception Message: " + e0.Message);
                LogError.logger.Error("Exception Stack Trace: " + e0.StackTrace);
                MultiSelectTreeView.ClearSelectedItems(tree_view_!.TreeViewRoot!);
            }
        }

        /// <summary>
        /// Only raises StopScript and resets the toolbar icon; it does not wait for a running
        /// handle to finish. RunOneLineQueue and RunQueue lower the flag again when they start a
        /// run.
        /// </summary>
        public void StopScriptF()
        {
            try
            {
                StopScript = true;
                MainWinM.ScriptIconUpdate(SciptCurrentState.None);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Flips MoveScript on each call; the setter notifies bindings either way.
        /// </summary>
        public void MoveScriptEnable()
        {
            try
            {
                if (MoveScript == true)
                {
                    MoveScript = false;
                }
                else
                {
                    MoveScript = true;
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Opens a modal info window for each selected line in turn, passing the top run handle's
        /// loop records. With no handle on the stack, Peek throws before the first window opens,
        /// and the error is only logged.
        /// </summary>
        public void ShowCurrentItem()
        {
            try
            {
                foreach (ScriptItemNew item in ScriptLines)
                {
                    if (MultiSelectTreeView.GetIsItemSelected(item) == true)
                    {
                        ScriptItemInfo scriptItemInfoWindow = new ScriptItemInfo(item, SubQueueHandle.Peek().InternalLoops);
                        scriptItemInfoWindow.Owner = MainWindow.Instance;
                        scriptItemInfoWindow.ShowDialog();
                    }
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Moves a line, with its block contents, in front of target, or to the very end when
        /// bottom is set. Tree placement, nesting level and ScriptLines order are updated together.
        /// iSourceIdx and iTargetIdx must be the ScriptLines positions of source and target when
        /// the call is made. Moving a line onto itself or into its own block shows an
        /// invalid-operation message and changes nothing.
        /// </summary>
        public void MoveItem(ScriptItemNew source, int iSourceIdx, int iTargetIdx, ScriptItemNew target, bool bottom)
        {
            try
            {
                int index;

                // The bottom case moves source to the tree root and appends it to ScriptLines,
                // then appends each direct child after it in Children order.
                if (bottom)
                {
                    if (source.Parent != null)
                    {
                        source.Parent.Items.Remove(source);
                    }
                    else
                    {
                        tree_view_!.TreeViewRoot!.Items.Remove(source);
                    }

                    tree_view_!.TreeViewRoot!.Items.Add(source);
                    ScriptLines.Remove(source);
                    ScriptLines.Add(source);
                    source.Parent = null;

                    if (source.Children.Count > 0)
                    {
                        List<ScriptItemNew> ChildList = new List<ScriptItemNew>(source.Children);
                        foreach (ScriptItemNew child in ChildList)
                        {
                            ScriptItemNew childCache = child;
                            ScriptLines.Remove(child);
                            ScriptLines.Insert(ScriptLines.Count, childCache);
                        }
                    }
                    return;
                }

                // The target's parent, found from its position, becomes the source's new parent;
                // null means the tree root.
                ScriptItemNew targetParent = ScriptLines[iTargetIdx].Parent!;
                bool bMoveAllowed = true;

                // Only a line with children can be moved into its own block, so only then are the
                // target's ancestors checked.
                if (source.Children.Count > 0)
                {
                    bMoveAllowed = MoveChildChecker(source, target);
                }

                if (target == source || !bMoveAllowed)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.GenericInvalidOperation, Resources.PopUpMeasureProScriptHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "MoveItem", true);
                    return;
                }

                // The source is detached from its old place first, so inserting it below does not
                // leave it in two tree lists.
                if (ScriptLines[iSourceIdx].Parent != null)
                {
                    ScriptLines[iSourceIdx].Parent!.Items.Remove(source);
                }
                else
                {
                    tree_view_!.TreeViewRoot!.Items.Remove(source);
                }
                ScriptLines[iSourceIdx].Parent = targetParent;


                // Source goes into the target's sibling list just before target. An opener takes
                // its new parent's level plus one and any other line takes the parent's level; at
                // the root those are 1 and 0.
                if (targetParent != null)
                {
                    index = targetParent.Items.IndexOf(target);
                    if (index != -1)
                    {
                        targetParent.Items.Insert(index, source);
                        if (ParentList.Contains(source.CommandName))
                        {
                            source.LoopIndentifier = targetParent.LoopIndentifier + 1;
                        }
                        else
                        {
                            source.LoopIndentifier = targetParent.LoopIndentifier;
                        }
                    }
                }
                else
                {
                    index = tree_view_!.TreeViewRoot!.Items.IndexOf(target);
                    if (index != -1)
                    {
                        tree_view_!.TreeViewRoot!.Items.Insert(index, source);
                        if (ParentList.Contains(source.CommandName))
                        {
                            source.LoopIndentifier = 1;
                        }
                        else
                        {
                            source.LoopIndentifier = 0;
                        }
                    }
                }

                // Source before target: insert at the target position, then remove the old copy,
                // which has not shifted. Example: source 2 and target 5 leave the source at 4,
                // just before the target, which moves back to 5.
                if (iSourceIdx < iTargetIdx)
                {
                    ScriptLines.Insert(iTargetIdx, source);
                    ScriptLines.RemoveAt(iSourceIdx);
                }
                else
                {
                    // Source after target: the insertion pushes the old copy one place on, so it
                    // is removed at iSourceIdx + 1. Example: source 5 and target 2 give the source
                    // at 2 and the target at 3.
                    int iSourceIdxNext = iSourceIdx + 1;
                    if (ScriptLines.Count + 1 > iSourceIdxNext)
                    {
                        ScriptLines.Insert(iTargetIdx, source);
                        ScriptLines.RemoveAt(iSourceIdxNext);
                    }
                }

                // The children then follow the source, each placed just before target.
                index = ScriptLines.IndexOf(target);
                ChildMover(source, index, target);
            }
            catch (Exception e0)
            {
                LogError.logger.Error("Exception Message: " + e0.Message);
                LogError.logger.Error("Exception Stack Trace: " + e0.StackTrace);
            }
        }

        /// <summary>
        /// Moves each of Parent's children to just before target in ScriptLines, in order, so they
        /// end up between the source and the target; an opener's own children follow it through the
        /// recursive call. Each moved child's level is reset from its parent. The Parent parameter
        /// hides the field of the same name. Example: S with children c1 and c2 moved before T
        /// gives S, c1, c2, T.
        /// </summary>
        public int ChildMover(ScriptItemNew Parent, int index, ScriptItemNew target)
        {
            try
            {
                foreach (ScriptItemNew child in Parent.Children)
                {
                    ScriptLines.Remove(child);
                    // Recomputed after each removal, because taking a child out ahead of the
                    // target shifts the target's index.
                    index = ScriptLines.IndexOf(target);
                    if (ScriptLines.Count == index)
                    {
                        ScriptLines.Append(child);
                    }
                    else
                    {
                        ScriptLines.Insert(index, child);
                    }

                    if (ParentList.Contains(child.CommandName))
                    {
                        // The nested opener's children are placed before target after it, so they
                        // stay right behind it.
                        index = ChildMover(child, index, target);
                        child.LoopIndentifier = child.Parent!.LoopIndentifier + 1;
                    }
                    else
                    {
                        child.LoopIndentifier = child.Parent!.LoopIndentifier;
                    }
                }
            }
            catch (Exception e0)
            {
                LogError.logger.Error("Exception Message: " + e0.Message);
                LogError.logger.Error("Exception Stack Trace: " + e0.StackTrace);
            }

            return index;
        }

        /// <summary>
        /// Script command that blocks the calling thread for sTime milliseconds: SpinUntil with a
        /// condition that is never true returns only when its timeout runs out. A value of -1 waits
        /// forever, and values below -1 throw, which is reported as a failure.
        /// </summary>
        public MPError.ErrorCode Sleep(int sTime)
        {
            MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                SpinWait.SpinUntil(() => false, sTime);
                retVal = MPError.ErrorCode.MP_TASK_SUCCESS;
                // The duration goes along with the completion report as the command's argument.
                MeasureProCommandManager.CommandFinished(nameof(Sleep), new object[] { sTime }, true);
            }
            catch (Exception e0)
            {
                LogError.logger.Error("Exception Message: " + e0.Message);
                LogError.logger.Error("Exception Stack Trace: " + e0.StackTrace);
                MeasureProCommandManager.CommandFinished(nameof(Sleep), false);
            }

            return retVal;
        }

        /// <summary>
        /// Script command that stops the timer if it is running and marks the script paused. Inside
        /// a loop, it sets the innermost loop's LoopBreakIndex to the line after this object's
        /// CurScriptIdx, not the run handle's. It needs a handle on the stack; without one Peek
        /// throws and the command reports failure.
        /// </summary>
        public MPError.ErrorCode Pause()
        {
            MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (ScriptRunTimer.Enabled == true)
                {
                    ScriptRunTimer.Stop();
                }

                if (SubQueueHandle.Peek().InternalLoops.Count > 0)
                {
                    // First() on a Stack returns the top entry, which is the most recently pushed,
                    // innermost loop.
                    SubQueueHandle.Peek().InternalLoops.First().LoopBreakIndex = CurScriptIdx + 1;
                }
                ScriptPaused = true;
                retVal = MPError.ErrorCode.MP_TASK_SUCCESS;
                MeasureProCommandManager.CommandFinished(nameof(Pause), true);
            }
            catch (Exception e0)
            {
                LogError.logger.Error("Exception Message: " + e0.Message);
                LogError.logger.Error("Exception Stack Trace: " + e0.StackTrace);
                MeasureProCommandManager.CommandFinished(nameof(Pause),false);
            }

            return retVal;
        }

        /// <summary>
        /// Script command that shows its text in a message box; the calling thread waits until the
        /// box is closed.
        /// </summary>
        public MPError.ErrorCode Comment(string strArg)
        {
            MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                MessageBox.Show(strArg, "MeasurePro Script Comment");
                retVal = MPError.ErrorCode.MP_TASK_SUCCESS;
                MeasureProCommandManager.CommandFinished(nameof(Comment), true);
            }
            catch (Exception e0)
            {
                LogError.logger.Error("Exception Message: " + e0.Message);
                LogError.logger.Error("Exception Stack Trace: " + e0.StackTrace);
                MeasureProCommandManager.CommandFinished(nameof(Comment), false);
            }

            return retVal;
        }

        /// <summary>
        /// Script command that opens a counted or endless loop on the top run handle. It drops any
        /// loop record at this line's level, pushes a new record starting at the current line, and
        /// shows the counter. InternalLoopCount starts at 1 and LoopCount is stored as 0, so the
        /// first pass reads 0. Example: loopnumber 3 shows 1/3 and, together with LoopEnd, runs the
        /// body three times.
        /// </summary>
        public MPError.ErrorCode LoopStart(int loopnumber, bool infiniteLooping)
        {
            MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // A record at the same level as this Loop Start is left over, for example when
                // control jumped out of the loop without reaching its Loop End. It is popped so
                // the new record takes its place.
                while (SubQueueHandle.Peek().InternalLoops.Count > 0 && SubQueueHandle.Peek().InternalLoops.First().LoopIndentifier == SubQueueHandle.Peek().ScriptLines[SubQueueHandle.Peek().CurScriptIdx].LoopIndentifier)
                {
                    SubQueueHandle.Peek().InternalLoops.Pop();
                }

                ScriptPaused = false;

                ScriptLoopDetails loop = new ScriptLoopDetails();
                loop.RemainingLoops = loopnumber;
                loop.TotalLoopCount = loopnumber;
                // The record keeps the handle's index of this line, which LoopEnd later jumps back
                // to.
                loop.InternalLoopStartIndex = SubQueueHandle.Peek().CurScriptIdx;
                loop.LoopBreakIndex = -1;
                // Loop Start, its body and its Loop End share one level number, which is how
                // LoopEnd matches this record.
                loop.LoopIndentifier = SubQueueHandle.Peek().ScriptLines[SubQueueHandle.Peek().CurScriptIdx].LoopIndentifier;
                loop.InfiniteLoop = infiniteLooping;
                loop.InternalLoopCount = 1;

                SubQueueHandle.Peek().InternalLoops.Push(loop);

                RemainingLoopsTextBoxVisibility = Visibility.Visible;

                // RemainingLoops is set after TotalLoopCount because its setter appends the total
                // it reads at that moment.
                if (!loop.InfiniteLoop)
                {
                    TotalLoopCount = loop.TotalLoopCount;
                    RemainingLoops = loop.InternalLoopCount.ToString();
                    SubQueueHandle.Peek().ScriptLines[SubQueueHandle.Peek().CurScriptIdx].LoopCount = string.Format("{0}/{1}", loop.InternalLoopCount, TotalLoopCount);
                }
                else
                {
                    loop.TotalLoopCount = 0;
                    TotalLoopCount = 0;
                    RemainingLoops = loop.InternalLoopCount.ToString();
                    // Endless loops keep a total of 0, which the counter shows as ∞; the line
                    // itself shows 1/∞.
                    SubQueueHandle.Peek().ScriptLines[SubQueueHandle.Peek().CurScriptIdx].LoopCount = string.Format("{0}/∞", 1, TotalLoopCount);
                }
                retVal = MPError.ErrorCode.MP_TASK_SUCCESS;

                // Kept only while ScriptRunning is set. EmptyVariableStorage later stores it as
                // this line's return variable, typed Int.
                StoreVariable("LoopCount", loop.InternalLoopCount - 1);
                MeasureProCommandManager.CommandFinished("Loop Start", new object[] { loopnumber }, true);
            }
            catch (Exception e0)
            {
                LogError.logger.Error("Exception Message: " + e0.Message);
                LogError.logger.Error("Exception Stack Trace: " + e0.StackTrace);
                MeasureProCommandManager.CommandFinished("Loop Start", false);
            }

            return retVal;
        }

        /// <summary>
        /// Script command that closes a pass of the innermost loop. While passes remain, or the
        /// loop is endless, it sends the run index back to the Loop Start line, counts the pass and
        /// updates the counters. On the last pass it pops the record and clears the start line's
        /// counter. Example for loopnumber 3: RemainingLoops reads 3, 2, 1 and InternalLoopCount 1,
        /// 2, 3; the first two calls jump back, the third pops, and LoopCount is stored as 1, 2,
        /// then 2 again.
        /// </summary>
        public MPError.ErrorCode LoopEnd()
        {
            MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                ScriptPaused = false;

                ScriptLoopDetails latest_loop = SubQueueHandle.Peek().InternalLoops.First();
                // A top record from a different level than this Loop End means inner records were
                // left behind. Records at or above this line's level are popped, and the method
                // returns MP_TASK_FAILED without jumping.
                if (latest_loop.LoopIndentifier != SubQueueHandle.Peek().ScriptLines[SubQueueHandle.Peek().CurScriptIdx].LoopIndentifier)
                {
                    while (latest_loop.LoopIndentifier >= SubQueueHandle.Peek().ScriptLines[SubQueueHandle.Peek().CurScriptIdx].LoopIndentifier)
                    {
                        SubQueueHandle.Peek().InternalLoops.Pop();
                        latest_loop = SubQueueHandle.Peek().InternalLoops.First();
                    }
                    return retVal;
                }
                
                // An endless loop never reaches the pop branch, so only a stop or a jump elsewhere
                // leaves it.
                if (latest_loop.RemainingLoops > 1 || latest_loop.InfiniteLoop == true)
                {
                    if (SubQueueExecution && SubQueueHandle.Peek() != null)
                    {
                        // Loop End takes the Loop Start line's return variable name, so a named
                        // loop result is written under one name from both lines.
                        SubQueueHandle.Peek().ScriptLines[SubQueueHandle.Peek().CurScriptIdx].ReturnVariablename = SubQueueHandle.Peek().ScriptLines[latest_loop.InternalLoopStartIndex].ReturnVariablename;
                        SubQueueHandle.Peek().CurScriptIdx = latest_loop.InternalLoopStartIndex;
                    }
                    else
                    {
                        ScriptLines[CurScriptIdx].ReturnVariablename = ScriptLines[latest_loop.InternalLoopStartIndex].ReturnVariablename;
                        CurScriptIdx = latest_loop.InternalLoopStartIndex;
                    }

                    TotalLoopCount = latest_loop.TotalLoopCount;
                    // Counted before the counter text is built, so the display shows the pass
                    // about to start.
                    latest_loop.RemainingLoops--;
                    latest_loop.InternalLoopCount++;

                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        RemainingLoops = latest_loop.InternalLoopCount.ToString();
                    }, true, DispatcherPriority.Normal);


                    string TotalLoop = TotalLoopCount.ToString();

                    if (TotalLoopCount == 0)
                    {
                        TotalLoop = "∞";
                    }

                    SubQueueHandle.Peek().ScriptLines[SubQueueHandle.Peek().CurScriptIdx].LoopCount = string.Format("{0}/{1}", latest_loop.InternalLoopCount, TotalLoop);
                }
                else
                {
                    // Clearing the start line's counter text removes the x/y display from it when
                    // the loop finishes.
                    SubQueueHandle.Peek().ScriptLines[latest_loop.InternalLoopStartIndex].LoopCount = string.Empty;
                    SubQueueHandle.Peek().InternalLoops.Pop();
                }

                // The counter box hides once no loop record remains.
                if (SubQueueHandle.Peek().InternalLoops.Count < 1)
                {
                    RemainingLoopsTextBoxVisibility = Visibility.Collapsed;
                }

                retVal = MPError.ErrorCode.MP_TASK_SUCCESS;

                LogError.logger.Info("Loop End Finished Loop " + SubQueueHandle.Peek().InternalLoops.Count);

                StoreVariable("LoopCount", latest_loop.InternalLoopCount - 1);
                MeasureProCommandManager.CommandFinished("Loop End", true);
            }
            catch (Exception e0)
            {
                LogError.logger.Error("Exception Message: " + e0.Message);
                LogError.logger.Error("Exception Stack Trace: " + e0.StackTrace);
                MeasureProCommandManager.CommandFinished("Loop End", false);
            }

            return retVal;
        }

        /// <summary>
        /// Script command that opens a loop over a list variable: the list's length sets the pass
        /// count, and ForeachEntry is stored with the first element before the first pass. The name
        /// arrives unresolved because Foreach Loop is in VariablePassList, and it is looked up in
        /// the top handle. A variable that is not ListDouble, ListInt or ListString returns
        /// MP_PROJECT_INPUT_INVALID. An unknown name throws on the null value and is reported as a
        /// failure.
        /// </summary>
        public MPError.ErrorCode ForeachLoop(string variableName)
        {
            MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                while (SubQueueHandle.Peek().InternalLoops.Count > 0 && SubQueueHandle.Peek().InternalLoops.First().LoopIndentifier == SubQueueHandle.Peek().ScriptLines[SubQueueHandle.Peek().CurScriptIdx].LoopIndentifier)
                {
                    SubQueueHandle.Peek().InternalLoops.Pop();
                }

                KeyValuePair<string, ScriptVariable> keyValuePair;
                if (SubQueueExecution && SubQueueHandle.Peek() != null)
                {
                    keyValuePair = SubQueueHandle.Peek().GetVariableValue(variableName);
                }
                else
                {
                    keyValuePair = GetVariableValue(variableName);
                }

                // This type check returns without calling CommandFinished.
                if (keyValuePair.Value.VariableType != VariableType.ListDouble && keyValuePair.Value.VariableType != VariableType.ListInt && keyValuePair.Value.VariableType != VariableType.ListString)
                {
                    return MPError.ErrorCode.MP_PROJECT_INPUT_INVALID;
                }

                // The record keeps the variable's name rather than this list, so ForeachEnd reads
                // the list again on each pass.
                List<object> list = (List<object>)keyValuePair.Value.VariableValue;

                ScriptPaused = false;

                ScriptLoopDetails loop = new ScriptLoopDetails();
                loop.RemainingLoops = list.Count;
                loop.TotalLoopCount = list.Count;
                loop.InternalLoopStartIndex = SubQueueHandle.Peek().CurScriptIdx;
                loop.LoopBreakIndex = -1;
                loop.LoopIndentifier = SubQueueHandle.Peek().ScriptLines[SubQueueHandle.Peek().CurScriptIdx].LoopIndentifier;
                // Counting starts at 0 here, unlike LoopStart's 1, because the count indexes the
                // list; displays add 1. Example: three elements show 1/3.
                loop.InternalLoopCount = 0;
                loop.ForeachVariableName = variableName;

                SubQueueHandle.Peek().InternalLoops.Push(loop);

                RemainingLoopsTextBoxVisibility = Visibility.Visible;

                TotalLoopCount = loop.TotalLoopCount;
                RemainingLoops = loop.InternalLoopCount.ToString();
                SubQueueHandle.Peek().ScriptLines[SubQueueHandle.Peek().CurScriptIdx].LoopCount = string.Format("{0}/{1}", loop.InternalLoopCount + 1, TotalLoopCount);

                retVal = MPError.ErrorCode.MP_TASK_SUCCESS;

                // An empty list has its record pushed already when this index throws, so the
                // command reports failure with that record left on the stack.
                StoreVariable("ForeachEntry", list[0]);
                MeasureProCommandManager.CommandFinished("Foreach Loop", new object[] { variableName }, true);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished("Loop Start", false);
            }

            return retVal;
        }

        /// <summary>
        /// Closes one pass of the innermost foreach loop. While more than one pass remains, it
        /// jumps back to the Foreach Loop line, checks that the list still has its original length,
        /// moves to the next element and stores it in ForeachEntry. On the last pass it pops the
        /// record. Example with three elements: entries 0, 1 and 2 are stored, RemainingLoops reads
        /// 3, 2, 1, and the pop happens at 1.
        /// </summary>
        public MPError.ErrorCode ForeachEnd()
        {
            MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                ScriptPaused = false;

                ScriptLoopDetails latest_loop = SubQueueHandle.Peek().InternalLoops.First();
                // Same level test as LoopEnd: records left from inner levels are popped, and the
                // pass ends with MP_TASK_FAILED.
                if (latest_loop.LoopIndentifier != SubQueueHandle.Peek().ScriptLines[SubQueueHandle.Peek().CurScriptIdx].LoopIndentifier)
                {
                    while (latest_loop.LoopIndentifier >= SubQueueHandle.Peek().ScriptLines[SubQueueHandle.Peek().CurScriptIdx].LoopIndentifier)
                    {
                        SubQueueHandle.Peek().InternalLoops.Pop();
                        latest_loop = SubQueueHandle.Peek().InternalLoops.First();
                    }
                    return retVal;
                }

                if (latest_loop.RemainingLoops > 1)
                {
                    if (SubQueueExecution && SubQueueHandle.Peek() != null)
                    {
                        SubQueueHandle.Peek().ScriptLines[SubQueueHandle.Peek().CurScriptIdx].ReturnVariablename = SubQueueHandle.Peek().ScriptLines[latest_loop.InternalLoopStartIndex].ReturnVariablename;
                        SubQueueHandle.Peek().CurScriptIdx = latest_loop.InternalLoopStartIndex;
                    }
                    else
                    {
                        ScriptLines[CurScriptIdx].ReturnVariablename = ScriptLines[latest_loop.InternalLoopStartIndex].ReturnVariablename;
                        CurScriptIdx = latest_loop.InternalLoopStartIndex;
                    }

                    TotalLoopCount = latest_loop.TotalLoopCount;

                    KeyValuePair<string, ScriptVariable> keyValuePair;
                    if (SubQueueExecution && SubQueueHandle.Peek() != null)
                    {
                        keyValuePair = SubQueueHandle.Peek().GetVariableValue(latest_loop.ForeachVariableName);
                    }
                    else
                    {
                        keyValuePair = GetVariableValue(latest_loop.ForeachVariableName);
                    }

                    List<object> list = (List<object>)keyValuePair.Value.VariableValue;

                    // A list whose length has changed since the loop began ends the call with
                    // MP_SCRIPT_VARIABLE_ALTERED. The jump back has already been made and the
                    // record stays.
                    if (list.Count != TotalLoopCount)
                    {
                        return MPError.ErrorCode.MP_SCRIPT_VARIABLE_ALTERED;
                    }
                    latest_loop.RemainingLoops--;
                    latest_loop.InternalLoopCount++;
                    // InternalLoopCount is advanced first, so it is the index of the element for
                    // the coming pass.
                    StoreVariable("ForeachEntry", list[latest_loop.InternalLoopCount]);

                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        RemainingLoops = latest_loop.InternalLoopCount.ToString();
                    }, true, DispatcherPriority.Normal);

                    // Adds 1 to show the pass number, counting from 1, rather than the element
                    // index.
                    SubQueueHandle.Peek().ScriptLines[SubQueueHandle.Peek().CurScriptIdx].LoopCount = string.Format("{0}/{1}", latest_loop.InternalLoopCount + 1, TotalLoopCount);
                }
                else
                {
                    SubQueueHandle.Peek().ScriptLines[latest_loop.InternalLoopStartIndex].LoopCount = string.Empty;
                    SubQueueHandle.Peek().InternalLoops.Pop();
                }

                if (SubQueueHandle.Peek().InternalLoops.Count < 1)
                {
                    RemainingLoopsTextBoxVisibility = Visibility.Collapsed;
                }

                retVal = MPError.ErrorCode.MP_TASK_SUCCESS;

                LogError.logger.Info("Loop End Finished Loop " + SubQueueHandle.Peek().InternalLoops.Count);
                MeasureProCommandManager.CommandFinished("Loop End", true);
            }
            catch (Exception e0)
            {
                LogError.logger.Error("Exception Message: " + e0.Message);
                LogError.logger.Error("Exception Stack Trace: " + e0.StackTrace);
                MeasureProCommandManager.CommandFinished("Loop End", false);
            }

            return retVal;
        }

        /// <summary>
        /// Creates or replaces a named variable, converting the text value to the given type. Int
        /// and Double use Parse, so bad text throws and the method returns MP_TASK_FAILED.
        /// ErrorCode text goes through ToEnum, and Empty stores null. Every other type is a list
        /// split on ';': numeric lists drop pieces that do not parse, and ListString and
        /// ListVariable keep every piece as text. The visible flag is what GetVisibleVariables
        /// filters on.
        /// </summary>
        public MPError.ErrorCode ScriptVariable(string name, VariableType type, string value, bool visible = true)
        {
            MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // A tree-view group name may only be given an empty value; any other value returns
                // MP_SCRIPT_VARIABLE_CONFLICT.
                if (TreeViewGroupList.Contains(name) && value != string.Empty)
                {
                    return MPError.ErrorCode.MP_SCRIPT_VARIABLE_CONFLICT; //Custom Lists cannot have same name as Treeview Group Parent
                }

                ScriptVariable variable = new ScriptVariable();
                variable.VariableType = type;
                variable.Visible = visible;

                if (type == VariableType.Int)
                {
                    variable.VariableValue = int.Parse(value);
                }
                else if (type == VariableType.Double)
                {
                    variable.VariableValue = double.Parse(value);
                }
                else if (type == VariableType.String)
                {
                    variable.VariableValue = value;
                }
                else if (type == VariableType.ErrorCode)
                {
                    variable.VariableValue = value.ToEnum<MPError.ErrorCode>();
                }
                else if (type == VariableType.Empty)
                {
                    variable.VariableValue = null;
                }
                else
                {
                    // Example: ListInt '1;x;3' gives [1, 3], ListInt '' gives an empty list, and
                    // ListString '' gives a list holding one empty string.
                    string[] result = value.Split(';');
                    List<object> list = new List<object>();

                    foreach (string listname in result)
                    {
                        if (type == VariableType.Int || type == VariableType.ListInt)
                        {
                            int templistint;
                            if (int.TryParse(listname, out templistint))
                            {
                                list.Add(templistint);
                            }
                        }
                        else if (type == VariableType.Double || type == VariableType.ListDouble)
                        {
                            double templistdouble;
                            if (double.TryParse(listname, out templistdouble))
                            {
                                list.Add(templistdouble);
                            }
                        }
                        else
                        {
                            list.Add(listname);
                        }
                    }

                    variable.VariableValue = list;
                }

                LogError.logger.Debug("Assigning Variable: " + name + " Type: " + type.ToEnumString());

                // While SubQueueExecution is set, the variable goes into the top handle. Otherwise
                // it goes into GlobalVariables, which new run handles copy.
                if (SubQueueExecution && SubQueueHandle.Peek() != null)
                {
                    if (SubQueueHandle.Peek().Variables.ContainsKey(name))
                    {
                        SubQueueHandle.Peek().Variables[name] = variable;
                    }
                    else
                    {
                        SubQueueHandle.Peek().Variables.Add(name, variable);
                    }
                }
                else
                {
                    if (GlobalVariables.ContainsKey(name))
                    {
                        GlobalVariables[name] = variable;
                    }
                    else
                    {
                        GlobalVariables.Add(name, variable);
                    }
                }
                retVal = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e0)
            {
                LogError.logger.Error("Exception Message: " + e0.Message);
                LogError.logger.Error("Exception Stack Trace: " + e0.StackTrace);
            }

            return retVal;
        }

        /// <summary>
        /// Adds or subtracts 1 on an Int or Double variable, or on one element of a ListInt or
        /// ListDouble when the name carries ':index'. The change is written into the top handle's
        /// variable. Example: '#A:2' with A = [4, 5, 6] sets A[2] to 7 on increment. Any other
        /// type, an unknown name or a bad index reports failure and returns MP_TASK_FAILED.
        /// </summary>
        public MPError.ErrorCode AdjustVariable(string name, bool increment)
        {
            MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                KeyValuePair<string, ScriptVariable> pair = GetVariableValue(name);

                string[] processName = name.Split(':');
                // The index part must be a literal integer here, because int.Parse throws on
                // anything else, unlike GetVariableValue, which also takes '#' Int variables.
                if (processName.Count() > 1)
                {
                    int index = int.Parse(processName[1]);

                    // The list object is changed in place, so every holder of that ScriptVariable
                    // sees the new element.
                    List<object> list = (List<object>)SubQueueHandle.Peek().Variables[pair.Key].VariableValue;

                    if (pair.Value.VariableType == VariableType.ListInt)
                    {
                        if (increment)
                        {
                            // pair.Value carries the element, not the list, because
                            // GetVariableValue returns the element under the list's type.
                            list[index] = (int)pair.Value.VariableValue + 1;
                            SubQueueHandle.Peek().Variables[pair.Key].VariableValue = list;
                            MeasureProCommandManager.CommandFinished("Increment Variable", true);
                        }
                        else
                        {
                            list[index] = (int)pair.Value.VariableValue - 1;
                            SubQueueHandle.Peek().Variables[pair.Key].VariableValue = list;
                            MeasureProCommandManager.CommandFinished("Decrement Variable", true);
                        }

                        return MPError.ErrorCode.MP_TASK_SUCCESS;
                    }
                    else if (pair.Value.VariableType == VariableType.ListDouble)
                    {
                        if (increment)
                        {
                            list[index] = (double)pair.Value.VariableValue + 1;
                            SubQueueHandle.Peek().Variables[pair.Key].VariableValue = list;
                            MeasureProCommandManager.CommandFinished("Increment Variable", true);
                        }
                        else
                        {
                            list[index] = (double)pair.Value.VariableValue - 1;
                            SubQueueHandle.Peek().Variables[pair.Key].VariableValue = list;
                            MeasureProCommandManager.CommandFinished("Decrement Variable", true);
                        }

                        return MPError.ErrorCode.MP_TASK_SUCCESS;
                    }
                }
                else
                {
                    if (pair.Value.VariableType == VariableType.Int)
                    {
                        if (increment)
                        {
                            // Int and Double values are replaced with new boxed values on the
                            // shared ScriptVariable object, so if that object came from
                            // GlobalVariables the change shows there too.
                            SubQueueHandle.Peek().Variables[pair.Key].VariableValue = (int)pair.Value.VariableValue + 1;
                            MeasureProCommandManager.CommandFinished("Increment Variable", true);
                        }
                        else
                        {
                            SubQueueHandle.Peek().Variables[pair.Key].VariableValue = (int)pair.Value.VariableValue - 1;
                            MeasureProCommandManager.CommandFinished("Decrement Variable", true);
                        }

                        return MPError.ErrorCode.MP_TASK_SUCCESS;
                    }
                    else if (pair.Value.VariableType == VariableType.Double)
                    {
                        if (increment)
                        {
                            SubQueueHandle.Peek().Variables[pair.Key].VariableValue = (double)pair.Value.VariableValue + 1;
                            MeasureProCommandManager.CommandFinished("Increment Variable", true);
                        }
                        else
                        {
                            SubQueueHandle.Peek().Variables[pair.Key].VariableValue = (double)pair.Value.VariableValue - 1;
                            MeasureProCommandManager.CommandFinished("Decrement Variable", true);
                        }

                        return MPError.ErrorCode.MP_TASK_SUCCESS;
                    }
                }
            }
            catch (Exception e0)
            {
                LogError.logger.Error("Exception Message: " + e0.Message);
                LogError.logger.Error("Exception Stack Trace: " + e0.StackTrace);
            }

            // Reached only after an exception or a type this method does not handle.
            if (increment)
            {
                MeasureProCommandManager.CommandFinished("Increment Variable", false);
            }
            else
            {
                MeasureProCommandManager.CommandFinished("Decrement Variable", false);
            }

            return retVal;
        }

        /// <summary>
        /// Appends to a list variable in place. If value names a variable, a list of the same type
        /// is concatenated, a matching scalar is added, and a ListVariable target takes the name
        /// text itself. Plain text is parsed for ListInt and ListDouble and taken as it is for
        /// ListString. Example: ListInt [1, 2] with '3' becomes [1, 2, 3], while 'x' returns
        /// MP_INPUTS_INVALID_PARAMETER.
        /// </summary>
        public MPError.ErrorCode AppendVariableList(string name, string value)
        {
            MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                KeyValuePair<string, ScriptVariable> pair = GetVariableValue(name);

                if (pair.Value.VariableType == VariableType.ListDouble || pair.Value.VariableType == VariableType.ListInt || pair.Value.VariableType == VariableType.ListString || pair.Value.VariableType == VariableType.ListVariable)
                {
                    List<object> list = (List<object>)pair.Value.VariableValue;
                    KeyValuePair<string, ScriptVariable> valuePair = GetVariableValue(value);

                    if (valuePair.Value != null)
                    {
                        if (valuePair.Value.VariableType == pair.Value.VariableType)
                        {
                            // Items are copied one by one, so the two lists stay separate objects
                            // afterwards.
                            List<object> temp = (List<object>)valuePair.Value.VariableValue;

                            foreach (object item in temp)
                            {
                                list.Add(item);
                            }
                        }
                        else if (valuePair.Value.VariableType == VariableType.Int && pair.Value.VariableType == VariableType.ListInt)
                        {
                            list.Add(valuePair.Value.VariableValue);
                        }
                        else if (valuePair.Value.VariableType == VariableType.Double && pair.Value.VariableType == VariableType.ListDouble)
                        {
                            list.Add(valuePair.Value.VariableValue);
                        }
                        else if (valuePair.Value.VariableType == VariableType.String && pair.Value.VariableType == VariableType.ListString)
                        {
                            list.Add(valuePair.Value.VariableValue);
                        }
                        else if (pair.Value.VariableType == VariableType.ListVariable)
                        {
                            // A ListVariable keeps the reference text, such as '#B', which
                            // GetVariableValue follows when that element is read.
                            list.Add(value);
                        }
                        else
                        {
                            return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                        }
                    }
                    else if (pair.Value.VariableType == VariableType.ListInt)
                    {
                        int temp = 0;
                        if (int.TryParse(value, out temp))
                        {
                            list.Add(temp);
                        }
                        else
                        {
                            return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                        }
                    }
                    else if (pair.Value.VariableType == VariableType.ListDouble)
                    {
                        double temp = 0;
                        if (double.TryParse(value, out temp))
                        {
                            list.Add(temp);
                        }
                        else
                        {
                            return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                        }
                    }
                    else if (pair.Value.VariableType == VariableType.ListString)
                    {
                        list.Add(value);
                    }
                    else
                    {
                        // A ListVariable target given plain text ends here and is refused.
                        return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                    }
                    retVal = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                else
                {
                    retVal = MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                }
            }
            catch (Exception e1)
            {
                LogError.logger.Error("Exception Message: " + e1.Message);
                LogError.logger.Error("Exception Stack Trace: " + e1.StackTrace);
            }

            return retVal;
        }

        /// <summary>
        /// Resolves a '#' name against the top run handle's Variables and returns the name with its
        /// variable. It returns an empty name and a null variable when the text is empty, lacks
        /// '#', is unknown, has a bad index or throws. A name without ':' returns the stored
        /// variable itself, and a tree-view group name returns a fresh ListString from the tree. An
        /// indexed name returns a new ScriptVariable holding the element under the list's own type.
        /// Example: '#A:1' with ListInt A = [4, 5] returns ('A', ListInt 5).
        /// </summary>
        public KeyValuePair<string, ScriptVariable> GetVariableValue(string name)
        {
            try
            {
                if(string.IsNullOrEmpty(name))
                {
                    return new KeyValuePair<string, ScriptVariable>("", null);
                }

                // GlobalVariables is not read here; run handles receive its entries through
                // PublishVariablesFromGlobal.
                if (name.Substring(0, 1) == "#")
                {
                    string str = name.Substring(1, name.Length - 1);
                    string[] processName = str.Split(':');


                    // Group names take priority over any variable of the same name, and any index
                    // parts after them are ignored.
                    if (TreeViewGroupList.Contains(processName[0]))
                    {
                        List<object> list = FetchTreeviewData(processName[0]);
                        return new KeyValuePair<string, ScriptVariable>(processName[0], new ScriptVariable(VariableType.ListString, list, true));
                    }

                    if (processName.Count() > 1)
                    {
                        if (SubQueueHandle.Peek().Variables.ContainsKey(processName[0]))
                        {
                            ScriptVariable returnvar = new ScriptVariable();

                            // Each index part picks an element from the list named by the part
                            // before it. A part that is not a number must be a '#' Int variable,
                            // as in '#A:#i'.
                            for (int i = 1; i <= processName.Length - 1; i++)
                            {
                                int index = 0;
                                if (!int.TryParse(processName[i], out index))
                                {
                                    KeyValuePair<string, ScriptVariable> pair = GetVariableValue(processName[i]);
                                    if (pair.Value != null)
                                    {
                                        if (pair.Value.VariableType != VariableType.Int)
                                        {
                                            return new KeyValuePair<string, ScriptVariable>("", null);
                                        }
                                        else
                                        {
                                            index = (int)pair.Value.VariableValue;
                                        }
                                    }
                                    else
                                    {
                                        return new KeyValuePair<string, ScriptVariable>("", null);
                                    }
                                }

                                // The element's type is reported as the containing list's type,
                                // which AdjustVariable relies on.
                                List<object> lst = (List<object>)SubQueueHandle.Peek().Variables[processName[i - 1]].VariableValue;
                                returnvar.VariableType = SubQueueHandle.Peek().Variables[processName[i - 1]].VariableType;
                                returnvar.VariableValue = lst[index];

                                // A ListVariable element holds '#name' text. When more index parts
                                // follow, that name replaces the current part, so the next step
                                // indexes the named list. Example: '#L:0:1' with L = ['#X'] reads
                                // X[1].
                                if (i + 1 <= processName.Length - 1 && returnvar.VariableType == VariableType.ListVariable)
                                {
                                    string temp = (string)returnvar.VariableValue;
                                    processName[i] = temp.Substring(1);
                                }
                                else if (returnvar.VariableType == VariableType.ListVariable)
                                {
                                    string temp = (string)returnvar.VariableValue;

                                    if (SubQueueHandle.Peek().Variables.ContainsKey(temp.Substring(1)))
                                    {
                                        return new KeyValuePair<string, ScriptVariable>(processName[0], SubQueueHandle.Peek().Variables[temp.Substring(1)]);
                                    }
                                }
                            }

                            return new KeyValuePair<string, ScriptVariable>(processName[0], returnvar);
                        }
                    }
                    else
                    {
                        if (SubQueueHandle.Peek().Variables.ContainsKey(str))
                        {
                            return new KeyValuePair<string, ScriptVariable>(str, SubQueueHandle.Peek().Variables[str]);
                        }
                    }
                }
            }
            catch (Exception e0)
            {
                LogError.logger.Error("Exception Message: " + e0.Message);
                LogError.logger.Error("Exception Stack Trace: " + e0.StackTrace);
            }

            return new KeyValuePair<string, ScriptVariable>("", null);
        }

        /// <summary>
        /// Evaluates value1 against value2. It either lets the block run or moves the run index to
        /// the block's End If, recording the result on that End If as bExecution for Elif and Else
        /// to read. The arguments arrive as typed because If is in VariablePassList. Equals and
        /// DoesNotEqual compare as numbers when both sides parse as double and as exact text
        /// otherwise. The ordering comparisons need numbers or numeric variables and show a message
        /// when either side is not one.
        /// </summary>
        public MPError.ErrorCode If(string value1, ComparisonType comparison, string value2)
        {
            MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                bool result = false;

                KeyValuePair<string, ScriptVariable> pair1 = GetVariableValue(value1);
                KeyValuePair<string, ScriptVariable> pair2 = GetVariableValue(value2);

                if (comparison == ComparisonType.Equals)
                {
                    string temp1 = value1;
                    // A resolved variable contributes its value's text, and a plain argument is
                    // used as typed.
                    if (!string.IsNullOrEmpty(pair1.Key))
                    {
                        temp1 = pair1.Value.VariableValue.ToString();
                    }

                    string temp2 = value2;
                    if (!string.IsNullOrEmpty(pair2.Key))
                    {
                        temp2 = pair2.Value.VariableValue.ToString();
                    }

                    double val1 = 0;
                    double val2 = 0;
                    // Both sides must parse. Example: '5' Equals '5.0' is true, while '5' against
                    // 'five' falls back to text and is false, and 'abc' against 'ABC' is false.
                    if (double.TryParse(temp1, out val1) && double.TryParse(temp2, out val2))
                    {
                        result = (val1 == val2);
                    }
                    else
                    {
                        result = (temp1 == temp2);
                    }
                }
                else if (comparison == ComparisonType.GreaterThan)
                {
                    double temp1;
                    if (!GetDoubleVariableValue(value1, pair1, out temp1))
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "Value 1 " + Resources.PopUpIsNotANumberOrAVariableThatContainsANumberItsValueIs + " " + value1 + ". " + Resources.PopUpToUseGreaterThanBothValuesMustBeNumbers, Resources.PopUpMeasureProScriptHandle, MessageBoxButton.OK, MessageBoxImage.Hand, true, "If", true);
                        return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                    }

                    double temp2;
                    if (!GetDoubleVariableValue(value2, pair2, out temp2))
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "Value 2 " + Resources.PopUpIsNotANumberOrAVariableThatContainsANumberItsValueIs + " " + value2 + ". " + Resources.PopUpToUseGreaterThanBothValuesMustBeNumbers, Resources.PopUpMeasureProScriptHandle, MessageBoxButton.OK, MessageBoxImage.Hand, true, "If", true);
                        return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                    }

                    result = (temp1 > temp2);
                }
                else if (comparison == ComparisonType.GreaterThanOrEqual)
                {
                    double temp1;
                    if (!GetDoubleVariableValue(value1, pair1, out temp1))
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "Value 1 " + Resources.PopUpIsNotANumberOrAVariableThatContainsANumberItsValueIs + " " + value1 + ". " + Resources.PopUpToUseGreaterThanOrEqualBothValuesMustBeNumbers, Resources.PopUpMeasureProScriptHandle, MessageBoxButton.OK, MessageBoxImage.Hand, true, "If", true);
                        return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                    }

                    double temp2;
                    if (!GetDoubleVariableValue(value2, pair2, out temp2))
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "Value 2 " + Resources.PopUpIsNotANumberOrAVariableThatContainsANumberItsValueIs + " " + value2 + ". " + Resources.PopUpToUseGreaterThanOrEqualBothValuesMustBeNumbers, Resources.PopUpMeasureProScriptHandle, MessageBoxButton.OK, MessageBoxImage.Hand, true, "If", true);
                        return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                    }

                    result = (temp1 >= temp2);
                }
                else if (comparison == ComparisonType.LessThan)
                {
                    double temp1;
                    if (!GetDoubleVariableValue(value1, pair1, out temp1))
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "Value 1 " + Resources.PopUpIsNotANumberOrAVariableThatContainsANumberItsValueIs + " " + value1 + ". " + Resources.PopUpoUseLessThanBothValuesMustBeNumbers, Resources.PopUpMeasureProScriptHandle, MessageBoxButton.OK, MessageBoxImage.Hand, true, "If", true);
                        return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                    }

                    double temp2;
                    if (!GetDoubleVariableValue(value2, pair2, out temp2))
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "Value 2 " + Resources.PopUpIsNotANumberOrAVariableThatContainsANumberItsValueIs + " " + value2 + ". " + Resources.PopUpoUseLessThanBothValuesMustBeNumbers, Resources.PopUpMeasureProScriptHandle, MessageBoxButton.OK, MessageBoxImage.Hand, true, "If", true);
                        return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                    }

                    result = (temp1 < temp2);
                }
                else if (comparison == ComparisonType.LessThanOrEqual)
                {
                    double temp1;
                    if (!GetDoubleVariableValue(value1, pair1, out temp1))
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "Value 1 " + Resources.PopUpIsNotANumberOrAVariableThatContainsANumberItsValueIs + " " + value1 + ". " + Resources.PopUpToUseLessThanOrEqualBothValuesMustBeNumbers, Resources.PopUpMeasureProScriptHandle, MessageBoxButton.OK, MessageBoxImage.Hand, true, "If", true);
                        return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                    }

                    double temp2;
                    if (!GetDoubleVariableValue(value2, pair2, out temp2))
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "Value 2 " + Resources.PopUpIsNotANumberOrAVariableThatContainsANumberItsValueIs + " " + value2 + ". " + Resources.PopUpToUseLessThanOrEqualBothValuesMustBeNumbers, Resources.PopUpMeasureProScriptHandle, MessageBoxButton.OK, MessageBoxImage.Hand, true, "If", true);
                        return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                    }

                    result = (temp1 <= temp2);
                }
                else if (comparison == ComparisonType.DoesNotEqual)
                {
                    string temp1 = value1;
                    if (!string.IsNullOrEmpty(pair1.Key))
                    {
                        temp1 = pair1.Value.VariableValue.ToString();
                    }

                    string temp2 = value2;
                    if (!string.IsNullOrEmpty(pair2.Key))
                    {
                        temp2 = pair2.Value.VariableValue.ToString();
                    }

                    double val1 = 0;
                    double val2 = 0;
                    if (double.TryParse(temp1, out val1) && double.TryParse(temp2, out val2))
                    {
                        result = (val1 != val2);
                    }
                    else
                    {
                        result = (temp1 != temp2);
                    }
                }

                // jumpPosition is the End If that TreeBuilder or RecordCommand linked; on false
                // the run index is set to it.
                if (SubQueueExecution && SubQueueHandle.Peek() != null)
                {
                    SubQueueHandle.Peek().ScriptLines[SubQueueHandle.Peek().CurScriptIdx].jumpPosition.bExecution = result;
                    if (!result)
                    {
                        SubQueueHandle.Peek().CurScriptIdx = SubQueueHandle.Peek().ScriptLines.IndexOf(SubQueueHandle.Peek().ScriptLines[SubQueueHandle.Peek().CurScriptIdx].jumpPosition);
                    }
                }
                else
                {
                    ScriptLines[CurScriptIdx].jumpPosition.bExecution = result;
                    if (!result)
                    {
                        CurScriptIdx = ScriptLines.IndexOf(ScriptLines[CurScriptIdx].jumpPosition);
                    }
                }
                MeasureProCommandManager.CommandFinished(nameof(If), true);
                retVal = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e0)
            {
                LogError.logger.Error("Exception Message: " + e0.Message);
                LogError.logger.Error("Exception Stack Trace: " + e0.StackTrace);
                MeasureProCommandManager.CommandFinished(nameof(If), false);
            }

            return retVal;
        }

        /// <summary>
        /// Marker command with nothing to do at run time. The End If line's bExecution, set by the
        /// branch before it, is what later lines read.
        /// </summary>
        public MPError.ErrorCode EndIf()
        {
            MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                MeasureProCommandManager.CommandFinished("End If", true);
                retVal = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e0)
            {
                LogError.logger.Error("Exception Message: " + e0.Message);
                LogError.logger.Error("Exception Stack Trace: " + e0.StackTrace);
                MeasureProCommandManager.CommandFinished("End If", false);
            }

            return retVal;
        }

        /// <summary>
        /// Evaluated only when the block before it was skipped. If the line just above, the
        /// previous block's End If, has bExecution set, or that line is not an End If, this Elif
        /// marks its own End If as executed and jumps there, so later Elif and Else lines skip too.
        /// Otherwise it compares exactly like If. Example: a false If, a true Elif and an Else
        /// leave If's End If false and the Elif's End If true, so the Else skips.
        /// </summary>
        public MPError.ErrorCode Elif(string value1, ComparisonType comparison, string value2)
        {
            MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (SubQueueExecution && SubQueueHandle.Peek() != null)
                {
                    // CurScriptIdx - 1 is an index in the handle's own list. An Elif at the
                    // handle's first line has no line above, so the lookup throws and the command
                    // reports failure.
                    if (SubQueueHandle.Peek().ScriptLines[SubQueueHandle.Peek().CurScriptIdx - 1].bExecution == true || SubQueueHandle.Peek().ScriptLines[SubQueueHandle.Peek().CurScriptIdx - 1].CommandName != "End If")
                    {
                        SubQueueHandle.Peek().ScriptLines[SubQueueHandle.Peek().CurScriptIdx].jumpPosition.bExecution = true;
                        SubQueueHandle.Peek().CurScriptIdx = SubQueueHandle.Peek().ScriptLines.IndexOf(SubQueueHandle.Peek().ScriptLines[SubQueueHandle.Peek().CurScriptIdx].jumpPosition);
                        return MPError.ErrorCode.MP_TASK_SUCCESS;
                    }
                }
                else
                {
                    if (ScriptLines[CurScriptIdx - 1].bExecution == true || ScriptLines[CurScriptIdx - 1].CommandName != "End If")
                    {
                        ScriptLines[CurScriptIdx].jumpPosition.bExecution = true;
                        CurScriptIdx = ScriptLines.IndexOf(ScriptLines[CurScriptIdx].jumpPosition);
                        return MPError.ErrorCode.MP_TASK_SUCCESS;
                    }
                }

                bool result = false;

                KeyValuePair<string, ScriptVariable> pair1 = GetVariableValue(value1);
                KeyValuePair<string, ScriptVariable> pair2 = GetVariableValue(value2);

                if (comparison == ComparisonType.Equals)
                {
                    string temp1 = value1;
                    if (!string.IsNullOrEmpty(pair1.Key))
                    {
                        temp1 = pair1.Value.VariableValue.ToString();
                    }

                    string temp2 = value2;
                    if (!string.IsNullOrEmpty(pair2.Key))
                    {
                        temp2 = pair2.Value.VariableValue.ToString();
                    }

                    double val1 = 0;
                    double val2 = 0;
                    if (double.TryParse(temp1, out val1) && double.TryParse(temp2, out val2))
                    {
                        result = (val1 == val2);
                    }
                    else
                    {
                        result = (temp1 == temp2);
                    }
                }
                else if (comparison == ComparisonType.GreaterThan)
                {
                    double temp1;
                    if (!GetDoubleVariableValue(value1, pair1, out temp1))
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "Value 1 " + Resources.PopUpIsNotANumberOrAVariableThatContainsANumberItsValueIs + " " + value1 + ". " + Resources.PopUpToUseGreaterThanBothValuesMustBeNumbers, Resources.PopUpMeasureProScriptHandle, MessageBoxButton.OK, MessageBoxImage.Hand, true, "Elif", true);
                        return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                    }

                    double temp2;
                    if (!GetDoubleVariableValue(value2, pair2, out temp2))
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "Value 2 " + Resources.PopUpIsNotANumberOrAVariableThatContainsANumberItsValueIs + " " + value2 + ". " + Resources.PopUpToUseGreaterThanBothValuesMustBeNumbers, Resources.PopUpMeasureProScriptHandle, MessageBoxButton.OK, MessageBoxImage.Hand, true, "Elif", true);
                        return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                    }

                    result = (temp1 > temp2);
                }
                else if (comparison == ComparisonType.GreaterThanOrEqual)
                {
                    double temp1;
                    if (!GetDoubleVariableValue(value1, pair1, out temp1))
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "Value 1 " + Resources.PopUpIsNotANumberOrAVariableThatContainsANumberItsValueIs + " " + value1 + ". " + Resources.PopUpToUseGreaterThanOrEqualBothValuesMustBeNumbers, Resources.PopUpMeasureProScriptHandle, MessageBoxButton.OK, MessageBoxImage.Hand, true, "Elif", true);
                        return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                    }

                    double temp2;
                    if (!GetDoubleVariableValue(value2, pair2, out temp2))
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "Value 2 " + Resources.PopUpIsNotANumberOrAVariableThatContainsANumberItsValueIs + " " + value2 + ". " + Resources.PopUpToUseGreaterThanOrEqualBothValuesMustBeNumbers, Resources.PopUpMeasureProScriptHandle, MessageBoxButton.OK, MessageBoxImage.Hand, true, "Elif", true);
                        return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                    }

                    result = (temp1 >= temp2);
                }
                else if (comparison == ComparisonType.LessThan)
                {
                    double temp1;
                    if (!GetDoubleVariableValue(value1, pair1, out temp1))
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "Value 1 " + Resources.PopUpIsNotANumberOrAVariableThatContainsANumberItsValueIs + " " + value1 + ". " + Resources.PopUpoUseLessThanBothValuesMustBeNumbers, Resources.PopUpMeasureProScriptHandle, MessageBoxButton.OK, MessageBoxImage.Hand, true, "Elif", true);
                        return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                    }

                    double temp2;
                    if (!GetDoubleVariableValue(value2, pair2, out temp2))
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "Value 2 " + Resources.PopUpIsNotANumberOrAVariableThatContainsANumberItsValueIs + " " + value2 + ". " + Resources.PopUpoUseLessThanBothValuesMustBeNumbers, Resources.PopUpMeasureProScriptHandle, MessageBoxButton.OK, MessageBoxImage.Hand, true, "Elif", true);
                        return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                    }

                    result = (temp1 < temp2);
                }
                else if (comparison == ComparisonType.LessThanOrEqual)
                {
                    double temp1;
                    if (!GetDoubleVariableValue(value1, pair1, out temp1))
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "Value 1 " + Resources.PopUpIsNotANumberOrAVariableThatContainsANumberItsValueIs + " " + value1 + ". " + Resources.PopUpToUseLessThanOrEqualBothValuesMustBeNumbers, Resources.PopUpMeasureProScriptHandle, MessageBoxButton.OK, MessageBoxImage.Hand, true, "Elif", true);
                        return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                    }

                    double temp2;
                    if (!GetDoubleVariableValue(value2, pair2, out temp2))
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "Value 2 " + Resources.PopUpIsNotANumberOrAVariableThatContainsANumberItsValueIs + " " + value2 + ". " + Resources.PopUpToUseLessThanOrEqualBothValuesMustBeNumbers, Resources.PopUpMeasureProScriptHandle, MessageBoxButton.OK, MessageBoxImage.Hand, true, "Elif", true);
                        return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                    }

                    result = (temp1 <= temp2);
                }
                else if (comparison == ComparisonType.DoesNotEqual)
                {
                    string temp1 = value1;
                    if (!string.IsNullOrEmpty(pair1.Key))
                    {
                        temp1 = pair1.Value.VariableValue.ToString();
                    }

                    string temp2 = value2;
                    if (!string.IsNullOrEmpty(pair2.Key))
                    {
                        temp2 = pair2.Value.VariableValue.ToString();
                    }

                    double val1 = 0;
                    double val2 = 0;
                    if (double.TryParse(temp1, out val1) && double.TryParse(temp2, out val2))
                    {
                        result = (val1 != val2);
                    }
                    else
                    {
                        result = (temp1 != temp2);
                    }
                }

                if (SubQueueExecution && SubQueueHandle.Peek() != null)
                {
                    SubQueueHandle.Peek().ScriptLines[SubQueueHandle.Peek().CurScriptIdx].jumpPosition.bExecution = result;
                    if (result == false)
                    {
                        SubQueueHandle.Peek().CurScriptIdx = SubQueueHandle.Peek().ScriptLines.IndexOf(SubQueueHandle.Peek().ScriptLines[SubQueueHandle.Peek().CurScriptIdx].jumpPosition);
                    }
                }
                else
                {
                    ScriptLines[CurScriptIdx].jumpPosition.bExecution = result;
                    if (result == false)
                    {
                        CurScriptIdx = ScriptLines.IndexOf(ScriptLines[CurScriptIdx].jumpPosition);
                    }
                }
                MeasureProCommandManager.CommandFinished(nameof(Elif), true);
                retVal = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e0)
            {
                LogError.logger.Error("Exception Message: " + e0.Message);
                LogError.logger.Error("Exception Stack Trace: " + e0.StackTrace);
                MeasureProCommandManager.CommandFinished(nameof(Elif), false);
            }

            return retVal;
        }

        /// <summary>
        /// Skips its block when an earlier branch ran, using the same test on the End If above as
        /// Elif, and marks its own End If as executed. Otherwise it continues into its block.
        /// </summary>
        public MPError.ErrorCode Else()
        {
            MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (SubQueueExecution && SubQueueHandle.Peek() != null)
                {
                    if (SubQueueHandle.Peek().ScriptLines[SubQueueHandle.Peek().CurScriptIdx - 1].bExecution == true || SubQueueHandle.Peek().ScriptLines[SubQueueHandle.Peek().CurScriptIdx - 1].CommandName != "End If")
                    {
                        SubQueueHandle.Peek().ScriptLines[SubQueueHandle.Peek().CurScriptIdx].jumpPosition.bExecution = true;
                        SubQueueHandle.Peek().CurScriptIdx = SubQueueHandle.Peek().ScriptLines.IndexOf(SubQueueHandle.Peek().ScriptLines[SubQueueHandle.Peek().CurScriptIdx].jumpPosition);
                    }
                }
                else
                {
                    if (ScriptLines[CurScriptIdx - 1].bExecution == true || ScriptLines[CurScriptIdx - 1].CommandName != "End If")
                    {
                        ScriptLines[CurScriptIdx].jumpPosition.bExecution = true;
                        CurScriptIdx = ScriptLines.IndexOf(ScriptLines[CurScriptIdx].jumpPosition);
                    }
                }
                MeasureProCommandManager.CommandFinished(nameof(Else), true);
                retVal = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e0)
            {
                LogError.logger.Error("Exception Message: " + e0.Message);
                LogError.logger.Error("Exception Stack Trace: " + e0.StackTrace);
                MeasureProCommandManager.CommandFinished(nameof(Else),false);
            }

            return retVal;
        }

        /// <summary>
        /// Runs its block only when an ErrorCode variable, such as '#CommandError', does or does
        /// not equal the chosen error code, comparing the two as enum text. value1 must resolve to
        /// a non-empty ErrorCode variable; otherwise MP_PROJECT_INPUT_INVALID is returned without
        /// moving the run index. On false the index moves to the End Error Handle line.
        /// </summary>
        public MPError.ErrorCode ErrorHandle(string value1, ErrorComparison comparison, MPError.ErrorCode error)
        {
            MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                KeyValuePair<string, ScriptVariable> pair1 = GetVariableValue(value1);
                ScriptVariable processedVariable = null;

                if (!string.IsNullOrEmpty(pair1.Key))
                {
                    processedVariable = pair1.Value;
                    if (processedVariable.VariableType != VariableType.ErrorCode || string.IsNullOrEmpty(processedVariable.VariableValue.ToString()))
                    {
                        return MPError.ErrorCode.MP_PROJECT_INPUT_INVALID;
                    }
                }
                else
                {
                    return MPError.ErrorCode.MP_PROJECT_INPUT_INVALID;
                }

                bool result = false;

                if (comparison == ErrorComparison.Equals)
                {
                    // Both sides are compared by their ToString text, so the stored value must
                    // convert to the same name the enum gives.
                    result = (processedVariable.VariableValue.ToString() == error.ToString());
                }
                else if (comparison == ErrorComparison.DoesNotEqual)
                {
                    result = (processedVariable.VariableValue.ToString() != error.ToString());
                }

                if (SubQueueExecution && SubQueueHandle.Peek() != null)
                {
                    SubQueueHandle.Peek().ScriptLines[SubQueueHandle.Peek().CurScriptIdx].jumpPosition.bExecution = result;
                    if (!result)
                    {
                        SubQueueHandle.Peek().CurScriptIdx = SubQueueHandle.Peek().ScriptLines.IndexOf(SubQueueHandle.Peek().ScriptLines[SubQueueHandle.Peek().CurScriptIdx].jumpPosition);
                    }
                }
                else
                {
                    ScriptLines[CurScriptIdx].jumpPosition.bExecution = result;
                    if (!result)
                    {
                        CurScriptIdx = ScriptLines.IndexOf(ScriptLines[CurScriptIdx].jumpPosition);
                    }
                }
                MeasureProCommandManager.CommandFinished("Error Handle", true);
                retVal = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e0)
            {
                LogError.logger.Error("Exception Message: " + e0.Message);
                LogError.logger.Error("Exception Stack Trace: " + e0.StackTrace);
                MeasureProCommandManager.CommandFinished("Error Handle", false);
            }

            return retVal;
        }

        /// <summary>
        /// Marker that closes an Error Handle block; it reports success and does nothing else.
        /// </summary>
        public MPError.ErrorCode EndErrorHandle()
        {
            MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                MeasureProCommandManager.CommandFinished("End Error Handle", true);
                retVal = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e0)
            {
                LogError.logger.Error("Exception Message: " + e0.Message);
                LogError.logger.Error("Exception Stack Trace: " + e0.StackTrace);
                MeasureProCommandManager.CommandFinished("End Error Handle", false);
            }

            return retVal;
        }

        /// <summary>
        /// A resolved Int or Double variable gives its value, and any other resolved type returns
        /// false with temp set to -100000000. Unresolved text is parsed as a double; for example
        /// '2.5' gives 2.5 and 'x' returns false.
        /// </summary>
        public bool GetDoubleVariableValue(string value, KeyValuePair<string, ScriptVariable> pair, out double temp) //Check if value is a number or a variable that equals a number, returns in temp out parameter
        {
            try
            {
                // The resolved pair decides which path is taken, not the text, so an unknown
                // '#name' is parsed as text and fails.
                if (!string.IsNullOrEmpty(pair.Key))
                {
                    if (pair.Value.VariableType == VariableType.Double)
                    {
                        temp = (double)pair.Value.VariableValue;
                    }
                    else if (pair.Value.VariableType == VariableType.Int)
                    {
                        temp = (int)pair.Value.VariableValue;
                    }
                    else
                    {
                        temp = -100000000;
                        return false;
                    }
                }
                else
                {
                    if (!double.TryParse(value, out temp))
                    {
                        return false;
                    }
                }

                return true;
            }
            catch (Exception e0)
            {
                LogError.logger.Error("Exception Message: " + e0.Message);
                LogError.logger.Error("Exception Stack Trace: " + e0.StackTrace);
            }

            temp = -100000000;
            return false;
        }

        /// <summary>
        /// Collects a value a running command returns under a container name, appending so that
        /// repeated calls build a list in call order. Nothing is kept while ScriptRunning is false.
        /// A null value throws in the log line and is not stored. Example: two calls with container
        /// 'X' give X = [a, b], which EmptyVariableStorage later joins as 'a;b'.
        /// </summary>
        public void StoreVariable(string container, object store)
        {
            try
            {
                LogError.logger.Info("Store Variable Container: " + container + " Object: " + store.ToString());

                if (ScriptRunning == true)
                {
                    if (VariableStorage.ContainsKey(container))
                    {
                        VariableStorage[container].Add(store);
                    }
                    else
                    {
                        List<object> tempList = new List<object>();
                        tempList.Add(store);

                        VariableStorage.Add(container, tempList);
                    }
                }
            }
            catch (Exception e0)
            {
                LogError.logger.Error("Exception Message: " + e0.Message);
                LogError.logger.Error("Exception Stack Trace: " + e0.StackTrace);
            }
        }

        /// <summary>
        /// Turns the values collected by StoreVariable into the running line's return variable,
        /// then clears the collection. The name is the line's ReturnVariablename, or R plus the
        /// one-based index when that is empty. Types come from the command's VariableReturns
        /// entries in MethodDictionary, and a command name missing there throws before anything is
        /// assigned.
        /// </summary>
        public void EmptyVariableStorage(string commandName)
        {
            try
            {
                LogError.logger.Info("Emptying Script Variable Storage");

                string tempName = "";

                if (SubQueueExecution && SubQueueHandle.Peek() != null)
                {
                    // One-based, so the line at index 4 fills R5, which matches RecordCommand's
                    // naming for appended lines.
                    tempName = $"R{SubQueueHandle.Peek().CurScriptIdx + 1}";
                }
                else
                {
                    tempName = $"R{CurScriptIdx + 1}";
                }

                // The name override is always read from the top handle, whichever branch chose the
                // default name.
                string alternativeName = SubQueueHandle.Peek().ScriptLines[SubQueueHandle.Peek().CurScriptIdx].ReturnVariablename;

                if (alternativeName != "")
                {
                    tempName = alternativeName;
                }

                LogError.logger.Info("Emptying Variable Storage Name: " + tempName);

                var commandInformation = MethodDictionary.MethodDict[commandName];

                // With several containers, each becomes a hidden variable named container + index
                // + '1', and the return variable becomes a ListVariable of their '#' names.
                // Example: containers X and Y at index 4 make X41 and Y41 and set R5 to
                // '#X41;#Y41'.
                if (VariableStorage.Count > 1)
                {
                    int count = 0;
                    List<string> tempVariable = new List<string>();
                    foreach (var kvp in VariableStorage)
                    {
                        string tempVariableName = "";

                        tempVariableName = kvp.Key + SubQueueHandle.Peek().CurScriptIdx.ToString() + "1";

                        string value = "";
                        int i = 0;
                        foreach (var item in kvp.Value)
                        {
                            value += item.ToString();

                            if (i < kvp.Value.Count - 1)
                            {
                                value += ";";
                            }
                            i++;
                        }

                        // The container at enumeration position k is typed by VariableReturns[k],
                        // so the command must declare at least as many returns as it stores
                        // containers.
                        VariableType vType = commandInformation.VariableReturns[count].Type.ToEnum<VariableType>();

                        ScriptVariable(tempVariableName, vType, value, false);
                        tempVariable.Add(tempVariableName);
                        count++;
                    }

                    string list = "";
                    int j = 0;
                    foreach (string l in tempVariable)
                    {
                        list = list + '#' + l;

                        if (j < tempVariable.Count - 1)
                        {
                            list += ";";
                        }
                        j++;
                    }

                    ScriptVariable(tempName, VariableType.ListVariable, list);
                }
                else
                {
                    // With one container, or none, which assigns nothing: Matrix values become a
                    // ListDouble, loop and foreach commands get Int, Double or String inferred
                    // from the text, and every other command uses its first VariableReturns type.
                    foreach (var kvp in VariableStorage)
                    {
                        string value = "";
                        int i = 0;
                        foreach (var item in kvp.Value)
                        {
                            value += item.ToString();

                            if (i < kvp.Value.Count - 1)
                            {
                                value += ";";
                            }
                            i++;
                        }

                        if (kvp.Key == "Matrix")
                        {
                            ScriptVariable(tempName, VariableType.ListDouble, value);
                        }
                        else if (commandName != "Foreach Loop" && commandName != "Foreach End" && commandName != "Loop Start" && commandName != "Loop End")
                        {
                            VariableType vType = commandInformation.VariableReturns[0].Type.ToEnum<VariableType>();
                            ScriptVariable(tempName, vType, value);
                            
                        }
                        else
                        {
                            // Example: LoopCount 2 becomes Int 2, while two stored values '1' and
                            // '2' join to '1;2', which parses as neither number and is stored as a
                            // String.
                            int temp;
                            double tempd;
                            VariableType vType = VariableType.String;
                            if (int.TryParse(value, out temp))
                            {
                                vType = VariableType.Int;
                            }
                            else if (double.TryParse(value, out tempd))
                            {
                                vType = VariableType.Double;
                            }

                            ScriptVariable(tempName, vType, value);
                        }
                    }
                }
                // Cleared even when nothing matched, so values never carry over to the next line.
                VariableStorage.Clear();
            }
            catch (Exception e0)
            {
                LogError.logger.Error("Exception Message: " + e0.Message);
                LogError.logger.Error("Exception Stack Trace: " + e0.StackTrace);
            }
        }

        /// <summary>
        /// Records the name and status of the command that has just ended, for later reads through
        /// the two public properties.
        /// </summary>
        public void SetPreviousCommandState(string sName, MPError.ErrorCode CompletionState)
        {
            try
            {
                PreviousCommandName = sName;
                PreviousCommandCompletionStatus = CompletionState;

                LogError.logger.Debug("Previous command " + sName + " Completed: " + CompletionState.ToEnumString());
            }
            catch (Exception e0)
            {
                LogError.logger.Error("Exception Message: " + e0.Message);
                LogError.logger.Error("Exception Stack Trace: " + e0.StackTrace);
            }
        }

        /// <summary>
        /// Returns the live GlobalVariables dictionary, not a copy, so a caller's changes reach
        /// this object.
        /// </summary>
        public Dictionary<string, ScriptVariable> GetScriptVariables()
        {
            return GlobalVariables;
        }

        /// <summary>
        /// Builds a new dictionary of the global variables whose Visible flag is set. Variables
        /// created with visible set to false are left out. The ScriptVariable objects themselves
        /// are shared, not copied.
        /// </summary>
        public Dictionary<string, ScriptVariable> GetVisibleVariables()
        {
            Dictionary<string, ScriptVariable> retDict = new Dictionary<string, ScriptVariable>();
            try
            {
                foreach (KeyValuePair<string, ScriptVariable> kvp in GlobalVariables)
                {
                    if (kvp.Value.Visible == true)
                    {
                        retDict.Add(kvp.Key, kvp.Value);
                    }
                }
            }
            catch (Exception e0)
            {
                LogError.logger.Error("Exception Message: " + e0.Message);
                LogError.logger.Error("Exception Stack Trace: " + e0.StackTrace);
            }

            return retDict;
        }

        /// <summary>
        /// Builds a new context menu on each call, with delete, breakpoint and enable toggles, each
        /// wired to a handler that acts on every selected line. Returns null if building the menu
        /// throws.
        /// </summary>
        public ContextMenu RightClick()
        {
            try
            {
                MenuItem deleteItem = new MenuItem();
                deleteItem.Header = "Delete";
                deleteItem.Click += DeleteScriptLine;

                MenuItem breakpointItem = new MenuItem();
                breakpointItem.Header = "Add/Remove Breakpoint";
                breakpointItem.Click += BreakPoint;

                MenuItem enableItem = new MenuItem();
                enableItem.Header = "Enable/Disable";
                enableItem.Click += EnableDisableScript;

                ContextMenu contextMenu = new ContextMenu();
                contextMenu.Items.Add(deleteItem);
                contextMenu.Items.Add(breakpointItem);
                contextMenu.Items.Add(enableItem);

                return contextMenu;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Event handler that keeps the latest instrument error message.
        /// </summary>
        public void SetInstrumentSDKErrorMessage(object sender, InstrumentSDKErrorUpdateArgs e)
        {
            try
            {
                InstrumentSDKErrorMessage = e.ErrorMessage;
            }
            catch (Exception e0)
            {
                LogError.logger.Error("Exception Message: " + e0.Message);
                LogError.logger.Error("Exception Stack Trace: " + e0.StackTrace);
            }
        }

        public void WriteToJSON()
        {
        }

        /// <summary>
        /// Passes the path to MethodDictionary's JSON writer; failures are only logged.
        /// </summary>
        public void WriteToScriptJSON(string file_path)
        {
            try
            {
                MethodDictionary.JSONSerializer(file_path);
            }
            catch (Exception e0)
            {
                LogError.logger.Error("Exception Message: " + e0.Message);
                LogError.logger.Error("Exception Stack Trace: " + e0.StackTrace);
            }
        }

        /// <summary>
        /// Passes the path to MethodDictionary's JSON reader; failures are only logged.
        /// </summary>
        public void ReadFromScriptJSON(string file_path)
        {
            try
            {
                MethodDictionary.JSONDeserializer(file_path);
            }
            catch (Exception e0)
            {
                LogError.logger.Error("Exception Message: " + e0.Message);
                LogError.logger.Error("Exception Stack Trace: " + e0.StackTrace);
            }
        }

        /// <summary>
        /// Raises a change notification on every set, even when the value is unchanged.
        /// </summary>
        public ScriptItemNew CurrentScripts
        {
            get { return _CurrentScripts; }
            set
            {
                _CurrentScripts = value;
                RaisedPropertyChanged("CurrentScripts");
            }
        }

        private ScriptItemNew _CurrentScripts;



        /// <summary>
        /// Replacing the collection notifies bindings; code here that uses _ScriptLines directly
        /// then works on the new collection as well.
        /// </summary>
        public ObservableCollection<ScriptItemNew> ScriptLines
        {
            get
            {
                return _ScriptLines;
            }
            set
            {
                _ScriptLines = value;
                RaisedPropertyChanged("ScriptLines");
            }
        }

        private bool _ScriptEnable;

        /// <summary>
        /// Insertion and run position in ScriptLines. It is -1 after a clear, equals
        /// ScriptLines.Count after appending at the end, and is stepped back by deletions but not
        /// below 0.
        /// </summary>
        public int CurScriptIdx
        {
            get { return _CurScriptIdx; }
            set
            {
                _CurScriptIdx = value;
                RaisedPropertyChanged("CurScriptIdx");
            }
        }

        private int _CurScriptIdx;

        public bool ScriptEnable
        {
            get { return _ScriptEnable; }
            set
            {
                _ScriptEnable = value;
                RaisedPropertyChanged("ScriptEnable");
            }
        }

        private bool _StopScript;

        /// <summary>
        /// Raised by StopScriptF and lowered when RunOneLineQueue or RunQueue starts a run.
        /// </summary>
        public bool StopScript
        {
            get { return _StopScript; }
            set
            {
                _StopScript = value;
                RaisedPropertyChanged("StopScript");
            }
        }

        private bool _MoveScript;

        /// <summary>
        /// Flipped by MoveScriptEnable; notifies bindings on every set.
        /// </summary>
        public bool MoveScript
        {
            get { return _MoveScript; }
            set
            {
                _MoveScript = value;
                RaisedPropertyChanged("MoveScript");
            }
        }

        private string _LoadedScriptName;

        public string LoadedScriptName
        {
            get { return _LoadedScriptName; }
            set
            {
                _LoadedScriptName = value;
                RaisedPropertyChanged("LoadedScriptName");
            }
        }

        private string _RemainingLoops;

        /// <summary>
        /// The setter stores value and total as 'value/total', using TotalLoopCount at the moment
        /// of the set, so the total must be set first; a total of 0 shows as ∞. Example: '2' with a
        /// total of 5 stores '2/5'. The getter returns the formatted text, so writing it back would
        /// add a second total.
        /// </summary>
        public string RemainingLoops
        {
            get { return _RemainingLoops; }
            set
            {
                string TotalLoop = TotalLoopCount.ToString();

                if(TotalLoopCount == 0)
                {
                    TotalLoop = "∞";
                }

                value = string.Format("{0}/{1}", value, TotalLoop);

                _RemainingLoops = value;
                RaisedPropertyChanged("RemainingLoops");
            }
        }

        private Visibility _RemainingLoopsTextBoxVisibility;

        public Visibility RemainingLoopsTextBoxVisibility
        {
            get { return _RemainingLoopsTextBoxVisibility; }
            set
            {
                _RemainingLoopsTextBoxVisibility = value;
                RaisedPropertyChanged("RemainingLoopsTextBoxVisibility");
            }
        }

        public ICommand SleepCommand
        {
            get { return _SleepCommand; }
        }

        public ICommand PauseCommand
        {
            get { return _PauseCommand; }
        }

        public ICommand CommentCommand
        {
            get { return _CommentCommand; }
        }

        public ICommand WaitReconstructionCommand
        {
            get { return _WaitReconstructionCommand; }
        }

        public ICommand CallPyScriptCommand
        {
            get { return _CallPyScriptCommand; }
        }

        public ICommand ResetStereoIndexCommand
        {
            get { return _ResetStereoIndexCommand; }
        }

        public ICommand SetTubeGroupCommand
        {
            get { return _SetTubeGroupCommand; }
        }

        public ICommand CloseScriptCommand
        {
            get { return _CloseScriptCommand; }
        }

        public ICommand StopScriptCommand
        {
            get { return _StopScriptCommand; }
        }

        public ICommand MoveScriptCommand
        {
            get { return _MoveScriptCommand; }
        }

        public ICommand AddLineCommand
        {
            get { return _AddLineCommand; }
        }

        public ICommand StartOneCommand
        {
            get { return _StartOneCommand; }
        }

        public ICommand StartFromCommand
        {
            get { return _StartFromCommand; }
        }

        /// <summary>
        /// Exposes the breakpoint command field under this property name.
        /// </summary>
        public ICommand ScriptBkPtCommand
        {
            get { return _BreakPointCommand; }
        }

        public ICommand DeleteLineCommand
        {
            get { return _DeleteLineCommand; }
        }

        public ICommand DisableScriptCommand
        {
            get { return _DisableScriptCommand; }
        }

        public ICommand SendPointCloudCommand
        {
            get { return _SendPointCloudCommand; }
        }

        public ICommand ForEachCommand
        {
            get { return _ForEachCommand; }
        }

        /// <summary>
        /// Returns the same image path whatever name is passed.
        /// </summary>
        private string SearchImage(string strName)
        {
            try
            {
                return @"../Images/MiscIcons/NullScript.png";
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return @"../Images/NullScript.png";
            }
        }

        /// <summary>
        /// Loads a script file into a new handle, pushes it on top of any running handle and runs
        /// it on its own thread. It returns MP_TASK_STARTED at once rather than the script's
        /// result. Unlike RunQueue and RunOneLineQueue, it does not copy GlobalVariables into the
        /// new handle. While it is on top, variable writes and loop commands act on it.
        /// </summary>
        public MPError.ErrorCode RunSubScript(string file_path)
        {

            MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                SubScriptExecutionHandle handle = new SubScriptExecutionHandle(this);
                handle.LoadScript(file_path);
                SubQueueExecution = true;
                SubQueueHandle.Push(handle);
                new Thread(() =>
                {
                    handle.ExecuteScript(false);
                }).Start();

                retVal = MPError.ErrorCode.MP_TASK_STARTED;
                LogError.logger.Info("Beginning Execution of Script: " + file_path);
            }
            catch (Exception e0)
            {
                LogError.logger.Error("Exception Message: " + e0.Message);
                LogError.logger.Error("Exception Stack Trace: " + e0.StackTrace);
            }

            return retVal;
        }

        /// <summary>
        /// Marker command. Jumping to it is GoTo's job, through LabelNodes, so running it only
        /// reports success.
        /// </summary>
        public MPError.ErrorCode Label(string labelName)
        {
            MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                MeasureProCommandManager.CommandFinished(nameof(Label), true);
                retVal = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e0)
            {
                LogError.logger.Error("Exception Message: " + e0.Message);
                LogError.logger.Error("Exception Stack Trace: " + e0.StackTrace);
                MeasureProCommandManager.CommandFinished(nameof(Label),false);
            }
            return retVal;
        }

        /// <summary>
        /// Sets the run index to the label's line, looked up by name in the top handle's LabelNodes
        /// and located in that handle's own list. An unknown name makes the lookup throw, and the
        /// command reports failure. A label outside the handle's list gives an index of -1.
        /// </summary>
        public MPError.ErrorCode GoTo(string labelName)
        {
            MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (SubQueueExecution && SubQueueHandle.Peek() != null)
                {
                    SubQueueHandle.Peek().CurScriptIdx = SubQueueHandle.Peek().ScriptLines.IndexOf(SubQueueHandle.Peek().LabelNodes[labelName]);
                }
                else
                {
                    CurScriptIdx = ScriptLines.IndexOf(LabelNodes[labelName]);
                }

                MeasureProCommandManager.CommandFinished("Go To Label", true);
                retVal = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e0)
            {
                LogError.logger.Error("Exception Message: " + e0.Message);
                LogError.logger.Error("Exception Stack Trace: " + e0.StackTrace);
                MeasureProCommandManager.CommandFinished("Go To Label", false);
            }

            return retVal;
        }

        /// <summary>
        /// Starts a full run from CurScriptIdx through RunQueue, after switching recording off and
        /// resetting the previous-command status. This method returns early only when a run is
        /// marked active and a handle exists, but RunQueue itself refuses whenever any handle
        /// exists.
        /// </summary>
        public void RunScriptFrom()
        {
            try
            {
                if (ScriptRunning == true && SubQueueHandle.Count > 0)
                {
                    return;
                }

                if (MainWinM.RecordScript)
                {
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Execute the script. The script recording status is canceled.", StatusBarMessage.Information, 10000, nameof(RunScriptFrom));
                }
                MainWinM.RecordScript = false;

                PreviousCommandCompletionStatus = MPError.ErrorCode.MP_TASK_SUCCESS;
                ScriptPaused = false;

                RunQueue(true);
            }
            catch (Exception e0)
            {
                LogError.logger.Error("Exception Message: " + e0.Message);
                LogError.logger.Error("Exception Stack Trace: " + e0.StackTrace);
            }
        }

        /// <summary>
        /// Maps a tree-view group name to the leaf node type to collect from the main tree model.
        /// Returns an empty list if the lookup throws.
        /// </summary>
        public List<object> FetchTreeviewData(string name)
        {
            List<object> retVal = new List<object>();
            try
            {
                switch (name)
                {
                    case "Point Clouds":
                        retVal = MainWinM.TreeModel.FetchTreeviewChildren(name, NodeType.PointCloudsLeafNode);
                        break;

                    case "Points":
                        retVal = MainWinM.TreeModel.FetchTreeviewChildren(name, NodeType.PointsLeafNode);
                        break;

                    case "CADs":
                        retVal = MainWinM.TreeModel.FetchTreeviewChildren(name, NodeType.CADLeafNode);
                        break;

                    case "LADAR Paths":
                        retVal = MainWinM.TreeModel.FetchTreeviewChildren(name, NodeType.GeneratedPathsLeafNode);
                        break;

                    case "Features":
                        retVal = MainWinM.TreeModel.FetchTreeviewChildren(name, NodeType.FeaturesLeafNode);
                        break;

                    case "Instruments":
                        retVal = MainWinM.TreeModel.FetchTreeviewChildren(name, NodeType.InstrumentLeafNode);
                        break;

                    case "Mesh Data":
                        retVal = MainWinM.TreeModel.FetchTreeviewChildren(name, NodeType.MeshLeafNode);
                        break;

                    case "Reports":
                        retVal = MainWinM.TreeModel.FetchTreeviewChildren(name, NodeType.ReportLeafNode);
                        break;

                    case "Relationships":
                        retVal = MainWinM.TreeModel.FetchTreeviewChildren(name, NodeType.RelationshipsLeafNode);
                        break;

                    case "Color Maps":
                        retVal = MainWinM.TreeModel.FetchTreeviewChildren(name, NodeType.ColorMapLeafNode);
                        break;

                    default:
                        // Names not listed are looked up as Group nodes under that name.
                        retVal = MainWinM.TreeModel.FetchTreeviewChildren(name, NodeType.Group);
                        break;
                }
            }
            catch (Exception e0)
            {
                LogError.logger.Error("Exception Message: " + e0.Message);
                LogError.logger.Error("Exception Stack Trace: " + e0.StackTrace);
            }

            return retVal;
        }

        /// <summary>
        /// Runs a program, waits for it to end and returns MP_TASK_SUCCESS whatever its exit code;
        /// its output is read and discarded. Arguments are joined with single spaces and no
        /// quoting, so an argument that contains a space reaches the program as two.
        /// </summary>
        public MPError.ErrorCode RunExternalProcess(string path, List<string> arguments)
        {
            MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                ProcessStartInfo start = new ProcessStartInfo();

                start.FileName = path;
                string argument = string.Empty;

                foreach (string arg in arguments)
                {
                    argument += arg + " ";
                }

                start.Arguments = argument;
                // UseShellExecute must be false for RedirectStandardOutput to be allowed.
                start.UseShellExecute = false;
                start.RedirectStandardOutput = true;
                Process process = Process.Start(start);
                // Standard output is drained before WaitForExit. With redirected output, the other
                // order can block both processes once the pipe buffer fills.
                process.StandardOutput.ReadToEnd();
                process.WaitForExit();

                retVal = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e0)
            {
                LogError.logger.Error("Exception Message: " + e0.Message);
                LogError.logger.Error("Exception Stack Trace: " + e0.StackTrace);
            }

            return retVal;
        }

        /// <summary>
        /// Creates the commands bound to the toolbar and menu; the remaining command fields are
        /// left unassigned here.
        /// </summary>
        private void BindingInitialization()
        {
            try
            {
                _StopScriptCommand = new DelegateCommand(new Action(StopScriptF), "StopScript");
                _AddLineCommand = new DelegateCommand(AddScriptLine);
                _CloseScriptCommand = new DelegateCommand(CleanCurrentScript);
                _StartOneCommand = new DelegateCommand(RunOneLine);
                _StartFromCommand = new DelegateCommand(RunScriptFrom);
                _DeleteLineCommand = new DelegateCommand(DeleteScriptLine);
            }
            catch (Exception e0)
            {
                LogError.logger.Error("Exception Message: " + e0.Message);
                LogError.logger.Error("Exception Stack Trace: " + e0.StackTrace);
            }
        }

        /// <summary>
        /// Fills the fixed command-name lists and seeds GlobalVariables with one visible ListString
        /// entry per tree-view group name. The seeded keys are among the names ExecuteCommand
        /// checks for unresolved global variables. Add throws on a name that already exists, which
        /// would stop the seeding part-way.
        /// </summary>
        private void InitializeScriptFunctionsList()
        {
            try
            {
                ParentList = new List<string> { "Loop Start", "If", "Elif", "Else", "Error Handle", "Foreach Loop" };
                EndChildList = new List<string> { "Loop End", "End If", "End Error Handle", "Foreach End" };
                VariablePassList = new List<string> { "If", "Elif", "Increment Variable", "Decrement Variable", "Error Handle", "Append List Variable", "Foreach Loop" };
                TreeViewGroupList = new List<string> { "Point Clouds", "Points", "CADs", "LADAR Paths", "Features", "Instruments", "Mesh Data", "Reports", "Relationships", "Color Maps" };

                foreach (string treeviewName in TreeViewGroupList)
                {
                    GlobalVariables.Add(treeviewName, new ScriptVariable(VariableType.ListString, string.Empty, true));
                }
            }
            catch (Exception e0)
            {
                LogError.logger.Error("Exception Message: " + e0.Message);
                LogError.logger.Error("Exception Stack Trace: " + e0.StackTrace);
            }
        }

        /// <summary>
        /// Toggles Enable on each selected line and dims its label to 30% opacity while disabled;
        /// RunOneLine steps past disabled lines instead of running them.
        /// </summary>
        private void EnableDisableScript(object sender, RoutedEventArgs e)
        {
            try
            {
                for (int i = 0; i < ScriptLines.Count; i++)
                {
                    if (MultiSelectTreeView.GetIsItemSelected(ScriptLines[i]))
                    {
                        if (ScriptLines[i].Enable)
                        {
                            ScriptLines[i].TreeNodeDetails.TreeNodeUIElements.Label.Opacity = 0.3f;
                            ScriptLines[i].Enable = false;
                        }
                        else
                        {
                            ScriptLines[i].TreeNodeDetails.TreeNodeUIElements.Label.Opacity = 1.0;
                            ScriptLines[i].Enable = true;
                        }
                    }
                }
            }
            catch (Exception e0)
            {
                LogError.logger.Error("Exception Message: " + e0.Message);
                LogError.logger.Error("Exception Stack Trace: " + e0.StackTrace);
            }
        }

        /// <summary>
        /// Rebuilds the tree from ScriptLines in order, using the Parent field as a cursor that
        /// starts at null. Every line joins the current parent, an opener raises its level by one
        /// and becomes the parent, and a closer sets its opener's jumpPosition and steps back out.
        /// Example: Loop Start, line A, Loop End, line B give levels 1, 1, 1, 0, with A and Loop
        /// End under Loop Start and Loop Start's jumpPosition on Loop End.
        /// </summary>
        private void TreeBuilder()
        {
            try
            {
                foreach (ScriptItemNew item in ScriptLines)
                {
                    item.Parent = Parent;
                    if (item.Parent == null)
                    {
                        tree_view_!.TreeViewRoot!.Items.Add(item);
                        item.LoopIndentifier = 0;
                    }
                    else
                    {
                        item.Parent.Items.Add(item);
                        // Reads the cursor's level before any increment below, so a line inside a
                        // block gets its opener's already raised level.
                        item.LoopIndentifier = Parent.LoopIndentifier;
                    }

                    if (ParentList.Contains(item.CommandName))
                    {
                        item.LoopIndentifier += 1;
                        Parent = item;
                    }
                    else if (EndChildList.Contains(item.CommandName) && Parent != null)
                    {
                        Parent.jumpPosition = item;
                        Parent = Parent.Parent!;
                    }
                }
            }
            catch (Exception e0)
            {
                LogError.logger.Error("Exception Message: " + e0.Message);
                LogError.logger.Error("Exception Stack Trace: " + e0.StackTrace);
            }
        }

        /// <summary>
        /// Sets the new line's level from the parent that NodeAdder chose, then inserts the line
        /// into ScriptLines and moves the tree selection to it. The line goes in at CurScriptIdx
        /// when that is at or past the end, and right after CurScriptIdx otherwise. With
        /// CurScriptIdx -1 the second rule applies, so the line goes in at position 0. Must run
        /// after NodeAdder, since it reads curItem.Parent.
        /// </summary>
        private void LoopAssigner(ScriptItemNew curItem)
        {
            try
            {
                if (ScriptLines.Count <= CurScriptIdx)
                {
                    if (curItem.Parent == null)
                    {
                        curItem.LoopIndentifier = 0;
                    }
                    else
                    {
                        curItem.LoopIndentifier = curItem.Parent!.LoopIndentifier;
                    }

                    if (ParentList.Contains(curItem.CommandName))
                    {
                        curItem.LoopIndentifier += 1;
                    }

                    ScriptLines.Insert(CurScriptIdx, curItem);
                    MultiSelectTreeView.SetIsItemSelected(ScriptLines[CurScriptIdx], true);

                    if (CurScriptIdx > 0)
                    {
                        MultiSelectTreeView.SetIsItemSelected(ScriptLines[CurScriptIdx - 1], false);
                    }
                }
                else
                {
                    if (curItem.Parent == null)
                    {
                        curItem.LoopIndentifier = 0;
                    }
                    else
                    {
                        curItem.LoopIndentifier = curItem.Parent!.LoopIndentifier;
                    }

                    if (ParentList.Contains(curItem.CommandName))
                    {
                        curItem.LoopIndentifier += 1;
                    }

                    ScriptLines.Insert(CurScriptIdx + 1, curItem);
                    MultiSelectTreeView.SetIsItemSelected(ScriptLines[CurScriptIdx + 1], true);
                    MultiSelectTreeView.SetIsItemSelected(ScriptLines[CurScriptIdx], false);
                }
            }
            catch (Exception e0)
            {
                LogError.logger.Error("Exception Message: " + e0.Message);
                LogError.logger.Error("Exception Stack Trace: " + e0.StackTrace);
            }
        }

        /// <summary>
        /// Chooses the tree parent and the tree position for a line about to be inserted after the
        /// current line. If the current line is a closer, the new line goes after that block, under
        /// the block's own parent. If it is an opener, the new line goes inside as the first child;
        /// any other line makes it a sibling. With CurScriptIdx at -1 or at the end, the last line
        /// decides, and if that line is neither opener nor closer the Parent field keeps its
        /// earlier value.
        /// </summary>
        private void NodeAdder(ScriptItemNew curItem)
        {
            try
            {
                if (CurScriptIdx == -1 || CurScriptIdx >= ScriptLines.Count)
                {
                    if (ScriptLines.Count > 0)
                    {
                        if (EndChildList.Contains(ScriptLines[ScriptLines.Count - 1].CommandName))
                        {
                            Parent = ScriptLines[ScriptLines.Count - 1].Parent!.Parent;
                        }
                        else if (ParentList.Contains(ScriptLines[ScriptLines.Count - 1].CommandName))
                        {
                            Parent = ScriptLines[ScriptLines.Count - 1];
                        }
                    }
                }
                else
                {
                    if (EndChildList.Contains(ScriptLines[CurScriptIdx].CommandName))
                    {
                        Parent = ScriptLines[CurScriptIdx].Parent!.Parent;
                    }
                    else if (ParentList.Contains(ScriptLines[CurScriptIdx].CommandName))
                    {
                        Parent = ScriptLines[CurScriptIdx];
                    }
                    else
                    {
                        Parent = ScriptLines[CurScriptIdx].Parent;
                    }
                }

                if (Parent != null)
                {
                    int index;

                    if (CurScriptIdx >= ScriptLines.Count || CurScriptIdx == -1)
                    {
                        index = Parent.Items.IndexOf(ScriptLines[ScriptLines.Count - 1]);
                    }
                    else
                    {
                        index = Parent.Items.IndexOf(ScriptLines[CurScriptIdx]);
                        // A closer is not in its grandparent's Items, so its opener's position is
                        // used, and the new line lands right after the whole block.
                        if (index == -1 && Parent != ScriptLines[CurScriptIdx])
                        {
                            index = Parent.Items.IndexOf(ScriptLines[CurScriptIdx].Parent);
                        }
                    }

                    // -1 here means the new parent is the current or last line itself, so the new
                    // line becomes its first child.
                    if (index == -1)
                    {
                        Parent.Items.Insert(0, curItem);
                        curItem.Parent = Parent;
                    }
                    else if (index == ScriptLines.Count - 1)
                    {
                        Parent.Items.Add(curItem);
                        curItem.Parent = Parent;
                    }
                    else
                    {
                        Parent.Items.Insert(index + 1, curItem);
                        curItem.Parent = Parent;
                    }
                }
                else
                {
                    int index;

                    if (ScriptLines.Count > 0 && CurScriptIdx < ScriptLines.Count)
                    {
                        // At the root, a selected closer is likewise replaced by its opener, so
                        // the new line follows the whole block.
                        if (EndChildList.Contains(ScriptLines[CurScriptIdx].CommandName))
                        {
                            index = tree_view_!.TreeViewRoot!.Items.IndexOf(ScriptLines[CurScriptIdx].Parent!);
                        }
                        else
                        {
                            index = tree_view_!.TreeViewRoot!.Items.IndexOf(ScriptLines[CurScriptIdx]);
                        }

                        if (index == ScriptLines.Count - 1)
                        {
                            tree_view_!.TreeViewRoot!.Items.Add(curItem);
                        }
                        else
                        {
                            tree_view_!.TreeViewRoot!.Items.Insert(index + 1, curItem);
                        }
                    }
                    else
                    {
                        // An empty script, or an index at or past the end, appends at the root.
                        tree_view_!.TreeViewRoot!.Items.Add(curItem);
                    }
                }
            }
            catch (Exception e0)
            {
                LogError.logger.Error("Exception Message: " + e0.Message);
                LogError.logger.Error("Exception Stack Trace: " + e0.StackTrace);
            }
        }

        /// <summary>
        /// Returns false when source is an ancestor of target, walking up target's parents
        /// recursively, and true once the root is reached. Example: moving a loop onto a line
        /// inside that same loop returns false.
        /// </summary>
        private bool MoveChildChecker(ScriptItemNew source, ScriptItemNew target)
        {
            try
            {
                if (target.Parent != null)
                {
                    if (target.Parent == source)
                    {
                        return false;
                    }

                    return MoveChildChecker(source, target.Parent);
                }

                return true;
            }
            catch (Exception e0)
            {
                LogError.logger.Error("Exception Message: " + e0.Message);
                LogError.logger.Error("Exception Stack Trace: " + e0.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Computes a total line count for a run, multiplying loop bodies by their Loop Start
        /// counts, and stores it in TotalNumberOfLinesInTheScript. Each stack entry pairs a loop
        /// count with the lines counted at that level so far. Loops are recognised by
        /// TreeNodeDetails.DisplayName, not by CommandName.
        /// </summary>
        private int CalculateTotalNumberOfLinesInAScript(List<ScriptItemNew> script)
        {
            int retVal = 0;
            try
            {
                int tempTotal = 0;
                int topVal = 0;
                Stack<KeyValuePair<int, int>> loopstack = new Stack<KeyValuePair<int, int>>();

                foreach (ScriptItemNew item in script)
                {
                    if (item.TreeNodeDetails.DisplayName == "Loop Start")
                    {
                        if (item.InputParameters != null)
                        {
                            // The loop count is read as an int from the first argument, and a Loop
                            // Start without parameters pushes nothing.
                            topVal = (int)item.InputParameters[0];
                            loopstack.Push(new KeyValuePair<int, int>(topVal, 0));
                        }
                    }
                    else if (item.TreeNodeDetails.DisplayName == "Loop End")
                    {
                        KeyValuePair<int, int> top = loopstack.Pop();
                        // A closed loop becomes count × (inner total + body lines + 1) + 1.
                        // Example: Loop Start 3 around two lines gives 3 × (0 + 2 + 1) + 1 = 10.
                        tempTotal = (top.Key * (tempTotal + top.Value + 1) + 1);
                    }
                    else if (item.TreeNodeDetails.DisplayName != "Loop Start" && item.TreeNodeDetails.DisplayName != "Loop End")
                    {
                        if (loopstack.Count != 0)
                        {
                            KeyValuePair<int, int> top = loopstack.Peek();
                            int temp = top.Value;
                            temp++;
                            loopstack.Pop();
                            loopstack.Push(new KeyValuePair<int, int>(top.Key, temp));
                        }
                        else
                        {
                            // The first line seen outside any loop opens a (1, 0) entry, and later
                            // lines outside loops add to it.
                            loopstack.Push(new KeyValuePair<int, int>(1, 0));
                        }
                    }
                }

                if (loopstack.Count > 0)
                {
                    // Open entries fold from the top of the stack down. Example: line A, the
                    // 10-line loop above, then line B: A pushes (1, 0), B raises it to (1, 1), and
                    // 1 × (10 + 1) + 1 gives 12.
                    foreach (KeyValuePair<int, int> kvp in loopstack)
                    {
                        tempTotal = (kvp.Key * (tempTotal + kvp.Value) + 1);
                    }
                }

                retVal = TotalNumberOfLinesInTheScript = tempTotal;
            }
            catch (Exception e0)
            {
                LogError.logger.Error("Exception Message: " + e0.Message);
                LogError.logger.Error("Exception Stack Trace: " + e0.StackTrace);
            }

            return retVal;
        }

        /// <summary>
        /// Copies each global entry into the handle's Variables. The ScriptVariable objects are
        /// shared, so in-place edits made by AdjustVariable or AppendVariableList reach
        /// GlobalVariables, while ScriptVariable replaces entries in the handle only. Add throws on
        /// a name the handle already has, which stops the copy at that entry.
        /// </summary>
        private void PublishVariablesFromGlobal(SubScriptExecutionHandle handle)
        {
            try
            {
                foreach (KeyValuePair<string, ScriptVariable> kvp in GlobalVariables)
                {
                    handle.Variables.Add(kvp.Key, kvp.Value);
                }
            }
            catch (Exception e0)
            {
                LogError.logger.Error("Exception Message: " + e0.Message);
                LogError.logger.Error("Exception Stack Trace: " + e0.StackTrace);
            }
        }
    }
}
