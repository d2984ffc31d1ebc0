/*
 * Selection-mode panel whose constructor builds a SelectionModeViewModel from the main window
 * model and binds it as the data context. ReinitialiseSelectionSettings asks that view model to
 * refresh its GUI state. UnsetSelectionUserControl hides the main window's SelectionContent area.
 * Each of the three logs exceptions instead of throwing them.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using MeasurePro.DialoguesModels;
using MeasurePro.Models;
using MeasurePro.ViewModels;

namespace MeasurePro.Views
{
    public partial class SelectWindow : UserControl
    {
        MainWindowM MainWindowModel;

        public SelectionModeViewModel SelectionModeViewModel { get; private set; }
        public SelectWindow(MainWindowM main_window)
        {
            try
            {
                // Assigned before InitializeComponent; if that throws, SelectionModeViewModel is
                // never created and stays null.
                MainWindowModel = main_window;
                InitializeComponent();
                SelectionModeViewModel = new SelectionModeViewModel(this.MainWindowModel);
                DataContext = SelectionModeViewModel;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public void ReinitialiseSelectionSettings()
        {
            try
            {
                // With a null view model from a failed constructor, this throws and the exception
                // is only logged.
                SelectionModeViewModel.InitialGUIUpdates();
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public void UnsetSelectionUserControl(MainWindow mainWin)
        {
            try
            {
                // Hides the host area without disposing this control, so the control and its view
                // model stay as they are.
                mainWin.SelectionContent.Hide();
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
    }
}
