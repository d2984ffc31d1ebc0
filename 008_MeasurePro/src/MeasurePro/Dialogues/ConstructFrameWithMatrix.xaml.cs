/*
 * Lets the user edit a 4x4 row-major transformation matrix in sixteen text boxes, keeps three
 * angle boxes in step with its upper-left 3x3 rotation, and on OK hands the flattened matrix to
 * MainWinM.TreeModel.InsertCoordinateFrame. The cells can be filled with the identity, loaded from
 * the first three lines of a text file, inverted in place or copied to the clipboard. Inversion,
 * file loading, OK and matrix edits check the rotation with ValidateTransformationMatrix, then
 * either put the DialogueNA text in the angle boxes or call MatrixDecomposeYawPitchRoll to rewrite
 * them. Editing an angle box rebuilds the rotation cells from the three angles instead.
 * MatrixUpdatedFromBackend and AnglesUpdatedFromBackend are set around programmatic writes so the
 * two TextChanged handlers return at once and the two sides do not keep rewriting each other.
 */
using API.Globals;
using MeasurePro.DialoguesModels;
using MeasurePro.Models;
using MeasurePro.Properties;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

///-----------------------------------------------------------------
///   Namespace:      MeasurePro.Dialogues
///   Class:          ConstructFrameWithMatrix
///   Description:    ConstructFrameWithMatrix Window.
///                   Allows the user to input the transformation matrix.
///                   Can load it from arbitrary text file.
///-----------------------------------------------------------------

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for ConstructFrameWithMatrix.xaml
    /// </summary>
    public partial class ConstructFrameWithMatrix : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Fixed-point format string built from the display precision setting; a precision of 3
        /// gives "F3", so 0.5 shows as "0.500". Used for the translation column (M14, M24, M34) and
        /// for M44.
        /// </summary>
        private string DecimalPrecisionTranslation { get; set; }
        /// <summary>
        /// Same kind of format string, built from the orientation precision setting; used for the
        /// rotation cells, M41 to M43 and the three angle boxes.
        /// </summary>
        private string DecimalPrecisionOrientation { get; set; }

        /// <summary>
        /// Main window model, used only by OkButton_Click to insert the finished frame into its
        /// TreeModel.
        /// </summary>
        MainWindowM MainWinM;

        // Event handler for property changes
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notifies bindings that a property changed; with no subscribers the null-conditional call
        /// does nothing.
        /// </summary>
        protected void RaisedPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// True while code, not the user, writes the angle boxes; Angle_TextChanged returns at once
        /// while it is set, so a computed angle does not rebuild the rotation cells.
        /// </summary>
        private bool AnglesUpdatedFromBackend;
        /// <summary>
        /// True while code writes the matrix cells; RotMatrix_TextChanged returns at once while it
        /// is set, so a batch of cell writes is not validated and decomposed after each single
        /// cell. Each writer clears it afterwards so later user edits are handled again.
        /// </summary>
        private bool MatrixUpdatedFromBackend;

        private string _FrameName;

        /// <summary>
        /// Name given to the new frame in OkButton_Click; the setter raises PropertyChanged on
        /// every assignment, even when the value is unchanged.
        /// </summary>
        public string FrameName
        {
            get { return _FrameName; }
            set
            {
                _FrameName = value;
                RaisedPropertyChanged("FrameName");
            }
        }

        private bool _AddToReport;

        /// <summary>
        /// Forwarded to AlignmentInfo in OkButton_Click; it stays false unless the user changes it,
        /// because the constructor never sets it.
        /// </summary>
        public bool AddToReport
        {
            get { return _AddToReport; }
            set
            {
                _AddToReport = value;
                RaisedPropertyChanged("AddToReport");
            }
        }

        private bool _MakeActive;

        /// <summary>
        /// Forwarded to AlignmentInfo in OkButton_Click; the constructor sets it to true, so this
        /// option starts switched on.
        /// </summary>
        public bool MakeActive
        {
            get { return _MakeActive; }
            set
            {
                _MakeActive = value;
                RaisedPropertyChanged("MakeActive");
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ConstructFrameWithMatrix(MainWindowM _MainWinM)
        {
            // Any exception here is logged and swallowed, so the window can still open with some
            // defaults not set.
            try
            {
                // Must run first: it creates the matrix and angle boxes that the identity fill
                // below writes to.
                InitializeComponent();
                // The format strings are built before the identity fill because that fill formats
                // every cell with them.
                DecimalPrecisionTranslation = "F" + MeasureProSetting.MPSettings.DisplayPrecision;
                DecimalPrecisionOrientation = "F" + MeasureProSetting.MPSettings.DisplayPrecisionOrientation;
                // The window is its own binding source, so bindings to FrameName, AddToReport and
                // MakeActive resolve against these properties.
                this.DataContext = this;
                MainWinM = _MainWinM;
                FrameName = MeasurePro.Properties.Resources.Frame;
                MakeActive = true;
                // Called directly with null event arguments, which the handler never reads; it
                // writes zero angles itself under both flags, so no decomposition runs.
                Button_IdentityMatrixClick(this, null); //fill the matrix with the identity matrix by default
            }
            catch (Exception E)
            {
                LogError.logger.Error("Exception Message: " + E.Message);
                LogError.logger.Error("Exception Stack Trace: " + E.StackTrace);
            }
        }

        /// <summary>
        /// Replaces the matrix with the inverse of the rigid transform it holds: the rotation is
        /// transposed and the translation becomes minus the transposed rotation times the old
        /// translation. That shortcut is the true inverse only for an orthogonal rotation, which is
        /// why the rotation is validated first.
        /// </summary>
        private void Button_InverseMatrixClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // A cell that does not parse throws into the catch below, which only logs; no cell
                // has been changed at that point.
                var m11 = Double.Parse(M11.Text);
                var m12 = Double.Parse(M12.Text);
                var m13 = Double.Parse(M13.Text);
                var m21 = Double.Parse(M21.Text);
                var m22 = Double.Parse(M22.Text);
                var m23 = Double.Parse(M23.Text);
                var m31 = Double.Parse(M31.Text);
                var m32 = Double.Parse(M32.Text);
                var m33 = Double.Parse(M33.Text);

                double[,] kRotation = { { m11, m12, m13 }, { m21, m22, m23 }, { m31, m32, m33 } };
                // On a rejected rotation the angles show DialogueNA and the method returns before
                // any cell is touched.
                if (ValidateTransformationMatrix(kRotation) == false)
                {
                    AngleRoll.Text = MeasurePro.Properties.Resources.DialogueNA;
                    AnglePitch.Text = MeasurePro.Properties.Resources.DialogueNA;
                    AngleYaw.Text = MeasurePro.Properties.Resources.DialogueNA;

                    MeasureProUtilities.DisplayMessageBox($@"{MethodBase.GetCurrentMethod().Name}", MeasurePro.Properties.Resources.PopupTheMatrixFromFileIsNotATransformationMatrix, MeasurePro.Properties.Resources.PopUpMeasureProAlignmentHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "Button_InverseMatrixClick");
                    return;
                }

                // The translation is parsed before any swap, so a bad translation cell aborts the
                // inversion and leaves the whole matrix as it was.
                var m14 = Double.Parse(M14.Text);
                var m24 = Double.Parse(M24.Text);
                var m34 = Double.Parse(M34.Text);

                // Keeps RotMatrix_TextChanged from validating the half-transposed matrix after
                // each single swap.
                MatrixUpdatedFromBackend = true;

                //transpose the matrix
                var t = M12.Text;
                // Text is swapped rather than reformatted, so the rotation cells keep their exact
                // digits; the diagonal cells and the bottom row are left as they are.
                M12.Text = M21.Text;
                M21.Text = t;

                t = M13.Text;
                M13.Text = M31.Text;
                M31.Text = t;

                t = M23.Text;
                M23.Text = M32.Text;
                M32.Text = t;

                //calculate the inverse translation with the transposed rotation
                // m11..m33 were read before the transpose, so m21 here is the original row-2
                // value, which is row 1 of the transposed rotation. The new translation is -Rᵀ·t.
                // For example, a rotation of identity with t = (1, 2, 3) gives (-1, -2, -3).
                var tdx = -(m11 * m14) - (m21 * m24) - (m31 * m34);
                var tdy = -(m12 * m14) - (m22 * m24) - (m32 * m34);
                var tdz = -(m13 * m14) - (m23 * m24) - (m33 * m34);
                // The new translation is rounded to the translation precision, so inverting twice
                // gives back the original translation only up to that rounding.
                M14.Text = tdx.ToString(DecimalPrecisionTranslation);
                M24.Text = tdy.ToString(DecimalPrecisionTranslation);
                M34.Text = tdz.ToString(DecimalPrecisionTranslation);

                MatrixUpdatedFromBackend = false;

                // Angles are recomputed from the transposed cells, since the inverse rotation
                // generally has different angles.
                MatrixDecomposeYawPitchRoll();
            }
            catch (Exception E)
            {
                LogError.logger.Error("Exception Message: " + E.Message);
                LogError.logger.Error("Exception Stack Trace: " + E.StackTrace);
            }
        }

        /// <summary>
        /// Loads the top three rows of a matrix from a user-chosen text file, one row per line,
        /// each with at least four numbers. Extra numbers on a line and any further lines are
        /// ignored, and M41 to M44 are left unchanged. For example, the line "1,0,0,5" sets M11=1,
        /// M12=0, M13=0 and M14=5.
        /// </summary>
        private void Button_OpenFileClick(object sender, RoutedEventArgs e)
        {
            try
            {
                var FileName = CFileHandle.OpenFileDialogGetFullFileLocation("Choose File Containg 4x4 Row Major Transformation Matrix.", "File(*.txt)|*.TXT|All files (*.*)|*.*", true);
                // A null or empty name ends the method without any message.
                if (string.IsNullOrEmpty(FileName))
                {
                    return;
                }

                if (!File.Exists(FileName))
                {
                    MeasureProUtilities.DisplayMessageBox($@"{MethodBase.GetCurrentMethod().Name}", MeasurePro.Properties.Resources.PopupCouldNotFindTheFile + FileName, MeasurePro.Properties.Resources.PopUpMeasureProAlignmentHandle, MessageBoxButton.OK, MessageBoxImage.Question, false, "Button_OpenFileClick");
                    return;
                }
                string myStringFIle = FileName;
                string line;
                // Splitting with RemoveEmptyEntries lets separators repeat or mix, so "1 ;  0"
                // yields just the two tokens "1" and "0".
                char[] separator = { ',', ';', ' ', '\t' };

                using (StreamReader sr = new System.IO.StreamReader(myStringFIle))
                {
                    try
                    {
                        // The flag stays set while all twelve cells are written, so no
                        // intermediate matrix is validated; the finally block clears it even on an
                        // early return.
                        MatrixUpdatedFromBackend = true;

                        //Read in line by line
                        line = sr.ReadLine();
                        // A file that runs out of lines, or a line with fewer than four tokens,
                        // ends the load quietly: rows already written stay in the cells and the
                        // angles are not recomputed.
                        if (line == null)
                            return;

                        //Values are separated by comma, semicolon, space or tab.
                        string[] arr = line.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                        if (arr.Length < 4)
                            return;

                        // A token that is not a number throws here and lands in the inner catch,
                        // which shows the could-not-parse message; rows written before it keep
                        // their new values.
                        double result1 = Convert.ToDouble(arr[0]);
                        double result2 = Convert.ToDouble(arr[1]);
                        double result3 = Convert.ToDouble(arr[2]);
                        double result4 = Convert.ToDouble(arr[3]);

                        // Values are reformatted to display precision before being written, so a
                        // file value of 0.123456 with precision 3 shows as 0.123 and later parses
                        // back as that rounded value.
                        M11.Text = result1.ToString(DecimalPrecisionOrientation);
                        M12.Text = result2.ToString(DecimalPrecisionOrientation);
                        M13.Text = result3.ToString(DecimalPrecisionOrientation);
                        M14.Text = result4.ToString(DecimalPrecisionTranslation);

                        line = sr.ReadLine();
                        if (line == null)
                            return;
                        arr = line.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                        if (arr.Length < 4)
                            return;
                        result1 = Convert.ToDouble(arr[0]);
                        result2 = Convert.ToDouble(arr[1]);
                        result3 = Convert.ToDouble(arr[2]);
                        result4 = Convert.ToDouble(arr[3]);

                        M21.Text = result1.ToString(DecimalPrecisionOrientation);
                        M22.Text = result2.ToString(DecimalPrecisionOrientation);
                        M23.Text = result3.ToString(DecimalPrecisionOrientation);
                        M24.Text = result4.ToString(DecimalPrecisionTranslation);

                        line = sr.ReadLine();
                        if (line == null)
                            return;
                        arr = line.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                        if (arr.Length < 4)
                            return;
                        result1 = Convert.ToDouble(arr[0]);
                        result2 = Convert.ToDouble(arr[1]);
                        result3 = Convert.ToDouble(arr[2]);
                        result4 = Convert.ToDouble(arr[3]);

                        M31.Text = result1.ToString(DecimalPrecisionOrientation);
                        M32.Text = result2.ToString(DecimalPrecisionOrientation);
                        M33.Text = result3.ToString(DecimalPrecisionOrientation);
                        M34.Text = result4.ToString(DecimalPrecisionTranslation);

                        // Cleared before validation so the flag covers only the cell writes; the
                        // finally block clears it again, which is harmless.
                        MatrixUpdatedFromBackend = false;

                        // The cells are read back instead of reusing the parsed file values, so
                        // validation and decomposition see the same rounded numbers the user sees.
                        var m11 = Double.Parse(M11.Text);
                        var m12 = Double.Parse(M12.Text);
                        var m13 = Double.Parse(M13.Text);
                        var m21 = Double.Parse(M21.Text);
                        var m22 = Double.Parse(M22.Text);
                        var m23 = Double.Parse(M23.Text);
                        var m31 = Double.Parse(M31.Text);
                        var m32 = Double.Parse(M32.Text);
                        var m33 = Double.Parse(M33.Text);

                        double[,] kRotation = { { m11, m12, m13 }, { m21, m22, m23 }, { m31, m32, m33 } };
                        // A rotation that fails the check stays in the cells, but the angles show
                        // DialogueNA and an error message is shown.
                        if (ValidateTransformationMatrix(kRotation) == false)
                        {
                            AngleRoll.Text = MeasurePro.Properties.Resources.DialogueNA;
                            AnglePitch.Text = MeasurePro.Properties.Resources.DialogueNA;
                            AngleYaw.Text = MeasurePro.Properties.Resources.DialogueNA;

                            MeasureProUtilities.DisplayMessageBox($@"{MethodBase.GetCurrentMethod().Name}", MeasurePro.Properties.Resources.PopupTheMatrixFromFileIsNotATransformationMatrix, MeasurePro.Properties.Resources.PopUpMeasureProAlignmentHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "Button_OpenFileClick");
                            return;
                        }

                        MatrixDecomposeYawPitchRoll();
                    }
                    catch (Exception E)
                    {
                        // Read and parse errors in this block are reported to the user and logged;
                        // the outer catch handles errors raised outside it, such as from the file
                        // dialog or from opening the reader.
                        MeasureProUtilities.DisplayMessageBox($@"{MethodBase.GetCurrentMethod().Name}", MeasurePro.Properties.Resources.PopUpCouldNotParseTheFile, MeasurePro.Properties.Resources.PopUpMeasureProAlignmentHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "Button_OpenFileClick");
                        LogError.logger.Error("Exception Message: " + E.Message);
                        LogError.logger.Error("Exception Stack Trace: " + E.StackTrace);
                        return;
                    }
                    finally
                    {
                        MatrixUpdatedFromBackend = false;
                    }
                }
            }
            catch (Exception E)
            {
                LogError.logger.Error("Exception Message: " + E.Message);
                LogError.logger.Error("Exception Stack Trace: " + E.StackTrace);
            }
        }

        /// <summary>
        /// Writes the identity: ones on the diagonal, zeros elsewhere and all three angles zero,
        /// which is the identity's own decomposition, so no decomposition call is needed. Both
        /// flags are held for the whole write so neither TextChanged handler reacts.
        /// </summary>
        private void Button_IdentityMatrixClick(object sender, RoutedEventArgs e)
        {
            try
            {
                MatrixUpdatedFromBackend = true;
                AnglesUpdatedFromBackend = true;
                M11.Text = (1.0).ToString(DecimalPrecisionOrientation);
                M12.Text = (0.0).ToString(DecimalPrecisionOrientation);
                M13.Text = (0.0).ToString(DecimalPrecisionOrientation);
                M14.Text = (0.0).ToString(DecimalPrecisionTranslation);
                M21.Text = (0.0).ToString(DecimalPrecisionOrientation);
                M22.Text = (1.0).ToString(DecimalPrecisionOrientation);
                M23.Text = (0.0).ToString(DecimalPrecisionOrientation);
                M24.Text = (0.0).ToString(DecimalPrecisionTranslation);
                M31.Text = (0.0).ToString(DecimalPrecisionOrientation);
                M32.Text = (0.0).ToString(DecimalPrecisionOrientation);
                M33.Text = (1.0).ToString(DecimalPrecisionOrientation);
                M34.Text = (0.0).ToString(DecimalPrecisionTranslation);
                M41.Text = (0.0).ToString(DecimalPrecisionOrientation);
                M42.Text = (0.0).ToString(DecimalPrecisionOrientation);
                M43.Text = (0.0).ToString(DecimalPrecisionOrientation);
                // M44 uses the translation format, while M41 to M43 use the orientation format.
                M44.Text = (1.0).ToString(DecimalPrecisionTranslation);
                AngleRoll.Text = (0.0).ToString(DecimalPrecisionOrientation);
                AnglePitch.Text = (0.0).ToString(DecimalPrecisionOrientation);
                AngleYaw.Text = (0.0).ToString(DecimalPrecisionOrientation);
                MatrixUpdatedFromBackend = false;
                AnglesUpdatedFromBackend = false;
            }
            catch (Exception E)
            {
                LogError.logger.Error("Exception Message: " + E.Message);
                LogError.logger.Error("Exception Stack Trace: " + E.StackTrace);
            }
        }

        /// <summary>
        /// Validates the rotation, flattens all sixteen cells in row-major order and asks the tree
        /// model to insert a coordinate frame; the window closes only when that call returns
        /// MP_TASK_SUCCESS.
        /// </summary>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A cell that does not parse throws into the catch, which only logs, so the window
                // stays open and no message is shown.
                var m11 = Double.Parse(M11.Text);
                var m12 = Double.Parse(M12.Text);
                var m13 = Double.Parse(M13.Text);
                var m21 = Double.Parse(M21.Text);
                var m22 = Double.Parse(M22.Text);
                var m23 = Double.Parse(M23.Text);
                var m31 = Double.Parse(M31.Text);
                var m32 = Double.Parse(M32.Text);
                var m33 = Double.Parse(M33.Text);
                //check if it is a valid transformation matrix
                double[,] kRotation = { { m11, m12, m13 }, { m21, m22, m23 }, { m31, m32, m33 } };
                // Only the 3x3 rotation is checked here; the translation column and the bottom row
                // are passed on as typed.
                if (ValidateTransformationMatrix(kRotation) == false)
                {
                    AngleRoll.Text = MeasurePro.Properties.Resources.DialogueNA;
                    AnglePitch.Text = MeasurePro.Properties.Resources.DialogueNA;
                    AngleYaw.Text = MeasurePro.Properties.Resources.DialogueNA;

                    MeasureProUtilities.DisplayMessageBox($@"{MethodBase.GetCurrentMethod().Name}", MeasurePro.Properties.Resources.PopupTheMatrixFromFileIsNotATransformationMatrix, MeasurePro.Properties.Resources.PopUpMeasureProAlignmentHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "OkButton_Click");

                    return;
                }

                var m14 = Double.Parse(M14.Text);
                var m24 = Double.Parse(M24.Text);
                var m34 = Double.Parse(M34.Text);
                var m41 = Double.Parse(M41.Text);
                var m42 = Double.Parse(M42.Text);
                var m43 = Double.Parse(M43.Text);
                var m44 = Double.Parse(M44.Text);

                // Row-major order: entries 0 to 3 are the first row, so the identity with
                // translation (1, 2, 3) gives 1,0,0,1, 0,1,0,2, 0,0,1,3, 0,0,0,1.
                double[] transform = { m11, m12, m13, m14, m21, m22, m23, m24, m31, m32, m33, m34, m41, m42, m43, m44 };

                //Insert command into mainwindow
                var ret = MainWinM.TreeModel.InsertCoordinateFrame(transform, new AlignmentInfo(FrameName, false, AddToReport, MakeActive, true));


                // The returned code decides the outcome: success closes the dialog, while the
                // invalid-matrix code and any other code each show their own message and keep the
                // dialog open for correction.
                if (ret == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    Close();
                    return;
                }
                else if (ret == MPError.ErrorCode.MP_COORDINATE_FRAME_INVALID_TRANSFORMATION_MATRIX)
                {
                    MeasureProUtilities.DisplayMessageBox($@"{MethodBase.GetCurrentMethod().Name}", "Invalid Transformation Matrix! Frame Could Not Be Created.", "MeasurePro Alignment Handle", MessageBoxButton.OK, MessageBoxImage.Error, false, "OkButton_Click");
                    return;
                }
                else
                {
                    MeasureProUtilities.DisplayMessageBox($@"{MethodBase.GetCurrentMethod().Name}", "Error Creating Frame.", "MeasurePro Alignment Handle", MessageBoxButton.OK, MessageBoxImage.Error, false, "OkButton_Click");
                    return;
                }
            }
            catch (Exception E)
            {
                LogError.logger.Error("Exception Message: " + E.Message);
                LogError.logger.Error("Exception Stack Trace: " + E.StackTrace);
            }
        }

        /// <summary>
        /// Closes without inserting anything, so all edits are discarded.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Checks newly typed text in e.Text: any character other than a digit, '.' or '-' sets
        /// Handled, shows an error and stops, so "7" passes and "e" is rejected. Otherwise it
        /// re-validates the rotation from the cells as they read now, which does not include
        /// e.Text, and then refreshes the angles or sets them to DialogueNA.
        /// </summary>
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            try
            {
                // The pattern matches any run of disallowed characters anywhere in the text; it
                // does not check where '.' or '-' are placed, so such input reaches Double.Parse,
                // which throws.
                Regex regex = new Regex(@"[^0-9.-]+"); //all other but digits, . and -
                e.Handled = regex.IsMatch(e.Text);

                if (e.Handled == true)
                {
                    MeasureProUtilities.DisplayMessageBox($@"{MethodBase.GetCurrentMethod().Name}", MeasurePro.Properties.Resources.PopupTypeANumber, MeasurePro.Properties.Resources.PopUpMeasureProAlignmentHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "NumberValidationTextBox");

                    return;
                }
                else
                {
                    //try to change the angles 
                    try
                    {
                        // A cell that does not parse, such as one holding only "-", throws into
                        // the inner catch and the angles are left as they were.
                        var m11 = Double.Parse(M11.Text);
                        var m12 = Double.Parse(M12.Text);
                        var m13 = Double.Parse(M13.Text);
                        var m21 = Double.Parse(M21.Text);
                        var m22 = Double.Parse(M22.Text);
                        var m23 = Double.Parse(M23.Text);
                        var m31 = Double.Parse(M31.Text);
                        var m32 = Double.Parse(M32.Text);
                        var m33 = Double.Parse(M33.Text);

                        double[,] kRotation = { { m11, m12, m13 }, { m21, m22, m23 }, { m31, m32, m33 } };
                        //check if the matrix is a valid transformation matrix
                        if (ValidateTransformationMatrix(kRotation) == false)
                        {
                            AngleRoll.Text = MeasurePro.Properties.Resources.DialogueNA;
                            AnglePitch.Text = MeasurePro.Properties.Resources.DialogueNA;
                            AngleYaw.Text = MeasurePro.Properties.Resources.DialogueNA;
                            return;
                        }

                        MatrixDecomposeYawPitchRoll();
                    }
                    catch (Exception E)
                    {
                        LogError.logger.Error("Exception Message: " + E.Message);
                        LogError.logger.Error("Exception Stack Trace: " + E.StackTrace);
                    }
                }
            }
            catch (Exception E)
            {
                LogError.logger.Error("Exception Message: " + E.Message);
                LogError.logger.Error("Exception Stack Trace: " + E.StackTrace);
            }
        }

        /// <summary>
        /// Checks only the 3x3 rotation passed in, by building a Matrix3d and returning its
        /// IsOrthogonal result. Any exception while doing so is logged and treated as invalid, so
        /// callers need only test the boolean.
        /// </summary>
        private bool ValidateTransformationMatrix(double[,] rotation)
        {
            try
            {
                Matrix3d k = new Matrix3d(rotation);
                return k.IsOrthogonal;
            }
            catch (Exception E)
            {
                LogError.logger.Error("Exception Message: " + E.Message);
                LogError.logger.Error("Exception Stack Trace: " + E.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Turns the rotation cells into three angles in degrees and writes them to the angle
        /// boxes. p is minus the arcsine of the row-3, column-1 entry, and the other two come from
        /// atan2 of other entries. For the identity, p = -asin(0) = 0, cos 0 = 1 and both atan2
        /// calls give atan2(0, 1) = 0, so all three angles are 0.
        /// </summary>
        private void MatrixDecomposeYawPitchRoll()
        {
            try
            {
                //read the angles from the matrix
                var m11 = Double.Parse(M11.Text);
                var m12 = Double.Parse(M12.Text);
                var m13 = Double.Parse(M13.Text);
                var m21 = Double.Parse(M21.Text);
                var m22 = Double.Parse(M22.Text);
                var m23 = Double.Parse(M23.Text);
                var m31 = Double.Parse(M31.Text);
                var m32 = Double.Parse(M32.Text);
                var m33 = Double.Parse(M33.Text);

                double[,] kRotation = { { m11, m12, m13 }, { m21, m22, m23 }, { m31, m32, m33 } };

                double a32, p, rVal;

                // Math.Asin returns NaN when its argument lies outside [-1, 1]; NaN fails both the
                // cosine test and the closeness test below, so the last atan2 branch is used.
                p = -Math.Asin(kRotation[2, 0]);

                // A cosine above 0.0001 means p is more than about 0.0057 degrees away from ±90.
                // Closer than that, yaw and roll cannot be told apart, so yaw is fixed at 0 and
                // roll takes all of the remaining rotation.
                if (Math.Cos(p) > 0.0001)
                {
                    rVal = Math.Atan2(kRotation[1, 0], kRotation[0, 0]);
                    a32 = Math.Atan2(kRotation[2, 1], kRotation[2, 2]);
                }
                else
                {
                    rVal = 0;
                    // Separates p = +π/2 from p = -π/2; the two differ by π, so a tolerance of 0.1
                    // is ample. For a row-3, column-1 value of -1, p = -asin(-1) = +π/2 and roll =
                    // atan2(M12, M13); for +1, p = -π/2 and both atan2 arguments are negated.
                    if (Math.Abs(p - Math.PI / 2) < 0.1)
                        a32 = Math.Atan2(kRotation[0, 1], kRotation[0, 2]);
                    else
                        a32 = Math.Atan2(-(kRotation[0, 1]), -(kRotation[0, 2]));
                }

                // Radians to degrees; for example, p = π/2 becomes 90.
                p = p / Math.PI * 180;
                rVal = rVal / Math.PI * 180;
                a32 = a32 / Math.PI * 180;

                AnglesUpdatedFromBackend = true; //need to set it, otherwise it will rewrite the matrix once again.

                AngleRoll.Text = a32.ToString(DecimalPrecisionOrientation);
                AnglePitch.Text = p.ToString(DecimalPrecisionOrientation);
                AngleYaw.Text = rVal.ToString(DecimalPrecisionOrientation);

                // Cleared right after the three writes so that later user edits of an angle box
                // rebuild the matrix again.
                AnglesUpdatedFromBackend = false;
            }
            catch (Exception E)
            {
                LogError.logger.Error("Exception Message: " + E.Message);
                LogError.logger.Error("Exception Stack Trace: " + E.StackTrace);
            }
        }

        //copies the edited matrix to clipboard
        private void Button_CopyClick(object sender, RoutedEventArgs e)
        {
            // Rows are joined with "\n" and cells with single spaces, a layout
            // Button_OpenFileClick accepts, so the copied text saved to a file reloads its first
            // three rows. Clipboard failures are only logged.
            try
            {
                Clipboard.SetText(M11.Text + " " + M12.Text + " " + M13.Text + " " + M14.Text + "\n" + M21.Text + " " + M22.Text + " " + M23.Text + " " + M24.Text + "\n" + M31.Text + " " + M32.Text + " " + M33.Text + " " + M34.Text + "\n" + M41.Text + " " + M42.Text + " " + M43.Text + " " + M44.Text);
            }
            catch (Exception E)
            {
                LogError.logger.Error("Exception Message: " + E.Message);
                LogError.logger.Error("Exception Stack Trace: " + E.StackTrace);
            }
        }

        /// <summary>
        /// Rebuilds the rotation cells from the three angle boxes when an angle changes. It returns
        /// at once during code-driven angle writes and when the changed box reads "N/A". The whole
        /// text of the box, not just the new character, is checked against the same character
        /// pattern.
        /// </summary>
        private void Angle_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (AnglesUpdatedFromBackend == true)
                    return;
                if ((e.Source as TextBox).Text == "N/A")
                    return;
                Regex regex = new Regex(@"[^0-9.-]+"); //all other but digits, . and -
                e.Handled = regex.IsMatch((e.Source as TextBox).Text);

                if (e.Handled == true && (e.Source as TextBox).Text != "N/A")
                {
                    MeasureProUtilities.DisplayMessageBox($@"{MethodBase.GetCurrentMethod().Name}", MeasurePro.Properties.Resources.PopupTypeANumber, MeasurePro.Properties.Resources.PopUpMeasureProAlignmentHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "Angle_TextChanged");
                }
                else
                {
                    // Only the rotation of this Frame3d is written back; its origin is taken from
                    // the translation cells, but those cells are not rewritten and keep their
                    // text.
                    Frame3d Frame = new Frame3d();
                    Point3D NewOrigin = new Point3D(Frame.Origin.x, Frame.Origin.y, Frame.Origin.z);
                    // A translation or angle box that does not parse, such as one left empty or
                    // holding only "-", throws; the catch only logs, so the rotation cells keep
                    // their previous values.
                    NewOrigin.X = Double.Parse(M14.Text);
                    NewOrigin.Y = Double.Parse(M24.Text);
                    NewOrigin.Z = Double.Parse(M34.Text);
                    Frame.Origin = NewOrigin.ToMathVector;
                    // The angle boxes are passed in the order pitch, yaw, roll, and the rotation
                    // is built with the EulerType.EulerRxRyRz convention.
                    RPW RotationFrame = new RPW(Double.Parse(AnglePitch.Text), Double.Parse(AngleYaw.Text), Double.Parse(AngleRoll.Text));
                    Frame.RotationMatrix = Matrix3d.FromEulerAngles(RotationFrame, EulerType.EulerRxRyRz);
                    //update the matrix
                    MatrixUpdatedFromBackend = true;
                    // These writes happen under MatrixUpdatedFromBackend, so RotMatrix_TextChanged
                    // does not decompose each partly written matrix back into the angle boxes
                    // while the user is still editing one.
                    M11.Text = Frame.RotationMatrix[0, 0].ToString(DecimalPrecisionOrientation);
                    M12.Text = Frame.RotationMatrix[0, 1].ToString(DecimalPrecisionOrientation);
                    M13.Text = Frame.RotationMatrix[0, 2].ToString(DecimalPrecisionOrientation);
                    M21.Text = Frame.RotationMatrix[1, 0].ToString(DecimalPrecisionOrientation);
                    M22.Text = Frame.RotationMatrix[1, 1].ToString(DecimalPrecisionOrientation);
                    M23.Text = Frame.RotationMatrix[1, 2].ToString(DecimalPrecisionOrientation);
                    M31.Text = Frame.RotationMatrix[2, 0].ToString(DecimalPrecisionOrientation);
                    M32.Text = Frame.RotationMatrix[2, 1].ToString(DecimalPrecisionOrientation);
                    M33.Text = Frame.RotationMatrix[2, 2].ToString(DecimalPrecisionOrientation);
                    MatrixUpdatedFromBackend = false;
                }
            }
            catch (Exception E)
            {
                LogError.logger.Error("Exception Message: " + E.Message);
                LogError.logger.Error("Exception Stack Trace: " + E.StackTrace);
            }
        }

        /// <summary>
        /// Handles a change in a matrix cell: text with disallowed characters is rejected with a
        /// message; otherwise the whole rotation is re-validated and the angles are either
        /// recomputed or set to DialogueNA.
        /// </summary>
        private void RotMatrix_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Returns during code-driven matrix writes, so a batch of cells is checked only
                // once, after all of them are written.
                if (MatrixUpdatedFromBackend == true)
                    return;
                Regex regex = new Regex(@"[^0-9.-]+"); //all other but digits, . and -
                // Checks the entire text of the box, so "1e-3" is rejected even though
                // Double.Parse would accept it.
                e.Handled = regex.IsMatch((e.Source as TextBox).Text);

                if (e.Handled == true)
                {
                    MeasureProUtilities.DisplayMessageBox($@"{MethodBase.GetCurrentMethod().Name}", MeasurePro.Properties.Resources.PopupTypeANumber, MeasurePro.Properties.Resources.PopUpMeasureProAlignmentHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "RotMatrix_TextChanged");
                    return;
                }
                else
                {
                    //try to change the angles
                    try
                    {
                        // Partly typed values such as "-" or "." make Double.Parse throw into the
                        // inner catch, so the angles stay unchanged until the cell holds a full
                        // number.
                        var m11 = Double.Parse(M11.Text);
                        var m12 = Double.Parse(M12.Text);
                        var m13 = Double.Parse(M13.Text);
                        var m21 = Double.Parse(M21.Text);
                        var m22 = Double.Parse(M22.Text);
                        var m23 = Double.Parse(M23.Text);
                        var m31 = Double.Parse(M31.Text);
                        var m32 = Double.Parse(M32.Text);
                        var m33 = Double.Parse(M33.Text);

                        double[,] kRotation = { { m11, m12, m13 }, { m21, m22, m23 }, { m31, m32, m33 } };

                        //check if the matrix is a valid transformation matrix
                        if (ValidateTransformationMatrix(kRotation) == false)
                        {
                            // While a cell is being typed, the rotation is often not orthogonal,
                            // so the angles show DialogueNA until all nine cells again form a
                            // valid rotation.
                            AngleRoll.Text = MeasurePro.Properties.Resources.DialogueNA;
                            AnglePitch.Text = MeasurePro.Properties.Resources.DialogueNA;
                            AngleYaw.Text = MeasurePro.Properties.Resources.DialogueNA;
                            return;
                        }
                        MatrixDecomposeYawPitchRoll();
                    }
                    catch (Exception E)
                    {
                        LogError.logger.Error("Exception Message: " + E.Message);
                        LogError.logger.Error("Exception Stack Trace: " + E.StackTrace);
                    }
                }
            }
            catch (Exception E)
            {
                LogError.logger.Error("Exception Message: " + E.Message);
                LogError.logger.Error("Exception Stack Trace: " + E.StackTrace);
            }
        }
    }
}
