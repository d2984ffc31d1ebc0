/*
 * Edits the report scatter-plot options through properties on the window itself. The window is its
 * own DataContext and raises PropertyChanged on each set, so bound controls refresh. The
 * constructor loads ReportSettingsViewModel.ReportGraphSettings into those properties via
 * SetSettings and selects the requested tab, and Restore Defaults loads a freshly constructed
 * ReportGraphSettings the same way. Save rebuilds a ScatterPlotSettings from the properties,
 * stores it in the view model and saves, while Cancel closes without writing. Enum values are held
 * as ints in between, and the legend location is kept as an index into alignmentOrder.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using ScottPlot;
using API.Globals;
using MeasurePro.Dialogues;
using MeasurePro.ViewModels;
using MeasurePro.Utilities.ErrorHandle;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for ReportGraphSettings.xaml
    /// </summary>
    public partial class ReportGraphSettingsDialog : Window, INotifyPropertyChanged
    {
        private ReportStatisticsViewModel ReportStatisticsViewModel { get; set; }

        /// <summary>
        /// The order to display the alignments in.
        /// </summary>
        private readonly Alignment[] alignmentOrder = { Alignment.UpperLeft, Alignment.UpperRight, Alignment.LowerLeft, Alignment.LowerRight };

        public ReportGraphSettingsDialog(ReportStatisticsViewModel viewModel, int activeTab = 0)
        {
            try
            {
                InitializeComponent();
                ReportStatisticsViewModel = viewModel;
                // Bindings resolve against this window's own properties, such as IncludeLines and
                // ScatterPlotLegendLocation.
                this.DataContext = this;
                SetSettings(ViewModels.ReportSettingsViewModel.ReportGraphSettings);
                // activeTab defaults to 0, which selects the first tab.
                GraphSettingsTabs.SelectedIndex = activeTab;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Update settings based on user inputs.
        /// </summary>
        /// <param name="settings">The new settings.</param>
        private void SetSettings(ReportGraphSettings settings)
        {
            try
            {
                // The enum values are cast to int for the properties and cast back to
                // ScatterXAxisType in Save_Click.
                FeatureXAxisType = (int)settings.ScatterSettings.FeatureXAxisType;
                OtherXAxisType = (int)settings.ScatterSettings.OtherXAxisType;
                // IncludeLines is assigned before IncludeDots, and each setter refuses false while
                // the other is false. A false Lines value therefore only sticks if Dots is already
                // true at this moment.
                IncludeLines = settings.ScatterSettings.IncludeLines;
                IncludeDots = settings.ScatterSettings.IncludeDots;
                IncludeItemLabels = settings.ScatterSettings.IncludeItemLabels;
                ScatterPlotLimitLines = settings.ScatterSettings.PlotLimitLines;
                ScatterPlotLimitLinesDev = settings.ScatterSettings.PlotLimitLinesDev;
                ScatterCombineDeviationPlots = settings.ScatterSettings.CombineDeviationPlots;
                // Array.IndexOf gives the alignment's position in alignmentOrder; for example,
                // UpperRight gives 1.
                ScatterPlotLegendLocation = Array.IndexOf(alignmentOrder, settings.ScatterSettings.PlotLegendLocation);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Save settings and close the window.
        /// </summary>
        private void Save_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A true DialogResult lets a ShowDialog caller tell a save from a cancel.
                this.DialogResult = true;
                // All nine values are read from the bound properties at the moment of the click,
                // with the ints converted back to ScatterXAxisType and to an Alignment through
                // alignmentOrder.
                ViewModels.ReportSettingsViewModel.ReportGraphSettings = new ReportGraphSettings(new ScatterPlotSettings(
                    (ScatterXAxisType)FeatureXAxisType,
                    (ScatterXAxisType)OtherXAxisType,
                    IncludeLines,
                    IncludeDots,
                    IncludeItemLabels,
                    ScatterPlotLimitLines,
                    ScatterPlotLimitLinesDev,
                    ScatterCombineDeviationPlots,
                    alignmentOrder[ScatterPlotLegendLocation]
                    ));
                // The assignment comes first so that SaveReportSettings persists the new graph
                // settings.
                ViewModels.ReportSettingsViewModel.SaveReportSettings();
                this.Close();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Sets options to default.
        /// </summary>
        private void RestoreDefaults_Click(object sender, RoutedEventArgs e)
        {
            // Only the dialog's properties change here, and nothing reaches the view model until
            // Save is clicked. Errors are caught by the try block inside SetSettings.
            SetSettings(new ReportGraphSettings());
        }

        /// <summary>
        /// Close the window without applying new settings.
        /// </summary>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The view model is left untouched, and a ShowDialog caller sees false.
                this.DialogResult = false;
                this.Close();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        #region "INotifyPropertyChanged"
        /// <summary>
        /// Keeps the event's backing field out of serialization, so subscribers are not serialized
        /// with the object.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no handler is attached; otherwise it notifies with the given name,
        /// which must match the property's name for a binding to refresh.
        /// </summary>
        protected void RaisedPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        private int _FeatureXAxisType;
        public int FeatureXAxisType
        {
            get { return _FeatureXAxisType; }
            set
            {
                _FeatureXAxisType = value;
                RaisedPropertyChanged("FeatureXAxisType");
            }
        }

        private int _OtherXAxisType;
        public int OtherXAxisType
        {
            get { return _OtherXAxisType; }
            set
            {
                _OtherXAxisType = value;
                RaisedPropertyChanged("OtherXAxisType");
            }
        }

        private bool _IncludeLines;
        public bool IncludeLines
        {
            get { return _IncludeLines; }
            set
            {
                // Ensure at least one of Lines or Dots is checked.
                if (value || IncludeDots)
                {
                    _IncludeLines = value;
                }
                // Raised even when the value was refused, so a bound control re-reads the
                // unchanged field. For example, with Lines true and Dots false, unchecking Lines
                // leaves it true and the checkbox is set back to checked.
                RaisedPropertyChanged("IncludeLines");
            }
        }

        private bool _IncludeDots;
        public bool IncludeDots
        {
            get { return _IncludeDots; }
            set
            {
                // Ensure at least one of Lines or Dots is checked.
                if (value || IncludeLines)
                {
                    _IncludeDots = value;
                }
                // As with IncludeLines: when Lines is false, clearing Dots is refused and this
                // notification restores the checked state.
                RaisedPropertyChanged("IncludeDots");
            }
        }

        private bool _IncludeItemLabels;
        public bool IncludeItemLabels
        {
            get { return _IncludeItemLabels; }
            set
            {
                _IncludeItemLabels = value;
                RaisedPropertyChanged("IncludeItemLabels");
            }
        }

        private bool _ScatterPlotLimitLines;
        public bool ScatterPlotLimitLines
        {
            get { return _ScatterPlotLimitLines; }
            set
            {
                _ScatterPlotLimitLines = value;
                RaisedPropertyChanged("ScatterPlotLimitLines");
            }
        }
        private bool _ScatterPlotLimitLinesDev;
        public bool ScatterPlotLimitLinesDev
        {
            get { return _ScatterPlotLimitLinesDev; }
            set
            {
                _ScatterPlotLimitLinesDev = value;
                RaisedPropertyChanged("ScatterPlotLimitLinesDev");
            }
        }

        private bool _ScatterCombineDeviationPlots;
        public bool ScatterCombineDeviationPlots
        {
            get { return _ScatterCombineDeviationPlots; }
            set
            {
                _ScatterCombineDeviationPlots = value;
                RaisedPropertyChanged("ScatterCombineDeviationPlots");
            }
        }

        private int _ScatterPlotLegendLocation;
        /// <summary>
        /// Holds an index into alignmentOrder, where 0 is UpperLeft and 3 is LowerRight.
        /// </summary>
        public int ScatterPlotLegendLocation
        {
            get { return _ScatterPlotLegendLocation; }
            set
            {
                _ScatterPlotLegendLocation = value;
                RaisedPropertyChanged("ScatterPlotLegendLocation");
            }
        }
    }
}
