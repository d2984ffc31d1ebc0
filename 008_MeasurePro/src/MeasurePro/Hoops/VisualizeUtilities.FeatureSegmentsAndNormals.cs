/*
 * Edits the HOOPS Visualize scene graph for measured features and point clouds: it deletes,
 * renames and recolors feature segments, and switches how point clouds and their normals are
 * shown. Every method starts from ToolGrid.RootSegmentKey and walks named subsegments built from
 * HoopsSegmentKeyIdentifier names. Features live under FEATURES/<type>/<name>, with highlighted
 * lines one level deeper under FEATURE_LINE, and point clouds live under POINT_CLOUD/<name> with
 * their normals in a NORMAL_LINES child. A looked-up key whose Type() is 0 is treated as absent
 * and skipped. Normal display is a three-way choice between drawn lines, eye-dome shading in the
 * configured normals color, or neither, and UpdateNormalsValues rebuilds the lines and shell
 * normals that these switches act on. Each method catches and logs exceptions instead of throwing,
 * and most finish by refreshing the view.
 */
using HPS;
using log4net;
using MeasurePro.DialoguesModels;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;
using System;
using System.Collections.Generic;
using System.Diagnostics;

using API.Globals;

using Search = HPS.Search;

namespace MeasurePro.Hoops
{
    public partial class VisualizeUtilities
    {

        #region Delete Segments

        /// <summary>
        /// Removes feature geometry from the FEATURES branch and returns true after the view
        /// refresh, or false when an exception reaches the outer handler. With deleteAll the whole
        /// branch is flushed and both lists are ignored. Otherwise sName and iTypes are read as
        /// parallel lists, where item i names a child of the segment for type i. For example, sName
        /// ["A","B"] with iTypes [FEATURE_LINE, HIGH_LIGHTED] flushes FEATURES/FEATURE_LINE/A and
        /// FEATURES/FEATURE_LINE/HIGH_LIGHTED/B.
        /// </summary>
        public static bool DeleteFeatureSegments(List<HoopsSegmentKeyIdentifier> iTypes, List<string> sName, bool deleteAll)
        {
            try
            {
                ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();

                // The false flag asks for a lookup without creating the segment, and every branch
                // below is reached from this key.
                SegmentKey modelKey = ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.FEATURES.ToString(), false);
                LogError.logger.Debug("Got modelKey");

                if (deleteAll)
                {
                    // Flush clears the contents of FEATURES, which removes every feature of every
                    // type in one call; the FEATURES segment itself stays in place.
                    modelKey.Flush();
                }
                else
                {
                    // The stopwatch only feeds the timing line that is logged after the loop.
                    Stopwatch watch_timer = System.Diagnostics.Stopwatch.StartNew();
                    int counter = 0;
                    LogError.logger.Debug("watch_timer started");

                    foreach (var s in sName)
                    {
                        try
                        {
                            // counter advances once per name, which pairs sName[i] with iTypes[i];
                            // the two lists are expected to have the same length and order.
                            var iType = iTypes[counter++];
                            SegmentKey segmentKey = null;
                            // Highlighted features sit one level deeper, under the FEATURE_LINE
                            // branch, so their path is FEATURES/FEATURE_LINE/HIGH_LIGHTED/<name>
                            // rather than FEATURES/<type>/<name>.
                            if (iType == HoopsSegmentKeyIdentifier.HIGH_LIGHTED)
                            {
                                segmentKey = modelKey
                                            .Subsegment(HoopsSegmentKeyIdentifier.FEATURE_LINE.ToString(), false)
                                            .Subsegment(iType.ToString(), false)
                                            .Down(s);
                            }
                            else
                            {
                                segmentKey = modelKey.Subsegment(iType.ToString(), false).Down(s);

                                LogError.logger.Debug("got SegmentKey");
                            }

                            // A name that matches no segment gives a key whose Type() is 0, and
                            // such entries are skipped silently rather than treated as errors.
                            if (segmentKey != null && segmentKey.Type() != 0)
                            {
                                segmentKey.Flush();
                                LogError.logger.Debug("Flushed SegmentKey");
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure on one entry is logged at Debug level and the loop moves
                            // on, so the remaining names are still deleted and the method can
                            // still return true.
                            LogError.logger.Debug($"Exception Message: {ex.Message}");
                            LogError.logger.Debug($"Exception Stack Trace: {ex.StackTrace}");
                        }
                    }

                    LogError.logger.Debug("for loop exited SegmentKey");

                    watch_timer.Stop();
                    // The log records the requested names and types, including any that were not
                    // found and were skipped.
                    LogError.logger.Info("Time for deleting " + watch_timer.ElapsedMilliseconds.ToString() + "ms. Deleted Features Name: " + sName.ToString2(",") + ", API.Globals.HoopsSegmentKeyIdentifier: " + iTypes.ToString2(",") + ", deleteAll: " + deleteAll.ToString());
                }

                // One refresh runs after all deletions, on both the deleteAll path and the
                // per-name path.
                RefreshHoopsView(Window.UpdateType.Default);
                return true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                // On failure the inputs are logged next to the error, so the failing request can
                // be reconstructed from the log.
                LogError.logger.Info("Exception Input Details: Deleted Features Name: " + sName.ToString2(",") + ", API.Globals.HoopsSegmentKeyIdentifier: " + iTypes.ToString2(",") + ", deleteAll: " + deleteAll.ToString());
            }

            return false;
        }

