/*
 * Edits the HOOPS Visualize (HPS) scene held under RootSegmentKey. It toggles, clears and renames
 * relationship annotation segments, moves and scales CAD and instrument segments, builds
 * instrument range geometry (cones, spheres and numbered rings of circles), recolours point clouds
 * and shows or hides auto-extracted CAD features. Each method walks from RootSegmentKey through
 * named subsegments: a category identifier, then an object name, then sometimes a sub-category. It
 * changes visibility, material or the modelling matrix and then usually calls RefreshHoopsView.
 * AddRangeCircleForInstrument and UpdateRangeCircleForInstrument return how many numbered circle
 * segments they made, and ShowHideRangeViz needs that count later. Exceptions are caught and
 * logged through the shared logger, then reported as a false result or silently dropped.
 */
using API.Globals;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using MeasurePro.DialoguesModels;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using static MeasurePro.Utilities.ErrorHandle.LogError;
using static MeasurePro.Views.ToolGrid;

namespace MeasurePro.Hoops
{
    public partial class VisualizeUtilities
    {
        /// <summary>
        /// Shows or hides the annotations of several relationships in one pass. iTypes and sName
        /// are parallel lists: entry k of sName is looked up under the category at iTypes[k]. A
        /// "show" request is honoured only when the DisplayAnnotations setting is on, while "hide"
        /// always hides. A failure on one entry is logged at Debug and the loop moves on. The
        /// method returns true whenever the loop as a whole completes, even if some entries failed.
        /// </summary>
        public static bool ShowOrHideRelationshipAnnotations(List<HoopsSegmentKeyIdentifier> iTypes, List<string> sName, bool ShowOrHide)
        {
            try
            {
                // The false argument asks for an existing segment rather than creating one, so a
                // missing RELATIONSHIPS branch is not added to the scene here.
                HPS.SegmentKey relationshipsSegmentKey = RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.RELATIONSHIPS.ToString(), false);
                int counter = 0;
                foreach (string sNames in sName)
                {
                    try
                    {
                        // The counter advances before the lookup. If iTypes is shorter than sName,
                        // this and every later entry throw here and are only logged.
                        HoopsSegmentKeyIdentifier segmentKeyIdentifier = iTypes[counter++];
                        // The resulting path is RELATIONSHIPS / category / relationship name /
                        // ANNOTATIONS.
                        var localSegmentKey = relationshipsSegmentKey.Subsegment(segmentKeyIdentifier.ToString(), false).Down(sNames, false).Subsegment(HoopsSegmentKeyIdentifier.ANNOTATIONS.ToString(), false);
                        // The Type check skips relationships whose annotation segment does not
                        // exist, so nothing is changed for them.
                        if (localSegmentKey != null && localSegmentKey.Type() != HPS.Type.None)
                        {
                            if (ShowOrHide)
                            {
                                // This overwrites the parameter itself. If DisplayAnnotations is
                                // false, ShowOrHide stays false for every later entry as well.
                                // With the setting on and ShowOrHide true, every found entry is
                                // shown.
                                ShowOrHide = MeasureProSetting.MPSettings.FeatureProperties.DisplayAnnotations;
                            }
                            // All six geometry kinds get the same flag, so text, leader lines,
                            // edges, faces, lines and generic edges always switch together.
                            localSegmentKey.GetVisibilityControl().SetText(ShowOrHide)
                                .SetLeaderLines(ShowOrHide)
                                .SetEdges(ShowOrHide)
                                .SetFaces(ShowOrHide)
                                .SetLines(ShowOrHide)
                                .SetGenericEdges(ShowOrHide);
                        }
                    }
                    catch (Exception err)
                    {
                        logger.Debug($"Exception Message: {err.Message}");
                        logger.Debug($"Exception Stack Trace: {err.StackTrace}");
                    }
                }
                // The refresh runs once after the loop rather than once per entry.
                RefreshHoopsView(HPS.Window.UpdateType.Refresh);
                return true;
            }
            catch (Exception err)
            {
                logger.Error($"Exception Message: {err.Message}");
                logger.Error($"Exception Stack Trace: {err.StackTrace}");
            }
            // Reached only when something outside the per-entry try fails, such as a null sName
            // list or the root lookup throwing.
            return false;
        }

