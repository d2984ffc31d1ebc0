/*
 * Serves as the bound view model of the rapid scan settings dialogue. Most public properties
 * mirror one field of ConfigurationParameters: the setter writes the edit straight into that field
 * and raises a change notification. The constructor stores the dialogue window, the parameters and
 * the main window model, wires the OK, Cancel and Reset commands, then loads the bound values
 * through InitializeBindings. Four setters reject values outside the ranges given by the constants
 * but still notify, so the view falls back to the kept value. Setting the LED exposure also moves
 * the main window's exposure slider and reads its text back.
 */
using System.Windows.Input;
using MeasurePro.Dialogues;
using MeasurePro.Models;
using RapidScanInterfaceCSharpWrapper;

namespace MeasurePro.DialoguesModels
{
    /// <summary>
    /// Every setter calls RaisedPropertyChanged from WithNotification with its own property name as
    /// a string, so renaming a property means changing that string too, or the view stops
    /// refreshing that value.
    /// </summary>
    public class RapidScanSettingsM : WithNotification
    {
        #region Constants

        // min, max limit values for constants parameters
        private const float point_clouds_resolution_min = 0.1F, point_clouds_resolution_max = 99999;
        /// <summary>
        /// Inclusive bounds for the edge detection threshold setter: 0 and 255 are accepted, while
        /// -1 or 256 leave the previous value in place.
        /// </summary>
        private const int edge_detection_threshold_min = 0, edge_detection_threshold_max = 255;
        /// <summary>
        /// These integer bounds are compared against a float property, so a fractional value such
        /// as 12.5 passes as long as it lies within 0 to 255.
        /// </summary>
        private const int line_profile_filter_threshold_min = 0, line_profile_filter_threshold_max = 255;
        /// <summary>
        /// Inclusive bounds for the minimum line length setter: 10 and 50 are accepted, while 9 or
        /// 51 are dropped without changing anything.
        /// </summary>
        private const int min_line_length_min = 10, min_line_length_max = 50;

        #endregion Constants

        #region Fields

        // Dialogue window
        private RapidScanSettings RapidScanSettings;

        //DelegateCommand object to handle button action
        private DelegateCommand _SetRsOkCommand;

        //DelegateCommand object to handle button action
        private DelegateCommand _SetRsCancelCommand;

        //DelegateCommand object to handle button action
        private DelegateCommand _SetResetPrmCommand;

        #region reconstruct_settings
        /// <summary>
        /// Backing fields for the reconstruction properties. Each holds the value its setter last
        /// accepted, so for range-checked properties it can differ from what the user typed.
        /// </summary>
        private int _RSReconstructSettingsSubtractBackground;
        private float _RSReconstructSettingsPointCloudResolution;
        private string _RSReconstructSettingsPointCloudResolutionLabel;
        private int _RSReconstructSettingsBilateralEdge;
        private int _RSReconstructSettingsBFWindowSize;
        private float _RSReconstructSettingsBFSigmaColor;
        private int _RSReconstructSettingsBFSigmaSpace;
        private int _RSReconstructSettingsSlideWindowWidth;
        private int _RSReconstructSettingsSlideWindowHeight;
        private int _RSReconstructSettingsSubPixel;
        private int _RSReconstructSettingsEdgeDetectionThreshold;
        private float _RSReconstructSettingsLineProfileFilterThd;
        private int _RSReconstructSettingsMinLineLength;
        private int _RSReconstructSettingsBoundaryMargin;
        private float _RSReconstructSettingsLinePixelDiffThd;
        private int _RSReconstructSettingsLineSmoothWindowSize;
        private int _RSReconstructSettingsBoundaryDetectionThreshold;
        private int _RSReconstructSettingsBoundarySpeckleNoiseSize;
        private int _RSReconstructSettingsReSample;
        private int _RSReconstructSettingsManualAOI;
        private int _RSReconstructSettingsAOIStartRow;
        private int _RSReconstructSettingsAOIEndRow;
        private float _RSReconstructSettingsEdgeRatio;
        private float _RSReconstructSettingsRatioThreshold;
        private int _RSReconstructSettingsSpeckleDifference;
        private int _RSReconstructSettingsDebugDump;
        private int _RSReconstructSettingsSphereCompensation;
        private float _RSReconstructSettingsSphereScaleFactor;
        #endregion reconstruct_settings

