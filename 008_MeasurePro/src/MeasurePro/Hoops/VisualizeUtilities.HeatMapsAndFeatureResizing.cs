/*
 * Reads and edits a HOOPS Visualize scene whose segments hang under Views.ToolGrid.RootSegmentKey,
 * located by category segment and then item name. Distance values become colors, through
 * GetHeatMapColorMap (whose scheme follows the global PointCloudColorMapOptions setting) or
 * GetRGBColorMap. Those colors are written onto the first shell found in a CAD or point-cloud
 * segment, or onto a feature point segment's material, and the view is then refreshed. Other
 * helpers save and load a shell through HPS stream files, rebuild or resize feature geometry, fit
 * the view to a tree node's segment and read a matrix translation. Every method catches and logs
 * exceptions instead of propagating them, so failure shows as false, null or no visible change.
 */
using API.Globals;
using HPS;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.Linq;
using HPSCamera = HPS.Camera;

namespace MeasurePro.Hoops
{
    public partial class VisualizeUtilities
    {
        /// <summary>
        /// Colors the faces of the first shell found under CAD_MODEL/segment_name. Points must
        /// arrive grouped by FaceInd in consecutive runs, and each run yields one averaged face
        /// color. The parameters are declared max, min, but the color map is called with min before
        /// max.
        /// </summary>
        public static void SetCADHeatMap(string segment_name, Wrappers.ProjectedPoint[] pPoints, double max, double min)
        {
            try
            {
                SegmentKey cadParentSK;
                // The false argument asks HPS not to create the CAD_MODEL segment if it is
                // missing.
                cadParentSK = Views.ToolGrid.RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.CAD_MODEL.ToString(), false);
                cadParentSK = cadParentSK.Down(segment_name);
                HPS.SearchResults segmentKeyList = null;
                // SubSegmentTree searches every segment beneath the CAD segment, unlike the
                // point-cloud methods, which search only the named segment itself. Arcs and NURBS
                // curves are matched too, but only a shell is acted on.
                cadParentSK.Find(HPS.Search.Type.Shell | HPS.Search.Type.CircularArc | HPS.Search.Type.BlendArc | HPS.Search.Type.NurbsCurve, HPS.Search.Space.SubSegmentTree, out segmentKeyList);
                SearchResultsIterator iterat = segmentKeyList.GetIterator();
                while (iterat.IsValid())
                {
                    Key key = iterat.GetItem();
                    // Only the first shell the iterator yields is colored; the break after
                    // SetFaceRGBColorsByList ends the search.
                    if (key.Type() == HPS.Type.ShellKey)
                    {
                        ShellKey shellKey = new ShellKey(key);

                        List<RGBColor> faceColorList = new List<RGBColor>();
                        List<ulong> faceList = new List<ulong>();
                        RGBColor heatmapRGBVal = new RGBColor(0f, 0f, 0f);
                        // -1 means no run has started yet, so the first point opens a run without
                        // flushing an empty one.
                        int prevFaceNo = -1;
                        int index = 0;
                        int count = 0;

                        foreach (var point in pPoints)
                        {
                            // A change of FaceInd closes the previous run. For faces 3, 3, 5, face
                            // 3 gets the average of two colors and face 5 gets one. If a face
                            // reappears after another face, it is added to the list a second time.
                            if (prevFaceNo != point.FaceInd)
                            {
                                if (prevFaceNo != -1)
                                {
                                    // Divides the summed color by the run's point count. count is
                                    // at least 1 here because every run receives the point that
                                    // opened it.
                                    heatmapRGBVal /= count;
                                    faceColorList.Add(heatmapRGBVal);
                                    faceList.Add((ulong)prevFaceNo);
                                }

                                heatmapRGBVal = new RGBColor(0f, 0f, 0f);
                                prevFaceNo = point.FaceInd;
                                index++;
                                count = 0;
                            }

                            // Each point's distance is mapped to a color and summed into the
                            // running total for the current face.
                            RGBColor clr = GetRGBColorMap(point.Distance, min, max);

                            heatmapRGBVal += clr;
                            count++;
                        }

                        // Flushes the last run. With an empty pPoints array nothing is added, and
                        // empty arrays are passed to HPS.
                        if (prevFaceNo != -1)
                        {
                            heatmapRGBVal /= count;
                            faceColorList.Add(heatmapRGBVal);
                            faceList.Add((ulong)prevFaceNo);
                        }

                        // Copies the list into the array form that the HPS call takes. faceList[k]
                        // and hpsRGBColors[k] describe the same face.
                        HPS.RGBColor[] hpsRGBColors = new HPS.RGBColor[faceColorList.Count];
                        int i = 0;
                        foreach (var rGBVal in faceColorList)
                        {
                            hpsRGBColors[i] = rGBVal;
                            i++;
                        }

                        shellKey.SetFaceRGBColorsByList(faceList.ToArray(), hpsRGBColors);

                        break;
                    }

                    iterat.Next();
                }


                // Runs even when no shell was found, so a missing segment only shows up as no
                // visible change.
                RefreshHoopsView();
            }
            catch (Exception ex)
            {
                // The exception is logged, not rethrown, so callers can't tell that the coloring
                // failed.
                LogError.logger.Error("Exception Input Details: Name: " + segment_name);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Writes one heat-map color per point onto the vertices of the first shell in
        /// POINT_CLOUD/segment_name. pPoints[k] colors vertex k, so the points must be in the
        /// shell's vertex order; FaceInd is ignored here.
        /// </summary>
        public static void CreateHeatMapPointCloud(string segment_name, Wrappers.ProjectedPoint[] pPoints, double max, double min)
        {
            try
            {
                SegmentKey pointCloudSK;
                pointCloudSK = Views.ToolGrid.RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.POINT_CLOUD.ToString()).Subsegment(segment_name);
                HPS.SearchResults segmentKeyList = null;
                // SubSegment limits the search to the point-cloud segment itself, without its
                // children.
                pointCloudSK.Find(HPS.Search.Type.Shell | HPS.Search.Type.CircularArc | HPS.Search.Type.BlendArc | HPS.Search.Type.NurbsCurve, HPS.Search.Space.SubSegment, out segmentKeyList);
                SearchResultsIterator iterat = segmentKeyList.GetIterator();
                while (iterat.IsValid())
                {
                    Key key = iterat.GetItem();
                    if (key.Type() == HPS.Type.ShellKey)
                    {
                        ShellKey shellKey = new ShellKey(key);

                        List<RGBColor> vertexColorList = new List<RGBColor>();

                        foreach (var point in pPoints)
                        {
                            // Note the argument order: the method takes max, min but passes min,
                            // max to the color map.
                            HPS.RGBColor hpsRGBColor = GetHeatMapColorMap(point.Distance, min, max);
                            vertexColorList.Add(hpsRGBColor);
                        }

                        HPS.RGBColor[] hpsRGBColors = new HPS.RGBColor[vertexColorList.Count];
                        int i = 0;
                        foreach (var rGBVal in vertexColorList)
                        {
                            hpsRGBColors[i] = rGBVal;
                            i++;
                        }

                        // The range starts at vertex 0, so only the first pPoints.Length vertices
                        // are addressed.
                        shellKey.SetVertexRGBColorsByRange(0, hpsRGBColors, HPS.Shell.Component.Vertices);
                        break;
                    }

                    iterat.Next();
                }

                RefreshHoopsView();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Name: " + segment_name);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Maps a value to a color between min_value and max_value, with the scheme picked by the
        /// global PointCloudColorMapOptions setting. Values are checked against the range first,
        /// then exact zero, then scaled to t = (v - min) / (max - min) in [0, 1] and blended per
        /// mode.
        /// </summary>
        public static HPS.RGBColor GetHeatMapColorMap(double current_value, double min_value, double max_value)
        {
            try
            {
                HPS.RGBColor hpColor = new HPS.RGBColor();
                // Out-of-range values get fixed clamp colors before any scaling. In grayscale
                // these match the gradient's ends: black above max and white below min.
                if (current_value > max_value)
                {
                    hpColor = new HPS.RGBColor(1.0f, 0f, 0f);

                    if (DialoguesModels.MeasureProSetting.MPSettings.VisualizeSettings.PointCloudColorMapOptions == PCColorMapTypes.PCColorMapTypes_GrayScale)
                    {
                        //COLOR_MAP_GRAYSCALE
                        hpColor = new HPS.RGBColor(0, 0, 0);
                    }
                    return hpColor;
                }
                else if (current_value < min_value)
                {
                    // Below min: blue by default, white in grayscale, and green in bidirectional,
                    // which matches the low end of the bidirectional scale.
                    hpColor = new HPS.RGBColor(0f, 0f, 1.0f);

                    if (DialoguesModels.MeasureProSetting.MPSettings.VisualizeSettings.PointCloudColorMapOptions == PCColorMapTypes.PCColorMapTypes_GrayScale)
                    {
                        //COLOR_MAP_GRAYSCALE
                        hpColor = new HPS.RGBColor(1, 1, 1);
                    }

                    if ((DialoguesModels.MeasureProSetting.MPSettings.VisualizeSettings.PointCloudColorMapOptions == PCColorMapTypes.PCColorMapTypes_BiDirectional))
                    {
                        //COLOR_MAP_BIDIRECTIONAL
                        hpColor = new HPS.RGBColor(0, 1, 0);
                    }

                    return hpColor;
                }
                else if (current_value == 0)
                {
                    hpColor = new HPS.RGBColor(.5f, .5f, .5f);
                    return hpColor;
                }

                float scaledResult;
                // When the bounds are equal, the value must equal both, so t is set to 0 rather
                // than dividing by zero.
                if (max_value != min_value)
                {
                    scaledResult = scaledResult = (float)((current_value - min_value) / (max_value - min_value));
                }
                else
                {
                    scaledResult = 0;
                }


                // A NaN input passes the range checks, because every comparison with NaN is false.
                // It ends up here and is returned as black with a warning.
                if (float.IsNaN(scaledResult))
                {
                    LogError.logger.Warn("ScaleResult is NAN. Current Value: " + current_value + ", Min Value: " + min_value + ", Max Value: " + max_value);
                    return new HPS.RGBColor(0f, 0f, 0f);
                }

                // The default scale runs from white at min to black at max. It is used by
                // grayscale and by any mode not handled below. With min 0 and max 10, a value of
                // 2.5 gives t 0.25 and gray (0.75, 0.75, 0.75).
                HPS.RGBColor startColor = new HPS.RGBColor(1.0f, 1.0f, 1.0f);
                HPS.RGBColor endColor = new HPS.RGBColor(0f, 0f, 0f);

                // Bidirectional stretches t to s = 2t - 1 in [-1, 1]. The upper half blends yellow
                // to red and the lower half blends yellow to green, using |s| as the blend factor.
                // With min 0 and max 10, 7.5 gives s 0.5 and (1, 0.5, 0), and 2.5 gives s -0.5 and
                // (0.5, 1, 0).
                if ((DialoguesModels.MeasureProSetting.MPSettings.VisualizeSettings.PointCloudColorMapOptions == PCColorMapTypes.PCColorMapTypes_BiDirectional))
                {
                    //COLOR_MAP_BIDIRECTIONAL
                    scaledResult = (float)((current_value - min_value) / (max_value - min_value) * 2 - 1);

                    if (scaledResult >= 0)
                    {
                        startColor = new HPS.RGBColor(1.0f, 1.0f, 0f);
                        endColor = new HPS.RGBColor(1f, 0f, 0f);
                    }
                    else
                    {
                        startColor = new HPS.RGBColor(1.0f, 1.0f, 0f);
                        endColor = new HPS.RGBColor(0f, 1f, 0f);
                    }

                    scaledResult = (float)Math.Abs(scaledResult);
                }
                else if (DialoguesModels.MeasureProSetting.MPSettings.VisualizeSettings.PointCloudColorMapOptions == PCColorMapTypes.PCColorMapTypes_RGB)
                {
                    // RGB mode is a five-stop rainbow over s = 2t - 1: blue at min, cyan at a
                    // quarter, green at the middle, yellow at three quarters and red at max. Each
                    // band returns its color directly.
                    scaledResult = (float)((current_value - min_value) / (max_value - min_value) * 2 - 1);
                    // For s in [0.5, 1], x = 2s - 1 runs from 0 to 1 and green falls from yellow
                    // to red. With min 0 and max 10, 9 gives s 0.8, x 0.6 and (1, 0.4, 0).
                    if (scaledResult >= .5)
                    {
                        double x = Math.Abs(scaledResult) / .5f - 1;
                        hpColor.red = 1;
                        hpColor.green = 1 - (float)x;
                        hpColor.blue = 0;
                        return hpColor;
                    }
                    else if (scaledResult < .5 && scaledResult >= 0)
                    {
                        // For s in [0, 0.5), x = 2s and red rises, going from green to yellow.
                        double x = Math.Abs(scaledResult) / .5f;
                        hpColor.red = (float)x;
                        hpColor.green = 1;
                        hpColor.blue = 0;
                        return hpColor;
                    }
                    else if (scaledResult < 0 && scaledResult >= -.5)
                    {
                        // For s in [-0.5, 0), x = 2|s| and blue rises, going from green to cyan.
                        double x = Math.Abs(scaledResult) / .5f;
                        hpColor.red = 0;
                        hpColor.green = 1;
                        hpColor.blue = (float)x;
                        return hpColor;
                    }
                    else if (scaledResult < -.5 && scaledResult >= -1)
                    {
                        // For s in [-1, -0.5), x = 2|s| - 1 and green falls, going from cyan to
                        // blue. With min 0 and max 10, 2 gives s -0.6, x 0.2 and (0, 0.8, 1).
                        double x = Math.Abs(scaledResult) / .5f - 1;
                        hpColor.red = 0;
                        hpColor.green = 1 - (float)x;
                        hpColor.blue = 1;
                        return hpColor;
                    }

                    // Reached only when s falls in none of the bands; the color then comes from
                    // the white-to-black blend below.
                    scaledResult = (float)Math.Abs(scaledResult);
                }

                // Linear blend per channel: start + (end - start) * scaledResult. For example, at
                // 0.25 between white and black each channel is 0.75.
                hpColor.red = startColor.red + ((endColor.red - startColor.red) * scaledResult);
                hpColor.green = startColor.green + ((endColor.green - startColor.green) * scaledResult);
                hpColor.blue = startColor.blue + ((endColor.blue - startColor.blue) * scaledResult);
                return hpColor;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

            }
            // Black is returned after a caught exception.
            return new HPS.RGBColor(0f, 0f, 0f);
        }

        /// <summary>
        /// Colors the first shell in POINT_CLOUD/segment_name either with heat-map colors
        /// (ShoworHide true) or with one uniform color. Exactly one color is produced per entry in
        /// distances. The method returns false on every path, so the result carries no success
        /// information.
        /// </summary>
        public static  bool ShowOrHideColormap(string segment_name, List<double> distances, bool ShoworHide, double min, double max, List<ulong> indices = null, PointColor pcColor = null)
        {
            try
            {
                SegmentKey pointCloudSK = Views.ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.POINT_CLOUD.ToString()).Subsegment(segment_name);
                HPS.SearchResults segmentKeyList = null;
                pointCloudSK.Find(HPS.Search.Type.Shell | HPS.Search.Type.CircularArc | HPS.Search.Type.BlendArc | HPS.Search.Type.NurbsCurve, HPS.Search.Space.SubSegment, out segmentKeyList);
                SearchResultsIterator iterat = segmentKeyList.GetIterator();
                while (iterat.IsValid())
                {
                    Key key = iterat.GetItem();
                    if (key.Type() == HPS.Type.ShellKey)
                    {
                        ShellKey shellKey = new ShellKey(key);

                        List<RGBColor> vertexColorList = new List<RGBColor>();
                        // One heat color per distance, in list order.
                        if (ShoworHide)
                        {
                            foreach (var dis in distances)
                            {
                                RGBColor hpsRGBColor = GetHeatMapColorMap(dis, min, max);
                                vertexColorList.Add(hpsRGBColor);
                            }
                        }
                        else
                        {
                            // The uniform color is repeated once per distance, so the color count
                            // still matches the vertex count the caller supplies.
                            if (pcColor != null)
                            {
                                foreach (var dis in distances)
                                {
                                    vertexColorList.Add(pcColor.GetColorAsHoopsColorRGBStruct());
                                }
                            }
                            else
                            {
                                // One random color is drawn and shared by every vertex, so the
                                // cloud gets a single color that differs from call to call.
                                var rnd = new Random();
                                double r = rnd.NextDouble();
                                double g = rnd.NextDouble();
                                double b = rnd.NextDouble();
                                foreach (var dis in distances)
                                {
                                    RGBColor hpsRGBColor = new RGBColor((float)r, (float)g, (float)b);
                                    vertexColorList.Add(hpsRGBColor);
                                }
                            }
                        }

                        HPS.RGBColor[] hpsRGBColors = new HPS.RGBColor[vertexColorList.Count];
                        int i = 0;
                        foreach (var rGBVal in vertexColorList)
                        {
                            hpsRGBColors[i] = rGBVal;
                            i++;
                        }

                        // With no indices, color k goes to vertex k starting from vertex 0.
                        // Otherwise indices[k] receives color k, so indices and distances must
                        // have the same length and the same order.
                        if (indices == null)
                        {
                            shellKey.SetVertexRGBColorsByRange(0, hpsRGBColors, HPS.Shell.Component.Vertices);
                        }
                        else
                        {
                            ulong[] Indices = new ulong[indices.Count];
                            i = 0;
                            foreach (var index in indices)
                            {
                                Indices[i] = index;
                                i++;
                            }
                            shellKey.SetVertexRGBColorsByList(Indices, hpsRGBColors, HPS.Shell.Component.Vertices);
                        }
                        break;
                    }

                    iterat.Next();
                }
                RefreshHoopsView();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return false;
        }


        /// <summary>
        /// Sets one color on the FEATURE_POINT/segment_name segment: the heat color of distance
        /// when showing, otherwise pcColor or a random color. The method returns false on every
        /// path.
        /// </summary>
        public static bool ShowOrHideColormapPointFeature(string segment_name, double distance, bool showorHide, double min, double max, PointColor pcColor = null)
        {
            try
            {
                SegmentKey featurePointSK = Views.ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.FEATURE_POINT.ToString()).Subsegment(segment_name);

                HPS.RGBColor hpsRGBColor = new RGBColor();

                if (showorHide)
                {
                    hpsRGBColor = GetHeatMapColorMap(distance, min, max);
                }
                else
                {
                    if (pcColor != null)
                    {
                        hpsRGBColor = pcColor.GetColorAsHoopsColorRGBStruct();
                    }
                    else
                    {
                        var rnd = new Random();
                        double r = rnd.NextDouble();
                        double g = rnd.NextDouble();
                        double b = rnd.NextDouble();
                        hpsRGBColor = new RGBColor((float)r, (float)g, (float)b);
                    }
                }


                // Widens the RGB color to RGBA because the material control's marker and edge
                // setters take an RGBAColor.
                HPS.RGBAColor hpsRGBAColor = new HPS.RGBAColor(hpsRGBColor.red, hpsRGBColor.green, hpsRGBColor.blue);

                // The color is set on the segment's material mapping, so it applies to the
                // segment's markers and edges as a whole rather than to a single geometry item.
                featurePointSK.GetMaterialMappingControl().SetMarkerColor(hpsRGBAColor).SetEdgeColor(hpsRGBAColor);


                RefreshHoopsView();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return false;
        }

        /// <summary>
        /// Copies the given shell's points, face list and vertex normals into a root subsegment
        /// named segmentkeyName, exports that segment to strFileName, then empties it. Nothing
        /// happens when the Hoops control does not exist.
        /// </summary>
        public static void SaveCADContourPathShell(string strFileName, string segmentkeyName, ShellKey shellKey)
        {
            try
            {
                if ((Views.ToolGrid.HoopsSprocketControl == null))
                {
                    return;
                }

                try
                {

                    // The true argument creates the subsegment if it does not exist yet.
                    SegmentKey contourPathSK = Views.ToolGrid.RootSegmentKey.Subsegment(segmentkeyName, true);
                    ShellKit meshShellKit = new ShellKit();

                    // Only points, the face list and vertex normals are copied; other attributes
                    // of the source shell, such as colors, are not carried into the file.
                    shellKey.ShowPoints(out HPS.Point[] tempPnts);
                    shellKey.ShowFacelist(out int[] idxFacelist);
                    shellKey.ShowVertexNormals(out bool[] ind, out HPS.Vector[] vertexNormals);

                    meshShellKit.SetFacelist(idxFacelist);
                    meshShellKit.SetPoints(tempPnts);
                    // The normals are applied from vertex 0, so they must line up one to one with
                    // tempPnts.
                    meshShellKit.SetVertexNormalsByRange(0, vertexNormals);
                    contourPathSK.InsertShell(meshShellKit);

                    Stream.ExportOptionsKit op = new Stream.ExportOptionsKit();
                    // Wait makes the export synchronous, so the segment is flushed only after the
                    // file has been written.
                    Stream.File.Export(strFileName, contourPathSK, op).Wait();
                    // Flush clears the segment's contents, so repeated saves to the same segment
                    // name don't accumulate shells.
                    contourPathSK.Flush();
                }
                catch (HPS.IOException ex)
                {
                    LogError.logger.Error("IOException Message: " + ex.Message);
                    LogError.logger.Error("IOException Stack Trace: " + ex.StackTrace);

                    // The rethrow lands in the outer catch, which logs the exception again and
                    // swallows it, so callers never see it.
                    throw;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Imports strFileName into a segment under CAD_MODEL/cadName, hides that segment and
        /// returns the first shell found directly in it. Returns null when there is no Hoops
        /// control, no shell, or an error.
        /// </summary>
        public static ShellKey LoadCADContourPathShell(string strFileName, string cadName)
        {
            try
            {
                if ((Views.ToolGrid.HoopsSprocketControl == null))
                {
                    return null;
                }

                // The file path string itself is used as the segment name. The true argument
                // creates that last segment, so loading the same path again imports into the same
                // segment.
                SegmentKey strFilePathSK = Views.ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.CAD_MODEL.ToString()).Subsegment(cadName).Subsegment(strFileName, true);

                Stream.ImportNotifier importNotifier = new Stream.ImportNotifier();

                try
                {
                    Stream.ImportOptionsKit options = new Stream.ImportOptionsKit();

                    options.SetSegment(strFilePathSK);

                    // Wait blocks until the import finishes, so the search below sees the imported
                    // geometry.
                    Stream.File.Import(strFileName, options).Wait();
                }
                catch (HPS.IOException ex)
                {
                    // A message box is shown before the rethrow; the outer catch then logs the
                    // exception and the method returns null.
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, "un-handled Visualizer exception: ",
                        "Measure Pro Visualize Handle", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);

                    LogError.logger.Error("IOException Message: " + ex.Message);
                    LogError.logger.Error("IOException Stack Trace: " + ex.StackTrace);

                    throw;
                }

                // Turns off visibility of everything in the import segment; the returned shell key
                // remains usable while the geometry is not displayed.
                strFilePathSK.GetVisibilityControl().SetEverything(false);

                HPS.SearchResults _strFilePathSearchresults = null;
                // Only shells placed directly in this segment are found; deeper subsegments are
                // not searched.
                strFilePathSK.Find(HPS.Search.Type.Shell | HPS.Search.Type.CircularArc | HPS.Search.Type.BlendArc | HPS.Search.Type.NurbsCurve, HPS.Search.Space.SubSegment, out _strFilePathSearchresults);

                HPS.SearchResultsIterator strFilePathIterator = _strFilePathSearchresults.GetIterator();

                while (strFilePathIterator.IsValid())
                {
                    Key key = strFilePathIterator.GetItem();
                    if (key.Type() == HPS.Type.ShellKey)
                    {
                        return new ShellKey(key);
                    }

                    strFilePathIterator.Next();
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Rebuilds a circle feature by deleting the MODEL child of FEATURES/iType/sName and
        /// calling AddCircle with the new circle. Returns true once AddCircle returns, and false
        /// when there is no control or on an error.
        /// </summary>
        public static bool ChangeCircleOffset(API.Globals.HoopsSegmentKeyIdentifier iType, string sName, API.Globals.Circle3d circle)
        {
            try
            {
                if ((Views.ToolGrid.HoopsSprocketControl == null))
                {
                    return false;
                }

                LogError.logger.Info("sName  " + sName);
                HPSCamera frontCam = Views.ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();

                // The false arguments ask HPS not to create missing segments along the
                // FEATURES/type/name/MODEL path.
                SegmentKey featureSK = Views.ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.FEATURES.ToString(), false).Subsegment(iType.ToString(), false).Down(sName, false).Subsegment(API.Globals.HoopsSegmentKeyIdentifier.MODEL.ToString(), false);

                SearchResults segmentKeyList = null;

                featureSK.Find(Search.Type.CircularArc | Search.Type.BlendArc | Search.Type.NurbsCurve, Search.Space.SubSegment, out segmentKeyList);


                // A key whose Type() is None refers to no live segment, so nothing is deleted in
                // that case.
                if ((featureSK != null) && (featureSK.Type() != HPS.Type.None))
                {
                    featureSK.Delete();
                }

                // AddCircle receives the circle's own FeatureName, not sName. If the two differ,
                // the rebuilt circle lands under a different name from the one just deleted.
                AddCircle(circle, circle.FeatureDetails.FeatureName, false, true);

                return true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return false;
            }
        }


        /// <summary>
        /// Resizes every cylinder directly in the feature's MODEL segment in place instead of
        /// rebuilding it. Returns true even when no cylinder is found; false means no control or an
        /// error.
        /// </summary>
        public static bool ChangeCylinderRadius(API.Globals.HoopsSegmentKeyIdentifier iType, string sName, double radius)
        {
            try
            {
                if ((Views.ToolGrid.HoopsSprocketControl == null))
                {
                    return false;
                }

                LogError.logger.Info("sName  " + sName);
                HPSCamera frontCam = Views.ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();

                SegmentKey featureSK = Views.ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.FEATURES.ToString(), false).Subsegment(iType.ToString(), false).Down(sName, false).Subsegment(API.Globals.HoopsSegmentKeyIdentifier.MODEL.ToString(), false);

                SearchResults segmentKeyList = null;


                // Find returns the number of matches, and the edits and refresh run only when it
                // is positive.
                var findResult = featureSK.Find(Search.Type.Cylinder, Search.Space.SubSegment, out segmentKeyList);

                SearchResultsIterator iterat = segmentKeyList.GetIterator();

                if (findResult > 0)
                {
                    while (iterat.IsValid())
                    {
                        Key cylinderKey = iterat.GetItem();

                        var type = cylinderKey.Type();

                        if (cylinderKey.Type() == HPS.Type.CylinderKey)
                        {
                            CylinderKey c = new CylinderKey(cylinderKey);
                            // Both end radii get the same value, written from index 0. For
                            // example, radius 2.5 gives {2.5, 2.5}. The cast to float drops
                            // precision beyond single precision.
                            float[] rad = { (float)radius, (float)radius };
                            c.EditRadiiByReplacement(0, rad);
                        }

                        iterat.Next();
                    }


                    RefreshHoopsView();
                }

                return true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Cones are looked up as cylinder geometry, with radius1 as the first end radius and
        /// radius2 as the second. For example, 3 and 1 give {3, 1}. Returns true even when nothing
        /// matches.
        /// </summary>
        public static bool ChangeConeRadius(API.Globals.HoopsSegmentKeyIdentifier iType, string sName, double radius1, double radius2)
        {
            try
            {
                if ((Views.ToolGrid.HoopsSprocketControl == null))
                {
                    return false;
                }

                LogError.logger.Info("sName  " + sName);
                HPSCamera frontCam = Views.ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();

                SegmentKey featureSK = Views.ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.FEATURES.ToString(), false).Subsegment(iType.ToString(), false).Down(sName, false).Subsegment(API.Globals.HoopsSegmentKeyIdentifier.MODEL.ToString(), false);

                SearchResults segmentKeyList = null;


                var findResult = featureSK.Find(Search.Type.Cylinder, Search.Space.SubSegment, out segmentKeyList);

                SearchResultsIterator iterat = segmentKeyList.GetIterator();

                if (findResult > 0)
                {
                    while (iterat.IsValid())
                    {
                        Key cylinderKey = iterat.GetItem();

                        var type = cylinderKey.Type();

                        if (cylinderKey.Type() == HPS.Type.CylinderKey)
                        {
                            CylinderKey c = new CylinderKey(cylinderKey);
                            float[] rad = { (float)radius1, (float)radius2 };
                            c.EditRadiiByReplacement(0, rad);
                        }

                        iterat.Next();
                    }


                    RefreshHoopsView();
                }

                return true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return false;
            }
        }


        /// <summary>
        /// Sets the radius of every sphere directly in the feature's MODEL segment. Returns true
        /// even when no sphere is found.
        /// </summary>
        public static bool ChangeSphereRadius(API.Globals.HoopsSegmentKeyIdentifier iType, string sName, double radius)
        {
            try
            {
                if ((Views.ToolGrid.HoopsSprocketControl == null))
                {
                    return false;
                }
                LogError.logger.Info("sName  " + sName);
                HPSCamera frontCam = Views.ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();

                SegmentKey featureSK = Views.ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.FEATURES.ToString(), false).Subsegment(iType.ToString(), false).Down(sName, false).Subsegment(API.Globals.HoopsSegmentKeyIdentifier.MODEL.ToString(), false);

                SearchResults segmentKeyList = null;

                var findRes = featureSK.Find(Search.Type.Sphere, Search.Space.SubSegment, out segmentKeyList);

                SearchResultsIterator iterat = segmentKeyList.GetIterator();

                if (findRes > 0)
                {
                    while (iterat.IsValid())
                    {
                        Key sphereKey = iterat.GetItem();

                        var type = sphereKey.Type();

                        if (sphereKey.Type() == HPS.Type.SphereKey)
                        {
                            SphereKey c = new SphereKey(sphereKey);
                            c.SetRadius((float)radius);
                        }

                        iterat.Next();
                    }

                    RefreshHoopsView();
                }

                return true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return false;
            }
        }


        /// <summary>
        /// Moves a plane by deleting the whole FEATURES/iType/sName segment, not just its MODEL
        /// child, and rebuilding it with AddPlane from the plane's own FeatureName.
        /// </summary>
        public static bool ChangePlanePosition(API.Globals.HoopsSegmentKeyIdentifier iType, string sName, API.Globals.Plane3d plane)
        {
            try
            {
                if ((Views.ToolGrid.HoopsSprocketControl == null))
                {
                    return false;
                }

                LogError.logger.Info("sName  " + sName);
                HPSCamera frontCam = Views.ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();

                SegmentKey featureSK = Views.ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.FEATURES.ToString(), false).Subsegment(iType.ToString(), false).Down(sName, false);


                if ((featureSK != null) && (featureSK.Type() != HPS.Type.None))
                {
                    featureSK.Delete();
                }

                AddPlane(plane, plane.FeatureDetails.FeatureName, "", false, true);

                return true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return false;
            }
        }


        /// <summary>
        /// Changes a slot the same way a plane is changed: the whole feature segment is deleted,
        /// then AddSlot rebuilds it from the slot's own FeatureName.
        /// </summary>
        public static bool ChangeSlotDimensions(API.Globals.HoopsSegmentKeyIdentifier iType, string sName, API.Globals.SlotFeature slot)
        {
            try
            {
                if ((Views.ToolGrid.HoopsSprocketControl == null))
                {
                    return false;
                }

                LogError.logger.Info("sName  " + sName);
                HPSCamera frontCam = Views.ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();

                SegmentKey featureSK = Views.ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.FEATURES.ToString(), false).Subsegment(iType.ToString(), false).Down(sName, false);


                if ((featureSK != null) && (featureSK.Type() != HPS.Type.None))
                {
                    featureSK.Delete();
                }

                AddSlot(slot, slot.FeatureDetails.FeatureName, false, true);

                return true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return false;
            }
        }


        /// <summary>
        /// Maps a tree node type to a segment and fits the view to it. A parent node maps to its
        /// category segment under the root, and a leaf node maps to category/segmen_name.
        /// </summary>
        public static void FitViewSegments(string segmen_name, API.Globals.NodeType nodeType, HoopsSegmentKeyIdentifier HoopsSegmentKeyIdentifier = HoopsSegmentKeyIdentifier.NONE)
        {
            try
            {
                SegmentKey segmentKey = null;
                switch (nodeType)
                {
                    case API.Globals.NodeType.PointCloudsParentNode:
                        segmentKey = Views.ToolGrid.RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.POINT_CLOUD.ToString(), false);
                        break;
                    case API.Globals.NodeType.PointCloudsLeafNode:
                        segmentKey = Views.ToolGrid.RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.POINT_CLOUD.ToString(), false).Subsegment(segmen_name, false);
                        break;
                    case API.Globals.NodeType.CADParentNode:
                        segmentKey = Views.ToolGrid.RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.CAD_MODEL.ToString(), false);
                        break;
                    case API.Globals.NodeType.CADLeafNode:
                        segmentKey = Views.ToolGrid.RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.CAD_MODEL.ToString(), false).Subsegment(segmen_name, false);
                        break;
                    case API.Globals.NodeType.PointsParentNode:
                        segmentKey = Views.ToolGrid.RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.FEATURE_POINT.ToString(), false);
                        break;
                    case API.Globals.NodeType.PointsLeafNode:
                        segmentKey = Views.ToolGrid.RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.FEATURE_POINT.ToString(), false).Subsegment(segmen_name, false);
                        break;
                    case API.Globals.NodeType.FeaturesParentNode:
                        segmentKey = Views.ToolGrid.RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.FEATURES.ToString(), false);
                        break;
                    case API.Globals.NodeType.FeaturesLeafNode:
                        // HoopsSegmentKeyIdentifier here is the parameter, not the enum type, so
                        // feature leaves resolve to FEATURES/<type>/name. With the default NONE,
                        // the type level is named "NONE".
                        segmentKey = Views.ToolGrid.RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.FEATURES.ToString(), false).Subsegment(HoopsSegmentKeyIdentifier.ToString(), false).Subsegment(segmen_name, false);
                        break;
                    case API.Globals.NodeType.GeneratedPathsParentNode:
                        segmentKey = Views.ToolGrid.RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.GENERATED_PATH.ToString(), false);
                        break;
                    case API.Globals.NodeType.GeneratedPathsLeafNode:
                        segmentKey = Views.ToolGrid.RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.GENERATED_PATH.ToString(), false).Subsegment(segmen_name, false);
                        break;
                    case API.Globals.NodeType.MeshParentNode:
                        segmentKey = Views.ToolGrid.RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.MESH.ToString(), false);
                        break;
                    case API.Globals.NodeType.MeshLeafNode:
                        segmentKey = Views.ToolGrid.RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.MESH.ToString(), false).Subsegment(segmen_name, false);
                        break;
                }

                // segmentKey stays null for any node type not listed, and the view is then left
                // unchanged.
                if (segmentKey != null)
                {
                    FitView(segmentKey);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Reads the translation of a 4x4 HPS matrix from elements 12 to 14 of its flattened
        /// element array. For example, a pure move by (5, 0, 2) yields point (5, 0, 2). On failure
        /// it returns false with point left at the origin.
        /// </summary>
        public static bool GetTranslationFromHoopsMatrix(MatrixKit matrixKit, out Point point)
        {
            bool ret = false;
            point = new Point(0, 0, 0);

            try
            {
                matrixKit.ShowElements(out float[] element);

                point = new Point(element[12], element[13], element[14]);

                ret = true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("IOException Message: " + ex.Message);
                LogError.logger.Error("IOException Stack Trace: " + ex.StackTrace);
            }

            return ret;
        }
    }
}
