/*
 * Fills the first option list of the shared ConstructFeaturesViewModel with the names of all slot
 * features in the feature tree, in tree order, when Initialize is called. The view model is set as
 * DataContext, so the XAML binds to the list filled here; the second option list is left as it is.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;


using System.Windows;
using System.Windows.Controls;


using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using API.Globals;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for CircleSlotUserControl.xaml
    /// </summary>
    public partial class CircleSlotUserControl : UserControl
    {
        /// <summary>
        /// Set by the second constructor; it stays null after the parameterless constructor, and
        /// Initialize then fails on first access.
        /// </summary>
        public ConstructFeaturesViewModel ConstructFeaturesViewModel;
        FeatureType PreviousUsedFeatureType = FeatureType.Plane;

        #region Constructor
        /// <summary>
        /// Loads only the XAML; no view model is attached.
        /// </summary>
        public CircleSlotUserControl()
        {
            try
            {
                this.InitializeComponent();
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so the object is still returned to the caller.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        public CircleSlotUserControl(ConstructFeaturesViewModel featuresViewModel)
        {
            try
            {
                this.InitializeComponent();
                this.ConstructFeaturesViewModel = featuresViewModel;
                this.DataContext = featuresViewModel;

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        #endregion

        #region Methods
        public void Initialize()
        {
            try
            {
                // This empties the view model's current collection in place before a new one is
                // assigned.
                this.ConstructFeaturesViewModel.FeatureNameOption1.Clear();
                List<string> FeatureNameList = new List<string>();

                foreach (var feature in ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered())
                {
                    // Only features of type Slot pass. Example: a tree of Slot1, Circle1, Slot2
                    // gives [Slot1, Slot2].
                    if (feature.FeatureDetails.Featuretype == FeatureType.Slot)
                    {
                        FeatureNameList.Add(feature.FeatureDetails.FeatureName);
                    }
                }
                ObservableCollection<string> obFeatureNameList = new ObservableCollection<string>(FeatureNameList);
                ConstructFeaturesViewModel.FeatureNameOption1 = obFeatureNameList;
                // FeatureName1 is set to 0 only when at least one slot was found; otherwise it
                // keeps its earlier value.
                if (FeatureNameList.Count > 0)
                {
                    ConstructFeaturesViewModel.FeatureName1 = 0;
                }
            }
            catch (Exception ex)
            {
                // Any failure inside Initialize, such as a null view model, is logged here and not
                // rethrown.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        #endregion

        #region Event Handlers
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
        #endregion
    }

}