        #region camera_settings
        /// <summary>
        /// Backing fields for the camera properties. Only the first four are also written into
        /// ConfigurationParameters by their setters.
        /// </summary>
        private int _RSCameraSettingsLedExposure;
        private int _RSCameraSettingsHighExposure;
        private int _RSCameraSettingsLowExposure;
        private int _RSCameraSettingsSaveImages;
        private int _RSCameraSettingsNumberOfExposures;
        private int _RSCameraSettingsCommWaitTime;
        private float _RSCameraSettingsExposureScale;
        private int _RSCameraSettingsNumberOfLineImages;
        private int _RSCameraSettingsNumberOfDotsImages;
        /// <summary>
        /// Slider position derived from the LED exposure divided by 1000, kept in step by the
        /// RSCameraSettingsLedExposure setter.
        /// </summary>
        private float _ExpSliderValue;
        /// <summary>
        /// Display text taken from RapidScanControl after each slider change rather than computed
        /// in this class.
        /// </summary>
        private string _ExpValue;
        #endregion camera_settings

        /// <summary>
        /// Written only by SetOk and SetCancel just before the window closes. It starts as false,
        /// so a dialogue closed any other way also reads as not confirmed.
        /// </summary>
        public bool Confirmed { get; private set; }
        /// <summary>
        /// Gives access to RapidScanControl. ExpSliderValue dereferences it without a null check,
        /// so it must be assigned before any binding runs.
        /// </summary>
        private MainWindowM mainWindowM;
        /// <summary>
        /// Public so the edited values can be read from it once the dialogue closes. The setters
        /// write into it directly, and ResetPrm refills it by ref from the device.
        /// </summary>
        public ConfigurationParameters ConfigurationParameters;

        #endregion Fields

        /// <summary>
        /// The three references are stored before InitializeBindings runs. That call goes through
        /// setters that write into ConfigurationParameters and, via the LED exposure, read
        /// mainWindowM, so calling it earlier would dereference null.
        /// </summary>
        public RapidScanSettingsM(RapidScanSettings _RapidScanSet, ConfigurationParameters configurationParameters, MainWindowM mainWindow)
        {
            mainWindowM = mainWindow;
            ConfigurationParameters = configurationParameters;
            RapidScanSettings = _RapidScanSet;

            //DelegateCommand object to handle button action
            _SetRsOkCommand = new DelegateCommand(SetOk);
            _SetRsCancelCommand = new DelegateCommand(SetCancel);
            _SetResetPrmCommand = new DelegateCommand(ResetPrm);

            ConfigurationParameters = configurationParameters;

            // Loads the controls from the passed parameters as soon as the model exists, so the
            // dialogue opens showing the current values.
            InitializeBindings();
        }

        //ok method to confirm the settings and close the dialogue
        public void SetOk()
        {
            // Set before Close so the flag already reads true once the window is gone.
            Confirmed = true;
            // Closing the window is the only other effect. The edits were already written into
            // ConfigurationParameters by the setters as they happened.
            RapidScanSettings.Close();
        }

        //cancel method to cancel the button action
        public void SetCancel()
        {
            // Cancel only records the flag and closes. Values already written into
            // ConfigurationParameters by the setters stay there.
            Confirmed = false;
            RapidScanSettings.Close();
        }

