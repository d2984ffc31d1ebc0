using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using MeasurePro.Models;
using API.Globals;
using FeatureType = API.Globals.FeatureType;
using FeatureDetails = API.Globals.FeatureDetails;
using MeasurePro.Hoops;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Wrappers;
using MeasurePro.Views;
using MeasurePro.Properties;
using MeasurePro.Models.Instruments;
using System.Reflection;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for the AlignmentPlaneLinePoint dialog window.
    /// This window provides functionality for aligning a coordinate system using Plane-Line-Point alignment method.
    /// It handles feature selection for plane, line, and point alignment.
    /// </summary>
    public partial class AlignmentPlaneLinePoint : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Reference to the main window's model, providing access to instrument and the sequence management features.
        /// </summary>
        private MainWindowM MainWinM;

        /// <summary>
        /// List to store point features used to fit the alignment plane
        /// </summary>
        private List<PointFeature> planePoints;

        /// <summary>
        /// List to store point features used to define the alignment line
        /// </summary>
        private List<PointFeature> linePoints;

        /// <summary>
        /// Reference to the point feature used as the origin for alignment
        /// </summary>
        private PointFeature originPoint;

        /// <summary>
        /// The fitted plane used for main alignment based on selected alignment plane feature.
        /// </summary>
        private Plane3d plane;

        /// <summary>
        /// The fitted line/axis either based on device alignment point features or selected alignment Line feature.
        /// </summary>
        private Segment3d line;

        /// <summary>
        /// The alignment origin point (always the center of origin point feature)
        /// </summary>
        private Point3D point;

      
        /// <summary>
        /// Flag indicating whether the alignment fitting procedure was succesful
        /// </summary>
        private bool fitSuccess;

        /// <summary>
        /// The active instrument name 
        /// </summary>
        private string ActiveInstrumentName { get; set; }

        /// <summary>
        /// 4x4 transformation matrix storing the computed alignment 
        /// </summary>
        double[] transformation_matrix = new double[16];

        /// <summary>
        /// Collection of possible axis designations to be assigned to the coordiate system in the following sequence: +X, -X, +Y, -Y, +Z, -Z.
        /// This defines the valid axis orientations (both positive and negative directions)
        /// </summary>
        private ObservableCollection<string> axisList = new ObservableCollection<string>() { "+X", "-X", "+Y", "-Y", "+Z", "-Z" };

        /// <summary>
        /// List of device position names that have been selected for alignment.
        /// This is used to track which device positions should receive the computed alignment transformation.
        /// </summary>
        private List<string> DevicePositionNamesSelected = new List<string>();

        /// <summary>
        /// Flag indicating whether the dialog is in offline mode (using existing features) or online mode (collecting new and using them)
        /// </summary>
        private bool _OfflineMode;
        
        /// <summary>
        /// Property tracking the selected primary axis designation of the coordinate system
        /// </summary>
        private int _PrimaryAxisComboboxSelectedIndex;

        /// <summary>
        /// Property tracking the selected secondary axis designation of the coordinate system
        /// </summary>
        private int _SecondaryAxisComboboxSelectedIndex = 2;

        /// <summary>
        /// Property tracking the selected tertiary axis designation of the coordinate system
        /// </summary>
        private int _TertiaryAxisComboboxSelectedIndex = 4;

        /// <summary>
        /// Collection of available plane features for selection in the dropdown, normally based on a previously measures surface
        /// </summary>
        private ObservableCollection<String> _PlaneItemsSource;

        /// <summary>
        /// Collection of available line features for selection in the dropdown
        /// </summary>
        private ObservableCollection<String> _LineItemsSource;

        /// <summary>
        /// Collection of available origin point features for selection in the dropdown
        /// </summary>
        private ObservableCollection<String> _OriginItemsSource;

        /// <summary>
        /// Flag indicating whether to use the virtual level plane for alignment.
        /// This is true when using the virtual level alignment feature
        /// </summary>
        private bool _UseVirtualLevel;

        /// <summary>
        /// Flag controlling whether tracker offset corrections should be applied
        /// </summary>
        private bool _ApplyOffsetChecked;

        /// <summary>
        /// Flag controlling whether the direction of the  planar offset corrections should be inverted
        /// </summary>
        private bool _ReverseOffsetChecked;

        /// <summary>
        /// Constructor for the AlignmentPlaneLinePoint window configured for offline mode.
        /// In offline mode, the dialog allows selecting from existing tree cdf features (Plane, Line, and Point).
        /// </summary>
        /// <param name="mainWindow">Reference to the main window's model, providing access to features tree and limited CAD data</param>
        public AlignmentPlaneLinePoint(MainWindowM mainWindow)
        {
            // In this offline constructor the plane, line and origin are chosen from existing tree
            // features. Any exception is logged and the dialog opens partly initialised.
            try
            {
                Initialize();
                MainWinM = mainWindow;
                OfflineMode = true;
                // The item sources are assigned through the properties so the bound combo boxes
                // receive change notifications.
                PlaneItemsSource = new ObservableCollection<string>();
                LineItemsSource = new ObservableCollection<string>();
                OriginItemsSource = new ObservableCollection<string>();

                foreach (String name in mainWindow.TreeModel.GetFeaturesNames(FeatureType.Plane))
                {
                    PlaneItemsSource.Add(name);
                }
                foreach (String name in mainWindow.TreeModel.GetFeaturesNames(FeatureType.Line))
                {
                    LineItemsSource.Add(name);
                }
                foreach (String name in mainWindow.TreeModel.GetFeaturesNames(FeatureType.Point))
                {
                    OriginItemsSource.Add(name);
                }

                // Index 0 preselects the first feature of each type. An empty list leaves no
                // selection.
                PlaneComboBox.SelectedIndex = 0;
                LineComboBox.SelectedIndex = 0;
                OriginComboBox.SelectedIndex = 0;

                List<string> allInstrumentNames = MainWinM.TreeModel.GetAllInstrumentNames();

                Instrument currentActiveInstrument = MainWinM.TreeModel.GetActiveInstrument();

                if (currentActiveInstrument != null)
                {
                    ActiveInstrumentName = currentActiveInstrument.DisplayName;
                }

                if (allInstrumentNames.Count > 0)
                {

                    // The device position chooser appears only when the active instrument has more
                    // than one device position. With a single position there is nothing to pick.
                    if (MainWinM.TreeModel.GetDevicePositionNames(ActiveInstrumentName).Count > 1)
                    {
                        DevicePositionSelctionGroupBox.Visibility = Visibility.Visible;
                    }
                    InstrumentNamesComboBox.ItemsSource = allInstrumentNames;
                    // Setting SelectedValue raises SelectionChanged. That handler resets
                    // DevicePositionNamesSelected to the instrument's active position.
                    InstrumentNamesComboBox.SelectedValue = ActiveInstrumentName;

                }
                else
                {
                    InstrumentSelectionGrid.Visibility = Visibility.Collapsed;
                }

                // This starts the target list with the active device position. It is the count the
                // label's default text of 1 refers to.
                DevicePositionNamesSelected.Add(currentActiveInstrument.ActiveDevicePositionName);

    }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }



        }




        /// <summary>
        /// Constructor for the AlignmentPlaneLinePoint window configured for the tracker-defined horizontal Virtual Level Mode.
        /// This sets up the dialog to use a virtual level plane for alignment, with predefined line and origin points.
        /// </summary>
        /// <param name="mainWindow">Reference to the main window's model, providing access to features tree and limited CAD data</param>
        /// <param name="virtualLevelPlane">Pre-measured plane representing the virtual level</param>
        /// <param name="linePoints">Collection of first two points collected by the tracker for almignment
        ///  them be considered the main axis under virtual level alignment mode</param>
        /// <param name="originPoint">The alignment cenetr for the points, line, and virtual level plane</param>

        public AlignmentPlaneLinePoint(MainWindowM mainWindow, Plane3d virtualLevelPlane, List<PointFeature> linePoints, PointFeature originPoint)
        {
            try
            {
                // Initialize must run first because it calls InitializeComponent. Every named
                // control used below exists only after that call.
                Initialize();
                MainWinM = mainWindow;
                OfflineMode = false;
                UseVirtualLevel = true;
                // The virtual level plane is kept as given. Fit never refits it, and Apply later
                // gives it bounds and a center.
                plane = virtualLevelPlane;
                this.linePoints = linePoints;
                this.originPoint = originPoint;
                // At least two line points are required, because indexes 0 and 1 are read here and
                // again in Fit.
                LineTextBox.Text = string.Format("{0}, {1}", linePoints[0].FeatureDetails.FeatureName, linePoints[1].FeatureDetails.FeatureName);
                OriginTextBox.Text = originPoint.FeatureDetails.FeatureName;

                List<string> allInstrumentNames = MainWinM.TreeModel.GetAllInstrumentNames();

                Instrument currentActiveInstrument = MainWinM.TreeModel.GetActiveInstrument();

                if (currentActiveInstrument != null)
                {
                    ActiveInstrumentName = currentActiveInstrument.DisplayName;
                }

                if (allInstrumentNames.Count > 0)
                {

                    if (MainWinM.TreeModel.GetDevicePositionNames(ActiveInstrumentName).Count > 1)
                    {
                        DevicePositionSelctionGroupBox.Visibility = Visibility.Visible;
                    }
                    InstrumentNamesComboBox.ItemsSource = allInstrumentNames;
                    InstrumentNamesComboBox.SelectedValue = ActiveInstrumentName;

                }
                else
                {
                    InstrumentSelectionGrid.Visibility = Visibility.Collapsed;
                }


                DevicePositionNamesSelected.Add(currentActiveInstrument.ActiveDevicePositionName);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }


        }

        /// <summary>
        /// Constructor for the AlignmentPlaneLinePoint window configured for tracker-defined points Online Mode.
        /// This sets up the dialog to collect tracker-measured points for plane, line, and origin.
        /// </summary>
        /// <param name="mainWindow">Reference to the main window's model, providing access to features tree and limited CAD data</param>
        /// <param name="planePoints">Collection of tracker-collected points used to fit the alignment plane</param>
        /// <param name="linePoints">Collection of two points defining the alignment line</param>
        /// <param name="originPoint">Single point defining the alignment origin</param>
        public AlignmentPlaneLinePoint(MainWindowM mainWindow, List<PointFeature> planePoints, List<PointFeature> linePoints, PointFeature originPoint)
        {
            try
            {
                Initialize();
                MainWinM = mainWindow;
                OfflineMode = false;
                UseVirtualLevel = false;
                this.planePoints = planePoints;
                this.linePoints = linePoints;
                this.originPoint = originPoint;
                // The label is changed because this mode shows collected point names instead of a
                // single plane.
                PlaneLabel.Content = "Plane Points:";
                // At least three plane points are required, because indexes 0 to 2 are read. Only
                // the first three names are shown; any further points are summarised as ", etc.".
                string planesName = string.Format("{0}, {1}, {2}", planePoints[0].FeatureDetails.FeatureName, planePoints[1].FeatureDetails.FeatureName, planePoints[2].FeatureDetails.FeatureName);
                if (planePoints.Count > 3)
                {
                    planesName += ", etc.";
                }
                PlaneTextBox.Text = planesName;
                LineTextBox.Text = string.Format("{0}, {1}", linePoints[0].FeatureDetails.FeatureName, linePoints[1].FeatureDetails.FeatureName);
                OriginTextBox.Text = originPoint.FeatureDetails.FeatureName;

                List<string> allInstrumentNames = MainWinM.TreeModel.GetAllInstrumentNames();

                Instrument currentActiveInstrument = MainWinM.TreeModel.GetActiveInstrument();

                if (currentActiveInstrument != null)
                {
                    ActiveInstrumentName = currentActiveInstrument.DisplayName;
                }

                if (allInstrumentNames.Count > 0)
                {

                    if (MainWinM.TreeModel.GetDevicePositionNames(ActiveInstrumentName).Count > 1)
                    {
                        DevicePositionSelctionGroupBox.Visibility = Visibility.Visible;
                    }
                    InstrumentNamesComboBox.ItemsSource = allInstrumentNames;
                    InstrumentNamesComboBox.SelectedValue = ActiveInstrumentName;

                }
                else
                {
                    InstrumentSelectionGrid.Visibility = Visibility.Collapsed;
                }

                DevicePositionNamesSelected.Add(currentActiveInstrument.ActiveDevicePositionName);
    }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }


        }

        /// <summary>
        /// Initializes the dialog common to all startup functions
        /// </summary>
        private void Initialize()
        {
            try
            {
                InitializeComponent();

                // The window is its own binding source. The XAML triggers for OfflineMode and
                // UseVirtualLevel, and the axis bindings, all read these properties.
                DataContext = this;

                // All three combo boxes share axisList, so one index means the same axis and sign
                // in each box.
                PrimaryPlaneCombobox.ItemsSource = axisList;
                SecondaryPlaneCombobox.ItemsSource = axisList;
                TertiaryPlaneCombobox.ItemsSource = axisList;
                // The defaults are +X, +Y, +Z. The backing fields already start at 0, 2 and 4, so
                // the first primary assignment finds no axis clash.
                PrimaryAxisComboboxSelectedIndex = 0;
                SecondaryAxisComboboxSelectedIndex = 2;
                TertiaryAxisComboboxSelectedIndex = 4;
                // The offset is on by default. It is used only when a plane is fitted from
                // collected points.
                ApplyOffsetChecked = true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }



        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// PropertyChanged is copied implicitly by the check, but a handler removed between the
        /// test and the call could still be invoked. The property name strings must match the
        /// binding paths in the XAML.
        /// </summary>
        protected void RaisedPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Determines the correct sequence of axes for the computed coordiante system based on the user's selection of primary, secondary, and tertiary axes.
        /// </summary>
        /// <returns>An AxisForAlignment enum value representing the selected axis sequence for alignment.</returns>
        private AxisForAlignment DecideAxisSequenceSelectedForConstruction()
        {
            AxisForAlignment axisSequenceSelected = AxisForAlignment.None;
            try
            {
                // Only the axis letters (index / 2) choose the sequence. The signs are passed
                // separately through GetAxisInverses. Since the setters keep the three axes
                // distinct, exactly one of these six cases matches. AxisForAlignment.None stays
                // only if that rule is bypassed or an exception is logged.
                if (PrimaryAxisComboboxSelectedIndex / 2 == 0 && SecondaryAxisComboboxSelectedIndex / 2 == 1 && TertiaryAxisComboboxSelectedIndex / 2 == 2)
                {
                    axisSequenceSelected = AxisForAlignment.XYZ;
                }

                if (PrimaryAxisComboboxSelectedIndex / 2 == 0 && SecondaryAxisComboboxSelectedIndex / 2 == 2 && TertiaryAxisComboboxSelectedIndex / 2 == 1)
                {
                    axisSequenceSelected = AxisForAlignment.XZY;
                }

                if (PrimaryAxisComboboxSelectedIndex / 2 == 1 && SecondaryAxisComboboxSelectedIndex / 2 == 0 && TertiaryAxisComboboxSelectedIndex / 2 == 2)
                {
                    axisSequenceSelected = AxisForAlignment.YXZ;
                }

                if (PrimaryAxisComboboxSelectedIndex / 2 == 1 && SecondaryAxisComboboxSelectedIndex / 2 == 2 && TertiaryAxisComboboxSelectedIndex / 2 == 0)
                {
                    axisSequenceSelected = AxisForAlignment.YZX;
                }

                if (PrimaryAxisComboboxSelectedIndex / 2 == 2 && SecondaryAxisComboboxSelectedIndex / 2 == 0 && TertiaryAxisComboboxSelectedIndex / 2 == 1)
                {
                    axisSequenceSelected = AxisForAlignment.ZXY;
                }

                if (PrimaryAxisComboboxSelectedIndex / 2 == 2 && SecondaryAxisComboboxSelectedIndex / 2 == 1 && TertiaryAxisComboboxSelectedIndex / 2 == 0)
                {
                    axisSequenceSelected = AxisForAlignment.ZYX;
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return axisSequenceSelected;
        }
        private void AdjustTertiaryAxis()
        {
            try
            {
                // The combo index encodes both the axis and its sign: index / 2 gives the axis (0
                // = X, 1 = Y, 2 = Z) and index % 2 gives the sign (0 = plus, 1 = minus), matching
                // the order of axisList. The tertiary axis starts as the axis after the primary,
                // cyclically.
                int tertiaryAxisControl = (PrimaryAxisComboboxSelectedIndex / 2 + 1) % 3;

                // If that axis is already taken by the secondary, step once more. This yields the
                // one axis used by neither, because (p + 1) % 3 and (p + 2) % 3 both differ from
                // p. For example, primary +Z (4) and secondary +X (0) give (2 + 1) % 3 = 0, which
                // clashes with X and so becomes 1 (Y).
                if (SecondaryAxisComboboxSelectedIndex / 2 == tertiaryAxisControl)
                    tertiaryAxisControl = (tertiaryAxisControl + 1) % 3;

                // Convert the axis number back to the plus-sign combo index, so Y gives 2.
                tertiaryAxisControl = tertiaryAxisControl * 2;

                // The first character of each entry is its sign. When the primary and secondary
                // signs differ, the tertiary is made negative. For example, +X (0) with -Y (3)
                // gives axis Z (4), and the differing signs turn it into 5 (-Z). Matching signs
                // keep it positive, so +Z with +X gives +Y (2).
                if (axisList[PrimaryAxisComboboxSelectedIndex][0] != axisList[SecondaryAxisComboboxSelectedIndex][0])
                {
                    tertiaryAxisControl = tertiaryAxisControl + 1;
                }

                // This goes through the property setter so the disabled tertiary combo box shows
                // the derived value.
                TertiaryAxisComboboxSelectedIndex = tertiaryAxisControl;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }


        }

        private int[] GetAxisInverses()
        {
            int[] axesInvert = new int[3];
            try
            {
                // An odd index is a minus entry in axisList and maps to -1; an even index maps to
                // 1. For example, 5 (-Z) gives -1 and 4 (+Z) gives 1. The order is primary,
                // secondary, tertiary.
                axesInvert[0] = PrimaryAxisComboboxSelectedIndex % 2 == 1 ? -1 : 1;
                axesInvert[1] = SecondaryAxisComboboxSelectedIndex % 2 == 1 ? -1 : 1;
                axesInvert[2] = TertiaryAxisComboboxSelectedIndex % 2 == 1 ? -1 : 1;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return axesInvert;
        }

        /// <summary>
        /// Fits a plane to the points measured by the tracker.
        /// </summary>
        private void FitPlaneFromCollectedPoints()
        {
            try
            {
                //Fit the plane to the points measured by the tracker
                List<string> alignmentPlaneQuickPoints = new List<string>();
                foreach (var pt in planePoints)
                {
                    alignmentPlaneQuickPoints.Add(pt.FeatureDetails.FeatureName);
                }


                // The plane points are selected in the view, which is what lets FitPlane below fit
                // against those points.
                Hoops.VisualizeSelection.SelectAllPointsOfASegment(MainWinM.TreeModel.CreatePCsFromPoints(alignmentPlaneQuickPoints), planePoints.Count);
                // A fresh plane is created on every Fit, so refitting never reuses a plane fitted
                // earlier.
                FeatureDetails planetemplate = new FeatureDetails("Alignment Plane", FeatureType.Plane, FittingType.BestFit, 0, 0, string.Empty);
                plane = new Plane3d(planetemplate);
                // The offset settings are pushed to the shared features view model before
                // FitPlane, which is where the fit reads them. Setting them afterwards would fit
                // with the previous values.
                MainWinM.FeaturesModel.features_viewmodel_.TrackerOffsetChecked = ApplyOffsetChecked;
                MainWinM.FeaturesModel.features_viewmodel_.PlanarReverse = ReverseOffsetChecked;
                if (MainWinM.FeaturesModel.FitPlane(plane, true) != MPError.ErrorCode.MP_TASK_SUCCESS)
                    plane = null;

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                LogError.logger.Error("Exception Input Details: Plane Fitting: FeatureName: Alignment-Plane");
                plane = null;
            }




        }

        /// <summary>
        /// Event handler for the Fit button click. Fits the alignment coordinate system based on the selected features (plane, line, and point).
        /// In offline mode, gets features from the tree model. In online mode, fits a plane from collected points.
        /// Computes the transformation matrix using the PLP alignment algorithm.
        /// </summary>
        private void Button_FitClick(object sender, RoutedEventArgs e)
        {
            try
            {
                fitSuccess = false;
                if (OfflineMode)
                {
                    // Each combo box lists names in the same order as its ItemsSource collection,
                    // so the selected index reads the matching feature name.
                    plane = MainWinM.TreeModel.GetFeature(PlaneItemsSource[PlaneComboBox.SelectedIndex]) as Plane3d;
                    line = MainWinM.TreeModel.GetFeature(LineItemsSource[LineComboBox.SelectedIndex]) as Segment3d;
                    // Any feature type listed as a point is reduced to its center for the origin.
                    point = MainWinM.TreeModel.GetFeature(OriginItemsSource[OriginComboBox.SelectedIndex]).GetCenter();
                }
                else
                {
                    // The loading animation covers only the plane fit. The virtual level path
                    // keeps the plane passed to the constructor and does not refit it.
                    LoadingAnimationModel.Instance.ShowAnimation(false, false);

                    if (!UseVirtualLevel)
                    {
                        FitPlaneFromCollectedPoints();
                    }

                    LoadingAnimationModel.Instance.HideAnimation();

                    // Only the first two line points are used. The segment runs from the first
                    // point's center to the second's, so their order sets the line direction.
                    line = new Segment3d(new FeatureDetails("", FeatureType.Line, FeatureNominalType.Measured), linePoints[0].Center, linePoints[1].Center);
                    point = originPoint.Center;
                }

                // Offline, an "as" cast yields null when the named feature has another type. The
                // fit is then skipped without a message.
                if (plane != null && line != null && point != null)
                {
                    // The matrix is reset to identity before each fit because AlignPLP writes its
                    // result into this array in place. A fit that fails part way would otherwise
                    // leave values from an earlier fit.
                    transformation_matrix = new double[]{
                         1, 0, 0, 0,
                         0, 1, 0, 0,
                         0, 0, 1, 0,
                         0, 0, 0, 1
                         };
                    AxisForAlignment _axisAlignment = DecideAxisSequenceSelectedForConstruction();
                    // A false return leaves fitSuccess false. The fit-information text also
                    // keeps whatever the previous successful fit showed.
                    if (MainWinM.TreeModel.AlignPLP(plane, line, point, _axisAlignment, transformation_matrix, GetAxisInverses()))
                    {
                        // A degenerate input, such as a line parallel to the plane normal or
                        // coincident line points, can produce non-finite values. The fit is then
                        // rejected before fitSuccess is set.
                        if (MeasureProUtilities.IsNanOrInfinity(transformation_matrix))
                        {
                            MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpAlignmentFailedPleaseCheckWhetherTheNominalAndMeasuredFeaturesAreCorrect, Properties.Resources.PopUpMeasureProAlignmentHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "Button_FitClick", true);
                            LogError.logger.Error("transformation_matrix contains NAN or Inf"+transformation_matrix.ToString());
                            return;
                        }
                        FitInformationListBox.Text = MeasureProUtilities.SummarizeFitInfo(transformation_matrix);
                        fitSuccess = true;
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Event handler for the Apply button click. Applies the computed alignment to the coordinate system.
        /// Adds the transformation to the alignment stack with appropriate labels and updates the display.
        /// </summary>
        private void Button_ApplyClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // fitSuccess is set only after AlignPLP succeeds and the matrix holds no NaN or
                // infinity, so Apply cannot store an unchecked frame.
                if (fitSuccess)
                {
                    if (!OfflineMode)
                    {
                        if (UseVirtualLevel)
                        {

                            // The virtual level plane is stored with a bounded extent: a 20 x 20
                            // square from -10 to 10 in x and y. Its z range is taken from the four
                            // corners.
                            double minD = double.MaxValue;
                            double maxD = double.MinValue;

                            // With a step of 20, each loop runs only at -10 and 10, so the body
                            // visits the four corners (±10, ±10).
                            for (int x = -10; x <= 10; x += 20)
                            {
                                for (int y = -10; y <= 10; y += 20)
                                {
                                    // This solves A·x + B·y + C·z + D = 0 for z at each corner.
                                    // For example, A = 0, B = 0, C = 1, D = -5 gives z = 5 at
                                    // every corner, so minD = maxD = 5.
                                    double z = -(plane.A * x + plane.B * y + plane.D) / plane.C;
                                    minD = z < minD ? z : minD;
                                    maxD = z > maxD ? z : maxD;
                                }
                            }
                            // The argument order is max x, min x, max y, min y, max z, min z,
                            // matching the 10 and -10 pairs passed before maxD and minD.
                            this.plane.UpdateFeature(this.plane.Center, this.plane.Normal, 10, -10, 10, -10, maxD, minD);
                            this.plane.UpdateFeature(new FeatureDetails("", FeatureType.Plane, FeatureNominalType.Measured));
                            // The plane's center is moved to the origin point, so the inserted
                            // plane sits at the alignment origin.
                            this.plane.UpdateFeature(originPoint.Center);
                            // Only online mode inserts features. Offline, the plane, line and
                            // origin were taken from the tree and already exist there.
                            MainWinM.TreeModel.InsertFeature(plane, "Virtual Level Plane", null, FeatureNominalType.Measured, false, "");
                        }
                        // The line built during Fit is added to the tree so the alignment axis
                        // stays visible after the dialog closes.
                        MainWinM.TreeModel.InsertFeature(line, "Alignment Axis", null, FeatureNominalType.Measured, false, "");
                    }
                    // The same matrix is added as a frame to every device position in
                    // DevicePositionNamesSelected. By default that list holds only the active
                    // position of the chosen instrument.
                    MainWinM.TreeModel.AddFrameToMultipleDevicePositions(transformation_matrix, new AlignmentInfo(AlignmentName.Text, false, (bool)AddToReportCheckbox.IsChecked, (bool)MakeThisActiveFrameCheckbox.IsChecked, true), DevicePositionNamesSelected);
                }
                else
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpPleaseClickFitToAlignClickCancelToCloseThisWindowWithoutAlignment, Properties.Resources.PopUpMeasureProAlignmentHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "Button_ApplyClick", true);
                    return;
                }

                // This is reached only after the frame was added. The message branch above returns
                // early and keeps the dialog open.
                MainWinM.ExitCurrentModeFunc(false);
                Close();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }

        /// <summary>
        /// Event handler for the Cancel button click. Closes the dialog without applying any alignment changes.
        /// </summary>
        private void Button_CancelClick(object sender, RoutedEventArgs e)
        {
            try
            {
                LogError.logger.Info("Cancel Clicked");
                // The mode is left before the window closes. This is the same step as after Apply.
                MainWinM.ExitCurrentModeFunc(false);
                Close();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Event handler for the window closing event (X button click). Closes the dialog without applying any alignment changes.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Closing the window with the title bar button also leaves the current mode, as
                // Cancel does, without applying anything.
                LogError.logger.Info("Close Clicked");
                MainWinM.ExitCurrentModeFunc(false);
                Close();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }


        }
        /// <summary>
        /// Handles selection of device positions to which the alignment should be applied.
        /// Opens a dialog for the user to select multiple device positions.
        /// </summary>
        private void DevicePositionsListBoxButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> selectionList = MainWinM.TreeModel.GetDevicePositionNames(ActiveInstrumentName);

                PopUpDialogWithTextBoxList PopUpDialogWithTextBoxList = new PopUpDialogWithTextBoxList(this, "Select Device Positions To Add Alignment Frames")
                {
                    listBox = { SelectionMode = SelectionMode.Multiple }
                };

                foreach (var devicePosition in selectionList)
                {
                    PopUpDialogWithTextBoxList.listBox.Items.Add(devicePosition);
                    if (DevicePositionNamesSelected.Contains(devicePosition))
                    {
                        // Preselection is queued at Loaded priority. ShowDialog runs its own
                        // message loop, so these actions run once the list box is loaded and can
                        // show the existing selection.
                        Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, (Action)(() =>
                        {
                            PopUpDialogWithTextBoxList.listBox.SelectedItems.Add(devicePosition);
                        }));

                    }
                }

                PopUpDialogWithTextBoxList.ShowDialog();

                // On cancel the previous selection and label stay as they were.
                if (PopUpDialogWithTextBoxList.CancelledClicked == false)
                {
                    // The selection replaces the whole list. Choosing nothing leaves it empty, so
                    // Apply adds the frame to no device position.
                    DevicePositionNamesSelected = PopUpDialogWithTextBoxList.listBox.SelectedItems.Cast<string>().ToList();
                    UpdateNumberOfDevicesPositionSelectedLabel(DevicePositionNamesSelected.Count);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        private void UpdateNumberOfDevicesPositionSelectedLabel(int count)
        {
            try
            {
                NumberOfSelectedDPValue.Content = "Number Of Selected Device Positions: " + count;
                LogError.logger.Info("Number Of Selected Device Positions: " + count);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Handles selection for a instrument selection dropdown.
        /// </summary>
        private void InstrumentNamesComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                string selectedInstrumentName = InstrumentNamesComboBox.SelectedValue as string;
                ActiveInstrumentName = selectedInstrumentName;
                if (MainWinM.TreeModel.GetDevicePositionNames(ActiveInstrumentName).Count > 1)
                {
                    DevicePositionSelctionGroupBox.Visibility = Visibility.Visible;
                }
                // Changing the instrument discards earlier choices, because device position names
                // belong to one instrument. The list restarts with that instrument's active
                // position.
                DevicePositionNamesSelected.Clear();
                DevicePositionNamesSelected.Add(MainWinM.TreeModel.GetActiveDevicePositionName(ActiveInstrumentName));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }




        }

        /// <summary>
        /// Gets or sets whether the dialog is in offline mode.
        /// In offline mode, features are selected from the tree; in online mode, features are collected using the tracker
        /// </summary>
        public bool OfflineMode
        {
            get { return _OfflineMode; }
            set { _OfflineMode = value; RaisedPropertyChanged("OfflineMode"); }
        }

        /// <summary>
        /// Gets or sets the selected index of the primary axis combobox.
        /// The primary axis is typically the main axis of alignment.
        /// </summary>
        public int PrimaryAxisComboboxSelectedIndex
        {
            get
            {
                return _PrimaryAxisComboboxSelectedIndex;
            }
            set
            {
                // The primary and secondary must always lie on different axes. If the new primary
                // lands on the secondary's axis, the secondary takes over the old primary index.
                // For example, with primary +X (0) and secondary +Y (2), choosing -Y (3) for the
                // primary moves the secondary to +X (0). The nested setter does not swap back,
                // because the old primary's axis differs from the new one.
                if (SecondaryAxisComboboxSelectedIndex / 2 == value / 2)
                {
                    var oldSelectedIndex = _PrimaryAxisComboboxSelectedIndex;
                    _PrimaryAxisComboboxSelectedIndex = value;
                    // This assignment runs the secondary setter, which recomputes the tertiary and
                    // raises its own change notification.
                    SecondaryAxisComboboxSelectedIndex = oldSelectedIndex;
                }
                else
                {
                    _PrimaryAxisComboboxSelectedIndex = value;
                }

                // The tertiary is recomputed after every primary change, so all three axes stay
                // distinct.
                AdjustTertiaryAxis();
                RaisedPropertyChanged("PrimaryAxisComboboxSelectedIndex");
            }
        }
        /// <summary>
        /// Gets or sets the selected index of the secondary axis combobox.
        /// The secondary axis is the second-most important axis for alignment.
        /// </summary>
        public int SecondaryAxisComboboxSelectedIndex
        {
            get
            {
                return _SecondaryAxisComboboxSelectedIndex;
            }
            set
            {
                // This mirrors the primary setter. Selecting the primary's axis for the secondary
                // moves the primary to the old secondary index, so the two never share an axis.
                if (PrimaryAxisComboboxSelectedIndex / 2 == value / 2)
                {
                    var oldSelectedIndex = _SecondaryAxisComboboxSelectedIndex;
                    _SecondaryAxisComboboxSelectedIndex = value;
                    // The primary setter runs here. Its check sees the new secondary, which now
                    // differs in axis from the old secondary index, so it takes the plain branch
                    // and the recursion stops.
                    PrimaryAxisComboboxSelectedIndex = oldSelectedIndex;
                }
                else
                {
                    _SecondaryAxisComboboxSelectedIndex = value;
                }

                // The tertiary is recomputed after every secondary change.
                AdjustTertiaryAxis();
                RaisedPropertyChanged("SecondaryAxisComboboxSelectedIndex");
            }
        }

        /// <summary>
        /// Gets or sets the selected index of the tertiary axis combobox.
        /// The tertiary axis is automatically adjusted based on the primary and secondary axis selections.
        /// </summary>
        public int TertiaryAxisComboboxSelectedIndex
        {
            get
            {
                return _TertiaryAxisComboboxSelectedIndex;
            }
            set
            {
                _TertiaryAxisComboboxSelectedIndex = value;
                RaisedPropertyChanged("TertiaryAxisComboboxSelectedIndex");
            }
        }
        /// <summary>
        /// Gets or sets the collection of available plane features for selection in the dropdown.
        /// </summary>
        public ObservableCollection<String> PlaneItemsSource
        {
            get
            { return _PlaneItemsSource; }
            set
            { _PlaneItemsSource = value; RaisedPropertyChanged("PlaneItemsSource"); }
        }

        /// <summary>
        /// Gets or sets the collection of available line features for selection in the dropdown.
        /// </summary>
        public ObservableCollection<String> LineItemsSource
        {
            get
            { return _LineItemsSource; }
            set
            { _LineItemsSource = value; RaisedPropertyChanged("LineItemsSource"); }
        }

        /// <summary>
        /// Gets or sets the collection of available origin point features for selection in the dropdown.
        /// </summary>
        public ObservableCollection<String> OriginItemsSource
        {
            get
            { return _OriginItemsSource; }
            set
            { _OriginItemsSource = value; RaisedPropertyChanged("OriginItemsSource"); }
        }

        /// <summary>
        /// Gets or sets whether to use the virtual level plane for alignment.
        /// When true, the pre-measured virtual level plane is used instead of fitting a plane from measured points.
        /// </summary>
        public bool UseVirtualLevel
        {
            get
            { return _UseVirtualLevel; }
            set
            { _UseVirtualLevel = value; RaisedPropertyChanged("UseVirtualLevel"); }
        }

        /// <summary>
        /// Gets or sets whether to apply tracker compensations during alignment plane fitting procedure.
        /// When true, tracker compensations are applied during alignment plane fitting.
        /// </summary>
        public bool ApplyOffsetChecked
        {
            get
            { return _ApplyOffsetChecked; }
            set
            { _ApplyOffsetChecked = value; RaisedPropertyChanged("ApplyOffsetChecked"); }
        }

        /// <summary>
        /// Gets or sets whether to apply a reverse direction of tracker compensation during alignment plane fitting.
        /// When true, the tracker compensation on alignment plane fitting procedure are reversed.
        /// </summary>
        public bool ReverseOffsetChecked
        {
            get
            { return _ReverseOffsetChecked; }
            set
            { _ReverseOffsetChecked = value; RaisedPropertyChanged("ReverseOffsetChecked"); }
        }
    }
}
