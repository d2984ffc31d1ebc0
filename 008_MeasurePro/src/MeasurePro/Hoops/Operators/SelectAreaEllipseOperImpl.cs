using API;
using HPS;
using System;
using System.Collections.Generic;
using System.Threading;
using MeasurePro.Models;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Utilities;
using MeasurePro.Views;
using Globals = API.Globals;

namespace MeasurePro.Hoops.Operators
{
    /// <summary>
    /// Class to Select Area ellipse operator.
    /// </summary>
    public class SelectAreaEllipseOperImpl : SelectOperator
    {
        // Collection of selection positions.
        private Queue<SelectionPosition> selectQueue;
        private MainWindowM MainWinM { get; set; }  // Main window model.
        private float selectX { get; set; } // X-coordinate of the selection point.
        private float selectY { get; set; } // Y-coordinate of the selection point.
        private float xMultiplier { get; set; } // X-coordinate multiplier for selection scale.
        private float yMultiplier { get; set; } // Y-coordinate multiplier for selection scale.
        private float preSelectX { get; set; }  // Previous X-coordinate of the selection point.
        private float preSelectY { get; set; }  // Previous Y-coordinate of the selection point.
        private Point startPoint { get; set; }  // Starting point of the selection.
        public static bool bSelectMode { get; set; }    // Selection mode flag.
        private ModifierKeys modifierKeys { get; set; } // Modifier keys triggered.

