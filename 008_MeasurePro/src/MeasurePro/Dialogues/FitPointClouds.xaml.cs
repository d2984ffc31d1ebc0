/*
 * Runs a best-fit alignment between a nominal and a measured set of points inside a WPF dialog
 * and, on Apply, hands the resulting transform to the tree model as a new frame. The user chooses
 * point-group or point-cloud mode, picks the two sources from combo boxes filled from
 * main_window_.TreeModel, and sets the degree-of-freedom and scale options through bound
 * properties that keep doF current. FitButton_Click reads the points, gives each a unit weight,
 * calls BestFitPointsSet and shows a summary. In point-group mode it also fills a residual table,
 * and that table's Use checkboxes and double-click weight edits feed FitAgainWithSelectedPoints on
 * a later Fit. TransformationMatrix, FitStatistics and FitSuccess carry the latest fit to
 * ApplyButton_Click, which closes the window.
 */
using log4net.Repository.Hierarchy;
using MeasurePro.ResourceConverters;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MeasurePro.Dialogues
{
    public partial class FitPointClouds : Window, System.ComponentModel.INotifyPropertyChanged
    {
        #region  ===================== Global Variables =====================

        /// <summary>
        /// Source of all point data and fitting calls, through its TreeModel. It is assigned in the
        /// constructor before any list is filled.
        /// </summary>
        MeasurePro.Models.MainWindowM main_window_;

        #region For Lists containing Points in target, Actual, and Residual Errors
        List<API.Globals.Point3D> _nominalPoints; //Target points
        List<API.Globals.Point3D> _measuredPoints; //Actual Points
        List<API.Globals.Vector3D> _residualErrors; //Difference between target and actual points
        /// <summary>
        /// One weight triple per point, in the same order as the points and the table rows. A fresh
        /// Fit resets every entry to (1, 1, 1), a row double-click replaces one entry, and a refit
        /// works on a copy.
        /// </summary>
        private List<API.Globals.Point3D> weights;

        /// <summary>
        /// Statistics of the last successful fit, later handed to the new frame by Apply. The fit
        /// methods build a local of the same name and copy it here only when the fit reports
        /// success.
        /// </summary>
        private API.Globals.ResidualStatistics FitStatistics;

        /// <summary>
        /// Rows of the residual table, built only in point-group mode. The refit walks it to see
        /// which rows have Use cleared.
        /// </summary>
        private ObservableCollection<TableResidualStatistics> ResidualStatisticsList;

        /// <summary>
        /// Degree-of-freedom flags passed to every fit. They are set to All by the All checkbox, or
        /// OR-ed together from the six axis checkboxes in InterpretDOFSelectionCheckbox.
        /// </summary>
        MeasurePro.Wrappers.DoF doF;
        #endregion

        #region Getser Setters

        private ObservableCollection<string> _NominalPointClouds = new ObservableCollection<string>(); //For Binding Combo Boxes with list of available point clouds for Nominals.
        public ObservableCollection<string> NominalPointClouds
        {
            get { return _NominalPointClouds; }
            set
            {
                _NominalPointClouds = value;
                this.RaisedPropertyChanged("NominalPointClouds");
            }
        }

        private ObservableCollection<string> _MeasuredPointClouds = new ObservableCollection<string>(); //For Binding Combo Boxes with list of available point clouds for actual values
        public ObservableCollection<string> MeasuredPointClouds
        {
            get { return _MeasuredPointClouds; }
            set
            {
                _MeasuredPointClouds = value;
                this.RaisedPropertyChanged("MeasuredPointClouds");
            }
        }

        /// <summary>
        /// Utilizes point clouds for Analysis
        /// </summary>
        private bool _PointCloudSelected;
        /// <summary>
        /// Only relabels the combo boxes and hides the error table; it does not refill the lists.
        /// The refill happens in the PointsSelected setter, and InitializeUIElements reads
        /// _PointCloudSelected, so this field must already hold the new mode when that refill runs.
        /// </summary>
        public bool PointCloudSelected
        {
            get { return _PointCloudSelected; }
            set
            {
                _PointCloudSelected = value;
                this.RaisedPropertyChanged("PointCloudSelected");

                if (value == true)
                {
                    this.ReferencePointCloudLabel.Content = "Nominal Point Cloud";
                    this.MeasuredCloudLabel.Content = "Measured Point Cloud";
                    this.ErrorTableVisibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Utilizes PointGroups for Analysis
        /// </summary>
        private bool _PointsSelected;
        public bool PointsSelected
        {
            get { return _PointsSelected; }
            set
            {
                _PointsSelected = value;
                this.RaisedPropertyChanged("PointsSelected");

                if (value == true)
                {
                    this.ReferencePointCloudLabel.Content = "Nominal Points Group";
                    this.MeasuredCloudLabel.Content = "Measured Points Group";
                    this.ErrorTableVisibility = Visibility.Visible;
                }
                // Runs on every set, true or false, so switching modes refills both combo boxes
                // and resets the fit options. The constructor relies on this to populate the
                // dialog.
                InitializeUIElements();
            }
        }

        private bool _AllCheckboxChecked;
        /// <summary>
        /// Checking All disables the six axis checkboxes through DOFEnabled and sets doF to All.
        /// Clearing it only re-enables them and leaves doF as it was until an axis checkbox
        /// changes.
        /// </summary>
        public bool AllCheckboxChecked
        {
            get { return _AllCheckboxChecked; }
            set
            {
                _AllCheckboxChecked = value;
                DOFEnabled = !value;
                if (value)
                {
                    this.doF = Wrappers.DoF.All;
                }
                this.RaisedPropertyChanged("AllCheckboxChecked");
            }
        }

        private bool _XCheckboxChecked;
        public bool XCheckboxChecked
        {
            get { return _XCheckboxChecked; }
            set
            {
                _XCheckboxChecked = value;
                // Each axis setter stores its value first and then recomputes, because
                // InterpretDOFSelectionCheckbox reads all six fields and the new value must count
                // in the result.
                InterpretDOFSelectionCheckbox();
                this.RaisedPropertyChanged("XCheckboxChecked");
            }
        }

        private bool _YCheckboxChecked;
        public bool YCheckboxChecked
        {
            get { return _YCheckboxChecked; }
            set
            {
                _YCheckboxChecked = value;
                InterpretDOFSelectionCheckbox();
                this.RaisedPropertyChanged("YCheckboxChecked");
            }
        }

        private bool _ZCheckboxChecked;
        public bool ZCheckboxChecked
        {
            get { return _ZCheckboxChecked; }
            set
            {
                _ZCheckboxChecked = value;
                InterpretDOFSelectionCheckbox();
                this.RaisedPropertyChanged("ZCheckboxChecked");
            }
        }

        private bool _RXCheckboxChecked;
        public bool RXCheckboxChecked
        {
            get { return _RXCheckboxChecked; }
            set
            {
                _RXCheckboxChecked = value;
                InterpretDOFSelectionCheckbox();
                this.RaisedPropertyChanged("RXCheckboxChecked");
            }
        }

        private bool _RYCheckboxChecked;
        public bool RYCheckboxChecked
        {
            get { return _RYCheckboxChecked; }
            set
            {
                _RYCheckboxChecked = value;
                InterpretDOFSelectionCheckbox();
                this.RaisedPropertyChanged("RYCheckboxChecked");
            }
        }

        private bool _RZCheckboxChecked;
        public bool RZCheckboxChecked
        {
            get { return _RZCheckboxChecked; }
            set
            {
                _RZCheckboxChecked = value;
                InterpretDOFSelectionCheckbox();
                this.RaisedPropertyChanged("RZCheckboxChecked");
            }
        }

        /// <summary>
        /// A 4x4 identity written as 16 values. Each fresh fit resets it to identity before the
        /// call and reads the fitted transform back from the same array.
        /// </summary>
        private double[] TransformationMatrix = new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };

        /// <summary>
        /// Scale passed by reference to the fit. It is seeded from ScaleTextBox before each fit and
        /// shown in the summary afterwards.
        /// </summary>
        double scale = 1;

        /// <summary>
        /// Gate for Apply: cleared at the start of each fresh fit and set only after a fit reports
        /// success.
        /// </summary>
        private bool FitSuccess { get; set; }

        /// <summary>
        /// Once set, the Fit button takes the refit path in point-group mode while the fitted
        /// groups stay selected.
        /// </summary>
        private bool FitPointsSuccess { get; set; }

        /// <summary>
        /// Groups used by the last point-group fit. Fit takes the refit path only while both combo
        /// boxes still show these names.
        /// </summary>
        private string fittedNominalGroupName;
        private string fittedMeasuredGroupName;

        Visibility _ResultVisibility;
        public Visibility ResultVisibility
        {
            get { return _ResultVisibility; }
            set
            {
                _ResultVisibility = value;
                this.RaisedPropertyChanged("ResultVisibility");
            }
        }

        Visibility _ErrorTableVisibility;
        public Visibility ErrorTableVisibility
        {
            get { return _ErrorTableVisibility; }
            set
            {
                _ErrorTableVisibility = value;
                this.RaisedPropertyChanged("ErrorTableVisibility");
            }
        }

        /// <summary>
        /// Bound enable state of the axis checkboxes, always the inverse of the last value given to
        /// AllCheckboxChecked.
        /// </summary>
        bool _DOFEnabled;
        public bool DOFEnabled
        {
            get { return _DOFEnabled; }
            set
            {
                _DOFEnabled = value;
                this.RaisedPropertyChanged("DOFEnabled");
            }
        }

        double _ScaleTextBox;
        /// <summary>
        /// Initial scale for the fit, reset to 1 whenever the UI elements are reinitialized.
        /// </summary>
        public double ScaleTextBox
        {
            get
            {
                return _ScaleTextBox;
            }
            set
            {
                _ScaleTextBox = value;
                this.RaisedPropertyChanged("ScaleTextBox");
            }
        }


        bool _DisplayNominalDataColumnsChecked;
        bool _DisplayMeasuredDataColumnsChecked;
        bool _DisplayWeightsDataColumnsChecked;


        /// <summary>
        /// Each Display...Checked setter maps its flag to Visible or Collapsed on the matching
        /// visibility property, which raises its own change notification. InitializeUIElements
        /// starts with only the nominal columns shown.
        /// </summary>
        public bool DisplayNominalDataColumnsChecked
        {
            get { return _DisplayNominalDataColumnsChecked; }
            set
            {
                _DisplayNominalDataColumnsChecked = value;
                if (_DisplayNominalDataColumnsChecked)
                {
                    this.NominalDataVisibility = Visibility.Visible;
                }
                else
                {
                    this.NominalDataVisibility = Visibility.Collapsed;
                }
                this.RaisedPropertyChanged("DisplayNominalDataColumnsChecked");
            }
        }


        public bool DisplayMeasuredDataColumnsChecked
        {
            get { return _DisplayMeasuredDataColumnsChecked; }
            set
            {
                _DisplayMeasuredDataColumnsChecked = value;
                if (_DisplayMeasuredDataColumnsChecked)
                {
                    this.MeasuredDataVisibility = Visibility.Visible;
                }
                else
                {
                    this.MeasuredDataVisibility = Visibility.Collapsed;
                }
                this.RaisedPropertyChanged("DisplayMeasuredDataColumnsChecked");
            }
        }

        public bool DisplayWeightsDataColumnsChecked
        {
            get { return _DisplayWeightsDataColumnsChecked; }
            set
            {
                _DisplayWeightsDataColumnsChecked = value;
                if (_DisplayWeightsDataColumnsChecked)
                {
                    this.WeightsDataVisibility = Visibility.Visible;
                }
                else
                {
                    this.WeightsDataVisibility = Visibility.Collapsed;
                }
                this.RaisedPropertyChanged("DisplayWeightsDataColumnsChecked");
            }
        }

        Visibility _NominalDataVisibility;
        public Visibility NominalDataVisibility
        {
            get { return _NominalDataVisibility; }
            set
            {
                _NominalDataVisibility = value;
                this.RaisedPropertyChanged("NominalDataVisibility");
            }
        }

        Visibility _MeasuredDataVisibility;
        public Visibility MeasuredDataVisibility
        {
            get { return _MeasuredDataVisibility; }
            set
            {
                _MeasuredDataVisibility = value;
                this.RaisedPropertyChanged("MeasuredDataVisibility");
            }
        }

        Visibility _WeightsDataVisibility;
        public Visibility WeightsDataVisibility
        {
            get { return _WeightsDataVisibility; }
            set
            {
                _WeightsDataVisibility = value;
                this.RaisedPropertyChanged("WeightsDataVisibility");
            }
        }


        bool _ScaleCalculationChecked;

        /// <summary>
        /// Its negation is passed to BestFitPointsSet alongside the scale, in both fit paths.
        /// </summary>
        public bool ScaleCalculationChecked
        {
            get { return _ScaleCalculationChecked; }
            set
            {
                _ScaleCalculationChecked = value;
                this.RaisedPropertyChanged("ScaleCalculationChecked");
            }
        }

        #endregion Getter Setters


        #endregion

        #region ===================== Local Members ===========================

        #region Implements INotifyPropertyChanged
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Copies the event to a local before the null check, so a handler removed between the
        /// check and the call cannot leave a null to invoke.
        /// </summary>
        protected void RaisedPropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #endregion ============================== Local Members ===========================

        #region --------------- Constructors -----------------

        /// <summary>
        /// Order matters here. InitializeComponent must create the labels and combo boxes, and
        /// main_window_ must be set, before PointsSelected is assigned, because that setter runs
        /// InitializeUIElements, which uses both. Any exception is only logged, so construction
        /// still completes.
        /// </summary>
        public FitPointClouds(MeasurePro.Models.MainWindowM main_window)
        {
            try
            {
                InitializeComponent();
                main_window_ = main_window;

                // Lets the XAML bind to the window's own properties, such as the combo box lists
                // and the checkbox flags.
                this.DataContext = this;
                this.PointsSelected = true;
                FitSuccess = false;

                this.ResultVisibility = Visibility.Collapsed;

                weights = new List<API.Globals.Point3D>();
            }
            catch (Exception e)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        #endregion

        #region --------------- Methods -----------------

        /// <summary>
        /// Refills both source lists for the current mode and selects the first entry of each when
        /// there is one. It then resets the fit options: all degrees of freedom, scale 1, and only
        /// the nominal columns shown. Lists are cleared and refilled in place, so the bound
        /// ObservableCollections notify the combo boxes without being replaced.
        /// </summary>
        private void InitializeUIElements()
        {
            try
            {
                NominalPointClouds.Clear();
                MeasuredPointClouds.Clear();

                // Point-cloud mode lists cloud names. Otherwise it lists groups of type
                // PointGroup, each list filtered by nominal or measured type.
                if (this._PointCloudSelected)
                {
                    foreach (var pointCloud in main_window_.TreeModel.GetAllPCName(API.Globals.FeatureNominalType.Nominal))
                    {
                        NominalPointClouds.Add(pointCloud);
                    }
                    foreach (var pointCloud in main_window_.TreeModel.GetAllPCName(API.Globals.FeatureNominalType.Measured))
                    {
                        MeasuredPointClouds.Add(pointCloud);
                    }
                } 
                else 
                {
                    foreach (var pointCluster in main_window_.TreeModel.TreeViewModel.GetGroupNamesBasedOnGroupType(API.Globals.TreeGroupType.PointGroup, API.Globals.FeatureNominalType.Nominal))
                    {
                        NominalPointClouds.Add(pointCluster);
                    }
                    foreach (var pointCluster in main_window_.TreeModel.TreeViewModel.GetGroupNamesBasedOnGroupType(API.Globals.TreeGroupType.PointGroup, API.Globals.FeatureNominalType.Measured))
                    {
                        MeasuredPointClouds.Add(pointCluster);
                    }
                }
                

                // With an empty list the combo box keeps no selection, so a later Fit reads a null
                // name.
                if (NominalPointClouds.Count > 0)
                {
                    NominalPointCloudComboBox.SelectedIndex = 0;
                }
                if (MeasuredPointClouds.Count > 0)
                {
                    MeasuredComboBox.SelectedIndex = 0;
                }

                // Setting All here also sets doF to All and disables the axis checkboxes.
                AllCheckboxChecked = true;
                this.ScaleTextBox = 1;
                DisplayNominalDataColumnsChecked = true;
                DisplayMeasuredDataColumnsChecked = false;
                DisplayWeightsDataColumnsChecked = false;
            }
            catch (Exception e)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Does a fresh fit unless the refit condition below holds. It resets the matrix and
        /// FitSuccess, reads both sources for the current mode, gives every point a weight of (1,
        /// 1, 1) and runs BestFitPointsSet. A matrix containing NaN or infinity is rejected with a
        /// message. Only when the fit reports success are the statistics kept, the summary shown
        /// and Apply enabled.
        /// </summary>
        private void FitButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // After a successful point-group fit, Fit refits from the current table while the
                // same groups stay selected, using the Use checkboxes and any edited weights.
                // Point-cloud mode always does a fresh fit.
                if (FitPointsSuccess && this._PointCloudSelected == false
                    && (string)NominalPointCloudComboBox.SelectedValue == fittedNominalGroupName
                    && (string)MeasuredComboBox.SelectedValue == fittedMeasuredGroupName)
                {
                    // Returning here skips the fresh-fit setup below, so the matrix and FitSuccess
                    // keep their previous values unless the refit succeeds.
                    FitAgainWithSelectedPoints();
                    return;
                }

                String nominalPointCloudName = (string)NominalPointCloudComboBox.SelectedValue;
                String measuredPointCloudName = (string)MeasuredComboBox.SelectedValue;

                this._nominalPoints = new List<API.Globals.Point3D>();
                this._measuredPoints = new List<API.Globals.Point3D>();
                weights = new List<API.Globals.Point3D>();

                // Seeds the scale from the text box; the fit may change it through the ref
                // argument.
                scale = ScaleTextBox;

                // A local with the field's name. The fit fills this instance, and the field is
                // replaced only on success further down.
                API.Globals.ResidualStatistics FitStatistics = new API.Globals.ResidualStatistics();
                TransformationMatrix = new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
                // Apply stays refused unless this fit succeeds.
                FitSuccess = false;
                MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode err = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;

                if (_PointCloudSelected)
                {
                    //Code for using Point Clouds

                    main_window_.TreeModel.GetPointsInPointCloudsForBundle(nominalPointCloudName, measuredPointCloudName, out _nominalPoints, out _measuredPoints);
                    // One unit weight per nominal point, so the weight list and the point lists
                    // have matching lengths.
                    weights.Clear();
                    for (int i = 0; i < _nominalPoints.Count; i++)
                    {
                        weights.Add(new API.Globals.Point3D(1, 1, 1));
                    }
                    err = main_window_.TreeModel.BestFitPointsSet(_nominalPoints, _measuredPoints, FitStatistics, TransformationMatrix, weights, !ScaleCalculationChecked ,ref scale, doF);

                    // The matrix is checked before err. A non-finite result gives the
                    // alignment-failed message and leaves FitSuccess false, whatever code was
                    // returned.
                    if (MeasureProUtilities.IsNanOrInfinity(TransformationMatrix))
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpAlignmentFailedPleaseCheckWhetherTheNominalAndMeasuredFeaturesAreCorrect, Properties.Resources.PopUpMeasureProAlignmentHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                        Utilities.ErrorHandle.LogError.logger.Error("transformation_matrix contains NAN or Inf" + TransformationMatrix);
                        return;
                    }
                }
                else
                {
                    //Code for using Point Groups

                    weights.Clear();
                    Dictionary<string, API.Globals.Point3D> nominalPointsDictionary, actualPointsDictionary;
                    // The groups come back as name-keyed dictionaries, so the table can show each
                    // point's name.
                    main_window_.TreeModel.GetPointsForBundle(nominalPointCloudName, measuredPointCloudName, out nominalPointsDictionary, out actualPointsDictionary);

                    for (int i = 0; i < nominalPointsDictionary.Count; i++)
                    {
                        weights.Add(new API.Globals.Point3D(1, 1, 1));
                    }

                    // The dictionary overload is used here, with one weight per nominal entry.
                    err = main_window_.TreeModel.BestFitPointsSet(nominalPointsDictionary, actualPointsDictionary, FitStatistics, TransformationMatrix, weights, !ScaleCalculationChecked, ref scale, doF);

                    if (MeasureProUtilities.IsNanOrInfinity(TransformationMatrix))
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpAlignmentFailedPleaseCheckWhetherTheNominalAndMeasuredFeaturesAreCorrect, Properties.Resources.PopUpMeasureProAlignmentHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                        Utilities.ErrorHandle.LogError.logger.Error("transformation_matrix contains NAN or Inf" + TransformationMatrix);
                        return;
                    }

                    // The table is built before err is checked, so the table and the refit flag
                    // below are set whenever the matrix is finite.
                    ResidualStatisticsList = GetResidualStatistics(nominalPointsDictionary, actualPointsDictionary, weights, FitStatistics._residuals);

                    ResidualErrorDataGrid.ItemsSource = ResidualStatisticsList;

                    // From here on, Fit with the same two groups selected goes to
                    // FitAgainWithSelectedPoints.
                    FitPointsSuccess = true;
                    fittedNominalGroupName = nominalPointCloudName;
                    fittedMeasuredGroupName = measuredPointCloudName;
                }

                // Both modes meet here; point-cloud mode leaves the residual table as it was.
                if (err == Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    this.FitStatistics = FitStatistics;
                    // _residualErrors is the list that SummarizeFitInfo in this class reads.
                    _residualErrors = FitStatistics._residuals;

                    // The scale the fit returned is appended to the utility's summary. With the
                    // scale left at 1, the text ends in "Scale:" followed by a line holding 1.
                    string FitText = MeasureProUtilities.SummarizeFitInfo(TransformationMatrix, _residualErrors);
                    StringBuilder stringBuilder = new StringBuilder();
                    stringBuilder.Append("Scale:\n");
                    stringBuilder.Append(scale.ToString());

                    FitText += stringBuilder.ToString();

                    FitInformationListBox.Text = FitText;

                    FitSuccess = true;

                    this.ResultVisibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Refits the last point-group pair with only the rows whose Use box is ticked, using the
        /// current weights. It reloads both groups as lists, drops unticked rows from the points
        /// and from a copy of the weights, and fits into a local matrix. That matrix replaces
        /// TransformationMatrix only when the result is successful and finite, so a failed refit
        /// keeps the previous fit for Apply.
        /// </summary>
        private void FitAgainWithSelectedPoints()
        {
            try
            {
                // Names are read again from the combo boxes. FitButton_Click calls this only while
                // they equal the fitted group names.
                String nominalPointCloudName = (string)NominalPointCloudComboBox.SelectedValue;
                String measuredPointCloudName = (string)MeasuredComboBox.SelectedValue;

                API.Globals.ResidualStatistics FitStatistics = new API.Globals.ResidualStatistics();
                double[] transformation_matrix = new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };

                this._nominalPoints = new List<API.Globals.Point3D>();
                this._measuredPoints = new List<API.Globals.Point3D>();

                // The same group reader as the fresh fit, here with list outputs. The index loop
                // below assumes they follow the table's row order.
                main_window_.TreeModel.GetPointsForBundle(nominalPointCloudName, measuredPointCloudName, out _nominalPoints, out _measuredPoints);

                // A copy, so removing rows here leaves weights aligned with the full table for
                // later edits and refits.
                List<API.Globals.Point3D> weightsTemporary = (weights).ToList();
                int index = 0;

                scale = ScaleTextBox;

                // Rows, points and weights share one order, and index is the position in the
                // shrinking lists. An unticked row removes at index without advancing it; a ticked
                // row advances it. With rows [on, off, on]: index goes to 1, removal at 1 drops
                // the off row, index goes to 2, and the first and third points are left.
                foreach (var item in ResidualStatisticsList) //Select only the rows that were used for calculation
                {
                    if (item.IsUsedForCalculation == false)
                    {
                        _nominalPoints.RemoveAt(index);
                        _measuredPoints.RemoveAt(index);
                        weightsTemporary.RemoveAt(index);
                    }
                    else
                    {
                        index++;
                    }
                }

                // The list overload is used here, with the filtered weights.
                var err = main_window_.TreeModel.BestFitPointsSet(_nominalPoints, _measuredPoints, FitStatistics, transformation_matrix, weightsTemporary, !ScaleCalculationChecked, ref scale, doF);

                if (err == Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    // Unlike the fresh fit, err is checked first and the finite check follows.
                    if (MeasureProUtilities.IsNanOrInfinity(transformation_matrix))
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpAlignmentFailedPleaseCheckWhetherTheNominalAndMeasuredFeaturesAreCorrect, Properties.Resources.PopUpMeasureProAlignmentHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                        Utilities.ErrorHandle.LogError.logger.Error("transformation_matrix contains NAN or Inf" + transformation_matrix);
                        return;
                    }


                    // The fields take this refit's matrix and statistics, replacing those of the first fit.
                    TransformationMatrix = transformation_matrix;
                    this.FitStatistics = FitStatistics;
                    _residualErrors = FitStatistics._residuals;

                    string FitText = MeasureProUtilities.SummarizeFitInfo(transformation_matrix, _residualErrors);
                    StringBuilder stringBuilder = new StringBuilder();
                    stringBuilder.Append("Scale:\n");
                    stringBuilder.Append(scale.ToString());

                    FitText += stringBuilder.ToString();

                    FitInformationListBox.Text = FitText;

                    FitSuccess = true;

                    ResultVisibility = Visibility.Visible;
                }
            }
            catch (Exception e)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Builds a text summary from the _residualErrors field. It lists the count, then the
        /// per-axis max, RMS and standard deviation converted to the selected length unit at the
        /// residual display precision, then rotation, translation and scale factor. On an exception
        /// the text built so far is returned.
        /// </summary>
        private string SummarizeFitInfo(API.Globals.Matrix3d rotation, API.Globals.Vector3D translation, double scaleFactor)
        {
            StringBuilder stringBuilder = new StringBuilder();
            try
            {
                API.Globals.ResidualStatistics residual_statistics = new API.Globals.ResidualStatistics(_residualErrors);

                string line_break = Environment.NewLine;
                // Reads _residualErrors directly, so it must hold the residuals of a fit before
                // this runs.
                stringBuilder.Append(String.Format("Count: {0}", this._residualErrors.Count) + line_break + line_break);
                stringBuilder.Append("Max Error: " + UnitsConverter.ConvertToSelectedLengthUnitAndToString(residual_statistics.MaxDeviation.x, API.Globals.Constants.ResidualErrorValueDisplayPrecision)
                    + ", " + UnitsConverter.ConvertToSelectedLengthUnitAndToString(residual_statistics.MaxDeviation.y, API.Globals.Constants.ResidualErrorValueDisplayPrecision)
                    + ", " + UnitsConverter.ConvertToSelectedLengthUnitAndToString(residual_statistics.MaxDeviation.z, API.Globals.Constants.ResidualErrorValueDisplayPrecision) + line_break);
                stringBuilder.Append("RMS Error: " + UnitsConverter.ConvertToSelectedLengthUnitAndToString(residual_statistics.RMSError.x, API.Globals.Constants.ResidualErrorValueDisplayPrecision)
                    + ", " + UnitsConverter.ConvertToSelectedLengthUnitAndToString(residual_statistics.RMSError.y, API.Globals.Constants.ResidualErrorValueDisplayPrecision)
                    + ", " + UnitsConverter.ConvertToSelectedLengthUnitAndToString(residual_statistics.RMSError.z, API.Globals.Constants.ResidualErrorValueDisplayPrecision) + line_break);
                stringBuilder.Append("StdDev Error: " + UnitsConverter.ConvertToSelectedLengthUnitAndToString(residual_statistics.StdDeviation.x, API.Globals.Constants.ResidualErrorValueDisplayPrecision)
                    + ", " + UnitsConverter.ConvertToSelectedLengthUnitAndToString(residual_statistics.StdDeviation.y, API.Globals.Constants.ResidualErrorValueDisplayPrecision)
                    + ", " + UnitsConverter.ConvertToSelectedLengthUnitAndToString(residual_statistics.StdDeviation.z, API.Globals.Constants.ResidualErrorValueDisplayPrecision) + line_break + line_break);

                stringBuilder.Append("Rotation:" + line_break);
                stringBuilder.Append(rotation.ToString() + line_break);
                stringBuilder.Append("Translation:" + line_break);
                stringBuilder.Append(translation.ToString() + line_break + line_break);
                stringBuilder.Append("Scale Factor: " + String.Format("{0}", scaleFactor));
            }
            catch (Exception e)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// List form of the table builder. It pairs each reference point with the residual at the
        /// same index, leaves the name, measured and weight columns unset, and marks every row as
        /// used. residualErrors needs at least as many entries as referencePoints; otherwise the
        /// indexing throws, the catch logs it, and the rows built so far are returned.
        /// </summary>
        private ObservableCollection<TableResidualStatistics> GetResidualStatistics(List<API.Globals.Point3D> referencePoints, List<API.Globals.Vector3D> residualErrors)
        {
            ObservableCollection<TableResidualStatistics> residualStatistics = new ObservableCollection<TableResidualStatistics>();
            try
            {
                for (int index = 0; index < referencePoints.Count; index++)
                {
                    double residualErrorTotal = residualErrors[index].Length;
                    residualStatistics.Add(new TableResidualStatistics()
                    {
                        IsUsedForCalculation = true,
                        Name = "",
                        RefX = referencePoints[index].X,
                        RefY = referencePoints[index].Y,
                        RefZ = referencePoints[index].Z,
                        DeltaX = residualErrors[index].x,
                        DeltaY = residualErrors[index].y,
                        DeltaZ = residualErrors[index].z,
                        DeltaMag = residualErrorTotal
                    });
                }
            }
            catch (Exception e)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return residualStatistics;
        }

        /// <summary>
        /// Builds the point-group table, one row per nominal entry, with every row starting ticked.
        /// Entries of the two dictionaries are paired by enumeration position, not by key, and
        /// weights and residuals are taken at the same position. The row name comes from the
        /// nominal key. A shorter input throws on indexing, and the rows built so far are returned
        /// after logging.
        /// </summary>
        private ObservableCollection<TableResidualStatistics> GetResidualStatistics(Dictionary<string, API.Globals.Point3D> referencePoints, Dictionary<string, API.Globals.Point3D> measuredPoints, List<API.Globals.Point3D> weights, List<API.Globals.Vector3D> residualErrors)
        {
            ObservableCollection<TableResidualStatistics> residualStatistics = new ObservableCollection<TableResidualStatistics>();
            try
            {
                for (int index = 0; index < referencePoints.Count; index++)
                {
                    double residualErrorTotal = residualErrors[index].Length;
                    System.Collections.Generic.KeyValuePair<string, API.Globals.Point3D> referencePoint = referencePoints.ElementAt(index);
                    System.Collections.Generic.KeyValuePair<string, API.Globals.Point3D> measuredPoint = measuredPoints.ElementAt(index);
                    residualStatistics.Add(new TableResidualStatistics()
                    {
                        IsUsedForCalculation = true,
                        Name = referencePoint.Key,
                        RefX = referencePoint.Value.X,
                        RefY = referencePoint.Value.Y,
                        RefZ = referencePoint.Value.Z,
                        MeaX = measuredPoint.Value.X,
                        MeaY = measuredPoint.Value.Y,
                        MeaZ = measuredPoint.Value.Z,
                        WeigthX = weights[index].X,
                        WeigthY = weights[index].Y,
                        WeigthZ = weights[index].Z,
                        DeltaX = residualErrors[index].x,
                        DeltaY = residualErrors[index].y,
                        DeltaZ = residualErrors[index].z,
                        DeltaMag = residualErrorTotal
                    });
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return residualStatistics;
        }

        /// <summary>
        /// Adds the last successful fit's matrix and statistics as a frame, with the name and the
        /// report and active-frame flags taken from the dialog, then closes the window. Without a
        /// successful fit it shows a message and stays open; after an exception it logs and still
        /// closes.
        /// </summary>
        private void ApplyButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (FitSuccess)
                {
                    main_window_.TreeModel.AddFrameToDevicePosition(TransformationMatrix,
                        new API.Globals.AlignmentInfo(AlignmentName.Text, false, (bool)this.AddToReportCheckbox.IsChecked, (bool)this.MakeThisActiveFrameCheckbox.IsChecked, true),
                        FitStatistics, "", false);
                }
                else
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpPleaseClickFitToAlignClickCancelToCloseThisWindowWithoutAlignment, Properties.Resources.PopUpMeasureProAlignmentHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            this.Close();
        }

        /// <summary>
        /// Recomputes doF from the six axis checkboxes. When all six are ticked it sets All, which
        /// also disables the axis boxes. Otherwise it clears All, which enables them, and ORs in
        /// one flag per ticked box: X and Rz ticked gives X | Rz, and none ticked gives the default
        /// value.
        /// </summary>
        void InterpretDOFSelectionCheckbox()
        {
            try
            {
                if (XCheckboxChecked && YCheckboxChecked && ZCheckboxChecked && RXCheckboxChecked && RYCheckboxChecked && RZCheckboxChecked)
                {
                    AllCheckboxChecked = true;
                    this.doF = Wrappers.DoF.All;
                }
                else
                {
                    AllCheckboxChecked = false;
                }

                if (!this._AllCheckboxChecked)
                {
                    this.doF = default(MeasurePro.Wrappers.DoF);
                    if (this.XCheckboxChecked)
                    {
                        this.doF |= MeasurePro.Wrappers.DoF.X;
                    }
                    if (this.YCheckboxChecked)
                    {
                        this.doF |= MeasurePro.Wrappers.DoF.Y;
                    }
                    if (this.ZCheckboxChecked)
                    {
                        this.doF |= MeasurePro.Wrappers.DoF.Z;
                    }
                    if (this.RXCheckboxChecked)
                    {
                        this.doF |= MeasurePro.Wrappers.DoF.Rx;
                    }
                    if (this.RYCheckboxChecked)
                    {
                        this.doF |= MeasurePro.Wrappers.DoF.Ry;
                    }
                    if (this.RZCheckboxChecked)
                    {
                        this.doF |= MeasurePro.Wrappers.DoF.Rz;
                    }
                }
            }
            catch (Exception e)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }


        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        #region Events

        /// <summary>
        /// Opens the weight editor for the single selected row and writes the result into weights
        /// at that row's index, which relies on the table rows and weights sharing one order. A
        /// confirmed edit marks the row as edited and colours it light blue if it is still used,
        /// orange-red if not.
        /// </summary>
        private void DataGridCell_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                if (sender != null)
                {
                    DataGrid dataGrid = sender as DataGrid;
                    if (dataGrid != null && dataGrid.SelectedItems != null && dataGrid.SelectedItems.Count == 1)
                    {
                        DataGridRow row = dataGrid.ItemContainerGenerator.ContainerFromItem(dataGrid.SelectedItem) as DataGridRow;
                        var item = row.Item as TableResidualStatistics;

                        int rowNumber = dataGrid.SelectedIndex;

                        // The editor is given the reference coordinates, the current weight and
                        // the point name.
                        MeasurePro.Dialogues.InpuXYZDialog inputXYZDialog = new Dialogues.InpuXYZDialog(new API.Globals.Point3D(item.RefX, item.RefY, item.RefZ),
                            weights[rowNumber], item.Name);
                        inputXYZDialog.ShowDialog();
                        if (inputXYZDialog.OkClicked)
                        {
                            // Replaces the whole weight triple, which a later refit reads from
                            // weights; the table's weight columns are not rewritten here.
                            weights[rowNumber] = inputXYZDialog.EnteredValues;
                            item.IsWeightsEdited = true;
                            if (item.IsUsedForCalculation)
                            {
                                row.Background = Brushes.LightSkyBlue;
                            }
                            else
                            {
                                row.Background = Brushes.OrangeRed;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Recolours the single selected row to match its state: light green when used, light blue
        /// when used with edited weights, and orange-red when not used.
        /// </summary>
        private void DataGridCheckBoxColumn_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                if (sender != null)
                {
                    DataGrid dataGrid = sender as DataGrid;
                    if (dataGrid != null && dataGrid.SelectedItems != null && dataGrid.SelectedItems.Count == 1)
                    {
                        DataGridRow row = dataGrid.ItemContainerGenerator.ContainerFromItem(dataGrid.SelectedItem) as DataGridRow;
                        var item = row.Item as TableResidualStatistics;

                        if (item.IsUsedForCalculation)
                        {
                            if (item.IsWeightsEdited)
                            {
                                row.Background = Brushes.LightSkyBlue;
                            }
                            else
                            {
                                row.Background = Brushes.LightGreen;
                            }
                        }
                        else
                        {
                            row.Background = Brushes.OrangeRed;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        #endregion
    }
}