        /// <summary>
        /// Reset takes back the edits: the device still holds the parameters the dialogue opened
        /// with, since edits reach it only after OK.
        /// </summary>
        public void ResetPrm()
        {
            // The parameters are passed by ref so the device call can overwrite this model's
            // field. When RapidScanControl is null, the null-conditional skips the whole call and
            // the field keeps its edited values.
            mainWindowM.RapidScanControl?.RapidScanDevice.GetConfigurationParameters(ref ConfigurationParameters);
            // Pushes the refreshed parameters back through the setters so every bound control
            // shows them and raises its change notification.
            InitializeBindings();
        }

        // bind the view to ok and cancel method through DelegateCommand command object
        public ICommand SetRsCancelCommand => _SetRsCancelCommand;
        public ICommand SetRsOkCommand => _SetRsOkCommand;
        public ICommand SetResetPrmCommand => _SetResetPrmCommand;

        /// <summary>
        /// Copies values out of ConfigurationParameters into the bound properties. It is called on
        /// construction and again after a reset, and it always returns 0.
        /// </summary>
        public int InitializeBindings()
        {
            #region reconstruct_settings
            // Assigning through the properties instead of the backing fields raises a notification
            // for each value. It also writes each value back into ConfigurationParameters, which
            // only repeats what is already there.
            RSReconstructSettingsSubtractBackground = ConfigurationParameters.subtract_background;
            // Goes through the range check: a stored resolution of 0.05 is below the 0.1 minimum,
            // so the property keeps its previous value (0 on the first load) while
            // ConfigurationParameters still holds 0.05.
            RSReconstructSettingsPointCloudResolution = ConfigurationParameters.point_clouds_resolution;

            RSReconstructSettingsBilateralEdge = ConfigurationParameters.bilateral_edge;
            RSReconstructSettingsBFWindowSize = ConfigurationParameters.BFWindowSize;
            RSReconstructSettingsBFSigmaColor = ConfigurationParameters.BFSigmaColor;
            RSReconstructSettingsBFSigmaSpace = ConfigurationParameters.BFSigmaSpace;
            RSReconstructSettingsSubPixel = ConfigurationParameters.subpixel;
            // Range-checked against 0 to 255, so a stored value outside that span is not shown and
            // the backing field keeps its earlier value.
            RSReconstructSettingsEdgeDetectionThreshold = ConfigurationParameters.edge_detection_threshold;
            RSReconstructSettingsLineProfileFilterThd = ConfigurationParameters.line_profile_filter_threshold;
            // A stored minimum line length of 5 fails the 10 to 50 check. The control then shows
            // the previous value, 0 on first load, while ConfigurationParameters keeps 5.
            RSReconstructSettingsMinLineLength = ConfigurationParameters.min_line_length;
            RSReconstructSettingsBoundaryMargin = ConfigurationParameters.boundary_margin;
            RSReconstructSettingsLinePixelDiffThd = ConfigurationParameters.line_pixel_diff_threshold;
            RSReconstructSettingsLineSmoothWindowSize = ConfigurationParameters.line_smooth_window_size;
            RSReconstructSettingsBoundaryDetectionThreshold = ConfigurationParameters.boundary_detection_threshold;
            RSReconstructSettingsBoundarySpeckleNoiseSize = ConfigurationParameters.boundary_speckle_noise_size;
            RSReconstructSettingsReSample = ConfigurationParameters.resample;
            RSReconstructSettingsManualAOI = ConfigurationParameters.manual_aoi;
            RSReconstructSettingsAOIStartRow = ConfigurationParameters.aoi_start_row;
            RSReconstructSettingsAOIEndRow = ConfigurationParameters.aoi_end_row;
            RSReconstructSettingsEdgeRatio = ConfigurationParameters.edge_ratio;
            RSReconstructSettingsRatioThreshold = ConfigurationParameters.ratio_threshold;
            RSReconstructSettingsSpeckleDifference = ConfigurationParameters.speckle_difference;
            #endregion reconstruct_settings

            #region camera_settings
            // This setter also sets ExpSliderValue, so loading the dialogue moves the main
            // window's exposure slider and refreshes ExpValue as a side effect.
            RSCameraSettingsLedExposure = ConfigurationParameters.led_exposure;
            RSCameraSettingsHighExposure = ConfigurationParameters.high_exposure;
            RSCameraSettingsLowExposure = ConfigurationParameters.low_exposure;
            RSCameraSettingsSaveImages = ConfigurationParameters.save_images;
            #endregion camera_settings

            // Fixed caption for the resolution control, set on every load.
            RSReconstructSettingsPointCloudResolutionLabel = "Point Cloud Resolution";

            return 0;
        }

