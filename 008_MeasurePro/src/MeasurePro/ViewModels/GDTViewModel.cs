/*
 * Backs a GD&T calculation panel in which the user picks a tolerance type, a feature, a tolerance
 * value, an angle and up to three datums, each with a material-condition modifier. Choices cascade
 * through property setters: changing the type or one of the three orientation flags rebuilds the
 * allowed feature types, the feature list and the datum lists. Setting the feature rebuilds datums
 * 1 to 3, datum 1 rebuilds datums 2 and 3, and datum 2 rebuilds datum 3. The OK button works in
 * two states: while it reads Calculate it starts a background calculation, and once
 * DisplayGDTDetails has shown a result it reads OK and closes the panel. The constructor and the
 * methods log each exception's message and stack trace, then carry on.
 */
#region Usings

using API;
using API.Globals;
using MeasurePro.Models;
using MeasurePro.ResourceConverters;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using static System.Math;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

#endregion Usings

namespace MeasurePro.ViewModels
{
    /// <summary>
    /// View model for the GD&amp;T panel; most setters also put GDTOkText back to Calculate, so
    /// editing any input after a result is shown turns the button back into a recalculation.
    /// </summary>
    public class GDTViewModel : WithNotification
    {
        #region Private Fields

        /// <summary>
        /// Gives access to the feature tree (TreeModel) and to the main window whose
        /// FeaturesContent pane the panel hides.
        /// </summary>
        private MainWindowM MainWindow { get; set; }
        /// <summary>
        /// Window that hosts the GD&amp;T user control; it is told about this view model at
        /// construction and re-initialised on every type change.
        /// </summary>
        private FeatureWindow FeatureWindow;
        private ObservableCollection<string> _GDTTypesList = new ObservableCollection<string>();
        private int _GDTTypeSelectedIndex;
        private bool _PlaneToPlane;
        private bool _AxisToPlane;
        private bool _AxisToAxis;
        private ObservableCollection<string> _FeatureList = new ObservableCollection<string>();
        /// <summary>
        /// Feature types allowed for the measured feature; an empty list means every feature is
        /// offered.
        /// </summary>
        private List<FeatureType> _FeatureType;
        /// <summary>
        /// Feature types allowed as datums; only the orientation and Position branches assign it,
        /// so other types leave the previous value in place.
        /// </summary>
        private List<FeatureType> _DatumType;
        private string _FeatureSelected;
        private double _Tolerance;
        private ObservableCollection<string> _Datum1List;
        private string _Datum1Selected;
        private bool _Datum1MCEnabled;
        private int _Datum1MCSelectedIndex;
        /// <summary>
        /// Its default is Visible, the zero value of Visibility, until UpdateUIForGDTType collapses
        /// it.
        /// </summary>
        private Visibility _Datum2Visibility;
        private ObservableCollection<string> _Datum2List;
        private string _Datum2Selected;
        private int _Datum2MCSelectedIndex;
        private Visibility _Datum3Visibility;
        private ObservableCollection<string> _Datum3List;
        private string _Datum3Selected;
        private int _Datum3MCSelectedIndex;
        private bool _AddDatumEnabled;
        private int _FeatureMCSelectedIndex;
        private double _Angle;
        private ObservableCollection<GDTResult> _GDTResults = new ObservableCollection<GDTResult>();
        private string _GDTOkText;

        private DelegateCommand _AddDatumCommand;
        private DelegateCommand _GDTOkCommand;
        private DelegateCommand _GDTCancelCommand;
        private Visibility _GDTDetailsVisibility;

        #endregion Private Fields

        #region Public Constructor

