/*
 * Draws alignment frames and point clouds into the HOOPS (HPS) scene graph, under named
 * subsegments of ToolGrid.RootSegmentKey. Each point cloud is turned from a list of
 * PointInPointCloud into HPS points, optional vertex normals and per-vertex colors, and is
 * inserted as a points-only shell under POINT_CLOUD, with any normals also drawn as red line
 * segments in a NORMAL_LINES child segment. While scanning, batches are appended to the shell
 * already found in a named segment; UpdateAfterScanFinish later replaces that shell's points with
 * the full set and applies normals and colors. The methods share static state:
 * CurrentScanningSegement, LineKeys, ColorRand and the TotalNumberOfPointCloudsInMemory counter,
 * which triggers a HOOPS memory release once it passes a threshold. Exceptions are caught and
 * logged, and callers get an empty string or false rather than an exception.
 */
using HPS;
using MeasurePro.DialoguesModels;
using static MeasurePro.DialoguesModels.MeasureProSetting;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using API.Globals;

namespace MeasurePro.Hoops
{
    /// <summary>
    /// To visualize the 3D objects in hoops
    /// </summary>
    public partial class VisualizeUtilities
    {
        /// <summary>
        /// Add / update frame
        /// </summary>
        public static bool UpdateAlignmentFrame(List<AlignmentFrame> listOfFrame)
        {
            // Any exception while handling one frame skips the frames after it and makes the
            // method return false; frames handled before the failure stay drawn.
            try
            {
                // Every frame is drawn as a child of one ALIGNMENT_FRAME segment and is keyed by
                // its DisplayName, so two frames with the same DisplayName share a segment.
                SegmentKey frameSegement = ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.ALIGNMENT_FRAME.ToString());

                List<string> lstFrameNames = new List<string>();
                foreach (AlignmentFrame f in listOfFrame)
                {
                    //Clear the Segment:
                    frameSegement.Subsegment(f.DisplayName, true).Flush();

                    // The segment was flushed just before this call, so AddFrame draws into an
                    // empty segment and repeated updates do not stack copies of the same frame.
                    AddFrame(f, f.DisplayName);
                    lstFrameNames.Add(f.DisplayName);
                    // Each frame is always built first; a frame flagged as not visible is then
                    // hidden by name, passing a single-item list per hidden frame.
                    if (!f.IsVisible)
                    {
                        ShowOrHideAlignmentFrameSegments(new List<string> { f.DisplayName }, f.IsVisible);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return false;
        }

        /// <summary>
        /// Add the point cloud given as input to hoops viewer
        /// </summary>
        /// <param name="append">  true: append to previous, false: Clear all  </param>
        public static string AddPointClouds(APIPointClouds pointClouds, bool append = false, float pointSize = 0.1f)
        {
            try
            {
                // The stopwatch times two phases: building the arrays, logged at Debug, and then,
                // after a restart, inserting and coloring the shell, logged at Info.
                Stopwatch st = Stopwatch.StartNew();

                // The return values differ by cause: "Failed" when there is no viewer control, an
                // empty string for missing data or any exception, and the segment name on success.
                if (ToolGrid.HoopsSprocketControl == null)
                {
                    LogError.logger.Warn("ToolGrid.ctrl is null.");
                    return "Failed";
                }

                if (pointClouds == null)
                {
                    LogError.logger.Warn("pointClouds is null.");
                    return "";
                }

                List<PointInPointCloud> pointArray = pointClouds.Points;
                PointColor pointCloudColor = pointClouds.DisplayColor;
                bool isNormalCalculated = pointClouds.IsNormalCalculated;
                string segmentName = pointClouds.DisplayName;

                if (pointArray == null || pointArray.Count() < 1)
                {
                    LogError.logger.Warn("Input is null.");
                    return "";
                }
                // Without append, LineKeys is emptied, so it holds only shells added by later
                // appending calls.
                if (!append)
                {
                    if (LineKeys != null)
                        LineKeys.Clear();
                }

                ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();

                // Each cloud gets its own child under POINT_CLOUD named by DisplayName; the
                // segment is not flushed, so a second call with the same name inserts another
                // shell beside the existing one.
                SegmentKey pointCloudSegment = ToolGrid.RootSegmentKey
                    .Subsegment(HoopsSegmentKeyIdentifier.POINT_CLOUD.ToString()).Subsegment(segmentName,true);

                int nSize = pointArray.Count;

                // P is sized for every point; N is created only when the cloud says normals were
                // calculated, and stays null otherwise, which is why every use of N is guarded by
                // isNormalCalculated.
                List<HPS.Point> P = new List<HPS.Point>(nSize);
                List<HPS.Vector> N = null;

                if (isNormalCalculated)
                {
                    N = new List<HPS.Vector>(nSize);
                }

                // Becomes true only if at least one point actually carried a normal vector; the
                // flag alone is not enough to build a shell with normals.
                bool haveNormals = false;

                // uindexes has a slot for every point, but only colored points fill their slot and
                // add a color. The per-vertex path is therefore taken only when every point had a
                // color, so that index i pairs with color i (for example 3 colored points give
                // indexes {0,1,2} and 3 colors).
                ulong[] uindexes = new ulong[nSize];
                List<RGBColor> pointCloudActualColor = new List<RGBColor>(nSize);

                // Each normal line runs from the point to point + length × normal, so the point
                // (1,2,3) with the normal (0,0,1) and a length of 0.5 gives a line from (1,2,3) to
                // (1,2,3.5).
                float normalVizLength = MPSettings.VisualizeSettings.NormalLinesVizLength;
                SegmentKey normalLineSegment = pointCloudSegment.Subsegment(HoopsSegmentKeyIdentifier.NORMAL_LINES.ToString());
                // All normal lines share this red line color; they are made visible only when the
                // cloud's display setting is NormalLines.
                normalLineSegment.GetMaterialMappingControl().SetLineColor(new RGBAColor(1, 0, 0));

                for (int i = 0; i < nSize; i++)
                {
                    // A point that throws is logged and the loop goes on, so one bad point does
                    // not stop the rest of the cloud from being added.
                    try
                    {
                        P.Add(pointArray[i].CoordinatePoint.ToHPSPoints);
                        if (pointArray[i].PointCloudColors != null)
                        {
                            uindexes[i] = (ulong)i;
                            // The colors are 0–255 byte channels scaled to the 0–1 floats that HPS
                            // expects; for example 255 becomes 1.0 and 51 becomes 0.2.
                            pointCloudActualColor.Add(new RGBColor(pointArray[i].PointCloudColors.R / 255f, pointArray[i].PointCloudColors.G / 255f, pointArray[i].PointCloudColors.B / 255f));
                        }

                        // A normal is used only when the point has one and the cloud is flagged as
                        // having normals; N is non-null on this path.
                        if (pointArray[i].NormalVector != null && isNormalCalculated)
                        {
                            N.Add(new Vector((float)pointArray[i].NormalVector.I, (float)pointArray[i].NormalVector.J, (float)pointArray[i].NormalVector.K));
                            haveNormals = true;

                            Point[] lineSegment = new Point[] { new Point(pointArray[i].CoordinatePoint.ToHPSPoints),
                                    new Point((float)pointArray[i].CoordinatePoint.X + normalVizLength*(float)pointArray[i].NormalVector.I
                                    ,(float)pointArray[i].CoordinatePoint.Y + normalVizLength*(float)pointArray[i].NormalVector.J
                                    ,(float)pointArray[i].CoordinatePoint.Z +normalVizLength*(float)pointArray[i].NormalVector.K ) };

                            normalLineSegment.InsertLine(lineSegment);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Error("Exception Message: " + ex.Message);
                        LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                    }
                }

                P.TrimExcess();


                st.Stop();
                LogError.logger.Debug("Added to hoops array in " + st.ElapsedMilliseconds.ToString() + "ms. PC size: " + nSize);
                st = Stopwatch.StartNew();
                int[] nop = new int[0];

                // The point size is given in pixels here, so markers keep the same screen size
                // when zooming.
                pointCloudSegment.GetMarkerAttributeControl().SetSize(pointSize, Marker.SizeUnits.Pixels);
                // Vertices are drawn as markers with lighting off; with no faces in the shell, the
                // markers are what make the cloud visible.
                pointCloudSegment.GetVisibilityControl().SetVertices(true).SetMarkers(true).SetLights(false).SetShadows(true).SetFaceLights(true);

                // Other code that works on the active scan reads this shared field, which now
                // points to this cloud's segment.
                CurrentScanningSegement = pointCloudSegment;

                ShellKey pcShell;

                // The ShellKit carries the points together with vertex normals;
                // SetVertexNormalsByRange starting at 0 gives normal k to vertex k.
                if (haveNormals && isNormalCalculated)
                {
                    ShellKit shellKit = new ShellKit();
                    shellKit.SetPoints(P.ToArray());
                    shellKit.SetVertexNormalsByRange(0, N.ToArray());
                    pcShell = pointCloudSegment.InsertShell(shellKit);
                    if (pointClouds.NormalLinesDisplaySettings == NormalLinesDisplaySettings.NormalLines)
                    {
                        normalLineSegment.GetVisibilityControl().SetLines(true);
                    }
                    else if (pointClouds.NormalLinesDisplaySettings == NormalLinesDisplaySettings.Shading)
                    {
                        RGBColor lightColor = MPSettings.VisualizeSettings.PointCloudNormalsColor.GetColorAsHoopsColorRGBStruct();
                        // In Shading mode, eye-dome lighting uses the configured normals color
                        // instead of drawing normal lines.
                        pointCloudSegment.GetVisualEffectsControl().SetEyeDomeLightingBackColor(true, lightColor);
                    }
                    LogError.logger.Debug("Added Normals");
                }
                else
                {
                    // An empty face list makes a shell made only of vertices, with no faces, for
                    // clouds without normals.
                    pcShell = pointCloudSegment.InsertShell(P.ToArray(), nop);
                }

                // A single color is used unless true color is enabled and every point supplied a
                // color. When the cloud already has a DisplayColor, that color is reused;
                // otherwise it is random if UseDifferentColorForPC is set, or the configured
                // default color if not.
                if (!MPSettings.VisualizeSettings.TrueColorForPointCloudsSettings || pointCloudActualColor.Count < nSize)
                {
                    if (MPSettings.VisualizeSettings.UseDifferentColorForPC)  // !Random color has priority
                    {
                        if (pointCloudColor == null)
                        {
                            ColorRand = new RGBAColor(GetRandRGBValue(), GetRandRGBValue(), GetRandRGBValue());
                            pointCloudColor = new PointColor(ColorRand.red, ColorRand.green, ColorRand.blue);
                        }
                        else
                            ColorRand = new RGBAColor((float)pointCloudColor.R / 255.0f, (float)pointCloudColor.G / 255f, (float)pointCloudColor.B / 255f);
                    }
                    else
                    {
                        if (pointCloudColor == null)
                        {
                            ColorRand = MPSettings.VisualizeSettings.PointCloudDefaultColor.GetColorAsHoopsColorRGBAStruct();
                            pointCloudColor = new PointColor(ColorRand.red, ColorRand.green, ColorRand.blue);
                        }
                        else
                            ColorRand = new RGBAColor((float)pointCloudColor.R / 255.0f, (float)pointCloudColor.G / 255f, (float)pointCloudColor.B / 255f);
                    }
                    // A vertex color set on the segment applies to every vertex of every shell in
                    // it, not just the shell inserted here.
                    pointCloudSegment.GetMaterialMappingControl().SetVertexColor(ColorRand);
                }
                else
                {
                    // Per-vertex colors are applied by index, using the aligned index and color
                    // arrays built in the loop.
                    pcShell.SetVertexRGBColorsByList(uindexes, pointCloudActualColor.ToArray(), Shell.Component.Vertices);
                }

                // Appended shells are kept in LineKeys; a non-append add instead resets the marker
                // size without units and fits the view, unless a project is still loading.
                if (append)
                { LineKeys.Add(pcShell); }
                else
                {
                    pointCloudSegment.GetMarkerAttributeControl().SetSize(pointSize);
                    if (!MeasurePro.Models.TreeModel.ProjectLoadingInProgress)
                        FitView(pointCloudSegment);
                }

                // The chosen color is written back, so a later call for this cloud takes the
                // branch that reuses it and a random color stays the same between redraws.
                pointClouds.DisplayColor = pointCloudColor;

                P.Clear();
                P = null;

                pointCloudActualColor.Clear();
                pointCloudActualColor = null;

                // The counter adds up the points inserted since the last release, across all
                // clouds.
                TotalNumberOfPointCloudsInMemory += (ulong)nSize;

                if (isNormalCalculated)
                {
                    if(N!=null)
                    {
                        N.Clear();
                        N = null;
                    }
                }

                st.Stop();
                LogError.logger.Info("Added " + segmentName + " to hoops in " + st.ElapsedMilliseconds.ToString() + "ms. PC size: " + nSize + ". Currently TotalNumberOfPointCloudsInMemory: " + TotalNumberOfPointCloudsInMemory);

                // Once the running total passes the threshold, HOOPS is asked to give back memory,
                // with usage dumped before and after, and the counter starts again from zero.
                if(TotalNumberOfPointCloudsInMemory>TotalPointCloudCountToReleaseHoopsMemory)
                {
                    DumpMemoryUsuageDetailsOfHoops();
                    Database.RelinquishMemory();
                    DumpMemoryUsuageDetailsOfHoops();
                    LogError.logger.Info("Released Hoops Memory.");
                    TotalNumberOfPointCloudsInMemory = 0;
                    MeasureProUtilities.ForceGarbageCollector();
                }

                return segmentName;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return "";
            }
        }

        /// <summary>
        /// Add the point cloud given as input to hoops viewer
        /// </summary>
        /// <param name="append">  true: append to previous, false: Clear all  </param>
        public static string AddDownSampledPointCloudsWhileScanningOld(List<PointInPointCloud> pointArray, bool append = false, string segmentName = "", float fPointSize = 0.1f, bool is_normal_available = false)
        {
            try
            {
                if (ToolGrid.HoopsSprocketControl == null)
                {
                    LogError.logger.Warn("ToolGrid.ctrl is null.");
                    return "Failed";
                }

                if (pointArray == null || pointArray.Count() < 1)
                {
                    LogError.logger.Warn("Input is null.");
                    return "";
                }
                if (!append)
                {
                    if (LineKeys != null)
                        LineKeys.Clear();
                }

                // Unlike AddPointClouds, this shares one NORMAL_LINES segment directly under
                // POINT_CLOUD for all clouds, while the points go into a per-name child.
                SegmentKey pointCloudSegment = ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.POINT_CLOUD.ToString());

                int nSize = pointArray.Count;

                // Only every DownsampleValueWhileScanning-th point is taken, starting at index 0;
                // with 10 points and a step of 3, indices 0, 3, 6 and 9 give 4 points, and the
                // initial capacity of 10/3 = 3 simply grows.
                List<HPS.Point> P = new List<HPS.Point>(nSize / DownsampleValueWhileScanning);
                List<HPS.Vector> N = new List<HPS.Vector>();

                SegmentKey normalLineSegment = pointCloudSegment.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.NORMAL_LINES.ToString());
                normalLineSegment.GetMaterialMappingControl().SetLineColor(new RGBAColor(1, 0, 0));

                float normalVizLength = MPSettings.VisualizeSettings.NormalLinesVizLength;
                for (int i = 0; i < nSize; i += DownsampleValueWhileScanning)
                {
                    try
                    {
                        // A point without coordinates is logged and left out of P, while the other
                        // points are kept.
                        if (pointArray[i].CoordinatePoint == null)
                        { LogError.logger.Debug("CoordinatePoint is null."); }
                        else
                        { P.Add(new Point((float)pointArray[i].CoordinatePoint.X, (float)pointArray[i].CoordinatePoint.Y, (float)pointArray[i].CoordinatePoint.Z)); }

                        if (pointArray[i].NormalVector != null)
                        {
                            N.Add(new Vector((float)pointArray[i].NormalVector.I, (float)pointArray[i].NormalVector.J, (float)pointArray[i].NormalVector.K));
                            Point[] lineSegment = new Point[] { new Point(pointArray[i].CoordinatePoint.ToHPSPoints),
                                                                new Point((float)pointArray[i].CoordinatePoint.X + normalVizLength*(float)pointArray[i].NormalVector.I
                                                                        , (float)pointArray[i].CoordinatePoint.Y + normalVizLength*(float)pointArray[i].NormalVector.J
                                                                        , (float)pointArray[i].CoordinatePoint.Z + normalVizLength*(float)pointArray[i].NormalVector.K ) };
                            normalLineSegment.InsertLine(lineSegment);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Error("Exception Message: " + ex.Message);
                        LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                    }
                }
                P.TrimExcess();
                // If every sampled point was skipped or failed, there is nothing to draw and the
                // caller gets an empty string.
                if (P.Count < 1)
                {
                    LogError.logger.Warn("Could not populate HPS.Point");
                    return "";
                }
                int[] nop = new int[0];

                string name = segmentName;

                // The named child is created if missing; with the default empty segmentName, every
                // call shares the same child.
                SegmentKey pcAppendSegment = pointCloudSegment.Subsegment(name, true);
                pcAppendSegment.GetMarkerAttributeControl().SetSize(fPointSize, Marker.SizeUnits.Pixels);
                pcAppendSegment.GetVisibilityControl().SetVertices(true).SetMarkers(true);
                // This path always uses the configured default color; it has no true-color or
                // random-color branch.
                ColorRand = MPSettings.VisualizeSettings.PointCloudDefaultColor.GetColorAsHoopsColorRGBAStruct();
                pcAppendSegment.GetMaterialMappingControl().SetVertexColor(ColorRand);

                CurrentScanningSegement = pcAppendSegment;

                ShellKey pcShell;
                // Without any normals the shell is plain points; with normals, a ShellKit attaches
                // them by vertex position.
                if (N.Count < 1)
                {
                    pcShell = pcAppendSegment.InsertShell(P.ToArray(), nop);
                }
                else
                {
                    ShellKit shellKit = new ShellKit();
                    shellKit.SetPoints(P.ToArray());
                    // Here the normals are set as vertex normals by range, starting at index 0.
                    shellKit.SetVertexNormalsByRange(0, N.ToArray());

                    // The normal display mode comes from the global visualize settings here, not
                    // from a per-cloud setting.
                    if (MPSettings.VisualizeSettings.NormalLinesDisplaySettings == NormalLinesDisplaySettings.NormalLines)
                    {
                        normalLineSegment.GetVisibilityControl().SetLines(true);
                    }
                    else if (MPSettings.VisualizeSettings.NormalLinesDisplaySettings == NormalLinesDisplaySettings.Shading)
                    {
                        RGBColor lightColor = MPSettings.VisualizeSettings.PointCloudNormalsColor.GetColorAsHoopsColorRGBStruct();
                        pcAppendSegment.GetVisualEffectsControl().SetEyeDomeLightingBackColor(true, lightColor);
                    }
                    pcShell = pcAppendSegment.InsertShell(shellKit);
                    LogError.logger.Debug("Added Normals");
                }

                // Only appended shells are tracked in LineKeys; otherwise the new shell is not
                // recorded beyond the segment.
                if (append)
                { LineKeys.Add(pcShell); }

                P = null;
                if (N != null)
                {
                    N.Clear();
                    N = null;
                }

                // Returns the segment name that was used, which is empty when the caller passed
                // none.
                return name;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return "";
            }
        }

        /// <summary>
        /// Add the point cloud given as input to hoops viewer
        /// </summary>
        public static string AddDownSampledPointCloudsWhileScanning(List<PointInPointCloud> pointArray, bool append = false, string segmentName = "", float fPointSize = 0.1f, bool is_normal_available = false) 
        {
            try
            {
                // A null pointArray throws here, which goes to the catch below and still returns
                // an empty string.
                List<HPS.Point> P = new List<HPS.Point>(pointArray.Count);

                ShellKey pcShell = null;

                int[] nop = new int[0];

                // The segment is first looked up by name only, and only shells directly in it are
                // searched, so that a shell from an earlier batch can be found.
                var pointCloudSegment = ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.POINT_CLOUD.ToString()).Subsegment(segmentName);

                SearchResults results = null;

                pointCloudSegment.Find(Search.Type.Shell, Search.Space.SegmentOnly, out results);

                SearchResultsIterator iterator = results.GetIterator();

                // When no shell exists yet, the segment is obtained again with creation enabled
                // and marked as the current scan. An empty first batch only fits the view and
                // returns.
                if (!iterator.IsValid())
                {
                    pointCloudSegment = ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.POINT_CLOUD.ToString()).Subsegment(segmentName, true);

                    CurrentScanningSegement = pointCloudSegment;
                    if (pointArray.Count < 1)
                    {
                        FitView(pointCloudSegment);
                        return "";
                    }
                }

                // If several shells are found, the last one the iterator gives is used for
                // appending.
                while(iterator.IsValid())
                {
                    Key key = iterator.GetItem();
                    if (key.Type() == HPS.Type.ShellKey)
                    {
                        pcShell = new ShellKey(key);
                    }
                    iterator.Next();
                }

                if (pointCloudSegment != null)
                {
                    // Normal lines are given their red color, although this method adds only
                    // points and no normals.
                    pointCloudSegment.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.NORMAL_LINES.ToString()).GetMaterialMappingControl().SetLineColor(new RGBAColor(1, 0, 0));

                    foreach (PointInPointCloud point in pointArray)
                    {
                        if (point.CoordinatePoint != null)
                        {
                            P.Add(new Point((float)point.CoordinatePoint.X, (float)point.CoordinatePoint.Y, (float)point.CoordinatePoint.Z));
                        }
                    }

                    P.TrimExcess();

                    if (pcShell != null)
                    {
                        // Inserting at the current point count appends to the end; for example, a
                        // shell with 1000 points plus a batch of 200 gets them at offsets
                        // 1000–1199, for a total of 1200.
                        pcShell.EditPointsByInsertion(pcShell.GetPointCount(), P.ToArray());
                    }
                    else
                    {
                        // The first non-empty batch creates the shell that later batches append
                        // to.
                        pcShell = pointCloudSegment.InsertShell(P.ToArray(), nop);
                    }

                    // Setting color, visibility and size again on every batch updates the display
                    // of the growing shell.
                    pointCloudSegment.GetMaterialMappingControl().SetVertexColor(MPSettings.VisualizeSettings.PointCloudDefaultColor.GetColorAsHoopsColorRGBAStruct());
                    pointCloudSegment.GetVisibilityControl().SetVertices(true).SetMarkers(true);  //Refresh point display in hoops by refreshing
                    pointCloudSegment.GetMarkerAttributeControl().SetSize(fPointSize);    //Refresh point display in hoops by refreshing

                    CurrentScanningSegement = pointCloudSegment;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            // An empty string is returned on every path, success included.
            return "";
        }

        /// <summary>
        /// Update Data in Hoops
        /// </summary>
        public static void UpdateAfterScanFinish(APIPointClouds pointClouds, ref Byte[] randColor, float pointSize = 0.1f)
        {
            try
            {
                if (ToolGrid.HoopsSprocketControl == null)
                {
                    LogError.logger.Warn("ToolGrid.ctrl is null.");
                    return;
                }

                if (pointClouds == null)
                {
                    LogError.logger.Warn("pointClouds is null.");
                    return;
                }
                List<PointInPointCloud> pointArray = pointClouds.Points;
                PointColor pointCloudColor = pointClouds.DisplayColor;
                string segmentName = pointClouds.DisplayName;

                if (pointArray == null || pointArray.Count() < 1)
                {
                    LogError.logger.Warn("Input is null.");
                    return;
                }

                Stopwatch st = Stopwatch.StartNew();

                ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();
                //Make sure to create SegmentKey with the same name inside POINT_CLOUD otherwise new segment will be created
                SegmentKey pointCloudSegment = ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.POINT_CLOUD.ToString()).Subsegment(segmentName, true);  //Create pointcloud segmentkey

                int nSize = pointArray.Count;
                List<HPS.Point> P = new List<HPS.Point>(nSize);
                List<HPS.Vector> N = new List<HPS.Vector>();
                List<HPS.RGBColor> colorArr = new List<HPS.RGBColor>(nSize);

                ulong[] uindexes = new ulong[nSize];
                SegmentKey normalLineSegment = pointCloudSegment.Subsegment(HoopsSegmentKeyIdentifier.NORMAL_LINES.ToString());
                normalLineSegment.GetMaterialMappingControl().SetLineColor(new RGBAColor(1, 0, 0));

                float normalVizLength = MPSettings.VisualizeSettings.NormalLinesVizLength;

                int[] nop = new int[0];

                ShellKey pcShell = null;

                SearchResults results = null;

                // The shell built by the scanning batches is found the same way as in
                // AddDownSampledPointCloudsWhileScanning, so both must use the same segment name.
                pointCloudSegment.Find(Search.Type.Shell, Search.Space.SegmentOnly, out results);

                SearchResultsIterator iterator = results.GetIterator();

                while (iterator.IsValid())
                {
                    Key key = iterator.GetItem();
                    if (key.Type() == HPS.Type.ShellKey)
                    {
                        pcShell = new ShellKey(key);
                    }
                    iterator.Next();
                }


                // Unlike AddPointClouds, there is no normals flag here: any point with a normal
                // vector adds a normal and a normal line.
                for (int i = 0; i < nSize; i++)
                {
                    try
                    {
                        P.Add(new HPS.Point((float)pointArray[i].CoordinatePoint.X, (float)pointArray[i].CoordinatePoint.Y, (float)pointArray[i].CoordinatePoint.Z));
                        if (pointArray[i].PointCloudColors != null)
                        {
                            uindexes[i] = (ulong)i;
                            colorArr.Add(new RGBColor(pointArray[i].PointCloudColors.R / 255f, pointArray[i].PointCloudColors.G / 255f, pointArray[i].PointCloudColors.B / 255f));
                        }

                        if (pointArray[i].NormalVector != null)
                        {
                            N.Add(new Vector((float)pointArray[i].NormalVector.I, (float)pointArray[i].NormalVector.J, (float)pointArray[i].NormalVector.K));
                            Point[] lineSegment = new Point[] { new Point(pointArray[i].CoordinatePoint.ToHPSPoints),
                                        new Point((float)pointArray[i].CoordinatePoint.X + normalVizLength*(float)pointArray[i].NormalVector.I
                                        ,(float)pointArray[i].CoordinatePoint.Y + normalVizLength*(float)pointArray[i].NormalVector.J
                                        ,(float)pointArray[i].CoordinatePoint.Z +normalVizLength*(float)pointArray[i].NormalVector.K ) };
                            normalLineSegment.InsertLine(lineSegment);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Error("Exception While adding PC to Hoops Array");
                        LogError.logger.Error("Exception Message: " + ex.Message);
                        LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                    }
                }
                
                //Either delete all points and add new or replace one by one
                if (pcShell != null)
                {
                    // All existing points are deleted first, so the insertion below starts at
                    // offset 0; a shell holding 1200 points with 5000 new points ends up with
                    // exactly those 5000.
                    pcShell.EditPointsByDeletion(0, pcShell.GetPointCount());

                    if (P.Count > 0)
                    {
                        pcShell.EditPointsByInsertion(pcShell.GetPointCount(), P.ToArray());
                    }
                }
                else
                {
                    pcShell = pointCloudSegment.InsertShell(P.ToArray(), nop);
                }

                //Add Normals if Available
                try
                {
                    // Normals are applied only when more than one was collected, and they go
                    // straight onto the shell starting at vertex 0.
                    if (N.Count > 1)
                    {
                        pcShell.SetVertexNormalsByRange(0, N.ToArray());
                        if (pointClouds.NormalLinesDisplaySettings == NormalLinesDisplaySettings.NormalLines)
                        {
                            normalLineSegment.GetVisibilityControl().SetLines(true);
                        }
                        else if (pointClouds.NormalLinesDisplaySettings == NormalLinesDisplaySettings.Shading)
                        {
                            RGBColor lightColor = MPSettings.VisualizeSettings.PointCloudNormalsColor.GetColorAsHoopsColorRGBStruct();
                            pointCloudSegment.GetVisualEffectsControl().SetEyeDomeLightingBackColor(true, lightColor);
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception While adding normals Message: " + ex.Message);
                    LogError.logger.Error("Exception While adding normals Stack Trace: " + ex.StackTrace);
                }

                //Add Colors
                try
                {
                    // This follows the same color rule as AddPointClouds, with one difference: the
                    // non-random branch always uses a fixed color and overwrites any existing
                    // DisplayColor.
                    if (!MPSettings.VisualizeSettings.TrueColorForPointCloudsSettings || colorArr.Count < nSize)
                    {
                        if (MPSettings.VisualizeSettings.UseDifferentColorForPC)  // !Random color has priority
                        {
                            if (pointCloudColor == null)
                            {
                                ColorRand = new RGBAColor(GetRandRGBValue(), GetRandRGBValue(), GetRandRGBValue());
                                pointCloudColor = new PointColor(ColorRand.red, ColorRand.green, ColorRand.blue);
                            }
                            else
                                ColorRand = new RGBAColor((float)pointCloudColor.R / 255.0f, (float)pointCloudColor.G / 255f, (float)pointCloudColor.B / 255f);
                        }
                        else
                        {
                            // This fixed RGBA(1, 0.8, 0) replaces any color the cloud had before,
                            // and it is stored back into DisplayColor below.
                            ColorRand = new HPS.RGBAColor(1.0f, 0.8f, 0.0f);
                            pointCloudColor = new PointColor(ColorRand.red, ColorRand.green, ColorRand.blue);
                        }

                        pointCloudSegment.GetMaterialMappingControl().SetVertexColor(ColorRand);
                    }
                    else
                    {
                        pcShell.SetVertexRGBColorsByList(uindexes, colorArr.ToArray(), Shell.Component.Vertices);
                    }
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception While adding colors Message: " + ex.Message);
                    LogError.logger.Error("Exception While adding colors Stack Trace: " + ex.StackTrace);
                }

                // Here marker lights and lights are switched on, while AddPointClouds turns lights
                // off for the same segment.
                pointCloudSegment.GetVisibilityControl().SetVertices(true);
                pointCloudSegment.GetVisibilityControl().SetMarkerLights(true).SetLights(true);
                pointCloudSegment.GetMarkerAttributeControl().SetSize(pointSize);

                // Auto-fit can be turned off in the settings, so the view is only refreshed and
                // the user's camera is not moved.
                if (MPSettings.VisualizeSettings.DisableAutoFitViewWhileScanningSettings)
                {
                    RefreshHoopsView();
                }
                else
                {
                    FitView(pointCloudSegment);
                }

                // LineKeys is cleared on every completed update, so shells gathered by appending
                // adds are no longer tracked.
                LineKeys.Clear();
                P.Clear();
                P = null;

                pointClouds.DisplayColor = pointCloudColor;
                TotalNumberOfPointCloudsInMemory += (ulong)pointArray.Count;

                // Same release rule as AddPointClouds, but without the memory usage dumps; the
                // counter counts the full point list added here.
                if (TotalNumberOfPointCloudsInMemory > TotalPointCloudCountToReleaseHoopsMemory)
                {
                    Database.RelinquishMemory();
                    MeasureProUtilities.ForceGarbageCollector();
                    LogError.logger.Info("Released Hoops Memory.");
                    TotalNumberOfPointCloudsInMemory = 0;
                }

                st.Stop();
                LogError.logger.Info("Added to hoops " + st.ElapsedMilliseconds.ToString() + "ms, Size: " + pointArray.Count());
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
    }
}
