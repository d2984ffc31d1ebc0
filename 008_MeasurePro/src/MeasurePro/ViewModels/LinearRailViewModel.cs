/*
 * Backs a linear-rail settings and manual-jog window. It loads the saved settings for the last
 * used rail type into bindable properties, turns live axis readings into display values, and sends
 * step or absolute moves to the rail model. The constructor runs InitialGUIUpdates first, so the
 * settings object and the layout index exist, then InitializeRTDataBindings, and then seeds
 * CurrentVLData and CurrentRotData with zeros. UpdateRTData keeps raw readings in those
 * dictionaries and mirrors them into the RTData properties that the jog handlers read. OkClick
 * writes the edited values into the shared MeasureProSetting.LinearRailSettingsDict, and
 * CancelClick reloads the stored entry.
 */
using MeasurePro.ResourceConverters;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using MeasurePro.Models;
using MeasurePro.DialoguesModels;
using MeasurePro.Utilities.ErrorHandle;
using API.Globals;
using static MeasurePro.Models.MainWindowM;
using System.Windows.Media;

namespace MeasurePro.ViewModels
{
    /// <summary>
    /// View model for the rail window. Every property setter raises a change notice through
    /// RaisedPropertyChanged from WithNotification, even when the value is unchanged. Each handler
    /// and helper wraps its body in a try block that logs the message and the stack trace and does
    /// not rethrow.
    /// </summary>
    public class LinearRailViewModel : WithNotification
    {
        /// <summary>
        /// The reference to an linear rail object.
        /// </summary>
        private MeasurePro.Models.LinearRail LinearRail;

        /// <summary>
        /// The linear rail settings.
        /// </summary>
        public LinearRailSettings LinearRailSettings { get; private set; }

        /// <summary>
        /// The current vertical lift data.
        /// </summary>
        public Dictionary<LinearRailAxes, double> CurrentVLData { get; private set; } = new Dictionary<LinearRailAxes, double>();

        /// <summary>
        /// The current rotary data.
        /// </summary>
        public Dictionary<RotaryTableAxes, double> CurrentRotData { get; private set; } = new Dictionary<RotaryTableAxes, double>();

        private DelegateCommand _OkClickCommand;
        private DelegateCommand _CancelClickCommand;
        private String _TitleText;
        /// <summary>
        /// Protocol names in enum order. _CommunicationProtocolSelected is an index into this list,
        /// and OkClick casts it straight back to InstrumentCommunicationProtocol.
        /// </summary>
        private ObservableCollection<String> _CommunicationProtocolTypes;
        private int _CommunicationProtocolSelected;
        /// <summary>
        /// Encoding names in enum order. _CharacterEncodingSelected indexes this list and is cast
        /// back to InstrumentEncodingType in OkClick.
        /// </summary>
        private ObservableCollection<String> _CharacterEncodingTypes;
        private int _CharacterEncodingSelected;
        /// <summary>
        /// Rail type names, with underscores shown as spaces. _VerticalOrRotarySelected indexes
        /// this list, and the value 1 switches the window to the rotary layout.
        /// </summary>
        private ObservableCollection<String> _VerticalOrRotaryTypes;
        private int _VerticalOrRotarySelected;
        private String _VerticalOrRotaryName;
        /// <summary>
        /// Editable copies of the saved settings. InitialGUIUpdates fills them from
        /// LinearRailSettings, and only OkClick writes them back, so edits here do not touch the
        /// settings object until then.
        /// </summary>
        private String _LinearRailIPText;
        private int _LinearRailPortText;
        private double _RealTimeDataIntervalText;
        private double _ToolSpeedText;
        private double _MaximumVerticalLiftHeightText;

        /// <summary>
        /// Step size that every Positive and Negative handler adds to or subtracts from the current
        /// reading, for linear and rotary axes alike. It starts at the saved GotoStepValue.
        /// </summary>
        private double _StepValueText;
        /// <summary>
        /// Starts false in InitializeRTDataBindings. The handlers in this class do not branch on
        /// it.
        /// </summary>
        private bool _JogToChecked;

        /// <summary>
        /// Latest readings per axis. All of them except _RTDataX hold the raw device value;
        /// _RTDataX holds the value after unit conversion for display.
        /// </summary>
        private double _RTDataR;
        private double _RTDataX;
        private double _RTDataY;
        private double _RTDataZ;
        private double _RTDataToolA;
        private double _RTDataToolB;

        /// <summary>
        /// Absolute targets for the Jog To buttons. _XJogToValue is kept in the X row's display
        /// unit, _ZJogToValue is limited by its setter in simulation mode, and the other four are
        /// sent as typed.
        /// </summary>
        private double _RJogToValue;
        private double _XJogToValue;
        private double _YJogToValue;
        private double _ZJogToValue;
        private double _AJogToValue;
        private double _BJogToValue;

        /// <summary>
        /// Commands for the step and jog-to buttons. InitializeRTDataBindings creates each one
        /// once, and the matching read-only ICommand properties expose them. They are null until
        /// that method runs.
        /// </summary>
        DelegateCommand _RPositiveClick;
        DelegateCommand _RNegativeClick;
        DelegateCommand _XPositiveClick;
        DelegateCommand _XNegativeClick;
        DelegateCommand _YPositiveClick;
        DelegateCommand _YNegativeClick;
        DelegateCommand _ZPositiveClick;
        DelegateCommand _ZNegativeClick;
        DelegateCommand _ToolAPositiveClick;
        DelegateCommand _ToolANegativeClick;
        DelegateCommand _ToolBPositiveClick;
        DelegateCommand _ToolBNegativeClick;
        DelegateCommand _RJogToClick;
        DelegateCommand _XJogToClick;
        DelegateCommand _YJogToClick;
        DelegateCommand _ZJogToClick;
        DelegateCommand _AJogToClick;
        DelegateCommand _BJogToClick;

        /// <summary>
        /// Row visibility for each axis. InitializeVisibilityBasedOnLinearRailType collapses all
        /// six and then shows the rows of the chosen layout, so Tool A and Tool B stay collapsed.
        /// </summary>
        private Visibility _RGridVisibility;
        private Visibility _XGridVisibility;
        private Visibility _YGridVisibility;
        private Visibility _ZGridVisibility;
        private Visibility _ToolAGridVisibility;
        private Visibility _ToolBGridVisibility;

        /// <summary>
        /// Row captions built by UnitsConverter from the axis name. R, Tool A and Tool B use the
        /// angle helper, and X, Y and Z use the length helper, except X in the rotary layout.
        /// </summary>
        private String _RLabelText;
        private String _XLabelText;
        private String _YLabelText;
        private String _ZLabelText;
        private String _ToolALabelText;
        private String _ToolBLabelText;

