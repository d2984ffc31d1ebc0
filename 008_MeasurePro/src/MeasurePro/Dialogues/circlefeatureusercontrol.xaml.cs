/*
 * Lists the tree model's features as two sets of names for building a circle by intersection:
 * cone, cylinder and sphere names in the first list and plane names in the second, both in the
 * order GetAllFeatureOrdered returns. The control shares ConstructFeaturesViewModel with its host
 * and sets it as DataContext, so its XAML bindings resolve against the lists and indices written
 * here. The host creates it with the view model, adds it to its grid, then calls Initialize.
 */
using API.Globals;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace MeasurePro.Dialogues
{
    public partial class CircleFeatureUserControl : UserControl
    {
        FeatureType PreviousUsedFeatureType = FeatureType.Plane;
        public ConstructFeaturesViewModel ConstructFeaturesViewModel;

        public CircleFeatureUserControl()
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
        /// <summary>
        /// Takes the view model that the parent control also holds; the parameterless constructor
        /// leaves ConstructFeaturesViewModel null, so Initialize on such an instance throws and the
        /// catch only logs.
        /// </summary>
        public CircleFeatureUserControl(ConstructFeaturesViewModel featuresViewModel)
        {
            try
            {
                InitializeComponent();
                ConstructFeaturesViewModel = featuresViewModel;
                this.DataContext = featuresViewModel;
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
                List<string> temp = new List<string>();
                List<string> temp1 = new List<string>();
                // Both lists come from this one ordered list; for example features [Plane A,
                // Cylinder B, Sphere C, Plane D] give FeatureNameOption1 = [B, C] and
                // FeatureNameOption2 = [A, D].
                List<APIFeatureBase> featureList1 = ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered();

                foreach (APIFeatureBase featureFromList in featureList1)
                {
                    if (featureFromList.FeatureDetails.Featuretype == FeatureType.Cone ||
                        featureFromList.FeatureDetails.Featuretype == FeatureType.Cylinder ||
                        featureFromList.FeatureDetails.Featuretype == FeatureType.Sphere)
                    {
                        temp.Add(featureFromList.FeatureDetails.FeatureName);
                    }
                }
                // The view model's list properties are given new collections rather than being
                // filled in place, and nothing here clears the earlier ones.
                ObservableCollection<string> temp2 = new ObservableCollection<string>(temp);
                ConstructFeaturesViewModel.FeatureNameOption1 = temp2;

                foreach (APIFeatureBase featureFromList in featureList1)
                {
                    if (featureFromList.FeatureDetails.Featuretype == FeatureType.Plane)
                    {
                        temp1.Add(featureFromList.FeatureDetails.FeatureName);
                    }
                }
                ObservableCollection<string> temp3 = new ObservableCollection<string>(temp1);
                ConstructFeaturesViewModel.FeatureNameOption2 = temp3;

                // Both indices go back to 0 even when a list is empty, so the first entry, if
                // there is one, is preselected.
                ConstructFeaturesViewModel.FeatureName1 = 0;
                ConstructFeaturesViewModel.FeatureName2 = 0;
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