        /// <summary>
        /// MainWindow and FeatureWindow are set before InitializeUIElements because the setters it
        /// triggers use both; InitializeUIElements catches its own errors, so the commands are
        /// still created if it fails.
        /// </summary>
        public GDTViewModel(MainWindowM mainWindowM)
        {
            try
            {
                MainWindow = mainWindowM;
                FeatureWindow = MainWindow.MainWin.FeatureWindow;
                FeatureWindow.SetGDTControl(this);
                InitializeUIElements();
                _AddDatumCommand = new DelegateCommand(AddDatumCommandFunc);
                _GDTOkCommand = new DelegateCommand(GDTOkCommandFunc);
                _GDTCancelCommand = new DelegateCommand(GDTCancelCommandFunc);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        #endregion Public Constructor

        #region Private Methods

        private void InitializeUIElements()
        {
            try
            {
                // The type list is filled before any property is set, so the type combo box has
                // entries to bind to.
                UpdateGDTTypes();
                // Setting the feature also runs UpdateDatumList for all three datums through the
                // FeatureSelected setter.
                FeatureSelected = string.Empty;
                Tolerance = 1.0;
                // Setting this flag to true clears the other two flags and runs the first full
                // UpdateUIForGDTType pass.
                PlaneToPlane = true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Fills GDTTypesList once with the localised name of each GDTType value, in the order
        /// Enum.GetValues returns them.
        /// </summary>
        private void UpdateGDTTypes()
        {
            try
            {
                // A guard so repeated calls don't add duplicate names.
                if (GDTTypesList.Count > 0)
                    return;
                foreach (GDTType gdtType in Enum.GetValues(typeof(GDTType)))
                    GDTTypesList.Add(GDTTypeToString(gdtType));
                // Drops the last enum member, so the type combo box never offers it.
                GDTTypesList.RemoveAt(GDTTypesList.Count - 1);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Maps a GDTType to its localised resource string; a type with no case gets null.
        /// </summary>
        private string GDTTypeToString(GDTType type)
        {
            try
            {
                switch (type)
                {
                    case GDTType.Circularity:
                        return Properties.Resources.Circularity;

                    case GDTType.Cylindricity:
                        return Properties.Resources.Cylindricity;

                    case GDTType.Flatness:
                        return Properties.Resources.Flatness;

                    case GDTType.Straightness:
                        return Properties.Resources.Straightness;

                    case GDTType.Parallelism:
                        return Properties.Resources.Parallelism;

                    case GDTType.Perpendicularity:
                        return Properties.Resources.Perpendicularity;

                    case GDTType.Angularity:
                        return Properties.Resources.Angularity;

                    case GDTType.Position:
                        return Properties.Resources.Position;

                    case GDTType.SurfaceProfile:
                        return Properties.Resources.SurfaceProfile;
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
        /// Mutates the UI based on the selected gdt type to only display fields/options import for calculation
        /// </summary>
        private void UpdateUIForGDTType()
        {
            try
            {
                // The combo box index is cast straight to GDTType, so list positions match enum
                // values only while the values run 0, 1, 2 in order with nothing left out before
                // the dropped last member.
                GDTType selectedGDTType = (GDTType)GDTTypeSelectedIndex;
                GetFeatureTypeFromGDTType(selectedGDTType);
                // Resets the datum area to a single datum: Add is enabled, the datum 1 modifier
                // can be edited, and datums 2 and 3 are hidden.
                AddDatumEnabled = true;
                Datum1MCEnabled = true;
                Datum2Visibility = Visibility.Collapsed;
                Datum3Visibility = Visibility.Collapsed;
                
                // UpdateFeatureList sets FeatureSelected, and that setter already rebuilds the
                // datum lists, so datum 1 is built twice on this path; calls 2 and 3 return at
                // once because those rows are collapsed.
                UpdateFeatureList();
                UpdateDatumList(1);
                UpdateDatumList(2);
                UpdateDatumList(3);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Derives _FeatureType and _DatumType from the tolerance type and, for orientation types,
        /// from which of PlaneToPlane, AxisToPlane or AxisToAxis is true.
        /// </summary>
        private void GetFeatureTypeFromGDTType(GDTType type)
        {
            try
            {
                if (type == GDTType.Circularity)
                    _FeatureType = new List<FeatureType>(1) { FeatureType.Circle };
                else if (type == GDTType.Cylindricity)
                    _FeatureType = new List<FeatureType>(1) { FeatureType.Cylinder };
                else if (type == GDTType.Flatness)
                    _FeatureType = new List<FeatureType>(1) { FeatureType.Plane };
                else if (type == GDTType.Straightness)
                    _FeatureType = new List<FeatureType>(1) { FeatureType.Line };
                else if (type == GDTType.Parallelism || type == GDTType.Perpendicularity || type == GDTType.Angularity)
                {
                    // The flags are checked in this order; if none is true, both lists keep their
                    // previous contents.
                    if (AxisToAxis)
                    {
                        _FeatureType = new List<FeatureType>(2) { FeatureType.Cylinder, FeatureType.Line };
                        _DatumType = new List<FeatureType>(2) { FeatureType.Cylinder, FeatureType.Line };
                    }
                    else if (AxisToPlane)
                    {
                        _FeatureType = new List<FeatureType>(2) { FeatureType.Cylinder, FeatureType.Line };
                        _DatumType = new List<FeatureType>(1) { FeatureType.Plane };
                    }
                    else if (PlaneToPlane)
                    {
                        _FeatureType = new List<FeatureType>(1) { FeatureType.Plane };
                        _DatumType = new List<FeatureType>(1) { FeatureType.Plane };
                    }
                }
                else if (GDTTypeSelectedIndex == (int)GDTType.Position)
                {
                    _FeatureType = new List<FeatureType>(4) { FeatureType.Circle, FeatureType.Cylinder, FeatureType.Sphere, FeatureType.Line };
                    _DatumType = new List<FeatureType>();
                }
                else
                    _FeatureType = new List<FeatureType>();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Entry point that opens the panel for a given type: it shows the control, sets the type
        /// (which triggers the full cascade), clears old results and resets the modifier combo
        /// boxes to their blank first entry.
        /// </summary>
        public void UpdateUIToCalculateGDT(GDTType gdtType)
        {
            try
            {
                FeatureWindow.SetGDTMainAsGridUserControl();
                GDTTypeSelectedIndex = (int)gdtType;
                GDTOkText = Properties.Resources.Calculate;
                // GDTResults.Clear() below does not go through the setter, so the details area is
                // hidden here explicitly.
                GDTDetailsVisibility = Visibility.Collapsed;
                GDTResults.Clear();
                FeatureMCSelectedIndex = 0;
                Datum1MCSelectedIndex = 0;
                Datum2MCSelectedIndex = 0;
                Datum2MCSelectedIndex = 0;
                // Select appropriate node from tree
                if (TreeViewModel.SelectedNodes.Count > 0)
                {
                    // The tree selection is used only when every selected node is a feature leaf;
                    // any other node type leaves the default feature untouched.
                    bool update = true;
                    foreach (var node in TreeViewModel.SelectedNodes)
                        if (node.TreeNodeDetails.NodeType != NodeType.FeaturesLeafNode)
                        {
                            update = false;
                            break;
                        }
                    if (update)
                    {
                        // With no type restriction, the first selected node is taken as is;
                        // otherwise its feature type must appear in _FeatureType.
                        if (_FeatureType.Count() == 0)
                        {
                            FeatureSelected = TreeViewModel.SelectedNodes[0].TreeNodeDetails.DisplayName;
                        }
                        else
                        {
                            string displayName = TreeViewModel.SelectedNodes[0].TreeNodeDetails.DisplayName;
                            APIFeatureBase feature = MainWindow.TreeModel.GetFeature(displayName);
                            if (_FeatureType.Contains(feature.FeatureDetails.Featuretype))
                                FeatureSelected = displayName;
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
        /// Rebuilds FeatureList from the tree, filtered by _FeatureType unless that list is empty,
        /// and selects the first entry or an empty string.
        /// </summary>
        private void UpdateFeatureList()
        {
            try
            {
                // Stays empty when there is no tree model, which ends with FeatureSelected set to
                // an empty string.
                var localFeatureNames = new List<string>();
                if (_FeatureType.Count() == 0)
                {
                    if (MainWindow.TreeModel != null)
                        localFeatureNames = MainWindow.TreeModel.GetAllFeatureNamesOrdered();
                }
                else
                {
                    if (MainWindow.TreeModel != null)
                        localFeatureNames = MainWindow.TreeModel.GetAllFeatureNamesOrdered(_FeatureType);
                }
                ObservableCollection<string> localFeatures = new ObservableCollection<string>();
                localFeatureNames.ForEach(x => localFeatures.Add(x));
                // The whole collection is swapped out, so the bound list gets one change
                // notification instead of one per item.
                FeatureList = localFeatures;
                if (FeatureList.Count > 0) FeatureSelected = FeatureList[0];
                else FeatureSelected = string.Empty;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Rebuilds the choices for datum 1, 2 or 3 and keeps the current selection when it is
        /// still valid; the lists chain, so datum 2 is derived from datum 1's list and datum 3 from
        /// datum 2's.
        /// </summary>
        private void UpdateDatumList(int index)
        {
            try
            {
                // Hidden datum rows are not rebuilt; callers have to make a row visible before
                // calling this for it.
                if(index == 2 && Datum2Visibility == Visibility.Collapsed ||
                    index == 3 && Datum3Visibility == Visibility.Collapsed)
                    return;
                GDTType type = (GDTType)GDTTypeSelectedIndex;
                // Form tolerances use no datums, so their lists are left as they are.
                if (type == GDTType.Circularity || type == GDTType.Cylindricity || type == GDTType.Flatness ||
                    type == GDTType.Straightness)
                    return;

                List<string> excludeFeatures;
                ObservableCollection<string> datumList = null;
                switch (index)
                {
                    case 1:
                        // The feature being toleranced, and its first paired nominal or measured
                        // counterpart, are removed so a feature cannot serve as its own datum.
                        excludeFeatures = new List<string>() {FeatureSelected};
                        if(MainWindow.TreeModel.GetFeature(FeatureSelected).CorrespondingNominalOrMeasuredFeatures.Count > 0)
                            excludeFeatures.Add(MainWindow.TreeModel.GetFeature(FeatureSelected).CorrespondingNominalOrMeasuredFeatures.First().Value.FeatureDetails.FeatureName);
                        var allowedFeatures = MainWindow.TreeModel.GetAllDatumFeaturesNames(_DatumType, excludeFeatures);
                        // Sorted with the default string comparer, so the datum combo box is
                        // alphabetical no matter what order the tree returns.
                        allowedFeatures.Sort();
                        datumList = new ObservableCollection<string>();
                        foreach (var name in allowedFeatures)
                            datumList.Add(name);
                        Datum1List = datumList;
                        if (datumList == null || datumList.Count == 0)
                            Datum1Selected = string.Empty;
                        else if (Datum1Selected == string.Empty || !Datum1List.Contains(Datum1Selected))
                            Datum1Selected = Datum1List[0];
                        Datum1MCSelectedIndex = 0;
                        break;
                    case 2:
                        // The leading blank entry means "no second datum". Example: Datum1List {A,
                        // B, C} with B selected gives Datum2List {"", A, C}.
                        excludeFeatures = new List<string>(1) { "" };
                        excludeFeatures.AddRange(Datum1List);
                        excludeFeatures.Remove(Datum1Selected);
                        datumList = new ObservableCollection<string>();
                        foreach (var name in excludeFeatures)
                            datumList.Add(name);
                        Datum2List = datumList;
                        // Index 1 is the first real datum, so in the example Datum2Selected
                        // becomes A; with only the blank entry left it becomes "".
                        if ((string.IsNullOrEmpty(Datum2Selected) || !Datum2List.Contains(Datum2Selected)) && Datum2List.Count > 1)
                            Datum2Selected = Datum2List[1];
                        else if (string.IsNullOrEmpty(Datum2Selected) || !Datum2List.Contains(Datum2Selected))
                            Datum2Selected = "";
                        Datum2MCSelectedIndex = 0;
                        break;
                    case 3:
                        // Datum 3 starts from datum 2's list, which already has the blank and
                        // lacks datum 1, and removes datum 2. Continuing the example, {"", A, C}
                        // minus A gives {"", C}, and C is selected.
                        var input = Datum2List.ToList();
                        // When datum 2 is blank nothing is removed, so datum 3 is offered the same
                        // list.
                        if (!(string.IsNullOrEmpty(Datum2Selected)))
                            input.Remove(Datum2Selected);
                        datumList = new ObservableCollection<string>();
                        foreach (var name in input)
                            datumList.Add(name);
                        Datum3List = datumList;
                        if ((string.IsNullOrEmpty(Datum3Selected) || !Datum3List.Contains(Datum3Selected)) && Datum3List.Count > 1)
                            Datum3Selected = Datum3List[1];
                        else if (string.IsNullOrEmpty(Datum3Selected) || !Datum3List.Contains(Datum3Selected))
                            Datum3Selected = "";
                        Datum3MCSelectedIndex = 0;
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
        /// The first click shows datum 2 and the second shows datum 3, and each needs the row
        /// before it to hold a selection.
        /// </summary>
        private void AddDatumCommandFunc()
        {
            try
            {
                if (Datum2Visibility == Visibility.Collapsed &&
                    !string.IsNullOrEmpty(Datum1Selected))
                {
                    // Visibility is set before UpdateDatumList, because that method skips
                    // collapsed rows.
                    Datum2Visibility = Visibility.Visible;
                    // Once a second datum exists, the datum 1 modifier is frozen.
                    Datum1MCEnabled = false;
                    UpdateDatumList(2);
                }
                else if (Datum3Visibility == Visibility.Collapsed &&
                    !string.IsNullOrEmpty(Datum2Selected))
                {
                    Datum3Visibility = Visibility.Visible;
                    UpdateDatumList(3);
                    // All three datum rows are in use, so Add is switched off.
                    AddDatumEnabled = false;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// When the button reads OK, a result is on screen and the click closes the panel;
        /// otherwise it gathers the inputs and starts the calculation.
        /// </summary>
        private void GDTOkCommandFunc()
        {
            try
            {
                if (GDTOkText == Properties.Resources.OK)
                {
                    GDTResults.Clear();
                    GDTDetailsVisibility = Visibility.Collapsed;
                    // Hiding the pane is dispatched through InvokeUIAction to the UI thread.
                    MeasureProUtilities.InvokeUIAction(() => MainWindow.MainWin.FeaturesContent.Hide());
                }
                else
                {
                    GDTDetailsVisibility = Visibility.Collapsed;
                    List<Datum> datums = new List<Datum>();
                    // Datum 1 is always sent, even when its name is empty; datums 2 and 3 are sent
                    // only when their rows are visible and a name is chosen.
                    datums.Add(new Datum(Datum1Selected, (MaterialConditionModifier)Datum1MCSelectedIndex));
                    if (Datum2Visibility == Visibility.Visible && !string.IsNullOrEmpty(Datum2Selected))
                        datums.Add(new Datum(Datum2Selected, (MaterialConditionModifier)Datum2MCSelectedIndex));
                    if (Datum3Visibility == Visibility.Visible && !string.IsNullOrEmpty(Datum3Selected))
                        datums.Add(new Datum(Datum3Selected, (MaterialConditionModifier)Datum3MCSelectedIndex));
                    // Modifier indices are cast directly, so the order of MCList (blank, Ⓛ, Ⓜ) has
                    // to match the MaterialConditionModifier values.
                    MaterialConditionModifier featureModifier = (MaterialConditionModifier)FeatureMCSelectedIndex;
                    APIFeatureBase feature = MainWindow.TreeModel.GetFeature(FeatureSelected);
                    // The feature, datums and modifier are captured now, but the type, Tolerance
                    // and Angle are read through this when the task runs; any exception inside the
                    // task is not caught by this try block.
                    Task t = new Task(() => MainWindow.TreeModel.CalculateGDTAndAdd(feature, (GDTType)GDTTypeSelectedIndex, Tolerance, datums, Angle, featureModifier));
                    t.Start();
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Closes the pane without clearing inputs or results, so reopening shows the previous
        /// state until UpdateUIToCalculateGDT resets it.
        /// </summary>
        private void GDTCancelCommandFunc()
        {
            try
            {
                MeasureProUtilities.InvokeUIAction(() => MainWindow.MainWin.FeaturesContent.Hide());
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Shows one result row for a finished calculation and flips the button to OK, so the next
        /// click closes the panel.
        /// </summary>
        public void DisplayGDTDetails(GDT gdt)
        {
            try
            {
                GDTResult result = new GDTResult();
                result.Tolerance = gdt.ParamsToString(true);
                result.Measured = Properties.Resources.GDTMeasured + ": " + UnitsConverter.ConvertToSelectedLengthUnitAndToString(gdt.Value);
                // The check is strict and uses absolute values: a value of 0.04 with tolerance
                // 0.05 and bonus 0.01 passes (0.04 < 0.06), while a value of 0.06 fails.
                result.PassFailResult = Abs(gdt.Value) < Abs(gdt.Tolerance) + Abs(gdt.BonusTolerance);
                // Assigning through the setter also makes the details area visible, because the
                // new collection has one item.
                GDTResults = new ObservableCollection<GDTResult>() { result };
                GDTOkText = Properties.Resources.OK;
                GDTDetailsVisibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        #endregion Private Methods

        #region Public Properties

        public ObservableCollection<string> GDTTypesList
        {
            get { return _GDTTypesList; }
            set { _GDTTypesList = value; RaisedPropertyChanged("GDTTypesList"); }
        }

        /// <summary>
        /// The value is stored before the cascade, because UpdateUIForGDTType and UpdateDatumList
        /// read it back.
        /// </summary>
        public int GDTTypeSelectedIndex
        {
            get { return _GDTTypeSelectedIndex; }
            set
            {
                _GDTTypeSelectedIndex = value;
                FeatureWindow.GetGDTUserControl().Initialize((GDTType)value);
                UpdateUIForGDTType();
                GDTOkText = Properties.Resources.Calculate;
                RaisedPropertyChanged("GDTTypeSelectedIndex");
            }
        }

        /// <summary>
        /// The three orientation flags act as one radio group: setting one to true clears the other
        /// two and rebuilds the UI, while setting one to false only stores the value, which
        /// prevents recursion.
        /// </summary>
        public bool PlaneToPlane
        {
            get { return _PlaneToPlane; }
            set
            {
                _PlaneToPlane = value;
                if (value)
                {
                    // The chained assignment sets AxisToPlane first and then AxisToAxis, both to
                    // false, so neither triggers a rebuild.
                    AxisToAxis = AxisToPlane = false;
                    UpdateUIForGDTType();
                    GDTOkText = Properties.Resources.Calculate;
                }
                RaisedPropertyChanged("PlaneToPlane");
            }
        }

        public bool AxisToPlane
        {
            get { return _AxisToPlane; }
            set
            {
                _AxisToPlane = value;
                if (value)
                {
                    PlaneToPlane = AxisToAxis = false;
                    UpdateUIForGDTType();
                    GDTOkText = Properties.Resources.Calculate;
                }
                RaisedPropertyChanged("AxisToPlane");
            }
        }

        public bool AxisToAxis
        {
            get { return _AxisToAxis; }
            set
            {
                _AxisToAxis = value;
                if (value)
                {
                    PlaneToPlane = AxisToPlane = false;
                    UpdateUIForGDTType();
                    GDTOkText = Properties.Resources.Calculate;
                }
                RaisedPropertyChanged("AxisToAxis");
            }
        }

        public ObservableCollection<string> FeatureList
        {
            get { return _FeatureList; }
            set { _FeatureList = value; RaisedPropertyChanged("FeatureList"); }
        }

        /// <summary>
        /// The value is stored before the datum lists are rebuilt, because datum 1 excludes the
        /// feature named here.
        /// </summary>
        public string FeatureSelected
        {
            get { return _FeatureSelected; }
            set
            {
                _FeatureSelected = value;
                UpdateDatumList(1);
                UpdateDatumList(2);
                UpdateDatumList(3);
                GDTOkText = Properties.Resources.Calculate;
                RaisedPropertyChanged("FeatureSelected");
            }
        }

        public double Tolerance
        {
            get { return _Tolerance; }
            set { _Tolerance = value; GDTOkText = Properties.Resources.Calculate; RaisedPropertyChanged("Tolerance"); }
        }

        public ObservableCollection<string> Datum1List
        {
            get { return _Datum1List; }
            set { _Datum1List = value; RaisedPropertyChanged("Datum1List"); }
        }

        /// <summary>
        /// A new datum 1 changes what datums 2 and 3 may hold, so both are rebuilt; datum 1's own
        /// list does not depend on it.
        /// </summary>
        public string Datum1Selected
        {
            get { return _Datum1Selected; }
            set
            {
                _Datum1Selected = value;
                UpdateDatumList(2);
                UpdateDatumList(3);
                GDTOkText = Properties.Resources.Calculate;
                RaisedPropertyChanged("Datum1Selected");
            }
        }

        public bool Datum1MCEnabled
        {
            get { return _Datum1MCEnabled; }
            set { _Datum1MCEnabled = value; GDTOkText = Properties.Resources.Calculate; RaisedPropertyChanged("Datum1MCEnabled"); }
        }

        public int Datum1MCSelectedIndex
        {
            get { return _Datum1MCSelectedIndex; }
            set { _Datum1MCSelectedIndex = value; GDTOkText = Properties.Resources.Calculate; RaisedPropertyChanged("Datum1MCSelectedIndex"); }
        }

        public Visibility Datum2Visibility
        {
            get { return _Datum2Visibility; }
            set { _Datum2Visibility = value; RaisedPropertyChanged("Datum2Visibility"); }
        }

        public ObservableCollection<string> Datum2List
        {
            get { return _Datum2List; }
            set { _Datum2List = value; RaisedPropertyChanged("Datum2List"); }
        }

        /// <summary>
        /// Only datum 3 depends on datum 2.
        /// </summary>
        public string Datum2Selected
        {
            get { return _Datum2Selected; }
            set
            {
                _Datum2Selected = value;
                UpdateDatumList(3);
                GDTOkText = Properties.Resources.Calculate;
                RaisedPropertyChanged("Datum2Selected");
            }
        }

        public int Datum2MCSelectedIndex
        {
            get { return _Datum2MCSelectedIndex; }
            set { _Datum2MCSelectedIndex = value; GDTOkText = Properties.Resources.Calculate; RaisedPropertyChanged("Datum2MCSelectedIndex"); }
        }

        public Visibility Datum3Visibility
        {
            get { return _Datum3Visibility; }
            set { _Datum3Visibility = value; RaisedPropertyChanged("Datum3Visibility"); }
        }

        public ObservableCollection<string> Datum3List
        {
            get { return _Datum3List; }
            set { _Datum3List = value; RaisedPropertyChanged("Datum3List"); }
        }

        public string Datum3Selected
        {
            get { return _Datum3Selected; }
            set { _Datum3Selected = value; GDTOkText = Properties.Resources.Calculate; RaisedPropertyChanged("Datum3Selected"); }
        }

        public int Datum3MCSelectedIndex
        {
            get { return _Datum3MCSelectedIndex; }
            set { _Datum3MCSelectedIndex = value; GDTOkText = Properties.Resources.Calculate; RaisedPropertyChanged("Datum3MCSelectedIndex"); }
        }

        public bool AddDatumEnabled
        {
            get { return _AddDatumEnabled; }
            set { _AddDatumEnabled = value; RaisedPropertyChanged("AddDatumEnabled"); }
        }

        /// <summary>
        /// A new collection is built on every read; index 0 is the blank entry that means no
        /// modifier.
        /// </summary>
        public ObservableCollection<string> MCList
        {
            get
            {
                return new ObservableCollection<string>() { "", "Ⓛ", "Ⓜ" };
            }
        }

        public int FeatureMCSelectedIndex
        {
            get { return _FeatureMCSelectedIndex; }
            set { _FeatureMCSelectedIndex = value; GDTOkText = Properties.Resources.Calculate; RaisedPropertyChanged("FeatureMCSelectedIndex"); }
        }

        public double Angle
        {
            get { return _Angle; }
            set { _Angle = value; GDTOkText = Properties.Resources.Calculate; RaisedPropertyChanged("Angle"); }
        }

        public ObservableCollection<GDTResult> GDTResults
        {
            get => _GDTResults;
            // Visibility of the details area follows the item count of the collection being
            // assigned.
            set { _GDTResults = value; if (value.Count > 0) GDTDetailsVisibility = Visibility.Visible; else GDTDetailsVisibility = Visibility.Collapsed; RaisedPropertyChanged("GDTResults"); }
        }

        public string GDTOkText
        {
            get { return _GDTOkText; }
            set { _GDTOkText = value; RaisedPropertyChanged("GDTOkText"); }
        }

        public ICommand AddDatumCommand
        {
            get { return _AddDatumCommand; }
        }

        public ICommand GDTOkCommand
        {
            get { return _GDTOkCommand; }
        }

        public ICommand GDTCancelCommand
        {
            get { return _GDTCancelCommand; }
        }

        public Visibility GDTDetailsVisibility
        {
            get { return _GDTDetailsVisibility; }
            set { _GDTDetailsVisibility  = value; RaisedPropertyChanged("GDTDetailsVisibility"); }
        }

        #endregion Public Properties

        /// <summary>
        /// One row of the result grid; Tolerance and Measured hold display text, not numbers.
        /// </summary>
        public class GDTResult
         {
            public string Tolerance { get; set; }
            public string Measured { get; set; }
            public bool PassFailResult { get; set; }
        }
    }
}
