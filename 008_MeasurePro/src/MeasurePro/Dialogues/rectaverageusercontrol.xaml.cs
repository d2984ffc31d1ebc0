/*
 * Fills the view model's two name lists for averaging two rectangles, and keeps the second list
 * free of the name chosen in the first. Initialize takes the rectangle names from the tree model's
 * ordered features and gives them to both lists. After that, each selection change in
 * SelectionBox1 rebuilds the second list without the current first name. The handler is subscribed
 * in the constructor, removed on Unloaded and re-added on Loaded, and every method logs its
 * exceptions and does not rethrow them.
 */
using API.Globals;

using MeasurePro.ViewModels;

using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for RectAverageUserControl.xaml
    /// </summary>
    public partial class RectAverageUserControl : UserControl
    {
        /// <summary>
        /// Set only by the view-model constructor. The parameterless constructor leaves it null,
        /// and Initialize and the selection handler then reach it through a null reference, which
        /// their catch blocks log.
        /// </summary>
        public ConstructFeaturesViewModel ConstructFeaturesViewModel = null;
        private FeatureType PreviousUsedFeatureType = FeatureType.Plane;

        public RectAverageUserControl()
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

        public RectAverageUserControl(ConstructFeaturesViewModel featuresViewModel)
        {
            try
            {
                InitializeComponent();
                ConstructFeaturesViewModel = featuresViewModel;
                DataContext = featuresViewModel;

                // Unloaded removes the selection handler, and Loaded removes it and then adds it
                // back. After any unload and load cycle, SelectionBox1 therefore carries exactly
                // one subscription, and removing first stops the first Loaded from doubling the
                // one made below.
                Unloaded += Exit_Click;
                Loaded += (s, args) =>
                {
                    SelectionBox1.SelectionChanged -= FeatureComboBox1_SelectionChanged;
                    SelectionBox1.SelectionChanged += FeatureComboBox1_SelectionChanged;
                };
                SelectionBox1.SelectionChanged += FeatureComboBox1_SelectionChanged;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Must run after the view-model constructor. Names are kept in tree order, and both lists
        /// receive the same collection object, so the second list shares it until the selection
        /// handler replaces it.
        /// </summary>
        public void Initialize()
        {
            try
            {
                this.ConstructFeaturesViewModel.FeatureNameOption1.Clear();
                this.ConstructFeaturesViewModel.FeatureNameOption2.Clear();

                List<string> rectangleFeatures = new List<string>();
                var featureOrders = this.ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered();
                foreach (var feature in featureOrders)
                {
                    if (feature.FeatureDetails.Featuretype == FeatureType.Rectangle)
                    {
                        rectangleFeatures.Add(feature.FeatureDetails.FeatureName);
                    }
                }
                var AllFeatures = new System.Collections.ObjectModel.ObservableCollection<string>(rectangleFeatures);
                this.ConstructFeaturesViewModel.FeatureNameOption1 = AllFeatures;
                this.ConstructFeaturesViewModel.FeatureNameOption2 = AllFeatures;
                // Index 0 is set only when a name exists, so an empty list leaves FeatureName1 and
                // FeatureName2 as they were. The second check counts the same collection, so both
                // branches run or neither does.
                if (rectangleFeatures.Count > 0)
                {
                    this.ConstructFeaturesViewModel.FeatureName1 = 0;
                }

                if (this.ConstructFeaturesViewModel.FeatureNameOption2.Count > 0)
                {
                    this.ConstructFeaturesViewModel.FeatureName2 = 0;
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Example: rectangles R1, R2 and R3, with FeatureNameStr1 equal to R2, give a second list
        /// of R1 and R3, and FeatureName2 is set to 0, which is R1. Every feature whose name equals
        /// FeatureNameStr1 is dropped, so duplicate names all vanish together. If no name remains,
        /// FeatureName2 keeps its old value.
        /// </summary>
        private void FeatureComboBox1_SelectionChanged(object sender,
                                                     SelectionChangedEventArgs e)
        {
            try
            {
                List<string> rectangleFeatures = new List<string>();
                var featureOrders = this.ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered();
                foreach (var feature in featureOrders)
                {
                    if (feature.FeatureDetails.Featuretype == FeatureType.Rectangle &&
                        feature.FeatureDetails.FeatureName != ConstructFeaturesViewModel.FeatureNameStr1)
                    {
                        rectangleFeatures.Add(feature.FeatureDetails.FeatureName);
                    }
                }
                var rectangleFeature2 = new System.Collections.ObjectModel.ObservableCollection<string>(rectangleFeatures);
                ConstructFeaturesViewModel.FeatureNameOption2 = rectangleFeature2;
                if (rectangleFeatures.Count > 0)
                {
                    this.ConstructFeaturesViewModel.FeatureName2 = 0;
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        private void Exit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                SelectionBox1.SelectionChanged -= FeatureComboBox1_SelectionChanged;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
    }
}
