#region Using Directives

using API.Globals;
using MeasurePro.CommandManager;
using MeasurePro.Models;
using MeasurePro.Models.Instruments;
using MeasurePro.Properties;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;

#endregion


namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for AlignWithFeatures.xaml
    /// </summary>
    public partial class AlignWithFeatures : Window
    {
        /// Fields --------------------
        MainWindowM MainWinM;                                           ///< Pointer to the main window model - this gives us access to the main tree model and segment manager
        Dictionary<string, string> ItemType;                            ///< A dictionary with key = strings of item, and values = the type of item (e.g. "Point", "Sphere"...)
        List<APIFeatureBase> LoadedSrcFeatures;                          ///< Loaded features from main tree controller
        List<APIFeatureBase> LoadedDestFeatures;                         ///< Loaded features from main tree controller
        Dictionary<string, APIFeatureBase> unchosenFeatures;             ///< Features contained in the tree box which are also yet to be chosen (i.e. they are centre spheres which need to be part of the relative alignment dialogue so we can filter for them).
        /// <summary>
        /// Not set or read in this class.
        /// </summary>
        APIFeatureBase tempFeature;                                        ///< When we click on the item lists we get strings back, and this means we have to search the tree to get the primitives.  Since we may need to use these primitives twice (i.e. on left and right feature item lists simultaneously with different true IDs each) we need a temporary storage place for them.
        bool FitSuccess;                                                ///< Determines whether a successful alignment occured or not (note this method does not apply double use check in the tree)
        bool AlignWithFeaturesOrDevicePositionAlignment;                ///< A flag to determine which alignment this window should currently be used for.
        private string sAlignName = "Alignment1";
        List<string> DevicePositionNamesSelected = new List<string>();         ///< List of device position names selcted for adding Device position Alignment frames
        /// Properties --------------------
        double[] transformation_matrix = new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
        ResidualStatistics residualStatistics = new ResidualStatistics();
        private string ActiveInstrumentName { get; set; }

        /// <summary>
        /// Parameterless constructor used by the designer; it leaves MainWinM and the lists null,
        /// so the handlers cannot run on this instance.
        /// </summary>
        public AlignWithFeatures()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// The constructor for initialising variables and listboxes
        /// </summary>
        /// <param name="_MainWinM">Handle to Main Window Model</param>
        /// <param name="sName">Passed in name of the alignment frame</param>
        public AlignWithFeatures(MainWindowM _MainWinM, string sName, bool cadAlignment = true)
        {
            try
            {
                InitializeComponent();

                MainWinM = _MainWinM;
                sAlignName = sName;
                AlignWithFeaturesOrDevicePositionAlignment = cadAlignment;
                AlignmentName.Text = sAlignName;
                ItemType = new Dictionary<string, string>();
                LoadedSrcFeatures = new List<APIFeatureBase>();
                LoadedDestFeatures = new List<APIFeatureBase>();
                ActiveInstrumentName = string.Empty;

                unchosenFeatures = new Dictionary<string, APIFeatureBase>();
                // Feature names are dictionary keys here, so two tree features with the same name
                // throw on Add and the constructor stops in the catch below with the rest of the
                // set-up skipped.
                foreach (APIFeatureBase Ift in MainWinM.TreeModel.GetAllFeatureOrdered())
                {
                    unchosenFeatures.Add(Ift.FeatureDetails.FeatureName, Ift);
                }
                FeatureTypesList.Items.Add("All");

                string[] FeatureType_name;
                FeatureType_name = Enum.GetNames(typeof(FeatureType));
                // The loop stops one short of the last FeatureType name, so the last enum member
                // is never offered; index i lands at combo position i+1 because "All" holds
                // position 0, which FeatureTypesList_SelectionChanged undoes by subtracting 1.
                for (int i = 0; i < FeatureType_name.Length - 1; i++)
                    FeatureTypesList.Items.Add(FeatureType_name[i]);
                FeatureTypesList.SelectedIndex = 0;

                this.residualStatistics = new ResidualStatistics();
                transformation_matrix = new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };

                List<string> InstrumentNames = MainWinM.TreeModel.GetAllInstrumentNames();
                Instrument ActiveInstrument = MainWinM.TreeModel.GetActiveInstrument();

                string ActiveDevicePositionName = string.Empty;
                if (ActiveInstrument != null)
                {
                    ActiveInstrumentName = ActiveInstrument.DisplayName;
                }

                // The true branch is the feature alignment that may write to several device
                // positions; the false branch writes only to the active device position, so the
                // position selector stays hidden there.
                if (AlignWithFeaturesOrDevicePositionAlignment)
                {
                    Title = "Align With Features";

                    // The device position selector is shown only when more than one instrument
                    // exists and the active one has more than one device position.
                    if (InstrumentNames.Count > 1)
                    {
                        List<string> activeInstrumentDevicePositionName = MainWinM.TreeModel.GetDevicePositionNames(ActiveInstrumentName);
                        if (activeInstrumentDevicePositionName.Count > 1)
                        {
                            DevicePositionSelctionGroupBox.Visibility = Visibility.Visible;
                        }
                        InstrumentNamesComboBox.ItemsSource = InstrumentNames;
                        InstrumentNamesComboBox.SelectedValue = ActiveInstrumentName;
                        ActiveDevicePositionName = MainWinM.TreeModel.GetActiveDevicePositionName(ActiveInstrumentName);
                    }
                    else if (InstrumentNames.Count > 0)
                    {
                        InstrumentNamesComboBox.ItemsSource = InstrumentNames;
                        InstrumentNamesComboBox.SelectedValue = ActiveInstrumentName;
                        ActiveDevicePositionName = MainWinM.TreeModel.GetActiveDevicePositionName(ActiveInstrumentName);
                    }
                    else
                    {
                        InstrumentSelectionGrid.Visibility = Visibility.Hidden;
                        DevicePositionSelctionGroupBox.Visibility = Visibility.Hidden;
                    }
                }
                else
                {
                    Title = Properties.Resources.AlignDevicePositionUsingFeatures;
                    DevicePositionSelctionGroupBox.Visibility = Visibility.Hidden;
                    if (InstrumentNames.Count > 0)
                    {
                        List<string> activeInstrumentDevicePositionName = MainWinM.TreeModel.GetDevicePositionNames(ActiveInstrumentName);
                        InstrumentNamesComboBox.ItemsSource = InstrumentNames;
                        InstrumentNamesComboBox.SelectedValue = ActiveInstrumentName;
                        ActiveDevicePositionName = MainWinM.TreeModel.GetActiveDevicePositionName(ActiveInstrumentName);
                    }
                    else
                    {
                        InstrumentSelectionGrid.Visibility = Visibility.Hidden;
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
        ///Compute Transformation Matrix
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Pass in event</param>
        void Button_FitClick(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> Src_strlstFeaturesSelected = SourceItemList.Items.Cast<string>().ToList();

                List<string> Dest_strlstFeaturesSelected = DestItemList.Items.Cast<string>().ToList();
                // At least three features per side are required, since a rigid best fit needs
                // three or more points to fix rotation and translation.
                if ((Src_strlstFeaturesSelected.Count < 3) || (Dest_strlstFeaturesSelected.Count < 3))
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, 
                        Properties.Resources.PopupPleaseSelectAtLeast3FeaturesFromNominalAndMeasured, 
                        Properties.Resources.PopUpMeasureProAlignmentHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "Button_FitClick", true);
                    return;
                }

                List<APIFeatureBase> refFeatures = new List<APIFeatureBase>();
                List<APIFeatureBase> reqFeatures = new List<APIFeatureBase>();

                // In feature alignment the left list is read as nominal and the right as measured;
                // in device position alignment both sides are taken by name without a
                // nominal/measured filter.
                if (AlignWithFeaturesOrDevicePositionAlignment)
                {
                    refFeatures = MainWinM.TreeModel.GetAllFeature(FeatureNominalType.Nominal, Src_strlstFeaturesSelected);
                    reqFeatures = MainWinM.TreeModel.GetAllFeature(FeatureNominalType.Measured, Dest_strlstFeaturesSelected);
                }
                else
                {
                    refFeatures = MainWinM.TreeModel.GetFeature(Src_strlstFeaturesSelected);
                    reqFeatures = MainWinM.TreeModel.GetFeature(Dest_strlstFeaturesSelected);
                }


                // The names are resolved again against the tree, which may return fewer features
                // than were listed.
                if ((refFeatures.Count < 3) || (reqFeatures.Count < 3))
                {
                    LogError.logger.Info("Size of Nominal and Reference features doesnt match");
                    MeasureProCommandManager.CommandFinished("Align via Features", false);
                }

                MPError.ErrorCode nMatchInfo;

                List<Point3D> requestedSphereCentre, refSphereCentre;
                nMatchInfo = MeasureProUtilities.MatchInputFeatures(reqFeatures, refFeatures, out requestedSphereCentre, out refSphereCentre);

                if (nMatchInfo == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    // The best fit maps the measured (requested) centres onto the reference
                    // centres; both lists come from MatchInputFeatures in matching order, so
                    // swapping the argument order would invert the transform.
                    BestFitTransformPoints2Points Fit = new BestFitTransformPoints2Points(refSphereCentre, requestedSphereCentre);

                    if (Fit.Fit(out residualStatistics))
                    {
                        Matrix3d rotation = Fit.GetRotation();
                        Vector3D translation = Fit.GetTranslation();
                        // The 4x4 matrix is stored row-major: each row holds three rotation terms
                        // followed by one translation term, e.g. a pure shift of (5, 0, 0) gives
                        // {1,0,0,5, 0,1,0,0, 0,0,1,0, 0,0,0,1}.
                        transformation_matrix[0] = rotation[0, 0];
                        transformation_matrix[1] = rotation[0, 1];
                        transformation_matrix[2] = rotation[0, 2];
                        transformation_matrix[3] = translation[0];

                        transformation_matrix[4] = rotation[1, 0];
                        transformation_matrix[5] = rotation[1, 1];
                        transformation_matrix[6] = rotation[1, 2];
                        transformation_matrix[7] = translation[1];

                        transformation_matrix[8] = rotation[2, 0];
                        transformation_matrix[9] = rotation[2, 1];
                        transformation_matrix[10] = rotation[2, 2];
                        transformation_matrix[11] = translation[2];

                        // The bottom row is reset to 0,0,0,1 on each fit so the array always holds
                        // an affine transform, whatever the earlier contents.
                        transformation_matrix[12] = 0;
                        transformation_matrix[13] = 0;
                        transformation_matrix[14] = 0;
                        transformation_matrix[15] = 1;

                        // A fit can report success yet yield non-finite terms (for example from
                        // degenerate centres); this check keeps such a matrix from being shown or
                        // saved, and FitSuccess is cleared.
                        if (MeasureProUtilities.IsNanOrInfinity(transformation_matrix) == true)
                        {
                            MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, 
                            Properties.Resources.PopUpAlignmentFailedPleaseCheckWhetherTheNominalAndMeasuredFeaturesAreCorrect,
                            Properties.Resources.PopUpMeasureProAlignmentHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "Button_FitClick", true);
                            LogError.logger.Error("transformation_matrix contains NAN or Inf" + transformation_matrix.ToString());
                            FitSuccess = false;
                            return;
                        }
                        FitInformationListBox.Text = MeasureProUtilities.SummarizeFitInfo(transformation_matrix, residualStatistics._residuals);
                        FitSuccess = true;
                    }
                }
                // Only a matching failure shows this message; a fit that returns false leaves the
                // dialog silent and FitSuccess unchanged.
                if (nMatchInfo != MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, 
                    Properties.Resources.PopUpAlignmentFailedPleaseCheckWhetherTheNominalAndMeasuredFeaturesAreCorrect,
                    Properties.Resources.PopUpMeasureProAlignmentHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "Button_FitClick", true);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        ///Close window
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Pass in event</param>
        void Button_CancelClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Compute Distance of features
        /// </summary>
        /// <param name="feature1">Feature Name 1</param>
        /// <param name="feature2">Feature Name 2</param>
        public double DistanceOfAlignmentFeature(APIFeatureBase feature1, APIFeatureBase feature2)
        {
            try
            {
                // Features are compared by centre only, so orientation and size play no part in
                // the distance.
                Point3D cent1 = feature1.GetCenter();

                Point3D cent2 = feature2.GetCenter();

                return cent1.DistanceTo(cent2);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                // The thrown exception carries no message; the details are only in the log lines
                // above.
                throw new Exception();
            }
        }

        /// <summary>
        /// Used to transfer the feature from undetermined left to undetermined right.  The old feature is deleted so it can't be used twice.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Pass in event</param>
        void AddButton_Left_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.AlignItemList.SelectedIndex != -1)
                {

                    // Selected items are walked from last to first because each pass removes the
                    // item from AlignItemList, which shrinks SelectedItems.
                    for (int i = AlignItemList.SelectedItems.Count - 1; i >= 0; i--)
                    {
                        string item = (string)AlignItemList.SelectedItems[i];
                        /// Remove from all columns
                        AlignItemList.Items.Remove(item);
                        /// Remove the feature the the global list containing features in the tree (already chosen, we just haven't chosen the left/right lists yet)
                        unchosenFeatures.Remove(item);
                        /// Move to Source
                        SourceItemList.Items.Add(item);

                    }
                }
                else
                {
                    MessageBox.Show("No item selected.");
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Used to transfer the feature from undetermined left to undetermined right.  The old feature is deleted so it can't be used twice.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Pass in event</param>
        void AddButton_Right_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.AlignItemList.SelectedIndex != -1)
                {

                    for (int i = AlignItemList.SelectedItems.Count - 1; i >= 0; i--)
                    {

                        string item = (string)AlignItemList.SelectedItems[i];
                        /// Remove from all columns
                        AlignItemList.Items.Remove(item);
                        /// Remove the feature the the global list containing features in the tree (already chosen, we just haven't chosen the left/right lists yet)
                        unchosenFeatures.Remove(item);
                        /// Move to Destination
                        DestItemList.Items.Add(item);




                    }
                }
                else
                {
                    MessageBox.Show("No item selected.");
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
       
        /// <summary>
        /// Used to remove features from left side.  When items are removed they need to be put back into the “undetermined” category since we may want to use them again, so we need to re-add them back into the pool of available features (i.e. unchosenFeatures)
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Pass in event</param>
        void RemoveButton_Left_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.SourceItemList.SelectedIndex != -1)
                {

                    for (int i = SourceItemList.SelectedItems.Count - 1; i >= 0; i--)
                    {

                        string item = (string)SourceItemList.SelectedItems[i];

                        //free item from the left and the right
                        SourceItemList.Items.Remove(item);

                        //item attached to the main list
                        AlignItemList.Items.Add(item);

                        //unchosenFeatures picks up a ref to the driving feature
                        unchosenFeatures.Add(item, MainWinM.TreeModel.GetFeature(item));


                    }
                }
                else
                {
                    MessageBox.Show("No item selected.");
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Used to remove features from right side.  When items are removed they need to be put back into the “undetermined” category since we may want to use them again, so we need to re-add them back into the pool of available features (i.e. unchosenFeatures)
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Pass in event</param>
        void RemoveButton_Right_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.DestItemList.SelectedIndex != -1)
                {

                    for (int i = DestItemList.SelectedItems.Count - 1; i >= 0; i--)
                    {

                        string item = (string)DestItemList.SelectedItems[i];

                        //free item from the left and the right
                        DestItemList.Items.Remove(item);

                        //item attached to the main list
                        AlignItemList.Items.Add(item);

                        //unchosenFeatures picks up a ref to the driving feature
                        unchosenFeatures.Add(item, MainWinM.TreeModel.GetFeature(item));


                    }
                }
                else
                {
                    MessageBox.Show("No item selected.");
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        ///When can click ok to save alignment
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Pass in event</param>
        private void Button_OkClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Saving is allowed only after a fit has set FitSuccess; transformation_matrix and
                // residualStatistics hold the last successful fit.
                if (FitSuccess)
                {
                    // The false branch saves to the active device position of the chosen
                    // instrument, or of the tree when no instrument name is set.
                    if (AlignWithFeaturesOrDevicePositionAlignment == false)
                    {
                        string activeDevicePositionName = string.Empty;
                        if (!string.IsNullOrEmpty(ActiveInstrumentName))
                        {
                            activeDevicePositionName = MainWinM.TreeModel.GetActiveDevicePosition(ActiveInstrumentName).DisplayName;
                        }
                        else
                        {
                            activeDevicePositionName = MainWinM.TreeModel.GetActiveDevicePosition().DisplayName;
                        }
                        MainWinM.TreeModel.AddFrameToDevicePosition(transformation_matrix,
                          new AlignmentInfo(AlignmentName.Text, false,
                          AddToReportCheckbox.IsChecked.Value, MakeThisActiveFrameCheckbox.IsChecked.Value, true), residualStatistics, activeDevicePositionName);
                    }
                    else
                    {
                        // DevicePositionNamesSelected is filled by the instrument combo handler
                        // with the active device position and may be replaced by the device
                        // position popup.
                        MainWinM.TreeModel.AddFrameToMultipleDevicePositions(transformation_matrix,
                             new AlignmentInfo(AlignmentName.Text, false,
                             AddToReportCheckbox.IsChecked.Value, MakeThisActiveFrameCheckbox.IsChecked.Value, true), residualStatistics, DevicePositionNamesSelected);
                    }
                }
                else
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, 
                        Properties.Resources.PopUpPleaseClickFitToAlignClickCancelToCloseThisWindowWithoutAlignment,
                        Properties.Resources.PopUpMeasureProAlignmentHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "Button_OkClick", true);
                    return;
                }
                // The window closes only after the frame has been added; an exception leaves it
                // open with the error logged.
                Close();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        ///When select a feature from drop down list
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Pass in event</param>
        private void FeatureTypesList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The list is rebuilt from unchosenFeatures, so names already moved to either side
                // stay out of it.
                AlignItemList.Items.Clear();
                if ((string)FeatureTypesList.SelectedValue == "All")
                {
                    foreach (APIFeatureBase Ift in unchosenFeatures.Values)
                    {
                        this.AlignItemList.Items.Add(Ift.FeatureDetails.FeatureName);
                    }
                }
                else
                {
                    // Combo position 0 is "All", so position n maps to enum value n-1; this holds
                    // only while the enum values run 0,1,2... in declaration order and the list is
                    // filled as in the constructor.
                    FeatureType TypeSelected = (FeatureType)(FeatureTypesList.SelectedIndex - 1);
                    foreach (APIFeatureBase Ift in unchosenFeatures.Values)
                    {
                        if (Ift.FeatureDetails.Featuretype == TypeSelected)
                        {
                            AlignItemList.Items.Add(Ift.FeatureDetails.FeatureName);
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
        /// When clicking the Select DevicePosition Button, Popup pop up
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Pass in event</param>
        private void DevicePositionsListBoxButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> DPNames = MainWinM.TreeModel.GetDevicePositionNames(ActiveInstrumentName);
                if (DPNames.Count > 0)
                {
                    PopUpDialogWithTextBoxList PopUpDialogWithTextBoxList = new PopUpDialogWithTextBoxList(this, "Select Device Positions To Add Alignment Frames");
                    PopUpDialogWithTextBoxList.listBox.SelectionMode = System.Windows.Controls.SelectionMode.Multiple;
                    foreach (string devicePosition in DPNames)
                    {
                        PopUpDialogWithTextBoxList.listBox.Items.Add(devicePosition);
                        if (DevicePositionNamesSelected.Contains(devicePosition))
                        {
                            // The preselection is queued at Loaded priority because ShowDialog
                            // below blocks, and the items can only be selected once the popup list
                            // has been loaded.
                            this.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
                            {
                                PopUpDialogWithTextBoxList.listBox.SelectedItems.Add(devicePosition);

                            }));
                        }

                    }
                    PopUpDialogWithTextBoxList.ShowDialog();
                    // Cancelling keeps the earlier selection and label count.
                    if (!PopUpDialogWithTextBoxList.CancelledClicked)
                    {
                        // An empty selection is stored as is, leaving no device position to save
                        // to.
                        DevicePositionNamesSelected = PopUpDialogWithTextBoxList.listBox.SelectedItems.Cast<string>().ToList();
                        UpdateNumberOfDevicesPositionSelectedLabel(DevicePositionNamesSelected.Count);
                    }
                }
                else
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, 
                        Properties.Resources.PopUpOnlyOneDevicePositionAddedForThisInstrument, 
                        Properties.Resources.PopUpMeasureProAlignmentHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "DevicePositionsListBoxButton_Click", true);
                    return;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Update number of device positions label.
        /// </summary>
        /// <param name="count">Number of device positions selected</param>
        private void UpdateNumberOfDevicesPositionSelectedLabel(int count)
        {
            try
            {
                NumberOfSelectedDPValue.Content = "Number Of Selected Device Positions: " + count.ToString();
                LogError.logger.Info("Number Of Selected Device Positions: " + count.ToString());
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// When select a instrument from combo box
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Pass in event</param>
        private void InstrumentNamesComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Changing instrument resets the selection to that instrument's active device
                // position, dropping any popup choice.
                string selectedInstrument = InstrumentNamesComboBox.SelectedValue as string;
                ActiveInstrumentName = selectedInstrument;

                List<string> activeInstrumentDevicePositionName = MainWinM.TreeModel.GetDevicePositionNames(ActiveInstrumentName);
                if (AlignWithFeaturesOrDevicePositionAlignment)
                {
                    if (activeInstrumentDevicePositionName.Count > 1)
                    {
                        DevicePositionSelctionGroupBox.Visibility = Visibility.Visible;
                    }
                    // Only the feature alignment mode keeps a device position list; the other mode
                    // reads the active position when saving.
                    DevicePositionNamesSelected.Clear();
                    DevicePositionNamesSelected.Add(MainWinM.TreeModel.GetActiveDevicePositionName(ActiveInstrumentName));
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }


    }


}
