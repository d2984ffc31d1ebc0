/*
 * Draws scanned point clouds and point features into the HOOPS scene graph under the shared root
 * segment, and keeps the view updating while scanning. A point cloud is rebuilt as one shell of
 * vertices in a named child of the POINT_CLOUD segment, with optional normals, normal lines and
 * per-vertex or single colors; EnablePointCloudColor later recolors that same shell by name. Point
 * features become marker segments under FEATURE_POINT, and the last one added becomes
 * CurrentScanningSegement. Two System.Timers timers, started and stopped as a pair, either refit
 * the view to that segment or just redraw it, and periodically relinquish HOOPS memory. UpdateView
 * and RefreshHoopsView lock MutexForViewUpdate around front-view updates because the timers'
 * Elapsed callbacks run on thread-pool threads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using System.Timers;
using HPS;
using System.Diagnostics;
using API.Globals;
using MeasurePro.Views;
using static MeasurePro.DialoguesModels.MeasureProSetting;
using MeasureProSetting = MeasurePro.DialoguesModels.MeasureProSetting;
using MeasurePro.Utilities;
using MeasurePro.Models;
using MeasurePro.Utilities.ErrorHandle;
using ErrorHandle = MeasurePro.Utilities.ErrorHandle;
using IxMilia.Iges;
using IxMilia.Iges.Entities;



namespace MeasurePro.Hoops
{
    public partial class VisualizeUtilities
    {
        /// <summary>
        /// Rebuilds the display of one point cloud from scratch: its segment is flushed and
        /// reopened, all coordinates go into a single shell, normals and colors are attached after
        /// the geometry, and the view is fit and refreshed. Any exception is logged and swallowed,
        /// so callers get no failure signal. pointSize becomes the marker size of the whole
        /// segment.
        /// </summary>
        public static void RereshPointClouds(APIPointClouds pointClouds, float pointSize = 0.1f)
        {
            try
            {
                if (ToolGrid.HoopsSprocketControl == null)
                {
                    ErrorHandle.LogError.logger.Warn("ToolGrid.ctrl is null.");
                }
                if (pointClouds == null)
                {
                    ErrorHandle.LogError.logger.Warn("pointClouds is null.");
                }
                var pClouds = pointClouds.Points;
                var pointColor = pointClouds.DisplayColor;
                var isNormalCalculated = pointClouds.IsNormalCalculated;
                // DisplayName is used directly as the subsegment name, so two clouds with the same
                // DisplayName share one segment and each rebuild overwrites the other.
                var name = pointClouds.DisplayName;
                if (pClouds == null || pClouds.Count() < 1)
                {
                    ErrorHandle.LogError.logger.Warn("Input is null.");
                }
                // Timing covers the whole rebuild and is logged in milliseconds after the refresh.
                Stopwatch w = Stopwatch.StartNew();

                ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();
                HPS.SegmentKey segmentKey = ToolGrid.RootSegmentKey;


                //get reference to point cloud parent segment
                var pointCloudParentSegment = segmentKey.Subsegment(HoopsSegmentKeyIdentifier.POINT_CLOUD.ToString());

                //get reference to the segment that represents the current point cloud
                var currentPointCloudSegment = pointCloudParentSegment.Subsegment(name, false);

                //if its not null, delete it
                if (currentPointCloudSegment != null && currentPointCloudSegment.Type() != HPS.Type.None)
                {
                    // Flushing clears the old shell and normal lines so redrawing the same cloud
                    // replaces its geometry instead of stacking a second copy.
                    currentPointCloudSegment.Flush();
                }


                // Reopened with create set to true so the segment exists whether or not it was
                // there before.
                currentPointCloudSegment = pointCloudParentSegment.Subsegment(name, true);

                //array of integers indicating multiple counters
                int[] multi_counter = new int[0];

                var pointCloudSize = pClouds.Count;
                // Points and colors are presized to the cloud size; normals are not, since only
                // points carrying a NormalVector add one.
                var points = new List<HPS.Point>(pointCloudSize);
                var normals = new List<HPS.Vector>();
                var colors = new List<RGBColor>(pointCloudSize);

                // One slot per point, but only used when every point supplied a color, in which
                // case it holds 0, 1, 2, ... n-1 and pairs one to one with the colors list.
                ulong[] colorIndices = new ulong[pointCloudSize];

                var normalLinesSegment = currentPointCloudSegment.Subsegment(HoopsSegmentKeyIdentifier.NORMAL_LINES.ToString());
                normalLinesSegment.GetMaterialMappingControl().SetLineColor(new RGBAColor(1, 0, 0)); // set the normals line's color to red
                // Scale factor applied to each normal vector when drawing its line, read from
                // visualize settings.
                var normalLinesLength = MeasureProSetting.MPSettings.VisualizeSettings.NormalLinesVizLength;

                HPS.ShellKey shell = null;
                // Each point is converted on its own; an exception for one point is logged and the
                // loop moves on, so points, colors and normals can end up with fewer entries than
                // the cloud.
                for (int i = 0; i < pointCloudSize; i++)
                {
                    try
                    {
                        // Coordinates are narrowed to float because HPS.Point is single precision.
                        points.Add(new HPS.Point((float)pClouds[i].CoordinatePoint.X, (float)pClouds[i].CoordinatePoint.Y, (float)pClouds[i].CoordinatePoint.Z));
                        if (pClouds[i].PointCloudColors != null)
                        {
                            colorIndices[i] = (ulong)i;
                            // Channels are scaled from 0-255 to the 0-1 range HOOPS colors use:
                            // R=255, G=128, B=0 becomes (1.0, about 0.502, 0.0).
                            colors.Add(new RGBColor(pClouds[i].PointCloudColors.R / 255f, pClouds[i].PointCloudColors.G / 255f, pClouds[i].PointCloudColors.B / 255f));
                        }

                        if (pClouds[i].NormalVector != null)
                        {
                            normals.Add(new HPS.Vector((float)pClouds[i].NormalVector.I, (float)pClouds[i].NormalVector.J, (float)pClouds[i].NormalVector.K));

                            // A normal line runs from the point to point + length × normal; for
                            // point (1,2,3), normal (0,0,1) and length 5 it ends at (1,2,8).
                            Point[] points2 = new Point[] {new Point(pClouds[i].CoordinatePoint.ToHPSPoints),
                        new Point((float)pClouds[i].CoordinatePoint.X + normalLinesLength * (float)pClouds[i].NormalVector.I,
                        (float)pClouds[i].CoordinatePoint.Y + normalLinesLength * (float)pClouds[i].NormalVector.J,
                        (float)pClouds[i].CoordinatePoint.Z + normalLinesLength * (float)pClouds[i].NormalVector.K)};

                            // Lines go into the NORMAL_LINES child so their visibility and red
                            // color are set apart from the cloud's vertices.
                            normalLinesSegment.InsertLine(points2);
                        }


                    }
                    catch (Exception ex)
                    {
                        ErrorHandle.LogError.logger.Error("Exception While adding PC to Hoops Array");
                        ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                        ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                    }
                }
                if (shell != null)
                {
                    shell.EditPointsByDeletion(0, shell.GetPointCount());
                }
                else
                {
                    // An empty shell with an empty face list is created first and the points are
                    // appended below, so the shell has vertices but no faces and shows as a point
                    // set.
                    shell = currentPointCloudSegment.InsertShell(new HPS.Point[0], multi_counter);
                }

                if (points.Count > 0)
                {
                    // Inserting at GetPointCount() appends after any vertices already present; on
                    // a fresh shell that is index 0.
                    shell.EditPointsByInsertion(shell.GetPointCount(), points.ToArray());
                }

                try
                {
                    // Normals are applied only when more than one was collected; a cloud with zero
                    // or exactly one normal skips both the vertex normals and the normal display
                    // modes.
                    if (normals.Count > 1)
                    {
                        // Set a Vertex Normal for each vertex.

                        var shellKit = new HPS.ShellKit();
                        // Normals are assigned in list order starting at vertex 0, pairing the
                        // k-th collected normal with vertex k.
                        shell.SetVertexNormalsByRange(0, normals.ToArray());
                        ErrorHandle.LogError.logger.Debug("Updated Normals Data to SK. Size: " + normals.Count);
                        // NormalLines mode turns on line visibility in the NORMAL_LINES child;
                        // Shading mode instead enables eye-dome lighting on the cloud segment with
                        // the configured back color.
                        if (pointClouds.NormalLinesDisplaySettings == NormalLinesDisplaySettings.NormalLines)
                        {
                            normalLinesSegment.GetVisibilityControl().SetLines(true);
                            ErrorHandle.LogError.logger.Debug("Added normal lines viz");

                        }
                        else if (pointClouds.NormalLinesDisplaySettings == NormalLinesDisplaySettings.Shading)
                        {
                            HPS.RGBColor backColor = MeasureProSetting.MPSettings.VisualizeSettings.PointCloudNormalsColor.GetColorAsHoopsColorRGBStruct();
                            currentPointCloudSegment.GetVisualEffectsControl().SetEyeDomeLightingBackColor(true, backColor);
                            ErrorHandle.LogError.logger.Debug("Added normal shading");
                        }

                        ErrorHandle.LogError.logger.Debug("Added Normals");
                    }

                }
                catch (Exception ex)
                {
                    // A failure while setting normals is logged and drawing continues with colors
                    // and visibility, so the cloud still appears.
                    ErrorHandle.LogError.logger.Error("Exception While adding normals Message: " + ex.Message);
                    ErrorHandle.LogError.logger.Error("Exception While adding normals Stack Trace: " + ex.StackTrace);
                }

                try
                {
                    // Per-vertex true colors are used only when the setting is on and every point
                    // supplied a color (colors.Count equals the cloud size); one missing color
                    // drops the whole cloud to a single color.
                    if (!MeasureProSetting.MPSettings.VisualizeSettings.TrueColorForPointCloudsSettings || colors.Count < pointCloudSize)
                    {

                        // Single-color choice: with UseDifferentColorForPC the cloud keeps its
                        // existing DisplayColor or, if it has none, gets a random one; without it
                        // every cloud gets the fixed (1.0, 0.8, 0).
                        if (MeasureProSetting.MPSettings.VisualizeSettings.UseDifferentColorForPC)
                        {
                            if (pointColor == null)
                            {
                                // ColorRand is a static field of the class, so the last color
                                // picked here is shared state.
                                ColorRand = new RGBAColor(GetRandRGBValue(), GetRandRGBValue(), GetRandRGBValue());
                                pointColor = new PointColor(ColorRand.red, ColorRand.green, ColorRand.blue);

                            }
                            else
                            {
                                ColorRand = new RGBAColor(pointColor.R / 255f, pointColor.G / 255f, pointColor.B / 255f);
                            }
                        }
                        else
                        {
                            ColorRand = new RGBAColor(1.0f, 0.8f, 0);
                            pointColor = new PointColor(ColorRand.red, ColorRand.green, ColorRand.blue);
                        }

                        // The color is set once on the segment as its vertex color, so it covers
                        // every vertex of the shell without a per-vertex list.
                        currentPointCloudSegment.GetMaterialMappingControl().SetVertexColor(ColorRand);
                    }
                    else
                    {
                        // set the RGB color for each vertex.
                        shell.SetVertexRGBColorsByList(colorIndices, colors.ToArray(), HPS.Shell.Component.Vertices);
                    }
                }
                catch (Exception ex)
                {
                    ErrorHandle.LogError.logger.Error("Exception While adding colors Message: " + ex.Message);
                    ErrorHandle.LogError.logger.Error("Exception While adding colors Stack Trace: " + ex.StackTrace);
                }

                // Vertices are made visible and lit as markers; without vertex visibility a
                // faceless shell would draw nothing.
                currentPointCloudSegment.GetVisibilityControl().SetVertices(true);
                currentPointCloudSegment.GetVisibilityControl().SetMarkerLights(true).SetLights(true);
                currentPointCloudSegment.GetMarkerAttributeControl().SetSize(pointSize);


                // The camera is fit to this cloud's segment before the refresh, so each rebuild
                // refocuses the view on the cloud just drawn.
                FitView(currentPointCloudSegment, null);
                RefreshHoopsView(HPS.Window.UpdateType.Refresh);

                LineKeys.Clear();
                w.Stop();
                ErrorHandle.LogError.logger.Debug($"Added to hoops {w.ElapsedMilliseconds}ms, Size: {pClouds.Count()}");
                points.Clear();
                points = null;
                // The chosen color is written back into DisplayColor so the next rebuild with
                // UseDifferentColorForPC reuses it instead of picking a new random color.
                pointClouds.DisplayColor = pointColor;

                // The counter sums point counts across rebuilds; once it passes
                // TotalPointCloudCountToReleaseHoopsMemory, HOOPS memory is relinquished, a
                // garbage collection is forced and the counter restarts at 0. With a threshold of
                // 1,000,000, four 300,000-point clouds reach 1,200,000 on the fourth call and
                // trigger a release.
                TotalNumberOfPointCloudsInMemory += (ulong)pClouds.Count;
                if (TotalNumberOfPointCloudsInMemory > TotalPointCloudCountToReleaseHoopsMemory)
                {
                    Database.RelinquishMemory();
                    MeasureProUtilities.ForceGarbageCollector();
                    ErrorHandle.LogError.logger.Info("Released Hoops Memory.");
                    TotalNumberOfPointCloudsInMemory = 0;
                }

            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Recolors the shells of a named point cloud segment without rebuilding geometry. With no
        /// ref_point_color, each point gets its own color or, if it has none, the fixed (1.0, 0.8,
        /// 0); with one, every vertex from 0 up to the point count gets that single color. The
        /// shell search is SegmentOnly, so shells in child segments are not touched.
        /// </summary>
        public static void EnablePointCloudColor(string segment_name, IEnumerable<PointInPointCloud> points, PointColor ref_point_color = null)
        {
            try
            {
                if (points == null || points.Count() < 1)
                {
                    ErrorHandle.LogError.logger.Warn("Input is null.");
                }
                if (ref_point_color == null)
                {
                    // reassign all points with their corresponding color.
                    var pointsColorIndices = new List<ulong>();
                    var colors = new List<RGBColor>();
                    // Every index gets an entry, so index i maps to vertex i and both lists stay
                    // the same length; a point whose conversion throws is skipped, leaving that
                    // vertex's color as it was.
                    for (int i = 0; i < points.Count(); i++)
                    {
                        try
                        {
                            if (points.ElementAt(i).PointCloudColors != null)
                            {
                                pointsColorIndices.Add((ulong)i);
                                colors.Add(new RGBColor(points.ElementAt(i).PointCloudColors.R / 255f, points.ElementAt(i).PointCloudColors.G / 255f, points.ElementAt(i).PointCloudColors.B / 255f));
                            }
                            else
                            {
                                pointsColorIndices.Add((ulong)i);
                                colors.Add(new RGBColor(1.0f, 0.8f, 0));
                            }
                        }
                        catch (Exception ex)
                        {
                            ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                            ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                        }
                    }


                    ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();
                    // The segment path matches the POINT_CLOUD/name path RereshPointClouds builds,
                    // so segment_name must equal the cloud's DisplayName.
                    var segmentKey = ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.POINT_CLOUD.ToString()).Subsegment(segment_name);

                    SearchResults results = null;
                    segmentKey.Find(HPS.Search.Type.Shell, HPS.Search.Space.SegmentOnly, out results);

                    SearchResultsIterator it = results.GetIterator();
                    while (it.IsValid())
                    {
                        Key key = it.GetItem();
                        // Search results come back as generic keys, so each is checked for
                        // ShellKey before being wrapped as a shell.
                        if (key.Type() == HPS.Type.ShellKey)
                        {
                            // set the RGB color for each vertex.
                            ShellKey shell = new ShellKey(key);
                            shell.SetVertexRGBColorsByList(pointsColorIndices.ToArray(), colors.ToArray(), HPS.Shell.Component.Vertices);
                        }

                        it.Next();
                    }

                    RefreshHoopsView();
                }
                else
                {
                    ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();
                    var segmentKey = ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.POINT_CLOUD.ToString()).Subsegment(segment_name);

                    SearchResults results = null;
                    segmentKey.Find(HPS.Search.Type.Shell, HPS.Search.Space.SegmentOnly, out results);

                    SearchResultsIterator it = results.GetIterator();

                    while (it.IsValid())
                    {
                        Key key = it.GetItem();
                        if (key.Type() == HPS.Type.ShellKey)
                        {
                            // set the RGB color for each vertex.
                            ShellKey shell = new ShellKey(key);
                            // The reference color is converted from 0-255 to 0-1 and applied to
                            // the vertex range starting at 0 with length equal to the number of
                            // points passed in.
                            RGBColor vertex_color = new RGBColor(ref_point_color.R / 255f, ref_point_color.G / 255f, ref_point_color.B / 255f);
                            shell.SetVertexRGBColorsByRange(0, (ulong)points.Count(), vertex_color, HPS.Shell.Component.Vertices);
                        }
                        it.Next();
                    }
                    RefreshHoopsView();
                }
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Replaces both timers: any running view-update and memory-release timers are stopped and
        /// closed, then new ones are started. The view timer fires every timer_value milliseconds
        /// (500 by default) and calls UpdateView; the memory timer fires every 1,500,000 ms, which
        /// is 25 minutes, and calls HoopsReleaseMemory. Both repeat until
        /// StopTimerForViewUpdateWhileScanning.
        /// </summary>
        public static void StartTimerForViewUpdateWhileScanning(double timer_value = 500)
        {
            try
            {

                if (TimerForViewUpdateWhileScanning != null)
                {
                    TimerForViewUpdateWhileScanning.AutoReset = false;
                    TimerForViewUpdateWhileScanning.Enabled = false;
                    TimerForViewUpdateWhileScanning.Stop();
                    TimerForViewUpdateWhileScanning.Close();
                    TimerForViewUpdateWhileScanning.Elapsed -= (object sender, ElapsedEventArgs e) => UpdateView(sender, e, "");
                    TimerForViewUpdateWhileScanning = null;
                }

                TimerForViewUpdateWhileScanning = new Timer(timer_value);
                TimerForViewUpdateWhileScanning.Elapsed += (object sender, ElapsedEventArgs e) => UpdateView(sender, e, "");
                TimerForViewUpdateWhileScanning.AutoReset = true;
                TimerForViewUpdateWhileScanning.Enabled = true;
                // With no SynchronizingObject, Elapsed runs on a thread-pool thread, which is why
                // the view updates it triggers lock MutexForViewUpdate.
                TimerForViewUpdateWhileScanning.SynchronizingObject = null;

                if (TimerForHoopsMemoryRelease != null)
                {
                    TimerForHoopsMemoryRelease.AutoReset = false;
                    TimerForHoopsMemoryRelease.Enabled = false;
                    TimerForHoopsMemoryRelease.Stop();
                    TimerForHoopsMemoryRelease.Close();
                    TimerForHoopsMemoryRelease.Elapsed -= (object sender, ElapsedEventArgs e) => HoopsReleaseMemory(sender, e, "");
                    TimerForHoopsMemoryRelease = null;
                }

                TimerForHoopsMemoryRelease = new Timer(1500000);
                TimerForHoopsMemoryRelease.Elapsed += (object sender, ElapsedEventArgs e) => HoopsReleaseMemory(sender, e, "");
                TimerForHoopsMemoryRelease.AutoReset = true;
                TimerForHoopsMemoryRelease.Enabled = true;
                TimerForHoopsMemoryRelease.SynchronizingObject = null;
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error($"Exception Input Details: Timer Value: {timer_value}");
                ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }


        #region UPDATE HOOPS VIEW --> USED IN TIMER METHODS
        /// <summary>
        /// View-timer callback: when there is no current scanning segment or auto-fit while
        /// scanning is disabled, it only redraws the front view under the lock; otherwise it fits
        /// the view to CurrentScanningSegement, the last point feature added.
        /// </summary>
        public static void UpdateView(object sender, EventArgs e, string segment_name)
        {
            try
            {

                if (ToolGrid.HoopsSprocketControl != null)
                {
                    if (CurrentScanningSegement == null || MeasureProSetting.MPSettings.VisualizeSettings.DisableAutoFitViewWhileScanningSettings)
                    {
                        try
                        {
                            lock (MutexForViewUpdate)
                            {
                                ToolGrid.HoopsSprocketControl.Canvas.GetFrontView().Update();
                            }
                        }
                        catch (Exception ex)
                        {
                            ErrorHandle.LogError.logger.Error("Exception inside MutexForViewUpdate Message: " + ex.Message);
                            ErrorHandle.LogError.logger.Error("Exception inside MutexForViewUpdate Stack Trace: " + ex.StackTrace);
                        }
                        return;
                    }
                    FitView(CurrentScanningSegement, null);
                }
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Redraws the front view with the given update type only while EnableHoopsViewUpdate is
        /// true and the control exists; otherwise the call does nothing. The lock keeps it from
        /// overlapping the timer-driven redraw in UpdateView.
        /// </summary>
        public static void RefreshHoopsView(HPS.Window.UpdateType updateType = HPS.Window.UpdateType.Default)
        {
            try
            {
                if (EnableHoopsViewUpdate && ToolGrid.HoopsSprocketControl != null)
                {
                    try
                    {
                        lock (MutexForViewUpdate)
                        {
                            ToolGrid.HoopsSprocketControl.Canvas.GetFrontView().Update(updateType);
                        }
                    }
                    catch (Exception ex)
                    {
                        ErrorHandle.LogError.logger.Error("Exception inside MutexForViewUpdate Message: " + ex.Message);
                        ErrorHandle.LogError.logger.Error("Exception inside MutexForViewUpdate Stack Trace: " + ex.StackTrace);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Memory-release timer callback. Unlike the release in RereshPointClouds, it forces no
        /// garbage collection and leaves the point counter as it is.
        /// </summary>
        public static void HoopsReleaseMemory(object sender, EventArgs e, string segment_name)
        {
            try
            {
                Database.RelinquishMemory();
                ErrorHandle.LogError.logger.Debug("HPS Mem Relinquished ");
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Stops and closes both scanning timers, then refreshes once so changes made since the
        /// last tick are drawn even though no more ticks will arrive.
        /// </summary>
        public static void StopTimerForViewUpdateWhileScanning()
        {
            try
            {
                if (TimerForViewUpdateWhileScanning != null)
                {
                    TimerForViewUpdateWhileScanning.AutoReset = false;
                    TimerForViewUpdateWhileScanning.Enabled = false;
                    TimerForViewUpdateWhileScanning.Stop();
                    TimerForViewUpdateWhileScanning.Close();
                    TimerForViewUpdateWhileScanning.Elapsed -= (object sender, ElapsedEventArgs e) => UpdateView(sender, e, "");
                    TimerForViewUpdateWhileScanning = null;
                }
                if (TimerForHoopsMemoryRelease != null)
                {
                    TimerForHoopsMemoryRelease.AutoReset = false;
                    TimerForHoopsMemoryRelease.Enabled = false;
                    TimerForHoopsMemoryRelease.Stop();
                    TimerForHoopsMemoryRelease.Close();
                    TimerForHoopsMemoryRelease.Elapsed -= (object sender, ElapsedEventArgs e) => HoopsReleaseMemory(sender, e, "");
                    TimerForHoopsMemoryRelease = null;
                }

                //run it one last time
                RefreshHoopsView();

            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        #endregion UPDATE HOOPS VIEW



        #region HOOPS VIZ FEATURE GEOMETRY

        /// <summary>
        /// Draws a point feature as a 10-pixel marker in a MODEL child of FEATURE_POINT/sName,
        /// colored by measured or nominal type, and adds an annotation for it. Returns early
        /// without drawing if the control or the feature is null. The segment becomes
        /// CurrentScanningSegement, so the scanning timer will fit the view to it.
        /// </summary>
        public static void AddPoint(PointFeature pointFeature, string sName, string display_name, bool isAutoExtractedFeatureBeingAdded = false, bool inDeviceFrame = true, FeatureNominalType featureNominalType = FeatureNominalType.Measured)
        {
            try
            {
                if (ToolGrid.HoopsSprocketControl == null)
                {
                    ErrorHandle.LogError.logger.Warn("ToolGrid.ctrl is null.");
                    return;
                }
                if (pointFeature == null)
                {
                    ErrorHandle.LogError.logger.Warn("Input is null.");
                    return;
                }
                ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();

                // create segment key for point tool.
                var segmentKeyPoint = ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.FEATURE_POINT.ToString()).Subsegment(sName, true);
                // insert marker.
                segmentKeyPoint.Subsegment(HoopsSegmentKeyIdentifier.MODEL.ToString(), true).InsertMarker(new Point((float)pointFeature.X, (float)pointFeature.Y, (float)pointFeature.Z));

                // Marker size is in pixels, so the point keeps the same screen size at any zoom.
                segmentKeyPoint.GetMarkerAttributeControl().SetSize(10.0f, HPS.Marker.SizeUnits.Pixels);
                // display only markers, not lines or faces.
                segmentKeyPoint.GetVisibilityControl().SetMarkers(true);

                // color
                if (featureNominalType == FeatureNominalType.Measured)
                {
                    // Edge color is set to match the marker so edges drawn in this segment carry
                    // the same feature color.
                    segmentKeyPoint.GetMaterialMappingControl().SetMarkerColor(Constants.ColorMeasured.GetColorAsHoopsColorRGBAStruct()).SetEdgeColor(Constants.ColorMeasured.GetColorAsHoopsColorRGBAStruct());
                }
                else
                {
                    segmentKeyPoint.GetMaterialMappingControl().SetMarkerColor(Constants.ColorNominal.GetColorAsHoopsColorRGBAStruct()).SetEdgeColor(Constants.ColorNominal.GetColorAsHoopsColorRGBAStruct());
                }

                segmentKeyPoint.GetEdgeAttributeControl().SetWeight(Constants.FeatureVizEdgeWeight, HPS.Edge.SizeUnits.Pixels);
                segmentKeyPoint.GetVisibilityControl().SetFaces(false).SetEdges(true).SetLights(false); // faces = false will still show text and leaders.

                InsertAnnotation(segmentKeyPoint, pointFeature.DeepClone());

                // SetPriority sets this segment's draw order relative to its sibling segments.
                segmentKeyPoint.SetPriority(5);
                CurrentScanningSegement = segmentKeyPoint;
                // The refresh is skipped in Align321Pick mode and when inDeviceFrame is false; the
                // segment is still built and shows on the next refresh.
                if (TreeModel.MPCurrentOperationMode != MPOperationMode.Align321Pick)
                {
                    if (inDeviceFrame)
                        RefreshHoopsView();
                }
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Best-fit variant of AddPoint: a measured point's segment is included into the model of
        /// attached view 0 and a nominal one into the model of attached view 1, so each kind shows
        /// in its own view. No annotation is added. The canvas layout must have attached views at
        /// indices 0 and 1.
        /// </summary>
        public static void AddPointBestFit(PointFeature pointFeature, string sName, string display_name, DevicePosition devicePosition, bool isAutoExtractedFeatureBeingAdded = false, bool inDeviceFrame = true, FeatureNominalType featureNominalType = FeatureNominalType.Measured)
        {
            try
            {
                if (ToolGrid.HoopsSprocketControl == null)
                {
                    ErrorHandle.LogError.logger.Warn("ToolGrid.ctrl is null.");
                    return;
                }
                if (pointFeature == null)
                {
                    ErrorHandle.LogError.logger.Warn("Input is null.");
                    return;
                }
                ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();
                var ct = ToolGrid.HoopsSprocketControl.Canvas.GetAttachedLayout().GetLayerCount();
                var attachedView1 = ToolGrid.HoopsSprocketControl.Canvas.GetAttachedLayout().GetAttachedView(0);
                var attachedView2 = ToolGrid.HoopsSprocketControl.Canvas.GetAttachedLayout().GetAttachedView(1);
                // create segment key for point tool.
                var segmentKeyPoint = ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.FEATURE_POINT.ToString()).Subsegment(sName, true);

                if (featureNominalType == FeatureNominalType.Measured)
                {
                    // insert marker.
                    segmentKeyPoint.Subsegment(HoopsSegmentKeyIdentifier.MODEL.ToString(), true).InsertMarker(new Point((float)pointFeature.X, (float)pointFeature.Y, (float)pointFeature.Z));
                    segmentKeyPoint.GetMarkerAttributeControl().SetSize(10.0f, HPS.Marker.SizeUnits.Pixels);
                    // display only markers, not lines or faces.
                    segmentKeyPoint.GetVisibilityControl().SetMarkers(true);
                    // color
                    segmentKeyPoint.GetMaterialMappingControl().SetMarkerColor(Constants.ColorMeasured.GetColorAsHoopsColorRGBAStruct()).SetEdgeColor(Constants.ColorMeasured.GetColorAsHoopsColorRGBAStruct());
                    // include the segmen
                    attachedView1.GetAttachedModel().GetSegmentKey().IncludeSegment(segmentKeyPoint);
                }
                else
                {
                    // insert marker.
                    segmentKeyPoint.Subsegment(HoopsSegmentKeyIdentifier.MODEL.ToString(), true).InsertMarker(new Point((float)pointFeature.X, (float)pointFeature.Y, (float)pointFeature.Z));
                    segmentKeyPoint.GetMarkerAttributeControl().SetSize(10.0f, HPS.Marker.SizeUnits.Pixels);
                    // display only markers, not lines or faces.
                    segmentKeyPoint.GetVisibilityControl().SetMarkers(true);
                    // color
                    segmentKeyPoint.GetMaterialMappingControl().SetMarkerColor(Constants.ColorNominal.GetColorAsHoopsColorRGBAStruct()).SetEdgeColor(Constants.ColorNominal.GetColorAsHoopsColorRGBAStruct());
                    // include the segmen
                    attachedView2.GetAttachedModel().GetSegmentKey().IncludeSegment(segmentKeyPoint);
                }

                segmentKeyPoint.GetEdgeAttributeControl().SetWeight(Constants.FeatureVizEdgeWeight, HPS.Edge.SizeUnits.Pixels);
                segmentKeyPoint.GetVisibilityControl().SetFaces(false).SetEdges(true).SetLights(false); // faces = false will still show text and leaders.

                segmentKeyPoint.SetPriority(5);
                CurrentScanningSegement = segmentKeyPoint;
                // When inDeviceFrame is set, the front view is refreshed and then views 1, 2 and 0
                // and the layout's default attached view are updated directly, so an attached view
                // at index 2 must also exist.
                if (inDeviceFrame)
                {
                    RefreshHoopsView();
                    ToolGrid.HoopsSprocketControl.Canvas.GetAttachedLayout();
                    var layerCount = ToolGrid.HoopsSprocketControl.Canvas.GetAttachedLayout().GetLayerCount();
                    ToolGrid.HoopsSprocketControl.Canvas.GetAttachedLayout().GetAttachedView(1).Update();
                    ToolGrid.HoopsSprocketControl.Canvas.GetAttachedLayout().GetAttachedView(2).Update();

                    ToolGrid.HoopsSprocketControl.Canvas.GetAttachedLayout().GetAttachedView(0).Update();
                    ToolGrid.HoopsSprocketControl.Canvas.GetAttachedLayout().GetAttachedView().Update();
                }
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Recolors an existing point feature's marker for a new nominal type. The segment is
        /// looked up by display_name under FEATURE_POINT with create false, so the name must match
        /// the sName used when the point was added; an unknown name changes nothing and skips the
        /// refresh. Only the marker color changes, and the edge color set when the point was added
        /// stays as it was.
        /// </summary>
        public static void UpdatePointFeatureNominalType(string display_name, FeatureNominalType featureNominalType)
        {
            try
            {
                if (ToolGrid.HoopsSprocketControl == null)
                {
                    ErrorHandle.LogError.logger.Warn("ToolGrid.ctrl is null.");
                    return;
                }

                ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();
                // create segment key for point tool.
                var segmentKeyPoint = ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.FEATURE_POINT.ToString()).Subsegment(display_name, false);
                if (segmentKeyPoint != null && segmentKeyPoint.Type() != HPS.Type.None)
                {
                    // color
                    if (featureNominalType == FeatureNominalType.Measured)
                    {
                        segmentKeyPoint.GetMaterialMappingControl().SetMarkerColor(Constants.ColorMeasured.GetColorAsHoopsColorRGBAStruct());
                    }
                    else
                    {
                        segmentKeyPoint.GetMaterialMappingControl().SetMarkerColor(Constants.ColorNominal.GetColorAsHoopsColorRGBAStruct());

                    }
                    RefreshHoopsView();
                }
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        #endregion

    }
}
