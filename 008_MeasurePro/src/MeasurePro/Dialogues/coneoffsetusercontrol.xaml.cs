/*
 * Sets up the cone offset panel. The first list holds the names of the Cone features, and the
 * second holds every feature whose type is neither Point nor Sphere, both in tree order.
 * CreateParam1Value is reset to 0. The tree is read once, and both filters run over that same
 * ordered list. Everything goes through ConstructFeaturesViewModel, which only the second
 * constructor sets, and Initialize logs and swallows any exception.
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
    /// Interaction logic for ConeOffsetUserControl.xaml
    /// </summary>
    public partial class ConeOffsetUserControl : UserControl
    {
        /// <summary>
        /// Null after the parameterless constructor, so Initialize would then only log a
        /// NullReferenceException.
        /// </summary>
        public ConstructFeaturesViewModel ConstructFeaturesViewModel;
        FeatureType PreviousUsedFeatureType = FeatureType.Plane;


        public ConeOffsetUserControl()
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
        public ConeOffsetUserControl(ConstructFeaturesViewModel featuresViewModel)
        {
            try
            {
                InitializeComponent();
                ConstructFeaturesViewModel = featuresViewModel;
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
                ConstructFeaturesViewModel.FeatureNameOption1.Clear();
                ConstructFeaturesViewModel.FeatureNameOption2.Clear();
                List<string> NameList = new List<string>();
                List<string> NameList2 = new List<string>();
                // Held in a local so that both passes see the same snapshot instead of querying
                // the tree twice.
                List<APIFeatureBase> features = ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered();
                foreach (var Feature in features)
                {
                    if (Feature.FeatureDetails.Featuretype == FeatureType.Cone)
                    {
                        NameList.Add(Feature.FeatureDetails.FeatureName);
                    }
                }

                ObservableCollection<string> ConstructFeatureDetail_ = new ObservableCollection<string>(NameList);
                ConstructFeaturesViewModel.FeatureNameOption1 = ConstructFeatureDetail_;
                // With no cones, FeatureName1 is not reset and keeps its earlier value.
                if (NameList.Count > 0)
                {
                    ConstructFeaturesViewModel.FeatureName1 = 0;
                }
                foreach (var Feature in features)
                {
                    // Cones pass this test too, so a cone can appear in both lists. Example: the
                    // tree [Cone1, Point1, Plane1, Sphere1] gives the first list Cone1 and the
                    // second list Cone1, Plane1.
                    if (Feature.FeatureDetails.Featuretype != FeatureType.Point && Feature.FeatureDetails.Featuretype != FeatureType.Sphere)
                    {
                        NameList2.Add(Feature.FeatureDetails.FeatureName);
                    }
                }
                ObservableCollection<string> ConstructFeatureDetail2 = new ObservableCollection<string>(NameList2);
                ConstructFeaturesViewModel.FeatureNameOption2 = ConstructFeatureDetail2;
                // As with the first list, FeatureName2 is set only when there is at least one
                // entry.
                if (NameList2.Count > 0)
                {
                    ConstructFeaturesViewModel.FeatureName2 = 0;
                }
                // Reset on every Initialize, which overwrites any offset entered earlier.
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
