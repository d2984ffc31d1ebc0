/*
 * Code-behind for a WPF control that loads its XAML layout and, when handed a
 * ConstructFeaturesViewModel, uses it as DataContext so the bindings read from it. Setup
 * exceptions are logged with message and stack trace, not rethrown.
 */
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using System;
using System.Windows.Controls;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for CreateNumSlotUserControl.xaml
    /// </summary>
    public partial class CreateNumSlotUserControl : UserControl
    {
        /// <summary>
        /// Without a view model, DataContext stays unset here, and WPF inherits it from the parent
        /// element.
        /// </summary>
        public CreateNumSlotUserControl()
        {
            try
            {
                InitializeComponent();
            }
            catch(Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public CreateNumSlotUserControl(ConstructFeaturesViewModel featuresViewModel)
        {
            try
            {
                InitializeComponent();

                this.DataContext = featuresViewModel;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

    }
}
