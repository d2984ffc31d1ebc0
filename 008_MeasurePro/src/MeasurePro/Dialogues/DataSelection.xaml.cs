/*
 * Shows a dialog that offers a list of strings, either in a ListBox or in a ComboBox placed in
 * DataPanel, plus an optional checkbox in OtheUIElements. A caller builds the window, calls
 * AddListBox or AddComboBox, may call AddCheckBoxIfNeeded, shows it, and then reads selectedData
 * and CheckBoxChecked. Each Add call replaces the previous selector and the selectedData list.
 * OkButton_Click rebuilds selectedData from the current control selection and sets DialogResult to
 * true. Exceptions in the constructors and helpers are logged, not rethrown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using MeasurePro.Models;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for DataSelection.xaml
    /// </summary>
    public partial class DataSelection : Window
    {
        #region Properties
        /// <summary>
        /// Only the constructor that takes a MainWindowM sets this, so the parameterless
        /// constructor leaves it null.
        /// </summary>
        MainWindowM MainWinM;              //reference to the MainWindow class to be able to access variable like View etc
        /// <summary>
        /// Stays null after the parameterless constructor until AddListBox or AddComboBox assigns a
        /// new list.
        /// </summary>
        public List<string> selectedData { get; set; }   //selected data from the stack panel
        /// <summary>
        /// Sets the starting state of each checkbox made by AddCheckBoxIfNeeded, so it must be set
        /// before that call; OK overwrites it with the state of the first checkbox.
        /// </summary>
        public Boolean CheckBoxChecked { get; set; } = true;
        #endregion

        #region Constructor
        public DataSelection(MainWindowM _mainWin)
        {
            try
            {
                InitializeComponent();
                // Binding the window to itself lets the XAML resolve bindings against this class's
                // own properties.
                this.DataContext = this;
                this.MainWinM = _mainWin;
                selectedData = new List<string>();
                // The group stays hidden until AddCheckBoxIfNeeded shows it.
                GroupBoxOthers.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public DataSelection()
        {
            try
            {
                InitializeComponent();
                this.DataContext = this;
                GroupBoxOthers.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        #endregion

        #region Functions
        public void AddListBox(List<string> DataToBeDisplayed,SelectionMode selectionMode)
        {
            try
            {
                // A new list object is assigned, so a list reference a caller kept from an earlier
                // call won't see the new contents.
                selectedData = new List<string>();
                DataPanel.Children.Clear();
                ListBox listBox = new ListBox() { SelectionMode = selectionMode };

                foreach (string item in DataToBeDisplayed)
                {
                    listBox.Items.Add(item);
                }
                DataPanel.Children.Add(listBox);

                // The first item is pre-seeded even though the ListBox shows no selection. For
                // example, items A and B give selectedData [A] until OK, and pressing OK with
                // nothing selected then leaves it empty.
                if (DataToBeDisplayed.Count > 0)
                {
                    selectedData.Add(DataToBeDisplayed[0]);
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }


        public void AddComboBox(List<string> DataToBeDisplayed)
        {
            try
            {
                selectedData = new List<string>();
                DataPanel.Children.Clear();
                ComboBox combox = new ComboBox();

                foreach (string item in DataToBeDisplayed)
                {
                    combox.Items.Add(item);
                }
                DataPanel.Children.Add(combox);

                if (DataToBeDisplayed.Count > 0)
                {
                    // Selecting index 0 makes the shown choice match the seeded entry, so pressing
                    // OK without a change returns [A]. An empty list leaves no selection.
                    selectedData.Add(DataToBeDisplayed[0]);
                    combox.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public void AddCheckBoxIfNeeded(string checkBoxContent)
        {
            try
            {
                // Each call adds one more checkbox, and every one starts from CheckBoxChecked.
                CheckBox checkBox = new CheckBox() { Content = checkBoxContent, IsChecked = CheckBoxChecked};
                OtheUIElements.Children.Add(checkBox);
                GroupBoxOthers.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        #endregion

        #region Window Events
        /// <summary>
        /// Close DataSelection window.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            this.Close();
        }

        /// <summary>
        /// Performs Okay button click event functionality. It adds selected items to the <see cref="selectedData"/>.
        /// It also updates if Checkbox checked or not to the <see cref="CheckBoxChecked"/>.
        /// </summary>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clearing drops the pre-seeded first item, so the result reflects only what the
                // controls currently show.
                selectedData.Clear();
                if (DataPanel.Children.Count > 0)
                {
                    foreach (var item in DataPanel.Children)
                    {
                        ListBox lstBox = item as ListBox;
                        if (lstBox != null)
                        {
                            // In Multiple or Extended mode, every selected item is added; if
                            // nothing is selected, nothing is added.
                            foreach (var lstBoxItem in lstBox.SelectedItems)
                            {
                                selectedData.Add((string)lstBoxItem);
                            }
                        }

                        ComboBox cmbBox = item as ComboBox;
                        if (cmbBox != null)
                        {
                            // No SelectedValuePath is set, so SelectedValue is the selected string
                            // itself, or null when nothing is selected, which adds a null entry.
                            var cmbBoxItem = cmbBox.SelectedValue;
                            selectedData.Add((string)cmbBoxItem);
                        }
                    }
                }

                if (OtheUIElements.Children.Count > 0)
                {
                    foreach (var item in OtheUIElements.Children)
                    {
                        if (item is CheckBox)
                        {
                            // IsThreeState is never set, so IsChecked stays true or false. The
                            // loop stops at the first checkbox, so any later ones are ignored.
                            CheckBoxChecked = ((CheckBox)item).IsChecked.Value;
                            break;
                        }
                    }
                }
                // When the window is shown through ShowDialog, this value becomes the return of
                // ShowDialog.
                this.DialogResult = true;
                this.Close();
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Closes <see cref="DataSelection"/> window.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // selectedData keeps its pre-seeded value here, so only the false result tells the
            // caller the dialog was cancelled.
            this.DialogResult = false;
            this.Close();
        }
        #endregion
    }
}
