/*
 * Backs the point cloud details and filtering panel. It shows one point cloud's point count,
 * creation time, first weather reading, device position and mirroring, and drives filtering, heat
 * map, resampling, voxel downsampling and normal inversion through TreeModel. The filter combo
 * index is cast to FilterDataType. That type picks the TreeModel min and max that set the slider
 * range and labels, and how slider values are rounded or converted to display units. Every
 * assignment to the slider start or end value sets a ManualResetEvent, and a background thread
 * started by the constructor answers it by running a TreeModel.FilterPoints pass with the latest
 * stored values. The filter, resample and heat map toggles switch one another off through their
 * setters.
 */
using MeasurePro.ResourceConverters;
using MeasurePro.Utilities;
using API.Globals;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using MeasurePro.Dialogues;
using MeasurePro.Models;
using MeasurePro.Properties;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;

namespace MeasurePro.DialoguesModels
{
    public class PointCloudDetailsAndFilteringViewModel : WithNotification
    {
        private TreeModel TreeModel;
        private MainWindowM mainWindow;
        /// <summary>
        /// Both names are kept because TreeModel calls take one or the other. FilterPoints,
        /// DisplayHeatMap and ResetFilter take both, while min and max lookups after construction
        /// use DisplayName.
        /// </summary>
        private string InternalName;
        private string DisplayName;
        private Thread FilterThread;
        /// <summary>
        /// Raw minimum and maximum from TreeModel for the selected data type, before unit
        /// conversion. The combo index setter fills them and passes them to UpdateMinMaxLabels.
        /// </summary>
        private double CurrentFilterSelectedMinValue, CurrentFilterSelectedMaxValue;
        /// <summary>
        /// Loop condition of FilterHandleThread. The loop checks it once after each wait of up to
        /// 100 ms, so clearing it ends the thread within one wait plus any filter pass in progress.
        /// </summary>
        public bool keepTheThreadRunning = false;
        private FilterWindow FilterWindow;
        /// <summary>
        /// Manual reset, starts unsignalled. The slider start and end setters set it and only
        /// FilterHandleThread consumes it, so several value changes before the thread wakes merge
        /// into a single filter pass.
        /// </summary>
        private ManualResetEvent FilterValueChangedEvent = new ManualResetEvent(false);
        /// <summary>
        /// The order of the steps matters because most property setters here call TreeModel or
        /// signal the filter thread. Names and TreeModel must be assigned before any setter that
        /// uses them.
        /// </summary>
        public PointCloudDetailsAndFilteringViewModel(MainWindowM MainWindowM_, string internalName, string displayName)
        {
            try
            {
                LoadingAnimationModel.Instance.ShowAnimation(false, false);
                MirroredGroupBoxVisibility = Visibility.Collapsed;
                mainWindow = MainWindowM_;
                TreeModel = MainWindowM_.TreeModel;
                PointCloudNameInContent = DisplayName = displayName;
                InternalName = internalName;
                TreeViewItemDoubleClicked = true;
                TreeViewItemDoubleClickedVisibility = Visibility.Visible;
                FilterComboBoxItems.Clear();
                // At this point the combo index is still its default 0 and filtering is off, so
                // these setters convert with data type 0. The combo index setter recomputes both
                // values when FilterChecked is set next.
                SliderStartValue = TreeModel.GetMinValue(internalName, (FilterDataType)FilterComboboxIndexChanged);
                SliderEndValue = TreeModel.GetMaxValue(internalName, (FilterDataType)FilterComboboxIndexChanged);
                // The setter stores true, fills the combo items, turns resampling off and sets the
                // combo index to 0. That recomputes the slider range, enables or disables the
                // slider and fills the min and max labels.
                FilterChecked = true;
                ///> Setting the point counts
                PointCloudPointsCount = TreeModel.GetNumberOfPoints(internalName).ToString("#,##");
                NormalAvailableChecked = TreeModel.IsNormalCalculated(internalName);
                /// Show InvertNormalsButton if the point cloud normal is calculated
                if (NormalAvailableChecked)
                {
                    InvertNormalsButtonVisibility = Visibility.Visible;
                }
                else
                {
                    InvertNormalsButtonVisibility = Visibility.Collapsed;
                }
                // The slider assignments above, and FilterChecked switching the index to 0, have
                // already set the event. Resetting it here keeps the new thread from
                // running a filter pass for those start-up values; the direct UpdateFilter call
                // further down does that first pass instead.
                FilterValueChangedEvent.Reset();
                ///> Trigger the thread
                this.keepTheThreadRunning = true;
                // This is a background thread, so it never keeps the process alive. It stops only
                // when keepTheThreadRunning is cleared, in FilterOkClickedCommand, by the filter
                // window or the finalizer.
                this.FilterThread = new Thread(() => FilterHandleThread()) { IsBackground = true };
                FilterThread.Start();
                // Its false branch only collapses the resample combo box; it starts no resample.
                ResampleChecked = false;
                _FilterOkClicked = new DelegateCommand(FilterOkClickedCommand, null);
                _OptionsClicked = new DelegateCommand(OptionsClickedCommand, null);
                _ResetClicked = new DelegateCommand(ResetClickedCommand, null);
                _DownSampleClicked = new DelegateCommand(VoxelDownsample, null);
                _InvertNormalsCommand = new DelegateCommand(InvertNormals, null);
                FilterWindow = MainWindowM_.MainWin.FilterWindow;
                // The filter window receives this instance so it can work on the same panel state.
                FilterWindow.SetPCDetailsUserControl(this);
                LoadingAnimationModel.Instance.HideAnimation();
                // The parameter order is (max, min). This first pass runs synchronously on the
                // constructing thread with the range from the combo index setter.
                UpdateFilter(SliderEndValue, SliderStartValue);
                // Setting false still calls TreeModel.DisplayHeatMap, passing false so any heat
                // map on this point cloud is switched off.
                HeatMapChecked = false;
                // These events are static, so while subscribed they hold a reference to this
                // instance; FilterHandleThread unsubscribes when it stops. The handlers recompute
                // slider values and labels for the new units or precision.
                MainWindowM.UnitsUpdateEvent += UnitsChangedUpdate;
                MainWindowM.PrecisionUpdateEvent += PrecisionChangedUpdate;
                ShowPCDetails(TreeModel.GetPointCloud(internalName));
                NormalLinesLengthVisibility = Visibility.Collapsed;
                // The setter writes this value back to the point cloud, marks normals as shown and
                // refreshes them. DisplayName is already set above, so NormaVizsUpdateFunc does
                // not skip.
                PointCloudNormalsDisplaySettings = (int)TreeModel.GetPointCloud(DisplayName).NormalLinesDisplaySettings;
                if (NormalAvailableChecked)
                {
                    NormalsSettingsVisibility = Visibility.Visible;
                }
                else
                {
                    NormalsSettingsVisibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                // An exception is only logged, so the remaining steps are skipped and the panel
                // stays in whatever state was reached.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Clears the loop flag and then blocks until FilterHandleThread returns. That takes at
        /// most one 100 ms wait plus any filter pass in progress.
        /// </summary>
        ~PointCloudDetailsAndFilteringViewModel()
        {
            try
            {
                this.keepTheThreadRunning = false;
                if (FilterThread != null && FilterThread.IsAlive)
                    FilterThread.Join();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Parameters come as (max, min); callers pass the end value first. The data type comes
        /// from the current combo index and the extra value from SliderValueChanged. The call is
        /// skipped when InternalName is null or empty.
        /// </summary>
        private void UpdateFilter(double max = 100.0, double min = 0.0)
        {
            try
            {
                LoadingAnimationModel.Instance.ShowAnimation(false, false);
                if (!string.IsNullOrEmpty(InternalName))
                {
                    TreeModel.FilterPoints(DisplayName, InternalName, (FilterDataType)FilterComboboxIndexChanged, SliderValueChanged, max, min, false);
                }
            }
            catch (Exception ex) 
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

            }
            // Placed after the catch so the loading animation is hidden whether or not
            // FilterPoints throws.
            LoadingAnimationModel.Instance.HideAnimation();
        }
        /// <summary>
        /// Runs on whatever thread raises the static event. The catch keeps a failure here from
        /// reaching the raiser of the event.
        /// </summary>
        private void UnitsChangedUpdate(object sender, UnitsUpdatedArgs e)
        {
            try
            {
                UpdateInterface();
            }
            catch (Exception ex) 
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        private void PrecisionChangedUpdate(object sender, PrecisionUpdatedArgs e)
        {
            try
            {
                UpdateInterface();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Re-reads the range for the current data type so the slider and labels follow new units
        /// or precision. The two slider assignments also signal the filter thread, which then
        /// filters with the new values.
        /// </summary>
        private void UpdateInterface()
        {
            SliderStartValue = TreeModel.GetMinValue(DisplayName, (FilterDataType)FilterComboboxIndexChanged);
            SliderEndValue = TreeModel.GetMaxValue(DisplayName, (FilterDataType)FilterComboboxIndexChanged);

            FilterDataType filterDataTypeValue = (FilterDataType)_FilterComboboxIndexChanged;
            // Bounds are taken from the properties after their setters have rounded or converted
            // the raw values, so bounds and thumbs use the same units.
            SliderMinimumValue = SliderStartValue;
            SliderMaximumValue = SliderEndValue;
            // Labels get the raw TreeModel values because UpdateMinMaxLabels does its own
            // formatting or unit conversion.
            UpdateMinMaxLabels(TreeModel.GetMinValue(DisplayName, filterDataTypeValue), TreeModel.GetMaxValue(DisplayName, filterDataTypeValue));
        }
        /// <summary>
        /// FilterChecked replaces the whole collection rather than editing it, so the setter's
        /// change notification is what rebinds the combo box.
        /// </summary>
        public ObservableCollection<string> FilterComboBoxItems
        {
            get { return _FilterComboBoxItems; }
            set { _FilterComboBoxItems = value; RaisedPropertyChanged("FilterComboBoxItems"); }
        }
        ObservableCollection<string> _FilterComboBoxItems = new ObservableCollection<string>();
        public ObservableCollection<string> ResampleComboBoxItems
        {
            get { return _ResampleComboBoxItems; }
            set { _ResampleComboBoxItems = value; RaisedPropertyChanged("ResampleComboBoxItems"); }
        }
        ObservableCollection<string> _ResampleComboBoxItems = new ObservableCollection<string>();
        public ObservableCollection<string> PCDetails
        {
            get { return _PCDetails; }
            set { _PCDetails = value; RaisedPropertyChanged("PCDetails"); }
        }
        ObservableCollection<string> _PCDetails = new ObservableCollection<string>();
        /// <summary>
        /// Builds the detail lines in a local collection and publishes it with one assignment. If
        /// formatting throws, PCDetails keeps its previous content.
        /// </summary>
        public void ShowPCDetails(APIPointClouds pc)
        {
            var detailsList = new ObservableCollection<string>();
            try
            {
                // A new CultureInfo from the current IETF tag formats CreationTime in the user's
                // current language and region settings.
                CultureInfo cur_culture = new CultureInfo(CultureInfo.CurrentCulture.IetfLanguageTag);
                detailsList.Add(Properties.Resources.ReportCreationTime + ": " + pc.PointCloudDetails.CreationTime.ToString(cur_culture));
                // Only the first weather entry is shown. Each value uses fixed-point format with
                // DisplayPrecision decimals; for example, with precision 2, 21.456 becomes
                // "21.46".
                if (pc.PointCloudDetails.WeatherData.Count != 0)
                {
                    detailsList.Add(Properties.Resources.BodyTemperature + ": " + pc.PointCloudDetails.WeatherData[0].BodyTemperature.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString()));   ///< Device Weather Data Temperture
                    detailsList.Add(Properties.Resources.AirTemperature + ": " + pc.PointCloudDetails.WeatherData[0].AirTemperature.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString()));    ///< Environment Temperture
                    detailsList.Add(Properties.Resources.DialogueAirPressure + ": " + pc.PointCloudDetails.WeatherData[0].AirPressure.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString()));    ///< Environment Pressure
                    detailsList.Add(Properties.Resources.AirHumidity + ": " + pc.PointCloudDetails.WeatherData[0].AirHumdity.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString()));   ///< relHumidity 
                }
                PCDetails = detailsList;
                if (!string.IsNullOrEmpty(pc.DevicePositionName))
                {
                    DevicePositionNameTextBox = pc.DevicePositionName;
                }
                else
                {
                    LogError.logger.Warn("Point Cloud Device Position is Null or Empty!");
                }

                // The mirrored group box, collapsed by the constructor, is shown only when the
                // cloud is flagged as mirrored and has a plane object to name.
                if (pc.MirroredPlane != null && pc.Mirrored)
                {
                    MirroredGroupBoxVisibility = Visibility.Visible;
                    MirroredChecked = pc.Mirrored;
                    MirroredPlaneName = pc.MirroredPlane.DisplayName;
                }
            }
            catch (Exception ex) { LogError.logger.Error("Exception Message: " + ex.Message); LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace); }
        }

        #region Commands
        public ICommand FilterOkClicked
        {
            get { return _FilterOkClicked; }
        }
        public ICommand ResetClicked
        {
            get { return _ResetClicked; }
        }
        public ICommand OptionsClicked
        {
            get { return _OptionsClicked; }
        }

        public ICommand DownSampleClicked
        {
            get { return _DownSampleClicked; }
        }

        public ICommand InvertNormalsCommand
        {
            get { return _InvertNormalsCommand; }
        }
        private DelegateCommand _FilterOkClicked;
        private DelegateCommand _OptionsClicked;
        private DelegateCommand _ResetClicked;
        private DelegateCommand _DownSampleClicked;
        private DelegateCommand _InvertNormalsCommand;
        /// <summary>
        /// Stops the filter thread, frees memory and hides the filter content. FilterThread is set
        /// to null after the join, so a second call skips straight to the collection and hide
        /// steps.
        /// </summary>
        public void FilterOkClickedCommand()
        {
            try
            {
                if (FilterThread != null && FilterThread.IsAlive)
                {
                    this.keepTheThreadRunning = false;
                    // Clearing a pending signal makes the loop's next wait time out, so it reaches
                    // the flag check and exits instead of running one more pass.
                    FilterValueChangedEvent.Reset();
                    // Join blocks the caller until the loop exits. That exit also unsubscribes the
                    // units and precision handlers.
                    FilterThread.Join();
                    FilterThread = null;
                }
                MeasureProUtilities.ForceGarbageCollector();
                // The hide is marshalled through the UI dispatcher at Normal priority.
                MeasureProUtilities.InvokeUIAction(() => mainWindow.MainWin.FilterContent.Hide(), true, DispatcherPriority.Normal);
            }
            catch (Exception ex) 
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Acts only when the combo index is CF. It lets the user choose a point feature whose
        /// colors become the filter reference color.
        /// </summary>
        private void OptionsClickedCommand()
        {
            try
            {
                if(FilterComboboxIndexChanged == (int)(FilterDataType.CF))
                {
                    List<APIFeatureBase> feats = TreeModel.GetAllFeature();
                    List<PointFeature> point_features = new List<PointFeature>();
                    List<string> list = new List<string>();
                    // point_features and list are filled together in the same order, so the
                    // dialog's PointSelectedIndex into the names list also indexes the matching
                    // feature.
                    foreach (var item in feats)
                    {
                        TreeModel.GetFeaturesNames(FeatureType.Point);
                        if(item is PointFeature)
                        {
                            PointFeature feature = item as PointFeature;
                            point_features.Add(feature);
                            list.Add(feature.FeatureDetails.FeatureName);
                        }
                    }

                    var dlg = new PointCloudFilterColorOptions(list);
                    // The handler is attached before ShowDialog so it is in place when the modal
                    // dialog closes. Cancelling or choosing nothing, index below 0, changes
                    // nothing.
                    dlg.Closed += (object sender, EventArgs e) =>
                    {
                        if (dlg.Confirmed && dlg.PointSelectedIndex >= 0)
                        {
                            PointColor cl = point_features[dlg.PointSelectedIndex].PointCloudColors;
                            TreeModel.SetFilterReferenceColor(cl, DisplayName);
                            // Re-assigning the same index runs the combo setter again. It re-reads
                            // the range, signals the filter thread and so filters with the new
                            // reference color.
                            FilterComboboxIndexChanged = (int)(FilterDataType.CF);
                        }
                    };
                    dlg.Owner = MainWindow.Instance;
                    // Modal and owned by the main window, so this call returns only after the
                    // dialog closes.
                    dlg.ShowDialog();
                }
                
            }
            catch (Exception ex) 
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Turns all three modes off and asks TreeModel to drop the filter. The filter thread keeps
        /// running, so a later slider change filters again.
        /// </summary>
        public void ResetClickedCommand()
        {
            try
            {
                // With false the setter only stores and notifies; the combo items and slider range
                // are left as they were.
                FilterChecked = false;
                HeatMapChecked = false;
                ResampleChecked = false;
                // Called last, after the toggle setters have made their own TreeModel calls.
                TreeModel.ResetFilter(DisplayName, InternalName);
            }
            catch (Exception ex) 
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }


        /// <summary>
        /// Update the normal lines visulization.
        /// </summary>
        private void NormaVizsUpdateFunc()
        {
            try
            {
                // Skipped when DisplayName is empty. It also runs from the InvertNormals worker
                // thread, not only from the UI thread.
                if (!string.IsNullOrEmpty(DisplayName))
                {
                    // The stored int is cast back to NormalLinesDisplaySettings, so its value must
                    // be a member of that enum.
                    TreeModel.GetPointCloud(DisplayName).NormalLinesDisplaySettings = (NormalLinesDisplaySettings)_PointCloudNormalsDisplaySettings;
                    TreeModel.GetPointCloud(DisplayName).IsNormalShownInViz = true;
                    TreeModel.UpdateNormalsType(DisplayName);
                }
            }
            catch (Exception ex) { LogError.logger.Error("Exception Message: " + ex.Message); LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace); }
        }

        #endregion
        #region Properities for UI
        public Visibility TreeViewItemDoubleClickedVisibility
        {
            get { return _TreeViewItemDoubleClickedVisibility; }
            set { _TreeViewItemDoubleClickedVisibility = value; RaisedPropertyChanged("TreeViewItemDoubleClickedVisibility"); }
        }
        private Visibility _TreeViewItemDoubleClickedVisibility;

        public Visibility FilterTypeOptionsVisibility
        {
            get { return _FilterTypeOptionsVisibility; }
            set { _FilterTypeOptionsVisibility = value; RaisedPropertyChanged("FilterTypeOptionsVisibility"); }
        }
        private Visibility _FilterTypeOptionsVisibility;

        public Visibility ResampleComboBoxVisibility
        {
            get { return _ResampleComboBoxVisibility; }
            set { _ResampleComboBoxVisibility = value; RaisedPropertyChanged("ResampleComboBoxVisibility"); }
        }
        private Visibility _ResampleComboBoxVisibility;

        public Visibility InvertNormalsButtonVisibility
        {
            get { return _InvertNormalsButtonVisibility; }
            set { _InvertNormalsButtonVisibility = value; RaisedPropertyChanged("InvertNormalsButtonVisibility"); }
        }
        private Visibility _InvertNormalsButtonVisibility;


        public bool TreeViewItemDoubleClicked
        {
            get { return _TreeViewItemDoubleClicked; }
            set { _TreeViewItemDoubleClicked = value; RaisedPropertyChanged("TreeViewItemDoubleClicked"); }
        }
        private bool _TreeViewItemDoubleClicked;
        /// <summary>
        /// FilterChecked and ResampleChecked switch each other off only in their true branches, and
        /// the false branches never set the other flag, so assigning one cannot loop back.
        /// </summary>
        public bool FilterChecked
        {
            get { return _FilterChecked; }
            set
            {
                try
                {
                    // The field is stored before FilterComboboxIndexChanged is assigned, because
                    // that setter only recomputes the slider when _FilterChecked is already true.
                    _FilterChecked = value;
                    if (value)
                    {
                        // Each entry's position is cast straight to FilterDataType by the combo
                        // index setter, so reordering these entries changes which filter a
                        // selection runs.
                        FilterComboBoxItems = new ObservableCollection<string> { "Distance", "X", "Y", "Z", "Intensity", "Incident Angle", "ixteVio Color Difference" };
                        
                        ResampleChecked = false;
                        FilterComboboxIndexChanged = 0;
                    }

                    RaisedPropertyChanged("FilterChecked");
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }
            }
        }
        private bool _FilterChecked;
        /// <summary>
        /// Its true branch shows the resample choices and turns filtering and the heat map off. No
        /// resample runs until ResampleComboboxIndexChanged is set while this flag is true.
        /// </summary>
        public bool ResampleChecked
        {
            get { return _ResampleChecked; }
            set
            {
                try
                {
                    _ResampleChecked = value;
                    if (value)
                    {
                        // As with the filter list, each position is cast straight to
                        // ResamplingCrtiteria when selected.
                        ResampleComboBoxItems = new ObservableCollection<string> { "Show All", "1/2", "1/4", "1/8", "1/16", "1/32", "1/64" };
                        // The index is reset while filtering may still be on, so the combo setter
                        // can run one more range update before FilterChecked is cleared on the
                        // next line.
                        FilterComboboxIndexChanged = 0;
                        FilterChecked = false;
                        HeatMapChecked = false;
                        ResampleComboBoxVisibility = Visibility.Visible;
                    }
                    else
                        ResampleComboBoxVisibility = Visibility.Collapsed;
                    RaisedPropertyChanged("ResampleChecked");
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }
            }
        }
        private bool _ResampleChecked;
        public bool NormalAvailableChecked
        {
            get { return _NormalAvailableChecked; }
            set { _NormalAvailableChecked = value; RaisedPropertyChanged("NormalAvailableChecked"); }
        }
        private bool _NormalAvailableChecked;

        /// <summary>
        /// Notifies first, then asks TreeModel to show or hide the heat map for the current data
        /// type, passing 100.0 and 0.0 as the last two arguments. It does not use the slider
        /// values.
        /// </summary>
        public bool HeatMapChecked
        {
            get { return _HeatMapChecked; }
            set
            {
                try
                {
                    this._HeatMapChecked = value;
                    RaisedPropertyChanged("HeatMapChecked");
                    if (!string.IsNullOrEmpty(InternalName) && this._HeatMapChecked)
                        TreeModel.DisplayHeatMap(DisplayName, InternalName, this._HeatMapChecked, (FilterDataType)FilterComboboxIndexChanged, 100.0, 0.0);
                    else
                        TreeModel.DisplayHeatMap(DisplayName, InternalName, this._HeatMapChecked, (FilterDataType)FilterComboboxIndexChanged, 100.0, 0.0);
                }
                catch (Exception ex) { LogError.logger.Error("Exception Message: " + ex.Message); LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace); }
            }
        }
        private bool _HeatMapChecked;
        /// <summary>
        /// Turned off when the selected data type has an all-zero range and when a resample is
        /// applied.
        /// </summary>
        public bool SliderEnabled
        {
            get { return _SliderEnabled; }
            set { _SliderEnabled = value; RaisedPropertyChanged("SliderEnabled"); }
        }
        private bool _SliderEnabled;
        private int _FilterComboboxIndexChanged;
        /// <summary>
        /// When filtering is on, it turns the new index into a data type and derives slider range,
        /// slider state, heat map, labels and options visibility from it. When filtering is off it
        /// only stores and notifies.
        /// </summary>
        public int FilterComboboxIndexChanged
        {
            get { return _FilterComboboxIndexChanged; }
            set
            {
                try
                {
                    _FilterComboboxIndexChanged = value;
                    if (_FilterChecked)
                    {
                        FilterDataType filterDataTypeValue = (FilterDataType)_FilterComboboxIndexChanged;
                        // The slider setters read the new index, so these and later assignments
                        // convert with the new data type. Each assignment signals the filter
                        // thread.
                        SliderStartValue = 0.0; SliderEndValue = 0.0;
                        CurrentFilterSelectedMinValue = TreeModel.GetMinValue(DisplayName, filterDataTypeValue);
                        CurrentFilterSelectedMaxValue = TreeModel.GetMaxValue(DisplayName, filterDataTypeValue);

                        // Only an exact 0 for both ends disables the slider; for example, min 0
                        // and max 5 still enables it with that range.
                        if (CurrentFilterSelectedMinValue == 0.0 && CurrentFilterSelectedMaxValue == 0.0)
                        {
                            SliderEnabled = false;
                            SliderStartValue = 0.0; SliderEndValue = 0.0;
                        }
                        else
                        {
                            SliderStartValue = CurrentFilterSelectedMinValue; SliderMinimumValue = SliderStartValue;
                            SliderEndValue = CurrentFilterSelectedMaxValue; SliderMaximumValue = SliderEndValue;
                            SliderEnabled = true;
                        }
                        // TreeModel is told which data type is selected before the heat map and
                        // labels are refreshed for it.
                        TreeModel.SetFilterPCSelected(DisplayName, filterDataTypeValue);
                        if (this.HeatMapChecked)
                            TreeModel.DisplayHeatMap(DisplayName, InternalName, HeatMapChecked, filterDataTypeValue, 100.0, 0.0);
                        UpdateMinMaxLabels(CurrentFilterSelectedMinValue, CurrentFilterSelectedMaxValue);

                        // The options button is shown only for the Color data type.
                        if (filterDataTypeValue == FilterDataType.Color)
                            FilterTypeOptionsVisibility = Visibility.Visible;
                        else
                            FilterTypeOptionsVisibility = Visibility.Collapsed;
                    }
                    RaisedPropertyChanged("FilterComboboxIndexChanged");
                }
                catch (Exception ex) { LogError.logger.Error("Exception Message: " + ex.Message); LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace); }
            }
        }
        private int _ResampleComboboxIndexChanged;
        /// <summary>
        /// Applies a resample only while ResampleChecked is true. The call runs synchronously on
        /// the setter's thread, and the index is cast straight to ResamplingCrtiteria.
        /// </summary>
        public int ResampleComboboxIndexChanged
        {
            get { return _ResampleComboboxIndexChanged; }
            set
            {
                try
                {
                    _ResampleComboboxIndexChanged = value;
                    if (ResampleChecked)
                    {
                        TreeModel.ResamplePointClouds(InternalName, (ResamplingCrtiteria)ResampleComboboxIndexChanged);
                        SliderEnabled = false;
                    }
                    RaisedPropertyChanged("ResampleComboboxIndexChanged");
                }
                catch (Exception ex) { LogError.logger.Error("Exception Message: " + ex.Message); LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace); }
            }
        }
        private double _SliderValueChanged;
        /// <summary>
        /// Raises no change notification. It is passed to FilterPoints as the value after the data
        /// type on every filter pass.
        /// </summary>
        public double SliderValueChanged
        {
            get { return _SliderValueChanged; }
            set { _SliderValueChanged = value; }
        }

