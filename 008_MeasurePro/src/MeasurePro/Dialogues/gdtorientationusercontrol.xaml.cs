/*
 * Code-behind for a WPF control that loads its XAML layout and can take a GDTViewModel as its
 * DataContext, so the bindings in the markup read from that model. If construction fails, the
 * message is logged first and then the stack trace, and the control is still returned.
 */
using MeasurePro.ViewModels;
using System;
using System.Windows.Controls;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for GDTOrientationUserControl.xaml
    /// </summary>
    public partial class GDTOrientationUserControl : UserControl
    {
        /// <summary>
        /// The parameterless form leaves DataContext unset, so bindings fall back to whatever
        /// DataContext an ancestor element supplies.
        /// </summary>
        public GDTOrientationUserControl()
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

        public GDTOrientationUserControl(GDTViewModel gdtViewModel)
        {
            try
            {
                InitializeComponent();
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
