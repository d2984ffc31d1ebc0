/*
 * Lets the user pick three planes for a point built as their intersection, narrowing each later
 * list by the earlier choices. Initialize puts every plane name into all three lists on the shared
 * view model. A change in SelectionBox1 rebuilds lists two and three without FeatureNameStr1. A
 * change in SelectionBox2 rebuilds list three without FeatureNameStr1 and FeatureNameStr2.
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
    public partial class PointThreePlanesUserControl : UserControl
    {
        FeatureType PreviousUsedFeatureType = FeatureType.Plane;
        public ConstructFeaturesViewModel ConstructFeaturesViewModel;

        public PointThreePlanesUserControl()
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

        public PointThreePlanesUserControl(ConstructFeaturesViewModel featuresViewModel)
        {
            try
            {
                InitializeComponent();
                ConstructFeaturesViewModel = featuresViewModel;
                this.DataContext = featuresViewModel;
                this.Unloaded += Exit_Click;
                // Each pair removes before adding, so a control that unloads and loads again ends
                // with one subscription per box.
                this.Loaded += (s, args) =>
                {
                    SelectionBox1.SelectionChanged -= FeatureComboBox1_SelectionChanged;
                    SelectionBox1.SelectionChanged += FeatureComboBox1_SelectionChanged;
                    SelectionBox2.SelectionChanged -= FeatureComboBox1_SelectionChanged2;
                    SelectionBox2.SelectionChanged += FeatureComboBox1_SelectionChanged2;
                };
                // Handlers are attached here and again on Loaded, and removed on Unloaded.
                SelectionBox1.SelectionChanged += FeatureComboBox1_SelectionChanged;
                SelectionBox2.SelectionChanged += FeatureComboBox1_SelectionChanged2;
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
                // Clears the collections the view model holds now before new ones are assigned; a
                // null one sends control to the catch and skips the rest.
                ConstructFeaturesViewModel.FeatureNameOption1.Clear();
                ConstructFeaturesViewModel.FeatureNameOption2.Clear();
                ConstructFeaturesViewModel.FeatureNameOption3.Clear();

                List<string> temp = new List<string>();
                List<APIFeatureBase> featureList1 = ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered();
                foreach (APIFeatureBase featureFromList in featureList1)
                {
                    if (featureFromList.FeatureDetails.Featuretype == FeatureType.Plane)
                    {
                        temp.Add(featureFromList.FeatureDetails.FeatureName);
                    }
                }
                ObservableCollection<string> temp1 = new ObservableCollection<string>(temp);
                // All three properties are given one collection, so the three lists match until a
                // selection handler replaces one.
                ConstructFeaturesViewModel.FeatureNameOption1 = temp1;
                ConstructFeaturesViewModel.FeatureNameOption2 = temp1;
                ConstructFeaturesViewModel.FeatureNameOption3 = temp1;

                ConstructFeaturesViewModel.FeatureName1 = 0;
                if (temp.Count > 0)
                {
                    ConstructFeaturesViewModel.FeatureName1 = 0;
                }

                // FeatureNameOption2 and FeatureNameOption3 were just assigned temp1, so both
                // tests match temp.Count > 0; with no planes, only FeatureName1 is set.
                if (ConstructFeaturesViewModel.FeatureNameOption2.Count > 0)
                {
                    ConstructFeaturesViewModel.FeatureName2 = 0;
                }

                if (ConstructFeaturesViewModel.FeatureNameOption3.Count > 0)
                {
                    ConstructFeaturesViewModel.FeatureName3 = 0;
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Example: planes [P1, P2, P3, P4] with FeatureNameStr1 = P1 give both FeatureNameOption2
        /// and FeatureNameOption3 the list [P2, P3, P4]. Only FeatureName2 is reset, and list three
        /// keeps every remaining name until the SelectionBox2 handler narrows it. There is no
        /// catch, so exceptions reach the event source.
        /// </summary>
        private void FeatureComboBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            List<string> temp = new List<string>();
            foreach (APIFeatureBase featureFromList in ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered())
            {
                if (featureFromList.FeatureDetails.Featuretype == FeatureType.Plane &&
                    featureFromList.FeatureDetails.FeatureName != ConstructFeaturesViewModel.FeatureNameStr1)
                {
                    temp.Add(featureFromList.FeatureDetails.FeatureName);
                }
            }
            ObservableCollection<string> temp1 = new ObservableCollection<string>(temp);
            ConstructFeaturesViewModel.FeatureNameOption2 = temp1;
            ConstructFeaturesViewModel.FeatureNameOption3 = temp1;

            if (temp.Count > 0)
            {
                ConstructFeaturesViewModel.FeatureName2 = 0;
            }

        }

        /// <summary>
        /// Continuing the example, FeatureNameStr1 = P1 and FeatureNameStr2 = P2 give
        /// FeatureNameOption3 = [P3, P4] and FeatureName3 = 0. With only P1 and P2 in the tree,
        /// list three is empty and FeatureName3 keeps its previous value.
        /// </summary>
        private void FeatureComboBox1_SelectionChanged2(object sender, SelectionChangedEventArgs e)
        {
            List<string> temp = new List<string>();
            foreach (APIFeatureBase featureFromList in ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered())
            {
                if (featureFromList.FeatureDetails.Featuretype == FeatureType.Plane &&
                    featureFromList.FeatureDetails.FeatureName != ConstructFeaturesViewModel.FeatureNameStr1 &&
                    featureFromList.FeatureDetails.FeatureName != ConstructFeaturesViewModel.FeatureNameStr2)
                {
                    temp.Add(featureFromList.FeatureDetails.FeatureName);
                }
            }
            ObservableCollection<string> temp1 = new ObservableCollection<string>(temp);
            ConstructFeaturesViewModel.FeatureNameOption3 = temp1;

            if (temp.Count > 0)
            {
                ConstructFeaturesViewModel.FeatureName3 = 0;
            }

        }



        /// <summary>
        /// Removes both handlers so an unloaded control stops rebuilding the shared lists.
        /// </summary>
        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            SelectionBox1.SelectionChanged -= FeatureComboBox1_SelectionChanged;
            SelectionBox2.SelectionChanged -= FeatureComboBox1_SelectionChanged2;
        }




    }
}