        /// <summary>
        /// Takes the rail model that every jog handler calls. It is not null-checked: with a null
        /// model, each handler throws inside its own try block at the IsDeviceConnected check and
        /// only logs.
        /// </summary>
        public LinearRailViewModel( MeasurePro.Models.LinearRail linearRail )
        {
            try
            {
                // Nothing in the constructor calls the rail model. The handlers check
                // IsDeviceConnected at click time, so the model may still be disconnected here.
                LinearRail = linearRail;
                // A placeholder, so that LinearRailSettings holds an object even if
                // InitialGUIUpdates fails before its first assignment. That method normally
                // replaces it with the saved or default settings for the last used type.
                LinearRailSettings = new LinearRailSettings();

                // Must run before InitializeRTDataBindings. That method reads
                // LinearRailSettings.GotoStepValue and writes RTDataX, whose setter branches on
                // VerticalOrRotarySelected, and both of those values are set here.
                InitialGUIUpdates();
                // Creates the commands and zeroes the readings and targets. Until this line runs,
                // every command property returns null.
                InitializeRTDataBindings();

                // Replaces the empty dictionary from the property initializer with one holding all
                // four linear axes at 0. The X and Z handlers index
                // CurrentVLData[LinearRailAxes.X] directly, so the key must exist before the first
                // UpdateRTData call.
                CurrentVLData = new Dictionary<LinearRailAxes, double>
                {
                    { LinearRailAxes.R, 0 },
                    { LinearRailAxes.X, 0 },
                    { LinearRailAxes.Y, 0 },
                    { LinearRailAxes.Z, 0 }
                };

                // The same seeding for the two rotary axes. The rotary UpdateRTData overwrites
                // these entries as readings arrive.
                CurrentRotData = new Dictionary<RotaryTableAxes, double>
                {
                    { RotaryTableAxes.A, 0 },
                    { RotaryTableAxes.B, 0 }
                };
            }
            catch (Exception ex)
            {
                // Both helpers catch their own exceptions, so this catch mainly covers the
                // assignments and the dictionary setup in this constructor. The view model is
                // still returned with whatever state was reached.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Initialize the beginning states of the gui.
        /// </summary>
        private void InitialGUIUpdates()
        {
            try
            {
                // Builds a default settings object only to learn the last used rail type, which is
                // the key into LinearRailSettingsDict.
                LinearRailSettings = new LinearRailSettings()
                {
                    LinearRailType = MeasureProSetting.MPSettings.LastLinearTypeUsed
                };

                // If settings for that type were saved, the view model works on a new
                // LinearRailSettings object built from the stored entry through the one-argument
                // constructor.
                if (MeasureProSetting.LinearRailSettingsDict.ContainsKey(LinearRailSettings.LinearRailType) == true)
                {
                    LinearRailSettings = new LinearRailSettings(MeasureProSetting.LinearRailSettingsDict[LinearRailSettings.LinearRailType]);
                }
                else
                {
                    // Otherwise the default object itself is stored. The dictionary then gains an
                    // entry for this type even if the window is later cancelled, and the view
                    // model and the dictionary hold the same instance.
                    MeasureProSetting.LinearRailSettingsDict.Add(LinearRailSettings.LinearRailType, LinearRailSettings);
                }

                // A fixed window title. It does not change with the rail type.
                TitleText = "Linear Rail Setting";

                // Caption for the type selector. The list and its selected index follow.
                VerticalOrRotaryName = "Linear Rail Type:";
                VerticalOrRotaryTypes = new ObservableCollection<String>();
                // Enum.GetNames lists names in order of their underlying values, and the cast of
                // LinearRailType to int below indexes this list. The two line up only while the
                // enum values run 0, 1, 2 and so on without gaps.
                foreach (string name in Enum.GetNames(typeof(LinearRailType)))
                {
                    // Underscores become spaces for display only. OkClick converts back from the
                    // index and never from this text, so the shown names need not parse as enum
                    // names.
                    VerticalOrRotaryTypes.Add(name.Replace('_', ' '));
                }
                // Must be set before InitializeVisibilityBasedOnLinearRailType and before any
                // RTDataX write or X jog-to. Those members branch on this index (1 means the
                // rotary layout).
                VerticalOrRotarySelected = (int)LinearRailSettings.LinearRailType;

                // Same pattern as the rail types. The list position equals the enum value, which
                // CommunicationProtocolSelected relies on when it is loaded here and when OkClick
                // casts it back.
                CommunicationProtocolTypes = new ObservableCollection<String>();
                foreach (string name in Enum.GetNames(typeof(InstrumentCommunicationProtocol)))
                {
                    CommunicationProtocolTypes.Add(name.ToString());
                }
                // Selects the saved protocol by casting the enum to its list index.
                CommunicationProtocolSelected = (int)LinearRailSettings.InstrumentCommunicationProtocol;

                // Encoding list, built the same way. The saved encoding is selected by casting it
                // to an index.
                CharacterEncodingTypes = new ObservableCollection<String>();
                foreach (string name in Enum.GetNames(typeof(InstrumentEncodingType)))
                {
                    CharacterEncodingTypes.Add(name.ToString());
                }
                CharacterEncodingSelected = (int)LinearRailSettings.InstrumentEncodingType;

                // Copies the editable settings into the bound fields. Typing in the window changes
                // only these fields until OkClick builds a settings object from them.
                LinearRailIPText = LinearRailSettings.IPAddress;
                LinearRailPortText = LinearRailSettings.Port;
                RealTimeDataIntervalText = LinearRailSettings.RealTimeDataEventInterval;
                ToolSpeedText = LinearRailSettings.ToolSpeed;
                // MaximumVerticalLiftHeightText is for editing only. The Z limit checks read
                // LinearRailSettings.MaximumVerticalLiftHeight, which takes the new value only in
                // OkClick.
                MaximumVerticalLiftHeightText = LinearRailSettings.MaximumVerticalLiftHeight;

                // Runs last, so the layout is chosen from the VerticalOrRotarySelected value set
                // above and the captions use the current unit settings.
                InitializeVisibilityBasedOnLinearRailType();
            }
            catch (Exception e)
            {
                // Errors while loading the settings are logged. Fields assigned before the failure
                // keep their values, and the rest keep their defaults.
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Initialize the bindings and states of this instrument.
        /// </summary>
        private void InitializeRTDataBindings()
        {
            try
            {
                // Each DelegateCommand wraps one private handler. The handlers can be reached only
                // through these commands and their ICommand properties.
                _RPositiveClick = new DelegateCommand(RPositiveClickFunc);
                _RNegativeClick = new DelegateCommand(RNegativeClickFunc);
                _XPositiveClick = new DelegateCommand(XPositiveClickFunc);
                _XNegativeClick = new DelegateCommand(XNegativeClickFunc);
                _YPositiveClick = new DelegateCommand(YPositiveClickFunc);
                _YNegativeClick = new DelegateCommand(YNegativeClickFunc);
                _ZPositiveClick = new DelegateCommand(ZPositiveClickFunc);
                _ZNegativeClick = new DelegateCommand(ZNegativeClickFunc);
                _ToolAPositiveClick = new DelegateCommand(ToolAPositiveClickFunc);
                _ToolANegativeClick = new DelegateCommand(ToolANegativeClickFunc);
                _ToolBPositiveClick = new DelegateCommand(ToolBPositiveClickFunc);
                _ToolBNegativeClick = new DelegateCommand(ToolBNegativeClickFunc);
                // The jog-to commands send the absolute value from the matching JogToValue
                // property instead of adding a step to the current reading.
                _RJogToClick = new DelegateCommand(RJogToClickFunc);
                _XJogToClick = new DelegateCommand(XJogToClickFunc);
                _YJogToClick = new DelegateCommand(YJogToClickFunc);
                _ZJogToClick = new DelegateCommand(ZJogToClickFunc);
                _AJogToClick = new DelegateCommand(AJogToClickFunc);
                _BJogToClick = new DelegateCommand(BJogToClickFunc);

                // Restores the step size from the saved settings. LinearRailSettings must already
                // hold the loaded settings, which is why the constructor calls InitialGUIUpdates
                // first.
                StepValueText = LinearRailSettings.GotoStepValue;
                JogToChecked = false;

                // Readings start at 0 until the first UpdateRTData call. RTDataX = 0 still goes
                // through its setter, so the stored field is whatever the display conversion makes
                // of 0.
                RTDataR = 0;
                RTDataX = 0;
                RTDataY = 0;
                RTDataZ = 0;
                RTDataToolA = 0;
                RTDataToolB = 0;

                // Jog-to targets start at 0.
                RJogToValue = 0;
                XJogToValue = 0;
                YJogToValue = 0;
                // In simulation mode the ZJogToValue setter accepts 0 only when
                // MaximumVerticalLiftHeight is above 0. If the setter drops it, the field still
                // holds its default of 0.
                ZJogToValue = 0;
                AJogToValue = 0;
                BJogToValue = 0;
            }
            catch (Exception e)
            {
                // A failure here can leave some commands null. Their ICommand properties then
                // return null to the view.
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        #region R Function
        /// <summary>
        /// R Linear Function
        /// </summary>
        private void RPositiveClickFunc()
        {
            try
            {
                // A move is sent only while the rail model reports a connection. Otherwise the
                // click does nothing and nothing is logged.
                if (LinearRail.IsDeviceConnected)
                {
                    // Sends the current raw R reading plus one step as the target, and passes the
                    // current reading too. Example: RTDataR 10 and StepValueText 2.5 send target
                    // 12.5 with current 10.
                    LinearRail.GoToLinear(LinearRailAxes.R, RTDataR + StepValueText, RTDataR);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        #endregion R Function

        #region R Function
        /// <summary>
        /// R Linear Function
        /// </summary>
        private void RNegativeClickFunc()
        {
            try
            {
                // Same connection gate as the positive case. A disconnected rail ignores the click
                // silently.
                if (LinearRail.IsDeviceConnected)
                {
                    // The positive case with the step subtracted: RTDataR 10 and step 2.5 send 7.5
                    // with current 10. No lower or upper bound is checked for R.
                    LinearRail.GoToLinear(LinearRailAxes.R, RTDataR - StepValueText, RTDataR);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        #endregion R Function

        #region X Function
        /// <summary>
        /// X Linear Function
        /// </summary>
        private void XPositiveClickFunc()
        {
            try
            {
                if (LinearRail.IsDeviceConnected)
                {
                    // Sends X together with Z as one LinearPositionInformation, with Z held at its
                    // current reading. Values are the targets and PrevValues the current
                    // positions, both in the order of Axes.
                    LinearPositionInformation rotaryPositionInformation = new LinearPositionInformation();
                    rotaryPositionInformation.Axes = new List<LinearRailAxes> { LinearRailAxes.X, LinearRailAxes.Z };
                    // The X target starts from the raw reading in CurrentVLData, not from RTDataX,
                    // so the step is applied in device units even when the row shows another unit.
                    // Example: raw X 100, step 5 and RTDataZ 40 give Values {105, 40} and
                    // PrevValues {100, 40}.
                    rotaryPositionInformation.Values = new List<double> { (CurrentVLData[LinearRailAxes.X] + StepValueText), RTDataZ };
                    rotaryPositionInformation.PrevValues = new List<double> { CurrentVLData[LinearRailAxes.X], RTDataZ };

                    // In simulation mode the move runs on a task started with Task.Start, so the
                    // click returns at once. An exception thrown inside that task stays with the
                    // task and does not reach this handler's catch.
                    if (MeasurePro.Models.MainWindowM.SimulationModeON == true)
                    {
                        Task simulationLiftRotaryTask = new Task(() => LinearRail.GoToLinear(rotaryPositionInformation));
                        simulationLiftRotaryTask.Start();
                    }
                    else
                    {
                        // Outside simulation the call runs on the calling thread. The handler
                        // returns only after GoToLinear does, and any exception it throws is
                        // logged below.
                        LinearRail.GoToLinear(rotaryPositionInformation);
                    }
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        #endregion X Function

        #region X Function
        /// <summary>
        /// X Linear Function
        /// </summary>
        private void XNegativeClickFunc()
        {
            try
            {
                if (LinearRail.IsDeviceConnected)
                {
                    LinearPositionInformation rotaryPositionInformation = new LinearPositionInformation();
                    rotaryPositionInformation.Axes = new List<LinearRailAxes> { LinearRailAxes.X, LinearRailAxes.Z };
                    // Negative X step: raw X 100, step 5 and Z 40 send Values {95, 40} and
                    // PrevValues {100, 40}. X has no bound check in either mode.
                    rotaryPositionInformation.Values = new List<double> { (CurrentVLData[LinearRailAxes.X] - StepValueText), RTDataZ };
                    rotaryPositionInformation.PrevValues = new List<double> { CurrentVLData[LinearRailAxes.X], RTDataZ };

                    if (MeasurePro.Models.MainWindowM.SimulationModeON == true)
                    {
                        // As in the positive X handler, the simulated move runs on its own task,
                        // and its exceptions are not caught here.
                        Task simulationLiftRotaryTask = new Task(() => LinearRail.GoToLinear(rotaryPositionInformation));
                        simulationLiftRotaryTask.Start();
                    }
                    else
                    {
                        LinearRail.GoToLinear(rotaryPositionInformation);
                    }
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        #endregion X Function

        #region Y Function
        /// <summary>
        /// Y Linear Function
        /// </summary>
        private void YPositiveClickFunc()
        {
            try
            {
                if (LinearRail.IsDeviceConnected)
                {
                    // Y uses RTDataY directly because the RTDataY setter stores the raw reading
                    // unchanged. Example: 20 and step 5 send 25 with current 20.
                    LinearRail.GoToLinear(LinearRailAxes.Y, RTDataY + StepValueText, RTDataY);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        #endregion Y Function

        #region Y Function
        /// <summary>
        /// Y Linear Function
        /// </summary>
        private void YNegativeClickFunc()
        {
            try
            {
                if (LinearRail.IsDeviceConnected)
                {
                    // Subtracts the step from the raw Y reading with no bound check: 20 and step 5
                    // send 15.
                    LinearRail.GoToLinear(LinearRailAxes.Y, RTDataY - StepValueText, RTDataY);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        #endregion Y Function

        #region Z Function
        /// <summary>
        /// Z Linear Function
        /// </summary>
        private void ZPositiveClickFunc()
        {
            try
            {
                if (LinearRail.IsDeviceConnected)
                {
                    // In simulation mode, a step that would go past MaximumVerticalLiftHeight is
                    // dropped without a move or a log entry. Example: RTDataZ 490, step 20 and
                    // limit 500 give 510, so nothing is sent; a result of exactly 500 is allowed.
                    // Outside simulation no limit is checked here.
                    if (MeasurePro.Models.MainWindowM.SimulationModeON == true &&
                        (RTDataZ + StepValueText) > LinearRailSettings.MaximumVerticalLiftHeight)
                    {
                        return;
                    }
                    LinearPositionInformation rotaryPositionInformation = new LinearPositionInformation();
                    rotaryPositionInformation.Axes = new List<LinearRailAxes> { LinearRailAxes.X, LinearRailAxes.Z };
                    // Z moves with X held at its raw reading from CurrentVLData, so the device
                    // receives both axes, as in the X handlers. Example: X 100, Z 40 and step 5
                    // give Values {100, 45}.
                    rotaryPositionInformation.Values = new List<double> { CurrentVLData[LinearRailAxes.X], (RTDataZ + StepValueText) };
                    rotaryPositionInformation.PrevValues = new List<double> { CurrentVLData[LinearRailAxes.X], RTDataZ };

                    if (MeasurePro.Models.MainWindowM.SimulationModeON == true)
                    {
                        // The simulated move runs on a separate task. The limit check above has
                        // already passed by the time the task starts.
                        Task simulationLiftRotaryTask = new Task(() => LinearRail.GoToLinear(rotaryPositionInformation));
                        simulationLiftRotaryTask.Start();
                    }
                    else
                    {
                        LinearRail.GoToLinear(rotaryPositionInformation);
                    }
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        #endregion Z Function

        #region Z Function
        /// <summary>
        /// Z Linear Function
        /// </summary>
        private void ZNegativeClickFunc()
        {
            try
            {
                if (LinearRail.IsDeviceConnected)
                {
                    if (MeasurePro.Models.MainWindowM.SimulationModeON == true)
                    {
                        // In simulation mode the new height must lie between 0 and
                        // MaximumVerticalLiftHeight, both ends included. Example: RTDataZ 5 and
                        // step 10 give -5, which is below 0, so the click is ignored. The upper
                        // test matters only when the step is negative or Z is already above the
                        // limit.
                        if ((RTDataZ - StepValueText) > LinearRailSettings.MaximumVerticalLiftHeight ||
                            (RTDataZ - StepValueText) < 0)
                        {
                            return;
                        }
                    }
                    LinearPositionInformation rotaryPositionInformation = new LinearPositionInformation();
                    rotaryPositionInformation.Axes = new List<LinearRailAxes> { LinearRailAxes.X, LinearRailAxes.Z };
                    // Example: X 100, Z 40 and step 5 give Values {100, 35} and PrevValues {100,
                    // 40}.
                    rotaryPositionInformation.Values = new List<double> { CurrentVLData[LinearRailAxes.X], (RTDataZ - StepValueText) };
                    rotaryPositionInformation.PrevValues = new List<double> { CurrentVLData[LinearRailAxes.X], RTDataZ };

                    if (MeasurePro.Models.MainWindowM.SimulationModeON == true)
                    {
                        Task simulationLiftRotaryTask = new Task(() => LinearRail.GoToLinear(rotaryPositionInformation));
                        simulationLiftRotaryTask.Start();
                    }
                    else
                    {
                        LinearRail.GoToLinear(rotaryPositionInformation);
                    }
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        #endregion Z Function

        #region Tool A Function
        /// <summary>
        /// Tool A Rotary Function
        /// </summary>
        private void ToolAPositiveClickFunc()
        {
            try
            {
                if (LinearRail.IsDeviceConnected)
                {
                    // Rotary axes go through GoToRotatry with the raw RTDataToolA reading, which
                    // the rotary UpdateRTData sets without conversion. Example: 30 and step 15
                    // send 45 with current 30.
                    LinearRail.GoToRotatry(RotaryTableAxes.A, RTDataToolA + StepValueText, RTDataToolA);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        #endregion Tool A Function

        #region Tool A Function
        /// <summary>
        /// Tool A Rotary Function
        /// </summary>
        private void ToolANegativeClickFunc()
        {
            try
            {
                if (LinearRail.IsDeviceConnected)
                {
                    // No angle range or wrap-around is applied, so 10 minus a step of 15 sends -5
                    // with current 10.
                    LinearRail.GoToRotatry(RotaryTableAxes.A, RTDataToolA - StepValueText, RTDataToolA);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        #endregion Tool A Function

        #region Tool B Function
        /// <summary>
        /// Tool B Rotary Function
        /// </summary>
        private void ToolBPositiveClickFunc()
        {
            try
            {
                if (LinearRail.IsDeviceConnected)
                {
                    // Same as Tool A on axis B, using the raw RTDataToolB reading as both the base
                    // and the current position.
                    LinearRail.GoToRotatry(RotaryTableAxes.B, RTDataToolB + StepValueText, RTDataToolB);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        #endregion Tool B Function

        #region Tool B Function
        /// <summary>
        /// Tool B Rotary Function
        /// </summary>
        private void ToolBNegativeClickFunc()
        {
            try
            {
                if (LinearRail.IsDeviceConnected)
                {
                    // Subtracts the step from the raw Tool B reading. There is no range or
                    // wrap-around check.
                    LinearRail.GoToRotatry(RotaryTableAxes.B, RTDataToolB - StepValueText, RTDataToolB);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        #endregion Tool B Function

        #region R Function
        /// <summary>
        /// R Jog To Function
        /// </summary>
        private void RJogToClickFunc()
        {
            try
            {
                if (LinearRail.IsDeviceConnected)
                {
                    // Absolute move. RJogToValue goes to the device as typed, with no unit
                    // conversion, and the raw RTDataR is the current position.
                    LinearRail.GoToLinear(LinearRailAxes.R, RJogToValue, RTDataR);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        #endregion R Function

        #region X Function
        /// <summary>
        /// X Jog To Function
        /// </summary>
        private void XJogToClickFunc()
        {
            try
            {
                if (LinearRail.IsDeviceConnected)
                {
                    // XJogToValue is typed in the X row's display unit, like RTDataX shows it; the
                    // device takes millimetres or degrees, so the target is converted back, and the
                    // current position is the raw reading, as in the step jogs.
                    double xTarget = VerticalOrRotarySelected == 1 ? (double)new AngleUnitConverter().ConvertBack(XJogToValue, typeof(double), null, null) : UnitsConverter.ConvertLengthUnit(XJogToValue, MeasureProSetting.MPSettings.LengthUnit);
                    if (MeasurePro.Models.MainWindowM.SimulationModeON == true)
                    {
                        // xTarget is computed before the task is made, but the lambda reads
                        // CurrentVLData[LinearRailAxes.X] when the task runs. A reading that
                        // arrives in between is the one sent as the current position.
                        Task simulationLiftRotaryTask = new Task(() => LinearRail.GoToLinear(LinearRailAxes.X, xTarget, CurrentVLData[LinearRailAxes.X]));
                        simulationLiftRotaryTask.Start();
                    }
                    else
                    { 
                        // Outside simulation the target and the current position are taken at the
                        // same moment, and the call finishes before the handler returns.
                        LinearRail.GoToLinear(LinearRailAxes.X, xTarget, CurrentVLData[LinearRailAxes.X]);
                    }
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        #endregion X Function

        #region Y Function
        /// <summary>
        /// Y Jog To Function
        /// </summary>
        private void YJogToClickFunc()
        {
            try
            {
                if (LinearRail.IsDeviceConnected)
                {
                    // Sent unconverted, like the Y readings, with RTDataY as the current position.
                    LinearRail.GoToLinear(LinearRailAxes.Y, YJogToValue, RTDataY);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        #endregion Y Function

        #region Z Function
        /// <summary>
        /// Z Jog To Function
        /// </summary>
        private void ZJogToClickFunc()
        {
            try
            {
                if (LinearRail.IsDeviceConnected)
                {
                    // Unlike the Z step handlers, this handler makes no height check. In
                    // simulation mode the ZJogToValue setter has already refused values outside 0
                    // to below MaximumVerticalLiftHeight.
                    if (MeasurePro.Models.MainWindowM.SimulationModeON == true)
                    {
                        // The lambda reads ZJogToValue and RTDataZ when the task runs, not at the
                        // click, so either may have changed by then.
                        Task simulationLiftRotaryTask = new Task(() => LinearRail.GoToLinear(LinearRailAxes.Z, ZJogToValue, RTDataZ));
                        simulationLiftRotaryTask.Start();
                    }
                    else
                    { 
                        LinearRail.GoToLinear(LinearRailAxes.Z, ZJogToValue, RTDataZ);
                    }
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        #endregion Z Function

        #region A Function
        /// <summary>
        /// A Jog To Function
        /// </summary>
        private void AJogToClickFunc()
        {
            try
            {
                if (LinearRail.IsDeviceConnected)
                {
                    // Absolute rotary move: AJogToValue is sent as typed, with the raw Tool A
                    // reading as the current position.
                    LinearRail.GoToRotatry(RotaryTableAxes.A, AJogToValue, RTDataToolA);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        #endregion A Function

        #region B Function
        /// <summary>
        /// B Jog To Function
        /// </summary>
        private void BJogToClickFunc()
        {
            try
            {
                if (LinearRail.IsDeviceConnected)
                {
                    // Absolute rotary move on axis B. BJogToValue is sent as typed, with the raw
                    // RTDataToolB as the current position.
                    LinearRail.GoToRotatry(RotaryTableAxes.B, BJogToValue, RTDataToolB);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        #endregion B Function

        /// <summary>
        /// Initialize the visibility based on the type of linear rail
        /// </summary>
        public void InitializeVisibilityBasedOnLinearRailType()
        {
            try
            {
                // Every row is collapsed first, so only the rows of the chosen layout end up
                // visible. This method never shows Tool A or Tool B.
                RGridVisibility = Visibility.Collapsed;
                XGridVisibility = Visibility.Collapsed;
                YGridVisibility = Visibility.Collapsed;
                ZGridVisibility = Visibility.Collapsed;

                ToolAGridVisibility = Visibility.Collapsed;
                ToolBGridVisibility = Visibility.Collapsed;

                // Default captions for the linear layout. The else branch below sets the same four
                // again, and the rotary branch overrides only XLabelText.
                RLabelText = UnitsConverter.ConvertToSelectedAngleUnitAndToStringForLabel("R");
                XLabelText = UnitsConverter.ConvertToSelectedLengthUnitAndToStringForLabel("X");
                YLabelText = UnitsConverter.ConvertToSelectedLengthUnitAndToStringForLabel("Y");
                ZLabelText = UnitsConverter.ConvertToSelectedLengthUnitAndToStringForLabel("Z");
                ToolALabelText = UnitsConverter.ConvertToSelectedAngleUnitAndToStringForLabel("Tool A");
                ToolBLabelText = UnitsConverter.ConvertToSelectedAngleUnitAndToStringForLabel("Tool B");

                // Index 1 of the rail type list is the rotary layout, which shows only the X row,
                // holding the rotary angle, and the Z row. Changing VerticalOrRotarySelected does
                // not call this method by itself, because its setter only raises a notice.
                if (VerticalOrRotarySelected == 1)
                {
                    XGridVisibility = Visibility.Visible;
                    ZGridVisibility = Visibility.Visible;

                    // In the rotary layout the X row shows the rotary angle, so it is labelled in
                    // angle units. RTDataX and the X jog-to target convert with the angle converter
                    // under the same condition.
                    XLabelText = UnitsConverter.ConvertToSelectedAngleUnitAndToStringForLabel("Rotary");
                }
                else
                {                    
                    // Any other index shows R, X, Y and Z, all with the default captions.
                    RGridVisibility = Visibility.Visible;
                    XGridVisibility = Visibility.Visible;
                    YGridVisibility = Visibility.Visible;
                    ZGridVisibility = Visibility.Visible;

                    RLabelText = UnitsConverter.ConvertToSelectedAngleUnitAndToStringForLabel("R");
                    XLabelText = UnitsConverter.ConvertToSelectedLengthUnitAndToStringForLabel("X");
                    YLabelText = UnitsConverter.ConvertToSelectedLengthUnitAndToStringForLabel("Y");
                    ZLabelText = UnitsConverter.ConvertToSelectedLengthUnitAndToStringForLabel("Z");
                }
            }
            catch (Exception e)
            {
                // A failure partway through can leave some rows collapsed or some captions unset.
                // The catch logs the error and returns.
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Update the vertical lift rt data for the gui.
        /// </summary>
        public void UpdateRTData(Dictionary<LinearRailAxes, double> rtData)
        {
            try
            {
                // Each entry in rtData updates its display property and its CurrentVLData slot.
                // Axes missing from rtData keep their last values, and an empty dictionary changes
                // nothing.
                foreach (KeyValuePair<LinearRailAxes, double> keyValuePair in rtData)
                {
                    switch (keyValuePair.Key)
                    {
                        // R, Y and Z are stored raw in their properties. Only the X setter
                        // converts.
                        case LinearRailAxes.R:
                            RTDataR = keyValuePair.Value;
                            break;
                        case LinearRailAxes.X:
                            // The RTDataX setter converts this raw value for display, and the
                            // getter returns the converted number. Step jogs on X therefore read
                            // the raw reading from CurrentVLData instead.
                            RTDataX = keyValuePair.Value;
                            break;
                        case LinearRailAxes.Y:
                            RTDataY = keyValuePair.Value;
                            break;
                        case LinearRailAxes.Z:
                            RTDataZ = keyValuePair.Value;
                            break;
                    }

                    // Stores the raw, unconverted reading, which the X and Z handlers use as the
                    // current position. A key the switch does not handle is still stored here.
                    if (CurrentVLData.ContainsKey(keyValuePair.Key) == true)
                    {
                        CurrentVLData[keyValuePair.Key] = rtData[keyValuePair.Key];
                    }
                    else
                    {
                        CurrentVLData.Add(keyValuePair.Key, rtData[keyValuePair.Key]);
                    }
                }
            }
            catch (Exception e)
            {
                // An exception stops the loop, so entries after the failing one are not applied
                // for this update.
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Update the rotary data for the gui.
        /// </summary>
        public void UpdateRTData(Dictionary<RotaryTableAxes, double> rtData)
        {
            try
            {
                // The same flow for the rotary axes: each entry updates RTDataToolA or RTDataToolB
                // and its CurrentRotData slot.
                foreach (KeyValuePair<RotaryTableAxes, double> keyValuePair in rtData)
                {
                    switch (keyValuePair.Key)
                    {
                        case RotaryTableAxes.A:
                            RTDataToolA = keyValuePair.Value;
                            break;
                        case RotaryTableAxes.B:
                            RTDataToolB = keyValuePair.Value;
                            break;
                    }

                    // CurrentRotData keeps the same raw values as RTDataToolA and RTDataToolB. The
                    // rotary handlers in this class read the RTData properties.
                    if (CurrentRotData.ContainsKey(keyValuePair.Key) == true)
                    {
                        CurrentRotData[keyValuePair.Key] = rtData[keyValuePair.Key];
                    }
                    else
                    {
                        CurrentRotData.Add(keyValuePair.Key, rtData[keyValuePair.Key]);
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
        /// Ok Button Command To Save and Send Settings
        /// </summary>
        public bool OkClick()
        {
            try
            {
                // Linear Rail Settings
                LinearRailSettings = new LinearRailSettings(LinearRailSettings);
                // Copies each edited field back. The three list indexes are cast straight to their
                // enums, so a negative index becomes an unnamed enum value without an error.
                LinearRailSettings.GotoStepValue = StepValueText;
                LinearRailSettings.InstrumentCommunicationProtocol = (InstrumentCommunicationProtocol)CommunicationProtocolSelected;
                LinearRailSettings.InstrumentEncodingType = (InstrumentEncodingType)CharacterEncodingSelected;
                LinearRailSettings.IPAddress = LinearRailIPText;
                // The dictionary key comes from the selected type. If the user switched type, the
                // entry for the new type is written, and the entry for the previously loaded type
                // stays as it was. This method does not update LastLinearTypeUsed.
                LinearRailSettings.LinearRailType = (LinearRailType)VerticalOrRotarySelected;
                LinearRailSettings.Port = LinearRailPortText;
                LinearRailSettings.RealTimeDataEventInterval = RealTimeDataIntervalText;
                LinearRailSettings.ToolSpeed = ToolSpeedText;
                LinearRailSettings.MaximumVerticalLiftHeight = MaximumVerticalLiftHeightText;

                if (MeasureProSetting.LinearRailSettingsDict.ContainsKey(LinearRailSettings.LinearRailType) == true)
                {
                    // Replaces the stored reference with this view model's instance. A later OK
                    // works on a fresh copy, so this stored entry is not changed in place.
                    MeasureProSetting.LinearRailSettingsDict[LinearRailSettings.LinearRailType] = LinearRailSettings;
                }
                else
                {
                    // The first save for a type adds its entry.
                    MeasureProSetting.LinearRailSettingsDict.Add(LinearRailSettings.LinearRailType, LinearRailSettings);
                }

                // Logs the saved settings at Info level through LinearRailSettings.ToString().
                LogError.logger.Info("Settings: " + LinearRailSettings.ToString());
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            // Returns true in every case, including after a caught exception. Failures appear only
            // in the log.
            return true;
        }

        /// <summary>
        /// Cancel Button Command To Close the Window
        /// </summary>
        public void CancelClick()
        {
            try
            {
                // Reloads LinearRailSettings from the stored entry for the type it already holds,
                // not for the current VerticalOrRotarySelected. The bound text and index
                // properties keep what was typed; only the settings object is reset.
                if (MeasureProSetting.LinearRailSettingsDict.ContainsKey(LinearRailSettings.LinearRailType) == true)
                {
                    // Takes the stored reference itself. If OkClick stored this view model's
                    // instance, the view model and the dictionary then share that one instance.
                    LinearRailSettings = MeasureProSetting.LinearRailSettingsDict[LinearRailSettings.LinearRailType];
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        public ICommand OkClickCommand
        {
            get
            {
                return this._OkClickCommand;
            }
        }
        public ICommand CancelClickCommand
        {
            get
            {
                return this._CancelClickCommand;
            }
        }
        /// <summary>
        /// Setters in this class store the value and raise a notice named after the property. None
        /// of them compare the new value with the old one.
        /// </summary>
        public String TitleText
        {
            get
            {
                return this._TitleText;
            }
            set
            {
                this._TitleText = value;
                RaisedPropertyChanged("TitleText");
            }
        }
        public ObservableCollection<String> CommunicationProtocolTypes
        {
            get
            {
                return this._CommunicationProtocolTypes;
            }
            set
            {
                this._CommunicationProtocolTypes = value;
                RaisedPropertyChanged("CommunicationProtocolTypes");
            }
        }
        public int CommunicationProtocolSelected
        {
            get
            {
                return this._CommunicationProtocolSelected;
            }
            set
            {
                this._CommunicationProtocolSelected = value;
                RaisedPropertyChanged("CommunicationProtocolSelected");
            }
        }
        public ObservableCollection<String> CharacterEncodingTypes
        {
            get
            {
                return this._CharacterEncodingTypes;
            }
            set
            {
                this._CharacterEncodingTypes = value;
                RaisedPropertyChanged("CharacterEncodingTypes");
            }
        }
        public int CharacterEncodingSelected
        {
            get
            {
                return this._CharacterEncodingSelected;
            }
            set
            {
                this._CharacterEncodingSelected = value;
                RaisedPropertyChanged("CharacterEncodingSelected");
            }
        }
        public ObservableCollection<String> VerticalOrRotaryTypes
        {
            get
            {
                return this._VerticalOrRotaryTypes;
            }
            set
            {
                this._VerticalOrRotaryTypes = value;
                RaisedPropertyChanged("VerticalOrRotaryTypes");
            }
        }
        /// <summary>
        /// Raising this notice does not reapply the layout or reconvert RTDataX.
        /// InitializeVisibilityBasedOnLinearRailType is what applies a new layout.
        /// </summary>
        public int VerticalOrRotarySelected
        {
            get
            {
                return this._VerticalOrRotarySelected;
            }
            set
            {
                this._VerticalOrRotarySelected = value;
                RaisedPropertyChanged("VerticalOrRotarySelected");
            }
        }
        public String VerticalOrRotaryName
        {
            get
            {
                return this._VerticalOrRotaryName;
            }
            set
            {
                this._VerticalOrRotaryName = value;
                RaisedPropertyChanged("VerticalOrRotaryName");
            }
        }
        public String LinearRailIPText
        {
            get
            {
                return this._LinearRailIPText;
            }
            set
            {
                this._LinearRailIPText = value;
                RaisedPropertyChanged("LinearRailIPText");
            }
        }
        public int LinearRailPortText
        {
            get
            {
                return this._LinearRailPortText;
            }
            set
            {
                this._LinearRailPortText = value;
                RaisedPropertyChanged("LinearRailPortText");
            }
        }
        public double RealTimeDataIntervalText
        {
            get
            {
                return this._RealTimeDataIntervalText;
            }
            set
            {
                this._RealTimeDataIntervalText = value;
                RaisedPropertyChanged("RealTimeDataIntervalText");
            }
        }
        public double ToolSpeedText
        {
            get
            {
                return this._ToolSpeedText;
            }
            set
            {
                this._ToolSpeedText = value;
                RaisedPropertyChanged("ToolSpeedText");
            }
        }
        /// <summary>
        /// Stored only for editing. The Z limit checks read
        /// LinearRailSettings.MaximumVerticalLiftHeight, which takes this value only in OkClick.
        /// </summary>
        public double MaximumVerticalLiftHeightText
        {
            get
            {
                return this._MaximumVerticalLiftHeightText;
            }
            set
            {
                this._MaximumVerticalLiftHeightText = value;
                RaisedPropertyChanged("MaximumVerticalLiftHeightText");
            }
        }

        /// <summary>
        /// Not checked for sign or size. A negative step makes the Positive buttons subtract and
        /// the Negative buttons add.
        /// </summary>
        public double StepValueText
        {
            get
            {
                return this._StepValueText;
            }
            set
            {
                this._StepValueText = value;
                RaisedPropertyChanged("StepValueText");
            }
        }
        public bool JogToChecked
        {
            get
            {
                return this._JogToChecked;
            }
            set
            {
                this._JogToChecked = value;
                RaisedPropertyChanged("JogToChecked");
            }
        }
        /// <summary>
        /// Holds the raw reading. The R step and jog-to handlers read it back as the current
        /// position.
        /// </summary>
        public double RTDataR
        {
            get
            {
                return this._RTDataR;
            }
            set
            {
                _RTDataR = value;
                RaisedPropertyChanged("RTDataR");
            }
        }
        /// <summary>
        /// The getter returns the converted display value, not the number that was last set.
        /// </summary>
        public double RTDataX
        {
            get
            {
                return this._RTDataX;
            }
            set
            {
                // Depends on VerticalOrRotarySelected at the moment of each write: index 1 uses
                // the angle converter and any other index the length converter. A value already
                // stored is not reconverted when the layout changes.
                if (VerticalOrRotarySelected == 1)
                {
                    _RTDataX = UnitsConverter.ConvertAngleToDisplay(value);
                }
                else
                {
                    _RTDataX = UnitsConverter.ConvertLengthToDisplay(value);
                }
                
                RaisedPropertyChanged("RTDataX");
            }
        }
        public double RTDataY
        {
            get
            {
                return this._RTDataY;
            }
            set
            {
                _RTDataY = value;
                RaisedPropertyChanged("RTDataY");
            }
        }
        /// <summary>
        /// Raw Z reading. The simulation-mode checks in the Z step handlers compare it directly
        /// with MaximumVerticalLiftHeight.
        /// </summary>
        public double RTDataZ
        {
            get
            {
                return this._RTDataZ;
            }
            set
            {
                _RTDataZ = value;
                RaisedPropertyChanged("RTDataZ");
            }
        }
        /// <summary>
        /// Raw Tool A and Tool B readings, which the rotary step and jog-to handlers use as the
        /// current angle.
        /// </summary>
        public double RTDataToolA
        {
            get
            {
                return this._RTDataToolA;
            }
            set
            {
                _RTDataToolA = value;
                RaisedPropertyChanged("RTDataToolA");
            }
        }
        public double RTDataToolB
        {
            get
            {
                return this._RTDataToolB;
            }
            set
            {
                _RTDataToolB = value;
                RaisedPropertyChanged("RTDataToolB");
            }
        }

        /// <summary>
        /// Sent as typed to the R axis by RJogToClickFunc.
        /// </summary>
        public double RJogToValue
        {
            get
            {
                return this._RJogToValue;
            }
            set
            {
                this._RJogToValue = value;
                RaisedPropertyChanged("RJogToValue");
            }
        }
        
        public double XJogToValue
        {
            get
            {
                return this._XJogToValue;
            }
            set
            {
                // The value is kept as typed, in the display unit of the X row.
                // XJogToClickFunc converts it back to the device unit when it sends it.
                this._XJogToValue = value;
                RaisedPropertyChanged("XJogToValue");
            }
        }

        public double YJogToValue
        {
            get
            {
                return this._YJogToValue;
            }
            set
            {
                this._YJogToValue = value;
                RaisedPropertyChanged("YJogToValue");
            }
        }
        
        public double ZJogToValue
        {
            get
            {
                return this._ZJogToValue;
            }
            set
            {
                // In simulation mode, a value outside 0 up to but not including
                // MaximumVerticalLiftHeight is dropped: the field keeps its old value and no
                // notice is raised. Example: with a limit of 500, typing 600 or -1 leaves the old
                // target, while 499.9 is kept and 500 is not. Because no notice is raised, a bound
                // control may still show the rejected number.
                if (MeasurePro.Models.MainWindowM.SimulationModeON == true)
                {
                    if (value < LinearRailSettings.MaximumVerticalLiftHeight && value >= 0)
                    {
                        this._ZJogToValue = value;
                        RaisedPropertyChanged("ZJogToValue");
                    }
                }
                else 
                {
                    // Outside simulation any value is stored, and ZJogToClickFunc sends it without
                    // a check.
                    this._ZJogToValue = value;
                    RaisedPropertyChanged("ZJogToValue");
                }
                
            }
        }
        
        public double AJogToValue
        {
            get
            {
                return this._AJogToValue;
            }
            set
            {
                this._AJogToValue = value;
                RaisedPropertyChanged("AJogToValue");
            }
        }
        
        public double BJogToValue
        {
            get
            {
                return this._BJogToValue;
            }
            set
            {
                this._BJogToValue = value;
                RaisedPropertyChanged("BJogToValue");
            }
        }

        /// <summary>
        /// These read-only command properties return the instances created in
        /// InitializeRTDataBindings.
        /// </summary>
        public ICommand RPositiveClick
        {
            get
            {
                return this._RPositiveClick;
            }
        }
        public ICommand RNegativeClick
        {
            get
            {
                return this._RNegativeClick;
            }
        }
        public ICommand XPositiveClick
        {
            get
            {
                return this._XPositiveClick;
            }
        }
        public ICommand XNegativeClick
        {
            get
            {
                return this._XNegativeClick;
            }
        }
        public ICommand YPositiveClick
        {
            get
            {
                return this._YPositiveClick;
            }
        }
        public ICommand YNegativeClick
        {
            get
            {
                return this._YNegativeClick;
            }
        }
        public ICommand ZPositiveClick
        {
            get
            {
                return this._ZPositiveClick;
            }
        }
        public ICommand ZNegativeClick
        {
            get
            {
                return this._ZNegativeClick;
            }
        }
        public ICommand ToolAPositiveClick
        {
            get
            {
                return this._ToolAPositiveClick;
            }
        }
        public ICommand ToolANegativeClick
        {
            get
            {
                return this._ToolANegativeClick;
            }
        }
        public ICommand ToolBPositiveClick
        {
            get
            {
                return this._ToolBPositiveClick;
            }
        }
        public ICommand ToolBNegativeClick
        {
            get
            {
                return this._ToolBNegativeClick;
            }
        }

        public ICommand RJogToClick
        {
            get
            {
                return this._RJogToClick;
            }
        }

        public ICommand XJogToClick
        {
            get
            {
                return this._XJogToClick;
            }
        }
        public ICommand YJogToClick
        {
            get
            {
                return this._YJogToClick;
            }
        }
        public ICommand ZJogToClick
        {
            get
            {
                return this._ZJogToClick;
            }
        }
        public ICommand AJogToClick
        {
            get
            {
                return this._AJogToClick;
            }
        }
        public ICommand BJogToClick
        {
            get
            {
                return this._BJogToClick;
            }
        }

        /// <summary>
        /// InitializeVisibilityBasedOnLinearRailType writes these visibility properties.
        /// </summary>
        public Visibility RGridVisibility
        {
            get
            {
                return this._RGridVisibility;
            }
            set
            {
                this._RGridVisibility = value;
                RaisedPropertyChanged("RGridVisibility");
            }
        }

        public Visibility XGridVisibility
        {
            get
            {
                return this._XGridVisibility;
            }
            set
            {
                this._XGridVisibility = value;
                RaisedPropertyChanged("XGridVisibility");
            }
        }
        public Visibility YGridVisibility
        {
            get
            {
                return this._YGridVisibility;
            }
            set
            {
                this._YGridVisibility = value;
                RaisedPropertyChanged("YGridVisibility");
            }
        }
        public Visibility ZGridVisibility
        {
            get
            {
                return this._ZGridVisibility;
            }
            set
            {
                this._ZGridVisibility = value;
                RaisedPropertyChanged("ZGridVisibility");
            }
        }

        public Visibility ToolAGridVisibility
        {
            get
            {
                return this._ToolAGridVisibility;
            }
            set
            {
                this._ToolAGridVisibility = value;
                RaisedPropertyChanged("ToolAGridVisibility");
            }
        }
        public Visibility ToolBGridVisibility
        {
            get
            {
                return this._ToolBGridVisibility;
            }
            set
            {
                this._ToolBGridVisibility = value;
                RaisedPropertyChanged("ToolBGridVisibility");
            }
        }

        /// <summary>
        /// InitializeVisibilityBasedOnLinearRailType writes these captions, using the selected
        /// units at the time of that call.
        /// </summary>
        public String RLabelText
        {
            get
            {
                return this._RLabelText;
            }
            set
            {
                this._RLabelText = value;
                RaisedPropertyChanged("RLabelText");
            }
        }
        public String XLabelText
        {
            get
            {
                return this._XLabelText;
            }
            set
            {
                this._XLabelText = value;
                RaisedPropertyChanged("XLabelText");
            }
        }
        public String YLabelText
        {
            get
            {
                return this._YLabelText;
            }
            set
            {
                this._YLabelText = value;
                RaisedPropertyChanged("YLabelText");
            }
        }
        public String ZLabelText
        {
            get
            {
                return this._ZLabelText;
            }
            set
            {
                this._ZLabelText = value;
                RaisedPropertyChanged("ZLabelText");
            }
        }
        public String ToolALabelText
        {
            get
            {
                return this._ToolALabelText;
            }
            set
            {
                this._ToolALabelText = value;
                RaisedPropertyChanged("ToolALabelText");
            }
        }
        public String ToolBLabelText
        {
            get
            {
                return this._ToolBLabelText;
            }
            set
            {
                this._ToolBLabelText = value;
                RaisedPropertyChanged("ToolBLabelText");
            }
        }

        /// <summary>
        /// Not backed by a field. It reads and writes the shared display setting, so a write
        /// changes that setting for every other reader, but the notice is raised only on this view
        /// model.
        /// </summary>
        public Brush RectangleStrokeBrush
        {
            get
            {
                return MeasureProSetting.DisplaySettings.RectangleBorderForSettingsWindowStrokeBrushColor;
            }
            set
            {
                MeasureProSetting.DisplaySettings.RectangleBorderForSettingsWindowStrokeBrushColor = value;
                RaisedPropertyChanged("RectangleStrokeBrush");
            }
        }
    }
}
