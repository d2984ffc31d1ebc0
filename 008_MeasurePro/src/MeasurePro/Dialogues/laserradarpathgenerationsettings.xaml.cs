/*
 * A modal editor for laser path settings. The constructor copies fields from a
 * LADARPathGenerationSettings into bindable properties and makes MainWindow.Instance the owner.
 * For the Hide_Ball_Bar path type, it hides the area-around controls. OK reads the vertical radio
 * button into IsVerticalScanning and sets DialogResult to true. Cancel sets it to false. The
 * settings object passed in is never written back, so the caller copies the properties out after a
 * true result.
 */
using API.Globals;

using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for LaserRadarPathGenerationSettings.xaml
    /// </summary>
    public partial class LaserRadarPathGenerationSettings : Window, INotifyPropertyChanged
    {


        /// <summary>
        /// pathType defaults to None, which leaves every control visible.
        /// </summary>
        public LaserRadarPathGenerationSettings(LADARPathGenerationSettings pathGenerationSettings, LRPathType pathType = LRPathType.None)
        {
            InitializeComponent();
            DataContext = this;

            // The values are copied and no reference to pathGenerationSettings is kept, so edits
            // live only in this window's properties.
            ResolutionTextBox = pathGenerationSettings.ScanResolution;
            AreaAroundTextBox = pathGenerationSettings.AreaAoundTheFeature;
            DepthOfFieldRatio = pathGenerationSettings.DepthOfFieldRatio;
            DepthOfFieldOverlap = pathGenerationSettings.DepthOfFieldOverlap;

            // The labels are set in code as literal strings, not taken from resources.
            ScanResolutionLabel = "Scan Resolution";
            AreaAroundTheFeatureLabel = "Area Around the feature";
            // IsVerticalScanning raises no PropertyChanged. The radio button is read back
            // explicitly in OkButton_Click.
            IsVerticalScanning = pathGenerationSettings.IsVerticalScanning;
            // Setting Owner ties the dialog to the main window, so it is minimized and closed
            // together with it.
            Owner = MainWindow.Instance;

            if (pathType == LRPathType.Hide_Ball_Bar)
            {
                // Hidden keeps the controls' layout space, unlike Collapsed.
                AreaAroundTheFeature_Label.Visibility = Visibility.Hidden;
                AreaAround_TextBox.Visibility = Visibility.Hidden;
            }



        }

        public bool IsVerticalScanning { get; set; }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool. Comparing it with true treats an unset state as
            // horizontal.
            if (radioButton_Vertical.IsChecked == true)
            {
                IsVerticalScanning = true;

            }
            else
            {
                IsVerticalScanning = false;

            }

            // ShowDialog returns this value. Setting DialogResult works only on a window opened
            // with ShowDialog.
            DialogResult = true;
            Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        #region UI Properties

        private string _ScanResolutionLabel;

        public string ScanResolutionLabel
        {
            get => _ScanResolutionLabel;
            set
            {
                _ScanResolutionLabel = value;
                RaisedPropertyChanged(nameof(ScanResolutionLabel));
            }
        }

        private string _AreaAroundTheFeatureLabel;

        public string AreaAroundTheFeatureLabel
        {
            get => _AreaAroundTheFeatureLabel;
            set
            {
                _AreaAroundTheFeatureLabel = value;
                RaisedPropertyChanged(nameof(AreaAroundTheFeatureLabel));
            }
        }

        /// <summary>
        /// The float properties are the edited values that the caller reads back after a true
        /// DialogResult.
        /// </summary>
        private float _ResolutionTextBox;

        public float ResolutionTextBox
        {
            get => _ResolutionTextBox;
            set
            {
                _ResolutionTextBox = value;
                RaisedPropertyChanged(nameof(ResolutionTextBox));
            }
        }

        private float _AreaAroundTextBox;

        public float AreaAroundTextBox
        {
            get => _AreaAroundTextBox;
            set
            {
                _AreaAroundTextBox = value;
                RaisedPropertyChanged(nameof(AreaAroundTextBox));
            }
        }

        private float _DepthOfFieldRatio;

        public float DepthOfFieldRatio
        {
            get => _DepthOfFieldRatio;
            set
            {
                _DepthOfFieldRatio = value;
                RaisedPropertyChanged(nameof(DepthOfFieldRatio));
            }
        }

        private float _DepthOfFieldOverlap;

        public float DepthOfFieldOverlap
        {
            get => _DepthOfFieldOverlap;
            set
            {
                _DepthOfFieldOverlap = value;
                RaisedPropertyChanged(nameof(DepthOfFieldOverlap));
            }
        }

        #endregion UI Properties

        /// <summary>
        /// The setters above raise this event so that two-way bindings refresh the text boxes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        protected void RaisedPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }


}
