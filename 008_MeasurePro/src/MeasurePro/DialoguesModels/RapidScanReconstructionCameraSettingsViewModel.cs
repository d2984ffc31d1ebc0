/*
 * Holds the reconstruction and camera settings edited in a dialog and keeps them in step with one
 * ConfigurationParameters set. A caller passes a loaded set to InitializeBindings, which routes
 * each value through its property setter. Later edits made through bound properties go through the
 * same setters. Each setter stores the value in a backing field, writes most values into the
 * internal set and raises a change notification by name, and four of them reject values outside
 * fixed ranges. GetConfigurationParameter hands back the internal set, while several camera and
 * window properties live only in their backing fields and never reach it.
 */
using System.Windows;
using MeasurePro.Dialogues;
using MeasurePro.ViewModels;
using MeasurePro.Models;
using RapidScanInterfaceCSharpWrapper;

namespace MeasurePro.DialoguesModels
{
    /// <summary>
    /// Every setter calls RaisedPropertyChanged, inherited from WithNotification, with its own
    /// property name. A bound view is therefore told about each change, including changes made by
    /// InitializeBindings.
    /// </summary>
    public class RapidScanReconstructionCameraSettingsViewModel : WithNotification
    {
        /// <summary>
        /// This set is what GetConfigurationParameter returns. It is taken from the loaded set in
        /// InitializeBindings and is otherwise only changed through the property setters.
        /// </summary>
        private ConfigurationParameters ConfigurationParameters;

        private RapidScanM RapidScanM;

        // Constants for min/max values
        private const float point_clouds_resolution_min = 0.1f;
        /// <summary>
        /// Bounds are inclusive, so the setter accepts 0.1 and 99999.0 themselves and rejects
        /// values such as 0.05 or 100000.
        /// </summary>
        private const float point_clouds_resolution_max = 99999.0f;
        /// <summary>
        /// An int property is checked against these bounds, so 0 and 255 pass, while -1 and 256 are
        /// rejected.
        /// </summary>
        private const int edge_detection_threshold_min = 0;
        private const int edge_detection_threshold_max = 255;
        /// <summary>
        /// These int bounds are compared with a float property, so fractional values such as 12.5
        /// pass, while 255.5 is rejected.
        /// </summary>
        private const int line_profile_filter_threshold_min = 0;
        private const int line_profile_filter_threshold_max = 255;
        /// <summary>
        /// The lower bound is above zero, so a fresh backing field's default of 0 lies outside the
        /// range. A value of 10 or 50 is accepted, while 9 or 51 is not.
        /// </summary>
        private const int min_line_length_min = 10;
        private const int min_line_length_max = 50;

        public RapidScanReconstructionCameraSettingsViewModel()
        {
            // A fresh default set gives the setters something to write into if they run before
            // InitializeBindings, and it is what GetConfigurationParameter returns in that case.
            ConfigurationParameters = new ConfigurationParameters();
        }

        /// <summary>
        /// Keeps the reference it is given and replaces any earlier one; no check is made for null.
        /// </summary>
        public void SetRS(RapidScanM _rapidScan)
        {
            this.RapidScanM = _rapidScan;
        }

