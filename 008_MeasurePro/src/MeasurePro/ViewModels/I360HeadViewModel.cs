/*
 * Backs a settings dialog for the I360Head device. It edits the device's serial-port settings
 * (port, baud rate, parity) and offers buttons that drive the head to an angle. On construction it
 * loads the stored settings for SerialCommPortDeviceType.I360Head from
 * MeasureProSetting.SerialCommPortettingsDict, or registers a new entry, then fills the port and
 * parity lists and builds the jog commands. The port, baud and parity setters write straight into
 * SerialCommSettings, so that object must be assigned before they run. OkClick applies the
 * settings to the device, stores them in the shared dictionary and writes the config file, while
 * CancelClick takes them back from that dictionary.
 */
using System;
using System.Collections.ObjectModel;
using System.IO.Ports;
using Parity = System.IO.Ports.Parity;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using API.Globals;
using MeasurePro.DialoguesModels;
using MeasurePro.Models;
using MeasurePro.Properties;
using MeasurePro.ResourceConverters;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;

namespace MeasurePro.ViewModels
{
    public class I360HeadViewModel : WithNotification
    {
        #region Fields
        private ObservableCollection<string> _SerialCommPortTypes;
        private string _SerialCommPortTypeSelectedValue;

        private int _BaudRateText;

        private ObservableCollection<string> _SerialCommPortParityTypes;
        private int _SerialCommPortParityTypeSelectedIndex;

        private double _StepValueText;
        private bool _JogToChecked;

        private double _RTDataPosition;

        private double _PositionJogToValue;

        private DelegateCommand _PositionPositiveClick;
        private DelegateCommand _PositionNegativeClick;
        private DelegateCommand _PositionJogToClick;

        private string _PositionLabelContent;

        private string _JogToNegative90ButtonContent;
        private DelegateCommand _JogToNegative90Click;
        private string _JogToZeroButtonContent;
        private DelegateCommand _JogToZeroClick;
        private string _JogToPositive90ButtonContent;
        private DelegateCommand _JogToPositive90Click;

        #endregion

        #region Properties

        /// <summary>
        /// Device being configured and moved. The command handlers dereference it, so a null here
        /// shows up only as a logged exception when a button is used.
        /// </summary>
        private I360Head I360Head { get; set; }
        public SerialCommSettings SerialCommSettings { get; private set; }

