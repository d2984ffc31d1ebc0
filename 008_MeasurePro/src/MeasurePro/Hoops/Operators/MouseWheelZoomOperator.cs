using static MeasurePro.DialoguesModels.MeasureProSetting;
using API.Globals;
using MeasurePro.Models;
using MeasurePro.Utilities.ErrorHandle;
using System;

namespace MeasurePro.Hoops.Operators
{
    /// <summary>
    /// The MouseWheelZoomOperator moves the camera in or out on each mouse wheel
    /// step, unless the left Shift key is held or point cloud selection is active
    /// in a mode other than element selection.
    /// </summary>
    class MouseWheelZoomOperator : HPS.MouseWheelOperator
    {
        private HPS.ModifierKeys modifierKeys;
        private MainWindowM MainWinM;
        /// <summary>
        /// Initializes the MouseWheelZoomOperator
        /// </summary>
        /// <param name="_MainWinM">Main window model providing the point cloud
        /// selection state</param>
        public MouseWheelZoomOperator(MainWindowM _MainWinM) : base(ZoomType.Accurate)
        {
            try
            {
                // MainWinM is read on every wheel event, so a null model makes every OnMouseWheel
                // call throw, log and return false.
                MainWinM = _MainWinM;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return;
            }
        }        

        /// <summary>
        /// Zooms in or out on a mouse wheel event when neither the left Shift key
        /// nor an active point cloud selection (other than element selection)
        /// prevents it.
        /// </summary>
        /// <param name="in_state">Event state describing modifier keys and the location 
        /// of the cursor when the event was triggered.</param>
        /// <returns>True if the event was handled; false if the event was ignored by the 
        /// operator.</returns>
        public override bool OnMouseWheel(HPS.MouseState in_state)
        {
            try
            {
                // Only left Shift on its own blocks zooming, because Equals compares the whole key
                // set; Shift held with another key still zooms. While point cloud selection is on,
                // the wheel zooms only in element selection mode.
                if (in_state.GetModifierKeys().Equals(HPS.ModifierKeys.KeyLeftShift()) == false
                    &&
                    (!(MainWinM.PointCloudSelectionModeOn==true) || 
                        (MainWinM.PointCloudSelectionModeOn && 
                        MPSettings.PointCloudSelectionModeSettings.PointCloudSelectionMode == PointCloudSelectionMode.kElementSelection)))
                {
                    return base.OnMouseWheel(in_state);
                }                
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // Blocked events and events that threw both return false, leaving the wheel event
            // unhandled.
            return false;
        }
    }
}
