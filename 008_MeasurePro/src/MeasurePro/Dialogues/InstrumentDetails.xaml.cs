/*
 * Instrument dialog with two uses. The parameterless constructor fills a combo box with
 * InstrumentType names so the user can enter a new instrument, read back by
 * GetEnteredInstrumentDetails, while the other constructors fill text boxes to show an existing
 * instrument. OK and Cancel only set OkClicked and close, so the caller checks OkClicked before
 * reading the entries. Every constructor logs and swallows exceptions, which can leave the dialog
 * partly filled.
 */
using System;
using System.Linq;
using System.Windows;
using API.Globals;
using MeasurePro.Models.Instruments;
using ErrorHandle = MeasurePro.Utilities.ErrorHandle;

namespace MeasurePro.Dialogues;

/// <summary>
/// Interaction logic for InstrumentDetails.xaml
/// </summary>
public partial class InstrumentDetails {
    #region Properties

    /// <summary>
    /// True only after OK; closing any other way leaves it false.
    /// </summary>
    public bool OkClicked { get; set; }
    #endregion

    #region Construction

    /// <summary>
    /// Entry mode: the type combo box is filled from the enum.
    /// </summary>
    public InstrumentDetails() {
        try {
            InitializeComponent();
            OkClicked = false;
            PopulateInstrumentType();
        }
        catch (Exception e) {
            ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
            ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
        }
    }

    /// <summary>
    /// Display mode built from separate values; the type is shown by its enum name.
    /// </summary>
    public InstrumentDetails(string name, InstrumentType type, string devicePosition, string frame, string coord) {
        try {
            InitializeComponent();
            OkClicked = false;
            InstrumentNameTextBox.Text = name;
            InstrumentTypeTextBox.Text = type.ToString();
            InstrumentDPTextBox.Text = devicePosition;
            InstrumentActiveFrameTextBox.Text = frame;
            InstrumentActiveCoordTextBox.Text = coord;
        }
        catch (Exception e) {
            ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
            ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
        }
    }

    /// <summary>
    /// Display mode built from an Instrument; which fields are visible depends on whether it has an
    /// InstrumentType, only a SupportingInstrumentType, or neither.
    /// </summary>
    public InstrumentDetails(Instrument instrument) {
        try {
            InitializeComponent();
            OkClicked = false;
            InstrumentNameTextBox.Text = instrument.DisplayName;

            // A main instrument shows its type, the active checkbox and the full device position
            // list.
            if (instrument.InstrumentType != InstrumentType.None) {
                InstrumentTypeTextBox.Text = instrument.InstrumentType.ToString();
                InstrumentIsActiveCheckBox.Visibility = Visibility.Visible;
                InstrumentIsActiveCheckBox.IsChecked = instrument.IsActiveInstrument;

                var devPosList = instrument.DevicePositionNames.ToList();
                // Cleared first so that only this instrument's positions are listed.
                InstrumentDPListBox.Items.Clear();
                foreach (var i in devPosList) InstrumentDPListBox.Items.Add(i);
            }
            else {
                // A supporting instrument has no active state, device positions or frame in this
                // dialog, so those labels and boxes are collapsed.
                if (instrument.SupportingInstrumentType != API.Globals.SupportingInstrumentType.None) {
                    InstrumentTypeTextBox.Text = instrument.SupportingInstrumentType.ToString();
                    InstrumentIsActiveLabel.Visibility = Visibility.Collapsed;
                    InstrumentIsActiveCheckBox.Visibility = Visibility.Collapsed;
                    InstrumentDPListLabel.Visibility = Visibility.Collapsed;
                    InstrumentDPListBox.Visibility = Visibility.Collapsed;
                    InstrumentActiveFrameLabel.Visibility = Visibility.Collapsed;
                    InstrumentActiveFrameTextBox.Visibility = Visibility.Collapsed;
                    InstrumentDPLabel.Visibility = Visibility.Collapsed;
                    InstrumentDPTextBox.Visibility = Visibility.Collapsed;

                }
                else {
                    // Neither type is set, so no type text or active checkbox is shown.
                    InstrumentTypeTextBox.Visibility = Visibility.Collapsed;
                    InstrumentIsActiveCheckBox.Visibility = Visibility.Collapsed;
                }
            }

            // These lines run in all three cases and fill even collapsed boxes; if CoordinateFrame
            // is null, the exception is caught and logged after the earlier fields are already
            // set.
            InstrumentDPTextBox.Text = instrument.ActiveDevicePositionName;
            InstrumentActiveFrameTextBox.Text = instrument.AlignmentFrameName;
            InstrumentActiveCoordTextBox.Text = instrument.CoordinateFrame.DisplayName;
        }
        catch (Exception e) {
            ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
            ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
        }
    }

    private void PopulateInstrumentType() {
        try {
            // Names come in declaration order, so each combo box index matches the enum member at
            // that position.
            string[] names = Enum.GetNames(typeof(InstrumentType));
            InstrumentTypeComboBox.ItemsSource = names;
        }
        catch (Exception e) {
            ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
            ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
        }
    }
    #endregion

    #region Event Handlers

    private void OkButton_Click(object sender, RoutedEventArgs e) {
        try {
            OkClicked = true;
            Close();
        }
        catch (Exception exception) {
            ErrorHandle.LogError.logger.Error("Exception Message: " + exception.Message);
            ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
        }
    }

    private void CancelButton_Click(object sender, RoutedEventArgs e) {
        try {
            OkClicked = false;
            Close();
        }
        catch (Exception exception) {
            ErrorHandle.LogError.logger.Error("Exception Message: " + exception.Message);
            ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
        }
    }
    #endregion
    #region Public Api

    public int GetEnteredInstrumentDetails(ref string name, ref InstrumentType type) {
        var result = -1;
        try {
            // SelectedIndex -1 means no selection and 0 is the first enum name; both, like an
            // empty name, are rejected with -1, and the ref arguments are left unchanged.
            if (string.IsNullOrEmpty(InstrumentNameTextBox.Text) || InstrumentTypeComboBox.SelectedIndex <= 0)
                return -1;
            name = InstrumentNameTextBox.Text;
            // The cast uses the index as the underlying value, which gives the name shown at that
            // position only when the enum values run 0, 1, 2 in declaration order; for example,
            // index 2 becomes (InstrumentType)2.
            type = (InstrumentType)InstrumentTypeComboBox.SelectedIndex;
            return 0;
        }
        catch (Exception e) {
            ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
            ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
        }

        // Reached only after an exception, so it returns -1.
        return result;
    }
    #endregion
}
