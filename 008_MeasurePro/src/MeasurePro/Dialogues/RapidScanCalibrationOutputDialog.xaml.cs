using MeasurePro.Models;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for RapidScanCalibrationOutputDialog.xaml
    /// </summary>
    public partial class RapidScanCalibrationOutputDialog : Window
    {
        public RapidScanCalibrationOutputDialog()
        {
            InitializeComponent();
        }

        public RapidScanCalibrationOutputDialog(string title_text)
        {
            InitializeComponent();
            Title = title_text;
        }


        // This function is used to intiate a dialog
        public void OnClickShow()
        {
            RSCalOutPutTextBox.Text = "";
            ShowDialog();
        }

        // This function print messages on to the dialog
        public void UpdateText(string str)
        {
            // Appends without adding a newline, so callers supply their own line breaks.
            RSCalOutPutTextBox.Text += str;
        }

        private void QuitButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
