/*
 * Fills the two feature-name lists of a construction dialog that takes a point and a second
 * feature. Initialize, called once the tree model exists, walks every feature in tree order. Point
 * names go to the first list, and cylinder, cone and line names go to the second. Each index is
 * set to 0 where its list has names, and both creation parameters are reset to 0. No selection
 * handler links the two lists, so they are built independently.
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
    /// Interaction logic for CylinderAxisUserControl.xaml
    /// </summary>
    public partial class CylinderAxisUserControl : UserControl
    {
        /// <summary>
        /// Set only by the view-model constructor; Initialize reads the lists and the tree model
        /// through it.
        /// </summary>
        public ConstructFeaturesViewModel ConstructFeaturesViewModel;

        private FeatureType PreviousUsedFeatureType = FeatureType.Plane;

        public CylinderAxisUserControl()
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
        /// Logs and swallows any failure from InitializeComponent or the assignments below.
        /// </summary>
        public CylinderAxisUserControl(ConstructFeaturesViewModel featuresViewModel)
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
                // Clear empties the collections the view model currently holds before new ones
                // replace them.
                ConstructFeaturesViewModel.FeatureNameOption1.Clear();
                ConstructFeaturesViewModel.FeatureNameOption2.Clear();

                List<string> featureNameList = new List<string>();
                List<string> featureNameList2 = new List<string>();

                // Fetched once and walked twice, so both lists come from the same state of the
                // tree, each in tree order.
                List<APIFeatureBase> all_features = ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered();

                // From all features, point only
                foreach (APIFeatureBase feat in all_features)
                {
                    if (feat.FeatureDetails.Featuretype == FeatureType.Point)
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

                // Example: tree Pt1 (Point), Ln1 (Line), Pl1 (Plane), Cn1 (Cone) gives Pt1 in the
                // first list and Ln1, Cn1 in the second.
                foreach (APIFeatureBase feat in all_features)
                {
                    if ((feat.FeatureDetails.Featuretype == FeatureType.Cylinder) || (feat.FeatureDetails.Featuretype == FeatureType.Cone) || (feat.FeatureDetails.Featuretype == FeatureType.Line))
                    {
                        featureNameList2.Add(feat.FeatureDetails.FeatureName);
                    }
                }

                ObservableCollection<string> combo_items2 = new ObservableCollection<string>(featureNameList2);
                ConstructFeaturesViewModel.FeatureNameOption2 = combo_items2;

                // FeatureName2 is set only when a cylinder, cone or line exists; otherwise it
                // keeps its earlier value.
                if (featureNameList2.Count > 0)
                {
                    ConstructFeaturesViewModel.FeatureName2 = 0;
                }

                // Both numeric parameters are reset on every Initialize, whatever an earlier use
                // of the dialog left in them.
                ConstructFeaturesViewModel.CreateParam1Value = 0;
                ConstructFeaturesViewModel.CreateParam2Value = 0;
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
