/*
 * Shows a report window whose bindings come from a ReportModel and whose body is a list of
 * StackPanels built by the caller. OnShowDialog marks the window open and shows it without
 * blocking. On close it clears the flag, detaches the tables and calls the model's
 * DialogClosedFunc.
 */
using MeasurePro.Models;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using API.Globals;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for Report.xaml
    /// </summary>
    public partial class Report : Window
    {
        /// <summary>
        /// True only between OnShowDialog and the Closed event.
        /// </summary>
        public bool IsOpen { get; private set; }

        public Report(ReportModel mpReportModel, List<StackPanel> tableList)
        {
            try
            {
                InitializeComponent();
                DataContext = mpReportModel;
                SetReportTables(tableList);
            }
            catch (Exception ex) { Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message); Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace); }
        }

        /// <summary>
        /// Clears first, so repeated calls replace the tables instead of appending to them.
        /// </summary>
        public void SetReportTables(List<StackPanel> tableList)
        {
            try
            {
                ReportDataStackPanel.Children.Clear();
                foreach (StackPanel table in tableList)
                {
                    ReportDataStackPanel.Children.Add(table);
                }
            }

            catch (Exception ex) { Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message); Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace); }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                IsOpen = false;
                // Removing the panels detaches them from this window. A WPF element can have only
                // one parent, so this lets the same panels be placed elsewhere.
                ReportDataStackPanel.Children.Clear();
                (DataContext as ReportModel).DialogClosedFunc(); // call after the window has been closed to clear memoryusage
            }
            catch (Exception ex) { Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message); Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace); }
        }

        public void OnShowDialog(WindowState windowState = WindowState.Normal)
        {
            try
            {
                IsOpen = true;
                // Show returns at once, unlike ShowDialog, so the caller keeps running while the
                // report is open.
                this.Show();
            }

            catch (Exception ex) { Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message); Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace); }
        }
    }
}
