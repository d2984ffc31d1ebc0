/*
 * Measured-feature editor that binds to the shared FeaturesViewModel and writes the given display
 * name into its FeatureName; construction errors are logged, not rethrown.
 */
using API.Globals;
using MeasurePro.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for FeaturePropertiesMeasuredUserControl.xaml
    /// </summary>
    public partial class FeaturePropertiesMeasuredUserControl : UserControl
    {
        public FeaturePropertiesMeasuredUserControl()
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
        /// Setting FeatureName on the shared instance changes it for every control bound to that
        /// object, including the host. With a null view model, DataContext becomes null, the
        /// FeatureName assignment throws, and the error is logged.
        /// </summary>
        public FeaturePropertiesMeasuredUserControl(FeaturesViewModel featuresViewModel, string displayName)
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

    }
}
