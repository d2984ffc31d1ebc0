/*
 * A modal text-input window that returns either a plain name or a masked password. The
 * parameterless constructor shows only the text box and caps input at the configured name length;
 * the bool constructor shows only the password box. Callers set the headline and title, show the
 * window, then read ResponseText or ResponsePasswordText. OK sets DialogResult to true, while
 * OnClose and Escape set it to false. Most members catch and log exceptions rather than passing
 * them to the caller.
 */
using System.Windows;
using System.Windows.Input;
using MeasurePro.DialoguesModels;
using MeasurePro.Utilities.ErrorHandle;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for RenamePopUpDialog.xaml
    /// </summary>
    public partial class RenamePopUpDialog : Window
    {
        public RenamePopUpDialog()
        {
            try
            {
                InitializeComponent();
                // Collapsed removes the password box from the layout completely, so only the plain
                // text box takes up space.
                InputPasswordBox.Visibility = Visibility.Collapsed;
                // MaxLength limits only what the user types or pastes; text assigned through
                // ResponseText is not cut to this length.
                ResponseTextBox.MaxLength = MeasureProSetting.DisplaySettings.NameMaxCharacterLimit;
                InputPasswordBox.MaxLength = MeasureProSetting.DisplaySettings.NameMaxCharacterLimit;
            }
            catch (System.Exception err)
            {
                // The error is logged and not rethrown, so the constructor still returns a window
                // even if loading the XAML failed.
                LogError.logger.Error("Exception Message: " + err.Message);
                LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
        }

        public RenamePopUpDialog(bool InputAsPassword)
        {
            try
            {
                InitializeComponent();
                ResponseTextBox.Visibility = Visibility.Collapsed;
            }
            catch (System.Exception err)
            {
                LogError.logger.Error("Exception Message: " + err.Message);
                LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
        }

        /// <summary>
        /// Returns 0 whether or not the assignment succeeded, so the return value carries no
        /// status.
        /// </summary>
        public int SetHeadlineText(string text)
        {
            try
            {
                HeadlineText.Text = text;
            }
            catch (System.Exception err)
            {
                LogError.logger.Error("Exception Message: " + err.Message);
                LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
            return 0;
        }

        public int SetWindowTitleText(string text)
        {
            try
            {
                Title = text;
            }
            catch (System.Exception err)
            {
                LogError.logger.Error("Exception Message: " + err.Message);
                LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
            return 0;
        }

        public string ResponseText
        {
            get { return ResponseTextBox.Text; }
            set
            {
                ResponseTextBox.Text = value;
                // The caret goes after the last character: for "Scan1" it lands at index 5. The
                // value must not be null, because its Length is read.
                ResponseTextBox.CaretIndex = value.Length;
            }
        }

        public string ResponsePasswordText
        {
            // Read-only; a value can only be entered by typing into the password box.
            get { return InputPasswordBox.Password; }
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // On a window opened with ShowDialog, this closes it and makes ShowDialog return
                // true. On a window opened with Show it throws, and that exception is caught and
                // logged below.
                this.DialogResult = true;
            }
            catch (System.Exception err)
            {
                LogError.logger.Error("Exception Message: " + err.Message);
                LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
        }

        public void OnClose(System.Object sender, System.Object e)
        {
            try
            {
                this.DialogResult = false;
            }
            catch (System.Exception err)
            {
                LogError.logger.Error("Exception Message: " + err.Message);
                LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
            // Close is outside the try, so it still runs when setting DialogResult threw, as it
            // does for a window opened with Show.
            Close();
        }

        private void Grid_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Only Escape is acted on; e.Handled is never set, so every key event continues
                // routing.
                if (e.Key == Key.Escape)
                {
                    this.DialogResult = false;
                    Close();
                }
            }
            catch (System.Exception err)
            {
                LogError.logger.Error("Exception Message: " + err.Message);
                LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
            
        }
    }
}
