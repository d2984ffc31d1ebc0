/*
 * Fills two bound feature-name lists for a construction dialog that picks two cylinders from the
 * feature tree. The constructor makes the view model the DataContext. Initialize, called once the
 * tree model exists, puts every cylinder name, in tree order, into one collection that both lists
 * share. Each later change in the first selection box makes the handler rebuild the second list
 * from the tree without the name held in FeatureNameStr1, so the two picks differ. The handler is
 * attached in the constructor, reattached once per Loaded and removed on Unloaded.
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
    /// Interaction logic for CylinderAverageUserControl.xaml
    /// </summary>
    public partial class CylinderAverageUserControl : UserControl
    {
        /// <summary>
        /// Stays null after the parameterless constructor; Initialize then fails on its first
        /// access and ends in its catch block.
        /// </summary>
        public ConstructFeaturesViewModel ConstructFeaturesViewModel;

        private FeatureType PreviousUsedFeatureType = FeatureType.Plane;

        public CylinderAverageUserControl()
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
        /// Any exception from building the XAML or wiring events is logged and swallowed, so the
        /// control can come back only partly set up.
        /// </summary>
        public CylinderAverageUserControl(ConstructFeaturesViewModel featuresViewModel)
        {
            try
            {
                InitializeComponent();

                ConstructFeaturesViewModel = featuresViewModel;

                DataContext = featuresViewModel;

                this.Unloaded += Exit_Click;
                // Removing before adding keeps exactly one subscription: the constructor has
                // already attached the handler, and a control can load more than once, so a bare
                // += would make each change rebuild the second list twice.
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
                // Clear empties the collections held before this call, which are then replaced.
                // After an earlier Initialize both properties can refer to one shared collection,
                // so either call empties both.
                ConstructFeaturesViewModel.FeatureNameOption1.Clear();
                ConstructFeaturesViewModel.FeatureNameOption2.Clear();

                List<string> featureNameList = new List<string>();

                List<APIFeatureBase> all_features = ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered();

                // From all features, cylinder only
                foreach (APIFeatureBase feat in all_features)
                {
                    if (feat.FeatureDetails.Featuretype == FeatureType.Cylinder)
                    {
                        featureNameList.Add(feat.FeatureDetails.FeatureName);
                    }
                }

                // One collection goes to both properties, so until the first selection changes,
                // the second list offers the same cylinders as the first. Example: tree order
                // Cyl1, Pt1, Cyl2 gives Cyl1, Cyl2 in both.
                ObservableCollection<string> combo_items = new ObservableCollection<string>(featureNameList);
                ConstructFeaturesViewModel.FeatureNameOption1 = combo_items;
                ConstructFeaturesViewModel.FeatureNameOption2 = combo_items;

                // Each index is set to 0 only when names exist; with no cylinders, FeatureName1
                // and FeatureName2 keep their former values.
                if (featureNameList.Count > 0)
                {
                    ConstructFeaturesViewModel.FeatureName1 = 0;
                }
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
        /// Rebuilds the second list from the current tree rather than filtering the old one.
        /// Example: tree Cyl1, Cyl2, Cyl3 with FeatureNameStr1 "Cyl2" gives Cyl1, Cyl3 and sets
        /// FeatureName2 to 0. Unlike Initialize, this method has no try/catch.
        /// </summary>
        private void FeatureComboBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            List<string> featureNameList2 = new List<string>();

            List<APIFeatureBase> all_features = ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered();

            // From all features, cylinder only
            foreach (APIFeatureBase feat in all_features)
            {
                if (feat.FeatureDetails.Featuretype == FeatureType.Cylinder && feat.FeatureDetails.FeatureName != ConstructFeaturesViewModel.FeatureNameStr1)
                {
                    featureNameList2.Add(feat.FeatureDetails.FeatureName);
                }
            }

            ObservableCollection<string> combo_items = new ObservableCollection<string>(featureNameList2);
            ConstructFeaturesViewModel.FeatureNameOption2 = combo_items;

            // If the only cylinder is the one chosen first, the list is empty and FeatureName2 is
            // left as it was.
            if (featureNameList2.Count > 0)
            {
                ConstructFeaturesViewModel.FeatureName2 = 0;
            }
        }

        /// <summary>
        /// Runs on Unloaded; detaching here and reattaching on Loaded keeps the handler active only
        /// while the control is in the visual tree.
        /// </summary>
        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            SelectionBox1.SelectionChanged -= FeatureComboBox1_SelectionChanged;
        }
    }
}
