/*
 * Dialog that shows laser radar task information for a given instrument and closes when OK is
 * pressed. Construction failures, including those while binding, are logged through the shared
 * error logger instead of being rethrown.
 */
using MeasurePro.Models;
using MeasurePro.Models.Instruments;
using System;
using System.Windows;

namespace MeasurePro.Views
{
    /// <summary>
    /// Interaction logic for LadarDiagnosticTaskInformation.xaml
    /// </summary>
    public partial class LadarDiagnosticTaskInformation : Window
    {
        public LadarDiagnosticTaskInformation()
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


        public LadarDiagnosticTaskInformation(Instrument lADARHandles)
        {
            try
            {
                InitializeComponent();
                // If the instrument is not a LADARHandle, the cast gives null and this line
                // throws; the catch below logs it, and the window is left without a DataContext.
                this.DataContext = (lADARHandles as LADARHandle).LADARViewModel;
                (lADARHandles as LADARHandle).LADARViewModel.UpdateLaserRadarTaskInformationLabels();

            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