        #region reconstruct_settings
        public int RSReconstructSettingsSubtractBackground
        {
            get { return _RSReconstructSettingsSubtractBackground; }
            set
            {
                _RSReconstructSettingsSubtractBackground = value;
                // The edit reaches ConfigurationParameters immediately, not on OK, so the
                // parameters always match what the dialogue shows.
                ConfigurationParameters.subtract_background = value;
                RaisedPropertyChanged("RSReconstructSettingsSubtractBackground");
            }
        }

        public float RSReconstructSettingsPointCloudResolution
        {
            get { return _RSReconstructSettingsPointCloudResolution; }
            set
            {
                // Inclusive check from 0.1 to 99999. A value outside that span changes neither the
                // backing field nor ConfigurationParameters.
                if (value >= point_clouds_resolution_min && value <= point_clouds_resolution_max)
                {
                    _RSReconstructSettingsPointCloudResolution = value;
                    ConfigurationParameters.point_clouds_resolution = value;
                }
                // Raised even when the value was rejected, so the bound control re-reads the
                // getter and falls back to the last accepted value instead of showing the rejected
                // input.
                RaisedPropertyChanged("RSReconstructSettingsPointCloudResolution");
            }
        }

        public string RSReconstructSettingsPointCloudResolutionLabel
        {
            get { return _RSReconstructSettingsPointCloudResolutionLabel; }
            set
            {
                _RSReconstructSettingsPointCloudResolutionLabel = value;
                RaisedPropertyChanged("RSReconstructSettingsPointCloudResolutionLabel");
            }
        }

        public int RSReconstructSettingsBilateralEdge
        {
            get { return _RSReconstructSettingsBilateralEdge; }
            set
            {
                _RSReconstructSettingsBilateralEdge = value;
                ConfigurationParameters.bilateral_edge = value;
                RaisedPropertyChanged("RSReconstructSettingsBilateralEdge");
            }
        }

        public int RSReconstructSettingsBFWindowSize
        {
            get { return _RSReconstructSettingsBFWindowSize; }
            set
            {
                _RSReconstructSettingsBFWindowSize = value;
                ConfigurationParameters.BFWindowSize = value;
                RaisedPropertyChanged("RSReconstructSettingsBFWindowSize");
            }
        }

        public float RSReconstructSettingsBFSigmaColor
        {
            get { return _RSReconstructSettingsBFSigmaColor; }
            set
            {
                _RSReconstructSettingsBFSigmaColor = value;
                ConfigurationParameters.BFSigmaColor = value;
                RaisedPropertyChanged("RSReconstructSettingsBFSigmaColor");
            }
        }

        public int RSReconstructSettingsBFSigmaSpace
        {
            get { return _RSReconstructSettingsBFSigmaSpace; }
            set
            {
                _RSReconstructSettingsBFSigmaSpace = value;
                ConfigurationParameters.BFSigmaSpace = value;
                RaisedPropertyChanged("RSReconstructSettingsBFSigmaSpace");
            }
        }

        public int RSReconstructSettingsSlideWindowWidth
        {
            get { return _RSReconstructSettingsSlideWindowWidth; }
            set
            {
                _RSReconstructSettingsSlideWindowWidth = value;
                RaisedPropertyChanged("RSReconstructSettingsSlideWindowWidth");
            }
        }
        public int RSReconstructSettingsSlideWindowHeight
        {
            get { return _RSReconstructSettingsSlideWindowHeight; }
            set
            {
                _RSReconstructSettingsSlideWindowHeight = value;
                RaisedPropertyChanged("RSReconstructSettingsSlideWindowHeight");
            }
        }

