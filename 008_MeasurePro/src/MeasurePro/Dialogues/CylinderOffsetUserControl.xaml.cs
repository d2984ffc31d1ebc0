/*
 * Fills the two feature-name lists of a construction dialog that takes a cylinder and a reference
 * feature. Initialize, called once the tree model exists, walks every feature in tree order.
 * Cylinder names go to the first list, and every feature except points and spheres goes to the
 * second. Because cylinders pass both filters, the same name can appear in both lists. Each index
 * is set to 0 where its list has names, and the first creation parameter is reset to 0 while the
 * second is left alone.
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
    /// Interaction logic for CylinderOffsetUserControl.xaml
    /// </summary>
    public partial class CylinderOffsetUserControl : UserControl
    {
        /// <summary>
        /// Set only by the view-model constructor; Initialize uses it without a null check, so a
        /// null here ends in its catch block.
        /// </summary>
        public ConstructFeaturesViewModel ConstructFeaturesViewModel;

        private FeatureType PreviousUsedFeatureType = FeatureType.Plane;

        public CylinderOffsetUserControl()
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
        /// Exceptions from InitializeComponent or the assignments are logged and swallowed.
        /// </summary>
        public CylinderOffsetUserControl(ConstructFeaturesViewModel featuresViewModel)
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
                // The old collections are emptied before being replaced by the new ones below.
                ConstructFeaturesViewModel.FeatureNameOption1.Clear();
                ConstructFeaturesViewModel.FeatureNameOption2.Clear();

                List<string> featureNameList = new List<string>();
                List<string> featureNameList2 = new List<string>();

                List<APIFeatureBase> all_features = ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered();

                // From all features, cylinder only
                foreach (APIFeatureBase feat in all_features)
                {
                    if (feat.FeatureDetails.Featuretype == FeatureType.Cylinder)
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

                // Example: tree Cyl1 (Cylinder), Pl1 (Plane), Pt1 (Point), Sp1 (Sphere) gives Cyl1
                // in the first list and Cyl1, Pl1 in the second.
                foreach (APIFeatureBase feat in all_features)
                {
                    if ((feat.FeatureDetails.Featuretype != FeatureType.Point) && (feat.FeatureDetails.Featuretype != FeatureType.Sphere))
                    {
                        featureNameList2.Add(feat.FeatureDetails.FeatureName);
                    }
                }

                ObservableCollection<string> combo_items2 = new ObservableCollection<string>(featureNameList2);
                ConstructFeaturesViewModel.FeatureNameOption2 = combo_items2;

                // FeatureName2 stays as it was if the tree holds only points and spheres.
                if (featureNameList2.Count > 0)
                {
                    ConstructFeaturesViewModel.FeatureName2 = 0;
                }

                // Only CreateParam1Value is reset here; CreateParam2Value keeps its previous
                // value.
                ConstructFeaturesViewModel.CreateParam1Value = 0;

            }
            catch (Exception ex)
            {
                // A failure is logged with its stack trace and not rethrown to the caller of
                // Initialize.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
