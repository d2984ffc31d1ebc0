/*
 * Drives three cascading point pickers for building a rectangle from three points. Initialize
 * loads every point name, in tree order, into all three view-model lists. After that, a change in
 * SelectionBox1 rebuilds list 2 without the first name, and a change in SelectionBox2 rebuilds
 * list 3 without the first and second names. The two handlers are subscribed in the constructor,
 * removed on Unloaded and re-added on Loaded. Unlike Initialize, the handlers have no try/catch,
 * so their exceptions propagate out of the event.
 */
using API.Globals;

using MeasurePro.ViewModels;

using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for RectThreePointsUserControl.xaml
    /// </summary>
    public partial class RectThreePointsUserControl : UserControl
    {
        public ConstructFeaturesViewModel ConstructFeaturesViewModel = null;
        private FeatureType PreviousUsedFeatureType = FeatureType.Plane;
        private bool ignore;

        public RectThreePointsUserControl()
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

        public RectThreePointsUserControl(ConstructFeaturesViewModel featuresViewModel)
        {
            try
            {
                InitializeComponent();
                ConstructFeaturesViewModel = featuresViewModel;
                DataContext = featuresViewModel;

                // Loaded removes each handler before adding it. The subscriptions made below
                // therefore stay single on first load, and a load after an unload restores exactly
                // one per box.
                Unloaded += Exit_Click;
                Loaded += (s, args) =>
                {
                    SelectionBox1.SelectionChanged -= FeatureComboBox1_SelectionChanged;
                    SelectionBox1.SelectionChanged += FeatureComboBox1_SelectionChanged;
                    SelectionBox2.SelectionChanged -= FeatureComboBox2_SelectionChanged;
                    SelectionBox2.SelectionChanged += FeatureComboBox2_SelectionChanged;
                };

                SelectionBox1.SelectionChanged += FeatureComboBox1_SelectionChanged;
                SelectionBox2.SelectionChanged += FeatureComboBox2_SelectionChanged;

                ignore = false;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// All three lists receive the same collection object, so they share it until a handler
        /// replaces list 2 or list 3. The Count checks on lists 2 and 3 read that shared
        /// collection, so they match pointFeatures.Count.
        /// </summary>
        public void Initialize()
        {
            try
            {
                this.ConstructFeaturesViewModel.FeatureNameOption1.Clear();
                this.ConstructFeaturesViewModel.FeatureNameOption2.Clear();
                this.ConstructFeaturesViewModel.FeatureNameOption3.Clear();
                List<string> pointFeatures = new List<string>();
                var featureOrders = this.ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered();
                foreach (var feature in featureOrders)
                {
                    if (feature.FeatureDetails.Featuretype == FeatureType.Point)
                    {
                        pointFeatures.Add(feature.FeatureDetails.FeatureName);
                    }
                }
                var AllFeatures = new System.Collections.ObjectModel.ObservableCollection<string>(pointFeatures);
                this.ConstructFeaturesViewModel.FeatureNameOption1 = AllFeatures;
                this.ConstructFeaturesViewModel.FeatureNameOption2 = AllFeatures;
                this.ConstructFeaturesViewModel.FeatureNameOption3 = AllFeatures;
                if (pointFeatures.Count > 0)
                {
                    this.ConstructFeaturesViewModel.FeatureName1 = 0;
                }

                if (this.ConstructFeaturesViewModel.FeatureNameOption2.Count > 0)
                {
                    this.ConstructFeaturesViewModel.FeatureName2 = 0;
                }

                if (this.ConstructFeaturesViewModel.FeatureNameOption3.Count > 0)
                {
                    this.ConstructFeaturesViewModel.FeatureName3 = 0;
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Rebuilds list 2 from the point names that differ from FeatureNameStr1. Example: points
        /// P1 to P4, with FeatureNameStr1 equal to P1, give P2, P3 and P4, and FeatureName2 is set
        /// to 0, which is P2. With only P1 in the tree, list 2 becomes empty and FeatureName2 keeps
        /// its old value.
        /// </summary>
        private void FeatureComboBox1_SelectionChanged(object sender,
                                                     SelectionChangedEventArgs e)
        {
            {
                List<string> pointFeatures = new List<string>();
                var featureOrders = this.ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered();
                foreach (var feature in featureOrders)
                {
                    if (feature.FeatureDetails.Featuretype == FeatureType.Point &&
                    feature.FeatureDetails.FeatureName != ConstructFeaturesViewModel.FeatureNameStr1)
                    {
                        pointFeatures.Add(feature.FeatureDetails.FeatureName);
                    }
                }
                var Point2Feature = new System.Collections.ObjectModel.ObservableCollection<string>(pointFeatures);
                ConstructFeaturesViewModel.FeatureNameOption2 = Point2Feature;
                if (pointFeatures.Count > 0)
                {
                    this.ConstructFeaturesViewModel.FeatureName2 = 0;
                }
            }
        }

        /// <summary>
        /// Rebuilds list 3 without both current names, reading FeatureNameStr1 and FeatureNameStr2
        /// when the event fires. Continuing the example, with P1 and P2 chosen, list 3 is P3 and
        /// P4, and FeatureName3 becomes 0, which is P3. All features sharing either name are
        /// dropped, so duplicates of a chosen name never reach list 3.
        /// </summary>
        private void FeatureComboBox2_SelectionChanged(object sender,
                                                     SelectionChangedEventArgs e)
        {
            {
                List<string> pointFeatures = new List<string>();
                var featureOrders = this.ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered();
                foreach (var feature in featureOrders)
                {
                    if (feature.FeatureDetails.Featuretype == FeatureType.Point &&
                        feature.FeatureDetails.FeatureName != ConstructFeaturesViewModel.FeatureNameStr1 &&
                        feature.FeatureDetails.FeatureName != ConstructFeaturesViewModel.FeatureNameStr2)
                    {
                        pointFeatures.Add(feature.FeatureDetails.FeatureName);
                    }
                }
                var Point3Feature = new System.Collections.ObjectModel.ObservableCollection<string>(pointFeatures);
                ConstructFeaturesViewModel.FeatureNameOption3 = Point3Feature;
                if (pointFeatures.Count > 0)
                {
                    this.ConstructFeaturesViewModel.FeatureName3 = 0;
                }
            }
        }

        /// <summary>
        /// Bound to Unloaded. Once both handlers are removed, selection changes no longer rebuild
        /// lists 2 and 3 until Loaded adds the handlers back.
        /// </summary>
        private void Exit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            SelectionBox1.SelectionChanged -= FeatureComboBox1_SelectionChanged;
            SelectionBox2.SelectionChanged -= FeatureComboBox2_SelectionChanged;
        }
    }
}
