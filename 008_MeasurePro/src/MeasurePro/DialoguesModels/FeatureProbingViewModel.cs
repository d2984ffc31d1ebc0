/*
 * Backs the feature-probing dialog: it fills the combo boxes for feature type, constraint plane,
 * probing mode and fitting type, and shows or hides the offset and constraint fields for the
 * chosen feature type. The begin button toggles a collection session through FeatureProbingModel,
 * subscribing to the TreeModel point or point-cloud event for the chosen mode; each arriving
 * item's display name is added to FittingInfo and the model refits. Ending through the toggle,
 * EndProbing or OK inserts a deep clone of the model's previousFeature into the tree under the
 * alignment frame of the first collected item, then unsubscribes and clears FittingInfo, while
 * cancel discards previousFeature. ProbingBegun, FittingInfo and previousFeature are the state
 * these paths share, so a session must be started before any end path has something to commit.
 */
using API.Globals;
using MeasurePro.Models;
using MeasurePro.Properties;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace MeasurePro.DialoguesModels
{
    public class FeatureProbingViewModel : WithNotification
    {
        /// <summary>
        /// Source of the TreeModel used for plane names, instrument lookup and feature insertion,
        /// and owner of the point-count display that the probing paths show and reset.
        /// </summary>
        private MainWindowM mainWindow;
        private FeatureWindow FeatureWindow;
        /// <summary>
        /// The same object as mainWindow.FeatureProbingModel, assigned in the constructor; the
        /// preview and reverse-offset setters call into it, so it must be set before those
        /// properties are written.
        /// </summary>
        public FeatureProbingModel FeatureProbingModel;
        /// <summary>
        /// Not assigned in this class; the begin path writes its GDTValue after a successful start,
        /// so it must be set from outside before probing begins.
        /// </summary>
        public IProbeable probingInstrumentViewModel;
        /// <summary>
        /// Re-read from the probing combo text on every begin-button click, and read by the end
        /// paths to decide whether FittingInfo[0] names a point feature or a point cloud.
        /// </summary>
        public ProbingType ProbingTypeSelected;
        /// <summary>
        /// True only between a successful StartDataCollection and a successful end or cancel; it
        /// decides whether the begin button starts or ends a session.
        /// </summary>
        public bool ProbingBegun;

        private ObservableCollection<string> _FeatureTypeListComboboxSource = new ObservableCollection<string>();
        private ObservableCollection<string> _PlaneNameComboSource = new ObservableCollection<string>();
        private ObservableCollection<string> _ProbingTypeComboboxSource = new ObservableCollection<string>();
        private ObservableCollection<string> _FittingTypeComboSource = new ObservableCollection<string>();

        private Visibility _PlaneConstrainVis;
        private Visibility _CancelVisibility;
        private Visibility _RadiusConstraintVis;
        private Visibility _RadialOffsetVisibility;
        private Visibility _PlanarOffsetVisibility;
        private string _FeatureName;
        private string _OutlierRejectionValue;
        private string _RadiusConstraintValue;
        private string _GDTTolderanceValue;
        private string _BeginButtonText;
        /// <summary>
        /// Holds a combo index that the code casts directly to FeatureType, so the feature combo
        /// order must match the enum order.
        /// </summary>
        private int _FeatureTypeSelected;
        private int _PlaneSelected;
        /// <summary>
        /// An index into ProbingTypeComboboxSource, not a ProbingType value; its meaning depends on
        /// which list PopulateProbeTypeList built.
        /// </summary>
        private int _ProbingTypeSelected;
        private int _FittingTypeSelected;
        private bool _PlaneConstrainEnable;
        private bool _ConstructFuncEnabled;
        private bool _PreviewEnabled;
        private double _RadialOffset;
        private double _PlanarOffset;
        private bool _ReverseRadialOffsetEnabled;
        private bool _ReversePlanarOffsetEnabled;
        private bool _RadiusConstriantEnabled;
        private DelegateCommand _ProbingBeginCommand;
        private DelegateCommand _ProbingCancelCommand;
        private DelegateCommand _OkCommand;

        public ObservableCollection<string> FeatureTypeListComboboxSource { get => _FeatureTypeListComboboxSource; set { _FeatureTypeListComboboxSource = value; RaisedPropertyChanged("FeatureTypeListComboboxSource"); } }
        public ObservableCollection<string> PlaneNameComboSource { get => _PlaneNameComboSource; set { _PlaneNameComboSource = value; RaisedPropertyChanged("PlaneNameComboSource"); } }
        public ObservableCollection<string> ProbingTypeComboboxSource { get => _ProbingTypeComboboxSource; set { _ProbingTypeComboboxSource = value; RaisedPropertyChanged("ProbingTypeComboboxSource"); } }
        public ObservableCollection<string> FittingTypeComboSource { get => _FittingTypeComboSource; set { _FittingTypeComboSource = value; RaisedPropertyChanged("FittingTypeComboSource"); } }
        public Visibility PlaneConstrainVis { get => _PlaneConstrainVis; set { _PlaneConstrainVis = value; RaisedPropertyChanged("PlaneConstrainVis"); } }
        public Visibility CancelVisibility { get => _CancelVisibility; set { _CancelVisibility = value; RaisedPropertyChanged("CancelVisibility"); } }
        public Visibility RadiusConstraintVis { get => _RadiusConstraintVis; set { _RadiusConstraintVis = value; RaisedPropertyChanged("RadiusConstraintVis"); } }
        public Visibility RadialOffsetVisibility { get => _RadialOffsetVisibility; set { _RadialOffsetVisibility = value; RaisedPropertyChanged("RadialOffsetVisibility"); } }
        public Visibility PlanarOffsetVisibility { get => _PlanarOffsetVisibility; set { _PlanarOffsetVisibility = value; RaisedPropertyChanged("PlanarOffsetVisibility"); } }
        public string FeatureName { get => _FeatureName; set { _FeatureName = value; RaisedPropertyChanged("FeatureName"); } }
        public string OutlierRejectionValue { get => _OutlierRejectionValue; set { _OutlierRejectionValue = value; RaisedPropertyChanged("OutlierRejectionValue"); } }
        public string RadiusConstraintValue { get => _RadiusConstraintValue; set { _RadiusConstraintValue = value; RaisedPropertyChanged("RadiusConstraintValue"); } }
        public string GDTTolderanceValue { get => _GDTTolderanceValue; set { _GDTTolderanceValue = value; RaisedPropertyChanged("GDTTolderanceValue"); } }
        public string BeginButtonText { get => _BeginButtonText; set { _BeginButtonText = value; RaisedPropertyChanged("BeginButtonText"); } }
        /// <summary>
        /// Each change rebuilds the plane list before notifying, so the plane combo always reflects
        /// the tree's current planes.
        /// </summary>
        public int FeatureTypeSelected
        {
            get => _FeatureTypeSelected;
            set
            {
                _FeatureTypeSelected = value;
                PopulatePlaneList();
                RaisedPropertyChanged("FeatureTypeSelected");
            }
        }


        public int PlaneSelected { get => _PlaneSelected; set { _PlaneSelected = value; RaisedPropertyChanged("PlaneSelected"); } }
        /// <summary>
        /// Raises both the backing-field name and the property name, so bindings under either name
        /// are refreshed.
        /// </summary>
        public int ProbingIndexSelected { get => _ProbingTypeSelected; set { _ProbingTypeSelected = value; RaisedPropertyChanged("ProbingTypeSelected"); RaisedPropertyChanged("ProbingIndexSelected"); } }
        public int FittingTypeSelected { get => _FittingTypeSelected; set { _FittingTypeSelected = value; RaisedPropertyChanged("FittingTypeSelected"); } }
        public bool PlaneConstrainEnable { get => _PlaneConstrainEnable; set { _PlaneConstrainEnable = value; RaisedPropertyChanged("PlaneConstrainEnable"); } }
        public bool ConstructFuncEnabled { get => _ConstructFuncEnabled; set { _ConstructFuncEnabled = value; RaisedPropertyChanged("ConstructFuncEnabled"); } }
        /// <summary>
        /// The stored value is set before the model is told, and the model is called on every
        /// assignment, whether true or false.
        /// </summary>
        public bool PreviewEnabled
        {
            get => _PreviewEnabled;
            set
            {
                _PreviewEnabled = value; FeatureProbingModel.EnablePreview();
                RaisedPropertyChanged("PreviewEnabled");
            }
        }
        public double RadialOffset { get => _RadialOffset; set { _RadialOffset = value; RaisedPropertyChanged("RadialOffset"); } }
        public double PlanarOffset { get => _PlanarOffset; set { _PlanarOffset = value; RaisedPropertyChanged("PlanarOffset"); } }
        /// <summary>
        /// As with the preview toggle, the model's reverse call runs on every assignment after the
        /// flag is stored.
        /// </summary>
        public bool ReverseRadialOffsetEnabled
        {
            get => _ReverseRadialOffsetEnabled;
            set
            {
                _ReverseRadialOffsetEnabled = value;
                FeatureProbingModel.ReverseRadialPreview();
                RaisedPropertyChanged("ReverseRadialOffsetEnabled");
            }
        }
        public bool ReversePlanarOffsetEnabled
        {
            get => _ReversePlanarOffsetEnabled;
            set
            {
                _ReversePlanarOffsetEnabled = value;
                FeatureProbingModel.ReversePlanarPreview();
                RaisedPropertyChanged("ReversePlanarOffsetEnabled");
            }
        }
        public bool RadiusConstriantEnabled { get => _RadiusConstriantEnabled; set { _RadiusConstriantEnabled = value; RaisedPropertyChanged("RadiusConstriantEnabled"); } }
        
        public ICommand ProbingBeginCommand { get => _ProbingBeginCommand; }
        public ICommand ProbingCancelCommand { get => _ProbingCancelCommand; }
        public ICommand OkCommand { get => _OkCommand; }

        /// <summary>
        /// The model and window references are taken first because the list builders and setters
        /// below depend on them; the commands are created last, so if an earlier step throws, the
        /// catch only logs and the commands stay null.
        /// </summary>
        public FeatureProbingViewModel(MainWindowM MainWindowM_)
        {
            try
            {
                mainWindow = MainWindowM_;
                FeatureWindow = MainWindowM_.MainWin.FeatureWindow;
                FeatureProbingModel = MainWindowM_.FeatureProbingModel;

                // Registers this instance with both the window and the model before any list is
                // filled.
                FeatureWindow.SetFeatureProbeUserControl(this);
                mainWindow.FeatureProbingModel.SetFeatureProbingViewModel(this);

                PopulateFeaturesList();
                PopulatePlaneList();
                PopulateProbeTypeList();
                PopulateFittingTypeList();
                // Index 1 of the fitting list, which follows FittingType enum order as built by
                // PopulateFittingTypeList.
                FittingTypeSelected = 1; //By default select the L2-Fit Type

                BeginButtonText = Resources.DialogueBegin;
                ProbingBegun = false;
                ConstructFuncEnabled = true;
                CancelVisibility = Visibility.Collapsed;
                RadiusConstraintVis = Visibility.Collapsed;
                RadialOffsetVisibility = Visibility.Collapsed;
                PlanarOffsetVisibility = Visibility.Collapsed;
                // Default texts for the outlier, radius-constraint and GDT tolerance boxes; they
                // are kept as strings.
                OutlierRejectionValue = "5";
                RadiusConstraintValue = "0";
                GDTTolderanceValue = "0.5";
                RadiusConstriantEnabled = false;

                // The lambdas drop the bool results of the begin and cancel handlers; only direct
                // callers see them.
                _ProbingBeginCommand = new DelegateCommand(() => { FilterBeginClickedCommand(); });
                _ProbingCancelCommand = new DelegateCommand(() => { FilterCancelClickedCommand(); });
                _OkCommand = new DelegateCommand(() => { OkClickedCommand(); });
            }
            catch (Exception ex)
            {
                // Like every method here, any exception is logged with message and stack trace and
                // not rethrown, so callers get the method's default result, such as false or null.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Fills the feature-type combo with one display string per FeatureType value, in enum
        /// order, then drops the last entry.
        /// </summary>
        private void PopulateFeaturesList()
        {
            try
            {
                // Returns early once more than one entry exists, so repeated calls do not append
                // duplicates.
                if (FeatureTypeListComboboxSource.Count > 1)
                    return;

                foreach (FeatureType featureType in Enum.GetValues(typeof(FeatureType)))
                {
                    var featuretypestr = MeasureProUtilities.FeatureTypeToString(featureType);
                    FeatureTypeListComboboxSource.Add(featuretypestr);
                }

                //Unknown is the last element which does not need to be displayed in the dialogue
                FeatureTypeListComboboxSource.RemoveAt(FeatureTypeListComboboxSource.Count - 1);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Rebuilds the constraint-plane list from the tree, keeping only Plane features and in the
        /// order GetAllFeatureOrdered returns them.
        /// </summary>
        private void PopulatePlaneList()
        {
            try
            {
                // With no tree, the previous list contents are left unchanged and only a warning
                // is logged.
                if (mainWindow.TreeModel == null)
                {
                    LogError.logger.Warn("mainWindow.TreeModel is null");
                    return;
                }

                // Cleared first so planes removed from the tree do not linger in the combo.
                PlaneNameComboSource.Clear();
                var features = mainWindow.TreeModel.GetAllFeatureOrdered();
                foreach (var feature in features)
                {
                    if(feature.FeatureDetails.Featuretype == FeatureType.Plane)
                        PlaneNameComboSource.Add(feature.FeatureDetails.FeatureName);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// All probing types are offered only if a tree model with an active laser tracker exists;
        /// otherwise only single point and continuous time are offered.
        /// </summary>
        public void PopulateProbeTypeList()
        {
            // Public so the list can be rebuilt when the active instrument changes; it is cleared
            // on every call, which changes what each index means.
            try
            {
                ProbingTypeComboboxSource.Clear();
                // Entries in the laser-tracker branch follow ProbingType enum order, converted
                // through ProbingTypeToString.
                var ProbingTypeList = Enum.GetValues(typeof(ProbingType)).Cast<ProbingType>().ToList();

                // The null-conditional yields null when no tree exists, which selects the
                // two-entry branch.
                var laser = mainWindow.TreeModel?.GetActiveInstrument(InstrumentType.LaserTracker);
                if (laser != null)
                {
                    foreach (var probingType in ProbingTypeList)
                        ProbingTypeComboboxSource.Add(ProbingTypeToString(probingType));
                }
                else
                {
                    //Only ContinuousTime & SinglePoint mode supported for Romer
                    ProbingTypeComboboxSource.Add(Resources.DialogueSinglePoint);
                    // Added in this order, so index 0 is SinglePoint and index 1 is ContinuousTime
                    // in this branch.
                    ProbingTypeComboboxSource.Add(Resources.DialogueContinuousTime);
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Fills the fitting combo once, one string per FittingType value in enum order; the guard
        /// skips later calls once any entry exists.
        /// </summary>
        private void PopulateFittingTypeList()
        {
            try
            {
                if (FittingTypeComboSource.Count > 0)
                    return;

                foreach (FittingType fitting in Enum.GetValues(typeof(FittingType)))
                {
                    var fittingStr = MeasureProUtilities.FittingTypeToString(fitting);
                    FittingTypeComboSource.Add(fittingStr);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Maps the four probing modes to their resource strings; any other value falls through to
        /// return null. These strings must parse back through ToEnum when a session begins.
        /// </summary>
        private string ProbingTypeToString(ProbingType type)
        {
            try
            {
                switch (type)
                {
                    case ProbingType.SinglePoint:
                        return Resources.DialogueSinglePoint;
                    case ProbingType.StablePoint:
                        return Resources.DialogueStablePoint;
                    case ProbingType.ContinuousTime:
                        return Resources.DialogueContinuousTime;
                    case ProbingType.ContinuousDistance:
                        return Resources.DialogueContinuousDistance;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Sets the default feature name and which constraint and offset fields are visible for a
        /// feature type. Round types (Circle, Sphere, Cone, Cylinder, Slot) get the model's
        /// InstrumentOffset as RadialOffset, Plane gets it as PlanarOffset, and every other offset
        /// is zeroed. Types with no case leave all fields as they were.
        /// </summary>
        public void UpdateFeaturesOptionsBasedOnSelection(FeatureType value)
        {
            try
            {
                switch (value)
                {
                    case FeatureType.Point:
                        // Point shows no constraint or offset fields and zeroes both offsets.
                        FeatureName = Resources.Point;
                        PlaneConstrainEnable = false;
                        PlaneConstrainVis = Visibility.Collapsed;
                        RadiusConstraintVis = Visibility.Collapsed;
                        RadialOffsetVisibility = Visibility.Collapsed;
                        PlanarOffsetVisibility = Visibility.Collapsed;
                        RadialOffset = 0.0;
                        PlanarOffset = 0.0;
                        break;
                    case FeatureType.Plane:
                        FeatureName = Resources.Plane;
                        PlaneConstrainEnable = false;
                        PlaneConstrainVis = Visibility.Collapsed;
                        RadiusConstraintVis = Visibility.Collapsed;
                        RadialOffsetVisibility = Visibility.Collapsed;
                        PlanarOffsetVisibility = Visibility.Visible;
                        RadialOffset = 0.0;
                        // For a plane, the instrument offset is applied along the plane direction
                        // rather than radially.
                        PlanarOffset = FeatureProbingModel.InstrumentOffset;
                        break;
                    case FeatureType.Circle:
                        FeatureName = Resources.Circle;
                        // Circle is one of the three types (with Line and Slot) that enable the
                        // plane constraint; the plane list is refreshed so it offers the tree's
                        // current planes.
                        PlaneConstrainEnable = true;
                        PlaneConstrainVis = Visibility.Visible;
                        PopulatePlaneList();
                        RadialOffsetVisibility = Visibility.Visible;
                        PlanarOffsetVisibility = Visibility.Visible;
                        // Circle shows both offset fields, but only the radial one is seeded with
                        // the instrument offset; planar starts at 0.
                        RadialOffset = FeatureProbingModel.InstrumentOffset;
                        PlanarOffset = 0.0;
                        break;
                    // Sphere, Cone and Cylinder do not set RadiusConstraintVis, so it keeps
                    // whatever value it had before.
                    case FeatureType.Sphere:
                        FeatureName = Resources.Sphere;
                        PlaneConstrainEnable = false;
                        PlaneConstrainVis = Visibility.Collapsed;
                        RadialOffsetVisibility = Visibility.Visible;
                        PlanarOffsetVisibility = Visibility.Collapsed;
                        RadialOffset = FeatureProbingModel.InstrumentOffset;
                        PlanarOffset = 0.0;
                        break;
                    // Line is plane-constrained but has no offsets, so both are zeroed and hidden.
                    case FeatureType.Line:
                        FeatureName = Resources.Line;
                        PlaneConstrainEnable = true;
                        PlaneConstrainVis = Visibility.Visible;
                        RadiusConstraintVis = Visibility.Collapsed;
                        RadialOffsetVisibility = Visibility.Collapsed;
                        PlanarOffsetVisibility = Visibility.Collapsed;
                        PopulatePlaneList();
                        RadialOffset = 0.0;
                        PlanarOffset = 0.0;
                        break;
                    case FeatureType.Cone:
                        FeatureName = Resources.Cone;
                        PlaneConstrainEnable = false;
                        PlaneConstrainVis = Visibility.Collapsed;
                        RadialOffsetVisibility = Visibility.Visible;
                        PlanarOffsetVisibility = Visibility.Collapsed;
                        RadialOffset = FeatureProbingModel.InstrumentOffset;
                        PlanarOffset = 0.0;
                        break;
                    case FeatureType.Cylinder:
                        FeatureName = Resources.Cylinder;
                        PlaneConstrainEnable = false;
                        PlaneConstrainVis = Visibility.Collapsed;
                        RadialOffsetVisibility = Visibility.Visible;
                        PlanarOffsetVisibility = Visibility.Collapsed;
                        RadialOffset = FeatureProbingModel.InstrumentOffset;
                        PlanarOffset = 0.0;
                        break;
                    // Slot mirrors Circle: plane constraint on, both offset fields visible, radial
                    // seeded with the instrument offset.
                    case FeatureType.Slot:
                        FeatureName = Resources.Slot;
                        PlaneConstrainEnable = true;
                        PlaneConstrainVis = Visibility.Visible;
                        RadiusConstraintVis = Visibility.Collapsed;
                        PopulatePlaneList();
                        RadialOffsetVisibility = Visibility.Visible;
                        PlanarOffsetVisibility = Visibility.Visible;
                        RadialOffset = FeatureProbingModel.InstrumentOffset;
                        PlanarOffset = 0.0;
                        break;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Handles each point added to the tree during a point-mode session: its display name is
        /// appended to FittingInfo, Fit runs over the whole list, and the shown count is updated.
        /// </summary>
        private void ProbingPointAddedEventHandler(object sender, PointFeatureAddedEventArgs e)
        {
            try
            {
                FeatureProbingModel.FittingInfo.Add(e.NodeDisplayName);
                FeatureProbingModel.Fit();
                mainWindow.PointCloudCountVisibility = Visibility.Visible;
                mainWindow.PointCloudCount = FeatureProbingModel.FittingInfo.Count.ToString();

                //Set the Offset textboxes to show the last points' offsets as default.
                if (FeatureProbingModel.FittingInfo.Count == 1)
                {
                    switch ((FeatureType)FeatureTypeSelected)
                    {
                        case FeatureType.Plane:
                            {
                                // Plane takes the point's RadialOffset value into PlanarOffset;
                                // Point and Line have no case and change nothing.
                                PlanarOffset = e.SinglePointFeature.FeatureProperties.Offsets.RadialOffset;
                                break;
                            }
                        case FeatureType.Circle:
                            {
                                RadialOffset = e.SinglePointFeature.FeatureProperties.Offsets.RadialOffset;
                                break;
                            }
                        case FeatureType.Sphere:
                            {
                                RadialOffset = e.SinglePointFeature.FeatureProperties.Offsets.RadialOffset;
                                break;
                            }
                        case FeatureType.Cone:
                            {
                                RadialOffset = e.SinglePointFeature.FeatureProperties.Offsets.RadialOffset;
                                break;
                            }
                        case FeatureType.Cylinder:
                            {
                                RadialOffset = e.SinglePointFeature.FeatureProperties.Offsets.RadialOffset;
                                break;
                            }
                        case FeatureType.Slot:
                            {
                                RadialOffset = e.SinglePointFeature.FeatureProperties.Offsets.RadialOffset;
                                break;
                            }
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
        /// Handles point clouds during a continuous-mode session; only the first cloud is taken,
        /// and later clouds are ignored while FittingInfo is non-empty.
        /// </summary>
        private void ProbingPointCloudAddedEventHandler(object sender, PointCloudAddedEventArgs e)
        {
            try
            {
                if (FeatureProbingModel.FittingInfo.Count == 0)
                {
                    FeatureProbingModel.FittingInfo.Add(e.NodeDisplayName);
                    FeatureProbingModel.Fit();
                    mainWindow.PointCloudCountVisibility = Visibility.Visible;
                    mainWindow.PointCloudCount = FeatureProbingModel.FittingInfo.Count.ToString();
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Toggles a session: when idle it starts collection and subscribes one handler; when
        /// active it ends collection, commits previousFeature and unsubscribes. It returns true
        /// only if the start or end call succeeded, and a failed end leaves ProbingBegun, the
        /// subscription and FittingInfo as they were.
        /// </summary>
        public bool FilterBeginClickedCommand() 
        {
            bool isSucess = false;
            try
            {
                // The combo text is mapped back to a ProbingType, so the combo's strings must
                // parse with ToEnum; the index refers to the current ProbingTypeComboboxSource,
                // which holds only two entries when no laser tracker is active, so index 1 there
                // means ContinuousTime.
                ProbingTypeSelected = ProbingTypeComboboxSource[ProbingIndexSelected].ToEnum<ProbingType>();
                if (ProbingBegun)
                {
                    if (FeatureProbingModel.EndDataCollection())
                    {
                        BeginButtonText = Resources.DialogueBegin;
                        ProbingBegun = false;
                        ConstructFuncEnabled = true;
                        PlaneConstrainEnable = true;
                        CancelVisibility = Visibility.Collapsed;

                        // previousFeature is what gets kept; when it is null, ending the session
                        // inserts nothing.
                        if (FeatureProbingModel.previousFeature != null)
                        {
                            string newAlignmentName;

                            // Point modes look up FittingInfo[0] as a point feature and continuous
                            // modes as a point cloud; the first collected item's alignment frame
                            // becomes the new feature's frame. The fifth argument to InsertFeature
                            // is false here and true in the cloud branch.
                            if (ProbingTypeSelected == ProbingType.SinglePoint || ProbingTypeSelected == ProbingType.StablePoint)
                            {
                                newAlignmentName = mainWindow.TreeModel.GetPointFeature(FeatureProbingModel.FittingInfo[0]).AlignmentFrameName;

                                // A deep clone is inserted and previousFeature is then nulled, so
                                // the tree does not share the model's instance.
                                mainWindow.TreeModel.InsertFeature(FeatureProbingModel.previousFeature.DeepClone(),
                                    FeatureName, newAlignmentName, FeatureNominalType.Measured, false, "");
                            }
                            else
                            {
                                newAlignmentName = mainWindow.TreeModel.GetPointCloud(FeatureProbingModel.FittingInfo[0]).AlignmentFrameName;

                                mainWindow.TreeModel.InsertFeature(FeatureProbingModel.previousFeature.DeepClone(),
                                    FeatureName, newAlignmentName, FeatureNominalType.Measured, true, "");
                            }
                            FeatureProbingModel.previousFeature = null;
                        }

                        mainWindow.PointCloudCountVisibility = Visibility.Hidden;
                        mainWindow.PointCloudCount = "";
                        isSucess = true;

                        // Both handlers are removed whichever one was added; removing a delegate
                        // that was never subscribed does nothing. FittingInfo is cleared only
                        // after FittingInfo[0] has been read above.
                        TreeModel.PointCloudAddedEvent -= ProbingPointCloudAddedEventHandler;
                        TreeModel.PointFeatureAddedEvent -= ProbingPointAddedEventHandler;
                        FeatureProbingModel.FittingInfo.Clear();
                    }
                }
                else
                {
                    // UI state changes only if the model reports that collection started.
                    if (FeatureProbingModel.StartDataCollection())
                    {
                        BeginButtonText = Resources.DialogueEnd;
                        ProbingBegun = true;
                        ConstructFuncEnabled = false;
                        PlaneConstrainEnable = false;
                        CancelVisibility = Visibility.Visible;
                        // Clears the instrument's GDT value at the start of each session.
                        probingInstrumentViewModel.GDTValue = "";

                        // Exactly one handler is attached per start: continuous modes listen for
                        // point clouds, while SinglePoint and StablePoint listen for individual
                        // points.
                        if (ProbingTypeSelected == ProbingType.ContinuousTime || ProbingTypeSelected == ProbingType.ContinuousDistance)
                            TreeModel.PointCloudAddedEvent += ProbingPointCloudAddedEventHandler;
                        else
                            TreeModel.PointFeatureAddedEvent += ProbingPointAddedEventHandler;

                        isSucess = true;
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return isSucess;
        }



        /// <summary>
        /// Discards the session: if probing and the end call succeeds, it resets the UI,
        /// unsubscribes and drops previousFeature without inserting it. FittingInfo is cleared and
        /// true is returned even when no session was active or ending failed.
        /// </summary>
        public bool FilterCancelClickedCommand()
        {
            bool isSucess = false;
            try
            {
                if (ProbingBegun && FeatureProbingModel.EndDataCollection())
                {
                    BeginButtonText = Resources.DialogueBegin;
                    ProbingBegun = false;
                    ConstructFuncEnabled = true;
                    PlaneConstrainEnable = true;
                    CancelVisibility = Visibility.Collapsed;

                    TreeModel.PointCloudAddedEvent -= ProbingPointCloudAddedEventHandler;
                    TreeModel.PointFeatureAddedEvent -= ProbingPointAddedEventHandler;
                    FeatureProbingModel.previousFeature = null;
                    mainWindow.PointCloudCountVisibility = Visibility.Hidden;
                    mainWindow.PointCloudCount = "";
                    // Resets the popup-suppression flag on cancel.
                    MeasureProUtilities.HidePopups = false;
                }
                isSucess = true;
                FeatureProbingModel.FittingInfo.Clear();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return isSucess;
        }

        /// <summary>
        /// Refreshes the model's instrument offset, then reapplies the options for the current
        /// feature type so the offset boxes pick up the new value; this also resets FeatureName to
        /// the type's default.
        /// </summary>
        public void SetInstrumentOffset()
        {
            try
            {
                FeatureProbingModel.SetInstrumentOffset();
                UpdateFeaturesOptionsBasedOnSelection((FeatureType)FeatureTypeSelected);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Ends the session's UI state and commits previousFeature without calling
        /// EndDataCollection. It uses the ProbingTypeSelected captured at the last click, and it
        /// runs the same insert path as the toggle.
        /// </summary>
        public void EndProbing()
        {
            try
            {
                BeginButtonText = Resources.DialogueBegin;
                ProbingBegun = false;
                ConstructFuncEnabled = true;
                PlaneConstrainEnable = true;
                CancelVisibility = Visibility.Collapsed;

                if (FeatureProbingModel.previousFeature != null)
                {
                    string newAlignmentName;

                    if (ProbingTypeSelected == ProbingType.SinglePoint || ProbingTypeSelected == ProbingType.StablePoint)
                    {
                        newAlignmentName = mainWindow.TreeModel.GetPointFeature(FeatureProbingModel.FittingInfo[0]).AlignmentFrameName;

                        mainWindow.TreeModel.InsertFeature(FeatureProbingModel.previousFeature.DeepClone(),
                            FeatureName, newAlignmentName, FeatureNominalType.Measured, false, "");
                    }
                    else
                    {
                        newAlignmentName = mainWindow.TreeModel.GetPointCloud(FeatureProbingModel.FittingInfo[0]).AlignmentFrameName;

                        mainWindow.TreeModel.InsertFeature(FeatureProbingModel.previousFeature.DeepClone(),
                            FeatureName, newAlignmentName, FeatureNominalType.Measured, true, "");
                    }
                    FeatureProbingModel.previousFeature = null;
                }
                // The count reset and the FittingInfo clear go through InvokeUIAction, so
                // FittingInfo[0] has to be read before this point.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    mainWindow.PointCloudCountVisibility = Visibility.Hidden;
                    mainWindow.PointCloudCount = "";
                    FeatureProbingModel.FittingInfo.Clear();
                });

                TreeModel.PointCloudAddedEvent -= ProbingPointCloudAddedEventHandler;
                TreeModel.PointFeatureAddedEvent -= ProbingPointAddedEventHandler;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Closes the dialog. If probing, it ends collection, unsubscribes before inserting, and
        /// names the new feature from previousFeature's own FeatureName rather than the dialog's
        /// FeatureName, passing false as the fifth argument in both modes. FittingInfo is cleared
        /// whether or not the end call succeeded, but ProbingBegun stays true on failure.
        /// </summary>
        public void OkClickedCommand()
        {
            try
            {
                if (ProbingBegun)
                {
                    if (FeatureProbingModel.EndDataCollection())
                    {
                        BeginButtonText = Resources.DialogueBegin;
                        ProbingBegun = false;
                        ConstructFuncEnabled = true;
                        PlaneConstrainEnable = true;
                        CancelVisibility = Visibility.Collapsed;

                        TreeModel.PointCloudAddedEvent -= ProbingPointCloudAddedEventHandler;
                        TreeModel.PointFeatureAddedEvent -= ProbingPointAddedEventHandler;

                        if (FeatureProbingModel.previousFeature != null)
                        {
                            string newAlignmentName;

                            if (ProbingTypeSelected == ProbingType.SinglePoint || ProbingTypeSelected == ProbingType.StablePoint)
                            {
                                newAlignmentName = mainWindow.TreeModel.GetPointFeature(FeatureProbingModel.FittingInfo[0]).AlignmentFrameName;
                            }
                            else
                            {
                                newAlignmentName = mainWindow.TreeModel.GetPointCloud(FeatureProbingModel.FittingInfo[0]).AlignmentFrameName;
                            }

                            mainWindow.TreeModel.InsertFeature(FeatureProbingModel.previousFeature.DeepClone(),
                                FeatureProbingModel.previousFeature.FeatureDetails.FeatureName, newAlignmentName, FeatureNominalType.Measured, false, "");
                            FeatureProbingModel.previousFeature = null;
                        }
                    }
                    FeatureProbingModel.FittingInfo.Clear();
                }
                // Runs whether or not a session was active, so the count display is always hidden
                // on OK.
                mainWindow.PointCloudCountVisibility = Visibility.Hidden;
                // The null check only decides whether the count is reset to an empty string.
                if (mainWindow.PointCloudCount != null)
                {
                    mainWindow.PointCloudCount = "";
                }

                // A collection is forced before the features pane is hidden on the UI thread.
                MeasureProUtilities.ForceGarbageCollector();
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    mainWindow.MainWin.FeaturesContent.Hide();
                });
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
    }
}