        /// <summary>
        /// Each value is copied through its property setter rather than into the backing field.
        /// That way the internal parameter set is updated at the same moment as the bound field,
        /// and range checks apply to the loaded values too. The internal set starts from the loaded
        /// set, so values that are not assigned here, such as the sphere settings, or that a range
        /// check rejects keep their loaded values. Always returns 0.
        /// </summary>
        public int InitializeBindings(ConfigurationParameters configurationParameters)
        {
            // This assignment has to come before the setter calls below, because each setter
            // writes into this.ConfigurationParameters. If it came later, the loaded values would
            // go into the previous set, and that set would then be dropped.
            this.ConfigurationParameters = configurationParameters;
            this.RSReconstructSettingsSubtractBackground = configurationParameters.subtract_background;
            // If the loaded resolution is out of range, for example 0.0, the setter leaves the
            // backing field at its old value (0 on a fresh instance). The internal set still keeps
            // the loaded 0.0, because it came in with the set itself.
            this.RSReconstructSettingsPointCloudResolution = configurationParameters.point_clouds_resolution;
            this.RSReconstructSettingsBilateralEdge = configurationParameters.bilateral_edge;
            this.RSReconstructSettingsBFWindowSize = configurationParameters.BFWindowSize;
            this.RSReconstructSettingsBFSigmaColor = configurationParameters.BFSigmaColor;
            this.RSReconstructSettingsBFSigmaSpace = configurationParameters.BFSigmaSpace;
            this.RSReconstructSettingsSubPixel = configurationParameters.subpixel;
            this.RSReconstructSettingsEdgeDetectionThreshold = configurationParameters.edge_detection_threshold;
            // The loaded value is a float checked against the 0..255 range, so a loaded 300.0
            // leaves the getter's previous value in place.
            this.RSReconstructSettingsLineProfileFilterThd = configurationParameters.line_profile_filter_threshold;
            // A loaded value below 10, such as 5, is rejected by the setter, so the getter keeps
            // returning its earlier value while the set keeps 5.
            this.RSReconstructSettingsMinLineLength = configurationParameters.min_line_length;
            this.RSReconstructSettingsBoundaryMargin = configurationParameters.boundary_margin;
            this.RSReconstructSettingsLinePixelDiffThd = configurationParameters.line_pixel_diff_threshold;
            this.RSReconstructSettingsLineSmoothWindowSize = configurationParameters.line_smooth_window_size;
            this.RSReconstructSettingsBoundaryDetectionThreshold = configurationParameters.boundary_detection_threshold;
            this.RSReconstructSettingsBoundarySpeckleNoiseSize = configurationParameters.boundary_speckle_noise_size;
            this.RSReconstructSettingsReSample = configurationParameters.resample;
            this.RSReconstructSettingsManualAOI = configurationParameters.manual_aoi;
            this.RSReconstructSettingsAOIStartRow = configurationParameters.aoi_start_row;
            this.RSReconstructSettingsAOIEndRow = configurationParameters.aoi_end_row;
            this.RSReconstructSettingsEdgeRatio = configurationParameters.edge_ratio;
            this.RSReconstructSettingsRatioThreshold = configurationParameters.ratio_threshold;
            this.RSReconstructSettingsSpeckleDifference = configurationParameters.speckle_difference;
            // The three exposure values and the save-images flag go into the same set as the
            // reconstruction values, with no range check.
            this.RSCameraSettingsLedExposure = configurationParameters.led_exposure;
            this.RSCameraSettingsHighExposure = configurationParameters.high_exposure;
            this.RSCameraSettingsLowExposure = configurationParameters.low_exposure;
            this.RSCameraSettingsSaveImages = configurationParameters.save_images;
            // The label is display text only and is not stored in the parameter set. It is
            // assigned last, after all the parameter values.
            this.RSReconstructSettingsPointCloudResolutionLabel = "Point Cloud Resolution";
            return 0;
        }

        /// <summary>
        /// Replaces the caller's variable with the internal set instead of copying fields into it,
        /// and returns 0 in every case. Values held only in backing fields, such as the slide
        /// window size or the exposure count, are not part of the result.
        /// </summary>
        public int GetConfigurationParameter(ref ConfigurationParameters configurationParameters)
        {
            configurationParameters = this.ConfigurationParameters;
            return 0;
        }

        /// <summary>
        /// Unchecked setters like this one follow one pattern: store the field, write the set, then
        /// notify. Any int, including a negative one, is accepted.
        /// </summary>
        private int _RSReconstructSettingsSubtractBackground;
        public int RSReconstructSettingsSubtractBackground
        {
            get { return _RSReconstructSettingsSubtractBackground; }
            set
            {
                _RSReconstructSettingsSubtractBackground = value;
                // Writing to the set here is what makes an edit from the view visible to a later
                // GetConfigurationParameter call.
                this.ConfigurationParameters.subtract_background = value;
                // The name is a string literal, so renaming the property also means changing this
                // text.
                this.RaisedPropertyChanged("RSReconstructSettingsSubtractBackground");
            }
        }

        private float _RSReconstructSettingsPointCloudResolution;

        public float RSReconstructSettingsPointCloudResolution
        {
            get { return _RSReconstructSettingsPointCloudResolution; }
            set
            {
                // Out-of-range input leaves both the backing field and the set untouched. For
                // example, 0.05 keeps the previous resolution.
                if (value >= point_clouds_resolution_min && value <= point_clouds_resolution_max)
                {
                    _RSReconstructSettingsPointCloudResolution = value;
                    this.ConfigurationParameters.point_clouds_resolution = value;
                }
                // Raised even when the value was rejected, so a bound view can read back the value
                // that was kept.
                this.RaisedPropertyChanged("RSReconstructSettingsPointCloudResolution");
            }
        }

