/*
 * Shows a modal WPF window where the user chooses between an online key license and a USB dongle
 * license, then submits it for checking. SetUpUI fills the status line and preselects a radio
 * button from a LicenseInfo, then blocks in ShowDialog. The radio Checked handlers rewrite the
 * info box text and pass the chosen type to the shared LicenseHandleModel. Submit_Click passes the
 * typed key to the same model and asks it to check the license. It then either shows the error
 * text or reports success and closes the window. Each method with a body catches exceptions and
 * logs the message and stack trace instead of rethrowing them.
 */
using API.LicenseHandle.Models;
using System;
using System.Windows;
using System.Windows.Controls;

namespace API.LicenseHandle
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class LicenseUI : Window
    {
        /// <summary>
        /// Model passed in by the caller; every license type, key and check call made from this
        /// window goes through it.
        /// </summary>
        LicenseHandleModel LicenseHandlemodel;

        /// <summary>
        /// Keeps the caller's model. A failure in InitializeComponent is logged and swallowed, so
        /// the caller still gets a window object back.
        /// </summary>
        public LicenseUI(LicenseHandleModel LicenseHandleModel)
        {
            try
            {
                InitializeComponent();
                LicenseHandlemodel = LicenseHandleModel;
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        private void Online_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                var window = Window.GetWindow(this);
                // InfoBox and IntroText are looked up by name, so these strings must match the
                // element names in the XAML. A missing element gives null, and the assignment
                // below then throws into the catch.
                var InfoBox = window.FindName("InfoBox") as GroupBox;
                var IntroText = InfoBox.FindName("IntroText") as TextBlock;
                InfoBox.Header = "Online License";
                IntroText.Text = "Validates only through a license key. " +
                        "This license can be easily shared between devices through the key and requires a stable internet connection.";
                // Sends the key box text as it is at the moment the radio is checked; Submit_Click
                // later sends the final text separately through UpdateLicenseKey.
                LicenseHandlemodel.UpdateLicenseType(LicenseType.LICENSE_SOFT_KEY, OnlineKey.Text);
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        private void Dongle_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                var window = Window.GetWindow(this);
                var InfoBox = window.FindName("InfoBox") as GroupBox;
                var IntroText = InfoBox.FindName("IntroText") as TextBlock;
                InfoBox.Header = "USB Dongle License";
                IntroText.Text = "The USB has to be plugged in to use software.";
                // The dongle path passes an empty key string to the model.
                LicenseHandlemodel.UpdateLicenseType(LicenseType.LICENSE_DONGLE, "");
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only an empty or whitespace key stops submission here; this method does not
                // check the key's length.
                if (OnlineRadio.IsChecked == true &&
                    string.IsNullOrWhiteSpace(OnlineKey.Text))
                {
                    // Called through the type name, not the field; the method name taken by
                    // reflection is "Submit_Click".
                    LicenseHandleModel.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, "Please enter 32 character license key provided by API",
                            "MeasurePro License Handle", MessageBoxButton.OK, MessageBoxImage.Stop);
                    return;
                }

                // Runs for both license types, so with the dongle radio selected, whatever is in
                // the key box still goes to the model.
                LicenseHandlemodel.UpdateLicenseKey(OnlineKey.Text);
                var code = LicenseHandlemodel.CheckLicense(false);
                if (code != LicenseErrorCodes.LICENSE_VALID)
                {
                    // ToEnumString shows the text of the code's EnumMember attribute. The window
                    // stays open so the user can try again.
                    LicenseHandleModel.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Constants.ToEnumString(code),
                            "MeasurePro License Handle", MessageBoxButton.OK, MessageBoxImage.Stop);
                }
                else
                {
                    // Success is reported to the model before the window closes, and closing ends
                    // the ShowDialog call in SetUpUI.
                    LicenseHandlemodel.LicenseUpdated(code);
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        private void Show_LicenseInfo(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The call returns only after the window is closed. Example: a valid dongle license gives
        /// "USB Dongle License for " plus the name, ". Serial Number: " plus the serial, " |
        /// Expires: " and then the short date and short time.
        /// </summary>
        public void SetUpUI(LicenseInfo license)
        {
            try
            {
                var window = Window.GetWindow(this);
                var status = window.FindName("CurrentLicense") as TextBlock;
                string result = "";

                if (license.Valid)
                {
                    // Checking a radio raises its Checked handler, which also updates the model's
                    // license type. In the online case this happens before OnlineKey is filled
                    // with license.Key.
                    if (license.LicenseType == LicenseType.LICENSE_SOFT_KEY)
                    {
                        (window.FindName("OnlineRadio") as RadioButton).IsChecked = true;
                        result += "Online License for " + license.LicenseeName + " | ";
                        OnlineKey.Text = license.Key;
                    }
                    else if (license.LicenseType == LicenseType.LICENSE_DONGLE)
                    {
                        (window.FindName("DongleRadio") as RadioButton).IsChecked = true;
                        result += "USB Dongle License for " + license.LicenseeName + ". Serial Number: " + license.LicenseDongleSN + " | ";
                    }

                    var val = license.Expiration;
                    // Formats the same value twice, as short date and then short time, in the
                    // current culture.
                    result += string.Format("Expires: {0:d} {0:t}", val);
                }
                else
                {
                    // An invalid license of any type other than dongle leaves result empty, so the
                    // status text is cleared.
                    if (license.LicenseType == LicenseType.LICENSE_DONGLE)
                    {
                        (window.FindName("DongleRadio") as RadioButton).IsChecked = true;
                        result += "USB Dongle License for " + license.LicenseeName + " Has Expired Or Not Valid. Serial Number: " + license.LicenseDongleSN;
                    }
                }

                status.Text = result;
                ShowDialog();
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
    }
}
