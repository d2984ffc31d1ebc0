/*
 * Fills the two feature pickers of the plane-average dialogue from the main window's feature tree,
 * reached through the ConstructFeaturesViewModel that is also the binding context. Initialize
 * offers every Plane feature in both lists. After that, each selection change in SelectionBox1
 * rebuilds the second list without the name held in FeatureNameStr1, so the two picks differ by
 * name. The handler is attached in the constructor, re-attached on Loaded and detached on
 * Unloaded. Initialize and the handler need the view-model constructor, because the parameterless
 * one leaves that field null.
 */
using API;
using API.Globals;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for PlaneAverageUserControl.xaml
    /// </summary>
    public partial class PlaneAverageUserControl : UserControl
    {
        /// <summary>
        /// Set only by the view-model constructor. Initialize and the selection handler read the
        /// feature tree through it and write both option lists and both positions into it.
        /// </summary>
        public ConstructFeaturesViewModel ConstructFeaturesViewModel;
        private FeatureType PreviousUsedFeatureType = FeatureType.Plane;

        /// <summary>
        /// Builds the XAML only. Any exception is logged and swallowed, and no view model or
        /// handler is attached.
        /// </summary>
        public PlaneAverageUserControl()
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
        public PlaneAverageUserControl(ConstructFeaturesViewModel featuresViewModel)
        {
            try
            {
                InitializeComponent();
                ConstructFeaturesViewModel = featuresViewModel;
                DataContext = featuresViewModel;
                // Unloaded detaches the handler and Loaded adds it back, so a control that is
                // removed and shown again still reacts to the first picker.
                this.Unloaded += Exit_Click;
                this.Loaded += (s, args) =>
                {
                    // Removing before adding keeps exactly one subscription: on first load the
                    // constructor's subscription is removed and re-added, so one change does not
                    // rebuild the list twice.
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
                // Empties the collections the view model holds before new ones are built, so if
                // reading the tree below throws, the catch leaves both pickers empty.
                ConstructFeaturesViewModel.FeatureNameOption1.Clear();
                ConstructFeaturesViewModel.FeatureNameOption2.Clear();
                List<string> FeatureListOption = new List<string>();
                var FeatureTree = ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered();
                foreach (APIFeatureBase featurebase in FeatureTree)
                {
                    // Only Plane features qualify, and names keep the order in which
                    // GetAllFeatureOrdered returns them.
                    if (featurebase.FeatureDetails.Featuretype == FeatureType.Plane) { FeatureListOption.Add(featurebase.FeatureDetails.FeatureName); }
                }
                var ObservedFeatureListOption = new System.Collections.ObjectModel.ObservableCollection<string>(FeatureListOption);
                // Both pickers are handed the same collection object, so they offer the same
                // planes until the first selection change replaces the second list.
                ConstructFeaturesViewModel.FeatureNameOption1 = ObservedFeatureListOption;
                ConstructFeaturesViewModel.FeatureNameOption2 = ObservedFeatureListOption;

                // 0 is written only when at least one plane exists. With none, FeatureName1 and
                // FeatureName2 keep their previous values.
                if(FeatureListOption.Count > 0) ConstructFeaturesViewModel.FeatureName1 = 0;
                if (ConstructFeaturesViewModel.FeatureNameOption2.Count > 0) ConstructFeaturesViewModel.FeatureName2 = 0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        private void FeatureComboBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // Example: planes P1, P2 and P3 with FeatureNameStr1 "P2" give a second list of P1 and
            // P3, and FeatureName2 becomes 0. With only P2 in the tree the list is empty and
            // FeatureName2 is left as it was.
            List<string> FeatureListOption = new List<string>();
            var FeatureTree = ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered();
            foreach (APIFeatureBase featurebase in FeatureTree)
            {
                if (featurebase.FeatureDetails.Featuretype == FeatureType.Plane && featurebase.FeatureDetails.FeatureName != ConstructFeaturesViewModel.FeatureNameStr1) { FeatureListOption.Add(featurebase.FeatureDetails.FeatureName); }
            }
            var ObservedFeatureListOption = new System.Collections.ObjectModel.ObservableCollection<string>(FeatureListOption);
            ConstructFeaturesViewModel.FeatureNameOption2 = ObservedFeatureListOption; 
            if(FeatureListOption.Count > 0)ConstructFeaturesViewModel.FeatureName2 = 0;
        }
        void Exit_Click(object sender, RoutedEventArgs e)
        {
            // Paired with the Loaded handler, which puts this subscription back when the control
            // is shown again.
            SelectionBox1.SelectionChanged -= this.FeatureComboBox1_SelectionChanged;
        }
    }
}