        public int RSReconstructSettingsSubPixel
        {
            get { return _RSReconstructSettingsSubPixel; }
            set
            {
                _RSReconstructSettingsSubPixel = value;
                ConfigurationParameters.subpixel = value;
                RaisedPropertyChanged("RSReconstructSettingsSubPixel");
            }
        }

        public int RSReconstructSettingsEdgeDetectionThreshold
        {
            get { return _RSReconstructSettingsEdgeDetectionThreshold; }
            set
            {
                // Inclusive check from 0 to 255. A rejected value leaves both the backing field
                // and ConfigurationParameters as they were.
                if (value >= edge_detection_threshold_min && value <= edge_detection_threshold_max)
                {
                    _RSReconstructSettingsEdgeDetectionThreshold = value;
                    ConfigurationParameters.edge_detection_threshold = value;
                }
                // Notifying after a rejection makes the view show the kept threshold again.
                RaisedPropertyChanged("RSReconstructSettingsEdgeDetectionThreshold");
            }
        }

        public float RSReconstructSettingsLineProfileFilterThd
        {
            get { return _RSReconstructSettingsLineProfileFilterThd; }
            set
            {
                // The float is compared with integer bounds, so 255.0 passes and 255.5 is
                // rejected.
                if (value >= line_profile_filter_threshold_min && value <= line_profile_filter_threshold_max)
                {
                    _RSReconstructSettingsLineProfileFilterThd = value;
                    ConfigurationParameters.line_profile_filter_threshold = value;
                }
                RaisedPropertyChanged("RSReconstructSettingsLineProfileFilterThd");
            }
        }

        public int RSReconstructSettingsMinLineLength
        {
            get { return _RSReconstructSettingsMinLineLength; }
            set
            {
                // Only 10 through 50 are stored. For example, 30 is kept and written to
                // ConfigurationParameters, while 60 is ignored and the view reverts on the
                // notification below.
                if (value >= min_line_length_min && value <= min_line_length_max)
                {
                    _RSReconstructSettingsMinLineLength = value;
                    ConfigurationParameters.min_line_length = value;
                }
                RaisedPropertyChanged("RSReconstructSettingsMinLineLength");
            }
        }

        public int RSReconstructSettingsBoundaryMargin
        {
            get { return _RSReconstructSettingsBoundaryMargin; }
            set
            {
                _RSReconstructSettingsBoundaryMargin = value;
                ConfigurationParameters.boundary_margin = value;
                RaisedPropertyChanged("RSReconstructSettingsBoundaryMargin");
            }
        }

        public float RSReconstructSettingsLinePixelDiffThd
        {
            get { return _RSReconstructSettingsLinePixelDiffThd; }
            set
            {
                _RSReconstructSettingsLinePixelDiffThd = value;
                ConfigurationParameters.line_pixel_diff_threshold = value;
                RaisedPropertyChanged("RSReconstructSettingsLinePixelDiffThd");
            }
        }

        public int RSReconstructSettingsLineSmoothWindowSize
        {
            get { return _RSReconstructSettingsLineSmoothWindowSize; }
            set
            {
                _RSReconstructSettingsLineSmoothWindowSize = value;
                ConfigurationParameters.line_smooth_window_size = value;
                RaisedPropertyChanged("RSReconstructSettingsLineSmoothWindowSize");
            }
        }

        public int RSReconstructSettingsBoundaryDetectionThreshold
        {
            get { return _RSReconstructSettingsBoundaryDetectionThreshold; }
            set
            {
                _RSReconstructSettingsBoundaryDetectionThreshold = value;
                ConfigurationParameters.boundary_detection_threshold = value;
                RaisedPropertyChanged("RSReconstructSettingsBoundaryDetectionThreshold");
            }
        }

