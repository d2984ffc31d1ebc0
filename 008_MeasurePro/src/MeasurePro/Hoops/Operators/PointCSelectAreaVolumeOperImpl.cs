using API;
using HPS;
using MeasurePro.Models;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using MeasurePro.Views;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Threading;
using Globals = API.Globals;

namespace MeasurePro.Hoops.Operators
{
    /// <summary>
    /// This class containes rectangular Surface Selection functionality of point cloud
    /// </summary>
    public class PointCSelectAreaVolumeOperImpl : SelectOperator
    {
        private MainWindowM MainWinM { get; set; }  // Main window model.
        private WindowPoint RectStartPoint { get; set; }    // Starting point of the rectangular selection.
        private WindowPoint RectEndPoint { get; set; }  // Ending point of the rectangular selection.

        public static bool PCAreaDrawStarted { get; set; }   // Flag indicating whether the rectangular selection drawing has started.
        private float left { get; set; }    // Left coordinate of the selection area.
        private float right { get; set; }   // Right coordinate of the selection area.
        private float top { get; set; } // Top coordinate of the selection area.
        private float bottom { get; set; }  // Bottom coordinate of the selection area.
        private float preLeft { get; set; } // Previous left coordinate of the selection area.
        private float preRight { get; set; }    // Previous right coordinate of the selection area.
        private Point startPoint { get; set; }  // Starting point of the selection.

        /// <summary>
        /// Constructor for initializing the PointCSelectAreaVolumeOperImpl class.
        /// </summary>
        /// <param name="in_mouse_trigger">Mouse buttons that trigger the operator.</param>
		/// <param name="_MainWinM">Main window model.</param>
        public PointCSelectAreaVolumeOperImpl(MouseButtons in_mouse_trigger, MainWindowM _MainWinM) : base(in_mouse_trigger)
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
                // Starts a rectangle only for a left press, with neither feature-picking view
                // model overriding the mouse, and with point cloud selection in Rectangle type and
                // a mode other than None.
                if (in_state.GetActiveEvent().CurrentButton.Left() && !PickFeaturesFromCADViewModel.MouseOverriden && !FeaturesViewModel.MouseOverriden && MainWinM.PointCloudSelectionModeOn && DialoguesModels.MeasureProSetting.MPSettings.PointCloudSelectionModeSettings.PointCloudSelectionMode != Globals.PointCloudSelectionMode.None && DialoguesModels.MeasureProSetting.MPSettings.PointCloudSelectionModeSettings.PointCloudSelectionType == Globals.PointCloudSelectionType.Rectangle)
                {
                    RectStartPoint = in_state.GetLocation();
                    PCAreaDrawStarted = true;
                    // startPoint is never assigned in this class, so left, right, preLeft and
                    // preRight take its default coordinates.
                    left = startPoint.x;
                    right = startPoint.y;
                    preLeft = left;
                    preRight = right;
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
        /// Evet when mouse click is released
        /// </summary>
        /// <param name="in_state">MouseState data</param>
        /// <returns>Boolean if the status was configured</returns>
        public override bool OnMouseUp(MouseState in_state)
        {
            Rectangle selectedRec;
            try
            {
                if (PCAreaDrawStarted)
                {
                    // Settings are checked again on release, because they may have changed during
                    // the drag. If they no longer match, the flag stays set and false is returned.
                    if (MainWinM.PointCloudSelectionModeOn && DialoguesModels.MeasureProSetting.MPSettings.PointCloudSelectionModeSettings.PointCloudSelectionMode != Globals.PointCloudSelectionMode.None  && DialoguesModels.MeasureProSetting.MPSettings.PointCloudSelectionModeSettings.PointCloudSelectionType == Globals.PointCloudSelectionType.Rectangle)
                    {
                        RectEndPoint = in_state.GetLocation();
                        List<Globals.Point3D> point_coordOthr = new List<Globals.Point3D>();
                        List<Globals.Point3D> point_coord = new List<Globals.Point3D>();

                        var startPt = RectStartPoint;
                        var endPt = RectEndPoint;

                        var point1 = RectEndPoint;
                        var point2 = RectEndPoint;
                        var point3 = RectEndPoint;

                        // Point1 and Point2 are the other two corners of the axis-aligned
                        // rectangle. For a drag from (0,0) to (4,3), they are (4,0) and (0,3).
                        var Point1 = new WindowPoint(point1.x, startPt.y);
                        var Point2 = new WindowPoint(startPt.x, point2.y);

                        List<WindowPoint> corners = new List<WindowPoint>();
                        corners.Add(RectStartPoint);
                        corners.Add(RectEndPoint);
                        corners.Add(Point1);
                        corners.Add(Point2);

                        // The rectangle is built in the order left, right, bottom, top, using raw
                        // start and end values. A drag up or to the left is passed through as
                        // given, without reordering.
                        selectedRec = new Rectangle(RectStartPoint.x, RectEndPoint.x, RectEndPoint.y, RectStartPoint.y);

                        // Selection runs only when the corners resolve to model coordinates. The
                        // flag is cleared either way.
                        if (VisualizeSelection.GetRectangleCoordinate(corners, out point_coord, out point_coordOthr))
                        {
                            if (MainWinM != null)
                            {
                                MeasureProUtilities.InvokeUIAction(() =>
                                {
                                    // A UI-thread dispatch starts a worker thread, so the point
                                    // cloud work stays off the UI thread.
                                    new Thread(() => StartSelectTh(selectedRec)).Start();
                                }, true, DispatcherPriority.Normal);
                            }
                        }
                        PCAreaDrawStarted = false;
                        return true;
                    }                                        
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
        /// Method to start the rectangluar point cloud selection
        /// </summary>
        /// <param name="StartTh">Bool to set thread status</param>
        private void StartSelect(bool StartTh = false)
        {
            try
            {
                // top is half of selectScale / borderH, and bottom rescales it by borderW /
                // borderH. For example, scale 400, borderH 100 and borderW 200 give top 2 and
                // bottom 4.
                top = MainWinM.ToolGrid.selectScale / MainWinM.ToolGrid.borderH / 2.0f;
                bottom = (top / MainWinM.ToolGrid.borderH) * MainWinM.ToolGrid.borderW;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Method to add the selected points from the queue
        /// </summary>
        /// <param name="selectedRec">Area selection coordinates</param>
        private void StartSelectTh(Rectangle selectedRec)
        {
            try
            {
                LoadingAnimationModel.Instance.ShowAnimation(false, false);
                // Deselect is chosen from the setting at the moment the thread runs, not at the
                // moment of release.
                if (DialoguesModels.MeasureProSetting.MPSettings.PointCloudSelectionModeSettings.PointCloudSelectionMode == Globals.PointCloudSelectionMode.Deselect)
                {
                    VisualizeSelection.DeSelectPointsFromPC(selectedRec);
                }
                else
                {
                    VisualizeSelection.SelectPointsFromPC(selectedRec);
                }                
                LoadingAnimationModel.Instance.HideAnimation();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
    }
}
