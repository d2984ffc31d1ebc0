/*
 * Prepares the view model for offsetting a sphere. The first list holds sphere names, the second
 * holds every feature that is neither a point nor a sphere, and the first parameter value is reset
 * to zero. Both lists are built from one ordered read of the tree model, and no handler links
 * them, so they are set once per Initialize call. Exceptions in either constructor or in
 * Initialize are logged and not rethrown.
 */
using API.Globals;

using MeasurePro.ViewModels;

using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for SphereOffsetUserControl.xaml
    /// </summary>
    public partial class SphereOffsetUserControl : UserControl
    {
        public ConstructFeaturesViewModel ConstructFeaturesViewModel = null;
        private FeatureType PreviousUsedFeatureType = FeatureType.Plane;

        public SphereOffsetUserControl()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Binds the control to the given view model. Initialize needs this assignment, since the
        /// parameterless constructor leaves the field null.
        /// </summary>
        public SphereOffsetUserControl(ConstructFeaturesViewModel featuresViewModel)
        {
            try
            {
                InitializeComponent();
                ConstructFeaturesViewModel = featuresViewModel;
                DataContext = featuresViewModel;

            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }

        public void Initialize()
        {
            try
            {
                this.ConstructFeaturesViewModel.FeatureNameOption1.Clear();
                this.ConstructFeaturesViewModel.FeatureNameOption2.Clear();

                List<string> sphereFeatures = new List<string>();
                List<string> ProjectedFeatures = new List<string>();
                var featureOrders = this.ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered();
                foreach (var feature in featureOrders)
                {
                    if (feature.FeatureDetails.Featuretype == FeatureType.Sphere)
                    {
                        sphereFeatures.Add(feature.FeatureDetails.FeatureName);
                    }
                }
                var SphereFeature1 = new System.Collections.ObjectModel.ObservableCollection<string>(sphereFeatures);
                this.ConstructFeaturesViewModel.FeatureNameOption1 = SphereFeature1;
                // Only a non-empty list gets index 0; with no spheres, FeatureName1 keeps its
                // earlier value.
                if (sphereFeatures.Count > 0)
                {
                    this.ConstructFeaturesViewModel.FeatureName1 = 0;
                }

                // Because spheres are left out here, no name from the first list can appear in the
                // second. Example: S1, P1, L1 and S2 give spheres S1 and S2, and a second list of
                // L1.
                foreach (var feature in featureOrders)
                {
                    if (feature.FeatureDetails.Featuretype != FeatureType.Point && feature.FeatureDetails.Featuretype != FeatureType.Sphere)
                    {
                        ProjectedFeatures.Add(feature.FeatureDetails.FeatureName);
                    }
                }
                var ProjectFeatures = new System.Collections.ObjectModel.ObservableCollection<string>(ProjectedFeatures);
                this.ConstructFeaturesViewModel.FeatureNameOption2 = ProjectFeatures;
                if (ProjectedFeatures.Count > 0)
                {
                    this.ConstructFeaturesViewModel.FeatureName2 = 0;
                }

                // Reached only if both lists were built without an exception. The reset clears any
                // offset left in the view model from an earlier use.
                this.ConstructFeaturesViewModel.CreateParam1Value = 0.0000;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