        /// <summary>
        /// Text shown next to the resolution input. Only InitializeBindings assigns it, and it
        /// never reaches the parameter set.
        /// </summary>
        private string _RSReconstructSettingsPointCloudResolutionLabel;

        public string RSReconstructSettingsPointCloudResolutionLabel
        {
            get { return _RSReconstructSettingsPointCloudResolutionLabel; }
            set
            {
                _RSReconstructSettingsPointCloudResolutionLabel = value;
                this.RaisedPropertyChanged("RSReconstructSettingsPointCloudResolutionLabel");
            }
        }

        private int _RSReconstructSettingsBilateralEdge;
        public int RSReconstructSettingsBilateralEdge
        {
            get { return _RSReconstructSettingsBilateralEdge; }
            set
            {
                _RSReconstructSettingsBilateralEdge = value;
                this.ConfigurationParameters.bilateral_edge = value;
                this.RaisedPropertyChanged("RSReconstructSettingsBilateralEdge");
            }
        }

        private int _RSReconstructSettingsBFWindowSize;
        public int RSReconstructSettingsBFWindowSize
        {
            get { return _RSReconstructSettingsBFWindowSize; }
            set
            {
                _RSReconstructSettingsBFWindowSize = value;
                this.ConfigurationParameters.BFWindowSize = value;
                this.RaisedPropertyChanged("RSReconstructSettingsBFWindowSize");
            }
        }

        /// <summary>
        /// Stored as a float, while the matching BFSigmaSpace below is an int. Each is written to
        /// the set in its own type.
        /// </summary>
        private float _RSReconstructSettingsBFSigmaColor;
        public float RSReconstructSettingsBFSigmaColor
        {
            get { return _RSReconstructSettingsBFSigmaColor; }
            set
            {
                _RSReconstructSettingsBFSigmaColor = value;
                this.ConfigurationParameters.BFSigmaColor = value;
                this.RaisedPropertyChanged("RSReconstructSettingsBFSigmaColor");
            }
        }

        private int _RSReconstructSettingsBFSigmaSpace;
        public int RSReconstructSettingsBFSigmaSpace
        {
            get { return _RSReconstructSettingsBFSigmaSpace; }
            set
            {
                _RSReconstructSettingsBFSigmaSpace = value;
                this.ConfigurationParameters.BFSigmaSpace = value;
                this.RaisedPropertyChanged("RSReconstructSettingsBFSigmaSpace");
            }
        }

        /// <summary>
        /// Held only in this backing field. InitializeBindings does not load it and the setter does
        /// not write it into the set, so it stays 0 until assigned through the property.
        /// </summary>
        private int _RSReconstructSettingsSlideWindowWidth;
        public int RSReconstructSettingsSlideWindowWidth
        {
            get { return _RSReconstructSettingsSlideWindowWidth; }
            set
            {
                _RSReconstructSettingsSlideWindowWidth = value;
                this.RaisedPropertyChanged("RSReconstructSettingsSlideWindowWidth");
            }
        }

        /// <summary>
        /// Like the width above, this is kept only here and never reaches the parameter set.
        /// </summary>
        private int _RSReconstructSettingsSlideWindowHeight;
        public int RSReconstructSettingsSlideWindowHeight
        {
            get { return _RSReconstructSettingsSlideWindowHeight; }
            set
            {
                _RSReconstructSettingsSlideWindowHeight = value;
                this.RaisedPropertyChanged("RSReconstructSettingsSlideWindowHeight");
            }
        }

        private int _RSReconstructSettingsSubPixel;
        public int RSReconstructSettingsSubPixel
        {
            get { return _RSReconstructSettingsSubPixel; }
            set
            {
                _RSReconstructSettingsSubPixel = value;
                this.ConfigurationParameters.subpixel = value;
                this.RaisedPropertyChanged("RSReconstructSettingsSubPixel");
            }
        }

        private int _RSReconstructSettingsEdgeDetectionThreshold;
        public int RSReconstructSettingsEdgeDetectionThreshold
        {
            get { return _RSReconstructSettingsEdgeDetectionThreshold; }
            set
            {
                // A value of 255 is accepted, while 256 or -1 leaves the stored threshold and the
                // set unchanged.
                if (value >= edge_detection_threshold_min && value <= edge_detection_threshold_max)
                {
                    _RSReconstructSettingsEdgeDetectionThreshold = value;
                    this.ConfigurationParameters.edge_detection_threshold = value;
                }
                this.RaisedPropertyChanged("RSReconstructSettingsEdgeDetectionThreshold");
            }
        }

