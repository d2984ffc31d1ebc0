using API.Globals;
using Sphere = API.Globals.Sphere;
using FeatureDetails = API.Globals.FeatureDetails;
using FeatureType = API.Globals.FeatureType;
using MeasurePro.Dialogues;
using MeasurePro.Hoops;
using MeasurePro.Models;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;
using MeasurePro.Wrappers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Collections;
using System.Windows.Media;
using PolygonFeature = API.Globals.PolygonFeature;
using System.Windows.Media.Media3D;
using MessagePack;
using MeasurePro.Properties;
using System.ComponentModel;
using log4net.Core;
using System.Windows.Threading;

namespace MeasurePro.ViewModels
{
    /// <summary>
    /// Extends WithNotification, whose RaisedPropertyChanged is called by nearly every setter
    /// below. The nested FeatureFittingPointCloud rows use the same base, and this class subscribes
    /// to their PropertyChanged event to drive per-cloud highlighting.
    /// </summary>
    public class FeaturesViewModel : WithNotification
    {
        #region Private Members
        // Main window model for persisting
        MainWindowM MainWindowM
        {
            get;
            set;
        }

        // Static value that is used in multiple locations
        public static FeatureType FeatureTypeToBePickedStatic = FeatureType.None;
        /// <summary>
        /// True while choosing the Point type has switched the cursor to the pen shape. FitCommand,
        /// FitCancelCommandFunc and UpdateFeaturesOptionsBasedOnSelection restore the default
        /// cursor and clear the flag, so each override is restored once. Like
        /// FeatureTypeToBePickedStatic above, it is static and shared by every instance. That field
        /// holds the type chosen for picking and is reset to None on fit and on cancel.
        /// </summary>
        public static bool MouseOverriden = false;

        // Collections
        private ObservableCollection<string> _FeatureTypeListComboboxSource = new ObservableCollection<string>();
        private ObservableCollection<string> _FittingTypeListComboboxSource = new ObservableCollection<string>();
        /// <summary>
        /// FeatureResults, FeatureCollection and FeatureOffset hold display lines for the feature
        /// being shown. ShowFeatureExtractionResults clears all three and replaces the first two
        /// with fresh collections taken from the feature.
        /// </summary>
        private ObservableCollection<string> _FeatureResults = new ObservableCollection<string>();
        private ObservableCollection<string> _FeatureCollection = new ObservableCollection<string>();
        private ObservableCollection<string> _FeatureOffset = new ObservableCollection<string>();

        // Private observables
        private bool _FitFuncEnabled;
        /// <summary>
        /// Stored as the int value of FeatureType. Setters, Fit and the handlers cast back and
        /// forth, so combobox positions are taken to equal enum values.
        /// </summary>
        private int _FeatureTypeSelected;
        private int _FeaturePropertiesSelected;
        private int _FittingType;
        private string _FeatureName;
        private string _MeasuredNominalType;
        /// <summary>
        /// Passed into every FeatureDetails that Fit builds. The type-change handler resets it to 5
        /// on each type change, and the curved edge handler resets it to 0.
        /// </summary>
        private double _FittingOutlierRejection;
        private Visibility _FeatureResultsListBoxVisibility;
        private Visibility _FeatureCollectionDetailsListBoxVisibility;
        private Visibility _FeatureRadialOffsetVisibility;
        private Visibility _FeaturePlanarOffsetVisibility;
        private Visibility _InvertFeatureNormalVisibility;

        /// <summary>
        /// Commands are created in the constructor and exposed read-only through the ICommand
        /// properties further down.
        /// </summary>
        DelegateCommand _FittingOkCommand;
        DelegateCommand _FittingCancelCommand;
        DelegateCommand _ReverseFeatureRadialOffsetCommand;
        DelegateCommand _ReverseFeaturePlanarOffsetCommand;
        DelegateCommand _InvertFeatureNormalCommand;

        string _FeatureTypeText;
        /// <summary>
        /// The button caption doubles as a mode switch. FitCommand compares it, ignoring case,
        /// against the OK and Set resource strings; anything else starts a fit.
        /// </summary>
        string _FittingOkText;


        // Circle Constraint Plane
        private bool _PlaneConstraintAvailable;
        /// <summary>
        /// Both visibilities are driven by the PlaneConstraintAvailable and
        /// RadiusConstraintVisibility setters. Those setters collapse the details block only when
        /// both the plane row and the radius row are collapsed.
        /// </summary>
        Visibility _PlaneConstraintVisibility;
        Visibility _ConstraintDetailsVisibility;

        /// <summary>
        /// Names offered as a constraint plane for circle, slot and rectangle fits. Whenever the
        /// list is rebuilt, the None resource string is added first, followed by the plane names
        /// from FeaturesModel.
        /// </summary>
        ObservableCollection<string> _PlaneItemCons = new ObservableCollection<string>();
        /// <summary>
        /// Name chosen from PlaneItemCons. The circle, slot and rectangle branches of Fit all read
        /// this same field.
        /// </summary>
        string _CircleFitConsPlaneSelected;

        string _FitRadiusConstrainLabel;
        /// <summary>
        /// The property setter discards zero and negative values, so this field only ever changes
        /// to a positive value. _FitRadiusConstraintCheck decides whether Fit passes this value on
        /// or writes -1 instead.
        /// </summary>
        double _FitRadiusConstraintValue;
        bool _FitRadiusConstraintCheck;

        private Visibility _BeforeFitOptionsVisibility;
        /// <summary>
        /// Both visibilities follow _TrackerOffsetChecked through its setter.
        /// </summary>
        private Visibility _TrackerSMROffsetVisibility;
        private Visibility _OffsetValueVisibility;

        private bool _TrackerOffsetChecked;
        /// <summary>
        /// Offsets are kept as text and parsed with double.TryParse in Fit, so text that does not
        /// parse applies no offset of that kind. The Reverse flags are passed as the offset
        /// directions.
        /// </summary>
        private string _RadialOffset;
        private bool _RadialReverse;
        private string _PlanarOffset;
        private bool _PlanarReverse;

        /// <summary>
        /// Int value of EdgeFeatureType. Setting it through the property reruns the edge option
        /// handler.
        /// </summary>
        private int _EdgeTypeSelectedIndex;
        private ObservableCollection<string> _EdgeTypeItemsSource = new ObservableCollection<string>();
        /// <summary>
        /// The straight inner and outer edge fits pass this value where other fits pass outlier
        /// rejection. It defaults to 0.5.
        /// </summary>
        private double _ProjectFeatureHighlightThreshold;
        /// <summary>
        /// Read directly in the curved edge branches of Fit, which reject values that are zero or
        /// negative.
        /// </summary>
        private double _ToleranceValue;
        /// <summary>
        /// Curved edge fitting accepts only values strictly between 0 and 180 and converts them to
        /// radians.
        /// </summary>
        private double _AcceptanceAngleValue;

        Visibility _HighlightWidthVisibility;
        Visibility _ToleranceAndAcceptanceAngleOptionsVisibility;

        /// <summary>
        /// Rebuilt by ProjectableItemSelected from IsFeatureTypeSupportedAsProjectionTargetGiven.
        /// </summary>
        private ObservableCollection<string> _ProjectionTargets = new ObservableCollection<string>();
        /// <summary>
        /// Both filters are assigned only when a curved edge subtype is chosen.
        /// ReferenceFeature1Selected and the ReferenceFeature1List setter invoke the second filter,
        /// so they need a curved edge selection first.
        /// </summary>
        private FeatureTypeFilter FilterFirstReferenceFeature;
        private FeatureTypeFilterGiven FilterSecondReferenceFeatureGivenFirst;

        private string _ProjectableItemSelected;
        private string _ReferenceFeature1Selected;
        private string _ReferenceFeature2Selected;
        private bool _ReferenceFeature1Enabled;
        private bool _ReferenceFeature2Enabled;
        /// <summary>
        /// The first list holds the names of Point features for the first curved-edge reference.
        /// The second holds the Point features that pass the second filter, given the first
        /// selection.
        /// </summary>
        private ObservableCollection<string> _ReferenceFeature1List = new ObservableCollection<string>();
        private ObservableCollection<string> _ReferenceFeature2List = new ObservableCollection<string>();

        private Visibility _SelectReferenceFeature1Visibility;
        private Visibility _SelectReferenceFeature2Visibility;
        private Visibility _FittingDetailsVisibilty;
        /// <summary>
        /// Copied into Circle3d.MaxAllowableAngle for circle fits. InitializeUIElements sets it to
        /// 45.
        /// </summary>
        private double _MaxAllowableAngleTextBox;
        private Visibility _RadiusConstraintVisibility;
        private bool _DatumEnabled;
        private Visibility _DatumVisibility;
        /// <summary>
        /// ShowTreeViewInfo searches this view with IndexOf to select a feature's existing datum.
        /// </summary>
        private ListCollectionView _DatumNameItemSource;
        private int _DatumNameSelectedIndex;

        /// <summary>
        /// Read by FitCommand in Set mode to name the datum applied to
        /// CurrentFeatureResultDisplayed.
        /// </summary>
        DatumName _DatumNameSelectedValue;
        private Visibility _DiameterToleranceVisibility;
        private bool _DiameterToleranceEnabled;
        private double _DiameterTolerance;
        /// <summary>
        /// Filled in ShowTreeViewInfo from FeatureInSpaceOrientation. Internal gives the hole
        /// wording and every other value gives "External".
        /// </summary>
        private string _SpaceOrientationText;
        private Visibility _NominalTypingVisibility;

        private string _DevicePositionNameTextBox;

        private Visibility _UseNominalPointsVisibility;
        /// <summary>
        /// When true, every branch of Fit re-types the new feature's details as Nominal.
        /// ShowTreeViewInfoBeforeFit sets it true when the selection holds only nominal points.
        /// </summary>
        private bool _UseOnlyNominalPoints;
        private Visibility _HighlightAllFittingPointsVisibility;
        private bool _HighlightAllFittingPoints;

        /// <summary>
        /// Set by the FittingPointCloudNames setter: Visible only for a non-empty list.
        /// </summary>
        private Visibility _FittingPointCloudsListVisibility;
        private ObservableCollection<FeatureFittingPointCloud> _FittingPointCloudNames;

        private Visibility _DevicePositionNameVisibility;

        DelegateCommand _FeatureInfoDetailsCopycommand;

        /// <summary>
        /// Feature shown in view mode, assigned by ShowTreeViewInfo. It is read again on unit and
        /// precision changes, by the Set branch of FitCommand, and by whole-feature highlighting.
        /// It is null until the first ShowTreeViewInfo call; ShowFeatureExtractionResults and
        /// HighlightFittingPoints return early on null.
        /// </summary>
        APIFeatureBase CurrentFeatureResultDisplayed;

        /// <summary>
        /// Window hosting the fitting panel, taken from the main window in the constructor.
        /// UpdateFeaturesOptionsBasedOnSelection calls into it, so it must be set before any
        /// assignment to FeatureTypeSelected.
        /// </summary>
        FeatureWindow FeatureWindow
        {
            get;
            set;
        }

        /// <summary>
        /// Window hosting the properties panel. ShowFeaturePropertiesInfo asks it for the user
        /// control it then initialises.
        /// </summary>
        FeaturePropertiesWindow FeaturePropertiesWindow
        {
            get;
            set;
        }

        /// <summary>
        /// Feature the properties panel is editing. ShowFeaturePropertiesInfo sets it and the OK
        /// command clears it to null. The search methods and the ShowPlane and ShowFeature toggles
        /// need a properties session to be open.
        /// </summary>
        APIFeatureBase FeaturePropertiesBeingDisplayed
        {
            get;
            set;
        }

        /// <summary>
        /// True while InitializeFeaturePropertiesUIElements copies stored values into the panel.
        /// Setters that would push a change to the model, or clear the local plane selection, check
        /// this flag so that loading is not treated as a user edit.
        /// </summary>
        bool UiInitializationInprogress
        {
            get;
            set;
        }

        /// <summary>
        /// True when the current selection mixes nominal and measured points.
        /// ShowTreeViewInfoBeforeFit sets it, FitCommand reads it to decide whether to prune, and
        /// switching FitFuncEnabled to view mode clears it.
        /// </summary>
        bool fitWithPointsAndNomMeaMixed = false;

        /// <summary>
        /// Backing fields for the offset captions. InitializeUIElements sets them to the Planar and
        /// Radial dialogue resources.
        /// </summary>
        public string _PlanarOffsetLabel;
        public string _RadialOffsetLabel;

        /// <summary>
        /// Row of the fitting point cloud list: one cloud's name, the indices of the points used
        /// for the fit, and a Display flag. The owning view model subscribes to each row's
        /// PropertyChanged, so toggling Display highlights or unhighlights those indices.
        /// </summary>
        public class FeatureFittingPointCloud : WithNotification
        {
            public string PointCloudName { get; private set; }
            public ulong[] PointIndices { get; private set; }

            private bool _Display;
            /// <summary>
            /// Raises the notification on every assignment, even when the value is unchanged.
            /// Setting false a second time therefore still reaches FittingPCPropertyChanged and
            /// unhighlights again.
            /// </summary>
            public bool Display
            {
                get
                {
                    return _Display;
                }
                set
                {
                    _Display = value;
                    RaisedPropertyChanged("Display");
                }
            }

            /// <summary>
            /// Display is assigned through the property before any handler can be attached. The
            /// subscription made in FittingPointCloudNames only sees later changes.
            /// </summary>
            public FeatureFittingPointCloud(string name, ulong[] indices, bool show)
            {
                PointCloudName = name;
                PointIndices = indices;
                Display = show;
            }
        }

        /// <summary>
        /// Commands for the properties panel. OK writes the edited values into
        /// FeaturePropertiesBeingDisplayed; Cancel hides the panel and resets FeaturesModel.
        /// </summary>
        DelegateCommand _FeaturePropertiesOkCommand;
        DelegateCommand _FeaturePropertiesCancelCommand;

        /// <summary>
        /// Mirrors FeatureProperties.DisplayNormalVectorViz. User changes are forwarded to
        /// FeaturesModel.
        /// </summary>
        private bool _ShowFeatureNormalsInVizChecked;

        // Nominal properties 
        private string _AutoExtractSelectionConstraintLabel;
        /// <summary>
        /// Numeric constraint for automatic extraction. It is also passed as the constraint
        /// argument to the plane and feature point searches in TreeModel.
        /// </summary>
        private double _AutoExtractSelectionConstraintText;

        /// <summary>
        /// These sources are filled from Enum.GetNames, and the selected index is cast straight
        /// back to the enum. Index and enum value only correspond when the enum's values run 0, 1,
        /// 2 in order.
        /// </summary>
        private ObservableCollection<String> _AutoExtractPointCloudSelectionTypeSource;
        private int _AutoExtractPointCloudSelectionTypeIndex;

        private string _LengthToleranceLabel;
        /// <summary>
        /// Tolerance label and value pairs, loaded from GDTToleranceLength and GDTToleranceAngle
        /// and written back on OK for nominal features.
        /// </summary>
        private double _LengthToleranceText;

        private string _AngleToleranceLabel;
        private double _AngleToleranceText;

        /// <summary>
        /// Names from TreeModel.GetAllPCNameOrdered. The list is shown only when the selection type
        /// index equals SpecificPC.
        /// </summary>
        private ObservableCollection<String> _AvailablePointCloudNamesSource;
        Visibility _AvailablePointCloudNamesSourceVisibilty;

        private ObservableCollection<String> _AutoFeaExtFitTypeSource;
        private int _AutoFeaExtFitTypeIndex;

        // Measured properties 
        private bool _InvertNormals;

        /// <summary>
        /// Offset values typed for a measured feature. FeatureOffsetUpdate compares them with the
        /// stored offsets and re-applies only the ones that differ.
        /// </summary>
        private double _UpdateFeatureRadialOffsetText;

        private double _UpdateFeaturePlanarOffsetText;

        /// <summary>
        /// Used for plane features only. The spacing is held as text and is stored back only if it
        /// parses.
        /// </summary>
        private Visibility _PlaneVisibility;

        private string _PlaneSamplingSpacing;

        #region Plane Point Search
        /// <summary>
        /// Settings for the point search around a nominal feature: the inner and outer search
        /// radii, depth range and offset, edge search distance, and which clouds supply the local
        /// plane. They are copied into FeatureProperties on OK and before each search.
        /// </summary>
        private Visibility _PlaneConstraintSearchVisibility;

        private double _MaxSearchRadius;
        private double _MinSearchRadius;

        private double _DepthSearchRadius;
        private double _DepthOffset;
        private string _EdgeSearchLabel;
        private double _EdgeSearchDistance;
        private bool _ExtractLocalPlane;

        /// <summary>
        /// Captions whose wording depends on the feature type: depth wording for circle, slot and
        /// rectangle, height wording for cylinder, cone and plane.
        /// </summary>
        private string _ParameterSearchLabel;
        private string _OffsetLabel;

        /// <summary>
        /// The two toggles exclude each other. Setting one true sets the other false through its
        /// property.
        /// </summary>
        private bool _ShowPlane;
        private bool _ShowFeature;

        /// <summary>
        /// Int value of AutoFeatureExtractPCSelectionType for the local plane search. Its setter
        /// may clear the local plane cloud selection.
        /// </summary>
        private int _LocalPlanePointCloudSelectionTypeIndex;
        private double _OutlierRejection;
        private Visibility _LocalPlanePointCloudNamesSourceVisibilty;
        private Visibility _DepthVisibility;
        #endregion
        #endregion


        #region Public Properties
        /// <summary>
        /// Names of every point cloud, refreshed from the tree model each time a nominal feature's
        /// properties are loaded. The two SelectedValue lists are assigned the list objects held in
        /// the feature's properties, so edits to them change those lists directly.
        /// </summary>
        public List<string> AvailablePointCloudNames { get; set; }
        public List<string> AvailablePointCloudNamesSelectedValue { get; set; }
        public List<string> LocalPlanePointCloudNamesSelectedValue { get; set; }
        #endregion


