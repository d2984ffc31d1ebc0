/*
 * Edits linear rail and rotary table settings through the LinearRailViewModel held by the passed
 * LinearRail, which also serves as the DataContext. OK calls OkClick and then closes; Cancel calls
 * CancelClick and then closes. Both handlers put Close inside the try, so a view model exception
 * is logged and leaves the window open.
 */
using MeasurePro.Models;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using System;
using System.Windows;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for LinearRailRotaryTableSettings.xaml
    /// </summary>
    public partial class LinearRailRotaryTableSettings : Window
    {
        /// <summary>
        /// Assigned only by the constructor that takes a LinearRail; both button handlers read it.
        /// </summary>
        private LinearRailViewModel LinearRailViewModel;
        public LinearRailRotaryTableSettings()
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
        public LinearRailRotaryTableSettings(LinearRail linearRail)
        {
            try
            {
                InitializeComponent();
                // The view model comes from the passed rail, so the window edits that rail's
                // state.
                LinearRailViewModel = linearRail.LinearRailRotaryViewModel;
                this.DataContext = LinearRailViewModel;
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
                // Any result of OkClick is not checked; the window closes whenever the call
                // returns without throwing.
                LinearRailViewModel.OkClick();
                Close();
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
                // CancelClick runs before Close; if it throws, the window stays open and the error
                // is logged.
                LinearRailViewModel.CancelClick();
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
