/*
 * Code-behind for the numerical cone panel, which only sets the shared construction view model as
 * its DataContext. CreateMainUserControl creates a fresh instance whenever the cone type is shown
 * with the Numerical method.
 */
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for CreateNumConeUserControl.xaml
    /// </summary>
    public partial class CreateNumConeUserControl : UserControl
    {
        /// <summary>
        /// DataContext stays unset here, so bindings resolve only against an inherited or
        /// later-assigned context.
        /// </summary>
        public CreateNumConeUserControl()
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
        /// <summary>
        /// Binds the panel to the given view model, and any exception from setup is logged instead
        /// of rethrown.
        /// </summary>
        public CreateNumConeUserControl(ConstructFeaturesViewModel featuresViewModel)
        {
            try
            {
                InitializeComponent();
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
