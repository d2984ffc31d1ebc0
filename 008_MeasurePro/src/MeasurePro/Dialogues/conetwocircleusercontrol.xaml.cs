/*
 * Sets up the panel that builds a cone from two circles. Both drop-down lists are filled with the
 * names of the Circle features from TreeModel.GetAllFeatureOrdered, in that order. Each change in
 * the first box rebuilds the second list without the circle named in the first. State is shared
 * through ConstructFeaturesViewModel, so the view-model constructor must be used and Initialize
 * called first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using API.Globals;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for ConeTwoCircleUserControl.xaml
    /// </summary>
    public partial class ConeTwoCirclesUserControl : UserControl
    {
        /// <summary>
        /// Set only by the view-model constructor. After the parameterless constructor it is null,
        /// and Initialize then only logs the resulting exception.
        /// </summary>
        public ConstructFeaturesViewModel ConstructFeaturesViewModel;
        FeatureType PreviousUsedFeatureType = FeatureType.Plane;
        public ConeTwoCirclesUserControl()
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

        public ConeTwoCirclesUserControl(ConstructFeaturesViewModel featuresViewModel)
        {
            try
            {
                InitializeComponent();
                ConstructFeaturesViewModel = featuresViewModel;
                DataContext = featuresViewModel;
                // Detaching on Unloaded stops a panel that is no longer shown from rewriting
                // FeatureNameOption2 when the first box changes.
                Unloaded += Exit_Click;
                Loaded += (s, args) =>
                {
                    // Removing before adding keeps a single subscription, because the constructor
                    // below has already attached the handler.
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

        public void Initialize()
        {
            try
            {
                ConstructFeaturesViewModel.FeatureNameOption1.Clear();
                ConstructFeaturesViewModel.FeatureNameOption2.Clear();
                List<string> NameList = new List<string>();
                foreach (var Feature in ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered())
                {
                    if (Feature.FeatureDetails.Featuretype == FeatureType.Circle)
                    {
                        NameList.Add(Feature.FeatureDetails.FeatureName);
                    }
                }
                ObservableCollection<string> ConstructFeatureDetail = new ObservableCollection<string>(NameList);
                ConstructFeaturesViewModel.FeatureNameOption1 = ConstructFeatureDetail;
                // Both boxes share one collection until the selection handler replaces the second
                // with a filtered copy.
                ConstructFeaturesViewModel.FeatureNameOption2 = ConstructFeatureDetail;
                // With no circles, neither index is reset.
                if (NameList.Count > 0)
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
        /// Example: circles C1, C2 and C3 with FeatureNameStr1 "C1" give the list C2, C3 and
        /// FeatureName2 0. When the selected circle is the only one, the list is empty and
        /// FeatureName2 is left unchanged. Exceptions here are not caught.
        /// </summary>
        private void FeatureComboBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            List<string> NameList = new List<string>();
            foreach (var Feature in ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered())
            {
                // Matching is by name, so a second circle with the same name is dropped as well.
                if (Feature.FeatureDetails.Featuretype == FeatureType.Circle && Feature.FeatureDetails.FeatureName != ConstructFeaturesViewModel.FeatureNameStr1)
                {
                    NameList.Add(Feature.FeatureDetails.FeatureName);
                }
            }
            ObservableCollection<string> ConstructFeatureDetail = new ObservableCollection<string>(NameList);
            ConstructFeaturesViewModel.FeatureNameOption2 = ConstructFeatureDetail;
            if (NameList.Count > 0)
            {
                ConstructFeaturesViewModel.FeatureName2 = 0;
            }
        }

        /// <summary>
        /// Attached to Unloaded in the constructor, so it runs when the control leaves the visual
        /// tree.
        /// </summary>
        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            SelectionBox1.SelectionChanged -= FeatureComboBox1_SelectionChanged;
        }
    }
}
