/*
 * Toggles visibility, recolors, deletes and renames named HOOPS Visualize segments that sit under
 * fixed type segments of the root segment key, such as CAD model, mesh, frame, instruments, point
 * cloud and relationships. Each public method finds its type segment by the enum member's name,
 * walks the requested child names, and changes visibility flags (faces, lines, edges, vertices,
 * text) or shell colors on what it finds. Per-name failures are caught and logged so that one bad
 * name does not stop the rest, while an outer catch turns any other failure into a false return.
 * Most methods end with one call to RefreshHoopsView so the window redraws after all changes. Some
 * branches read MeasureProSetting.MPSettings, so the same call can act differently under the
 * wireframe, laser line and annotation options.
 */
using HPS;
using MeasurePro.DialoguesModels;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using static MeasurePro.Views.ToolGrid;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using Exception = System.Exception;

namespace MeasurePro.Hoops
{
    public partial class VisualizeUtilities
    {
        /// <summary>
        /// Search type given to Find in UpdateColor and UpdateColorAfterPointDelete; the loops
        /// there still check each result's key type and act only on shell keys, so this value alone
        /// does not decide what gets colored.
        /// </summary>
        private const Search.Type ShellSearchType = (Search.Type)268435497;

        /// <summary>
        /// Shows or hides each named child of the CAD model segment and one level of its
        /// subsegments. Lines and text always follow showOrHide; faces follow it only while
        /// wireframe display is off, so in wireframe mode a part that is shown again keeps its
        /// faces as they were. The text flag set here is what EnableDisableWireFrameCADSegments
        /// later reads to tell hidden parts from shown ones. A bad name is logged at Debug and
        /// skipped.
        /// </summary>
        public static bool ShowOrHideCADSegments(List<string> sName, Boolean showOrHide)
        {
            try { 
                HoopsSprocketControl.Canvas.GetFrontView();
                // The false argument looks the segment up without creating it, so the names below
                // are only found if they already exist under the CAD model segment.
                SegmentKey cadSegKey = RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.CAD_MODEL.ToString(), false);
                foreach (var name in sName)
                {
                    try
                    {
                        // A name that leads to no live segment gives a key that the check below
                        // rejects, so that name passes without any change.
                        var segKey = cadSegKey.Down(name);
                        if (segKey != null && segKey.Type() != HPS.Type.None)
                        {
                            // Lines and text switch together. Leaving text off on a hidden part is
                            // what makes the wireframe toggles keep its faces off later.
                            segKey.GetVisibilityControl().SetLines(showOrHide).SetText(showOrHide);

                            // Wire Frame part on CAD
                            if (!MeasureProSetting.MPSettings.VisualizeSettings.WireFrameVisible)
                            {
                                // Skipped in wireframe mode so that showing a part here does not
                                // undo the faces the wireframe toggle turned off.
                                segKey.GetVisibilityControl().SetFaces(showOrHide);
                            }

                            SegmentKey[] subs;
                            // Only this one level of children is walked; deeper nested segments
                            // get no flags set directly by this method.
                            segKey.ShowSubsegments(out subs);
                            foreach (var sub in subs)
                            {
                                if (sub != null && sub.Type() != HPS.Type.None)
                                {
                                    sub.GetVisibilityControl().SetLines(showOrHide).SetText(showOrHide);
                                    if (!MeasureProSetting.MPSettings.VisualizeSettings.WireFrameVisible)
                                    {
                                        sub.GetVisibilityControl().SetFaces(showOrHide);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure for one name is logged only at Debug level, and the loop goes
                        // on to the next name.
                        LogError.logger.Debug("Exception Message: " + ex.Message);
                        LogError.logger.Debug("Exception Stack Trace: " + ex.StackTrace);
                    }
                }

                // One refresh after the loop covers every name instead of redrawing per name.
                RefreshHoopsView(Window.UpdateType.Refresh);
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
        /// Turns the wireframe look on or off for every direct child of the CAD model segment and
        /// their subsegments. showOrHide true means wireframe on, so faces get the opposite value:
        /// with text visible, true sets faces to false and false sets them back to true. A child
        /// whose text is off, as ShowOrHideCADSegments leaves a hidden part, keeps faces off in
        /// both cases, so leaving wireframe mode does not bring hidden parts back.
        /// </summary>
        public static bool EnableDisableWireFrameCADSegments( bool showOrHide)
        {
            try
            {
                HoopsSprocketControl.Canvas.GetFrontView();
                SegmentKey cadSegKey = RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.CAD_MODEL.ToString(), false);
                cadSegKey.ShowSubsegments(out var segments);

                foreach (var segment in segments)
                {
                    if (segment != null && segment.Type() != HPS.Type.None)
                    {
                        // isText serves as the shown-or-hidden flag of the part and decides
                        // whether it may show faces at all.
                        segment.GetVisibilityControl().ShowText(out bool isText);

                        if(!isText)
                        {
                            segment.GetVisibilityControl().SetFaces(false);
                        }
                        else
                        {
                            segment.GetVisibilityControl().SetFaces(!showOrHide);
                        }

                        // Subsegments follow the parent's isText, not their own text setting, so a
                        // whole part switches as one.
                        segment.ShowSubsegments(out SegmentKey[] sub_segments);

                        foreach (var sub_seg in sub_segments)
                        {
                            if(!isText)
                            {
                                sub_seg.GetVisibilityControl().SetFaces(false);
                            }
                            else
                            {
                                sub_seg.GetVisibilityControl().SetFaces(!showOrHide);
                            }
                        }
                    }
                }

                // A single refresh after all segments are updated.
                RefreshHoopsView(Window.UpdateType.Refresh);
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
        /// Same face rule as EnableDisableWireFrameCADSegments, applied to direct children of the
        /// mesh segment only; their subsegments are not visited. Example: text on and showOrHide
        /// false gives faces true, while text off gives faces false whatever showOrHide is.
        /// </summary>
        public static bool EnableDisableWireFrameMeshSegments(bool showOrHide)
        {
            try
            {
                HoopsSprocketControl.Canvas.GetFrontView();
                SegmentKey meshSegKey = RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.MESH.ToString(), false);
                meshSegKey.ShowSubsegments(out var segments);

                foreach (var segment in segments)
                {
                    if (segment != null && segment.Type() != HPS.Type.None)
                    {
                        // Text visibility is read per mesh child and gates its faces as in the CAD
                        // version.
                        segment.GetVisibilityControl().ShowText(out bool isText);

                        if (!isText)
                        {
                            segment.GetVisibilityControl().SetFaces(false);
                        }
                        else
                        {
                            segment.GetVisibilityControl().SetFaces(!showOrHide);
                        }
                    }
                }

                RefreshHoopsView(Window.UpdateType.Refresh);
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
        /// Shows or hides named children of the frame segment through their faces flag only; lines,
        /// vertices and subsegments are left alone. Missing names or names that throw are logged at
        /// Debug and skipped, and one refresh follows the loop.
        /// </summary>
        public static bool ShowOrHideFrameSegments(List<string> sName, Boolean showOrHide)
        {
            try
            {
                HoopsSprocketControl.Canvas.GetFrontView();
                SegmentKey frameSegKey = RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.FRAME.ToString(), false);
                foreach (var name in sName)
                {
                    try
                    {
                        var segKey = frameSegKey.Down(name);
                        if (segKey != null && segKey.Type() != HPS.Type.None)
                        {
                            // Only faces are switched, so every other kind of geometry in the
                            // frame segment keeps its current visibility.
                            segKey.GetVisibilityControl().SetFaces(showOrHide);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Debug("Exception Message: " + ex.Message);
                        LogError.logger.Debug("Exception Stack Trace: " + ex.StackTrace);
                    }
                }

                RefreshHoopsView(Window.UpdateType.Refresh);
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
        /// Same pattern as ShowOrHideFrameSegments but under the alignment frame segment; only the
        /// faces flag changes on each named child.
        /// </summary>
        public static bool ShowOrHideAlignmentFrameSegments(List<string> sName, Boolean showOrHide)
        {
            try
            {
                HoopsSprocketControl.Canvas.GetFrontView();
                SegmentKey alignmentFrameSegKey = RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.ALIGNMENT_FRAME.ToString(), false);
                foreach (var name in sName)
                {
                    try
                    {
                        var segKey = alignmentFrameSegKey.Down(name);
                        if (segKey != null && segKey.Type() != HPS.Type.None)
                        {
                            segKey.GetVisibilityControl().SetFaces(showOrHide);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Debug("Exception Message: " + ex.Message);
                        LogError.logger.Debug("Exception Stack Trace: " + ex.StackTrace);
                    }
                }

                RefreshHoopsView(Window.UpdateType.Refresh);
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
        /// This method controls display for generated LADAR paths
        /// </summary>
        /// <param name="sName">List of path names</param>
        /// <param name="ShowOrHide">Visibility on or off</param>
        public static bool ShowOrHideLADARPathSegments(List<string> sName, Boolean ShowOrHide)
        {
            try
            {
                HoopsSprocketControl.Canvas.GetFrontView();
                // Names are looked up under the generated path segment.
                SegmentKey frameSegKey = RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.GENERATED_PATH.ToString(), false);

                foreach (var name in sName)
                {
                    try
                    {
                        var segKey = frameSegKey.Down(name);
                        if (segKey != null && segKey.Type() != HPS.Type.None)
                        {
                            // Vertex and face geometry of a path both follow ShowOrHide; its lines
                            // are not touched here.
                            segKey.GetVisibilityControl().SetVertices(ShowOrHide).SetFaces(ShowOrHide);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Debug("Exception Message: " + ex.Message);
                        LogError.logger.Debug("Exception Stack Trace: " + ex.StackTrace);
                    }
                }

                RefreshHoopsView(Window.UpdateType.Refresh);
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
        /// For each instrument name, sets visibility on range circles, CAD model, laser line and
        /// accessories under its instrument segment, and on its frame segment. sName,
        /// listOfNumberCircles and listOfRangeVizOrNot are read in parallel by position, so entry i
        /// of each list belongs to name i. A list shorter than sName makes the indexer throw; the
        /// inner catch logs it at Debug and the remaining parts of that name are left unchanged.
        /// </summary>
        public static bool ShowOrHideInstrumentSegments(List<string> sName, Boolean showOrHide ,List<int> listOfNumberCircles, List<bool> listOfRangeVizOrNot)
        {
            try
            {
                HoopsSprocketControl.Canvas.GetFrontView();
                SegmentKey InstrumentSegKey = RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.INSTRUMENTS.ToString(), false);
                int nameIndex = 0;
                foreach (var name in sName)
                {
                    try
                    {
                        SegmentKey segKey = null;
                        // Range Info
                        int numberOfCircle = listOfNumberCircles[nameIndex];
                        // Range circle segments are named by the instrument name followed by the
                        // circle index; for name "T1" with 3 circles the loop visits T10, T11 and
                        // T12 under the range info segment. A count of zero skips the loop.
                        for (int rangeIndex = 0; rangeIndex < numberOfCircle; rangeIndex++)
                        {
                            segKey = InstrumentSegKey.Subsegment(name, false).Subsegment(API.Globals.HoopsSegmentKeyIdentifier.INSTRUMENTS_RANGE_INFO.ToString(), false).Subsegment(name + rangeIndex, false);

                            // When hiding, every circle is hidden; when showing, the flag comes
                            // from listOfRangeVizOrNot, so circles can stay hidden while the rest
                            // of the instrument is shown. Example: showOrHide true with entry
                            // false leaves edges and vertices off.
                            if (!showOrHide)
                            {
                                if (segKey != null && segKey.Type() != HPS.Type.None)
                                {
                                    segKey.GetVisibilityControl().SetEdges(showOrHide).SetVertices(showOrHide);
                                }
                            }
                            else
                            {
                                // One flag per instrument applies to all of its circles.
                                var rangeViz = listOfRangeVizOrNot[nameIndex];

                                if (segKey != null && segKey.Type() != HPS.Type.None)
                                {
                                    segKey.GetVisibilityControl().SetEdges(rangeViz).SetVertices(rangeViz);
                                }
                            }
                        }

                        // CAD Model
                        segKey = InstrumentSegKey.Subsegment(name, false).Subsegment(API.Globals.HoopsSegmentKeyIdentifier.CAD_MODEL.ToString(), false);
                        // Faces of the instrument's CAD model and its direct subsegments follow
                        // showOrHide; unlike ShowOrHideCADSegments this ignores the wireframe
                        // setting.
                        if (segKey != null && segKey.Type() != HPS.Type.None)
                        {
                            segKey.GetVisibilityControl().SetFaces(showOrHide);

                            segKey.ShowSubsegments(out SegmentKey[] subSegments);

                            foreach (var subSegment in subSegments)
                            {
                                if (subSegment != null && subSegment.Type() != HPS.Type.None)
                                {
                                    subSegment.GetVisibilityControl().SetFaces(showOrHide);
                                }
                            }
                        }

                        // Frame
                        segKey = RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.FRAME.ToString(), false).Subsegment(name, false);
                        // The frame is found under the root frame segment by the same name, not
                        // under the instrument segment, so an instrument and its frame share a
                        // name.
                        if (segKey != null && segKey.Type() != HPS.Type.None)
                        {
                            segKey.GetVisibilityControl().SetVertices(showOrHide).SetFaces(showOrHide);
                        }
                        
                        // Laser Line
                        segKey = InstrumentSegKey.Subsegment(name, false).Subsegment(API.Globals.HoopsSegmentKeyIdentifier.INSTRUMENTS_LASER_LINE.ToString(), false);
                        if (segKey != null && segKey.Type() != HPS.Type.None)
                        {
                            // With the setting off, lines are forced off even when the instrument
                            // is shown; with it on they follow showOrHide.
                            if(MeasureProSetting.MPSettings.VisualizeSettings.DisplayInstrumentLaserLineInViz)
                            {
                                segKey.GetVisibilityControl().SetLines(showOrHide);
                            }
                            else
                            {
                                segKey.GetVisibilityControl().SetLines(false);
                            }
                        }

                        // Accessory
                        segKey = InstrumentSegKey.Subsegment(name, false).Subsegment(API.Globals.HoopsSegmentKeyIdentifier.INSTRUMENTS_ACCESSORY.ToString(), false);
                        if (segKey != null && segKey.Type() != HPS.Type.None)
                        {
                            // Accessory faces are set on each child; the accessory segment's own
                            // flags stay as they are.
                            segKey.ShowSubsegments(out SegmentKey[] subSegments);

                            foreach (var subSegment in subSegments)
                            {
                                if (subSegment != null && subSegment.Type() != HPS.Type.None)
                                {
                                    subSegment.GetVisibilityControl().SetFaces(showOrHide);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Debug("Exception Message: " + ex.Message);
                        LogError.logger.Debug("Exception Stack Trace: " + ex.StackTrace);
                    }
                    // nameIndex advances for every name, also after a failed one, so each name
                    // reads its own entries.
                    nameIndex++;
                }

                // One refresh after all instruments.
                RefreshHoopsView(Window.UpdateType.Refresh);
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
        /// Same steps as ShowOrHideInstrumentSegments under the supporting instruments segment,
        /// with one difference: range circles are only touched when both circle lists pass the
        /// check below. The frame lookup still uses the root frame segment.
        /// </summary>
        public static bool ShowOrHideSupportingInstrumentSegments(List<string> sName, Boolean showOrHide, List<int> listOfNumberCircles, List<bool> listOfRangeVizOrNot)
        {
            try
            {
                HoopsSprocketControl.Canvas.GetFrontView();
                SegmentKey InstrumentSegKey = RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.SUPPORTING_INSTRUMENTS.ToString(), false);
                int nameIndex = 0;
                foreach (var name in sName)
                {
                    try
                    {
                        SegmentKey segKey = null;

                        // Example: counts [2] with flags [true] pass; a null flag list, an empty
                        // count list, or counts [2, 1] with flags [true] fail, and then the
                        // circles keep their flags while the other parts are still updated. The
                        // check compares the two lists with each other, not with sName.
                        var checkNumberOfCircle = listOfNumberCircles != null && listOfRangeVizOrNot != null && listOfNumberCircles.Count > 0 && listOfNumberCircles.Count == listOfRangeVizOrNot.Count;
                        if(checkNumberOfCircle)
                        {
                            // Range Info
                            int numberOfCircle = listOfNumberCircles[nameIndex];
                            for (int rangeIndex = 0; rangeIndex < numberOfCircle; rangeIndex++)
                            {
                                segKey = InstrumentSegKey.Subsegment(name, false).Subsegment(API.Globals.HoopsSegmentKeyIdentifier.INSTRUMENTS_RANGE_INFO.ToString(), false).Subsegment(name + rangeIndex, false);

                                if (!showOrHide)
                                {
                                    if (segKey != null && segKey.Type() != HPS.Type.None)
                                    {
                                        segKey.GetVisibilityControl().SetEdges(showOrHide).SetVertices(showOrHide);
                                    }
                                }
                                else
                                {
                                    var rangeViz = listOfRangeVizOrNot[nameIndex];

                                    if (segKey != null && segKey.Type() != HPS.Type.None)
                                    {
                                        segKey.GetVisibilityControl().SetEdges(rangeViz).SetVertices(rangeViz);
                                    }
                                }
                            }
                        }

                        // CAD Model
                        segKey = InstrumentSegKey.Subsegment(name, false).Subsegment(API.Globals.HoopsSegmentKeyIdentifier.CAD_MODEL.ToString(), false);
                        // As for main instruments, CAD model faces follow showOrHide with no
                        // wireframe check.
                        if (segKey != null && segKey.Type() != HPS.Type.None)
                        {
                            segKey.GetVisibilityControl().SetFaces(showOrHide);

                            segKey.ShowSubsegments(out SegmentKey[] subSegments);

                            foreach (var subSegment in subSegments)
                            {
                                if (subSegment != null && subSegment.Type() != HPS.Type.None)
                                {
                                    subSegment.GetVisibilityControl().SetFaces(showOrHide);
                                }
                            }
                        }

                        // Frame
                        segKey = RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.FRAME.ToString(), false).Subsegment(name, false);
                        if (segKey != null && segKey.Type() != HPS.Type.None)
                        {
                            segKey.GetVisibilityControl().SetVertices(showOrHide).SetFaces(showOrHide);
                        }

                        // Laser Line
                        segKey = InstrumentSegKey.Subsegment(name, false).Subsegment(API.Globals.HoopsSegmentKeyIdentifier.INSTRUMENTS_LASER_LINE.ToString(), false);
                        if (segKey != null && segKey.Type() != HPS.Type.None)
                        {
                            // Laser line lines are forced off unless the setting allows them.
                            if (MeasureProSetting.MPSettings.VisualizeSettings.DisplayInstrumentLaserLineInViz)
                            {
                                segKey.GetVisibilityControl().SetLines(showOrHide);
                            }
                            else
                            {
                                segKey.GetVisibilityControl().SetLines(false);
                            }
                        }

                        // Accessory
                        segKey = InstrumentSegKey.Subsegment(name, false).Subsegment(API.Globals.HoopsSegmentKeyIdentifier.INSTRUMENTS_ACCESSORY.ToString(), false);
                        if (segKey != null && segKey.Type() != HPS.Type.None)
                        {
                            segKey.ShowSubsegments(out SegmentKey[] subSegments);

                            foreach (var subSegment in subSegments)
                            {
                                if (subSegment != null && subSegment.Type() != HPS.Type.None)
                                {
                                    subSegment.GetVisibilityControl().SetFaces(showOrHide);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Debug("Exception Message: " + ex.Message);
                        LogError.logger.Debug("Exception Stack Trace: " + ex.StackTrace);
                    }
                    // As in ShowOrHideInstrumentSegments, the index advances for every name.
                    nameIndex++;
                }

                RefreshHoopsView(Window.UpdateType.Refresh);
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
        /// Paints every shell found directly in each named segment under the iType segment with the
        /// one color held in VisualizeUtilities.Red, Green and Blue. Point cloud shells get it on
        /// every vertex, mesh shells on every face; for any other iType, shells are found but left
        /// unchanged. A failure for one name is logged at Error and the next name is tried.
        /// </summary>
        public static bool UpdateColor(List<string> sName, API.Globals.HoopsSegmentKeyIdentifier iType)
        {
            try
            {
                // Channels in 0 to 255 are scaled to the 0 to 1 floats RGBColor takes; Red 255,
                // Green 128, Blue 0 gives about (1.0, 0.502, 0.0).
                RGBColor rgbColor = new RGBColor((float)VisualizeUtilities.Red / 255f, (float)VisualizeUtilities.Green / 255f, (float)VisualizeUtilities.Blue / 255f);
                HoopsSprocketControl.Canvas.GetFrontView();
                SegmentKey rootTypeSegKey = RootSegmentKey.Subsegment(iType.ToString(), false);
                foreach (var name in sName)
                {
                    try
                    {
                        var segKey = rootTypeSegKey.Down(name);
                        HPS.SearchResults results = null;
                        // SegmentOnly limits the search to this segment itself, so shells in its
                        // subsegments are not recolored.
                        segKey.Find(
                            ShellSearchType, Search.Space.SegmentOnly,
                            out results
                            );
                        // The loop ends when the iterator is no longer valid; Next is called on
                        // every pass, including for keys that are not shells.
                        HPS.SearchResultsIterator it = results.GetIterator();
                        while (it.IsValid())
                        {
                            HPS.Key key = it.GetItem();
                            if (key.Type() == HPS.Type.ShellKey)
                            {
                                // Pointclouds
                                ShellKey shKey = new ShellKey(key);
                                if (iType == API.Globals.HoopsSegmentKeyIdentifier.POINT_CLOUD)
                                {
                                    // Builds the index list 0 to count minus 1 so every vertex
                                    // gets the color; 3 points give 0, 1, 2, and zero points give
                                    // an empty list.
                                    ulong m_point_count = shKey.GetPointCount();
                                    ulong[] all_indices = new ulong[m_point_count];
                                    for (ulong i = 0; i < m_point_count; i++)
                                        all_indices[i] = i;
                                    shKey.SetVertexRGBColorsByList(all_indices, rgbColor, Shell.Component.Vertices);
                                }
                                else if (iType == API.Globals.HoopsSegmentKeyIdentifier.MESH)
                                {
                                    ulong m_face_count = shKey.GetFaceCount();
                                    // The range starts at face 0 and spans the whole face count,
                                    // covering all faces in one call.
                                    shKey.SetFaceRGBColorsByRange(0, m_face_count, rgbColor);
                                }
                            }
                            it.Next();
                        }
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Error("Exception Message: " + ex.Message);
                        LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                    }
                    // This refresh sits inside the name loop, so the view redraws once per name,
                    // also after a name that failed.
                    RefreshHoopsView(Window.UpdateType.Default);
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
        /// Recolors the shell of one point cloud segment, found by pc.DisplayName, giving each
        /// vertex the stored color of the matching item in pc.Points or the default color when it
        /// has none. Vertex i takes the color of the i-th item in pc.Points, so the shell's vertex
        /// order must match that list. With iType MESH it instead paints all faces with the default
        /// color, as UpdateColor does.
        /// </summary>
        public static bool UpdateColorAfterPointDelete(
                            API.Globals.APIPointClouds pc, 
                            API.Globals.HoopsSegmentKeyIdentifier iType = API.Globals.HoopsSegmentKeyIdentifier.POINT_CLOUD
                            )
        {
            try
            {
                // Default color, used for points without a stored color and for mesh faces.
                RGBColor rgbColor = new RGBColor((float)VisualizeUtilities.Red / 255f, (float)VisualizeUtilities.Green / 255f, (float)VisualizeUtilities.Blue / 255f);
                HoopsSprocketControl.Canvas.GetFrontView();
                SegmentKey rootTypeSegKey = RootSegmentKey.Subsegment(iType.ToString(), false);
                // With this inner catch, a missing segment or a failed search is logged and the
                // method still refreshes and returns true.
                try
                {
                    var segKey = rootTypeSegKey.Down(pc.DisplayName);
                    HPS.SearchResults results = null;
                    segKey.Find(
                        ShellSearchType, Search.Space.SegmentOnly,
                        out results
                        );
                    HPS.SearchResultsIterator it = results.GetIterator();
                    while (it.IsValid())
                    {
                        HPS.Key key = it.GetItem();
                        if (key.Type() == HPS.Type.ShellKey)
                        {
                            // Pointclouds
                            ShellKey shKey = new ShellKey(key);
                            if (iType == API.Globals.HoopsSegmentKeyIdentifier.POINT_CLOUD)
                            {
                                ShellKey shKey2 = new ShellKey(key);
                                int num = pc.Points.Count;
                                List<RGBColor> colors = new List<RGBColor>(num);
                                ulong[] inds = new ulong[num];
                                ulong i = 0;
                                foreach (var pt in pc.Points)
                                {
                                    try
                                    {
                                        if (pt.PointCloudColors != null)
                                        {
                                            // Example: stored R 255, G 0, B 0 becomes (1, 0, 0).
                                            colors.Add(new RGBColor((float)pt.PointCloudColors.R / 255f, (float)pt.PointCloudColors.G / 255f, (float)pt.PointCloudColors.B / 255f));
                                        }
                                        else
                                        {
                                            colors.Add(rgbColor);
                                        }
                                        // The left-hand index is taken before the increment, so
                                        // this stores i at position i and then moves i on; for
                                        // three points inds ends as 0, 1, 2.
                                        inds[i] = i++;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogError.logger.Error("Exception Message: " + ex.Message);
                                        LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                                    }
                                }

                                shKey2.UnsetVertexNormals();
                                // colors and inds are filled in the same pass, so inds[k] pairs
                                // with colors[k].
                                shKey2.SetVertexRGBColorsByList(inds, colors.ToArray(), Shell.Component.Vertices);
                            }
                            else if (iType == API.Globals.HoopsSegmentKeyIdentifier.MESH)
                            {
                                ulong m_face_count = shKey.GetFaceCount();
                                shKey.SetFaceRGBColorsByRange(0, m_face_count, rgbColor);
                            }
                        }
                        it.Next();
                    }
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }

                // Refresh runs once after the shell update, even when the inner block failed.
                RefreshHoopsView(Window.UpdateType.Default);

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
        /// Clears named segments under the given type segment with Flush, or the whole type segment
        /// when deleteAll is true. For instruments, each name's entry in InstrumentLaserLineKeyDict
        /// is removed as well. Names that are not found are logged as warnings, and the method
        /// still returns true.
        /// </summary>
        public static bool DeleteSegments(List<string> sName, API.Globals.HoopsSegmentKeyIdentifier HoopsSegmentKeyIdentifier, bool deleteAll = false)
        {
            try
            {
                LogError.logger.Info("Deleting These Segments: " + sName.ToString2(","));

                var deletedList = new List<string>();

                var ss = RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.ToString(), false);
                // With deleteAll, sName does not pick segments; the whole type segment is flushed
                // at once and the input list is reported as deleted without its names being
                // checked. The timing log below is skipped on this path.
                if (deleteAll)
                {
                    ss.Flush();
                    deletedList = sName;
                }
                else
                {
                    Stopwatch stopwatch = Stopwatch.StartNew();
                    foreach (var name in sName)
                    {
                        try
                        {
                            var segKey = ss.Down(name);
                            if (segKey != null && segKey.Type() != HPS.Type.None)
                            {
                                segKey.Flush();
                                deletedList.Add(name);
                            }
                            else
                            {
                                // Missing names are not added to deletedList, so the later log
                                // shows only what was flushed.
                                LogError.logger.Warn("Segment By Name: " + name + " Not Found.");
                            }


                            // The dictionary entry is removed whether or not the segment was
                            // found, so a name's laser line entry goes even when its segment is
                            // already gone.
                            if(HoopsSegmentKeyIdentifier == API.Globals.HoopsSegmentKeyIdentifier.INSTRUMENTS)
                            {
                                if(InstrumentLaserLineKeyDict != null && InstrumentLaserLineKeyDict.ContainsKey(name))
                                {
                                    InstrumentLaserLineKeyDict.Remove(name);
                                }
                            }
                        }
                        catch (HPS.IOException ex)
                        {
                            LogError.logger.Error("HPS.Exception Message: " + ex.Message);
                            LogError.logger.Error("HPS.Exception Stack Trace: " + ex.StackTrace);
                        }
                        catch (Exception ex)
                        {
                            LogError.logger.Error("Exception Deleting " + name + ". Message: " + ex.Message);
                            LogError.logger.Error("Exception Deleting " + name + ". Stack Trace: " + ex.StackTrace);
                        }
                    }
                    stopwatch.Stop();
                    // The elapsed time covers only the per-name path.
                    LogError.logger.Info("Time for deleting " + stopwatch.ElapsedMilliseconds.ToString() + "ms. Deleted Features Name: " + deletedList.ToString2(",") + ", API.Globals.HoopsSegmentKeyIdentifier: " + HoopsSegmentKeyIdentifier.ToString() + ", deleteAll: " + deleteAll.ToString() + "Input Features Name: " + sName.ToString2(","));
                }

                // Refresh runs on both paths.
                RefreshHoopsView(Window.UpdateType.Default);

                return true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                LogError.logger.Error("Exception Input Details: " + sName.ToString2(",") + ", API.Globals.HoopsSegmentKeyIdentifier: " + HoopsSegmentKeyIdentifier.ToString() + ", deleteAll: " + deleteAll.ToString());
            }
            return false;
        }

        /// <summary>
        /// Renames the segment at root, optional parent type, iType, old_name to new_name, looking
        /// up each level without creating it. Example: iTypeParent INSTRUMENTS, iType CAD_MODEL and
        /// old_name "A" rename the segment at INSTRUMENTS / CAD_MODEL / A under the root; with NONE
        /// the iType segment is taken straight from the root. The view is not refreshed here.
        /// </summary>
        public static bool RenameHoopsSegment(API.Globals.HoopsSegmentKeyIdentifier iType, string old_name, string new_name, API.Globals.HoopsSegmentKeyIdentifier iTypeParent = API.Globals.HoopsSegmentKeyIdentifier.NONE)
        {
            try
            {
                // Null names end the call with false before any lookup.
                if (old_name == null || new_name == null)
                {
                    LogError.logger.Warn("One of the Input name is null");
                    return false;
                }
                HoopsSprocketControl.Canvas.GetFrontView();
                SegmentKey meshSegKey = Views.ToolGrid.RootSegmentKey;
                var parentSegKey = meshSegKey;
                if (iTypeParent != API.Globals.HoopsSegmentKeyIdentifier.NONE)
                {
                    parentSegKey = meshSegKey.Subsegment(iTypeParent.ToString(), false);
                }
                SegmentKey keySel = parentSegKey.Subsegment(iType.ToString(), false).Subsegment(old_name, false);
                try
                {
                    if (keySel != null)
                    {
                        // The returned name is discarded; the call lets an unusable key fail here
                        // and return false instead of reaching SetName.
                        keySel.Name();
                    }
                }
                catch (Exception)
                {
                    return false; //current key name search has error due to the HPS Key 4294967304 disposed error, no since to continue this search
                }
                // If SetName throws, the outer catch logs it and false is returned.
                keySel.SetName(new_name);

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
        /// This method controls visibility for Datums, and Dimensions.
        /// </summary>
        /// <param name="iTypes">Product(Datum Or Dimension)</param>
        /// <param name="sName">List of relationship names</param>
        /// <param name="ShowOrHide">Visibility on or off</param>
        public static bool ShowOrHideRelationshipSegments(List<API.Globals.HoopsSegmentKeyIdentifier> iTypes, List<string> sName, Boolean ShowOrHide)
        {
            try
            {
                SegmentKey relationShipSegKey = RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.RELATIONSHIPS.ToString(), false);
                int nameIndex = 0;
                foreach (var name in sName)
                {
                    try
                    {
                        // The postfix increment runs before the list is indexed, so nameIndex
                        // advances even when iTypes is too short and the indexer throws.
                        var iType = iTypes[nameIndex++];
                        var segKey = relationShipSegKey.Subsegment(iType.ToString(), false).Down(name, false).Down(API.Globals.HoopsSegmentKeyIdentifier.MODEL.ToString(), false);
                        if (segKey != null && segKey.Type() != HPS.Type.None)
                        {
                            // Faces and other geometry keep their current visibility.
                            segKey.GetVisibilityControl().SetLines(ShowOrHide).SetText(ShowOrHide);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Debug("Exception Message: " + ex.Message);
                        LogError.logger.Debug("Exception Stack Trace: " + ex.StackTrace);
                    }
                }

                RefreshHoopsView(Window.UpdateType.Refresh);

                // The condition means hiding or annotations enabled: hiding always hides
                // annotations too, while showing brings them back only when DisplayAnnotations is
                // on. Example: ShowOrHide true with DisplayAnnotations false leaves the
                // annotations as they are.
                if ((ShowOrHide && MeasureProSetting.MPSettings.FeatureProperties.DisplayAnnotations) || !ShowOrHide)
                {
                    ShowOrHideRelationshipAnnotations(iTypes, sName, ShowOrHide);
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
    }
}
