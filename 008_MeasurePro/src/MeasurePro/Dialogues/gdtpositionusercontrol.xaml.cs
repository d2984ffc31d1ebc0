/*
 * Code-behind for a WPF control that can only be built with a GDTViewModel, which becomes its
 * DataContext once the XAML loads; exceptions are logged, not rethrown.
 */
using MeasurePro.ViewModels;
using System;
using System.Windows.Controls;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for GDTPositionUserControl.xaml
    /// </summary>
    public partial class GDTPositionUserControl : UserControl
    {
        public GDTPositionUserControl(GDTViewModel gdtViewModel)
        {
            try
            {
                InitializeComponent();
                // Not reached if the XAML load throws.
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
