/*
 * Shows a coordinate or alignment frame as a 4x4 homogeneous transform, with the rotation block in
 * the upper left, the origin in the fourth column and a fixed 0 0 0 1 bottom row, plus the rounded
 * origin and Euler angles. It can copy that matrix to the clipboard or save it to a text file.
 * Each constructor makes the window its own DataContext and fills the display through an overload
 * of SetCurrentValuesToUi. The bound properties raise PropertyChanged through
 * RaisedPropertyChanged. Copy and save read back the formatted text boxes, so they carry the
 * rounded display strings. Exceptions are logged and never rethrown.
 */
using System;
using System.ComponentModel;
using Unity;
using API.Globals;
using MeasurePro.Utilities;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Properties;
using MeasurePro.DialoguesModels;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for FrameDetails.xaml
    /// </summary>
    public partial class FrameDetails : System.Windows.Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields for the bound properties. Their setters, not these fields, raise change
        /// notification.
        /// </summary>
        private double _originX;
        private double _originY;
        private double _originZ;
        private double _angleRoll;
        private double _anglePitch;
        private double _angleYaw;
        private string _translationLabel;
        private string _rotationLabel;
        private System.Windows.Visibility _setActive;
        /// <summary>
        /// Backing store for FrameNameTextValue. Only assignments through the property notify
        /// bindings.
        /// </summary>
        public string _FrameNameTextValue;
        /// <summary>
        /// Created with the field so SetAvailableFrames can clear and refill it without a null
        /// check.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<string> _AvailableFrames = new System.Collections.ObjectModel.ObservableCollection<string>();

        /// <summary>
        /// InitializeComponent must run first because SetCurrentValuesToUi writes to named text
        /// boxes that it creates. If anything throws, the error is logged and the window is still
        /// constructed, possibly only partly filled.
        /// </summary>
        public FrameDetails(API.Globals.CoordinateFrame coordinate)
        {
            try
            {
                InitializeComponent();
                // Makes XAML bindings resolve against the properties of this window.
                this.DataContext = this;
                TranslationLabel = "Translation";
                RotationLabel = "Rotation";
                // The returned status code is ignored, so a failed fill leaves whatever values
                // were set before the failure.
                SetCurrentValuesToUi(coordinate);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Same setup as the CoordinateFrame constructor, filling from an alignment frame instead.
        /// </summary>
        public FrameDetails(API.Globals.AlignmentFrame alignmentFrame)
        {
            try
            {
                InitializeComponent();
                this.DataContext = this;
                TranslationLabel = "Translation";
                RotationLabel = "Rotation";
                SetCurrentValuesToUi(alignmentFrame);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Refills the existing collection in place, so bindings already attached to it receive
        /// Reset and Add notifications rather than needing a new reference. Duplicates are kept in
        /// order. A null list throws at the foreach after the collection has already been cleared.
        /// </summary>
        public void SetAvailableFrames(List<string> availableFrames)
        {
            AvailableFrames.Clear();
            foreach (var lFrame in availableFrames)
            {
                AvailableFrames.Add(lFrame);
            }
        }
        /// <summary>
        /// Returns 0 on success and -1 if any step throws. Text boxes and properties assigned
        /// before the exception keep their new values.
        /// </summary>
        private int SetCurrentValuesToUi(API.Globals.CoordinateFrame coordinate)
        {
            try
            {
                Point3D origin;
                RPW angles;
                double i11;
                double i12;
                double i13;
                double i21;
                double i22;
                double i23;
                double i31;
                double i32;
                double i33;
                double i14;
                double i24;
                double i34;
                Matrix3d mx;

                origin = coordinate.Origin;
                // Angles are derived from the axes matrix using the EulerRxRyRz ordering, and the
                // resulting Roll, Pitch and Yaw are shown after rounding below.
                angles = coordinate.Axes.ToEulerAngles(EulerType.EulerRxRyRz);

                // mx is indexed [row, column], and its nine entries become the upper-left 3x3
                // block of the display.
                mx = coordinate.Axes;

                // Math.Round(double, int) rounds midpoints to even by default. A precision outside
                // 0 to 15 throws ArgumentOutOfRangeException, which lands in the catch and returns
                // -1. Example: with precision 3, 0.7071068 becomes 0.707.
                i11 = System.Math.Round(mx[0, 0], MeasureProSetting.MPSettings.DisplayPrecisionOrientation);
                i12 = System.Math.Round(mx[0, 1], MeasureProSetting.MPSettings.DisplayPrecisionOrientation);
                i13 = System.Math.Round(mx[0, 2], MeasureProSetting.MPSettings.DisplayPrecisionOrientation);
                i21 = System.Math.Round(mx[1, 0], MeasureProSetting.MPSettings.DisplayPrecisionOrientation);
                i22 = System.Math.Round(mx[1, 1], MeasureProSetting.MPSettings.DisplayPrecisionOrientation);
                i23 = System.Math.Round(mx[1, 2], MeasureProSetting.MPSettings.DisplayPrecisionOrientation);
                i31 = System.Math.Round(mx[2, 0], MeasureProSetting.MPSettings.DisplayPrecisionOrientation);
                i32 = System.Math.Round(mx[2, 1], MeasureProSetting.MPSettings.DisplayPrecisionOrientation);
                i33 = System.Math.Round(mx[2, 2], MeasureProSetting.MPSettings.DisplayPrecisionOrientation);

                // Chained assignment rounds each origin coordinate once with DisplayPrecision. It
                // stores the result in the bound property, which raises PropertyChanged, and
                // reuses the same value for the fourth matrix column.
                i14 = OriginX = System.Math.Round(origin.X, MeasureProSetting.MPSettings.DisplayPrecision);
                i24 = OriginY = System.Math.Round(origin.Y, MeasureProSetting.MPSettings.DisplayPrecision);
                i34 = OriginZ = System.Math.Round(origin.Z, MeasureProSetting.MPSettings.DisplayPrecision);

                AngleRoll = System.Math.Round(angles.Roll, MeasureProSetting.MPSettings.DisplayPrecisionOrientation);
                AnglePitch = System.Math.Round(angles.Pitch, MeasureProSetting.MPSettings.DisplayPrecisionOrientation);
                AngleYaw = System.Math.Round(angles.Yaw, MeasureProSetting.MPSettings.DisplayPrecisionOrientation);
               
                // "F" plus the precision gives fixed-point text with exactly that many decimals,
                // so a rounded 1 at precision 3 shows as "1.000". The decimal separator follows
                // the current culture.
                M11.Text = i11.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecisionOrientation);
                M12.Text = i12.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecisionOrientation);
                M13.Text = i13.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecisionOrientation);
                M21.Text = i21.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecisionOrientation);
                M22.Text = i22.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecisionOrientation);
                M23.Text = i23.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecisionOrientation);
                M31.Text = i31.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecisionOrientation);
                M32.Text = i32.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecisionOrientation);
                M33.Text = i33.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecisionOrientation);

                M14.Text = i14.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision);
                M24.Text = i24.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision);
                M34.Text = i34.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision);
                // Fixed bottom row of the homogeneous form. M41 to M43 use the orientation
                // precision, while M44 uses DisplayPrecision.
                M41.Text = 0.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecisionOrientation);
                M42.Text = 0.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecisionOrientation);
                M43.Text = 0.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecisionOrientation);
                M44.Text = 1.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision);

                // This name is later used as the default file name in Button_SaveToFileClick.
                FrameNameTextValue = coordinate.DisplayName;
                ActiveFrameCheckBox.IsChecked = coordinate.IsThisActive;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
            return 0;
        }
       /// <summary>
       /// Performs the same steps as the CoordinateFrame overload, but this one returns 0 even
       /// after an exception has been logged.
       /// </summary>
       private int SetCurrentValuesToUi(API.Globals.AlignmentFrame alignmentFrame)
        {
            try
            {
                Point3D origin;
                RPW angles;
                double i11;
                double i12;
                double i13;
                double i21;
                double i22;
                double i23;
                double i31;
                double i32;
                double i33;
                double i14;
                double i24;
                double i34;
                Matrix3d mx;

                origin = alignmentFrame.Origin;
                angles = alignmentFrame.Axes.ToEulerAngles(EulerType.EulerRxRyRz);

                mx = alignmentFrame.Axes;

                i11 = System.Math.Round(mx[0, 0], MeasureProSetting.MPSettings.DisplayPrecisionOrientation);
                i12 = System.Math.Round(mx[0, 1], MeasureProSetting.MPSettings.DisplayPrecisionOrientation);
                i13 = System.Math.Round(mx[0, 2], MeasureProSetting.MPSettings.DisplayPrecisionOrientation);
                i21 = System.Math.Round(mx[1, 0], MeasureProSetting.MPSettings.DisplayPrecisionOrientation);
                i22 = System.Math.Round(mx[1, 1], MeasureProSetting.MPSettings.DisplayPrecisionOrientation);
                i23 = System.Math.Round(mx[1, 2], MeasureProSetting.MPSettings.DisplayPrecisionOrientation);
                i31 = System.Math.Round(mx[2, 0], MeasureProSetting.MPSettings.DisplayPrecisionOrientation);
                i32 = System.Math.Round(mx[2, 1], MeasureProSetting.MPSettings.DisplayPrecisionOrientation);
                i33 = System.Math.Round(mx[2, 2], MeasureProSetting.MPSettings.DisplayPrecisionOrientation);

                i14 = OriginX = System.Math.Round(origin.X, MeasureProSetting.MPSettings.DisplayPrecision);
                i24 = OriginY = System.Math.Round(origin.Y, MeasureProSetting.MPSettings.DisplayPrecision);
                i34 = OriginZ = System.Math.Round(origin.Z, MeasureProSetting.MPSettings.DisplayPrecision);

                AngleRoll = System.Math.Round(angles.Roll, MeasureProSetting.MPSettings.DisplayPrecisionOrientation);
                AnglePitch = System.Math.Round(angles.Pitch, MeasureProSetting.MPSettings.DisplayPrecisionOrientation);
                AngleYaw = System.Math.Round(angles.Yaw, MeasureProSetting.MPSettings.DisplayPrecisionOrientation);

                M11.Text = i11.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecisionOrientation);
                M12.Text = i12.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecisionOrientation);
                M13.Text = i13.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecisionOrientation);
                M21.Text = i21.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecisionOrientation);
                M22.Text = i22.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecisionOrientation);
                M23.Text = i23.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecisionOrientation);
                M31.Text = i31.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecisionOrientation);
                M32.Text = i32.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecisionOrientation);
                M33.Text = i33.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecisionOrientation);

                M14.Text = i14.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision);
                M24.Text = i24.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision);
                M34.Text = i34.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision);
                M41.Text = 0.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecisionOrientation);
                M42.Text = 0.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecisionOrientation);
                M43.Text = 0.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecisionOrientation);
                M44.Text = 1.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision);

                FrameNameTextValue = alignmentFrame.DisplayName;
                ActiveFrameCheckBox.IsChecked = alignmentFrame.IsThisActive;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return 0;
        }

        /// <summary>
        /// Setting DialogResult closes a window opened with ShowDialog and returns true to the
        /// caller. On a window not shown modally, WPF throws InvalidOperationException here.
        /// </summary>
        private void OkButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DialogResult = true;

        }

        /// <summary>
        /// Builds four rows of space-separated cells joined by "\n", with no trailing newline.
        /// Example first row: "1.000 0.000 0.000 10.50". A clipboard failure, such as another
        /// process holding it, is logged.
        /// </summary>
        private void Button_CopyClick(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                System.Windows.Clipboard.SetText(M11.Text + " " + M12.Text + " " + M13.Text + " " + M14.Text + "\n" +
                M21.Text + " " + M22.Text + " " + M23.Text + " " + M24.Text + "\n" +
                M31.Text + " " + M32.Text + " " + M33.Text + " " + M34.Text + "\n" +
                M41.Text + " " + M42.Text + " " + M43.Text + " " + M44.Text);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Writes the same matrix text as the copy button. The suggested file name is the frame
        /// display name plus ".txt". A null or empty path from GetFileSaveLocation is treated as
        /// cancelled, and nothing is written.
        /// </summary>
        private void Button_SaveToFileClick(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                string message_copy = M11.Text + " " + M12.Text + " " + M13.Text + " " + M14.Text + "\n" +
                M21.Text + " " + M22.Text + " " + M23.Text + " " + M24.Text + "\n" +
                M31.Text + " " + M32.Text + " " + M33.Text + " " + M34.Text + "\n" +
                M41.Text + " " + M42.Text + " " + M43.Text + " " + M44.Text;

                string filename_copy = CFileHandle.GetFileSaveLocation(FrameNameTextValue + ".txt", "txt files (*.txt)|*.txt|All files (*.*)|*.*", false);
                if (!string.IsNullOrEmpty(filename_copy))
                {
                    // The StreamWriter(string) constructor creates the file or overwrites an
                    // existing one, writing UTF-8. WriteLine adds a line terminator after the last
                    // row.
                    System.IO.StreamWriter write_file_1 = new System.IO.StreamWriter(filename_copy);
                    write_file_1.WriteLine(message_copy);
                    write_file_1.Close();
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Like every property below, the setter stores the value and raises PropertyChanged
        /// unconditionally, even when the value is unchanged.
        /// </summary>
        public double OriginX
        {
            get { return _originX; }
            set
            {
                _originX = value;
                RaisedPropertyChanged("OriginX");
            }
        }

        public double OriginY
        {
            get { return _originY; }
            set
            {
                _originY = value;
                RaisedPropertyChanged("OriginY");
            }
        }

        public double OriginZ
        {
            get { return _originZ; }
            set
            {
                _originZ = value;
                RaisedPropertyChanged("OriginZ");
            }
        }

        public double AngleRoll
        {
            get { return _angleRoll; }
            set
            {
                _angleRoll = value;
                RaisedPropertyChanged("AngleRoll");
            }
        }

        public double AnglePitch
        {
            get { return _anglePitch; }
            set
            {
                _anglePitch = value;
                RaisedPropertyChanged("AnglePitch");
            }
        }

        public double AngleYaw
        {
            get { return _angleYaw; }
            set
            {
                _angleYaw = value;
                RaisedPropertyChanged("AngleYaw");
            }
        }
        public string TranslationLabel
        {
            get { return _translationLabel; }
            set
            {
                _translationLabel = value;
                RaisedPropertyChanged("TranslationLabel");
            }
        }
        public string RotationLabel
        {
            get { return _rotationLabel; }
            set
            {
                _rotationLabel = value;
                RaisedPropertyChanged("RotationLabel");
            }
        }
        public System.Windows.Visibility SetActive
        {
            get { return _setActive; }
            set
            {
                _setActive = value;
                RaisedPropertyChanged("SetActive");
            }
        }
        /// <summary>
        /// Bound to the frame name field. It is assigned from DisplayName during filling and read
        /// back when saving.
        /// </summary>
        public string FrameNameTextValue
        {
            get { return _FrameNameTextValue; }
            set
            {
                _FrameNameTextValue = value;
                RaisedPropertyChanged("FrameNameTextValue");
            }
        }
        /// <summary>
        /// Replacing the collection here notifies bindings of the new reference, while
        /// SetAvailableFrames mutates the existing one instead.
        /// </summary>
        public ObservableCollection<string> AvailableFrames
        {
            get { return _AvailableFrames; }
            set
            {
                _AvailableFrames = value;
                RaisedPropertyChanged("AvailableFrames");
            }
        }
        #region Property_Change_Event_Handler
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Copying the delegate to a local before the null check means a handler removed between
        /// the check and the call cannot cause a null invocation. The string passed in must match
        /// the property name exactly for bindings to refresh.
        /// </summary>
        protected void RaisedPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler localProperyChangedHandler = PropertyChanged;
            if (localProperyChangedHandler != null)
            {
                localProperyChangedHandler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
