/*
 * Draws point targets, generated paths and point-cloud colouring in the HOOPS (HPS) scene, and
 * removes or changes them again. Every method locates its geometry by segment name under
 * ToolGrid.RootSegmentKey: TARGET_POINTS for targets, FEATURE_POINT for best-fit points,
 * GENERATED_PATH for paths and POINT_CLOUD for clouds. Targets are a marker plus five concentric
 * circles, and paths are chains of thin cylinders. The point-cloud methods search a named cloud
 * segment for shells, then recolour vertices through one of three value-to-colour maps or switch
 * vertices on and off. Exceptions are logged, never rethrown; int-returning methods give 0 on
 * success and -1 on error, and UnsetHideShow can also return 1.
 */
using HPS;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.Linq;
using Hps = HPS;
using System.Windows;
using MeasurePro.Views;
using System.Numerics;
using API.Globals;
using MeasurePro.DialoguesModels;
using static MeasurePro.DialoguesModels.MeasureProSetting;
using Window = HPS.Window;
using Color = System.Windows.Media.Color;
using Vector = HPS.Vector;
using Point = HPS.Point;
using Microsoft.Office.Interop.Excel;
using Newtonsoft.Json.Linq;
using IxMilia.Iges.Entities;

namespace MeasurePro.Hoops
{
    public partial class VisualizeUtilities
    {
        /// <summary>
        /// Builds a target at TARGET_POINTS/sName: a marker of world size 1 plus five circles in
        /// the child segments Target/sName0 to Target/sName4. Calling it again with the same sName
        /// reuses those segments and inserts more geometry beside what is already there, because
        /// nothing is flushed first. DeletePointTarget uses the same path, so sName is the key that
        /// ties the two methods together.
        /// </summary>
        public static void AddPointTarget(Point3D point, string sName, FeatureNominalType featureNominalType, Vector3D normal = null, string cadName = "")
        {
            try
            {
                // With no control there is no scene, so the method draws nothing and reports
                // nothing.
                if (ToolGrid.HoopsSprocketControl == null)
                    return;
                var front = ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();

                var modelSegmentKey = ToolGrid.RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.TARGET_POINTS.ToString())
                                 .Subsegment(sName, true);
                modelSegmentKey.InsertMarker(new Point((float)point.X, (float)point.Y, (float)point.Z));
                // World-space sizing makes the marker scale with the model when zooming, instead
                // of keeping a fixed screen size.
                modelSegmentKey.GetMarkerAttributeControl().SetSize(1f, Marker.SizeUnits.WorldSpace);
                modelSegmentKey.GetVisibilityControl().SetMarkers(true);

                // Any type other than Nominal, not only Measured, takes the measured colour.
                if (featureNominalType != FeatureNominalType.Nominal)
                    modelSegmentKey.GetMaterialMappingControl().SetMarkerColor(API.Globals.Constants.ColorMeasured.GetColorAsHoopsColorRGBAStruct());
                else
                    modelSegmentKey.GetMaterialMappingControl().SetMarkerColor(API.Globals.Constants.ColorNominal.GetColorAsHoopsColorRGBAStruct());
                modelSegmentKey.SetPriority(5);
                int item = 0;

                // Do more than 10 circle all can be higher
                var targetCircleRadius = 10f;
                var sPrefix = 0;
                // The counter i takes the values 1, 3, 5, 7 and 9, so targetCircleRadius limits i
                // and not the radius. The radii i/2 are 0.5, 1.5, 2.5, 3.5 and 4.5, and item
                // numbers the five segments 0 to 4.
                for (var i = 1; i < targetCircleRadius; i = i + 2)
                {
                    var modelSegmentKey2 =
                                 modelSegmentKey.Subsegment("Target")
                                 .Subsegment(sName + item.ToString(), true);
                    var kit = new CircleKit();
                    kit.SetCenter(new Point((float)point.X, (float)point.Y, (float)point.Z));
                    // When no normal is given, the circles lie in the XY plane with their normal
                    // along +Z.
                    var normalVector = new Vector(0, 0, 1);
                    if (normal != null)
                        normalVector = new Vector((float)normal.I, (float)normal.J, (float)normal.K);
                    kit.SetNormal(normalVector);
                    // The cast to float comes before the division, so i = 3 gives 1.5 rather than
                    // the integer result 1.
                    kit.SetRadius((float)i / 2);
                    modelSegmentKey2.InsertCircle(kit);
                    modelSegmentKey2.GetVisibilityControl().SetEdges(true).SetVertices(true);
                    modelSegmentKey2.GetMaterialMappingControl().SetVertexColor(new RGBAColor(1, 0, 0));
                    modelSegmentKey2.GetMaterialMappingControl().SetEdgeColor(new RGBAColor(1, 0, 0));
                    // Non-nominal targets get blue filled discs, while nominal targets show only
                    // the red ring edges and vertices.
                    if (featureNominalType != FeatureNominalType.Nominal)
                    {
                        modelSegmentKey2.GetVisibilityControl().SetFaces(true);
                        modelSegmentKey2.GetMaterialMappingControl().SetFaceColor(new RGBAColor(0, 0, 1));
                    }
                    else
                        modelSegmentKey2.GetVisibilityControl().SetFaces(false);
                    item++;
                }

                // A CAD name switches from a plain refresh to two FitView calls, first on the
                // target segment and then on the CAD segment. The CAD segment is looked up with
                // false, so the call does not ask HPS to create it.
                if (!string.IsNullOrEmpty(cadName))
                {
                    var cadSegmentKey = ToolGrid.RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.CAD_MODEL.ToString(), false)
                                 .Subsegment(cadName, false);

                    VisualizeUtilities.FitView(modelSegmentKey);
                    VisualizeUtilities.FitView(cadSegmentKey);
                }
                else
                {
                    RefreshHoopsView();
                }

            }
            catch (Exception ex)
            {
                // Errors are only logged, so the caller cannot tell whether the target was drawn.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Flushes the contents of TARGET_POINTS/sName, including the nested Target circles, then
        /// refreshes the view. The segment itself stays, and a later AddPointTarget with the same
        /// name draws into it again.
        /// </summary>
        public static void DeletePointTarget(string sName)
        {
            try
            {
                if (ToolGrid.HoopsSprocketControl == null)
                    return;
                var front = ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();

                var modelSegmentKey = ToolGrid.RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.TARGET_POINTS.ToString())
                                 .Subsegment(sName, true);
                modelSegmentKey.Flush();

                RefreshHoopsView();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Empties the whole TARGET_POINTS segment in one flush, which removes every target added
        /// by AddPointTarget.
        /// </summary>
        public static void DeleteAllPointTargets()
        {
            try
            {
                var front = ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();

                var modelSegmentKey = ToolGrid.RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.TARGET_POINTS.ToString(), false);
                modelSegmentKey.Flush();
                RefreshHoopsView();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Clears the MODEL child of FEATURE_POINT/sName and then updates three views: the canvas
        /// front view and attached views 0 and 1 of the layout.
        /// </summary>
        public static void DeletePointBestFit(string sName)
        {
            try
            {
                if (ToolGrid.HoopsSprocketControl == null)
                    return;

                var front0 = ToolGrid.HoopsSprocketControl.Canvas.GetAttachedLayout().GetAttachedView(0);
                var front1 = ToolGrid.HoopsSprocketControl.Canvas.GetAttachedLayout().GetAttachedView(1);
                var front = ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();

                // All three levels are looked up with false, so the call does not ask HPS to
                // create missing segments just to flush them.
                var modelSegmentKey = ToolGrid.RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.FEATURE_POINT.ToString())
                                 .Subsegment(sName, false)
                                 .Subsegment(HoopsSegmentKeyIdentifier.MODEL.ToString(), false);
                modelSegmentKey.Flush();

                // Each view is updated separately, so the removal shows in every view that is
                // checked here.
                front.Update();
                front0.Update();
                front1.Update();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Draws a polyline through the points as capped cylinders in GENERATED_PATH/sName and
        /// returns 0, or -1 on a missing control, missing input or any exception. Each point is
        /// first transformed by the inverse of instrumentFrame. Reusing a name adds cylinders to
        /// the existing segment rather than replacing them.
        /// </summary>
        public static int AddPath(List<Point3D> points, string sName, CoordinateFrame instrumentFrame, bool bUpdate = false)
        {
            try
            {
                if (ToolGrid.HoopsSprocketControl == null)
                {
                    LogError.logger.Warn("ToolGrid.ctrl is null.");
                    return -1;
                }

                // The method rejects the input before creating any segment, so an empty call
                // leaves the scene untouched.
                if (points == null || points.Count() < 1)
                {
                    LogError.logger.Warn("Input is null.");
                    return -1;
                }

                List<Point3D> featurePointsInInstFrame = new List<Point3D>();
                foreach (var point in points)
                {
                    // Each point is mapped through the inverse of the instrument frame's 4x4
                    // matrix before it is drawn.
                    featurePointsInInstFrame.Add(
                        point.ConvertToCoordNew(instrumentFrame.GetInverse4d()));
                }

                var canvasFrontView = ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();

                var hoopsSegment = ToolGrid.RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.GENERATED_PATH.ToString())
                                 .Subsegment(sName, true);
                // Start and end radius are equal, so every segment is a straight tube of radius
                // 0.05 in model units.
                float[] radius = new float[2] { 0.050f, 0.050f };

                // N points give N-1 cylinders. Three points draw two tubes, 0→1 and 1→2, and a
                // single point draws nothing but still returns 0.
                for (int i = 0; i < featurePointsInInstFrame.Count - 1; i++)
                {
                    Point[] points_ = new Point[2]
                    {
                        new Point((float)featurePointsInInstFrame[i].X, (float)featurePointsInInstFrame[i].Y, (float)featurePointsInInstFrame[i].Z),
                        new Point((float)featurePointsInInstFrame[i+1].X, (float)featurePointsInInstFrame[i+1].Y, (float)featurePointsInInstFrame[i+1].Z)
                    };
                    // Range 0 to 2 colours both end vertices of the cylinder, so the whole tube
                    // shows one pinkish colour.
                    hoopsSegment.InsertCylinder(points_, radius, Cylinder.Capping.Both).SetVertexRGBColorsByRange(0, 2, new RGBColor(1, 0.5f, 0.5f));
                }
                // Without bUpdate the method neither fits nor refreshes the view, so the caller
                // must refresh to see the path.
                if (bUpdate)
                    VisualizeUtilities.FitView(hoopsSegment);

                // Only inputs of more than 20,000,000 points make the method ask the HPS database
                // to release memory it no longer needs.
                if (featurePointsInInstFrame.Count > 20000000)
                {
                    Database.RelinquishMemory();
                    LogError.logger.Debug("HPS Mem Relinquished ");
                }
                return 0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }
        /// <summary>
        /// Maps a value linearly from red to green: s = (v - min)/(max - min) gives the colour (s,
        /// 1 - s, 0). For example, min 0, max 10 and v 2.5 give s 0.25 and the colour (0.25, 0.75,
        /// 0). Swapping min and max reverses the ramp, and the heat-map code relies on this for
        /// intensity data.
        /// </summary>
        private static RGBColor GetColorMap(double current_value, double min_value, double max_values)
        {
            try
            {
                // Figure out how to scale the value between 0 and 1.
                float scaleResult = (float)((current_value - min_value) / (max_values - min_value));
                // Calculate RGB results.
                return new RGBColor(scaleResult, 1 - scaleResult, 0);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return new RGBColor(0, 0, 0);
            }
        }

        /// <summary>
        /// Turns a value into a banded colour from blue through cyan, green and yellow to red,
        /// based on s = (v - min)/(max - min). From the top band down: s &gt; 0.9 gives pure red;
        /// 0.7–0.9 gives (1, 1-s, 0), e.g. 0.8 → (1, 0.2, 0); 0.5–0.7 gives (s, 1, 0), e.g. 0.6 →
        /// (0.6, 1, 0); 0.4–0.5 gives (0, 1, s), e.g. 0.45 → (0, 1, 0.45); anything at or below 0.4
        /// gives (0, s, 1), e.g. 0.3 → (0, 0.3, 1).
        /// </summary>
        public static RGBColor GetRGBColorMap(double current_value, double min_value, double max_value)
        {
            try
            {
                // Figure out how to scale the value between 0 and 1.
                var scaleResult = (float)((current_value - (min_value)) / (max_value - (min_value)));

                // A NaN scale, such as value, min and max all equal (0/0), is logged and drawn
                // black instead of being passed on to the colour.
                if (float.IsNaN(scaleResult))
                {
                    LogError.logger.Debug("ScaleResult is NAN. Current Value: " + current_value + ", Min Value: " + min_value + ", Max Value: " + max_value);
                    return new RGBColor(0, 0, 0);
                }
                RGBColor rgbColor = new RGBColor(0, 0, 0);
                // The bands are tested from the top down, and each lower bound is exclusive: s
                // exactly 0.9 falls into the second band and gives (1, 0.1, 0).
                if (scaleResult > 0.9)
                {
                    rgbColor = new RGBColor(1, 0, 0);
                }
                else if (scaleResult <= 0.9 && scaleResult > 0.7)
                {
                    rgbColor = new RGBColor(1, 1 - scaleResult, 0);
                }
                else if (scaleResult <= 0.7 && scaleResult > 0.5)
                {
                    rgbColor = new RGBColor(scaleResult, 1, 0);
                }
                else if (scaleResult <= 0.5 && scaleResult > 0.4)
                {
                    rgbColor = new RGBColor(0, 1, Math.Abs(scaleResult));
                }
                else if (scaleResult <= 0.4 && scaleResult > 0.2)
                {
                    rgbColor = new RGBColor(0, 0 + scaleResult, 1);
                }
                else if (scaleResult <= 0.2 && scaleResult > 0.1)
                {
                    rgbColor = new RGBColor(0, 0 + scaleResult, 1);
                }
                else if (scaleResult <= 0.1)
                {
                    rgbColor = new RGBColor(0, 0 + scaleResult, 1);
                }

                return rgbColor;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return new RGBColor(0, 0, 0);
            }
        }

        /// <summary>
        /// Converts the banded RGB colour to grey with the standard luma weights 0.299, 0.587 and
        /// 0.114. For example, s 0.95 gives red (1, 0, 0) and grey 0.299, while s 0.6 gives (0.6,
        /// 1, 0) and grey 0.1794 + 0.587 = 0.7664.
        /// </summary>
        private static RGBColor GetGrayscaleMap(double current_value, double min_value, double max_values)
        {
            try
            {
                var red = GetRGBColorMap(current_value, min_value, max_values);
                var scaleResult = 0.299f * red.red + 0.587f * red.green + 0.114f * red.blue;
                // Calculate RGB results.
                return new RGBColor(scaleResult, scaleResult, scaleResult);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return new RGBColor(0, 0, 0);
            }
        }
        /// <summary>
        /// When setOrReset is true, colours the first shell directly inside
        /// POINT_CLOUD/segment_name, giving value points[i] to vertex i. The map comes from the
        /// point-cloud colour-map setting: grayscale, RGB bands, or the linear red-green ramp. When
        /// it is false, the vertices go back to a single colour through ChangeColor. The view is
        /// refreshed in both cases.
        /// </summary>
        public static void SetResetHeatMap(string segment_name, bool setOrReset, List<double> points = null, double max = 0,
            double min = 0, API.Globals.FilterDataType filtertype = API.Globals.FilterDataType.None)
        {
            try
            {

                var hoopsSegment = ToolGrid.RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.POINT_CLOUD.ToString())
                     .Subsegment(segment_name);
                if (setOrReset)
                {
                    SearchResults heatMapSearchResult = null;
                    Point[] dummyPoints = null;
                    // SegmentOnly limits the search to this segment's own shells, so clouds stored
                    // in subsegments are not coloured.
                    hoopsSegment.Find(Search.Type.Shell, Search.Space.SegmentOnly, out heatMapSearchResult);
                    SearchResultsIterator heatIterator = heatMapSearchResult.GetIterator();
                    while (heatIterator.IsValid())
                    {
                        Key curKey = heatIterator.GetItem();

                        if (curKey.Type() == Hps.Type.ShellKey)
                        {
                            var shellKey = new ShellKey(curKey);
                            shellKey.ShowPoints(out dummyPoints);

                            // Missing values stop the search after a warning, so no colours
                            // change, but the view is still refreshed.
                            if (points == null)
                            {
                                LogError.logger.Warn("points is null");
                                break;
                            }

                            List<RGBColor> result = new List<RGBColor>(points.Count);
                            for (int i = 0; i < points.Count; i++)
                            {
                                if (MPSettings.VisualizeSettings.PointCloudColorMapOptions == PCColorMapTypes.PCColorMapTypes_GrayScale)
                                {
                                    result.Add(GetGrayscaleMap(points[i], min, max));

                                }
                                else if (MPSettings.VisualizeSettings.PointCloudColorMapOptions == PCColorMapTypes.PCColorMapTypes_RGB)
                                {
                                    // For intensity data min and max are swapped, which reverses
                                    // the ramp. With the linear map, min 0, max 10 and v 10 give s
                                    // = (10-10)/(0-10) = 0 and pure green instead of red. The
                                    // grayscale branch does not swap them.
                                    if (filtertype == FilterDataType.Intensity)
                                    {
                                        result.Add(GetRGBColorMap(points[i], max, min));
                                    }
                                    else
                                    {
                                        result.Add(GetRGBColorMap(points[i], min, max));
                                    }
                                }
                                else
                                {
                                    if (filtertype == FilterDataType.Intensity)
                                    {
                                        result.Add(GetColorMap(points[i], max, min));
                                    }
                                    else
                                    {
                                        result.Add(GetColorMap(points[i], min, max));
                                    }
                                }
                            }

                            // The colours are written from vertex 0 for as many vertices as there
                            // are values, so the values must follow the shell's vertex order.
                            shellKey.SetVertexRGBColorsByRange(0, result.ToArray(), Shell.Component.Vertices);

                            // Only the first shell found is coloured; any further shells in the
                            // segment keep their colours.
                            break;
                        }
                        heatIterator.Next();
                    }
                }
                else
                {
                    ChangeColor(segment_name, null);
                }
                // Visualize the output.
                RefreshHoopsView(Window.UpdateType.Refresh);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Name: " + segment_name);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Gives every vertex of the first shell in POINT_CLOUD/segment_name one colour: a random
        /// one when UseDifferentColorForPC is set, otherwise the fixed colour (1, 0.8, 0). The
        /// method returns 0 even when the segment has no shell, and -1 only when an exception
        /// occurs.
        /// </summary>
        public static int ChangeColor(string segment_name, float[] color)
        {
            try
            {
                var front = ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();

                var hoopsSegment = ToolGrid.RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.POINT_CLOUD.ToString())
                     .Subsegment(segment_name);
                RGBColor meas_rgbColor;
                if (MPSettings.VisualizeSettings.UseDifferentColorForPC)
                {
                    meas_rgbColor = new RGBColor(GetRandRGBValue(), GetRandRGBValue(), GetRandRGBValue());
                }
                else
                {
                    meas_rgbColor = new RGBColor(1, 0.8f, 0f);
                }

                SearchResults colorChangeSearchResult = null;
                hoopsSegment.Find(Search.Type.Shell, Search.Space.SegmentOnly, out colorChangeSearchResult);
                SearchResultsIterator colorChangeIterator = colorChangeSearchResult.GetIterator();
                while (colorChangeIterator.IsValid())
                {
                    Key curKey = colorChangeIterator.GetItem();

                    if (curKey.Type() == Hps.Type.ShellKey)
                    {
                        var shellKey = new ShellKey(curKey);
                        var vertexCount = shellKey.GetPointCount();

                        // The list holds the indices 0 to n-1, so the by-list call reaches every
                        // vertex. A shell with 4 points gets the indices {0, 1, 2, 3}.
                        ulong[] indexes = new ulong[vertexCount];
                        for (ulong i = 0; i < vertexCount; i++) indexes[i] = i;

                        shellKey.SetVertexRGBColorsByList(indexes, meas_rgbColor, Shell.Component.Vertices);

                        break;
                    }
                    colorChangeIterator.Next();
                }

                RefreshHoopsView(Window.UpdateType.Refresh);
                return 0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Name: " + segment_name);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// Shows only the vertices of the first shell whose value lies inside [min, max], both ends
        /// included; all other vertices are hidden. For example, min 2, max 5 and values [1, 3, 5,
        /// 7] give the visibilities [false, true, true, false]. The method returns -1 for null or
        /// empty values or a shell without points, and 0 otherwise.
        /// </summary>
        public static int HideOrShow(string segment_name, List<double> points, double min, double max)
        {
            try
            {
                if (points == null || points.Count() < 1)
                {
                    LogError.logger.Warn("Input is null. Name: " + segment_name);
                    return -1;
                }
                var hoopsSegment = ToolGrid.RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.POINT_CLOUD.ToString())
                     .Subsegment(segment_name);

                SearchResults colorChangeSearchResult = null;
                hoopsSegment.Find(Search.Type.Shell, Search.Space.SegmentOnly, out colorChangeSearchResult);
                SearchResultsIterator colorChangeIterator = colorChangeSearchResult.GetIterator();
                while (colorChangeIterator.IsValid())
                {
                    Key curKey = colorChangeIterator.GetItem();
                    if (curKey.Type() == Hps.Type.ShellKey)
                    {
                        var shellKey = new ShellKey(curKey);
                        var vertexCount = shellKey.GetPointCount();
                        // The array starts all false, so when there are fewer values than
                        // vertices, the vertices without a value end up hidden.
                        bool[] isCurrentlyVisible = new bool[vertexCount];
                        // An empty shell returns -1 before any visibility change or refresh.
                        if (vertexCount < 1)
                            return -1;
                        int i = 0;
                        foreach (var point in points)
                        {
                            if (point >= min && point <= max)
                            {
                                isCurrentlyVisible[i] = true;
                            }
                            ++i;
                        }
                        // Visibilities are written from vertex 0 onward, which pairs value i with
                        // vertex i.
                        shellKey.SetVertexVisibilitiesByRange(0, isCurrentlyVisible);

                        break;
                    }
                    colorChangeIterator.Next();
                }

                RefreshHoopsView(Window.UpdateType.Refresh);
                return 0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Name: " + segment_name);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// Resets vertex visibility on the first shell in POINT_CLOUD/segment_name. setUnset true
        /// makes every vertex visible, and false hides them all. It returns 1 when the search finds
        /// nothing or the shell reports no visibility entries, 0 after changing and refreshing, and
        /// -1 on an exception.
        /// </summary>
        public static int UnsetHideShow(string segment_name, bool setUnset = true)
        {
            try
            {
                var hoopsSegment = ToolGrid.RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.POINT_CLOUD.ToString())
                     .Subsegment(segment_name);

                SearchResults colorChangeSearchResult = null;
                // Find returns how many items matched, and a count of zero skips all changes and
                // returns 1 without a refresh.
                var count = hoopsSegment.Find(Search.Type.Shell, Search.Space.SegmentOnly, out colorChangeSearchResult);
                SearchResultsIterator colorChangeIterator = colorChangeSearchResult.GetIterator();
                if (count > 0)
                {
                    while (colorChangeIterator.IsValid())
                    {
                        Key curKey = colorChangeIterator.GetItem();
                        var type = curKey.Type();
                        if (curKey.Type() == Hps.Type.ShellKey)
                        {
                            var shellKey = new ShellKey(curKey);
                            var vertexCount = shellKey.GetPointCount();
                            Boolean[] OldVisibilityState = new bool[vertexCount];
                            Boolean[] areVisible = new bool[vertexCount];
                            // The current visibility of the whole vertex range is read back into
                            // the two arrays, and only the first array's length is checked below.
                            shellKey.ShowVertexVisibilitiesByRange(0, vertexCount, ref OldVisibilityState, ref areVisible);
                            // An empty read-back returns 1 before anything is changed or
                            // refreshed.
                            if (OldVisibilityState.Length < 1)
                                return 1;
                            if (setUnset == true)
                            {
                                shellKey.SetVertexVisibilitiesByRange(0, vertexCount, setUnset);
                                break;
                            }
                            else
                            {
                                // Hiding happens in two steps with a refresh in between. Vertices
                                // 0 to n-2 are hidden first and the view is redrawn; then the last
                                // vertex is hidden, and the final refresh below redraws the
                                // result.
                                shellKey.SetVertexVisibilitiesByRange(0, vertexCount - 1, false);
                                RefreshHoopsView(Window.UpdateType.Refresh);
                                shellKey.SetVertexVisibilitiesByRange(vertexCount - 1, 1, false);
                                break;
                            }
                        }
                        else if (curKey.Type() == Hps.Type.SegmentKey)
                        {
                            // For a segment found by the search, vertex visibility is switched on,
                            // or the explicit setting is removed, instead of changing single
                            // vertices.
                            var segmentkey = new SegmentKey(curKey);
                            if (setUnset == true) segmentkey.GetVisibilityControl().SetVertices(true);
                            else segmentkey.GetVisibilityControl().UnsetVertices();
                        }
                        colorChangeIterator.Next();
                    }
                }
                else
                    return 1;

                RefreshHoopsView(Window.UpdateType.Refresh);
                return 0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Name: " + segment_name);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// Thins out every shell directly inside POINT_CLOUD/segment_name by vertex visibility.
        /// With a resampling criterion, only every k-th vertex stays visible, where k comes from
        /// GetResamplingMultiplier; with Resampling_none, all vertices are shown again. It returns
        /// 0 after refreshing and -1 on an exception.
        /// </summary>
        public static int ResamplePointClouds(string segment_name, API.Globals.ResamplingCrtiteria resampling_rate)
        {
            try
            {
                //point cloud found at this search path
                var hoopsSegment = ToolGrid.RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.POINT_CLOUD.ToString())
                     .Subsegment(segment_name);

                SearchResults potentialPointCloudInstances = null;
                Point[] dummyPoints = null;
                hoopsSegment.Find(Search.Type.Shell, Search.Space.SegmentOnly, out potentialPointCloudInstances);
                SearchResultsIterator potentialPointCloudIterator = potentialPointCloudInstances.GetIterator();

                //loop through potential point clouds
                while (potentialPointCloudIterator.IsValid())
                {
                    Key curKey = potentialPointCloudIterator.GetItem();

                    // Unlike the other point-cloud methods, there is no break here, so every shell
                    // found in the segment is resampled.
                    if (curKey.Type() == Hps.Type.ShellKey)
                    {
                        var shellKey = new ShellKey(curKey);
                        shellKey.ShowPoints(out dummyPoints);
                        // The all-false list has one entry per shell point and only sets the
                        // length of the visibility arrays built below.
                        List<bool> result = new List<bool>(new bool[dummyPoints.Length]);

                        if (resampling_rate != API.Globals.ResamplingCrtiteria.Resampling_none)
                        {
                            List<bool> visibility = result.Select(item => false).ToList();
                            int resamplingMultiplier = GetResamplingMultiplier(resampling_rate);

                            // Visible vertices start at index 0 and step by the multiplier. With k
                            // = 4 and 10 points, the vertices 0, 4 and 8 stay visible and the
                            // other seven are hidden.
                            for (int i = 0; i < visibility.Count; i += resamplingMultiplier)
                                visibility[i] = true;

                            shellKey.SetVertexVisibilitiesByRange(0, visibility.ToArray());
                        }
                        else
                        {
                            // Resampling_none turns every vertex visible again, which undoes an
                            // earlier thinning or a HideOrShow filter on that shell.
                            List<bool> visibility = result.Select(item => true).ToList();
                            shellKey.SetVertexVisibilitiesByRange(0, visibility.ToArray());
                        }
                    }
                    potentialPointCloudIterator.Next();
                }

                RefreshHoopsView(Window.UpdateType.Refresh);
                return 0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Name: " + segment_name);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }
    }
}
