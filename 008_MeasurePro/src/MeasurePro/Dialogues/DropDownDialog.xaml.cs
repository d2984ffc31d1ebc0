/*
 * Shows a window with a prompt and a list of text options, and reports which option index the user
 * confirmed. The window is its own DataContext, so the XAML bindings read WindowTitle, Prompt,
 * DropdownOptions and SelectedIndex from this instance, and each setter raises PropertyChanged so
 * the view refreshes. SelectedIndex follows the live selection, but only Ok_Click copies it into
 * FinalSelectedIndex. A caller reads FinalSelectedIndex after the window closes; it stays at -1
 * when the user cancels or closes the window. Exceptions during construction are logged and not
 * rethrown.
 */
using MeasurePro.Models;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
 

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for DropDownDialog.xaml
    /// </summary>
    public partial class DropdownDialog : Window, INotifyPropertyChanged
    {

        // Field
        private string _WindowTitle;
        private string _Prompt;
        private ObservableCollection<string> _DropdownOptions;
        /// <summary>
        /// Backing field for the bound selection; it starts at 0 until the binding writes to it.
        /// </summary>
        private int _SelectedIndex;

        /// <summary>
        /// Result read by the caller after closing; only Ok_Click assigns it after the constructor.
        /// </summary>
        public int FinalSelectedIndex { get; private set; }

        public DropdownDialog(string windowTitle, string promptQuestion, List<string> options)
        {
            try
            {
                InitializeComponent();
                this.DataContext = this;
                WindowTitle = windowTitle;
                // -1 marks "no confirmed choice" and survives Cancel and window close.
                FinalSelectedIndex = -1;
                Prompt = promptQuestion;
                // The list is copied into an ObservableCollection; a null list makes this
                // constructor throw ArgumentNullException, which is logged and leaves
                // DropdownOptions null.
                DropdownOptions = new ObservableCollection<string>(options);

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The index is captured only on OK, so the live selection never leaks into the
                // result on cancel.
                FinalSelectedIndex = this.SelectedIndex;
                LogError.logger.Info("FinalSelectedIndex: " + FinalSelectedIndex.ToString());
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // Close sits outside the try, so the window closes even if logging fails.
            Close();
        }
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        //Property
        #region Properties 
        //Public
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        protected void RaisedPropertyChanged(string propertyName)
        {
            // The null-conditional skips raising when no binding has subscribed yet.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public string WindowTitle
        {
            set
            {
                _WindowTitle = value;
                RaisedPropertyChanged("WindowTitle");
            }
            get
            {
                return _WindowTitle;
            }
        }

        public string Prompt
        {
            set
            {
                _Prompt = value;
                RaisedPropertyChanged("Prompt");
            }
            get
            {
                return _Prompt;
            }
        }
        public ObservableCollection<string> DropdownOptions
        {
            set
            {
                _DropdownOptions = value;
                RaisedPropertyChanged("DropdownOptions");
            }
            get
            {
                return _DropdownOptions;
            }
        }

        public int SelectedIndex
        {
            set
            {
                _SelectedIndex = value;
                RaisedPropertyChanged("SelectedIndex");
            }
            get
            {
                return _SelectedIndex;
            }
        }
        #endregion
    }
}