        private double _HeatMapMinValue;
        public double HeatMapMinValue
        {
            get { return _HeatMapMinValue; }
            set { _HeatMapMinValue = value; RaisedPropertyChanged("HeatMapMinValue"); }
        }
        private double _HeatMapMaxValue;
        /// <summary>
        /// Also assigns SliderEndValue, which rounds or converts the value and signals the filter
        /// thread.
        /// </summary>
        public double HeatMapMaxValue
        {
            get { return _HeatMapMaxValue; }
            set { _HeatMapMaxValue = value; SliderEndValue = value; RaisedPropertyChanged("HeatMapMaxValue"); }
        }
        private double _SliderMinimumValue;
        public double SliderMinimumValue
        {
            get { return _SliderMinimumValue; }
            set { _SliderMinimumValue = value; RaisedPropertyChanged("SliderMinimumValue"); }
        }
        private double _SliderMaximumValue;
        public double SliderMaximumValue
        {
            get { return _SliderMaximumValue; }
            set { _SliderMaximumValue = value; RaisedPropertyChanged("SliderMaximumValue"); }
        }
        private double _SliderStartValue;
        /// <summary>
        /// Stores the value in display form. It is rounded for Intensity and CF, converted as an
        /// angle for incidence angle, and otherwise converted as a length. The filter thread passes
        /// this stored value to FilterPoints.
        /// </summary>
        public double SliderStartValue
        {
            get { return _SliderStartValue; }
            set
            {
                // Math.Round with digits uses round-half-to-even. For example, with
                // DisplayPrecision 2, 12.3456 is stored as 12.35, and 0.125 is stored as 0.12.
                if (FilterComboboxIndexChanged == (int)FilterDataType.Intensity || FilterComboboxIndexChanged == (int)FilterDataType.CF)
                    _SliderStartValue = Math.Round(value, MeasureProSetting.MPSettings.DisplayPrecision);
                else if (FilterComboboxIndexChanged == (int)FilterDataType.IncidenceAngle) ///< Incident Angle
                    _SliderStartValue = UnitsConverter.ConvertAngleToDisplay(value);
                else
                    _SliderStartValue = UnitsConverter.ConvertLengthToDisplay(value);
                RaisedPropertyChanged("SliderStartValue");
                // Signals on every assignment, even when the value is unchanged, so each write
                // leads to a filter pass.
                FilterValueChangedEvent.Set();
            }
        }
        private double _SliderEndValue;
        /// <summary>
        /// Same rules as SliderStartValue: rounded or converted by data type, notified, then the
        /// filter thread is signalled.
        /// </summary>
        public double SliderEndValue
        {
            get { return _SliderEndValue; }
            set
            {
                if (FilterComboboxIndexChanged == (int)FilterDataType.Intensity || FilterComboboxIndexChanged == (int)FilterDataType.CF)
                    _SliderEndValue = Math.Round(value, MeasureProSetting.MPSettings.DisplayPrecision);
                else if (FilterComboboxIndexChanged == (int)FilterDataType.IncidenceAngle) ///< Incident Angle
                    _SliderEndValue = UnitsConverter.ConvertAngleToDisplay(value);
                else
                    _SliderEndValue = UnitsConverter.ConvertLengthToDisplay(value);
                RaisedPropertyChanged("SliderEndValue");
                FilterValueChangedEvent.Set();
            }
        }
        private string _SliderStartValueLabel;
        /// <summary>
        /// Intensity and CF labels are stored as given. Angle and length labels pass through the
        /// UnitsConverter string conversion for the selected unit.
        /// </summary>
        public string SliderStartValueLabel
        {
            get { return _SliderStartValueLabel; }
            set
            {
                if (FilterComboboxIndexChanged == (int)FilterDataType.Intensity || FilterComboboxIndexChanged == (int)FilterDataType.CF)
                    _SliderStartValueLabel = value;
                else if (FilterComboboxIndexChanged == (int)FilterDataType.IncidenceAngle) ///< Incident Angle
                    _SliderStartValueLabel = UnitsConverter.ConvertToSelectedAngleUnitAndToString(value);
                else
                    _SliderStartValueLabel = UnitsConverter.ConvertToSelectedLengthUnitAndToString(value);
                RaisedPropertyChanged("SliderStartValueLabel");
            }
        }
        private string _SliderEndValueLabel;
        public string SliderEndValueLabel
        {
            get { return _SliderEndValueLabel; }
            set
            {
                if (FilterComboboxIndexChanged == (int)FilterDataType.Intensity || FilterComboboxIndexChanged == (int)FilterDataType.CF)
                    _SliderEndValueLabel = value;
                else if (FilterComboboxIndexChanged == (int)FilterDataType.IncidenceAngle) ///< Incident Angle
                    _SliderEndValueLabel = UnitsConverter.ConvertToSelectedAngleUnitAndToString(value);
                else
                    _SliderEndValueLabel = UnitsConverter.ConvertToSelectedLengthUnitAndToString(value);
                RaisedPropertyChanged("SliderEndValueLabel");
            }
        }
        public string PointCloudNameInContent
        {
            get { return _PointCloudNameInContent; }
            set { _PointCloudNameInContent = value; RaisedPropertyChanged("PointCloudNameInContent"); }
        }
        private string _PointCloudNameInContent;
        public string PointCloudPointsCount
        {
            get { return _PointCloudPointsCount; }
            set { _PointCloudPointsCount = value; RaisedPropertyChanged("PointCloudPointsCount"); }
        }
        private string _PointCloudPointsCount;


