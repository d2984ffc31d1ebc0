/*
 * Dialog that shows laser tracker task information for a given instrument and closes when OK is
 * pressed. The constructor binds to the tracker's view model and then refreshes its task
 * information labels. Exceptions during construction are logged, not rethrown.
 */
using MeasurePro.Models;
using MeasurePro.Models.Instruments;
using System;
using System.Windows;

namespace MeasurePro.Views
{
    /// <summary>
    /// Interaction logic for LaserTrackerTaskInformation.xaml
    /// </summary>
    public partial class LaserTrackerTaskInformation : Window
    {
        public LaserTrackerTaskInformation()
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


        public LaserTrackerTaskInformation(Instrument radianHandles)
        {
            try
            {
                InitializeComponent();
                // Any Instrument that is not a LaserTrackerHandle makes this cast null, so the
                // access throws and is logged by the catch below. The labels are then refreshed on
                // the same view model the window now binds to.
                this.DataContext = (radianHandles as LaserTrackerHandle).LaserTrackerViewModel;
                (radianHandles as LaserTrackerHandle).LaserTrackerViewModel.UpdateRadianTaskInformationLabels();
                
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
