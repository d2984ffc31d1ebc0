/*
 * Shows the application's about window, whose label displays the running assembly's version, and
 * opens a fixed web page in the default handler when its button is clicked. Errors in either step
 * are written to the shared error logger rather than thrown.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

using MeasurePro.Utilities.ErrorHandle;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for aboutpage.xaml
    /// </summary>
    public partial class AboutPage : Window
    {
        public AboutPage()
        {
            try
            {

                InitializeComponent();
                // Binding paths in the window resolve against the window itself.
                this.DataContext = this;
                // Reads the version of the assembly this code is compiled into, in
                // major.minor.build.revision form, so the label follows the built binary.
                string currentVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                aboutLabel.Content = "MeasurePro v" + currentVersion;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

            }
        }
        private void aboutButtonClick(object sender, RoutedEventArgs e)
        {
            try
            {
                var link = "https://vendor.example/";
                // Process.Start hands the address to the shell, which opens it in the system's
                // default browser. A failure is only logged.
                System.Diagnostics.Process.Start(link);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
    }
}
