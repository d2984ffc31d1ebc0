/*
 * Runs a dialog that pairs nominal points with measured points for a 3-2-1 alignment and applies
 * the fitted transformation as a new frame. The pairs go into three list boxes that hold at most
 * three, two and one pair, and LastUpdatedGroup tracks which box took the latest pair so that undo
 * can step back. Fit reads the boxes in the order group3, group2, group1, splits each
 * "nominal;measured" entry and passes the two name lists to Align321, which fills a 16-value
 * matrix. OK applies that matrix to the selected device positions only if the latest fit
 * succeeded. Both OK and Cancel exit the current mode and close the window.
 */
using API.Globals;
using MeasurePro.Dialogues;
using MeasurePro.Models;
using MeasurePro.Models.Instruments;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Button = System.Windows.Controls.Button;
using MessageBox = System.Windows.MessageBox;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for Alignment321.xaml
    /// </summary>
    public partial class Alignment321 : Window, INotifyPropertyChanged
    {
        #region Variables
        /// <summary>
        /// Main window model. All feature, instrument, device-position and frame calls go through
        /// its TreeModel.
        /// </summary>
        MainWindowM MainWinM;

        /// <summary>
        /// Sixteen values of the 4x4 transformation. Fit resets it to the identity, Align321 fills
        /// it in place, and OK passes it on unchanged.
        /// </summary>
        double[] transformation_matrix = new double[16];

        /// <summary>
        /// Filled by Fit in group order. Index i here pairs with index i of ReferencePointsNames,
        /// and OK also passes this list to ShowOrHideFeaturesFromTreeView.
        /// </summary>
        List<string> MeasuredPointsNames = new List<string>();
        List<string> ReferencePointsNames = new List<string>();
        /// <summary>
        /// Device positions that receive the new frame on OK. An instrument change resets it to
        /// that instrument's active position, and the device-position pop-up replaces it with the
        /// user's choice.
        /// </summary>
        List<string> DevicePositionNamesSelected = new List<string>();

        /// <summary>
        /// Group that received the most recent pair, and the first place undo removes from. It
        /// stays null until a pair is added.
        /// </summary>
        ListBox LastUpdatedGroup;
        /// <summary>
        /// Receives the values of the two bound checkbox properties through their setters. OK
        /// builds a separate AlignmentInfo from the controls.
        /// </summary>
        AlignmentInfo AlignmentInfo;

        /// <summary>
        /// Display name of the instrument whose device positions are listed. It stays null if no
        /// instrument is active and none is picked.
        /// </summary>
        string ActiveInstrumentName { get; set; }
        /// <summary>
        /// True only after the latest Fit returned 0 and produced a matrix with no NaN or infinity.
        /// </summary>
        bool FitSuccess;
        #endregion

        #region Constructor 

        /// <summary>
        /// Builds only the controls. MainWinM and AlignmentInfo stay null here.
        /// </summary>
        public Alignment321()
        {
            InitializeComponent();
        }
        /// <summary>
        /// AlignmentInfo must be created before CreateAlignedFrame and MakeNewFrameActive are set,
        /// because their setters write into it.
        /// </summary>
        public Alignment321(MainWindowM _MainWinM, string sName = "Alignment")
        {
            try
            {
                // Get the list of point names and point measurements
                InitializeComponent();
                // The window is its own binding source for CreateAlignedFrame and
                // MakeNewFrameActive.
                this.DataContext = this;

                AlignmentInfo = new AlignmentInfo();
                MainWinM = _MainWinM;
                AlignmentName.Text = sName;
                CreateAlignedFrame = true;
                MakeNewFrameActive = true;
                LastUpdatedGroup = null;

                // Nominal names go into the source list and measured names into the destination
                // list, both in tree order. Add pairs the i-th selected item of one list with the
                // i-th selected item of the other.
                foreach (string measname in MainWinM.TreeModel.GetAllFeatureNamesOrdered(FeatureNominalType.Nominal))
                {
                    Source321ItemList.Items.Add(measname);
                }

                foreach (string measname in MainWinM.TreeModel.GetAllFeatureNamesOrdered(FeatureNominalType.Measured))
                {
                    DestItem321List.Items.Add(measname);
                }

                FitSuccess = false;


                List<string> InstrumnetNames = this.MainWinM.TreeModel.GetAllInstrumentNames();

                Instrument activeInstrument = this.MainWinM.TreeModel.GetActiveInstrument();

                if (activeInstrument != null)
                {
                    this.ActiveInstrumentName = activeInstrument.DisplayName;
                   
                }

                // The instrument count picks the layout. With more than one instrument, the combo
                // is filled, and the device-position box is shown if the active instrument has
                // more than one position. With exactly one, only the combo is filled. With none,
                // both areas collapse.
                if (InstrumnetNames.Count > 1)
                {
                    if (this.MainWinM.TreeModel.GetDevicePositionNames(this.ActiveInstrumentName).Count > 1)
                    {
                        DevicePositionSelctionGroupBox.Visibility = Visibility.Visible;
                    }
                    InstrumentNamesComboBox.ItemsSource = InstrumnetNames;
                    InstrumentNamesComboBox.SelectedValue = ActiveInstrumentName;
                }
                else if(InstrumnetNames.Count > 0)
                {
                    InstrumentNamesComboBox.ItemsSource = InstrumnetNames;
                    InstrumentNamesComboBox.SelectedValue = ActiveInstrumentName;
                }
                else
                {
                    InstrumentSelectionGrid.Visibility = Visibility.Collapsed;
                    DevicePositionSelctionGroupBox.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                // Any failure is only logged, so the window can open partly filled.
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Takes the point lists from the caller instead of the tree. The name comes from a default
        /// AlignmentInfo, and the first six entries are paired automatically.
        /// </summary>
        public Alignment321(MainWindowM _MainWinM, List<PointFeature> NominalPoints,List<PointFeature> MeasuredPoints)
        {
            try
            {
                // Get the list of point names and point measurements
                InitializeComponent();
                this.DataContext = this;

                AlignmentInfo = new AlignmentInfo();
                MainWinM = _MainWinM;
                AlignmentName.Text = AlignmentInfo.AlignmentName;
                CreateAlignedFrame = true;
                MakeNewFrameActive = true;
                LastUpdatedGroup = null;

                foreach (PointFeature nominalPoint in NominalPoints)
                {
                    Source321ItemList.Items.Add(nominalPoint.FeatureDetails.FeatureName);
                }

                foreach (PointFeature measuredPoint in MeasuredPoints)
                {
                    DestItem321List.Items.Add(measuredPoint.FeatureDetails.FeatureName);
                }

                // Must run after both lists are filled, because it reads them by index.
                AutoSelectNominalAndMeasuredPoints();

                FitSuccess = false;

                List<string> InstrumnetNames = this.MainWinM.TreeModel.GetAllInstrumentNames();

                Instrument activeInstrument = this.MainWinM.TreeModel.GetActiveInstrument();

                if (activeInstrument != null)
                {
                    this.ActiveInstrumentName = activeInstrument.DisplayName;
                   
                }

                if (InstrumnetNames.Count > 1)
                {
                    if (this.MainWinM.TreeModel.GetDevicePositionNames(this.ActiveInstrumentName).Count > 1)
                    {
                        DevicePositionSelctionGroupBox.Visibility = Visibility.Visible;
                    }
                    InstrumentNamesComboBox.ItemsSource = InstrumnetNames;
                    InstrumentNamesComboBox.SelectedValue = ActiveInstrumentName;
                }
                else if (InstrumnetNames.Count > 0)
                {
                    InstrumentNamesComboBox.ItemsSource = InstrumnetNames;
                    InstrumentNamesComboBox.SelectedValue = ActiveInstrumentName;
                }
                else
                {
                    InstrumentSelectionGrid.Visibility = Visibility.Collapsed;
                    DevicePositionSelctionGroupBox.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {

                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }



        #endregion

        #region Button Click Event
        /// <summary>
        /// Adds the selected pairs to the groups. The selection counts must match and neither may
        /// exceed six. Six pairs into empty groups split as positions 0-2 to group3, 3-4 to group2
        /// and 5 to group1. Otherwise pairs are appended while the total stays at or below six.
        /// Example: group3 holds 2 and three pairs are selected. The first goes to group3 (1+2≤3),
        /// the second to group2 (1+3+0≤5), and the third to group2 (1+3+1≤5), for a total of 5.
        /// </summary>
        private void Button_AddClick(object sender, RoutedEventArgs e)
        {
            try
            {
                MainWinM.TreeModel.GetFeature(Source321ItemList.SelectedItems.Cast<string>().ToList());
                MainWinM.TreeModel.GetFeature(DestItem321List.SelectedItems.Cast<string>().ToList());

                int selectedNominalCount = Source321ItemList.SelectedItems.Count;
                int selectedMeasureCount = DestItem321List.SelectedItems.Count;
                string addSequenceStr = "";
                // Number of pairs already placed, used only by the branch for six pairs into empty
                // groups.
                int FilledItems = group3.Items.Count + group2.Items.Count + group1.Items.Count;

                if (selectedNominalCount != selectedMeasureCount)
                {
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodInfo.GetCurrentMethod().Name, Properties.Resources.PopupPleaseSelectSameAmountOfCADPointsAndDeviceMeasuredPoints, Properties.Resources.PopUpMeasureProAlignmentHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "Button_AddClick", true);
                }
                else if (selectedNominalCount > 6 || selectedMeasureCount > 6)
                {
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodInfo.GetCurrentMethod().Name, Properties.Resources.PopupSelectedCADPointsAndDeviceMeasuredPointsShouldNotBeMoreThan6, Properties.Resources.PopUpMeasureProAlignmentHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "Button_AddClick", true);
                }
                else if (selectedNominalCount == 6 && selectedMeasureCount == 6 && FilledItems == 0)
                {
                    for (int i = 0; i < selectedNominalCount; i++)
                    {
                        // Entries are stored as "nominal;measured". Fit splits them on ';' and
                        // takes part 0 as the reference name and part 1 as the measured name.
                        addSequenceStr = Source321ItemList.SelectedItems[i]?.ToString() + ";" + DestItem321List.SelectedItems[i]?.ToString();
                        if (i < 3)
                        {
                            group3.Items.Add(addSequenceStr);
                            LastUpdatedGroup = group3;
                        }
                        else if (i >= 3 && i <= 4)
                        {
                            group2.Items.Add(addSequenceStr);
                            LastUpdatedGroup = group2;
                        }
                        else if (i == 5)
                        {
                            group1.Items.Add(addSequenceStr);
                            LastUpdatedGroup = group1;
                        }
                    }
                }
                else if (selectedNominalCount <= 6 && selectedMeasureCount <= 6 && (((group1.Items.Count + group2.Items.Count + group3.Items.Count + selectedNominalCount) <= 6)))
                {
                    for (int i = 0; i < selectedNominalCount; i++)
                    {
                        addSequenceStr = Source321ItemList.SelectedItems[i]?.ToString() + ";" + DestItem321List.SelectedItems[i]?.ToString();
                        // The checks run in order, so group3 fills to three first, then group2
                        // until the running total reaches five, then group1 takes the sixth.
                        if (1 + group3.Items.Count <= 3)
                        {
                            group3.Items.Add(addSequenceStr);
                            LastUpdatedGroup = group3;
                        }
                        else if (1 + group3.Items.Count + group2.Items.Count <= 5)
                        {
                            group2.Items.Add(addSequenceStr);
                            LastUpdatedGroup = group2;
                        }
                        else if (1 + group3.Items.Count + group2.Items.Count + group1.Items.Count <= 6)
                        {
                            group1.Items.Add(addSequenceStr);
                            LastUpdatedGroup = group1;
                        }
                    }
                }
                else
                {
                    // Reached when the groups plus the selection exceed six, for example 4 placed
                    // and 3 selected.
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodInfo.GetCurrentMethod().Name, Properties.Resources.PopupSelectedCADPointsAndDeviceMeasuredPointsShouldNotBeMoreThan6, Properties.Resources.PopUpMeasureProAlignmentHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "Button_AddClick", true);
                }
            }
            catch
            {

            }

        }
        /// <summary>
        /// Leaves without applying any matrix, even after a successful fit.
        /// </summary>
        private void Button_CancelClick(object sender, RoutedEventArgs e)
        {
            try
            {
                LogError.logger.Info("Cancel Clicked");
                MainWinM.ExitCurrentModeFunc(false);
                this.Close();
            }
            catch (Exception ex)
            {

                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }
        /// <summary>
        /// Clears only the three groups. FitSuccess, the matrix and LastUpdatedGroup keep their
        /// values.
        /// </summary>
        private void Button_SelectClearClick(object sender, RoutedEventArgs e)
        {
            try
            {
                group3.Items.Clear();
                group2.Items.Clear();
                group1.Items.Clear();
            }
            catch (Exception ex)
            {

                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }
        /// <summary>
        /// Collects the name pairs from the groups, runs Align321 into a fresh matrix, then checks
        /// the result and shows a summary.
        /// </summary>
        private void Button_FitClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Get the Names
                MeasuredPointsNames = new List<string>();
                ReferencePointsNames = new List<string>();
                // The group order group3, group2, group1 sets the order of the pairs passed to
                // Align321.
                foreach (var item in group3.Items)
                {
                    string[] AdditemStr = item.ToString().Split(';');
                    ReferencePointsNames.Add(AdditemStr[0]);
                    MeasuredPointsNames.Add(AdditemStr[1]);
                }
                foreach (var item in group2.Items)
                {
                    string[] AdditemStr = item.ToString().Split(';');
                    ReferencePointsNames.Add(AdditemStr[0]);
                    MeasuredPointsNames.Add(AdditemStr[1]);
                }
                foreach (var item in group1.Items)
                {
                    string[] AdditemStr = item.ToString().Split(';');
                    ReferencePointsNames.Add(AdditemStr[0]);
                    MeasuredPointsNames.Add(AdditemStr[1]);
                }
                // Every fit starts from the identity matrix rather than the previous result.
                transformation_matrix = new Double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
                FitSuccess = false;
                var success = MainWinM.TreeModel.Align321(MeasuredPointsNames, ReferencePointsNames, transformation_matrix);
                // A return value of 0 is treated as success. Any other value leaves FitSuccess
                // false and shows no message.
                if (success == 0)
                {
                    // A result containing NaN or infinity counts as a failed fit. FitSuccess stays
                    // false in that case.
                    if (MeasureProUtilities.IsNanOrInfinity(transformation_matrix))
                    {
                        MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodInfo.GetCurrentMethod().Name, Properties.Resources.PopUpAlignmentFailedPleaseCheckWhetherTheNominalAndMeasuredFeaturesAreCorrect, Properties.Resources.PopUpMeasureProAlignmentHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "Button_FitClick", true);
                        LogError.logger.Error("transformation_matrix contains NAN or Inf" + string.Join(", ", transformation_matrix));
                        return;
                    }
                    // Shows a text summary of the new matrix.
                    FitInformationListBox.Text = MeasureProUtilities.SummarizeFitInfo(transformation_matrix);
                    // FitSuccess is cleared before each fit, so OK uses the matrix only after the
                    // latest fit succeeded.
                    FitSuccess = true;
                }
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }
        /// <summary>
        /// Removes the last pair from LastUpdatedGroup. If that group is empty, it steps back one
        /// group (group1 to group2, or group2 to group3, compared by Name) and removes from there.
        /// Example: after six pairs, the first undo empties group1. The next undo finds group1
        /// empty, switches to group2 and removes its last pair. Later undos continue in group2.
        /// </summary>
        private void Button_undoClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (LastUpdatedGroup != null && LastUpdatedGroup.Items.Count > 0)
                    LastUpdatedGroup.Items.RemoveAt(LastUpdatedGroup.Items.Count - 1);
                else
                {
                    if (LastUpdatedGroup.Name == group1.Name && group2.Items.Count > 0)
                        LastUpdatedGroup = group2;
                    else if (LastUpdatedGroup.Name == group2.Name && group3.Items.Count > 0)
                        LastUpdatedGroup = group3;

                    if (LastUpdatedGroup != null && LastUpdatedGroup.Items.Count > 0)
                        LastUpdatedGroup.Items.RemoveAt(LastUpdatedGroup.Items.Count - 1);
                }
            }
            catch (Exception ex)
            {

                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }
        /// <summary>
        /// Pairs the first six source items with the first six destination items by position and
        /// splits them 3-2-1 like Add. If either list has fewer than six items, the indexer throws,
        /// the catch logs it, and the pairs added before that remain.
        /// </summary>
        private void AutoSelectNominalAndMeasuredPoints()
        {
            try
            {
                string addSequenceStr = "";
                // Clear previous selected pairs
                group3.Items.Clear();
                group2.Items.Clear();
                group1.Items.Clear();
                for (int i = 0; i < 6 ; i++)
                {
                    addSequenceStr = Source321ItemList.Items[i]?.ToString() + ";" + DestItem321List.Items[i]?.ToString();
                    if (i < 3)
                    {
                        group3.Items.Add(addSequenceStr);
                        LastUpdatedGroup = group3;
                    }
                    else if (i >= 3 && i <= 4)
                    {
                        group2.Items.Add(addSequenceStr);
                        LastUpdatedGroup = group2;
                    }
                    else if (i == 5)
                    {
                        group1.Items.Add(addSequenceStr);
                        LastUpdatedGroup = group1;
                    }
                }
                
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                
            }
        }
        /// <summary>
        /// Applies the fit only when FitSuccess is set. Otherwise it shows a message and returns
        /// with the dialog still open.
        /// </summary>
        private void Button_OkClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (FitSuccess)
                {
                    // The new AlignmentInfo takes the name text, the Add-to-report and Make-active
                    // checkbox states, and fixed false and true flags. The frame goes to every
                    // position in DevicePositionNamesSelected.
                    MainWinM.TreeModel.AddFrameToMultipleDevicePositions(transformation_matrix, new AlignmentInfo(AlignmentName.Text, false, AddToReportCheckbox.IsChecked.Value, MakeThisActiveFrameCheckbox.IsChecked.Value, true), DevicePositionNamesSelected);
                    // Shows the measured features that took part in the fit.
                    MainWinM.TreeModel.ShowOrHideFeaturesFromTreeView(MeasuredPointsNames, true);
                }
                else
                {

                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodInfo.GetCurrentMethod().Name, Properties.Resources.PopUpPleaseClickFitToAlignClickCancelToCloseThisWindowWithoutAlignment, Properties.Resources.PopUpMeasureProAlignmentHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "Button_OkClick", true);
                    return;
                }

                MainWinM.ExitCurrentModeFunc(false);
                this.Close();
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }

        /// <summary>
        /// Lets the user pick which device positions of the active instrument receive the frame. A
        /// cancelled pop-up keeps the previous selection.
        /// </summary>
        private void DevicePositionsListBoxButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> DevicePositionNames = this.MainWinM.TreeModel.GetDevicePositionNames(this.ActiveInstrumentName);

                PopUpDialogWithTextBoxList popUpListWindow = new PopUpDialogWithTextBoxList(this, "Select Device Positions To Add Alignment Frames");

                popUpListWindow.listBox.SelectionMode = SelectionMode.Multiple;

                foreach (string devicePosition in DevicePositionNames)
                {
                    popUpListWindow.listBox.Items.Add(devicePosition);

                    if (this.DevicePositionNamesSelected.Contains(devicePosition))
                    {
                        // Items that were already chosen are reselected through a queued call at
                        // Loaded priority. That call runs only once ShowDialog starts processing
                        // the dispatcher queue, after the pop-up's list box exists on screen.
                        this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, (Action)(() => popUpListWindow.listBox.SelectedItems.Add(devicePosition)));
                    }

                }

                popUpListWindow.ShowDialog();


                if (!popUpListWindow.CancelledClicked)
                {
                    // Replaces the whole selection, and it may become empty if nothing is ticked.
                    this.DevicePositionNamesSelected = popUpListWindow.listBox.SelectedItems.Cast<String>().ToList();

                    this.UpdateNumberOfDevicesPositionSelectedLabel(this.DevicePositionNamesSelected.Count);
                }

            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        #endregion
        #region Other Events
        private void UpdateNumberOfDevicesPositionSelectedLabel(int count)
        {
            try
            {
                // The label and the info log carry the same count text.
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
        /// Switching instrument updates ActiveInstrumentName and resets the chosen positions to
        /// that instrument's active device position. The device-position box is only ever shown
        /// here, never hidden.
        /// </summary>
        private void InstrumentNamesComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                string instrumenetName = InstrumentNamesComboBox.SelectedValue as string;

                this.ActiveInstrumentName = instrumenetName;

                if (this.MainWinM.TreeModel.GetDevicePositionNames(this.ActiveInstrumentName).Count > 1)
                {
                    DevicePositionSelctionGroupBox.Visibility = Visibility.Visible;
                }

                this.DevicePositionNamesSelected.Clear();
                this.DevicePositionNamesSelected.Add(this.MainWinM.TreeModel.GetActiveDevicePositionName(this.ActiveInstrumentName));

            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        #endregion

        #region Data Binding

        /// <summary>
        /// Backing field for CreateAlignedFrame.
        /// </summary>
        private bool _CreateAlignedFrame;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notifies bindings that the named property changed.
        /// </summary>
        protected void RaisedPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Setting this raises PropertyChanged and also copies the value into
        /// AlignmentInfo.AddToReport, so AlignmentInfo must not be null.
        /// </summary>
        public bool CreateAlignedFrame
        {
            get { return _CreateAlignedFrame; }
            set
            {
                _CreateAlignedFrame = value;
                this.RaisedPropertyChanged("CreateAlignedFrame");
                this.AlignmentInfo.AddToReport = value;
            }
        }
        /// <summary>
        /// Backing field for MakeNewFrameActive.
        /// </summary>
        private bool _MakeNewFrameActive;

        /// <summary>
        /// Setting this raises PropertyChanged and copies the value into
        /// AlignmentInfo.MakeNewFrameActive.
        /// </summary>
        public bool MakeNewFrameActive
        {
            get { return _MakeNewFrameActive; }
            set
            {
                _MakeNewFrameActive = value;
                this.RaisedPropertyChanged("MakeNewFrameActive");
                this.AlignmentInfo.MakeNewFrameActive = value;
            }
        }
        #endregion
    }
}
