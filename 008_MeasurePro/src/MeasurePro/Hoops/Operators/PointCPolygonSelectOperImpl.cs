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
    /// This class containes Polygon Selection functionality of point cloud
    /// </summary>
    public class PointCPolygonSelectOperImpl : SelectOperator
    {
        private MainWindowM MainWinM { get; set; }  // Main window model.
        private WindowPoint PolyStartPoint { get; set; }    // Starting point of the polygon selection.
        private WindowPoint PolyEndPoint { get; set; }  // Ending point of the polygon selection.

        public static bool PCPolygonDrawStarted { get; set; } = false;   // Flag indicating whether the polygon selection drawing has started.
        /// <summary>
        /// The vertex list is static, so every instance shares it and it lasts for the life of the
        /// process. Each release adds one vertex.
        /// </summary>
        public static List<Point> pointsArray { get; set; } = new List<Point>();    // List of points defining the polygon.

        private int mouseDownCounts { get; set; } = 0;  // Counter for mouse down events.

        /// <summary>
        /// Constructor for initializing the PointCPolygonSelectOperImpl class.
        /// </summary>
        /// <param name="in_mouse_trigger">Mouse buttons that trigger the operator.</param>
		/// <param name="_MainWinM">Main window model.</param>
        public PointCPolygonSelectOperImpl(MouseButtons in_mouse_trigger, MainWindowM _MainWinM) : base(in_mouse_trigger)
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
                if (in_state.GetActiveEvent().CurrentButton.Left() && !PickFeaturesFromCADViewModel.MouseOverriden && !FeaturesViewModel.MouseOverriden && MainWinM.PointCloudSelectionModeOn && DialoguesModels.MeasureProSetting.MPSettings.PointCloudSelectionModeSettings.PointCloudSelectionMode != Globals.PointCloudSelectionMode.None && DialoguesModels.MeasureProSetting.MPSettings.PointCloudSelectionModeSettings.PointCloudSelectionType == Globals.PointCloudSelectionType.Polygon)
                {
                    // Each left press starts one vertex. The release adds the vertex, so one click
                    // adds one point.
                    PolyStartPoint = in_state.GetLocation();
                    PCPolygonDrawStarted = true;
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
            try
            {
                if (PCPolygonDrawStarted)
                {
                    if (MainWinM.PointCloudSelectionModeOn &&  DialoguesModels.MeasureProSetting.MPSettings.PointCloudSelectionModeSettings.PointCloudSelectionMode != Globals.PointCloudSelectionMode.None && DialoguesModels.MeasureProSetting.MPSettings.PointCloudSelectionModeSettings.PointCloudSelectionType == Globals.PointCloudSelectionType.Polygon)
                    {
                        PolyEndPoint = in_state.GetLocation();
                        var endPt = PolyEndPoint;
                        var point1 = PolyEndPoint;
                        pointsArray = new List<Point>(pointsArray) { new Point(PolyEndPoint.x, PolyEndPoint.y, 0) };
                        mouseDownCounts += 1;
                        // Selection starts from the third vertex onward and runs again on every
                        // later click, each time with the whole growing list. The list is never
                        // cleared here.
                        if (MainWinM != null && pointsArray.Count > 2)
                        {
                            MeasureProUtilities.InvokeUIAction(() =>
                            {
                                // The worker reads pointsArray; later clicks publish a new list
                                // instead of appending to the one being read.
                                new Thread(() => StartSelectTh()).Start();
                            }, true, DispatcherPriority.Normal);
                            mouseDownCounts = 0;
                        }
                        // The flag is cleared on every click, so each vertex needs its own press
                        // and release.
                        PCPolygonDrawStarted = false;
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
        /// Method to add the selected points from the queue
        /// </summary>
        private void StartSelectTh()
        {
            try
            {
                LoadingAnimationModel.Instance.ShowAnimation(false, false);
                if (DialoguesModels.MeasureProSetting.MPSettings.PointCloudSelectionModeSettings.PointCloudSelectionMode == Globals.PointCloudSelectionMode.Deselect)
                {
                    VisualizeSelection.DeSelectPointsByPolyFromPC(pointsArray);
                }
                else
                {
                    VisualizeSelection.SelectPointsByPolyFromPC(pointsArray);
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
