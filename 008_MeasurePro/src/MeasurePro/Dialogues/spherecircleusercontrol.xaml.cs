/*
 * Fills the single drop-down of the sphere-from-circle panel with the names of the Circle features
 * from TreeModel.GetAllFeatureOrdered, in that order. It reads and writes only
 * ConstructFeaturesViewModel, which only the second constructor sets, so Initialize must run after
 * that constructor. Exceptions in the constructors and in Initialize are logged and not rethrown.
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
    /// Interaction logic for SphereCircleUserControl.xaml
    /// </summary>
    public partial class SphereCircleUserControl : UserControl
    {
        /// <summary>
        /// Null after the parameterless constructor, in which case Initialize only logs a
        /// NullReferenceException.
        /// </summary>
        public ConstructFeaturesViewModel ConstructFeaturesViewModel;
        FeatureType PreviousUsedFeatureType = FeatureType.Plane;

        public SphereCircleUserControl()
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
        public SphereCircleUserControl(ConstructFeaturesViewModel featuresViewModel)
        {
            try
            {
                InitializeComponent();
                ConstructFeaturesViewModel = featuresViewModel;
                // The XAML bindings use this same instance, so values set in Initialize are the
                // ones the panel shows.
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
                // FeatureNameOption2 is left untouched and keeps whatever it held before.
                ConstructFeaturesViewModel.FeatureNameOption1.Clear();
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
                // Example: the tree [Circle1, Cone1, Circle2] gives the list Circle1, Circle2 and
                // FeatureName1 0. With no circles, FeatureName1 is not reset.
                if (NameList.Count > 0)
                {
                    ConstructFeaturesViewModel.FeatureName1 = 0;
                }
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
