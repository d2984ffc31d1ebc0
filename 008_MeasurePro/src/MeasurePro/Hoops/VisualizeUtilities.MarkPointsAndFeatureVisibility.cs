/*
 * Draws and restyles objects in the HPS scene under ToolGrid.RootSegmentKey. Each kind of object
 * sits at root, then a segment named after a HoopsSegmentKeyIdentifier value, then a segment per
 * item name. This code builds mark points and a single rectangle overlay, rewrites existing text,
 * and deletes, hides, shows or recolours named segments by identifier. Feature annotations are
 * toggled through the same path scheme. Many methods first check ToolGrid.HoopsSprocketControl,
 * nearly all log and swallow exceptions through LogError, and most end with RefreshHoopsView so
 * the window redraws.
 */
using HPS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using API.Globals;
using Cylinder = HPS.Cylinder;
using static MeasurePro.DialoguesModels.MeasureProSetting;
using MeasurePro.Views;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Wrappers;
using Exception = System.Exception;
using Point = HPS.Point;
using Type = HPS.Type;

namespace MeasurePro.Hoops
{
    public partial class VisualizeUtilities
    {
        /// <summary>
        /// Will add mark point to hoops
        /// </summary>
        /// <param name="markpoint"></param>
        /// <param name="sName"></param>
        /// <param name="showConfidence"></param>
        public static void AddMarkPoint(tagMarkPoint markpoint, string sName, bool showConfidence)
        {
            // Builds one mark point as segment MARKPOINTS/sName with two children. MARKPOINT_BLACK
            // holds a flat circle and MARKPOINT_REFLECTIVE a capped cylinder, both centred on the
            // point and oriented by its normal. Every segment is fetched with create set to true.
            // A repeated sName therefore reuses the existing segments and inserts another circle
            // and cylinder into them rather than replacing the first pair.
            try
            {
                // Without the sprocket control there is no scene to draw into, so the mark point
                // is skipped without logging.
                if (ToolGrid.HoopsSprocketControl == null)
                {
                    return;
                }
                SegmentKey modelSegment = ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.MARKPOINTS.ToString(), true);

                // These settings sit on the shared MARKPOINTS parent, so the child segments of
                // every mark point inherit them.
                modelSegment.GetVisibilityControl().SetFaces(true).SetLights(false);

                SegmentKey msMarkPoint1 = modelSegment.Subsegment(sName, true);

                // height is half the cylinder length along the normal. Example: centre (10, 0, 0)
                // with unit normal (0, 0, 1) gives end points (10, 0, -0.1) and (10, 0, 0.1), a
                // disc 0.2 units thick. A non-unit normal scales that length with it.
                Double height = 0.1;
                Point3D dCenter = new Point3D(markpoint.m_Point[0], markpoint.m_Point[1], markpoint.m_Point[2]);
                SpatialVector3d dm_Normal = new SpatialVector3d(markpoint.m_Normal[0], markpoint.m_Normal[1], markpoint.m_Normal[2]);
                HPS.Point pPt1 = dCenter.Translate(-height * dm_Normal).ToHPSPoints;
                HPS.Point pPt2 = dCenter.Translate(height * dm_Normal).ToHPSPoints;

                // The black circle lies in the plane through the centre perpendicular to the
                // normal, halfway along the cylinder. Its radius is one unit larger than the
                // cylinder's: for m_Radius 3 the cylinder has radius 3 and the circle radius 4,
                // leaving a one-unit black rim around the cylinder.
                CircleKit kitCircle1 = new CircleKit();
                kitCircle1.SetCenter(dCenter.ToHPSPoints);
                kitCircle1.SetRadius((float)markpoint.m_Radius + 1);
                kitCircle1.SetNormal(dm_Normal.ToHPSVector);
                SegmentKey msMarkPoint2 = msMarkPoint1.Subsegment(HoopsSegmentKeyIdentifier.MARKPOINT_BLACK.ToString(), true);

                msMarkPoint2.InsertCircle(kitCircle1);
                msMarkPoint2.GetMaterialMappingControl().SetFaceColor(new RGBAColor(0f, 0f, 0f));
                // Both radii are equal, so the cylinder is straight, and capping both ends closes
                // it into a solid disc.
                CylinderKit kitCylinder1 = new CylinderKit();
                kitCylinder1.SetPoints(new HPS.Point[] { pPt1, pPt2 });
                kitCylinder1.SetCaps(Cylinder.Capping.Both);
                float fRadius = (float)markpoint.m_Radius;
                kitCylinder1.SetRadii(new float[] { fRadius, fRadius });
                SegmentKey msMarkPoint3 = msMarkPoint1.Subsegment(HoopsSegmentKeyIdentifier.MARKPOINT_REFLECTIVE.ToString(), true);
                msMarkPoint3.InsertCylinder(kitCylinder1);
                // With showConfidence the reflective part takes its colour from the confidence
                // bands. Otherwise it gets the same colour those bands give to a confidence of
                // exactly 1.
                if (showConfidence)
                {
                    msMarkPoint3.GetMaterialMappingControl().SetFaceColor(GetMarkPointColorFromConfidence(markpoint.m_Confidence));
                }
                else
                {
                    msMarkPoint3.GetMaterialMappingControl().SetFaceColor(new RGBAColor(255f, 255f, 255f));
                }
                // Only the MARKPOINTS branch, not the whole root, is handed to FitView. create is
                // false here because the first step already made the segment.
                FitView(ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.MARKPOINTS.ToString(), false), null);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Maps a confidence to one of three face colours in fixed bands: exactly 1, at least 0.5,
        /// and anything lower. Examples: 1.0 gives the first colour, 0.75 and 0.5 the second, 0.3
        /// the third. 0.999 falls in the second band because the first test is an exact equality,
        /// and NaN fails both comparisons and lands in the third.
        /// </summary>
        private static RGBAColor GetMarkPointColorFromConfidence(double confidence)
        {
            try
            {
                if (confidence == 1)
                {
                    return new RGBAColor(255f, 255f, 255f);
                }

                else if (confidence >= 0.5)
                {
                    return new RGBAColor(0f, 255f, 0f);
                }
                else
                {
                    return new RGBAColor(0f, 0f, 255f);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // Reached only if building a colour threw; the default RGBAColor is returned after
            // logging.
            return new RGBAColor();
        }

        /// <summary>
        /// Update the mark point Color
        /// </summary>
        /// <param name="segmentName"> Segment name of the mark point</param>
        /// <param name="confidence"> Confidence of the mark point</param>
        public static void UpdateMarkPoint(string segmentName, double confidence)
        {
            // Recolours the reflective cylinder of an existing mark point, found by the names
            // AddMarkPoint gave it. The black rim is left as it is.
            try
            {
                if (ToolGrid.HoopsSprocketControl == null)
                {
                    return;
                }

                // The MARKPOINTS parent is created if missing and gets the same face and light
                // settings as in AddMarkPoint. The mark point and its child are looked up with
                // create false, so an unknown segmentName adds no segments.
                SegmentKey modelSegment = ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.MARKPOINTS.ToString(), true);

                modelSegment.GetVisibilityControl().SetFaces(true).SetLights(false);
                SegmentKey msMarkPoint1 = modelSegment.Subsegment(segmentName, false);
                SegmentKey msMarkPoint3 = msMarkPoint1.Subsegment(HoopsSegmentKeyIdentifier.MARKPOINT_REFLECTIVE.ToString(), false);
                // The same banding as AddMarkPoint applies, so confidence 1 here gives the colour
                // AddMarkPoint uses when confidence display is off.
                var faceColor = GetMarkPointColorFromConfidence(confidence);
                msMarkPoint3.GetMaterialMappingControl().SetFaceColor(faceColor);
                RefreshHoopsView();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public static void ClearMarkPoints()
        {
            try
            {
                if (ToolGrid.HoopsSprocketControl == null)
                {
                    return;
                }
                SegmentKey modelSegment = ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.MARKPOINTS.ToString(), false);
                // Flush removes everything found in MARKPOINTS and below it, so all mark points go
                // in one call before the view is refreshed.
                modelSegment.Flush(Search.Type.Everything, Search.Space.Subsegments);
                RefreshHoopsView();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns 0 after setting face visibility on the MARKPOINTS branch, and -1 when there is
        /// no sprocket control or an exception was logged.
        /// </summary>
        public static int ShowOrHideMarkPoints(bool showHide)
        {
            try
            {
                if (ToolGrid.HoopsSprocketControl == null)
                {
                    return -1;
                }
                // With create true, MARKPOINTS is made if absent, so the check below passes even
                // before any mark point exists. AddMarkPoint and UpdateMarkPoint set faces back to
                // visible on this same segment, so a hide lasts only until one of them runs.
                SegmentKey modelSegment = ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.MARKPOINTS.ToString(), true);

                if (modelSegment != null && modelSegment.Type() != Type.None)
                {
                    modelSegment.GetVisibilityControl().SetFaces(showHide);
                    RefreshHoopsView();

                    return 0;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return -1;
        }

        /// <summary>
        /// Rewrites the text items stored directly in root/iType/segment_name. Either each item
        /// becomes new_name as a whole, or, when update_just_the_name is set with a non-empty
        /// old_name, each occurrence of old_name inside the item is replaced.
        /// </summary>
        public static void EditText(string segment_name, HoopsSegmentKeyIdentifier iType, string new_name, string old_name = "", bool update_just_the_name = false)
        {
            try
            {
                try
                {
                    // Both lookups use create false, so an unknown iType group or segment_name
                    // adds nothing to the scene.
                    SegmentKey textSegment = ToolGrid.RootSegmentKey.Subsegment(iType.ToString(), false).Subsegment(segment_name, false);
                    SearchResults result = null;
                    // SegmentOnly limits the search to this segment, so text in child segments is
                    // not edited. count is the number of hits; when it is 0 the loop and the
                    // refresh are skipped.
                    UInt64 count = textSegment.Find(Search.Type.Text, Search.Space.SegmentOnly, out result);
                    SearchResultsIterator si = result.GetIterator();
                    if (count > 0)
                    {
                        while (si.IsValid())
                        {
                            var key = si.GetItem();
                            key.Type();
                            var TypeCurrent = key.Type();
                            // Only TextKey hits are edited; other item types are passed over.
                            if (TypeCurrent == HPS.Type.TextKey)
                            {
                                HPS.TextKey txtKey = new TextKey(key);
                                string text;
                                txtKey.ShowText(out text);

                                // Empty text items are left as they are.
                                if (text.Length > 0)
                                {
                                    // Example: text "Plane1 Flatness" with old_name "Plane1" and
                                    // new_name "Plane2" becomes "Plane2 Flatness" in partial mode.
                                    // In full mode, or with old_name empty, it becomes just
                                    // "Plane2".
                                    string replacement = new_name;
                                    if (update_just_the_name && !string.IsNullOrEmpty(old_name))
                                    {
                                        // Each text item gets its own replacement, built from its
                                        // own text and the caller's new_name.
                                        replacement = text.Replace(old_name, new_name);
                                    }
                                    // The old text is deleted in full before the new one is
                                    // inserted at position 0, so the item ends up holding exactly
                                    // the replacement.
                                    txtKey.EditTextByDeletion(0, 0, (UInt64)text.Length);
                                    txtKey.EditTextByInsertion(0, 0, (UInt64)replacement.Length, replacement);
                                }
                            }


                            // Advancing the iterator here moves the loop on to the next hit; the
                            // loop ends once the iterator is no longer valid.
                            si.Next();
                        }
                        // One refresh follows all the text edits, not one per item.
                        RefreshHoopsView(HPS.Window.UpdateType.Refresh);
                    }
                }
                catch (System.Exception ex)
                {
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: " + "Name: " + segment_name);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Will Draw a rectangle using two lists of two opposite corner 3dpoints
        /// </summary>
        /// <param name="topleft_rightbottom"></param>
        /// <param name="topright_leftbottom"></param>
        public static void DrawRectangle(List<Point3D> topleft_rightbottom, List<Point3D> topright_leftbottom)
        {
            // Replaces the RECTANGLE_PATH overlay with a single filled four-corner polygon. Each
            // list must hold exactly two points, the two ends of one diagonal.
            try
            {
                if (ToolGrid.HoopsSprocketControl == null)
                {
                    LogError.logger.Warn("ToolGrid.ctrl is null.");
                    return;
                }
                // Any list not holding exactly two points is rejected with a warning, so three or
                // more points are refused as well as fewer.
                if (topleft_rightbottom == null || topleft_rightbottom.Count != 2 || topright_leftbottom == null || topright_leftbottom.Count != 2)
                {
                    LogError.logger.Warn("input is null or Size Less than 2.");
                    return;
                }

                var rectangle = "RectanglePath";
                var frontView = ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();
                SegmentKey RectanglePath = ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.RECTANGLE_PATH.ToString());
                // Flushing the parent first removes the rectangle from an earlier call, so at most
                // one rectangle is shown.
                RectanglePath.Flush();
                SegmentKey RectanglePath1 = RectanglePath.Subsegment(rectangle, true);
                // The corners alternate between the two diagonals so the polygon walks round the
                // outline: top-left, top-right, bottom-right, bottom-left. Example: diagonals
                // [(0,1,0),(1,0,0)] and [(1,1,0),(0,0,0)] give (0,1,0), (1,1,0), (1,0,0), (0,0,0).
                // Taking both points of one list in a row would draw a crossed shape instead.
                Point[] pts = new Point[4];
                // Each coordinate is cast to float because HPS points are built from
                // single-precision values.
                pts[0] = new Point((float)topleft_rightbottom[0].X, (float)topleft_rightbottom[0].Y, (float)topleft_rightbottom[0].Z);
                pts[1] = new Point((float)topright_leftbottom[0].X, (float)topright_leftbottom[0].Y, (float)topright_leftbottom[0].Z);
                pts[2] = new Point((float)topleft_rightbottom[1].X, (float)topleft_rightbottom[1].Y, (float)topleft_rightbottom[1].Z);
                pts[3] = new Point((float)topright_leftbottom[1].X, (float)topright_leftbottom[1].Y, (float)topright_leftbottom[1].Z);

                RectanglePath1.InsertPolygon(pts);

                RectanglePath1.GetVisibilityControl().SetFaces(true);
                RectanglePath1.GetEdgeAttributeControl().SetWeight(10f);
                // These colours use 0 to 1 channels: white edges of weight 10 around a light blue
                // fill.
                RectanglePath1.GetMaterialMappingControl().SetEdgeColor(new RGBAColor(1f, 1f, 1f));
                RectanglePath1.GetMaterialMappingControl().SetFaceColor(new RGBAColor(0.32f, 0.78f, 0.95f));
                RefreshHoopsView();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        public static void ClearRectangle()
        {
            // Empties the RECTANGLE_PATH segment that DrawRectangle fills, after checking that the
            // key refers to a real segment.
            try
            {
                if (ToolGrid.HoopsSprocketControl == null)
                {
                    LogError.logger.Warn("ToolGrid.ctrl is null.");
                    return;
                }
                var frontView = ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();
                SegmentKey RectanglePath = ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.RECTANGLE_PATH.ToString());
                if (RectanglePath != null && RectanglePath.Type() != Type.None)
                {
                    RectanglePath.Flush();
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public static void MovePointCloudsToNewLocation(string sName, float[] fMatrix)
        {
            try
            {
                if (ToolGrid.HoopsSprocketControl == null)
                {
                    LogError.logger.Warn("ToolGrid.ctrl is null.");

                    return;
                }
                var frontView = ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();
                // Resolves the point cloud segment POINT_CLOUD/sName and then requests a view
                // refresh. A failure is logged together with sName.
                SegmentKey RootSegmentKey = ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.POINT_CLOUD.ToString());
                SegmentKey msMainPointClouds = RootSegmentKey.Subsegment(sName);
                RefreshHoopsView();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: " + "Name: " + sName);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        //Parallel

        public static bool UpdateHoopsSegments(HoopsOperation iOperation, HoopsSegmentKeyIdentifier iType,
                                            List<string> sName, HoopsSegmentKeyIdentifier iTypeParent = HoopsSegmentKeyIdentifier.NONE)
        {
            // Applies one operation to every named segment under root/iType. Names are first
            // resolved to keys in parallel, then the operation runs over the keys on the calling
            // thread. Returns false for a null or empty name list, or when an exception reaches
            // the outer handler. Otherwise it returns true, even if no name matched.
            try
            {
                if (sName == null || !sName.Any())
                {
                    LogError.logger.Warn("input is null or size Less than 1.");
                    return false;
                }

                // Keys are collected from several threads, so each Add holds the list's lock,
                // since List<T> is not safe for concurrent writes. Keys arrive in completion
                // order, so the operations below do not follow the order of sName.
                List<SegmentKey> segmentKeys = new List<SegmentKey>(sName.Count);
                var frontView = ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();
                var modelKey = ToolGrid.RootSegmentKey;
                Parallel.ForEach(sName, segment_name =>
                {
                    try
                    {
                        var msSearchPoints = iType.ToString();
                        // A name whose key has Type() None is left out. A lookup that throws is
                        // logged for that name alone, and the other names are still resolved.
                        var seg = modelKey.Subsegment(iType.ToString(), false).Down(segment_name);
                        if (seg.Type() != Type.None)
                        {
                            lock (segmentKeys)
                            {
                                segmentKeys.Add(seg);
                            }
                        }
                    }
                    catch (KeyNotFoundException e)
                    {
                        LogError.logger.Error("KeyNotFoundException Message: " + e.Message);
                        LogError.logger.Error("KeyNotFoundException Stack Trace: " + e.StackTrace);
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Error("Exception Message: " + ex.Message);
                        LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                    }
                });

                switch (iOperation)
                {
                    case HoopsOperation.Delete:
                        {
                            foreach (SegmentKey segmentKey in segmentKeys)
                            {
                                segmentKey.Flush();
                            }
                            break;
                        }
                    // Hide switches off a different set of attributes per identifier. Identifiers
                    // without their own branch, such as FRAME, lose every attribute listed in the
                    // last branch.
                    case HoopsOperation.Hide:
                        {
                            foreach (SegmentKey segmentKey in segmentKeys)
                            {
                                if (iType == HoopsSegmentKeyIdentifier.POINT_CLOUD)
                                {
                                    // The visibility change is applied only when UnsetHideShow
                                    // returns 1. Its argument is the name of the segment the
                                    // loop is on.
                                    int count = UnsetHideShow(segmentKey.Name(), false);
                                    if (count == 1)
                                        segmentKey.GetVisibilityControl().SetVertices(false).SetLines(false);
                                }
                                else if (iType == HoopsSegmentKeyIdentifier.CAD_MODEL)
                                {
                                    segmentKey.GetVisibilityControl().SetFaces(false).SetLines(false);
                                }
                                else if (iType == HoopsSegmentKeyIdentifier.INSTRUMENTS)
                                {
                                    segmentKey.GetVisibilityControl().SetFaces(false);
                                }
                                else if (iType == HoopsSegmentKeyIdentifier.MESH)
                                {
                                    segmentKey.GetVisibilityControl().SetFaces(false).SetText(false);
                                }
                                else
                                {
                                    segmentKey.GetVisibilityControl().SetVertices(false).SetMarkers(false).SetEdges(false).SetFaces(false).SetText(false).SetLines(false).SetCutFaces(false).SetCutEdges(false).SetShadows(false);
                                }
                            }
                            break;
                        }
                    // Show has no fallback branch: for an identifier not listed below, the keys
                    // are found but nothing is changed.
                    case HoopsOperation.Show:
                        {
                            foreach (SegmentKey segmentKey in segmentKeys)
                            {
                                if (iType == HoopsSegmentKeyIdentifier.FRAME)
                                {
                                    segmentKey.GetVisibilityControl().SetVertices(true).SetFaces(true);
                                }
                                else if (iType == HoopsSegmentKeyIdentifier.CAD_MODEL)
                                {
                                    segmentKey.GetVisibilityControl().SetFaces(true).SetLines(true);
                                }
                                else if (iType == HoopsSegmentKeyIdentifier.INSTRUMENTS)
                                {
                                    segmentKey.GetVisibilityControl().SetFaces(true);
                                    var coneName = segmentKey.Subsegment(segmentKey.Name() + Constants.RangeConeUp, false).Name();
                                }
                                else if (iType == HoopsSegmentKeyIdentifier.FEATURE_POINT)
                                {
                                    segmentKey.GetVisibilityControl().SetText(true).SetMarkers(true);
                                }
                                else if (iType == HoopsSegmentKeyIdentifier.POINT_CLOUD)
                                {
                                    // As with Hide, the segment's own name decides the count, and
                                    // only a count of 1 turns vertices and lines back on and
                                    // refreshes at once.
                                    int count = UnsetHideShow(segmentKey.Name(), true);
                                    if (count == 1)
                                    {
                                        segmentKey.GetVisibilityControl().SetVertices(true).SetLines(true);
                                        RefreshHoopsView(HPS.Window.UpdateType.Refresh);
                                    }
                                }
                                else if (iType == HoopsSegmentKeyIdentifier.NORMAL_LINES)
                                {
                                    segmentKey.GetVisibilityControl().SetLines(true);
                                }
                                else if (iType == HoopsSegmentKeyIdentifier.HIGH_LIGHTED)
                                {
                                    segmentKey.GetVisibilityControl().SetVertices(true).SetMarkers(true).SetEdges(false).SetFaces(false).SetLines(true);
                                }
                                else if (iType == HoopsSegmentKeyIdentifier.SIMULATION)
                                {
                                    segmentKey.GetVisibilityControl().SetFaces(true);
                                }
                                else if (iType == HoopsSegmentKeyIdentifier.RS_VOLUME)
                                {
                                    // For RS_VOLUME the first requested name, not the key being
                                    // visited, picks the style for all keys. RS_VOLUME shows edges
                                    // and faces, DIRECTION shows faces only, and any other first
                                    // name leaves the keys unchanged.
                                    if (sName[0] == HoopsSegmentKeyIdentifier.RS_VOLUME.ToString())
                                        segmentKey.GetVisibilityControl().SetVertices(false).SetEdges(true).SetFaces(true);
                                    else if (sName[0] == HoopsSegmentKeyIdentifier.DIRECTION.ToString())
                                        segmentKey.GetVisibilityControl().SetVertices(false).SetEdges(false).SetFaces(true);
                                }
                                else if (iType == HoopsSegmentKeyIdentifier.GENERATED_PATH)
                                {
                                    segmentKey.GetVisibilityControl().SetVertices(true).SetMarkers(true).SetEdges(false).SetFaces(true).SetText(true).SetLines(true);
                                }
                                else if (iType == HoopsSegmentKeyIdentifier.MESH)
                                {
                                    segmentKey.GetVisibilityControl().SetFaces(true).SetText(true);
                                }
                            }
                            break;
                        }
                    // ChangeColor only acts on point clouds. For other identifiers it goes
                    // straight to the refresh and still returns true.
                    case HoopsOperation.ChangeColor:
                        {
                            if (iType == HoopsSegmentKeyIdentifier.POINT_CLOUD)
                            {
                                foreach (SegmentKey segmentKey in segmentKeys)
                                {
                                    // Red, Green and Blue are divided by 255 to give HPS channel
                                    // values; for example 255, 128 and 0 become 1.0, about 0.502
                                    // and 0.0.
                                    RGBColor newColor = new RGBColor(Red / 255.0f, Green / 255.0f, Blue / 255.0f);
                                    SearchResults result = null;
                                    segmentKey.Find(Search.Type.Shell, Search.Space.SegmentOnly, out result);
                                    var searchItr = result.GetIterator();
                                    while (searchItr.IsValid())
                                    {
                                        var key = searchItr.GetItem();
                                        if (key.Type() == HPS.Type.ShellKey)
                                        {
                                            var shellKey = new ShellKey(key);
                                            // Every vertex index from 0 to the point count minus
                                            // one is listed, so the whole shell takes the new
                                            // colour. A shell of 4 points gets the indices 0, 1,
                                            // 2, 3.
                                            var buffersize = shellKey.GetPointCount();
                                            var indexarray = new UInt64[buffersize];
                                            for (UInt64 nIndex = 0; nIndex < buffersize; nIndex++)
                                            {
                                                indexarray[nIndex] = nIndex;
                                            }
                                            shellKey.SetVertexRGBColorsByList(indexarray, newColor, Shell.Component.Vertices);
                                        }
                                        searchItr.Next();
                                    }
                                }
                            }
                            break;
                        }
                    default:
                        break;
                }

                // A single refresh follows every operation, including Delete and Hide, which do
                // not refresh per key.
                RefreshHoopsView(HPS.Window.UpdateType.Refresh);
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
        /// Walks sName with a running index count that also picks the matching entries of iTypes
        /// and normalVizShowOrHide. Each feature segment is found by its kind, and the attributes
        /// that kind draws with are switched. Each item runs in its own try, so a failing item is
        /// logged at Debug level and the loop goes on.
        /// </summary>
        public static bool ShowOrHideFeatureSegments(List<HoopsSegmentKeyIdentifier> iTypes, List<string> sName, List<bool> normalVizShowOrHide, bool ShowOrHide)
        {
            try
            {
                SegmentKey sKey = ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.FEATURES.ToString(), false);
                var count = 0;
                foreach (var item in sName)
                {
                    try
                    {

                        var iType = iTypes[count];
                        SegmentKey segmentKey = null;
                        // Most kinds live under FEATURES/<kind>/<name>. HIGH_LIGHTED items sit one
                        // level deeper under FEATURE_LINE, and FEATURE_POINT items are found
                        // directly under the root.
                        if (iType == HoopsSegmentKeyIdentifier.HIGH_LIGHTED)
                        {
                            segmentKey = sKey.Subsegment(HoopsSegmentKeyIdentifier.FEATURE_LINE.ToString(), false).Subsegment(iType.ToString(), false).Down(item, false);
                        }
                        else if (iType == HoopsSegmentKeyIdentifier.FEATURE_POINT)
                        {
                            segmentKey = ToolGrid.RootSegmentKey.Subsegment(iType.ToString(), false).Down(item, false);
                        }
                        else
                        {
                            segmentKey = sKey.Subsegment(iType.ToString(), false).Down(item, false);
                        }
                        if (segmentKey != null && segmentKey.Type() != Type.None)
                        {
                            if (iType == HoopsSegmentKeyIdentifier.FEATURE_CIRCLE)
                            {
                                // A circle's normal vector always hides with the circle. On show
                                // it takes the per-item flag as given, so a false flag hides the
                                // vector even while the circle is shown.
                                segmentKey.GetVisibilityControl().SetEdges(ShowOrHide).SetText(ShowOrHide);
                                SegmentKey normalVector = segmentKey.Subsegment(HoopsSegmentKeyIdentifier.FEATURE_NORMAL_VECTOR.ToString(), false);
                                if (normalVector != null && normalVector.Type() != Type.None)
                                {
                                    if (!ShowOrHide)
                                        normalVector.GetVisibilityControl().SetFaces(ShowOrHide);
                                    if (ShowOrHide && normalVizShowOrHide != null && normalVizShowOrHide.Count > count)
                                        normalVector.GetVisibilityControl().SetFaces(normalVizShowOrHide[count]);
                                }
                            }
                            else if (iType == HoopsSegmentKeyIdentifier.FEATURE_CYLINDER ||
                                            iType == HoopsSegmentKeyIdentifier.FEATURE_SPHERE
                                            || iType == HoopsSegmentKeyIdentifier.FEATURE_CONE)
                            {
                                segmentKey.GetVisibilityControl().SetEdges(ShowOrHide).SetText(ShowOrHide);
                            }
                            else if (iType == HoopsSegmentKeyIdentifier.FEATURE_PLANE)
                            {
                                // Plane, slot and rectangle handle the flag differently from
                                // circle. On show their normal vector is turned on only when the
                                // flag is true; a false or missing flag leaves its earlier
                                // visibility in place. Example: a false flag after an earlier hide
                                // keeps it hidden, and after an earlier show keeps it shown.
                                segmentKey.GetVisibilityControl().SetFaces(ShowOrHide).SetText(ShowOrHide).SetEdges(ShowOrHide);
                                SegmentKey normalVector = segmentKey.Subsegment(HoopsSegmentKeyIdentifier.FEATURE_NORMAL_VECTOR.ToString(), false);
                                if (normalVector != null && normalVector.Type() != Type.None)
                                {
                                    if (!ShowOrHide)
                                        normalVector.GetVisibilityControl().SetFaces(ShowOrHide);
                                    if (ShowOrHide && normalVizShowOrHide != null && normalVizShowOrHide.Count > count && normalVizShowOrHide[count])
                                        normalVector.GetVisibilityControl().SetFaces(ShowOrHide);
                                }
                            }
                            else if (iType == HoopsSegmentKeyIdentifier.FEATURE_POINT)
                            {
                                // Feature points switch every geometry kind they may carry:
                                // markers, text, vertices, edges and faces.
                                segmentKey.GetVisibilityControl().SetMarkers(ShowOrHide).SetText(ShowOrHide).SetVertices(ShowOrHide).SetEdges(ShowOrHide).SetFaces(ShowOrHide);
                            }
                            else if (iType == HoopsSegmentKeyIdentifier.FEATURE_LINE
                                            || iType == HoopsSegmentKeyIdentifier.FEATURE_POLY_LINE)
                            {
                                segmentKey.GetVisibilityControl().SetLines(ShowOrHide).SetText(ShowOrHide).SetVertices(ShowOrHide).SetEdges(ShowOrHide);
                            }
                            else if (iType == HoopsSegmentKeyIdentifier.FEATURE_SLOT)
                            {
                                segmentKey.GetVisibilityControl().SetLines(ShowOrHide).SetMarkers(ShowOrHide).SetText(ShowOrHide);
                                SegmentKey normalVector = segmentKey.Subsegment(HoopsSegmentKeyIdentifier.FEATURE_NORMAL_VECTOR.ToString(), false);
                                if (normalVector != null && normalVector.Type() != Type.None)
                                {
                                    if (!ShowOrHide)
                                        normalVector.GetVisibilityControl().SetFaces(ShowOrHide);
                                    if (ShowOrHide && normalVizShowOrHide != null && normalVizShowOrHide.Count > count && normalVizShowOrHide[count])
                                        normalVector.GetVisibilityControl().SetFaces(ShowOrHide);
                                }
                            }
                            else if (iType == HoopsSegmentKeyIdentifier.RELATIONSHIPS_DISTANCE)
                            {
                                segmentKey.GetVisibilityControl().SetLines(ShowOrHide).SetText(ShowOrHide);
                            }
                            else if (iType == HoopsSegmentKeyIdentifier.FEATURE_EDGE)
                            {
                                segmentKey.GetVisibilityControl().SetLines(ShowOrHide).SetVertices(ShowOrHide).SetText(ShowOrHide);
                            }
                            else if (iType == HoopsSegmentKeyIdentifier.FEATURE_NURBS_LINE)
                            {
                                segmentKey.GetVisibilityControl().SetLines(ShowOrHide).SetText(ShowOrHide);
                            }
                            else if (iType == HoopsSegmentKeyIdentifier.FEATURE_RECTANGLE)
                            {
                                segmentKey.GetVisibilityControl().SetEdges(ShowOrHide).SetMarkers(ShowOrHide).SetText(ShowOrHide);
                                SegmentKey normalVector = segmentKey.Subsegment(HoopsSegmentKeyIdentifier.FEATURE_NORMAL_VECTOR.ToString(), false);
                                if (normalVector != null && normalVector.Type() != Type.None)
                                {
                                    if (!ShowOrHide)
                                        normalVector.GetVisibilityControl().SetFaces(ShowOrHide);
                                    if (ShowOrHide && normalVizShowOrHide != null && normalVizShowOrHide.Count > count && normalVizShowOrHide[count])
                                        normalVector.GetVisibilityControl().SetFaces(ShowOrHide);
                                }
                            }

                        }
                        count++;
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Debug("Exception Message: " + ex.Message);
                        LogError.logger.Debug("Exception Stack Trace: " + ex.StackTrace);
                    }
                }
                // Segment visibility is refreshed before annotations are handled; the annotation
                // call refreshes again on its own.
                RefreshHoopsView(HPS.Window.UpdateType.Refresh);
                // A hide always reaches the annotations, but a show does only while the
                // DisplayAnnotations setting is on. With the setting off, a shown feature leaves
                // its annotations untouched. The method returns true whatever that call returns.
                if ((ShowOrHide && MPSettings.FeatureProperties.DisplayAnnotations) || !ShowOrHide)
                    ShowOrHideFeatureAnnotations(iTypes, sName, ShowOrHide);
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
        /// Sets the visibility of the ANNOTATIONS child of each named feature, paired by position
        /// with iTypes. count is advanced as it is read, so each name stays paired with its own
        /// type even if that item throws later.
        /// </summary>
        public static bool ShowOrHideFeatureAnnotations(List<HoopsSegmentKeyIdentifier> iTypes, List<string> sName, bool ShowOrHide)
        {
            try
            {
                var count = 0;
                foreach (var item in sName)
                {
                    try
                    {
                        var iType = iTypes[count++];
                        SegmentKey sKey = ToolGrid.RootSegmentKey;
                        if (iType != HoopsSegmentKeyIdentifier.FEATURE_POINT)
                            sKey = sKey.Subsegment(HoopsSegmentKeyIdentifier.FEATURES.ToString(), false);
                        // FEATURE_POINT annotations sit under
                        // root/FEATURE_POINT/<name>/ANNOTATIONS. Every other kind sits under
                        // root/FEATURES/<kind>/<name>/ANNOTATIONS.
                        sKey = sKey.Subsegment(iType.ToString(), false).Down(item, false).Subsegment(HoopsSegmentKeyIdentifier.ANNOTATIONS.ToString(), false);
                        if (sKey != null && sKey.Type() != Type.None)
                        {
                            // A show request is replaced by the current DisplayAnnotations value,
                            // so with that setting off a show call hides the annotations. A hide
                            // request stays false.
                            if (ShowOrHide)
                            {
                                ShowOrHide = MPSettings.FeatureProperties.DisplayAnnotations;
                            }
                            // Text, leader lines, edges, faces, lines and generic edges are
                            // switched together so every part of an annotation follows the one
                            // value.
                            sKey.GetVisibilityControl().SetText(ShowOrHide).SetLeaderLines(ShowOrHide).SetEdges(ShowOrHide).SetFaces(ShowOrHide).SetLines(ShowOrHide).SetGenericEdges(ShowOrHide);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Debug("Exception Message: " + ex.Message);
                        LogError.logger.Debug("Exception Stack Trace: " + ex.StackTrace);
                    }
                }
                RefreshHoopsView(HPS.Window.UpdateType.Refresh);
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
        /// Shows or hides the annotations of every feature under the given segment groups (feature
        /// points directly under the root, the other kinds under FEATURES).
        /// </summary>
        public static bool ShowAllAnnotations(List<HoopsSegmentKeyIdentifier> iTypes, bool ShowOrHide)
        {
            // Distinct keeps a kind listed more than once from being processed twice; for example
            // {FEATURE_PLANE, FEATURE_PLANE, FEATURE_POINT} visits two groups.
            try
            {
                foreach (HoopsSegmentKeyIdentifier iType in iTypes.Distinct())
                {
                    SegmentKey group = ToolGrid.RootSegmentKey;
                    if (iType != HoopsSegmentKeyIdentifier.FEATURE_POINT)
                        group = group.Subsegment(HoopsSegmentKeyIdentifier.FEATURES.ToString(), false);
                    group = group.Subsegment(iType.ToString(), false);
                    // Kinds with no group segment in the scene are skipped rather than treated as
                    // an error.
                    if (group == null || group.Type() == Type.None)
                        continue;
                    // The names of the group's direct children serve as the feature names, and a
                    // null result counts as no children. They are passed with a list repeating the
                    // same kind, the parallel-list shape ShowOrHideFeatureAnnotations expects,
                    // which refreshes once per group.
                    group.ShowSubsegments(out SegmentKey[] features);
                    List<string> names = (features ?? new SegmentKey[0]).Select(feature => feature.Name()).ToList();
                    ShowOrHideFeatureAnnotations(Enumerable.Repeat(iType, names.Count).ToList(), names, ShowOrHide);
                }
                // true is returned even when every group was skipped.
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
        /// Shows or hides the annotations of all feature points and all features.
        /// </summary>
        public static bool ShowAllAnnotations(bool ShowOrHide)
        {
            // FEATURE_POINT is always included because feature points live directly under the
            // root, not as children of FEATURES.
            List<HoopsSegmentKeyIdentifier> iTypes = new List<HoopsSegmentKeyIdentifier> { HoopsSegmentKeyIdentifier.FEATURE_POINT };
            SegmentKey features = ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.FEATURES.ToString(), false);
            if (features != null && features.Type() != Type.None)
            {
                features.ShowSubsegments(out SegmentKey[] groups);
                foreach (SegmentKey group in groups ?? new SegmentKey[0])
                {
                    // Only child names that parse as a HoopsSegmentKeyIdentifier are kept; other
                    // names are ignored. This Enum.TryParse overload matches names
                    // case-sensitively and also accepts numeric strings.
                    if (Enum.TryParse(group.Name(), out HoopsSegmentKeyIdentifier iType))
                        iTypes.Add(iType);
                }
            }
            // This overload has no try block, so an exception from the lookups above reaches the
            // caller; the list overload catches its own.
            return ShowAllAnnotations(iTypes, ShowOrHide);
        }
    }
}
