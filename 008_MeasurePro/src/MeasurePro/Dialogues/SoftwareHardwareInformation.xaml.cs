/*
 * Builds an information dialog that shows the application's version text on one tab and, on
 * another, a stack of device panels that the caller adds at run time. The constructor fills the
 * fixed version boxes and sets the SDK version defaults. The caller then calls one Populate method
 * per device. Each builds a GroupBox holding a two-column grid of label and read-only text box
 * pairs, then appends it and a GridSplitter to DeviceInfoTabGrid. A shared row counter places each
 * new panel below the previous one, and two SDK version properties carry a known version forward
 * to later panels of the same device kind. Every method with a body catches and logs its own
 * exceptions instead of passing them to the caller.
 */
using System;
using System.Reflection;
using API.Globals;
using MeasurePro.Utilities.ErrorHandle;
using System.Windows;
using MeasurePro.Properties;
using System.Windows.Controls;
using System.Diagnostics;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for SoftwareHardwareInformation.xaml
    /// </summary>
    public partial class SoftwareHardwareInformation : Window
    {
        /// <summary>
        /// Last SDK version accepted by PopulateLaserRadarInfo. It starts as string.Empty, the
        /// constructor sets it to DialogueNA, and each call whose info has a usable version
        /// overwrites it. A later call whose info lacks a version shows this remembered value
        /// instead. For example, a first call with "3.0" and a second with "NA" both display "3.0".
        /// </summary>
        public string LDSDKVer { get; set; } = string.Empty;
        /// <summary>
        /// Same remembering rule as LDSDKVer, but read and written only by
        /// PopulateLaserTrackerInfo. Laser radar and laser tracker panels therefore keep separate
        /// remembered SDK versions and never show each other's.
        /// </summary>
        public string LTSDKVer { get; set; } = string.Empty;

        /// <summary>
        ///     Row counter used to keep track of where to add rows when populating
        ///     the data in the device information
        /// </summary>
        private int RowsAddedInDeviceInformetion;

        /// <summary>
        ///     SoftwareHardwareInformation : This Constructor used to Create Instance for SoftwareHardwareInformation Class
        /// </summary>
        public SoftwareHardwareInformation()
        {
            // If InitializeComponent or a later step throws, the remaining steps are skipped. The
            // window still exists, but Topmost stays false and both SDK version properties keep
            // their string.Empty initial values instead of DialogueNA.
            try
            {
                // Must run first: it creates the named controls used below and DeviceInfoTabGrid,
                // which every Populate method appends to, so Populate calls only work on a
                // constructed dialog.
                InitializeComponent();
                // Configure this dialog accordingly. 
                textBox_mp_rel_ver.Text = "MeasurePro v" + Assembly.GetExecutingAssembly().GetName().Version.ToString();
                textBox_mp_ver.Text = API.Globals.Constants.MeasureProVersion;
                // Topmost keeps the dialog above all non-topmost windows, including the main
                // window, while it is open.
                Topmost = true;
                // The defaults are set here, before any Populate call, so that a device whose info
                // carries no usable SDK version still shows the not-available text rather than an
                // empty box.
                LDSDKVer = Properties.Resources.DialogueNA;
                LTSDKVer = Properties.Resources.DialogueNA;
            }
            catch (Exception ex)
            {
                // Each failure is written as two separate Error entries, message first and then
                // stack trace. Nothing is rethrown, so the caller cannot tell that construction
                // stopped partway.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        #region BUTTON CLICK EVENTS

        /// <summary>
        ///     Buttonok_Click : This event handler called when Ok Button click event occurs
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Buttonok_Click(object sender, RoutedEventArgs e)
        {
            // Close errors are logged the same way as in the constructor. The dialog may then stay
            // open with no message shown to the user.
            try
            {
                // No DialogResult is set before closing. If the dialog was opened with ShowDialog,
                // that call therefore returns false.
                Close();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        #endregion

        #region POPULATE DATA FOR DEVICES

        /// <summary>
        ///     PopulateLaserRadarInfo : Populate SDK version and LaserRadar devices related information
        /// </summary>
        /// <param name="displayName"></param>
        /// <param name="laserRadarSwHwInfo"></param>
        /// <param name="isDeviceConnected"></param>
        public void PopulateLaserRadarInfo(string displayName, LaserRadarSwHwInfo laserRadarSwHwInfo,
            bool isDeviceConnected = false)
        {
            // Adds one laser radar panel with five rows: SDK version, serial number, firmware,
            // camera firmware and digitizer firmware. A null info object throws at its first
            // member access. That exception is caught and logged after the row counter has already
            // advanced by one, and nothing is added to DeviceInfoTabGrid.
            try
            {
                //** GroupBox to hold entries
                var deviceInformationGroupBox = new GroupBox
                {
                    Header = displayName
                };
                // Post-increment: the panel takes the current counter value, and the counter moves
                // on. The splitter below takes the next value. Trace on an empty dialog: the first
                // call puts its panel in row 0 and splitter in row 1, leaving the counter at 2.
                // The next call uses rows 2 and 3.
                Grid.SetRow(deviceInformationGroupBox, RowsAddedInDeviceInformetion++);
                deviceInformationGroupBox.HorizontalAlignment = HorizontalAlignment.Stretch;
                deviceInformationGroupBox.VerticalAlignment = VerticalAlignment.Stretch;

                var gridDeviceInformation = new Grid();
                // Five Auto rows, one per field, matching the Grid.SetRow values 0 to 4 used
                // below. A new field needs another RowDefinition here. Without it, WPF places an
                // out-of-range row index in the last row, and the field overlaps the digitizer
                // entry.
                gridDeviceInformation.RowDefinitions.Add(new RowDefinition {Height = GridLength.Auto});
                gridDeviceInformation.RowDefinitions.Add(new RowDefinition {Height = GridLength.Auto});
                gridDeviceInformation.RowDefinitions.Add(new RowDefinition {Height = GridLength.Auto});
                gridDeviceInformation.RowDefinitions.Add(new RowDefinition {Height = GridLength.Auto});
                gridDeviceInformation.RowDefinitions.Add(new RowDefinition {Height = GridLength.Auto});
                // Fixed 200-unit label column. The star column is the only star column, so it
                // takes all remaining width, and its factor of 299 has no effect on its share.
                gridDeviceInformation.ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(200)});
                gridDeviceInformation.ColumnDefinitions.Add(new ColumnDefinition
                    {Width = new GridLength(299, GridUnitType.Star)});

                // Each field is a Label in column 0 and a TextBox in column 1 of the same row. The
                // pairs below repeat this layout with row indexes 1 to 4.
                var labelSDKVersion = new Label();
                Grid.SetRow(labelSDKVersion, 0);
                Grid.SetColumn(labelSDKVersion, 0);
                labelSDKVersion.Content = Properties.Resources.DialogueLADARSDKVersion;
                labelSDKVersion.HorizontalAlignment = HorizontalAlignment.Stretch;
                labelSDKVersion.VerticalAlignment = VerticalAlignment.Stretch;
                // Five units of margin on every side. The same value is used for all labels and
                // value boxes so the rows line up.
                labelSDKVersion.Margin = new Thickness(5);
                gridDeviceInformation.Children.Add(labelSDKVersion);

                var textBoxSDKVersion = new TextBox();
                // The box starts with the remembered LDSDKVer value. Only a usable version from
                // this call replaces it.
                textBoxSDKVersion.Text = LDSDKVer;
                // Null, empty and the exact, case-sensitive string "NA" all count as no version. A
                // value such as "na" would be accepted, displayed and stored.
                if (!string.IsNullOrEmpty(laserRadarSwHwInfo.SDKVersion) && laserRadarSwHwInfo.SDKVersion != "NA")
                {
                    // The chained assignment updates both the box and LDSDKVer, so later laser
                    // radar panels whose info lacks a version inherit this one.
                    textBoxSDKVersion.Text = LDSDKVer = laserRadarSwHwInfo.SDKVersion;
                }

                Grid.SetRow(textBoxSDKVersion, 0);
                Grid.SetColumn(textBoxSDKVersion, 1);
                textBoxSDKVersion.HorizontalAlignment = HorizontalAlignment.Stretch;
                textBoxSDKVersion.VerticalAlignment = VerticalAlignment.Stretch;
                textBoxSDKVersion.Margin = new Thickness(5);
                // Wrapping, together with the Auto row height, lets a long value grow its row
                // downward instead of being cut off at the column edge.
                textBoxSDKVersion.TextWrapping = TextWrapping.Wrap;
                // ReadOnly stops edits. Setting IsEnabled to false also stops focus, so the user
                // cannot select or copy the text and the box is drawn greyed. Every value box in
                // this dialog gets both settings.
                textBoxSDKVersion.IsReadOnly = true;
                textBoxSDKVersion.IsEnabled = false;
                gridDeviceInformation.Children.Add(textBoxSDKVersion);

                //** Label and TextBoxes for Serial Number
                var labelSerialNumber = new Label();
                // Serial number pair in row 1, directly under the SDK version.
                Grid.SetRow(labelSerialNumber, 1);
                Grid.SetColumn(labelSerialNumber, 0);
                labelSerialNumber.Content = Properties.Resources.DialogueSerialNumber;
                labelSerialNumber.HorizontalAlignment = HorizontalAlignment.Stretch;
                labelSerialNumber.VerticalAlignment = VerticalAlignment.Stretch;
                labelSerialNumber.Margin = new Thickness(5);
                gridDeviceInformation.Children.Add(labelSerialNumber);

                var textBoxSerialNumber = new TextBox();
                if (!string.IsNullOrEmpty(laserRadarSwHwInfo.SDKVersion))
                {
                    textBoxSerialNumber.Text = laserRadarSwHwInfo.SerialNumber;
                }
                else
                {
                    textBoxSerialNumber.Text = Properties.Resources.DialogueNA;
                }

                Grid.SetRow(textBoxSerialNumber, 1);
                Grid.SetColumn(textBoxSerialNumber, 1);
                textBoxSerialNumber.HorizontalAlignment = HorizontalAlignment.Stretch;
                textBoxSerialNumber.VerticalAlignment = VerticalAlignment.Stretch;
                textBoxSerialNumber.Margin = new Thickness(5);
                textBoxSerialNumber.TextWrapping = TextWrapping.Wrap;
                textBoxSerialNumber.IsReadOnly = true;
                textBoxSerialNumber.IsEnabled = false;
                gridDeviceInformation.Children.Add(textBoxSerialNumber);

                //** Label and TextBoxes for Firmware Version                
                var labelFirmwareVersion = new Label();
                // Firmware version pair in row 2.
                Grid.SetRow(labelFirmwareVersion, 2);
                Grid.SetColumn(labelFirmwareVersion, 0);
                labelFirmwareVersion.Content = Properties.Resources.DialogueFirmwareVersion;
                labelFirmwareVersion.HorizontalAlignment = HorizontalAlignment.Stretch;
                labelFirmwareVersion.VerticalAlignment = VerticalAlignment.Stretch;
                labelFirmwareVersion.Margin = new Thickness(5);
                gridDeviceInformation.Children.Add(labelFirmwareVersion);

                var textBoxFirmwareVersion = new TextBox();
                if (!string.IsNullOrEmpty(laserRadarSwHwInfo.SDKVersion))
                {
                    textBoxFirmwareVersion.Text = laserRadarSwHwInfo.FirmwareVersion;
                }
                else
                {
                    textBoxFirmwareVersion.Text = Properties.Resources.DialogueNA;
                }

                Grid.SetRow(textBoxFirmwareVersion, 2);
                Grid.SetColumn(textBoxFirmwareVersion, 1);
                textBoxFirmwareVersion.HorizontalAlignment = HorizontalAlignment.Stretch;
                textBoxFirmwareVersion.VerticalAlignment = VerticalAlignment.Stretch;
                textBoxFirmwareVersion.Margin = new Thickness(5);
                textBoxFirmwareVersion.TextWrapping = TextWrapping.Wrap;
                textBoxFirmwareVersion.IsReadOnly = true;
                textBoxFirmwareVersion.IsEnabled = false;
                gridDeviceInformation.Children.Add(textBoxFirmwareVersion);

                //** Label and TextBoxes for Camera Firmware Version
                var labelCameraFirmwareVersion = new Label();
                // Camera firmware pair in row 3.
                Grid.SetRow(labelCameraFirmwareVersion, 3);
                Grid.SetColumn(labelCameraFirmwareVersion, 0);
                labelCameraFirmwareVersion.Content = Properties.Resources.DialogueCameraFirmwareVersion;
                labelCameraFirmwareVersion.HorizontalAlignment = HorizontalAlignment.Stretch;
                labelCameraFirmwareVersion.VerticalAlignment = VerticalAlignment.Stretch;
                labelCameraFirmwareVersion.Margin = new Thickness(5);
                gridDeviceInformation.Children.Add(labelCameraFirmwareVersion);

                var textBoxCameraFirmwareVersion = new TextBox();
                if (!string.IsNullOrEmpty(laserRadarSwHwInfo.SDKVersion))
                {
                    textBoxCameraFirmwareVersion.Text = laserRadarSwHwInfo.CameraFirmwareVersion;
                }
                else
                {
                    textBoxCameraFirmwareVersion.Text = Properties.Resources.DialogueNA;
                }

                Grid.SetRow(textBoxCameraFirmwareVersion, 3);
                Grid.SetColumn(textBoxCameraFirmwareVersion, 1);
                textBoxCameraFirmwareVersion.HorizontalAlignment = HorizontalAlignment.Stretch;
                textBoxCameraFirmwareVersion.VerticalAlignment = VerticalAlignment.Stretch;
                textBoxCameraFirmwareVersion.Margin = new Thickness(5);
                textBoxCameraFirmwareVersion.TextWrapping = TextWrapping.Wrap;
                textBoxCameraFirmwareVersion.IsReadOnly = true;
                textBoxCameraFirmwareVersion.IsEnabled = false;
                gridDeviceInformation.Children.Add(textBoxCameraFirmwareVersion);

                //** Label and TextBoxes for Digitizer Firmware Version
                var labelDigitizerFirmwareVersion = new Label();
                // Digitizer firmware pair in row 4, the last of the five rows defined above.
                Grid.SetRow(labelDigitizerFirmwareVersion, 4);
                Grid.SetColumn(labelDigitizerFirmwareVersion, 0);
                labelDigitizerFirmwareVersion.Content = Properties.Resources.DialogueDigitzerFirmwareVersion;
                labelDigitizerFirmwareVersion.HorizontalAlignment = HorizontalAlignment.Stretch;
                labelDigitizerFirmwareVersion.VerticalAlignment = VerticalAlignment.Stretch;
                labelDigitizerFirmwareVersion.Margin = new Thickness(5);
                gridDeviceInformation.Children.Add(labelDigitizerFirmwareVersion);

                var textBoxDigitizerFirmwareVersion = new TextBox();
                if (!string.IsNullOrEmpty(laserRadarSwHwInfo.SDKVersion))
                {
                    textBoxDigitizerFirmwareVersion.Text = laserRadarSwHwInfo.DigitizerFirmwareVersion;
                }
                else
                {
                    textBoxDigitizerFirmwareVersion.Text = Properties.Resources.DialogueNA;
                }

                Grid.SetRow(textBoxDigitizerFirmwareVersion, 4);
                Grid.SetColumn(textBoxDigitizerFirmwareVersion, 1);
                textBoxDigitizerFirmwareVersion.HorizontalAlignment = HorizontalAlignment.Stretch;
                textBoxDigitizerFirmwareVersion.VerticalAlignment = VerticalAlignment.Stretch;
                textBoxDigitizerFirmwareVersion.Margin = new Thickness(5);
                textBoxDigitizerFirmwareVersion.TextWrapping = TextWrapping.Wrap;
                textBoxDigitizerFirmwareVersion.IsReadOnly = true;
                textBoxDigitizerFirmwareVersion.IsEnabled = false;
                gridDeviceInformation.Children.Add(textBoxDigitizerFirmwareVersion);

                // The panel reaches the dialog only through the two lines that follow. An
                // exception anywhere before this point leaves the device tab unchanged.
                deviceInformationGroupBox.Content = gridDeviceInformation;
                // One Auto RowDefinition is added per child. A successful call adds two rows and
                // also advances the counter by two, so the counter and the row count grow in step.
                DeviceInfoTabGrid.RowDefinitions.Add(new RowDefinition {Height = GridLength.Auto});
                DeviceInfoTabGrid.Children.Add(deviceInformationGroupBox);

                // The explicit Width of 10 overrides the Stretch alignment, so the splitter is a
                // 10-unit strip at the top of its own row.
                var gridSpliterGroupBox1 = new GridSplitter
                {
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Top,
                    Width = 10
                };
                // Second increment of the call: the splitter takes the row just after the panel.
                // The next Populate call starts from the value left here.
                Grid.SetRow(gridSpliterGroupBox1, RowsAddedInDeviceInformetion++);
                // Dragging this splitter resizes the DeviceInfoTabGrid rows around it rather than
                // columns.
                gridSpliterGroupBox1.ResizeDirection = GridResizeDirection.Rows;

                DeviceInfoTabGrid.RowDefinitions.Add(new RowDefinition {Height = GridLength.Auto});
                DeviceInfoTabGrid.Children.Add(gridSpliterGroupBox1);

                // Logged only on success, after the panel and splitter are added. The text comes
                // from the info object's ToString.
                LogError.logger.Info("LaserRadarSwHwInfo Displayed: " + laserRadarSwHwInfo.ToString());
            }
            catch (Exception ex)
            {
                // On failure the method returns normally, so the caller cannot tell whether the
                // panel was added.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        ///     PopulateRadianInfo : Radian devices add no entries to the device information
        /// </summary>
        /// <param name="laserTrackerSwHwInfo"></param>
        public void PopulateRadianInfo(LaserTrackerSwHwInfo laserTrackerSwHwInfo)
        {
        }

        /// <summary>
        ///     PopulateLaserTrackerInfo : This method used to Initialize Laser Tracker Serial number and
        ///     Firmware details based on the LaserTrackerSwHwInfo
        /// </summary>
        /// <param name="displayName"></param>
        /// <param name="laserTrackerSwHwInfo"></param>
        /// <param name="isDeviceConnected"></param>
        public void PopulateLaserTrackerInfo(string displayName, LaserTrackerSwHwInfo laserTrackerSwHwInfo,
            bool isDeviceConnected = false)
        {
            // Adds one laser tracker panel with seven rows: SDK version, serial number, model,
            // firmware, camera firmware, accessory serial number and accessory type. It uses the
            // same row counter and splitter scheme as PopulateLaserRadarInfo, so panels of all
            // device kinds stack in call order.
            try
            {
                var deviceInformationGroupBox = new GroupBox
                {
                    Header = displayName
                };
                // Takes the next free row of DeviceInfoTabGrid. The counter advances again for the
                // splitter near the end of this method.
                Grid.SetRow(deviceInformationGroupBox, RowsAddedInDeviceInformetion++);
                deviceInformationGroupBox.HorizontalAlignment = HorizontalAlignment.Stretch;
                deviceInformationGroupBox.VerticalAlignment = VerticalAlignment.Stretch;

                var gridDeviceInformation = new Grid();
                // Seven Auto rows, matching the Grid.SetRow values 0 to 6 used by the pairs below.
                gridDeviceInformation.RowDefinitions.Add(new RowDefinition {Height = GridLength.Auto});
                gridDeviceInformation.RowDefinitions.Add(new RowDefinition {Height = GridLength.Auto});
                gridDeviceInformation.RowDefinitions.Add(new RowDefinition {Height = GridLength.Auto});
                gridDeviceInformation.RowDefinitions.Add(new RowDefinition {Height = GridLength.Auto});
                gridDeviceInformation.RowDefinitions.Add(new RowDefinition {Height = GridLength.Auto});
                gridDeviceInformation.RowDefinitions.Add(new RowDefinition {Height = GridLength.Auto});
                gridDeviceInformation.RowDefinitions.Add(new RowDefinition {Height = GridLength.Auto});
                // Same fixed 200-unit label column and remaining-width value column as the other
                // panels, so labels line up across device panels.
                gridDeviceInformation.ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(200)});
                gridDeviceInformation.ColumnDefinitions.Add(new ColumnDefinition
                    {Width = new GridLength(299, GridUnitType.Star)});

                //** Label and TextBoxes for SDK Version
                var labelSDKVersion = new Label();
                Grid.SetRow(labelSDKVersion, 0);
                Grid.SetColumn(labelSDKVersion, 0);
                // This label uses a resource string separate from the laser radar SDK label.
                labelSDKVersion.Content = Properties.Resources.DialogueLaserTrackerSDKVersion;
                labelSDKVersion.HorizontalAlignment = HorizontalAlignment.Stretch;
                labelSDKVersion.VerticalAlignment = VerticalAlignment.Stretch;
                labelSDKVersion.Margin = new Thickness(5);
                gridDeviceInformation.Children.Add(labelSDKVersion);

                var textBoxSDKVersion = new TextBox();
                Grid.SetRow(textBoxSDKVersion, 0);
                Grid.SetColumn(textBoxSDKVersion, 1);
                textBoxSDKVersion.HorizontalAlignment = HorizontalAlignment.Stretch;
                textBoxSDKVersion.VerticalAlignment = VerticalAlignment.Stretch;
                textBoxSDKVersion.Margin = new Thickness(5);
                textBoxSDKVersion.TextWrapping = TextWrapping.Wrap;
                // Starts from LTSDKVer, the tracker's own remembered value, which is independent
                // of the laser radar one.
                textBoxSDKVersion.Text = LTSDKVer;
                // Same rule as for laser radar: null, empty or exactly "NA" keeps the remembered
                // value, and anything else replaces it.
                if (!string.IsNullOrEmpty(laserTrackerSwHwInfo.SDKVersion) && laserTrackerSwHwInfo.SDKVersion != "NA")
                {
                    // Stores the version in LTSDKVer so later tracker panels without a version
                    // show this one.
                    textBoxSDKVersion.Text = LTSDKVer = laserTrackerSwHwInfo.SDKVersion;
                }

                textBoxSDKVersion.IsReadOnly = true;
                textBoxSDKVersion.IsEnabled = false;
                gridDeviceInformation.Children.Add(textBoxSDKVersion);

                //** Label and TextBoxes for Serial Number
                var labelSerialNumber = new Label();
                // Serial number pair in row 1.
                Grid.SetRow(labelSerialNumber, 1);
                Grid.SetColumn(labelSerialNumber, 0);
                labelSerialNumber.Content = Properties.Resources.DialogueSerialNumber;
                labelSerialNumber.HorizontalAlignment = HorizontalAlignment.Stretch;
                labelSerialNumber.VerticalAlignment = VerticalAlignment.Stretch;
                labelSerialNumber.Margin = new Thickness(5);
                gridDeviceInformation.Children.Add(labelSerialNumber);

                var textBoxSerialNumber = new TextBox();
                Grid.SetRow(textBoxSerialNumber, 1);
                Grid.SetColumn(textBoxSerialNumber, 1);
                textBoxSerialNumber.HorizontalAlignment = HorizontalAlignment.Stretch;
                textBoxSerialNumber.VerticalAlignment = VerticalAlignment.Stretch;
                textBoxSerialNumber.Margin = new Thickness(5);
                textBoxSerialNumber.TextWrapping = TextWrapping.Wrap;
                textBoxSerialNumber.Text = Properties.Resources.DialogueNA;

                // A null or empty serial number shows DialogueNA, and any other value is shown as
                // given. The model, firmware, camera and accessory fields below follow the same
                // rule, each reading its own member.
                if (string.IsNullOrEmpty(laserTrackerSwHwInfo.DeviceSerialNumber))
                {
                    textBoxSerialNumber.Text = Properties.Resources.DialogueNA;
                }
                else
                {
                    textBoxSerialNumber.Text = laserTrackerSwHwInfo.DeviceSerialNumber;
                }

                textBoxSerialNumber.IsReadOnly = true;
                textBoxSerialNumber.IsEnabled = false;
                gridDeviceInformation.Children.Add(textBoxSerialNumber);

                //** Label and TextBoxes for Device Model
                var labelDeviceModel = new Label();
                // Device model pair in row 2.
                Grid.SetRow(labelDeviceModel, 2);
                Grid.SetColumn(labelDeviceModel, 0);
                labelDeviceModel.Content = Properties.Resources.DialogueDeviceModel;
                labelDeviceModel.HorizontalAlignment = HorizontalAlignment.Stretch;
                labelDeviceModel.VerticalAlignment = VerticalAlignment.Stretch;
                labelDeviceModel.Margin = new Thickness(5);
                gridDeviceInformation.Children.Add(labelDeviceModel);

                var textBoxDeviceModel = new TextBox();
                Grid.SetRow(textBoxDeviceModel, 2);
                Grid.SetColumn(textBoxDeviceModel, 1);
                textBoxDeviceModel.HorizontalAlignment = HorizontalAlignment.Stretch;
                textBoxDeviceModel.VerticalAlignment = VerticalAlignment.Stretch;
                textBoxDeviceModel.Margin = new Thickness(5);
                textBoxDeviceModel.TextWrapping = TextWrapping.Wrap;
                textBoxDeviceModel.Text = Properties.Resources.DialogueNA;

                // A null or empty model shows DialogueNA instead.
                if (string.IsNullOrEmpty(laserTrackerSwHwInfo.DeviceModel))
                {
                    textBoxDeviceModel.Text = Properties.Resources.DialogueNA;
                }
                else
                {
                    textBoxDeviceModel.Text = laserTrackerSwHwInfo.DeviceModel;
                }

                textBoxDeviceModel.IsReadOnly = true;
                textBoxDeviceModel.IsEnabled = false;
                gridDeviceInformation.Children.Add(textBoxDeviceModel);

                //** Label and TextBoxes for Firmware Version                
                var labelFirmwareVersion = new Label();
                // Firmware version pair in row 3. It reuses the shared firmware label resource
                // also used by the laser radar and scanner panels.
                Grid.SetRow(labelFirmwareVersion, 3);
                Grid.SetColumn(labelFirmwareVersion, 0);
                labelFirmwareVersion.Content = Properties.Resources.DialogueFirmwareVersion;
                labelFirmwareVersion.HorizontalAlignment = HorizontalAlignment.Stretch;
                labelFirmwareVersion.VerticalAlignment = VerticalAlignment.Stretch;
                labelFirmwareVersion.Margin = new Thickness(5);
                gridDeviceInformation.Children.Add(labelFirmwareVersion);

                var textBoxFirmwareVersion = new TextBox();
                Grid.SetRow(textBoxFirmwareVersion, 3);
                Grid.SetColumn(textBoxFirmwareVersion, 1);
                textBoxFirmwareVersion.HorizontalAlignment = HorizontalAlignment.Stretch;
                textBoxFirmwareVersion.VerticalAlignment = VerticalAlignment.Stretch;
                textBoxFirmwareVersion.Margin = new Thickness(5);
                textBoxFirmwareVersion.TextWrapping = TextWrapping.Wrap;
                textBoxFirmwareVersion.Text = Properties.Resources.DialogueNA;

                // Reads FWVersion, and shows DialogueNA when it is null or empty.
                if (string.IsNullOrEmpty(laserTrackerSwHwInfo.FWVersion))
                {
                    textBoxFirmwareVersion.Text = Properties.Resources.DialogueNA;
                }
                else
                {
                    textBoxFirmwareVersion.Text = laserTrackerSwHwInfo.FWVersion;
                }

                textBoxFirmwareVersion.IsReadOnly = true;
                textBoxFirmwareVersion.IsEnabled = false;
                gridDeviceInformation.Children.Add(textBoxFirmwareVersion);

                //** Label and TextBoxes for Camera Firmware Version
                var labelCameraFirmwareVersion = new Label();
                // Camera firmware pair in row 4.
                Grid.SetRow(labelCameraFirmwareVersion, 4);
                Grid.SetColumn(labelCameraFirmwareVersion, 0);
                labelCameraFirmwareVersion.Content = Properties.Resources.DialogueCameraFirmwareVersion;
                labelCameraFirmwareVersion.HorizontalAlignment = HorizontalAlignment.Stretch;
                labelCameraFirmwareVersion.VerticalAlignment = VerticalAlignment.Stretch;
                labelCameraFirmwareVersion.Margin = new Thickness(5);
                gridDeviceInformation.Children.Add(labelCameraFirmwareVersion);

                var textBoxCameraFirmwareVersion = new TextBox();
                Grid.SetRow(textBoxCameraFirmwareVersion, 4);
                Grid.SetColumn(textBoxCameraFirmwareVersion, 1);
                textBoxCameraFirmwareVersion.HorizontalAlignment = HorizontalAlignment.Stretch;
                textBoxCameraFirmwareVersion.VerticalAlignment = VerticalAlignment.Stretch;
                textBoxCameraFirmwareVersion.Margin = new Thickness(5);
                textBoxCameraFirmwareVersion.TextWrapping = TextWrapping.Wrap;
                textBoxCameraFirmwareVersion.Text = Properties.Resources.DialogueNA;

                // Reads CameraFirmware, and shows DialogueNA when it is null or empty.
                if (string.IsNullOrEmpty(laserTrackerSwHwInfo.CameraFirmware))
                {
                    textBoxCameraFirmwareVersion.Text = Properties.Resources.DialogueNA;
                }
                else
                {
                    textBoxCameraFirmwareVersion.Text = laserTrackerSwHwInfo.CameraFirmware;
                }

                textBoxCameraFirmwareVersion.IsReadOnly = true;
                textBoxCameraFirmwareVersion.IsEnabled = false;
                gridDeviceInformation.Children.Add(textBoxCameraFirmwareVersion);

                //** Label and TextBoxes for Accessory Serial Number
                var labelAccSerialNumber = new Label();
                // Accessory serial number pair in row 5.
                Grid.SetRow(labelAccSerialNumber, 5);
                Grid.SetColumn(labelAccSerialNumber, 0);
                labelAccSerialNumber.Content = Properties.Resources.DialogueAccessorySerialNumber;
                labelAccSerialNumber.HorizontalAlignment = HorizontalAlignment.Stretch;
                labelAccSerialNumber.VerticalAlignment = VerticalAlignment.Stretch;
                labelAccSerialNumber.Margin = new Thickness(5);
                gridDeviceInformation.Children.Add(labelAccSerialNumber);

                var textBoxAccSerialNumber = new TextBox();
                Grid.SetRow(textBoxAccSerialNumber, 5);
                Grid.SetColumn(textBoxAccSerialNumber, 1);
                textBoxAccSerialNumber.HorizontalAlignment = HorizontalAlignment.Stretch;
                textBoxAccSerialNumber.VerticalAlignment = VerticalAlignment.Stretch;
                textBoxAccSerialNumber.Margin = new Thickness(5);
                textBoxAccSerialNumber.TextWrapping = TextWrapping.Wrap;
                textBoxAccSerialNumber.Text = Properties.Resources.DialogueNA;

                // Reads AccSerialNumber, and shows DialogueNA when it is null or empty.
                if (string.IsNullOrEmpty(laserTrackerSwHwInfo.AccSerialNumber))
                {
                    textBoxAccSerialNumber.Text = Properties.Resources.DialogueNA;
                }
                else
                {
                    textBoxAccSerialNumber.Text = laserTrackerSwHwInfo.AccSerialNumber;
                }

                textBoxAccSerialNumber.IsReadOnly = true;
                textBoxAccSerialNumber.IsEnabled = false;
                gridDeviceInformation.Children.Add(textBoxAccSerialNumber);

                //** Label and TextBoxes for Accessory Type
                var labelAccessoryType = new Label();
                // Accessory type pair in row 6, the last of the seven defined rows. A further
                // field needs an eighth RowDefinition above.
                Grid.SetRow(labelAccessoryType, 6);
                Grid.SetColumn(labelAccessoryType, 0);
                labelAccessoryType.Content = Properties.Resources.DialogueAccessoryType;
                labelAccessoryType.HorizontalAlignment = HorizontalAlignment.Stretch;
                labelAccessoryType.VerticalAlignment = VerticalAlignment.Stretch;
                labelAccessoryType.Margin = new Thickness(5);
                gridDeviceInformation.Children.Add(labelAccessoryType);

                var textBoxAccessoryType = new TextBox();
                Grid.SetRow(textBoxAccessoryType, 6);
                Grid.SetColumn(textBoxAccessoryType, 1);
                textBoxAccessoryType.HorizontalAlignment = HorizontalAlignment.Stretch;
                textBoxAccessoryType.VerticalAlignment = VerticalAlignment.Stretch;
                textBoxAccessoryType.Margin = new Thickness(5);
                textBoxAccessoryType.TextWrapping = TextWrapping.Wrap;
                textBoxAccessoryType.Text = Properties.Resources.DialogueNA;

                // Reads AccType, and shows DialogueNA when it is null or empty.
                if (string.IsNullOrEmpty(laserTrackerSwHwInfo.AccType))
                {
                    textBoxAccessoryType.Text = Properties.Resources.DialogueNA;
                }
                else
                {
                    textBoxAccessoryType.Text = laserTrackerSwHwInfo.AccType;
                }

                textBoxAccessoryType.IsReadOnly = true;
                textBoxAccessoryType.IsEnabled = false;
                gridDeviceInformation.Children.Add(textBoxAccessoryType);

                // Only now is the finished grid attached and the panel added, so a failure in any
                // field above adds nothing to the tab.
                deviceInformationGroupBox.Content = gridDeviceInformation;
                DeviceInfoTabGrid.RowDefinitions.Add(new RowDefinition {Height = GridLength.Auto});
                DeviceInfoTabGrid.Children.Add(deviceInformationGroupBox);

                var gridSpliterGroupBox1 = new GridSplitter
                {
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Top,
                    Width = 10
                };
                // Splitter row directly after the tracker panel. After a successful call the
                // counter has moved on by two.
                Grid.SetRow(gridSpliterGroupBox1, RowsAddedInDeviceInformetion++);
                gridSpliterGroupBox1.ResizeDirection = GridResizeDirection.Rows;

                DeviceInfoTabGrid.RowDefinitions.Add(new RowDefinition {Height = GridLength.Auto});
                DeviceInfoTabGrid.Children.Add(gridSpliterGroupBox1);

                // The success entry uses the info object's ToString and is written only when every
                // step above succeeded.
                LogError.logger.Info("LaserTrackerSwHwInfo Displayed: " + laserTrackerSwHwInfo.ToString());
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        ///     PopulateRapidScanInfo : RapidScan devices add no entries to the device information
        /// </summary>
        /// <param name="rapidscanSwHwInfo"></param>
        public void PopulateRapidScanInfo(RapidScanSwHwInfo rapidscanSwHwInfo)
        {
        }

        /// <summary>
        ///     PopulateProGageInfo : This method used to Initialize ProGage device details based on the ProGageSwHwInfo
        /// </summary>
        /// <param name="displayName"></param>
        /// <param name="proGageSwHwInfo"></param>
        /// <param name="isDeviceConnected"></param>
        public void PopulateProGageInfo(string displayName, ProGageSwHwInfo proGageSwHwInfo,
            bool isDeviceConnected = false)
        {
            // Adds a ProGage panel with a single serial number row, using the same counter and
            // splitter steps as the other panels.
            try
            {
                //** GroupBox to hold entries
                var deviceInformationGroupBox = new GroupBox
                {
                    Header = displayName
                };
                // As in the other panels, the counter advances here and again for the splitter,
                // two rows per call.
                Grid.SetRow(deviceInformationGroupBox, RowsAddedInDeviceInformetion++);
                deviceInformationGroupBox.HorizontalAlignment = HorizontalAlignment.Stretch;
                deviceInformationGroupBox.VerticalAlignment = VerticalAlignment.Stretch;

                var gridDeviceInformation = new Grid();
                // Only one Auto row is defined. A second field would need another RowDefinition,
                // or it would share row 0 with the serial number.
                gridDeviceInformation.RowDefinitions.Add(new RowDefinition {Height = GridLength.Auto});
                gridDeviceInformation.ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(200)});
                gridDeviceInformation.ColumnDefinitions.Add(new ColumnDefinition
                    {Width = new GridLength(299, GridUnitType.Star)});

                //** Label and TextBoxes for Serial Number
                var labelSerialNumber = new Label();
                Grid.SetRow(labelSerialNumber, 0);
                Grid.SetColumn(labelSerialNumber, 0);
                labelSerialNumber.Content = Properties.Resources.DialogueSerialNumber;
                labelSerialNumber.HorizontalAlignment = HorizontalAlignment.Stretch;
                labelSerialNumber.VerticalAlignment = VerticalAlignment.Stretch;
                labelSerialNumber.Margin = new Thickness(5);
                gridDeviceInformation.Children.Add(labelSerialNumber);

                var textBoxSerialNumber = new TextBox();
                // A null or empty device serial number shows DialogueNA, and any other value is
                // shown as given.
                if (!string.IsNullOrEmpty(proGageSwHwInfo.DeviceSerialNumber))
                {
                    textBoxSerialNumber.Text = proGageSwHwInfo.DeviceSerialNumber;
                }
                else
                {
                    textBoxSerialNumber.Text = Properties.Resources.DialogueNA;
                }

                Grid.SetRow(textBoxSerialNumber, 0);
                Grid.SetColumn(textBoxSerialNumber, 1);
                textBoxSerialNumber.HorizontalAlignment = HorizontalAlignment.Stretch;
                textBoxSerialNumber.VerticalAlignment = VerticalAlignment.Stretch;
                textBoxSerialNumber.Margin = new Thickness(5);
                textBoxSerialNumber.TextWrapping = TextWrapping.Wrap;
                textBoxSerialNumber.IsReadOnly = true;
                textBoxSerialNumber.IsEnabled = false;
                gridDeviceInformation.Children.Add(textBoxSerialNumber);

                // The single-row grid becomes the panel's content, and the panel takes the row
                // reserved at the start of the call.
                deviceInformationGroupBox.Content = gridDeviceInformation;
                DeviceInfoTabGrid.RowDefinitions.Add(new RowDefinition {Height = GridLength.Auto});
                DeviceInfoTabGrid.Children.Add(deviceInformationGroupBox);

                var gridSpliterGroupBox1 = new GridSplitter
                {
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Top,
                    Width = 10
                };
                // Splitter row just below the ProGage panel.
                Grid.SetRow(gridSpliterGroupBox1, RowsAddedInDeviceInformetion++);
                gridSpliterGroupBox1.ResizeDirection = GridResizeDirection.Rows;

                DeviceInfoTabGrid.RowDefinitions.Add(new RowDefinition {Height = GridLength.Auto});
                DeviceInfoTabGrid.Children.Add(gridSpliterGroupBox1);

                // Written only after the panel and splitter are in place.
                LogError.logger.Info("ProGageSwHwInfo Displayed: " + proGageSwHwInfo.ToString());
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        ///     PopulateIScanInfo : This method used to Initialize IScanner device details based on the IScanSwHwInfo
        /// </summary>
        /// <param name="displayName"></param>
        /// <param name="iScanSwHwInfo"></param>
        /// <param name="isDeviceConnected"></param>
        public void PopulateIScanInfo(string displayName, IScanSwHwInfo iScanSwHwInfo, bool isDeviceConnected = false)
        {
            // Adds one scanner panel with four rows: scanner serial number, scanner firmware,
            // tracker serial number and tracker firmware. It uses the same two-rows-per-call
            // stacking as the other panels.
            try
            {
                //** GroupBox to hold entries
                var deviceInformationGroupBox = new GroupBox
                {
                    Header = displayName
                };
                // The panel takes the current counter value, and the splitter takes the next one
                // below.
                Grid.SetRow(deviceInformationGroupBox, RowsAddedInDeviceInformetion++);
                deviceInformationGroupBox.HorizontalAlignment = HorizontalAlignment.Stretch;
                deviceInformationGroupBox.VerticalAlignment = VerticalAlignment.Stretch;

                var gridDeviceInformation = new Grid();
                // Four Auto rows, matching the row indexes 0 to 3 used below.
                gridDeviceInformation.RowDefinitions.Add(new RowDefinition {Height = GridLength.Auto});
                gridDeviceInformation.RowDefinitions.Add(new RowDefinition {Height = GridLength.Auto});
                gridDeviceInformation.RowDefinitions.Add(new RowDefinition {Height = GridLength.Auto});
                gridDeviceInformation.RowDefinitions.Add(new RowDefinition {Height = GridLength.Auto});
                gridDeviceInformation.ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(200)});
                gridDeviceInformation.ColumnDefinitions.Add(new ColumnDefinition
                    {Width = new GridLength(299, GridUnitType.Star)});

                //** Label and TextBoxes for Scanner Serial Number
                var labelScannerSerialNumber = new Label();
                // Only these two controls get a Name. Setting Name at run time does not register
                // it for FindName without RegisterName, and two scanner panels would carry the
                // same names.
                labelScannerSerialNumber.Name = "label_scanner_sn_ST";
                Grid.SetRow(labelScannerSerialNumber, 0);
                Grid.SetColumn(labelScannerSerialNumber, 0);
                labelScannerSerialNumber.Content = Properties.Resources.DialogueSerialNumber;
                labelScannerSerialNumber.HorizontalAlignment = HorizontalAlignment.Stretch;
                labelScannerSerialNumber.VerticalAlignment = VerticalAlignment.Stretch;
                labelScannerSerialNumber.Margin = new Thickness(5);
                gridDeviceInformation.Children.Add(labelScannerSerialNumber);

                var textBoxScannerSerialNumber = new TextBox();
                textBoxScannerSerialNumber.Name = "textBox_scanner_sn_ST";
                Grid.SetRow(textBoxScannerSerialNumber, 0);
                Grid.SetColumn(textBoxScannerSerialNumber, 1);
                textBoxScannerSerialNumber.HorizontalAlignment = HorizontalAlignment.Stretch;
                textBoxScannerSerialNumber.VerticalAlignment = VerticalAlignment.Stretch;
                textBoxScannerSerialNumber.Margin = new Thickness(5);
                textBoxScannerSerialNumber.TextWrapping = TextWrapping.Wrap;
                // A null or empty scanner serial number shows DialogueNA, and any other value is
                // shown as given.
                if (!string.IsNullOrEmpty(iScanSwHwInfo.ScannerSerialNumber))
                {
                    textBoxScannerSerialNumber.Text = iScanSwHwInfo.ScannerSerialNumber;
                }
                else
                {
                    textBoxScannerSerialNumber.Text = Properties.Resources.DialogueNA;
                }

                textBoxScannerSerialNumber.IsReadOnly = true;
                textBoxScannerSerialNumber.IsEnabled = false;
                gridDeviceInformation.Children.Add(textBoxScannerSerialNumber);

                //** Label and TextBoxes for Scanner Firmware version
                var labelScannerFirmwareVersion = new Label();
                // Scanner firmware pair in row 1, using the shared firmware label text.
                Grid.SetRow(labelScannerFirmwareVersion, 1);
                Grid.SetColumn(labelScannerFirmwareVersion, 0);
                labelScannerFirmwareVersion.Content = Properties.Resources.DialogueFirmwareVersion;
                labelScannerFirmwareVersion.HorizontalAlignment = HorizontalAlignment.Stretch;
                labelScannerFirmwareVersion.VerticalAlignment = VerticalAlignment.Stretch;
                labelScannerFirmwareVersion.Margin = new Thickness(5);
                gridDeviceInformation.Children.Add(labelScannerFirmwareVersion);

                var textBoxScannerFirmwareVersion = new TextBox();
                Grid.SetRow(textBoxScannerFirmwareVersion, 1);
                Grid.SetColumn(textBoxScannerFirmwareVersion, 1);
                textBoxScannerFirmwareVersion.HorizontalAlignment = HorizontalAlignment.Stretch;
                textBoxScannerFirmwareVersion.VerticalAlignment = VerticalAlignment.Stretch;
                textBoxScannerFirmwareVersion.Margin = new Thickness(5);
                textBoxScannerFirmwareVersion.TextWrapping = TextWrapping.Wrap;
                textBoxScannerFirmwareVersion.Text = Properties.Resources.DialogueNA;
                // A null or empty scanner firmware version shows DialogueNA.
                if (!string.IsNullOrEmpty(iScanSwHwInfo.ScannerFirmwareVersion))
                {
                    textBoxScannerFirmwareVersion.Text = iScanSwHwInfo.ScannerFirmwareVersion;
                }
                else
                {
                    textBoxScannerFirmwareVersion.Text = Properties.Resources.DialogueNA;
                }

                textBoxScannerFirmwareVersion.IsReadOnly = true;
                textBoxScannerFirmwareVersion.IsEnabled = false;
                gridDeviceInformation.Children.Add(textBoxScannerFirmwareVersion);

                //**Label and TextBoxes for ITracker Serial Number
                var labelTrackerSerialNumber = new Label();
                // Tracker serial number pair in row 2. It has its own label resource so it reads
                // differently from the scanner serial above.
                Grid.SetRow(labelTrackerSerialNumber, 2);
                Grid.SetColumn(labelTrackerSerialNumber, 0);
                labelTrackerSerialNumber.Content = Properties.Resources.DialogueTrackerSerialNumber;
                labelTrackerSerialNumber.HorizontalAlignment = HorizontalAlignment.Stretch;
                labelTrackerSerialNumber.VerticalAlignment = VerticalAlignment.Stretch;
                labelTrackerSerialNumber.Margin = new Thickness(5);
                gridDeviceInformation.Children.Add(labelTrackerSerialNumber);

                var textBoxITrackerSerialNumber = new TextBox();
                Grid.SetRow(textBoxITrackerSerialNumber, 2);
                Grid.SetColumn(textBoxITrackerSerialNumber, 1);
                textBoxITrackerSerialNumber.HorizontalAlignment = HorizontalAlignment.Stretch;
                textBoxITrackerSerialNumber.VerticalAlignment = VerticalAlignment.Stretch;
                textBoxITrackerSerialNumber.Margin = new Thickness(5);
                textBoxITrackerSerialNumber.TextWrapping = TextWrapping.Wrap;
                // A null or empty tracker serial number shows DialogueNA.
                if (!string.IsNullOrEmpty(iScanSwHwInfo.TrackerSerialNumber))
                {
                    textBoxITrackerSerialNumber.Text = iScanSwHwInfo.TrackerSerialNumber;
                }
                else
                {
                    textBoxITrackerSerialNumber.Text = Properties.Resources.DialogueNA;
                }

                textBoxITrackerSerialNumber.IsReadOnly = true;
                textBoxITrackerSerialNumber.IsEnabled = false;
                gridDeviceInformation.Children.Add(textBoxITrackerSerialNumber);

                //** Label and TextBoxes for Tracker Firmware Version
                var labelTrackerFirmwareVersion = new Label();
                // Tracker firmware pair in row 3, the last defined row.
                Grid.SetRow(labelTrackerFirmwareVersion, 3);
                Grid.SetColumn(labelTrackerFirmwareVersion, 0);
                labelTrackerFirmwareVersion.Content = Properties.Resources.DialogueTrackerFirmwareVersion;
                labelTrackerFirmwareVersion.HorizontalAlignment = HorizontalAlignment.Stretch;
                labelTrackerFirmwareVersion.VerticalAlignment = VerticalAlignment.Stretch;
                labelTrackerFirmwareVersion.Margin = new Thickness(5);
                gridDeviceInformation.Children.Add(labelTrackerFirmwareVersion);

                var textBoxTrackerFirmwareVersion = new TextBox();
                Grid.SetRow(textBoxTrackerFirmwareVersion, 3);
                Grid.SetColumn(textBoxTrackerFirmwareVersion, 1);
                textBoxTrackerFirmwareVersion.HorizontalAlignment = HorizontalAlignment.Stretch;
                textBoxTrackerFirmwareVersion.VerticalAlignment = VerticalAlignment.Stretch;
                textBoxTrackerFirmwareVersion.Margin = new Thickness(5);
                textBoxTrackerFirmwareVersion.TextWrapping = TextWrapping.Wrap;
                // A null or empty tracker firmware version shows DialogueNA.
                if (!string.IsNullOrEmpty(iScanSwHwInfo.TrackerFirmwareVersion))
                {
                    textBoxTrackerFirmwareVersion.Text = iScanSwHwInfo.TrackerFirmwareVersion;
                }
                else
                {
                    textBoxTrackerFirmwareVersion.Text = Properties.Resources.DialogueNA;
                }

                textBoxTrackerFirmwareVersion.IsReadOnly = true;
                textBoxTrackerFirmwareVersion.IsEnabled = false;
                gridDeviceInformation.Children.Add(textBoxTrackerFirmwareVersion);


                // The panel and splitter are added together at the end, so a partly built scanner
                // panel never appears.
                deviceInformationGroupBox.Content = gridDeviceInformation;
                DeviceInfoTabGrid.RowDefinitions.Add(new RowDefinition {Height = GridLength.Auto});
                DeviceInfoTabGrid.Children.Add(deviceInformationGroupBox);

                // Same 10-unit strip as the other panels' splitters.
                var gridSpliterGroupBox7 = new GridSplitter
                {
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Top,
                    Width = 10
                };
                // Second counter increment for this call. The next panel of any kind starts below
                // this splitter.
                Grid.SetRow(gridSpliterGroupBox7, RowsAddedInDeviceInformetion++);
                gridSpliterGroupBox7.ResizeDirection = GridResizeDirection.Rows;
                // Keeps the DeviceInfoTabGrid row count growing in step with the counter.
                DeviceInfoTabGrid.RowDefinitions.Add(new RowDefinition {Height = GridLength.Auto});
                DeviceInfoTabGrid.Children.Add(gridSpliterGroupBox7);

                // Logged after a successful display, using the info object's ToString.
                LogError.logger.Info("IScanSwHwInfo Displayed: " + iScanSwHwInfo.ToString());
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        #endregion

        #region Misc

        /// <summary>
        ///     AboutButtonClick : This event handler used to call AboutButtonClick on about button clciked from UI
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AboutButtonClick(object sender, RoutedEventArgs e)
        {
            // Opening a web address through Process.Start relies on the shell to choose a handler
            // such as the default browser. If that fails, the error is only logged, and the user
            // sees no message.
            try
            {
                Process.Start("https://www.vendor.example/");
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        ///     tabControl_SelectionChanged : This event handler used to call tabControl_SelectionChanged on shift between
        ///     the Software Information tab and the Device Information tab
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Switches the dialog's scroll bar depending on which tab is selected.
            try
            {
                // SelectionChanged bubbles up from selector controls inside the tab content too,
                // such as list or combo boxes. For those events Source is not a TabControl, the
                // cast gives null, and the scroll bar is left alone.
                var tab = e.Source as TabControl;
                if (tab != null)
                {
                    //Software Information Tab
                    if (tab.SelectedIndex == 0)
                    {
                        // Index 0 is the software tab. Hidden removes the bar from view, but
                        // unlike Disabled the content can still scroll with the wheel or keyboard.
                        scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
                    }
                    else
                    {
                        // Every other index, including -1 when nothing is selected, shows the bar
                        // permanently so the stacked device panels can be scrolled.
                        scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure here only leaves the scroll bar in its previous state, and the tab
                // switch itself still happens.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        #endregion
    }
}