        /// <summary>
        /// Clears the scene segments of several relationships. It uses the same parallel-list
        /// pairing of iTypes and sName as ShowOrHideRelationshipAnnotations. Per-entry failures are
        /// logged at Debug and skipped. The result is true unless the outer setup or the final
        /// refresh throws.
        /// </summary>
        public static bool DeleteRelationshipSegments(List<HoopsSegmentKeyIdentifier> iTypes, List<string> sName)
        {
            try
            {
                HPS.SegmentKey relationshipsSegmentKey = RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.RELATIONSHIPS.ToString(), false);
                // Times the whole loop for the Debug log below.
                Stopwatch stopwatch = Stopwatch.StartNew();
                int counter = 0;
                foreach (string sNames in sName)
                {
                    try
                    {
                        HoopsSegmentKeyIdentifier segmentKeyIdentifier = iTypes[counter++];
                        HPS.SegmentKey localSegmentKey = null;
                        // The path is RELATIONSHIPS / category / relationship name, one level
                        // above the ANNOTATIONS segment used for show and hide, so Flush clears
                        // the whole relationship entry.
                        localSegmentKey = relationshipsSegmentKey.Subsegment(segmentKeyIdentifier.ToString(), false).Down(sNames, false);
                        if (localSegmentKey != null && localSegmentKey.Type() != HPS.Type.None)
                        {
                            // Flush empties what the segment holds. Names not found fail the Type
                            // check and are left alone.
                            localSegmentKey.Flush();
                        }
                    }
                    catch (Exception err)
                    {
                        logger.Debug($"Exception Message: {err.Message}");
                        logger.Debug($"Exception Stack Trace: {err.StackTrace}");
                    }
                }
                stopwatch.Stop();
                // The count logged is the number of names requested, not the number actually found
                // and flushed.
                logger.Debug("Time for deleting " + stopwatch.ElapsedMilliseconds.ToString() + "ms. Number of Relationships: " + sName.Count.ToString());
                RefreshHoopsView(HPS.Window.UpdateType.Default);
                return true;
            }
            catch (Exception err)
            {
                logger.Error($"Exception Message: {err.Message}");
                logger.Error($"Exception Stack Trace: {err.StackTrace}");
            }
            return false;
        }

        /// <summary>
        /// Renames one relationship segment from old_name to new_name under its category. It
        /// returns true only if a segment named old_name was found. No refresh is made, because a
        /// name change alone does not alter what is drawn.
        /// </summary>
        public static bool RenameRelationshipSegments(HoopsSegmentKeyIdentifier iType, string old_name, string new_name)
        {
            try
            {
                var FrontView = HoopsSprocketControl.Canvas.GetFrontView();
                HPS.SegmentKey relationshipsSegmentKey = RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.RELATIONSHIPS.ToString(), false);
                HPS.SegmentKey localSegmentKey = null;
                // A lookup with false does not create old_name, so an unknown name leads to the
                // false result instead of a new empty segment.
                localSegmentKey = relationshipsSegmentKey.Subsegment(iType.ToString(), false).Down(old_name, false);
                if (localSegmentKey != null && localSegmentKey.Type() != HPS.Type.None)
                {
                    localSegmentKey.SetName(new_name);
                    return true;
                }
            }
            catch (Exception err)
            {
                logger.Error($"Exception Message: {err.Message}");
                logger.Error($"Exception Stack Trace: {err.StackTrace}");
            }
            return false;
        }

        /// <summary>
        /// Moves the CAD segment and then the instrument segment named objectInFrame by the change
        /// from curFrame to newFrame. Both are given the same matrices. A CAD failure is logged as
        /// a warning and the instrument step still runs. The result is true only when the
        /// instrument segment was updated.
        /// </summary>
        public static bool UpdateObjectPoseInVisualization(string objectInFrame, Frame3d curFrame, Frame3d newFrame)
        {
            try
            {
                var FrontView = HoopsSprocketControl.Canvas.GetFrontView();

                HPS.SegmentKey root = RootSegmentKey;
                HPS.SegmentKey rootPCSegmentKey = RootSegmentKey;

                // The CAD path is CAD_MODEL / objectInFrame, looked up without creating it.
                HPS.SegmentKey segmentKeyCAD = root.Subsegment(HoopsSegmentKeyIdentifier.CAD_MODEL.ToString(), false).Subsegment(objectInFrame, false);

                if (segmentKeyCAD != null)
                {
                    try
                    {
                        // Both frames become 4x4 MathNet matrices before being copied into the
                        // float arrays that HPS.MatrixKit takes.
                        Matrix matrixCurr = curFrame.ToMatrix4d();
                        Matrix matrixFinal = newFrame.ToMatrix4d();
                        float[] matrix1 = new float[16];
                        float[] matrix2 = new float[16];
                        for (int i = 0; i < 4; ++i)
                        {
                            for (int j = 0; j < 4; ++j)
                            {
                                // The source matrix element at row j, column i lands at flat index
                                // i*4+j. Each run of four floats is therefore one column, and for
                                // example M[0,3] goes to index 12 and M[1,3] to index 13. The
                                // float cast drops double precision.
                                matrix1[i * 4 + j] = (float)matrixCurr[j, i];
                                matrix2[i * 4 + j] = (float)matrixFinal[j, i];
                            }
                        }

                        // The inverse of the current frame is concatenated first and the new frame
                        // second. The segment thus moves by the relative change from curFrame to
                        // newFrame on top of its existing modelling matrix, rather than being set
                        // to newFrame outright. Calls stack, so repeating one with the same frames
                        // applies the change again.
                        HPS.MatrixKit mk1 = new HPS.MatrixKit(matrix1).Invert();
                        HPS.MatrixKit mk2 = new HPS.MatrixKit(matrix2);
                        segmentKeyCAD.GetModellingMatrixControl().Concatenate(mk1)
                            .Concatenate(mk2);
                    }
                    catch (Exception) { logger.Warn("No CAD: " + objectInFrame + " Found. Moving on to Instruments"); }
                }

                // The instrument path is INSTRUMENTS / objectInFrame. This step runs whether or
                // not the CAD step succeeded.
                HPS.SegmentKey segmentKey = root.Subsegment(HoopsSegmentKeyIdentifier.INSTRUMENTS.ToString(), false).Subsegment(objectInFrame, false);
                try
                {
                    if (segmentKey == null)
                    {
                        return false;
                    }
                }
                catch (Exception) { return false; }

                // The same column-wise copy and inverse-then-new concatenation as the CAD block,
                // applied to the instrument segment.
                Matrix matrix4x4Current = curFrame.ToMatrix4d();
                Matrix matrix4x4 = newFrame.ToMatrix4d();
                float[] matrixA = new float[16];
                float[] matrixB = new float[16];
                for (int i = 0; i < 4; ++i)
                {
                    for (int j = 0; j < 4; ++j)
                    {
                        matrixA[i * 4 + j] = (float)matrix4x4Current[j, i];
                        matrixB[i * 4 + j] = (float)matrix4x4[j, i];
                    }
                }

                HPS.MatrixKit mk3 = new HPS.MatrixKit(matrixA).Invert();
                HPS.MatrixKit mk4 = new HPS.MatrixKit(matrixB);
                // An exception here goes to the outer catch, so the method returns false even if
                // the CAD segment was already moved.
                segmentKey.GetModellingMatrixControl().Concatenate(mk3)
                    .Concatenate(mk4);
                return true;
            }
            catch (Exception err)
            {
                logger.Error($"Exception Message: {err.Message}");
                logger.Error($"Exception Stack Trace: {err.StackTrace}");
            }
            return false;
        }

        /// <summary>
        /// Draws a translucent red cone for an instrument's range under INSTRUMENTS /
        /// parent_segment_key / sName. It returns without doing anything when HoopsSprocketControl
        /// is null, and logs any failure instead of throwing.
        /// </summary>
        public static void AddRangeCone(CoordinateFrame activeFrame, float distance, float radius, string sName, string parent_segment_key = "")
        {
            try
            {
                if (HoopsSprocketControl == null)
                {
                    return;
                }
                var FrontView = HoopsSprocketControl.Canvas.GetFrontView();
                HPS.SegmentKey localKey;
                // The parent segment is looked up without creating it, but the INSTRUMENTS and
                // sName levels use the default Subsegment overload.
                localKey = RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.INSTRUMENTS.ToString()).Subsegment(parent_segment_key, false).Subsegment(sName);
                // The axis runs from the local origin to (0, 0, distance). With distance 5000 the
                // cone's axis ends at z = 5000.
                HPS.Point[] inhCylinderPointsArray = new HPS.Point[2] {
                              new HPS.Point(0.0f, 0.0f, 0.0f),
                              new HPS.Point(0.0f, 0.0f, 0+distance) };
                // Radius 0 at the first point and radius at the second makes a cone, not a
                // cylinder. The apex sits at the origin and it opens along +Z; with radius 1000
                // and distance 5000 the base circle has radius 1000 at z = 5000.
                float[] inhRadii = new float[2] { 0f, radius };
                HPS.CylinderKit newCylinderKey = new HPS.CylinderKit();
                newCylinderKey.SetPoints(inhCylinderPointsArray);
                // Both caps are requested; with a zero start radius only the base cap has area.
                newCylinderKey.SetCaps(HPS.Cylinder.Capping.Both);
                newCylinderKey.SetRadii(inhRadii);
                // Each call inserts one more cylinder into the sName segment, and nothing here
                // removes an earlier one.
                localKey.InsertCylinder(newCylinderKey);

                localKey.GetVisibilityControl().SetVertices(true).SetEdges(true).SetFaces(true).SetText(true)
                    .SetLines(true).SetCutFaces(true);

                // Faces get alpha 0.3 and vertices, edges and lines get alpha 0.6, so the outline
                // stays stronger than the fill.
                localKey.GetMaterialMappingControl().SetFaceColor(new HPS.RGBAColor(1.0f, 0.0f, 0.0f, 0.3f));
                localKey.GetMaterialMappingControl().SetVertexColor(new HPS.RGBAColor(1.0f, 0.0f, 0.0f, 0.6f));
                localKey.GetMaterialMappingControl().SetEdgeColor(new HPS.RGBAColor(1.0f, 0.0f, 0.0f, 0.6f));
                localKey.GetMaterialMappingControl().SetLineColor(new HPS.RGBAColor(1.0f, 0.0f, 0.0f, 0.6f));
                RefreshHoopsView(HPS.Window.UpdateType.Default);
            }
            catch (Exception err)
            {
                logger.Error($"Exception Message: {err.Message}");
                logger.Error($"Exception Stack Trace: {err.StackTrace}");
            }
        }

        /// <summary>
        /// Scales the FRAME and ALIGNMENT_FRAME segments named segment_name uniformly by scale.
        /// There is no try here, so exceptions reach the caller.
        /// </summary>
        public static void UpdateFrameSize(string segment_name, float scale)
        {
            HPS.SegmentKey localKey;
            localKey = RootSegmentKey;
            // Scale is applied through the modelling matrix control and compounds across calls:
            // scaling by 2 twice leaves the frame 4 times its size.
            localKey.Subsegment(HoopsSegmentKeyIdentifier.FRAME.ToString()).Subsegment(segment_name, false).GetModellingMatrixControl().Scale(scale, scale, scale);
            localKey.Subsegment(HoopsSegmentKeyIdentifier.ALIGNMENT_FRAME.ToString()).Subsegment(segment_name, false).GetModellingMatrixControl().Scale(scale, scale, scale);
            RefreshHoopsView(HPS.Window.UpdateType.Default);
        }

        /// <summary>
        /// Draws a range sphere of the given radius at the local origin under INSTRUMENTS /
        /// parent_segment_key / sName. It uses the same guard and path rules as AddRangeCone.
        /// </summary>
        public static void AddRangeSphere(CoordinateFrame activeFrame, float radius, string sName, string parent_segment_key = "")
        {
            try
            {
                if (HoopsSprocketControl == null)
                {
                    return;
                }
                var FrontView = HoopsSprocketControl.Canvas.GetFrontView();
                HPS.SegmentKey localKey;
                localKey = RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.INSTRUMENTS.ToString()).Subsegment(parent_segment_key, false).Subsegment(sName);

                HPS.SphereKit newSphereKey = new HPS.SphereKit();
                newSphereKey.SetCenter(new HPS.Point(0.0f, 0.0f, 0.0f));
                newSphereKey.SetRadius(radius);
                // The basis uses Z as vertical and X as horizontal, which sets how the sphere's
                // tessellation is oriented.
                newSphereKey.SetBasis(new HPS.Vector(0, 0, 1), new HPS.Vector(1, 0, 0));
                localKey.InsertSphere(newSphereKey);

                // The tessellation level 50 controls how finely the sphere outline is drawn.
                localKey.GetSphereAttributeControl().SetTessellation(50);
                // Faces are hidden, so only edges, vertices and lines of the sphere show. The face
                // colour set next applies only if faces are turned on elsewhere.
                localKey.GetVisibilityControl().SetVertices(true).SetEdges(true).SetFaces(false).SetLines(true);
                localKey.GetMaterialMappingControl().SetFaceColor(new HPS.RGBAColor(0.0f, 0.3921f, 0.0f, 0.1f));
                localKey.GetMaterialMappingControl().SetVertexColor(new HPS.RGBAColor(0.0f, 0.3921f, 0.0f, 0.6f));
                localKey.GetMaterialMappingControl().SetEdgeColor(new HPS.RGBAColor(0.0f, 0.3921f, 0.0f, 0.6f));
                localKey.GetMaterialMappingControl().SetLineColor(new HPS.RGBAColor(0.0f, 0.3921f, 0.0f, 0.6f));
                RefreshHoopsView(HPS.Window.UpdateType.Default);
            }
            catch (Exception err)
            {
                logger.Error($"Exception Message: {err.Message}");
                logger.Error($"Exception Stack Trace: {err.StackTrace}");
            }
        }

        /// <summary>
        /// Toggles the numbered range circles under INSTRUMENTS / parent_segment_key /
        /// INSTRUMENTS_RANGE_INFO, then fits the view to them. There is no null guard on
        /// HoopsSprocketControl, so a missing control becomes a logged exception.
        /// </summary>
        public static void ShowHideRangeViz(string parent_segment_key, bool showOrHide, int number_of_circles, int number_of_valid_range_circles)
        {
            try
            {
                var FrontView = HoopsSprocketControl.Canvas.GetFrontView();
                HPS.SegmentKey localKey;
                // The lookups here use false, so this method never creates range segments. It acts
                // only on what AddRangeCircleForInstrument or UpdateRangeCircleForInstrument made.
                localKey = RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.INSTRUMENTS.ToString()).Subsegment(parent_segment_key, false).Subsegment(HoopsSegmentKeyIdentifier.INSTRUMENTS_RANGE_INFO.ToString(), false);
                for (int i = 0; i < number_of_circles; i++)
                {
                    // Circles are found by parent_segment_key plus an index. They match only when
                    // the adding method was given an sName equal to parent_segment_key.
                    HPS.SegmentKey local_Key = localKey.Subsegment(parent_segment_key + i.ToString(), false);
                    // Only the circle whose index equals number_of_valid_range_circles gets its
                    // faces toggled; every other circle always has faces off. With 5 circles and a
                    // value of 2, only circle 2 can show faces.
                    if (i == number_of_valid_range_circles)
                    {
                        local_Key.GetVisibilityControl().SetVertices(showOrHide).SetEdges(showOrHide).SetFaces(showOrHide);
                    }
                    else
                    {
                        local_Key.GetVisibilityControl().SetVertices(showOrHide).SetEdges(showOrHide).SetFaces(false);
                    }
                }
                // The camera is fitted to the range segment after both showing and hiding.
                FitView(localKey);
            }
            catch (Exception err)
            {
                logger.Error($"Exception Message: {err.Message}");
                logger.Error($"Exception Stack Trace: {err.StackTrace}");
            }
        }

        /// <summary>
        /// Creates a ring of concentric circles, one segment each, named sName0, sName1 and so on
        /// under the instrument's INSTRUMENTS_RANGE_INFO segment. It reports the number made in
        /// number_of_circles_added. Both out values start at 0, so callers see 0 on early return or
        /// failure.
        /// </summary>
        public static bool AddRangeCircleForInstrument(string sName, CoordinateFrame activeFrame, out int number_of_circles_added, out int number_of_valid_range_circles_added, string parent_segment_key, float min_distance_range = 1000f, float max_distance_range = 15000f)
        {
            number_of_circles_added = 0;
            number_of_valid_range_circles_added = 0;
            try
            {
                if (HoopsSprocketControl == null)
                {
                    return false;
                }
                var FrontView = HoopsSprocketControl.Canvas.GetFrontView();
                HPS.SegmentKey localKey;
                localKey = RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.INSTRUMENTS.ToString())
                         .Subsegment(parent_segment_key, false)
                         .Subsegment(HoopsSegmentKeyIdentifier.INSTRUMENTS_RANGE_INFO.ToString());
                // Radii start at 100 and step by InstrumentCircleInterval while below
                // max_distance_range plus two intervals. With an interval of 1000 and the default
                // max of 15000, the radii run 100, 1100 and so on up to 16100, making 17 circles;
                // 17100 fails the 17000 bound.
                for (float distance = 100f; distance < max_distance_range + 2 * Constants.InstrumentCircleInterval; distance += Constants.InstrumentCircleInterval)
                {
                    // Subsegment without false creates the segment when absent. If sName segments
                    // already exist, another circle is inserted into each, which is why the update
                    // path flushes first.
                    HPS.SegmentKey newKey = localKey.Subsegment(sName + number_of_circles_added.ToString());
                    HPS.CircleKit circle = new HPS.CircleKit();
                    // Circles are centred on the local origin, the same as in Update.
                    circle.SetCenter(new HPS.Point(0.0f, 0.0f, 0.0f));
                    circle.SetNormal(new HPS.Vector(0.0f, 0.0f, 1.0f));
                    // The radius is the loop value, the distance from the instrument. A circle at
                    // distance 15000 has a radius of 15000.
                    circle.SetRadius(distance);
                    newKey.InsertCircle(circle);
                    newKey.GetVisibilityControl().SetFaces(false).SetEdges(true).SetVertices(true);

                    // Circles below max_distance_range are green and the rest are red. In the
                    // 17-circle example, the 15 radii up to 14100 are green and 15100 and 16100
                    // are red.
                    if (distance < max_distance_range)
                    {
                        newKey.GetMaterialMappingControl().SetVertexColor(new HPS.RGBAColor(0.0f, 0.3921f, 0.0f, 0.3f));
                        newKey.GetMaterialMappingControl().SetEdgeColor(new HPS.RGBAColor(0.0f, 0.3921f, 0.0f, 0.3f));
                    }
                    else
                    {
                        newKey.GetMaterialMappingControl().SetVertexColor(new HPS.RGBAColor(1.0f, 0.0f, 0.0f, 0.3f));
                        newKey.GetMaterialMappingControl().SetEdgeColor(new HPS.RGBAColor(1.0f, 0.0f, 0.0f, 0.3f));
                    }

                    // The running count also supplies the next segment's suffix, so names stay
                    // contiguous from 0.
                    number_of_circles_added += 1;
                }
                RefreshHoopsView(HPS.Window.UpdateType.Default);
                return true;
            }
            catch (Exception err)
            {
                logger.Error($"Exception Message: {err.Message}");
                logger.Error($"Exception Stack Trace: {err.StackTrace}");
                return false;
            }
        }

        /// <summary>
        /// Rebuilds the circle ring. It first flushes the number_of_circles_present existing
        /// segments, then draws a fresh set starting at radius 0. The defaults here differ from
        /// AddRangeCircleForInstrument: min 500 and max 8000.
        /// </summary>
        public static bool UpdateRangeCircleForInstrument(string sName, CoordinateFrame activeFrame, int number_of_circles_present, out int number_of_circles_added, out int number_of_valid_range_circles_added, string parent_segment_key = "", float min_distance_range = 500f, float max_distance_range = 8000f)
        {
            number_of_circles_added = 0;
            number_of_valid_range_circles_added = 0;
            try
            {
                if (HoopsSprocketControl == null)
                {
                    return false;
                }
                var FrontView = HoopsSprocketControl.Canvas.GetFrontView();
                HPS.SegmentKey localKey;
                localKey = RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.INSTRUMENTS.ToString())
                                .Subsegment(parent_segment_key, false)
                                .Subsegment(HoopsSegmentKeyIdentifier.INSTRUMENTS_RANGE_INFO.ToString(), false);

                // If any flush throws, the method returns false before drawing, with both out
                // counts still 0.
                try
                {
                    // Only sName0 through sName(present-1) are flushed. If the new set is smaller,
                    // the segments beyond it stay empty but are not removed.
                    for (int i = 0; i < number_of_circles_present; i++)
                    {
                        localKey.Subsegment(sName + i.ToString(), false).Flush();
                    }
                }
                catch (Exception) { return false; }
                localKey = RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.INSTRUMENTS.ToString())
                         .Subsegment(parent_segment_key, false)
                         .Subsegment(HoopsSegmentKeyIdentifier.INSTRUMENTS_RANGE_INFO.ToString(), false);
                // Radii run from 0 in interval steps while below max plus one interval. With an
                // interval of 1000 and max 8000 that gives 0, 1000 and so on up to 8000, making 9
                // circles.
                for (float distance = 0f; distance < max_distance_range + 1 * Constants.InstrumentCircleInterval; distance += Constants.InstrumentCircleInterval)
                {
                    HPS.SegmentKey newKey = localKey.Subsegment(sName + number_of_circles_added.ToString());
                    HPS.CircleKit circle = new HPS.CircleKit();
                    circle.SetCenter(new HPS.Point(0.0f, 0.0f, 0.0f));
                    circle.SetNormal(new HPS.Vector(0.0f, 0.0f, 1.0f));
                    circle.SetRadius(distance);
                    newKey.InsertCircle(circle);
                    newKey.GetVisibilityControl().SetFaces(false).SetEdges(true).SetVertices(true);

                    // Green requires a radius strictly between min and max. In the 9-circle
                    // example with min 500, radii 1000 to 7000 are green and both 0 and 8000 are
                    // red.
                    if (distance < max_distance_range && distance > min_distance_range)
                    {
                        newKey.GetMaterialMappingControl().SetVertexColor(new HPS.RGBAColor(0.0f, 0.3921f, 0.0f, 0.3f));
                        newKey.GetMaterialMappingControl().SetEdgeColor(new HPS.RGBAColor(0.0f, 0.3921f, 0.0f, 0.3f));
                    }
                    else
                    {
                        newKey.GetMaterialMappingControl().SetVertexColor(new HPS.RGBAColor(1.0f, 0.0f, 0.0f, 0.3f));
                        newKey.GetMaterialMappingControl().SetEdgeColor(new HPS.RGBAColor(1.0f, 0.0f, 0.0f, 0.3f));
                    }

                    number_of_circles_added += 1;
                }
                RefreshHoopsView(HPS.Window.UpdateType.Default);
                return true;
            }
            catch (Exception err)
            {
                logger.Error($"Exception Message: {err.Message}");
                logger.Error($"Exception Stack Trace: {err.StackTrace}");
                return false;
            }
        }

        /// <summary>
        /// Applies a per-axis scale to the segment at iType / name. Like UpdateFrameSize, repeated
        /// calls multiply into the existing modelling matrix.
        /// </summary>
        public static bool ScaleCAD(string name, HoopsSegmentKeyIdentifier iType, float scale_factor_x, float scale_factor_y, float scale_factor_z)
        {
            try
            {
                var FrontView = HoopsSprocketControl.Canvas.GetFrontView();

                HPS.SegmentKey segmentKeyCad = RootSegmentKey.Subsegment(iType.ToString(), false).Subsegment(name, false);
                // With false, name is looked up without being created. The resulting failure on a
                // missing name is logged and turns into false.
                segmentKeyCad.GetModellingMatrixControl().Scale(scale_factor_x, scale_factor_y, scale_factor_z);
                RefreshHoopsView(HPS.Window.UpdateType.Default);
                return true;
            }
            catch (Exception err)
            {
                logger.Error($"Exception Message: {err.Message}");
                logger.Error($"Exception Stack Trace: {err.StackTrace}");
                return false;
            }
        }

        /// <summary>
        /// Switches a point cloud between its captured colours and whatever ChangeColor applies
        /// with a null colour. It needs pointArray to line up with the cloud's shell vertices in
        /// order.
        /// </summary>
        public static void ShowOrHideTrueColorOfPointClouds(string segment_name, List<PointInPointCloud> pointArray, bool show_true_colors)
        {
            try
            {
                // Only the first point's colours are checked. A later point with null colours
                // throws inside the loop and ends up in the catch.
                if (pointArray.Count < 1 || pointArray[0].PointCloudColors == null)
                {
                    logger.Warn($"Empty Point Clouds Provided or No color information available");
                    return;
                }
                    
                // The path is POINT_CLOUD / segment_name. This overload of Subsegment does not
                // pass false, so it is not limited to an existing segment.
                var primarykey = RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.POINT_CLOUD.ToString()).Subsegment(segment_name);
                if (show_true_colors && pointArray[0].PointCloudColors != null)
                {
                    HPS.SearchResults results = null;
                    HPS.Point[] points = null;
                    // The search covers this segment only, not its subsegments, so a shell nested
                    // deeper is not recoloured.
                    primarykey.Find(HPS.Search.Type.Shell, HPS.Search.Space.SegmentOnly, out results);

                    var iterator = results.GetIterator();
                    // The iterator stops at the first shell and recolours only that one; other
                    // shells in the segment keep their colours.
                    while (iterator.IsValid())
                    {
                        var key = iterator.GetItem();
                        if (key.Type() == HPS.Type.ShellKey)
                        {
                            var shell_key = new HPS.ShellKey(key);
                            shell_key.ShowPoints(out points);
                            List<HPS.RGBColor> colorArray = new List<HPS.RGBColor>(pointArray.Count);
                            foreach (var point in pointArray)
                            {
                                // Byte channels 0 to 255 map to 0.0 to 1.0; for example 255
                                // becomes 1.0 and 128 about 0.502.
                                colorArray.Add(new HPS.RGBColor(point.PointCloudColors.R / 255.0f, point.PointCloudColors.G / 255.0f, point.PointCloudColors.B / 255.0f));
                            }

                            // Colours are written from vertex 0 upward in pointArray order. A list
                            // longer than the shell's vertex count, or in a different order, does
                            // not map point for point.
                            shell_key.SetVertexRGBColorsByRange(0, colorArray.ToArray(), HPS.Shell.Component.Vertices);

                            break;
                        }
                        else
                        {
                            iterator.Next();
                        }
                    }
                }
                else
                {
                    // The hide path recolours through ChangeColor instead of touching the vertex
                    // colours set above.
                    VisualizeUtilities.ChangeColor(segment_name, null);
                }

                RefreshHoopsView(HPS.Window.UpdateType.Refresh);
            }
            catch (Exception err)
            {
                logger.Error($"Exception Input Details: Name: {segment_name} show_true_colors: {show_true_colors.ToString()}");
                logger.Error($"Exception Message: {err.Message}");
                logger.Error($"Exception Stack Trace: {err.StackTrace}");
            }
        }

        /// <summary>
        /// Shows or hides every extracted feature of one kind, or of all kinds, under CAD_MODEL /
        /// segment_name / CAD_AUTO_FEATURE / kind. Edges and vertices are always toggled. Slot
        /// features also toggle lines, and Plane features also toggle cut faces and faces.
        /// </summary>
        public static void ShowOrHideAutoCADExtractedFeatures(string segment_name, bool showOrHide, ExtractFeaturesEnum extractFeaturesEnum)
        {
            try
            {
                // An empty name or the None kind is logged as a warning and nothing changes.
                if (string.IsNullOrEmpty(segment_name) || extractFeaturesEnum == ExtractFeaturesEnum.None)
                {
                    logger.Warn($"Returning because Name: {segment_name} showOrHide: {showOrHide.ToString()} " +
                        $"extractFeaturesEnum: {extractFeaturesEnum.ToString()}");
                    return;
                }

                if (extractFeaturesEnum == ExtractFeaturesEnum.All)
                {
                    // All enum values are walked, including None and All themselves. Their
                    // segments fail the Type check unless such segments exist.
                    foreach (ExtractFeaturesEnum feature in Enum.GetValues(typeof(ExtractFeaturesEnum)))
                    {
                        HPS.SegmentKey final = RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.CAD_MODEL.ToString())
                          .Subsegment(segment_name, false)
                          .Subsegment(HoopsSegmentKeyIdentifier.CAD_AUTO_FEATURE.ToString(), false)
                          .Subsegment(feature.ToString(), false);

                        // Feature kinds with no segment under this CAD model are skipped rather
                        // than created.
                        if (final.Type() != HPS.Type.None)
                        {
                            final.ShowSubsegments(out HPS.SegmentKey[] segmentKeys);
                            // A segment is changed when it has one or more child features.
                            if (segmentKeys.Length > 0)
                            {
                                foreach (var key in segmentKeys)
                                {
                                    if (key.Type() != HPS.Type.None)
                                    {
                                        // Each direct child segment is one extracted feature of
                                        // this kind. Children of those children are not visited.
                                        key.GetVisibilityControl().SetEdges(showOrHide).SetVertices(showOrHide);
                                        if (feature == ExtractFeaturesEnum.Slot)
                                        {
                                            key.GetVisibilityControl().SetLines(showOrHide);
                                        }

                                        if (feature == ExtractFeaturesEnum.Plane)
                                        {
                                            key.GetVisibilityControl().SetCutFaces(showOrHide).SetFaces(showOrHide);
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
                else
                {
                    // For a single kind there is no Type check before ShowSubsegments. A missing
                    // kind segment therefore ends in the catch, and no refresh happens.
                    HPS.SegmentKey final = RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.CAD_MODEL.ToString())
                       .Subsegment(segment_name, false)
                       .Subsegment(HoopsSegmentKeyIdentifier.CAD_AUTO_FEATURE.ToString(), false)
                       .Subsegment(extractFeaturesEnum.ToString(), false);

                    final.ShowSubsegments(out HPS.SegmentKey[] segmentKeys);
                    // The same rule applies: a segment with any extracted feature is changed.
                    if (segmentKeys.Length > 0)
                    {
                        foreach (var key in segmentKeys)
                        {
                            if (key.Type() != HPS.Type.None)
                            {
                                key.GetVisibilityControl().SetEdges(showOrHide).SetVertices(showOrHide);
                                if (extractFeaturesEnum == ExtractFeaturesEnum.Slot)
                                {
                                    key.GetVisibilityControl().SetLines(showOrHide);
                                }

                                if (extractFeaturesEnum == ExtractFeaturesEnum.Plane)
                                {
                                    key.GetVisibilityControl().SetCutFaces(showOrHide).SetFaces(showOrHide);
                                }
                            }
                        }
                    }
                }

                RefreshHoopsView(HPS.Window.UpdateType.Refresh);
            }
            catch (Exception err)
            {
                logger.Error($"Exception Input Details: Name: {segment_name} showOrHide: {showOrHide.ToString()}");
                logger.Error($"Exception Message: {err.Message}");
                logger.Error($"Exception Stack Trace: {err.StackTrace}");
            }
        }

        /// <summary>
        /// Shows or hides one named extracted feature at CAD_MODEL / CADsegmentName /
        /// CAD_AUTO_FEATURE / kind / extractedFeatureName. Unlike the group overload, a Plane
        /// feature here toggles faces and lights instead of cut faces.
        /// </summary>
        public static void ShowOrHideAutoCADExtractedFeatures(string CADsegmentName, string extractedFeatureName, bool showOrHide, ExtractFeaturesEnum extractFeaturesEnum)
        {
            try
            {
                // Any missing name or the None kind stops the call with a warning.
                if (string.IsNullOrEmpty(CADsegmentName) || string.IsNullOrEmpty(extractedFeatureName) || extractFeaturesEnum == ExtractFeaturesEnum.None)
                {
                    logger.Warn($"Returning because CADsegmentName: {CADsegmentName} showOrHide: {showOrHide.ToString()} extractedFeatureName: {extractedFeatureName} " +
                                $"extractFeaturesEnum: {extractFeaturesEnum.ToString()}");
                    return;
                }

                HPS.SegmentKey final = RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.CAD_MODEL.ToString())
                   .Subsegment(CADsegmentName, false)
                   .Subsegment(HoopsSegmentKeyIdentifier.CAD_AUTO_FEATURE.ToString(), false)
                   .Subsegment(extractFeaturesEnum.ToString(), false)
                   .Subsegment(extractedFeatureName, false);
                // A feature that does not exist is skipped silently, and no refresh is made for
                // it.
                if (final.Type() != HPS.Type.None)
                {

                    final.GetVisibilityControl().SetEdges(showOrHide).SetVertices(showOrHide);
                    if (extractFeaturesEnum == ExtractFeaturesEnum.Slot)
                    {
                        final.GetVisibilityControl().SetLines(showOrHide);
                    }
                    else if (extractFeaturesEnum == ExtractFeaturesEnum.Plane)
                    {
                        final.GetVisibilityControl().SetFaces(showOrHide).SetLights(showOrHide);
                    }

                    RefreshHoopsView(HPS.Window.UpdateType.Refresh);
                }
            }
            catch (Exception err)
            {
                logger.Error($"Exception Input Details: Name: {CADsegmentName} showOrHide: {showOrHide.ToString()}");
                logger.Error($"Exception Message: {err.Message}");
                logger.Error($"Exception Stack Trace: {err.StackTrace}");
            }
        }

        /// <summary>
        /// Moves the CAD_MODEL segment named segment_name by point3D. Translate adds to the
        /// existing modelling matrix, so the offset is relative and accumulates over calls. No
        /// refresh is made here, so the move shows at the next view refresh.
        /// </summary>
        public static void MoveInstument(Point3D point3D, string segment_name)
        {
            try
            {
                var FrontView = HoopsSprocketControl.Canvas.GetFrontView();
                HPS.SegmentKey segmentKeyCad = RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.CAD_MODEL.ToString(), false).Subsegment(segment_name, false);
                // Coordinates are cast from double to float before the translation.
                segmentKeyCad.GetModellingMatrixControl().Translate((float)point3D.X, (float)point3D.Y, (float)point3D.Z);
            }
            catch (Exception err)
            {
                logger.Error($"Exception Input Details: Name: {segment_name} point3D: {point3D.ToString()}");
                logger.Error($"Exception Message: {err.Message}");
                logger.Error($"Exception Stack Trace: {err.StackTrace}");
            }
        }
    }
}
