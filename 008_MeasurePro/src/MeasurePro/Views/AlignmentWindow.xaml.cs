/*
 * Shows a best-fit alignment panel as the only child of the control's grid. The panel is built
 * either from a view model the caller passes in or from a new one made with the stored main window
 * model. Both setters clear the grid, build the panel, add it, and return it. Errors are logged
 * instead of thrown, so a caller can get back the previous panel or null. The constructor supplies
 * the main window model that both setters pass on.
 */
using MeasurePro.Dialogues;
using MeasurePro.Models;
using System;
using System.Windows;
using System.Windows.Controls;

namespace MeasurePro.Views
{
    public partial class AlignmentWindow : UserControl
    {
        /// <summary>
        /// Holds the most recently built panel and is what both setters return; it stays null until
        /// a setter first succeeds.
        /// </summary>
        private CADandPCBestFitAlignment BestFitAlignmentDialog = null;
        public ViewModels.BestFitAlignmentViewModel BestFitAlignmentViewModel { get; private set; }
        /// <summary>
        /// Passed to every panel and new view model, so it must be set before either setter runs.
        /// </summary>
        MainWindowM MainWinM;
        public AlignmentWindow(MainWindowM _MainWinM)
        {
            try
            {
                InitializeComponent();
                // Assigned after InitializeComponent, so if that throws, this stays null and later
                // panels receive a null main window model.
                MainWinM = _MainWinM;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }



        public CADandPCBestFitAlignment SetBestFitAlignmentUserControl(ViewModels.BestFitAlignmentViewModel bestFitAlignmentViewModel)
        {
            try
            {
                UserControlGrid.Children.Clear();
                BestFitAlignmentViewModel = bestFitAlignmentViewModel;
                // If this constructor throws, the field keeps the earlier panel while the view
                // model property already points at the new one.
                BestFitAlignmentDialog = new CADandPCBestFitAlignment(this.MainWinM, BestFitAlignmentViewModel);

                if (BestFitAlignmentDialog != null)
                {
                    UserControlGrid.Children.Clear();
                    UserControlGrid.Children.Add(BestFitAlignmentDialog);
                }

            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            // Returns the stored field, not a local, so after a failure the caller gets the
            // earlier panel or null.
            return BestFitAlignmentDialog;
        }

        public CADandPCBestFitAlignment SetBestFitAlignmentUserControl()
        {
            try
            {
                UserControlGrid.Children.Clear();

                // Replaces any view model a caller supplied earlier; code still holding the old
                // one no longer drives the shown panel.
                BestFitAlignmentViewModel = new ViewModels.BestFitAlignmentViewModel(this.MainWinM);
                BestFitAlignmentDialog = new CADandPCBestFitAlignment(this.MainWinM, BestFitAlignmentViewModel);

                if (BestFitAlignmentDialog != null)
                {
                    UserControlGrid.Children.Clear();
                    UserControlGrid.Children.Add(BestFitAlignmentDialog);
                }

            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return BestFitAlignmentDialog;
        }
    }
}
