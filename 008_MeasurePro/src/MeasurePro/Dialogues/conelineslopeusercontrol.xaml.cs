/*
 * Fills the first drop-down of the cone-from-line-and-slope panel with the names of the Line
 * features that TreeModel.GetAllFeatureOrdered returns, in that order. It also writes fixed
 * starting values into two numeric create parameters. All state sits in
 * ConstructFeaturesViewModel, which only the second constructor sets, and Initialize must run
 * after that constructor.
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
    /// Interaction logic for ConeLineSlopeUserControl.xaml
    /// </summary>
    public partial class ConeLineSlopeUserControl : UserControl
    {
        /// <summary>
        /// Null after the parameterless constructor, in which case Initialize only logs a
        /// NullReferenceException.
        /// </summary>
        public ConstructFeaturesViewModel ConstructFeaturesViewModel;
        FeatureType PreviousUsedFeatureType = FeatureType.Plane;

        public ConeLineSlopeUserControl()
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

        public ConeLineSlopeUserControl(ConstructFeaturesViewModel featuresViewModel)
        {
            try
            {
                InitializeComponent();
                ConstructFeaturesViewModel = featuresViewModel;
                // The XAML bindings and Initialize work on the same view-model instance.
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
                // Only the first list is touched here, so FeatureNameOption2 keeps whatever it
                // held before.
                ConstructFeaturesViewModel.FeatureNameOption1.Clear();
                List<string> NameList = new List<string>();
                foreach (var Feature in ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered())
                {
                    if (Feature.FeatureDetails.Featuretype == FeatureType.Line)
                    {
                        NameList.Add(Feature.FeatureDetails.FeatureName);
                    }
                }
                ObservableCollection<string> ConstructFeatureDetail = new ObservableCollection<string>(NameList);
                ConstructFeaturesViewModel.FeatureNameOption1 = ConstructFeatureDetail;
                // Example: the tree [Line1, Circle1, Line2] gives the list Line1, Line2 and
                // FeatureName1 0. With no lines, FeatureName1 keeps its previous value.
                if (NameList.Count > 0)
                {
                    ConstructFeaturesViewModel.FeatureName1 = 0;
                }
                // These values are written on every call, which overwrites anything entered before
                // the panel was initialized again.
                ConstructFeaturesViewModel.CreateParam2Value = 45;
                ConstructFeaturesViewModel.CreateParam3Value = 0;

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
