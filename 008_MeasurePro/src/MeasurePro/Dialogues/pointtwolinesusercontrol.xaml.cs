/*
 * Lets the user pick two distinct lines for a point built as their intersection. Initialize loads
 * every line name from the tree model into both lists of the shared view model. When SelectionBox1
 * changes, FeatureComboBox1_SelectionChanged rebuilds the second list without the name in
 * FeatureNameStr1. The handler is attached in the constructor, attached again on Loaded and
 * detached on Unloaded.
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
    public partial class PointTwoLinesUserControl : UserControl
    {
        FeatureType PreviousUsedFeatureType = FeatureType.Plane;

        public ConstructFeaturesViewModel ConstructFeaturesViewModel;

        public PointTwoLinesUserControl()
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

        public PointTwoLinesUserControl(ConstructFeaturesViewModel featuresViewModel)
        {
            try
            {
                InitializeComponent();
                ConstructFeaturesViewModel = featuresViewModel;
                this.DataContext = featuresViewModel;
                this.Unloaded += Exit_Click;
                // Removing before adding leaves one subscription after Loaded, whether the
                // constructor already added one or the control reloads after Unloaded.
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
                // Acts on the collections the view model holds now, which may have been set by
                // another child control, before new ones are assigned; a null one sends control to
                // the catch.
                ConstructFeaturesViewModel.FeatureNameOption1.Clear();
                ConstructFeaturesViewModel.FeatureNameOption2.Clear();

                List<string> temp = new List<string>();
                List<APIFeatureBase> featureList1 = ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered();
                foreach (APIFeatureBase featureFromList in featureList1)
                {
                    if (featureFromList.FeatureDetails.Featuretype == FeatureType.Line)
                    {
                        temp.Add(featureFromList.FeatureDetails.FeatureName);
                    }
                }
                ObservableCollection<string> temp1 = new ObservableCollection<string>(temp);
                // Both properties are given one collection, so both lists match until the
                // selection handler assigns a new second list.
                ConstructFeaturesViewModel.FeatureNameOption1 = temp1;
                ConstructFeaturesViewModel.FeatureNameOption2 = temp1;

                // FeatureName1 becomes 0 whether or not any lines exist; FeatureName2 is set only
                // when FeatureNameOption2, just given the names in temp, is non-empty.
                ConstructFeaturesViewModel.FeatureName1 = 0;
                if (temp.Count > 0)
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
        /// Example: lines [L1, L2, L3] with FeatureNameStr1 = L2 give FeatureNameOption2 = [L1, L3]
        /// and FeatureName2 = 0. With a single line the list is empty and FeatureName2 is left as
        /// it was. There is no catch, so exceptions reach the event source.
        /// </summary>
        private void FeatureComboBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            {
                List<string> temp = new List<string>();
                foreach (APIFeatureBase featureFromList in ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered())
                {
                    if (featureFromList.FeatureDetails.Featuretype == FeatureType.Line &&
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
        }

        /// <summary>
        /// Detaching on Unloaded stops a removed control from replacing the shared second list.
        /// </summary>
        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            SelectionBox1.SelectionChanged -= FeatureComboBox1_SelectionChanged;
        }


    }
}
