/*
 * Fills the two feature pickers of the slot-from-two-circles dialogue from the main window's
 * feature tree, read through the ConstructFeaturesViewModel that is also the binding context.
 * Initialize offers every Point feature in both lists. Each later selection change in
 * SelectionBox1 rebuilds the second list without the name held in FeatureNameStr1, so the two
 * picks differ by name. The handler is attached in the constructor, re-attached on Loaded and
 * removed on Unloaded. Initialize and the handler need the view-model constructor, because the
 * parameterless one leaves that field null.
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
    /// Interaction logic for SlotTwoCircleUserControl.xaml
    /// </summary>
    public partial class SlotTwoCirclesUserControl : UserControl
    {
        /// <summary>
        /// Set only by the view-model constructor. Initialize and the selection handler read the
        /// tree through it and write the lists and positions into it.
        /// </summary>
        public ConstructFeaturesViewModel ConstructFeaturesViewModel;
        private FeatureType PreviousUsedFeatureType = FeatureType.Plane;

        /// <summary>
        /// Builds the XAML only. An exception is logged and swallowed, and no view model or handler
        /// is attached.
        /// </summary>
        public SlotTwoCirclesUserControl()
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
        public SlotTwoCirclesUserControl(ConstructFeaturesViewModel featuresViewModel)
        {
            try
            {
                InitializeComponent();
                ConstructFeaturesViewModel = featuresViewModel;
                DataContext = featuresViewModel;
                // Detaching on Unloaded and re-attaching on Loaded keeps the second list reacting
                // to the first picker when the control is shown again.
                this.Unloaded += Exit_Click;
                this.Loaded += (s, args) =>
                {
                    // Removing before adding keeps one subscription despite the constructor's own,
                    // so one selection change rebuilds the list only once.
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
                // Clears the current collections first, so if reading the tree throws, the catch
                // leaves both pickers empty.
                ConstructFeaturesViewModel.FeatureNameOption1.Clear();
                ConstructFeaturesViewModel.FeatureNameOption2.Clear();
                List<string> FeatureListOption = new List<string>();
                var FeatureTree = ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered();
                foreach (APIFeatureBase featurebase in FeatureTree)
                {
                    // The filter accepts only Point features, in the order GetAllFeatureOrdered
                    // yields them.
                    if (featurebase.FeatureDetails.Featuretype == FeatureType.Point) { FeatureListOption.Add(featurebase.FeatureDetails.FeatureName); }
                }
                var ObservedFeatureListOption = new System.Collections.ObjectModel.ObservableCollection<string>(FeatureListOption);
                // Both pickers receive the same collection object and list the same points until
                // the first selection change replaces the second list.
                ConstructFeaturesViewModel.FeatureNameOption1 = ObservedFeatureListOption;
                ConstructFeaturesViewModel.FeatureNameOption2 = ObservedFeatureListOption;

                // 0 is set only when at least one point exists. With none, FeatureName1 and
                // FeatureName2 keep their previous values.
                if (FeatureListOption.Count > 0) ConstructFeaturesViewModel.FeatureName1 = 0;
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

            // Example: points A, B and C with FeatureNameStr1 "B" give a second list of A and C,
            // and FeatureName2 becomes 0. If B is the only point, the list is empty and
            // FeatureName2 stays as it was.
            List<string> FeatureListOption = new List<string>();
            var FeatureTree = ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered();
            foreach (APIFeatureBase featurebase in FeatureTree)
            {
                if (featurebase.FeatureDetails.Featuretype == FeatureType.Point && featurebase.FeatureDetails.FeatureName != ConstructFeaturesViewModel.FeatureNameStr1) { FeatureListOption.Add(featurebase.FeatureDetails.FeatureName); }
            }
            var ObservedFeatureListOption = new System.Collections.ObjectModel.ObservableCollection<string>(FeatureListOption);
            ConstructFeaturesViewModel.FeatureNameOption2 = ObservedFeatureListOption;
            if (FeatureListOption.Count > 0) ConstructFeaturesViewModel.FeatureName2 = 0;
        }
        void Exit_Click(object sender, RoutedEventArgs e)
        {
            // Matches the Loaded lambda, which attaches the handler again the next time the
            // control is shown.
            SelectionBox1.SelectionChanged -= this.FeatureComboBox1_SelectionChanged;
        }
    }
}
