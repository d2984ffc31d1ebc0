/*
 * Fills the two feature pickers of the slot-average dialogue from the main window's feature tree,
 * reached through the ConstructFeaturesViewModel that is also the binding context. Initialize
 * offers every Slot feature in both lists. Each later selection change in SelectionBox1 rebuilds
 * the second list without the name in FeatureNameStr1, so the two picks differ by name. The
 * handler is attached in the constructor, re-attached on Loaded and removed on Unloaded.
 * Initialize and the handler need the view-model constructor, because the parameterless one leaves
 * that field null.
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
    /// Interaction logic for SlotAverageUserControl.xaml
    /// </summary>
    public partial class SlotAverageUserControl : UserControl
    {
        /// <summary>
        /// Set only by the view-model constructor. Initialize and the selection handler read the
        /// tree through it and write both lists and positions into it.
        /// </summary>
        public ConstructFeaturesViewModel ConstructFeaturesViewModel;
        private FeatureType PreviousUsedFeatureType = FeatureType.Plane;

        /// <summary>
        /// Builds the XAML only. Errors are logged and swallowed, and neither a view model nor the
        /// selection handler is attached.
        /// </summary>
        public SlotAverageUserControl()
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
        public SlotAverageUserControl(ConstructFeaturesViewModel featuresViewModel)
        {
            try
            {
                InitializeComponent();
                ConstructFeaturesViewModel = featuresViewModel;
                DataContext = featuresViewModel;
                // Detaching on Unloaded and re-attaching on Loaded lets a control that is removed
                // and shown again still respond to the first picker.
                this.Unloaded += Exit_Click;
                this.Loaded += (s, args) =>
                {
                    // Removing before adding leaves a single subscription even though the
                    // constructor already added one, so one change rebuilds the list once.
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
                // Clears the held collections before replacements are built, so a failure reading
                // the tree leaves both pickers empty.
                ConstructFeaturesViewModel.FeatureNameOption1.Clear();
                ConstructFeaturesViewModel.FeatureNameOption2.Clear();
                List<string> FeatureListOption = new List<string>();
                var FeatureTree = ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered();
                foreach (APIFeatureBase featurebase in FeatureTree)
                {
                    // Only Slot features are taken, in the order GetAllFeatureOrdered returns
                    // them.
                    if (featurebase.FeatureDetails.Featuretype == FeatureType.Slot) { FeatureListOption.Add(featurebase.FeatureDetails.FeatureName); }
                }
                var ObservedFeatureListOption = new System.Collections.ObjectModel.ObservableCollection<string>(FeatureListOption);
                // One collection object goes to both pickers, so they list the same slots until
                // the first selection change replaces the second list.
                ConstructFeaturesViewModel.FeatureNameOption1 = ObservedFeatureListOption;
                ConstructFeaturesViewModel.FeatureNameOption2 = ObservedFeatureListOption;

                // 0 is written only when a slot exists. With none, both positions keep their
                // earlier values.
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
            // Example: slots S1, S2 and S3 with FeatureNameStr1 "S1" give a second list of S2 and
            // S3, and FeatureName2 becomes 0. With S1 as the only slot the list is empty and
            // FeatureName2 is left unchanged.
            List<string> FeatureListOption = new List<string>();
            var FeatureTree = ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered();
            foreach (APIFeatureBase featurebase in FeatureTree)
            {
                if (featurebase.FeatureDetails.Featuretype == FeatureType.Slot && featurebase.FeatureDetails.FeatureName != ConstructFeaturesViewModel.FeatureNameStr1) { FeatureListOption.Add(featurebase.FeatureDetails.FeatureName); }
            }
            var ObservedFeatureListOption = new System.Collections.ObjectModel.ObservableCollection<string>(FeatureListOption);
            ConstructFeaturesViewModel.FeatureNameOption2 = ObservedFeatureListOption;
            if (FeatureListOption.Count > 0) ConstructFeaturesViewModel.FeatureName2 = 0;
        }
        void Exit_Click(object sender, RoutedEventArgs e)
        {
            // Counterpart to the Loaded lambda, which restores this subscription when the control
            // is shown again.
            SelectionBox1.SelectionChanged -= this.FeatureComboBox1_SelectionChanged;
        }
    }
}
