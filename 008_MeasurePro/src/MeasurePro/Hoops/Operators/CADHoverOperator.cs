/*
 * Tracks the cursor over the 3D view while the tree model is in pick-from-CAD mode. It converts
 * each mouse position from window space into the object space of the key path under the cursor and
 * publishes it through the static Views.ToolGrid.MouseHoverPoint for other views to read.
 * Exceptions are logged instead of thrown.
 */
using MeasurePro.Models;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using API.Globals;

namespace MeasurePro.Hoops.Operators
{
    class CADHoverOperator : HPS.SelectOperator
    {
        MainWindowM MainWinM;

        public CADHoverOperator(HPS.MouseButtons in_mouse_trigger, HPS.ModifierKeys in_modifier_trigger, MainWindowM _MainWinM) : base(in_mouse_trigger, in_modifier_trigger)
        {
            try
            {
                this.MainWinM = _MainWinM;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public override bool OnMouseMove(HPS.MouseState in_state)
        {
            try
            {
                // In any other mode the move returns false, which leaves the event unhandled for
                // other operators.
                if (TreeModel.MPCurrentOperationMode != MPOperationMode.PickFromCAD)
                    return false;

                HPS.Point coord_pt;
                HPS.KeyPath ep = new HPS.KeyPath(in_state.GetEventPath());
                // The event path is the key path under the cursor, so the converted point is in
                // the object space of the geometry being hovered.
                ep.ConvertCoordinate(HPS.Coordinate.Space.Window, (HPS.Point)in_state.GetLocation(), HPS.Coordinate.Space.Object, out coord_pt);

                Views.ToolGrid.MouseHoverPoint = coord_pt;

                return true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return false;
        }

    }
}