        public int RSReconstructSettingsBoundarySpeckleNoiseSize
        {
            get { return _RSReconstructSettingsBoundarySpeckleNoiseSize; }
            set
            {
                _RSReconstructSettingsBoundarySpeckleNoiseSize = value;
                ConfigurationParameters.boundary_speckle_noise_size = value;
                RaisedPropertyChanged("RSReconstructSettingsBoundarySpeckleNoiseSize");
            }
        }

        public int RSReconstructSettingsReSample
        {
            get { return _RSReconstructSettingsReSample; }
            set
            {
                _RSReconstructSettingsReSample = value;
                ConfigurationParameters.resample = value;
                RaisedPropertyChanged("RSReconstructSettingsReSample");
            }
        }

        public int RSReconstructSettingsManualAOI
        {
            get { return _RSReconstructSettingsManualAOI; }
            set
            {
                _RSReconstructSettingsManualAOI = value;
                ConfigurationParameters.manual_aoi = value;
                RaisedPropertyChanged("RSReconstructSettingsManualAOI");
            }
        }

        public int RSReconstructSettingsAOIStartRow
        {
            get { return _RSReconstructSettingsAOIStartRow; }
            set
            {
                _RSReconstructSettingsAOIStartRow = value;
                ConfigurationParameters.aoi_start_row = value;
                RaisedPropertyChanged("RSReconstructSettingsAOIStartRow");
            }
        }

        public int RSReconstructSettingsAOIEndRow
        {
            get { return _RSReconstructSettingsAOIEndRow; }
            set
            {
                _RSReconstructSettingsAOIEndRow = value;
                ConfigurationParameters.aoi_end_row = value;
                RaisedPropertyChanged("RSReconstructSettingsAOIEndRow");
            }
        }

        public float RSReconstructSettingsEdgeRatio
        {
            get { return _RSReconstructSettingsEdgeRatio; }
            set
            {
                _RSReconstructSettingsEdgeRatio = value;
                ConfigurationParameters.edge_ratio = value;
                RaisedPropertyChanged("RSReconstructSettingsEdgeRatio");
            }
        }

        public float RSReconstructSettingsRatioThreshold
        {
            get { return _RSReconstructSettingsRatioThreshold; }
            set
            {
                _RSReconstructSettingsRatioThreshold = value;
                ConfigurationParameters.ratio_threshold = value;
                RaisedPropertyChanged("RSReconstructSettingsRatioThreshold");
            }
        }

        public int RSReconstructSettingsSpeckleDifference
        {
            get { return _RSReconstructSettingsSpeckleDifference; }
            set
            {
                _RSReconstructSettingsSpeckleDifference = value;
                ConfigurationParameters.speckle_difference = value;
                RaisedPropertyChanged("RSReconstructSettingsSpeckleDifference");
            }
        }

        public int RSReconstructSettingsDebugDump
        {
            get { return _RSReconstructSettingsDebugDump; }
            set
            {
                _RSReconstructSettingsDebugDump = value;
                RaisedPropertyChanged("RSReconstructSettingsDebugDump");
            }
        }

        public int RSReconstructSettingsSphereCompensation
        {
            get { return _RSReconstructSettingsSphereCompensation; }
            set
            {
                _RSReconstructSettingsSphereCompensation = value;
                ConfigurationParameters.sphere_compensation = value;
                RaisedPropertyChanged("RSReconstructSettingsSphereCompensation");
            }
        }

        public float RSReconstructSettingsSphereScaleFactor
        {
            get { return _RSReconstructSettingsSphereScaleFactor; }
            set
            {
                _RSReconstructSettingsSphereScaleFactor = value;
                ConfigurationParameters.sphere_scalefactor = value;
                RaisedPropertyChanged("RSReconstructSettingsSphereScaleFactor");
            }
        }
        #endregion reconstruct_settings

