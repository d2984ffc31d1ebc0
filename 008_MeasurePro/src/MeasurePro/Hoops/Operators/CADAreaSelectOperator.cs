/*
 * Turns a mouse drag on the CAD view into a rectangular scan path for the active LADAR instrument.
 * A press is accepted only with the right button and modifiers, a main window model, and a LADAR
 * handle that is connected or running in simulation mode. When a press is accepted, its window
 * position is kept and the shared AreaDrawStarted flag is set. The release reads that flag, builds
 * the rectangle's four corners and converts them to 3D coordinates. It checks the instrument
 * again, draws the rectangle and asks the tree model, on the UI dispatcher, to generate the scan
 * path.
 */
using API;
using HPS;
using MeasurePro.Models;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using Globals = API.Globals;

namespace MeasurePro.Hoops.Operators
{
    /// <summary>
    /// Scan By rectangle Area Selection (sub selection by rectangle) 
    /// This class contains Rectangular Area Selection on CAD functionality
    /// </summary>
    internal class CADAreaSelectOperator : SelectAreaOperator
    {
        /// <summary>
        /// Main window model used to look up the active LADAR instrument; both handlers check it
        /// for null before using it.
        /// </summary>
        MainWindowM MainWinM;

        /// <summary>
        /// Press position, kept until the matching release; a second accepted press before release
        /// overwrites it.
        /// </summary>
        WindowPoint RectStartPoint;
        WindowPoint RectEndPoint;

        /// <summary>
        /// Static, so every instance and any outside code share it; only an accepted press sets it,
        /// and a release that finds it set clears it.
        /// </summary>
        public static bool AreaDrawStarted = false;

		/// <summary>
		/// Constructor for initializing CADAreaSelectOperator class
		/// </summary>
		/// <param name="in_mouse_trigger">Mouse buttons that trigger the operator.</param>
		/// <param name="in_modifier_key">Modifier keys that can help trigger the operator.</param>
		/// <param name="_MainWinM">Main window model.</param>
		public CADAreaSelectOperator(MouseButtons in_mouse_trigger, ModifierKeys in_modifier_key, MainWindowM _MainWinM) : base(in_mouse_trigger, in_modifier_key)
        {
            MainWinM = _MainWinM;
        }

		/// <summary>
		/// Event when mouse is pressed
		/// </summary>
		/// <param name="in_state">MouseState data</param>
		/// <returns>Boolean if the status was configured</returns>
		public override bool OnMouseDown(MouseState in_state)
        {
            try
            {
                if (IsMouseTriggered(in_state))
                {
                    // Equals needs the exact set of keys, so a trigger of Ctrl alone does not
                    // match a press made with Ctrl+Shift.
                    if (GetModifierTrigger().Equals(in_state.GetModifierKeys()))
                    {
                        if (MainWinM != null)
                        {
                            if (MainWinM.TreeModel.GetActiveInstrument(Globals.InstrumentType.LADAR) is LADARHandle ladarHandle)
                            {
                                // Any failed check falls through to return false, leaving
                                // AreaDrawStarted and the start point untouched.
                                if (ladarHandle.IsDeviceConnected || MainWindowM.SimulationModeON)
                                {
                                    RectStartPoint = in_state.GetLocation();
                                    AreaDrawStarted = true;
                                    return true;
                                }
                            }
                        }
                    }
                }

            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return false;
        }

		/// <summary>
		/// Event when mouse is released after click
		/// </summary>
		/// <param name="in_state">MouseState data</param>
		/// <returns>Boolean if the status was configured</returns>
		public override bool OnMouseUp(MouseState in_state)
        {
            List<Globals.Point3D> point_coord;
            try
            {
                // A release with no accepted press skips everything and returns false.
                if (AreaDrawStarted)
                {
                    RectEndPoint = in_state.GetLocation();
                    point_coord = new List<Globals.Point3D>();
                    List<Globals.Point3D> point_coordOthr = new List<Globals.Point3D>();

                    WindowPoint startPt = RectStartPoint;
                    WindowPoint endPt = RectEndPoint;

                    WindowPoint point1 = RectEndPoint;
                    WindowPoint point2 = RectEndPoint;
                    WindowPoint point3 = RectEndPoint;

                    // These two points complete the rectangle from the opposite corners: a press
                    // at (-0.5, 0.4) and a release at (0.3, -0.2) give Point1 (0.3, 0.4) and
                    // Point2 (-0.5, -0.2).
                    WindowPoint Point1 = new WindowPoint(point1.x, startPt.y);
                    WindowPoint Point2 = new WindowPoint(startPt.x, point2.y);

                    // The corners go in as start, end, then the two derived ones; if the
                    // conversion returns false, nothing is drawn, but the flag is still cleared
                    // below.
                    if (VisualizeSelection.GetRectangleCoordinate(new List<WindowPoint>() { RectStartPoint, RectEndPoint, Point1, Point2 }, out point_coord, out point_coordOthr))
                    {
                        var rect = GetWindowRectangle();
                        if (MainWinM != null)
                        {
                            if (MainWinM.TreeModel.GetActiveInstrument(Globals.InstrumentType.LADAR) is LADARHandle ladarHandle)
                            {
                                // The instrument is checked again at release, so a drag begun
                                // while connected draws nothing if the device is no longer
                                // connected and simulation mode is off.
                                if (ladarHandle.IsDeviceConnected || MainWindowM.SimulationModeON)
                                {
                                    VisualizeUtilities.DrawRectangle(point_coord, point_coordOthr);
                                    // Only point_coord reaches the scan path; point_coordOthr is
                                    // used just for drawing.
                                    MeasureProUtilities.InvokeUIAction(() =>
                                    {
                                        MainWinM.TreeModel.GenerateRectangleScanPath(point_coord);
                                    }, true, DispatcherPriority.Normal);
                                }
                            }                            
                        }
                    }
                    // Cleared on every completed release, whether or not a rectangle was produced,
                    // so the next drag needs a fresh press.
                    AreaDrawStarted = false;
                    return true;
                }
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
