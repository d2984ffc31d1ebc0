/*
 * Lets the user pick two distinct planes for a line built as their intersection. Initialize loads
 * every plane name into both lists on the shared view model. When the first combo box changes,
 * FeatureComboBox1_SelectionChanged rebuilds the second list without the name in FeatureNameStr1.
 * The handler is attached in the constructor, attached again on Loaded and detached on Unloaded.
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
    public partial class LineTwoPlanesUserControl : UserControl
    {
        FeatureType PreviousUsedFeatureType = FeatureType.Plane;
        public ConstructFeaturesViewModel ConstructFeaturesViewModel;

        public LineTwoPlanesUserControl()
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

        public LineTwoPlanesUserControl(ConstructFeaturesViewModel featuresViewModel)
        {
            try
            {
                InitializeComponent();
                ConstructFeaturesViewModel = featuresViewModel;
                this.DataContext = featuresViewModel;
                this.Unloaded += Exit_Click;
                // Removing before adding keeps one subscription: construction adds one, Loaded
                // leaves one, Unloaded removes it, and a later Loaded restores one.
                this.Loaded += (s, args) =>
                {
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
                // Clears whatever collections the view model holds now, which may have been set by
                // another child control, before new ones are assigned; if either is null the catch
                // logs and nothing below runs.
                ConstructFeaturesViewModel.FeatureNameOption1.Clear();
                ConstructFeaturesViewModel.FeatureNameOption2.Clear();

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
                // Both properties are given the same collection, so both lists show the same names
                // until the first combo box changes.
                ConstructFeaturesViewModel.FeatureNameOption1 = temp1;
                ConstructFeaturesViewModel.FeatureNameOption2 = temp1;

                ConstructFeaturesViewModel.FeatureName1 = 0;
                if (temp.Count > 0)
                {
                    ConstructFeaturesViewModel.FeatureName1 = 0;
                }

                // FeatureNameOption2 was just assigned temp1, which holds the names in temp; with
                // no planes FeatureName2 keeps its old value while FeatureName1 is still set to 0.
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
        /// Example: planes [P1, P2, P3] with FeatureNameStr1 = P1 give FeatureNameOption2 = [P2,
        /// P3] and FeatureName2 = 0; every plane whose name equals FeatureNameStr1 is left out.
        /// Only the second list is replaced. There is no catch here, so exceptions reach the code
        /// raising the event.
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
            if (temp.Count > 0)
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
