/*
 * Code-behind for a WPF user control that binds to a ConstructFeaturesViewModel and fills its two
 * feature-name lists from the main window's feature tree. The constructor that takes the view
 * model stores it and makes it the DataContext, so the XAML bindings read the same object that
 * Initialize later writes to. Initialize must run after that constructor. It walks every feature
 * in the tree, puts the names of the requested type into the first list and the names of planes
 * into the second, then resets both index values to 0. Errors in construction or filling are
 * logged, not rethrown.
 */
using API.Globals;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for CreateProjMainUserControl.xaml
    /// </summary>
    public partial class CreateProjMainUserControl : UserControl
    {
        /// <summary>
        /// Set only by the view-model constructor. Initialize reads it without a null check, so
        /// after the parameterless constructor the first access throws and the catch block logs it.
        /// </summary>
        public ConstructFeaturesViewModel? ConstructFeaturesViewModel;
        FeatureType PreviousUsedFeatureType = FeatureType.Plane;

        public CreateProjMainUserControl()
        {
            try
            {
                InitializeComponent();
                
            }
            catch (Exception ex)
            {
                
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        public CreateProjMainUserControl(ConstructFeaturesViewModel featuresViewModel)
        {
            try
            {
                InitializeComponent();
                ConstructFeaturesViewModel = featuresViewModel;
                DataContext = featuresViewModel;
                
            }
            catch (Exception ex)
            {

                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

        }

        /// <summary>
        /// Fills the feature name lists with the features of the given type and the planes
        /// </summary>
        public void Initialize(ref FeatureType featureType)
        {
            try
            {
                ConstructFeaturesViewModel.FeatureNameOption1.Clear();

                var tempFeatureName = new List<String>();
                var tempFeatureName2 = new List<String>();

                foreach (APIFeatureBase feature in ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered())
                {
                    // The two checks are independent, so when featureType is Plane each plane name
                    // lands in both lists. For example, planes P1 and P2 give [P1, P2] in each
                    // list, in the tree's order.
                    if (feature.FeatureDetails.Featuretype == featureType)
                    {
                        tempFeatureName.Add(feature.FeatureDetails.FeatureName);
                    }

                    if (feature.FeatureDetails.Featuretype == FeatureType.Plane)
                    {
                        tempFeatureName2.Add(feature.FeatureDetails.FeatureName);
                    }
                }

                var featsName = new ObservableCollection<String>(tempFeatureName);
                var featsName2 = new ObservableCollection<String>(tempFeatureName2);

                ConstructFeaturesViewModel.FeatureNameOption1 = featsName;
                ConstructFeaturesViewModel.FeatureNameOption2 = featsName2;

                // Both values are reset only after the new collections are assigned, so they refer
                // to the freshly built lists rather than the old ones.
                ConstructFeaturesViewModel.FeatureName1 = 0;
                ConstructFeaturesViewModel.FeatureName2 = 0;
            }
            catch (Exception ex)
            {

                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

        }

        private void SubMethodComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
    }
}
