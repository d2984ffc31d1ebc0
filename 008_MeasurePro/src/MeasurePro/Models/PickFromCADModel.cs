/*
 * Runs the pick-from-CAD mode. The constructor shows the viz overlay with a picking instruction
 * and sets the operation mode; Destroy hides the overlay, clears the text and resets the mode to
 * None.
 */
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using System;

namespace MeasurePro.Models
{
    public class PickFromCADModel
    {
        private MainWindowM mainWindow;

        public PickFromCADModel(MainWindowM windowM)
        {
            mainWindow = windowM;
            mainWindow.VizOverlayContentVis = System.Windows.Visibility.Visible;
            UpdateText("To Start, Please Pick A Nominal Point From CAD. Hold Left Control Key And Click On Desired Position On CAD To Pick.");
            TreeModel.MPCurrentOperationMode = API.Globals.MPOperationMode.PickFromCAD;
        }

        /// <summary>
        /// If Destroy was never called, the finalizer calls it.
        /// </summary>
        ~PickFromCADModel()
        {
            Destroy();
        }

        public void Destroy()
        {
            mainWindow.VizOverlayContentVis = System.Windows.Visibility.Collapsed;
            UpdateText("");
            TreeModel.MPCurrentOperationMode = API.Globals.MPOperationMode.None;
            // Finalization is suppressed once Destroy has run, so the finalizer does not repeat
            // it.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Errors while setting the overlay text are logged, not thrown.
        /// </summary>
        private void UpdateText(string val)
        {
            try
            {
                mainWindow.VizStepsContent = val;
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
        }
    }
}
