/*
 * Turns mouse clicks in the HOOPS viewer into picked points and features, choosing what to do from
 * the current pick mode. OnMouseDown checks the trigger button and modifiers, then reads static
 * mode values on FeaturesViewModel, PickFeaturesFromCADViewModel and TreeModel to pick one
 * selection routine. Each routine asks VisualizeSelection what lies under the cursor and passes a
 * PointFeature, CAD name or feature name to MainWinM.TreeModel, mostly through
 * MeasureProUtilities.InvokeUIAction. The best-fit routines also append to static point lists on
 * BestFitAlignmentViewModel and redraw a count label in a layout view. The selectionOptions kit
 * built in the constructor is shared state: SelectCommon reads it and HighlightCommon rewrites it.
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

namespace MeasurePro.Hoops.Operators
{
    /// <summary>
    /// Select operator whose click handling branches on global pick modes rather than on state of
    /// its own.
    /// </summary>
    class PickFeaturesOperator : HPS.SelectOperator
    {
        public static bool bSelectMode = false;
        /// <summary>
        /// Gives access to TreeModel, where every picked point or CAD feature is looked up or
        /// inserted.
        /// </summary>
        MainWindowM MainWinM;
        private float left = new float();
        private float right = new float();
        private float top = new float();
        private float bottom = new float();
        private float preLeft;
        private float preRight;

        HPS.Point startPoint;
        public static bool bMoveSimMode = false;
        public static bool bFirstSimPosition = true;
        private Queue<SelectionPosition> selectQueue = new Queue<SelectionPosition>();

        System.Windows.Controls.Canvas WindowsCanvas = null;
        public WindowPoint RectStartPoint;
        public WindowPoint RectEndPoint;

        /// <summary>
        /// Shared selection settings. HighlightCommon changes the level, proximity and
        /// selectability in place, and the change stays in this field afterwards.
        /// </summary>
        HPS.SelectionOptionsKit selectionOptions;
        /// <summary>
        /// Result of the last SelectCommon pick. It is kept between calls so a new pick can be
        /// merged with it.
        /// </summary>
        HPS.SelectionResults active_selection;
        /// <summary>
        /// Copy of the modifier trigger. OnMouseDown compares the current modifiers against it as a
        /// whole.
        /// </summary>
        ModifierKeys modifierKeys;

        /// <summary>
        /// Builds selection options that pick detailed subentities within proximity 0.05 with
        /// everything selectable, then registers them on the base operator. An exception is only
        /// logged, and the operator may be left partly configured.
        /// </summary>
        public PickFeaturesOperator(MouseButtons in_mouse_trigger, ModifierKeys in_modifier_trigger, MainWindowM _MainWinM)
            : base(in_mouse_trigger, in_modifier_trigger)
        {
            try
            {
                MainWinM = _MainWinM;

                selectionOptions = new HPS.SelectionOptionsKit();

                selectionOptions.SetProximity(0.05f);

                selectionOptions.SetGranularity(HPS.Selection.Granularity.Detailed);
                selectionOptions.SetLevel(Selection.Level.Subentity);

                HPS.SelectabilityKit selectionSelectability = new HPS.SelectabilityKit();

                selectionSelectability.SetEverything(true);

                selectionOptions.SetSelectability(selectionSelectability);
                active_selection = new HPS.SelectionResults();

                modifierKeys = in_modifier_trigger;

                SetSelectionOptions(selectionOptions);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

            }
        }

        /// <summary>
        /// Returns true when a pick mode took the click. Otherwise it returns whatever the base
        /// SelectOperator returns. After an exception it returns false so the event passes on to
        /// other operators.
        /// </summary>
        public override bool OnMouseDown(HPS.MouseState in_state)
        {
            try
            {
                // Both the trigger button and the exact modifier set must match. Any other
                // combination falls through to the base handler.
                if (IsMouseTriggered(in_state) && modifierKeys.Equals(in_state.GetModifierKeys()))
                {
                    // Custom picking runs only while some feature type is armed for picking or one
                    // of these operation modes is active.
                    if (FeaturesViewModel.FeatureTypeToBePickedStatic != FeatureType.None ||
                        PickFeaturesFromCADViewModel.FeatureTypeToBePickedStatic != ExtractFeaturesEnum.None ||
                        TreeModel.MPCurrentOperationMode == MPOperationMode.Align321Pick ||
                        TreeModel.MPCurrentOperationMode == MPOperationMode.GenerateContourFromCAD ||
                        TreeModel.MPCurrentOperationMode == MPOperationMode.ContructFrame ||
                        TreeModel.MPCurrentOperationMode == MPOperationMode.BestFit)

                    {
                        // The base selection runs first, and a routine is chosen only if it
                        // succeeds. If it fails, no routine runs and the method still returns true
                        // at the end of this block.
                        if (base.OnMouseDown(in_state))
                        {

                            Point hps_loc = (Point)in_state.GetLocation();
                            // The branches are tested in order and the first match wins. Contour
                            // generation therefore takes priority over every feature-type check.
                            if (TreeModel.MPCurrentOperationMode == MPOperationMode.GenerateContourFromCAD)
                            {
                                HighlightCommon(in_state);
                            }
                            else if (FeaturesViewModel.FeatureTypeToBePickedStatic == FeatureType.Point)
                            {
                                SelectPointOnPointClouds(hps_loc);
                            }
                            else if (PickFeaturesFromCADViewModel.FeatureTypeToBePickedStatic == ExtractFeaturesEnum.Point ||
                                (TreeModel.MPCurrentOperationMode == MPOperationMode.Align321Pick &&
                                 TreeModel.MPCurrentOperationMode != MPOperationMode.BestFit))
                            {
                                SelectPointOnCAD(hps_loc);
                            }
                            else if (TreeModel.MPCurrentOperationMode == MPOperationMode.ContructFrame)
                            {
                                SelectPointsFromViz(hps_loc);
                            }
                            else if (TreeModel.MPCurrentOperationMode == MPOperationMode.PickFromCAD &&
                                 TreeModel.MPCurrentOperationMode != MPOperationMode.BestFit)
                            {
                                SelectFeaturesOnCAD(hps_loc);
                            }

                            //Best Fit

                            else if (TreeModel.MPCurrentOperationMode == MPOperationMode.BestFit &&
                                Views.ToolGrid.HoopsSprocketControl.Canvas.GetAttachedLayout().GetLayerCount() >= 3)
                            {
                                // HPS window coordinates run from -1 to 1, so x < 0 is the left
                                // half of the window. Clicks there pick on CAD, and clicks on the
                                // right half pick on the point cloud.
                                if (hps_loc.x < 0)
                                {
                                    SelectPointOnCADBestFit(hps_loc);
                                }
                                else
                                {
                                    SelectPointOnPointCloudsBestFit(hps_loc);
                                }
                            }
                            else
                            {
                                // No routine matched, so the result of calling the base handler
                                // again decides the return value.
                                return base.OnMouseDown(in_state);
                            }
                        }
                        return true;
                    }
                    else
                        return base.OnMouseDown(in_state);


                }
                else
                {
                    return base.OnMouseDown(in_state);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

            }

            return false; // Pass to other operators
        }


        /// <summary>
        /// While picking from CAD, records where the cursor lies in model space. The event is
        /// always forwarded to the base operator afterwards.
        /// </summary>
        public override bool OnMouseMove(HPS.MouseState in_state)
        {
            try
            {

                if (TreeModel.MPCurrentOperationMode == MPOperationMode.PickFromCAD)
                {
                    KeyPath currentMouseKPath = new KeyPath(in_state.GetEventPath());
                    WindowPoint currentMouseLocation = in_state.GetLocation();
                    Point currentMouseLocation_Model;
                    // Converts the window location to object space along the key path of the
                    // event, so the result is in the coordinates of the segment under the cursor.
                    currentMouseKPath.ConvertCoordinate(Coordinate.Space.Window, (Point)currentMouseLocation, Coordinate.Space.Object, out currentMouseLocation_Model);


                    // Publishes the hover point on ToolGrid for other code to read.
                    Views.ToolGrid.MouseHoverPoint = currentMouseLocation_Model;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

            }
            return base.OnMouseMove(in_state);
        }

        /// <summary>
        /// Picks at in_loc in the given window with the shared options and merges the hits into
        /// active_selection. It then walks the merged results reading owner segment names. An
        /// exception on one item is logged and the loop moves on to the next. The method returns
        /// true on every path.
        /// </summary>
        private bool SelectCommon(HPS.Point in_loc, HPS.WindowKey in_window, HPS.ModifierKeys in_modifiers)
        {
            try
            {
                SelectionResults tempSelections = new SelectionResults();
                var selection_count = in_window.GetSelectionControl().SelectByPoint(in_loc, selectionOptions, out tempSelections);

                // There are two cases. If both the old and new selections are non-empty,
                // SymmetricDifference combines them in place, and its false result makes the new
                // hits replace the old ones. If either selection is empty, the new hits simply
                // replace active_selection.
                if (active_selection.GetCount() > 0 && selection_count > 0)
                {
                    if (!active_selection.SymmetricDifference(tempSelections))
                    {
                        active_selection = tempSelections;
                    }
                }
                else
                {
                    active_selection = tempSelections;
                }

                SelectionResultsIterator itr = active_selection.GetIterator();
                while (itr.IsValid())
                {
                    Key selected;
                    itr.GetItem().ShowSelectedItem(out selected);
                    try
                    {
                        // Items whose key has no type are skipped before Owner and Up are called
                        // on them.
                        if (((HPS.Object)selected).Type() != HPS.Type.None)
                        {
                            SegmentKey temp_seg = selected.Owner();
                            HPS.Type temp_seg_type = ((HPS.Object)temp_seg).Type();

                            if (temp_seg_type != HPS.Type.None)
                            {
                                string segment_key_name = temp_seg.Name();
                            }

                            Key segment_key_up = ((HPS.Key)selected.Up()).Up();
                            string segment_key_up_name = segment_key_up.Name();
                        }
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Error("Exception Message: " + ex.Message);
                        LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

                    }
                    itr.Next();
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

            }

            return true;

        }
        /// <summary>
        /// Looks up the point-cloud vertex under the cursor, and then the stored point at that
        /// vertex index in the named cloud from TreeModel. It builds a Measured point feature from
        /// the stored coordinate and normal together with the picked colour, and inserts it on the
        /// UI thread under the cloud's device position name. It returns false when nothing is hit,
        /// when the cloud or point is missing, or after an exception.
        /// </summary>
        public bool SelectPointOnPointClouds(HPS.Point mousePoint)
        {
            try
            {
                PointFeature ptFeature;
                string pc_name;
                HPS.Point p_coord;
                HPS.RGBColor point_rgb;
                HPS.Vector point_noraml;

                bool is_normal_available;
                ulong point_index;

                // The mouse x, y and z go in. Out come the viewer's coordinate, colour, cloud
                // name, normal and vertex index. Only the colour, name and index are used below.
                if (VisualizeSelection.GetSingleSelectedPointVertexIndex(mousePoint.x, mousePoint.y, mousePoint.z, out p_coord, out point_rgb, out pc_name,
                    out point_noraml, out is_normal_available, out point_index))
                {
                    var featureName = "Point";
                    var pointColor = new PointColor(point_rgb.red, point_rgb.green, point_rgb.blue);

                    APIPointClouds pc = MainWinM.TreeModel.GetPointCloud(pc_name);
                    PointInPointCloud pointInPointCloud = null;
                    // A missing cloud leaves pointInPointCloud null, and the next check then
                    // returns false. Because of this, pc is known to be non-null inside the UI
                    // lambda.
                    if (pc != null)
                    {
                         pointInPointCloud = pc.GetPointByIndex(point_index);
                        if (pointInPointCloud == null)
                            return false;
                    }


                    if (pointInPointCloud == null)
                    {
                        return false;
                    }

                    else
                    {
                        var ptFeatureDetails = new FeatureDetails(featureName, FeatureType.Point, FeatureNominalType.Measured);
                        // The coordinate comes from the stored point, not from the viewer's
                        // p_coord.
                        ptFeature = new PointFeature(ptFeatureDetails, pointInPointCloud.CoordinatePoint);
                        // The normal is copied only when the stored point has one. Otherwise the
                        // feature keeps whatever normal the constructor gives it.
                        if (pointInPointCloud.NormalVector != null)
                            ptFeature.UpdateNormal(pointInPointCloud.NormalVector.ToSpatialVector);
                        ptFeature.DeviceUsed = InstrumentType.None;
                        ptFeature.PointCloudColors = pointColor;

                        // The tree insertion runs through InvokeUIAction, which suggests it must
                        // run on the UI thread.
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            MainWinM.TreeModel.InsertPoint(ptFeature, pc.DevicePositionName);
                        });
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
        /// Best-fit version of the point-cloud pick. It fetches the stored point as a Point3D,
        /// without a normal, and records a copy in the static pcPointsCollected list. It inserts
        /// the feature with InsertPointBestFit and redraws the running count in layout view 0. It
        /// returns false under the same conditions as SelectPointOnPointClouds.
        /// </summary>
        public bool SelectPointOnPointCloudsBestFit(HPS.Point mousePoint)
        {
            try
            {
                PointFeature ptFeature;
                string pc_name;
                HPS.Point p_coord;
                HPS.RGBColor point_rgb;
                HPS.Vector point_noraml;

                bool is_normal_available;
                ulong point_index;

                if (VisualizeSelection.GetSingleSelectedPointVertexIndex(mousePoint.x, mousePoint.y, mousePoint.z, out p_coord, out point_rgb, out pc_name,
                    out point_noraml, out is_normal_available, out point_index))
                {
                    var featureName = "Point";
                    var pointColor = new PointColor(point_rgb.red, point_rgb.green, point_rgb.blue);

                    APIPointClouds pc = MainWinM.TreeModel.GetPointCloud(pc_name);
                    Point3D pointInPointCloud = null;
                    if (pc != null)
                    {
                        pointInPointCloud = pc.GetPoint3DByIndex(point_index);
                        if (pointInPointCloud == null)
                            return false;
                    }


                    if (pointInPointCloud == null)
                    {
                        return false;
                    }
                    else
                    {
                        var ptFeatureDetails = new FeatureDetails(featureName, FeatureType.Point, FeatureNominalType.Measured);
                        ptFeature = new PointFeature(ptFeatureDetails, pointInPointCloud);
                        ptFeature.DeviceUsed = InstrumentType.None;
                        ptFeature.PointCloudColors = pointColor;

                        // The point is appended before the label is built, so the label includes
                        // this pick. For example, the third pick shows "3".
                        ViewModels.BestFitAlignmentViewModel.pcPointsCollected.Add(new Point3D(ptFeature.X, ptFeature.Y, ptFeature.Z));

                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            MainWinM.TreeModel.InsertPointBestFit(ptFeature, pc.DevicePositionName);
                        });

                        // The first call creates "textString" under view 0 if it is absent. The
                        // next line finds it again and creates or gets its "countString" child.
                        Views.ToolGrid.HoopsSprocketControl.Canvas.GetAttachedLayout().GetAttachedView(0).GetSegmentKey().Subsegment("textString", true);
                        var vp1Text = Views.ToolGrid.HoopsSprocketControl.Canvas.GetAttachedLayout().GetAttachedView(0).GetSegmentKey().Subsegment("textString").Subsegment("countString", true);
                        // Flush empties the count segment, so only the newest number is drawn
                        // rather than stacked copies.
                        vp1Text.Flush();
                        HPS.TextKey vp1TextKey = new HPS.TextKey();
                        vp1Text.GetVisibilityControl().SetText(true);
                        vp1Text.GetTextAttributeControl().SetAlignment(Text.Alignment.TopLeft);
                        var text_to_print = ViewModels.BestFitAlignmentViewModel.pcPointsCollected.Count.ToString();
                        // Inserts the count at (-0.9, 0.9). The alignment set on the line above
                        // makes that point the text's top-left anchor.
                        vp1TextKey = vp1Text.InsertText(new HPS.Point(-0.9f, 0.9f, 0.0f), text_to_print);

                        HPS.Point[] VP1Alignpts = new HPS.Point[2] { new HPS.Point(-0.9f, 0.9f, 0), new HPS.Point(-0.6f, 0.9f, 0) };
                        bool VP1Fit = true;
                        bool VP1Baseline = false;
                        bool VP1HeightCapped = true;
                        // Fits the text into a region running from x = -0.9 to x = -0.6 at y =
                        // 0.9. The region is left aligned, fits everything, has no baseline and
                        // caps the height.
                        vp1TextKey.SetRegion(VP1Alignpts, Text.RegionAlignment.Left, Text.RegionFitting.FitAll, VP1Fit, VP1Baseline, VP1HeightCapped);

                        vp1TextKey.SetColor(new HPS.RGBAColor(1, 1, 1));

                        // Redraws the canvas so the new count appears.
                        Views.ToolGrid.HoopsSprocketControl.Canvas.Update();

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
        /// Picks a surface point on CAD and turns it into a Nominal point feature on the UI thread,
        /// flipping the picked normal when one is available. In simulation mode it becomes a
        /// Measured LADAR point centred on the tool ball. The feature is inserted into the CAD
        /// under the cursor only when the hit is not on a point cloud or feature point. The method
        /// returns true as soon as the viewer reports a hit, whatever the lambda then does.
        /// </summary>
        public bool SelectPointOnCAD(HPS.Point mousePoint)
        {
            HPS.Point point_coord1;

            bool is_normal_available;
            HPS.Vector point_noraml;

            string segment_key_parent_name1;
            string point_name;
            PointColor color;
            try
            {
                HPS.RGBColor pointRGB1;

                if (VisualizeSelection.GetSingleSelectedPoint(mousePoint.x, mousePoint.y, mousePoint.z, out point_coord1, out pointRGB1, out segment_key_parent_name1,
                    out point_noraml, out is_normal_available))
                {
                    point_name = "Point";
                    color = new PointColor(pointRGB1.red, pointRGB1.green, pointRGB1.blue);
                    MeasureProUtilities.InvokeUIAction(() =>
                    {

                            Point3D point3Dcoord = new Point3D(point_coord1.x, point_coord1.y, point_coord1.z);
                            Vector3D normal = null;
                            // Each component of the viewer normal is negated. When no normal is
                            // available, the value stays null and UpdateNormal is skipped further
                            // down.
                            if(is_normal_available)
                            normal = new Vector3D(-1 * point_noraml.x, -1 * point_noraml.y, -1 * point_noraml.z);
                        var point_region = new PointFeature(new FeatureDetails(point_name, FeatureType.Point, FeatureNominalType.Nominal), point3Dcoord)
                        {
                            DeviceUsed = InstrumentType.None
                        };

                        // In simulation mode the pick stands for a LADAR measurement, so its
                        // nominal type, device and centre are replaced.
                        if (MainWindowM.SimulationModeON)
                        {
                            point_region.PointPickedFromCADName = segment_key_parent_name1;

                            // updateHoops is false, so only the model's nominal type changes here.
                            point_region.FeatureDetails.UpdateFeatureNominalType(FeatureNominalType.Measured, updateHoops: false);
                            point_region.DeviceUsed = InstrumentType.LADAR; // Forcefully assign LADAR, so that we can extract the transformation matrix of LADAR in the simulation
                            API.Globals.Point3D point_coordinates_ball_center;
                            // The tool ball centre found from the picked segment's name replaces
                            // the picked surface coordinate.
                            VisualizeUtilities.GetToolBallCenterFromViz(
                                point_region.PointPickedFromCADName,
                                out point_coordinates_ball_center);
                            point_region.SetCenter(point_coordinates_ball_center);

                            var linearRail = MainWinM.TreeModel.GetInstrument(SupportingInstrumentType.LinearRail, "") as LinearRail;
                            // ContainsKey is checked before the indexer so that a rail without a
                            // linked LADAR1 does not throw.
                            if (linearRail != null && linearRail.CreateSimulationInstrument.LinkedSegments.ContainsKey("LADAR1"))
                            {
                                LinkedObjects linkedLadar = linearRail.CreateSimulationInstrument.LinkedSegments["LADAR1"];
                                // The centre is re-expressed only when the LADAR's current frame
                                // differs from the frame in place when its objects were added.
                                if (linkedLadar != null && !linkedLadar.IsFrameAddedAndCurrentFrameSame())
                                {
                                    Point3D ballCenter = point_region.GetCenter();
                                    HPS.MatrixKit ladarMatrix;
                                    linkedLadar.SegmentKey.ShowModellingMatrix(out ladarMatrix);
                                    float[] ladarMatrixElements;
                                    ladarMatrix.ShowElements(out ladarMatrixElements);
                                    // The segment's modelling matrix elements are converted from
                                    // column-major to row-major order before an AlignmentFrame is
                                    // built from them.
                                    AlignmentFrame ladarFrame = new AlignmentFrame(MeasureProUtilities.GetRowMajorFromColumnMajor(ladarMatrixElements), "");
                                    Console.WriteLine("Point 1: " + ballCenter.ToString());
                                    // The centre is converted into the current LADAR frame first,
                                    // and then by the inverse of the frame recorded at add time.
                                    // Both steps are needed in this order, because swapping them
                                    // generally gives a different point.
                                    ballCenter.ConvertToFrame(ladarFrame);
                                    Console.WriteLine("Point 2: " + ballCenter.ToString());
                                    ballCenter.ConvertToFrameInverse(linkedLadar.FrameObjectsWasAdded);
                                    Console.WriteLine("Point 3: " + ballCenter.ToString());
                                    point_region.SetCenter(ballCenter);
                                }
                            }
                        }


                        if (is_normal_available)
                            point_region.UpdateNormal(normal);
                        
                        point_region.PointCloudColors = color;

                        // Hits on point-cloud or feature-point segments produce no CAD point. The
                        // method still returns true for them.
                        if (segment_key_parent_name1 != HoopsSegmentKeyIdentifier.POINT_CLOUD.ToString() &&
                            segment_key_parent_name1 != HoopsSegmentKeyIdentifier.FEATURE_POINT.ToString())
                        {
                            // The CAD model under the cursor names the target of the insertion.
                            string CADName = VisualizeSelection.GetSelectedCAD(mousePoint, MainWinM.TreeModel, out HoopsSegmentKeyIdentifier hskiTemp);

                            MainWinM.TreeModel.InsertPointFromCAD(point_region, CADName);
                        }
                    });
                    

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
        /// Best-fit version of the CAD pick, with no simulation handling. For CAD hits it records
        /// the point in the static cadPointsCollected list and inserts it with InsertPointBestFit.
        /// It then includes the hit segment in the front view and redraws the CAD point count in
        /// layout view 1. It returns true once any point is hit.
        /// </summary>
        public bool SelectPointOnCADBestFit(HPS.Point mousePoint)
        {
            HPS.Point point_coord1;

            bool is_normal_available;
            HPS.Vector point_noraml;

            string segment_key_parent_name1;
            string point_name;
            PointColor color;
            try
            {
                HPS.RGBColor pointRGB1;

                if (VisualizeSelection.GetSingleSelectedPoint(mousePoint.x, mousePoint.y, mousePoint.z, out point_coord1, out pointRGB1, out segment_key_parent_name1,
                    out point_noraml, out is_normal_available))
                {
                    point_name = "Point";
                    color = new PointColor(pointRGB1.red, pointRGB1.green, pointRGB1.blue);
                    MeasureProUtilities.InvokeUIAction(() =>
                    {

                        Point3D point3Dcoord = new Point3D(point_coord1.x, point_coord1.y, point_coord1.z);
                        Vector3D normal = null;
                        if (is_normal_available)
                            normal = new Vector3D(-1 * point_noraml.x, -1 * point_noraml.y, -1 * point_noraml.z);
                        var point_region = new PointFeature(new FeatureDetails(point_name, FeatureType.Point, FeatureNominalType.Nominal), point3Dcoord)
                        {
                            DeviceUsed = InstrumentType.None
                        };

                        // UpdateNormal is called even when no normal was available, in which case
                        // it receives null.
                        point_region.UpdateNormal(normal);

                        point_region.PointCloudColors = color;

                        // A hit on a point cloud or feature point is skipped, so only CAD points
                        // reach the CAD list.
                        if (segment_key_parent_name1 != HoopsSegmentKeyIdentifier.POINT_CLOUD.ToString() &&
                            segment_key_parent_name1 != HoopsSegmentKeyIdentifier.FEATURE_POINT.ToString())
                        {
                            // The count label below reads this list after the append, so the first
                            // CAD pick shows "1".
                            ViewModels.BestFitAlignmentViewModel.cadPointsCollected.Add(new Point3D(point_region.X, point_region.Y, point_region.Z));

                            MainWinM.TreeModel.InsertPointBestFit(point_region);

                            // Includes the root child segment named after the hit segment into a
                            // nested subsegment of the front view's segment, so that geometry is
                            // drawn in that view. Passing true to Down creates the child if it is
                            // absent.
                            Views.ToolGrid.HoopsSprocketControl.Canvas.GetFrontView().GetSegmentKey().Subsegment().Subsegment().IncludeSegment(
                                           Views.ToolGrid.RootSegmentKey.Down(segment_key_parent_name1, true));
                            // Same label procedure as the point-cloud counter, but in view 1, so
                            // each view shows its own count.
                            Views.ToolGrid.HoopsSprocketControl.Canvas.GetAttachedLayout().GetAttachedView(1).GetSegmentKey().Subsegment("textString", true);
                            var vp1Text = Views.ToolGrid.HoopsSprocketControl.Canvas.GetAttachedLayout().GetAttachedView(1).GetSegmentKey().Subsegment("textString").Subsegment("countString", true);
                            vp1Text.Flush();
                            vp1Text.GetVisibilityControl().SetText(true);
                            vp1Text.GetTextAttributeControl().SetAlignment(Text.Alignment.TopLeft);
                            var text_to_print = ViewModels.BestFitAlignmentViewModel.cadPointsCollected.Count.ToString();
                            HPS.TextKey vp1TextKey = vp1Text.InsertText(new HPS.Point(-0.9f, 0.9f, 0.0f), text_to_print);

                            HPS.Point[] VP1Alignpts = new HPS.Point[2] { new HPS.Point(-0.9f, 0.9f, 0), new HPS.Point(-0.6f, 0.9f, 0) };
                            bool VP1Fit = true;
                            bool VP1Baseline = false;
                            bool VP1HeightCapped = true;
                            vp1TextKey.SetRegion(VP1Alignpts, Text.RegionAlignment.Left, Text.RegionFitting.FitAll, VP1Fit, VP1Baseline, VP1HeightCapped);

                            vp1TextKey.SetColor(new HPS.RGBAColor(1, 1, 1));

                            Views.ToolGrid.HoopsSprocketControl.Canvas.Update();
                        }
                    });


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
        /// Asks VisualizeSelection on the UI thread for the CAD feature under the cursor.
        /// GetSelectedFeatures works with TreeModel directly, and its integer result is kept only
        /// in ret. The method returns false on every path, and OnMouseDown does not read the value.
        /// </summary>
        public bool SelectFeaturesOnCAD(HPS.Point mousePoint)
        {
            int ret;

            try
            {
                ret = -1;
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    ret = VisualizeSelection.GetSelectedFeatures(mousePoint, MainWinM.TreeModel);
                });

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

            }

            return false;
        }


        /// <summary>
        /// Used when constructing a frame. It tries a point-cloud pick first, and tries CAD only if
        /// that fails. When neither returns true, it fetches the name of the feature under the
        /// cursor on the UI thread and raises TreeModel's feature-selected event with it. The
        /// method returns false on every path.
        /// </summary>
        public bool SelectPointsFromViz(HPS.Point mousePoint)
        {
            FeatureSelectedOnVizEventArgs ret;

            try
            {
                // Short-circuit order matters: a successful point-cloud pick means
                // SelectPointOnCAD is never called. SelectPointOnCAD returns true for any hit,
                // including hits on point clouds it does not insert, so that also suppresses the
                // feature event.
                if (!SelectPointOnPointClouds(mousePoint) && !SelectPointOnCAD(mousePoint))
                {
                    ret = null;
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        ret = VisualizeSelection.GetSelectedFeatureName(mousePoint);
                    });
                    MainWinM.TreeModel.RaiseFeatureSelectedEvent(ret);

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
        /// Used for contour generation. It selects the faces under the cursor, works out which
        /// loaded CAD model each hit belongs to, and hands each shell hit to
        /// TreeModel.AddCADContourPathGenerationDetails. The canvas is redrawn only when the last
        /// result recorded is 0.
        /// </summary>
        void HighlightCommon(HPS.MouseState in_state)
        {
            try
            {
                WindowPoint loc1 = new WindowPoint();
                loc1 = in_state.GetLocation();

                // These settings are written into the shared selectionOptions field, so they
                // remain after this method returns.
                selectionOptions.SetLevel(Selection.Level.Subentity);
                selectionOptions.SetProximity(0.05f);

                HPS.SelectabilityKit selectability_kit = new HPS.SelectabilityKit();
                // Everything is turned off first and then faces are turned back on, so only faces
                // can be selected.
                selectability_kit.SetEverything(false);
                selectability_kit.SetFaces(true);
                selectionOptions.SetSelectability(selectability_kit);

                HPS.SelectionResults selections1;
                Views.ToolGrid.HoopsSprocketControl.Canvas.GetWindowKey().GetSelectionControl().SelectByPoint((Point)loc1, selectionOptions, out selections1);
                
                int result_from_highlighting = -1;
                if (selections1.GetCount() > 0)
                {
                    HPS.SelectionResultsIterator iter = selections1.GetIterator();
                    bool found = false;
                    string cadNameFound = String.Empty;
                    while (iter.IsValid())
                    {   
                        HPS.SelectionItem item;
                        item = iter.GetItem();

                        HPS.Key selected;
                        item.ShowSelectedItem(out selected);
                        HPS.SegmentKey temp_seg = selected.Up();
                        string segment_key_name = ((HPS.Key)selected.Owner()).Owner().Name();

                        // Both CAD lists are fetched again for every hit item.
                        var cadList1 = MainWinM.TreeModel.GetAllCADName();
                        var cadList = MainWinM.TreeModel.GetAllCAD();
                        HPS.ComponentPath component_path = null;
                        try
                        {
                            // The search runs only until a CAD is found, and later hits reuse
                            // cadNameFound. Within one search every CAD in cadList is tried, so
                            // when several component paths are non-empty the last matching CAD
                            // wins.
                            if (!found)
                            {
                                foreach (var cad in cadList)
                                {
                                    component_path = ((HPS.CADModel)cad.CADModel).GetComponentPath(iter.GetItem());
                                    LogError.logger.Debug("CadName: " + cad.DisplayName+". component_path size: " + component_path.Size());
                                    // A non-empty component path means the selected item belongs
                                    // to this CAD model.
                                    if (!((HPS.Object)component_path).Empty())
                                    {
                                        cadNameFound = cad.DisplayName;
                                        found = true;
                                    }
                                }
                            }
                            
                        }
                        catch (Exception ex)
                        {
                            LogError.logger.Error("Exception Message: " + ex.Message);
                            LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

                        }
                        try
                        {
                            if (((HPS.Object)temp_seg).Type() != HPS.Type.None)
                            {
                                // Only shell hits from an identified CAD are passed on. Each call
                                // overwrites result_from_highlighting.
                                if (selected is HPS.ShellKey shell && found && !string.IsNullOrEmpty(cadNameFound))
                                {
                                    result_from_highlighting = (int)MainWinM.TreeModel.AddCADContourPathGenerationDetails(cadNameFound, shell);
                                    LogError.logger.Debug("AddCADContourPathGenerationDetails was  called.\n 1. cadNameFound: " + found + ".2. SegmentFoundToHighlist: " + result_from_highlighting.ToString());
                                }
                                else
                                    LogError.logger.Debug("AddCADContourPathGenerationDetails was not called.\n 1. key is not HPS.ShellKey:" + ((HPS.Object)temp_seg).Type().ToString() + ", 2. cadNameFound: " + found + ". 3. segment_key_name: " + segment_key_name);
                            }
                        }
                        catch (Exception ex)
                        {
                            LogError.logger.Error("Exception Message: " + ex.Message);
                            LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

                        }
                        iter.Next();
                    }
                }
                // The redraw depends only on the last shell processed. For example, if two hits
                // return 0 and then 1, no update happens, and with no shell hit the value stays
                // -1.
                if (result_from_highlighting == 0)
                {
                    Views.ToolGrid.HoopsSprocketControl.Canvas.Update();
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

            }
        }
    }

}
