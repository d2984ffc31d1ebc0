/*
 * Code-behind for a WPF user control whose XAML binds to a FeaturesViewModel.
 * FeaturesMainUserControl.Initialize shows it for FeatureType.Point and for any type its switch
 * does not list.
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
    /// Interaction logic for FeaturesPointUserControl.xaml
    /// </summary>
    public partial class FeaturesPointUserControl : UserControl
    {

        /// <summary>
        /// Only loads the XAML. Without a DataContext of its own, the bindings depend on one
        /// inherited from a parent element.
        /// </summary>
        public FeaturesPointUserControl()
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

        public FeaturesPointUserControl(FeaturesViewModel featuresViewModel)
        {
            try
            {
                InitializeComponent();
                
                // The view model passed in is the one the main control holds, so all detail
                // controls work on the same object.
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
