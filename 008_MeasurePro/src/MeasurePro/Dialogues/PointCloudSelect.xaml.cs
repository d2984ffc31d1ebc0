/*
 * Lets the user pick one or more point clouds by name from the main window's tree model and
 * returns the picked names in selectedPC. The constructor builds a multi-select ListBox in code
 * and fills it with every point cloud name. OK replaces selectedPC with the highlighted items and
 * returns true from ShowDialog. Cancel returns false.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using MeasurePro.Models;
using MeasurePro.Utilities.ErrorHandle;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for PointCloudSelect.xaml
    /// </summary>
    public partial class PointCloudSelect : Window
    {
        private MainWindowM MainWinM;
        public List<string> selectedPC { get; set; }

        public PointCloudSelect(MainWindowM _mainWin)
        {
            try
            {
                InitializeComponent();
                DataContext = this;
                MainWinM = _mainWin;
                selectedPC = new List<string> { };

                // The panel is emptied so the ListBox built here is its only child, which
                // OkButton_Click relies on when it reads Children[0].
                PointCloudPanel.Children.Clear();
                ListBox PCListBox = new ListBox();
                PCListBox.FontSize = 25;
                PCListBox.SelectionMode = SelectionMode.Multiple;

                List<string> PointCloudNameList = MainWinM.TreeModel.GetAllPCName();
                foreach (string PCName in PointCloudNameList)
                {
                    PCListBox.Items.Add(PCName);
                }
                PointCloudPanel.Children.Add(PCListBox);

                // Pre-seeds the first name; OkButton_Click clears this list, so the seed survives
                // only if OK is never pressed.
                if (PointCloudNameList.Count > 0)
                    selectedPC.Add(PointCloudNameList[0]);
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            Close();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Cleared first so the result holds exactly the current selection, in the order
                // SelectedItems gives it, and may be empty.
                selectedPC.Clear();
                ListBox listBox = (ListBox)PointCloudPanel.Children[0];

                foreach (var item in listBox.SelectedItems)
                {
                    selectedPC.Add((string)item);
                }
                // DialogResult is only valid for a window opened with ShowDialog; otherwise the
                // exception is logged and the list keeps the items just added.
                DialogResult = true;
                Close();
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
