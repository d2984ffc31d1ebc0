/*
 * Nominal-feature editor that keeps two multi-select list boxes, one for feature point clouds and
 * one for local-plane point clouds, plus a set of numeric text boxes in step with the shared
 * FeaturesViewModel. The host fills the list boxes through ListBoxSetItems and LPListBoxSetItems,
 * and the selection handlers copy the chosen names back as new string lists. Each of the three
 * LostFocus handlers pushes every field to the view model, then starts a plane search, a feature
 * search or both, gated by ShowPlane and ShowFeature. Parse and null errors are caught and logged.
 */
using API.Globals;
using MeasurePro.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for FeaturePropertiesNominalUserControl.xaml
    /// </summary>
    public partial class FeaturePropertiesNominalUserControl : UserControl
    {
        public FeaturePropertiesNominalUserControl()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }

        /// <summary>
        /// Same binding as the measured editor: DataContext is the shared model and FeatureName is
        /// overwritten with displayName.
        /// </summary>
        public FeaturePropertiesNominalUserControl(FeaturesViewModel featuresViewModel, string displayName)
        {
            try
            {
                InitializeComponent();
                DataContext = featuresViewModel;
                featuresViewModel.FeatureName = displayName;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Cast<string>().ToList() builds a new list, so the view model holds a snapshot,
                // not the live SelectedItems collection; any non-string item makes the cast throw
                // and the error is logged.
                var selectedValues = ((ListBox)sender).SelectedItems;

                (DataContext as FeaturesViewModel).AvailablePointCloudNamesSelectedValue = selectedValues.Cast<string>().ToList();
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        private void LPListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Same as the feature-cloud handler, but the local-plane list writes
                // LocalPlanePointCloudNamesSelectedValue.
                var selectedValues = ((ListBox)sender).SelectedItems;

                (DataContext as FeaturesViewModel).LocalPlanePointCloudNamesSelectedValue = selectedValues.Cast<string>().ToList();
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Items are appended, not replaced; the host builds a fresh control before each fill, so
        /// the list starts empty. Example: pc = [A, B, C] and selected = [B] gives three items with
        /// only B selected. A name in selected that is missing from pc is ignored. Both lists must
        /// be non-null.
        /// </summary>
        public void ListBoxSetItems(List<string> pc, List<string> selected)
        {
            try
            {
                foreach (string name in pc)
                {
                    FeaturePointCloudName.Items.Add(name);
                    // List.Contains uses the default string equality, so matching is exact and
                    // case-sensitive.
                    if (selected.Contains(name))
                    {
                        FeaturePointCloudName.SelectedItems.Add(name);
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
           
        }

        /// <summary>
        /// Same fill logic as ListBoxSetItems, applied to the local-plane list LPPCNames.
        /// </summary>
        public void LPListBoxSetItems(List<string> pc, List<string> selected)
        {
            try
            {
                foreach (string name in pc)
                {
                    LPPCNames.Items.Add(name);
                    if (selected.Contains(name))
                    {
                        LPPCNames.SelectedItems.Add(name);
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// The fields are copied in order, and each Double.Parse uses the current culture. If one
        /// parse fails, the exception skips the remaining assignments and the search. For example,
        /// text such as "abc" in OffsetDepth leaves the radii and selections already written,
        /// DepthOffset onward unchanged, and no search started.
        /// </summary>
        private void ShowPlaneUpdate_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // If DataContext is not a FeaturesViewModel, the as cast yields null, and the next
                // assignment throws and is logged.
                FeaturesViewModel f = (this.DataContext as FeaturesViewModel);
                f.MaxSearchRadius = Double.Parse(MaxSearchRadiusValue.Text);
                f.MinSearchRadius = Double.Parse(MinSearchRadiusValue.Text);
                f.LocalPlanePointCloudSelectionTypeIndex = LocalPlaneSelectionType.SelectedIndex;
                f.LocalPlanePointCloudNamesSelectedValue = LPPCNames.SelectedItems.Cast<string>().ToList();
                f.AutoExtractPointCloudSelectionTypeIndex = PCSelectionType.SelectedIndex;
                f.AvailablePointCloudNamesSelectedValue = FeaturePointCloudName.SelectedItems.Cast<string>().ToList();
                f.DepthOffset = Double.Parse(OffsetDepth.Text);
                f.DepthSearchRadius = Double.Parse(DepthSearch.Text);
                f.EdgeSearchDistance = Double.Parse(EdgeSearchDistance.Text);
                f.AutoExtractSelectionConstraintText = Double.Parse(autoExtractSelectionConstraintTextBox.Text);
                f.OutlierRejection = Double.Parse(OutlierRejectionTextBox.Text);
                // This handler only refreshes the plane search; the feature search is left alone.
                if (f.ShowPlane)
                {
                    f.StartPlanePointcloudSearch();
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Same field copy as the other two handlers, then the plane search and after it the
        /// feature search, each gated by its own flag, so both can run from one focus loss.
        /// </summary>
        private void ShowUpdate_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                FeaturesViewModel f = (this.DataContext as FeaturesViewModel);
                f.MaxSearchRadius = Double.Parse(MaxSearchRadiusValue.Text);
                f.MinSearchRadius = Double.Parse(MinSearchRadiusValue.Text);
                f.LocalPlanePointCloudSelectionTypeIndex = LocalPlaneSelectionType.SelectedIndex;
                f.LocalPlanePointCloudNamesSelectedValue = LPPCNames.SelectedItems.Cast<string>().ToList();
                f.AutoExtractPointCloudSelectionTypeIndex = PCSelectionType.SelectedIndex;
                f.AvailablePointCloudNamesSelectedValue = FeaturePointCloudName.SelectedItems.Cast<string>().ToList();
                f.DepthOffset = Double.Parse(OffsetDepth.Text);
                f.DepthSearchRadius = Double.Parse(DepthSearch.Text);
                f.EdgeSearchDistance = Double.Parse(EdgeSearchDistance.Text);
                f.AutoExtractSelectionConstraintText = Double.Parse(autoExtractSelectionConstraintTextBox.Text);
                f.OutlierRejection = Double.Parse(OutlierRejectionTextBox.Text);
                if ( f.ShowPlane)
                {
                    f.StartPlanePointcloudSearch();
                }
                if (f.ShowFeature)
                {
                    f.StartFeaturePointcloudSearch();
                }

            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Same field copy, but it only triggers the feature search, never the plane search.
        /// </summary>
        private void ShowFeatureUpdate_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                FeaturesViewModel f = (this.DataContext as FeaturesViewModel);
                f.MaxSearchRadius = Double.Parse(MaxSearchRadiusValue.Text);
                f.MinSearchRadius = Double.Parse(MinSearchRadiusValue.Text);
                f.LocalPlanePointCloudSelectionTypeIndex = LocalPlaneSelectionType.SelectedIndex;
                f.LocalPlanePointCloudNamesSelectedValue = LPPCNames.SelectedItems.Cast<string>().ToList();
                f.AutoExtractPointCloudSelectionTypeIndex = PCSelectionType.SelectedIndex;
                f.AvailablePointCloudNamesSelectedValue = FeaturePointCloudName.SelectedItems.Cast<string>().ToList();
                f.DepthOffset = Double.Parse(OffsetDepth.Text);
                f.DepthSearchRadius = Double.Parse(DepthSearch.Text);
                f.EdgeSearchDistance = Double.Parse(EdgeSearchDistance.Text);
                f.AutoExtractSelectionConstraintText = Double.Parse(autoExtractSelectionConstraintTextBox.Text);
                f.OutlierRejection = Double.Parse(OutlierRejectionTextBox.Text);
                if (f.ShowFeature)
                {
                    f.StartFeaturePointcloudSearch();
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

    }
}
