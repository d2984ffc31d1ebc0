/*
 * Hosts a feature-properties panel whose inner editor is swapped depending on whether the feature
 * is measured or nominal. The constructor that takes a view model stores the shared
 * FeaturesViewModel and makes it the DataContext. InitializeFeatureProperties then clears
 * FeatureTypeUserControlGrid and adds a newly built measured or nominal child bound to that same
 * model, so that constructor must have run first. ShowOrHideOptionToDisplayFeatureNomals toggles
 * featureNormalVizGrid by feature type. Every method here catches exceptions and logs them instead
 * of rethrowing.
 */
using API.Globals;
using MeasurePro.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for FeaturePropertiesMainUserControl.xaml
    /// </summary>
    public partial class FeaturePropertiesMainUserControl : UserControl
    {
        /// <summary>
        /// Shared view model handed to whichever child InitializeFeatureProperties builds, so the
        /// host and child edit one object; it stays null when the parameterless constructor was
        /// used.
        /// </summary>
        private FeaturesViewModel FeaturesViewModel;
        /// <summary>
        /// Only the most recently built child of each kind is kept; a later call overwrites the
        /// reference.
        /// </summary>
        private FeaturePropertiesMeasuredUserControl FeaturePropertiesMeasuredUserControl;
        private FeaturePropertiesNominalUserControl FeaturePropertiesNominalUserControl;

        /// <summary>
        /// Leaves FeaturesViewModel null, so a later InitializeFeatureProperties call fails and is
        /// logged rather than showing an editor.
        /// </summary>
        public FeaturePropertiesMainUserControl()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                // A failure is logged as two entries, message then stack trace, and swallowed, so
                // the control may be left partly initialised.
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public FeaturePropertiesMainUserControl(FeaturesViewModel featuresViewModel)
        {
            try
            {
                InitializeComponent();
                // Stored before DataContext is set; if InitializeComponent throws, neither is
                // assigned.
                FeaturesViewModel = featuresViewModel;
                this.DataContext = FeaturesViewModel;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public void InitializeFeatureProperties(FeatureNominalType featureNominalType, string display_name)
        {
            try
            {
                // Clearing first means repeated calls replace the editor instead of stacking them;
                // a type that is neither Measured nor Nominal leaves the grid empty.
                FeatureTypeUserControlGrid.Children.Clear();
                if (featureNominalType == FeatureNominalType.Measured)
                {
                    FeaturePropertiesMeasuredUserControl = new FeaturePropertiesMeasuredUserControl(FeaturesViewModel, display_name);
                    FeatureTypeUserControlGrid.Children.Add(FeaturePropertiesMeasuredUserControl);
                }
                else if (featureNominalType == FeatureNominalType.Nominal)
                {
                    FeaturePropertiesNominalUserControl = new FeaturePropertiesNominalUserControl(FeaturesViewModel, display_name);
                    // Both list boxes are filled from the same AvailablePointCloudNames but keep
                    // separate selections, one for the feature clouds and one for the local-plane
                    // clouds.
                    FeaturePropertiesNominalUserControl.ListBoxSetItems(FeaturesViewModel.AvailablePointCloudNames, FeaturesViewModel.AvailablePointCloudNamesSelectedValue);
                    FeaturePropertiesNominalUserControl.LPListBoxSetItems(FeaturesViewModel.AvailablePointCloudNames, FeaturesViewModel.LocalPlanePointCloudNamesSelectedValue);
                    FeatureTypeUserControlGrid.Children.Add(FeaturePropertiesNominalUserControl);
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public void ShowOrHideOptionToDisplayFeatureNomals(FeatureType featureType)
        {
            try
            {
                // Only Plane, Circle, Slot and Rectangle show the normal-display option; every
                // other type collapses it, so it takes no layout space.
                if ( featureType == FeatureType.Plane ||
                     featureType == FeatureType.Circle ||
                     featureType == FeatureType.Slot ||
                     featureType == FeatureType.Rectangle )
                {
                    featureNormalVizGrid.Visibility = Visibility.Visible;
                }
                else
                {
                    featureNormalVizGrid.Visibility = Visibility.Collapsed;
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
