/*
 * Edits laser tracker settings by binding the window to the view model held by a
 * LaserTrackerHandle. After binding, the constructor calls InitialGUIUpdatesLTSettings so the view
 * model can prepare its values before the user sees them. OK calls LTSettingsOkClicked and then
 * closes; Cancel closes without a view model call. Constructor failures are logged, not rethrown.
 */
using MeasurePro.Models;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Windows;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for TrackerSettings.xaml
    /// </summary>
    public partial class TrackerSettings : Window
    {
        private LaserTrackerHandle LaserTrackerHandle;
        public TrackerSettings()
        {
            try
            {
                InitializeComponent();
                this.DataContext = LaserTrackerHandle.LaserTrackerViewModel;
                LaserTrackerHandle.LaserTrackerViewModel.InitialGUIUpdatesLTSettings();
                
            }
            catch (Exception ex)
            { 
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Stores the handle first, because the binding, the initial update and the OK handler all
        /// reach the view model through it.
        /// </summary>
        public TrackerSettings(LaserTrackerHandle laserTrackerHandle)
        {
            try
            {
                InitializeComponent();
                LaserTrackerHandle = laserTrackerHandle;
                this.DataContext = LaserTrackerHandle.LaserTrackerViewModel;
                // Runs after DataContext is set, so property changes raised here reach the
                // bindings.
                LaserTrackerHandle.LaserTrackerViewModel.InitialGUIUpdatesLTSettings();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // The view model is notified before Close; an exception here is not caught and skips
            // Close.
            LaserTrackerHandle.LaserTrackerViewModel.LTSettingsOkClicked();
            Close();

        }
    }
}