        /// <summary>
        /// Any exception during setup is logged and swallowed, so the view model can come back
        /// partly initialised, for example with null lists or commands.
        /// </summary>
        public I360HeadViewModel(I360Head i360Head)
        {
            try
            {
                I360Head = i360Head;
                SerialCommSettings = new SerialCommSettings();
                InitialGUIUpdates();
            }
            catch (Exception err)
            {
                LogError.logger.Error("Exception Message: " + err.Message);
                LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
        }

        private void InitialGUIUpdates()
        {
            try
            {
                // Starts from a fresh settings object tagged with the I360Head device type. It
                // goes into the shared dictionary only when no entry exists yet.
                SerialCommSettings = new SerialCommSettings();

                SerialCommSettings.SerialCommPortDeviceType = SerialCommPortDeviceType.I360Head;
                if (MeasureProSetting.SerialCommPortettingsDict.ContainsKey(SerialCommPortDeviceType.I360Head))
                {
                    // An entry already exists, so the dialog works on a SerialCommSettings built
                    // from the stored one. OkClick later puts this object back into the
                    // dictionary.
                    SerialCommSettings = new SerialCommSettings(MeasureProSetting.SerialCommPortettingsDict[SerialCommPortDeviceType.I360Head]);
                }
                else
                {
                    // With no stored entry, this instance is registered so that CancelClick and
                    // later dialogs find an entry for the device type.
                    MeasureProSetting.SerialCommPortettingsDict.Add(SerialCommPortDeviceType.I360Head, SerialCommSettings);
                }

                SerialCommPortTypes = new ObservableCollection<string>();
                SerialCommPortParityTypes = new ObservableCollection<string>();

                // The port list is a snapshot of the ports present now. It is empty when the
                // machine has none, and ports attached later appear only in a newly built view
                // model.
                foreach (string portName in SerialPort.GetPortNames())
                {
                    SerialCommPortTypes.Add(portName);
                }

                // Enum.GetNames returns names in value order (None, Odd, Even, Mark, Space are 0
                // to 4), so a list index equals the Parity value. The selected-index cast below
                // relies on this.
                foreach (string parityType in Enum.GetNames(typeof(Parity)))
                {
                    SerialCommPortParityTypes.Add(parityType);
                }

                // This goes through the setter, so SerialCommSettings.BaudRate becomes 115200 here
                // and replaces any baud rate loaded from the stored entry.
                BaudRateText = 115200;

                // Selects the stored port name even if it is not among the listed ports. The
                // setter writes it back into SerialCommSettings unchanged.
                SerialCommPortTypeSelectedValue = SerialCommSettings.CommPortName;

                SerialCommPortParityTypeSelectedIndex = (int)SerialCommSettings.Parity;

                InitializeRTDataBindings();
            }
            catch (Exception err)
            {
                LogError.logger.Error("Exception Message: " + err.Message);
                LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
        }

        /// <summary>
        /// Creates the position and preset commands and resets the step, the jog-to value and the
        /// labels. Because it is public it can run again, which rebuilds the labels and also resets
        /// StepValueText and PositionJogToValue.
        /// </summary>
        public void InitializeRTDataBindings()
        {
            try
            {
                //Position
                _PositionPositiveClick = new DelegateCommand(PositionPositiveClickFunc);
                _PositionNegativeClick = new DelegateCommand(PositionNegativeClickFunc);
                _PositionJogToClick = new DelegateCommand(PositionJogToClickFunc);

                // The default step of 10 is added to or subtracted from PositionJogToValue by the
                // step commands.
                StepValueText = 10;
                JogToChecked = false;
                RTDataPosition = 0;

                PositionJogToValue = 0;

                PositionLabelContent = Resources.Position;

                // The labels are formatted once by UnitsConverter with format F1 (one decimal).
                // The text does not change afterwards unless this method runs again.
                JogToNegative90ButtonContent = Resources.JogTo + " " + UnitsConverter.ConvertToSelectedAngleUnitAndToString(-90.0, "F1");
                JogToZeroButtonContent = Resources.Jog + " " + UnitsConverter.ConvertToSelectedAngleUnitAndToString(0.0, "F1");
                JogToPositive90ButtonContent = Resources.JogTo + " " + UnitsConverter.ConvertToSelectedAngleUnitAndToString(90.0, "F1");

                _JogToNegative90Click = new DelegateCommand(JogToNegative90ClickFunc);
                _JogToZeroClick = new DelegateCommand(JogToZeroClickFunc);
                _JogToPositive90Click = new DelegateCommand(JogToPositive90ClickFunc);


            }
            catch (Exception err)
            {
                LogError.logger.Error("Exception Message: " + err.Message);
                LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
        }

        /// <summary>
        /// Moves to PositionJogToValue plus the step, not to the current position plus the step.
        /// PositionJogToValue itself is left unchanged, so repeated clicks send the same target:
        /// jog-to 20 with step 10 gives GoTo(30). Nothing happens while the device is disconnected.
        /// </summary>
        private void PositionPositiveClickFunc()
        {
            try
            {
                if (I360Head.IsDeviceConnected)
                {
                    // The sum is not clamped the way PositionJogToValue is: jog-to 175 with step
                    // 10 sends 185.
                    I360Head.GoTo(PositionJogToValue + StepValueText);
                }
            }
            catch (Exception err)
            {
                LogError.logger.Error("Exception Message: " + err.Message);
                LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
        }

        private void PositionNegativeClickFunc()
        {
            try
            {
                if (I360Head.IsDeviceConnected)
                {
                    // This mirrors the positive step: jog-to 20 with step 10 gives GoTo(10). A
                    // negative StepValueText moves the other way.
                    I360Head.GoTo(PositionJogToValue - StepValueText);
                }
            }
            catch (Exception err)
            {
                LogError.logger.Error("Exception Message: " + err.Message);
                LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
        }

        private void PositionJogToClickFunc()
        {
            try
            {
                if (I360Head.IsDeviceConnected)
                {
                    // Sends the jog-to value itself, which its setter keeps strictly between -180
                    // and 180.
                    I360Head.GoTo(PositionJogToValue);
                }
            }
            catch (Exception err)
            {
                LogError.logger.Error("Exception Message: " + err.Message);
                LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
        }

        /// <summary>
        /// Unlike the step commands, the preset commands call GoTo without checking
        /// IsDeviceConnected. What GoTo does then decides the outcome, and any exception is only
        /// logged.
        /// </summary>
        private void JogToNegative90ClickFunc()
        {
            try
            {
                I360Head.GoTo(-90);
            }
            catch (Exception err)
            {
                LogError.logger.Error("Exception Message: " + err.Message);
                LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
        }

        private void JogToZeroClickFunc()
        {
            try
            {
                I360Head.GoTo(0);
            }
            catch (Exception err)
            {
                LogError.logger.Error("Exception Message: " + err.Message);
                LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
        }

        private void JogToPositive90ClickFunc()
        {
            try
            {
                I360Head.GoTo(90);
            }
            catch (Exception err)
            {
                LogError.logger.Error("Exception Message: " + err.Message);
                LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
        }

        /// <summary>
        /// Device first, then the shared dictionary entry for the device type (replaced or added),
        /// then the config file, then a log line. Returns true in every case, including when a step
        /// threw and was logged.
        /// </summary>
        public bool OkClick()
        {
            try
            {
                I360Head.UpdateSerialCommPortSettings(SerialCommSettings);

                if (MeasureProSetting.SerialCommPortettingsDict.ContainsKey(SerialCommSettings.SerialCommPortDeviceType))
                {
                    MeasureProSetting.SerialCommPortettingsDict[SerialCommSettings.SerialCommPortDeviceType] = SerialCommSettings;
                }
                else
                {
                    MeasureProSetting.SerialCommPortettingsDict.Add(SerialCommSettings.SerialCommPortDeviceType, SerialCommSettings);
                }

                // This runs after the dictionary update so the file holds the new entry. If
                // UpdateSerialCommPortSettings throws, neither the dictionary nor the file
                // changes.
                MeasureProSetting.WriteConfigFileNewVersion();

                LogError.logger.Info("Settings: " + SerialCommSettings.ToString());
            }
            catch (Exception err)
            {
                LogError.logger.Error("Exception Message: " + err.Message);
                LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }

            return true;
        }

        /// <summary>
        /// Replaces SerialCommSettings with the object stored for the device type, and keeps the
        /// current one when no entry exists. The bound port, baud and parity fields are not
        /// refreshed here.
        /// </summary>
        public void CancelClick()
        {
            try
            {
                if (MeasureProSetting.SerialCommPortettingsDict.ContainsKey(SerialCommSettings.SerialCommPortDeviceType))
                {
                    SerialCommSettings = MeasureProSetting.SerialCommPortettingsDict[SerialCommSettings.SerialCommPortDeviceType];
                }
            }
            catch (Exception err)
            {
                LogError.logger.Error("Exception Message: " + err.Message);
                LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
        }

        public ObservableCollection<string> SerialCommPortTypes
        {
            get
            {
                return _SerialCommPortTypes;
            }
            set
            {
                _SerialCommPortTypes = value;
                RaisedPropertyChanged("SerialCommPortTypes");
            }
        }

        public string SerialCommPortTypeSelectedValue
        {
            get
            {
                return _SerialCommPortTypeSelectedValue;
            }
            // These are write-through setters: each change from the view also updates
            // SerialCommSettings, so OkClick can save that object directly.
            set
            {
                _SerialCommPortTypeSelectedValue = value;
                SerialCommSettings.CommPortName = value;
                RaisedPropertyChanged("SerialCommPortTypeSelectedValue");
            }
        }

        public int BaudRateText
        {
            get
            {
                return _BaudRateText;
            }
            set
            {
                _BaudRateText = value;
                SerialCommSettings.BaudRate = value;
                RaisedPropertyChanged("BaudRateText");
            }
        }

        public ObservableCollection<string> SerialCommPortParityTypes
        {
            get
            {
                return _SerialCommPortParityTypes;
            }
            set
            {
                _SerialCommPortParityTypes = value;
                RaisedPropertyChanged("SerialCommPortParityTypes");
            }
        }

        public int SerialCommPortParityTypeSelectedIndex
        {
            get
            {
                return _SerialCommPortParityTypeSelectedIndex;
            }
            set
            {
                _SerialCommPortParityTypeSelectedIndex = value;
                // Casts the index straight to Parity. Indexes match enum values because the list
                // was built from Enum.GetNames in value order.
                SerialCommSettings.Parity = (Parity)value;
                RaisedPropertyChanged("SerialCommPortParityTypeSelectedIndex");
            }
        }

        /// <summary>
        /// There is no validation. A step of zero makes the step commands resend the jog-to value,
        /// and a negative step swaps their directions.
        /// </summary>
        public double StepValueText
        {
            get
            {
                return _StepValueText;
            }
            set
            {
                _StepValueText = value;

                RaisedPropertyChanged("StepValueText");
            }
        }

        public bool JogToChecked
        {
            get
            {
                return _JogToChecked;
            }

            set
            {
                _JogToChecked = value;
                RaisedPropertyChanged("JogToChecked");
            }
        }

        public double RTDataPosition
        {
            get
            {
                return _RTDataPosition;
            }

            set
            {
                _RTDataPosition = value;
                RaisedPropertyChanged("RTDataPosition");
            }
        }

        public double PositionJogToValue
        {
            get
            {
                return _PositionJogToValue;
            }

            // Keeps the angle strictly inside -180..180. Values at or past a limit become -179 or
            // 179, so 200 becomes 179 and -180 becomes -179. NaN fails every comparison, so it is
            // ignored and no notification is raised.
            set
            {
                if (value > -180 && value < 180)
                {
                    _PositionJogToValue = value;
                    RaisedPropertyChanged("PositionJogToValue");
                }
                else
                {
                    if ( value <= -180)
                    {
                        _PositionJogToValue = -179;
                        RaisedPropertyChanged("PositionJogToValue");
                    }
                    else if (value >= 180)
                    {
                        _PositionJogToValue = 179;
                        RaisedPropertyChanged("PositionJogToValue");
                    }
                }
                
            }
        }

        public ICommand PositionPositiveClick
        {
            get
            {
                return _PositionPositiveClick;
            }
        }

        public ICommand PositionNegativeClick
        {
            get
            {
                return _PositionNegativeClick;
            }
        }

        public ICommand PositionJogToClick
        {
            get
            {
                return _PositionJogToClick;
            }
        }

        public string PositionLabelContent
        {
            get
            {
                return _PositionLabelContent;
            }
            set
            {
                _PositionLabelContent = value;
                RaisedPropertyChanged("PositionLabelContent");
            }
        }

        public string JogToNegative90ButtonContent
        {
            get
            {
                return _JogToNegative90ButtonContent;
            }
            set
            {
                _JogToNegative90ButtonContent = value;
                RaisedPropertyChanged("JogToNegative90ButtonContent");
            }
        }

        public ICommand JogToNegative90Click
        {
            get
            {
                return _JogToNegative90Click;
            }
        }

        public string JogToZeroButtonContent
        {
            get
            {
                return _JogToZeroButtonContent;
            }
            set
            {
                _JogToZeroButtonContent = value;
                RaisedPropertyChanged("JogToZeroButtonContent");
            }
        }

        public ICommand JogToZeroClick
        {
            get
            {
                return _JogToZeroClick;
            }
        }

        public string JogToPositive90ButtonContent
        {
            get
            {
                return _JogToPositive90ButtonContent;
            }
            set
            {
                _JogToPositive90ButtonContent = value;
                RaisedPropertyChanged("JogToPositive90ButtonContent");
            }
        }

        public ICommand JogToPositive90Click
        {
            get
            {
                return _JogToPositive90Click;
            }
        }

        /// <summary>
        /// Reads and writes the global display setting, so a change here reaches every other user
        /// of it, while the notification is raised only for this view model.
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

        #endregion
    }
}
