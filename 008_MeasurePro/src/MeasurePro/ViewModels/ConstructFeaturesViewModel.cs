/*
 * Builds new geometric features from the input on the construct-feature panel. The panel binds to
 * the lists, selections and numeric inputs exposed here. The ok command shows a loading animation
 * and runs Construct on a new thread. Construct switches on the selected feature type and
 * construct method, fetches source features from MainWindow_.TreeModel by the names picked in up
 * to three name lists, computes the new geometry and passes it to one of ConstructFeaturesModel's
 * Create methods. UpdateFeaturesOptionsBasedOnSelection and UpdateFeaturesMenu re-initialise the
 * create control and reset default inputs when the selection changes. Unit and active-frame change
 * events redraw the last shown feature's results through ShowFeatureExtractionResults.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using API.Globals;
using MeasurePro.Models;
using MeasurePro.Properties;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;

namespace MeasurePro.ViewModels
{
    /// <summary>
    /// View model behind the construct-feature panel. It holds the panel's current selections and
    /// typed-in values between calls, so Construct reads whatever the bindings last wrote here
    /// rather than taking parameters. Most methods wrap their work in try/catch blocks that log the
    /// exception message and stack trace and then carry on, so a failure leaves the panel usable
    /// but silently skips the operation.
    /// </summary>
    public class ConstructFeaturesViewModel : WithNotification
    {
        #region Model
        /// <summary>
        /// Main window model passed to the constructor. Construct uses its TreeModel to look up
        /// source features by name, the constructor takes its ConstructFeaturesModel and the
        /// FeatureWindow of its MainWin, and the cancel command hides panel content through it.
        /// </summary>
        public MainWindowM MainWindow_ { get; set; }
        /// <summary>
        /// Receives every feature built by Construct through its CreatePoint, CreatePlane,
        /// CreateCircle, CreateSphere, CreateSlot, CreateCone, CreateCylinder, CreateLine and
        /// CreateRectangle calls. The constructor also registers this view model with it through
        /// SetConstructFeatureViewModel.
        /// </summary>
        public ConstructFeaturesModels ConstructFeaturesModel { get; set; }
        /// <summary>
        /// Last feature passed to ShowFeatureExtractionResults with a non-null argument. It is kept
        /// so that unit and frame change handlers can call ShowFeatureExtractionResults(null) and
        /// redraw the same feature. It stays null until the first feature is shown.
        /// </summary>
        public APIFeatureBase LatestFeatureDetailsDisplayed { get; private set; }
        #endregion

        #region Private Fields
        /// <summary>
        /// Frame reported by the most recent ActiveFrameChangedEvent, null until the first event
        /// arrives. The numerical branches of Construct read the static
        /// TreeModel.ActiveCoordinateFrame instead of this field.
        /// </summary>
        private CoordinateFrame ActiveFrame;

        /// <summary>
        /// Window that hosts the create-feature user control. The constructor fetches it from the
        /// main window and registers this view model on it, and both update methods call
        /// GetCreateUserControl().Initialize on it, so it must be set before either update method
        /// runs.
        /// </summary>
        FeatureWindow FeatureWindow;

        /// <summary>
        /// Display names of the feature types offered for construction, filled once by
        /// PopulateFeaturesList. The combo box index is stored in FeatureTypeSelected and compared
        /// with FeatureType values, so the list order must follow the enum order.
        /// </summary>
        ObservableCollection<string> _FeatureTypeListComboboxSource = new ObservableCollection<string>();
        /// <summary>
        /// Display names of the construct methods, one per API.Globals.ConstructMethod value in
        /// enum order, rebuilt by PopulateConstructType.
        /// </summary>
        private ObservableCollection<string> _ConstructTypeListComboboxSource = new ObservableCollection<string>();
        /// <summary>
        /// Display names of the submethods for the current type and method. Its selected index ends
        /// up in ConstructSubmethod.
        /// </summary>
        private ObservableCollection<string> _ConstructSubmethodTypeListComboboxSource = new ObservableCollection<string>();
        /// <summary>
        /// Names offered for the first source feature. FeatureName1 indexes into this list to
        /// produce FeatureNameStr1.
        /// </summary>
        private ObservableCollection<string> _FeatureNameOption1 = new ObservableCollection<string>();
        /// <summary>
        /// Names offered for the second source feature. FeatureName2 indexes into this list to
        /// produce FeatureNameStr2.
        /// </summary>
        private ObservableCollection<string> _FeatureNameOption2 = new ObservableCollection<string>();
        /// <summary>
        /// Names offered for the third source feature, used only where three inputs are needed
        /// (three-plane intersection and three-point rectangle).
        /// </summary>
        private ObservableCollection<string> _FeatureNameOption3 = new ObservableCollection<string>();
        /// <summary>
        /// Text lines describing the last shown feature. ShowFeatureExtractionResults replaces this
        /// collection, and both update methods clear it.
        /// </summary>
        private ObservableCollection<string> _FeatureResults = new ObservableCollection<string>();

        /// <summary>
        /// Visibility bound to the options shown before construction. It is collapsed in the
        /// constructor and again whenever results are shown.
        /// </summary>
        private Visibility _BeforeConstructOptionsVisibility;

        /// <summary>
        /// Construct method last chosen through UpdateFeaturesOptionsBasedOnSelection. It is passed
        /// by ref to the create control's Initialize, so that call can change it. Construct itself
        /// branches on the ConstructMethod property, not on this field.
        /// </summary>
        public ConstructMethod ActiveConstructMethod;

        /// <summary>
        /// Enables the construct controls. It is set to true in the constructor and by both update
        /// methods, and nothing here sets it to false.
        /// </summary>
        private bool _ConstructFuncEnabled;

        /// <summary>
        /// Index of the chosen feature type, which Construct compares with (int)FeatureType values.
        /// </summary>
        private int _FeatureTypeSelected;
        /// <summary>
        /// Index of the chosen construct method, which Construct compares with
        /// (int)API.Globals.ConstructMethod values.
        /// </summary>
        private int _ConstructMethod;
        /// <summary>
        /// Submethod index, whose meaning depends on the feature type and method. Construct casts
        /// it to SubmethodPointFeature, SubmethodPlaneFeature and the other submethod enums, so the
        /// same number selects a different operation per type. For circle and line intersection it
        /// is compared with 0 directly, and any other value does nothing.
        /// </summary>
        private int _ConstructSubmethod;
        /// <summary>
        /// Selected index in FeatureNameOption1. The setter turns it into FeatureNameStr1.
        /// </summary>
        private int _FeatureName1;
        /// <summary>
        /// Name of the first source feature that Construct looks up in the tree. It only changes
        /// when FeatureName1 is set with a usable index, so it can keep the name from an earlier
        /// selection.
        /// </summary>
        public string FeatureNameStr1;
        private int _FeatureName2;
        /// <summary>
        /// Name of the second source feature, for example the plane in projections or the offset
        /// helper whose axis or normal sets the offset direction.
        /// </summary>
        public string FeatureNameStr2;
        private int _FeatureName3;
        /// <summary>
        /// Name of the third source feature, read by the three-plane point intersection and the
        /// three-point rectangle.
        /// </summary>
        public string FeatureNameStr3;
        /// <summary>
        /// Name given to every feature that Construct creates.
        /// UpdateFeaturesOptionsBasedOnSelection presets it to the feature type's display name.
        /// </summary>
        private string _FeatureName;
        /// <summary>
        /// Caption of the ok button, set from Resources.OK in the constructor.
        /// </summary>
        private string _ConstructOkText;
        /// <summary>
        /// Radius used by numerical circle, sphere and cylinder construction, and passed to the
        /// cone's UpdateFeature as its last argument. The setter keeps only positive values.
        /// </summary>
        private double _CreateRadiusValue;
        /// <summary>
        /// X, Y and Z of the base point for numerical construction, in global coordinates before
        /// conversion into the active frame.
        /// </summary>
        private double _CreateXValue;
        private double _CreateYValue;
        private double _CreateZValue;
        /// <summary>
        /// I, J and K direction components for numerical plane, circle, slot, rectangle, cone and
        /// cylinder normals or axes. Nothing here normalises them.
        /// </summary>
        private double _CreateIValue;
        private double _CreateJValue;
        private double _CreateKValue;
        /// <summary>
        /// Extra numeric input whose role depends on type and method. In numerical construction it
        /// is the plane's first size, the line end X, the slot or rectangle axis X, and a cone or
        /// cylinder size. In features construction it is the offset distance, the sphere radius,
        /// the line length or the cylinder radius.
        /// </summary>
        private double _CreateParam1Value;
        /// <summary>
        /// Second extra input. It is the plane's third size slot, the line end Y, the slot or
        /// rectangle axis Y, the cone's first size in numerical construction, the first radius in
        /// line-slope cones, and the height in the point-based cylinder submethods.
        /// </summary>
        private double _CreateParam2Value;
        /// <summary>
        /// Third extra input. It is the plane's second size slot, the line end Z, the slot or
        /// rectangle axis Z, and the second radius in line-slope cones.
        /// </summary>
        private double _CreateParam3Value;
        /// <summary>
        /// Fourth extra input, used only by numerical slots and rectangles. For slots it is the
        /// last constructor argument and is also subtracted from Param5.
        /// </summary>
        private double _CreateParam4Value;
        /// <summary>
        /// Fifth extra input, used only by numerical slots (minus Param4) and rectangles (last
        /// UpdateFeature argument).
        /// </summary>
        private double _CreateParam5Value;

        /// <summary>
        /// Backing commands created once in the constructor. They are exposed read-only as ICommand
        /// so the view cannot replace them.
        /// </summary>
        private DelegateCommand _ConstructOkCommand;
        private DelegateCommand _ConstructCancelCommand;
        #endregion

        #region Public Fields
        /// <summary>
        /// Bound list of feature type names. The setter replaces the whole collection and raises a
        /// change, whereas Add and RemoveAt in PopulateFeaturesList change the existing collection
        /// and rely on its own collection notifications.
        /// </summary>
        public ObservableCollection<string> FeatureTypeListComboboxSource
        {
            get { return _FeatureTypeListComboboxSource; }
            set
            {
                _FeatureTypeListComboboxSource = value;
                RaisedPropertyChanged(nameof(FeatureTypeListComboboxSource));
            }
        }

        /// <summary>
        /// Bound list of construct method names. PopulateConstructType assigns a fresh collection
        /// through this setter, so the view rebinds before the names are added.
        /// </summary>
        public ObservableCollection<string> ConstructTypeListComboboxSource
        {
            get { return _ConstructTypeListComboboxSource; }
            set
            {
                _ConstructTypeListComboboxSource = value;
                RaisedPropertyChanged(nameof(ConstructTypeListComboboxSource));
            }
        }

        /// <summary>
        /// Bound submethod names. Nothing here fills this list.
        /// </summary>
        public ObservableCollection<string> ConstructSubmethodTypeListComboboxSource
        {
            get { return _ConstructSubmethodTypeListComboboxSource; }
            set
            {
                _ConstructSubmethodTypeListComboboxSource = value;
                RaisedPropertyChanged(nameof(ConstructSubmethodTypeListComboboxSource));
            }
        }

        /// <summary>
        /// Bound first-name list. If the list is replaced, FeatureNameStr1 keeps its old string
        /// until FeatureName1 is set again.
        /// </summary>
        public ObservableCollection<string> FeatureNameOption1
        {
            get { return _FeatureNameOption1; }
            set
            {
                _FeatureNameOption1 = value;
                RaisedPropertyChanged(nameof(FeatureNameOption1));
            }
        }
        /// <summary>
        /// Bound second-name list, read by the FeatureName2 setter.
        /// </summary>
        public ObservableCollection<string> FeatureNameOption2
        {
            get { return _FeatureNameOption2; }
            set
            {
                _FeatureNameOption2 = value;
                RaisedPropertyChanged(nameof(FeatureNameOption2));
            }
        }
        /// <summary>
        /// Bound third-name list, read by the FeatureName3 setter.
        /// </summary>
        public ObservableCollection<string> FeatureNameOption3
        {
            get { return _FeatureNameOption3; }
            set
            {
                _FeatureNameOption3 = value;
                RaisedPropertyChanged(nameof(FeatureNameOption3));
            }
        }
        /// <summary>
        /// Bound result lines. ShowFeatureExtractionResults assigns a new collection here after
        /// clearing the old one.
        /// </summary>
        public ObservableCollection<string> FeatureResults
        {
            get { return _FeatureResults; }
            set
            {
                _FeatureResults = value;
                RaisedPropertyChanged(nameof(FeatureResults));
            }
        }

        /// <summary>
        /// Visibility of the pre-construction options, raised through nameof so renaming stays in
        /// step.
        /// </summary>
        public Visibility BeforeConstructOptionsVisibility
        {
            get { return _BeforeConstructOptionsVisibility; }
            set
            {
                _BeforeConstructOptionsVisibility = value;
                RaisedPropertyChanged(nameof(BeforeConstructOptionsVisibility));
            }
        }

        /// <summary>
        /// Enabled flag for the construct controls, raised with a literal property name string.
        /// </summary>
        public bool ConstructFuncEnabled
        {
            get { return _ConstructFuncEnabled; }
            set
            {
                _ConstructFuncEnabled = value;
                RaisedPropertyChanged("ConstructFuncEnabled");
            }
        }
        
        /// <summary>
        /// Selected feature type as an int.
        /// </summary>
        public int FeatureTypeSelected
        {
            get { return _FeatureTypeSelected; }
            set
            {
                // Casting to FeatureType and back does not check the value, so any int, including
                // one outside the enum, is stored unchanged; Construct then matches no case and
                // creates nothing.
                FeatureType val = (FeatureType)value;
                _FeatureTypeSelected = (int)val;
                RaisedPropertyChanged("FeatureTypeSelected");
            }
        }

        /// <summary>
        /// Selected construct method as an int. Because this property shares its name with the
        /// API.Globals.ConstructMethod enum, Construct spells out the enum's full name when it
        /// compares values.
        /// </summary>
        public int ConstructMethod
        {
            get { return _ConstructMethod; }
            set
            {
                _ConstructMethod = value;
                RaisedPropertyChanged("ConstructMethod");
            }
        }

        /// <summary>
        /// Selected submethod index, read by Construct at the start of each features or
        /// intersection branch.
        /// </summary>
        public int ConstructSubmethod
        {
            get { return _ConstructSubmethod; }
            set
            {
                _ConstructSubmethod = value;
                RaisedPropertyChanged("ConstructSubmethod");
            }
        }

        /// <summary>
        /// Index chosen in the first name list. The setter also copies the matching name into
        /// FeatureNameStr1.
        /// </summary>
        public int FeatureName1
        {
            get { return _FeatureName1; }
            set
            {
                _FeatureName1 = value;
                // The copy is skipped when the list is empty or the index is negative (for example
                // -1), so FeatureNameStr1 then keeps its previous string while the index itself is
                // still stored.
                if (FeatureNameOption1.Count > 0 && _FeatureName1 >= 0)
                {
                    FeatureNameStr1 = FeatureNameOption1[_FeatureName1];
                }
                RaisedPropertyChanged("FeatureName1");
            }
        }
        /// <summary>
        /// Index chosen in the second name list, mirrored into FeatureNameStr2 under the same
        /// non-empty and non-negative rule as FeatureName1.
        /// </summary>
        public int FeatureName2
        {
            get { return _FeatureName2; }
            set
            {
                _FeatureName2 = value;
                if (FeatureNameOption2.Count > 0 && _FeatureName2 >= 0)
                {
                    FeatureNameStr2 = FeatureNameOption2[_FeatureName2];
                }
                RaisedPropertyChanged("FeatureName2");
            }
        }
        /// <summary>
        /// Index chosen in the third name list, mirrored into FeatureNameStr3 under the same rule.
        /// </summary>
        public int FeatureName3
        {
            get { return _FeatureName3; }
            set
            {
                _FeatureName3 = value;
                if (FeatureNameOption3.Count > 0 && _FeatureName3 >= 0)
                {
                    FeatureNameStr3 = FeatureNameOption3[_FeatureName3];
                }
                RaisedPropertyChanged("FeatureName3");
            }
        }

        /// <summary>
        /// Name for the new feature, which Construct copies into each new FeatureDetails.
        /// </summary>
        public string FeatureName
        {
            get { return _FeatureName; }
            set
            {
                _FeatureName = value;
                RaisedPropertyChanged("FeatureName");
            }
        }
        /// <summary>
        /// Ok button caption.
        /// </summary>
        public string ConstructOkText
        {
            get { return _ConstructOkText; }
            set
            {
                _ConstructOkText = value;
                RaisedPropertyChanged(nameof(ConstructOkText));
            }
        }

        /// <summary>
        /// Radius input for numerical construction.
        /// </summary>
        public double CreateRadiusValue
        {
            get { return _CreateRadiusValue; }
            set
            {
                // Zero and negative values are dropped without any notification, so the field
                // keeps its last positive value; a typed 0 or -2 leaves, say, 1 in place.
                if (value > 0)
                {
                    _CreateRadiusValue = value;
                    RaisedPropertyChanged("CreateRadiusValue");
                }

            }
        }

       
        /// <summary>
        /// Global X of the numerical base point.
        /// </summary>
        public double CreateXValue
        {
            get { return _CreateXValue; }
            set
            {
                _CreateXValue = value;
                RaisedPropertyChanged("CreateXValue");
            }
        }

        /// <summary>
        /// Global Y of the numerical base point.
        /// </summary>
        public double CreateYValue
        {
            get { return _CreateYValue; }
            set
            {
                _CreateYValue = value;
                RaisedPropertyChanged("CreateYValue");
            }
        }

        /// <summary>
        /// Global Z of the numerical base point.
        /// </summary>
        public double CreateZValue
        {
            get { return _CreateZValue; }
            set
            {
                _CreateZValue = value;
                RaisedPropertyChanged("CreateZValue");
            }
        }

        public double CreateIValue
        {
            get { return _CreateIValue; }
            set
            {
                if (value >= -1.0 || value <= 1)
                {
                    _CreateIValue = value;
                    RaisedPropertyChanged("CreateIValue");
                }
            }
        }

        /// <summary>
        /// J component of the numerical direction.
        /// </summary>
        public double CreateJValue
        {
            get { return _CreateJValue; }
            set
            {
                if (value >= -1.0 || value <= 1)
                {
                    _CreateJValue = value;
                    RaisedPropertyChanged("CreateJValue");
                }
            }
        }

        /// <summary>
        /// K component of the numerical direction.
        /// </summary>
        public double CreateKValue
        {
            get { return _CreateKValue; }
            set
            {
                if (value >= -1.0 || value <= 1)
                {
                    _CreateKValue = value;
                    RaisedPropertyChanged("CreateKValue");
                }
            }
        }


        /// <summary>
        /// First extra parameter. Several features submethods compare it with zero after a cast to
        /// float before using it.
        /// </summary>
        public double CreateParam1Value
        {
            get { return _CreateParam1Value; }
            set
            {
                _CreateParam1Value = value;
                RaisedPropertyChanged("CreateParam1Value");
            }
        }

        /// <summary>
        /// Second extra parameter.
        /// </summary>
        public double CreateParam2Value
        {
            get { return _CreateParam2Value; }
            set
            {
                _CreateParam2Value = value;
                RaisedPropertyChanged("CreateParam2Value");
            }
        }

        /// <summary>
        /// Third extra parameter.
        /// </summary>
        public double CreateParam3Value
        {
            get { return _CreateParam3Value; }
            set
            {
                _CreateParam3Value = value;
                RaisedPropertyChanged("CreateParam3Value");
            }
        }

        /// <summary>
        /// Fourth extra parameter.
        /// </summary>
        public double CreateParam4Value
        {
            get { return _CreateParam4Value; }
            set
            {
                _CreateParam4Value = value;
                RaisedPropertyChanged("CreateParam4Value");
            }
        }

        /// <summary>
        /// Fifth extra parameter.
        /// </summary>
        public double CreateParam5Value
        {
            get { return _CreateParam5Value; }
            set
            {
                _CreateParam5Value = value;
                RaisedPropertyChanged("CreateParam5Value");
            }
        }


        /// <summary>
        /// Ok command bound by the view. It runs ConstructCommand.
        /// </summary>
        public ICommand ConstructOkCommand => _ConstructOkCommand;
        /// <summary>
        /// Cancel command bound by the view. It runs ConstructCancelCommandFunc.
        /// </summary>
        public ICommand ConstructCancelCommand => _ConstructCancelCommand;
        #endregion

        #region Constructor
        /// <summary>
        /// Wires the view model to the main window model, fills the fixed lists, creates the
        /// commands, subscribes to unit, precision and frame events, registers with the feature
        /// window and sets the starting selection to numerical construction of feature type 0. Any
        /// exception is logged and leaves the object partly set up.
        /// </summary>
        public ConstructFeaturesViewModel(MainWindowM MainWindowM_)
        {
            try
            {
                MainWindow_ = MainWindowM_;
                ConstructFeaturesModel = MainWindow_.ConstructFeaturesModel;
                // Both lists are filled before the commands exist, so the combo boxes have items
                // when the view binds.
                PopulateFeaturesList();
                PopulateConstructType();
                this._ConstructOkCommand = new DelegateCommand(ConstructCommand);
                this._ConstructCancelCommand = new DelegateCommand(ConstructCancelCommandFunc);
                this.ConstructFeaturesModel.SetConstructFeatureViewModel(this);
                LogError.logger.Debug("Constructed");
                LatestFeatureDetailsDisplayed = null;
                // These are static events on MainWindowM and TreeModel. The handlers stay attached
                // for this instance until they are detached, and nothing here detaches them.
                MainWindowM.UnitsUpdateEvent += UnitsChangedUpdate;
                MainWindowM.PrecisionUpdateEvent += PrecisionChangedUpdate;
                TreeModel.ActiveFrameChangedEvent += TreeModel_ActiveFrameChangedEvent;
                this.ActiveFrame = null;
                // The feature window is taken from the main window's view and must already exist;
                // otherwise the exception skips every later default.
                FeatureWindow = MainWindowM_.MainWin.FeatureWindow;
                FeatureWindow.SetCreateFeaturesUserControl(this);
                // The defaults are set through the properties so the bound view receives change
                // notifications for each value.
                BeforeConstructOptionsVisibility = Visibility.Collapsed;
                ConstructFuncEnabled = true;

                ConstructOkText = Resources.OK;
                // The property (used by Construct) and the ActiveConstructMethod field (passed to
                // the create control) are both set to numerical, so the two agree at start.
                ConstructMethod = (int)API.Globals.ConstructMethod.Numerical;
                // Index 0 selects whichever FeatureType has value 0 in Construct's switch.
                FeatureTypeSelected = 0;
                ActiveConstructMethod = API.Globals.ConstructMethod.Numerical;
            }
            catch (Exception ex)
            {
                // The constructor never rethrows; a caller gets an instance even if setup stopped
                // part way.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// When units change, the last shown feature's results are rebuilt by passing null, which
        /// reuses LatestFeatureDetailsDisplayed.
        /// </summary>
        void UnitsChangedUpdate(object sender, UnitsUpdatedArgs e)
        {
            try
            {
                this.ShowFeatureExtractionResults(null);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Fills the feature type list with one display name per FeatureType value, in enum order,
        /// and drops the last entry.
        /// </summary>
        private void PopulateFeaturesList()
        {
            try
            {
                // A list that already holds more than one entry is left as is, so repeated calls
                // do not add duplicates.
                if (FeatureTypeListComboboxSource.Count > 1)
                {
                    return;
                }
                // Enum.GetValues returns values in ascending numeric order, so list index i
                // matches FeatureType value i when the enum values run 0, 1, 2 without gaps.
                foreach (var scanName in Enum.GetValues(typeof(FeatureType)))
                {
                    string strName = MeasureProUtilities.FeatureTypeToString((FeatureType)scanName);
                    FeatureTypeListComboboxSource.Add(strName);
                }
                // Removes the name of the highest FeatureType value, so that value cannot be
                // picked from the list.
                FeatureTypeListComboboxSource.RemoveAt(FeatureTypeListComboboxSource.Count - 1);
                LogError.logger.Debug("PopulateFeaturesList Exited");
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Rebuilds the construct method list from every API.Globals.ConstructMethod value.
        /// </summary>
        private void PopulateConstructType()
        {
            try
            {
                // Assigning a new collection through the property raises a change, so the combo
                // box binds to the new list before the names are added.
                ConstructTypeListComboboxSource = new ObservableCollection<string>();
                // Values come in ascending order, so a list index equals the enum value for a
                // gap-free enum, which is what ConstructMethod compares against.
                foreach (var constructType in Enum.GetValues(typeof(ConstructMethod)))
                {
                    string strName = ConstructMethodToStr((ConstructMethod)constructType);
                    ConstructTypeListComboboxSource.Add(strName);
                }
                LogError.logger.Debug("PopulateConstructType Exited");
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Maps a construct method to its localised display name. The numerical, intersection,
        /// projection and features values get a resource string; any other value reaches the final
        /// return and yields null, which is then added to the list as a null entry.
        /// </summary>
        private string ConstructMethodToStr(ConstructMethod method)
        {
            try
            {
                switch (method)
                {
                    case API.Globals.ConstructMethod.Numerical: return Resources.DialogueNumerical;
                    case API.Globals.ConstructMethod.Intersection: return Resources.DialogueIntersection;
                    case API.Globals.ConstructMethod.Projection: return Resources.DialogueProjection;
                    case API.Globals.ConstructMethod.Features: return Resources.DialogueFeatures;
                    default: break;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // Reached both for unmatched values and after an exception.
            return null;
        }
        #endregion


        #region Methods that do the stuff

        /// <summary>
        /// Creates the feature described by the current selections. The switch on
        /// FeatureTypeSelected picks the feature type, the ConstructMethod property picks
        /// numerical, features, intersection or projection, and ConstructSubmethod picks the
        /// operation. Each new FeatureDetails starts as Nominal and takes the first source
        /// feature's type only when that type is Measured. It runs on the worker thread started by
        /// ConstructCommand and hides the loading animation when it ends.
        /// </summary>
        private void Construct()
        {
            // Logged at warning level so each construct attempt is recorded with its type index
            // and name.
            LogError.logger.Warn("Construct Entered: FeatureType: " + FeatureTypeSelected + " FeatureName: " + FeatureName);
            try
            {
                // A type value that matches no case falls through silently: nothing is created and
                // only the animation is hidden.
                switch (FeatureTypeSelected)
                {

                    // Point construction supports all four methods: numerical, features,
                    // intersection and projection.
                    case (int)FeatureType.Point://point construction
                        // Numerical: the typed X, Y and Z are taken as global coordinates.
                        if (ConstructMethod == (int)API.Globals.ConstructMethod.Numerical)//construct via numerical
                        {
                            // The point is built in global coordinates first and only then
                            // converted, so the typed values are never read in the active frame.
                            PointFeature newPoint = new PointFeature(
                                new FeatureDetails(
                                    FeatureName,
                                    FeatureType.Point,
                                    FeatureNominalType.Nominal),
                                CreateXValue,
                                CreateYValue,
                                CreateZValue);
                            //constructed features are always in global fram, therefore needs to be converted to local active frame
                            //ending up with always correct data
                            newPoint.ConvertToCoord(
                                MeasurePro.Models.TreeModel.ActiveCoordinateFrame.GetInverse4d());
                            // Created after conversion, so the stored point is expressed in the
                            // active frame.
                            ConstructFeaturesModel.CreatePoint(newPoint);
                        }
                        else if (ConstructMethod == (int)API.Globals.ConstructMethod.Features)//construct from features
                        {
                            // For points the submethod index maps to FeatureCenter, LineEndPoint,
                            // PointAverage or OffsetPoint; other values reach the default and
                            // create nothing.
                            SubmethodPointFeature selectedProjectionType = (SubmethodPointFeature)ConstructSubmethod;
                            // Shared details object for the new point. Each case below may upgrade
                            // it to Measured from its first source.
                            FeatureDetails newPointFeatureDetails = new FeatureDetails(
                                  FeatureName,
                                  FeatureType.Point,
                                  FeatureNominalType.Nominal);
                            // Each case reads its sources by name from the tree; a name that does
                            // not resolve to the expected type makes the cast or member access
                            // throw, which the general catch logs.
                            switch (selectedProjectionType)
                            {
                                // The point is placed at the center of any feature and takes its
                                // normal from the feature's Normal or Axis depending on the
                                // feature type.
                                case SubmethodPointFeature.FeatureCenter:
                                    {
                                        // FeatureNameStr1 names the source feature, which can be
                                        // of any type.
                                        var feature = MainWindow_.TreeModel.GetFeature(FeatureNameStr1);
                                        var newPointPos = feature.GetCenter();
                                        // Only a Measured source changes the details; any other
                                        // type leaves the new point Nominal.
                                        if (feature.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                        {
                                            newPointFeatureDetails.UpdateFeatureNominalType(feature.FeatureDetails.FeatureNominalType);
                                        }
                                        // Built directly in the tree's coordinates, with no frame
                                        // conversion, unlike the numerical branch.
                                        var newPoint = new PointFeature(newPointFeatureDetails, newPointPos.X, newPointPos.Y, newPointPos.Z);

                                        //decides normal to go through newly created point
                                        if (feature.FeatureDetails.Featuretype == FeatureType.Circle || feature.FeatureDetails.Featuretype == FeatureType.Slot || 
                                            feature.FeatureDetails.Featuretype == FeatureType.Rectangle || feature.FeatureDetails.Featuretype == FeatureType.Plane)
                                        {//new origin normal perpendicular to center normal
                                            newPoint.SetNormal(feature.Normal);
                                        }
                                        else
                                        {//new origin normal same as feature
                                            newPoint.SetNormal(feature.Axis.ToSpatialVector);
                                        }

                                        // A single point is created per call.
                                        ConstructFeaturesModel.CreatePoint(newPoint);
                                    }
                                    break;

                                // Creates two points, one at each end of a line segment.
                                case SubmethodPointFeature.LineEndPoint:
                                    {
                                        // The cast requires FeatureNameStr1 to name a Segment3d.
                                        var helper = (Segment3d)MainWindow_.TreeModel.GetFeature(FeatureNameStr1);
                                        if (helper.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                        {
                                            newPointFeatureDetails.UpdateFeatureNominalType(helper.FeatureDetails.FeatureNominalType);
                                        }
                                        // First end of the segment, taking details that are
                                        // Measured only if the line is.
                                        var newPointPos = helper.Point1;
                                        var newPoint1 = new PointFeature(newPointFeatureDetails, newPointPos.X, newPointPos.Y, newPointPos.Z);
                                        // Both points receive FeatureName; whatever CreatePoint
                                        // does with the repeated name decides how the tree shows
                                        // them.
                                        ConstructFeaturesModel.CreatePoint(newPoint1);

                                        newPointPos = helper.Point2;
                                        // A fresh details object is built for the second point;
                                        // reusing the first would let both points share one
                                        // details instance.
                                        newPointFeatureDetails = new FeatureDetails(
                                            FeatureName,
                                            FeatureType.Point);
                                        // Unlike the first point, the second copies the line's
                                        // nominal type whatever it is.
                                        newPointFeatureDetails.UpdateFeatureNominalType(helper.FeatureDetails.FeatureNominalType);
                                        var newPoint2 = new PointFeature(newPointFeatureDetails, newPointPos.X, newPointPos.Y, newPointPos.Z);
                                        ConstructFeaturesModel.CreatePoint(newPoint2);
                                    }
                                    break;

                                // Creates the midpoint of two point features with the mean of
                                // their normals.
                                case SubmethodPointFeature.PointAverage:
                                    {
                                        var point1 = MainWindow_.TreeModel.GetPointFeature(FeatureNameStr1);
                                        var point2 = MainWindow_.TreeModel.GetPointFeature(FeatureNameStr2);
                                        if (point1.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                        {
                                            newPointFeatureDetails.UpdateFeatureNominalType(point1.FeatureDetails.FeatureNominalType);
                                        }
                                        // Midpoint of the two centers. For example, (0,0,0) and
                                        // (4,2,0) give (2,1,0).
                                        var newPointPos = point1.Center.AveragePoints(point2.Center);
                                        var newPoint = new PointFeature(newPointFeatureDetails, newPointPos.X, newPointPos.Y, newPointPos.Z);
                                        // The normals are averaged without normalising. Opposite
                                        // unit normals such as (0,0,1) and (0,0,-1) give (0,0,0),
                                        // and two unit normals 90 degrees apart give a vector of
                                        // length about 0.707.
                                        newPoint.SetNormal((point1.Normal + point2.Normal) / 2);
                                        ConstructFeaturesModel.CreatePoint(newPoint);
                                    }
                                    break;

                                // Moves a point along a helper feature's axis or normal by
                                // CreateParam1Value.
                                case SubmethodPointFeature.OffsetPoint:
                                    {
                                        var point = MainWindow_.TreeModel.GetPointFeature(FeatureNameStr1);
                                        var helper = MainWindow_.TreeModel.GetFeature(FeatureNameStr2);
                                        if (point.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                        {
                                            newPointFeatureDetails.UpdateFeatureNominalType(point.FeatureDetails.FeatureNominalType);
                                        }
                                        // FeatureNameStr2 is the helper whose axis or normal gives
                                        // the offset direction; the point itself is
                                        // FeatureNameStr1.
                                        var normal = helper.GetFeatureAxisNormal();
                                        // The check runs after a cast to float, so any double that
                                        // rounds to 0f, such as 1e-50, also raises the prompt.
                                        if ((float)CreateParam1Value == 0.0f)
                                        {
                                            var dlgResult =
                                                MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                Resources.PopUpOffsetIsSetToZeroSoThePointWillNotBeMoved + Resources.GenericMessDoYouWishToContinue,
                         Resources.PopUpMeasureProInspectionHandle,
                         MessageBoxButton.OKCancel,
                         MessageBoxImage.Exclamation,
                         false,
                         "Construct",
                         true);

                                            LogError.logger.Warn($"Construct Features Warning: 0 was provided as in input to offset of point {FeatureNameStr1}.");

                                            // Break here leaves the submethod switch before
                                            // anything is created; answering OK carries on and
                                            // creates a copy in the same place.
                                            if (dlgResult == MessageBoxResult.Cancel)
                                            {
                                                break;
                                            }
                                        }
                                        // Offset by the float-cast distance along the helper
                                        // direction. A negative value is accepted and passed to
                                        // OffsetPoint unchanged.
                                        var newPointPos = point.Center.OffsetPoint(normal, (float)CreateParam1Value);
                                        var newPoint = new PointFeature(newPointFeatureDetails, newPointPos.X, newPointPos.Y, newPointPos.Z);
                                        // The new point keeps the source point's normal, not the
                                        // helper's direction.
                                        newPoint.SetNormal(point.Normal);
                                        ConstructFeaturesModel.CreatePoint(newPoint);
                                    }
                                    break;

                                // Unknown point submethods create nothing and show no message.
                                default:
                                    break;
                            }
                        }
                        else if (ConstructMethod == (int)API.Globals.ConstructMethod.Intersection)// construct point via intersection
                        {
                            // For point intersection the submethod index maps to TwoLines or
                            // ThreePlanes.
                            SubmethodPointIntersection selectedProjectionType = (SubmethodPointIntersection)ConstructSubmethod;
                            FeatureDetails newPointFeatureDetails = new FeatureDetails(
                                  FeatureName,
                                  FeatureType.Point,
                                  FeatureNominalType.Nominal);
                            // Both cases report a null intersection to the user instead of
                            // creating anything.
                            switch (selectedProjectionType)
                            {
                                // Intersects two segments named by FeatureNameStr1 and
                                // FeatureNameStr2.
                                case SubmethodPointIntersection.TwoLines:
                                    {
                                        var line1 = (Segment3d)MainWindow_.TreeModel.GetFeature(FeatureNameStr1);
                                        var line2 = (Segment3d)MainWindow_.TreeModel.GetFeature(FeatureNameStr2);
                                        if (line1.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                        {
                                            newPointFeatureDetails.UpdateFeatureNominalType(line1.FeatureDetails.FeatureNominalType);
                                        }
                                        // IntersectionPoint decides when two 3D lines count as
                                        // meeting; skew or parallel lines are expected to yield
                                        // null.
                                        var interPoint = line1.IntersectionPoint(line2);
                                        // Only a non-null result creates a point; null shows the
                                        // no-intersection message and logs a warning.
                                        if (interPoint != null)
                                        {
                                            var newPoint = new PointFeature(
                                                newPointFeatureDetails,
                                                interPoint.X,
                                                interPoint.Y,
                                                interPoint.Z);
                                            ConstructFeaturesModel.CreatePoint(newPoint);
                                        }
                                        else
                                        {
                                            MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                Resources.PopUpNoIntersectionFoundBetweenGivenInputs,
                         Resources.PopUpMeasureProInspectionHandle,
                         MessageBoxButton.OK,
                         MessageBoxImage.Exclamation,
                         false,
                         "Construct",
                         true);
                                            LogError.logger.Warn($"Construct Features Warning: No intersection point found between {FeatureNameStr1} and {FeatureNameStr2}");
                                        }
                                    }
                                    break;

                                // Intersects three planes named by the three name selections.
                                case SubmethodPointIntersection.ThreePlanes:
                                    {
                                        var plane1 = (Plane3d)MainWindow_.TreeModel.GetFeature(FeatureNameStr1);
                                        var plane2 = (Plane3d)MainWindow_.TreeModel.GetFeature(FeatureNameStr2);
                                        var plane3 = (Plane3d)MainWindow_.TreeModel.GetFeature(FeatureNameStr3);
                                        if (plane1.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                        {
                                            newPointFeatureDetails.UpdateFeatureNominalType(plane1.FeatureDetails.FeatureNominalType);
                                        }
                                        // The result is cast to Point3D before the null test; a
                                        // null result passes through the cast as null, and a
                                        // result of any other type throws.
                                        var interPoint = (Point3D)plane1.IntersectionWith(plane2, plane3);
                                        // Reached as null when IntersectionWith finds no single
                                        // common point.
                                        if (interPoint != null)
                                        {
                                            var newPoint = new PointFeature(
                                                newPointFeatureDetails,
                                                interPoint.X,
                                                interPoint.Y,
                                                interPoint.Z);
                                            ConstructFeaturesModel.CreatePoint(newPoint);
                                        }
                                        else
                                        {
                                            MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                Resources.PopUpNoIntersectionFoundBetweenGivenInputs,
                         Resources.PopUpMeasureProInspectionHandle,
                         MessageBoxButton.OK,
                         MessageBoxImage.Exclamation,
                         false,
                         "Construct",
                         true);
                                            LogError.logger.Warn($"Construct Features Warning: No intersection point found between {FeatureNameStr1}, {FeatureNameStr2} and {FeatureNameStr3}");
                                        }
                                    }
                                    break;

                                default:
                                    break;
                            }

                        }
                        else if (ConstructMethod == (int)API.Globals.ConstructMethod.Projection)//projection
                        {
                            // Projects a point feature onto a plane feature. The result is a point
                            // named FeatureName.
                            FeatureDetails newPointFeatureDetails = new FeatureDetails(
                                  FeatureName,
                                  FeatureType.Point,
                                  FeatureNominalType.Nominal);
                            // FeatureNameStr1 must name a point feature and FeatureNameStr2 a
                            // Plane3d.
                            var point = MainWindow_.TreeModel.GetPointFeature(FeatureNameStr1);
                            var plane = (Plane3d)MainWindow_.TreeModel.GetFeature(FeatureNameStr2);
                            // In this branch the nominal type is copied from the plane, not from
                            // the point.
                            if (plane.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                            {
                                newPointFeatureDetails.UpdateFeatureNominalType(plane.FeatureDetails.FeatureNominalType);
                            }
                            // Signed distance from the point to the plane along the plane normal,
                            // the dot product of (planeCenter - point) with the normal. Example:
                            // plane center (0,0,5), normal (0,0,1), point (2,3,1) gives
                            // (-2,-3,4)·(0,0,1) = 4.
                            double dist = ((plane.Center - point.Center).ToMathVector).Dot((plane.Normal.ToMathVector()));
                            // Moves the point by that distance along the normal, giving (2,3,1) +
                            // 4·(0,0,1) = (2,3,5) in the example. The result lies on the plane
                            // only when the normal has unit length.
                            Vector3D newPoint = new Vector3D(point.Center.X + dist * plane.Normal.X, point.Center.Y + dist * plane.Normal.Y, point.Center.Z + dist * plane.Normal.Z);
                            // The projected point gets no normal of its own here.
                            PointFeature pointToCreate = new PointFeature(newPointFeatureDetails, newPoint.x, newPoint.y, newPoint.z);
                            ConstructFeaturesModel.CreatePoint(pointToCreate);
                        }
                        break;

                    // Plane construction supports numerical, features and projection; the
                    // intersection branch is empty and creates nothing.
                    case (int)FeatureType.Plane://plane construction
                        if (ConstructMethod == (int)API.Globals.ConstructMethod.Numerical)
                        {
                            // The numerical plane's details are built without a nominal type and
                            // then set to Nominal explicitly on the next line.
                            FeatureDetails newPlaneFeatureDetails = new FeatureDetails(
                                  FeatureName,
                                  FeatureType.Plane);
                            newPlaneFeatureDetails.UpdateFeatureNominalType(FeatureNominalType.Nominal);
                            // Size arguments go in the slots that PlaneAverage fills with length,
                            // height and width, so Param1 becomes the length, Param3 the height
                            // and Param2 the width.
                            Plane3d newPlane = new Plane3d(
                                newPlaneFeatureDetails,
                                new Point3D(CreateXValue, CreateYValue, CreateZValue),
                                new SpatialVector3d(CreateIValue, CreateJValue, CreateKValue),
                                CreateParam1Value,
                                CreateParam3Value,
                                CreateParam2Value);
                            //constructed features are always in global fram, therefore needs to be converted to local active frame
                            //ending up with always correct data
                            newPlane.ConvertToCoord(
                                MeasurePro.Models.TreeModel.ActiveCoordinateFrame.GetInverse4d());
                            // Created after conversion into the active frame.
                            ConstructFeaturesModel.CreatePlane(newPlane);
                        }
                        else if (ConstructMethod == (int)API.Globals.ConstructMethod.Features)
                        {
                            // For planes the submethod index maps to FromFeature, PointAxis,
                            // PointNormal, PlaneAverage or OffsetPlane.
                            SubmethodPlaneFeature selectedProjectionType = (SubmethodPlaneFeature)ConstructSubmethod;
                            FeatureDetails newPlaneFeatureDetails = new FeatureDetails(
                                  FeatureName,
                                  FeatureType.Plane,
                                  FeatureNominalType.Nominal);
                            switch (selectedProjectionType)
                            {
                                // Creates a plane through any feature's center with that feature's
                                // normal, sized by the tree's dimensions for the feature.
                                case SubmethodPlaneFeature.FromFeature:
                                    {
                                        var feature = MainWindow_.TreeModel.GetFeature(FeatureNameStr1);
                                        if (feature.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                        {
                                            newPlaneFeatureDetails.UpdateFeatureNominalType(feature.FeatureDetails.FeatureNominalType);
                                        }
                                        // GetFeatureDimensions must return at least three values;
                                        // indices 0 to 2 fill the length, height and width slots.
                                        var dimensions = MainWindow_.TreeModel.GetFeatureDimensions(feature);
                                        // Built in tree coordinates, with no frame conversion.
                                        var newPlane = new Plane3d(
                                            newPlaneFeatureDetails,
                                            feature.GetCenter(),
                                            feature.GetNormal(),
                                            dimensions[0],
                                            dimensions[1],
                                            dimensions[2]);

                                        ConstructFeaturesModel.CreatePlane(newPlane);
                                    }
                                    break;

                                // Creates a plane through a point, with its normal along a helper
                                // feature's axis.
                                case SubmethodPlaneFeature.PointAxis:
                                    {
                                        var point = MainWindow_.TreeModel.GetPointFeature(FeatureNameStr1);
                                        var helper = MainWindow_.TreeModel.GetFeature(FeatureNameStr2);
                                        if (point.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                        {
                                            newPlaneFeatureDetails.UpdateFeatureNominalType(point.FeatureDetails.FeatureNominalType);
                                        }
                                        // The plane's size comes from the helper feature, not from
                                        // the point.
                                        var dimensions = MainWindow_.TreeModel.GetFeatureDimensions(helper);
                                        // GetAxis is called once per component and the vector is
                                        // normalised, so an axis of (0,0,5) becomes the normal
                                        // (0,0,1).
                                        var normal = new SpatialVector3d(helper.GetAxis().x, helper.GetAxis().y, helper.GetAxis().z).Normalized;
                                        var newPlane = new Plane3d(
                                            newPlaneFeatureDetails,
                                            point.Center,
                                            normal,
                                            dimensions[0],
                                            dimensions[1],
                                            dimensions[2]);

                                        ConstructFeaturesModel.CreatePlane(newPlane);
                                    }
                                    break;

                                // Like PointAxis, but the normal comes from the helper's GetNormal
                                // and is passed on without normalising.
                                case SubmethodPlaneFeature.PointNormal:
                                    {
                                        var point = MainWindow_.TreeModel.GetPointFeature(FeatureNameStr1);
                                        var helper = MainWindow_.TreeModel.GetFeature(FeatureNameStr2);
                                        if (point.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                        {
                                            newPlaneFeatureDetails.UpdateFeatureNominalType(point.FeatureDetails.FeatureNominalType);
                                        }
                                        var dimensions = MainWindow_.TreeModel.GetFeatureDimensions(helper);
                                        // GetNormal is used instead of GetAxis; this is the only
                                        // difference from the PointAxis case.
                                        var normal = helper.GetNormal();
                                        var newPlane = new Plane3d(
                                            newPlaneFeatureDetails,
                                            point.Center,
                                            normal,
                                            dimensions[0],
                                            dimensions[1],
                                            dimensions[2]);

                                        ConstructFeaturesModel.CreatePlane(newPlane);
                                    }
                                    break;

                                // Averages two planes' centers, normals and sizes.
                                case SubmethodPlaneFeature.PlaneAverage:
                                    {
                                        var plane1 = (Plane3d)MainWindow_.TreeModel.GetFeature(FeatureNameStr1);
                                        var plane2 = (Plane3d)MainWindow_.TreeModel.GetFeature(FeatureNameStr2);
                                        if (plane1.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                        {
                                            newPlaneFeatureDetails.UpdateFeatureNominalType(plane1.FeatureDetails.FeatureNominalType);
                                        }
                                        // Midpoint of the two centers.
                                        var newPlanePos = plane1.Center.AveragePoints(plane2.Center);
                                        // AverageNormals combines the two normals and the result
                                        // is normalised before use.
                                        var newPlaneNormal = plane1.AverageNormals(plane2.Normal).Normalized;
                                        // Each size is the plain mean. For example, lengths 10 and
                                        // 20 give 15.
                                        var newPlaneLength = (plane1.Length + plane2.Length) / 2;
                                        var newPlaneHeight = (plane1.Height + plane2.Height) / 2;
                                        var newPlaneWidth = (plane1.Width + plane2.Width) / 2;
                                        var newPlane = new Plane3d(
                                            newPlaneFeatureDetails,
                                            newPlanePos,
                                            newPlaneNormal,
                                            newPlaneLength,
                                            newPlaneHeight,
                                            newPlaneWidth);
                                        ConstructFeaturesModel.CreatePlane(newPlane);
                                    }
                                    break;

                                // Moves a plane along a helper's axis or normal by
                                // CreateParam1Value and keeps its orientation and size.
                                case SubmethodPlaneFeature.OffsetPlane:
                                    {
                                        var plane = (Plane3d)MainWindow_.TreeModel.GetFeature(FeatureNameStr1);
                                        var helper = MainWindow_.TreeModel.GetFeature(FeatureNameStr2);
                                        if (plane.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                        {
                                            newPlaneFeatureDetails.UpdateFeatureNominalType(plane.FeatureDetails.FeatureNominalType);
                                        }
                                        // The offset direction comes from the helper feature,
                                        // which may differ from the plane's own normal, so the
                                        // plane can slide within itself.
                                        var normal = helper.GetFeatureAxisNormal();
                                        // A value that casts to 0f asks for confirmation; Cancel
                                        // leaves the switch without creating anything.
                                        if ((float)CreateParam1Value == 0.0f)
                                        {
                                            var dlgResult =
                                                MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                Resources.PopUpOffsetIsSetToZeroSoThePlaneWillNotBeMoved + Resources.GenericMessDoYouWishToContinue,
                                                Resources.PopUpMeasureProInspectionHandle,
                                                MessageBoxButton.OKCancel,
                                                MessageBoxImage.Exclamation,
                                                false,
                                                "Construct",
                                                true);

                                            LogError.logger.Warn($"Construct Features Warning: 0 was provided as in input to offset of Plane {FeatureNameStr1}.");

                                            if (dlgResult == MessageBoxResult.Cancel)
                                            {
                                                break;
                                            }
                                        }
                                        // Only the center moves; the normal, length, height and
                                        // width are copied unchanged.
                                        var newPlanePos = plane.Center.OffsetPoint(normal, (float)CreateParam1Value);
                                        var newPlane = new Plane3d(
                                            newPlaneFeatureDetails,
                                            newPlanePos,
                                            plane.Normal,
                                            plane.Length,
                                            plane.Height,
                                            plane.Width);
                                        ConstructFeaturesModel.CreatePlane(newPlane);
                                    }
                                    break;

                                default:
                                    break;
                            }
                        }
                        else if (ConstructMethod == (int)API.Globals.ConstructMethod.Intersection)
                        {
                        }
                        else if (ConstructMethod == (int)API.Globals.ConstructMethod.Projection)
                        {
                            // Projects one plane feature onto another and keeps the first plane's
                            // orientation and size. These details get no Nominal argument; only a
                            // Measured source sets the type.
                            FeatureDetails newPlaneFeatureDetails = new FeatureDetails(
                                  FeatureName,
                                  FeatureType.Plane);
                            // Both names must resolve to Plane3d, otherwise the cast throws into
                            // the general catch.
                            var feature = (Plane3d)MainWindow_.TreeModel.GetFeature(FeatureNameStr1);
                            var plane = (Plane3d)MainWindow_.TreeModel.GetFeature(FeatureNameStr2);
                            if (feature.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                            {
                                newPlaneFeatureDetails.UpdateFeatureNominalType(feature.FeatureDetails.FeatureNominalType);
                            }
                            // Signed distance of the first plane's center to the target plane
                            // along the target normal, as in the point projection above.
                            double dist = ((plane.Center - feature.Center).ToMathVector).Dot((plane.Normal.ToMathVector()));
                            Vector3D newPos = new Vector3D(feature.Center.X + dist * plane.Normal.X, feature.Center.Y + dist * plane.Normal.Y, feature.Center.Z + dist * plane.Normal.Z);
                            // The moved plane keeps its own normal, which is not turned to match
                            // the target plane.
                            Plane3d planeToCreate = new Plane3d(newPlaneFeatureDetails, newPos.ToPoint, feature.Normal, feature.Length, feature.Height, feature.Width);
                            ConstructFeaturesModel.CreatePlane(planeToCreate);
                        }
                        break;

                    // Circle construction supports all four methods; intersection handles only
                    // submethod 0.
                    case (int)FeatureType.Circle://circle construction
                        if (ConstructMethod == (int)API.Globals.ConstructMethod.Numerical)
                        {
                            // Numerical circle from the typed center, direction and radius. The
                            // radius is always positive because of the property setter.
                            Circle3d newCircle = new Circle3d(
                                new FeatureDetails(
                                      FeatureName,
                                      FeatureType.Circle,
                                      FeatureNominalType.Nominal),
                                new Point3D(CreateXValue, CreateYValue, CreateZValue),
                                new SpatialVector3d(CreateIValue, CreateJValue, CreateKValue),
                                CreateRadiusValue);
                            //constructed features are always in global fram, therefore needs to be converted to local active frame
                            //ending up with always correct data
                            newCircle.ConvertToCoord(
                                MeasurePro.Models.TreeModel.ActiveCoordinateFrame.GetInverse4d());
                            // Created after conversion into the active frame.
                            ConstructFeaturesModel.CreateCircle(newCircle);
                        }
                        else if (ConstructMethod == (int)API.Globals.ConstructMethod.Features)
                        {
                            // For circles the submethod index maps to CylinderCircles, SlotArcs,
                            // CircleAverage or OffsetCircle.
                            SubmethodCircleFeature selectedProjectionType = (SubmethodCircleFeature)ConstructSubmethod;
                            FeatureDetails newCircleFeatureDetails = new FeatureDetails(
                                  FeatureName,
                                  FeatureType.Circle,
                                  FeatureNominalType.Nominal);
                            switch (selectedProjectionType)
                            {
                                // Creates the two end circles of a cylinder, both with the
                                // cylinder's radius and normalised axis.
                                case SubmethodCircleFeature.CylinderCircles:
                                    {
                                        var helper = MainWindow_.TreeModel.GetFeature(FeatureNameStr1);
                                        // Throws an invalid cast for any feature that is not a
                                        // CylinderFeature, ending in the general catch.
                                        var cylinder = (CylinderFeature)helper;
                                        if (helper.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                        {
                                            newCircleFeatureDetails.UpdateFeatureNominalType(helper.FeatureDetails.FeatureNominalType);
                                        }
                                        // The axis is copied component by component and
                                        // normalised, so both circles face the same way.
                                        var normal = new SpatialVector3d(cylinder.Axis.x, cylinder.Axis.y, cylinder.Axis.z).Normalized;
                                        var newCircle = new Circle3d(
                                            newCircleFeatureDetails,
                                            cylinder.CircleCenter1,
                                            normal,
                                            cylinder.Radius);
                                        // The first circle sits at CircleCenter1 and the second,
                                        // created next, at CircleCenter2.
                                        ConstructFeaturesModel.CreateCircle(newCircle);

                                        // Both circles are built with the same details instance
                                        // and the same name.
                                        newCircle = new Circle3d(
                                            newCircleFeatureDetails,
                                            cylinder.CircleCenter2,
                                            normal,
                                            cylinder.Radius);
                                        ConstructFeaturesModel.CreateCircle(newCircle);
                                    }
                                    break;

                                // Creates the two end arcs of a slot as full circles whose radius
                                // is half the slot width.
                                case SubmethodCircleFeature.SlotArcs:
                                    {
                                        var helper = MainWindow_.TreeModel.GetFeature(FeatureNameStr1);
                                        var slot = (SlotFeature)helper;
                                        if (helper.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                        {
                                            newCircleFeatureDetails.UpdateFeatureNominalType(helper.FeatureDetails.FeatureNominalType);
                                        }
                                        // A slot width of 6 gives circles of radius 3 at
                                        // CircleCenter1 and CircleCenter2.
                                        var newCircle = new Circle3d(
                                            newCircleFeatureDetails,
                                            slot.CircleCenter1,
                                            slot.Normal,
                                            slot.Width / 2);
                                        ConstructFeaturesModel.CreateCircle(newCircle);

                                        // The second circle gets a fresh details object with the
                                        // same nominal-type rule, so the two circles do not share
                                        // details.
                                        newCircleFeatureDetails = new FeatureDetails(
                                            FeatureName,
                                            FeatureType.Circle,
                                            FeatureNominalType.Nominal);
                                        if (helper.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                        {
                                            newCircleFeatureDetails.UpdateFeatureNominalType(helper.FeatureDetails.FeatureNominalType);
                                        }
                                        newCircle = new Circle3d(
                                            newCircleFeatureDetails,
                                            slot.CircleCenter2,
                                            slot.Normal,
                                            slot.Width / 2);
                                        ConstructFeaturesModel.CreateCircle(newCircle);
                                    }
                                    break;

                                // Averages two circles' centers, radii and normals.
                                case SubmethodCircleFeature.CircleAverage:
                                    {
                                        var circle1 = (Circle3d)MainWindow_.TreeModel.GetFeature(FeatureNameStr1);
                                        var circle2 = (Circle3d)MainWindow_.TreeModel.GetFeature(FeatureNameStr2);
                                        if (circle1.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                        {
                                            newCircleFeatureDetails.UpdateFeatureNominalType(circle1.FeatureDetails.FeatureNominalType);
                                        }
                                        // Midpoint of the two centers.
                                        var newCirclePos = circle1.Center.AveragePoints(circle2.Center);
                                        // Radius mean. For example, 2 and 4 give 3.
                                        var radius = (circle1.Radius + circle2.Radius) / 2;
                                        // Averaged normal, normalised before use.
                                        var newCircleNormal = circle1.AverageNormals(circle2.Normal).Normalized;
                                        var newCircle = new Circle3d(
                                            newCircleFeatureDetails,
                                            newCirclePos,
                                            newCircleNormal,
                                            radius);
                                        ConstructFeaturesModel.CreateCircle(newCircle);
                                    }
                                    break;

                                // Moves a circle along a helper's axis or normal by
                                // CreateParam1Value and keeps its normal and radius.
                                case SubmethodCircleFeature.OffsetCircle:
                                    {
                                        var circle = (Circle3d)MainWindow_.TreeModel.GetFeature(FeatureNameStr1);
                                        var helper = MainWindow_.TreeModel.GetFeature(FeatureNameStr2);
                                        if (circle.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                        {
                                            newCircleFeatureDetails.UpdateFeatureNominalType(circle.FeatureDetails.FeatureNominalType);
                                        }
                                        var normal = helper.GetFeatureAxisNormal();
                                        if ((float)CreateParam1Value == 0.0f)
                                        {
                                            var dlgResult =
                                                MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                Resources.PopUpOffsetIsSetToZeroSoTheCircleWillNotBeMoved + Resources.GenericMessDoYouWishToContinue,
                                                Resources.PopUpMeasureProInspectionHandle,
                                                MessageBoxButton.OKCancel,
                                                MessageBoxImage.Exclamation,
                                                false,
                                                "Construct",
                                                true);

                                            LogError.logger.Warn($"Construct Features Warning: 0 was provided as in input to offset of Circle {FeatureNameStr1}.");

                                            if (dlgResult == MessageBoxResult.Cancel)
                                            {
                                                break;
                                            }
                                        }
                                        // A negative offset is not blocked; only a value that
                                        // casts to 0f asks for confirmation.
                                        var newCirclePos = circle.Center.OffsetPoint(normal, (float)CreateParam1Value);
                                        var newCircle = new Circle3d(
                                            newCircleFeatureDetails,
                                            newCirclePos,
                                            circle.Normal,
                                            circle.Radius);
                                        ConstructFeaturesModel.CreateCircle(newCircle);
                                    }
                                    break;

                                default:
                                    break;
                            }
                        }
                        else if (ConstructMethod == (int)API.Globals.ConstructMethod.Intersection)//intersection
                        {
                            // Circle intersection uses the raw submethod int, and only 0 is
                            // handled; other values leave the switch with no result and no
                            // message.
                            int selectedProjectionType = ConstructSubmethod;
                            FeatureDetails newCircleFeatureDetails = new FeatureDetails(
                                  FeatureName,
                                  FeatureType.Circle,
                                  FeatureNominalType.Nominal);
                            // Case 0 intersects a sphere, cylinder or cone (FeatureNameStr1) with
                            // a plane (FeatureNameStr2).
                            switch (selectedProjectionType)
                            {
                                case 0:
                                    {
                                        // Stays null if the feature is none of the three handled
                                        // types or the cut misses, which leads to the
                                        // no-intersection message below.
                                        Circle3d newCircle = null;
                                        var feature = MainWindow_.TreeModel.GetFeature(FeatureNameStr1);
                                        var plane = (Plane3d)MainWindow_.TreeModel.GetFeature(FeatureNameStr2);
                                        if (feature.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                        {
                                            newCircleFeatureDetails.UpdateFeatureNominalType(feature.FeatureDetails.FeatureNominalType);
                                        }
                                        // The branch is chosen from the feature's type field
                                        // before the cast, so each cast matches the type just
                                        // tested.
                                        if (feature.FeatureDetails.Featuretype == FeatureType.Sphere)
                                        {
                                            var intHelper = (Sphere)feature;
                                            // The plane-sphere result is cast to Circle3d; null
                                            // passes through the cast and falls to the message.
                                            newCircle = (Circle3d)plane.IntersectionWith(intHelper);
                                        }
                                        else if (feature.FeatureDetails.Featuretype == FeatureType.Cylinder)
                                        {
                                            var cylinder = (CylinderFeature)feature;
                                            // The cylinder's axis is modelled as a line through
                                            // both end-circle centers.
                                            var line = new Line3d(cylinder.CircleCenter1, cylinder.CircleCenter2);
                                            var interPoint = (Point3D)plane.IntersectionWith(line);
                                            // A cut point at most half the height from the
                                            // cylinder center counts as inside. For example,
                                            // height 20 accepts a point 8 from the center and
                                            // rejects one 12 away.
                                            if (interPoint.DistanceTo(cylinder.Center) <= cylinder.Height / 2)//if inside within height of cylinder create a circle edge at point with cylinder radius
                                            {
                                                // The circle lies in the plane, using the plane's
                                                // normal and the full cylinder radius.
                                                newCircle = new Circle3d(newCircleFeatureDetails, interPoint, plane.Normal, cylinder.Radius);
                                            }
                                        }
                                        else if (feature.FeatureDetails.Featuretype == FeatureType.Cone)
                                        {
                                            var cone = (ConeFeature)feature;
                                            var line = new Line3d(cone.CircleCenter1, cone.CircleCenter2);
                                            // The cone's axis is intersected the same way as the
                                            // cylinder's.
                                            var interPoint = (Point3D)plane.IntersectionWith(line);
                                            if (interPoint.DistanceTo(cone.Center) <= cone.Height / 2)//if inside within height of cylinder create a circle edge at point with cone radius at given height
                                            {
                                                //calculates the radius at the intersection point on cone
                                                double actualRadius = (cone.Radius1 - cone.Radius2) / cone.CircleCenter1.DistanceTo(cone.CircleCenter2) * cone.CircleCenter2.DistanceTo(interPoint) + cone.Radius2;
                                                // The radius is interpolated linearly from Radius2
                                                // at CircleCenter2 towards Radius1 at CircleCenter1.
                                                // Example: Radius1 10, Radius2 4, centers 6 apart,
                                                // cut point 3 from CircleCenter2 gives (10-4)/6·3+4
                                                // = 7.
                                                newCircle = new Circle3d(newCircleFeatureDetails, interPoint, plane.Normal, actualRadius);
                                            }
                                        }
                                        // Either a circle is created or the user is told no
                                        // intersection was found.
                                        if (newCircle != null)
                                        {
                                            // Set again so the sphere result, which comes from
                                            // IntersectionWith, also carries the new name and
                                            // nominal type.
                                            newCircle.FeatureDetails = newCircleFeatureDetails;
                                            ConstructFeaturesModel.CreateCircle(newCircle);
                                        }
                                        else
                                        {
                                            MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                Resources.PopUpNoIntersectionFoundBetweenGivenInputs,
                         Resources.PopUpMeasureProInspectionHandle,
                         MessageBoxButton.OK,
                         MessageBoxImage.Exclamation,
                         false,
                         "Construct",
                         true);
                                            LogError.logger.Warn($"Construct Features Warning: No intersection point found between {FeatureNameStr1} and {FeatureNameStr2}");
                                        }
                                    }
                                    break;
                            }
                        }
                        else if (ConstructMethod == (int)API.Globals.ConstructMethod.Projection)//projection
                        {
                            // Projects a circle onto a plane, keeping its own normal and radius.
                            FeatureDetails newCircleFeatureDetails = new FeatureDetails(
                                  FeatureName,
                                  FeatureType.Circle,
                                  FeatureNominalType.Nominal);
                            var circle = (Circle3d)MainWindow_.TreeModel.GetFeature(FeatureNameStr1);
                            var plane = (Plane3d)MainWindow_.TreeModel.GetFeature(FeatureNameStr2);
                            if (circle.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                            {
                                newCircleFeatureDetails.UpdateFeatureNominalType(circle.FeatureDetails.FeatureNominalType);
                            }
                            // Signed distance of the circle center to the plane along the plane
                            // normal.
                            double distance = ((plane.Center - circle.Center).ToMathVector).Dot((plane.Normal.ToMathVector()));
                            Vector3D newPos = new Vector3D(circle.Center.X + distance * plane.Normal.X, circle.Center.Y + distance * plane.Normal.Y, circle.Center.Z + distance * plane.Normal.Z);
                            // Only the center moves; the circle is not turned into the plane.
                            Circle3d circleToCreate = new Circle3d(newCircleFeatureDetails, newPos.ToPoint, circle.Normal, circle.Radius);
                            ConstructFeaturesModel.CreateCircle(circleToCreate);
                        }
                        break;

                    // Sphere construction supports numerical, features and projection; the
                    // intersection branch is empty. Projection produces a circle, not a sphere.
                    case (int)FeatureType.Sphere://sphere construction
                        if (ConstructMethod == (int)API.Globals.ConstructMethod.Numerical)
                        {
                            FeatureDetails newSphereFeatureDetails = new FeatureDetails(
                                  FeatureName,
                                  FeatureType.Sphere,
                                  FeatureNominalType.Nominal);
                            // Built through the parameterless constructor with the center, radius
                            // and details set one at a time, all before the frame conversion reads
                            // them.
                            var newSphere = new Sphere();
                            Point3D newPoint3D = new Point3D(CreateXValue, CreateYValue, CreateZValue);
                            newSphere.Center = newPoint3D;
                            newSphere.Radius = CreateRadiusValue;
                            // The details are attached before conversion and creation, so the
                            // created sphere carries FeatureName.
                            newSphere.FeatureDetails = newSphereFeatureDetails;
                            //constructed features are always in global fram, therefore needs to be converted to local active frame
                            //ending up with always correct data
                            newSphere.ConvertToCoord(
                                MeasurePro.Models.TreeModel.ActiveCoordinateFrame.GetInverse4d());
                            ConstructFeaturesModel.CreateSphere(newSphere);
                        }
                        else if (ConstructMethod == (int)API.Globals.ConstructMethod.Features)
                        {
                            SubmethodSphereFeature selectedProjectionType = (SubmethodSphereFeature)ConstructSubmethod;
                            FeatureDetails newSphereFeatureDetails = new FeatureDetails(
                                  FeatureName,
                                  FeatureType.Sphere,
                                  FeatureNominalType.Nominal);
                            switch (selectedProjectionType)
                            {
                                // Creates a sphere with a circle's center and radius.
                                case SubmethodSphereFeature.Circle:
                                    {
                                        var circle = (Circle3d)MainWindow_.TreeModel.GetFeature(FeatureNameStr1);
                                        if (circle.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                        {
                                            newSphereFeatureDetails.UpdateFeatureNominalType(circle.FeatureDetails.FeatureNominalType);
                                        }
                                        // A circle of radius 5 at (1,2,3) gives a sphere of radius
                                        // 5 at (1,2,3).
                                        var newSphere = new Sphere(circle.Center, circle.Radius, newSphereFeatureDetails);
                                        ConstructFeaturesModel.CreateSphere(newSphere);
                                    }
                                    break;

                                // Creates a sphere at a point with radius CreateParam1Value.
                                case SubmethodSphereFeature.PointRadius:
                                    {
                                        var point = MainWindow_.TreeModel.GetPointFeature(FeatureNameStr1);
                                        if (point.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                        {
                                            newSphereFeatureDetails.UpdateFeatureNominalType(point.FeatureDetails.FeatureNominalType);
                                        }

                                        // A radius that casts to 0f asks whether to continue; OK
                                        // creates a zero-radius sphere, Cancel creates nothing.
                                        // Negative radii pass without a prompt.
                                        if ((float)CreateParam1Value == 0.0f)
                                        {
                                            var dlgResult =
                                                MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                Resources.PopUpRadiusIsSetToZeroSoTheSphereWillNotBeValid + Resources.GenericMessDoYouWishToContinue,
                                                Resources.PopUpMeasureProInspectionHandle,
                                                MessageBoxButton.OKCancel,
                                                MessageBoxImage.Exclamation,
                                                false,
                                                "Construct",
                                                true);

                                            LogError.logger.Warn($"Construct Features Warning: 0 was provided as in input to radius of Sphere {FeatureNameStr1}.");

                                            if (dlgResult == MessageBoxResult.Cancel)
                                            {
                                                break;
                                            }
                                        }
                                        // The radius passes through a float cast, so a double with
                                        // more precision than float is rounded.
                                        var newSphere = new Sphere(point.Center, (float)CreateParam1Value, newSphereFeatureDetails);
                                        ConstructFeaturesModel.CreateSphere(newSphere);
                                    }
                                    break;

                                // Averages two spheres' centers and radii.
                                case SubmethodSphereFeature.SphereAverage:
                                    {
                                        var sphere1 = (Sphere)MainWindow_.TreeModel.GetFeature(FeatureNameStr1);
                                        var sphere2 = (Sphere)MainWindow_.TreeModel.GetFeature(FeatureNameStr2);
                                        if (sphere1.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                        {
                                            newSphereFeatureDetails.UpdateFeatureNominalType(sphere1.FeatureDetails.FeatureNominalType);
                                        }
                                        var newSpherePos = sphere1.Center.AveragePoints(sphere2.Center);
                                        // Radius mean. For example, 3 and 5 give 4.
                                        var newSphereRadius = (sphere1.Radius + sphere2.Radius) / 2;
                                        var newSphere = new Sphere(newSpherePos, newSphereRadius, newSphereFeatureDetails);
                                        ConstructFeaturesModel.CreateSphere(newSphere);
                                    }
                                    break;

                                // Moves a sphere along a helper's axis or normal by
                                // CreateParam1Value and keeps its radius.
                                case SubmethodSphereFeature.OffsetSphere:
                                    {
                                        var sphere = (Sphere)MainWindow_.TreeModel.GetFeature(FeatureNameStr1);
                                        var helper = MainWindow_.TreeModel.GetFeature(FeatureNameStr2);
                                        if (sphere.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                        {
                                            newSphereFeatureDetails.UpdateFeatureNominalType(sphere.FeatureDetails.FeatureNominalType);
                                        }
                                        var normal = helper.GetFeatureAxisNormal();
                                        if ((float)CreateParam1Value == 0.0f)
                                        {
                                            var dlgResult =
                                                MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                Resources.PopUpOffsetIsSetToZeroSoTheSphereWillNotBeMoved + Resources.GenericMessDoYouWishToContinue,
                                                Resources.PopUpMeasureProInspectionHandle,
                                                MessageBoxButton.OKCancel,
                                                MessageBoxImage.Exclamation,
                                                false,
                                                "Construct",
                                                true);

                                            LogError.logger.Warn($"Construct Features Warning: 0 was provided as in input to offset of Sphere {FeatureNameStr1}.");

                                            if (dlgResult == MessageBoxResult.Cancel)
                                            {
                                                break;
                                            }
                                        }
                                        // Offset center with the unchanged radius.
                                        var newSphere = new Sphere(sphere.Center.OffsetPoint(normal, (float)CreateParam1Value), sphere.Radius, newSphereFeatureDetails);
                                        ConstructFeaturesModel.CreateSphere(newSphere);
                                    }
                                    break;

                                default:
                                    break;
                            }
                        }
                        else if (ConstructMethod == (int)API.Globals.ConstructMethod.Intersection)
                        {
                        }
                        else if (ConstructMethod == (int)API.Globals.ConstructMethod.Projection)
                        {
                            // Projection with a sphere yields a circle: the sphere is moved onto
                            // the plane and then cut by it. The details are typed as Circle for
                            // that reason.
                            FeatureDetails newCircleFeatureDetails = new FeatureDetails(
                                  FeatureName,
                                  FeatureType.Circle,
                                  FeatureNominalType.Nominal);
                            // FeatureNameStr1 must be a Sphere and FeatureNameStr2 a Plane3d.
                            var sphere = (Sphere)MainWindow_.TreeModel.GetFeature(FeatureNameStr1);
                            var plane = (Plane3d)MainWindow_.TreeModel.GetFeature(FeatureNameStr2);
                            if (sphere.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                            {
                                newCircleFeatureDetails.UpdateFeatureNominalType(sphere.FeatureDetails.FeatureNominalType);
                            }
                            // Signed distance from the sphere center to the plane along the plane
                            // normal.
                            double distance = ((plane.Center - sphere.Center).ToMathVector).Dot((plane.Normal.ToMathVector()));
                            Vector3D circlepos = new Vector3D(sphere.Center.X + distance * plane.Normal.X, sphere.Center.Y + distance * plane.Normal.Y, sphere.Center.Z + distance * plane.Normal.Z);
                            // The corrected sphere has its center on the plane (for a unit
                            // normal), so the cut passes through its center.
                            Sphere correctedSphere = new Sphere(circlepos.ToPoint, sphere.Radius);
                            // The plane-sphere result is cast to Circle3d.
                            Circle3d newCircle = (Circle3d)plane.IntersectionWith(correctedSphere);
                            // The new details replace those from IntersectionWith so the circle is
                            // named FeatureName.
                            newCircle.FeatureDetails = newCircleFeatureDetails;
                            ConstructFeaturesModel.CreateCircle(newCircle);
                        }
                        break;

                    // Slot construction supports numerical, features and projection; the
                    // intersection branch is empty.
                    case (int)FeatureType.Slot://slot construction
                        if (ConstructMethod == (int)API.Globals.ConstructMethod.Numerical)
                        {
                            // The last two arguments fill the slots that TwoCircles fills with
                            // center distance and diameter. Here they are Param5 minus Param4 and
                            // Param4, so the defaults 2 and 1 give 1 and 1.
                            SlotFeature newSlot = new SlotFeature(
                                new FeatureDetails(
                                      FeatureName,
                                      FeatureType.Slot,
                                      FeatureNominalType.Nominal),
                                new Point3D(CreateXValue, CreateYValue, CreateZValue),
                                new Vector3D(CreateParam1Value, CreateParam2Value, CreateParam3Value),
                                new SpatialVector3d(CreateIValue, CreateJValue, CreateKValue),
                                CreateParam5Value - CreateParam4Value,
                                CreateParam4Value);
                            //constructed features are always in global fram, therefore needs to be converted to local active frame
                            //ending up with always correct data
                            newSlot.ConvertToCoord(
                                MeasurePro.Models.TreeModel.ActiveCoordinateFrame.GetInverse4d());
                            // Created after conversion into the active frame.
                            ConstructFeaturesModel.CreateSlot(newSlot);
                        }
                        else if (ConstructMethod == (int)API.Globals.ConstructMethod.Features)
                        {
                            SubmethodSlotFeature selectedProjectionType = (SubmethodSlotFeature)ConstructSubmethod;
                            FeatureDetails newSlotFeatureDetails = new FeatureDetails(
                                  FeatureName,
                                  FeatureType.Slot,
                                  FeatureNominalType.Nominal);
                            switch (selectedProjectionType)
                            {
                                // Builds a slot from two circles that must lie near one plane and
                                // face about the same way.
                                case SubmethodSlotFeature.TwoCircles:
                                    {
                                        var circle1 = (Circle3d)MainWindow_.TreeModel.GetFeature(FeatureNameStr1);
                                        var circle2 = (Circle3d)MainWindow_.TreeModel.GetFeature(FeatureNameStr2);
                                        if (circle1.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                        {
                                            newSlotFeatureDetails.UpdateFeatureNominalType(circle1.FeatureDetails.FeatureNominalType);
                                        }

                                        // The first normal is dotted with the unnormalised offset
                                        // between centers, so the test measures out-of-plane
                                        // distance. With normal (0,0,1), centers (0,0,0) and
                                        // (10,0,0.5) give 0.5.
                                        double dot = Math.Abs(circle1.Normal.Dot(circle2.Center.ToVector - circle1.Center.ToVector));

                                        // An out-of-plane distance over 0.2 stops the
                                        // construction; 0.5 is rejected and 0.1 passes. Both OK
                                        // and Cancel end here.
                                        if (dot > 0.2)
                                        {
                                            MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                Resources.PopUpCirclesDoNotLayOnASimilarPlaneAValidSlotCannotBeCreated,
                                                Resources.PopUpMeasureProInspectionHandle,
                                                MessageBoxButton.OKCancel,
                                                MessageBoxImage.Stop,
                                                false,
                                                "Construct",
                                                true);
                                            LogError.logger.Error($"Construct Features Error: Dot product between normal of Circle{FeatureNameStr1} and the axis formed byCircle {FeatureNameStr2} was too large at {dot}.");
                                            break;
                                        }

                                        // The slot center is the midpoint between the circle
                                        // centers.
                                        var newSlotPos = circle1.Center.AveragePoints(circle2.Center);
                                        // Normals whose absolute dot is under 0.8 are rejected.
                                        // Two unit normals 45 degrees apart give about 0.707 and
                                        // fail.
                                        if (Math.Abs(circle1.Normal.Dot(circle2.Normal)) < 0.8)
                                        {
                                            MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                Resources.PopUpDifferenceInNormalsIsTooLargeToCreateASlot,
                                                Resources.PopUpMeasureProInspectionHandle,
                                                MessageBoxButton.OKCancel,
                                                MessageBoxImage.Stop,
                                                false,
                                                "Construct",
                                                true);
                                            LogError.logger.Error($"Construct Features Error: Dot product between normals of Circle{FeatureNameStr1} and Circle {FeatureNameStr2} was too small at {circle1.Normal.Dot(circle2.Normal)}.");
                                            break;
                                        }

                                        // The averaged normal is normalised before use.
                                        var newSlotNormal = circle1.AverageNormals(circle2.Normal).Normalized;

                                        // The axis points from circle2 towards circle1. For
                                        // example, centers (0,0,0) and (10,0,0) give (-1,0,0).
                                        Vector3D newSlotAxis = 
                                            new Vector3D(circle1.Center.X - circle2.Center.X,
                                            circle1.Center.Y - circle2.Center.Y,
                                            circle1.Center.Z - circle2.Center.Z).Normalized;

                                        // The larger radius sets the width, so radii 2 and 3 give
                                        // a width of 6.
                                        var maxRadius = Math.Max(circle1.Radius, circle2.Radius);
                                        var distance = circle1.Center.DistanceTo(circle2.Center);
                                        // The center distance goes in the length position; centers
                                        // 10 apart give 10.
                                        var newSlot = new SlotFeature(
                                            newSlotFeatureDetails,
                                            newSlotPos,
                                            newSlotAxis,
                                            newSlotNormal,
                                            distance,
                                            maxRadius * 2);
                                        ConstructFeaturesModel.CreateSlot(newSlot);
                                    }
                                    break;

                                // Averages two slots' centers, normals, axes and sizes.
                                case SubmethodSlotFeature.SlotAverage:
                                    {
                                        var slot1 = (SlotFeature)MainWindow_.TreeModel.GetFeature(FeatureNameStr1);
                                        var slot2 = (SlotFeature)MainWindow_.TreeModel.GetFeature(FeatureNameStr2);
                                        if (slot1.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                        {
                                            newSlotFeatureDetails.UpdateFeatureNominalType(slot1.FeatureDetails.FeatureNominalType);
                                        }
                                        var newSlotPos = slot1.Center.AveragePoints(slot2.Center);
                                        var newSlotNormal = slot1.AverageNormals(slot2.Normal).Normalized;
                                        // AverageAxis combines both axes and the result is
                                        // normalised.
                                        var newSlotAxis = slot1.AverageAxis(slot2.Axis).Normalized;
                                        var newSlotLength = (slot1.Length + slot2.Length) / 2;
                                        var newSlotWidth = (slot1.Width + slot2.Width) / 2;
                                        var newSlot = new SlotFeature(
                                            newSlotFeatureDetails,
                                            newSlotPos,
                                            newSlotAxis,
                                            newSlotNormal,
                                            newSlotLength,
                                            newSlotWidth);
                                        ConstructFeaturesModel.CreateSlot(newSlot);
                                    }
                                    break;

                                // Moves a slot along a helper's axis or normal by
                                // CreateParam1Value and keeps its orientation and size.
                                case SubmethodSlotFeature.OffsetSlots:
                                    {
                                        var slot = (SlotFeature)MainWindow_.TreeModel.GetFeature(FeatureNameStr1);
                                        var helper = MainWindow_.TreeModel.GetFeature(FeatureNameStr2);
                                        if (slot.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                        {
                                            newSlotFeatureDetails.UpdateFeatureNominalType(slot.FeatureDetails.FeatureNominalType);
                                        }
                                        var normal = helper.GetFeatureAxisNormal();
                                        if ((float)CreateParam1Value == 0.0f)
                                        {
                                            var dlgResult =
                                                MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                Resources.PopUpOffsetIsSetToZeroSoTheSlotWillNotBeMoved + Resources.GenericMessDoYouWishToContinue,
                                                Resources.PopUpMeasureProInspectionHandle,
                                                MessageBoxButton.OKCancel,
                                                MessageBoxImage.Exclamation,
                                                false,
                                                "Construct",
                                                true);

                                            LogError.logger.Warn($"Construct Features Warning: 0 was provided as in input to offset of slot {FeatureNameStr1}.");

                                            if (dlgResult == MessageBoxResult.Cancel)
                                            {
                                                break;
                                            }
                                        }
                                        // Only the center moves; axis, normal, length and width
                                        // are copied.
                                        var newSlotPos = slot.Center.OffsetPoint(normal, (float)CreateParam1Value);
                                        var newSlot = new SlotFeature(
                                            newSlotFeatureDetails,
                                            newSlotPos,
                                            slot.Axis,
                                            slot.Normal,
                                            slot.Length,
                                            slot.Width);
                                        ConstructFeaturesModel.CreateSlot(newSlot);
                                    }
                                    break;

                                default:
                                    break;
                            }
                        }
                        else if (ConstructMethod == (int)API.Globals.ConstructMethod.Intersection)
                        {
                        }
                        else if (ConstructMethod == (int)API.Globals.ConstructMethod.Projection)
                        {
                            // Projects a slot onto a plane, keeping its axis, normal and size.
                            FeatureDetails newSlotFeatureDetails = new FeatureDetails(
                                  FeatureName,
                                  FeatureType.Slot,
                                  FeatureNominalType.Nominal);
                            var slot = (SlotFeature)MainWindow_.TreeModel.GetFeature(FeatureNameStr1);
                            var plane = (Plane3d)MainWindow_.TreeModel.GetFeature(FeatureNameStr2);
                            if (slot.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                            {
                                newSlotFeatureDetails.UpdateFeatureNominalType(slot.FeatureDetails.FeatureNominalType);
                            }
                            // Signed distance of the slot center to the plane along the plane
                            // normal.
                            double distance = ((plane.Center - slot.Center).ToMathVector).Dot((plane.Normal.ToMathVector()));
                            Vector3D newPos = new Vector3D(slot.Center.X + distance * plane.Normal.X, slot.Center.Y + distance * plane.Normal.Y, slot.Center.Z + distance * plane.Normal.Z);
                            // Only the position changes; the slot is not turned into the plane.
                            SlotFeature newSlot = new SlotFeature(newSlotFeatureDetails, newPos.ToPoint, slot.Axis, slot.Normal, slot.Length, slot.Width);
                            ConstructFeaturesModel.CreateSlot(newSlot);
                        }
                        break;

                    // Cone construction supports numerical, features and projection; the
                    // intersection branch is empty. Projection yields a circle.
                    case (int)FeatureType.Cone://cone construction
                        if (ConstructMethod == (int)API.Globals.ConstructMethod.Numerical)
                        {
                            // The cone is built with details only and shaped by UpdateFeature on
                            // the next step.
                            ConeFeature newCone = new ConeFeature(new FeatureDetails(
                                FeatureName,
                                FeatureType.Cone,
                                FeatureNominalType.Nominal));

                            // Arguments after the axis are Param2, Param1 and the radius input.
                            // With the defaults from UpdateFeaturesOptionsBasedOnSelection they
                            // are 0, 1 and 45.
                            newCone.UpdateFeature(
                                new Point3D(CreateXValue, CreateYValue, CreateZValue),
                                new Vector3D(CreateIValue, CreateJValue, CreateKValue),
                                CreateParam2Value,
                                CreateParam1Value,
                                CreateRadiusValue);
                            //constructed features are always in global fram, therefore needs to be converted to local active frame
                            //ending up with always correct data
                            newCone.ConvertToCoord(
                                MeasurePro.Models.TreeModel.ActiveCoordinateFrame.GetInverse4d());
                            ConstructFeaturesModel.CreateCone(newCone);
                        }
                        else if (ConstructMethod == (int)API.Globals.ConstructMethod.Features)
                        {
                            SubmethodConeFeature selectedProjectionType = (SubmethodConeFeature)ConstructSubmethod;
                            FeatureDetails newConeFeatureDetails = new FeatureDetails(
                                  FeatureName,
                                  FeatureType.Cone,
                                  FeatureNominalType.Nominal);
                            switch (selectedProjectionType)
                            {
                                // Builds a cone from two coaxial circles, using each circle's
                                // radius at its end.
                                case SubmethodConeFeature.TwoCircles:
                                    {
                                        var circle1 = (Circle3d)MainWindow_.TreeModel.GetFeature(FeatureNameStr1);
                                        var circle2 = (Circle3d)MainWindow_.TreeModel.GetFeature(FeatureNameStr2);
                                        if (circle1.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                        {
                                            newConeFeatureDetails.UpdateFeatureNominalType(circle1.FeatureDetails.FeatureNominalType);
                                        }
                                        // Both circles' normals are dotted with the normalised
                                        // centre offset. Each absolute product must be at least
                                        // 0.8 or the cone is rejected, however far apart the
                                        // centres are.
                                        var centreDir = (circle2.Center.ToVector - circle1.Center.ToVector).Normalized;
                                        double dot1 = Math.Abs(circle1.Normal.Dot(centreDir));
                                        double dot2 = Math.Abs(circle2.Normal.Dot(centreDir));
                                        if (dot1 < 0.8 || dot2 < 0.8)
                                        {
                                            MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                Resources.PopUpCirclesAreTooOutOfLineOrTurnedAwayFromEachOtherAValidConeCannotBeCreated,
                                                Resources.PopUpMeasureProInspectionHandle,
                                                MessageBoxButton.OK,
                                                MessageBoxImage.Stop,
                                                false,
                                                "Construct",
                                                true);
                                            LogError.logger.Error($"Construct Features Error: Dot product between normal of Circle{FeatureNameStr1} and the axis formed byCircle {FeatureNameStr2} was too small at {dot1} and{dot2} .");
                                            break;
                                        }
                                        // The center is the midpoint of the circle centers.
                                        var newConePos = circle1.Center.AveragePoints(circle2.Center);
                                        // The axis points from circle2 towards circle1, as in the
                                        // slot case.
                                        Vector3D newConeAxis = 
                                            new Vector3D(circle1.Center.X - circle2.Center.X,
                                            circle1.Center.Y - circle2.Center.Y,
                                            circle1.Center.Z - circle2.Center.Z).Normalized;

                                        var distance = circle1.Center.DistanceTo(circle2.Center);
                                        // circle1's radius fills the first radius slot and
                                        // circle2's the second; the center distance is the height.
                                        // For example, radii 5 and 2 with centers 8 apart give 5,
                                        // 2 and 8.
                                        var newCone = new ConeFeature(
                                            newConeFeatureDetails,
                                            newConePos,
                                            newConeAxis,
                                            circle1.Radius,
                                            circle2.Radius,
                                            distance);
                                        ConstructFeaturesModel.CreateCone(newCone);
                                    }
                                    break;

                                // Builds a cone on a line segment, with both radii taken from user
                                // input.
                                case SubmethodConeFeature.LineSlope:
                                    {
                                        var helper = (Segment3d)MainWindow_.TreeModel.GetFeature(FeatureNameStr1);
                                        if (helper.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                        {
                                            newConeFeatureDetails.UpdateFeatureNominalType(helper.FeatureDetails.FeatureNominalType);
                                        }
                                        // The center is the midpoint of the segment's ends.
                                        var newConePos = helper.Point1.AveragePoints(helper.Point2);
                                        // The axis points from Point2 towards Point1, normalised.
                                        var newConeAxis = new Vector3D(
                                            helper.Point1.X - helper.Point2.X,
                                            helper.Point1.Y - helper.Point2.Y,
                                            helper.Point1.Z - helper.Point2.Z).Normalized;
                                        var distance = helper.Point1.DistanceTo(helper.Point2);
                                        // The height is the segment length; Param2 and Param3 are
                                        // the two radii after a float cast, neither checked for
                                        // zero or sign.
                                        var newCone = new ConeFeature(
                                            newConeFeatureDetails,
                                            newConePos,
                                            newConeAxis,
                                            (float)CreateParam2Value,
                                            (float)CreateParam3Value,
                                            distance);
                                        ConstructFeaturesModel.CreateCone(newCone);
                                    }
                                    break;

                                // Averages two cones' centers, axes, radii and heights slot by
                                // slot.
                                case SubmethodConeFeature.ConeAverage:
                                    {
                                        var cone1 = (ConeFeature)MainWindow_.TreeModel.GetFeature(FeatureNameStr1);
                                        var cone2 = (ConeFeature)MainWindow_.TreeModel.GetFeature(FeatureNameStr2);
                                        if (cone1.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                        {
                                            newConeFeatureDetails.UpdateFeatureNominalType(cone1.FeatureDetails.FeatureNominalType);
                                        }
                                        var newConePos = cone1.Center.AveragePoints(cone2.Center);
                                        var newConeAxis = cone1.AverageAxis(cone2.Axis).Normalized;
                                        // Each radius is averaged with the same slot of the other
                                        // cone, so Radius1 values 6 and 8 give 7.
                                        var radius1 = (cone1.Radius1 + cone2.Radius1) / 2;
                                        var radius2 = (cone1.Radius2 + cone2.Radius2) / 2;
                                        var height = (cone1.Height + cone2.Height) / 2;
                                        var newCone = new ConeFeature(
                                            newConeFeatureDetails,
                                            newConePos,
                                            newConeAxis,
                                            radius1,
                                            radius2,
                                            height);
                                        ConstructFeaturesModel.CreateCone(newCone);
                                    }
                                    break;

                                // Moves a cone along a helper's axis or normal by
                                // CreateParam1Value and keeps its shape.
                                case SubmethodConeFeature.OffsetCone:
                                    {
                                        var cone = (ConeFeature)MainWindow_.TreeModel.GetFeature(FeatureNameStr1);
                                        var helper = MainWindow_.TreeModel.GetFeature(FeatureNameStr2);
                                        if (cone.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                        {
                                            newConeFeatureDetails.UpdateFeatureNominalType(cone.FeatureDetails.FeatureNominalType);
                                        }
                                        var normal = helper.GetFeatureAxisNormal();
                                        if ((float)CreateParam1Value == 0.0f)
                                        {
                                            var dlgResult =
                                                MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                Resources.PopUpOffsetIsSetToZeroSoTheConeWillNotBeMoved + Resources.GenericMessDoYouWishToContinue,
                                                Resources.PopUpMeasureProInspectionHandle,
                                                MessageBoxButton.OKCancel,
                                                MessageBoxImage.Exclamation,
                                                false,
                                                "Construct",
                                                true);

                                            LogError.logger.Warn($"Construct Features Warning: 0 was provided as in input to offset of Cone {FeatureNameStr1}.");

                                            if (dlgResult == MessageBoxResult.Cancel)
                                            {
                                                break;
                                            }
                                        }
                                        // Only the center moves; axis, radii and height are
                                        // copied.
                                        var newConePos = cone.Center.OffsetPoint(normal, (float)CreateParam1Value);
                                        var newCone = new ConeFeature(
                                            newConeFeatureDetails,
                                            newConePos,
                                            cone.Axis,
                                            cone.Radius1,
                                            cone.Radius2,
                                            cone.Height);
                                        ConstructFeaturesModel.CreateCone(newCone);
                                    }
                                    break;

                                default:
                                    break;
                            }
                        }
                        else if (ConstructMethod == (int)API.Globals.ConstructMethod.Intersection)
                        {
                        }
                        else if (ConstructMethod == (int)API.Globals.ConstructMethod.Projection)
                        {
                            // Projection with a cone yields a circle where the plane cuts the cone
                            // after the cone is moved onto the plane.
                            FeatureDetails newCircleFeatureDetails = new FeatureDetails(
                                  FeatureName,
                                  FeatureType.Circle,
                                  FeatureNominalType.Nominal);
                            // FeatureNameStr1 must be a ConeFeature and FeatureNameStr2 a Plane3d.
                            var cone = (ConeFeature)MainWindow_.TreeModel.GetFeature(FeatureNameStr1);
                            var plane = (Plane3d)MainWindow_.TreeModel.GetFeature(FeatureNameStr2);
                            if (cone.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                            {
                                newCircleFeatureDetails.UpdateFeatureNominalType(cone.FeatureDetails.FeatureNominalType);
                            }
                            // Signed distance of the cone center to the plane along the plane
                            // normal.
                            double distance = ((plane.Center - cone.Center).ToMathVector).Dot((plane.Normal.ToMathVector()));
                            Vector3D circlepos = new Vector3D(cone.Center.X + distance * plane.Normal.X, cone.Center.Y + distance * plane.Normal.Y, cone.Center.Z + distance * plane.Normal.Z);
                            // The corrected cone keeps the axis, radii and height but is centered
                            // on the plane.
                            ConeFeature correctedCone = new ConeFeature(circlepos.ToPoint, cone.Axis, cone.Radius1, cone.Radius2, cone.Height);

                            // The corrected cone's axis line is intersected with the plane.
                            Line3d line = new Line3d(correctedCone.CircleCenter1, correctedCone.CircleCenter2);
                            var interPoint = (Point3D)plane.IntersectionWith(line);
                            if (interPoint.DistanceTo(correctedCone.Center) <= correctedCone.Height / 2)//if inside within height of cylinder create a circle edge at point with cone radius at given height
                            {
                                //calculates the radius at the intersection point on cone
                                double actualRadius = (correctedCone.Radius1 - correctedCone.Radius2) / correctedCone.CircleCenter1.DistanceTo(correctedCone.CircleCenter2) * correctedCone.CircleCenter2.DistanceTo(interPoint) + correctedCone.Radius2;
                                // A circle is created only inside the half-height test; otherwise
                                // nothing is created and no message is shown.
                                Circle3d newCircle = new Circle3d(newCircleFeatureDetails, interPoint, plane.Normal, actualRadius);
                                ConstructFeaturesModel.CreateCircle(newCircle);
                            }
                        }
                        break;

                    // Cylinder construction supports numerical, features and projection; the
                    // intersection branch is empty. Projection yields a circle.
                    case (int)FeatureType.Cylinder://cylinder construction
                        if (ConstructMethod == (int)API.Globals.ConstructMethod.Numerical)
                        {
                            // The radius comes from CreateRadiusValue, and Param1 fills the slot
                            // that TwoCircles fills with the height.
                            CylinderFeature newCylinder = new CylinderFeature(
                                new FeatureDetails(
                                      FeatureName,
                                      FeatureType.Cylinder,
                                      FeatureNominalType.Nominal),
                                new Point3D(CreateXValue, CreateYValue, CreateZValue),
                                new Vector3D(CreateIValue, CreateJValue, CreateKValue),
                                CreateRadiusValue,
                                CreateParam1Value);
                            //constructed features are always in global fram, therefore needs to be converted to local active frame
                            //ending up with always correct data
                            newCylinder.ConvertToCoord(
                                MeasurePro.Models.TreeModel.ActiveCoordinateFrame.GetInverse4d());
                            ConstructFeaturesModel.CreateCylinder(newCylinder);
                        }
                        else if (ConstructMethod == (int)API.Globals.ConstructMethod.Features)
                        {
                            SubmethodCylinderFeature selectedProjectionType = (SubmethodCylinderFeature)ConstructSubmethod;
                            FeatureDetails newCylinderFeatureDetails = new FeatureDetails(
                                  FeatureName,
                                  FeatureType.Cylinder,
                                  FeatureNominalType.Nominal);
                            switch (selectedProjectionType)
                            {
                                // Builds a cylinder from two coaxial circles, with the same 0.8
                                // alignment test as the cone.
                                case SubmethodCylinderFeature.TwoCircles:
                                    {
                                        var circle1 = (Circle3d)MainWindow_.TreeModel.GetFeature(FeatureNameStr1);
                                        var circle2 = (Circle3d)MainWindow_.TreeModel.GetFeature(FeatureNameStr2);
                                        if (circle1.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                        {
                                            newCylinderFeatureDetails.UpdateFeatureNominalType(circle1.FeatureDetails.FeatureNominalType);
                                        }
                                        // The center offset is normalised, so each dot is the
                                        // cosine between a normal and the center line. Circles
                                        // stacked on z with normals (0,0,1) give 1.
                                        var centreDir = (circle2.Center.ToVector - circle1.Center.ToVector).Normalized;
                                        double dot1 = Math.Abs(circle1.Normal.Dot(centreDir));
                                        double dot2 = Math.Abs(circle2.Normal.Dot(centreDir));
                                        if (dot1 < 0.8 || dot2 < 0.8)
                                        {
                                            MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                Resources.PopUpCirclesAreTooOutOfLineOrTurnedAwayFromEachOtherAValidCylinderCannotBeCreated,
                                                Resources.PopUpMeasureProInspectionHandle,
                                                MessageBoxButton.OK,
                                                MessageBoxImage.Stop,
                                                false,
                                                "Construct",
                                                true);
                                            LogError.logger.Error($"Construct Features Error: Dot product between normal of Circle{FeatureNameStr1} and the axis formed byCircle {FeatureNameStr2} was too small at {dot1} and{dot2} .");
                                            break;
                                        }
                                        var newCylinderPos = circle1.Center.AveragePoints(circle2.Center);
                                        Vector3D newCylinderAxis =
                                            new Vector3D(circle1.Center.X - circle2.Center.X,
                                            circle1.Center.Y - circle2.Center.Y,
                                            circle1.Center.Z - circle2.Center.Z).Normalized;
                                        // The larger radius is used, so radii 3 and 4 give a
                                        // cylinder of radius 4.
                                        var radius = Math.Max(circle1.Radius, circle2.Radius);
                                        var height = circle1.Center.DistanceTo(circle2.Center);
                                        // The height is the center distance and the axis points
                                        // from circle2 towards circle1.
                                        var newCylinder = new CylinderFeature(
                                            newCylinderFeatureDetails,
                                            newCylinderPos,
                                            newCylinderAxis,
                                            radius,
                                            height);
                                        ConstructFeaturesModel.CreateCylinder(newCylinder);
                                    }
                                    break;

                                // Builds a cylinder that starts at a point and runs along a
                                // helper's axis for CreateParam2Value, with radius
                                // CreateParam1Value.
                                case SubmethodCylinderFeature.PointAxis:
                                    {
                                        var point = MainWindow_.TreeModel.GetPointFeature(FeatureNameStr1);
                                        var helper = MainWindow_.TreeModel.GetFeature(FeatureNameStr2);
                                        if (point.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                        {
                                            newCylinderFeatureDetails.UpdateFeatureNominalType(point.FeatureDetails.FeatureNominalType);
                                        }
                                        // GetFeatureAxisNormal on the helper gives the direction
                                        // in which the cylinder extends.
                                        var axis = helper.GetFeatureAxisNormal();
                                        // The far end is the point offset by the height. If
                                        // OffsetPoint moves along the vector by that distance, a
                                        // point at (0,0,0) with axis (0,0,1) and height 10 gives
                                        // (0,0,10).
                                        var newCylinderPos = point.Center.OffsetPoint(axis, (float)CreateParam2Value);
                                        // The cylinder center is halfway between the point and the
                                        // far end, (0,0,5) in that example.
                                        var newCylinderPos1 = point.Center.AveragePoints(newCylinderPos);
                                        // The axis points from the far end back to the point,
                                        // (0,0,-1) in the example.
                                        var newCylinderAxis =
                                            new Vector3D(point.Center.X - newCylinderPos.X,
                                            point.Center.Y - newCylinderPos.Y,
                                            point.Center.Z - newCylinderPos.Z).Normalized;
                                        // Positions are computed first, but nothing is created
                                        // unless both radius and height exceed zero after the
                                        // float cast.
                                        if ((float)CreateParam1Value <= 0.0f || (float)CreateParam2Value <= 0.0f)
                                        {
                                            MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                                            Resources.PopUpOneOfTheArgumentIsSetToZeroOrBelowSoACylinderCannotBeCreated,
                                            Resources.PopUpMeasureProInspectionHandle,
                                            MessageBoxButton.OK,
                                            MessageBoxImage.Stop,
                                            false,
                                            "Construct",
                                            true);
                                            LogError.logger.Error($"Construct Features Warning: 0 was provided as in input to PointAxis.");
                                            break;
                                        }
                                        // Radius and height both pass through float casts.
                                        var newCylinder = new CylinderFeature(
                                            newCylinderFeatureDetails,
                                            newCylinderPos1,
                                            newCylinderAxis,
                                            (float)CreateParam1Value,
                                            (float)CreateParam2Value);
                                        ConstructFeaturesModel.CreateCylinder(newCylinder);
                                    }
                                    break;

                                // Same construction as PointAxis, with the direction again taken
                                // from the helper's GetFeatureAxisNormal.
                                case SubmethodCylinderFeature.PointNormal:
                                    {
                                        var point = MainWindow_.TreeModel.GetPointFeature(FeatureNameStr1);
                                        var helper = MainWindow_.TreeModel.GetFeature(FeatureNameStr2);
                                        if (point.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                        {
                                            newCylinderFeatureDetails.UpdateFeatureNominalType(point.FeatureDetails.FeatureNominalType);
                                        }
                                        // Both cylinder submethods use the same helper call, so
                                        // they give the same cylinder for the same inputs.
                                        var normal = helper.GetFeatureAxisNormal();
                                        var newCylinderPos = point.Center.OffsetPoint(normal, (float)CreateParam2Value);
                                        var newCylinderPos1 = point.Center.AveragePoints(newCylinderPos);
                                        var newCylinderAxis =
                                            new Vector3D(point.Center.X - newCylinderPos.X,
                                            point.Center.Y - newCylinderPos.Y,
                                            point.Center.Z - newCylinderPos.Z).Normalized;
                                        if ((float)CreateParam1Value <= 0.0f || (float)CreateParam2Value <= 0.0f)
                                        {
                                            MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                                            Resources.PopUpOneOfTheArgumentIsSetToZeroOrBelowSoACylinderCannotBeCreated,
                                            Resources.PopUpMeasureProInspectionHandle,
                                            MessageBoxButton.OK,
                                            MessageBoxImage.Stop,
                                            false,
                                            "Construct",
                                            true);
                                            LogError.logger.Error($"Construct Features Warning: 0 was provided as in input to PointAxis.");
                                            break;
                                        }
                                        var newCylinder = new CylinderFeature(
                                            newCylinderFeatureDetails,
                                            newCylinderPos1,
                                            newCylinderAxis, 
                                            (float)CreateParam1Value,
                                            (float)CreateParam2Value);
                                        ConstructFeaturesModel.CreateCylinder(newCylinder);
                                    }
                                    break;

                                // Builds a cylinder on a line segment with radius
                                // CreateParam1Value.
                                case SubmethodCylinderFeature.LineRadius:
                                    {
                                        var helper = (Segment3d)MainWindow_.TreeModel.GetFeature(FeatureNameStr1);
                                        if (helper.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                        {
                                            newCylinderFeatureDetails.UpdateFeatureNominalType(helper.FeatureDetails.FeatureNominalType);
                                        }
                                        // The center is the segment midpoint and the axis points
                                        // from Point2 towards Point1.
                                        var newCylinderPos = helper.Point1.AveragePoints(helper.Point2);
                                        var newCylinderAxis = new Vector3D(
                                            helper.Point1.X - helper.Point2.X,
                                            helper.Point1.Y - helper.Point2.Y,
                                            helper.Point1.Z - helper.Point2.Z).Normalized;
                                        // The height is the segment length; a segment from (0,0,0)
                                        // to (0,0,12) gives 12.
                                        var height = helper.Point1.DistanceTo(helper.Point2);
                                        // Only the radius is checked here; a radius at or below
                                        // zero stops the construction with a message.
                                        if ((float)CreateParam1Value <= 0.0f )
                                        {
                                            MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                                            Resources.PopUpOneOfTheArgumentIsSetToZeroOrBelowSoACylinderCannotBeCreated,
                                            Resources.PopUpMeasureProInspectionHandle,
                                            MessageBoxButton.OK,
                                            MessageBoxImage.Stop,
                                            false,
                                            "Construct",
                                            true);
                                            LogError.logger.Error($"Construct Features Warning: 0 was provided as in input to PointAxis.");
                                            break;
                                        }
                                        var newCylinder = new CylinderFeature(
                                            newCylinderFeatureDetails,
                                            newCylinderPos,
                                            newCylinderAxis,
                                            (float)CreateParam1Value,
                                            height);
                                        ConstructFeaturesModel.CreateCylinder(newCylinder);
                                    }
                                    break;

                                // Averages two cylinders' centers, axes, radii and heights.
                                case SubmethodCylinderFeature.CylinderAverage:
                                    {
                                        var cylinder1 = (CylinderFeature)MainWindow_.TreeModel.GetFeature(FeatureNameStr1);
                                        var cylinder2 = (CylinderFeature)MainWindow_.TreeModel.GetFeature(FeatureNameStr2);
                                        if (cylinder1.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                        {
                                            newCylinderFeatureDetails.UpdateFeatureNominalType(cylinder1.FeatureDetails.FeatureNominalType);
                                        }
                                        var newCylinderPos = cylinder1.Center.AveragePoints(cylinder2.Center);
                                        var newCylinderAxis = cylinder1.AverageAxis(cylinder2.Axis).Normalized;
                                        // Radius mean, so 2 and 3 give 2.5.
                                        var radius = (cylinder1.Radius + cylinder2.Radius) / 2;
                                        var height = (cylinder1.Height + cylinder2.Height) / 2;
                                        var newCylinder = new CylinderFeature(
                                            newCylinderFeatureDetails,
                                            newCylinderPos,
                                            newCylinderAxis,
                                            radius,
                                            height);
                                        ConstructFeaturesModel.CreateCylinder(newCylinder);
                                    }
                                    break;

                                // Moves a cylinder along a helper's axis or normal by
                                // CreateParam1Value and keeps its shape.
                                case SubmethodCylinderFeature.OffsetCylinder:
                                    {
                                        var cylinder = (CylinderFeature)MainWindow_.TreeModel.GetFeature(FeatureNameStr1);
                                        var helper = MainWindow_.TreeModel.GetFeature(FeatureNameStr2);
                                        if (cylinder.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                        {
                                            newCylinderFeatureDetails.UpdateFeatureNominalType(cylinder.FeatureDetails.FeatureNominalType);
                                        }
                                        var normal = helper.GetFeatureAxisNormal();
                                        if ((float)CreateParam1Value == 0.0f)
                                        {
                                            var dlgResult =
                                                MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                Resources.PopUpOffsetIsSetToZeroSoTheCylinderWillNotBeMoved + Resources.GenericMessDoYouWishToContinue,
                                                Resources.PopUpMeasureProInspectionHandle,
                                                MessageBoxButton.OKCancel,
                                                MessageBoxImage.Exclamation,
                                                false,
                                                "Construct",
                                                true);

                                            LogError.logger.Warn($"Construct Features Warning: 0 was provided as in input to offset of Cylinder {FeatureNameStr1}.");

                                            if (dlgResult == MessageBoxResult.Cancel)
                                            {
                                                break;
                                            }
                                        }
                                        // Only the center moves; axis, radius and height are
                                        // copied.
                                        var newCylinderPos = cylinder.Center.OffsetPoint(normal, (float)CreateParam1Value);
                                        var newCylinder = new CylinderFeature(
                                            newCylinderFeatureDetails,
                                            newCylinderPos,
                                            cylinder.Axis,
                                            cylinder.Radius,
                                            cylinder.Height);
                                        ConstructFeaturesModel.CreateCylinder(newCylinder);
                                    }
                                    break;

                                default:
                                    break;
                            }
                        }
                        else if (ConstructMethod == (int)API.Globals.ConstructMethod.Intersection)
                        {
                        }
                        else if (ConstructMethod == (int)API.Globals.ConstructMethod.Projection)
                        {
                            FeatureDetails newCircleFeatureDetails = new FeatureDetails(
                                  FeatureName,
                                  FeatureType.Circle,
                                  FeatureNominalType.Nominal);
                            // Projection with a cylinder yields the circle where the plane cuts
                            // the cylinder after moving it onto the plane.
                            var cylinder = (CylinderFeature)MainWindow_.TreeModel.GetFeature(FeatureNameStr1);
                            var plane = (Plane3d)MainWindow_.TreeModel.GetFeature(FeatureNameStr2);
                            if (cylinder.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                            {
                                newCircleFeatureDetails.UpdateFeatureNominalType(cylinder.FeatureDetails.FeatureNominalType);
                            }
                            // Signed distance of the cylinder center to the plane along the plane
                            // normal.
                            double distance = ((plane.Center - cylinder.Center).ToMathVector).Dot((plane.Normal.ToMathVector()));
                            Vector3D circlepos = new Vector3D(cylinder.Center.X + distance * plane.Normal.X, cylinder.Center.Y + distance * plane.Normal.Y, cylinder.Center.Z + distance * plane.Normal.Z);
                            // The corrected cylinder keeps axis, radius and height, but its center
                            // is moved by that distance.
                            CylinderFeature correctedCylinder = new CylinderFeature(circlepos.ToPoint, cylinder.Axis, cylinder.Radius, cylinder.Height);

                            // The corrected cylinder's axis line runs through both of its
                            // end-circle centers.
                            Line3d line = new Line3d(correctedCylinder.CircleCenter1, correctedCylinder.CircleCenter2);
                            var interPoint = (Point3D)plane.IntersectionWith(line);
                            // Inside the half-height range a circle with the plane's normal and
                            // the cylinder radius is created; outside, nothing happens and no
                            // message is shown.
                            if (interPoint.DistanceTo(correctedCylinder.Center) <= correctedCylinder.Height / 2)//if inside within height of cylinder create a circle edge at point with cylinder radius
                            {
                                Circle3d newCircle = new Circle3d(newCircleFeatureDetails, interPoint, plane.Normal, correctedCylinder.Radius);
                                ConstructFeaturesModel.CreateCircle(newCircle);
                            }
                        }
                        break;

                    // Line construction supports numerical, features, intersection (submethod 0)
                    // and projection.
                    case (int)FeatureType.Line://line construction
                        if (ConstructMethod == (int)API.Globals.ConstructMethod.Numerical)
                        {
                            // The start point is X, Y, Z and the end point is Param1, Param2,
                            // Param3. The defaults set both to the origin.
                            Segment3d newLine = new Segment3d(
                                new FeatureDetails(
                                      FeatureName,
                                      FeatureType.Line,
                                      FeatureNominalType.Nominal),
                                new Point3D(CreateXValue, CreateYValue, CreateZValue),
                                new Point3D(CreateParam1Value, CreateParam2Value, CreateParam3Value));
                            //constructed features are always in global fram, therefore needs to be converted to local active frame
                            //ending up with always correct data
                            newLine.ConvertToCoord(
                                MeasurePro.Models.TreeModel.ActiveCoordinateFrame.GetInverse4d());
                            // Created after conversion into the active frame.
                            ConstructFeaturesModel.CreateLine(newLine);
                        }
                        else if (ConstructMethod == (int)API.Globals.ConstructMethod.Features)
                        {
                            // For lines the submethod index maps to TwoPoints, FeatureAxis,
                            // FeatureNormal, LineAverage or OffsetLine.
                            SubmethodLineFeature selectedProjectionType = (SubmethodLineFeature)ConstructSubmethod;
                            FeatureDetails newLineFeatureDetails = new FeatureDetails(
                                  FeatureName,
                                  FeatureType.Line,
                                  FeatureNominalType.Nominal);
                            switch (selectedProjectionType)
                            {
                                // Creates a segment between two point features.
                                case SubmethodLineFeature.TwoPoints:
                                    {
                                        var p1 = MainWindow_.TreeModel.GetPointFeature(FeatureNameStr1);
                                        var p2 = MainWindow_.TreeModel.GetPointFeature(FeatureNameStr2);
                                        if (p1.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                        {
                                            newLineFeatureDetails.UpdateFeatureNominalType(p1.FeatureDetails.FeatureNominalType);
                                        }
                                        Segment3d newLine;
                                        // Only an exact zero distance raises the prompt; points a
                                        // tiny distance apart pass.
                                        if (p1.DistanceTo(p2) == 0)
                                        {
                                            var dlgResult =
                                                MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                Resources.PopUpPointsAreEquivalentSoThisActionWillNotCreateAValidLine + Resources.GenericMessDoYouWishToContinue,
                                                Resources.PopUpMeasureProInspectionHandle,
                                                MessageBoxButton.OKCancel,
                                                MessageBoxImage.Exclamation,
                                                false,
                                                "Construct",
                                                true);

                                            LogError.logger.Warn($"Construct Features Warning: Point {FeatureNameStr1} and {FeatureNameStr2} are equivalent. Warning User.");

                                            if (dlgResult == MessageBoxResult.Cancel)
                                            {
                                                break;

                                            }
                                        }
                                        // Reached after OK on the prompt or when the points
                                        // differ; the segment runs from the first point to the
                                        // second.
                                        newLine = new Segment3d(newLineFeatureDetails, p1.Center, p2.Center);
                                        ConstructFeaturesModel.CreateLine(newLine);
                                    }
                                    break;

                                // Creates a segment between the two end centers of a cylinder,
                                // cone or slot.
                                case SubmethodLineFeature.FeatureAxis:
                                    {
                                        var feature = MainWindow_.TreeModel.GetFeature(FeatureNameStr1);
                                        // Only these three types create a line; any other type
                                        // leaves the case silently.
                                        if (feature.FeatureDetails.Featuretype == FeatureType.Cylinder)
                                        {
                                            var feat = (CylinderFeature)feature;
                                            if (feat.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                            {
                                                newLineFeatureDetails.UpdateFeatureNominalType(feat.FeatureDetails.FeatureNominalType);
                                            }
                                            // The segment spans CircleCenter1 to CircleCenter2, so
                                            // its length equals the distance between those
                                            // centers.
                                            var line = new Segment3d(newLineFeatureDetails, feat.CircleCenter1, feat.CircleCenter2);
                                            ConstructFeaturesModel.CreateLine(line);
                                        }
                                        else if (feature.FeatureDetails.Featuretype == FeatureType.Cone)
                                        {
                                            var feat = (ConeFeature)feature;
                                            if (feat.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                            {
                                                newLineFeatureDetails.UpdateFeatureNominalType(feat.FeatureDetails.FeatureNominalType);
                                            }
                                            var line = new Segment3d(newLineFeatureDetails, feat.CircleCenter1, feat.CircleCenter2);
                                            ConstructFeaturesModel.CreateLine(line);
                                        }
                                        else if (feature.FeatureDetails.Featuretype == FeatureType.Slot)
                                        {
                                            var feat = (SlotFeature)feature;
                                            if (feat.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                            {
                                                newLineFeatureDetails.UpdateFeatureNominalType(feat.FeatureDetails.FeatureNominalType);
                                            }
                                            var line = new Segment3d(newLineFeatureDetails, feat.CircleCenter1, feat.CircleCenter2);
                                            ConstructFeaturesModel.CreateLine(line);
                                        }
                                    }
                                    break;

                                // Creates a segment from a feature's center along its axis or
                                // normal, with length CreateParam1Value.
                                case SubmethodLineFeature.FeatureNormal:
                                    {
                                        var helper = MainWindow_.TreeModel.GetFeature(FeatureNameStr1);
                                        if (helper.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                        {
                                            newLineFeatureDetails.UpdateFeatureNominalType(helper.FeatureDetails.FeatureNominalType);
                                        }
                                        // Direction from the same feature that supplies the start
                                        // point.
                                        var normal = helper.GetFeatureAxisNormal();
                                        if ((float)CreateParam1Value == 0.0f)
                                        {
                                            var dlgResult =
                                                MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                Resources.PopUpOffsetIsSetToZeroSoAValidLineCannotBeCreated + Resources.GenericMessDoYouWishToContinue,
                                                Resources.PopUpMeasureProInspectionHandle,
                                                MessageBoxButton.OKCancel,
                                                MessageBoxImage.Exclamation,
                                                false,
                                                "Construct",
                                                true);

                                            LogError.logger.Warn($"Construct Features Warning: 0 was provided as in input to length of line.");

                                            if (dlgResult == MessageBoxResult.Cancel)
                                            {
                                                break;
                                            }
                                        }
                                        // GetCenter is called once for each end, and the second
                                        // call's result is offset.
                                        var newLinePos1 = helper.GetCenter();
                                        // A length of 5 from center (1,1,1) along (0,0,1) ends at
                                        // (1,1,6), provided OffsetPoint moves by the given
                                        // distance.
                                        var newLinePos2 = helper.GetCenter().OffsetPoint(normal, (float)CreateParam1Value);
                                        var newLine = new Segment3d(newLineFeatureDetails, newLinePos1, newLinePos2);
                                        ConstructFeaturesModel.CreateLine(newLine);
                                    }
                                    break;

                                // Averages two segments end by end.
                                case SubmethodLineFeature.LineAverage:
                                    {
                                        var line1 = (Segment3d)MainWindow_.TreeModel.GetFeature(FeatureNameStr1);
                                        var line2 = (Segment3d)MainWindow_.TreeModel.GetFeature(FeatureNameStr2);
                                        if (line1.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                        {
                                            newLineFeatureDetails.UpdateFeatureNominalType(line1.FeatureDetails.FeatureNominalType);
                                        }
                                        // Point1 is paired with Point1 and Point2 with Point2. For
                                        // example, (0,0,0)-(10,0,0) and (0,2,0)-(10,2,0) give
                                        // (0,1,0)-(10,1,0).
                                        var newLinePos1 = line1.Point1.AveragePoints(line2.Point1);
                                        var newLinePos2 = line1.Point2.AveragePoints(line2.Point2);
                                        var newLine = new Segment3d(newLineFeatureDetails, newLinePos1, newLinePos2);
                                        ConstructFeaturesModel.CreateLine(newLine);
                                    }
                                    break;

                                // Moves both ends of a segment along a helper's axis or normal by
                                // CreateParam1Value.
                                case SubmethodLineFeature.OffsetLine:
                                    {
                                        var line = (Segment3d)MainWindow_.TreeModel.GetFeature(FeatureNameStr1);
                                        var helper = MainWindow_.TreeModel.GetFeature(FeatureNameStr2);
                                        if (line.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                        {
                                            newLineFeatureDetails.UpdateFeatureNominalType(line.FeatureDetails.FeatureNominalType);
                                        }
                                        var normal = helper.GetFeatureAxisNormal();
                                        // Both offset ends are computed before the zero check;
                                        // with Cancel they are discarded.
                                        Point3D newLinePoint1 = line.Point1.OffsetPoint(normal, (float)CreateParam1Value);
                                        Point3D newLinePoint2 = line.Point2.OffsetPoint(normal, (float)CreateParam1Value);
                                        // Zero after the float cast asks for confirmation, as in
                                        // the other offsets.
                                        if ((float)CreateParam1Value == 0.0f)
                                        {
                                            var dlgResult =
                                                MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                Resources.PopUpOffsetIsSetToZeroSoTheLineWillNotBeMoved + Resources.GenericMessDoYouWishToContinue,
                                                Resources.PopUpMeasureProInspectionHandle,
                                                MessageBoxButton.OKCancel,
                                                MessageBoxImage.Exclamation,
                                                false,
                                                "Construct",
                                                true);

                                            LogError.logger.Warn($"Construct Features Warning: 0 was provided as in input to offset of Line {FeatureNameStr1}.");

                                            if (dlgResult == MessageBoxResult.Cancel)
                                            {
                                                break;

                                            }
                                        }
                                        var newLine = new Segment3d(newLineFeatureDetails, newLinePoint1, newLinePoint2);
                                        ConstructFeaturesModel.CreateLine(newLine);
                                    }
                                    break;

                                default:
                                    break;
                            }
                        }
                        else if (ConstructMethod == (int)API.Globals.ConstructMethod.Intersection)
                        {
                            // Line intersection uses the raw submethod int, and only 0 (two
                            // planes) is handled.
                            int selectedProjectionType = ConstructSubmethod;
                            FeatureDetails newLineFeatureDetails = new FeatureDetails(
                                  FeatureName,
                                  FeatureType.Line,
                                  FeatureNominalType.Nominal);
                            switch (selectedProjectionType)
                            {
                                // Cuts two planes and trims the infinite result to a segment.
                                case 0:
                                    {
                                        var plane1 = (Plane3d)MainWindow_.TreeModel.GetFeature(FeatureNameStr1);
                                        var plane2 = (Plane3d)MainWindow_.TreeModel.GetFeature(FeatureNameStr2);
                                        if (plane1.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                        {
                                            newLineFeatureDetails.UpdateFeatureNominalType(plane1.FeatureDetails.FeatureNominalType);
                                        }
                                        // The result is cast to Line3d; a null from
                                        // non-intersecting planes passes through the cast and
                                        // reaches the message branch.
                                        var newLine = (Line3d)plane1.IntersectionWith(plane2);
                                        // Parallel or non-intersecting planes take the else branch
                                        // and create nothing.
                                        if (newLine != null)
                                        {
                                            // One end sits half of plane1's length along the line
                                            // direction from the line center. With center (0,0,0),
                                            // direction (1,0,0) and length 10 this is (5,0,0).
                                            Point3D newLinePos1 = new Point3D(
                                                newLine.Center.X + plane1.Length / 2 * newLine.Normal.X,
                                                newLine.Center.Y + plane1.Length / 2 * newLine.Normal.Y,
                                                newLine.Center.Z + plane1.Length / 2 * newLine.Normal.Z);
                                            // The other end lies the same distance the opposite
                                            // way, (-5,0,0) in the example, so the segment is as
                                            // long as plane1 when the direction has unit length.
                                            Point3D newLinePos2 = new Point3D(
                                                newLine.Center.X + plane1.Length / 2 * newLine.Normal.X * -1,
                                                newLine.Center.Y + plane1.Length / 2 * newLine.Normal.Y * -1,
                                                newLine.Center.Z + plane1.Length / 2 * newLine.Normal.Z * -1);
                                            var newSegment = new Segment3d(newLineFeatureDetails, newLinePos1, newLinePos2);
                                            ConstructFeaturesModel.CreateLine(newSegment);
                                        }
                                        else
                                        {
                                            MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                Resources.PopUpNoIntersectionFoundBetweenGivenInputs,
                         Resources.PopUpMeasureProInspectionHandle,
                         MessageBoxButton.OK,
                         MessageBoxImage.Exclamation,
                         false,
                         "Construct",
                         true);
                                            LogError.logger.Warn($"Construct Features Warning: No intersection point found between {FeatureNameStr1}, {FeatureNameStr2} and {FeatureNameStr3}");
                                        }
                                    }
                                    break;
                            }

                        }
                        else if (ConstructMethod == (int)API.Globals.ConstructMethod.Projection)
                        {
                            // Projects both ends of a segment onto a plane.
                            FeatureDetails newLineFeatureDetails = new FeatureDetails(
                                  FeatureName,
                                  FeatureType.Line,
                                  FeatureNominalType.Nominal);
                            var line = (Segment3d)MainWindow_.TreeModel.GetFeature(FeatureNameStr1);
                            var plane = (Plane3d)MainWindow_.TreeModel.GetFeature(FeatureNameStr2);
                            if (line.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                            {
                                newLineFeatureDetails.UpdateFeatureNominalType(line.FeatureDetails.FeatureNominalType);
                            }
                            // Each end is projected separately: signed distance along the plane
                            // normal, then a move by it.
                            double distance = ((plane.Center - line.Point1).ToMathVector).Dot((plane.Normal.ToMathVector()));
                            Vector3D newPos = new Vector3D(line.Point1.X + distance * plane.Normal.X, line.Point1.Y + distance * plane.Normal.Y, line.Point1.Z + distance * plane.Normal.Z);
                            // The distance variable is reused for the second end after the first
                            // projection is stored.
                            distance = ((plane.Center - line.Point2).ToMathVector).Dot((plane.Normal.ToMathVector()));
                            Vector3D newPos1 = new Vector3D(line.Point2.X + distance * plane.Normal.X, line.Point2.Y + distance * plane.Normal.Y, line.Point2.Z + distance * plane.Normal.Z);
                            // Only projected ends that coincide exactly raise the prompt; ends a
                            // small distance apart give a short segment without warning.
                            if (newPos.Distance(newPos1) == 0)
                            {
                                var dlgResult =
                                     MeasureProUtilities.DisplayMessageBox(
                                     System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                Resources.PopUpLineIsParallelToThePlaneThisWillCauseBothPointsToBecomeTheSameAndTheLineWillBeInvalid + Resources.GenericMessDoYouWishToContinue,
                                                Resources.PopUpMeasureProInspectionHandle,
                                                MessageBoxButton.OKCancel,
                                                MessageBoxImage.Exclamation,
                                                false,
                                                "Construct",
                                                true);

                                LogError.logger.Warn($"Construct Features Warning: Line {FeatureNameStr1} is parallel to the plane.");

                                if (dlgResult == MessageBoxResult.Cancel)
                                {
                                    // This break leaves the outer feature-type switch, since
                                    // projection is not inside a submethod switch.
                                    break;
                                }
                            }
                            // The segment joins the two projected ends.
                            Segment3d newLine = new Segment3d(newLineFeatureDetails, newPos.ToPoint, newPos1.ToPoint);
                            ConstructFeaturesModel.CreateLine(newLine);
                        }
                        break;

                    // Rectangle construction supports numerical and features; intersection and
                    // projection are not handled for this type.
                    case (int)FeatureType.Rectangle://construct rectangle
                        if (ConstructMethod == (int)API.Globals.ConstructMethod.Numerical)
                        {
                            // The rectangle is created from details only and shaped by
                            // UpdateFeature.
                            PolygonFeature newRectangle = new PolygonFeature(
                                new FeatureDetails(
                                      FeatureName,
                                      FeatureType.Rectangle,
                                      FeatureNominalType.Nominal));
                            // The arguments are the center, the normal from I, J, K, an axis from
                            // Param1 to Param3, and two sizes Param4 and Param5, in the order
                            // RectangleAverage uses for length and width. The defaults give normal
                            // (1,0,0), axis (0,1,0) and sizes 1 and 1.
                            newRectangle.UpdateFeature(
                                new Point3D(CreateXValue, CreateYValue, CreateZValue),
                                new SpatialVector3d(CreateIValue, CreateJValue, CreateKValue),
                                new Vector3D(CreateParam1Value, CreateParam2Value, CreateParam3Value),
                                CreateParam4Value,
                                CreateParam5Value);

                            //constructed features are always in global fram, therefore needs to be converted to local active frame
                            //ending up with always correct data
                            newRectangle.ConvertToCoord(
                                MeasurePro.Models.TreeModel.ActiveCoordinateFrame.GetInverse4d());
                            // Created after conversion into the active frame.
                            ConstructFeaturesModel.CreateRectangle(newRectangle);
                        }
                        else if (ConstructMethod == (int)API.Globals.ConstructMethod.Features)
                        {
                            // For rectangles the submethod index maps to ThreePoints, LinePoint,
                            // RectangleAverage or OffsetRectangle.
                            SubmethodRectangleFeature selectedProjectionType = (SubmethodRectangleFeature)ConstructSubmethod;
                            FeatureDetails newRectFeatureDetails = new FeatureDetails(
                                  FeatureName,
                                  FeatureType.Rectangle,
                                  FeatureNominalType.Nominal);
                            switch (selectedProjectionType)
                            {
                                // Builds a rectangle from three corner points by finding the
                                // fourth corner opposite the right angle.
                                case SubmethodRectangleFeature.ThreePoints:
                                    {
                                        var p1 = MainWindow_.TreeModel.GetPointFeature(FeatureNameStr1);
                                        var p2 = MainWindow_.TreeModel.GetPointFeature(FeatureNameStr2);
                                        var p3 = MainWindow_.TreeModel.GetPointFeature(FeatureNameStr3);
                                        if (p1.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                        {
                                            newRectFeatureDetails.UpdateFeatureNominalType(p1.FeatureDetails.FeatureNominalType);
                                        }
                                        // The list starts with the three given corners, and the
                                        // loop below appends the fourth, giving the order p1, p2,
                                        // p3, fourth.
                                        List<Point3D> newRectVertices = new List<Point3D>()
                                        {
                                            p1.Center,
                                            p2.Center,
                                            p3.Center
                                        };



                                        // Get the lengths of all the sides
                                        Dictionary<string, Vector3D> lengths = new Dictionary<string, Vector3D>
                                        {
                                            { "AB", new Vector3D(p1.ToMathVector - p2.ToMathVector) },
                                            { "BC", new Vector3D(p2.ToMathVector - p3.ToMathVector) },
                                            { "AC", new Vector3D(p1.ToMathVector - p3.ToMathVector) }
                                        };

                                        // Any two coincident points give a zero side and stop the
                                        // construction; both OK and Cancel end here.
                                        if (lengths["AB"].Length == 0 || lengths["BC"].Length == 0 || lengths["AC"].Length == 0)
                                        {
                                            MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                Resources.PopUpAtLeastTwoPointsHaveTheSameValueCannotDeriveARectangleFromTheseInputs,
                                                Resources.PopUpMeasureProInspectionHandle,
                                                MessageBoxButton.OKCancel,
                                                MessageBoxImage.Stop,
                                                false,
                                                "Construct",
                                                true);
                                            LogError.logger.Error("Construct Features Error: Distance between points was equal to zero.");
                                            break;
                                        }
                                        // Sort by the values of the distances
                                        var sorted = from entry in lengths orderby entry.Value.Length ascending select entry;

                                        // Find the fourth corner (point R) in the sorted dictionary containing the 
                                        // vertices of the triangle and assemble the outputs after that
                                        //
                                        //      B**************************A
                                        //       **                      **
                                        //        *                     * *
                                        //        *   x(5,5) Triangle   *  *
                                        //        *                     *   *
                                        //        *                     *    *
                                        //        *                     *     *
                                        //       **                    **      *
                                        //      C **********************R*******P
                                        //         *                    *       *
                                        //          *                    *     *
                                        //           *                    *   *
                                        //            *          x(5,2)    *  *
                                        //             *                   * *
                                        //              *******************Q
                                        //                                 
                                        //                
                                        Point3D newRectPos = new Point3D();
                                        Vector3D newRectWidthVector = new Vector3D();
                                        Vector3D newRectHeightVector = new Vector3D();
                                        // Counts the sorted sides: the shortest sets the height,
                                        // the middle sets the width and the longest is the
                                        // diagonal.
                                        int i = 0;
                                        // The query is evaluated once, here, in ascending order of
                                        // length. Example: p1 (0,0,0), p2 (4,0,0), p3 (4,3,0) give
                                        // BC 3, AB 4 and AC 5.
                                        foreach (var entry in sorted)
                                        {
                                            if (i == 0)
                                            {
                                                // The shortest side vector, BC = (0,-3,0) in the
                                                // example, becomes the height vector.
                                                newRectHeightVector = entry.Value;
                                            }
                                            else if (i == 1)
                                            {
                                                // The middle side vector, AB = (-4,0,0) in the
                                                // example, becomes the width vector.
                                                newRectWidthVector = entry.Value;
                                            }
                                            else if (i == 2)
                                            {
                                                // The longest side is treated as the diagonal. Its
                                                // midpoint is the center, and the fourth corner is
                                                // the sum of its ends minus the remaining point.
                                                if (entry.Key == "AB")
                                                {
                                                    newRectPos = new Point3D((p1.Center.X + p2.Center.X) / 2, (p1.Center.Y + p2.Center.Y) / 2, (p1.Center.Z + p2.Center.Z) / 2);
                                                    newRectVertices.Add((p1.ToMathVector + p2.ToMathVector - p3.ToMathVector).ToPoint);

                                                }
                                                else if (entry.Key == "BC")
                                                {
                                                    newRectPos = new Point3D((p2.Center.X + p3.Center.X) / 2, (p2.Center.Y + p3.Center.Y) / 2, (p2.Center.Z + p3.Center.Z) / 2);
                                                    newRectVertices.Add((p2.ToMathVector + p3.ToMathVector - p1.ToMathVector).ToPoint);
                                                }
                                                else
                                                {
                                                    // In the example AC is longest, so the center is
                                                    // (2,1.5,0) and the fourth corner is p1 + p3 - p2 =
                                                    // (0,3,0).
                                                    newRectPos = new Point3D((p1.Center.X + p3.Center.X) / 2, (p1.Center.Y + p3.Center.Y) / 2, (p1.Center.Z + p3.Center.Z) / 2);
                                                    newRectVertices.Add((p1.ToMathVector + p3.ToMathVector - p2.ToMathVector).ToPoint);
                                                }
                                            }

                                            i++;
                                        }

                                        // The normal is width cross height, (-4,0,0) × (0,-3,0) =
                                        // (0,0,12) in the example. It is not normalised here.
                                        Vector3D newRectNormalVector = newRectWidthVector.Cross(newRectHeightVector);
                                        var newRect = new PolygonFeature(newRectFeatureDetails);
                                        // The width vector doubles as the axis, and its length (4)
                                        // and the height length (3) are the sizes.
                                        newRect.UpdateFeature(
                                            newRectVertices, 
                                            newRectPos,
                                            newRectNormalVector.ToSpatialVector,
                                            newRectWidthVector,
                                            newRectWidthVector.Length,
                                            newRectHeightVector.Length);
                                        ConstructFeaturesModel.CreateRectangle(newRect);
                                    }
                                    break;

                                // Same corner completion as ThreePoints, with the line's two ends
                                // as A and B and the point as C.
                                case SubmethodRectangleFeature.LinePoint:
                                    {
                                        var helper = (Segment3d)MainWindow_.TreeModel.GetFeature(FeatureNameStr1);
                                        var p1 = MainWindow_.TreeModel.GetPointFeature(FeatureNameStr2);
                                        if (helper.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                        {
                                            newRectFeatureDetails.UpdateFeatureNominalType(helper.FeatureDetails.FeatureNominalType);
                                        }
                                        // Corners in the order line start, line end, point; the
                                        // fourth corner is appended in the loop.
                                        List<Point3D> newRectVertices = new List<Point3D>
                                        {
                                            helper.Point1,
                                            helper.Point2,
                                            p1.Center
                                        };
                                        // Get the lengths of all the sides
                                        Dictionary<string, Vector3D> lengths = new Dictionary<string, Vector3D>
                                        {
                                            { "AB", new Vector3D(helper.Point1.ToMathVector - helper.Point2.ToMathVector) },
                                            { "BC", new Vector3D(helper.Point2.ToMathVector - p1.ToMathVector) },
                                            { "AC", new Vector3D(helper.Point1.ToMathVector - p1.ToMathVector) }
                                        };

                                        // A zero-length segment or a point on either end stops the
                                        // construction.
                                        if (lengths["AB"].Length == 0 || lengths["BC"].Length == 0 || lengths["AC"].Length == 0)
                                        {
                                            MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                Resources.PopUpAtLeastTwoPointsHaveTheSameValueCannotDeriveARectangleFromTheseInputs,
                                                Resources.PopUpMeasureProInspectionHandle,
                                                MessageBoxButton.OKCancel,
                                                MessageBoxImage.Stop,
                                                false,
                                                "Construct",
                                                true);
                                            LogError.logger.Error("Construct Features Error: Distance between points was equal to zero.");
                                            break;
                                        }
                                        // Sort by the values of the distances
                                        var sorted = from entry in lengths orderby entry.Value.Length ascending select entry;

                                        // Find the fourth corner (point R) in the sorted dictionary containing the 
                                        // vertices of the triangle and assemble the outputs after that
                                        //
                                        //      B**************************A
                                        //       **                      **
                                        //        *                     * *
                                        //        *   x(5,5) Triangle   *  *
                                        //        *                     *   *
                                        //        *                     *    *
                                        //        *                     *     *
                                        //       **                    **      *
                                        //      C **********************R*******P
                                        //         *                    *       *
                                        //          *                    *     *
                                        //           *                    *   *
                                        //            *          x(5,2)    *  *
                                        //             *                   * *
                                        //              *******************Q
                                        //                                 
                                        //                
                                        Point3D newRectPos = new Point3D();
                                        Vector3D newRectWidthVector = new Vector3D();
                                        Vector3D newRectHeightVector = new Vector3D();
                                        int i = 0;
                                        // As in ThreePoints, the sides are taken in ascending
                                        // length and the longest is the diagonal.
                                        foreach (var entry in sorted)
                                        {
                                            if (i == 0)
                                            {
                                                newRectHeightVector = entry.Value;
                                            }
                                            else if (i == 1)
                                            {
                                                newRectWidthVector = entry.Value;
                                            }
                                            else if (i == 2)
                                            {
                                                if (entry.Key == "AB")
                                                {
                                                    newRectPos = new Point3D((helper.Point1.X + helper.Point2.X) / 2, (helper.Point1.Y + helper.Point2.Y) / 2, (helper.Point1.Z + helper.Point2.Z) / 2);
                                                    newRectVertices.Add((helper.Point1.ToMathVector + helper.Point2.ToMathVector - p1.ToMathVector).ToPoint);

                                                }
                                                else if (entry.Key == "BC")
                                                {
                                                    newRectPos = new Point3D((helper.Point2.X + p1.Center.X) / 2, (helper.Point2.Y + p1.Center.Y) / 2, (helper.Point2.Z + p1.Center.Z) / 2);
                                                    newRectVertices.Add((helper.Point2.ToMathVector + p1.ToMathVector - helper.Point1.ToMathVector).ToPoint);
                                                }
                                                else
                                                {
                                                    newRectPos = new Point3D((helper.Point1.X + p1.Center.X) / 2, (helper.Point1.Y + p1.Center.Y) / 2, (helper.Point1.Z + p1.Center.Z) / 2);
                                                    newRectVertices.Add((helper.Point1.ToMathVector + p1.ToMathVector -helper.Point2.ToMathVector).ToPoint);
                                                }
                                            }

                                            i++;
                                        }

                                        // Width cross height gives the normal, with the same
                                        // orientation rule as ThreePoints.
                                        Vector3D newRectNormalVector = newRectWidthVector.Cross(newRectHeightVector);
                                        var newRect = new PolygonFeature(newRectFeatureDetails);
                                        newRect.UpdateFeature(
                                            newRectVertices,
                                            newRectPos,
                                            newRectNormalVector.ToSpatialVector,
                                            newRectWidthVector,
                                            newRectWidthVector.Length,
                                            newRectHeightVector.Length);
                                        ConstructFeaturesModel.CreateRectangle(newRect);
                                    }
                                    break;

                                // Averages two rectangles' centers, normals, axes and sizes. No
                                // vertex list is passed.
                                case SubmethodRectangleFeature.RectangleAverage:
                                    {
                                        var rect1 = (PolygonFeature)MainWindow_.TreeModel.GetFeature(FeatureNameStr1);
                                        var rect2 = (PolygonFeature)MainWindow_.TreeModel.GetFeature(FeatureNameStr2);
                                        if (rect1.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                        {
                                            newRectFeatureDetails.UpdateFeatureNominalType(rect1.FeatureDetails.FeatureNominalType);
                                        }
                                        Point3D newRectPos = rect1.Center.AveragePoints(rect2.Center);
                                        SpatialVector3d newRectNormal = rect1.AverageNormals(rect2.Normal).Normalized;
                                        Vector3D newRectAxis = rect1.AverageAxis(rect2.Axis).Normalized;
                                        double newRectLength = (rect1.Length + rect2.Length) / 2;
                                        double newRectWidth = (rect1.Width + rect2.Width) / 2;
                                        // This UpdateFeature overload gets no vertex list, unlike
                                        // the three-point and offset cases.
                                        var newRect = new PolygonFeature(newRectFeatureDetails);
                                        newRect.UpdateFeature(
                                            newRectPos,
                                            newRectNormal,
                                            newRectAxis,
                                            newRectLength,
                                            newRectWidth);
                                        ConstructFeaturesModel.CreateRectangle(newRect);
                                    }
                                    break;

                                // Moves a rectangle and each of its vertices along a helper's axis
                                // or normal by CreateParam1Value.
                                case SubmethodRectangleFeature.OffsetRectangle:
                                    {
                                        var rect = (PolygonFeature)MainWindow_.TreeModel.GetFeature(FeatureNameStr1);
                                        var helper = MainWindow_.TreeModel.GetFeature(FeatureNameStr2);
                                        if (rect.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                        {
                                            newRectFeatureDetails.UpdateFeatureNominalType(rect.FeatureDetails.FeatureNominalType);
                                        }
                                        var normal = helper.GetFeatureAxisNormal();
                                        if ((float)CreateParam1Value == 0.0f)
                                        {
                                            var dlgResult =
                                                MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                Resources.PopUpOffsetIsSetToZeroSoTheRectangleWillNotBeMoved + Resources.GenericMessDoYouWishToContinue,
                                                Resources.PopUpMeasureProInspectionHandle,
                                                MessageBoxButton.OKCancel,
                                                MessageBoxImage.Exclamation,
                                                false,
                                                "Construct",
                                                true);

                                            LogError.logger.Warn($"Construct Features Warning: 0 was provided as in input to offset of rectangle {FeatureNameStr1}.");

                                            if (dlgResult == MessageBoxResult.Cancel)
                                            {
                                                break;
                                            }
                                        }
                                        // The center and the vertices move by the same float-cast
                                        // distance, so the shape is kept.
                                        Point3D newRectPos = rect.Center.OffsetPoint(normal, (float)CreateParam1Value);
                                        List<Point3D> newRectVertices = new List<Point3D>();
                                        // Each stored vertex is offset in order, so the new list
                                        // keeps the old vertex order.
                                        foreach (var vertex in rect.Vertices)
                                        {
                                            newRectVertices.Add(vertex.OffsetPoint(normal, (float)CreateParam1Value));
                                        }
                                        var newRect = new PolygonFeature(newRectFeatureDetails);
                                        newRect.UpdateFeature(
                                            newRectVertices,
                                            newRectPos,
                                            rect.Normal,
                                            rect.Axis,
                                            rect.Length,
                                            rect.Width);
                                        ConstructFeaturesModel.CreateRectangle(newRect);
                                    }
                                    break;

                                // Unknown rectangle submethods create nothing.
                                default:
                                    break;
                            }
                        }
                        // Ends the rectangle case, so a rectangle with the intersection or
                        // projection method creates nothing.
                        break;
                }
            }
            catch (FormatException ex)
            {
                // A FormatException raised anywhere in the construction shows the
                // enter-a-numeric-value message and is logged. No feature is created past the
                // throw point.
                MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                    Resources.PopUpPleaseEnterANumericalValue,
                                Resources.PopUpMeasureProInspectionHandle,
                                MessageBoxButton.OK,
                                MessageBoxImage.Stop,
                                false,
                                "Construct",
                                true);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            catch (Exception ex)
            {
                // Any other exception, such as a failed cast when a name refers to a feature of
                // another type, is only logged.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // Runs after both catch blocks, so the animation shown by ConstructCommand is hidden
            // on every path out of the try, including the breaks that skip creation.
            LoadingAnimationModel.Instance.HideAnimation();
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Shows the property lines of a feature. A null argument redraws the last feature shown,
        /// and nothing happens when no feature has been shown yet.
        /// </summary>
        public void ShowFeatureExtractionResults(APIFeatureBase featureToShow)
        {
            // A non-null argument replaces the remembered feature, so later unit or frame changes
            // redraw this one.
            if (featureToShow != null)
            {
                LatestFeatureDetailsDisplayed = featureToShow;
            }
            // With a null argument and nothing remembered, the method returns before touching the
            // result list.
            if (LatestFeatureDetailsDisplayed == null)
            {
                LogError.logger.Debug("Feature to show is null");
                return;
            }
            // The old collection is cleared before it is replaced, so the view is empty if
            // AllToStringCollection throws.
            FeatureResults.Clear();
            BeforeConstructOptionsVisibility = Visibility.Collapsed;
            LogError.logger.Warn("Feature to show is:" + LatestFeatureDetailsDisplayed.FeatureDetails.FeatureName);

            try
            {
                // A new collection is assigned through the property, which raises the change so
                // the view rebinds to it.
                FeatureResults = LatestFeatureDetailsDisplayed.AllToStringCollection();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        #endregion

        #region Events
        /// <summary>
        /// Subscribed in the constructor; a precision change has no effect here.
        /// </summary>
        private void PrecisionChangedUpdate(object sender, PrecisionUpdatedArgs e)
        {
        }

        /// <summary>
        /// Stores the new active frame and redraws the last shown feature's results.
        /// </summary>
        void TreeModel_ActiveFrameChangedEvent(object sender, ActiveFrameChangedArgs frame)
        {
            try
            {
                // Passing null re-shows LatestFeatureDetailsDisplayed, if any.
                ActiveFrame = frame.ActiveFrame;
                ShowFeatureExtractionResults(null);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Prepares the panel for a newly chosen feature type and construct method: it clears
        /// results, re-initialises the create control, presets the name and resets the numeric
        /// inputs to defaults for that type.
        /// </summary>
        public void UpdateFeaturesOptionsBasedOnSelection(FeatureType value, int constructMethod)
        {
            try
            {
                // Old results are cleared first so they do not stay on screen next to the new
                // inputs.
                FeatureResults.Clear();
                ConstructFuncEnabled = true;
                // The int is cast to the enum without a check and stored in the field the create
                // control receives.
                ActiveConstructMethod = (ConstructMethod)constructMethod;
                // Both arguments are passed by ref, so Initialize may change the local value and
                // ActiveConstructMethod. The switch below uses the possibly changed value.
                FeatureWindow.GetCreateUserControl().Initialize(ref value, ref ActiveConstructMethod);
                // The new feature's name defaults to the type's display name, so several
                // constructs without renaming reuse the same name.
                FeatureName = MeasureProUtilities.FeatureTypeToString(value);
                switch (value)
                {
                    // Only the coordinates are reset for a point; the other inputs keep their
                    // previous values.
                    case FeatureType.Point:
                        CreateXValue = 0;
                        CreateYValue = 0;
                        CreateZValue = 0;
                        break;

                    // Default plane at the origin with normal (1,0,0) and all three sizes 1.
                    case FeatureType.Plane:
                        CreateXValue = 0;
                        CreateYValue = 0;
                        CreateZValue = 0;
                        CreateIValue = 1;
                        CreateJValue = 0;
                        CreateKValue = 0;
                        CreateParam1Value = 1;
                        CreateParam2Value = 1;
                        CreateParam3Value = 1;
                        break;

                    case FeatureType.Circle:
                        CreateXValue = 0;
                        CreateYValue = 0;
                        CreateZValue = 0;
                        CreateIValue = 1;
                        CreateJValue = 0;
                        CreateKValue = 0;
                        // A radius of 1 is positive, so the radius setter accepts it.
                        CreateRadiusValue = 1;
                        break;

                    case FeatureType.Sphere:
                        CreateXValue = 0;
                        CreateYValue = 0;
                        CreateZValue = 0;
                        CreateRadiusValue = 1;
                        break;

                    case FeatureType.Line:
                        CreateXValue = 0;
                        CreateYValue = 0;
                        CreateZValue = 0;
                        CreateParam1Value = 0;
                        CreateParam2Value = 0;
                        CreateParam3Value = 0;
                        break;

                    // Cone defaults: the radius input is 45, Param1 is 1 and Param2 is 0, matching
                    // the UpdateFeature argument order in Construct.
                    case FeatureType.Cone:
                        CreateXValue = 0;
                        CreateYValue = 0;
                        CreateZValue = 0;
                        CreateIValue = 1;
                        CreateJValue = 0;
                        CreateKValue = 0;
                        CreateRadiusValue = 45;
                        CreateParam1Value = 1;
                        CreateParam2Value = 0;
                        break;

                    case FeatureType.Cylinder:
                        CreateXValue = 0;
                        CreateYValue = 0;
                        CreateZValue = 0;
                        CreateIValue = 1;
                        CreateJValue = 0;
                        CreateKValue = 0;
                        CreateRadiusValue = 1;
                        CreateParam1Value = 1;
                        break;

                    // Slot defaults give axis (0,1,0), normal (1,0,0), and Param5 minus Param4
                    // equal to 1.
                    case FeatureType.Slot:
                        CreateXValue = 0;
                        CreateYValue = 0;
                        CreateZValue = 0;
                        CreateIValue = 1;
                        CreateJValue = 0;
                        CreateKValue = 0;
                        CreateParam1Value = 0;
                        CreateParam2Value = 1;
                        CreateParam3Value = 0;
                        CreateParam4Value = 1;
                        CreateParam5Value = 2;
                        break;

                    // Rectangle defaults give normal (1,0,0), axis (0,1,0) and both sizes 1.
                    case FeatureType.Rectangle:
                        CreateXValue = 0;
                        CreateYValue = 0;
                        CreateZValue = 0;
                        CreateIValue = 1;
                        CreateJValue = 0;
                        CreateKValue = 0;
                        CreateParam1Value = 0;
                        CreateParam2Value = 1;
                        CreateParam3Value = 0;
                        CreateParam4Value = 1;
                        CreateParam5Value = 1;
                        break;

                    default:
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
        /// Re-initialises the create control for a feature type and sets the selected type from it.
        /// The current construct method is passed as a local copy.
        /// </summary>
        public void UpdateFeaturesMenu(ref FeatureType value)
        {
            try
            {
                FeatureResults.Clear();
                ConstructFuncEnabled = true;
                // The int property is cast to the enum type; in this statement the first
                // ConstructMethod names the type and the last one the property.
                ConstructMethod constructMethod = (ConstructMethod)ConstructMethod;
                // The method is passed through a local variable, so a change Initialize makes to
                // it is not stored back into any field.
                FeatureWindow.GetCreateUserControl().Initialize(ref value, ref constructMethod);

                // Each listed type sets FeatureTypeSelected to its own int. A Rectangle, or any
                // value not listed, leaves the selection unchanged.
                switch (value)
                {
                    case FeatureType.Point:
                        FeatureTypeSelected = (int)FeatureType.Point;
                        break;

                    case FeatureType.Plane:
                        FeatureTypeSelected = (int)FeatureType.Plane;
                        break;
                    case FeatureType.Circle:
                        FeatureTypeSelected = (int)FeatureType.Circle;
                        break;

                    case FeatureType.Sphere:
                        FeatureTypeSelected = (int)FeatureType.Sphere;
                        break;
                    case FeatureType.Line:
                        FeatureTypeSelected = (int)FeatureType.Line;
                        break;

                    case FeatureType.Cone:
                        FeatureTypeSelected = (int)FeatureType.Cone;
                        break;
                    case FeatureType.Cylinder:
                        FeatureTypeSelected = (int)FeatureType.Cylinder;
                        break;

                    case FeatureType.Slot:
                        FeatureTypeSelected = (int)FeatureType.Slot;
                        break;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        #endregion

        #region commands
        /// <summary>
        /// Runs Construct on a new thread so the UI stays responsive while the animation shows.
        /// </summary>
        public void ConstructCommand()
        {
            try
            {
                // The animation is shown before the thread starts and hidden at the end of
                // Construct.
                LoadingAnimationModel.Instance.ShowAnimation(false, false);
                // A plain thread is created per click; several clicks start several Construct
                // runs, each reading the current inputs.
                var thread = new System.Threading.Thread(() => { Construct(); return; });

                thread.Start();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }


        /// <summary>
        /// Closes the construct panel and resets the operation mode.
        /// </summary>
        public void ConstructCancelCommandFunc()
        {
            try
            {
                // The UI changes go through InvokeUIAction at Normal dispatcher priority: the
                // content is hidden, the overlay collapsed and the step text cleared.
                MeasureProUtilities.InvokeUIAction(delegate
                {
                    MainWindow_.MainWin.FeaturesContent.Hide();
                    MainWindow_.VizOverlayContentVis = Visibility.Collapsed;
                    MainWindow_.VizStepsContent = "";
                }, true, DispatcherPriority.Normal);
                // The mode is reset after the UI action call returns.
                TreeModel.MPCurrentOperationMode = MPOperationMode.None;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        #endregion

    }
}
