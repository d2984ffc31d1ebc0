/*
 * Builds a path detail view model from the main window model and makes it the data context, so the
 * markup's bindings read from it. ReinitialiseSelectionSettings forwards a name, device name and
 * count to that view model. Both methods log exceptions instead of throwing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MeasurePro.Models;
using MeasurePro.ViewModels;

namespace MeasurePro.Views
{
    public partial class PathDetailWindow : UserControl
    {
        MainWindowM MainWindowModel;

        public PathDetailViewModel PathDetailViewModel { get; private set; }
        public PathDetailWindow(MainWindowM main_window)
        {
            try
            {
                // Set before InitializeComponent, so it survives if that throws, but the view
                // model is then never created and stays null.
                MainWindowModel = main_window;
                InitializeComponent();
                PathDetailViewModel = new PathDetailViewModel(this.MainWindowModel);
                DataContext = PathDetailViewModel;
            }
            catch(Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            
        }

        public void ReinitialiseSelectionSettings(string name, string deviceName, int count)
        {
            try
            {
                // If construction failed, the null view model makes this throw; the exception is
                // caught and logged, and nothing is updated.
                PathDetailViewModel.InitialGUIUpdates(name, deviceName, count);
            }
            catch(Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
    }
}
