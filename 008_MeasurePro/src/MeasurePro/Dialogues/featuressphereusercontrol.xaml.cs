/*
 * Code-behind for a WPF user control bound to a FeaturesViewModel.
 * FeaturesMainUserControl.Initialize shows it when the requested type is FeatureType.Sphere.
 */
using API.Globals;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows.Controls;


namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for FeaturesSphereUserControl.xaml
    /// </summary>
    public partial class FeaturesSphereUserControl : UserControl
    {

        /// <summary>
        /// Loads the XAML only. Errors are logged, not rethrown, and DataContext stays unset unless
        /// a parent provides one.
        /// </summary>
        public FeaturesSphereUserControl()
        {
            try
            {
                InitializeComponent();
                
            }
            catch (Exception ex)
            {
                
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }


        public FeaturesSphereUserControl(FeaturesViewModel featuresViewModel)
        {
            try
            {
                InitializeComponent();
                
                // Set after InitializeComponent so the loaded bindings use the view model shared
                // with the main control.
                this.DataContext = featuresViewModel;

            }
            catch (Exception ex)
            {
                
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }


    }
}