        /// <summary>
        /// Constructor for SelectAreaEllipseOperImpl class.
        /// </summary>
        /// <param name="in_mouse_trigger">Mouse triggered.</param>
        /// <param name="in_modifier_trigger">Modifier keys triggered.</param>
        /// <param name="_MainWinM">Main window model.</param>
        public SelectAreaEllipseOperImpl(MouseButtons in_mouse_trigger, ModifierKeys in_modifier_trigger, MainWindowM _MainWinM) : base(in_mouse_trigger, in_modifier_trigger)
        {
            try
            {
                selectQueue = new Queue<SelectionPosition>();
                MainWinM = _MainWinM;
                modifierKeys = in_modifier_trigger;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Event for handles mouse down events.
        /// </summary>
        /// <param name="in_state">Mouse state containing information about the event.</param>
        /// <returns>Returns true if event was handled, otherwise false.</returns>
        public override bool OnMouseDown(MouseState in_state)
        {
            try
            {
                // Positions left over from an earlier stroke are dropped so that each stroke is
                // processed on its own.
                lock (selectQueue) selectQueue.Clear();
                // Starts a brush stroke either when the exact modifier combination given at
                // construction is held, or when point cloud selection mode is on with the circular
                // brush type and a mode other than None. Otherwise the stroke flag is cleared
                // below.
                if (modifierKeys.Equals(in_state.GetModifierKeys()) || (MainWinM.PointCloudSelectionModeOn && DialoguesModels.MeasureProSetting.MPSettings.PointCloudSelectionModeSettings.PointCloudSelectionType == Globals.PointCloudSelectionType.CircularBrush && DialoguesModels.MeasureProSetting.MPSettings.PointCloudSelectionModeSettings.PointCloudSelectionMode != Globals.PointCloudSelectionMode.None))
                {
                    if (in_state.GetActiveEvent().CurrentButton.Left())
                    {
                        // While a scan is running, no stroke starts. The event goes to the base
                        // operator instead.
                        if (MainWinM.IScanScanning)
                        {
                            MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, "Please stop/finish scanning before selecting points.", "Measure Pro Selection Handle", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, false, "OnMouseDown", true);
                            return base.OnMouseDown(in_state);
                        }

                        bSelectMode = true;
                        startPoint = (Point)in_state.GetLocation();
                        selectX = startPoint.x;
                        selectY = startPoint.y;
                        preSelectX = selectX;
                        preSelectY = selectY;
                        // Box dimensions are refreshed before the first position is queued,
                        // because StartSelect divides selectScale by borderW and borderH.
                        MainWinM.ToolGrid.UpdateHoopsViewBoxDimensions();

                        // The press point is queued at once, so a click with no movement still
                        // selects one brush footprint.
                        StartSelect(true);
                        return true;
                    }
                }
                bSelectMode = false;
            }
            catch (Exception Ex)
            {
                LogError.logger.Error("Exception Message: " + Ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + Ex.StackTrace);

            }
            return false;
        }

        /// <summary>
        /// Event for handles mouse move events.
        /// </summary>
        /// <param name="in_state">Mouse state containing information about the event.</param>
        /// <returns>Returns true if event was handled, otherwise false.</returns>
        public override bool OnMouseMove(MouseState in_state)
        {
            try
            {
                if (bSelectMode)
                {
                    startPoint = (Point)in_state.GetLocation();
                    selectX = startPoint.x;
                    selectY = startPoint.y;
                    // A new position is queued only once the cursor has moved more than
                    // selectScale / borderH / 8 from the last queued one. For example, selectScale
                    // 400 and borderH 100 give a step of 0.5. This thins out positions on long
                    // drags.
                    if ((Math.Sqrt(Math.Pow((double)(preSelectX - selectX), 2.0) + Math.Pow((double)(preSelectY - selectY), 2.0))) > ((MainWinM.ToolGrid.selectScale / MainWinM.ToolGrid.borderH)/8))
                    {
                        StartSelect();
                        preSelectX = selectX;
                        preSelectY = selectY;
                    }
                    // While a stroke is active, every move is consumed, even a move that queues
                    // nothing.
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

        /// <summary>
        /// Event for handles mouse wheel events.
        /// </summary>
        /// <param name="in_state">Mouse state containing information about the event.</param>
        /// <returns>Returns true if event was handled, otherwise false.</returns>
        public override bool OnMouseWheel(MouseState in_state)
        {
            try
            {
                // Shift+wheel is swallowed so it does not reach other operators. Any other wheel
                // event is left unhandled.
                if (in_state.GetModifierKeys().Shift())
                {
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

        /// <summary>
        /// Starts the selection process.
        /// </summary>
        /// <param name="StartTh">True to start a new thread, false otherwise.</param>
        private void StartSelect(bool StartTh = false)
        {
            try
            {
                // Multipliers are recomputed for each position, so a scale change during a stroke
                // applies to later positions only. Zero borderW or borderH would give infinity,
                // since this is float division.
                xMultiplier = MainWinM.ToolGrid.selectScale / MainWinM.ToolGrid.borderW;
                yMultiplier = MainWinM.ToolGrid.selectScale / MainWinM.ToolGrid.borderH;
                var selectPos = new SelectionPosition(selectX, selectY, xMultiplier, yMultiplier);
                lock (selectQueue) selectQueue.Enqueue(selectPos);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Method to Select from thread 
        /// </summary>
        private void StartSelectTh()
        {
            try
            {
                LoadingAnimationModel.Instance.ShowAnimation(false, false);
                // The queue is drained into a list so the selection call receives one fixed batch
                // of positions.
                List<SelectionPosition> tmpList = new List<SelectionPosition>();
                lock (selectQueue)
                {
                    while (selectQueue.Count > 0)
                    {
                        tmpList.Add(selectQueue.Dequeue());
                    }
                }

                // Deselect applies only while point cloud selection mode is on. In every other
                // case the positions are selected.
                if (MainWinM.PointCloudSelectionModeOn && DialoguesModels.MeasureProSetting.MPSettings.PointCloudSelectionModeSettings.PointCloudSelectionMode == Globals.PointCloudSelectionMode.Deselect)
                {
                    VisualizeSelection.GetDeSelectedResults(tmpList, MainWinM.PointCloudSelectionModeOn);
                }
                else
                {
                    VisualizeSelection.GetSelectedResults(tmpList, MainWinM.PointCloudSelectionModeOn);
                }
                                    
                // This is skipped if the selection call throws, so the loading animation would
                // stay visible.
                LoadingAnimationModel.Instance.HideAnimation();                
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Event for handles mouse up events.
        /// </summary>
        /// <param name="in_state">Mouse state containing information about the event.</param>
        /// <returns>Returns true if event was handled, otherwise false.</returns>
        public override bool OnMouseUp(MouseState in_state)
        {
            try
            {
                if (bSelectMode)
                {
                    // The flag is cleared before the thread starts so later moves stop adding to
                    // the batch that is being processed.
                    bSelectMode = false;
                    // Selection runs on a separate thread to keep the UI responsive. It reads
                    // selectQueue under a lock, and the next press clears that same queue.
                    Thread t = new Thread(() => StartSelectTh());
                    t.Start();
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
