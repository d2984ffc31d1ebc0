/*
 * This dialog lets the user enter, load, invert or edit a 4x4 row-major transformation held in
 * sixteen matrix text boxes and three angle boxes. On OK it adds the matrix as a frame to one or
 * more device positions through MainWinM.TreeModel. The text boxes are the only store of the
 * matrix: the handlers parse them, check the upper-left 3x3 block with
 * ValidateTransformationMatrix, and then either write new text back or call
 * MatrixDecomposeYawPitchRoll to refresh the angle boxes. Editing an angle works the other way,
 * rebuilding the 3x3 block from the three angles through Matrix3d.FromEulerAngles. The
 * AngleValuesUpdatedFromBackend flag is raised around most programmatic angle writes so
 * Angle_TextChanged ignores them. A constructor flag picks between an Add Frame mode and an Align
 * With Matrix mode.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using log4net;
using API.Globals;
using Point3d = API.Globals.Point3D;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.DialoguesModels;
using MeasurePro.Models;
using MeasurePro.Models.Instruments;
using System.Linq;
using System.Windows.Threading;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for AlignWithMatrix.xaml
    /// </summary>
    public partial class AlignWithMatrix : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Owner model whose TreeModel supplies instrument names and device positions, and receives
        /// the finished frame. It stays null when the parameterless constructor is used.
        /// </summary>
        private MainWindowM MainWinM;
        /// <summary>
        /// Raised while code writes to AngleX, AngleY or AngleZ, so Angle_TextChanged returns at
        /// once instead of rebuilding the matrix from angles that are only partly written. Each
        /// writer sets it back to false right after its writes.
        /// </summary>
        private bool AngleValuesUpdatedFromBackend;
        /// <summary>
        /// Backing field for AddFrameEnabled. Change it through the property so PropertyChanged is
        /// raised for bindings.
        /// </summary>
        private bool _AddFrameEnabled = false;

        /// <summary>
        /// Numeric format strings built as "F" plus the display precision setting; a precision of 3
        /// gives "F3", so 1 shows as 1.000. Translation formats the fourth column and Orientation
        /// formats the rotation entries and angles. Only the main constructor sets them.
        /// </summary>
        private string DecimalPrecisionTranslation { get; set; }
        private string DecimalPrecisionOrientation { get; set; }

        /// <summary>
        /// Name of the instrument whose device positions are offered. It is set from the active
        /// instrument at construction and replaced when the combo box selection changes. It stays
        /// null when there is no active instrument.
        /// </summary>
        private string ActiveInstrumentName { get; set; }

        /// <summary>
        /// Position passed to the constructor; it is used only to seed DevicePositionNamesSelected.
        /// </summary>
        private string DevicePositionName { get; set; } = string.Empty;
        private string sAlignName = "Frame";
        /// <summary>
        /// Device positions the frame is added to on OK. It starts with the constructor's position,
        /// is reset to the new instrument's active position when the instrument changes, and is
        /// replaced by the popup's selection when the user confirms.
        /// </summary>
        private List<string> DevicePositionNamesSelected = new List<string>();


        /// <summary>
        /// Constructor
        /// </summary>
        public AlignWithMatrix()
        {
            InitializeComponent();
            // The parameterless path leaves the precision strings and MainWinM unset, so the
            // handlers that use MainWinM need the other constructor.
            AddFrameEnabled = false;
        }

        /// <summary>
        /// Builds the dialog in one of two modes. With AlignWithMatrixCall false it becomes Add
        /// Frame: the report checkbox and instrument grid are hidden and the device position name
        /// box is shown. Otherwise it fills the instrument combo box and shows the device position
        /// group only when the active instrument has more than one position. Both modes then seed
        /// the selected positions and reset the matrix to identity.
        /// </summary>
        public AlignWithMatrix(MainWindowM _MainWinM, string sName, string devicePositionName, bool AlignWithMatrixCall = true)
        {
            try
            {
                InitializeComponent();

                //new decimal precision translation format that accomodates measurepro setting decimal precision
                DecimalPrecisionTranslation = "F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString();
                // Both formats must be set before Button_IdentityMatrixClick below, which formats
                // every box with them.
                DecimalPrecisionOrientation = "F" + MeasureProSetting.MPSettings.DisplayPrecisionOrientation.ToString();

                // Binding to the window itself lets the XAML bindings reach AddFrameEnabled.
                this.DataContext = this;
                MainWinM = _MainWinM;
                sAlignName = sName;
                // The name box starts with the caller's name, and OK later reads the box rather
                // than sAlignName.
                AlignmentName.Text = sAlignName;
                AddFrameEnabled = true;
                if (!AlignWithMatrixCall)  // Come here when we want Add Frame
                {
                    alignmentframeName.Content = "Add Frame";
                    alignmentframeLabelName.Content = "Frame Name";
                    Title = "Add Frame";
                    // Add Frame mode turns AddFrameEnabled back off after the true set just above.
                    AddFrameEnabled = false;
                    AddToReportCheckbox.IsChecked = false;
                    AddToReportCheckbox.Visibility = Visibility.Hidden;
                    devicePositionframeLabelName.Visibility = Visibility.Visible;
                    devicePositionNameTextBox.Visibility = Visibility.Visible;
                    InstrumentSelectionGrid.Visibility = Visibility.Hidden;
                    devicePositionNameTextBox.Text = devicePositionName;
                }
                else
                {
                    alignmentframeName.Content = "Align With Matrix";
                    alignmentframeLabelName.Content = "Alignment Name";

                    // The names are fetched first so the combo box has its items before
                    // SelectedValue is set to the active instrument.
                    var Instruments = MainWinM.TreeModel.GetAllInstrumentNames();

                    var instrument = MainWinM.TreeModel.GetActiveInstrument();
                    if (instrument != null)
                    {
                        ActiveInstrumentName = instrument.DisplayName;
                    }

                    if (Instruments.Count > 0)
                    {
                        // The position picker is shown only when there is a choice, that is, when
                        // this instrument has more than one device position.
                        if (MainWinM.TreeModel.GetDevicePositionNames(ActiveInstrumentName).Count > 1)
                        {
                            DevicePositionSelctionGroupBox.Visibility = Visibility.Visible;
                        }
                        InstrumentNamesComboBox.ItemsSource = Instruments;
                        InstrumentNamesComboBox.SelectedValue = ActiveInstrumentName;
                    }
                    else
                    {
                        // With no instruments there is nothing to pick, so the whole instrument
                        // selection area is hidden.
                        InstrumentSelectionGrid.Visibility = Visibility.Hidden;
                    }
                }
                // The constructor's device position becomes the first target, so OK adds the frame
                // there unless the user picks others.
                DevicePositionName = devicePositionName;
                DevicePositionNamesSelected.Add(DevicePositionName);

                MakeFrameActive.IsChecked = true;
                // Passing null event args works because the identity handler never reads its
                // arguments. All sixteen matrix boxes end up showing the identity matrix and the
                // angles show zero.
                Button_IdentityMatrixClick(this, null);
            }
            catch (Exception ex)
            {
                // An exception above is only logged, so the window still opens with whatever was
                // set before the failure.
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// This function loads an inverse matrix to textboxes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_InverseMatrixClick(object sender, RoutedEventArgs e)
        {
            // Inverts a rigid transform in place: the 3x3 rotation R is replaced by its transpose
            // and the translation t by -Rᵀt. This holds only for an orthogonal R, which is why the
            // check comes first. For example, an identity rotation with translation (1, 2, 3)
            // gives a new translation of (-1, -2, -3).
            try
            {
                double[,] rot_matrix =
                { { double.Parse(M11.Text), double.Parse(M12.Text), double.Parse(M13.Text) },
                { double.Parse(M21.Text), double.Parse(M22.Text), double.Parse(M23.Text) },
                { double.Parse(M31.Text), double.Parse(M32.Text), double.Parse(M33.Text) } };

                // A block that is not orthogonal cannot be inverted by transposing, so the angles
                // show N/A, a message appears and the matrix boxes are left unchanged.
                if (!ValidateTransformationMatrix(rot_matrix))
                {
                    AngleValuesUpdatedFromBackend = true;
                    AngleX.Text = "N/A";
                    AngleY.Text = "N/A";
                    AngleZ.Text = "N/A";
                    AngleValuesUpdatedFromBackend = false;
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                        Properties.Resources.PopupTheMatrixFromFileIsNotATransformationMatrix,
                        Properties.Resources.PopUpMeasureProAlignmentHandle,
                        MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                // The old translation is read before any box is rewritten. It is parsed as float,
                // so single precision carries into the products below.
                float t1 = float.Parse(M14.Text);
                float t2 = float.Parse(M24.Text);
                float t3 = float.Parse(M34.Text);

                string t;

                // simply transpose the rotation equation
                t = M12.Text;
                // Swapping the text of each pair of off-diagonal boxes transposes the block
                // without parsing; the diagonal boxes stay in place.
                M12.Text = M21.Text;
                M21.Text = t;

                // simply transpose the rotation equation
                t = M13.Text;
                M13.Text = M31.Text;
                M31.Text = t;

                // simply transpose the rotation equation
                t = M23.Text;
                M23.Text = M32.Text;
                M32.Text = t;

                // the new translation is the negated transposed rotation applied to the old translation
                float xx = -((float.Parse(M11.Text) * t1) + (float.Parse(M12.Text) * t2) + (float.Parse(M13.Text) * t3));
                // The boxes already hold the transpose at this point, so each row read here is a
                // row of Rᵀ, and xx, yy and zz together form -Rᵀt.
                float yy = -((float.Parse(M21.Text) * t1) + (float.Parse(M22.Text) * t2) + (float.Parse(M23.Text) * t3));
                float zz = -((float.Parse(M31.Text) * t1) + (float.Parse(M32.Text) * t2) + (float.Parse(M33.Text) * t3));

                // The new translation is rounded to the translation precision as text, and the
                // angles below are computed from that rounded text.
                M14.Text = xx.ToString(DecimalPrecisionTranslation);
                M24.Text = yy.ToString(DecimalPrecisionTranslation);
                M34.Text = zz.ToString(DecimalPrecisionTranslation);

                // The bottom row is passed along unchanged, but only the rotation block is read by
                // the decomposition.
                double[,] matrix = { { double.Parse(M11.Text), double.Parse(M12.Text), double.Parse(M13.Text), double.Parse(M14.Text) },
                                     { double.Parse(M21.Text), double.Parse(M22.Text), double.Parse(M23.Text), double.Parse(M24.Text) },
                                     { double.Parse(M31.Text), double.Parse(M32.Text), double.Parse(M33.Text), double.Parse(M34.Text) },
                                     { double.Parse(M41.Text), double.Parse(M42.Text), double.Parse(M43.Text), double.Parse(M44.Text) } };

                MatrixDecomposeYawPitchRoll(matrix);
                return;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// This function, opens a file and loads values to textboxes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_OpenFileClick(object sender, RoutedEventArgs e)
        {
            // Loads the first three rows of a 4x4 row-major matrix from a text file into the
            // boxes. The fourth row is not read and keeps its current values. Each row needs at
            // least four numbers; any values past the fourth are ignored.
            try
            {
                // The file dialog returns the chosen full path.
                var sFileLoc = CFileHandle.OpenFileDialogGetFullFileLocation("Choose File Containg 4x4 Row Major Transformation Matrix.", "File(*.txt)|*.TXT|All files (*.*)|*.*");
                // An empty path means nothing was chosen, so the method stops without a message.
                if (string.IsNullOrEmpty(sFileLoc))
                {
                    return;
                }

                // A path that does not exist is reported to the user and nothing is loaded.
                if (!System.IO.File.Exists(sFileLoc))
                {
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Properties.Resources.PopupCouldNotFindTheFile + sFileLoc, Properties.Resources.PopUpMeasureProAlignmentHandle,
                        MessageBoxButton.OK, MessageBoxImage.Question);
                    return;
                }

                string fileName = sFileLoc;

                // Open the file to read from
                string text;
                // Empty entries are dropped when splitting, so runs of delimiters count as one;
                // for example "1, 0 0;5" splits into four values.
                char[] delimitersChars = { ',', ';', ' ', '\t' };
                double iM00, iM01, iM02, iM03;
                // The using block disposes the reader on every return, including the early ones
                // inside it.
                using (System.IO.StreamReader sr = new System.IO.StreamReader(fileName))
                {
                    // A missing line or a row with fewer than four values ends loading without a
                    // message, leaving the rows already written in the boxes. A value that does
                    // not convert throws and is reported below as a parse failure.
                    try
                    {
                        // Start reading the 1st line of text
                        text = sr.ReadLine();

                        // Simple check for null string
                        if (text == null)
                            return;

                        // Split string based on delimiter
                        var chunks = text.Split(delimitersChars, StringSplitOptions.RemoveEmptyEntries);

                        // Check our string array index to get the number of text inputs
                        if (chunks.Length < 4)
                            return ;

                        // Put the 1st entry into a string to convert to a double
                        iM00 = Convert.ToDouble(chunks[0]);
                        iM01 = Convert.ToDouble(chunks[1]);
                        iM02 = Convert.ToDouble(chunks[2]);
                        iM03 = Convert.ToDouble(chunks[3]);

                        // Set the 1st row of the transformation matrix
                        M11.Text = iM00.ToString(DecimalPrecisionOrientation);
                        M12.Text = iM01.ToString(DecimalPrecisionOrientation);
                        M13.Text = iM02.ToString(DecimalPrecisionOrientation);
                        // The fourth value on each line goes to the translation column, so it uses
                        // the translation precision.
                        M14.Text = iM03.ToString(DecimalPrecisionTranslation);

                        // Set the new row for the next row of 4 matrix element
                        text = sr.ReadLine();

                        // Simple check for null string
                        if (text == null)
                            return;

                        // Split delimited string for the next row
                        chunks = text.Split(delimitersChars, StringSplitOptions.RemoveEmptyEntries);

                        // Check our string array index to get the number of text inputs
                        if (chunks.Length < 4)
                            return;

                        // Put the 1st entry into a string to convert to a double
                        iM00 = Convert.ToDouble(chunks[0]);
                        iM01 = Convert.ToDouble(chunks[1]);
                        iM02 = Convert.ToDouble(chunks[2]);
                        iM03 = Convert.ToDouble(chunks[3]);

                        // Set the 2nd row of the transformation matrix                    
                        M21.Text = iM00.ToString(DecimalPrecisionOrientation);
                        M22.Text = iM01.ToString(DecimalPrecisionOrientation);
                        M23.Text = iM02.ToString(DecimalPrecisionOrientation);
                        M24.Text = iM03.ToString(DecimalPrecisionTranslation);

                        // Set the 3rd row of the data of the remaining 4 elements

                        // Set the new row for the next row of 4 matrix element
                        text = sr.ReadLine();

                        // Simple check for null string
                        if (text == null)
                            return;

                        // Split delimited string for the next row
                        chunks = text.Split(delimitersChars, StringSplitOptions.RemoveEmptyEntries);

                        // Check our string array index to get the number of text inputs
                        if (chunks.Length < 4)
                            return;

                        // Put the 1st entry into a string to convert to a double
                        iM00 = Convert.ToDouble(chunks[0]); // [2][0]
                        iM01 = Convert.ToDouble(chunks[1]); // [2][1]
                        iM02 = Convert.ToDouble(chunks[2]);// [2][2]
                        iM03 = Convert.ToDouble(chunks[3]);// [2][3]

                        // Set the 3rd row of the transformation matrix
                        M31.Text = iM00.ToString(DecimalPrecisionOrientation);
                        M32.Text = iM01.ToString(DecimalPrecisionOrientation);
                        M33.Text = iM02.ToString(DecimalPrecisionOrientation);
                        M34.Text = iM03.ToString(DecimalPrecisionTranslation);

                        // Get rotation matrix params
                         double[,] rot_matrix =
                         { { double.Parse(M11.Text), double.Parse(M12.Text), double.Parse(M13.Text) },
                          { double.Parse(M21.Text), double.Parse(M22.Text), double.Parse(M23.Text) },
                          { double.Parse(M31.Text), double.Parse(M32.Text), double.Parse(M33.Text) } };

                        // The check reads back the text just written, so it sees the values after
                        // rounding to the orientation precision.
                        if (!ValidateTransformationMatrix(rot_matrix))
                        {
                            // A matrix that fails the check stays in the boxes; only the angles
                            // become N/A, and a message is shown.
                            AngleValuesUpdatedFromBackend = true;
                            AngleX.Text = "N/A";
                            AngleY.Text = "N/A";
                            AngleZ.Text = "N/A";
                            AngleValuesUpdatedFromBackend = false;
                            MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                                Properties.Resources.PopupTheMatrixFromFileIsNotATransformationMatrix,
                                Properties.Resources.PopUpMeasureProAlignmentHandle,
                                MessageBoxButton.OK, MessageBoxImage.Error);
                            return;
                        }

                        // M41 to M44 come from the boxes as they were before loading.
                        double[,] matrix = { { double.Parse(M11.Text), double.Parse(M12.Text), double.Parse(M13.Text), double.Parse(M14.Text) },
                                             { double.Parse(M21.Text), double.Parse(M22.Text), double.Parse(M23.Text), double.Parse(M24.Text) },
                                             { double.Parse(M31.Text), double.Parse(M32.Text), double.Parse(M33.Text), double.Parse(M34.Text) },
                                             { double.Parse(M41.Text), double.Parse(M42.Text), double.Parse(M43.Text), double.Parse(M44.Text) } };

                        MatrixDecomposeYawPitchRoll(matrix);
                    }
                    catch (Exception ex)
                    {
                        // Parse and conversion failures inside the reader land here and get a
                        // message; the outer catch only logs.
                        MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                            Properties.Resources.PopUpCouldNotParseTheFile,
                            Properties.Resources.PopUpMeasureProAlignmentHandle,
                            MessageBoxButton.OK, MessageBoxImage.Error);
                        LogError.logger.Error($"Exception Message: {ex.Message}");
                        LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                        return;
                    }
                }



            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

        }

        /// <summary>
        /// This function is for making class identity to wipe out transformation matrix before accepting it as NEW
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_IdentityMatrixClick(object sender, RoutedEventArgs e)
        {
            // Writes the identity matrix into all sixteen boxes and zeros into the three angle
            // boxes, formatting each value with its precision string. The constructor also calls
            // this to set the starting state.
            try
            {
                // Whip out transformation matrix and make it identity
                M11.Text = 1.ToString(DecimalPrecisionOrientation);
                M22.Text = 1.ToString(DecimalPrecisionOrientation);
                M33.Text = 1.ToString(DecimalPrecisionOrientation);
                // M44 uses the translation format while M41 to M43 use the orientation format.
                M44.Text = 1.ToString(DecimalPrecisionTranslation);

                M12.Text = 0.ToString(DecimalPrecisionOrientation);
                M13.Text = 0.ToString(DecimalPrecisionOrientation);
                M14.Text = 0.ToString(DecimalPrecisionTranslation);

                M21.Text = 0.ToString(DecimalPrecisionOrientation);
                M23.Text = 0.ToString(DecimalPrecisionOrientation);
                M24.Text = 0.ToString(DecimalPrecisionTranslation);

                M31.Text = 0.ToString(DecimalPrecisionOrientation);
                M32.Text = 0.ToString(DecimalPrecisionOrientation);
                M34.Text = 0.ToString(DecimalPrecisionTranslation);

                M41.Text = 0.ToString(DecimalPrecisionOrientation);
                M42.Text = 0.ToString(DecimalPrecisionOrientation);
                M43.Text = 0.ToString(DecimalPrecisionOrientation);

                // The flag keeps Angle_TextChanged from rebuilding the rotation while the zeros
                // are written.
                AngleValuesUpdatedFromBackend = true;
                AngleX.Text = 0.ToString(DecimalPrecisionOrientation);
                AngleY.Text = 0.ToString(DecimalPrecisionOrientation);
                AngleZ.Text = 0.ToString(DecimalPrecisionOrientation);
                AngleValuesUpdatedFromBackend = false;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

        }

        /// <summary>
        /// This function is for updating alignment frame on OK button click.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // Stores the boxes as a frame only when the rotation block passes the orthogonality
            // check; on failure a message appears, the angles show N/A and the dialog stays open.
            // The matrix is passed on as sixteen row-major values, with element [r,c] at index
            // 4r+c; for example, M24 lands at index 7.
            try
            {
                //Contruct a rotation matrix from the textboxes;
                double[,] rot_matrix =
                { { double.Parse(M11.Text), double.Parse(M12.Text), double.Parse(M13.Text) },
                { double.Parse(M21.Text), double.Parse(M22.Text), double.Parse(M23.Text) },
                { double.Parse(M31.Text), double.Parse(M32.Text), double.Parse(M33.Text) } };

                if (!ValidateTransformationMatrix(rot_matrix))
                {
                    AngleValuesUpdatedFromBackend = true;
                    AngleX.Text = "N/A";
                    AngleY.Text = "N/A";
                    AngleZ.Text = "N/A";
                    AngleValuesUpdatedFromBackend = false;
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                        Properties.Resources.PopupTheMatrixFromFileIsNotATransformationMatrix,
                        Properties.Resources.PopUpMeasureProAlignmentHandle,
                        MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                
                //load the matrix as a new matrix;
                double[] Matrix4x4 = { double.Parse(M11.Text), double.Parse(M12.Text), double.Parse(M13.Text), double.Parse(M14.Text),
                                     double.Parse(M21.Text), double.Parse(M22.Text), double.Parse(M23.Text), double.Parse(M24.Text),
                                     double.Parse(M31.Text), double.Parse(M32.Text), double.Parse(M33.Text), double.Parse(M34.Text),
                                     double.Parse(M41.Text), double.Parse(M42.Text), double.Parse(M43.Text), double.Parse(M44.Text) };

                string deviceTrackerPositionName = string.Empty;
                // With an instrument name set, the active position is looked up for that
                // instrument; otherwise the lookup without a name is used.
                if (!string.IsNullOrEmpty(ActiveInstrumentName))
                {
                    deviceTrackerPositionName = MainWinM.TreeModel.GetActiveDevicePosition(ActiveInstrumentName).DisplayName;
                }
                else
                {
                    deviceTrackerPositionName = MainWinM.TreeModel.GetActiveDevicePosition().DisplayName;
                }

                // Both checkboxes are compared with == true, so an unset (null) state counts as
                // false. The frame goes to each name in DevicePositionNamesSelected.
                MainWinM.TreeModel.AddFrameToMultipleDevicePositions(Matrix4x4, new AlignmentInfo(AlignmentName.Text, false, AddToReportCheckbox.IsChecked == true, MakeFrameActive.IsChecked == true, true),  DevicePositionNamesSelected);

                // Close runs only after the frame was added; if any step above throws, the catch
                // logs it and the dialog stays open.
                Close();
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// This function is for canceling the dialog on Cancel button click.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Close main window (cancel main dialogue)
            Close();
        }

        /// <summary>
        /// This function validates the keypress input as being numbers only
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // Rejects any typed text that holds a character other than a digit, dot or minus sign,
            // such as "a" or ",". Only the new input is tested, not the whole box, so "1-.-"
            // passes the regex. Accepted input triggers a re-check of the current boxes and a
            // refresh of the angles.
            try
            {
                Regex regex = new Regex("[^0-9.-]+");
                // Marking the event handled keeps the rejected text from being entered.
                e.Handled = regex.IsMatch(e.Text);

                if (e.Handled)
                {
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Properties.Resources.PopupTypeANumber,
                        Properties.Resources.PopUpMeasureProAlignmentHandle,
                        MessageBoxButton.OK, MessageBoxImage.Error);
                }
                else
                {
                    //Contruct a rotation matrix from the textboxes;
                    double[,] rot_matrix =
                    { { double.Parse(M11.Text), double.Parse(M12.Text), double.Parse(M13.Text) },
                      { double.Parse(M21.Text), double.Parse(M22.Text), double.Parse(M23.Text) },
                      { double.Parse(M31.Text), double.Parse(M32.Text), double.Parse(M33.Text) } };

                    // Unlike OK, an invalid rotation here only sets the angles to N/A and shows no
                    // message, so intermediate values while typing stay quiet.
                    if (!ValidateTransformationMatrix(rot_matrix))
                    {
                        AngleValuesUpdatedFromBackend = true;
                        AngleX.Text = "N/A";
                        AngleY.Text = "N/A";
                        AngleZ.Text = "N/A";
                        AngleValuesUpdatedFromBackend = false;
                        return;
                    }
                    //Contruct a rotation matrix from the textboxes which includes the translation;
                    double[,] matrix = { { double.Parse(M11.Text), double.Parse(M12.Text), double.Parse(M13.Text), double.Parse(M14.Text) },
                                         { double.Parse(M21.Text), double.Parse(M22.Text), double.Parse(M23.Text), double.Parse(M24.Text) },
                                         { double.Parse(M31.Text), double.Parse(M32.Text), double.Parse(M33.Text), double.Parse(M34.Text) },
                                         { double.Parse(M41.Text), double.Parse(M42.Text), double.Parse(M43.Text), double.Parse(M44.Text) } };

                    // A parse failure on any box, such as an empty one, throws before this call
                    // and is only logged.
                    MatrixDecomposeYawPitchRoll(matrix);
                }

                return;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

        }

        /// <summary>
        /// This function checks the input matrix to be a rotation matrix
        /// </summary>
        /// <param name="rotation"></param>
        /// <returns></returns>
        private bool ValidateTransformationMatrix(double[,] rotation)
        {
            // The result is whatever Matrix3d.IsOrthogonal reports for the 3x3 block.
            try
            {              
                Matrix3d newMtx = new Matrix3d(rotation);

                return newMtx.IsOrthogonal;                
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                // An exception while building or testing the matrix counts as invalid.
                return false;
            }
        }

        /// <summary>
        /// This function reads a rotation matrix and calculates the angles. 
        /// </summary>
        /// <param name="Matrix"></param>
        private void MatrixDecomposeYawPitchRoll( double[,] Matrix)
        {
            // Reads yaw, pitch and roll from the rotation block, taking the pitch from element
            // [2,0], and writes them in degrees to AngleZ, AngleY and AngleX in that order. For
            // example, a 90° turn about Z with rows (0,-1,0), (1,0,0) and (0,0,1) gives pitch =
            // -asin(0) = 0, yaw = atan2(1, 0) = 90 and roll = atan2(0, 1) = 0.
            try
            {
                double Y_angle, P_angle, R_angle;

                // Asin returns a value in [-π/2, π/2], so the pitch lies in [-90, 90] degrees. An
                // entry outside [-1, 1] gives NaN.
                P_angle = -Math.Asin(Matrix[2, 0]);

                // When cos(pitch) is near zero, the pitch is about ±90° and yaw and roll cannot be
                // told apart. Yaw is then fixed at 0, and roll takes the whole rotation from row
                // 0.
                if (Math.Cos(P_angle) > .0001)
                {
                    Y_angle = Math.Atan2(Matrix[1, 0], Matrix[0, 0]);
                    R_angle = Math.Atan2(Matrix[2, 1], Matrix[2, 2]);
                }
                else
                {
                    Y_angle = 0;
                    // Within 0.1 rad of +90°, the row-0 entries are used as they are; near -90°
                    // they are negated.
                    if (Math.Abs(P_angle - Math.PI / 2) < .1)
                    {

                        R_angle = Math.Atan2(Matrix[0, 1], Matrix[0, 2]);
                    }
                    else
                    {
                        R_angle = Math.Atan2(-Matrix[0, 1], -Matrix[0, 2]);
                    }
                }

                // Converts radians to degrees; for example, π/2 becomes 90.
                P_angle = (P_angle / Math.PI) * 180;
                Y_angle = (Y_angle / Math.PI) * 180;
                R_angle = (R_angle / Math.PI) * 180;

                // The flag keeps these writes from going back into Angle_TextChanged and
                // rebuilding the matrix from the new angles.
                AngleValuesUpdatedFromBackend = true;
                AngleY.Text = P_angle.ToString(DecimalPrecisionOrientation);
                AngleZ.Text = Y_angle.ToString(DecimalPrecisionOrientation);
                AngleX.Text = R_angle.ToString(DecimalPrecisionOrientation);
                AngleValuesUpdatedFromBackend = false;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }


        /// <summary>
        /// This function validates the keypress input as being numbers only
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RotationNumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // Checks the typed text joined with the box's existing text, so a box that already
            // holds N/A or another non-numeric value rejects every further key. On valid input it
            // rebuilds the rotation boxes from the three angle boxes.
            try
            {
                Regex regex = new Regex("[^0-9.-]+");
                // Because the source box's text is included, a box such as "1e3" rejects even a
                // digit.
                e.Handled = regex.IsMatch(e.Text + ((TextBox)e.Source).Text);

                if (e.Handled)
                {
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Properties.Resources.PopupTypeANumber,
                        Properties.Resources.PopUpMeasureProAlignmentHandle,
                        MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                //Get original rotation matrix from position translation 
                var frame3d = new Frame3d();

                //reconstruct the origin of the current rotation matrix
                var original_origin_vals = new Point3d(frame3d.Origin.x, frame3d.Origin.y, frame3d.Origin.z);

                //get the euler angles of the original rotations        
                RPW Euler_vals = frame3d.RotationMatrix.ToEulerAngles(EulerType.EulerRxRyRz);

                //xuse the original points and overwrite the selected one
                original_origin_vals.X = double.Parse(M14.Text);
                // A fresh Frame3d serves as a container: its origin and its roll, pitch and yaw
                // are all overwritten from the boxes before use.
                original_origin_vals.Y = double.Parse(M24.Text);
                original_origin_vals.Z = double.Parse(M34.Text);

                //modify the vector in the frame model
                frame3d.Origin = original_origin_vals.ToMathVector;

                //overwrite the euler angle value
                Euler_vals.Roll = double.Parse(AngleX.Text);
                // AngleX is roll, AngleY is pitch and AngleZ is yaw, matching how
                // MatrixDecomposeYawPitchRoll fills them. A box that does not parse throws, and
                // the matrix boxes stay unchanged.
                Euler_vals.Pitch = double.Parse(AngleY.Text);
                Euler_vals.Yaw = double.Parse(AngleZ.Text);

                //construct the new matrix
                frame3d.RotationMatrix = Matrix3d.FromEulerAngles(Euler_vals, EulerType.EulerRxRyRz);

                //set the new modified matrix
                M11.Text = frame3d.RotationMatrix[0, 0].ToString(DecimalPrecisionOrientation);
                // Only the rotation block is written back; the translation column and the bottom
                // row keep their text.
                M12.Text = frame3d.RotationMatrix[0, 1].ToString(DecimalPrecisionOrientation);
                M13.Text = frame3d.RotationMatrix[0, 2].ToString(DecimalPrecisionOrientation);
                M21.Text = frame3d.RotationMatrix[1, 0].ToString(DecimalPrecisionOrientation);
                M22.Text = frame3d.RotationMatrix[1, 1].ToString(DecimalPrecisionOrientation);
                M23.Text = frame3d.RotationMatrix[1, 2].ToString(DecimalPrecisionOrientation);
                M31.Text = frame3d.RotationMatrix[2, 0].ToString(DecimalPrecisionOrientation);
                M32.Text = frame3d.RotationMatrix[2, 1].ToString(DecimalPrecisionOrientation);
                M33.Text = frame3d.RotationMatrix[2, 2].ToString(DecimalPrecisionOrientation);
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// This function copies the matrix textboxes to the clipboard
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_CopyClick(object sender, RoutedEventArgs e)
        {
            // Copies the matrix as four lines of space-separated values, one line per row.
            // Button_OpenFileClick reads the same layout, though it takes only the first three
            // lines.
            try
            {
                //Construct a whole new [4,4] matrix string to populate the clipboard
                Clipboard.SetText(
                    M11.Text + " " + M12.Text + " " + M13.Text + " " + M14.Text + "\n" +
                    M21.Text + " " + M22.Text + " " + M23.Text + " " + M24.Text + "\n" +
                    M31.Text + " " + M32.Text + " " + M33.Text + " " + M34.Text + "\n" +
                    M41.Text + " " + M42.Text + " " + M43.Text + " " + M44.Text
                    );
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Raised through RaisedPropertyChanged. The window is its own DataContext, so its bindings
        /// listen here.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisedPropertyChanged(string propertyName)
        {
            // The null-conditional call skips raising when nothing is subscribed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #region Properties
        /// <summary>
        /// This defines if the addframe button functionality is disabled based on the selected instrument
        /// </summary>
        public bool AddFrameEnabled
        {
            get { return _AddFrameEnabled; }
            set
            {
                // Raised on every set, even when the value is unchanged.
                _AddFrameEnabled = value;
                RaisedPropertyChanged("AddFrameEnabled");
            }
        }
        #endregion
        /// <summary>
        /// This functions checks to see if the input angle textbox values are valid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Angle_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Rebuilds the 3x3 rotation boxes from the three angle boxes when an angle is edited.
            // Text with anything but digits, dots or minus signs shows a message. The literal N/A
            // is exempt and goes to the rebuild instead, where its parse throws and is only
            // logged, so the matrix stays as it is.
            try
            {
                // This happens when we get update from back end where we automatically put in values in Angle Textboxes.  When this
                // happens, we do not want to generate countless getRotMatrix callbacks on each digit.  Rather, we want to do on the right
                // one calculated from backend.  So we bail out in here where we are updating from by backend
                if (AngleValuesUpdatedFromBackend)
                {
                    return;
                }

                Regex regex = new Regex("[^0-9.-]+");

                // The whole box text is tested here, so a value such as "1e3" is rejected.
                e.Handled = regex.IsMatch(((TextBox)e.Source).Text);
                if (e.Handled && ((TextBox)e.Source).Text != "N/A")
                {
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Properties.Resources.PopupTypeANumber,
                        Properties.Resources.PopUpMeasureProAlignmentHandle, 
                        MessageBoxButton.OK, MessageBoxImage.Error);                    
                }
                else
                {
                    //Get original rotation matrix from position translation 
                    var frame3d = new Frame3d();

                    //reconstruct the origin of the current rotation matrix
                    var original_origin_vals = new Point3d(frame3d.Origin.x, frame3d.Origin.y, frame3d.Origin.z);

                    //get the euler angles of the original rotations        
                    RPW Euler_vals = frame3d.RotationMatrix.ToEulerAngles(EulerType.EulerRxRyRz);

                    //xuse the original points and overwrite the selected one
                    original_origin_vals.X = double.Parse(M14.Text);
                    original_origin_vals.Y = double.Parse(M24.Text);
                    original_origin_vals.Z = double.Parse(M34.Text);

                    //modify the vector in the frame model
                    frame3d.Origin = original_origin_vals.ToMathVector;

                    //overwrite the euler angle value
                    Euler_vals.Roll = double.Parse(AngleX.Text);
                    // This is the same rebuild as RotationNumberValidationTextBox: the origin
                    // comes from the fourth column, the angles from the boxes, and the matrix from
                    // Matrix3d.FromEulerAngles in Rx-Ry-Rz order.
                    Euler_vals.Pitch = double.Parse(AngleY.Text);
                    Euler_vals.Yaw = double.Parse(AngleZ.Text);

                    //construct the new matrix
                    frame3d.RotationMatrix = Matrix3d.FromEulerAngles(Euler_vals, EulerType.EulerRxRyRz);

                    //set the new modified matrix
                    M11.Text = frame3d.RotationMatrix[0, 0].ToString(DecimalPrecisionOrientation);
                    // Only the nine rotation boxes are rewritten; the translation boxes keep their
                    // text.
                    M12.Text = frame3d.RotationMatrix[0, 1].ToString(DecimalPrecisionOrientation);
                    M13.Text = frame3d.RotationMatrix[0, 2].ToString(DecimalPrecisionOrientation);
                    M21.Text = frame3d.RotationMatrix[1, 0].ToString(DecimalPrecisionOrientation);
                    M22.Text = frame3d.RotationMatrix[1, 1].ToString(DecimalPrecisionOrientation);
                    M23.Text = frame3d.RotationMatrix[1, 2].ToString(DecimalPrecisionOrientation);
                    M31.Text = frame3d.RotationMatrix[2, 0].ToString(DecimalPrecisionOrientation);
                    M32.Text = frame3d.RotationMatrix[2, 1].ToString(DecimalPrecisionOrientation);
                    M33.Text = frame3d.RotationMatrix[2, 2].ToString(DecimalPrecisionOrientation);
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// This function validates the keypress input of the matrix
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RotMatrix_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Re-checks the whole rotation block when a matrix box changes, then refreshes the
            // angles or shows N/A if the block is not orthogonal. A box with a non-numeric
            // character gets a message. An incomplete number such as "-" or an empty box passes
            // the regex but fails to parse, and the inner catch logs that without a message.
            try
            {
                Regex regex = new Regex("[^0-9.-]+");

                e.Handled = regex.IsMatch(((TextBox)e.Source).Text);
                if (e.Handled)
                {
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Properties.Resources.PopupTypeANumber,
                        Properties.Resources.PopUpMeasureProAlignmentHandle,
                        MessageBoxButton.OK, MessageBoxImage.Error);
                }
                else
                {
                    try
                    {
                        //Contruct a rotation matrix from the textboxes;
                        double[,] rot_matrix =
                        { { double.Parse(M11.Text), double.Parse(M12.Text), double.Parse(M13.Text) },
                          { double.Parse(M21.Text), double.Parse(M22.Text), double.Parse(M23.Text) },
                          { double.Parse(M31.Text), double.Parse(M32.Text), double.Parse(M33.Text) } };

                        if (!ValidateTransformationMatrix(rot_matrix))
                        {
                            // These N/A writes are made without AngleValuesUpdatedFromBackend, so
                            // Angle_TextChanged sees them and lets N/A through without a message.
                            AngleX.Text = "N/A";
                            AngleY.Text = "N/A";
                            AngleZ.Text = "N/A";
                            return;
                        }

                        //Contruct a rotation matrix from the textboxes which includes the translation;
                        double[,] matrix = { { double.Parse(M11.Text), double.Parse(M12.Text), double.Parse(M13.Text), double.Parse(M14.Text) },
                                         { double.Parse(M21.Text), double.Parse(M22.Text), double.Parse(M23.Text), double.Parse(M24.Text) },
                                         { double.Parse(M31.Text), double.Parse(M32.Text), double.Parse(M33.Text), double.Parse(M34.Text) },
                                         { double.Parse(M41.Text), double.Parse(M42.Text), double.Parse(M43.Text), double.Parse(M44.Text) } };
                        // A valid block updates all three angles through the shared decomposition.
                        MatrixDecomposeYawPitchRoll(matrix);
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Error($"Exception Message: {ex.Message}");
                        LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

        }

        private void DevicePositionsListBoxButton_Click(object sender, RoutedEventArgs e)
        {
            // Lets the user pick several device positions of the current instrument in a
            // multi-select popup, with the positions already chosen pre-selected.
            try
            {
                List<string> DevicePositionNames = MainWinM.TreeModel.GetDevicePositionNames(ActiveInstrumentName);

                var pw = new PopUpDialogWithTextBoxList(this, "Select Device Positions To Add Alignment Frames");

                pw.listBox.SelectionMode = SelectionMode.Multiple;

                foreach (var devicePosition in DevicePositionNames)
                {
                    pw.listBox.Items.Add(devicePosition);

                    if (DevicePositionNamesSelected.Contains(devicePosition))
                    {
                        // Pre-selection is queued at Loaded priority so it runs once the popup's
                        // list has loaded. The foreach variable is fresh on each pass, so each
                        // queued call adds its own name.
                        Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(delegate
                        {
                            pw.listBox.SelectedItems.Add(devicePosition);                            
                            return;
                        }));
                    }
                }

                // ShowDialog blocks until the popup closes.
                pw.ShowDialog();

                // On cancel the previous selection is kept; on confirm it is replaced, even by an
                // empty list.
                if (pw.CancelledClicked == false)
                {
                    DevicePositionNamesSelected = pw.listBox.SelectedItems.Cast<string>().ToList();
                    UpdateNumberOfDevicesPositionSelectedLabel(DevicePositionNamesSelected.Count);
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

        }
        private void UpdateNumberOfDevicesPositionSelectedLabel(int count)
        {
            try
            {
                // Shows and logs the number of chosen positions.
                NumberOfSelectedDPValue.Content = "Number Of Selected Device Positions: " + count.ToString();

                LogError.logger.Info("Number Of Selected Device Positions: " + count.ToString());
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }
        private void InstrumentNamesComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // SelectedValue is read as a string; a value that is not a string makes
                // ActiveInstrumentName null.
                var combobox = InstrumentNamesComboBox.SelectedValue as string;

                ActiveInstrumentName = combobox;

                // The group box is only made visible here, never hidden, so once an instrument
                // with several positions has been chosen it stays shown.
                if (MainWinM.TreeModel.GetDevicePositionNames(ActiveInstrumentName).Count > 1)
                {
                    DevicePositionSelctionGroupBox.Visibility = Visibility.Visible;
                }

                // Changing instrument drops the earlier picks and targets the new instrument's
                // active device position.
                DevicePositionNamesSelected.Clear();
                DevicePositionNamesSelected.Add(MainWinM.TreeModel.GetActiveDevicePositionName(ActiveInstrumentName));
                return;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }
    }
}
