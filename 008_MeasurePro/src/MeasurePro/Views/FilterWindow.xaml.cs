/*
 * Manages two detail panels, point cloud and colormap, in one grid, each backed by a view model
 * whose thread runs while its keepTheThreadRunning flag stays true. Building and showing are
 * separate steps. The setters that take a view model create and store a panel but leave the grid
 * empty. The parameterless setters then put the stored panel in the grid. Showing point cloud
 * details sets the global operation mode, and unloading resets it to None. CloseThreads, the
 * finalizer and replacing the point cloud view model clear the flags.
 */
using MeasurePro.Dialogues;
using MeasurePro.DialoguesModels;
using MeasurePro.Models;
using System;
using System.Windows;
using System.Windows.Controls;

namespace MeasurePro.Views
{
    public partial class FilterWindow : UserControl
    {
        /// <summary>
        /// Last built point cloud panel; SetPCDetailsUserControl() shows it only once this is
        /// non-null.
        /// </summary>
        private PointCloudDetailsAndFiltering PCDetailsUserControl = null;
        private ColormapDetailsAndFiltering ColormapUserControl = null;
        private PointCloudDetailsAndFilteringViewModel PCDetailsViewModel = null;
        /// <summary>
        /// Kept only so its thread flag can be cleared later.
        /// </summary>
        private ColormapDetailsAndFilteringViewModel ColormapDetailsViewModel = null;

        public FilterWindow()
        {
            InitializeComponent();
        }

       /// <summary>
       /// Runs only when the garbage collector finalizes this control, at no fixed time;
       /// CloseThreads clears the same flags when called.
       /// </summary>
       ~FilterWindow()
        {
            if(ColormapDetailsViewModel != null)
            {
                ColormapDetailsViewModel.keepTheThreadRunning = false;
            }
            if (PCDetailsViewModel != null)
            {
                PCDetailsViewModel.keepTheThreadRunning = false;
            }
        }

        public PointCloudDetailsAndFiltering SetPCDetailsUserControl(PointCloudDetailsAndFilteringViewModel pcDetailsViewModel)
        {
            try
            {
                // The grid is left empty here; the new panel appears only after the parameterless
                // SetPCDetailsUserControl is called.
                UserControlGrid.Children.Clear();

                // If this throws, the old panel and view model stay stored, the old thread keeps
                // running and the old panel is returned.
                PCDetailsUserControl = new PointCloudDetailsAndFiltering(pcDetailsViewModel);
                // The view model being replaced has no panel left, so its thread is stopped.
                if (PCDetailsViewModel != null)
                {
                    PCDetailsViewModel.keepTheThreadRunning = false;
                }
                this.PCDetailsViewModel = pcDetailsViewModel;
            }
            catch(Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            
            return PCDetailsUserControl;
        }

        public ColormapDetailsAndFiltering SetColorMapDetailsUserControl(ColormapDetailsAndFilteringViewModel colormapDetailsViewModel)
        {
            try
            {
                // As with the point cloud setter, the grid stays empty until
                // SetColormapDetailsUserControl() adds the stored panel.
                UserControlGrid.Children.Clear();

                ColormapUserControl = new ColormapDetailsAndFiltering(colormapDetailsViewModel);
                this.ColormapDetailsViewModel = colormapDetailsViewModel;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            
            return ColormapUserControl;
        }

        /// <summary>
        /// Does nothing when no point cloud panel has been built, so the grid and the mode are left
        /// unchanged.
        /// </summary>
        public void SetPCDetailsUserControl()
        {
            try
            {
                if (PCDetailsUserControl != null)
                {
                    UserControlGrid.Children.Clear();
                    UserControlGrid.Children.Add(PCDetailsUserControl);

                    // Written to TreeModel's static state; UserControl_Unloaded sets it back to
                    // None.
                    TreeModel.MPCurrentOperationMode = API.Globals.MPOperationMode.PointCloudDetails;
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Unlike the point cloud path, showing the colormap panel leaves the operation mode
        /// untouched.
        /// </summary>
        public void SetColormapDetailsUserControl()
        {
            try
            {
                if(ColormapUserControl != null )
                {
                    UserControlGrid.Children.Clear();
                    UserControlGrid.Children.Add(ColormapUserControl);
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Resets the mode whichever panel was showing, including the colormap panel, which
                // never set it.
                TreeModel.MPCurrentOperationMode = API.Globals.MPOperationMode.None;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Only clears the flags and does not wait for either thread to end; the panels and view
        /// models stay stored.
        /// </summary>
        public void CloseThreads()
        {
            try
            {
                if (ColormapDetailsViewModel != null)
                {
                    ColormapDetailsViewModel.keepTheThreadRunning = false;
                }
                if (PCDetailsViewModel != null)
                {
                    PCDetailsViewModel.keepTheThreadRunning = false;
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            
        }
    }
}
