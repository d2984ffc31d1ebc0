/*
 * Edits iScan settings through the supplied IScanViewModel, which becomes the DataContext for
 * every binding. On opening, the settings' ScannerOrTracker flag chooses which input row is shown.
 * OK calls the view model's SettingsOkClicked and then closes. Cancel only closes and makes no
 * view model call.
 */
using MeasurePro.Models;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using System;
using System.Windows;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for IScanSettings.xaml
    /// </summary>
    public partial class IScanSettingsWindow : Window
    {
        private IScanViewModel viewModel;
        public IScanSettingsWindow(IScanViewModel iscanViewModel)
        {
            InitializeComponent();
            viewModel = iscanViewModel;
            this.DataContext= viewModel;
            // Sets the initial layout from the stored mode, so the window opens with only the
            // matching controls visible.
            this.SetScannerOrTracker(iscanViewModel.IScanSettings.ScannerOrTracker);
        }
        /// <summary>
        /// True shows the marker size controls and hides warm-up; false does the reverse. Hidden
        /// keeps each control's layout space, so the rows do not shift.
        /// </summary>
        public void SetScannerOrTracker(bool scannerOrTracker)
        {
            try
            {
                if (scannerOrTracker)
                {
                    MarkerSizeLabel.Visibility = Visibility.Visible;
                    MarkerSize.Visibility = Visibility.Visible;
                    WarmUpLabel.Visibility = Visibility.Hidden;
                    WarmUpBox.Visibility = Visibility.Hidden;
                }
                else
                {
                    MarkerSizeLabel.Visibility = Visibility.Hidden;
                    MarkerSize.Visibility = Visibility.Hidden;
                    WarmUpLabel.Visibility = Visibility.Visible;
                    WarmUpBox.Visibility = Visibility.Visible;
                }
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
            // The view model is notified before Close; no exception handling here, so a throw
            // skips Close.
            viewModel.SettingsOkClicked();
            Close();

        }
    }
}
