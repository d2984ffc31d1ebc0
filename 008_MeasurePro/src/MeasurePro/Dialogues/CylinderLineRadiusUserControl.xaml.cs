/*
 * Fills the single feature-name list of a construction dialog that starts from a line. Initialize,
 * called once the tree model exists, clears FeatureNameOption1 and collects the name of every Line
 * feature, in tree order, into a new collection. It sets FeatureName1 to 0 when any were found.
 * FeatureNameOption2, FeatureName2 and the creation parameters are not touched and keep whatever
 * the shared view model held before.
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
    /// Interaction logic for CylinderLineRadiusUserControl.xaml
    /// </summary>
    public partial class CylinderLineRadiusUserControl : UserControl
    {
        /// <summary>
        /// Stays null after the parameterless constructor; Initialize then throws on its first
        /// access and ends in its catch block.
        /// </summary>
        public ConstructFeaturesViewModel ConstructFeaturesViewModel;

        private FeatureType PreviousUsedFeatureType = FeatureType.Plane;

        public CylinderLineRadiusUserControl()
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
        /// DataContext is set to the same view model as the field, so the XAML bindings and this
        /// code read one object.
        /// </summary>
        public CylinderLineRadiusUserControl(ConstructFeaturesViewModel featuresViewModel)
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
                // Only the first collection is cleared; the second is left as it stands.
                ConstructFeaturesViewModel.FeatureNameOption1.Clear();
                List<string> featureNameList = new List<string>();

                // Example: tree Ln1, Pl1, Ln2 gives the list Ln1, Ln2 in that order.
                List<APIFeatureBase> all_features = ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered();

                // From all features, line only
                foreach (APIFeatureBase feat in all_features)
                {
                    if (feat.FeatureDetails.Featuretype == FeatureType.Line)
                    {
                        featureNameList.Add(feat.FeatureDetails.FeatureName);
                    }
                }

                ObservableCollection<string> combo_items = new ObservableCollection<string>(featureNameList);
                ConstructFeaturesViewModel.FeatureNameOption1 = combo_items;

                // With no lines, FeatureName1 keeps its former value.
                if (featureNameList.Count > 0)
                {
                    ConstructFeaturesViewModel.FeatureName1 = 0;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a null view model, tree model or list, is logged with its
                // stack trace and not rethrown, so the list may be left cleared but unfilled.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
