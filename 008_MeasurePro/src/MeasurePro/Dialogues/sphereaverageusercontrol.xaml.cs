/*
 * Sets up the panel for averaging two spheres. Both drop-down lists are filled with the names of
 * the Sphere features from TreeModel.GetAllFeatureOrdered, in that order. Each change in the first
 * box rebuilds the second list so that it omits the sphere named in the first. State lives in
 * ConstructFeaturesViewModel, so the view-model constructor must be used and Initialize called
 * before the lists are filled.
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
    /// Interaction logic for SphereAverageUserControl.xaml
    /// </summary>
    public partial class SphereAverageUserControl : UserControl
    {
        /// <summary>
        /// Set only by the second constructor. When the parameterless constructor is used it is
        /// null, and Initialize then only logs a NullReferenceException.
        /// </summary>
        public ConstructFeaturesViewModel ConstructFeaturesViewModel;
        FeatureType PreviousUsedFeatureType = FeatureType.Plane;

        public SphereAverageUserControl()
        {
            try
            {
                // Failures are logged and swallowed, so a partly built control can still be
                // returned.
                InitializeComponent();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }


        }
        /// <summary>
        /// The filter on the first box is attached in this constructor and again on Loaded, and is
        /// detached on Unloaded.
        /// </summary>
        public SphereAverageUserControl(ConstructFeaturesViewModel featuresViewModel)
        {
            try
            {
                InitializeComponent();
                ConstructFeaturesViewModel = featuresViewModel;
                DataContext = featuresViewModel;
                Unloaded += Exit_Click;
                Loaded += (s, args) =>
                {
                    // Removing first means the handler that the constructor already attached is
                    // not subscribed a second time.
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
                    if (Feature.FeatureDetails.Featuretype == FeatureType.Sphere)
                    {
                        NameList.Add(Feature.FeatureDetails.FeatureName);
                    }
                }
                ObservableCollection<string> ConstructFeatureDetail = new ObservableCollection<string>(NameList);
                ConstructFeaturesViewModel.FeatureNameOption1 = ConstructFeatureDetail;
                // One shared instance backs both boxes until FeatureComboBox1_SelectionChanged
                // assigns a filtered collection to the second.
                ConstructFeaturesViewModel.FeatureNameOption2 = ConstructFeatureDetail;
                // With no spheres, FeatureName1 and FeatureName2 keep their earlier values.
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
        /// Example: spheres S1 and S2 with FeatureNameStr1 "S2" give the list S1 and FeatureName2
        /// 0. A single sphere that is already selected leaves an empty list and an unchanged
        /// FeatureName2. Nothing here is caught.
        /// </summary>
        private void FeatureComboBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            List<string> NameList = new List<string>();
            foreach (var Feature in ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered())
            {
                // Comparison is by name, so any sphere sharing the selected name is also left out.
                if (Feature.FeatureDetails.Featuretype == FeatureType.Sphere && Feature.FeatureDetails.FeatureName != ConstructFeaturesViewModel.FeatureNameStr1)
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

        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            SelectionBox1.SelectionChanged -= FeatureComboBox1_SelectionChanged;

        }
    }
}
