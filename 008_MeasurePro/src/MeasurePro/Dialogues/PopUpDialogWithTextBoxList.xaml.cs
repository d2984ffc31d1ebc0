/*
 * Shows a general dialog whose contents bind to whatever object the caller passes as its
 * DataContext. The caller learns the outcome only from CancelledClicked, which becomes true just
 * when Cancel is pressed. Closing through OK or the title bar leaves it false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using MeasurePro.Utilities.ErrorHandle;
using System.Collections.Generic;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for PopUpDialogWithTextBoxList.xaml
    /// </summary>
    public partial class PopUpDialogWithTextBoxList : Window, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Notifies WPF bindings that the named property of this window changed.
        /// </summary>
        protected void RaisedPropertyChanged(string propertyName)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        public bool CancelledClicked { get; private set; } = false;

        public PopUpDialogWithTextBoxList(object DataContext, string DialogTitle = "List Box")
        {
            try
            {
                InitializeComponent();
                Title = DialogTitle;
                // The caller's object, not the window, becomes the binding source for the XAML.
                this.DataContext = DataContext;
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
        }

        private void Button_OkClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void Button_CancelClick(object sender, RoutedEventArgs e)
        {
            CancelledClicked = true;
            Close();
        }
    }
}
