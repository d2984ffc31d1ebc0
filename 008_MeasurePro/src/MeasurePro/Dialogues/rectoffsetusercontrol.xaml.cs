/*
 * Prepares the view model for offsetting a rectangle. The first list holds rectangle names, the
 * second holds every feature that is neither a point nor a sphere, and the first parameter value
 * is reset to zero. Both lists come from one ordered read of the tree model, so they keep the
 * tree's order. Initialize must follow the view-model constructor, and any exception is logged and
 * not rethrown.
 */
using API.Globals;

using MeasurePro.ViewModels;

using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for RectOffsetUserControl.xaml
    /// </summary>
    public partial class RectOffsetUserControl : UserControl
    {
        public ConstructFeaturesViewModel ConstructFeaturesViewModel = null;
        private FeatureType PreviousUsedFeatureType = FeatureType.Plane;

        public RectOffsetUserControl()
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

        public RectOffsetUserControl(ConstructFeaturesViewModel featuresViewModel)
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

                List<string> rectangleFeatures = new List<string>();
                List<string> ProjectedFeatures = new List<string>();
                var featureOrders = this.ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered();
                foreach (var feature in featureOrders)
                {
                    if (feature.FeatureDetails.Featuretype == FeatureType.Rectangle)
                    {
                        rectangleFeatures.Add(feature.FeatureDetails.FeatureName);
                    }
                }
                var RectFeatures = new System.Collections.ObjectModel.ObservableCollection<string>(rectangleFeatures);
                this.ConstructFeaturesViewModel.FeatureNameOption1 = RectFeatures;
                // FeatureName1 is set to 0 only when a rectangle exists; with none, the old value
                // stays.
                if (rectangleFeatures.Count > 0)
                {
                    this.ConstructFeaturesViewModel.FeatureName1 = 0;
                }

                // Second pass over the same sequence. Since Rectangle is neither Point nor Sphere,
                // every rectangle in the first list also appears here, along with lines and other
                // non-point, non-sphere types. Example: R1, P1, L1 and a sphere S1 give a first
                // list of R1 and a second list of R1 and L1.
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

                // Runs after both lists are set, so an exception earlier in Initialize leaves the
                // previous parameter value in place.
                this.ConstructFeaturesViewModel.CreateParam1Value = 0.0000;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// The body is empty, so selection changes reaching this handler change nothing in the view
        /// model.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
