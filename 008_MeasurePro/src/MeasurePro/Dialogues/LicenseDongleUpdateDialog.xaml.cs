/*
 * A license dongle dialog that its own code paths alone can close. A flag set by OnClickClose, a
 * successful Resume or Quit lets the Closing handler allow the close, and every other close
 * attempt is cancelled. OnClickShow shows the window with Resume disabled and the status empty.
 * Callers then set the headline, the coloured dongle status and whether Resume is enabled through
 * the public update methods. Resume checks the dongle again, and Quit shuts down the application.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

using API.LicenseHandle.Models;
using MeasurePro.LicenseHandle;
using MeasurePro.Utilities.ErrorHandle;

namespace MeasurePro.Dialogues
{
    public partial class LicenseDongleUpdateDialog : Window
    {
        /// <summary>
        /// Window_Closing reads this flag: while it is false, every close attempt is cancelled.
        /// </summary>
        private bool CloseClicked = false;

        public LicenseDongleUpdateDialog()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
            }
        }

        public void OnClickShow()
        {
            try
            {
                // The window opens with Resume disabled and no status text until a caller supplies
                // them.
                UpdateResumeButton(false);
                DongleStatus.Text = "";
                Show();
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
            }
        }

        public void OnClickClose()
        {
            try
            {
                // The flag is set before Close because Close raises Closing at once and the
                // handler checks the flag there.
                CloseClicked = true;
                Close();
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
            }
        }

        public void UpdateText(string str)
        {
            try
            {
                HeadlineText.Text = str;
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
            }
        }

        /// <summary>
        /// The text always comes from the status code. Only the colour differs: green for LICENSE_VALID,
        /// red for any other code.
        /// </summary>
        public void UpdateDongleStatusText(LicenseErrorCodes status)
        {
            try
            {
                if (status == LicenseErrorCodes.LICENSE_VALID)
                {
                    DongleStatus.Text = API.LicenseHandle.Models.Constants.ToEnumString(status);
                    DongleStatus.Foreground = Brushes.Green;
                }
                else
                {
                    DongleStatus.Text = API.LicenseHandle.Models.Constants.ToEnumString(status);
                    DongleStatus.Foreground = Brushes.Red;
                }
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
            }
        }

        private void ResumeButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The dongle is checked again on each click. The dialog closes only on LICENSE_VALID
                // and otherwise stays open with no change to its text.
                LicenseErrorCodes licenseErrorcode = APILicense.IsDongleAccessible();
                // Every result is logged, so failed checks, which leave the screen unchanged,
                // still leave a record.
                LogError.logger.Info("IsDongleAccessible " + licenseErrorcode.ToString());

                if (licenseErrorcode == LicenseErrorCodes.LICENSE_VALID)
                {
                    CloseClicked = true;
                    Close();
                }
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
            }
        }

        private void QuitButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                LogError.logger.Info("Quit Button Clicked. Shutting Down MP.");
                // The flag lets this window close, and Shutdown then ends the whole application,
                // not just this dialog.
                CloseClicked = true;
                Close();
                Application.Current.Shutdown();
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
            }
        }

        public void UpdateResumeButton(bool enableOrDisable)
        {
            try
            {
                // This is the only shown way to enable Resume after OnClickShow disables it.
                ResumeButton.IsEnabled = enableOrDisable;
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Closing fires for every close route, including the title bar button. Cancelling
                // when the flag is false keeps the dialog up until one of its own paths sets the
                // flag.
                if (!CloseClicked)
                {
                    e.Cancel = true;
                }
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
            }
        }
    }
}
