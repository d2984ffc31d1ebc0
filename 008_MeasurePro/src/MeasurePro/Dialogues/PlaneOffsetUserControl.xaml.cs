/*
 * Fills the two pickers of the plane-offset dialogue from the main window's feature tree, read
 * through the ConstructFeaturesViewModel that is also the binding context. Initialize lists Plane
 * features first and every feature except Point and Sphere second, so one plane can appear in both
 * lists. It then resets CreateParam1Value to 0. Each position is set to 0 only when its list is
 * non-empty. Initialize needs the view-model constructor, because the parameterless one leaves the
 * field null.
 */
using API;
using API.Globals;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for PlaneOffsetUserControl.xaml
    /// </summary>
    public partial class PlaneOffsetUserControl : UserControl
    {
        /// <summary>
        /// Assigned only by the view-model constructor. Initialize reads the tree through it and
        /// writes the lists, positions and CreateParam1Value into it.
        /// </summary>
        public ConstructFeaturesViewModel ConstructFeaturesViewModel;
        private FeatureType PreviousUsedFeatureType = FeatureType.Plane;

        public PlaneOffsetUserControl()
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
        public PlaneOffsetUserControl(ConstructFeaturesViewModel featuresViewModel)
        {
            try
            {
                // Exceptions are logged and swallowed, so the control can be returned without its
                // view model set.
                InitializeComponent();
                ConstructFeaturesViewModel = featuresViewModel;
                DataContext = featuresViewModel;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        public void Initialize()
        {
            try
            {
                // Clears the current collections first, so if the tree read throws, the catch
                // leaves both pickers empty.
                ConstructFeaturesViewModel.FeatureNameOption1.Clear();
                ConstructFeaturesViewModel.FeatureNameOption2.Clear();
                List<string> FeatureListOption1 = new List<string>();
                List<string> FeatureListOption2 = new List<string>();
                var FeatureTree = ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered();
                foreach (APIFeatureBase featurebase in FeatureTree)
                {
                    // The first list takes only Plane features, in tree order.
                    if (featurebase.FeatureDetails.Featuretype == FeatureType.Plane) { FeatureListOption1.Add(featurebase.FeatureDetails.FeatureName); }
                }
                var ObservedFeatureListOption1 = new System.Collections.ObjectModel.ObservableCollection<string>(FeatureListOption1);
                ConstructFeaturesViewModel.FeatureNameOption1 = ObservedFeatureListOption1;
                if (FeatureListOption1.Count > 0) ConstructFeaturesViewModel.FeatureName1 = 0;

                foreach (APIFeatureBase featurebase in FeatureTree)
                {
                    // Example: planes P1 and P2 with Line L and Point A give a first list of P1,
                    // P2 and a second list of P1, P2, L, with A in neither.
                    if (featurebase.FeatureDetails.Featuretype != FeatureType.Point
                        && featurebase.FeatureDetails.Featuretype != FeatureType.Sphere) { FeatureListOption2.Add(featurebase.FeatureDetails.FeatureName); }
                }
                var ObservedFeatureListOption2 = new System.Collections.ObjectModel.ObservableCollection<string>(FeatureListOption2);
                ConstructFeaturesViewModel.FeatureNameOption2 = ObservedFeatureListOption2;
                // Both positions become 0 only when their list has entries. An empty list leaves
                // the old value.
                if (FeatureListOption2.Count > 0) ConstructFeaturesViewModel.FeatureName2 = 0;

                // Runs on every Initialize that gets this far, so a value left from an earlier use
                // does not carry over. An exception earlier in the block skips this reset.
                ConstructFeaturesViewModel.CreateParam1Value = 0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
