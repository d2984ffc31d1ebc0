/*
 * A user control for mesh details. It builds a MeshDataDetailsViewModel from the main window
 * model, binds to it as its DataContext, and lets its owner refill that view model from a given
 * MeshData. The constructor must have created the view model before ReinitialiseSelectionSettings
 * can do anything.
 */
using API.Globals;
using MeasurePro.Models;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using System;
using System.Windows.Controls;

namespace MeasurePro.Views
{
    /// <summary>
    /// Interaction logic for MeshDetailsWindow.xaml
    /// </summary>
    public partial class MeshDetailsWindow : UserControl
    {
        private MainWindowM MainWindowModel;
        /// <summary>
        /// Public getter so the owner can reach the same view model the control is bound to; it
        /// stays null if construction failed before it was assigned.
        /// </summary>
        public MeshDataDetailsViewModel MeshDataDetailsViewModel { get; private set; }
        /// <summary>
        /// InitializeComponent creates the XAML elements before the view model is built and set as
        /// DataContext. An exception is logged and construction still finishes, possibly leaving
        /// the view model null.
        /// </summary>
        public MeshDetailsWindow(MainWindowM main_window)
        {
            try
            {
                MainWindowModel = main_window;
                InitializeComponent();
                MeshDataDetailsViewModel = new MeshDataDetailsViewModel(MainWindowModel);
                DataContext = MeshDataDetailsViewModel;
            }
            catch (Exception exception)
            {
                LogError.logger.Error("Exception Message: " + exception.Message);
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
            }
        }

        /// <summary>
        /// Passes the mesh to the view model's InitialGUIUpdates. If the view model is null, the
        /// resulting exception is logged and nothing is updated.
        /// </summary>
        public void ReinitialiseSelectionSettings(MeshData meshData)
        {
            try
            {
                MeshDataDetailsViewModel.InitialGUIUpdates(meshData);
            }
            catch (Exception exception)
            {
                LogError.logger.Error("Exception Message: " + exception.Message);
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
            }
        }

    }
}
