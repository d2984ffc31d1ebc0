/*
 * Fills the two feature-name lists of a construction dialog that takes a slot and a reference
 * feature. Initialize, called once the tree model exists, walks every feature in tree order. Slot
 * names go to the first list, and every feature except points and spheres goes to the second, so a
 * slot can appear in both. Each index is set to 0 where its list has names, and CreateParam1Value
 * is reset to 0 while CreateParam2Value is left as it was. No selection handler links the two
 * lists, so they are built independently.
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
    /// Interaction logic for SlotOffsetUserControl.xaml
    /// </summary>
    public partial class SlotOffsetUserControl : UserControl
    {
        /// <summary>
        /// Assigned only by the view-model constructor and used for every read and write in
        /// Initialize.
        /// </summary>
        public ConstructFeaturesViewModel ConstructFeaturesViewModel;

        private FeatureType PreviousUsedFeatureType = FeatureType.Plane;

        public SlotOffsetUserControl()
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
        /// Errors during setup are logged and swallowed, which can leave DataContext unset.
        /// </summary>
        public SlotOffsetUserControl(ConstructFeaturesViewModel featuresViewModel)
        {
            try
            {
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

        // Call where tree model is initalized
        public void Initialize()
        {
            try
            {
                // The current collections are emptied before new ones are assigned below.
                ConstructFeaturesViewModel.FeatureNameOption1.Clear();
                ConstructFeaturesViewModel.FeatureNameOption2.Clear();

                List<string> featureNameList = new List<string>();
                List<string> featureNameList2 = new List<string>();

                // Fetched once so that both passes see the same tree.
                List<APIFeatureBase> all_features = ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered();

                // From all features, slot only
                foreach (APIFeatureBase feat in all_features)
                {
                    if (feat.FeatureDetails.Featuretype == FeatureType.Slot)
                    {
                        featureNameList.Add(feat.FeatureDetails.FeatureName);
                    }
                }

                ObservableCollection<string> combo_items = new ObservableCollection<string>(featureNameList);
                ConstructFeaturesViewModel.FeatureNameOption1 = combo_items;

                if (featureNameList.Count > 0)
                {
                    ConstructFeaturesViewModel.FeatureName1 = 0;
                }

                // Exclusion filter: every type other than point and sphere passes, slots included.
                // Example: tree Sl1 (Slot), Pl1 (Plane), Pt1 (Point) gives Sl1 in the first list
                // and Sl1, Pl1 in the second.
                foreach (APIFeatureBase feat in all_features)
                {
                    if ((feat.FeatureDetails.Featuretype != FeatureType.Point) && (feat.FeatureDetails.Featuretype != FeatureType.Sphere))
                    {
                        featureNameList2.Add(feat.FeatureDetails.FeatureName);
                    }
                }

                ObservableCollection<string> combo_items2 = new ObservableCollection<string>(featureNameList2);
                ConstructFeaturesViewModel.FeatureNameOption2 = combo_items2;

                // With only points and spheres in the tree, FeatureName2 is not changed.
                if (featureNameList2.Count > 0)
                {
                    ConstructFeaturesViewModel.FeatureName2 = 0;
                }

                ConstructFeaturesViewModel.CreateParam1Value = 0;
            }
            catch (Exception ex)
            {
                // Any failure is logged and not rethrown, so callers of Initialize get no signal
                // that the lists may be incomplete.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
