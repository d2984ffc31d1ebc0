/*
 * Shows a coordinate frame's 4x4 row-major transform in sixteen text boxes and three
 * roll/pitch/yaw boxes, and on OK either inserts a new frame or replaces the given one through the
 * main window model's TreeModel. The two views are kept in step: editing rotation cells
 * re-validates the upper 3x3 and recomputes the angles through MatrixDecomposeYawPitchRoll, and
 * editing an angle rebuilds the rotation cells from Euler angles. MatrixUpdatedFromBackend and
 * AnglesUpdatedFromBackend are raised around writes made by code, so the TextChanged handlers skip
 * them and the two views do not feed back into each other. The matrix can be reset to identity,
 * inverted, loaded from a text file or copied to the clipboard. When the upper 3x3 is not
 * orthogonal, the angle boxes show "N/A" and OK refuses the matrix. Every handler except Cancel
 * catches all exceptions and only logs them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.IO;
using MeasurePro.Models;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for EditFrame.xaml
    /// </summary>
    public partial class EditFrame : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Needed by the XAML bindings, because the constructor sets DataContext to the window
        /// itself.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given name. Each setter passes its name as a string
        /// literal, so renaming a property means updating that string too.
        /// </summary>
        protected void RaisedPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Holds the TreeModel that OkButton_Click uses to insert, edit and rename frames.
        /// </summary>
        private MainWindowM MainWinM;
        private string _FrameName;
        /// <summary>
        /// Starts as the frame's DisplayName. When an existing frame is edited, a value that
        /// differs from the original makes OK rename the frame before replacing it.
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
        private bool _CreateNewFrame;
        /// <summary>
        /// Chooses whether OK inserts a new frame or edits the given one. The constructor never
        /// sets it, so it stays false unless a binding or the caller changes it.
        /// </summary>
        public bool CreateNewFrame
        {
            get { return _CreateNewFrame; }
            set
            {
                _CreateNewFrame = value;
                RaisedPropertyChanged("CreateNewFrame");
            }
        }
        private bool _AddToReport;
        /// <summary>
        /// Passed to AlignmentInfo when a frame is inserted, or straight to EditCoordinateFrame
        /// when one is edited.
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
        /// Starts from frame.IsThisActive and becomes the IsThisActive value of the inserted or
        /// replacement frame.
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
        /// Stays true while code writes the angle boxes. Angle_TextChanged then returns at once
        /// instead of rebuilding the matrix from angles that are only partly written.
        /// </summary>
        private bool AnglesUpdatedFromBackend { get; set; } = false;
        /// <summary>
        /// Stays true while code writes matrix cells. Without it, each of the nine rotation-cell
        /// writes would make RotMatrix_TextChanged validate and decompose a half-updated matrix.
        /// </summary>
        private bool MatrixUpdatedFromBackend { get; set; } = false;
        /// <summary>
        /// A standard fixed-point format string. A display precision of 3 gives "F3", which shows 1
        /// as "1.000". It is used for the translation column M14/M24/M34.
        /// </summary>
        private string DecimalPrecisionTranslation { get; set; }
        /// <summary>
        /// The same kind of format string, used for rotation cells and for the three angle boxes.
        /// </summary>
        private string DecimalPrecisionOrientation { get; set; }
        /// <summary>
        /// The frame being edited. OK multiplies its Frame by the entered matrix, so what the user
        /// types acts relative to this frame.
        /// </summary>
        private API.Globals.CoordinateFrame Frame { get; set; }

        public EditFrame(MainWindowM _MainWinM, API.Globals.CoordinateFrame frame)
        {
            try
            {
                InitializeComponent();
                Frame = frame;
                // Both precisions are read once here, so changing the settings while the dialog is
                // open does not change its formatting.
                DecimalPrecisionTranslation = "F" + DialoguesModels.MeasureProSetting.MPSettings.DisplayPrecision.ToString();
                DecimalPrecisionOrientation = "F" + DialoguesModels.MeasureProSetting.MPSettings.DisplayPrecisionOrientation.ToString();
                // Lets the XAML bind directly to FrameName, CreateNewFrame, AddToReport and
                // MakeActive on this window.
                this.DataContext = this;
                MainWinM = _MainWinM;

                FrameName = frame.DisplayName;
                MakeActive = frame.IsThisActive;

                // The identity handler is called directly with null event data. The dialog
                // therefore always opens with an identity matrix and zero angles rather than the
                // frame's current transform, and OK with no edits composes the frame with
                // identity.
                Button_IdentityMatrixClick(this, null);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Inverts a rigid transform [R|t] as [Rᵀ | -Rᵀt]. The rotation is transposed in place by
        /// swapping the off-diagonal pairs, and the new translation is computed from the already
        /// swapped cells. Example: with R the identity and t=(1,2,3), the translation becomes
        /// (-1,-2,-3).
        /// </summary>
        private void Button_InverseMatrixClick(object sender, RoutedEventArgs e)
        {
            try
            {
                ///Check for matrix to be orthogonal
                double[,] rotation = new double[3, 3]
                {
                    { double.Parse(M11.Text), double.Parse(M12.Text), double.Parse(M13.Text) },
                    { double.Parse(M21.Text), double.Parse(M22.Text), double.Parse(M23.Text) },
                    { double.Parse(M31.Text), double.Parse(M32.Text), double.Parse(M33.Text) },
                };

                // Validation comes first because the transpose equals the inverse only when R is
                // orthogonal. If it fails, the angles become "N/A" and the matrix is left
                // untouched.
                if (!ValidateTransformationMatrix(rotation))
                {
                    // The angle flag is not raised here. Angle_TextChanged still fires but returns
                    // on its own "N/A" check.
                    AngleRoll.Text = "N/A";
                    AnglePitch.Text = "N/A";
                    AngleYaw.Text = "N/A";
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopupTheMatrixFromFileIsNotATransformationMatrix, MeasurePro.Properties.Resources.PopUpMeasureProAlignmentHandle,
                        MessageBoxButton.OK, MessageBoxImage.Hand, false, "Button_InverseMatrixClick");
                    return;
                }

                // The old translation is read before any cell changes, because the formula below
                // needs the original t.
                float t1 = float.Parse(M14.Text);
                float t2 = float.Parse(M24.Text);
                float t3 = float.Parse(M34.Text);

                // Stops RotMatrix_TextChanged from validating after each single swap, when the
                // matrix is only partly transposed.
                MatrixUpdatedFromBackend = true;

                string temp = M12.Text;
                string temp1 = M13.Text;
                string temp2 = M23.Text;

                M12.Text = M21.Text;
                M21.Text = temp;

                M13.Text = M31.Text;
                M31.Text = temp1;

                M23.Text = M32.Text;
                M32.Text = temp2;

                // Each new component is minus the dot product of a row of the transposed R with
                // the old t. Because the cells already hold Rᵀ, reading M11, M12, M13 gives the
                // first row of Rᵀ.
                float X = -(float.Parse(M11.Text) * t1) - (float.Parse(M12.Text) * t2) - (float.Parse(M13.Text) * t3);
                float Y = -(float.Parse(M21.Text) * t1) - (float.Parse(M22.Text) * t2) - (float.Parse(M23.Text) * t3);
                float Z = -(float.Parse(M31.Text) * t1) - (float.Parse(M32.Text) * t2) - (float.Parse(M33.Text) * t3);

                M14.Text = X.ToString(DecimalPrecisionTranslation);
                M24.Text = Y.ToString(DecimalPrecisionTranslation);
                M34.Text = Z.ToString(DecimalPrecisionTranslation);

                MatrixUpdatedFromBackend = false;

                // Called after the flag is cleared, so the angles are recomputed once from the
                // finished inverse.
                MatrixDecomposeYawPitchRoll();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Loads the first three lines of a text file. Each line needs at least four numbers,
        /// separated by spaces, commas, semicolons or tabs; the first three fill a rotation row and
        /// the fourth fills that row's translation cell. Example: "1, 0, 0, 5" sets M11=1, M12=0,
        /// M13=0 and M14=5. The fourth matrix row is never read, so M41 to M44 keep their values.
        /// </summary>
        private void Button_OpenFileClick(object sender, RoutedEventArgs e)
        {
            try
            {
                string file_name = CFileHandle.OpenFileDialogGetFullFileLocation("Choose File Containg 4x4 Row Major Transformation Matrix.",
                    "File(*.txt)|*.TXT|" + "All files (*.*)|*.*");

                // An empty result means the file dialog returned no path, so nothing changes.
                if (string.IsNullOrEmpty(file_name))
                {
                    return;
                }

                if (!File.Exists(file_name))
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopupCouldNotFindTheFile + file_name, MeasurePro.Properties.Resources.PopUpMeasureProAlignmentHandle,
                        MessageBoxButton.OK, MessageBoxImage.Question, false, "Button_OpenFileClick");
                    return;
                }

                string strFilePath = file_name;
                // Closed by the inner finally on every exit path, including the early returns.
                TextReader ipFile = new StreamReader(strFilePath);

                char[] delimiters = new char[] { ' ', ',', ';', '\t' };
                
                try
                {
                    ///Read the data
                    MatrixUpdatedFromBackend = true;
                    // The flag is raised before the first cell write. A missing line, or a line
                    // with fewer than four fields, returns early and leaves the rows already
                    // written in place. Validation and decomposition are then skipped, so the
                    // angle boxes keep their previous values.
                    string posInfo = ipFile.ReadLine();
                    if (posInfo == null)
                    {
                        return;
                    }
                    string[] splitPosList = posInfo.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
                    if (splitPosList.Length < 4)
                    {
                        return;
                    }
                    double dX = Convert.ToDouble(splitPosList[0]);
                    double dY = Convert.ToDouble(splitPosList[1]);
                    double dZ = Convert.ToDouble(splitPosList[2]);
                    double kappa = Convert.ToDouble(splitPosList[3]);

                    M11.Text = dX.ToString(DecimalPrecisionOrientation);
                    M12.Text = dY.ToString(DecimalPrecisionOrientation);
                    M13.Text = dZ.ToString(DecimalPrecisionOrientation);
                    M14.Text = kappa.ToString(DecimalPrecisionTranslation);

                    posInfo = ipFile.ReadLine();
                    if (posInfo == null)
                    {
                        return;
                    }
                    splitPosList = posInfo.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
                    if (splitPosList.Length < 4)
                    {
                        return;
                    }
                    dX = Convert.ToDouble(splitPosList[0]);
                    dY = Convert.ToDouble(splitPosList[1]);
                    dZ = Convert.ToDouble(splitPosList[2]);
                    kappa = Convert.ToDouble(splitPosList[3]);

                    M21.Text = dX.ToString(DecimalPrecisionOrientation);
                    M22.Text = dY.ToString(DecimalPrecisionOrientation);
                    M23.Text = dZ.ToString(DecimalPrecisionOrientation);
                    M24.Text = kappa.ToString(DecimalPrecisionTranslation);

                    posInfo = ipFile.ReadLine();
                    if (posInfo == null)
                    {
                        return;
                    }
                    splitPosList = posInfo.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
                    if (splitPosList.Length < 4)
                    {
                        return;
                    }
                    dX = Convert.ToDouble(splitPosList[0]);
                    dY = Convert.ToDouble(splitPosList[1]);
                    dZ = Convert.ToDouble(splitPosList[2]);
                    kappa = Convert.ToDouble(splitPosList[3]);

                    M31.Text = dX.ToString(DecimalPrecisionOrientation);
                    M32.Text = dY.ToString(DecimalPrecisionOrientation);
                    M33.Text = dZ.ToString(DecimalPrecisionOrientation);
                    M34.Text = kappa.ToString(DecimalPrecisionTranslation);

                    // Cleared before the check below, which parses the cells again from their
                    // formatted text. Validation therefore sees values rounded to the display
                    // precision, not the raw values from the file.
                    MatrixUpdatedFromBackend = false;

                    ///Check for matrix to be orthogonal
                    double[,] rotation = new double[3, 3]
                    {
                        { double.Parse(M11.Text), double.Parse(M12.Text), double.Parse(M13.Text) },
                        { double.Parse(M21.Text), double.Parse(M22.Text), double.Parse(M23.Text) },
                        { double.Parse(M31.Text), double.Parse(M32.Text), double.Parse(M33.Text) },
                    };

                    // A non-orthogonal matrix stays loaded in the cells, but the angles show "N/A"
                    // and a message explains why.
                    if (!ValidateTransformationMatrix(rotation))
                    {
                        AngleRoll.Text = "N/A";
                        AnglePitch.Text = "N/A";
                        AngleYaw.Text = "N/A";
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopupTheMatrixFromFileIsNotATransformationMatrix, MeasurePro.Properties.Resources.PopUpMeasureProAlignmentHandle,
                            MessageBoxButton.OK, MessageBoxImage.Hand, false, "Button_OpenFileClick");
                        return;
                    }

                    MatrixDecomposeYawPitchRoll();
                }
                catch (Exception ex)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpCouldNotParseTheFile, MeasurePro.Properties.Resources.PopUpMeasureProAlignmentHandle,
                        MessageBoxButton.OK, MessageBoxImage.Hand, false, "Button_OpenFileClick");
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                    return;
                }
                finally
                {
                    // Runs on every exit from the inner try, so the flag never stays raised after
                    // a short or bad file.
                    MatrixUpdatedFromBackend = false;
                    ipFile.Dispose();
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Writes all sixteen cells and the three angles with both flags raised, so neither
        /// TextChanged handler reacts. The constructor also uses it to set the starting state.
        /// </summary>
        private void Button_IdentityMatrixClick(object sender, RoutedEventArgs e)
        {
            try
            {
                MatrixUpdatedFromBackend = true;
                AnglesUpdatedFromBackend = true;
                M11.Text = (1).ToString(DecimalPrecisionOrientation);
                M12.Text = 0.ToString(DecimalPrecisionOrientation);
                M13.Text = 0.ToString(DecimalPrecisionOrientation);
                M14.Text = 0.ToString(DecimalPrecisionTranslation);
                M21.Text = 0.ToString(DecimalPrecisionOrientation);
                M22.Text = (1).ToString(DecimalPrecisionOrientation);
                M23.Text = 0.ToString(DecimalPrecisionOrientation);
                M24.Text = 0.ToString(DecimalPrecisionTranslation);
                M31.Text = 0.ToString(DecimalPrecisionOrientation);
                M32.Text = 0.ToString(DecimalPrecisionOrientation);
                M33.Text = (1).ToString(DecimalPrecisionOrientation);
                M34.Text = 0.ToString(DecimalPrecisionTranslation);
                M41.Text = 0.ToString(DecimalPrecisionOrientation);
                M42.Text = 0.ToString(DecimalPrecisionOrientation);
                M43.Text = 0.ToString(DecimalPrecisionOrientation);
                M44.Text = (1).ToString(DecimalPrecisionTranslation);
                AngleRoll.Text = 0.ToString(DecimalPrecisionOrientation);
                AnglePitch.Text = 0.ToString(DecimalPrecisionOrientation);
                AngleYaw.Text = 0.ToString(DecimalPrecisionOrientation);
                MatrixUpdatedFromBackend = false;
                AnglesUpdatedFromBackend = false;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Applies the dialog. It validates the rotation, reads all sixteen cells row by row into a
        /// flat array, and composes Frame.Frame with a Frame3d built from that array. The result is
        /// then inserted as a new frame or used to replace the edited one.
        /// </summary>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                double[,] rotation = new double[3, 3]
                {
                    { double.Parse(M11.Text), double.Parse(M12.Text), double.Parse(M13.Text) },
                    { double.Parse(M21.Text), double.Parse(M22.Text), double.Parse(M23.Text) },
                    { double.Parse(M31.Text), double.Parse(M32.Text), double.Parse(M33.Text) },
                };

                if (!ValidateTransformationMatrix(rotation))
                {
                    // Unlike the other "N/A" writers, this path raises the angle flag, so
                    // Angle_TextChanged returns before it reaches its text check.
                    AnglesUpdatedFromBackend = true;
                    AngleRoll.Text = "N/A";
                    AnglePitch.Text = "N/A";
                    AngleYaw.Text = "N/A";
                    AnglesUpdatedFromBackend = false;
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopupTheMatrixFromFileIsNotATransformationMatrix, MeasurePro.Properties.Resources.PopUpMeasureProAlignmentHandle,
                        MessageBoxButton.OK, MessageBoxImage.Hand, false, "OkButton_Click");
                    return;
                }

                // The order is M11..M14, M21..M24 and so on, the row-major layout handed to the
                // Frame3d constructor.
                double[] arr = new double[16]
                {
                    double.Parse(M11.Text), double.Parse(M12.Text), double.Parse(M13.Text), double.Parse(M14.Text),
                    double.Parse(M21.Text), double.Parse(M22.Text), double.Parse(M23.Text), double.Parse(M24.Text),
                    double.Parse(M31.Text), double.Parse(M32.Text), double.Parse(M33.Text), double.Parse(M34.Text),
                    double.Parse(M41.Text), double.Parse(M42.Text), double.Parse(M43.Text), double.Parse(M44.Text),
                };

                // Starts as failed, so the dialog closes only when the tree model explicitly
                // reports success.
                MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode status = MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
                if (CreateNewFrame)
                {
                    // The given frame's transform is multiplied by the entered matrix. An identity
                    // entry therefore gives a new frame with the same transform as the existing
                    // one.
                    API.Globals.Frame3d a = Frame.Frame * new API.Globals.Frame3d(arr);
                    status = MainWinM.TreeModel.InsertCoordinateFrame(a, new API.Globals.AlignmentInfo(FrameName, false, AddToReport, MakeActive));
                }
                else
                {
                    // newName is passed by reference to the tree view's Rename, which may change
                    // it. The value it leaves is then used for RenameCoordinateFrame and for the
                    // replacement frame.
                    string newName = FrameName;
                    if (FrameName != Frame.DisplayName)
                    {
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            MainWinM.TreeModel.TreeViewModel.Rename(Frame.DisplayName, ref newName);
                        });
                        MainWinM.TreeModel.RenameCoordinateFrame(Frame.DisplayName, newName);
                    }
                    // The replacement keeps the original frame's visibility, but takes its name
                    // and active flag from the dialog.
                    API.Globals.CoordinateFrame a = new API.Globals.CoordinateFrame(Frame.Frame * new API.Globals.Frame3d(arr), newName);
                    a.IsThisActive = MakeActive;
                    a.IsVisible = Frame.IsVisible;
                    status = MainWinM.TreeModel.EditCoordinateFrame(Frame, a, AddToReport);
                }

                // Any status other than success leaves the dialog open with a message, so the user
                // can correct the input and retry.
                if (status == MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    this.Close();
                }
                else if (status == MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode.MP_COORDINATE_FRAME_INVALID_TRANSFORMATION_MATRIX)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "Invalid Transformation Matrix! Frame Could Not Be " + (CreateNewFrame ? "Created." : "Edited."), "MeasurePro Alignment Handle",
                        MessageBoxButton.OK, MessageBoxImage.Hand, false, "OkButton_Click");
                }
                else
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "Error " + (CreateNewFrame ? "Creating" : "Editing") + " Frame.", "MeasurePro Alignment Handle",
                        MessageBoxButton.OK, MessageBoxImage.Hand, false, "OkButton_Click");
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Closes without writing anything to the tree model.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Rejects a typed character if e.Text holds anything other than digits, '.' or '-'. For
        /// example, "e" is blocked, so exponent notation cannot be typed. Setting Handled stops the
        /// input from being applied. The check does not stop repeated dots or minus signs.
        /// </summary>
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            try
            {
                Regex regex = new Regex("[^0-9.-]+");
                e.Handled = regex.IsMatch(e.Text);
                if (e.Handled)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopupTypeANumber, MeasurePro.Properties.Resources.PopUpMeasureProAlignmentHandle,
                        MessageBoxButton.OK, MessageBoxImage.Hand, false, "NumberValidationTextBox");
                }
                else
                {
                    // Recomputes the angles from the cells' current text once the input is
                    // accepted. A cell that does not parse throws, and the catch below logs it.
                    double[,] rotation = new double[3, 3]
                    {
                        { double.Parse(M11.Text), double.Parse(M12.Text), double.Parse(M13.Text) },
                        { double.Parse(M21.Text), double.Parse(M22.Text), double.Parse(M23.Text) },
                        { double.Parse(M31.Text), double.Parse(M32.Text), double.Parse(M33.Text) },
                    };

                    if (!ValidateTransformationMatrix(rotation))
                    {
                        AngleRoll.Text = "N/A";
                        AnglePitch.Text = "N/A";
                        AngleYaw.Text = "N/A";
                        return;
                    }

                    MatrixDecomposeYawPitchRoll();
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Wraps Matrix3d.IsOrthogonal. An exception while building the Matrix3d is logged and
        /// returns false, so callers show "N/A" instead of failing.
        /// </summary>
        private bool ValidateTransformationMatrix(double[,] rotation)
        {
            try
            {
                ///Check for matrix to be orthogonal
                API.Globals.Matrix3d a = new API.Globals.Matrix3d(rotation);
                return a.IsOrthogonal;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Decomposes the rotation in the cells into degrees: pitch φ=-asin(R31); when cos φ &gt;
        /// 0.0001, yaw=atan2(R21,R11) and roll=atan2(R32,R33). Example: a 90° turn about z (R11=0,
        /// R21=1, R31=0, R32=0, R33=1) gives pitch 0, yaw atan2(1,0)=90 and roll 0.
        /// </summary>
        private void MatrixDecomposeYawPitchRoll()
        {
            try
            {
                ///Matrix decomposition
                double[,] rotation = new double[3, 3]
                {
                    { double.Parse(M11.Text), double.Parse(M12.Text), double.Parse(M13.Text) },
                    { double.Parse(M21.Text), double.Parse(M22.Text), double.Parse(M23.Text) },
                    { double.Parse(M31.Text), double.Parse(M32.Text), double.Parse(M33.Text) },
                };

                double omg, phi, kap;
                phi = -Math.Asin(rotation[2, 0]);
                // Near gimbal lock, yaw and roll cannot be separated. Yaw is set to 0 and roll is
                // taken from the first row, with the sign chosen by whether φ is close to +90°
                // (within 0.1 radian) or to -90°.
                if (Math.Cos(phi) > 0.0001)
                {
                    kap = Math.Atan2(rotation[1, 0], rotation[0, 0]);
                    omg = Math.Atan2(rotation[2, 1], rotation[2, 2]);
                }
                else
                {
                    kap = 0;
                    // φ=+π/2 happens when R31=-1, because φ is the negated arcsine.
                    if (Math.Abs(phi - (Math.PI / 2)) < 0.1)
                    {
                        omg = Math.Atan2(rotation[0, 1], rotation[0, 2]);
                    }
                    else
                    {
                        omg = Math.Atan2(-rotation[0, 1], -rotation[0, 2]);
                    }
                }

                phi = (phi / Math.PI) * 180.0;
                kap = (kap / Math.PI) * 180.0;
                omg = (omg / Math.PI) * 180.0;

                // Stops Angle_TextChanged from rebuilding the matrix from the angles just derived
                // from it, which would rewrite the cells with rounded values.
                AnglesUpdatedFromBackend = true;
                AngleRoll.Text = omg.ToString(DecimalPrecisionOrientation);
                AnglePitch.Text = phi.ToString(DecimalPrecisionOrientation);
                AngleYaw.Text = kap.ToString(DecimalPrecisionOrientation);
                AnglesUpdatedFromBackend = false;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// When the user edits an angle, the three rotation rows are rebuilt from roll, pitch and
        /// yaw with the EulerRxRyRz convention. The translation cells stay as they are.
        /// </summary>
        private void Angle_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (AnglesUpdatedFromBackend)
                {
                    return;
                }

                // Needed because several paths write "N/A" without raising the angle flag. Parsing
                // that text would throw and leave the other boxes half-updated.
                if ((e.Source as TextBox).Text == "N/A")
                {
                    return;
                }

                Regex regex = new Regex("[^0-9.-]+");
                // TextChanged fires after the text has already changed, so setting Handled only
                // stops the routed event. The invalid text stays in the box and the matrix is not
                // rebuilt.
                e.Handled = regex.IsMatch((e.Source as TextBox).Text);
                if (e.Handled && (e.Source as TextBox).Text != "N/A")
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopupTypeANumber, MeasurePro.Properties.Resources.PopUpMeasureProAlignmentHandle,
                        MessageBoxButton.OK, MessageBoxImage.Hand, false, "Angle_TextChanged");
                }
                else
                {
                    API.Globals.Frame3d frame = new API.Globals.Frame3d();
                    API.Globals.Point3D LocalOrigin = new API.Globals.Point3D(frame.Origin.x, frame.Origin.y, frame.Origin.z);
                    LocalOrigin.X = Double.Parse(M14.Text);
                    LocalOrigin.Y = Double.Parse(M24.Text);
                    LocalOrigin.Z = Double.Parse(M34.Text);
                    frame.Origin = LocalOrigin.ToMathVector;
                    // The boxes are passed in the order pitch, yaw, roll. Any change to the RPW
                    // constructor must keep this order matched.
                    API.Globals.RPW rpw = new API.Globals.RPW(Double.Parse(AnglePitch.Text), Double.Parse(AngleYaw.Text), Double.Parse(AngleRoll.Text));
                    frame.RotationMatrix = API.Globals.Matrix3d.FromEulerAngles(rpw, API.Globals.EulerType.EulerRxRyRz);

                    // Stops RotMatrix_TextChanged from decomposing after each cell, when old and
                    // new values would be mixed.
                    MatrixUpdatedFromBackend = true;
                    M11.Text = frame.RotationMatrix[0, 0].ToString(DecimalPrecisionOrientation);
                    M12.Text = frame.RotationMatrix[0, 1].ToString(DecimalPrecisionOrientation);
                    M13.Text = frame.RotationMatrix[0, 2].ToString(DecimalPrecisionOrientation);
                    M21.Text = frame.RotationMatrix[1, 0].ToString(DecimalPrecisionOrientation);
                    M22.Text = frame.RotationMatrix[1, 1].ToString(DecimalPrecisionOrientation);
                    M23.Text = frame.RotationMatrix[1, 2].ToString(DecimalPrecisionOrientation);
                    M31.Text = frame.RotationMatrix[2, 0].ToString(DecimalPrecisionOrientation);
                    M32.Text = frame.RotationMatrix[2, 1].ToString(DecimalPrecisionOrientation);
                    M33.Text = frame.RotationMatrix[2, 2].ToString(DecimalPrecisionOrientation);
                    MatrixUpdatedFromBackend = false;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Reacts when the user edits a cell. It re-validates the upper 3x3 and either recomputes
        /// the angles or shows "N/A". A cell left as "-" or empty makes double.Parse throw, which
        /// is logged, and the angles stay unchanged.
        /// </summary>
        private void RotMatrix_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (MatrixUpdatedFromBackend)
                {
                    return;
                }

                Regex regex = new Regex("[^0-9.-]+");
                e.Handled = regex.IsMatch((e.Source as TextBox).Text);
                if (e.Handled)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopupTypeANumber, MeasurePro.Properties.Resources.PopUpMeasureProAlignmentHandle,
                        MessageBoxButton.OK, MessageBoxImage.Hand, false, "RotMatrix_TextChanged");
                }
                else
                {
                    ///Check for matrix to be orthogonal
                    double[,] rotation = new double[3, 3]
                    {
                        { double.Parse(M11.Text), double.Parse(M12.Text), double.Parse(M13.Text) },
                        { double.Parse(M21.Text), double.Parse(M22.Text), double.Parse(M23.Text) },
                        { double.Parse(M31.Text), double.Parse(M32.Text), double.Parse(M33.Text) },
                    };

                    if (!ValidateTransformationMatrix(rotation))
                    {
                        // These writes do not raise the angle flag. Angle_TextChanged fires for
                        // each one but returns on its "N/A" check.
                        AngleRoll.Text = "N/A";
                        AnglePitch.Text = "N/A";
                        AngleYaw.Text = "N/A";
                        return;
                    }

                    MatrixDecomposeYawPitchRoll();
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Copies all four rows, with values separated by spaces and rows by "\n". The first three
        /// lines use a layout that Button_OpenFileClick can read back.
        /// </summary>
        private void Button_CopyClick(object sender, RoutedEventArgs e)
        {
            try
            {
                Clipboard.SetText(
                    M11.Text + " " + M12.Text + " " + M13.Text + " " + M14.Text + "\n" +
                    M21.Text + " " + M22.Text + " " + M23.Text + " " + M24.Text + "\n" +
                    M31.Text + " " + M32.Text + " " + M33.Text + " " + M34.Text + "\n" +
                    M41.Text + " " + M42.Text + " " + M43.Text + " " + M44.Text
                    );
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
    }
}
