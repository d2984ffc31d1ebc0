/*
 * Sets up the panel for averaging two cones. Both drop-down lists are filled with the names of the
 * Cone features that TreeModel.GetAllFeatureOrdered returns, kept in that order. Each time the
 * first box changes, the second list is rebuilt without the cone named in the first. All state
 * lives in the shared ConstructFeaturesViewModel, so the view-model constructor must be used and
 * Initialize called before the lists hold anything.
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
    /// Interaction logic for ConeAverageUserControl.xaml
    /// </summary>
    public partial class ConeAverageUserControl : UserControl
    {
        /// <summary>
        /// Set only by the view-model constructor. After the parameterless constructor it stays
        /// null, so Initialize fails with a NullReferenceException that its catch block logs.
        /// </summary>
        public ConstructFeaturesViewModel ConstructFeaturesViewModel;
        FeatureType PreviousUsedFeatureType = FeatureType.Plane;
        public ConeAverageUserControl()
        {
            try
            {
                // A failure here is logged and swallowed, so the caller still gets a control that
                // may be only partly built.
                InitializeComponent();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }

        public ConeAverageUserControl(ConstructFeaturesViewModel featuresViewModel)
        {
            try
            {
                InitializeComponent();
                ConstructFeaturesViewModel = featuresViewModel;
                // The XAML bindings and this code-behind read and write the same view-model
                // instance.
                DataContext = featuresViewModel;
                // The handler is detached on unload, so hidden panels stop editing the second
                // list, and attached again on load.
                Unloaded += Exit_Click;
                Loaded += (s, args) =>
                {
                    // Removing before adding keeps exactly one subscription, because the
                    // constructor has already attached the handler and the first Loaded would
                    // otherwise add a second copy.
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
                    if (Feature.FeatureDetails.Featuretype == FeatureType.Cone)
                    {
                        NameList.Add(Feature.FeatureDetails.FeatureName);
                    }
                }
                ObservableCollection<string> ConstructFeatureDetail = new ObservableCollection<string>(NameList);
                // Both properties get one shared instance, so the boxes list the same names until
                // FeatureComboBox1_SelectionChanged gives the second box its own filtered
                // collection.
                ConstructFeaturesViewModel.FeatureNameOption1 = ConstructFeatureDetail;
                ConstructFeaturesViewModel.FeatureNameOption2 = ConstructFeatureDetail;
                // With no cones, FeatureName1 and FeatureName2 are not reset and keep their
                // earlier values.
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
        /// Example: cones A, B and C with FeatureNameStr1 "B" give the list A, C and FeatureName2
        /// 0. If the only cone is the selected one, the list is empty and FeatureName2 is left
        /// unchanged. Unlike Initialize, this handler catches no exceptions.
        /// </summary>
        private void FeatureComboBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            List<string> NameList = new List<string>();
            foreach (var Feature in ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered())
            {
                // Exclusion is by name, so any other cone with the same name is dropped as well.
                if (Feature.FeatureDetails.Featuretype == FeatureType.Cone && Feature.FeatureDetails.FeatureName != ConstructFeaturesViewModel.FeatureNameStr1)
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
