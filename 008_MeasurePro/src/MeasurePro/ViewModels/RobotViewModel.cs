/*
 * Backs a robot settings and jog panel for data binding. It holds the connection settings of the
 * selected robot type and mirrors them into bindable text and step properties. It also exposes
 * commands that move a connected robot one step per click by reading the current joint or
 * Cartesian values from RobotModel, changing one entry by the configured step and sending the
 * whole list back. The constructor wires the commands first, then loads the settings of the last
 * used type from the shared settings dictionary, then sets the grid labels. Edits through the
 * bound properties write straight into the RobotSettings object, which OkClick hands to
 * RobotModel.ChangeRobot and, on success, stores in the shared dictionary under its type.
 */
using API.Globals;
using MeasurePro.Models;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace MeasurePro.ViewModels
{
    /// <summary>
    /// The view model is marked serializable, but the model reference and the settings object are
    /// tagged to be left out of the serialized state.
    /// </summary>
    [Serializable]
    public class RobotViewModel : WithNotification
    {
        /// <summary>
        /// Assigned once in the constructor and used by every command and move method; readonly, so
        /// it cannot be swapped for another model later.
        /// </summary>
        [NonSerialized]
        private readonly RobotM RobotModel;

        /// <summary>
        /// Backing fields for the bound connection and step values. Their setters also write each
        /// value into RobotSettings, so field and settings stay equal only while changes go through
        /// the properties.
        /// </summary>
        private string _RobotIPText;

        private string _RobotPortText;

        private double _RobotCartStepValue;

        private double _RobotJointStepValue;

        /// <summary>
        /// Kept only here; unlike the fields above, it has no counterpart in RobotSettings.
        /// </summary>
        private bool _SkipRobotSteps;

        /// <summary>
        /// Index into RobotTypes; the property setter casts it straight to RobotType, so list
        /// position and enum value must line up.
        /// </summary>
        private int _RobotTypeSelected;

        /// <summary>
        /// The settings being edited. It is replaced by a new object when InitialGUIUpdates runs or
        /// the type changes, so code holding an older reference does not see later edits. The
        /// field: target puts NonSerialized on the compiler-generated backing field.
        /// </summary>
        [field: NonSerialized]
        public RobotSettings RobotSettings { get; private set; }

        private DelegateCommand _OkClickCommand;

        private DelegateCommand _CancelClickCommand;

        /// <summary>
        /// Display names of the RobotType values, with underscores turned into spaces and the final
        /// enum name dropped.
        /// </summary>
        private ObservableCollection<string> _RobotTypes;

        /// <summary>
        /// Visible only for KUKA and STAUBLI; set by the RobotTypeSelected setter.
        /// </summary>
        private Visibility _RobotPortVisibility;

        /// <summary>
        /// Selected tab; index 2 hides the robot control buttons.
        /// </summary>
        private int _TabSelectedIndex;

        /// <summary>
        /// StepValue and CartStepValue are only stored and announced; the jog methods take their
        /// step sizes from RobotSettings instead.
        /// </summary>
        private double _StepValue;

        private double _CartStepValue;

        private string _SimRobotName;

        /// <summary>
        /// Bound text for simulated joint and Cartesian values; this class stores and announces
        /// them but does not fill them itself.
        /// </summary>
        private string _RobotSimJoint1;
        private string _RobotSimJoint2;
        private string _RobotSimJoint3;
        private string _RobotSimJoint4;
        private string _RobotSimJoint5;
        private string _RobotSimJoint6;
        private string _RobotSimCartX;
        private string _RobotSimCartY;
        private string _RobotSimCartZ;
        private string _RobotSimCartRX;
        private string _RobotSimCartRY;
        private string _RobotSimCartRZ;


        /// <summary>
        /// Axis labels for the robot grid, all set by UpdateRobotGridLabels.
        /// </summary>
        private string _LabeltextJoint1;
        private string _LabeltextJoint2;
        private string _LabeltextJoint3;
        private string _LabeltextJoint4;
        private string _LabeltextJoint5;
        private string _LabeltextJoint6;
        private string _LabeltextX;
        private string _LabeltextY;
        private string _LabeltextZ;
        private string _LabeltextRX;
        private string _LabeltextRY;
        private string _LabeltextRZ;

        /// <summary>
        /// Visibility flags for parts of the panel; of these, only RobotControlButtonsVisibility
        /// skips notification when the value is unchanged.
        /// </summary>
        private Visibility _RobotControlButtonsVisibility;
        private Visibility _JointsMoveVisibility;
        private Visibility _CartesianMoveVisibility;
        private Visibility _TeachingVisibility;


        private ObservableCollection<string> _RobotPosition;

        /// <summary>
        /// Command fields created in InitializeBindings and exposed through the ICommand getters
        /// near the end of the class; any left unassigned by a failure there stay null.
        /// </summary>
        private DelegateCommand _ChangeRobotProgram, _UpdateSimRobotCommand, _HomeSimRobotCommand, 
            _J1PositiveClick, _J2PositiveClick, _J3PositiveClick, _J4PositiveClick, _J5PositiveClick, _J6PositiveClick, 
            _CartXPositiveClick, _CartYPositiveClick, _CartZPositiveClick, _CartRXPositiveClick, _CartRYPositiveClick, _CartRZPositiveClick, 
            _J1NegativeClick, _J2NegativeClick, _J3NegativeClick, _J4NegativeClick, _J5NegativeClick, _J6NegativeClick, 
            _CartXNegativeClick, _CartYNegativeClick, _CartZNegativeClick, _CartRXNegativeClick, _CartRYNegativeClick, _CartRZNegativeClick,
            _SetCurrentRobotPosition, _UndoPrevRobotPosition, _SaveAllPositions, _ViewAllPositions;

        /// <summary>
        /// Order matters. InitializeBindings builds the commands from the model and sets
        /// TeachingVisibility to Collapsed. InitialGUIUpdates then loads the last used type, whose
        /// setter overrides that visibility. UpdateRobotGridLabels reads the loaded type. Each
        /// failure is logged rather than thrown, so the caller gets an object that may be only
        /// partly set up.
        /// </summary>
        public RobotViewModel(RobotM _RobotM)
        {
            try
            {
                RobotModel = _RobotM;

                // Gives RobotSettings a value before the other steps run; InitialGUIUpdates
                // replaces it right away with the settings of the last used type.
                RobotSettings = new RobotSettings();

                InitializeBindings();
                InitialGUIUpdates();
                
                UpdateRobotGridLabels();
            }
            catch (Exception Ex)
            {
                LogError.logger.Error("Exception Message: " + Ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + Ex.StackTrace);
            }
        }

        private void UnitsChangedUpdate(object sender, API.Globals.UnitsUpdatedArgs e)
        {
        }

        private void PrecisionChangedUpdate(object sender, API.Globals.PrecisionUpdatedArgs e)
        {
        }


        /// <summary>
        /// Initial function to display settings
        /// </summary>
        private void InitialGUIUpdates()
        {
            try
            {
                // Starts from default settings tagged with the last used type. It then either
                // rebuilds them from the stored entry for that type or registers these defaults as
                // that type's entry.
                RobotSettings = new API.Globals.RobotSettings();

                RobotSettings.RobotType = MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.LastRobotUsed;

                // With a stored entry, RobotSettings becomes a new object built from it, so edits
                // made here leave the stored entry alone until OkClick writes it back. Without
                // one, this very object is added to the dictionary, so edits through the
                // properties change the stored entry at once.
                if (MeasurePro.DialoguesModels.MeasureProSetting.RobotSettingsDict.ContainsKey(RobotSettings.RobotType))
                {
                    RobotSettings = new API.Globals.RobotSettings(MeasurePro.DialoguesModels.MeasureProSetting.RobotSettingsDict[RobotSettings.RobotType]);
                }
                else
                {
                    MeasurePro.DialoguesModels.MeasureProSetting.RobotSettingsDict.Add(RobotSettings.RobotType, RobotSettings);
                }

                // Enum.GetNames lists the names ordered by value, and the RobotTypeSelected setter
                // casts the list index straight to RobotType, so position n must hold the type
                // whose value is n. The RemoveAt after the loop drops the final name, so that type
                // cannot be picked; an enum with no names would make RemoveAt throw.
                string[] robotTypesNames = Enum.GetNames(typeof(RobotType));
                RobotTypes = new ObservableCollection<string>();
                foreach (string var in robotTypesNames)
                {
                    // Underscores become spaces for display only; nothing maps the display text
                    // back to a name, because selection works by index.
                    RobotTypes.Add(var.Replace('_', ' '));
                }
                // remove the last robot type item
                RobotTypes.RemoveAt(RobotTypes.Count - 1);

                // These setters also write each value back into RobotSettings; the values are the
                // same, so only the bound fields and the change notifications are affected.
                RobotIPText = RobotSettings.RobotIP;
                RobotPortText = RobotSettings.RobotPort;
                // The index equals the current type, so the setter does not reload any settings.
                // It still records LastRobotUsed and sets the port and teaching visibility for the
                // type.
                RobotTypeSelected = (int)RobotSettings.RobotType;

                // Step values are loaded after the type; when the type is unchanged, the type
                // setter does not touch them.
                RobotCartStepValue = RobotSettings.RobotCartesianMoveStepValue;
                RobotJointStepValue = RobotSettings.RobotJointMoveStepValue;

            }
            catch (Exception Ex)
            {
                LogError.logger.Error("Exception Message: " + Ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + Ex.StackTrace);
            }
        }


        /// <summary>
        ///  Initializes the bindings
        /// </summary>
        private void InitializeBindings()
        {
            try
            {
                //------------------------------------------------------------------
                _ChangeRobotProgram = new DelegateCommand((p) => RobotModel.ChangeProgramName(p), "ChangeRobotProgram");
                // Passing the model's methods as method groups binds them to the current
                // RobotModel now. A null model would make this line throw, and the catch would
                // leave this command and every later one null.
                _UpdateSimRobotCommand = new DelegateCommand(RobotModel.UpdateSimulationRobot);
                _HomeSimRobotCommand = new DelegateCommand(RobotModel.HomeSimulationRobot);
                // Each jog command ignores the bool the move method returns, so a failed move
                // shows up only in the log.
                _J1PositiveClick = new DelegateCommand(() => MoveRobotJointFromUI(MoveDirection.MovePositive, JointsIdentifier.J1));
                _J2PositiveClick = new DelegateCommand(() => MoveRobotJointFromUI(MoveDirection.MovePositive, JointsIdentifier.J2));
                _J3PositiveClick = new DelegateCommand(() => MoveRobotJointFromUI(MoveDirection.MovePositive, JointsIdentifier.J3));
                _J4PositiveClick = new DelegateCommand(() => MoveRobotJointFromUI(MoveDirection.MovePositive, JointsIdentifier.J4));
                _J5PositiveClick = new DelegateCommand(() => MoveRobotJointFromUI(MoveDirection.MovePositive, JointsIdentifier.J5));
                _J6PositiveClick = new DelegateCommand(() => MoveRobotJointFromUI(MoveDirection.MovePositive, JointsIdentifier.J6));

                // Negative commands differ from the positive ones only in direction; the step size
                // is the same.
                _J1NegativeClick = new DelegateCommand(() => MoveRobotJointFromUI(MoveDirection.MoveNegative, JointsIdentifier.J1));
                _J2NegativeClick = new DelegateCommand(() => MoveRobotJointFromUI(MoveDirection.MoveNegative, JointsIdentifier.J2));
                _J3NegativeClick = new DelegateCommand(() => MoveRobotJointFromUI(MoveDirection.MoveNegative, JointsIdentifier.J3));
                _J4NegativeClick = new DelegateCommand(() => MoveRobotJointFromUI(MoveDirection.MoveNegative, JointsIdentifier.J4));
                _J5NegativeClick = new DelegateCommand(() => MoveRobotJointFromUI(MoveDirection.MoveNegative, JointsIdentifier.J5));
                _J6NegativeClick = new DelegateCommand(() => MoveRobotJointFromUI(MoveDirection.MoveNegative, JointsIdentifier.J6));

                // Cartesian commands follow the same pattern; MoveRobotCartesianFromUI decides
                // which step size applies, not these lambdas.
                _CartXPositiveClick = new DelegateCommand(() => MoveRobotCartesianFromUI(MoveDirection.MovePositive, CartesianIdentifier.X));
                _CartYPositiveClick = new DelegateCommand(() => MoveRobotCartesianFromUI(MoveDirection.MovePositive, CartesianIdentifier.Y));
                _CartZPositiveClick = new DelegateCommand(() => MoveRobotCartesianFromUI(MoveDirection.MovePositive, CartesianIdentifier.Z));
                _CartRXPositiveClick = new DelegateCommand(() => MoveRobotCartesianFromUI(MoveDirection.MovePositive, CartesianIdentifier.RX));
                _CartRYPositiveClick = new DelegateCommand(() => MoveRobotCartesianFromUI(MoveDirection.MovePositive, CartesianIdentifier.RY));
                _CartRZPositiveClick = new DelegateCommand(() => MoveRobotCartesianFromUI(MoveDirection.MovePositive, CartesianIdentifier.RZ));

                _CartXNegativeClick = new DelegateCommand(() => MoveRobotCartesianFromUI(MoveDirection.MoveNegative, CartesianIdentifier.X));
                _CartYNegativeClick = new DelegateCommand(() => MoveRobotCartesianFromUI(MoveDirection.MoveNegative, CartesianIdentifier.Y));
                _CartZNegativeClick = new DelegateCommand(() => MoveRobotCartesianFromUI(MoveDirection.MoveNegative, CartesianIdentifier.Z));
                _CartRXNegativeClick = new DelegateCommand(() => MoveRobotCartesianFromUI(MoveDirection.MoveNegative, CartesianIdentifier.RX));
                _CartRYNegativeClick = new DelegateCommand(() => MoveRobotCartesianFromUI(MoveDirection.MoveNegative, CartesianIdentifier.RY));
                _CartRZNegativeClick = new DelegateCommand(() => MoveRobotCartesianFromUI(MoveDirection.MoveNegative, CartesianIdentifier.RZ));

                // Position list actions are handled wholly by the model; these lambdas read
                // RobotModel when clicked, not when built.
                _SetCurrentRobotPosition = new DelegateCommand(() => RobotModel.SetCurrentRobotPositionFunc());
                _UndoPrevRobotPosition = new DelegateCommand(() => RobotModel.UndoPrevRobotPositionFunc());
                _SaveAllPositions = new DelegateCommand(() => RobotModel.SaveAllPositionsFunc());
                _ViewAllPositions = new DelegateCommand(() => RobotModel.ViewAllPositionsFunc());

                // Hidden by default; in the constructor, InitialGUIUpdates runs after this and
                // sets it again from the robot type.
                TeachingVisibility = Visibility.Collapsed;

                // Sets up the delete command and the list for the position dialog. It has its own
                // catch, so a failure there leaves the commands above in place.
                InitializeBindingsPopUpPositionListDialog(); 
            }
            catch (Exception Ex)
            {
                LogError.logger.Error("Exception Message: " + Ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + Ex.StackTrace);
            }
        }

        


        /// <summary>
        /// Moves one joint by one step. It reads the current joints, changes only the chosen one,
        /// and sends the whole set back. It returns false when the robot is not connected, when the
        /// readback is null, or when any call throws. Robot types other than ZALRELIN and STAUBLI
        /// do nothing and still return true.
        /// </summary>
        private bool MoveRobotJointFromUI(MoveDirection direction, JointsIdentifier joint_identifier)
        {
            try
            {
                // Checked first for every type, so even types with no branch below return false
                // while the robot is not connected.
                if(!RobotModel.IsDeviceConnected)
                {
                    LogError.logger.Warn("Robot " + RobotSettings.RobotType + " Not Connected.");
                    return false;
                }
                //Get the joint positions
                if (RobotSettings.RobotType == RobotType.ZALRELIN)
                {
                    // The readback is changed in place and sent back whole, so joints other than
                    // the chosen one are resent with the values just read.
                    List<double> JointsData = RobotModel.GetRobotJointsPositions();
                    if (JointsData == null)
                    {
                        LogError.logger.Warn("MoveRobotJointFromUI: Robot: " + RobotSettings.RobotType + " Current Joints Data Was Null");
                        return false;
                    }

                    // The log line reads indices 0 to 5 exactly. A list with fewer than six values
                    // throws here, is caught below and yields false before any move is sent.
                    string Joints_Values = "";
                    for (int i = 0; i < 6; i++)
                    {
                        Joints_Values += JointsData[i].ToString("F3") + ",";
                    }
                    LogError.logger.Debug("MoveRobotJointFromUI: Robot: " + RobotSettings.RobotType + " Step Value: " + RobotSettings.RobotJointMoveStepValue + " Current Data: " + Joints_Values);

                    //apply the change on the needed variable
                    if (direction == MoveDirection.MovePositive)
                    {
                        // The joint enum's integer value is used directly as the list index.
                        // Example: index 2 holds 10.000 and the joint step is 0.5; a positive
                        // click writes 10.5, a negative one 9.5, and the other entries go back
                        // unchanged.
                        JointsData[(int)(joint_identifier)] = JointsData[(int)(joint_identifier)] + RobotSettings.RobotJointMoveStepValue;
                    }
                    else
                    {
                        JointsData[(int)(joint_identifier)] = JointsData[(int)(joint_identifier)] - RobotSettings.RobotJointMoveStepValue;
                    }

                    //call the robot
                    RobotModel.MoveJointsSpace(JointsData);

           
                }
                else if (RobotSettings.RobotType == RobotType.STAUBLI)
                {
                    // Same read, change and resend steps as the ZALRELIN branch; an index past the
                    // end of the returned list throws in the indexer and ends in the catch with
                    // false.
                    List<double> JointsData = RobotModel.GetRobotJointsPositions();
                    if (JointsData == null)
                    {
                        LogError.logger.Warn("MoveRobotJointFromUI: Robot: " + RobotSettings.RobotType + " Current Joints Data Was Null");
                        return false;
                    }

                    // This branch logs every value the robot returned, whatever the count, instead
                    // of the fixed six used for ZALRELIN.
                    string Joints_Values = string.Join<double>(",", JointsData);
                    LogError.logger.Debug("MoveRobotJointFromUI: Robot: " + RobotSettings.RobotType + " Step Value: " + RobotSettings.RobotJointMoveStepValue + " Current Data: " + Joints_Values);

                    if (direction == MoveDirection.MovePositive)
                    {
                        // Uses the same joint step setting and the same enum-as-index rule as the
                        // branch above.
                        JointsData[(int)(joint_identifier)] = JointsData[(int)(joint_identifier)] + RobotSettings.RobotJointMoveStepValue;
                    }
                    else
                    {
                        JointsData[(int)(joint_identifier)] = JointsData[(int)(joint_identifier)] - RobotSettings.RobotJointMoveStepValue;
                    }

                    //call the robot
                    RobotModel.MoveJointsSpace(JointsData);
                }
                // True means a move was sent or the type has no branch here; the outcome of
                // MoveJointsSpace is not looked at, so a move the model fails without throwing
                // still gives true.
                return true;
            }
            catch (Exception EX)
            {
                // The type is logged before the message, so the log shows which robot branch
                // failed.
                LogError.logger.Error("Exception Details: Robot type " + RobotSettings.RobotType);
                LogError.logger.Error("Exception Message: " + EX.Message);
                LogError.logger.Error("Exception Stack Trace: " + EX.StackTrace);
                return false;
            }
        }


        /// <summary>
        /// Moves one Cartesian axis by one step using the same read, change and resend pattern.
        /// Only ZALRELIN moves here; other types fall through and return true.
        /// </summary>
        private bool MoveRobotCartesianFromUI(MoveDirection direction, CartesianIdentifier cartesian_type)
        {
            try
            {
                // Same connection rule as the joint method: unconnected gives false for every
                // type.
                if (!RobotModel.IsDeviceConnected)
                {
                    LogError.logger.Warn("Robot " + RobotSettings.RobotType + " Not Connected.");
                    return false;
                }

                if (RobotSettings.RobotType == RobotType.ZALRELIN)
                {
                    // The full six-value pose is read so that the other axes can be sent back
                    // unchanged alongside the one being moved.
                    List<double> cartesianData = RobotModel.GetRobotCartPositions();
                    if (cartesianData == null)
                    {
                        LogError.logger.Warn("Robot: " + RobotSettings.RobotType + " Current Cartesian Data Was Null");
                        return false;
                    }

                    // As in the joint method, indices 0 to 5 are read for logging, so a shorter
                    // list throws here and the method returns false.
                    string cartesian_Values = "";
                    for (int i = 0; i < 6; i++)
                    {
                        cartesian_Values += cartesianData[i].ToString("F3") + ",";
                    }

                    //check if we are doing a translate or rotate and set the appropriate value
                    double StepValue = RobotSettings.RobotCartesianMoveStepValue;
                    // Identifiers valued above Z take the joint step instead of the Cartesian
                    // step. Example: with a Cartesian step of 1.0 and a joint step of 0.5, X moves
                    // 1.0 per click, while an axis valued above Z, such as RX, moves 0.5.
                    if ((int)cartesian_type > (int)(CartesianIdentifier.Z))
                        StepValue = RobotSettings.RobotJointMoveStepValue;
                    
                    // Logged at Info, where the joint method uses Debug.
                    LogError.logger.Info("Robot: " + RobotSettings.RobotType + " Step Value: " + StepValue + " Current Data: " + cartesian_Values);

                    if (direction == MoveDirection.MovePositive)
                    {
                        // Example: Z holds 100.0 and the chosen step is 1.0; a positive click
                        // sends 101.0, a negative one 99.0.
                        cartesianData[(int)(cartesian_type)] = cartesianData[(int)(cartesian_type)] + StepValue;
                    }
                    else
                    {
                        cartesianData[(int)(cartesian_type)] = cartesianData[(int)(cartesian_type)] - StepValue;
                    }

                    //call the robot
                    RobotModel.MoveCartesianSpace(cartesianData);
                }

                // As with joints, true does not confirm that the model carried out the move.
                return true;
            }
            catch (Exception EX)
            {
                LogError.logger.Error("Exception Details: Robot type " + RobotSettings.RobotType);
                LogError.logger.Error("Exception Message: " + EX.Message);
                LogError.logger.Error("Exception Stack Trace: " + EX.StackTrace);
                return false;
            }
        }
        #region BINDINGS 

        #region POP UP DIALOG: POSITION LIST

        // command used to actually delete the selected item in the list
        private DelegateCommand _DeleteContextMenu;

        // list item source for the pop up dialog
        private ObservableCollection<string> _PopUpDialogListItemSource;


        /// <summary>
        /// This function sets up the different bindable variables/commands in the PopUpDialog
        /// UserControl. 
        /// </summary>
        /// 
        private void InitializeBindingsPopUpPositionListDialog()
        {
            try
            {
                // Bound as a method group, so it targets the RobotModel present now.
                _DeleteContextMenu = new DelegateCommand(RobotModel.DeletePosition); // executes the function that removed the selected item in the list
                // Starts empty; assigning through the property raises a change event so a bound
                // list picks up the new collection.
                PopUpDialogListItemSource = new ObservableCollection<string>(); // creates a new list collection that holds the list items
                ListItemSelected = 0; // sets the selected item to the first item in the list (-1 would be blank)
            }
            catch (Exception Ex) { LogError.logger.Error("Exception Message: " + Ex.Message); LogError.logger.Error("Exception Stack Trace: " + Ex.StackTrace); }
        }

        // property that returns the item source for the dialog
        public ObservableCollection<string> PopUpDialogListItemSource { get { return _PopUpDialogListItemSource; }
            // Announces only a swap of the whole collection; adding or removing items is announced
            // by the ObservableCollection itself.
            set
            {
                _PopUpDialogListItemSource = value;
                RaisedPropertyChanged("PopUpDialogListItemSource");
            } 
        }



        // this property returns the command to execute when the user selected delete from the list
        public ICommand DeleteContextMenu { get { return _DeleteContextMenu; } }

        private int _ListItemSelected;
        // property to set the selected index in the dialog list
        public int ListItemSelected
        {
            get
            {
                return _ListItemSelected;
            }
            // Any int is stored as given; there is no range check against the list's item count.
            set
            {
                _ListItemSelected = value;
                RaisedPropertyChanged("ListItemSelected");
            }
        }

        #endregion

        /// <summary>
        /// This method is executed upon user click of the OK button in the MeasurePro settings menu
        /// </summary>
        public bool OkClick()
        {
            try
            {
                // ChangeRobot receives the very object the bound properties have been editing, and
                // its result decides whether the settings are kept.
                bool ValidConnection;
                ValidConnection = RobotModel.ChangeRobot(RobotSettings);

                if (ValidConnection)
                {
                    // Stores this same object, not a new one, so later property edits keep
                    // changing the stored entry until InitialGUIUpdates or a type change replaces
                    // RobotSettings.
                    if (MeasurePro.DialoguesModels.MeasureProSetting.RobotSettingsDict.ContainsKey(RobotSettings.RobotType))
                    {
                        MeasurePro.DialoguesModels.MeasureProSetting.RobotSettingsDict[RobotSettings.RobotType] = RobotSettings;
                    }
                    else
                    {
                        MeasurePro.DialoguesModels.MeasureProSetting.RobotSettingsDict.Add(RobotSettings.RobotType, RobotSettings);
                    }
                    LogError.logger.Info("Settings: " + RobotSettings.ToString());
                }

                // False leaves the dictionary untouched, so settings that the model rejects are
                // not stored; an exception also gives false, through the return after the catch.
                return ValidConnection;
            }
            catch (Exception Ex)
            {
                LogError.logger.Error("Exception Message: " + Ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + Ex.StackTrace);
            }
            return false;
        }

        /// <summary>
        /// This method is executed upon user click of the Cancel button in the robot settings menu
        /// </summary>
        public void CancelClick()
        {
            try
            {
                // Reloads from the dictionary entry for LastRobotUsed, dropping unsaved edits. The
                // RobotTypeSelected setter writes LastRobotUsed as soon as a type is picked, so
                // the reload uses the last picked type, not the one in force when the panel
                // opened.
                InitialGUIUpdates();
                // Reapplies the reloaded settings to the model; the result is not checked here.
                RobotModel.ChangeRobot(RobotSettings);
            }
            catch (Exception Ex)
            {
                LogError.logger.Error("Exception Message: " + Ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + Ex.StackTrace);
            }
        }

        /// <summary>
        /// Sets fixed axis labels. The ZALRELIN branch writes the same rotation labels as the
        /// defaults, so every type ends up with identical labels.
        /// </summary>
        public void UpdateRobotGridLabels()
        {
            try
            {
                LabeltextJoint1 = "J1";
                LabeltextJoint2 = "J2";
                LabeltextJoint3 = "J3";
                LabeltextJoint4 = "J4";
                LabeltextJoint5 = "J5";
                LabeltextJoint6 = "J6";
                LabeltextX = "X";
                LabeltextY = "Y";
                LabeltextZ = "Z";
                LabeltextRX = "RX";
                LabeltextRY = "RY";
                LabeltextRZ = "RZ";

                if (RobotSettings.RobotType == RobotType.ZALRELIN)
                {
                    LabeltextRX = "RX";
                    LabeltextRY = "RY";
                    LabeltextRZ = "RZ";
                }
            }
            catch (Exception Ex)
            {
                LogError.logger.Error("Exception Message: " + Ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + Ex.StackTrace);
            }
        }

        // Commands
        public ICommand OkClickCommand { get { return _OkClickCommand; } }

        public ICommand CancelClickCommand { get { return _CancelClickCommand; } }
        /// <summary>
        /// Writes through to RobotSettings, so the address typed here is what OkClick passes to
        /// ChangeRobot; no format check happens here.
        /// </summary>
        public string RobotIPText
        {
            get
            {
                return _RobotIPText;
            }
            set
            {
                _RobotIPText = value;
                RobotSettings.RobotIP = value;
                RaisedPropertyChanged("RobotIPText");
            }
        }

        /// <summary>
        /// Stored as a string with no parsing here, and shown only for the types that make
        /// RobotPortVisibility visible.
        /// </summary>
        public string RobotPortText
        {
            get
            {
                return _RobotPortText;
            }
            set
            {
                _RobotPortText = value;
                RobotSettings.RobotPort = value;
                RaisedPropertyChanged("RobotPortText");
            }
        } 
        
        /// <summary>
        /// Cartesian step used for axes valued up to Z. Zero or negative values are stored as
        /// given; a negative one makes the positive buttons move the other way.
        /// </summary>
        public double RobotCartStepValue
        {
            get
            {
                return _RobotCartStepValue;
            }
            set
            {
                _RobotCartStepValue = value;
                RobotSettings.RobotCartesianMoveStepValue = value;
                RaisedPropertyChanged("RobotCartStepValue");
            }
        }       
        
        /// <summary>
        /// Joint step, also used for Cartesian axes valued above Z, so changing it affects both
        /// joint and rotation jogs.
        /// </summary>
        public double RobotJointStepValue
        {
            get
            {
                return _RobotJointStepValue;
            }
            set
            {
                _RobotJointStepValue = value;
                RobotSettings.RobotJointMoveStepValue = value;
                RaisedPropertyChanged("RobotJointStepValue");
            }
        }

        /// <summary>
        /// Not part of RobotSettings, so OkClick does not save it and CancelClick does not reset
        /// it.
        /// </summary>
        public bool SkipRobotSteps
        {
            get
            {
                return _SkipRobotSteps;
            }
            set
            {
                _SkipRobotSteps = value;
                RaisedPropertyChanged("SkipRobotSteps");
            }
        }

        public int RobotTypeSelected
        {
            get
            {
                return _RobotTypeSelected;
            }
            set
            {
                // Stored before the comparison below, which uses RobotSettings.RobotType rather
                // than this field.
                _RobotTypeSelected = value;
                // A different type works on its own copy: its stored settings if any, else the
                // current values. So no stored entry is relabelled or saved over with another
                // type's address.
                if ((int)RobotSettings.RobotType != value)
                {
                    // Example: switching to a type with no stored entry builds the settings from
                    // the current ones, so the old IP and port stay on screen; the assignment
                    // after this block then tags them with the new type.
                    RobotType newType = (RobotType)(value);
                    RobotSettings = new API.Globals.RobotSettings(MeasurePro.DialoguesModels.MeasureProSetting.RobotSettingsDict.ContainsKey(newType) ? MeasurePro.DialoguesModels.MeasureProSetting.RobotSettingsDict[newType] : RobotSettings);
                    // These setters push the values into the new object and raise change
                    // notifications, so the text boxes refresh.
                    RobotIPText = RobotSettings.RobotIP;
                    RobotPortText = RobotSettings.RobotPort;
                    RobotCartStepValue = RobotSettings.RobotCartesianMoveStepValue;
                    RobotJointStepValue = RobotSettings.RobotJointMoveStepValue;
                }
                // Runs on both paths; on the fallback path, it is what turns the built settings
                // into the new type's settings.
                RobotSettings.RobotType = (RobotType)(value);
                // Written at once, not on OK, so InitialGUIUpdates and CancelClick load this type
                // the next time they run.
                MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.LastRobotUsed = RobotSettings.RobotType;

                // The port field and the teaching panel appear only for KUKA and STAUBLI; every
                // other type hides both.
                if(RobotSettings.RobotType == RobotType.KUKA || RobotSettings.RobotType == RobotType.STAUBLI)
                {
                    RobotPortVisibility = Visibility.Visible;
                    TeachingVisibility = Visibility.Visible;
                }
                else
                {
                    RobotPortVisibility = Visibility.Collapsed;
                    TeachingVisibility = Visibility.Collapsed;
                }

                // Raised after the visibilities and settings are updated, so listeners see a
                // consistent state.
                RaisedPropertyChanged("RobotTypeSelected");
            }
        }

        public ObservableCollection<string> RobotTypes
        {
            get
            {
                return _RobotTypes;
            }
            set
            {
                _RobotTypes = value;
                RaisedPropertyChanged("RobotTypes");
            }
        }

        public Visibility RobotPortVisibility
        {
            get
            {
                return _RobotPortVisibility;
            }
            set
            {
                _RobotPortVisibility = value;
                RaisedPropertyChanged("RobotPortVisibility");
            }
        }

        public double StepValue
        {
            get
            {
                return _StepValue;
            }
            set
            {
                _StepValue = value;
                RaisedPropertyChanged("StepValue");
            }
        }

        public double CartStepValue
        {
            get
            {
                return _CartStepValue;
            }
            set
            {
                _CartStepValue = value;
                RaisedPropertyChanged("CartStepValue");
            }
        }

        public int TabSelectedIndex
        {
            get
            {
                return _TabSelectedIndex;
            }
            set
            {
                _TabSelectedIndex = value;
                // Index 2 hides the control buttons; every other index, negative ones included,
                // shows them.
                if (_TabSelectedIndex == 2)
                {
                    RobotControlButtonsVisibility = Visibility.Collapsed;
                }
                else
                {
                    RobotControlButtonsVisibility = Visibility.Visible;
                }
                RaisedPropertyChanged("TabSelectedIndex");
            }
        }

        /// <summary>
        /// The simulation properties only store and announce their values; reading or moving the
        /// simulated robot is left to the model commands.
        /// </summary>
        public string RobotSimJoint1
        {
            get
            {
                return _RobotSimJoint1;
            }
            set
            {
                _RobotSimJoint1 = value;
                RaisedPropertyChanged("RobotSimJoint1");
            }
        }

        public string RobotSimJoint2
        {
            get
            {
                return _RobotSimJoint2;
            }
            set
            {
                _RobotSimJoint2 = value;
                RaisedPropertyChanged("RobotSimJoint2");
            }
        }

        public string RobotSimJoint3
        {
            get
            {
                return _RobotSimJoint3;
            }
            set
            {
                _RobotSimJoint3 = value;
                RaisedPropertyChanged("RobotSimJoint3");
            }
        }

        public string RobotSimJoint4
        {
            get
            {
                return _RobotSimJoint4;
            }
            set
            {
                _RobotSimJoint4 = value;
                RaisedPropertyChanged("RobotSimJoint4");
            }
        }

        public string RobotSimJoint5
        {
            get
            {
                return _RobotSimJoint5;
            }
            set
            {
                _RobotSimJoint5 = value;
                RaisedPropertyChanged("RobotSimJoint5");
            }
        }

        public string RobotSimJoint6
        {
            get
            {
                return _RobotSimJoint6;
            }
            set
            {
                _RobotSimJoint6 = value;
                RaisedPropertyChanged("RobotSimJoint6");
            }
        }

        public string RobotSimCartX
        {
            get
            {
                return _RobotSimCartX;
            }
            set
            {
                _RobotSimCartX = value;
                RaisedPropertyChanged("RobotSimCartX");
            }
        }

        public string RobotSimCartY
        {
            get
            {
                return _RobotSimCartY;
            }
            set
            {
                _RobotSimCartY = value;
                RaisedPropertyChanged("RobotSimCartY");
            }
        }

        public string RobotSimCartZ
        {
            get
            {
                return _RobotSimCartZ;
            }
            set
            {
                _RobotSimCartZ = value;
                RaisedPropertyChanged("RobotSimCartZ");
            }
        }

        public string RobotSimCartRX
        {
            get
            {
                return _RobotSimCartRX;
            }
            set
            {
                _RobotSimCartRX = value;
                RaisedPropertyChanged("RobotSimCartRX");
            }
        }

        public string RobotSimCartRY
        {
            get
            {
                return _RobotSimCartRY;
            }
            set
            {
                _RobotSimCartRY = value;
                RaisedPropertyChanged("RobotSimCartRY");
            }
        }

        public string RobotSimCartRZ
        {
            get
            {
                return _RobotSimCartRZ;
            }
            set
            {
                _RobotSimCartRZ = value;
                RaisedPropertyChanged("RobotSimCartRZ");
            }
        }

        public string SimRobotName
        {
            get
            {
                return _SimRobotName;
            }
            set
            {
                _SimRobotName = value;
                RaisedPropertyChanged("SimRobotName");
            }
        }

        /// <summary>
        /// The label properties are plain storage; UpdateRobotGridLabels sets them once in the
        /// constructor and on any later call.
        /// </summary>
        public string LabeltextJoint1
        {
            get
            {
                return _LabeltextJoint1;
            }
            set
            {
                _LabeltextJoint1 = value;
                RaisedPropertyChanged("LabeltextJoint1");
            }
        }

        public string LabeltextJoint2
        {
            get
            {
                return _LabeltextJoint2;
            }
            set
            {
                _LabeltextJoint2 = value;
                RaisedPropertyChanged("LabeltextJoint2");
            }
        }

        public string LabeltextJoint3
        {
            get
            {
                return _LabeltextJoint3;
            }
            set
            {
                _LabeltextJoint3 = value;
                RaisedPropertyChanged("LabeltextJoint3");
            }
        }

        public string LabeltextJoint4
        {
            get
            {
                return _LabeltextJoint4;
            }
            set
            {
                _LabeltextJoint4 = value;
                RaisedPropertyChanged("LabeltextJoint4");
            }
        }

        public string LabeltextJoint5
        {
            get
            {
                return _LabeltextJoint5;
            }
            set
            {
                _LabeltextJoint5 = value;
                RaisedPropertyChanged("LabeltextJoint5");
            }
        }

        public string LabeltextJoint6
        {
            get
            {
                return _LabeltextJoint6;
            }
            set
            {
                _LabeltextJoint6 = value;
                RaisedPropertyChanged("LabeltextJoint6");
            }
        }

        public string LabeltextX
        {
            get
            {
                return _LabeltextX;
            }
            set
            {
                _LabeltextX = value;
                RaisedPropertyChanged("LabeltextX");
            }
        }

        public string LabeltextY
        {
            get
            {
                return _LabeltextY;
            }
            set
            {
                _LabeltextY = value;
                RaisedPropertyChanged("LabeltextY");
            }
        }

        public string LabeltextZ
        {
            get
            {
                return _LabeltextZ;
            }
            set
            {
                _LabeltextZ = value;
                RaisedPropertyChanged("LabeltextZ");
            }
        }

        public string LabeltextRX
        {
            get
            {
                return _LabeltextRX;
            }
            set
            {
                _LabeltextRX = value;
                RaisedPropertyChanged("LabeltextRX");
            }
        }

        public string LabeltextRY
        {
            get
            {
                return _LabeltextRY;
            }
            set
            {
                _LabeltextRY = value;
                RaisedPropertyChanged("LabeltextRY");
            }
        }

        public string LabeltextRZ
        {
            get
            {
                return _LabeltextRZ;
            }
            set
            {
                _LabeltextRZ = value;
                RaisedPropertyChanged("LabeltextRZ");
            }
        }

        public Visibility RobotControlButtonsVisibility
        {
            get
            {
                return _RobotControlButtonsVisibility;
            }
            set
            {
                // Returns early on an unchanged value, so no change event fires; the other
                // visibility setters here always raise one.
                if (_RobotControlButtonsVisibility == value)
                    return;
                _RobotControlButtonsVisibility = value;
                RaisedPropertyChanged("RobotControlButtonsVisibility");
            }
        }

        public Visibility JointsMoveVisibility
        {
            get
            {
                return _JointsMoveVisibility;
            }
            set
            {
                _JointsMoveVisibility = value;
                RaisedPropertyChanged("JointsMoveVisibility");
            }
        }

        public Visibility CartesianMoveVisibility
        {
            get
            {
                return _CartesianMoveVisibility;
            }
            set
            {
                _CartesianMoveVisibility = value;
                RaisedPropertyChanged("CartesianMoveVisibility");
            }
        }

        public Visibility TeachingVisibility
        {
            get
            {
                return _TeachingVisibility;
            }
            set
            {
                _TeachingVisibility = value;
                RaisedPropertyChanged("TeachingVisibility");
            }
        }

        public ObservableCollection<string> RobotPosition
        {
            get
            {
                return _RobotPosition;
            }
            set
            {
                _RobotPosition = value;
                RaisedPropertyChanged("RobotPosition");
            }
        }

        /// <summary>
        /// Command getters return the fields built in InitializeBindings; any that a failure there
        /// left unassigned return null.
        /// </summary>
        public ICommand ChangeRobotProgram { get { return _ChangeRobotProgram; } }
        public ICommand UpdateSimRobotCommand { get { return _UpdateSimRobotCommand; } }
        public ICommand HomeSimRobotCommand { get { return _HomeSimRobotCommand; } }

        public ICommand J1PositiveClick { get { return _J1PositiveClick; } }
        public ICommand J2PositiveClick { get { return _J2PositiveClick; } }
        public ICommand J3PositiveClick { get { return _J3PositiveClick; } }
        public ICommand J4PositiveClick { get { return _J4PositiveClick; } }
        public ICommand J5PositiveClick { get { return _J5PositiveClick; } }
        public ICommand J6PositiveClick { get { return _J6PositiveClick; } }
        public ICommand CartXPositiveClick { get { return _CartXPositiveClick; } }
        public ICommand CartYPositiveClick { get { return _CartYPositiveClick; } }
        public ICommand CartZPositiveClick { get { return _CartZPositiveClick; } }
        public ICommand CartRXPositiveClick { get { return _CartRXPositiveClick; } }
        public ICommand CartRYPositiveClick { get { return _CartRYPositiveClick; } }
        public ICommand CartRZPositiveClick { get { return _CartRZPositiveClick; } }

        public ICommand J1NegativeClick { get { return _J1NegativeClick; } }
        public ICommand J2NegativeClick { get { return _J2NegativeClick; } }
        public ICommand J3NegativeClick { get { return _J3NegativeClick; } }
        public ICommand J4NegativeClick { get { return _J4NegativeClick; } }
        public ICommand J5NegativeClick { get { return _J5NegativeClick; } }
        public ICommand J6NegativeClick { get { return _J6NegativeClick; } }
        public ICommand CartXNegativeClick { get { return _CartXNegativeClick; } }
        public ICommand CartYNegativeClick { get { return _CartYNegativeClick; } }
        public ICommand CartZNegativeClick { get { return _CartZNegativeClick; } }
        public ICommand CartRXNegativeClick { get { return _CartRXNegativeClick; } }
        public ICommand CartRYNegativeClick { get { return _CartRYNegativeClick; } }
        public ICommand CartRZNegativeClick { get { return _CartRZNegativeClick; } }
        public ICommand SetCurrentRobotPosition { get { return _SetCurrentRobotPosition; } }
        public ICommand UndoPrevRobotPosition { get { return _UndoPrevRobotPosition; } }
        public ICommand SaveAllPositions { get { return _SaveAllPositions; } }
        public ICommand ViewAllPositions { get { return _ViewAllPositions; } }
        #endregion

        #region Binding Color Properties
        /// <summary>
        /// Has no backing field: it reads and writes the shared DisplaySettings brush. A set here
        /// changes the value for every reader of that setting, while the change event fires only on
        /// this instance.
        /// </summary>
        public System.Windows.Media.Brush RectangleStrokeBrush
        {
            get
            {
                return MeasurePro.DialoguesModels.MeasureProSetting.DisplaySettings.RectangleBorderForSettingsWindowStrokeBrushColor;
            }
            set
            {
                MeasurePro.DialoguesModels.MeasureProSetting.DisplaySettings.RectangleBorderForSettingsWindowStrokeBrushColor = value;
                RaisedPropertyChanged("RectangleStrokeBrush");
            }
        }
        #endregion
    }
}
