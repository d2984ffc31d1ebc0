/*
 * Fills two bound feature-name lists for a construction dialog that picks two circles from the
 * feature tree. After the constructor sets the view model as DataContext, Initialize, called once
 * the tree model exists, puts every circle name, in tree order, into one collection that both
 * lists share. Each later change in the first selection box makes the handler rebuild the second
 * list from the tree without the name held in FeatureNameStr1, so both picks cannot name the same
 * circle. The handler is attached in the constructor, reattached once per Loaded and detached on
 * Unloaded.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using API.Globals;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for CylinderTwoCirclesUserControl.xaml
    /// </summary>
    public partial class CylinderTwoCirclesUserControl : UserControl
    {
        /// <summary>
        /// Null after the parameterless constructor; Initialize then fails into its catch block,
        /// and in that case no selection handler is attached.
        /// </summary>
        public ConstructFeaturesViewModel ConstructFeaturesViewModel;

        private FeatureType PreviousUsedFeatureType = FeatureType.Plane;

        public CylinderTwoCirclesUserControl()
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

        public CylinderTwoCirclesUserControl(ConstructFeaturesViewModel featuresViewModel)
        {
            try
            {
                InitializeComponent();

                ConstructFeaturesViewModel = featuresViewModel;

                DataContext = featuresViewModel;

                // Pairing Unloaded with Loaded keeps the selection handler live only while the
                // control is shown, and brings it back if the control is shown again.
                this.Unloaded += Exit_Click;
                // The -= before += stops a second subscription on the first load, since the
                // constructor already added one; without it each change would rebuild the list
                // twice.
                this.Loaded += (s, args) =>
                {
                    SelectionBox1.SelectionChanged -= FeatureComboBox1_SelectionChanged;
                    SelectionBox1.SelectionChanged += FeatureComboBox1_SelectionChanged;
                };

                SelectionBox1.SelectionChanged += FeatureComboBox1_SelectionChanged;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        // Call where tree model is initalized
        public void Initialize()
        {
            try
            {
                // When both properties share one collection from an earlier call, each Clear
                // empties that same list.
                ConstructFeaturesViewModel.FeatureNameOption1.Clear();
                ConstructFeaturesViewModel.FeatureNameOption2.Clear();

                List<string> featureNameList = new List<string>();

                List<APIFeatureBase> all_features = ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered();

                // From all features, circle only
                foreach (APIFeatureBase feat in all_features)
                {
                    if (feat.FeatureDetails.Featuretype == FeatureType.Circle)
                    {
                        featureNameList.Add(feat.FeatureDetails.FeatureName);
                    }
                }

                // Both properties get one collection, so before any change in the first box the
                // second list offers every circle. Example: tree Ci1, Pl1, Ci2 gives Ci1, Ci2 in
                // both.
                ObservableCollection<string> combo_items = new ObservableCollection<string>(featureNameList);
                ConstructFeaturesViewModel.FeatureNameOption1 = combo_items;
                ConstructFeaturesViewModel.FeatureNameOption2 = combo_items;

                if (featureNameList.Count > 0)
                {
                    ConstructFeaturesViewModel.FeatureName1 = 0;
                }
                // Read back from the property just assigned, this is the same collection tested
                // above.
                if (ConstructFeaturesViewModel.FeatureNameOption2.Count > 0)
                {
                    ConstructFeaturesViewModel.FeatureName2 = 0;
                }


            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Builds a fresh collection rather than editing the shared one, so the first list keeps
        /// every circle. Example: tree Ci1, Ci2, Ci3 with FeatureNameStr1 "Ci1" gives Ci2, Ci3 and
        /// sets FeatureName2 to 0. This method has no try/catch.
        /// </summary>
        private void FeatureComboBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            List<string> featureNameList2 = new List<string>();

            List<APIFeatureBase> all_features = ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered();

            // From all features, circle only
            foreach (APIFeatureBase feat in all_features)
            {
                if (feat.FeatureDetails.Featuretype == FeatureType.Circle && feat.FeatureDetails.FeatureName != ConstructFeaturesViewModel.FeatureNameStr1)
                {
                    featureNameList2.Add(feat.FeatureDetails.FeatureName);
                }
            }

            ObservableCollection<string> combo_items = new ObservableCollection<string>(featureNameList2);
            ConstructFeaturesViewModel.FeatureNameOption2 = combo_items;

            // If the tree holds a single circle and it is the first pick, the list comes out empty
            // and FeatureName2 keeps its old value.
            if (featureNameList2.Count > 0)
            {
                ConstructFeaturesViewModel.FeatureName2 = 0;
            }
        }

        /// <summary>
        /// Handles Unloaded; it removes the subscription so that selection changes no longer
        /// rebuild the second list while the control is out of the visual tree.
        /// </summary>
        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            SelectionBox1.SelectionChanged -= FeatureComboBox1_SelectionChanged;
        }
    }
}