        #region Public Methods

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="mainWindowM"></param>
        public FeaturesViewModel(MainWindowM mainWindowM)
        {
            // Builds the commands and registers this instance with FeaturesModel. It then
            // subscribes to unit, precision and frame events, attaches itself to both windows, and
            // finally sets the defaults. Any exception is logged and swallowed, so construction
            // always completes but may leave later fields unset, such as the copy command created
            // last.
            try
            {
                MainWindowM = mainWindowM;

                _FittingOkCommand = new DelegateCommand(FitCommand);
                _FittingCancelCommand = new DelegateCommand(FitCancelCommandFunc);
                _ReverseFeatureRadialOffsetCommand = new DelegateCommand(ReverseRadialOffsetCommandFunc);
                _ReverseFeaturePlanarOffsetCommand = new DelegateCommand(ReversePlanarOffsetCommandFunc);
                _InvertFeatureNormalCommand = new DelegateCommand(InvertNormalCommandFunc);
                _FeaturePropertiesOkCommand = new DelegateCommand(FeaturePropertiesOkCommandFunc);
                _FeaturePropertiesCancelCommand = new DelegateCommand(FeaturePropertiesCancelCommandFunc);
                MainWindowM.FeaturesModel.SetFeatureViewModel(this);

                // Both handlers re-render the current result text and the feature annotations, so
                // displayed values follow the new unit or precision setting.
                MainWindowM.UnitsUpdateEvent += UnitsChangedUpdate;
                MainWindowM.PrecisionUpdateEvent += PrecisionChangedUpdate;

                TreeModel.ActiveFrameChangedEvent += TreeModel_ActiveFrameChangedEvent;


                // The windows must be in place before InitializeUIElements runs. Setting
                // FeatureTypeSelected there calls UpdateFeaturesOptionsBasedOnSelection, which
                // uses FeatureWindow.
                FeatureWindow = mainWindowM.MainWin.FeatureWindow;
                FeatureWindow.SetFeaturesUserControl(this);

                FeaturePropertiesWindow = mainWindowM.MainWin.FeaturePropertiesWindow;
                FeaturePropertiesWindow.SetFeaturePropertiesUserControl(this);


                // Set before InitializeUIElements because the PlaneConstraintAvailable setter
                // reads it. The default Visibility value is Visible, which would keep
                // ConstraintDetailsVisibility Visible even after plane constraints are switched
                // off.
                RadiusConstraintVisibility = Visibility.Collapsed;
                InitializeUIElements();

                // Created after the defaults, so an exception thrown earlier in the try leaves
                // this command null.
                _FeatureInfoDetailsCopycommand = new DelegateCommand(FeatureInfoDetailsCopycommandFunc);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Initialize objects in the UI to correct defaults
        /// </summary>
        public void InitializeUIElements()
        {
            // Defaults are assigned through the properties, so each one fires its setter's side
            // effects. FitFuncEnabled true switches to fit mode. FeatureTypeSelected set to Plane
            // runs the type handler, which already sets the name, outlier rejection and fitting
            // type.
            try
            {
                // Collection elements
                PopulateFeaturesList();
                PopulateFittingType();

                // Actual objects
                FitFuncEnabled = true;
                // Runs UpdateFeaturesOptionsBasedOnSelection for Plane. The FeatureName,
                // FittingType and outlier assignments that follow repeat values that handler also
                // sets.
                FeatureTypeSelected = (int)FeatureType.Plane;
                FittingType = (int)API.Globals.FittingType.BestFit;
                FeatureName = MeasurePro.Properties.Resources.Plane; //default name for plane
                FittingOutlierRejection = 5d;
                FittingOkText = MeasurePro.Properties.Resources.Fit;
                //Constraint Plane
                PlaneConstraintAvailable = false;
                CircleFitConsPlaneSelected = string.Empty;
                FitRadiusConstrainLabel = string.Empty;
                // The setter ignores values that are not positive, so this zero leaves the stored
                // value as it was (0 on a fresh instance).
                FitRadiusConstraintValue = 0d;
                FitRadiusConstraintCheck = false;
                // Setting the edge index runs UpdateEdgeFeaturesOptionsBasedOnSelection. For
                // OuterEdge that handler overwrites FeatureName with the outer edge name, so the
                // panel starts with that name rather than the plane name set above. It also makes
                // the highlight width row Visible.
                EdgeTypeSelectedIndex = (int)EdgeFeatureType.OuterEdge;
                ProjectFeatureHighlightThreshold = 0.5;
                ToleranceValue = 0.0;
                AcceptanceAngleValue = 0.0;
                // Collapsed again after the edge handler made it Visible, because the panel opens
                // on a plane.
                HighlightWidthVisibility = Visibility.Collapsed;
                ToleranceAndAcceptanceAngleOptionsVisibility = Visibility.Collapsed;

                SelectReferenceFeature1Visibility = Visibility.Collapsed;
                SelectReferenceFeature2Visibility = Visibility.Collapsed;

                TrackerOffsetChecked = false;
                BeforeFitOptionsVisibility = Visibility.Collapsed;
                MaxAllowableAngleTextBox = 45;
                DatumVisibility = Visibility.Collapsed;
                FeatureCollectionDetailsListBoxVisibility = Visibility.Collapsed;
                FeaturePlanarOffsetVisibility = Visibility.Collapsed;
                FeatureRadialOffsetVisibility = Visibility.Collapsed;
                InitializeDatumList();

                DiameterToleranceVisibility = Visibility.Collapsed;

                UseNominalPointsVisibility = Visibility.Collapsed;

                PlaneConstraintSearchVisibility = Visibility.Collapsed;
                ParameterSearchLabel = String.Empty;
                OffsetLabel = String.Empty;
                DepthVisibility = Visibility.Collapsed;

                // The planar direction starts reversed; the radial direction keeps its default of
                // false.
                PlanarReverse = true;
                PlanarOffsetLabel = MeasurePro.Properties.Resources.DialoguePlanar;
                RadialOffsetLabel = MeasurePro.Properties.Resources.DialogueRadial;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }


        /// <summary>
        /// Subscribed in the constructor but empty, so frame changes leave this view model's state
        /// untouched.
        /// </summary>
        private void TreeModel_ActiveFrameChangedEvent(object sender, ActiveFrameChangedArgs frame)
        {
            // No action needed for feature view model
        }

        /// <summary>
        /// Respond to changes in the unit selection via the options page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UnitsChangedUpdate(object sender, UnitsUpdatedArgs e)
        {
            // Re-renders the result lines of CurrentFeatureResultDisplayed, which only logs a
            // warning when nothing is shown. It then refreshes the values in every feature
            // annotation, whether or not a feature is shown.
            try
            {
                // Allow update for show feature results
                ShowFeatureExtractionResults(CurrentFeatureResultDisplayed);

                //Set Feature Annotation View
                MainWindowM.TreeModel.UpdateAllFeatureAnnotations(AnnotationUpdateType.UpdateFeatureValues);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Respond to changes in the precision selection via the options page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PrecisionChangedUpdate(object sender, PrecisionUpdatedArgs e)
        {
            // Same two steps as the unit handler, triggered by a precision change.
            try
            {
                // Allow update for show feature results
                ShowFeatureExtractionResults(CurrentFeatureResultDisplayed);

                //Set Feature Annotation View
                MainWindowM.TreeModel.UpdateAllFeatureAnnotations(AnnotationUpdateType.UpdateFeatureValues);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Populate the features list in the combobox in the features tab
        /// </summary>
        private void PopulateFeaturesList()
        {
            try
            {
                // Fills the type list once. Later calls return immediately because the list is
                // already non-empty.
                if (FeatureTypeListComboboxSource.Count > 0)
                    return;

                // Enum.GetValues returns the members sorted by value, so the list order follows
                // the numeric FeatureType values.
                foreach (FeatureType item in Enum.GetValues(typeof(FeatureType)))
                {
                    var s = MeasureProUtilities.FeatureTypeToString(item);
                    FeatureTypeListComboboxSource.Add(s);
                }
                // Drops the entry for the highest-valued FeatureType, so the combobox offers one
                // type fewer than the enum declares.
                FeatureTypeListComboboxSource.RemoveAt(FeatureTypeListComboboxSource.Count - 1);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Populate the fitting types in the combobox in the features tab
        /// </summary>
        private void PopulateFittingType()
        {
            try
            {
                if (FittingTypeListComboboxSource.Count > 0)
                    return;

                // One string per FittingType value in ascending value order, with nothing removed,
                // so entry i corresponds to the i-th value.
                foreach (FittingType item in Enum.GetValues(typeof(FittingType)))
                {
                    var s = MeasureProUtilities.FittingTypeToString(item);
                    FittingTypeListComboboxSource.Add(s);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Populate the Edge Feature type types in the combobox in the features tab
        /// </summary>
        private void PopulateEdgeFeatureType()
        {
            try
            {
                // Only ShowTreeViewInfoBeforeFit calls this method. The guard keeps repeated calls
                // from duplicating entries.
                if (EdgeTypeItemsSource.Count > 0)
                    return;

                foreach (int item in Enum.GetValues(typeof(EdgeFeatureType)))
                {
                    var s = EdgeFeatureTypeToString((EdgeFeatureType)item);
                    EdgeTypeItemsSource.Add(s);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }


        /// <summary>
        /// Edge feature type to String method
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private string EdgeFeatureTypeToString(EdgeFeatureType type)
        {
            try
            {
                // Maps each of the five edge types to its resource string. Any other value falls
                // through the default branch and the method returns null, which
                // PopulateEdgeFeatureType adds to the list as is.
                switch (type)
                {
                    case EdgeFeatureType.CurvedInnerEdge: return MeasurePro.Properties.Resources.CurvedInnerEdge;
                    case EdgeFeatureType.CurvedOuterEdge: return MeasurePro.Properties.Resources.CurvedOuterEdge;
                    case EdgeFeatureType.InnerEdge: return MeasurePro.Properties.Resources.InnerEdge;
                    case EdgeFeatureType.OuterEdge: return MeasurePro.Properties.Resources.OuterEdge;
                    case EdgeFeatureType.None: return MeasurePro.Properties.Resources.None;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Update Offset Values based on Selection
        /// </summary>
        private void UpdateOffsetValue()
        {
            try
            {
                // Prefills the offset boxes from FeaturesModel.OffsetValue, but only in fit mode
                // and only when at least one point is selected. Plane and None put the value in
                // the planar box and every other type puts it in the radial box. For example, an
                // offset of 1.5 with Circle selected gives Radial "1.5" and Planar "0".
                if (FitFuncEnabled)
                {
                    // Popups are suppressed only while the selection is queried.
                    MeasureProUtilities.HidePopups = true;
                    var SelectedPoints = MainWindowM.FeaturesModel.GetSelectedPoints();
                    MeasureProUtilities.HidePopups = false;

                    if ((null != SelectedPoints) && (0 < SelectedPoints.Count))
                    {
                        FeatureType type = (FeatureType)FeatureTypeSelected;
                        if (type == FeatureType.Plane || type == FeatureType.None)
                        {
                            // ToString uses the current culture, which is the same culture
                            // double.TryParse uses when Fit reads these strings back.
                            RadialOffset = (0.0).ToString();
                            PlanarOffset = MainWindowM.FeaturesModel.OffsetValue.ToString();
                        }
                        else
                        {
                            PlanarOffset = (0.0).ToString();
                            RadialOffset = MainWindowM.FeaturesModel.OffsetValue.ToString();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Initialize Datum radio buttons based on what datum are allowed to
        /// be set on each feature type
        /// </summary>
        private void InitializeDatumList()
        {
            // Asks FeaturesModel to rebuild its unassigned datum list with no name excluded, then
            // its view list.
            MainWindowM.FeaturesModel.PopulateUnassignedDatumList(string.Empty);
            MainWindowM.FeaturesModel.MakeDatumViewList();
        }

        /// <summary>
        /// Feature extraction
        /// </summary>
        private void Fit()
        {
            // Runs on the worker thread started by FitCommand. Each case builds a feature from the
            // panel's current fields and hands it to the matching FeaturesModel call; an exception
            // inside a case is logged there. The loading animation shown by FitCommand is hidden
            // at the end, whatever path was taken.
            LogError.logger.Info($"Fit Entered: FeatureType: {FeatureTypeSelected} FeatureName: {FeatureName}");

            try
            {
                switch (FeatureTypeSelected)
                {
                    case (int)FeatureType.Point:
                        try
                        {
                            // Point details carry the Measured nominal type and no fitting type;
                            // the fit itself is left to FeaturesModel.FitPoint.
                            var PointDetails = new FeatureDetails(FeatureName, FeatureType.Point, FeatureNominalType.Measured);

                            // Counts selected points across all selected clouds. For example,
                            // clouds holding 0 and 3 indices give 3, and the point fit runs. With
                            // no points, the panel is hidden on the UI thread and nothing is
                            // fitted.
                            int total_points = 0;
                            foreach (var pointcloud in VisualizeSelection.selectedPC)
                            {
                                total_points += pointcloud.Value.PointsIndices.Count;
                            }

                            if (total_points < 1)
                            {
                                // The hide is marshalled through InvokeUIAction because Fit runs
                                // on a worker thread.
                                MeasureProUtilities.InvokeUIAction(() => { MainWindowM.MainWin.FeaturesContent.Hide(); }, true, System.Windows.Threading.DispatcherPriority.Normal);

                                LogError.logger.Info("No points selected to fit. exiting");
                            }
                            else
                            {
                                MainWindowM.FeaturesModel.FitPoint(PointDetails);
                            }
                        }
                        catch (Exception e)
                        {
                            LogError.logger.Error("Exception Message: " + e.Message);
                            LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                        }
                        break;

                    case (int)FeatureType.Plane:
                        {
                            // FittingOutlierRejection is passed together with a fixed 0.0 and an
                            // empty string, as in the other fitted types below.
                            var PlaneDetails = new FeatureDetails(FeatureName, FeatureType.Plane, (FittingType)FittingType, FittingOutlierRejection, 0.0, string.Empty);

                            // For a nominal-only fit, the details are re-typed before the feature
                            // object is created from them.
                            if (UseOnlyNominalPoints)
                            {
                                PlaneDetails.UpdateFeatureNominalType(FeatureNominalType.Nominal, false, String.Empty);
                            }

                            var Plane = new Plane3d(PlaneDetails);

                            // TryParse writes Offset in both outcomes (0 when the text does not
                            // parse). The if keeps an unparsable box from applying any offset; for
                            // planes, the direction is applied only together with a parsed offset.
                            double Offset = -1.0;
                            if (double.TryParse(PlanarOffset, out Offset))
                            {
                                Plane.FeatureProperties.UpdatePlanarOffset(Offset);
                                Plane.FeatureProperties.UpdatePlanarOffsetDirection(PlanarReverse);
                            }

                            try
                            {
                                // The second argument is true here and in the synchronous fit
                                // path; FindFeaturePointcloud passes false.
                                MainWindowM.FeaturesModel.FitPlane(Plane, true);
                            }
                            catch (Exception e)
                            {
                                LogError.logger.Error("Exception Message: " + e.Message);
                                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                                LogError.logger.Error($"Exception Input Details: Plane Fitting: FeatureName: {FeatureName}");
                            }
                            break;
                        }

                    case (int)FeatureType.Circle:
                        {
                            // Unlike the plane branch, both offset directions are applied even
                            // when the offset text does not parse.
                            var CircleDetails = new FeatureDetails(FeatureName, FeatureType.Circle, (FittingType)FittingType, FittingOutlierRejection, 0.0, string.Empty);

                            if (UseOnlyNominalPoints)
                            {
                                CircleDetails.UpdateFeatureNominalType(FeatureNominalType.Nominal, false, String.Empty);
                            }

                            var Circle = new Circle3d(CircleDetails);

                            double Offset = -1.0;
                            if (double.TryParse(PlanarOffset, out Offset))
                            {
                                Circle.FeatureProperties.UpdatePlanarOffset(Offset);
                            }
                            Circle.FeatureProperties.UpdatePlanarOffsetDirection(PlanarReverse);

                            Offset = -1.0;
                            if (double.TryParse(RadialOffset, out Offset))
                            {
                                Circle.FeatureProperties.UpdateRadialOffset(Offset);
                            }
                            Circle.FeatureProperties.UpdateRadialOffsetDirection(RadialReverse);

                            //Constraint Plane
                            try
                            {
                                // The constraint plane is looked up by the name chosen in
                                // PlaneItemCons. A lookup that does not produce a Plane3d makes
                                // the as-cast yield null. The circle is then fitted without a
                                // plane, and PlaneConstraintUsedName is left untouched.
                                Plane3d CircleConstraintPlane = null;
                                if (PlaneConstraintAvailable)
                                {
                                    CircleConstraintPlane = MainWindowM.FeaturesModel.GetFeature(CircleFitConsPlaneSelected) as Plane3d;
                                    if (CircleConstraintPlane != null)
                                    {
                                        Circle.FeatureDetails.PlaneConstraintUsedName = CircleConstraintPlane.FeatureDetails.FeatureName;
                                    }
                                }

                                // -1.0 marks "no radius constraint". ShowTreeViewInfo later treats
                                // only values above 0 as constrained, so an unchecked box reads
                                // back as unconstrained.
                                Circle.FeatureDetails.RadiusConstraintValue = -1.0;
                                if (FitRadiusConstraintCheck)
                                {
                                    Circle.FeatureDetails.RadiusConstraintValue = FitRadiusConstraintValue;
                                }

                                Circle.MaxAllowableAngle = MaxAllowableAngleTextBox;

                                // FitCircle receives the plane object, which is null when no
                                // constraint applies.
                                MainWindowM.FeaturesModel.FitCircle(Circle, CircleConstraintPlane);
                            }
                            catch (Exception e)
                            {
                                LogError.logger.Error("Exception Message: " + e.Message);
                                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                                LogError.logger.Error($"Exception Input Details: Circle Fitting without Constraint:  FeatureName: {FeatureName}");
                            }
                            break;
                        }

                    case (int)FeatureType.Sphere:
                        {
                            // Spheres take only the radial offset. The radius constraint uses the
                            // same -1 convention as circles, but no constraint plane is involved.
                            var SphereDetails = new FeatureDetails(FeatureName, FeatureType.Sphere, (FittingType)FittingType, FittingOutlierRejection, 0.0, string.Empty);

                            if (UseOnlyNominalPoints)
                            {
                                SphereDetails.UpdateFeatureNominalType(FeatureNominalType.Nominal, false, String.Empty);
                            }

                            var Sphere = new Sphere(SphereDetails);

                            double Offset = -1.0;
                            if (double.TryParse(RadialOffset, out Offset))
                            {
                                Sphere.FeatureProperties.UpdateRadialOffset(Offset);
                            }
                            Sphere.FeatureProperties.UpdateRadialOffsetDirection(RadialReverse);

                            //Constraint Plane
                            Sphere.FeatureDetails.RadiusConstraintValue = -1.0;
                            if (FitRadiusConstraintCheck)
                            {
                                Sphere.FeatureDetails.RadiusConstraintValue = FitRadiusConstraintValue;
                            }

                            try
                            {
                                MainWindowM.FeaturesModel.FitSphere(Sphere);
                            }
                            catch (Exception e)
                            {
                                LogError.logger.Error("Exception Message: " + e.Message);
                                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                                LogError.logger.Error($"Exception Input Details: Sphere Fitting: FeatureName: {FeatureName}");
                            }

                            break;
                        }

                    case (int)FeatureType.Slot:
                        {
                            // Same offset and constraint-plane handling as circles, reading the
                            // same CircleFitConsPlaneSelected name. The radius constraint is
                            // written only when the box is checked; otherwise the details keep
                            // whatever value FeatureDetails was constructed with.
                            var SlotDetails = new FeatureDetails(FeatureName, FeatureType.Slot, (FittingType)FittingType, FittingOutlierRejection, 0.0, string.Empty);

                            if (UseOnlyNominalPoints)
                            {
                                SlotDetails.UpdateFeatureNominalType(FeatureNominalType.Nominal, false, String.Empty);
                            }

                            var SlotFeature = new SlotFeature(SlotDetails);

                            double Offset = -1.0;
                            if (double.TryParse(PlanarOffset, out Offset))
                            {
                                SlotFeature.FeatureProperties.UpdatePlanarOffset(Offset);
                            }
                            SlotFeature.FeatureProperties.UpdatePlanarOffsetDirection(PlanarReverse);

                            Offset = -1.0;
                            if (double.TryParse(RadialOffset, out Offset))
                            {
                                SlotFeature.FeatureProperties.UpdateRadialOffset(Offset);
                            }
                            SlotFeature.FeatureProperties.UpdateRadialOffsetDirection(RadialReverse);

                            //Constraint Plane
                            try
                            {
                                Plane3d SlotConstraintPlane = null;
                                if (PlaneConstraintAvailable)
                                {
                                    SlotConstraintPlane = MainWindowM.FeaturesModel.GetFeature(CircleFitConsPlaneSelected) as Plane3d;
                                    if (SlotConstraintPlane != null)
                                    {
                                        SlotFeature.FeatureDetails.PlaneConstraintUsedName = SlotConstraintPlane.FeatureDetails.FeatureName;
                                    }
                                }

                                if (FitRadiusConstraintCheck)
                                {
                                    SlotFeature.FeatureDetails.RadiusConstraintValue = FitRadiusConstraintValue;
                                }

                                MainWindowM.FeaturesModel.FitSlot(SlotFeature, SlotConstraintPlane);
                            }
                            catch (Exception e)
                            {
                                LogError.logger.Error("Exception Message: " + e.Message);
                                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                                LogError.logger.Error($"Exception Input Details: Circle Fitting without Constraint:  FeatureName: {FeatureName}");
                            }
                            break;
                        }

                    case (int)FeatureType.Cylinder:
                        {
                            // Cylinders take only the radial offset and its direction; no
                            // constraint plane or radius constraint is passed.
                            var CylinderDetails = new FeatureDetails(FeatureName, FeatureType.Cylinder, (FittingType)FittingType, FittingOutlierRejection, 0.0, string.Empty);

                            if (UseOnlyNominalPoints)
                            {
                                CylinderDetails.UpdateFeatureNominalType(FeatureNominalType.Nominal, false, String.Empty);
                            }

                            var Cylinder = new CylinderFeature(CylinderDetails);

                            double Offset = -1.0;
                            if (double.TryParse(RadialOffset, out Offset))
                            {
                                Cylinder.FeatureProperties.UpdateRadialOffset(Offset);
                            }
                            Cylinder.FeatureProperties.UpdateRadialOffsetDirection(RadialReverse);

                            try
                            {
                                MainWindowM.FeaturesModel.FitCylinder(Cylinder);
                            }
                            catch (Exception e)
                            {
                                LogError.logger.Error("Exception Message: " + e.Message);
                                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                                LogError.logger.Error($"Exception Input Details: Cylinder Fitting: FeatureName: {FeatureName}");
                            }

                            break;
                        }

                    case (int)FeatureType.Cone:
                        {
                            // Cones are handled like cylinders: radial offset and direction only.
                            var ConeDetails = new FeatureDetails(FeatureName, FeatureType.Cone, (FittingType)FittingType, FittingOutlierRejection, 0.0, string.Empty);

                            if (UseOnlyNominalPoints)
                            {
                                ConeDetails.UpdateFeatureNominalType(FeatureNominalType.Nominal, false, String.Empty);
                            }

                            var Cone = new ConeFeature(ConeDetails);

                            double Offset = -1.0;
                            if (double.TryParse(RadialOffset, out Offset))
                            {
                                Cone.FeatureProperties.UpdateRadialOffset(Offset);
                            }
                            Cone.FeatureProperties.UpdateRadialOffsetDirection(RadialReverse);

                            try
                            {
                                MainWindowM.FeaturesModel.FitCone(Cone);
                            }
                            catch (Exception e)
                            {
                                LogError.logger.Error("Exception Message: " + e.Message);
                                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                                LogError.logger.Error($"Fit Entered: FeatureType Line, FeatureName: {FeatureName}");
                            }

                            break;
                        }

                    case (int)FeatureType.Edge:
                        // The edge subtype comes from EdgeTypeSelectedIndex. Straight inner and
                        // outer edges pass ProjectFeatureHighlightThreshold where other branches
                        // pass FittingOutlierRejection, and they call FitEdges. Curved edges build
                        // a NurbsFeature and follow the edge between two Point reference features.
                        EdgeFeatureType edgeType = (EdgeFeatureType)EdgeTypeSelectedIndex;

                        switch (edgeType)
                        {
                            case EdgeFeatureType.InnerEdge:
                                {
                                    // (FeatureType)FeatureTypeSelected is always Edge inside this
                                    // branch.
                                    var EdgeFeatureDetails = new FeatureDetails(FeatureName, (FeatureType)FeatureTypeSelected, (FittingType)FittingType, ProjectFeatureHighlightThreshold, 0.0, string.Empty);

                                    if (UseOnlyNominalPoints)
                                    {
                                        EdgeFeatureDetails.UpdateFeatureNominalType(FeatureNominalType.Nominal, false, String.Empty);
                                    }

                                    var LineEdge = new EdgeFeature(EdgeFeatureDetails, edgeType);
                                    // Reassigns the name the details were already built with; the
                                    // outer edge branch does not repeat this step.
                                    LineEdge.FeatureDetails.FeatureName = FeatureName;

                                    try
                                    {
                                        MainWindowM.FeaturesModel.FitEdges(LineEdge);
                                    }
                                    catch (Exception e)
                                    {
                                        LogError.logger.Error("Exception Message: " + e.Message);
                                        LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                                        LogError.logger.Error($"Exception Input Details: InnerEdge Fitting: FeatureName: {FeatureName} exception: {e.Message} Stack Trace: {e.StackTrace}");
                                    }
                                    break;
                                }

                            case EdgeFeatureType.OuterEdge:
                                {
                                    var EdgeFeatureDetails = new FeatureDetails(FeatureName, (FeatureType)FeatureTypeSelected, (FittingType)FittingType, ProjectFeatureHighlightThreshold, 0.0, string.Empty);

                                    if (UseOnlyNominalPoints)
                                    {
                                        EdgeFeatureDetails.UpdateFeatureNominalType(FeatureNominalType.Nominal, false, String.Empty);
                                    }

                                    var LineEdge = new EdgeFeature(EdgeFeatureDetails, edgeType);

                                    try
                                    {
                                        MainWindowM.FeaturesModel.FitEdges(LineEdge);
                                    }
                                    catch (Exception e)
                                    {
                                        LogError.logger.Error("Exception Message: " + e.Message);
                                        LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                                        LogError.logger.Error($"Exception Input Details: OuterEdge Fitting: FeatureName: {FeatureName} exception: {e.Message} Stack Trace: {e.StackTrace}");
                                    }

                                    break;
                                }

                            case EdgeFeatureType.CurvedOuterEdge:
                                {
                                    // Checks run in this order: both names chosen, the two lookups
                                    // differ, both are non-null, tolerance is positive, and the
                                    // angle is strictly between 0 and 180. Each failure shows a
                                    // message box and breaks out of the inner switch. The loading
                                    // animation is still hidden after the outer switch.
                                    var EdgeFeatureDetails = new FeatureDetails(FeatureName, (FeatureType)FeatureTypeSelected, (FittingType)FittingType, FittingOutlierRejection, 0.0, string.Empty);

                                    if (UseOnlyNominalPoints)
                                    {
                                        EdgeFeatureDetails.UpdateFeatureNominalType(FeatureNominalType.Nominal, false, String.Empty);
                                    }

                                    var LineEdge = new NurbsFeature(EdgeFeatureDetails, edgeType);

                                    if (string.IsNullOrEmpty(ReferenceFeature1Selected) ||
                                       string.IsNullOrEmpty(ReferenceFeature2Selected))
                                    {
                                        MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                                            $"Reference features not selected.", Properties.Resources.PopUpMeasureProInspectionHandle,
                                            MessageBoxButton.OK, MessageBoxImage.Hand, false, "Fit");
                                        break;
                                    }

                                    string item1_name = ReferenceFeature1Selected;
                                    string item2_name = ReferenceFeature2Selected;

                                    var item1 = MainWindowM.FeaturesModel.GetFeature(item1_name);
                                    var item2 = MainWindowM.FeaturesModel.GetFeature(item2_name);

                                    // This is a reference comparison, so two names resolving to
                                    // the same object are rejected here. If both lookups give null
                                    // they also compare equal, and that case shows this message
                                    // rather than the "two point reference features" one.
                                    if (item1 == item2)
                                    {
                                        MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                                            $"Please select different features.", Properties.Resources.PopUpMeasureProInspectionHandle,
                                            MessageBoxButton.OK, MessageBoxImage.Hand, false, "Fit");
                                        break;
                                    }

                                    if ((item1 != null) && (item2 != null))
                                    {
                                        try
                                        {
                                            FollowOuterEdgeParams EdgeParam = new FollowOuterEdgeParams();

                                            if (_ToleranceValue <= 0)
                                            {
                                                MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                                            "Please enter a positive tolerance value.", Properties.Resources.PopUpMeasureProInspectionHandle,
                                            MessageBoxButton.OK, MessageBoxImage.Hand, false, "Fit");
                                                break;
                                            }
                                            else if (_AcceptanceAngleValue <= 0 || _AcceptanceAngleValue >= 180)
                                            {
                                                MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                                            "Please enter an acceptance cone angle between 0 and 180 degrees.", Properties.Resources.PopUpMeasureProInspectionHandle,
                                            MessageBoxButton.OK, MessageBoxImage.Hand, false, "Fit");
                                                break;
                                            }

                                            // Defaults are loaded first, so the three assignments
                                            // below override only those fields.
                                            EdgeParam.InitializeDefaultValues();
                                            // Converts degrees to radians: the default 15 gives
                                            // 15/180·π ≈ 0.262. Edge thickness is the tolerance
                                            // itself and the anti-backtrack cylinder radius is
                                            // twice it, so the default 0.5 gives 1.0.
                                            EdgeParam.edge_params.acceptance_cone_angle = (float)_AcceptanceAngleValue / 180 * (float)Math.PI;
                                            EdgeParam.edge_params.edge_thickness = (float)_ToleranceValue;
                                            EdgeParam.edge_params.anti_backtrack_cylinder_radius = 2 * (float)_ToleranceValue;

                                            // On success, the tree data view switches to index 0.
                                            // On failure, nothing further happens here.
                                            if (MainWindowM.FeaturesModel.FollowOuterEdge(LineEdge, item1, item2, EdgeParam))
                                            {
                                                //fitting succeed -> switch to features info tab
                                                MainWindowM.MainWin.ChangeTreeDataIndex(0);
                                            }
                                        }
                                        catch (Exception e)
                                        {
                                            LogError.logger.Error($"Exception Input Details: Curved Outer Edge Fitting : FeatureName: {FeatureName}");
                                            LogError.logger.Error("Exception Message: " + e.Message);
                                            LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                                        }
                                    }
                                    else
                                    {
                                        MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                                            $"Please select two point reference features.", Properties.Resources.PopUpMeasureProInspectionHandle,
                                            MessageBoxButton.OK, MessageBoxImage.Hand, false, "Fit");
                                    }

                                    break;
                                }

                            case EdgeFeatureType.CurvedInnerEdge:
                                {
                                    // Same checks and angle conversion as the curved outer case,
                                    // but it uses FollowInnerEdgeParams and FollowInnerEdge.
                                    var EdgeFeatureDetails = new FeatureDetails(FeatureName, (FeatureType)FeatureTypeSelected, (FittingType)FittingType, FittingOutlierRejection, 0.0, string.Empty);

                                    if (UseOnlyNominalPoints)
                                    {
                                        EdgeFeatureDetails.UpdateFeatureNominalType(FeatureNominalType.Nominal, false, String.Empty);
                                    }

                                    var LineEdge = new NurbsFeature(EdgeFeatureDetails, edgeType);

                                    if (string.IsNullOrEmpty(ReferenceFeature1Selected) ||
                                       string.IsNullOrEmpty(ReferenceFeature2Selected))
                                    {
                                        MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                                            $"Reference features not selected.", Properties.Resources.PopUpMeasureProInspectionHandle,
                                            MessageBoxButton.OK, MessageBoxImage.Hand, false, "Fit");
                                        break;
                                    }

                                    string item1_name = ReferenceFeature1Selected;
                                    string item2_name = ReferenceFeature2Selected;

                                    var item1 = MainWindowM.FeaturesModel.GetFeature(item1_name);
                                    var item2 = MainWindowM.FeaturesModel.GetFeature(item2_name);


                                    if (item1 == item2)
                                    {
                                        MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                                            $"Please select different features.", Properties.Resources.PopUpMeasureProInspectionHandle,
                                            MessageBoxButton.OK, MessageBoxImage.Hand, false, "Fit");
                                        break;
                                    }

                                    if ((item1 != null) && (item2 != null))
                                    {
                                        try
                                        {
                                            FollowInnerEdgeParams EdgeParam = new FollowInnerEdgeParams();

                                            if (_ToleranceValue <= 0)
                                            {
                                                MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                    $"Please enter a positive tolerance value.", Properties.Resources.PopUpMeasureProInspectionHandle,
                                                    MessageBoxButton.OK, MessageBoxImage.Hand, false, "Fit");
                                                break;
                                            }
                                            else if (_AcceptanceAngleValue <= 0 || _AcceptanceAngleValue >= 180)
                                            {
                                                MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                    $"Please enter an acceptance cone angle between 0 and 180 degrees.", Properties.Resources.PopUpMeasureProInspectionHandle,
                                                    MessageBoxButton.OK, MessageBoxImage.Hand, false, "Fit");
                                                break;
                                            }

                                            EdgeParam.InitializeDefaultValues();
                                            EdgeParam.edge_params.acceptance_cone_angle = (float)_AcceptanceAngleValue / 180 * (float)Math.PI;
                                            EdgeParam.edge_params.edge_thickness = (float)_ToleranceValue;
                                            // For inner edges, the anti-backtrack radius and the
                                            // downsampling spacing are both half the tolerance:
                                            // the default 0.5 gives 0.25 for each.
                                            EdgeParam.edge_params.anti_backtrack_cylinder_radius = (float)_ToleranceValue / 2;
                                            EdgeParam.filter_method_downsample_spacing = (float)_ToleranceValue / 2;

                                            if (MainWindowM.FeaturesModel.FollowInnerEdge(LineEdge, item1, item2, EdgeParam))
                                            {
                                                //fitting succeed -> switch to features info tab
                                                MainWindowM.MainWin.ChangeTreeDataIndex(0);
                                            }
                                        }
                                        catch (Exception e)
                                        {
                                            LogError.logger.Error($"Exception Input Details: Curved Inner Edge Fitting : FeatureName: {FeatureName}");
                                            LogError.logger.Error("Exception Message: " + e.Message);
                                            LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                                        }
                                    }
                                    else
                                    {
                                        MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                                            $"Please select two point reference features.", Properties.Resources.PopUpMeasureProInspectionHandle,
                                            MessageBoxButton.OK, MessageBoxImage.Hand, false, "Fit");
                                    }

                                    break;
                                }
                        }
                        break;

                    case (int)FeatureType.Line:
                        {
                            // Lines take no offsets and no constraints.
                            var LineDetails = new FeatureDetails(FeatureName, FeatureType.Line, (FittingType)FittingType, FittingOutlierRejection, 0.0, string.Empty);

                            if (UseOnlyNominalPoints)
                            {
                                LineDetails.UpdateFeatureNominalType(FeatureNominalType.Nominal, false, String.Empty);
                            }

                            var Line = new Segment3d(LineDetails);

                            try
                            {
                                MainWindowM.FeaturesModel.FitLine(Line);
                            }
                            catch (Exception e)
                            {
                                LogError.logger.Error("Exception Message: " + e.Message);
                                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                                LogError.logger.Error($"Fit Entered: FeatureType Line, FeatureName: {FeatureName}");
                            }
                            break;
                        }

                    case (int)FeatureType.Rectangle:
                        {
                            // Planar and radial offsets, plus an optional constraint plane chosen
                            // from the same list as circles and slots. The planar direction is
                            // applied inside the parse branch and again unconditionally after it.
                            var RectangleDetails = new FeatureDetails(FeatureName, FeatureType.Rectangle, (FittingType)FittingType, FittingOutlierRejection, 0.0, string.Empty);

                            if (UseOnlyNominalPoints)
                            {
                                RectangleDetails.UpdateFeatureNominalType(FeatureNominalType.Nominal, false, String.Empty);
                            }

                            var Rectangle = new PolygonFeature(RectangleDetails);

                            double Offset = -1.0;
                            if (double.TryParse(PlanarOffset, out Offset))
                            {
                                Rectangle.FeatureProperties.UpdatePlanarOffset(Offset);
                                Rectangle.FeatureProperties.UpdatePlanarOffsetDirection(PlanarReverse);
                            }

                            Rectangle.FeatureProperties.UpdatePlanarOffsetDirection(PlanarReverse);

                            Offset = -1.0;
                            if (double.TryParse(RadialOffset, out Offset))
                            {
                                Rectangle.FeatureProperties.UpdateRadialOffset(Offset);
                            }
                            Rectangle.FeatureProperties.UpdateRadialOffsetDirection(RadialReverse);

                            //Constraint Plane
                            try
                            {
                                Plane3d RectangleConstraintPlane = null;
                                if (PlaneConstraintAvailable)
                                {
                                    RectangleConstraintPlane = MainWindowM.FeaturesModel.GetFeature(CircleFitConsPlaneSelected) as Plane3d;
                                    if (RectangleConstraintPlane != null)
                                    {
                                        Rectangle.FeatureDetails.PlaneConstraintUsedName = RectangleConstraintPlane.FeatureDetails.FeatureName;
                                    }
                                }

                                MainWindowM.FeaturesModel.FitRectangle(Rectangle, RectangleConstraintPlane);
                            }
                            catch (Exception e)
                            {
                                LogError.logger.Error("Exception Message: " + e.Message);
                                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                                LogError.logger.Error($"Exception Input Details: Sphere Fitting: FeatureName: {FeatureName}");
                            }
                            break;
                        }
                }



            }
            catch (FormatException e)
            {
                // A FormatException that escapes a branch's own handling shows a "numerical value"
                // message box. Any other exception is only logged.
                MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                            "Please enter a numerical value.", Properties.Resources.PopUpMeasureProInspectionHandle,
                            MessageBoxButton.OK, MessageBoxImage.Hand, false, "Fit");
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            // Outside the try, so the animation started by FitCommand is hidden after every case,
            // including early breaks and logged exceptions.
            LoadingAnimationModel.Instance.HideAnimation();
        }

        /// <summary>
        /// Synchronous counterpart used by AutoFitFromCAD. Instead of reading the panel, it copies
        /// an existing feature's geometry into a new feature of the same type and gives it that
        /// feature's FeatureProperties, with UseFilters on and GivePlanePoints off. It returns the
        /// FeaturesModel result code. Edge and Line have no case, so they, and any caught
        /// exception, end in MP_TASK_FAILED.
        /// </summary>
        private MPError.ErrorCode Fit(APIFeatureBase featureBase)
        {
            // The log line reports the panel's FeatureTypeSelected and FeatureName, not the
            // feature passed in.
            LogError.logger.Warn($"Fit Entered: FeatureType: {FeatureTypeSelected} FeatureName: {FeatureName}");

            try
            {
                switch (featureBase.FeatureDetails.Featuretype)
                {
                    case FeatureType.Circle:
                        {
                            // The fitting type comes from the feature's
                            // AutoFeatureExtractFittingType, while outlier rejection still comes
                            // from the panel field.
                            var CircleDetails = new FeatureDetails("Circle", FeatureType.Circle, featureBase.FeatureProperties.AutoFeatureExtractFittingType, FittingOutlierRejection, 0.0, string.Empty);

                            var circle = new Circle3d(CircleDetails, featureBase.GetCenter(), featureBase.GetNormal(), featureBase.GetRadius());
                            circle.MaxAllowableAngle = MaxAllowableAngleTextBox;

                            // The constraint plane is built from the feature's own center and
                            // normal, so the circle is refitted against a plane through its
                            // center.
                            var Plane = new Plane3d(featureBase.GetCenter(), featureBase.Normal);

                            circle.FeatureProperties = featureBase.FeatureProperties;
                            circle.FeatureProperties.UseFilters = true; //filtering should be performed for already selected fitting points
                            circle.FeatureProperties.GivePlanePoints = false; //not needed to specify any point for plane
                            if (Plane != null)
                            {
                                circle.FeatureDetails.PlaneConstraintUsedName = Plane.FeatureDetails.FeatureName;
                            }

                            try
                            {
                                return MainWindowM.FeaturesModel.FitCircle(circle, Plane);
                            }
                            catch (Exception e)
                            {
                                LogError.logger.Error("Exception Message: " + e.Message);
                                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                                LogError.logger.Error($"Exception Input Details: Circle Fitting without Constraint:  FeatureName: {FeatureName}");
                            }

                            break;
                        }

                    case FeatureType.Sphere:
                        {
                            var SphereDetails = new FeatureDetails("Sphere", FeatureType.Sphere, featureBase.FeatureProperties.AutoFeatureExtractFittingType, FittingOutlierRejection, 0.0, string.Empty);
                            // The direct cast throws InvalidCastException if a feature typed
                            // Sphere is not a Sphere instance. The outer catch then logs it and
                            // the method returns MP_TASK_FAILED. The other casts below behave the
                            // same way.
                            var LocalFeature = (Sphere)featureBase;
                            var Sphere = new Sphere(LocalFeature.Center, LocalFeature.Radius, SphereDetails);

                            Sphere.FeatureProperties = LocalFeature.FeatureProperties;
                            Sphere.FeatureProperties.UseFilters = true; //filtering should be performed for already selected fitting points
                            Sphere.FeatureProperties.GivePlanePoints = false; //not needed to specify any point for plane

                            try
                            {
                                return MainWindowM.FeaturesModel.FitSphere(Sphere);
                            }
                            catch (Exception e)
                            {
                                LogError.logger.Error("Exception Message: " + e.Message);
                                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                                LogError.logger.Error($"Exception Input Details: Sphere Fitting: FeatureName: {FeatureName}");
                            }
                            break;
                        }

                    case FeatureType.Slot:
                        {
                            var SlotDetails = new FeatureDetails("Slot", FeatureType.Slot, featureBase.FeatureProperties.AutoFeatureExtractFittingType, FittingOutlierRejection, 0.0, string.Empty);

                            var LocalFeature = (SlotFeature)featureBase;
                            // The slot copy keeps center, axis, normal, length and width, and gets
                            // a constraint plane through its center as circles do.
                            var SlotFeature = new SlotFeature(SlotDetails, LocalFeature.Center, LocalFeature.Axis, LocalFeature.Normal, LocalFeature.Length, LocalFeature.Width);
                            var Plane = new Plane3d(featureBase.GetCenter(), featureBase.Normal);

                            SlotFeature.FeatureProperties = featureBase.FeatureProperties;
                            SlotFeature.FeatureProperties.UseFilters = true; //filtering should be performed for already selected fitting points
                            SlotFeature.FeatureProperties.GivePlanePoints = false; //not needed to specify any point for plane
                            if (Plane != null)
                            {
                                SlotFeature.FeatureDetails.PlaneConstraintUsedName = Plane.FeatureDetails.FeatureName;
                            }


                            try
                            {
                                return MainWindowM.FeaturesModel.FitSlot(SlotFeature, Plane);
                            }
                            catch (Exception e)
                            {
                                LogError.logger.Error("Exception Message: " + e.Message);
                                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                                LogError.logger.Error($"Exception Input Details: Circle Fitting without Constraint:  FeatureName: {FeatureName}");
                            }
                            break;
                        }

                    case FeatureType.Cylinder:
                        {
                            var CylinderDetails = new FeatureDetails("Cylinder", FeatureType.Cylinder, featureBase.FeatureProperties.AutoFeatureExtractFittingType, FittingOutlierRejection, 0.0, string.Empty);

                            var LocalFeature = (CylinderFeature)featureBase;
                            // The cylinder copy keeps center, axis, radius and height; no plane is
                            // involved.
                            var Cylinder = new CylinderFeature(CylinderDetails, LocalFeature.Center, LocalFeature.Axis, LocalFeature.Radius, LocalFeature.Height);

                            Cylinder.FeatureProperties = LocalFeature.FeatureProperties;
                            Cylinder.FeatureProperties.UseFilters = true; //filtering should be performed for already selected fitting points
                            Cylinder.FeatureProperties.GivePlanePoints = false; //not needed to specify any point for plane

                            try
                            {
                                return MainWindowM.FeaturesModel.FitCylinder(Cylinder);
                            }
                            catch (Exception e)
                            {
                                LogError.logger.Error("Exception Message: " + e.Message);
                                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                                LogError.logger.Error($"Exception Input Details: Cylinder Fitting: FeatureName: {FeatureName}");
                            }
                            break;
                        }

                    case FeatureType.Cone:
                        {
                            var ConeDetails = new FeatureDetails("Cone", FeatureType.Cone, featureBase.FeatureProperties.AutoFeatureExtractFittingType, FittingOutlierRejection, 0.0, string.Empty);

                            var LocalFeature = (ConeFeature)featureBase;
                            var Cone = new ConeFeature(ConeDetails);
                            // Cone geometry is applied through UpdateFeature after construction
                            // rather than through the constructor.
                            Cone.UpdateFeature(LocalFeature.Apex, LocalFeature.Axis, LocalFeature.DistanceToApex, LocalFeature.Height, LocalFeature.ApexAngle);

                            Cone.FeatureProperties = LocalFeature.FeatureProperties;
                            Cone.FeatureProperties.UseFilters = true; //filtering should be performed for already selected fitting points
                            Cone.FeatureProperties.GivePlanePoints = false; //not needed to specify any point for plane

                            try
                            {
                                return MainWindowM.FeaturesModel.FitCone(Cone);
                            }
                            catch (Exception e)
                            {
                                LogError.logger.Error("Exception Message: " + e.Message);
                                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                                LogError.logger.Error($"Fit Entered: FeatureType Line, FeatureName: {FeatureName}");
                            }

                            break;
                        }

                    case FeatureType.Rectangle:
                        {
                            var RectangleDetails = new FeatureDetails("Rectangle", FeatureType.Rectangle, featureBase.FeatureProperties.AutoFeatureExtractFittingType, FittingOutlierRejection, 0.0, string.Empty);

                            var LocalFeature = (PolygonFeature)featureBase;
                            var Rectangle = new PolygonFeature(RectangleDetails);
                            // Rectangle geometry, including vertices, is applied through
                            // UpdateFeature, and a constraint plane is built through its center.
                            Rectangle.UpdateFeature(LocalFeature.Vertices, LocalFeature.Center, LocalFeature.Normal, LocalFeature.Axis, LocalFeature.Length, LocalFeature.Width);
                            var Plane = new Plane3d(featureBase.GetCenter(), featureBase.Normal);

                            Rectangle.FeatureProperties = featureBase.FeatureProperties;
                            Rectangle.FeatureProperties.UseFilters = true; //filtering should be performed for already selected fitting points
                            Rectangle.FeatureProperties.GivePlanePoints = false; //not needed to specify any point for plane
                            if (Plane != null)
                            {
                                Rectangle.FeatureDetails.PlaneConstraintUsedName = Plane.FeatureDetails.FeatureName;
                            }


                            try
                            {
                                return MainWindowM.FeaturesModel.FitRectangle(Rectangle, Plane);
                            }
                            catch (Exception e)
                            {
                                LogError.logger.Error("Exception Message: " + e.Message);
                                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                                LogError.logger.Error($"Exception Input Details: Circle Fitting without Constraint:  FeatureName: {FeatureName}");
                            }
                            break;
                        }

                    case FeatureType.Plane:
                        {
                            var PlaneDetails = new FeatureDetails("Plane", FeatureType.Plane, featureBase.FeatureProperties.AutoFeatureExtractFittingType, FittingOutlierRejection, 0.0, string.Empty);

                            var LocalFeature = (Plane3d)featureBase;
                            // The plane copy keeps center, normal and vertices.
                            var Plane = new Plane3d(PlaneDetails, LocalFeature.Center, LocalFeature.Normal, LocalFeature.Vertices);

                            Plane.FeatureProperties = featureBase.FeatureProperties;
                            Plane.FeatureProperties.UseFilters = true; //filtering should be performed for already selected fitting points
                            Plane.FeatureProperties.GivePlanePoints = false; //not needed to specify any point for plane

                            try
                            {
                                return MainWindowM.FeaturesModel.FitPlane(Plane, true);
                            }
                            catch (Exception e)
                            {
                                LogError.logger.Error("Exception Message: " + e.Message);
                                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                                LogError.logger.Error($"Exception Input Details: Circle Fitting without Constraint:  FeatureName: {FeatureName}");
                            }
                            break;
                        }

                    case FeatureType.Point:
                        {
                            // The point copy carries only the center through its constructor. The
                            // center and the source's normal are set explicitly afterwards.
                            var PointDetails = new FeatureDetails("Plane", FeatureType.Point, featureBase.FeatureProperties.AutoFeatureExtractFittingType, FittingOutlierRejection, 0.0, string.Empty);

                            var LocalFeature = (PointFeature)featureBase;
                            var Point = new PointFeature(PointDetails, LocalFeature.Center);

                            Point.FeatureProperties = featureBase.FeatureProperties;
                            Point.FeatureProperties.UseFilters = true; //filtering should be performed for already selected fitting points
                            Point.FeatureProperties.GivePlanePoints = false; //not needed to specify any point for plane
                            Point.SetCenter(LocalFeature.Center);
                            Point.SetNormal(LocalFeature.Normal);
                            try
                            {
                                return MainWindowM.FeaturesModel.FitPoint(Point);
                            }
                            catch (Exception e)
                            {
                                LogError.logger.Error("Exception Message: " + e.Message);
                                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                                LogError.logger.Error($"Exception Input Details: Circle Fitting without Constraint:  FeatureName: {FeatureName}");
                            }
                            break;
                        }
                }
            }
            catch (FormatException e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            // Reached when the type has no case or an exception was caught; successful branches
            // return from inside their try.
            return MPError.ErrorCode.MP_TASK_FAILED;
        }

        /// <summary>
        /// Passes the result lines to ToString2 with Environment.NewLine, logs the text, copies it
        /// to the clipboard, and posts an information message in the status bar.
        /// </summary>
        private void FeatureInfoDetailsCopycommandFunc()
        {
            try
            {
                string details = FeatureResults.ToString2(Environment.NewLine);
                LogError.logger.Info("Copied Feature Details: " + details);
                Clipboard.SetText(details);

                MainWindowM.ChangeBottomMessage("Feature Details Copied To Clipboard.",
                    StatusBarMessage.Information, 10000);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }


        /// <summary>
        /// Loads FeaturePropertiesBeingDisplayed into the panel. Nominal features get the
        /// extraction, tolerance and search settings; measured features get normal-inversion and
        /// offset controls. The flag raised first keeps setters from treating the load as edits. It
        /// is lowered after the catch, so a failure cannot leave it set.
        /// </summary>
        private void InitializeFeaturePropertiesUIElements()
        {
            try
            {
                UiInitializationInprogress = true;
                if (FeaturePropertiesBeingDisplayed.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal)
                {
                    AutoExtractSelectionConstraintLabel = Properties.Resources.FeaturePropAutoExtractSelectionConstraint;
                    AutoExtractSelectionConstraintText = FeaturePropertiesBeingDisplayed.FeatureProperties.AutoFeatureExtractPointCloudSelectionConstraint;

                    // The source lists are rebuilt before the indices are assigned, so each index
                    // refers to the fresh list.
                    PopulateFeaturePropertiesAutoExtractPointCloudSelectionTypeSourceList();
                    PopulateAvailablePointCloudNamesSourceList();
                    PopulateFeatureFittingTypeSourceList();
                    AutoExtractPointCloudSelectionTypeIndex = (int)FeaturePropertiesBeingDisplayed.FeatureProperties.AutoFeatureExtractPCSelectionType;
                    AutoFeaExtFitTypeIndex = (int)FeaturePropertiesBeingDisplayed.FeatureProperties.AutoFeatureExtractFittingType;

                    LengthToleranceLabel = Properties.Resources.FeaturePropLengthTolerance;
                    LengthToleranceText = FeaturePropertiesBeingDisplayed.FeatureProperties.GDTToleranceLength;

                    AngleToleranceLabel = Properties.Resources.FeaturePropAngleTolerance;
                    AngleToleranceText = FeaturePropertiesBeingDisplayed.FeatureProperties.GDTToleranceAngle;

                    EdgeSearchLabel = "Edge Search Distance";

                    // Circle, slot and rectangle get the depth labels, and cylinder, cone and
                    // plane get the height labels. Sphere and point hide the depth row, and point
                    // relabels the edge field as a surface angle. Other types keep the labels left
                    // by the previously loaded feature.
                    if ((FeaturePropertiesBeingDisplayed.FeatureDetails.Featuretype == FeatureType.Circle)
                        || (FeaturePropertiesBeingDisplayed.FeatureDetails.Featuretype == FeatureType.Slot)
                        || (FeaturePropertiesBeingDisplayed.FeatureDetails.Featuretype == FeatureType.Rectangle)
                        )
                    {
                        PlaneConstraintSearchVisibility = Visibility.Visible;
                        ParameterSearchLabel = Properties.Resources.FeaturePropDepthSearchDistance;
                        OffsetLabel = Properties.Resources.FeaturePropDepthOffset;
                        DepthVisibility = Visibility.Visible;
                    }
                    else
                    {
                        PlaneConstraintSearchVisibility = Visibility.Collapsed;
                    }

                    if ((FeaturePropertiesBeingDisplayed.FeatureDetails.Featuretype == FeatureType.Cylinder)
                          || (FeaturePropertiesBeingDisplayed.FeatureDetails.Featuretype == FeatureType.Cone)
                          || (FeaturePropertiesBeingDisplayed.FeatureDetails.Featuretype == FeatureType.Plane)
                          )
                    {
                        ParameterSearchLabel = Properties.Resources.FeaturePropHeightSearchDistance;
                        OffsetLabel = Properties.Resources.FeaturePropHeightOffset;
                        DepthVisibility = Visibility.Visible;

                    }
                    else if ((FeaturePropertiesBeingDisplayed.FeatureDetails.Featuretype == FeatureType.Sphere))
                    {
                        DepthVisibility = Visibility.Collapsed;
                    }
                    else if (FeaturePropertiesBeingDisplayed.FeatureDetails.Featuretype == FeatureType.Point)
                    {
                        DepthVisibility = Visibility.Collapsed;
                        EdgeSearchLabel = "Max Surface Angle";
                    }

                    // The outer and inner fitting selections feed the max and min search radii.
                    MaxSearchRadius = FeaturePropertiesBeingDisplayed.FeatureProperties.OuterFittingSelection;
                    MinSearchRadius = FeaturePropertiesBeingDisplayed.FeatureProperties.InnerFittingSelection;
                    DepthSearchRadius = FeaturePropertiesBeingDisplayed.FeatureProperties.DepthSearchRadius;
                    DepthOffset = FeaturePropertiesBeingDisplayed.FeatureProperties.DepthOffset;
                    ExtractLocalPlane = FeaturePropertiesBeingDisplayed.FeatureProperties.ExtractLocalPlane;
                    LocalPlanePointCloudSelectionTypeIndex = (int)FeaturePropertiesBeingDisplayed.FeatureProperties.LocalPlanePCSelectionType;

                    // These assignments share the list objects with FeatureProperties rather than
                    // copying them.
                    AvailablePointCloudNamesSelectedValue = FeaturePropertiesBeingDisplayed.FeatureProperties.AutoFeatureExtractPCSelectedNames;
                    AvailablePointCloudNames = MainWindowM.TreeModel.GetAllPCNameOrdered();
                    LocalPlanePointCloudNamesSelectedValue = FeaturePropertiesBeingDisplayed.FeatureProperties.LocalPlanePCSelectedNames;

                    EdgeSearchDistance = FeaturePropertiesBeingDisplayed.FeatureProperties.EdgeSearchDistance;
                    OutlierRejection = FeaturePropertiesBeingDisplayed.FeatureProperties.OutlierRejection;
                    // Both toggles are cleared. Their setters unhighlight everything, and the
                    // initialisation flag does not suppress that.
                    ShowFeature = false;
                    ShowPlane = false;

                    // A feature without a stored local plane selection gets an empty list, created
                    // on the properties so that the panel and the feature keep sharing one list.
                    if (LocalPlanePointCloudNamesSelectedValue == null)
                    {
                        FeaturePropertiesBeingDisplayed.FeatureProperties.LocalPlanePCSelectedNames = new List<string>();
                        LocalPlanePointCloudNamesSelectedValue = FeaturePropertiesBeingDisplayed.FeatureProperties.LocalPlanePCSelectedNames;
                    }
                }
                else if (FeaturePropertiesBeingDisplayed.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                {

                    // Only planar objects offer normal inversion.
                    if (FeaturePropertiesBeingDisplayed is IPlanarObject)
                    {
                        InvertFeatureNormalVisibility = Visibility.Visible;
                    }
                    else
                    {
                        InvertFeatureNormalVisibility = Visibility.Collapsed;
                    }

                    // An offset row is shown only when that offset is already non-zero. A feature
                    // whose radial offset is 0 shows no radial row.
                    if (FeaturePropertiesBeingDisplayed.FeatureProperties.Offsets.RadialOffset != 0)
                    {
                        FeatureRadialOffsetVisibility = Visibility.Visible;
                    }
                    else
                    {
                        FeatureRadialOffsetVisibility = Visibility.Collapsed;
                    }

                    if (FeaturePropertiesBeingDisplayed.FeatureProperties.Offsets.PlanarOffset != 0)
                    {
                        FeaturePlanarOffsetVisibility = Visibility.Visible;
                    }
                    else
                    {
                        FeaturePlanarOffsetVisibility = Visibility.Collapsed;
                    }
                    // Loaded as the starting values that FeatureOffsetUpdate later compares
                    // against.
                    UpdateFeaturePlanarOffsetText = FeaturePropertiesBeingDisplayed.FeatureProperties.Offsets.PlanarOffset;
                    UpdateFeatureRadialOffsetText = FeaturePropertiesBeingDisplayed.FeatureProperties.Offsets.RadialOffset;
                }

                // Only planes show the sampling spacing, loaded as text.
                if (FeaturePropertiesBeingDisplayed.FeatureDetails.Featuretype == FeatureType.Plane)
                {
                    PlaneVisibility = Visibility.Visible;
                    PlaneSamplingSpacing = FeaturePropertiesBeingDisplayed.FeatureProperties.SamplingSpacing.ToString();
                }
                else
                {
                    PlaneVisibility = Visibility.Collapsed;
                }

                FeatureName = FeaturePropertiesBeingDisplayed.FeatureDetails.FeatureName;
                // Assigned while the flag is still set, so loading the stored value does not call
                // ShowOrHideFeatureNormalsInViz.
                ShowFeatureNormalsInVizChecked = FeaturePropertiesBeingDisplayed.FeatureProperties.DisplayNormalVectorViz;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            UiInitializationInprogress = false;
        }

        /// <summary>
        /// Builds a fresh list of selection type names each time; the property getter returns this
        /// field.
        /// </summary>
        private void PopulateFeaturePropertiesAutoExtractPointCloudSelectionTypeSourceList()
        {
            try
            {
                _AutoExtractPointCloudSelectionTypeSource = new ObservableCollection<string>();

                foreach (string s in Enum.GetNames(typeof(AutoFeatureExtractPCSelectionType)))
                {
                    _AutoExtractPointCloudSelectionTypeSource.Add(s);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Builds a fresh list of point cloud names in the order the tree model returns them.
        /// </summary>
        private void PopulateAvailablePointCloudNamesSourceList()
        {
            try
            {
                _AvailablePointCloudNamesSource = new ObservableCollection<string>();

                foreach (string s in MainWindowM.TreeModel.GetAllPCNameOrdered())
                {
                    _AvailablePointCloudNamesSource.Add(s);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Builds a fresh list of FittingType names, so the index assigned from
        /// AutoFeatureExtractFittingType selects by position.
        /// </summary>
        private void PopulateFeatureFittingTypeSourceList()
        {
            try
            {
                _AutoFeaExtFitTypeSource = new ObservableCollection<string>();

                foreach (string s in Enum.GetNames(typeof(FittingType)))
                {
                    _AutoFeaExtFitTypeSource.Add(s);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Command called on the is response ok button
        /// </summary>
        public void FitCommand()
        {
            // Handles the panel's main button. It always clears the pick type, switches off
            // whole-feature highlighting and restores the cursor. It then branches on the caption:
            // OK closes the panel, Set applies a datum or diameter tolerance and closes, and
            // anything else starts a fit on a new thread.
            try
            {
                FeatureTypeToBePickedStatic = FeatureType.None;
                // Turning HighlightAllFittingPoints off runs its setter, which unhighlights the
                // fitted points before the panel changes.
                if ((FeatureResultsListBoxVisibility == Visibility.Visible) && (HighlightAllFittingPointsVisibility == Visibility.Visible))
                {
                    HighlightAllFittingPoints = false;
                }

                if (MouseOverriden)
                {
                    MainWindowM.SetCursorShape(WindowCursors.Default);
                    MouseOverriden = false;
                }

                if (string.Compare(FittingOkText, MeasurePro.Properties.Resources.OK, true) == 0)
                {
                    MeasureProUtilities.InvokeUIAction(() => { MainWindowM.MainWin.FeaturesContent.Hide(); }, true, System.Windows.Threading.DispatcherPriority.Normal);
                    return;
                }
                else if (string.Compare(FittingOkText, MeasurePro.Properties.Resources.Set, true) == 0)
                {
                    // At most one of datum or diameter tolerance is applied per click; the datum
                    // takes priority when both are enabled and visible.
                    if ((DatumEnabled) && (DatumVisibility == Visibility.Visible))
                    {
                        MainWindowM.FeaturesModel.SetDatum(DatumNameSelectedValue.Name, CurrentFeatureResultDisplayed);
                        DatumVisibility = Visibility.Collapsed;
                    }
                    else if ((DiameterToleranceEnabled) && (DiameterToleranceVisibility == Visibility.Visible))
                    {
                        MainWindowM.FeaturesModel.SetDiameterTolerance(CurrentFeatureResultDisplayed, DiameterTolerance);
                        DiameterToleranceVisibility = Visibility.Collapsed;
                    }

                    MeasureProUtilities.InvokeUIAction(() => { MainWindowM.MainWin.FeaturesContent.Hide(); }, true, System.Windows.Threading.DispatcherPriority.Normal);
                    return;
                }

                // The animation is hidden at the end of Fit, on the worker thread.
                LoadingAnimationModel.Instance.ShowAnimation(false, false);
                // When the selection mixes nominal and measured points, one kind is removed before
                // fitting: nominal points by default, measured points when the "use only nominal"
                // box is visible and checked. The five parallel lists are trimmed at the same
                // index to stay aligned, and i advances only when nothing was removed. For [M, N,
                // M, N] with the box unchecked, index 1 is removed, then the new index 2, leaving
                // [M, M].
                if (fitWithPointsAndNomMeaMixed)
                {
                    FeatureNominalType SelectedUsePointType = FeatureNominalType.Nominal;

                    if ((UseNominalPointsVisibility == Visibility.Visible) && (UseOnlyNominalPoints == true))
                    {
                        SelectedUsePointType = FeatureNominalType.Measured;
                    }

                    if ((SelectedPointsDetails.selectedPoints != null) && (SelectedPointsDetails.selectedPoints.Count > 0))
                    {
                        int i = 0;
                        while (i < SelectedPointsDetails.selectedPoints.Count)
                        {
                            if (SelectedPointsDetails.nominalTypes[i] == SelectedUsePointType)
                            {
                                SelectedPointsDetails.selectedPoints.RemoveAt(i);
                                SelectedPointsDetails.offsetValue.RemoveAt(i);
                                SelectedPointsDetails.directionVector.RemoveAt(i);
                                SelectedPointsDetails.pointNames.RemoveAt(i);
                                SelectedPointsDetails.nominalTypes.RemoveAt(i);
                            }
                            else
                            {
                                i++;
                            }
                        }
                    }
                }

                // The fit runs on a new foreground thread and this method returns at once. Fit
                // uses InvokeUIAction when it needs to hide the panel.
                Thread thread = new Thread(() => Fit());
                thread.Start();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

        }

        /// <summary>
        /// Synchronous entry point that runs the feature-based Fit on the caller's thread and turns
        /// an escaping exception into MP_TASK_FAILED.
        /// </summary>
        public MPError.ErrorCode AutoFitFromCAD(APIFeatureBase feature)
        {
            //Sync fit
            try
            {
                return Fit(feature);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return MPError.ErrorCode.MP_TASK_FAILED;

        }

        /// <summary>
        /// Resets the picking state as FitCommand does. Then, on the UI thread, it hides the panel,
        /// collapses the viewport overlay and clears its step text.
        /// </summary>
        public void FitCancelCommandFunc()
        {
            try
            {
                if (MouseOverriden)
                {
                    MainWindowM.SetCursorShape(WindowCursors.Default);
                    MouseOverriden = false;
                }

                FeatureTypeToBePickedStatic = FeatureType.None;
                if ((FeatureResultsListBoxVisibility == Visibility.Visible) && (HighlightAllFittingPointsVisibility == Visibility.Visible))
                {
                    HighlightAllFittingPoints = false;
                }

                MeasureProUtilities.InvokeUIAction(() =>
                {
                    MainWindowM.MainWin.FeaturesContent.Hide();
                    MainWindowM.VizOverlayContentVis = Visibility.Collapsed;
                    MainWindowM.VizStepsContent = "";
                }, true, System.Windows.Threading.DispatcherPriority.Normal);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Fills the result area for one feature: its text lines, optional collection details, the
        /// device position for measured features, and one FeatureFittingPointCloud row per cloud
        /// that supplied fitting points. Null input only logs a warning.
        /// </summary>
        public void ShowFeatureExtractionResults(APIFeatureBase featureToShow)
        {
            if (featureToShow == null)
            {
                LogError.logger.Warn($"Feature to show is null");
                return;
            }

            // Cleared before the try, so the lists stay empty if building the new ones throws.
            FeatureResults.Clear();
            FeatureCollection.Clear();
            FeatureOffset.Clear();
            BeforeFitOptionsVisibility = Visibility.Collapsed;
            LogError.logger.Warn($"Feature to show is:{featureToShow.FeatureDetails.FeatureName}");

            try
            {
                FeatureResults = featureToShow.AllToStringCollection();

                ObservableCollection<string> FeatureDetail = featureToShow.CollectionInfoToString();
                // The collection details box is shown only when the feature reports at least one
                // line.
                if (FeatureDetail.Count > 0)
                {
                    FeatureCollection = FeatureDetail;
                    FeatureCollectionDetailsListBoxVisibility = Visibility.Visible;
                }
                else
                {
                    FeatureCollectionDetailsListBoxVisibility = Visibility.Collapsed;
                }

                // Only measured features show a device position, and only when it is non-empty.
                if (featureToShow.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                {
                    if (!string.IsNullOrEmpty(featureToShow.DevicePositionName))
                    {
                        DevicePositionNameVisibility = Visibility.Visible;
                        DevicePositionNameTextBox = featureToShow.DevicePositionName;
                    }
                    else
                    {
                        DevicePositionNameVisibility = Visibility.Collapsed;
                        LogError.logger.Warn("Feature Device Position is Null or Empty!");
                    }
                }
                else
                {
                    DevicePositionNameVisibility = Visibility.Collapsed;
                }

                ObservableCollection<FeatureFittingPointCloud> fittingPointCloudNames = new ObservableCollection<FeatureFittingPointCloud>();
                // Per-cloud rows are built only when the first key names a point cloud the tree
                // model knows. Otherwise the list stays empty and highlighting falls back to the
                // whole-feature path in HighlightFittingPoints. With no filtered fitting points at
                // all, the "highlight all" option is hidden.
                if (featureToShow.PointsUsedForFittingFiltered.Values.Count > 0)
                {
                    HighlightAllFittingPointsVisibility = Visibility.Visible;
                    if (MainWindowM.TreeModel.GetPointCloud(featureToShow.PointsUsedForFittingFiltered.Keys.First()) != null)
                    {
                        foreach (var PCItems in featureToShow.PointsUsedForFittingFiltered)
                        {
                            // Rows start with Display false, so nothing is highlighted until the
                            // user ticks one.
                            fittingPointCloudNames.Add(new FeatureFittingPointCloud(PCItems.Key, PCItems.Value.ToArray(), false));
                        }
                    }

                }
                else
                {
                    HighlightAllFittingPointsVisibility = Visibility.Collapsed;
                }

                // Assigned before the highlight reset, so the setter below loops over the new
                // rows. With no rows, turning highlighting off acts on
                // CurrentFeatureResultDisplayed, which during ShowTreeViewInfo is still the
                // previously shown feature.
                FittingPointCloudNames = fittingPointCloudNames;
                if (HighlightAllFittingPoints == true)
                {
                    HighlightAllFittingPoints = false;
                }

            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Puts the panel in view mode for an existing feature. FeatureTypeSelected is set before
        /// the name, fitting type and outlier values because its setter resets all three to the
        /// type's defaults. The constraint, orientation, datum and diameter tolerance rows are then
        /// filled from the feature, and the caption ends as OK.
        /// </summary>
        public void ShowTreeViewInfo(APIFeatureBase featureToShow, string name)
        {
            if (featureToShow == null)
            {
                LogError.logger.Warn("Feature to show is null. Returning");
                return;
            }
            LogError.logger.Debug($"Feature to show is:{name}");

            try
            {
                PopulateFeaturesList();
                PopulateFittingType();

                //ExpandedResultsWindow comboboxes
                FitFuncEnabled = false;
                // For Point, the type handler also switches the cursor to the pen shape and sets
                // MouseOverriden.
                FeatureTypeSelected = (int)featureToShow.FeatureDetails.Featuretype;
                FeatureName = name;
                FittingType = (int)featureToShow.FeatureDetails.FeatureFittingType;
                FittingOutlierRejection = featureToShow.FeatureProperties.OutlierRejection;

                //Constraint Plane
                CircleFitConsPlaneSelected = featureToShow.FeatureDetails.PlaneConstraintUsedName;
                // The constraint check is restored only for a stored radius above 0; the -1 marker
                // and 0 both read as unconstrained.
                FitRadiusConstraintCheck = false;
                if (featureToShow.FeatureDetails.RadiusConstraintValue > 0)
                {
                    FitRadiusConstraintValue = featureToShow.FeatureDetails.RadiusConstraintValue;
                    FitRadiusConstraintCheck = true;
                }

                // PlaneConstraintAvailable is forced false, which collapses the plane row. The
                // constraint rows are then reopened only when the feature recorded a constraint
                // plane name.
                PlaneConstraintAvailable = false;
                if (!string.IsNullOrEmpty(CircleFitConsPlaneSelected))
                {
                    PlaneConstraintVisibility = Visibility.Visible;
                    ConstraintDetailsVisibility = Visibility.Visible;
                }
                else
                {
                    PlaneConstraintVisibility = Visibility.Collapsed;
                    ConstraintDetailsVisibility = Visibility.Collapsed;
                }

                //Space & Nominal Properties
                MeasuredNominalType = MeasureProUtilities.ToEnumString(featureToShow.FeatureDetails.FeatureNominalType);
                if (featureToShow.FeatureDetails.FeatureInSpaceOrientation == FeatureInSpaceOrientation.Internal)
                {
                    SpaceOrientationText = "Internal (Hole)";
                }
                else
                {
                    SpaceOrientationText = "External";
                }

                // Cleared here and again inside ShowFeatureExtractionResults.
                FeatureResults.Clear();
                ShowFeatureExtractionResults(featureToShow);

                // Assigned only after the results are shown, so during that call the previous
                // feature is still current.
                CurrentFeatureResultDisplayed = featureToShow;

                //Nominal Setting Visible
                NominalTypingVisibility = Visibility.Visible;

                //Datum
                MainWindowM.FeaturesModel.MakeDatumViewList();
                // IndexOf gives -1 when no entry equals the constructed DatumName, leaving nothing
                // selected. The index setter switches the caption to Set, which the OK assignment
                // at the end of this method overrides.
                if (featureToShow.FeatureDetails.DatumName.Length > 0)
                {
                    DatumNameSelectedIndex = DatumNameItemSource.IndexOf(new DatumName() { Type = Properties.Resources.DialogueAssigned, Name = featureToShow.FeatureDetails.DatumName });
                    DatumVisibility = Visibility.Visible;
                    DatumEnabled = false;
                }
                else
                {
                    DatumVisibility = Visibility.Collapsed;
                }

                //Diameter (nominal) Tolerance Setting
                if (featureToShow is ICircularObject)
                {
                    // Only circular features carry a diameter tolerance, and the row appears only
                    // for a value above 0. For a circular feature with 0, the visibility is not
                    // reset here and keeps its previous value.
                    DiameterTolerance = (featureToShow as ICircularObject).DiameterTolerance;
                    DiameterToleranceEnabled = false;
                    if (DiameterTolerance > 0)
                    {
                        DiameterToleranceVisibility = Visibility.Visible;
                    }
                }
                else
                {
                    DiameterToleranceVisibility = Visibility.Collapsed;
                }

                // The final caption is OK, regardless of the Set caption the datum and tolerance
                // setters may have applied above.
                FittingOkText = MeasurePro.Properties.Resources.OK;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        // Visible only when set Datum is clicked from tree.
        public void ShowTreeInfoWithDatum(APIFeatureBase featureToShow)
        {
            try
            {
                // Shows the feature as ShowTreeViewInfo does, hides the highlighting controls, and
                // opens the datum row for editing. A feature without a datum gets index 0, which
                // also switches the caption to Set. A feature that has one keeps the OK caption
                // until the user changes the selection.
                ShowTreeViewInfo(featureToShow, featureToShow.FeatureDetails.FeatureName);
                HighlightAllFittingPointsVisibility = Visibility.Collapsed;
                FittingPointCloudsListVisibility = Visibility.Collapsed;
                InvertFeatureNormalVisibility = Visibility.Collapsed;

                DatumVisibility = Visibility.Visible;
                if (featureToShow.FeatureDetails.DatumName.Length == 0)
                {
                    DatumNameSelectedIndex = 0;
                }
                DatumEnabled = true;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        // Visble only when Diameter Tolerance is clicked from tree.
        public void ShowTreeInfoWithDiameterTolerance(APIFeatureBase featureToShow)
        {
            try
            {
                // Opens the diameter tolerance row for editing. The caption stays OK until the
                // value is changed, because ShowTreeViewInfo restores OK after its own
                // DiameterTolerance assignment.
                ShowTreeViewInfo(featureToShow, featureToShow.FeatureDetails.FeatureName);
                HighlightAllFittingPointsVisibility = Visibility.Collapsed;
                FittingPointCloudsListVisibility = Visibility.Collapsed;
                InvertFeatureNormalVisibility = Visibility.Collapsed;

                DiameterToleranceVisibility = Visibility.Visible;
                DiameterToleranceEnabled = true;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Prepares fit mode for a chosen type. It resets the constraint, datum and tolerance rows,
        /// classifies the selected points as nominal or measured, and fills the device position
        /// from the active device position.
        /// </summary>
        public void ShowTreeViewInfoBeforeFit(FeatureType featureToShow, string name)
        {
            LogError.logger.Debug($"Feature to show is:{name}");

            try
            {
                // Used for one object view results using grid view
                FitFuncEnabled = true;
                // The edge index is set before the type, so the name chosen by the edge handler is
                // overwritten by the type handler's default name.
                EdgeTypeSelectedIndex = (int)EdgeFeatureType.OuterEdge;
                FeatureWindow.SetFeatureAsGridUserControl();
                FeatureTypeSelected = (int)featureToShow;

                HighlightWidthVisibility = Visibility.Collapsed;
                ToleranceAndAcceptanceAngleOptionsVisibility = Visibility.Collapsed;
                // This is the only place the edge type list is filled.
                PopulateEdgeFeatureType();

                PopulateFeaturesList();
                PopulateFittingType();
                // Runs after FitFuncEnabled is true, so the offset boxes are filled from the
                // current selection.
                UpdateOffsetValue();
                FeatureResults.Clear();

                //Constraint Plane
                FitRadiusConstrainLabel = Properties.Resources.FeaturePropRadiusConstraint;
                FitRadiusConstraintCheck = false;
                // Zero is ignored by the setter, so the previous radius value stays in the box
                // while the check is cleared.
                FitRadiusConstraintValue = 0;

                BeforeFitOptionsVisibility = Visibility.Visible;
                // Checking the tracker offset shows the SMR and offset value rows.
                TrackerOffsetChecked = true;

                DatumEnabled = false;
                DatumVisibility = Visibility.Collapsed;

                DiameterToleranceEnabled = false;
                DiameterToleranceVisibility = Visibility.Collapsed;

                NominalTypingVisibility = Visibility.Collapsed;
                UseNominalPointsVisibility = Visibility.Collapsed;
                fitWithPointsAndNomMeaMixed = false;

                if ((SelectedPointsDetails.selectedPoints != null) && (SelectedPointsDetails.selectedPoints.Count > 0))
                {
                    int NominalPointsCount = 0;
                    int MeasuredPointsCount = 0;
                    // The scan stops as soon as one point of each kind has been seen. For [N, N,
                    // M, …] it stops after the third entry with counts 2 and 1. Entries of any
                    // other nominal type are skipped.
                    for (int i = 0; ((MeasuredPointsCount == 0) || (NominalPointsCount == 0)) && (i < SelectedPointsDetails.selectedPoints.Count); i++)
                    {
                        if (SelectedPointsDetails.nominalTypes[i] == FeatureNominalType.Nominal)
                        {
                            NominalPointsCount++;
                        }
                        else if (SelectedPointsDetails.nominalTypes[i] == FeatureNominalType.Measured)
                        {
                            MeasuredPointsCount++;
                        }
                    }

                    UseNominalPointsVisibility = Visibility.Collapsed;
                    UseOnlyNominalPoints = false;
                    fitWithPointsAndNomMeaMixed = false;
                    // A mixed selection exposes the choice and sets the flag FitCommand prunes on.
                    // An all-nominal selection fits as nominal. An all-measured selection leaves
                    // UseOnlyNominalPoints false.
                    if ((MeasuredPointsCount > 0) && (NominalPointsCount > 0))
                    {
                        UseNominalPointsVisibility = Visibility.Visible;
                        fitWithPointsAndNomMeaMixed = true;
                    }
                    else if (NominalPointsCount > 0)
                    {
                        UseOnlyNominalPoints = true;
                    }
                }

                // Without an active device position the text box keeps its previous value and a
                // warning is logged.
                if (MainWindowM.TreeModel.GetActiveDevicePosition() != null)
                {
                    DevicePositionNameTextBox = MainWindowM.TreeModel.GetActiveDevicePosition().DisplayName;
                }
                else
                {
                    LogError.logger.Warn("Feature Device Position is Null or Empty!");
                }

            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

        }

        /// <summary>
        /// Called by the FeatureTypeSelected and FeaturePropertiesSelected setters. It clears
        /// results, restores the cursor, re-initialises the grid control, records the type to pick,
        /// and applies per-type defaults. Every listed type gets outlier rejection 5 and BestFit;
        /// circle, slot and rectangle also reload the constraint plane list.
        /// </summary>
        public void UpdateFeaturesOptionsBasedOnSelection(ref FeatureType value)
        {
            try
            {
                if (MouseOverriden)
                {
                    MainWindowM.SetCursorShape(WindowCursors.Default);
                    MouseOverriden = false;
                }

                FeatureResults.Clear();
                FeatureWindow.SetFeatureAsGridUserControl();
                // Initialize receives the type by reference, so FeatureTypeToBePickedStatic stores
                // whatever value Initialize leaves. The caller's backing field already holds the
                // original value.
                FeatureWindow.GetFeaturesUserControl().Initialize(ref value);

                // setting the feature type to pick
                FeatureTypeToBePickedStatic = value;
                FittingDetailsVisibilty = Visibility.Visible;
                NominalTypingVisibility = Visibility.Collapsed;

                // Skipped unless MainWindow.MeasureProLoaded is true; UpdateOffsetValue also does
                // nothing outside fit mode.
                if (MainWindow.MeasureProLoaded)
                    UpdateOffsetValue();

                // A mixed selection shows the nominal-points choice again, except for Point, which
                // hides it below.
                if (fitWithPointsAndNomMeaMixed)
                {
                    UseNominalPointsVisibility = Visibility.Visible;
                }

                switch (value)
                {
                    // Point fits hide the fitting details and switch the cursor to a pen.
                    // MouseOverriden lets the next fit, cancel or type change restore the cursor.
                    case FeatureType.Point:
                        FeatureName = MeasurePro.Properties.Resources.Point;
                        FittingOutlierRejection = 5.0;
                        FittingType = (int)API.Globals.FittingType.BestFit;
                        FittingDetailsVisibilty = Visibility.Collapsed;
                        TrackerOffsetChecked = true;
                        MainWindowM.SetCursorShape(WindowCursors.Pen);
                        MouseOverriden = true;
                        UseNominalPointsVisibility = Visibility.Collapsed;
                        break;

                    case FeatureType.Plane:
                        FeatureName = MeasurePro.Properties.Resources.Plane;  //default name for plane
                        FittingOutlierRejection = 5.0;
                        FittingType = (int)API.Globals.FittingType.BestFit;
                        TrackerOffsetChecked = true;
                        break;

                    case FeatureType.Circle:
                        FeatureName = MeasurePro.Properties.Resources.Circle;
                        FittingOutlierRejection = 5.0;
                        FittingType = (int)API.Globals.FittingType.BestFit;
                        // The list is rebuilt from scratch: the None resource entry first, then
                        // every plane name from FeaturesModel. Constraints are offered only when
                        // at least one plane exists. With planes P1 and P2, for example, the list
                        // is [None, P1, P2] and PlaneConstraintAvailable becomes true.
                        PlaneItemCons.Clear();
                        FitRadiusConstrainLabel = Properties.Resources.FeaturePropRadiusConstraint;
                        var PlaneListCircle = MainWindowM.FeaturesModel.GetFeaturesName(FeatureType.Plane);
                        PlaneItemCons.Add(Properties.Resources.None);
                        if (PlaneListCircle.Count > 0)
                        {
                            PlaneListCircle.ForEach(x => { PlaneItemCons.Add(x); });
                            PlaneConstraintAvailable = true;
                        }
                        else
                        {
                            PlaneConstraintAvailable = false;
                        }
                        TrackerOffsetChecked = true;
                        break;

                    case FeatureType.Sphere:
                        FeatureName = MeasurePro.Properties.Resources.Sphere;
                        FittingOutlierRejection = 5.0;
                        FittingType = (int)API.Globals.FittingType.BestFit;
                        TrackerOffsetChecked = true;
                        break;

                    case FeatureType.Line:
                        FeatureName = MeasurePro.Properties.Resources.Line;
                        FittingOutlierRejection = 5.0;
                        FittingType = (int)API.Globals.FittingType.BestFit;
                        TrackerOffsetChecked = true;
                        break;

                    case FeatureType.Cone:
                        FeatureName = MeasurePro.Properties.Resources.Cone;
                        FittingOutlierRejection = 5.0;
                        FittingType = (int)API.Globals.FittingType.BestFit;
                        TrackerOffsetChecked = true;
                        break;

                    case FeatureType.Cylinder:
                        FeatureName = MeasurePro.Properties.Resources.Cylinder;
                        FittingOutlierRejection = 5.0;
                        FittingType = (int)API.Globals.FittingType.BestFit;
                        TrackerOffsetChecked = true;
                        break;

                    case FeatureType.Slot:
                        FeatureName = MeasurePro.Properties.Resources.Slot;
                        FittingOutlierRejection = 5.0;
                        FittingType = (int)API.Globals.FittingType.BestFit;
                        PlaneItemCons.Clear();
                        var PlaneListSlot = MainWindowM.FeaturesModel.GetFeaturesName(FeatureType.Plane);
                        PlaneItemCons.Add(Properties.Resources.None);
                        if (PlaneListSlot.Count > 0)
                        {
                            PlaneListSlot.ForEach(x => { PlaneItemCons.Add(x); });
                            PlaneConstraintAvailable = true;
                        }
                        else
                        {
                            PlaneConstraintAvailable = false;
                        }
                        TrackerOffsetChecked = true;
                        break;

                    // Edge sets only the general defaults; the subtype options come from
                    // EdgeTypeSelectedIndex.
                    case FeatureType.Edge:
                        FeatureName = MeasurePro.Properties.Resources.Edge;
                        FittingOutlierRejection = 5.0;
                        FittingType = (int)API.Globals.FittingType.BestFit;
                        TrackerOffsetChecked = true;
                        break;

                    // Same constraint plane list rebuild as circle and slot.
                    case FeatureType.Rectangle:
                        FeatureName = MeasurePro.Properties.Resources.Rectangle;
                        FittingOutlierRejection = 5.0;
                        FittingType = (int)API.Globals.FittingType.BestFit;
                        TrackerOffsetChecked = true;
                        PlaneItemCons.Clear();
                        var PlaneListRectangle = MainWindowM.FeaturesModel.GetFeaturesName(FeatureType.Plane);
                        PlaneItemCons.Add(Properties.Resources.None);
                        if (PlaneListRectangle.Count > 0)
                        {
                            PlaneListRectangle.ForEach(x => { PlaneItemCons.Add(x); });
                            PlaneConstraintAvailable = true;
                        }
                        else
                        {
                            PlaneConstraintAvailable = false;
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// This is particular for edge
        /// </summary>
        public void UpdateEdgeFeaturesOptionsBasedOnSelection()
        {
            try
            {
                // Runs whenever EdgeTypeSelectedIndex is set. All edge option rows are collapsed
                // first, then reopened for the subtype: the highlight width for straight edges, or
                // the tolerance, acceptance angle and both reference pickers for curved edges.
                EdgeFeatureType value = (EdgeFeatureType)_EdgeTypeSelectedIndex;
                HighlightWidthVisibility = Visibility.Collapsed;
                ToleranceAndAcceptanceAngleOptionsVisibility = Visibility.Collapsed;
                SelectReferenceFeature1Visibility = Visibility.Collapsed;
                SelectReferenceFeature2Visibility = Visibility.Collapsed;

                if ((value == EdgeFeatureType.OuterEdge) || (value == EdgeFeatureType.InnerEdge))
                {
                    HighlightWidthVisibility = Visibility.Visible;
                }
                else if (value == EdgeFeatureType.CurvedOuterEdge || value == EdgeFeatureType.CurvedInnerEdge)
                {
                    ToleranceAndAcceptanceAngleOptionsVisibility = Visibility.Visible;
                    SelectReferenceFeature1Visibility = Visibility.Visible;
                    SelectReferenceFeature2Visibility = Visibility.Visible;
                }

                // The switch then sets the name and numeric defaults per subtype. The None subtype
                // matches no case and keeps the current values.
                switch (value)
                {
                    case EdgeFeatureType.InnerEdge:
                        FeatureName = MeasurePro.Properties.Resources.InnerEdge;
                        FittingOutlierRejection = 5.0;
                        ProjectFeatureHighlightThreshold = 0.5;
                        FittingType = (int)API.Globals.FittingType.BestFit;
                        break;

                    // Outer edges set the highlight threshold to 0.5 and make the width row
                    // visible again.
                    case EdgeFeatureType.OuterEdge:
                        FeatureName = MeasurePro.Properties.Resources.OuterEdge;
                        FittingOutlierRejection = 5.0;
                        ProjectFeatureHighlightThreshold = 0.5;
                        HighlightWidthVisibility = Visibility.Visible;
                        FittingType = (int)API.Globals.FittingType.BestFit;
                        break;

                    // Curved outer edges default to tolerance 0.5, acceptance angle 15 and outlier
                    // rejection 0, install the Point-only filters used by the reference pickers,
                    // and refill the first picker with every Point feature. The second picker
                    // stays disabled and empty until a first reference is chosen.
                    case EdgeFeatureType.CurvedOuterEdge:
                        ToleranceValue = 0.5;
                        AcceptanceAngleValue = 15;
                        FeatureName = MeasurePro.Properties.Resources.CurvedOuterEdge;
                        FittingOutlierRejection = 0.0;
                        FittingType = (int)API.Globals.FittingType.BestFit;
                        SelectReferenceFeature1Visibility = Visibility.Visible;
                        SelectReferenceFeature2Visibility = Visibility.Visible;
                        // The first reference is any non-null Point feature. The second is a Point
                        // feature whose name differs from the first one's.
                        FilterFirstReferenceFeature = f => f != null && f.FeatureDetails.Featuretype == FeatureType.Point;
                        FilterSecondReferenceFeatureGivenFirst =
                            (first, second) => first != null && second != null && first.FeatureDetails.FeatureName != second.FeatureDetails.FeatureName && second.FeatureDetails.Featuretype == FeatureType.Point;
                        ReferenceFeature1List.Clear();
                        ReferenceFeature2List.Clear();

                        try
                        {
                            MainWindowM.FeaturesModel.GetAllFeature().ForEach(x =>
                            {
                                if (x.FeatureDetails.Featuretype == FeatureType.Point)
                                    ReferenceFeature1List.Add(x.FeatureDetails.FeatureName);
                            }
                            );
                        }
                        catch (Exception e)
                        {
                            LogError.logger.Debug($"UpdateFeaturesOptionsBasedOnSelection: Feature type selected:{value}Exception when GetFeaturesName was called" +
                                $"{e.Message} Stack Trace: {e.StackTrace}");
                            // A failure while listing features returns early and leaves the
                            // pickers' enabled flags as they were.
                            return;
                        }
                        ReferenceFeature1Enabled = true;
                        ReferenceFeature2Enabled = false;
                        break;
                    // Curved inner edges get the same defaults, filters and picker refill as
                    // curved outer edges.
                    case EdgeFeatureType.CurvedInnerEdge:
                        ToleranceValue = 0.5;
                        AcceptanceAngleValue = 15;
                        FeatureName = MeasurePro.Properties.Resources.CurvedInnerEdge;
                        FittingOutlierRejection = 0.0;
                        FittingType = (int)API.Globals.FittingType.BestFit;
                        SelectReferenceFeature1Visibility = Visibility.Visible;
                        SelectReferenceFeature2Visibility = Visibility.Visible;
                        FilterFirstReferenceFeature = f => f != null && f.FeatureDetails.Featuretype == FeatureType.Point;
                        FilterSecondReferenceFeatureGivenFirst =
                            (first, second) => first != null && second != null && first.FeatureDetails.FeatureName != second.FeatureDetails.FeatureName && second.FeatureDetails.Featuretype == FeatureType.Point;
                        ReferenceFeature1List.Clear();
                        ReferenceFeature2List.Clear();

                        try
                        {
                            MainWindowM.FeaturesModel.GetAllFeature().ForEach(x =>
                            {
                                if (x.FeatureDetails.Featuretype == FeatureType.Point)
                                    ReferenceFeature1List.Add(x.FeatureDetails.FeatureName);
                            }
                            );
                        }
                        catch (Exception e)
                        {
                            LogError.logger.Debug($"UpdateFeaturesOptionsBasedOnSelection: Feature type selected:{value}Exception when GetFeaturesName was called" +
                                $"{e.Message} Stack Trace: {e.StackTrace}");
                            return;
                        }
                        ReferenceFeature1Enabled = true;
                        ReferenceFeature2Enabled = false;
                        break;
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Delegates to FeaturesModel, with no local state change and no exception handling of its
        /// own; the planar variant below behaves the same way.
        /// </summary>
        public void ReverseRadialOffsetCommandFunc()
        {
            MainWindowM.FeaturesModel.ReverseRadialOffset();
        }

        public void ReversePlanarOffsetCommandFunc()
        {
            MainWindowM.FeaturesModel.ReversePlanarOffset();
        }

        /// <summary>
        /// Delegates to FeaturesModel and logs any exception.
        /// </summary>
        public void InvertNormalCommandFunc()
        {
            try
            {
                MainWindowM.FeaturesModel.InvertNormal();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Without pcPoints it acts on the whole of CurrentFeatureResultDisplayed. Showing makes
        /// the feature's fitting clouds visible and highlights them; hiding looks up each cloud
        /// name as a PointFeature and unhighlights those. With pcPoints it highlights or
        /// unhighlights that cloud's listed indices. Showing also makes the cloud visible, while
        /// hiding leaves the cloud's visibility unchanged.
        /// </summary>
        public void HighlightFittingPoints(bool showOrHide, FeatureFittingPointCloud pcPoints = null)
        {
            try
            {
                #region MANAGE_SELECTION
                if (pcPoints == null)
                {
                    if (CurrentFeatureResultDisplayed == null)
                    {
                        return;
                    }

                    if (showOrHide)
                    {
                        MainWindowM.TreeModel.ShowOrHideFeatures(showOrHide, CurrentFeatureResultDisplayed.PointsUsedForFittingFiltered.Keys.ToList());
                        VisualizeSelection.HighlightPointFeatures(CurrentFeatureResultDisplayed.PointsUsedForFittingFiltered.Keys.ToList());
                    }
                    else
                    {
                        List<PointFeature> allFitPoints = new List<PointFeature>();
                        foreach (string pcName in CurrentFeatureResultDisplayed.PointsUsedForFittingFiltered.Keys)
                        {
                            allFitPoints.Add(MainWindowM.TreeModel.GetPointFeature(pcName));
                        }

                        VisualizeSelection.UnhighlightPointFeatures(allFitPoints);
                    }
                }
                else
                {
                    if (pcPoints.Display)
                    {
                        MainWindowM.TreeModel.ShowOrHidePointClouds(true, new List<string>() { pcPoints.PointCloudName });
                        VisualizeSelection.HighlightPointsFromPC(pcPoints.PointCloudName, pcPoints.PointIndices, true);
                    }
                    else
                    {
                        VisualizeSelection.HighlightPointsFromPC(pcPoints.PointCloudName, pcPoints.PointIndices, false);
                    }
                }
                #endregion
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Show feature properties
        /// </summary>
        /// <param name="featureToShow"></param>
        /// <param name="name"></param>
        public void ShowFeaturePropertiesInfo(APIFeatureBase featureToShow, string name)
        {
            // Opens a properties session: stores the feature as FeaturePropertiesBeingDisplayed,
            // loads the panel values, then lets the user control arrange itself for the nominal
            // type and feature type. Null input logs a warning and leaves the previous session
            // untouched.
            try
            {
                if (featureToShow == null)
                {
                    LogError.logger.Warn($"Feature to show is null. Returning");
                    return;
                }

                LogError.logger.Debug($"Feature to show is:{name}");

                try
                {

                    FeaturePropertiesBeingDisplayed = featureToShow;
                    FeaturePropertiesMainUserControl ctrl = FeaturePropertiesWindow.GetFeaturePropertiesUserControl();

                    // Panel values are loaded before the control is initialised for the feature's
                    // nominal type and name.
                    InitializeFeaturePropertiesUIElements();
                    ctrl.InitializeFeatureProperties(featureToShow.FeatureDetails.FeatureNominalType, name);
                    ctrl.ShowOrHideOptionToDisplayFeatureNomals(featureToShow.FeatureDetails.Featuretype);
                }
                catch (Exception e)
                {
                    LogError.logger.Error("Exception Message: " + e.Message);
                    LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Writes the panel back into the edited feature. Nominal features take the extraction,
        /// tolerance and search settings; measured features take normal inversion and any changed
        /// offsets; planes take a parsed sampling spacing. The tree model is then told about the
        /// update, the panel is hidden, and the session ends by nulling the feature.
        /// </summary>
        public void FeaturePropertiesOkCommandFunc()
        {
            try
            {
                if (FeaturePropertiesBeingDisplayed.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal)
                {
                    FeaturePropertiesBeingDisplayed.FeatureProperties.AutoFeatureExtractPointCloudSelectionConstraint = AutoExtractSelectionConstraintText;

                    FeaturePropertiesBeingDisplayed.FeatureProperties.AutoFeatureExtractPCSelectionType = (AutoFeatureExtractPCSelectionType)AutoExtractPointCloudSelectionTypeIndex;
                    FeaturePropertiesBeingDisplayed.FeatureProperties.GDTToleranceLength = LengthToleranceText;
                    FeaturePropertiesBeingDisplayed.FeatureProperties.GDTToleranceAngle = AngleToleranceText;
                    FeaturePropertiesBeingDisplayed.FeatureProperties.AutoFeatureExtractPCSelectedNames = AvailablePointCloudNamesSelectedValue;

                    FeaturePropertiesBeingDisplayed.FeatureProperties.AutoFeatureExtractFittingType = (FittingType)AutoFeaExtFitTypeIndex;


                    FeaturePropertiesBeingDisplayed.FeatureProperties.OuterFittingSelection = MaxSearchRadius;
                    FeaturePropertiesBeingDisplayed.FeatureProperties.InnerFittingSelection = MinSearchRadius;
                    FeaturePropertiesBeingDisplayed.FeatureProperties.DepthSearchRadius = DepthSearchRadius;
                    FeaturePropertiesBeingDisplayed.FeatureProperties.DepthOffset = DepthOffset;
                    FeaturePropertiesBeingDisplayed.FeatureProperties.ExtractLocalPlane = ExtractLocalPlane;
                    FeaturePropertiesBeingDisplayed.FeatureProperties.LocalPlanePCSelectionType = (AutoFeatureExtractPCSelectionType)LocalPlanePointCloudSelectionTypeIndex;
                    FeaturePropertiesBeingDisplayed.FeatureProperties.LocalPlanePCSelectedNames = LocalPlanePointCloudNamesSelectedValue;

                    FeaturePropertiesBeingDisplayed.FeatureProperties.EdgeSearchDistance = EdgeSearchDistance;
                    FeaturePropertiesBeingDisplayed.FeatureProperties.OutlierRejection = OutlierRejection;
                }
                else if (FeaturePropertiesBeingDisplayed.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                {
                    FeaturePropertiesBeingDisplayed.FeatureProperties.NormalsInverted = InvertNormals;

                    FeatureOffsetUpdate();
                }

                if (FeaturePropertiesBeingDisplayed.FeatureDetails.Featuretype == FeatureType.Plane)
                {
                    double Spacing;
                    // A spacing that does not parse leaves the stored spacing unchanged.
                    if (double.TryParse(PlaneSamplingSpacing, out Spacing))
                    {
                        FeaturePropertiesBeingDisplayed.FeatureProperties.SamplingSpacing = Spacing;
                    }
                }


                MainWindowM.TreeModel.UpdateFeatureProperties(FeaturePropertiesBeingDisplayed);
                MeasureProUtilities.InvokeUIAction(() => { MainWindowM.MainWin.FeaturePropertiesContent.Hide(); }, true, System.Windows.Threading.DispatcherPriority.Normal);
                // After this, StartPlanePointcloudSearch and StartFeaturePointcloudSearch return
                // MP_TASK_FAILED, because their null access is caught, until another feature is
                // opened.
                FeaturePropertiesBeingDisplayed = null;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// For each offset whose typed value differs from the stored one, the stored amount is
        /// applied once with its direction flag negated, then the new amount once with the stored
        /// direction. For example, stored radial 2.0 and typed 3.0 give ApplyRadialOffset(2.0,
        /// !dir, false) then ApplyRadialOffset(3.0, dir, true). Unchanged offsets are skipped, and
        /// the feature is redrawn in every case.
        /// </summary>
        private void FeatureOffsetUpdate()
        {
            try
            {
                //Update specified offset
                if (FeaturePropertiesBeingDisplayed.FeatureProperties.Offsets.RadialOffset != UpdateFeatureRadialOffsetText)
                {
                    FeaturePropertiesBeingDisplayed.ApplyRadialOffset(FeaturePropertiesBeingDisplayed.FeatureProperties.Offsets.RadialOffset,
                                                                     !FeaturePropertiesBeingDisplayed.FeatureProperties.Offsets.RadialDirection, false);
                    FeaturePropertiesBeingDisplayed.ApplyRadialOffset(UpdateFeatureRadialOffsetText,
                                                                     FeaturePropertiesBeingDisplayed.FeatureProperties.Offsets.RadialDirection, true);
                }

                if (FeaturePropertiesBeingDisplayed.FeatureProperties.Offsets.PlanarOffset != UpdateFeaturePlanarOffsetText)
                {
                    FeaturePropertiesBeingDisplayed.ApplyPlanarOffset(FeaturePropertiesBeingDisplayed.FeatureProperties.Offsets.PlanarOffset,
                                                                      !FeaturePropertiesBeingDisplayed.FeatureProperties.Offsets.PlanarDirection, false);
                    FeaturePropertiesBeingDisplayed.ApplyPlanarOffset(UpdateFeaturePlanarOffsetText,
                                                                      FeaturePropertiesBeingDisplayed.FeatureProperties.Offsets.PlanarDirection, true);
                }

                MainWindowM.TreeModel.MoveFeatureVisually(FeaturePropertiesBeingDisplayed);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

        }

        /// <summary>
        /// Hides the panel and resets FeaturesModel. No panel value is written back, and
        /// FeaturePropertiesBeingDisplayed still refers to the feature.
        /// </summary>
        public void FeaturePropertiesCancelCommandFunc()
        {
            try
            {
                MeasureProUtilities.InvokeUIAction(() => { MainWindowM.MainWin.FeaturePropertiesContent.Hide(); }, true, System.Windows.Threading.DispatcherPriority.Normal);
                MainWindowM.FeaturesModel.Reset();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Find Plane with user provided pointcloud
        /// </summary>
        /// <param name="featureBase"></param>
        /// <returns></returns>
        public MPError.ErrorCode FindPlanePointcloud(APIFeatureBase featureBase)
        {
            // Finds constraint-plane points for a circle, slot or rectangle. It builds a copy of
            // the feature and a plane through its center along its normal, applies the panel's
            // search radii, sets GivePlanePoints, and calls FitConstrainedPlane. The plane's
            // fitting points are then highlighted cloud by cloud, and any other type returns
            // MP_TASK_FAILED.
            LogError.logger.Warn($"Fit Entered: FeatureType: {FeatureTypeSelected} FeatureName: {FeatureName}");

            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                switch (featureBase.FeatureDetails.Featuretype)
                {
                    case FeatureType.Circle:
                        {
                            var CircleDetails = new FeatureDetails("Circle", FeatureType.Circle, featureBase.FeatureProperties.AutoFeatureExtractFittingType, FittingOutlierRejection, 0.0, string.Empty);

                            var circle = new Circle3d(CircleDetails, featureBase.GetCenter(), featureBase.GetNormal(), featureBase.GetRadius());
                            circle.MaxAllowableAngle = MaxAllowableAngleTextBox;

                            var Plane = new Plane3d(featureBase.GetCenter(), featureBase.Normal);

                            circle.FeatureProperties = featureBase.FeatureProperties;
                            // The panel's search radii replace the values in the properties before
                            // the search, so the search uses what is currently typed.
                            circle.FeatureProperties.OuterFittingSelection = MaxSearchRadius;
                            circle.FeatureProperties.InnerFittingSelection = MinSearchRadius;
                            circle.FeatureProperties.DepthSearchRadius = DepthSearchRadius;
                            circle.FeatureProperties.UseFilters = true; //filtering should be performed for already selected fitting points
                            circle.FeatureProperties.GivePlanePoints = true;
                            if (Plane != null)
                            {
                                circle.FeatureDetails.PlaneConstraintUsedName = Plane.FeatureDetails.FeatureName;
                            }

                            try
                            {
                                // ret keeps the fit's result even if highlighting fails
                                // afterwards. With no fitting points, Keys.First() throws, the
                                // inner catch logs it, and the method still returns the
                                // FitConstrainedPlane code.
                                ret = MainWindowM.FeaturesModel.FitConstrainedPlane(Plane, circle);
                                List<FeatureFittingPointCloud> fittingPointCloudNames = new List<FeatureFittingPointCloud>();
                                if (MainWindowM.TreeModel.GetPointCloud(Plane.PointsUsedForFittingFiltered.Keys.First()) != null)
                                {
                                    foreach (var PCItems in Plane.PointsUsedForFittingFiltered)
                                    {
                                        HighlightFittingPoints(true, new FeatureFittingPointCloud(PCItems.Key, PCItems.Value.ToArray(), true));
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                LogError.logger.Error("Exception Message: " + e.Message);
                                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                                LogError.logger.Error($"Exception Input Details: Circle Fitting without Constraint:  FeatureName: {FeatureName}");
                            }

                            break;
                        }

                    case FeatureType.Slot:
                        {
                            // Same steps as the circle case, applied to a slot copy.
                            var SlotDetails = new FeatureDetails("Slot", FeatureType.Slot, featureBase.FeatureProperties.AutoFeatureExtractFittingType, FittingOutlierRejection, 0.0, string.Empty);

                            var LocalFeature = (SlotFeature)featureBase;
                            var SlotFeature = new SlotFeature(SlotDetails, LocalFeature.Center, LocalFeature.Axis, LocalFeature.Normal, LocalFeature.Length, LocalFeature.Width);
                            var Plane = new Plane3d(featureBase.GetCenter(), featureBase.Normal);

                            SlotFeature.FeatureProperties = featureBase.FeatureProperties;
                            SlotFeature.FeatureProperties.OuterFittingSelection = MaxSearchRadius;
                            SlotFeature.FeatureProperties.InnerFittingSelection = MinSearchRadius;
                            SlotFeature.FeatureProperties.DepthSearchRadius = DepthSearchRadius;

                            SlotFeature.FeatureProperties.UseFilters = true; //filtering should be performed for already selected fitting points
                            SlotFeature.FeatureProperties.GivePlanePoints = true;
                            if (Plane != null)
                            {
                                SlotFeature.FeatureDetails.PlaneConstraintUsedName = Plane.FeatureDetails.FeatureName;
                            }


                            try
                            {
                                ret = MainWindowM.FeaturesModel.FitConstrainedPlane(Plane, SlotFeature);
                                List<FeatureFittingPointCloud> fittingPointCloudNames = new List<FeatureFittingPointCloud>();
                                if (MainWindowM.TreeModel.GetPointCloud(Plane.PointsUsedForFittingFiltered.Keys.First()) != null)
                                {
                                    foreach (var PCItems in Plane.PointsUsedForFittingFiltered)
                                    {
                                        HighlightFittingPoints(true, new FeatureFittingPointCloud(PCItems.Key, PCItems.Value.ToArray(), true));
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                LogError.logger.Error("Exception Message: " + e.Message);
                                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                                LogError.logger.Error($"Exception Input Details: Circle Fitting without Constraint:  FeatureName: {FeatureName}");
                            }
                            break;
                        }

                    case FeatureType.Rectangle:
                        {
                            // Same steps as the circle case, applied to a rectangle copy whose
                            // geometry is set through UpdateFeature.
                            var RectangleDetails = new FeatureDetails("Rectangle", FeatureType.Rectangle, featureBase.FeatureProperties.AutoFeatureExtractFittingType, FittingOutlierRejection, 0.0, string.Empty);

                            var LocalFeature = (PolygonFeature)featureBase;
                            var Rectangle = new PolygonFeature(RectangleDetails);
                            Rectangle.UpdateFeature(LocalFeature.Vertices, LocalFeature.Center, LocalFeature.Normal, LocalFeature.Axis, LocalFeature.Length, LocalFeature.Width);
                            var Plane = new Plane3d(featureBase.GetCenter(), featureBase.Normal);

                            Rectangle.FeatureProperties = featureBase.FeatureProperties;
                            Rectangle.FeatureProperties.OuterFittingSelection = MaxSearchRadius;
                            Rectangle.FeatureProperties.InnerFittingSelection = MinSearchRadius;
                            Rectangle.FeatureProperties.DepthSearchRadius = DepthSearchRadius;
                            Rectangle.FeatureProperties.UseFilters = true; //filtering should be performed for already selected fitting points
                            Rectangle.FeatureProperties.GivePlanePoints = true;
                            if (Plane != null)
                            {
                                Rectangle.FeatureDetails.PlaneConstraintUsedName = Plane.FeatureDetails.FeatureName;
                            }


                            try
                            {
                                ret = MainWindowM.FeaturesModel.FitConstrainedPlane(Plane, Rectangle);
                                List<FeatureFittingPointCloud> fittingPointCloudNames = new List<FeatureFittingPointCloud>();
                                if (MainWindowM.TreeModel.GetPointCloud(Plane.PointsUsedForFittingFiltered.Keys.First()) != null)
                                {
                                    foreach (var PCItems in Plane.PointsUsedForFittingFiltered)
                                    {
                                        HighlightFittingPoints(true, new FeatureFittingPointCloud(PCItems.Key, PCItems.Value.ToArray(), true));
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                LogError.logger.Error("Exception Message: " + e.Message);
                                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                                LogError.logger.Error($"Exception Input Details: Circle Fitting without Constraint:  FeatureName: {FeatureName}");
                            }
                            break;
                        }
                }
            }
            catch (FormatException e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return ret;
        }

        /// <summary>
        /// Update the feature point cloud when clicking apply
        /// </summary>
        /// <param name="featureBase"></param>
        /// <returns></returns>
        public MPError.ErrorCode FindFeaturePointcloud(APIFeatureBase featureBase)
        {
            // Finds the points of the feature itself. Circle, slot and rectangle still go through
            // FitConstrainedPlane, but with GivePlanePoints false. Sphere, cylinder and cone use
            // GetValidPointsForFeature and highlight the feature's own points, and a plane refits
            // through FitPlane. Line, Point and Edge return MP_TASK_FAILED.
            LogError.logger.Warn($"Fit Entered: FeatureType: {FeatureTypeSelected} FeatureName: {FeatureName}");

            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                switch (featureBase.FeatureDetails.Featuretype)
                {
                    case FeatureType.Circle:
                        {
                            var CircleDetails = new FeatureDetails("Circle", FeatureType.Circle, featureBase.FeatureProperties.AutoFeatureExtractFittingType, FittingOutlierRejection, 0.0, string.Empty);

                            var circle = new Circle3d(CircleDetails, featureBase.GetCenter(), featureBase.GetNormal(), featureBase.GetRadius());
                            circle.MaxAllowableAngle = MaxAllowableAngleTextBox;

                            var Plane = new Plane3d(featureBase.GetCenter(), featureBase.Normal);

                            circle.FeatureProperties = featureBase.FeatureProperties;
                            circle.FeatureProperties.OuterFittingSelection = MaxSearchRadius;
                            circle.FeatureProperties.InnerFittingSelection = MinSearchRadius;
                            circle.FeatureProperties.DepthSearchRadius = DepthSearchRadius;

                            circle.FeatureProperties.UseFilters = true; //filtering should be performed for already selected fitting points
                            circle.FeatureProperties.GivePlanePoints = false; //not needed to specify any point for plane
                            if (Plane != null)
                            {
                                circle.FeatureDetails.PlaneConstraintUsedName = Plane.FeatureDetails.FeatureName;
                            }

                            try
                            {
                                // Highlighting reads the constraint plane's fitting points, not
                                // the circle's.
                                ret = MainWindowM.FeaturesModel.FitConstrainedPlane(Plane, circle);
                                List<FeatureFittingPointCloud> fittingPointCloudNames = new List<FeatureFittingPointCloud>();
                                if (MainWindowM.TreeModel.GetPointCloud(Plane.PointsUsedForFittingFiltered.Keys.First()) != null)
                                {
                                    foreach (var PCItems in Plane.PointsUsedForFittingFiltered)
                                    {
                                        HighlightFittingPoints(true, new FeatureFittingPointCloud(PCItems.Key, PCItems.Value.ToArray(), true));
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                LogError.logger.Error("Exception Message: " + e.Message);
                                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                                LogError.logger.Error($"Exception Input Details: Circle Fitting without Constraint:  FeatureName: {FeatureName}");
                            }

                            break;
                        }

                    case FeatureType.Sphere:
                        {
                            var SphereDetails = new FeatureDetails("Sphere", FeatureType.Sphere, featureBase.FeatureProperties.AutoFeatureExtractFittingType, FittingOutlierRejection, 0.0, string.Empty);
                            var LocalFeature = (Sphere)featureBase;
                            var Sphere = new Sphere(LocalFeature.Center, LocalFeature.Radius, SphereDetails);

                            Sphere.FeatureProperties = LocalFeature.FeatureProperties;
                            Sphere.FeatureProperties.UseFilters = true; //filtering should be performed for already selected fitting points
                            Sphere.FeatureProperties.GivePlanePoints = false; //not needed to specify any point for plane

                            try
                            {
                                // The panel's search radii are not applied for spheres, cylinders
                                // and cones; those use the stored properties as they are.
                                ret = MainWindowM.FeaturesModel.GetValidPointsForFeature(Sphere);

                                List<FeatureFittingPointCloud> fittingPointCloudNames = new List<FeatureFittingPointCloud>();
                                if (MainWindowM.TreeModel.GetPointCloud(Sphere.PointsUsedForFittingFiltered.Keys.First()) != null)
                                {
                                    foreach (var PCItems in Sphere.PointsUsedForFittingFiltered)
                                    {
                                        HighlightFittingPoints(true, new FeatureFittingPointCloud(PCItems.Key, PCItems.Value.ToArray(), true));
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                LogError.logger.Error("Exception Message: " + e.Message);
                                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                                LogError.logger.Error($"Exception Input Details: Sphere Fitting: FeatureName: {FeatureName}");
                            }
                            break;
                        }

                    case FeatureType.Slot:
                        {
                            var SlotDetails = new FeatureDetails("Slot", FeatureType.Slot, featureBase.FeatureProperties.AutoFeatureExtractFittingType, FittingOutlierRejection, 0.0, string.Empty);

                            var LocalFeature = (SlotFeature)featureBase;
                            var SlotFeature = new SlotFeature(SlotDetails, LocalFeature.Center, LocalFeature.Axis, LocalFeature.Normal, LocalFeature.Length, LocalFeature.Width);
                            var Plane = new Plane3d(featureBase.GetCenter(), featureBase.Normal);

                            SlotFeature.FeatureProperties = featureBase.FeatureProperties;
                            SlotFeature.FeatureProperties.OuterFittingSelection = MaxSearchRadius;
                            SlotFeature.FeatureProperties.InnerFittingSelection = MinSearchRadius;
                            SlotFeature.FeatureProperties.DepthSearchRadius = DepthSearchRadius;
                            SlotFeature.FeatureProperties.UseFilters = true; //filtering should be performed for already selected fitting points
                            SlotFeature.FeatureProperties.GivePlanePoints = false; //not needed to specify any point for plane
                            if (Plane != null)
                            {
                                SlotFeature.FeatureDetails.PlaneConstraintUsedName = Plane.FeatureDetails.FeatureName;
                            }


                            try
                            {
                                ret = MainWindowM.FeaturesModel.FitConstrainedPlane(Plane, SlotFeature);
                                List<FeatureFittingPointCloud> fittingPointCloudNames = new List<FeatureFittingPointCloud>();
                                if (MainWindowM.TreeModel.GetPointCloud(Plane.PointsUsedForFittingFiltered.Keys.First()) != null)
                                {
                                    foreach (var PCItems in Plane.PointsUsedForFittingFiltered)
                                    {
                                        HighlightFittingPoints(true, new FeatureFittingPointCloud(PCItems.Key, PCItems.Value.ToArray(), true));
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                LogError.logger.Error("Exception Message: " + e.Message);
                                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                                LogError.logger.Error($"Exception Input Details: Circle Fitting without Constraint:  FeatureName: {FeatureName}");
                            }
                            break;
                        }

                    case FeatureType.Cylinder:
                        {
                            var CylinderDetails = new FeatureDetails("Cylinder", FeatureType.Cylinder, featureBase.FeatureProperties.AutoFeatureExtractFittingType, FittingOutlierRejection, 0.0, string.Empty);

                            var LocalFeature = (CylinderFeature)featureBase;
                            var Cylinder = new CylinderFeature(CylinderDetails, LocalFeature.Center, LocalFeature.Axis, LocalFeature.Radius, LocalFeature.Height);

                            Cylinder.FeatureProperties = LocalFeature.FeatureProperties;
                            Cylinder.FeatureProperties.UseFilters = true; //filtering should be performed for already selected fitting points
                            Cylinder.FeatureProperties.GivePlanePoints = false; //not needed to specify any point for plane

                            try
                            {
                                ret = MainWindowM.FeaturesModel.GetValidPointsForFeature(Cylinder);

                                List<FeatureFittingPointCloud> fittingPointCloudNames = new List<FeatureFittingPointCloud>();
                                if (MainWindowM.TreeModel.GetPointCloud(Cylinder.PointsUsedForFittingFiltered.Keys.First()) != null)
                                {
                                    foreach (var PCItems in Cylinder.PointsUsedForFittingFiltered)
                                    {
                                        HighlightFittingPoints(true, new FeatureFittingPointCloud(PCItems.Key, PCItems.Value.ToArray(), true));
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                LogError.logger.Error("Exception Message: " + e.Message);
                                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                                LogError.logger.Error($"Exception Input Details: Cylinder Fitting: FeatureName: {FeatureName}");
                            }
                            break;
                        }

                    case FeatureType.Cone:
                        {
                            var ConeDetails = new FeatureDetails("Cone", FeatureType.Cone, featureBase.FeatureProperties.AutoFeatureExtractFittingType, FittingOutlierRejection, 0.0, string.Empty);

                            var LocalFeature = (ConeFeature)featureBase;
                            var Cone = new ConeFeature(ConeDetails);
                            Cone.UpdateFeature(LocalFeature.Apex, LocalFeature.Axis, LocalFeature.DistanceToApex, LocalFeature.Height, LocalFeature.ApexAngle);

                            Cone.FeatureProperties = LocalFeature.FeatureProperties;
                            Cone.FeatureProperties.UseFilters = true; //filtering should be performed for already selected fitting points
                            Cone.FeatureProperties.GivePlanePoints = false; //not needed to specify any point for plane

                            try
                            {
                                ret = MainWindowM.FeaturesModel.GetValidPointsForFeature(Cone);

                                List<FeatureFittingPointCloud> fittingPointCloudNames = new List<FeatureFittingPointCloud>();
                                if (MainWindowM.TreeModel.GetPointCloud(Cone.PointsUsedForFittingFiltered.Keys.First()) != null)
                                {
                                    foreach (var PCItems in Cone.PointsUsedForFittingFiltered)
                                    {
                                        HighlightFittingPoints(true, new FeatureFittingPointCloud(PCItems.Key, PCItems.Value.ToArray(), true));
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                LogError.logger.Error("Exception Message: " + e.Message);
                                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                                LogError.logger.Error($"Fit Entered: FeatureType Line, FeatureName: {FeatureName}");
                            }

                            break;
                        }

                    case FeatureType.Rectangle:
                        {
                            var RectangleDetails = new FeatureDetails("Rectangle", FeatureType.Rectangle, featureBase.FeatureProperties.AutoFeatureExtractFittingType, FittingOutlierRejection, 0.0, string.Empty);

                            var LocalFeature = (PolygonFeature)featureBase;
                            var Rectangle = new PolygonFeature(RectangleDetails);
                            Rectangle.UpdateFeature(LocalFeature.Vertices, LocalFeature.Center, LocalFeature.Normal, LocalFeature.Axis, LocalFeature.Length, LocalFeature.Width);
                            var Plane = new Plane3d(featureBase.GetCenter(), featureBase.Normal);

                            Rectangle.FeatureProperties = featureBase.FeatureProperties;
                            Rectangle.FeatureProperties.OuterFittingSelection = MaxSearchRadius;
                            Rectangle.FeatureProperties.InnerFittingSelection = MinSearchRadius;
                            Rectangle.FeatureProperties.DepthSearchRadius = DepthSearchRadius;
                            Rectangle.FeatureProperties.UseFilters = true; //filtering should be performed for already selected fitting points
                            Rectangle.FeatureProperties.GivePlanePoints = false; //not needed to specify any point for plane
                            if (Plane != null)
                            {
                                Rectangle.FeatureDetails.PlaneConstraintUsedName = Plane.FeatureDetails.FeatureName;
                            }


                            try
                            {
                                ret = MainWindowM.FeaturesModel.FitConstrainedPlane(Plane, Rectangle);
                                List<FeatureFittingPointCloud> fittingPointCloudNames = new List<FeatureFittingPointCloud>();
                                if (MainWindowM.TreeModel.GetPointCloud(Plane.PointsUsedForFittingFiltered.Keys.First()) != null)
                                {
                                    foreach (var PCItems in Plane.PointsUsedForFittingFiltered)
                                    {
                                        HighlightFittingPoints(true, new FeatureFittingPointCloud(PCItems.Key, PCItems.Value.ToArray(), true));
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                LogError.logger.Error("Exception Message: " + e.Message);
                                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                                LogError.logger.Error($"Exception Input Details: Circle Fitting without Constraint:  FeatureName: {FeatureName}");
                            }

                            break;
                        }

                    case FeatureType.Plane:
                        {
                            var PlaneDetails = new FeatureDetails("Plane", FeatureType.Plane, featureBase.FeatureProperties.AutoFeatureExtractFittingType, FittingOutlierRejection, 0.0, string.Empty);

                            var LocalFeature = (Plane3d)featureBase;
                            var Plane = new Plane3d(PlaneDetails, LocalFeature.Center, LocalFeature.Normal, LocalFeature.Vertices);

                            Plane.FeatureProperties = featureBase.FeatureProperties;
                            Plane.FeatureProperties.UseFilters = true; //filtering should be performed for already selected fitting points
                            Plane.FeatureProperties.GivePlanePoints = false; //not needed to specify any point for plane

                            try
                            {
                                // False as the second argument, where the fitting paths pass true.
                                ret = MainWindowM.FeaturesModel.FitPlane(Plane, false);
                                List<FeatureFittingPointCloud> fittingPointCloudNames = new List<FeatureFittingPointCloud>();
                                if (MainWindowM.TreeModel.GetPointCloud(Plane.PointsUsedForFittingFiltered.Keys.First()) != null)
                                {
                                    foreach (var PCItems in Plane.PointsUsedForFittingFiltered)
                                    {
                                        HighlightFittingPoints(true, new FeatureFittingPointCloud(PCItems.Key, PCItems.Value.ToArray(), true));
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                LogError.logger.Error("Exception Message: " + e.Message);
                                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                                LogError.logger.Error($"Exception Input Details: Circle Fitting without Constraint:  FeatureName: {FeatureName}");
                            }
                            break;
                        }
                }
            }
            catch (FormatException e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return ret;
        }

        public MPError.ErrorCode StartPlanePointcloudSearch()
        {
            // Unhighlights everything, copies the panel's search settings into
            // FeaturePropertiesBeingDisplayed, and asks the tree model for the constraint-plane
            // points. The settings are written first so that the feature handed to the tree model
            // carries the current values. With no properties session open, the null access is
            // caught and MP_TASK_FAILED is returned.
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                VisualizeSelection.UnhighLightEverything();
                FeaturePropertiesBeingDisplayed.FeatureProperties.OuterFittingSelection = MaxSearchRadius;
                FeaturePropertiesBeingDisplayed.FeatureProperties.InnerFittingSelection = MinSearchRadius;
                
                FeaturePropertiesBeingDisplayed.FeatureProperties.AutoFeatureExtractPCSelectionType = (AutoFeatureExtractPCSelectionType)AutoExtractPointCloudSelectionTypeIndex;
                FeaturePropertiesBeingDisplayed.FeatureProperties.AutoFeatureExtractPCSelectedNames = AvailablePointCloudNamesSelectedValue;
                
                FeaturePropertiesBeingDisplayed.FeatureProperties.LocalPlanePCSelectionType = (AutoFeatureExtractPCSelectionType)AutoExtractPointCloudSelectionTypeIndex;
                FeaturePropertiesBeingDisplayed.FeatureProperties.LocalPlanePCSelectedNames = LocalPlanePointCloudNamesSelectedValue;

                FeaturePropertiesBeingDisplayed.FeatureProperties.DepthOffset = DepthOffset;
                FeaturePropertiesBeingDisplayed.FeatureProperties.DepthSearchRadius = DepthSearchRadius;
                FeaturePropertiesBeingDisplayed.FeatureProperties.EdgeSearchDistance = EdgeSearchDistance;
                FeaturePropertiesBeingDisplayed.FeatureProperties.AutoFeatureExtractPointCloudSelectionConstraint = AutoExtractSelectionConstraintText;
                FeaturePropertiesBeingDisplayed.FeatureProperties.OutlierRejection = OutlierRejection;
                ret = MainWindowM.TreeModel.FindPlaneConstraintPoints(FeaturePropertiesBeingDisplayed, (AutoFeatureExtractPCSelectionType)LocalPlanePointCloudSelectionTypeIndex, AutoExtractSelectionConstraintText);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return ret;
        }

        public MPError.ErrorCode StartFeaturePointcloudSearch()
        {
            // Same preparation as StartPlanePointcloudSearch, followed by
            // FindFeatureConstraintPoints, which also receives both selection types and the
            // constraint value.
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                VisualizeSelection.UnhighLightEverything();
                FeaturePropertiesBeingDisplayed.FeatureProperties.OuterFittingSelection = MaxSearchRadius;
                FeaturePropertiesBeingDisplayed.FeatureProperties.InnerFittingSelection = MinSearchRadius;
                
                FeaturePropertiesBeingDisplayed.FeatureProperties.AutoFeatureExtractPCSelectionType = (AutoFeatureExtractPCSelectionType)AutoExtractPointCloudSelectionTypeIndex;
                FeaturePropertiesBeingDisplayed.FeatureProperties.AutoFeatureExtractPCSelectedNames = AvailablePointCloudNamesSelectedValue;
                
                FeaturePropertiesBeingDisplayed.FeatureProperties.LocalPlanePCSelectionType = (AutoFeatureExtractPCSelectionType)AutoExtractPointCloudSelectionTypeIndex;
                FeaturePropertiesBeingDisplayed.FeatureProperties.LocalPlanePCSelectedNames = LocalPlanePointCloudNamesSelectedValue;

                FeaturePropertiesBeingDisplayed.FeatureProperties.DepthOffset = DepthOffset;
                FeaturePropertiesBeingDisplayed.FeatureProperties.DepthSearchRadius = DepthSearchRadius;
                FeaturePropertiesBeingDisplayed.FeatureProperties.EdgeSearchDistance = EdgeSearchDistance;
                FeaturePropertiesBeingDisplayed.FeatureProperties.AutoFeatureExtractPointCloudSelectionConstraint = AutoExtractSelectionConstraintText;
                FeaturePropertiesBeingDisplayed.FeatureProperties.OutlierRejection = OutlierRejection;
                ret = MainWindowM.TreeModel.FindFeatureConstraintPoints(FeaturePropertiesBeingDisplayed, (AutoFeatureExtractPCSelectionType)AutoExtractPointCloudSelectionTypeIndex, AutoExtractSelectionConstraintText, (AutoFeatureExtractPCSelectionType)LocalPlanePointCloudSelectionTypeIndex);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return ret;
        }

        #endregion
        #region Public Members

        /// <summary>
        /// Enable or disable the fit button
        /// </summary>
        public bool FitFuncEnabled
        {
            // True means fit mode: caption Fit and all result rows collapsed. False means view
            // mode: caption OK, results visible, and the mixed nominal/measured choice cleared, so
            // a later fit starts without pruning. FitCommand branches on the caption set here.
            get => _FitFuncEnabled;
            set
            {
                _FitFuncEnabled = value;
                RaisedPropertyChanged("FitFuncEnabled");
                if (value)
                {
                    FittingOkText = MeasurePro.Properties.Resources.Fit;
                    FeatureResultsListBoxVisibility = Visibility.Collapsed;
                    FeatureCollectionDetailsListBoxVisibility = Visibility.Collapsed;
                    FeatureRadialOffsetVisibility = Visibility.Collapsed;
                    FeaturePlanarOffsetVisibility = Visibility.Collapsed;
                }
                else
                {
                    FittingOkText = MeasurePro.Properties.Resources.OK;
                    FeatureResultsListBoxVisibility = Visibility.Visible;

                    UseNominalPointsVisibility = Visibility.Collapsed;
                    UseOnlyNominalPoints = false;
                    fitWithPointsAndNomMeaMixed = false;
                }
            }
        }

        /// <summary>
        /// Which type of feature the user has selected
        /// </summary>
        public int FeatureTypeSelected
        {
            // The field is stored before the type handler runs and the notification is raised
            // after it, so bindings see the handler's name and defaults together with the new
            // type. An int outside FeatureType is stored unchanged and matches no case in the
            // handler's switch.
            get => _FeatureTypeSelected;
            set
            {
                FeatureType fType = (FeatureType)value;
                _FeatureTypeSelected = (int)fType;
                UpdateFeaturesOptionsBasedOnSelection(ref fType);
                RaisedPropertyChanged("FeatureTypeSelected");
            }
        }

        /// <summary>
        /// Which type of feature the user has selected
        /// </summary>
        public int FeaturePropertiesSelected
        {
            // Runs the same fitting-panel type handler as FeatureTypeSelected, so changing it also
            // resets the fitting panel's name and defaults.
            get => _FeaturePropertiesSelected;
            set
            {
                FeatureType fType = (FeatureType)value;
                _FeaturePropertiesSelected = (int)fType;
                UpdateFeaturesOptionsBasedOnSelection(ref fType);
                RaisedPropertyChanged("FeaturePropertiesSelected");
            }
        }

        /// <summary>
        /// Fitting type (methodology) selected
        /// </summary>
        public int FittingType
        {
            // Holds a FittingType value as an int; Fit casts it back when building FeatureDetails.
            get => _FittingType;
            set
            {
                _FittingType = value;
                RaisedPropertyChanged("FittingType");
            }
        }

        /// <summary>
        /// Name of the feature
        /// </summary>
        public string FeatureName
        {
            // Used by Fit as the new feature's name. The type and edge handlers overwrite it with
            // defaults whenever the type changes.
            get => _FeatureName;
            set
            {
                _FeatureName = value;
                RaisedPropertyChanged("FeatureName");
            }
        }

        /// <summary>
        /// Status regarding whether is a feature measured or nominal
        /// </summary>
        public string MeasuredNominalType
        {
            get => _MeasuredNominalType;
            set
            {
                _MeasuredNominalType = value;
                RaisedPropertyChanged("MeasuredNominalType");
            }
        }

        /// <summary>
        /// Rejection percentage for fitting behavior
        /// </summary>
        public double FittingOutlierRejection
        {
            // Passed unchanged into every FeatureDetails that the fit and search methods build.
            get => _FittingOutlierRejection;
            set
            {
                _FittingOutlierRejection = value;
                RaisedPropertyChanged("FittingOutlierRejection");
            }
        }

        /// <summary>
        /// Whether the feature results listbox should be visible
        /// </summary>
        public Visibility FeatureResultsListBoxVisibility
        {
            // Visible only in view mode. FitCommand and FitCancelCommandFunc check it together
            // with HighlightAllFittingPointsVisibility to decide whether to switch highlighting
            // off.
            get => _FeatureResultsListBoxVisibility;
            set
            {
                _FeatureResultsListBoxVisibility = value;
                RaisedPropertyChanged("FeatureResultsListBoxVisibility");
            }
        }

        /// <summary>
        /// Whether the feature collection details listbox should be visible
        /// </summary>
        public Visibility FeatureCollectionDetailsListBoxVisibility
        {
            get => _FeatureCollectionDetailsListBoxVisibility;
            set
            {
                _FeatureCollectionDetailsListBoxVisibility = value;
                RaisedPropertyChanged("FeatureCollectionDetailsListBoxVisibility");
            }
        }

        /// <summary>
        /// Whether the radial offset details should be visible
        /// </summary>
        public Visibility FeatureRadialOffsetVisibility
        {
            get => _FeatureRadialOffsetVisibility;
            set
            {
                _FeatureRadialOffsetVisibility = value;
                RaisedPropertyChanged("FeatureRadialOffsetVisibility");
            }
        }

        /// <summary>
        /// Whether the planar offset details should be visible
        /// </summary>
        public Visibility FeaturePlanarOffsetVisibility
        {
            get => _FeaturePlanarOffsetVisibility;
            set
            {
                _FeaturePlanarOffsetVisibility = value;
                RaisedPropertyChanged("FeaturePlanarOffsetVisibility");
            }
        }

        /// <summary>
        /// Whether the invert feature normal checkbox should be visible
        /// </summary>
        public Visibility InvertFeatureNormalVisibility
        {
            get => _InvertFeatureNormalVisibility;
            set
            {
                _InvertFeatureNormalVisibility = value;
                RaisedPropertyChanged("InvertFeatureNormalVisibility");
            }
        }

        /// <summary>
        /// List of feature types to insert into the combobox
        /// </summary>
        public ObservableCollection<string> FeatureTypeListComboboxSource
        {
            get => _FeatureTypeListComboboxSource;
            set
            {
                _FeatureTypeListComboboxSource = value;
                RaisedPropertyChanged("FeatureTypeListComboboxSource");
            }
        }

        /// <summary>
        /// List of fitting types to insert into the combobox
        /// </summary>
        public ObservableCollection<string> FittingTypeListComboboxSource
        {
            get => _FittingTypeListComboboxSource;
            set
            {
                _FittingTypeListComboboxSource = value;
                RaisedPropertyChanged("FittingTypeListComboboxSource");
            }
        }

        /// <summary>
        /// List of results for the feature fitting
        /// </summary>
        public ObservableCollection<string> FeatureResults
        {
            // The copy command reads this collection. ShowFeatureExtractionResults replaces it
            // with a new instance, and the setter's notification lets bindings pick that instance
            // up.
            get => _FeatureResults;

            set
            {
                _FeatureResults = value;
                RaisedPropertyChanged("FeatureResults");
            }
        }

        /// <summary>
        /// List of feature collection info
        /// </summary>
        public ObservableCollection<string> FeatureCollection
        {
            get => _FeatureCollection;

            set
            {
                _FeatureCollection = value;
                RaisedPropertyChanged("FeatureCollection");
            }
        }

        /// <summary>
        /// List of feature offset values
        /// </summary>
        public ObservableCollection<string> FeatureOffset
        {
            get => _FeatureOffset;

            set
            {
                _FeatureOffset = value;
                RaisedPropertyChanged("FeatureOffset");
            }
        }

        /// <summary>
        /// BUtton for immediate feature fitting
        /// </summary>
        public ICommand FittingOkCommand
        {
            get
            {
                // Bound to FitCommand, which reads FittingOkText to decide what a click does.
                return _FittingOkCommand;
            }
        }

        /// <summary>
        /// Button for cancelling feature fitting
        /// </summary>
        public ICommand FittingCancelCommand
        {
            get
            {
                return _FittingCancelCommand;
            }
        }

        public ICommand ReverseFeatureRadialOffsetCommand
        {
            get
            {
                return _ReverseFeatureRadialOffsetCommand;
            }
        }

        public ICommand ReverseFeaturePlanarOffsetCommand
        {
            get
            {
                return _ReverseFeaturePlanarOffsetCommand;
            }
        }

        public ICommand InvertFeatureNormalCommand
        {
            get
            {
                return _InvertFeatureNormalCommand;
            }
        }

        /// <summary>
        /// Text in button for fit command
        /// </summary>
        public string FeatureTypeText
        {
            get => _FeatureTypeText;
            set
            {
                _FeatureTypeText = value;
                RaisedPropertyChanged("FeatureTypeText");
            }
        }

        /// <summary>
        /// Text in button for fit command
        /// </summary>
        public string FittingOkText
        {
            // Besides FitFuncEnabled, the DatumNameSelectedIndex and DiameterTolerance setters
            // change this caption to Set, and ShowTreeViewInfo resets it to OK last.
            get => _FittingOkText;
            set
            {
                _FittingOkText = value;
                RaisedPropertyChanged("FittingOkText");
            }
        }

        #region Constraint Plane
        /// <summary>
        /// Contents are replaced by Clear and Add in the type handler rather than by assigning a
        /// new collection.
        /// </summary>
        public ObservableCollection<string> PlaneItemCons
        {
            get => _PlaneItemCons;

            set
            {
                _PlaneItemCons = value;
                RaisedPropertyChanged("PlaneItemCons");
            }
        }

        /// <summary>
        /// Drives PlaneConstraintVisibility directly and recomputes ConstraintDetailsVisibility
        /// from it and RadiusConstraintVisibility; the details block collapses only when both are
        /// Collapsed. Fit reads this flag to decide whether to look up a constraint plane.
        /// </summary>
        public bool PlaneConstraintAvailable
        {
            get { return _PlaneConstraintAvailable; }
            set
            {
                _PlaneConstraintAvailable = value;
                if (value)
                {
                    PlaneConstraintVisibility = Visibility.Visible;
                }
                else
                {
                    PlaneConstraintVisibility = Visibility.Collapsed;
                }
                if (PlaneConstraintVisibility == Visibility.Collapsed && RadiusConstraintVisibility == Visibility.Collapsed)
                {
                    ConstraintDetailsVisibility = Visibility.Collapsed;
                }
                else
                {
                    ConstraintDetailsVisibility = Visibility.Visible;
                }

                RaisedPropertyChanged("PlaneConstraintAvailable");
                // Logged at warning level on every change.
                LogError.logger.Warn($"PlaneConstraintAvailable {value}");
            }
        }

        public Visibility PlaneConstraintVisibility
        {
            get => _PlaneConstraintVisibility;
            set
            {
                _PlaneConstraintVisibility = value;
                RaisedPropertyChanged("PlaneConstraintVisibility");
            }
        }

        public Visibility ConstraintDetailsVisibility
        {
            get => _ConstraintDetailsVisibility;
            set
            {
                _ConstraintDetailsVisibility = value;
                RaisedPropertyChanged("ConstraintDetailsVisibility");
            }
        }

        /// <summary>
        /// ShowTreeViewInfo also loads the stored constraint plane name here and uses its emptiness
        /// to show or hide the constraint rows.
        /// </summary>
        public string CircleFitConsPlaneSelected
        {
            get => _CircleFitConsPlaneSelected;
            set
            {
                _CircleFitConsPlaneSelected = value;
                RaisedPropertyChanged("CircleFitConsPlaneSelected");
            }
        }

        public string FitRadiusConstrainLabel
        {
            get => _FitRadiusConstrainLabel;
            set
            {
                _FitRadiusConstrainLabel = value;
                RaisedPropertyChanged("FitRadiusConstrainLabel");
            }
        }

        /// <summary>
        /// Values that are not positive are dropped silently, without a notification, so 0 or -2
        /// leave the previous value in place. The -1 "unconstrained" marker therefore exists only
        /// in FeatureDetails, never here.
        /// </summary>
        public double FitRadiusConstraintValue
        {
            get => _FitRadiusConstraintValue;
            set
            {
                if (value > 0)
                {
                    _FitRadiusConstraintValue = value;
                    RaisedPropertyChanged("FitRadiusConstraintValue");
                }
            }
        }

        /// <summary>
        /// Fit uses the radius value only while this is true. ShowTreeViewInfo sets it true for a
        /// stored radius above 0.
        /// </summary>
        public bool FitRadiusConstraintCheck
        {
            get => _FitRadiusConstraintCheck;
            set
            {
                _FitRadiusConstraintCheck = value;
                RaisedPropertyChanged("FitRadiusConstraintCheck");
            }
        }
        #endregion

        public Visibility BeforeFitOptionsVisibility
        {
            get => _BeforeFitOptionsVisibility;
            set
            {
                _BeforeFitOptionsVisibility = value;
                RaisedPropertyChanged("BeforeFitOptionsVisibility");
            }
        }

        public Visibility TrackerSMROffsetVisibility
        {
            get => _TrackerSMROffsetVisibility;
            set
            {
                _TrackerSMROffsetVisibility = value;
                RaisedPropertyChanged("TrackerSMROffsetVisibility");
            }
        }

        public Visibility OffsetValueVisibility
        {
            get => _OffsetValueVisibility;
            set
            {
                _OffsetValueVisibility = value;
                RaisedPropertyChanged("OffsetValueVisibility");
            }
        }

        /// <summary>
        /// Unchecking hides the SMR row with Hidden, which keeps its layout space, but collapses
        /// the offset value row, which gives its space up.
        /// </summary>
        public bool TrackerOffsetChecked
        {
            get => _TrackerOffsetChecked;
            set
            {
                _TrackerOffsetChecked = value;

                if (value)
                {
                    TrackerSMROffsetVisibility = Visibility.Visible;
                    OffsetValueVisibility = Visibility.Visible;
                }
                else
                {
                    TrackerSMROffsetVisibility = Visibility.Hidden;
                    OffsetValueVisibility = Visibility.Collapsed;
                }
                RaisedPropertyChanged("TrackerOffsetChecked");
            }
        }

        /// <summary>
        /// Text parsed by Fit. UpdateOffsetValue fills it from the selection's offset.
        /// </summary>
        public string RadialOffset
        {
            get => _RadialOffset;
            set
            {
                _RadialOffset = value;
                RaisedPropertyChanged("RadialOffset");
            }
        }

        /// <summary>
        /// Passed as the radial offset direction; it starts at false.
        /// </summary>
        public bool RadialReverse
        {
            get => _RadialReverse;
            set
            {
                _RadialReverse = value;
                RaisedPropertyChanged("RadialReverse");
            }
        }

        public string PlanarOffset
        {
            get => _PlanarOffset;
            set
            {
                _PlanarOffset = value;
                RaisedPropertyChanged("PlanarOffset");
            }
        }

        /// <summary>
        /// Starts true from InitializeUIElements and is passed as the planar offset direction.
        /// </summary>
        public bool PlanarReverse
        {
            get => _PlanarReverse;
            set
            {
                _PlanarReverse = value;
                RaisedPropertyChanged("PlanarReverse");
            }
        }

        public ObservableCollection<string> EdgeTypeItemsSource
        {
            get => _EdgeTypeItemsSource;
            set
            {
                _EdgeTypeItemsSource = value;
                RaisedPropertyChanged("EdgeTypeItemsSource");
            }
        }

        /// <summary>
        /// Reruns the edge handler on every assignment, including the ones made in
        /// InitializeUIElements and ShowTreeViewInfoBeforeFit. That handler can change FeatureName,
        /// outlier rejection and the reference lists.
        /// </summary>
        public int EdgeTypeSelectedIndex
        {
            get => _EdgeTypeSelectedIndex;

            set
            {
                _EdgeTypeSelectedIndex = value;
                UpdateEdgeFeaturesOptionsBasedOnSelection();
                RaisedPropertyChanged("EdgeTypeSelectedIndex");
            }
        }

        /// <summary>
        /// Passed by the straight edge fits in the outlier-rejection position; the edge handler
        /// resets it to 0.5.
        /// </summary>
        public double ProjectFeatureHighlightThreshold
        {
            get => _ProjectFeatureHighlightThreshold;
            set
            {
                _ProjectFeatureHighlightThreshold = value;
                RaisedPropertyChanged("ProjectFeatureHighlightThreshold");
            }
        }

        /// <summary>
        /// Defaults to 0.5 for curved edges. Fit reads the backing field and accepts only positive
        /// values.
        /// </summary>
        public double ToleranceValue
        {
            get => _ToleranceValue;
            set
            {
                _ToleranceValue = value;
                RaisedPropertyChanged("ToleranceValue");
            }
        }

        /// <summary>
        /// Degrees, defaulting to 15 for curved edges. Fit converts it to radians after checking 0
        /// &lt; value &lt; 180.
        /// </summary>
        public double AcceptanceAngleValue
        {
            get => _AcceptanceAngleValue;
            set
            {
                _AcceptanceAngleValue = value;
                RaisedPropertyChanged("AcceptanceAngleValue");
            }
        }

        public Visibility HighlightWidthVisibility
        {
            get => _HighlightWidthVisibility;
            set
            {
                _HighlightWidthVisibility = value;
                RaisedPropertyChanged("HighlightWidthVisibility");
            }
        }

        public Visibility ToleranceAndAcceptanceAngleOptionsVisibility
        {
            get => _ToleranceAndAcceptanceAngleOptionsVisibility;
            set
            {
                _ToleranceAndAcceptanceAngleOptionsVisibility = value;
                RaisedPropertyChanged("ToleranceAndAcceptanceAngleOptionsVisibility");
            }
        }
        /// <summary>
        /// Rebuilt whenever a projectable item is selected.
        /// </summary>
        public ObservableCollection<string> ProjectionTargets
        {
            get => _ProjectionTargets;
            set
            {
                _ProjectionTargets = value;
                RaisedPropertyChanged("ProjectionTargets");
            }
        }
        /// <summary>
        /// Null or empty stores the value and returns before any notification. Otherwise the target
        /// list is rebuilt from all features through IsFeatureTypeSupportedAsProjectionTargetGiven.
        /// That method returns false for every pair, so the list ends up empty.
        /// </summary>
        public string ProjectableItemSelected
        {
            get => _ProjectableItemSelected;
            set
            {
                _ProjectableItemSelected = value;
                if (string.IsNullOrEmpty(_ProjectableItemSelected))
                    return;

                //update from selected item
                ProjectionTargets.Clear();
                var features_list = MainWindowM.FeaturesModel.GetAllFeature();

                var obj = MainWindowM.FeaturesModel.GetFeature(_ProjectableItemSelected);
                foreach (var item in features_list)
                {
                    if (IsFeatureTypeSupportedAsProjectionTargetGiven(obj, item))
                        ProjectionTargets.Add(item.FeatureDetails.FeatureName);
                }

                RaisedPropertyChanged("ProjectableItemSelected");
            }
        }

        /// <summary>
        /// Assigning a new list also rebuilds the second reference list when a first reference is
        /// selected. The rebuild calls FilterSecondReferenceFeatureGivenFirst, so a curved edge
        /// subtype must have been chosen first.
        /// </summary>
        public ObservableCollection<string> ReferenceFeature1List
        {
            get => _ReferenceFeature1List;
            set
            {
                _ReferenceFeature1List = value;
                if (string.IsNullOrEmpty(_ReferenceFeature1Selected))
                    return;

                //update from selected item
                ReferenceFeature2List.Clear();
                var features_list = MainWindowM.FeaturesModel.GetAllFeature();

                var obj1 = MainWindowM.FeaturesModel.GetFeature(_ProjectableItemSelected);
                foreach (var item in features_list)
                {
                    if (FilterSecondReferenceFeatureGivenFirst(obj1, item))
                        ReferenceFeature2List.Add(item.FeatureDetails.FeatureName);
                }

                RaisedPropertyChanged("ReferenceFeature1List");
            }
        }

        public ObservableCollection<string> ReferenceFeature2List
        {
            get => _ReferenceFeature2List;
            set
            {
                _ReferenceFeature2List = value;
                RaisedPropertyChanged("ReferenceFeature2List");
            }
        }

        /// <summary>
        /// Each selection rebuilds the second picker with the Point features the filter accepts
        /// given the first, then enables that picker. With Point features P1, P2 and P3 and P1
        /// chosen first, the second list is [P2, P3]. If the lookup yields null, the filter rejects
        /// every candidate and the list is empty.
        /// </summary>
        public string ReferenceFeature1Selected
        {
            get => _ReferenceFeature1Selected;
            set
            {
                _ReferenceFeature1Selected = value;
                //update from selected item
                ReferenceFeature2List.Clear();
                var features_list = MainWindowM.FeaturesModel.GetAllFeature();

                var obj1 = MainWindowM.FeaturesModel.GetFeature(_ReferenceFeature1Selected);
                foreach (var item in features_list)
                {
                    if (FilterSecondReferenceFeatureGivenFirst(obj1, item))
                        ReferenceFeature2List.Add(item.FeatureDetails.FeatureName);
                }

                ReferenceFeature2Enabled = true;
                RaisedPropertyChanged("ReferenceFeature1Selected");
            }
        }

        /// <summary>
        /// Read by the curved edge fits as the second endpoint name; it must differ from the first.
        /// </summary>
        public string ReferenceFeature2Selected
        {
            get => _ReferenceFeature2Selected;
            set
            {
                _ReferenceFeature2Selected = value;
                RaisedPropertyChanged("ReferenceFeature2Selected");
            }
        }
        public bool ReferenceFeature1Enabled
        {
            get => _ReferenceFeature1Enabled;
            set
            {
                _ReferenceFeature1Enabled = value;
                RaisedPropertyChanged("ReferenceFeature1Enabled");
            }
        }
        public bool ReferenceFeature2Enabled
        {
            get => _ReferenceFeature2Enabled;
            set
            {
                _ReferenceFeature2Enabled = value;
                RaisedPropertyChanged("ReferenceFeature2Enabled");
            }
        }
        public Visibility SelectReferenceFeature1Visibility
        {
            get => _SelectReferenceFeature1Visibility;
            set
            {
                _SelectReferenceFeature1Visibility = value;
                RaisedPropertyChanged("SelectReferenceFeature1Visibility");
            }
        }
        public Visibility SelectReferenceFeature2Visibility
        {
            get => _SelectReferenceFeature2Visibility;
            set
            {
                _SelectReferenceFeature2Visibility = value;
                RaisedPropertyChanged("SelectReferenceFeature2Visibility");
            }
        }

        public Visibility FittingDetailsVisibilty
        {
            get => _FittingDetailsVisibilty;
            set
            {
                _FittingDetailsVisibilty = value;
                RaisedPropertyChanged("FittingDetailsVisibilty");
            }
        }

        /// <summary>
        /// Copied into each circle built by the fit and search paths.
        /// </summary>
        public double MaxAllowableAngleTextBox
        {
            get => _MaxAllowableAngleTextBox;
            set
            {
                _MaxAllowableAngleTextBox = value;
                RaisedPropertyChanged("MaxAllowableAngleTextBox");
            }
        }

        /// <summary>
        /// Same rule as PlaneConstraintAvailable, evaluated from this side: the details block
        /// collapses only when both the plane and radius rows are Collapsed.
        /// </summary>
        public Visibility RadiusConstraintVisibility
        {
            get => _RadiusConstraintVisibility;
            set
            {
                _RadiusConstraintVisibility = value;
                if (PlaneConstraintVisibility == Visibility.Collapsed && RadiusConstraintVisibility == Visibility.Collapsed)
                {
                    ConstraintDetailsVisibility = Visibility.Collapsed;
                }
                else
                {
                    ConstraintDetailsVisibility = Visibility.Visible;
                }
                RaisedPropertyChanged("RadiusConstraintVisibility");
            }
        }

        /// <summary>
        /// Enabled only when the datum is being set from the tree; ShowTreeViewInfo disables it for
        /// an existing datum.
        /// </summary>
        public bool DatumEnabled
        {
            get => _DatumEnabled;
            set
            {
                _DatumEnabled = value;
                RaisedPropertyChanged("DatumEnabled");
            }
        }

        public Visibility DatumVisibility
        {
            get => _DatumVisibility;
            set
            {
                _DatumVisibility = value;
                RaisedPropertyChanged("DatumVisibility");
            }
        }

        public ListCollectionView DatumNameItemSource
        {
            get => _DatumNameItemSource;
            set
            {
                _DatumNameItemSource = value;
                RaisedPropertyChanged("DatumNameItemSource");
            }
        }

        /// <summary>
        /// Any index change switches the caption to Set, including -1 from a failed IndexOf, so the
        /// next click on the main button applies a datum rather than closing.
        /// </summary>
        public int DatumNameSelectedIndex
        {
            get => _DatumNameSelectedIndex;
            set
            {
                _DatumNameSelectedIndex = value;
                FittingOkText = Properties.Resources.Set;
                RaisedPropertyChanged("DatumNameSelectedIndex");
            }
        }

        /// <summary>
        /// Passed by name to FeaturesModel.SetDatum when FitCommand runs in Set mode.
        /// </summary>
        public DatumName DatumNameSelectedValue
        {
            get => _DatumNameSelectedValue;
            set
            {
                _DatumNameSelectedValue = value;
                RaisedPropertyChanged("DatumNameSelectedValue");
            }
        }

        public Visibility DiameterToleranceVisibility
        {
            get => _DiameterToleranceVisibility;
            set
            {
                _DiameterToleranceVisibility = value;
                RaisedPropertyChanged("DiameterToleranceVisibility");
            }
        }

        public bool DiameterToleranceEnabled
        {
            get => _DiameterToleranceEnabled;
            set
            {
                _DiameterToleranceEnabled = value;
                RaisedPropertyChanged("DiameterToleranceEnabled");
            }
        }

        /// <summary>
        /// Like the datum index, any assignment switches the caption to Set. ShowTreeViewInfo
        /// assigns it and then restores OK.
        /// </summary>
        public double DiameterTolerance
        {
            get => _DiameterTolerance;
            set
            {
                _DiameterTolerance = value;
                FittingOkText = Properties.Resources.Set;
                RaisedPropertyChanged("DiameterTolerance");
            }
        }

        public string SpaceOrientationText
        {
            get => _SpaceOrientationText;
            set
            {
                _SpaceOrientationText = value;
                RaisedPropertyChanged("SpaceOrientationText");
            }
        }

        public Visibility NominalTypingVisibility
        {
            get => _NominalTypingVisibility;

            set
            {
                _NominalTypingVisibility = value;
                RaisedPropertyChanged("NominalTypingVisibility");
            }
        }

        public string DevicePositionNameTextBox
        {
            get => _DevicePositionNameTextBox;

            set
            {
                _DevicePositionNameTextBox = value;
                RaisedPropertyChanged("DevicePositionNameTextBox");
            }
        }

        public Visibility UseNominalPointsVisibility
        {
            get => _UseNominalPointsVisibility;

            set
            {
                _UseNominalPointsVisibility = value;
                RaisedPropertyChanged("UseNominalPointsVisibility");
            }
        }

        /// <summary>
        /// Read by every branch of Fit, and by FitCommand's pruning when the mixed choice is
        /// visible.
        /// </summary>
        public bool UseOnlyNominalPoints
        {
            get => _UseOnlyNominalPoints;

            set
            {
                _UseOnlyNominalPoints = value;
                RaisedPropertyChanged("UseOnlyNominalPoints");
            }
        }

        public Visibility HighlightAllFittingPointsVisibility
        {
            get => _HighlightAllFittingPointsVisibility;

            set
            {
                _HighlightAllFittingPointsVisibility = value;
                RaisedPropertyChanged("HighlightAllFittingPointsVisibility");
            }
        }

        /// <summary>
        /// With no per-cloud rows, the whole feature is highlighted or unhighlighted directly. With
        /// rows, each row's Display is set instead, and each row's notification reaches
        /// FittingPCPropertyChanged, which highlights that cloud. FittingPointCloudNames must
        /// already be assigned, which ShowFeatureExtractionResults does.
        /// </summary>
        public bool HighlightAllFittingPoints
        {
            get => _HighlightAllFittingPoints;

            set
            {
                _HighlightAllFittingPoints = value;

                if (FittingPointCloudNames.Count == 0)
                {
                    HighlightFittingPoints(value);
                }
                else
                {
                    foreach (FeatureFittingPointCloud pci in FittingPointCloudNames)
                    {
                        pci.Display = value;
                    }
                }
                RaisedPropertyChanged("HighlightAllFittingPoints");
            }
        }

        public Visibility FittingPointCloudsListVisibility
        {
            get => _FittingPointCloudsListVisibility;

            set
            {
                _FittingPointCloudsListVisibility = value;
                RaisedPropertyChanged("FittingPointCloudsListVisibility");
            }
        }

        /// <summary>
        /// Subscribes the view model to every incoming row before storing the list, so any later
        /// Display change reaches FittingPCPropertyChanged. The list row is shown only for a
        /// non-empty collection.
        /// </summary>
        public ObservableCollection<FeatureFittingPointCloud> FittingPointCloudNames
        {
            get => _FittingPointCloudNames;
            set
            {
                foreach (FeatureFittingPointCloud a in value)
                {
                    a.PropertyChanged += FittingPCPropertyChanged;
                }

                if ((value != null) && (value.Count > 0))
                {
                    FittingPointCloudsListVisibility = Visibility.Visible;
                }
                else
                {
                    FittingPointCloudsListVisibility = Visibility.Collapsed;
                }
                _FittingPointCloudNames = value;
                RaisedPropertyChanged("FittingPointCloudNames");
            }
        }

        /// <summary>
        /// Reacts only to Display changes and forwards the row's new state and the row itself to
        /// HighlightFittingPoints.
        /// </summary>
        private void FittingPCPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                if (e.PropertyName == "Display")
                {
                    var pcPoints = sender as FeatureFittingPointCloud;
                    HighlightFittingPoints(pcPoints.Display, pcPoints);
                }
            }
            catch (Exception e1)
            {
                LogError.logger.Error("Exception Message: " + e1.Message);
                LogError.logger.Error("Exception Stack Trace: " + e1.StackTrace);
            }
        }

        public Visibility DevicePositionNameVisibility
        {
            get => _DevicePositionNameVisibility;

            set
            {
                _DevicePositionNameVisibility = value;
                RaisedPropertyChanged("DevicePositionNameVisibility");
            }
        }

        public ICommand FeatureInfoDetailsCopycommand
        {
            get
            {
                return _FeatureInfoDetailsCopycommand;
            }
        }

        /// <summary>
        /// Caption for the planar offset row, set from resources at initialisation;
        /// RadialOffsetLabel below works the same way.
        /// </summary>
        public String PlanarOffsetLabel
        {
            get
            {
                return _PlanarOffsetLabel;
            }
            set
            {
                _PlanarOffsetLabel = value;
                RaisedPropertyChanged("PlanarOffsetLabel");
            }
        }

        public String RadialOffsetLabel
        {
            get
            {
                return _RadialOffsetLabel;
            }
            set
            {
                _RadialOffsetLabel = value;
                RaisedPropertyChanged("RadialOffsetLabel");
            }
        }

        #region Private Methods

        //Internal check only. UI options are setup to guarantee no users choices should get into here
        private delegate bool FeatureTypeFilter(APIFeatureBase type);
        /// <summary>
        /// Filter signatures for the curved-edge reference pickers: one tests a first candidate,
        /// the other tests a second candidate given the first.
        /// </summary>
        private delegate bool FeatureTypeFilterGiven(APIFeatureBase type1, APIFeatureBase type2);
        /// <summary>
        /// Rejects self-projection by name. The switch has only a default branch, so every other
        /// pair also returns false.
        /// </summary>
        private bool IsFeatureTypeSupportedAsProjectionTargetGiven(APIFeatureBase projection_item, APIFeatureBase potential_target)
        {
            //prohibit self-projection
            if (projection_item.FeatureDetails.FeatureName == potential_target.FeatureDetails.FeatureName)
                return false;

            switch (projection_item.FeatureDetails.Featuretype)
            {

                default:

                    // no others support projections
                    break;
            }

            return false;

        }

        /// <summary>
        /// A plane paired with a differently named plane is the only accepted pair.
        /// </summary>
        private bool IsFeatureTypeSupportedAsIntersectionItemGiven(APIFeatureBase first, APIFeatureBase potential_second)
        {
            //prohibit self
            if (first.FeatureDetails.FeatureName == potential_second.FeatureDetails.FeatureName)
                return false;

            if (first.FeatureDetails.Featuretype == FeatureType.Plane)
            {
                if (potential_second.FeatureDetails.Featuretype == FeatureType.Plane)
                    return true;
                else
                    return false;
            }

            return false;
        }
        /// <summary>
        /// Line is the only type accepted as a projection item.
        /// </summary>
        private bool IsFeatureTypeSupportedAsProjectionItem(FeatureType t)
        {
            switch (t)
            {
                case FeatureType.Line:


                    return true;

                default:

                    break;
            }

            return false;
        }
        /// <summary>
        /// Plane is the only type accepted as an intersection item.
        /// </summary>
        private bool IsFeatureTypeSupportedAsIntersectionItem(FeatureType t)
        {
            switch (t)
            {

                case FeatureType.Plane:

                    return true;

                default:
                    break;
            }

            return false;

        }
        /// <summary>
        /// Plane is the only type accepted as a projection target.
        /// </summary>
        private bool IsFeatureTypeSupportedAsProjectionTarget(FeatureType t)
        {
            switch (t)
            {
                case FeatureType.Plane:

                    return true;

                default:
                    break;
            }

            return false;
        }

        public ICommand FeaturePropertiesOkCommand
        {
            get
            {
                return _FeaturePropertiesOkCommand;
            }
        }

        public ICommand FeaturePropertiesCancelCommand
        {
            get
            {
                return _FeaturePropertiesCancelCommand;
            }
        }

        /// <summary>
        /// The notification is raised first. The model is asked to show or hide normals only for
        /// user changes, not while the properties panel is being loaded.
        /// </summary>
        public bool ShowFeatureNormalsInVizChecked
        {
            get
            {
                return _ShowFeatureNormalsInVizChecked;
            }
            set
            {
                _ShowFeatureNormalsInVizChecked = value;
                RaisedPropertyChanged("ShowFeatureNormalsInVizChecked");
                if (!UiInitializationInprogress)
                {
                    MainWindowM.FeaturesModel.ShowOrHideFeatureNormalsInViz(_ShowFeatureNormalsInVizChecked);
                }
            }
        }

        public string AutoExtractSelectionConstraintLabel
        {
            get
            {
                return _AutoExtractSelectionConstraintLabel;
            }
            set
            {
                _AutoExtractSelectionConstraintLabel = value;
                RaisedPropertyChanged("AutoExtractSelectionConstraintLabel");
            }
        }

        /// <summary>
        /// Written into AutoFeatureExtractPointCloudSelectionConstraint on OK and before each
        /// search, and passed to the tree model searches.
        /// </summary>
        public double AutoExtractSelectionConstraintText
        {
            get
            {
                return _AutoExtractSelectionConstraintText;
            }
            set
            {
                _AutoExtractSelectionConstraintText = value;
                RaisedPropertyChanged("AutoExtractSelectionConstraintText");
            }
        }

        public ObservableCollection<String> AutoExtractPointCloudSelectionTypeSource
        {
            get
            {
                return _AutoExtractPointCloudSelectionTypeSource;
            }
            set
            {
                _AutoExtractPointCloudSelectionTypeSource = value;
                RaisedPropertyChanged("AutoExtractPointCloudSelectionTypeSource");
            }
        }

        /// <summary>
        /// Default is "Closest Approach"
        /// </summary>
        public int AutoExtractPointCloudSelectionTypeIndex
        {
            // The SpecificPC value shows the point cloud name list and every other value hides it.
            // Unlike the local plane index, this setter does not clear the chosen names.
            get
            {
                return _AutoExtractPointCloudSelectionTypeIndex;
            }
            set
            {
                _AutoExtractPointCloudSelectionTypeIndex = value;
                if (_AutoExtractPointCloudSelectionTypeIndex == (int)AutoFeatureExtractPCSelectionType.SpecificPC)
                {
                    AvailablePointCloudNamesSourceVisibilty = Visibility.Visible;
                }
                else
                {
                    AvailablePointCloudNamesSourceVisibilty = Visibility.Collapsed;
                }
                RaisedPropertyChanged("AutoExtractPointCloudSelectionTypeIndex");
            }
        }

        public string LengthToleranceLabel
        {
            get
            {
                return _LengthToleranceLabel;
            }
            set
            {
                _LengthToleranceLabel = value;
                RaisedPropertyChanged("LengthToleranceLabel");
            }
        }

        public double LengthToleranceText
        {
            get
            {
                return _LengthToleranceText;
            }
            set
            {
                _LengthToleranceText = value;
                RaisedPropertyChanged("LengthToleranceText");
            }
        }

        public string AngleToleranceLabel
        {
            get
            {
                return _AngleToleranceLabel;
            }
            set
            {
                _AngleToleranceLabel = value;
                RaisedPropertyChanged("AngleToleranceLabel");
            }
        }

        public double AngleToleranceText
        {
            get
            {
                return _AngleToleranceText;
            }
            set
            {
                _AngleToleranceText = value;
                RaisedPropertyChanged("AngleToleranceText");
            }
        }

        public ObservableCollection<string> AvailablePointCloudNamesSource
        {
            get
            {
                return _AvailablePointCloudNamesSource;
            }
            set
            {
                _AvailablePointCloudNamesSource = value;
                RaisedPropertyChanged("AvailablePointCloudNamesSource");
            }
        }

        public Visibility AvailablePointCloudNamesSourceVisibilty
        {
            get
            {
                return _AvailablePointCloudNamesSourceVisibilty;
            }
            set
            {
                _AvailablePointCloudNamesSourceVisibilty = value;
                RaisedPropertyChanged("AvailablePointCloudNamesSourceVisibilty");
            }
        }

        public ObservableCollection<string> AutoFeaExtFitTypeSource
        {
            get
            {
                return _AutoFeaExtFitTypeSource;
            }
            set
            {
                _AutoFeaExtFitTypeSource = value;
                RaisedPropertyChanged("AutoFeaExtFitTypeSource");
            }
        }

        /// <summary>
        /// Cast to FittingType and stored as AutoFeatureExtractFittingType on OK; the automatic fit
        /// paths read it from there.
        /// </summary>
        public int AutoFeaExtFitTypeIndex
        {
            get
            {
                return _AutoFeaExtFitTypeIndex;
            }
            set
            {
                _AutoFeaExtFitTypeIndex = value;
                RaisedPropertyChanged("AutoFeaExtFitTypeIndex");
            }
        }

        /// <summary>
        /// Each assignment, true or false, calls FeaturesModel.InvertNormal once, so the model
        /// inverts once per toggle. The flag records the final state, which OK stores as
        /// NormalsInverted.
        /// </summary>
        public bool InvertNormals
        {
            get
            {
                return _InvertNormals;
            }
            set
            {
                _InvertNormals = value;
                MainWindowM.FeaturesModel.InvertNormal();
                RaisedPropertyChanged("InvertNormals");
            }
        }

        /// <summary>
        /// Compared with the stored radial offset on OK; a different value triggers a
        /// re-application. The planar counterpart below works the same way.
        /// </summary>
        public double UpdateFeatureRadialOffsetText
        {
            get
            {
                return _UpdateFeatureRadialOffsetText;
            }
            set
            {
                _UpdateFeatureRadialOffsetText = value;
                RaisedPropertyChanged("UpdateFeatureRadialOffsetText");
            }
        }

        public double UpdateFeaturePlanarOffsetText
        {
            get
            {
                return _UpdateFeaturePlanarOffsetText;
            }
            set
            {
                _UpdateFeaturePlanarOffsetText = value;
                RaisedPropertyChanged("UpdateFeaturePlanarOffsetText");
            }
        }

        public Visibility PlaneVisibility
        {
            get
            {
                return _PlaneVisibility;
            }
            set
            {
                _PlaneVisibility = value;
                RaisedPropertyChanged("PlaneVisibility");
            }
        }

        /// <summary>
        /// Text loaded from SamplingSpacing.ToString() and written back only if double.TryParse
        /// succeeds.
        /// </summary>
        public string PlaneSamplingSpacing
        {
            get
            {
                return _PlaneSamplingSpacing;
            }
            set
            {
                _PlaneSamplingSpacing = value;
                RaisedPropertyChanged("PlaneSamplingSpacing");
            }
        }

        public Visibility PlaneConstraintSearchVisibility
        {
            get
            {
                return _PlaneConstraintSearchVisibility;
            }
            set
            {
                _PlaneConstraintSearchVisibility = value;
                RaisedPropertyChanged("PlaneConstraintSearchVisibility");
            }
        }

        /// <summary>
        /// Maps to OuterFittingSelection, as MinSearchRadius maps to InnerFittingSelection, on
        /// load, on OK and before every search.
        /// </summary>
        public double MaxSearchRadius
        {
            get
            {
                return _MaxSearchRadius;
            }
            set
            {
                _MaxSearchRadius = value;
                RaisedPropertyChanged("MaxSearchRadius");
            }
        }

        public double MinSearchRadius
        {
            get
            {
                return _MinSearchRadius;
            }
            set
            {
                _MinSearchRadius = value;
                RaisedPropertyChanged("MinSearchRadius");
            }
        }

        /// <summary>
        /// Written into DepthSearchRadius and used as the depth limit by the circle, slot and
        /// rectangle searches.
        /// </summary>
        public double DepthSearchRadius
        {
            get
            {
                return _DepthSearchRadius;
            }
            set
            {
                _DepthSearchRadius = value;
                RaisedPropertyChanged("DepthSearchRadius");
            }
        }

        public double DepthOffset
        {
            get
            {
                return _DepthOffset;
            }
            set
            {
                _DepthOffset = value;
                RaisedPropertyChanged("DepthOffset");
            }
        }

        /// <summary>
        /// Shows "Edge Search Distance" for most nominal types and "Max Surface Angle" for points;
        /// the value behind it is EdgeSearchDistance in both cases.
        /// </summary>
        public string EdgeSearchLabel
        {
            get
            {
                return _EdgeSearchLabel;
            }
            set
            {
                _EdgeSearchLabel = value;
                RaisedPropertyChanged("EdgeSearchLabel");
            }
        }

        public double EdgeSearchDistance
        {
            get
            {
                return _EdgeSearchDistance;
            }
            set
            {
                _EdgeSearchDistance = value;
                RaisedPropertyChanged("EdgeSearchDistance");
            }
        }

        public bool ExtractLocalPlane
        {
            get
            {
                return _ExtractLocalPlane;
            }
            set
            {
                _ExtractLocalPlane = value;
                RaisedPropertyChanged("ExtractLocalPlane");
            }
        }

        public string ParameterSearchLabel
        {
            get
            {
                return _ParameterSearchLabel;
            }
            set
            {
                _ParameterSearchLabel = value;
                RaisedPropertyChanged("ParameterSearchLabel");
            }
        }

        public string OffsetLabel
        {
            get
            {
                return _OffsetLabel;
            }
            set
            {
                _OffsetLabel = value;
                RaisedPropertyChanged("OffsetLabel");
            }
        }

        /// <summary>
        /// Turning it on first turns ShowFeature off, then clears every highlight and runs the
        /// constraint-plane point search for the edited feature with the local plane selection
        /// type. Turning it off only clears highlights. The search result code is discarded.
        /// </summary>
        public bool ShowPlane
        {
            get
            {
                return _ShowPlane;
            }
            set
            {
                _ShowPlane = value;
                if (value)
                {
                    ShowFeature = false;

                    VisualizeSelection.UnhighLightEverything();
                    MainWindowM.TreeModel.FindPlaneConstraintPoints(FeaturePropertiesBeingDisplayed,
                        (AutoFeatureExtractPCSelectionType)LocalPlanePointCloudSelectionTypeIndex, AutoExtractSelectionConstraintText);
                }
                else
                {
                    VisualizeSelection.UnhighLightEverything();
                }
                RaisedPropertyChanged("ShowPlane");
            }
        }

        /// <summary>
        /// Mirror of ShowPlane: turning it on clears ShowPlane, clears highlights, and runs the
        /// feature point search with both selection types.
        /// </summary>
        public bool ShowFeature
        {
            get
            {
                return _ShowFeature;
            }
            set
            {
                _ShowFeature = value;
                if (value)
                {
                    ShowPlane = false;
                    VisualizeSelection.UnhighLightEverything();
                    MainWindowM.TreeModel.FindFeatureConstraintPoints(FeaturePropertiesBeingDisplayed,
                        (AutoFeatureExtractPCSelectionType)AutoExtractPointCloudSelectionTypeIndex,
                        AutoExtractSelectionConstraintText, (AutoFeatureExtractPCSelectionType)LocalPlanePointCloudSelectionTypeIndex);
                }
                else
                {
                    VisualizeSelection.UnhighLightEverything();
                }
                RaisedPropertyChanged("ShowFeature");
            }
        }

        /// <summary>
        /// A user change clears the chosen local plane clouds. Because that list is the one stored
        /// in the feature's properties, the stored selection is emptied as well. During loading the
        /// clear is skipped, so stored names survive. SpecificPC shows the names list.
        /// </summary>
        public int LocalPlanePointCloudSelectionTypeIndex
        {
            get
            {
                return _LocalPlanePointCloudSelectionTypeIndex;
            }
            set
            {
                _LocalPlanePointCloudSelectionTypeIndex = value;
                if (LocalPlanePointCloudNamesSelectedValue != null && !UiInitializationInprogress)
                {
                    LocalPlanePointCloudNamesSelectedValue.Clear();
                }
                if (_LocalPlanePointCloudSelectionTypeIndex == (int)AutoFeatureExtractPCSelectionType.SpecificPC)
                {
                    LocalPlanePointCloudNamesSourceVisibilty = Visibility.Visible;
                }
                else
                {
                    LocalPlanePointCloudNamesSourceVisibilty = Visibility.Collapsed;
                }
                RaisedPropertyChanged("LocalPlanePointCloudSelectionTypeIndex");
            }
        }

        /// <summary>
        /// Written into the feature's OutlierRejection on OK and before each search; separate from
        /// the fitting panel's FittingOutlierRejection.
        /// </summary>
        public double OutlierRejection
        {
            get
            {
                return _OutlierRejection;
            }
            set
            {
                _OutlierRejection = value;
                RaisedPropertyChanged("OutlierRejection");
            }
        }

        public Visibility LocalPlanePointCloudNamesSourceVisibilty
        {
            get
            {
                return _LocalPlanePointCloudNamesSourceVisibilty;
            }
            set
            {
                _LocalPlanePointCloudNamesSourceVisibilty = value;
                RaisedPropertyChanged("LocalPlanePointCloudNamesSourceVisibilty");
            }
        }

        /// <summary>
        /// Visible for circle, slot, rectangle, cylinder, cone and plane; collapsed for sphere and
        /// point.
        /// </summary>
        public Visibility DepthVisibility
        {
            get
            {
                return _DepthVisibility;
            }
            set
            {
                _DepthVisibility = value;
                RaisedPropertyChanged("DepthVisibility");
            }
        }
        #endregion
        #endregion
    }
}
