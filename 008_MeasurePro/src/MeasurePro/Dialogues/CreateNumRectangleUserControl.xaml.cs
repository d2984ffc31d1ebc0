/*
 * Code-behind for a WPF control that loads its XAML layout and, through the second constructor,
 * binds it to a ConstructFeaturesViewModel as DataContext. Any setup exception is caught and its
 * message and stack trace are logged, so construction still returns a control.
 */
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using System;
using System.Windows.Controls;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for CreateNumRectangleUserControl.xaml
    /// </summary>
    public partial class CreateNumRectangleUserControl : UserControl
    {
        public CreateNumRectangleUserControl()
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

        public CreateNumRectangleUserControl(ConstructFeaturesViewModel featuresViewModel)
        {
            try
            {
                InitializeComponent();
                // Skipped when InitializeComponent throws, so the control is left without this
                // view model.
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