        #endregion Delete Segments

        #region Rename Segments

        /// <summary>
        /// Renames one feature segment from old_name to new_name using the same path rules as
        /// DeleteFeatureSegments: HIGH_LIGHTED sits under FEATURE_LINE, and every other type sits
        /// directly under FEATURES/&lt;type&gt;. It returns true only when the segment exists and
        /// SetName completes. A missing segment or any exception gives false. No view refresh is
        /// issued here.
        /// </summary>
        public static bool RenameFeatureSegments(HoopsSegmentKeyIdentifier iType, string old_name, string new_name)
        {
            try
            {
                SegmentKey modelKey = ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.FEATURES.ToString(), false);

                SegmentKey segmentKey = null;
                // A highlighted name is searched under FEATURES/FEATURE_LINE/HIGH_LIGHTED, so it
                // is not found if it is passed with its plain line type.
                if (iType == HoopsSegmentKeyIdentifier.HIGH_LIGHTED)
                {
                    segmentKey = modelKey
                                .Subsegment(HoopsSegmentKeyIdentifier.FEATURE_LINE.ToString(), false)
                                .Subsegment(iType.ToString(), false)
                                .Down(old_name);
                }
                else
                {
                    segmentKey = modelKey.Subsegment(iType.ToString(), false).Down(old_name);
                }

                // After SetName, later Down lookups by the other methods in this class have to use
                // new_name to reach this segment.
                if (segmentKey != null && segmentKey.Type() != 0)
                {
                    segmentKey.SetName(new_name);
                    return true;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

            return false;
        }

        #endregion Rename Segments

        #region Change Color

        /// <summary>
        /// Recolors one feature to a Constants color: Measured picks ColorMeasured, and any other
        /// FeatureNominalType picks ColorNominal. Which material channels change depends on iType.
        /// The view is refreshed only when the segment was found. A null HoopsSprocketControl or
        /// any exception ends the call after a log entry, and nothing is returned.
        /// </summary>
        public static void UpdateFeatureSegmentsFeatureNominalType(HoopsSegmentKeyIdentifier iType, string display_name, FeatureNominalType featureNominalType)
        {
            try
            {
                // This guard returns before any scene access, so nothing is recolored while the
                // control is missing.
                if (ToolGrid.HoopsSprocketControl == null)
                {
                    LogError.logger.Warn("HoopsSprocketControl is null.");
                    return;
                }

                ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();
                SegmentKey segmentKey = null;
                // Feature points are kept directly under the root in a FEATURE_POINT segment
                // rather than under FEATURES. Each point is found as a named subsegment instead of
                // through Down.
                if (iType == HoopsSegmentKeyIdentifier.FEATURE_POINT)
                {
                    // The FEATURE_POINT lookup passes no creation flag, unlike the named lookup
                    // after it, so it follows the library default for Subsegment.
                    segmentKey = ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.FEATURE_POINT.ToString())
                        .Subsegment(display_name, false);

                    if (segmentKey != null && segmentKey.Type() != 0)
                    {
                        // Points get the chosen color on both markers and edges through one
                        // chained material call.
                        if (featureNominalType == FeatureNominalType.Measured)
                        {
                            segmentKey.GetMaterialMappingControl()
                                .SetMarkerColor(Constants.ColorMeasured.GetColorAsHoopsColorRGBAStruct())
                                .SetEdgeColor(Constants.ColorMeasured.GetColorAsHoopsColorRGBAStruct());
                        }
                        else
                        {
                            segmentKey.GetMaterialMappingControl()
                                  .SetMarkerColor(Constants.ColorNominal.GetColorAsHoopsColorRGBAStruct())
                                  .SetEdgeColor(Constants.ColorNominal.GetColorAsHoopsColorRGBAStruct());
                        }

                        RefreshHoopsView(Window.UpdateType.Default);
                    }
                }
                else
                {
                    // All other types use the FEATURES/<type>/<name> path, and no HIGH_LIGHTED
                    // special case is applied here.
                    segmentKey = ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.FEATURES.ToString(), false)
                        .Subsegment(iType.ToString(), false)
                        .Down(display_name);

                    if (segmentKey != null && segmentKey.Type() != 0)
                    {
                        // Lines and slots take the color on their lines, and planes take it on
                        // edges and faces. Any other type gets only the edge color that is set
                        // after this block.
                        if (iType == HoopsSegmentKeyIdentifier.FEATURE_LINE || iType == HoopsSegmentKeyIdentifier.FEATURE_SLOT)
                        {
                            if (featureNominalType == FeatureNominalType.Measured)
                            {
                                segmentKey.GetMaterialMappingControl().SetLineColor(Constants.ColorMeasured.GetColorAsHoopsColorRGBAStruct());
                            }
                            else
                            {
                                segmentKey.GetMaterialMappingControl().SetLineColor(Constants.ColorNominal.GetColorAsHoopsColorRGBAStruct());
                            }
                        }
                        else if (iType == HoopsSegmentKeyIdentifier.FEATURE_PLANE)
                        {
                            if (featureNominalType == FeatureNominalType.Measured)
                            {
                                segmentKey.GetMaterialMappingControl().SetEdgeColor(Constants.ColorMeasured.GetColorAsHoopsColorRGBAStruct());
                                segmentKey.GetMaterialMappingControl().SetFaceColor(Constants.ColorMeasured.GetColorAsHoopsColorRGBAStruct());
                            }
                            else
                            {
                                segmentKey.GetMaterialMappingControl().SetEdgeColor(Constants.ColorNominal.GetColorAsHoopsColorRGBAStruct());
                                segmentKey.GetMaterialMappingControl().SetFaceColor(Constants.ColorNominal.GetColorAsHoopsColorRGBAStruct());
                            }
                        }

                        // This step runs for every non-point type, including planes whose edge
                        // color was just set to the same value. As a result, a feature type
                        // without its own branch above still changes color through its edges.
                        if (featureNominalType == FeatureNominalType.Measured)
                        {
                            segmentKey.GetMaterialMappingControl().SetEdgeColor(Constants.ColorMeasured.GetColorAsHoopsColorRGBAStruct());
                        }
                        else
                        {
                            segmentKey.GetMaterialMappingControl().SetEdgeColor(Constants.ColorNominal.GetColorAsHoopsColorRGBAStruct());
                        }

                        RefreshHoopsView(Window.UpdateType.Default);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        #endregion Change Color

        #region Change Visibility

        /// <param name="showOrHide">Show or hide</param>
        public static bool ShowOrHidePointCloudsSegments(List<string> sName, bool showOrHide, List<bool> normalsVisibility, List<NormalLinesDisplaySettings> normalLinesDisplaySettings)
        {
            // Shows or hides each named point cloud and sets how its normals appear. sName,
            // normalsVisibility and normalLinesDisplaySettings are parallel lists read by the same
            // index. A null or empty name list returns false before any change. Otherwise the
            // method returns true after one refresh, even if individual entries failed and were
            // logged.
            try
            {
                ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();

                SegmentKey modelKey = ToolGrid.RootSegmentKey;
                SegmentKey pcsegmentKey = modelKey.Subsegment(HoopsSegmentKeyIdentifier.POINT_CLOUD.ToString(), false);

                if (pcsegmentKey == null)
                {
                    LogError.logger.Warn("PC Segment Is Null");

                    return false;
                }

                // This check comes before the Info log that joins the names, so a null list never
                // reaches that call.
                if (sName == null || sName.Count < 1)
                {
                    LogError.logger.Warn("Input PC List Is Empty");

                    return false;
                }

                LogError.logger.Info("Point cloud hide or show called. Names: " + sName.ToString2(","));

                int counter = 0;

                foreach (var s in sName)
                {
                    try
                    {
                        // Both per-entry settings are read at index counter, and counter is
                        // advanced only on the second read so both values come from the same
                        // entry.
                        var normalsVisibility_display = normalsVisibility[counter];
                        var normalLinesDisplaySetting = normalLinesDisplaySettings[counter++];

                        SegmentKey segmentKey = pcsegmentKey.Down(s);

                        if (segmentKey != null && segmentKey.Type() != 0)
                        {
                            // Vertex, marker, edge and face visibility is set only when
                            // UnsetHideShow returns 1. Otherwise the cloud's own visibility is
                            // left as it is, but the normals handling below still runs.
                            if (UnsetHideShow(s, showOrHide) == 1)
                            {
                                segmentKey
                                    .GetVisibilityControl()
                                    .SetVertices(showOrHide)
                                    .SetMarkers(showOrHide)
                                    .SetEdges(showOrHide)
                                    .SetFaces(showOrHide);
                            }

                            // Read from settings once per entry, this is the color passed to each
                            // eye-dome shading call below.
                            RGBColor pc_normalLinesColor = MeasureProSetting.MPSettings.VisualizeSettings.PointCloudNormalsColor.GetColorAsHoopsColorRGBStruct();

                            // Normals are drawn only when the cloud is shown and its normals flag
                            // is set. The mode then decides the result: NormalLines turns the
                            // NORMAL_LINES lines on and shading off, Shading turns shading on and
                            // the lines off, and any other mode turns both off. Because showOrHide
                            // is true inside this branch, !showOrHide is simply false.
                            if (showOrHide && normalsVisibility_display)
                            {
                                if (normalLinesDisplaySetting == NormalLinesDisplaySettings.NormalLines)
                                {
                                    // Clouds without a NORMAL_LINES child skip the line step, but
                                    // the shading setting is still applied.
                                    SegmentKey normalLinesKey = segmentKey.Subsegment(HoopsSegmentKeyIdentifier.NORMAL_LINES.ToString(), false);
                                    if (normalLinesKey != null && normalLinesKey.Type() != 0)
                                    {
                                        normalLinesKey.GetVisibilityControl().SetLines(showOrHide);
                                    }

                                    segmentKey.GetVisualEffectsControl().SetEyeDomeLightingBackColor(!showOrHide, pc_normalLinesColor);
                                }
                                else if (normalLinesDisplaySetting == NormalLinesDisplaySettings.Shading)
                                {
                                    segmentKey.GetVisualEffectsControl().SetEyeDomeLightingBackColor(showOrHide, pc_normalLinesColor);

                                    SegmentKey normalLinesKey = segmentKey.Subsegment(HoopsSegmentKeyIdentifier.NORMAL_LINES.ToString(), false);
                                    if (normalLinesKey != null && normalLinesKey.Type() != 0)
                                    {
                                        normalLinesKey.GetVisibilityControl().SetLines(!showOrHide);
                                    }
                                }
                                else
                                {
                                    // An unrecognized mode is treated as "no normals", even when
                                    // normals are flagged visible.
                                    segmentKey.GetVisualEffectsControl().SetEyeDomeLightingBackColor(false, pc_normalLinesColor);

                                    SegmentKey normalLinesKey = segmentKey.Subsegment(HoopsSegmentKeyIdentifier.NORMAL_LINES.ToString(), false);
                                    if (normalLinesKey != null && normalLinesKey.Type() != 0)
                                    {
                                        normalLinesKey.GetVisibilityControl().SetLines(false);
                                    }
                                }
                            }
                            else if (!showOrHide || !normalsVisibility_display)
                            {
                                // This branch covers every remaining case, a hidden cloud or
                                // normals switched off, and turns off both the lines and the
                                // shading so no normals remain visible.
                                segmentKey.GetVisualEffectsControl().SetEyeDomeLightingBackColor(false, pc_normalLinesColor);
                                SegmentKey normalLinesKey = segmentKey.Subsegment(HoopsSegmentKeyIdentifier.NORMAL_LINES.ToString(), false);
                                if (normalLinesKey != null && normalLinesKey.Type() != 0)
                                {
                                    normalLinesKey.GetVisibilityControl().SetLines(false);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Error($"Exception Message: {ex.Message}");
                        LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                    }
                }
                // A single refresh runs for the whole batch, after every entry has been handled.
                RefreshHoopsView(Window.UpdateType.Refresh);
                return true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

            return false;
        }

        /// <summary>
        /// Turns the NORMAL_LINES lines of every cloud under POINT_CLOUD on or off and leaves
        /// eye-dome shading and the clouds themselves untouched. Children are enumerated rather
        /// than looked up by name, and clouds without a NORMAL_LINES child are skipped. The method
        /// returns true after the refresh unless an exception escapes the per-cloud handler.
        /// </summary>
        public static bool ShowOrHideNormalLines(bool showOrHide)
        {
            try
            {
                ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();

                SegmentKey modelKey = ToolGrid.RootSegmentKey;
                SegmentKey psegmentKey = modelKey.Subsegment(HoopsSegmentKeyIdentifier.POINT_CLOUD.ToString(), false);

                if (psegmentKey != null)
                {
                    // ShowSubsegments fills segments with the direct children of POINT_CLOUD, one
                    // key per point cloud.
                    psegmentKey.ShowSubsegments(out SegmentKey[] segments);

                    foreach (var s in segments)
                    {
                        try
                        {
                            var name = s.Name();
                            SegmentKey segmentKey = s;

                            if (segmentKey != null && segmentKey.Type() != 0)
                            {
                                // A per-cloud failure is caught inside the loop, so the remaining
                                // clouds are still switched.
                                SegmentKey normalLinesKey = segmentKey.Subsegment(HoopsSegmentKeyIdentifier.NORMAL_LINES.ToString(), false);
                                if (normalLinesKey != null && normalLinesKey.Type() != 0)
                                {
                                    normalLinesKey.GetVisibilityControl().SetLines(showOrHide);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            LogError.logger.Error($"Exception Message: {ex.Message}");
                            LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                        }
                    }
                }

                RefreshHoopsView(Window.UpdateType.Refresh);
                return true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

            return false;
        }

        /// <summary>
        /// Sets the normal display of one cloud from an explicit mode, then fits the camera to the
        /// POINT_CLOUD branch instead of refreshing the view. The mode table matches the other
        /// normal methods: NormalLines shows lines without shading, Shading shows shading without
        /// lines, any other mode shows neither, and hiding turns both off. Failures are logged with
        /// the cloud name, and nothing is returned.
        /// </summary>
        public static void ShowOrHidePointCloudNormals(string sName, bool showOrHide, NormalLinesDisplaySettings normalLinesDisplaySetting)
        {
            try
            {
                // A null control is only logged, and the steps below continue because they reach
                // the scene through RootSegmentKey, not the control.
                if (ToolGrid.HoopsSprocketControl == null)
                {
                    LogError.logger.Warn("ToolGrid.ctrl is null.");
                }

                SegmentKey modelKey = ToolGrid.RootSegmentKey;
                SegmentKey pcsegmentKey = modelKey.Subsegment(HoopsSegmentKeyIdentifier.POINT_CLOUD.ToString(), false);
                SegmentKey segmentKey = pcsegmentKey.Down(sName);
                if (segmentKey != null && segmentKey.Type() != 0)
                {
                    RGBColor pc_normalLinesColor = MeasureProSetting.MPSettings.VisualizeSettings.PointCloudNormalsColor.GetColorAsHoopsColorRGBStruct();
                    // When hiding, the mode is ignored and the else branch turns both kinds of
                    // normal display off.
                    if (showOrHide)
                    {
                        if (normalLinesDisplaySetting == NormalLinesDisplaySettings.NormalLines)
                        {
                            // These NORMAL_LINES lookups pass no creation flag, unlike the same
                            // lookups in the other methods, so they follow the library default for
                            // Subsegment.
                            SegmentKey normalLinesKey = segmentKey.Subsegment(HoopsSegmentKeyIdentifier.NORMAL_LINES.ToString());
                            if (normalLinesKey != null && normalLinesKey.Type() != 0)
                            {
                                normalLinesKey.GetVisibilityControl().SetLines(showOrHide);
                            }

                            segmentKey.GetVisualEffectsControl().SetEyeDomeLightingBackColor(!showOrHide, pc_normalLinesColor);
                        }
                        else if (normalLinesDisplaySetting == NormalLinesDisplaySettings.Shading)
                        {
                            segmentKey.GetVisualEffectsControl().SetEyeDomeLightingBackColor(showOrHide, pc_normalLinesColor);

                            SegmentKey normalLinesKey = segmentKey.Subsegment(HoopsSegmentKeyIdentifier.NORMAL_LINES.ToString());
                            if (normalLinesKey != null && normalLinesKey.Type() != 0)
                            {
                                normalLinesKey.GetVisibilityControl().SetLines(!showOrHide);
                            }
                        }
                        else
                        {
                            segmentKey.GetVisualEffectsControl().SetEyeDomeLightingBackColor(false, pc_normalLinesColor);

                            SegmentKey normalLinesKey = segmentKey.Subsegment(HoopsSegmentKeyIdentifier.NORMAL_LINES.ToString());
                            if (normalLinesKey != null && normalLinesKey.Type() != 0)
                            {
                                normalLinesKey.GetVisibilityControl().SetLines(false);
                            }
                        }
                    }
                    else
                    {
                        // With showOrHide false, both calls switch off: shading is disabled and
                        // the lines are hidden.
                        segmentKey.GetVisualEffectsControl().SetEyeDomeLightingBackColor(showOrHide, pc_normalLinesColor);
                        SegmentKey normalLinesKey = segmentKey.Subsegment(HoopsSegmentKeyIdentifier.NORMAL_LINES.ToString());
                        if (normalLinesKey != null && normalLinesKey.Type() != 0)
                        {
                            normalLinesKey.GetVisibilityControl().SetLines(showOrHide);
                        }
                    }

                    // The camera is fitted only when the cloud was found; a missing cloud leaves
                    // the view unchanged.
                    FitView(pcsegmentKey, null);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Name: " + sName);
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Batch form that applies the normal display to each named cloud, taking the mode from the
        /// global VisualizeSettings.NormalLinesDisplaySettings instead of a parameter. sName and
        /// showOrHides are parallel lists. Per-cloud failures are logged at Debug level and
        /// skipped, and the method still returns true after the refresh.
        /// </summary>
        public static bool UpdateNormalsType(List<string> sName, List<bool> showOrHides)
        {
            try
            {
                // A count mismatch returns false before anything is logged at Info level or
                // changed in the scene, so the inputs are never half applied.
                if (sName.Count != showOrHides.Count)
                {
                    LogError.logger.Error("sName.Count != showOrHides.Count! sName.Count: " + sName.Count + " , showOrHides.Count: " + showOrHides.Count);

                    return false;
                }

                LogError.logger.Info("Input Names: " + sName.ToString2(",") + ", showOrHides: " + showOrHides.ToString2(","));

                ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();

                SegmentKey modelKey = ToolGrid.RootSegmentKey;
                SegmentKey pcsegmentKey = modelKey.Subsegment(HoopsSegmentKeyIdentifier.POINT_CLOUD.ToString(), false);

                for (int i = 0; i < sName.Count; i++)
                {
                    try
                    { 
                        var name = sName[i];
                        var showOrHide = showOrHides[i];

                        // A name with no matching cloud yields a key with Type() 0 and is skipped
                        // without an error.
                        SegmentKey segmentKey = pcsegmentKey.Down(name);
                        if (segmentKey != null && segmentKey.Type() != 0)
                        {
                            RGBColor pc_normalLinesColor = MeasureProSetting.MPSettings.VisualizeSettings.PointCloudNormalsColor.GetColorAsHoopsColorRGBStruct();

                            if (showOrHide)
                            {
                                // The mode is read from settings on each pass, so every cloud in
                                // the batch gets the same mode. For example, with the setting at
                                // Shading and showOrHide true, shading turns on in the normals
                                // color and NORMAL_LINES is hidden.
                                if (MeasureProSetting.MPSettings.VisualizeSettings.NormalLinesDisplaySettings == NormalLinesDisplaySettings.NormalLines)
                                {
                                    SegmentKey normalLinesKey = segmentKey.Subsegment(HoopsSegmentKeyIdentifier.NORMAL_LINES.ToString(), false);
                                    if (normalLinesKey != null && normalLinesKey.Type() != 0)
                                    {
                                        normalLinesKey.GetVisibilityControl().SetLines(showOrHide);
                                    }

                                    segmentKey.GetVisualEffectsControl().SetEyeDomeLightingBackColor(!showOrHide, pc_normalLinesColor);
                                }
                                else if (MeasureProSetting.MPSettings.VisualizeSettings.NormalLinesDisplaySettings == NormalLinesDisplaySettings.Shading)
                                {
                                    segmentKey.GetVisualEffectsControl().SetEyeDomeLightingBackColor(showOrHide, pc_normalLinesColor);

                                    SegmentKey normalLinesKey = segmentKey.Subsegment(HoopsSegmentKeyIdentifier.NORMAL_LINES.ToString(), false);
                                    if (normalLinesKey != null && normalLinesKey.Type() != 0)
                                    {
                                        normalLinesKey.GetVisibilityControl().SetLines(!showOrHide);
                                    }
                                }
                                else
                                {
                                    segmentKey.GetVisualEffectsControl().SetEyeDomeLightingBackColor(false, pc_normalLinesColor);

                                    SegmentKey normalLinesKey = segmentKey.Subsegment(HoopsSegmentKeyIdentifier.NORMAL_LINES.ToString(), false);
                                    if (normalLinesKey != null && normalLinesKey.Type() != 0)
                                    {
                                        normalLinesKey.GetVisibilityControl().SetLines(false);
                                    }
                                }
                            }
                            else
                            {
                                // Hiding disables shading and hides the lines, whatever the
                                // configured mode.
                                segmentKey.GetVisualEffectsControl().SetEyeDomeLightingBackColor(showOrHide, pc_normalLinesColor);
                                SegmentKey normalLinesKey = segmentKey.Subsegment(HoopsSegmentKeyIdentifier.NORMAL_LINES.ToString(), false);
                                if (normalLinesKey != null && normalLinesKey.Type() != 0)
                                {
                                    normalLinesKey.GetVisibilityControl().SetLines(showOrHide);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Debug($"Exception Message: {ex.Message}");
                        LogError.logger.Debug($"Exception Stack Trace: {ex.StackTrace}");
                    }
                }

                RefreshHoopsView(Window.UpdateType.Refresh);
                return true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

            return false;
        }

        /// <summary>
        /// Single-cloud form that takes the mode as a parameter. The inner try keeps a failure on
        /// this cloud from skipping the refresh, so the method still returns true in that case.
        /// Only a failure before the inner try, such as in the lookups, gives false.
        /// </summary>
        public static bool UpdateNormalsType(string segmentName, bool showOrHide, NormalLinesDisplaySettings normalLinesDisplaySetting)
        {
            try
            {
                LogError.logger.Info("Input Name: " + segmentName + ", showOrHide: " + showOrHide.ToString());

                ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();

                // If this lookup fails, the exception goes to the outer handler, so the refresh is
                // skipped and false is returned.
                SegmentKey pcSegmentKey = ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.POINT_CLOUD.ToString(), false);
                SegmentKey segmentKey = pcSegmentKey.Down(segmentName);

                try
                {
                    // A missing cloud does nothing here, but the refresh still runs and true is
                    // returned.
                    if (segmentKey != null && segmentKey.Type() != 0)
                    {
                        RGBColor pc_normalLinesColor = MeasureProSetting.MPSettings.VisualizeSettings.PointCloudNormalsColor.GetColorAsHoopsColorRGBStruct();

                        if (showOrHide)
                        {
                            if (normalLinesDisplaySetting == NormalLinesDisplaySettings.NormalLines)
                            {
                                SegmentKey normalLinesKey = segmentKey.Subsegment(HoopsSegmentKeyIdentifier.NORMAL_LINES.ToString(), false);
                                if (normalLinesKey != null && normalLinesKey.Type() != 0)
                                {
                                    normalLinesKey.GetVisibilityControl().SetLines(showOrHide);
                                }

                                segmentKey.GetVisualEffectsControl().SetEyeDomeLightingBackColor(!showOrHide, pc_normalLinesColor);
                            }
                            else if (normalLinesDisplaySetting == NormalLinesDisplaySettings.Shading)
                            {
                                segmentKey.GetVisualEffectsControl().SetEyeDomeLightingBackColor(showOrHide, pc_normalLinesColor);

                                SegmentKey normalLinesKey = segmentKey.Subsegment(HoopsSegmentKeyIdentifier.NORMAL_LINES.ToString(), false);
                                if (normalLinesKey != null && normalLinesKey.Type() != 0)
                                {
                                    normalLinesKey.GetVisibilityControl().SetLines(!showOrHide);
                                }
                            }
                            else
                            {
                                segmentKey.GetVisualEffectsControl().SetEyeDomeLightingBackColor(false, pc_normalLinesColor);

                                SegmentKey normalLinesKey = segmentKey.Subsegment(HoopsSegmentKeyIdentifier.NORMAL_LINES.ToString(), false);
                                if (normalLinesKey != null && normalLinesKey.Type() != 0)
                                {
                                    normalLinesKey.GetVisibilityControl().SetLines(false);
                                }
                            }
                        }
                        else
                        {
                            // Hiding disables the shading and hides the lines alike, whatever the
                            // mode.
                            segmentKey.GetVisualEffectsControl().SetEyeDomeLightingBackColor(showOrHide, pc_normalLinesColor);

                            SegmentKey normalLinesKey = segmentKey.Subsegment(HoopsSegmentKeyIdentifier.NORMAL_LINES.ToString(), false);
                            if (normalLinesKey != null && normalLinesKey.Type() != 0)
                            {
                                normalLinesKey.GetVisibilityControl().SetLines(showOrHide);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogError.logger.Debug($"Exception Message: {ex.Message}");
                    LogError.logger.Debug($"Exception Stack Trace: {ex.StackTrace}");
                }

                RefreshHoopsView(Window.UpdateType.Refresh);
                return true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

            return false;
        }

        /// <summary>
        /// Handles deleting and updating the actual values of the normal vectors when trying to visualize them in HOOPS.
        /// </summary>
        public static bool UpdateNormalsValues(string pcName, List<PointInPointCloud> pcPointsList)
        {
            // Rebuilds the normals of one cloud. The NORMAL_LINES child is flushed and refilled
            // with one line per point, and the vertex normals of the found shell are replaced by
            // the points' normal vectors. This happens only when NORMAL_LINES already exists under
            // POINT_CLOUD/<pcName> and the shell search reports 1; otherwise the method returns
            // false. It returns true after the shell loop and does not refresh the view.
            try
            {
                // Both lookups are made without creation, so a missing cloud or a missing
                // NORMAL_LINES child falls through to return false.
                SegmentKey modelKey = ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.POINT_CLOUD.ToString(), false).Subsegment(pcName, false);

                SegmentKey normalLinesKey = modelKey.Subsegment(HoopsSegmentKeyIdentifier.NORMAL_LINES.ToString(), false);
                if (normalLinesKey != null && normalLinesKey.Type() != 0)
                {
                    // Flush removes the old lines, and the key is fetched again with creation
                    // allowed so the inserts below go to a valid segment.
                    normalLinesKey.Flush();

                    normalLinesKey = modelKey.Subsegment(HoopsSegmentKeyIdentifier.NORMAL_LINES.ToString(), true);

                    normalLinesKey.GetMaterialMappingControl().SetLineColor(new RGBAColor(1, 0, 0)); //the line color is red (reserved color)

                    // This is the length of each drawn normal, in the same units as the point
                    // coordinates.
                    float visualizationLen = MeasureProSetting.MPSettings.VisualizeSettings.NormalLinesVizLength;

                    // The method continues only when the search under the cloud reports exactly 1
                    // result. Any other count returns false and leaves NORMAL_LINES flushed with
                    // no lines, only its line color.
                    if (modelKey.Find(Search.Type.Shell, 0, out SearchResults results) != 1)
                    {
                        return false;
                    }

                    SearchResultsIterator iterator = results.GetIterator();

                    while (iterator.IsValid())
                    {
                        Key key = iterator.GetItem();
                        if (key.Type() == HPS.Type.ShellKey)
                        {
                            ShellKey shell = new ShellKey(key);
                            // The list is sized to the point count, so that normal i lines up with
                            // point i.
                            List<Vector> normalTrueValuesList = new List<Vector>(pcPointsList.Count);

                            foreach (PointInPointCloud p in pcPointsList)
                            {
                                try
                                {
                                    // Each normal component is narrowed to float to build the HPS
                                    // vector.
                                    normalTrueValuesList.Add(new Vector((float)p.NormalVector.I, (float)p.NormalVector.J, (float)p.NormalVector.K));

                                    Point[] linePoints = new Point[2];
                                    linePoints[0] = new Point(p.CoordinatePoint.ToHPSPoints);
                                    // The line runs from the point along its normal, scaled by
                                    // visualizationLen. For example, a point at (1, 2, 3) with
                                    // normal (0, 0, 1) and length 0.5 gives a line ending at (1,
                                    // 2, 3.5). The normal is not normalized here, so a longer
                                    // vector draws a longer line.
                                    linePoints[1] = new Point((float)(p.CoordinatePoint.X) + visualizationLen * (float)(p.NormalVector.I),
                                                               (float)(p.CoordinatePoint.Y) + visualizationLen * (float)(p.NormalVector.J),
                                                               (float)(p.CoordinatePoint.Z) + visualizationLen * (float)(p.NormalVector.K));

                                    // Lines go into the NORMAL_LINES child, which the show and
                                    // hide methods toggle separately from the cloud.
                                    normalLinesKey.InsertLine(linePoints);         // add normal lines into point cloud segment
                                }
                                catch (Exception ex)
                                {
                                    LogError.logger.Error($"Exception Message: {ex.Message}");
                                    LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                                }
                            }

                            // The old normals are removed before the new ones are written starting
                            // at vertex 0, so vertex i gets the normal of pcPointsList[i]. This
                            // depends on the points being in the shell's vertex order.
                            shell.UnsetVertexNormals();
                            shell.SetVertexNormalsByRange(0, normalTrueValuesList.ToArray());
                        }

                        // Non-shell results are stepped over without changes.
                        iterator.Next();
                    }

                    return true;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

            return false;
        }

        #endregion Change Visibility
    }
}
