/*
 * Shows the compact-mode window and stops the user from closing it: closing only goes through when
 * CloseWindow sets the shutdown flag before calling Close, and Window_Closing cancels every other
 * close with a stop message. The parameterized constructor binds the window to the view model held
 * by MainWindowM. Each method logs its exceptions instead of rethrowing them.
 */
using MeasurePro.Models;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;

namespace MeasurePro
{
    /// <summary>
    /// Interaction logic for CompactModeWindow.xaml
    /// </summary>
    public partial class CompactModeWindow : Window
    {
        #region ClassMembers 

        CompactModeViewModel compactModeViewModel;

        /// <summary>
        /// Starts false, so user-started closes are cancelled until CloseWindow sets it.
        /// </summary>
        bool CloseCalledDuringMPShutdown;

        #endregion

        #region PublicMethods 

        public CompactModeWindow()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: " + ex.Message);
                LogError.logger.Error($"Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public CompactModeWindow(MainWindowM mainWindowM)
        {
            try
            {
                InitializeComponent();

                // The window shares the CompactModeViewModel instance held by mainWindowM; if
                // mainWindowM is null, the exception is logged and the window has no DataContext.
                this.DataContext = mainWindowM.CompactModeViewModel;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: " + ex.Message);
                LogError.logger.Error($"Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public void CloseWindow()
        {
            try
            {
                LogError.logger.Info($"Compact Window Closed During MP Shutdown.");

                compactModeViewModel = null;

                // Must be set before Close(), because Close raises Closing synchronously and
                // Window_Closing reads this flag to decide whether to cancel.
                CloseCalledDuringMPShutdown = true;

                Close();
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: " + ex.Message);
                LogError.logger.Error($"Exception Stack Trace: " + ex.StackTrace);
            }
        }

        #endregion

        #region PrivateMethods 

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (!CloseCalledDuringMPShutdown)
                {
                    // Cancelling keeps the window open; the message box is then shown and waited
                    // on.
                    e.Cancel = true;

                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                        "Compact Window Cannot Be Closed. Please Open Main UI and Close.", "MeasurePro Compact Mode",
                        MessageBoxButton.OK, MessageBoxImage.Stop, functionName: "Window_Closing", waitForCompletion: true);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: " + ex.Message);
                LogError.logger.Error($"Exception Stack Trace: " + ex.StackTrace);
            }
        }
        #endregion
    }
}