        private float _RSReconstructSettingsLineProfileFilterThd;
        public float RSReconstructSettingsLineProfileFilterThd
        {
            get { return _RSReconstructSettingsLineProfileFilterThd; }
            set
            {
                // A float compared with int bounds. Both ends are inclusive, so 0.0 and 255.0 are
                // accepted.
                if (value >= line_profile_filter_threshold_min && value <= line_profile_filter_threshold_max)
                {
                    _RSReconstructSettingsLineProfileFilterThd = value;
                    this.ConfigurationParameters.line_profile_filter_threshold = value;
                }
                this.RaisedPropertyChanged("RSReconstructSettingsLineProfileFilterThd");
            }
        }

        private int _RSReconstructSettingsMinLineLength;
        public int RSReconstructSettingsMinLineLength
        {
            get { return _RSReconstructSettingsMinLineLength; }
            set
            {
                // Only lengths from 10 to 50 inclusive reach the field and the set. For example,
                // 30 is stored, while 60 is ignored and the old value stays.
                if (value >= min_line_length_min && value <= min_line_length_max)
                {
                    _RSReconstructSettingsMinLineLength = value;
                    this.ConfigurationParameters.min_line_length = value;
                }
                this.RaisedPropertyChanged("RSReconstructSettingsMinLineLength");
            }
        }

        private int _RSReconstructSettingsBoundaryMargin;
        public int RSReconstructSettingsBoundaryMargin
        {
            get { return _RSReconstructSettingsBoundaryMargin; }
            set 
            {
                _RSReconstructSettingsBoundaryMargin = value;
                this.ConfigurationParameters.boundary_margin = value;
                this.RaisedPropertyChanged("RSReconstructSettingsBoundaryMargin");
            }
        }

        private float _RSReconstructSettingsLinePixelDiffThd;
        public float RSReconstructSettingsLinePixelDiffThd
        {
            get { return _RSReconstructSettingsLinePixelDiffThd; }
            set
            {
                _RSReconstructSettingsLinePixelDiffThd = value;
                this.ConfigurationParameters.line_pixel_diff_threshold = value;
                this.RaisedPropertyChanged("RSReconstructSettingsLinePixelDiffThd");
            }
        }

        private int _RSReconstructSettingsLineSmoothWindowSize;
        public int RSReconstructSettingsLineSmoothWindowSize
        {
            get { return _RSReconstructSettingsLineSmoothWindowSize; }
            set
            {
                _RSReconstructSettingsLineSmoothWindowSize = value;
                this.ConfigurationParameters.line_smooth_window_size = value;
                this.RaisedPropertyChanged("RSReconstructSettingsLineSmoothWindowSize");
            }
        }

        private int _RSReconstructSettingsBoundaryDetectionThreshold;
        public int RSReconstructSettingsBoundaryDetectionThreshold
        {
            get { return _RSReconstructSettingsBoundaryDetectionThreshold; }
            set
            {
                _RSReconstructSettingsBoundaryDetectionThreshold = value;
                this.ConfigurationParameters.boundary_detection_threshold = value;
                this.RaisedPropertyChanged("RSReconstructSettingsBoundaryDetectionThreshold");
            }
        }

        private int _RSReconstructSettingsBoundarySpeckleNoiseSize;
        public int RSReconstructSettingsBoundarySpeckleNoiseSize
        {
            get { return _RSReconstructSettingsBoundarySpeckleNoiseSize; }
            set
            {
                _RSReconstructSettingsBoundarySpeckleNoiseSize = value;
                this.ConfigurationParameters.boundary_speckle_noise_size = value;
                this.RaisedPropertyChanged("RSReconstructSettingsBoundarySpeckleNoiseSize");
            }
        }

        private int _RSReconstructSettingsReSample;
        public int RSReconstructSettingsReSample
        {
            get { return _RSReconstructSettingsReSample; }
            set
            {
                _RSReconstructSettingsReSample = value;
                this.ConfigurationParameters.resample = value;
                this.RaisedPropertyChanged("RSReconstructSettingsReSample");
            }
        }

