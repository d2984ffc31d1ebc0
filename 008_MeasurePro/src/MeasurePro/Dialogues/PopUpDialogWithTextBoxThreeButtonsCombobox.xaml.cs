/*
 * Shows a message with three choices and an optional list of options in a combo box. The
 * constructor fills the title, the message text and the combo box, and preselects the first
 * option. Each button records its choice in MessageButtonClicked and closes the window. Only the
 * second button re-reads the combo box, so SelectedCombobox reflects the user's pick only for that
 * choice; otherwise it keeps the first option, or "" for an empty list.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using MeasurePro.Utilities.ErrorHandle;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for PopUpDialogWithTextBoxThreeButtonsCombobox.xaml
    /// </summary>
    public partial class PopUpDialogWithTextBoxThreeButtonsCombobox : Window
    {
        /// <summary>
        /// Defaults to Cancel, so closing the window without pressing a button is reported as
        /// Cancel.
        /// </summary>
        public MessageButtonClicked MessageButtonClicked { get; private set; } = MessageButtonClicked.Cancel;
        public string SelectedCombobox { get; private set; } = "";

        public PopUpDialogWithTextBoxThreeButtonsCombobox()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
        }
        public PopUpDialogWithTextBoxThreeButtonsCombobox(string header,
            string messageBox, List<string> listOfcombobox)
        {
            try
            {
                InitializeComponent();
                Title = header;
                // MessageBox here is a named control from the XAML, not the WPF MessageBox class.
                MessageBox.Text = messageBox;

                // An empty list leaves the combo box unfilled and SelectedCombobox as ""; a null
                // list throws here, and the exception is logged after the title and message are
                // already set.
                if (listOfcombobox.Count > 0)
                {
                    Combobox.ItemsSource = listOfcombobox;
                    SelectedCombobox = listOfcombobox[0];
                    Combobox.SelectedValue = SelectedCombobox;
                }
                // With a single option there is nothing to choose, so the header is hidden; for
                // example a list of one name hides it, while two names show it.
                if (listOfcombobox.Count < 2)
                    ComboboxHeader.Visibility = Visibility.Collapsed;
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
        }

        private void Button1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // SelectedCombobox is not re-read here and keeps the value set in the constructor.
                MessageButtonClicked = MessageButtonClicked.OfflineSelected;
                this.Close();
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
        }
        private void Button2_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MessageButtonClicked = MessageButtonClicked.OnlineSelected;
                // If nothing is selected, SelectedValue is null and the cast passes null through
                // to SelectedCombobox.
                SelectedCombobox = (string)Combobox.SelectedValue;
                this.Close();
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
        }
        private void Button3_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MessageButtonClicked = MessageButtonClicked.Cancel;
                this.Close();
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
        }
    }
}
