/*
 * Edits i360 head settings through the I360HeadViewModel taken from the passed I360Head, which
 * also becomes the DataContext. OK asks the view model to apply the settings and closes only if it
 * returns true, so a rejected entry leaves the window open. Cancel calls CancelClick and then
 * closes. Every handler and constructor logs exceptions instead of rethrowing them.
 */
using MeasurePro.Models;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using System;
using System.Windows;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for i360HeadSettings.xaml
    /// </summary>
    public partial class i360HeadSettings : Window
    {
        /// <summary>
        /// Set only by the constructor that takes an I360Head; both button handlers read it.
        /// </summary>
        private I360HeadViewModel I360HeadViewModel { get; set; }
        public i360HeadSettings()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        public i360HeadSettings(I360Head pLCHandleM)
        {
            try
            {
                InitializeComponent();
                // The view model is taken from the passed object before binding, so the window
                // shows that device's state.
                I360HeadViewModel = pLCHandleM.I360HeadViewModel;
                this.DataContext = I360HeadViewModel;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A false return keeps the dialog open so the user can correct the values.
                if (I360HeadViewModel.OkClick())
                {
                    Close();
                }
                
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Close is inside the try, so if CancelClick throws, the error is logged and the
                // window stays open.
                I360HeadViewModel.CancelClick();
                Close();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
    }
}