        /// <summary>
        /// Stored as an int flag, like the other on/off settings in this class, with no restriction
        /// to particular values.
        /// </summary>
        private int _RSReconstructSettingsManualAOI;
        public int RSReconstructSettingsManualAOI
        {
            get { return _RSReconstructSettingsManualAOI; }
            set
            {
                _RSReconstructSettingsManualAOI = value;
                this.ConfigurationParameters.manual_aoi = value;
                this.RaisedPropertyChanged("RSReconstructSettingsManualAOI");
            }
        }

        /// <summary>
        /// No check relates the start row to the end row or to any image size, so each is stored
        /// exactly as given.
        /// </summary>
        private int _RSReconstructSettingsAOIStartRow;
        public int RSReconstructSettingsAOIStartRow
        {
            get { return _RSReconstructSettingsAOIStartRow; }
            set
            {
                _RSReconstructSettingsAOIStartRow = value;
                this.ConfigurationParameters.aoi_start_row = value;
                this.RaisedPropertyChanged("RSReconstructSettingsAOIStartRow");
            }
        }

        /// <summary>
        /// Can be set below the start row; the setter accepts it without comparison.
        /// </summary>
        private int _RSReconstructSettingsAOIEndRow;
        public int RSReconstructSettingsAOIEndRow
        {
            get { return _RSReconstructSettingsAOIEndRow; }
            set
            {
                _RSReconstructSettingsAOIEndRow = value;
                this.ConfigurationParameters.aoi_end_row = value;
                this.RaisedPropertyChanged("RSReconstructSettingsAOIEndRow");
            }
        }

        /// <summary>
        /// The ratio values are floats with no range check, so negative or very large values are
        /// written straight into the set.
        /// </summary>
        private float _RSReconstructSettingsEdgeRatio;
        public float RSReconstructSettingsEdgeRatio
        {
            get { return _RSReconstructSettingsEdgeRatio; }
            set
            {
                _RSReconstructSettingsEdgeRatio = value;
                this.ConfigurationParameters.edge_ratio = value;
                this.RaisedPropertyChanged("RSReconstructSettingsEdgeRatio");
            }
        }

        private float _RSReconstructSettingsRatioThreshold;
        public float RSReconstructSettingsRatioThreshold
        {
            get { return _RSReconstructSettingsRatioThreshold; }
            set
            {
                _RSReconstructSettingsRatioThreshold = value;
                this.ConfigurationParameters.ratio_threshold = value;
                this.RaisedPropertyChanged("RSReconstructSettingsRatioThreshold");
            }
        }

        /// <summary>
        /// No range check. The value is copied into the set like the other speckle and boundary
        /// values.
        /// </summary>
        private int _RSReconstructSettingsSpeckleDifference;
        public int RSReconstructSettingsSpeckleDifference
        {
            get { return _RSReconstructSettingsSpeckleDifference; }
            set
            {
                _RSReconstructSettingsSpeckleDifference = value;
                this.ConfigurationParameters.speckle_difference = value;
                this.RaisedPropertyChanged("RSReconstructSettingsSpeckleDifference");
            }
        }

        /// <summary>
        /// Kept only in this backing field and not written into the parameter set, so it has no
        /// effect on what GetConfigurationParameter returns.
        /// </summary>
        private int _RSReconstructSettingsDebugDump;
        public int RSReconstructSettingsDebugDump
        {
            get { return _RSReconstructSettingsDebugDump; }
            set
            {
                _RSReconstructSettingsDebugDump = value;
                this.RaisedPropertyChanged("RSReconstructSettingsDebugDump");
            }
        }

        /// <summary>
        /// InitializeBindings does not assign this property. On a fresh instance the getter returns
        /// 0, while the set keeps its loaded value until this setter runs.
        /// </summary>
        private int _RSReconstructSettingsSphereCompensation;
        public int RSReconstructSettingsSphereCompensation
        {
            get { return _RSReconstructSettingsSphereCompensation; }
            set
            {
                _RSReconstructSettingsSphereCompensation = value;
                this.ConfigurationParameters.sphere_compensation = value;
                this.RaisedPropertyChanged("RSReconstructSettingsSphereCompensation");
            }
        }