        #region camera_settings
        public int RSCameraSettingsLedExposure
        {
            get { return _RSCameraSettingsLedExposure; }
            set
            {
                _RSCameraSettingsLedExposure = value;
                ConfigurationParameters.led_exposure = value;
                // The cast to float happens before the division, so 2500 gives a slider value of
                // 2.5 rather than the 2 that integer division would produce.
                ExpSliderValue = (float)value / 1000;
                RaisedPropertyChanged("RSCameraSettingsLedExposure");
            }
        }

        public int RSCameraSettingsHighExposure
        {
            get { return _RSCameraSettingsHighExposure; }
            set
            {
                _RSCameraSettingsHighExposure = value;
                ConfigurationParameters.high_exposure = value;
                RaisedPropertyChanged("RSCameraSettingsHighExposure");
            }
        }
        
        public int RSCameraSettingsLowExposure
        {
            get { return _RSCameraSettingsLowExposure; }
            set
            {
                _RSCameraSettingsLowExposure = value;
                ConfigurationParameters.low_exposure = value;
                RaisedPropertyChanged("RSCameraSettingsLowExposure");
            }
        }

        public int RSCameraSettingsSaveImages
        {
            get { return _RSCameraSettingsSaveImages; }
            set
            {
                _RSCameraSettingsSaveImages = value;
                ConfigurationParameters.save_images = value;
                RaisedPropertyChanged("RSCameraSettingsSaveImages");
            }
        }

        public int RSCameraSettingsNumberOfExposures
        {
            get { return _RSCameraSettingsNumberOfExposures; }
            set
            {
                _RSCameraSettingsNumberOfExposures = value;
                RaisedPropertyChanged("RSCameraSettingsNumberOfExposures");
            }
        }

        public int RSCameraSettingsCommWaitTime
        {
            get { return _RSCameraSettingsCommWaitTime; }
            set
            {
                _RSCameraSettingsCommWaitTime = value;
                RaisedPropertyChanged("RSCameraSettingsCommWaitTime");
            }
        }
        
        public float RSCameraSettingsExposureScale
        {
            get { return _RSCameraSettingsExposureScale; }
            set
            {
                _RSCameraSettingsExposureScale = value;
                RaisedPropertyChanged("RSCameraSettingsExposureScale");
            }
        }
        
        public int RSCameraSettingsNumberOfLineImages
        {
            get { return _RSCameraSettingsNumberOfLineImages; }
            set
            {
                _RSCameraSettingsNumberOfLineImages = value;
                RaisedPropertyChanged("RSCameraSettingsNumberOfLineImages");
            }
        }
        
        public int RSCameraSettingsNumberOfDotsImages
        {
            get { return _RSCameraSettingsNumberOfDotsImages; }
            set
            {
                _RSCameraSettingsNumberOfDotsImages = value;
                RaisedPropertyChanged("RSCameraSettingsNumberOfDotsImages");
            }
        }

        public float ExpSliderValue
        {
            get { return _ExpSliderValue; }
            set
            {
                _ExpSliderValue = value;
                // Without a connected RapidScanControl only the local slider value changes, and
                // ExpValue keeps whatever text it last had.
                if (mainWindowM.RapidScanControl != null)
                {
                    // The slider value is pushed to RapidScanControl first, because the ExpValue
                    // read on the next line is taken from it after that update.
                    mainWindowM.RapidScanControl.ExpSliderValue = value;
                    ExpValue = mainWindowM.RapidScanControl.ExpValue;
                }
                RaisedPropertyChanged("ExpSliderValue");
            }
        }

        public string ExpValue
        {
            get { return _ExpValue; }
            set
            {
                // Only stores the text and notifies. Nothing here writes it to
                // ConfigurationParameters or back to the main window.
                _ExpValue = value;
                RaisedPropertyChanged("ExpValue");
            }
        }
        
        #endregion camera_settings
    }
}