        public string HeatMapMinValueLabel
        {
            get { return _HeatMapMinValueLabel; }
            set { _HeatMapMinValueLabel = value; RaisedPropertyChanged("HeatMapMinValueLabel"); }
        }
        private string _HeatMapMinValueLabel;
        public string HeatMapMaxValueLabel
        {
            get { return _HeatMapMaxValueLabel; }
            set { _HeatMapMaxValueLabel = value; RaisedPropertyChanged("HeatMapMaxValueLabel"); }
        }
        private string _HeatMapMaxValueLabel;
        /// <summary>
        /// Fills the heat map labels. When filtering is on they are formatted for the current data
        /// type; otherwise, or after an error, both show bare "Min: " and "Max: " placeholders.
        /// </summary>
        private void UpdateMinMaxLabels(double min = 0, double max = 0)
        {
            try
            {
                if (FilterChecked)
                {
                    if (FilterComboboxIndexChanged == (int)FilterDataType.Intensity || FilterComboboxIndexChanged == (int)FilterDataType.CF)
                    {
                        // Fixed-point with DisplayPrecision decimals; for example, precision 2
                        // turns 0.5 into "0.50".
                        HeatMapMinValueLabel = min.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString());
                        HeatMapMaxValueLabel = max.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString());
                    }
                    else if (FilterComboboxIndexChanged == (int)FilterDataType.IncidenceAngle) ///< Incident Angle
                    {
                        HeatMapMinValueLabel = UnitsConverter.ConvertToSelectedAngleUnitAndToString(min);
                        HeatMapMaxValueLabel = UnitsConverter.ConvertToSelectedAngleUnitAndToString(max);
                    }
                    else
                    {
                        HeatMapMinValueLabel = UnitsConverter.ConvertToSelectedLengthUnitAndToString(min);
                        HeatMapMaxValueLabel = UnitsConverter.ConvertToSelectedLengthUnitAndToString(max);
                    }
                }
                else
                {
                    HeatMapMinValueLabel = "Min: ";
                    HeatMapMaxValueLabel = "Max: ";
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                HeatMapMinValueLabel = "Min: ";
                HeatMapMaxValueLabel = "Max: ";
            }
        }
        /// <summary>
        /// Runs on the background thread created in the constructor. UpdateFilter catches its own
        /// exceptions, so a failing pass does not end this loop.
        /// </summary>
        private void FilterHandleThread()
        {
            try
            {
                while (this.keepTheThreadRunning)
                {
                    // The 100 ms timeout lets the loop re-check keepTheThreadRunning even when no
                    // slider value changes.
                    if (FilterValueChangedEvent.WaitOne(100))
                    {
                        // The reset comes before the filter pass. Signals raised during the pass
                        // therefore stay set and start another pass with the latest values.
                        FilterValueChangedEvent.Reset();
                        // Reads the backing fields directly, so it uses whatever values the
                        // setters stored last, possibly written on another thread.
                        UpdateFilter(_SliderEndValue, _SliderStartValue);
                    }
                }
                // Nothing restarts the thread, so once it stops the panel is finished and the
                // static events let go of this instance.
                MainWindowM.UnitsUpdateEvent -= UnitsChangedUpdate;
                MainWindowM.PrecisionUpdateEvent -= PrecisionChangedUpdate;
            }
            catch (Exception ex) 
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// The downsample runs through the UI dispatcher at Normal priority rather than on the
        /// caller's thread.
        /// </summary>
        private void VoxelDownsample()
        {
            try
            {
                System.Windows.Threading.DispatcherPriority dispatcherPriority = System.Windows.Threading.DispatcherPriority.Normal;
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    TreeModel.VoxelDownsample(DisplayName);
                }, true,dispatcherPriority);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Shows the loading animation and inverts normals on a new thread. That thread is not
        /// marked background, so it can keep the process alive until it finishes.
        /// </summary>
        private void InvertNormals()
        {
            try
            {
                LoadingAnimationModel.Instance.ShowAnimation(false, false);
                Thread t = new Thread(() =>
                {
                    // Looks up by InternalName, while the normals display update uses DisplayName.
                    var pc = mainWindow.TreeModel.GetPointCloud(InternalName);
                    if (pc != null)
                    {
                        var alignmentFrame = mainWindow.TreeModel.GetDevicePositionAlignmentFrame(pc.AlignmentFrameName);

                        if (pc.InvertNormals(alignmentFrame))
                        {
                            // The save is started and not awaited, so the display update below can
                            // run before the details are written.
                            Task task = new Task(() => { mainWindow.TreeModel.SavePCDetails(InternalName, false); });
                            task.Start();
                            // The refresh is skipped when normals display is None, because nothing
                            // is drawn to update.
                            if (PointCloudNormalsDisplaySettings != (int)NormalLinesDisplaySettings.None)
                                NormaVizsUpdateFunc();
                        }
                    }
                    // Runs after the lookup whether or not a cloud was found or inversion
                    // succeeded, so the animation started above is always hidden here.
                    LoadingAnimationModel.Instance.HideAnimation();
                });
                t.Start();
            }
            catch (Exception ex)
            {
                // This catch covers only creating and starting the thread, and hides the animation
                // when that fails.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                LoadingAnimationModel.Instance.HideAnimation();
            }
        }
        private int _PointCloudNormalsDisplaySettings;
        /// <summary>
        /// The value is pushed to the point cloud and normals are refreshed before the change
        /// notification, so bound controls see an applied setting.
        /// </summary>
        public int PointCloudNormalsDisplaySettings
        {
            get { return _PointCloudNormalsDisplaySettings; }
            set
            {
                _PointCloudNormalsDisplaySettings = value;
                NormaVizsUpdateFunc();
                RaisedPropertyChanged("PointCloudNormalsDisplaySettings");
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Debug("PointCloudNormalsDisplaySettings: " + value.ToString());
            }
        }

        public Visibility NormalLinesLengthVisibility
        {
            get { return _NormalLinesLengthVisibility; }
            set { _NormalLinesLengthVisibility = value; RaisedPropertyChanged("NormalLinesLengthVisibility"); }
        }
        private Visibility _NormalLinesLengthVisibility;

        /// <summary>
        /// Starts from the visualize settings' normal line length when the view model is created.
        /// </summary>
        private float _NormalLinesLength = MeasureProSetting.MPSettings.VisualizeSettings.NormalLinesVizLength;
        public float NormalLinesLength
        {
            get { return _NormalLinesLength; }
            // Only stores, notifies and logs; the length is not pushed to the point cloud here.
            set
            {
                _NormalLinesLength = value;
                RaisedPropertyChanged("NormalLinesLength");
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Debug("NormalLinesLength: " + value.ToString());
            }
        }


        public Visibility NormalsSettingsVisibility
        {
            get { return _NormalsSettingsVisibility; }
            set { _NormalsSettingsVisibility = value; RaisedPropertyChanged("NormalsSettingsVisibility"); }
        }
        private Visibility _NormalsSettingsVisibility;

        public string DevicePositionNameTextBox
        {
            get { return _DevicePositionNameTextBox; }
            set { _DevicePositionNameTextBox = value; RaisedPropertyChanged("DevicePositionNameTextBox"); }
        }
        private string _DevicePositionNameTextBox;

        /// <summary>
        /// Collapsed in the constructor and made visible only by ShowPCDetails for a mirrored cloud
        /// with a plane.
        /// </summary>
        public Visibility MirroredGroupBoxVisibility
        {
            get { return _MirroredGroupBoxVisibility; }
            set { _MirroredGroupBoxVisibility = value; RaisedPropertyChanged("MirroredGroupBoxVisibility"); }
        }
        private Visibility _MirroredGroupBoxVisibility;

        public bool MirroredChecked
        {
            get { return _MirroredChecked; }
            set { _MirroredChecked = value; RaisedPropertyChanged("MirroredChecked"); }
        }
        private bool _MirroredChecked;

        public string MirroredPlaneName
        {
            get { return _MirroredPlaneName; }
            set { _MirroredPlaneName = value; RaisedPropertyChanged("MirroredPlaneName"); }
        }
        private string _MirroredPlaneName;
        #endregion
    }
}