        /// <summary>
        /// Like the sphere compensation flag, this is not loaded by InitializeBindings. Assigning
        /// it overwrites the loaded scale factor in the set.
        /// </summary>
        private float _RSReconstructSettingsSphereScaleFactor;
        public float RSReconstructSettingsSphereScaleFactor
        {
            get { return _RSReconstructSettingsSphereScaleFactor; }
            set
            {
                _RSReconstructSettingsSphereScaleFactor = value;
                this.ConfigurationParameters.sphere_scalefactor = value;
                this.RaisedPropertyChanged("RSReconstructSettingsSphereScaleFactor");
            }
        }

        /// <summary>
        /// Exposure values are written to the set without any bounds, so 0 or a negative number
        /// passes straight through.
        /// </summary>
        private int _RSCameraSettingsLedExposure;
        public int RSCameraSettingsLedExposure
        {
            get { return _RSCameraSettingsLedExposure; }
            set
            {
                _RSCameraSettingsLedExposure = value;
                this.ConfigurationParameters.led_exposure = value;
                this.RaisedPropertyChanged("RSCameraSettingsLedExposure");
            }
        }

        private int _RSCameraSettingsHighExposure;
        public int RSCameraSettingsHighExposure
        {
            get { return _RSCameraSettingsHighExposure; }
            set
            {
                _RSCameraSettingsHighExposure = value;
                this.ConfigurationParameters.high_exposure = value;
                this.RaisedPropertyChanged("RSCameraSettingsHighExposure");
            }
        }

        private int _RSCameraSettingsLowExposure;
        public int RSCameraSettingsLowExposure
        {
            get { return _RSCameraSettingsLowExposure; }
            set
            {
                _RSCameraSettingsLowExposure = value;
                this.ConfigurationParameters.low_exposure = value;
                this.RaisedPropertyChanged("RSCameraSettingsLowExposure");
            }
        }

        /// <summary>
        /// Stored as an int rather than a bool and copied into the set as given.
        /// </summary>
        private int _RSCameraSettingsSaveImages;
        public int RSCameraSettingsSaveImages
        {
            get { return _RSCameraSettingsSaveImages; }
            set
            {
                _RSCameraSettingsSaveImages = value;
                this.ConfigurationParameters.save_images = value;
                this.RaisedPropertyChanged("RSCameraSettingsSaveImages");
            }
        }

        /// <summary>
        /// Held only in its backing field. It is not loaded from the set and not written back, so
        /// it starts at 0.
        /// </summary>
        private int _RSCameraSettingsNumberOfExposures;
        public int RSCameraSettingsNumberOfExposures
        {
            get { return _RSCameraSettingsNumberOfExposures; }
            set
            {
                _RSCameraSettingsNumberOfExposures = value;
                this.RaisedPropertyChanged("RSCameraSettingsNumberOfExposures");
            }
        }

        /// <summary>
        /// Held only in its backing field, like the exposure count above, and never part of the
        /// parameter set.
        /// </summary>
        private int _RSCameraSettingsCommWaitTime;
        public int RSCameraSettingsCommWaitTime
        {
            get { return _RSCameraSettingsCommWaitTime; }
            set
            {
                _RSCameraSettingsCommWaitTime = value;
                this.RaisedPropertyChanged("RSCameraSettingsCommWaitTime");
            }
        }

        /// <summary>
        /// Float value kept only in its backing field. Changing it does not alter any exposure
        /// stored in the set.
        /// </summary>
        private float _RSCameraSettingsExposureScale;
        public float RSCameraSettingsExposureScale
        {
            get { return _RSCameraSettingsExposureScale; }
            set
            {
                _RSCameraSettingsExposureScale = value;
                this.RaisedPropertyChanged("RSCameraSettingsExposureScale");
            }
        }

        /// <summary>
        /// The line and dots image counts are held only in their backing fields, start at 0 and are
        /// not passed on through GetConfigurationParameter.
        /// </summary>
        private int _RSCameraSettingsNumberOfLineImages;
        public int RSCameraSettingsNumberOfLineImages
        {
            get { return _RSCameraSettingsNumberOfLineImages; }
            set
            {
                _RSCameraSettingsNumberOfLineImages = value;
                this.RaisedPropertyChanged("RSCameraSettingsNumberOfLineImages");
            }
        }

        private int _RSCameraSettingsNumberOfDotsImages;
        public int RSCameraSettingsNumberOfDotsImages
        {
            get { return _RSCameraSettingsNumberOfDotsImages; }
            set
            {
                _RSCameraSettingsNumberOfDotsImages = value;
                this.RaisedPropertyChanged("RSCameraSettingsNumberOfDotsImages");
            }
        }
    }
}
