/*
 * Sets up the sphere-from-point-and-radius panel. Its one drop-down lists the names of the Point
 * features from TreeModel.GetAllFeatureOrdered, in that order, and CreateParam1Value is reset to
 * 0. All state is in ConstructFeaturesViewModel, which only the second constructor sets, so
 * Initialize must be called after that constructor. Failures are logged and swallowed.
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
    /// Interaction logic for SpherePointRadiusUserControl.xaml
    /// </summary>
    public partial class SpherePointRadiusUserControl : UserControl
    {
        /// <summary>
        /// Null after the parameterless constructor, so Initialize would then only log a
        /// NullReferenceException.
        /// </summary>
        public ConstructFeaturesViewModel ConstructFeaturesViewModel;
        FeatureType PreviousUsedFeatureType = FeatureType.Plane;

        public SpherePointRadiusUserControl()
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

        public SpherePointRadiusUserControl(ConstructFeaturesViewModel featuresViewModel)
        {
            try
            {
                InitializeComponent();
                ConstructFeaturesViewModel = featuresViewModel;
                // The bindings and this code-behind use the same view-model instance.
                DataContext = featuresViewModel;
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
                // Only the first list is rebuilt here, and FeatureNameOption2 is not changed.
                ConstructFeaturesViewModel.FeatureNameOption1.Clear();
                List<string> NameList = new List<string>();
                foreach (var Feature in ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered())
                {
                    if (Feature.FeatureDetails.Featuretype == FeatureType.Point)
                    {
                        NameList.Add(Feature.FeatureDetails.FeatureName);
                    }
                }
                ObservableCollection<string> ConstructFeatureDetail = new ObservableCollection<string>(NameList);
                ConstructFeaturesViewModel.FeatureNameOption1 = ConstructFeatureDetail;
                // Example: the tree [Point1, Plane1, Point2] gives the list Point1, Point2 and
                // FeatureName1 0. With no points, FeatureName1 keeps its old value.
                if (NameList.Count > 0)
                {
                    ConstructFeaturesViewModel.FeatureName1 = 0;
                }
                // Written on every Initialize, which overwrites any radius entered before the
                // panel was initialized again.
                ConstructFeaturesViewModel.CreateParam1Value = 0;

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

    }
}
