/*
 * Code-behind for a WPF user control that builds its visual tree from XAML and, when given a
 * GDTViewModel, binds to it through DataContext; any exception during setup is written to the
 * shared error logger rather than rethrown.
 */
using MeasurePro.ViewModels;
using System;
using System.Windows.Controls;

namespace MeasurePro.Dialogues
{
    public partial class GDTFormUserControl : UserControl
    {
        public GDTFormUserControl()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception e)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        public GDTFormUserControl(GDTViewModel gdtViewModel)
        {
            try
            {
                InitializeComponent();
                // Skipped if InitializeComponent throws, which leaves the control without a
                // DataContext.
                DataContext = gdtViewModel;
            }
            catch (Exception e)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
    }
}
