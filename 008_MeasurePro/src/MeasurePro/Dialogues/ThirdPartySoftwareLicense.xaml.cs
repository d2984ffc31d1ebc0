/*
 * Renders a Markdown license file as HTML in a browser control and shows it modally. OnShowDialog
 * first calls UpdateUI, which sets the title label, reads the file relative to the current working
 * directory and converts it with Markdig. The dialog opens only when that succeeds.
 */
using MeasurePro.Utilities.ErrorHandle;
using Markdig;
using System;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Win32;
using System.IO;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for ThirdPartySoftwareLicense.xaml
    /// </summary>
    public partial class ThirdPartySoftwareLicense : Window
    {
        public ThirdPartySoftwareLicense()
        {
            InitializeComponent();
            // Topmost keeps this window above other windows while it is open.
            this.Topmost = true;
        }
        /// <summary>
        /// Returns true only when the file exists and rendering completed. A missing file returns
        /// false without a log entry, and any exception is logged and also returns false.
        /// </summary>
        private bool UpdateUI()
        {
            try
            {
                Titlelabel.Content = "What's New in MeasurePro v" + API.Globals.Constants.MeasureProVersion;
                if (File.Exists("Markdowns\\SoftwareLicence.md"))
                {
                    String md = File.ReadAllText("Markdowns\\SoftwareLicence.md");
                    string html = Markdig.Markdown.ToHtml(md);
                    html = "<html><body style='color:#008EC0'></body></html>" + html;
                    MarkDownTextBlock.NavigateToString(html);
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return false;
            }
        }
        /// <summary>
        /// When UpdateUI returns false nothing is shown, and the caller gets no result or error.
        /// </summary>
        public void OnShowDialog()
        {
            if (UpdateUI())
            {
                ShowDialog();
            }
        }
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
