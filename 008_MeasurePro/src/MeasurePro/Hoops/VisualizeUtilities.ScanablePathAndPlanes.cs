/*
 * Judges CAD triangles for scannability from the active alignment frame's origin and colours them,
 * and draws point-cloud normals, highlight points, planes and circles into the HOOPS scene graph
 * under the ToolGrid root segment. ShowScanablePathOnCAD reads a shell's points, face list and
 * vertex normals and moves them by the CAD segment's modelling matrix. It then averages each
 * triangle and asks CalculateCadFaceIncidentAngle for an angle, which it compares with the
 * settings' limit. The last coloured shell is kept in the shared static
 * LastHighligthedScanableFace so the next call can clear it first. The Add methods build named
 * subsegment paths, insert geometry, set colour and visibility attributes on the feature segment,
 * and several then refresh the view. Every method here catches exceptions and logs them instead of
 * throwing.
 */
using API.Globals;

using HPS;

using log4net;

using MathNet.Numerics.LinearAlgebra;

using MeasurePro.DialoguesModels;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;


using System;
using System.Collections.Generic;
using System.Linq;

namespace MeasurePro.Hoops
{
    public partial class VisualizeUtilities
    {
        /// <summary>
        /// Returns the angle in degrees between a face normal and the direction from the face
        /// centre to the frame origin. It returns 180 when the centre's distance to the origin is
        /// not strictly between LDMinimumDistance and LDMaximumDistance, or when anything throws.
        /// 180 is the largest value Acos can give, so such faces exceed any limit below 180.
        /// Example: origin (0,0,0), centre (0,0,10), normal (0,0,-1) gives distance 10, unit
        /// direction (0,0,-1), dot 1 and angle 0; with normal (0,0,1) the dot is -1 and the angle
        /// is 180.
        /// </summary>
        static private double CalculateCadFaceIncidentAngle(Point faceCenter, Vector outNormal, AlignmentFrame activeFrame, LDCADContourPathSettings ldCADContourPathSettings)
        {
            try
            {
                Point3D frameOrigin = activeFrame.Origin;
                // Straight-line distance from face centre to origin. It is also the divisor below;
                // as long as LDMinimumDistance is zero or more, the strict lower-bound test keeps
                // it above zero before any division.
                double distance = Math.Sqrt(Math.Pow((double)(faceCenter.x - frameOrigin.X), 2) + Math.Pow((double)(faceCenter.y - frameOrigin.Y), 2) + Math.Pow((double)(faceCenter.z - frameOrigin.Z), 2));
                if (distance > ldCADContourPathSettings.LDMinimumDistance && distance < ldCADContourPathSettings.LDMaximumDistance)
                {
                    // Dividing each difference by the distance makes (x, y, z) the unit vector
                    // pointing from the face centre toward the origin.
                    double x_cooridinate_difference = (frameOrigin.X - faceCenter.x) / distance;
                    double y_cooridinate_difference = (frameOrigin.Y - faceCenter.y) / distance;
                    double z_cooridinate_difference = (frameOrigin.Z - faceCenter.z) / distance;
                    // The dot product equals the cosine of the angle only when outNormal has unit
                    // length. Clamping to [-1, 1] keeps Acos from returning NaN when rounding or a
                    // non-unit normal pushes the product outside that range.
                    var angle_radian = Math.Acos(MathUtil.Clamp(x_cooridinate_difference * outNormal.x + y_cooridinate_difference * outNormal.y + z_cooridinate_difference * outNormal.z, -1, 1));
                    // Radians to degrees, so the result is comparable with LDIncidenceAngle, which
                    // is in degrees.
                    return angle_radian * 180 / Math.PI;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // Reached when the distance is out of range or after a logged exception; both cases
            // count as the worst possible angle.
            return 180;
        }

        /// <summary>
        /// Same calculation as the overload above, but it takes the origin point directly instead
        /// of reading it from an AlignmentFrame. The distance range, the clamping and the 180
        /// fallback behave the same way.
        /// </summary>
        static private double CalculateCadFaceIncidentAngle(Point faceCenter, Vector outNormal, Point3D frameOrigin, LDCADContourPathSettings ldCADContourPathSettings)
        {
            try
            {
                double distance = Math.Sqrt(Math.Pow((double)(faceCenter.x - frameOrigin.X), 2) + Math.Pow((double)(faceCenter.y - frameOrigin.Y), 2) + Math.Pow((double)(faceCenter.z - frameOrigin.Z), 2));
                if (distance > ldCADContourPathSettings.LDMinimumDistance && distance < ldCADContourPathSettings.LDMaximumDistance)
                {
                    double x_cooridinate_difference = (frameOrigin.X - faceCenter.x) / distance;
                    double y_cooridinate_difference = (frameOrigin.Y - faceCenter.y) / distance;
                    double z_cooridinate_difference = (frameOrigin.Z - faceCenter.z) / distance;
                    var angle_radian = Math.Acos(MathUtil.Clamp(x_cooridinate_difference * outNormal.x + y_cooridinate_difference * outNormal.y + z_cooridinate_difference * outNormal.z, -1, 1));
                    return angle_radian * 180 / Math.PI;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return 180;
        }

        /// <summary>
        /// With ShowOrHide true, colours the faces of the shell recorded under identifier in
        /// cad.CADContourPathDetails; with false, clears them. Faces at or under LDIncidenceAngle
        /// get the in-range colour and the others get the out-of-range colour. For a CAD loaded
        /// from a project, the stored key is only used as a template. The first shell under the
        /// CAD's segment with matching face-list and point counts is coloured instead, then stored
        /// back. The view is refreshed at the end unless an early return or an outer exception
        /// stops the method first.
        /// </summary>
        static public void ShowScanablePathOnCAD(CAD cad, string identifier, bool ShowOrHide, AlignmentFrame active_frame, LDCADContourPathSettings ldCADContourPathSettings)
        {
            try
            {
                if (cad == null)
                {
                    LogError.logger.Warn("Input CAD is null.");
                    return;
                }
                // Clears colours left by the previous call so they do not stay on another shell;
                // any failure while unsetting is ignored so the new highlight still goes ahead.
                if (LastHighligthedScanableFace != null)
                {
                    try
                    {
                        LastHighligthedScanableFace.UnsetFaceColors();
                    }
                    catch (Exception)
                    {
                    }
                }

                // The dictionary indexer throws when identifier is not a key. That exception
                // reaches the outer handler, is logged, and the view is not refreshed.
                CADContourPathDetails cADContourPathDetails = cad.CADContourPathDetails[identifier];
                ShellKey curShellKey = cADContourPathDetails.ShellKey;
                // LoadedFromProject selects between the direct path on the stored shell and the
                // search path further down.
                bool isStitchCAD = cADContourPathDetails.LoadedFromProject;
                if (curShellKey == null)
                {
                    LogError.logger.Warn("curShellKey is null.");
                    return;
                }
                if (ShowOrHide == true)
                {
                    // Constants colour channels are scaled by 1/255 into the 0–1 range that
                    // RGBColor uses; a channel of 204 becomes 0.8.
                    RGBColor scannableInColor = new RGBColor(Constants.PointColorScannableInRange.R * (1f / 255), Constants.PointColorScannableInRange.G * (1f / 255), Constants.PointColorScannableInRange.B * (1f / 255));
                    RGBColor scannableOutColor = new RGBColor(Constants.PointColorScannableOutRange.R * (1f / 255), Constants.PointColorScannableOutRange.G * (1f / 255), Constants.PointColorScannableOutRange.B * (1f / 255));
                    try
                    {
                        if (!isStitchCAD)
                        {
                            // Points and face list come from the stored shell itself in this
                            // branch.
                            curShellKey.ShowPoints(out Point[] tessaltionPoints);
                            curShellKey.ShowFacelist(out int[] faceList);

                            // The flags array reports which vertices actually have a normal set.
                            // It is not consulted here, so every entry in normalVectors is used as
                            // it stands.
                            curShellKey.ShowVertexNormals(out bool[] saveAlreadyShow, out Vector[] normalVectors);

                            var scanableList = new List<ulong>();
                            var unScanableList = new List<ulong>();

                            // Takes the modelling matrix of the CAD_MODEL/<DisplayName> segment.
                            // Points and normals are transformed by it so face centres and normals
                            // are compared with the frame origin in the displayed model's space,
                            // not in raw shell coordinates.
                            var curModellingMatrixController = ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.CAD_MODEL.ToString()).Subsegment(cad.DisplayName).GetModellingMatrixControl();
                            curModellingMatrixController.Show(out MatrixKit curMatrixKit);
                            curMatrixKit.ShowElements(out float[] matElements);
                            tessaltionPoints = curMatrixKit.Transform(tessaltionPoints);
                            normalVectors = curMatrixKit.Transform(normalVectors);
                            // The loop assumes every face is a triangle. Each face takes four
                            // face-list entries, a vertex count followed by three vertex indices,
                            // so faceList.Length / 4 is the triangle count. In a list of 8
                            // entries, triangle 1 reads its indices from entries 5, 6 and 7. The
                            // loop counter doubles as the face index used for colouring.
                            for (int triangle_idx = 0; triangle_idx < faceList.Length / 4; triangle_idx++)
                            {
                                int v = faceList[4 * triangle_idx + 1];
                                int v0 = faceList[4 * triangle_idx + 2];
                                int v1 = faceList[4 * triangle_idx + 3];
                                // Subtracting the negated third vertex adds it, so this is the sum
                                // of the three vertices divided by 3, the centroid. For example,
                                // (0,0,0), (3,0,0) and (0,3,0) give (1,1,0). The normal on the
                                // next line is averaged the same way and is not rescaled to unit
                                // length.
                                Point faceCenter = (tessaltionPoints[v] + (tessaltionPoints[v0] - tessaltionPoints[v1] * (-1))) / 3;
                                var outNormal = (normalVectors[v] + (normalVectors[v0] - normalVectors[v1] * (-1))) / 3;
                                // An angle exactly equal to LDIncidenceAngle counts as scannable.
                                // Faces outside the distance range come back as 180 and so land in
                                // the unscannable list unless the limit is 180 or more.
                                if (CalculateCadFaceIncidentAngle(faceCenter, outNormal, active_frame, ldCADContourPathSettings) > ldCADContourPathSettings.LDIncidenceAngle)
                                {
                                    unScanableList.Add((ulong)triangle_idx);
                                }
                                else
                                {
                                    scanableList.Add((ulong)triangle_idx);
                                }
                            }
                            // The two lists together hold every triangle once, so each face gets
                            // exactly one of the two colours.
                            curShellKey.SetFaceRGBColorsByList(scanableList.ToArray(), scannableInColor);
                            curShellKey.SetFaceRGBColorsByList(unScanableList.ToArray(), scannableOutColor);
                            // Remembered so the next call can unset these colours before it
                            // colours anything else.
                            LastHighligthedScanableFace = curShellKey;
                        }
                        else
                        {
                            // Searches every shell under the CAD segment, including its
                            // subsegments and includes. The first shell whose face-list length and
                            // point count equal the stored shell's is treated as the same
                            // geometry.
                            SearchResults cadModelSearchResult = null;
                            SegmentKey cadModelSegmentKey = ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.CAD_MODEL.ToString()).Subsegment(cad.DisplayName);
                            cadModelSegmentKey.Find(Search.Type.Shell, Search.Space.SubsegmentsAndIncludes, out cadModelSearchResult);
                            SearchResultsIterator cadModelSearchResultIterator = cadModelSearchResult.GetIterator();
                            curShellKey.ShowFacelist(out int[] selectedFacelist);
                            curShellKey.ShowPoints(out Point[] selectedPoints);
                            // In this branch the matrix comes from the same CAD segment that is
                            // searched.
                            var curModellingMatrixController = cadModelSegmentKey.GetModellingMatrixControl();
                            curModellingMatrixController.Show(out MatrixKit curMatrixKit);
                            curMatrixKit.ShowElements(out float[] matElements);
                            while (cadModelSearchResultIterator.IsValid())
                            {
                                Key searched_Object = cadModelSearchResultIterator.GetItem();
                                searched_Object.Type();
                                if (searched_Object.Type() == HPS.Type.ShellKey)
                                {
                                    var temp_Shell = new ShellKey(searched_Object);
                                    temp_Shell.ShowPoints(out Point[] searchedPoints);
                                    temp_Shell.ShowFacelist(out int[] searchedFacelist);
                                    // On a count mismatch the iterator is advanced before
                                    // continue. Without this, the Next call at the bottom of the
                                    // loop would be skipped and the loop would keep revisiting the
                                    // same item.
                                    if (selectedFacelist.Length != searchedFacelist.Length || selectedPoints.Length != searchedPoints.Length)
                                    {
                                        cadModelSearchResultIterator.Next();
                                        continue;
                                    }
                                    temp_Shell.ShowVertexNormals(out bool[] saveAlreadyShow, out Vector[] normalVectors);

                                    var scanableList = new List<ulong>();
                                    var unScanableList = new List<ulong>();

                                    // Transformed and classified exactly as in the direct path,
                                    // but using the found shell's own points, face list and
                                    // normals.
                                    searchedPoints = curMatrixKit.Transform(searchedPoints);
                                    normalVectors = curMatrixKit.Transform(normalVectors);
                                    for (int triangle_idx = 0; triangle_idx < searchedFacelist.Length / 4; triangle_idx++)
                                    {
                                        int v = searchedFacelist[4 * triangle_idx + 1];
                                        int v0 = searchedFacelist[4 * triangle_idx + 2];
                                        int v1 = searchedFacelist[4 * triangle_idx + 3];
                                        Point faceCenter = (searchedPoints[v] + (searchedPoints[v0] - searchedPoints[v1] * (-1))) / 3;
                                        var outNormal = (normalVectors[v] + (normalVectors[v0] - normalVectors[v1] * (-1))) / 3;
                                        if (CalculateCadFaceIncidentAngle(faceCenter, outNormal, active_frame, ldCADContourPathSettings) > ldCADContourPathSettings.LDIncidenceAngle)
                                        {
                                            unScanableList.Add((ulong)triangle_idx);
                                        }
                                        else
                                        {
                                            scanableList.Add((ulong)triangle_idx);
                                        }
                                    }
                                    // This branch uses fixed literal colours rather than the
                                    // scannable colour constants used in the direct path.
                                    temp_Shell.SetFaceRGBColorsByList(scanableList.ToArray(), new RGBColor(0.8f, 1f, 0.6f));
                                    temp_Shell.SetFaceRGBColorsByList(unScanableList.ToArray(), new RGBColor(1f, 0.6f, 0.6f));
                                    // Records the found shell against identifier in the CAD's
                                    // contour path details.
                                    cad.UpdateCADContourScanPathGenerationDetails(identifier, temp_Shell, false);
                                    LastHighligthedScanableFace = temp_Shell;
                                    // Only the first matching shell is coloured; the search stops
                                    // here.
                                    break;
                                }
                                cadModelSearchResultIterator.Next();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Error("Exception Message: " + ex.Message);
                        LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                    }
                }
                else
                {
                    try
                    {
                        // When hiding on the direct path, only the stored shell's face colours are
                        // removed; LastHighligthedScanableFace is left unchanged.
                        if (!isStitchCAD)
                        {
                            curShellKey.UnsetFaceColors();
                        }
                        else
                        {
                            // Runs the same count-matching search as the show path, then unsets
                            // colours on the first match and stores that shell back.
                            SearchResults cadModelSearchResult = null;
                            SegmentKey cadModelSegmentKey = ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.CAD_MODEL.ToString()).Subsegment(cad.DisplayName);
                            cadModelSegmentKey.Find(Search.Type.Shell, Search.Space.SubsegmentsAndIncludes, out cadModelSearchResult);
                            SearchResultsIterator cadModelSearchResultIterator = cadModelSearchResult.GetIterator();
                            curShellKey.ShowFacelist(out int[] selectedFacelist);
                            curShellKey.ShowPoints(out Point[] selectedPoints);
                            while (cadModelSearchResultIterator.IsValid())
                            {
                                Key searched_Object = cadModelSearchResultIterator.GetItem();
                                searched_Object.Type();
                                if (searched_Object.Type() == HPS.Type.ShellKey)
                                {
                                    var temp_Shell = new ShellKey(searched_Object);
                                    temp_Shell.ShowPoints(out Point[] searchedPoints);
                                    temp_Shell.ShowFacelist(out int[] searchedFacelist);
                                    // Mismatched shells are skipped, with the iterator advanced
                                    // before continue for the same reason as in the show path.
                                    if (selectedFacelist.Length != searchedFacelist.Length || selectedPoints.Length != searchedPoints.Length)
                                    {
                                        cadModelSearchResultIterator.Next();
                                        continue;
                                    }
                                    temp_Shell.UnsetFaceColors();
                                    cad.UpdateCADContourScanPathGenerationDetails(identifier, temp_Shell, false);
                                    break;
                                }
                                cadModelSearchResultIterator.Next();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Error("Exception Message: " + ex.Message);
                        LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                    }
                }
                // Redraws after either showing or hiding, so the colour changes become visible.
                RefreshHoopsView(Window.UpdateType.Default);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }


        /// <summary>
        /// Copies a shell's points and face list into the out parameters. Both are set to null
        /// first, so if an exception occurs, whichever array was not yet filled comes back null and
        /// the error is only logged. Callers should check both for null.
        /// </summary>
        public static void GetVecticesFaceListsFromShellKey(ShellKey shellKey, out Point[] tessaltionPoints, out int[] faceList)
        {
            tessaltionPoints = null;
            faceList = null;
            try
            {
                shellKey.ShowPoints(out tessaltionPoints);
                shellKey.ShowFacelist(out faceList);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Updates the normals of points within a point cloud.
        /// </summary>
        /// <param name="points">The list of points to update.</param>
        /// <param name="sName">The name of the point cloud.</param>
        /// <param name="showOrHide">Indicates whether to show or hide the normals.</param>
        public static void UpdateNormalsToPointClouds(List<PointInPointCloud> points, string sName, bool showOrHide)
        {
            // For each shell directly in POINT_CLOUD/sName, sets vertex normals from the points'
            // NormalVector values. It also draws one red line per normal into a freshly emptied
            // NORMAL_LINES subsegment. It then switches between normal lines and eye-dome shading
            // according to showOrHide and NormalLinesDisplaySettings, and fits the view. The two
            // checks below only log; execution continues, and a null list then throws at
            // points.Count and is logged by the outer handler.
            try
            {
                if (ToolGrid.HoopsSprocketControl == null)
                {
                    LogError.logger.Warn("ToolGrid.ctrl is null.");
                }
                if (points == null || points.Count() < 1)
                {
                    LogError.logger.Warn("Input is null. Name: " + sName);
                }
                // The false argument asks HPS not to create the segment if it is missing.
                SegmentKey curPointSetSegment = ToolGrid.RootSegmentKey
                                                .Subsegment(HoopsSegmentKeyIdentifier.POINT_CLOUD.ToString())
                                                .Subsegment(sName, false);
                SearchResults searchResults = null;
                // SegmentOnly limits the search to shells directly in this segment, so the
                // NORMAL_LINES child is not searched.
                curPointSetSegment.Find(Search.Type.Shell, Search.Space.SegmentOnly, out searchResults);
                SearchResultsIterator searchResultsIterator = searchResults.GetIterator();
                Key key;
                float vizLength = MeasureProSetting.MPSettings.VisualizeSettings.NormalLinesVizLength;
                // An existing NORMAL_LINES segment is flushed so lines from an earlier call do not
                // pile up. It is then requested again with creation enabled, so it exists for the
                // rest of the method.
                SegmentKey curSegmentKey = curPointSetSegment.Subsegment(HoopsSegmentKeyIdentifier.NORMAL_LINES.ToString(), false);
                if (curSegmentKey != null && curSegmentKey.Type() != HPS.Type.None)
                {
                    curSegmentKey.Flush();
                    curSegmentKey = null;
                }
                curSegmentKey = curPointSetSegment.Subsegment(HoopsSegmentKeyIdentifier.NORMAL_LINES.ToString(), true);
                // A line colour on the segment makes every line inserted below red.
                curSegmentKey.GetMaterialMappingControl().SetLineColor(new RGBAColor(1, 0, 0));
                curSegmentKey.Name();
                while (searchResultsIterator.IsValid())
                {
                    key = searchResultsIterator.GetItem();
                    if (key.Type() == HPS.Type.ShellKey)
                    {
                        var shellKey = new ShellKey(key);
                        int pointCount = points.Count;
                        var vectorList = new List<Vector>(pointCount);
                        for (int idx = 0; idx < pointCount; idx++)
                        {
                            try
                            {
                                // Points without a normal get no line and add nothing to
                                // vectorList.
                                if (points[idx].NormalVector != null)
                                {
                                    vectorList.Add(new Vector((float)points[idx].NormalVector.I, (float)points[idx].NormalVector.J, (float)points[idx].NormalVector.K));

                                    // The line runs from the point to point + vizLength × normal.
                                    // With point (1,2,3), normal (0,0,1) and vizLength 5, it ends
                                    // at (1,2,8). A longer normal vector gives a proportionally
                                    // longer line.
                                    Point[] hoopsLinePoints = new Point[2] { new Point(points[idx].CoordinatePoint.ToHPSPoints),
                                        new Point((float)points[idx].CoordinatePoint.X + vizLength * (float)points[idx].NormalVector.I,
                                        (float)points[idx].CoordinatePoint.Y + vizLength * (float)points[idx].NormalVector.J,
                                        (float)points[idx].CoordinatePoint.Z + vizLength * (float)points[idx].NormalVector.K) };
                                    curSegmentKey.InsertLine(hoopsLinePoints);
                                }

                            }
                            catch (Exception ex)
                            {
                                LogError.logger.Error("Exception Message: " + ex.Message);
                                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                            }
                        }
                        // Existing vertex normals are removed first, then the collected vectors
                        // are written starting at vertex 0.
                        shellKey.UnsetVertexNormals();
                        shellKey.SetVertexNormalsByRange(0, vectorList.ToArray());
                        if (curPointSetSegment.Type() != HPS.Type.None)
                        {
                            RGBColor dstEyeDomeLightingColor = MeasureProSetting.MPSettings.VisualizeSettings.PointCloudNormalsColor.GetColorAsHoopsColorRGBStruct();
                            // Showing with NormalLines turns lines on and eye-dome shading off.
                            // Shading turns eye-dome shading on and lines off. Any other setting
                            // turns both off. Hiding also turns both off.
                            if (showOrHide)
                            {
                                if (MeasureProSetting.MPSettings.VisualizeSettings.NormalLinesDisplaySettings == NormalLinesDisplaySettings.NormalLines)
                                {
                                    if (curSegmentKey != null && curSegmentKey.Type() != HPS.Type.None)
                                    {
                                        curSegmentKey.GetVisibilityControl().SetLines(showOrHide);
                                    }
                                    curPointSetSegment.GetVisualEffectsControl().SetEyeDomeLightingBackColor(!showOrHide, dstEyeDomeLightingColor);
                                }
                                else if (MeasureProSetting.MPSettings.VisualizeSettings.NormalLinesDisplaySettings == NormalLinesDisplaySettings.Shading)
                                {
                                    curPointSetSegment.GetVisualEffectsControl().SetEyeDomeLightingBackColor(showOrHide, dstEyeDomeLightingColor);
                                    if (curSegmentKey != null && curSegmentKey.Type() != HPS.Type.None)
                                    {
                                        curSegmentKey.GetVisibilityControl().SetLines(!showOrHide);
                                    }
                                }
                                else
                                {
                                    curPointSetSegment.GetVisualEffectsControl().SetEyeDomeLightingBackColor(false, dstEyeDomeLightingColor);
                                    if (curSegmentKey != null && curSegmentKey.Type() != HPS.Type.None)
                                    {
                                        curSegmentKey.GetVisibilityControl().SetLines(false);
                                    }
                                }
                            }
                            else
                            {
                                curPointSetSegment.GetVisualEffectsControl().SetEyeDomeLightingBackColor(showOrHide, dstEyeDomeLightingColor);
                                if (curSegmentKey != null && curSegmentKey.Type() != HPS.Type.None)
                                {
                                    curSegmentKey.GetVisibilityControl().SetLines(showOrHide);
                                }
                            }
                        }
                    }
                    searchResultsIterator.Next();
                }
                // Above 20,000,000 points, the HPS database is asked to release memory it no
                // longer needs.
                if (points.Count > 20000000)
                {
                    Database.RelinquishMemory();
                }
                // Frames the camera on the point-cloud segment once all shells are processed.
                FitView(curPointSetSegment, null);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Name: " + sName);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Adds a highlight point cloud to the visualization.
        /// </summary>
        /// <param name="pointArray">The array of points representing the point cloud.</param>
        /// <param name="segmentName">The name of the segment.</param>
        /// <param name="parentType">The parent type of the segment.</param>
        /// <param name="display_name">The display name of the segment. Optional parameter.</param>
        /// <param name="fPointSize">The size of the points in the point cloud. Default value is 0.1 .</param>
        public static void AddHighlightPointClouds(List<Point3D> pointArray, string segmentName, HoopsSegmentKeyIdentifier parentType, string display_name = "", float fPointSize = 0.1f)
        {
            // Draws pointArray as unconnected markers in a shell under
            // FEATURES/parentType/HIGH_LIGHTED/segmentName, refreshes the view and fits it to the
            // new points. The checks below only log. A null list then throws at pointArray.Count
            // and is caught by the outer handler.
            try
            {
                if (ToolGrid.HoopsSprocketControl == null)
                {
                    LogError.logger.Warn("ToolGrid.ctrl is null.");
                }
                if (pointArray == null || pointArray.Count() < 1)
                {
                    LogError.logger.Warn("Input is null. Name: " + pointArray);
                }

                var view = ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();
                // The shared HIGH_LIGHTED parent shows vertices as markers of 3 pixels for every
                // highlight set placed under it.
                SegmentKey highlightedPoitnSegment = ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.FEATURES.ToString()).Subsegment(parentType.ToString()).Subsegment(HoopsSegmentKeyIdentifier.HIGH_LIGHTED.ToString());
                highlightedPoitnSegment.GetVisibilityControl().SetVertices(true).SetMarkers(true);
                highlightedPoitnSegment.GetMarkerAttributeControl().SetSize(3f, Marker.SizeUnits.Pixels);

                // --- Create a shell for out geometry
                int pointCount = pointArray.Count;
                Point[] showPoitns = new Point[pointCount];
                // Coordinates are narrowed from double to float because HPS points are single
                // precision.
                for (int index = 0; index < pointCount; index++)
                {
                    try
                    {
                        showPoitns[index] = new Point((float)pointArray[index].X, (float)pointArray[index].Y, (float)pointArray[index].Z);
                    }
                    catch (Exception)
                    {

                    }
                }
                // An empty face list makes the shell nothing but vertices, so the points draw as
                // markers with no faces.
                int[] showFace = new int[0];

                SegmentKey temp;
                // With create set to true, Subsegment reuses an existing segment of that name, so
                // a repeated call adds another shell beside the earlier one.
                temp = highlightedPoitnSegment.Subsegment(segmentName, true);
                temp.InsertShell(showPoitns, showFace);
                // ColorRand is a shared static field and is overwritten on every call with the
                // default point-cloud colour.
                ColorRand = MeasureProSetting.MPSettings.VisualizeSettings.PointCloudDefaultColor.GetColorAsHoopsColorRGBAStruct();

                temp.GetVisibilityControl().SetVertices(true);
                temp.GetVisibilityControl().SetMarkerLights(true).SetLights(true);
                temp.GetVisibilityControl().SetShadowCasting(false);
                temp.GetMaterialMappingControl().SetVertexColor(ColorRand);
                // The local marker size of 0.3 takes precedence over the parent's 3 pixels for
                // these points; with no unit given, HPS default marker units apply.
                temp.GetMarkerAttributeControl().SetSize(0.3f);
                RefreshHoopsView(Window.UpdateType.Default);

                if (!string.IsNullOrEmpty(display_name))
                {
                    segmentName = display_name;
                }

                FitView(temp, null);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Name: " + segmentName);

                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }


        /// <summary>
        /// Adds a plane feature to the scene.
        /// </summary>
        /// <param name="planeFeature">The plane feature to add.</param>
        /// <param name="sName">The name of the plane feature.</param>
        /// <param name="displayName">The display name of the plane feature.</param>
        public static void AddPlane(Plane3d planeFeature, string sName, string displayName = "", bool isAutoExtractedFeatureBeingAdded = false, bool inDeviceFrame = true)
        {
            // Draws the plane's Vertices as a polygon in the MODEL subsegment of a feature
            // segment. Auto-extracted planes go under the CAD model's CAD_AUTO_FEATURE/Plane
            // branch and are created hidden. User planes go under FEATURES/FEATURE_PLANE and are
            // coloured, annotated and given a normal arrow. The method returns silently when there
            // is no HOOPS control. It reads FeatureDetails on either path, so a plane without it
            // ends in a logged exception.
            try
            {
                if (ToolGrid.HoopsSprocketControl == null)
                {
                    return;
                }
                var view = ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();
                SegmentKey planeFeatureSegment = null;
                if (isAutoExtractedFeatureBeingAdded)
                {
                    // Passing true at each level creates any missing segment along the path; the
                    // CAD_MODEL level uses the call's default behaviour.
                    planeFeatureSegment = ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.CAD_MODEL.ToString())
                                                .Subsegment(planeFeature.FeatureDetails.NominalFeatureCADName, true)
                                                .Subsegment(HoopsSegmentKeyIdentifier.CAD_AUTO_FEATURE.ToString(), true)
                                                .Subsegment(ExtractFeaturesEnum.Plane.ToString(), true)
                                                .Subsegment(sName, true);
                }
                else
                {
                    planeFeatureSegment = ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.FEATURES.ToString(), true).Subsegment(HoopsSegmentKeyIdentifier.FEATURE_PLANE.ToString(), true).Subsegment(sName, true);
                }

                // Geometry sits in the MODEL child, which inherits the colour, weight and
                // visibility set on the feature segment.
                SegmentKey planeModel = planeFeatureSegment.Subsegment(HoopsSegmentKeyIdentifier.MODEL.ToString(), true);

                // Vertices are copied in list order, which becomes the polygon's outline order.
                Point[] showPoitns = new Point[planeFeature.Vertices.Count];
                int index = 0;
                foreach (Point3D point in planeFeature.Vertices)
                {
                    showPoitns[index++] = point.ToHPSPoints;
                }
                planeModel.InsertPolygon(showPoitns);
                Vector normal = new Vector();
                Vector up = new Vector();
                if (planeFeature.Normal != null)
                {
                    normal = planeFeature.Normal.ToHPSVector;
                }
                else
                {
                    normal = new Vector(0f, 1f, 0f);
                }
                // User planes use the measured or nominal colour for both edges and faces, a pixel
                // edge weight, and visible faces and edges with lighting off so the colour shows
                // unshaded.
                if (!isAutoExtractedFeatureBeingAdded)
                {
                    if (planeFeature.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                    {
                        planeFeatureSegment.GetMaterialMappingControl().SetEdgeColor(Constants.ColorMeasured.GetColorAsHoopsColorRGBAStruct());
                        planeFeatureSegment.GetMaterialMappingControl().SetFaceColor(Constants.ColorMeasured.GetColorAsHoopsColorRGBAStruct());
                    }
                    else
                    {
                        planeFeatureSegment.GetMaterialMappingControl().SetEdgeColor(Constants.ColorNominal.GetColorAsHoopsColorRGBAStruct());
                        planeFeatureSegment.GetMaterialMappingControl().SetFaceColor(Constants.ColorNominal.GetColorAsHoopsColorRGBAStruct());
                    }
                    planeFeatureSegment.GetEdgeAttributeControl().SetWeight(Constants.FeatureVizEdgeWeight, Edge.SizeUnits.Pixels);
                    var temp = planeFeatureSegment.GetVisibilityControl().SetFaces(true).SetEdges(true).SetLights(false);

                    // The annotation and the normal-vector display are attached to the same
                    // feature segment as the plane.
                    InsertAnnotation(planeFeatureSegment, DeepCopyAClass.DeepClone<Plane3d>(planeFeature));
                    AddNormalVectorViz(DeepCopyAClass.DeepClone<Plane3d>(planeFeature), planeFeatureSegment, invert: false);
                }
                else
                {
                    // Auto-extracted planes start with faces and edges hidden. Their colours and
                    // edge weight are still set, so they apply if these flags are turned on later.
                    var temp = planeFeatureSegment.GetVisibilityControl().SetFaces(false).SetEdges(false).SetLights(false);
                    planeFeatureSegment.GetMaterialMappingControl().SetFaceColor(Constants.CADFeatureEdgeColor.GetColorAsHoopsColorRGBAStruct());
                    planeFeatureSegment.GetMaterialMappingControl().SetEdgeColor(new RGBAColor(0, 0, 0));
                    planeFeatureSegment.GetEdgeAttributeControl().SetWeight(Constants.AutoCADFeatureVizEdgeWeight);

                }
                if (!string.IsNullOrEmpty(displayName))
                {
                    sName = displayName;
                }
                // When inDeviceFrame is false, this call does not redraw.
                if (inDeviceFrame)
                {
                    RefreshHoopsView(Window.UpdateType.Default);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Adds a plane to the visualization.
        /// </summary>
        /// <param name="pointArray">The plane feature data.</param>
        /// <param name="centerP">The center point of the plane.</param>
        /// <param name="sName">The name of the plane.</param>
        /// <param name="display_name">The display name of the plane (optional).</param>
        public static void AddPlane(Plane3d pointArray, Point3D centerP, string sName, string display_name = "", bool inDeviceFrame = true)
        {
            // Draws a 10 by 10 grid for the plane around centerP. Every grid shares the
            // FEATURES/FEATURE_PLANE segment instead of a subsegment per name, so the colour
            // settings below apply to all grids there; sName appears only in the error log. It
            // returns early when there is no HOOPS control or the plane is null.
            try
            {
                if (ToolGrid.HoopsSprocketControl == null)
                {
                    LogError.logger.Warn("ToolGrid.ctrl is null.");
                    return;
                }
                if (pointArray == null)
                {
                    LogError.logger.Warn("Input is null . Name: " + pointArray);
                    return;
                }
                var view = ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();
                SegmentKey planeSegment = ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.FEATURES.ToString()).Subsegment(HoopsSegmentKeyIdentifier.FEATURE_PLANE.ToString());
                // Builds a 10 by 10 quadrilateral grid from centerP in the plane: the first
                // direction steps Length along the plane's first in-plane axis, the second steps
                // Width along the other. With no normal the plane is taken as facing +Y, as in
                // the overload above.
                GridKit gridKit = new GridKit();
                gridKit.SetFirstCount(10);
                gridKit.SetSecondCount(10);

                // Length and Width scale the two in-plane axes to set how far the grid's first and
                // second corner points lie from the centre.
                var (u, v) = GeometryFeatureText.PlaneBasis(pointArray.Normal?.ToMathVector() ?? Vector3D.AxisY);
                gridKit.SetFirstPoint((centerP.ToMathVector + u * pointArray.Length).ToPoint.ToHPSPoints);
                gridKit.SetSecondPoint((centerP.ToMathVector + v * pointArray.Width).ToPoint.ToHPSPoints);
                gridKit.SetOrigin(new Point((float)centerP.X, (float)centerP.Y, (float)centerP.Z));
                gridKit.SetType(Grid.Type.Quadrilateral);

                // Faces are hidden, so only the grey grid edges show; the face colour has no
                // visible effect while faces stay off.
                planeSegment.GetVisibilityControl().SetFaces(false).SetEdges(true);
                planeSegment.GetMaterialMappingControl().SetEdgeColor(new RGBAColor(0.8f, 0.8f, 0.8f));
                planeSegment.GetMaterialMappingControl().SetLineColor(new RGBAColor(0, 0, 0));
                planeSegment.GetMaterialMappingControl().SetFaceColor(new RGBAColor(0.4f, 0.7f, 0.2f));
                planeSegment.InsertGrid(gridKit);
                // When inDeviceFrame is false, this call does not redraw.
                if (inDeviceFrame)
                {
                    RefreshHoopsView(Window.UpdateType.Default);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Name: " + sName);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Adds a circle to the scene.
        /// </summary>
        /// <param name="circleFeature">The circle feature to be added.</param>
        /// <param name="sName">The name of the circle.</param>
        public static void AddCircle(Circle3d circleFeature, string sName, bool isAutoExtractedFeatureBeingAdded = false, bool inDeviceFrame = true)
        {
            // Builds a CircleKit from the circle's centre, radius and normal, using +Z as the
            // normal when none is given, and inserts it in a MODEL subsegment. The segment paths
            // mirror AddPlane: auto-extracted circles go under the CAD model's
            // CAD_AUTO_FEATURE/Circle branch, user circles under FEATURES/FEATURE_CIRCLE. User
            // circles are coloured as measured or nominal, annotated and given a normal arrow. The
            // radius is narrowed to float for HPS.
            try
            {
                if (ToolGrid.HoopsSprocketControl == null)
                {
                    return;
                }
                var view = ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();
                SegmentKey circleFeatureSegment = null;
                if (isAutoExtractedFeatureBeingAdded)
                {
                    circleFeatureSegment = ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.CAD_MODEL.ToString())
                                                    .Subsegment(circleFeature.FeatureDetails.NominalFeatureCADName, true)
                                                    .Subsegment(HoopsSegmentKeyIdentifier.CAD_AUTO_FEATURE.ToString(), true)
                                                    .Subsegment(ExtractFeaturesEnum.Circle.ToString(), true)
                                                    .Subsegment(sName, true);
                }
                else
                {
                    circleFeatureSegment = ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.FEATURES.ToString(), true).Subsegment(HoopsSegmentKeyIdentifier.FEATURE_CIRCLE.ToString(), true).Subsegment(sName, true);
                }
                CircleKit circle = new CircleKit();
                circle.SetCenter(circleFeature.Center.ToHPSPoints);
                circle.SetRadius((float)circleFeature.Radius);
                Vector normal = new Vector();
                Vector up = new Vector();
                if (circleFeature.Normal != null)
                {
                    circle.SetNormal(circleFeature.Normal.ToHPSVector);
                    normal = circleFeature.Normal.ToHPSVector;
                }
                else
                {
                    circle.SetNormal(new Vector(0f, 0f, 1f));
                    up = new Vector(0f, 1f, 0f);
                }

                // The circle is inserted into the MODEL child, which inherits the attributes set
                // on circleFeatureSegment below.
                circleFeatureSegment.Subsegment(HoopsSegmentKeyIdentifier.MODEL.ToString(), true).InsertCircle(circle);
                if (!isAutoExtractedFeatureBeingAdded)
                {
                    if (circleFeature.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                    {
                        circleFeatureSegment.GetMaterialMappingControl().SetEdgeColor(Constants.ColorMeasured.GetColorAsHoopsColorRGBAStruct());
                    }
                    else
                    {
                        circleFeatureSegment.GetMaterialMappingControl().SetEdgeColor(Constants.ColorNominal.GetColorAsHoopsColorRGBAStruct());
                    }
                    circleFeatureSegment.GetEdgeAttributeControl().SetWeight(Constants.FeatureVizEdgeWeight, Edge.SizeUnits.Pixels);
                    // Faces are off, so the circle is drawn only as its outline edge in the
                    // measured or nominal colour.
                    var temp = circleFeatureSegment.GetVisibilityControl().SetFaces(false).SetEdges(true).SetLights(false);

                    InsertAnnotation(circleFeatureSegment, DeepCopyAClass.DeepClone<Circle3d>(circleFeature));
                    AddNormalVectorViz(DeepCopyAClass.DeepClone<Circle3d>(circleFeature), circleFeatureSegment, invert: false);
                }
                else
                {
                    // Unlike auto-extracted planes, edge visibility is not switched off here, so
                    // these circles show or hide their outlines according to the edge setting they
                    // inherit.
                    var temp = circleFeatureSegment.GetVisibilityControl().SetFaces(false).SetLights(false);
                    circleFeatureSegment.GetMaterialMappingControl().SetEdgeColor(Constants.CADFeatureEdgeColor.GetColorAsHoopsColorRGBAStruct());
                    circleFeatureSegment.GetEdgeAttributeControl().SetWeight(Constants.AutoCADFeatureVizEdgeWeight);

                }
                // When inDeviceFrame is false, the scene is not redrawn by this call.
                if (inDeviceFrame)
                {
                    RefreshHoopsView(Window.UpdateType.Default);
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
