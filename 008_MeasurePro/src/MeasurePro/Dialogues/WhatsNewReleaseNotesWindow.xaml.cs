/*
 * Shows the release notes for the current version, rendered from a Markdown change log to HTML.
 * OnShowDialog calls UpdateUI first, which sets the title with the version constant, reads the
 * file relative to the current working directory and converts it with Markdig. The modal dialog
 * opens only when that succeeds. A missing file is logged as a warning, and other failures are
 * logged as errors.
 */
using MeasurePro.Utilities.ErrorHandle;
using Markdig;
using System;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Win32;
using System.IO;
using System.Windows.Controls;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for WhatsNewReleaseNotesWindow.xaml
    /// </summary>
    public partial class WhatsNewReleaseNotesWindow : Window
    {
        public WhatsNewReleaseNotesWindow()
        {
            InitializeComponent();
            // Topmost keeps this window above other windows while it is open.
            this.Topmost = true;
        }
        /// <summary>
        /// Returns true only after the HTML has been handed to the browser control. Both the
        /// missing-file branch and the catch return false, which suppresses the dialog.
        /// </summary>
        private bool UpdateUI()
        {
            try
            {
                Titlelabel.Content = "What's New in MeasurePro v" + API.Globals.Constants.MeasureProVersion;
                if (File.Exists("Markdowns\\ChangeLog.md"))
                {
                    String md = File.ReadAllText("Markdowns\\ChangeLog.md");
                    string html = Markdig.Markdown.ToHtml(md);
                    html = "<html><body style='color:#008EC0'></body></html>" + html;
                    MarkDownTextBlock.NavigateToString(html);
                    return true;
                }
                else
                {
                    // This warning is the only record of why the window did not appear.
                    LogError.logger.Warn("Markdowns\\ChangeLog.md not found.");
                    return false;
                }
                
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return false;
            }
        }
        /// <summary>
        /// A false result from UpdateUI means nothing is shown, and the caller gets no indication.
        /// </summary>
        public void OnShowDialog()
        {
            if (UpdateUI())
            {
                ShowDialog();
            }
        }
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
