/*
 * Lets the user drag a simulated robot with the mouse. OnMouseDown enters move mode only when a
 * robot index is selected, records the start location and asks VisualizeSelection to pick the
 * simulation item. OnMouseMove then moves that robot through
 * VisualizeSelection.CalculateSimRobotMove once the cursor has moved far enough. OnMouseUp leaves
 * move mode and hides the three robot overlays. The mode flags are static, so every instance
 * shares them.
 */
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Models;
using MeasurePro.Simulation;
using MeasurePro.ViewModels;
using System;
using System.Collections.Generic;
using API.Globals;
using HPS;
using System.Windows.Forms;
using System.Windows;

namespace MeasurePro.Hoops.Operators
{
    class SimulationOperator : HPS.SelectOperator
    {
        /// <summary>
        /// Static, so all instances share it. It is set on a qualifying mouse down and cleared on
        /// mouse up.
        /// </summary>
        public static bool bMoveSimMode = false;
        MainWindowM MainWinM;
        HPS.Point startPoint;
        public static bool bFirstSimPosition = true;


        public SimulationOperator(HPS.MouseButtons in_mouse_trigger, HPS.ModifierKeys in_modifier_trigger, MainWindowM _MainWinM)
            : base(in_mouse_trigger, in_modifier_trigger)
        {
            try
            {
                MainWinM = _MainWinM;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

            }
        }

        public override bool OnMouseDown(HPS.MouseState in_state)
        {
            try
            {
                // A negative curSimRobotIdx means no robot is selected, and the click passes on to
                // other operators.
                if (IsMouseTriggered(in_state))
                {
                    if (MainWinM.curSimRobotIdx >= 0)
                    {
                        bMoveSimMode = true;
                        startPoint = (HPS.Point)in_state.GetLocation();

                        VisualizeSelection.GetSelectedSimulation(startPoint);

                        // The next applied move is flagged as the first of this drag.
                        bFirstSimPosition = true;
                        return true;
                    }

                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

            }

            return false; // Pass to other operators
        }

        public override bool OnMouseMove(HPS.MouseState in_state)
        {
            try
            {
                if (IsMouseTriggered(in_state))
                {
                    if (bMoveSimMode)
                    {
                        HPS.Point p = (HPS.Point)in_state.GetLocation();
                        // The robot moves only when the cursor has travelled more than 0.03 window
                        // units in x or y. For example, going from (0.10, 0.20) to (0.12, 0.25)
                        // gives dy = 0.05, so the robot moves and (0.12, 0.25) becomes the new
                        // reference.
                        if (Math.Abs(p.x - startPoint.x) > 0.03 || Math.Abs(p.y - startPoint.y) > 0.03)
                        {
                            startPoint.x = p.x;
                            startPoint.y = p.y;

                            VisualizeSelection.CalculateSimRobotMove(p, MainWinM.RobotSimModel[MainWinM.curSimRobotIdx], MainWinM,
                                bFirstSimPosition);

                            // The flag is cleared only after a move is actually applied, so small
                            // jitters before the first move keep it true.
                            bFirstSimPosition = false;
                        }

                        return true;
                    }

                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

            }

            return false; // Pass to other operators
        }

        public override bool OnMouseUp(HPS.MouseState in_state)
        {
            try
            {
                // The overlays are hidden only when a drag was in progress. Otherwise the release
                // passes on to other operators.
                if (bMoveSimMode)
                {
                    bMoveSimMode = false;
                    MainWinM.RbtDragVisibility = System.Windows.Visibility.Hidden;
                    MainWinM.RbtSimMovVisibility = System.Windows.Visibility.Hidden;
                    MainWinM.RbtSimRotVisibility = System.Windows.Visibility.Hidden;

                    return true;
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

            }

            return false; // Pass to other operators
        }

    }

}
