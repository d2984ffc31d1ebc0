/*
 * Shows the model in a HOOPS Visualize scene: it saves and restores the front-view camera, draws
 * distance and angle relationships as line and arc geometry, and writes, rescales, clears or
 * replaces the text annotations of measured items. Each relationship lives in its own segment,
 * RELATIONSHIPS / RELATIONSHIPS_DISTANCE or RELATIONSHIPS_ANGLE / DisplayName, with its lines in a
 * MODEL child segment and its text placed through InsertAnnotation. Annotations of existing items
 * are found with GetHoopsSegmentKeyOfItem and rebuilt by flushing that item's ANNOTATIONS
 * subsegment before AllToAnnotationString writes the text again. The shared state is
 * ToolGrid.HoopsSprocketControl, ToolGrid.RootSegmentKey and TreeModel.ProjectLoadingInProgress;
 * the loading flag holds back the annotation writes or redraws that happen during a project load.
 * Most methods catch exceptions, log the message and stack trace, and return without rethrowing.
 */
using MeasurePro.Views;
using System;
using System.Collections.Generic;
using HPS;
using API.Globals;
using MeasurePro.Utilities;
using static MeasurePro.DialoguesModels.MeasureProSetting;
using MeasurePro.Models;
using System.Windows;
using System.Windows.Interop;
using System.Diagnostics;

namespace MeasurePro.Hoops
{
    public partial class VisualizeUtilities
    {
        /// <summary>
        /// Writes a stored camera back into the canvas front view. It reads the same fields that
        /// GetCameraDetails fills: position, target, up vector and field.
        /// </summary>
        public static void FitViewOrientation(API.Globals.HoopsCameraDetails hoopsCameraDetails)
        {
            try
            {
                // Without a sprocket control there is no canvas, so the call does nothing and logs
                // nothing.
                if (ToolGrid.HoopsSprocketControl == null)
                {
                    return;
                }
                // Get the root view front segment
                HPS.SegmentKey rootFrontViewkey = ToolGrid.HoopsSprocketControl.Canvas.GetFrontView().GetSegmentKey();

                // The kit is filled from the current camera first. Any camera setting not
                // overwritten below, such as the projection, carries over from the present view
                // unchanged.
                HPS.CameraKit cameraKit = new HPS.CameraKit();
                rootFrontViewkey.ShowCamera(out cameraKit);

                HPS.Point hpsPosition = hoopsCameraDetails.CameraPosition.ToHPSPoints;
                HPS.Point hpsTarget = hoopsCameraDetails.CameraTarget.ToHPSPoints;
                HPS.Vector hpsUpVector = hoopsCameraDetails.CameraUpVector.ToHPSVector;
                // HoopsCameraDetails holds the field as wider numbers, but SetField takes floats,
                // so very large or very precise values lose precision here.
                float width = (float)hoopsCameraDetails.Width;
                float height = (float)hoopsCameraDetails.Height;

                cameraKit.SetPosition(hpsPosition);
                cameraKit.SetTarget(hpsTarget);
                cameraKit.SetUpVector(hpsUpVector);
                cameraKit.SetField(width, height);
                // Nothing reaches the view until the edited kit is set back on the segment.
                // Changing the kit alone has no effect on the scene.
                rootFrontViewkey.SetCamera(cameraKit);

                // Redraws so the new orientation shows at once.
                RefreshHoopsView(HPS.Window.UpdateType.Default);
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Captures the front-view camera into a HoopsCameraDetails that FitViewOrientation can
        /// later apply again. It returns null when no control exists, a partly filled object if
        /// reading fails, and a full object with isDataValid set when it succeeds.
        /// </summary>
        public static API.Globals.HoopsCameraDetails GetCameraDetails()
        {
            API.Globals.HoopsCameraDetails hoopsCameraDetails = new API.Globals.HoopsCameraDetails();
            try
            {
                if (ToolGrid.HoopsSprocketControl == null)
                {
                    // Callers must handle both this null and an object whose isDataValid was never
                    // set to true.
                    return null;
                }
                // Get the root view front segment
                HPS.SegmentKey rootFrontViewkey = ToolGrid.HoopsSprocketControl.Canvas.GetFrontView().GetSegmentKey();

                HPS.CameraKit cameraKit = new HPS.CameraKit();
                HPS.Point cameraPosition = new HPS.Point();
                HPS.Point cameraTarget = new HPS.Point();
                HPS.Vector cameraUpVector = new HPS.Vector();
                // ShowCamera replaces the empty kit with the segment's camera, and the Show calls
                // that follow copy each value out into the locals.
                rootFrontViewkey.ShowCamera(out cameraKit);
                cameraKit.ShowPosition(out cameraPosition);
                cameraKit.ShowTarget(out cameraTarget);
                cameraKit.ShowUpVector(out cameraUpVector);
                float width, height;
                cameraKit.ShowField(out width, out height);

                hoopsCameraDetails.CameraPosition = new API.Globals.Point3D(cameraPosition.x, cameraPosition.y, cameraPosition.z);
                hoopsCameraDetails.CameraTarget = new API.Globals.Point3D(cameraTarget.x, cameraTarget.y, cameraTarget.z);
                hoopsCameraDetails.CameraUpVector = new API.Globals.Vector3D(cameraUpVector.x, cameraUpVector.y, cameraUpVector.z);
                hoopsCameraDetails.Width = width;
                hoopsCameraDetails.Height = height;
                // The flag is set only after every field is copied, so a failure in any Show call
                // leaves it at whatever value the constructor gave it.
                hoopsCameraDetails.isDataValid = true;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                // On an exception the object is still returned, holding whatever fields were
                // copied before the failure.
                return hoopsCameraDetails;
            }

            hoopsCameraDetails.isDataValid = true;
            return hoopsCameraDetails;
        }

        /// <summary>
        /// Gives one color channel in the range [0.5, 1.0). NextDouble returns [0, 1), which is
        /// halved and shifted up by 0.5, so a draw of 0.4 gives 0.7. No channel falls below half
        /// intensity, which keeps the random relationship colors light.
        /// </summary>
        public static float GetRandRGBValue()
        {
            return (float)(Random.NextDouble() * 0.5f + 0.5f);
        }

        /// <summary>
        /// Draws a distance relationship as a thick line between its two feature points, colors the
        /// relationship segment at random, and attaches its text annotation. A null input or a
        /// missing sprocket control ends the call quietly.
        /// </summary>
        public static void AddDistance(API.Globals.RelationshipDetails dimensionDetails)
        {
            try
            {
                if (dimensionDetails == null)
                {
                    return;
                }
                Utilities.ErrorHandle.LogError.logger.Info("Adding Relationship: " + dimensionDetails.RelationshipType.ToString() + ", Name: " + dimensionDetails.DisplayName);

                if (ToolGrid.HoopsSprocketControl == null)
                {
                    return;
                }

                ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();

                // The second argument true on the next Subsegment call creates the DisplayName
                // segment if it is missing. Two relationships with the same DisplayName therefore
                // share one segment, and the second adds its geometry to the first.
                HPS.SegmentKey rootRelationshipSegmentKey = ToolGrid.RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.RELATIONSHIPS.ToString());
                HPS.SegmentKey hpsSegmentKey = rootRelationshipSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.RELATIONSHIPS_DISTANCE.ToString()).Subsegment(dimensionDetails.DisplayName, true);

                //Add line
                HPS.SegmentKey annotationKeyLines = hpsSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.MODEL.ToString(), true);

                // Insert line
                HPS.Point[] points = new HPS.Point[2];
                // The line runs exactly from FeatureUsed1Point to FeatureUsed2Point. Its drawn
                // length matches the measured span only if those are the points the distance was
                // measured between.
                points[0] = dimensionDetails.FeatureUsed1Point.ToHPSPoints;
                points[1] = dimensionDetails.FeatureUsed2Point.ToHPSPoints;
                annotationKeyLines.InsertLine(points);

                //Bold the annotation so its easier to see
                annotationKeyLines.GetLineAttributeControl().SetWeight(3);
                HPS.LinePatternOptionsKit options = new HPS.LinePatternOptionsKit();
                // The solid_circle caps put a dot on each end of the line so both measured points
                // stand out.
                options.SetEndCap("solid_circle");
                options.SetStartCap("solid_circle");
                annotationKeyLines.GetLineAttributeControl().SetPattern("solid", options);
                annotationKeyLines.GetVisibilityControl().SetLines(true);


                //Add line and touched face outline
                HPS.RGBAColor color = new HPS.RGBAColor(GetRandRGBValue(), GetRandRGBValue(), GetRandRGBValue());
                // The color is set on the relationship segment rather than on the MODEL child.
                // Subsegments inherit it, so both the line and the edges of anything below take
                // the same color unless a child overrides it.
                hpsSegmentKey.GetMaterialMappingControl().SetLineColor(color).SetVertexColor(color).SetEdgeColor(color);
                hpsSegmentKey.GetEdgeAttributeControl().SetWeight(Constants.FeatureVizEdgeWeight, HPS.Edge.SizeUnits.Pixels);

                //Annotation Setup
                InsertAnnotation(hpsSegmentKey, API.Globals.DeepCopyAClass.DeepClone(dimensionDetails));

                RefreshHoopsView(HPS.Window.UpdateType.Default);

            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Draws an angle relationship between two features from their points and normals. When the
        /// features are parallel (value exactly 0 or 180) it draws offset witness lines joined by a
        /// line or an arc. Otherwise it draws both normals from FeatureUsed2Point, an arc between
        /// them and an axis-aligned path from the first point. It then colors the segment at random
        /// and adds the annotation text.
        /// </summary>
        public static void AddAngle(API.Globals.RelationshipDetails dimensionDetails)
        {
            try
            {
                if (dimensionDetails == null)
                {
                    return;
                }
                Utilities.ErrorHandle.LogError.logger.Info("Adding Relationship: " + dimensionDetails.RelationshipType.ToString() + ", Name: " + dimensionDetails.DisplayName);

                if (ToolGrid.HoopsSprocketControl == null)
                {
                    return;
                }

                ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();

                HPS.SegmentKey rootRelationshipSegmentKey = ToolGrid.RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.RELATIONSHIPS.ToString());
                HPS.SegmentKey hpsSegmentKey = rootRelationshipSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.RELATIONSHIPS_ANGLE.ToString()).Subsegment(dimensionDetails.DisplayName, true);

                //Add line
                HPS.SegmentKey annotationKeyLines = hpsSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.MODEL.ToString(), true);


                //Marker
                HPS.Point[] points = new HPS.Point[2];

                //Create a portfolio and define arrow directions
                HPS.PortfolioKey arrowsPortfolio = HPS.Database.CreatePortfolio();
                // Both triangle glyphs are defined in a new portfolio pushed onto the MODEL
                // segment. The cap names triangleLeft and triangleRight used further down resolve
                // only through this portfolio, so the push must stay ahead of SetPattern.
                HPS.GlyphKit glyphKitLeft = HPS.GlyphKit.GetDefault(HPS.Glyph.Default.SolidTriangleLeft);
                HPS.GlyphKit glyphKitRight = HPS.GlyphKit.GetDefault(HPS.Glyph.Default.SolidTriangleRight);
                glyphKitLeft.SetRadius(127);
                glyphKitRight.SetRadius(127);
                arrowsPortfolio.DefineGlyph("triangleLeft", glyphKitLeft);
                arrowsPortfolio.DefineGlyph("triangleRight", glyphKitRight);
                annotationKeyLines.GetPortfolioControl().Push(arrowsPortfolio);
                annotationKeyLines.GetMarkerAttributeControl().SetSymbol("triangleLeft");

                // Only the exact values 0 and 180 take the parallel branch. Any other value,
                // however close, falls to the general branch at the else below.
                if (dimensionDetails.value == 0 || dimensionDetails.value == 180)
                {
                    // if the 2 faces are co-planer chose the direction normal of one of the planes as the visualizer direction
                    double dist = dimensionDetails.FeatureUsed1Point.DistanceTo(dimensionDetails.FeatureUsed2Point);
                    if (dist == 0) // Visualizer doesn't normal so guess
                    {
                        // With coincident points every offset below would be zero.
                        // VisualizerSizing supplies a nonzero length instead, so the marker still
                        // has a visible size.
                        dist = dimensionDetails.VisualizerSizing;
                    }
                    // Each normal is scaled to one tenth of dist, whatever its own length. For
                    // example, with dist 10 and FeatureUsed1Normal (0,0,2), unit is 1 ÷ 2 = 0.5,
                    // the offset is (0,0,1), and x1End lies one unit above FeatureUsed1Point.
                    double unit = dist * 0.1 / Math.Sqrt(Math.Pow(dimensionDetails.FeatureUsed1Normal.X, 2) + Math.Pow(dimensionDetails.FeatureUsed1Normal.Y, 2) + Math.Pow(dimensionDetails.FeatureUsed1Normal.Z, 2));
                    Vector3f vector3 = new Vector3f((float)(unit * dimensionDetails.FeatureUsed1Normal.X), (float)(unit * dimensionDetails.FeatureUsed1Normal.Y), (float)(unit * dimensionDetails.FeatureUsed1Normal.Z));
                    Point3D x1End = new Point3D(dimensionDetails.FeatureUsed1Point.X + vector3[0], dimensionDetails.FeatureUsed1Point.Y + vector3[1], dimensionDetails.FeatureUsed1Point.Z + vector3[2]);
                    unit = dist * 0.1 / Math.Sqrt(Math.Pow(dimensionDetails.FeatureUsed2Normal.X, 2) + Math.Pow(dimensionDetails.FeatureUsed2Normal.Y, 2) + Math.Pow(dimensionDetails.FeatureUsed2Normal.Z, 2));
                    vector3 = new Vector3f((float)(unit * dimensionDetails.FeatureUsed2Normal.X), (float)(unit * dimensionDetails.FeatureUsed2Normal.Y), (float)(unit * dimensionDetails.FeatureUsed2Normal.Z));
                    Point3D x2End = new Point3D(dimensionDetails.FeatureUsed2Point.X + vector3[0], dimensionDetails.FeatureUsed2Point.Y + vector3[1], dimensionDetails.FeatureUsed2Point.Z + vector3[2]);

                    // a1 runs along the first offset normal and b1 runs to x2End. The next line
                    // projects x2End onto the line through FeatureUsed1Point along a1, using
                    // (b1·a1 / a1·a1)·a1.
                    Vector3D b1 = new Vector3D(x2End.X - dimensionDetails.FeatureUsed1Point.X, x2End.Y - dimensionDetails.FeatureUsed1Point.Y, x2End.Z - dimensionDetails.FeatureUsed1Point.Z);
                    Vector3D a1 = new Vector3D(x1End.X - dimensionDetails.FeatureUsed1Point.X, x1End.Y - dimensionDetails.FeatureUsed1Point.Y, x1End.Z - dimensionDetails.FeatureUsed1Point.Z);
                    Vector3D pt = new Vector3D(dimensionDetails.FeatureUsed1Point.X, dimensionDetails.FeatureUsed1Point.Y, dimensionDetails.FeatureUsed1Point.Z);
                    Vector3D PointOnLine1 = pt + (b1.Dot(a1) / a1.Dot(a1)) * a1;
                    if (PointOnLine1.Distance(pt) > x1End.DistanceTo(dimensionDetails.FeatureUsed1Point))
                    {
                        // The extended witness line from FeatureUsed1Point to the projection,
                        // followed by the normal-length line at FeatureUsed2Point.
                        points[0] = dimensionDetails.FeatureUsed1Point.ToHPSPoints;
                        points[1] = PointOnLine1.ToHPSPoint;
                        annotationKeyLines.InsertLine(points);

                        points[0] = dimensionDetails.FeatureUsed2Point.ToHPSPoints;
                        points[1] = x2End.ToHPSPoints;
                        annotationKeyLines.InsertLine(points);

                        if (dimensionDetails.value == 0)
                        {
                            // At 0 degrees a straight connector joins the two witness tips. In the
                            // example above it runs from (0,0,6.118) to (10,0,6.118), level at
                            // both ends.
                            points[0] = PointOnLine1.ToHPSPoint;
                            points[1] = x2End.ToHPSPoints;
                            annotationKeyLines.InsertLine(points);
                            HPS.Point mid = new HPS.Point((points[0].x + points[1].x) / 2, (points[0].y + points[1].y) / 2, (points[0].z + points[1].z) / 2);
                        }
                        else if (dimensionDetails.value == 180)
                        {
                            //arc
                            HPS.CircularArcKit circularArc = new HPS.CircularArcKit();

                            // The value 20 is in the same units as the feature points. Up to that
                            // separation the arc spans the two witness tips directly, and beyond
                            // it a fixed-size arc with lead lines is drawn instead.
                            if (dist <= 20)
                            {
                                circularArc.SetStart(PointOnLine1.ToHPSPoint);
                                circularArc.SetEnd(x2End.ToHPSPoints);
                                HPS.Point centerpt = new HPS.Point(((float)PointOnLine1.x + (float)x2End.X) / 2, ((float)PointOnLine1.y + (float)x2End.Y) / 2, ((float)PointOnLine1.z + (float)x2End.Z) / 2);
                                // The arc's middle point sits half of dist from the chord
                                // midpoint, along FeatureUsed2Normal. With dist 10 the arc bulges
                                // by 5.
                                unit = dist * 0.5 / Math.Sqrt(Math.Pow(dimensionDetails.FeatureUsed2Normal.X, 2) + Math.Pow(dimensionDetails.FeatureUsed2Normal.Y, 2) + Math.Pow(dimensionDetails.FeatureUsed2Normal.Z, 2));
                                vector3 = new Vector3f((float)(unit * dimensionDetails.FeatureUsed2Normal.X), (float)(unit * dimensionDetails.FeatureUsed2Normal.Y), (float)(unit * dimensionDetails.FeatureUsed2Normal.Z));
                                Point3D mid = new Point3D(centerpt.x + vector3[0], centerpt.y + vector3[1], centerpt.z + vector3[2]);
                                circularArc.SetMiddle(mid.ToHPSPoints);
                                annotationKeyLines.InsertCircularArc(circularArc);
                                HPS.Point points1 = mid.ToHPSPoints;
                            }
                            else
                            {
                                HPS.Point pt5 = new HPS.Point(((float)PointOnLine1.x + (float)x1End.X) / 2, ((float)PointOnLine1.y + (float)x1End.Y) / 2, ((float)PointOnLine1.z + (float)x1End.Z) / 2);

                                Vector3f normalVector = new Vector3f((float)(PointOnLine1.x - x1End.X), (float)(PointOnLine1.y - x1End.Y), (float)(PointOnLine1.z - x1End.Z));
                                unit = 20 / Math.Sqrt(Math.Pow(dimensionDetails.FeatureUsed1Normal.X, 2) + Math.Pow(dimensionDetails.FeatureUsed1Normal.Y, 2) + Math.Pow(dimensionDetails.FeatureUsed1Normal.Z, 2));
                                vector3 = new Vector3f((float)(unit * dimensionDetails.FeatureUsed1Normal.X), (float)(unit * dimensionDetails.FeatureUsed1Normal.Y), (float)(unit * dimensionDetails.FeatureUsed1Normal.Z));
                                Point3D midEnd1 = new Point3D(pt5.x + vector3[0], pt5.y + vector3[1], pt5.z + vector3[2]);
                                unit = 20 / Math.Sqrt(Math.Pow(normalVector.x, 2) + Math.Pow(normalVector.y, 2) + Math.Pow(normalVector.z, 2));
                                vector3 = new Vector3f((float)(unit * normalVector.x), (float)(unit * normalVector.y), (float)(unit * normalVector.z));
                                Point3D end1 = new Point3D(pt5.x + vector3[0], pt5.y + vector3[1], pt5.z + vector3[2]);
                                Point3D end2 = new Point3D(pt5.x - vector3[0], pt5.y - vector3[1], pt5.z - vector3[2]);
                                circularArc.SetStart(end1.ToHPSPoints);
                                circularArc.SetEnd(end2.ToHPSPoints);
                                circularArc.SetMiddle(midEnd1.ToHPSPoints);
                                annotationKeyLines.InsertCircularArc(circularArc);
                                HPS.Point points1 = midEnd1.ToHPSPoints;
                                // Lead lines tie the fixed-size arc back to the witness tips,
                                // running from x2End to end1 and from PointOnLine1 to end2.
                                points[0] = x2End.ToHPSPoints;
                                points[1] = end1.ToHPSPoints;
                                annotationKeyLines.InsertLine(points);
                                points[0] = PointOnLine1.ToHPSPoint;
                                points[1] = end2.ToHPSPoints;
                                annotationKeyLines.InsertLine(points);
                            }
                        }
                    }
                    else
                    {
                        // This is the mirror case: x1End is projected onto the line through
                        // FeatureUsed2Point along the second offset normal. Here the second
                        // witness line is the one extended, and the first keeps its one-tenth
                        // length.
                        b1 = new Vector3D(x1End.X - dimensionDetails.FeatureUsed2Point.X, x1End.Y - dimensionDetails.FeatureUsed2Point.Y, x1End.Z - dimensionDetails.FeatureUsed2Point.Z);
                        a1 = new Vector3D(x2End.X - dimensionDetails.FeatureUsed2Point.X, x2End.Y - dimensionDetails.FeatureUsed2Point.Y, x2End.Z - dimensionDetails.FeatureUsed2Point.Z);
                        pt = new Vector3D(dimensionDetails.FeatureUsed2Point.X, dimensionDetails.FeatureUsed2Point.Y, dimensionDetails.FeatureUsed2Point.Z);
                        Vector3D PointOnLine2 = pt + (b1.Dot(a1) / a1.Dot(a1)) * a1;

                        points[0] = dimensionDetails.FeatureUsed1Point.ToHPSPoints;
                        points[1] = x1End.ToHPSPoints;
                        annotationKeyLines.InsertLine(points);

                        points[0] = dimensionDetails.FeatureUsed2Point.ToHPSPoints;
                        points[1] = PointOnLine2.ToHPSPoint;
                        annotationKeyLines.InsertLine(points);

                        if (dimensionDetails.value == 0)
                        {
                            points[0] = x1End.ToHPSPoints;
                            points[1] = PointOnLine2.ToHPSPoint;
                            annotationKeyLines.InsertLine(points);

                            HPS.Point mid = new HPS.Point((points[0].x + points[1].x) / 2, (points[0].y + points[1].y) / 2, (points[0].z + points[1].z) / 2);
                        }
                        else if (dimensionDetails.value == 180)
                        {
                            //arc
                            HPS.CircularArcKit circularArc = new HPS.CircularArcKit();

                            // Same 20-unit threshold as the mirrored branch above, but here the
                            // arc bulges along FeatureUsed1Normal and spans x1End to PointOnLine2.
                            if (dist <= 20)
                            {
                                circularArc.SetStart(x1End.ToHPSPoints);
                                circularArc.SetEnd(PointOnLine2.ToHPSPoint);

                                HPS.Point centerpt = new HPS.Point(((float)PointOnLine2.x + (float)x1End.X) / 2, ((float)PointOnLine2.y + (float)x1End.Y) / 2, ((float)PointOnLine2.z + (float)x1End.Z) / 2);
                                unit = dist * 0.5 / Math.Sqrt(Math.Pow(dimensionDetails.FeatureUsed1Normal.X, 2) + Math.Pow(dimensionDetails.FeatureUsed1Normal.Y, 2) + Math.Pow(dimensionDetails.FeatureUsed1Normal.Z, 2));
                                vector3 = new Vector3f((float)(unit * dimensionDetails.FeatureUsed1Normal.X), (float)(unit * dimensionDetails.FeatureUsed1Normal.Y), (float)(unit * dimensionDetails.FeatureUsed1Normal.Z));
                                Point3D mid = new Point3D(centerpt.x + vector3[0], centerpt.y + vector3[1], centerpt.z + vector3[2]);
                                circularArc.SetMiddle(mid.ToHPSPoints);
                                annotationKeyLines.InsertCircularArc(circularArc);

                                HPS.Point points1 = mid.ToHPSPoints;
                            }
                            else
                            {
                                HPS.Point pt5 = new HPS.Point(((float)PointOnLine2.x + (float)x1End.X) / 2, ((float)PointOnLine2.y + (float)x1End.Y) / 2, ((float)PointOnLine2.z + (float)x1End.Z) / 2);

                                Vector3f normalVector = new Vector3f((float)(PointOnLine2.x - x1End.X), (float)(PointOnLine2.y - x1End.Y), (float)(PointOnLine2.z - x1End.Z));
                                unit = 20 / Math.Sqrt(Math.Pow(dimensionDetails.FeatureUsed1Normal.X, 2) + Math.Pow(dimensionDetails.FeatureUsed1Normal.Y, 2) + Math.Pow(dimensionDetails.FeatureUsed1Normal.Z, 2));
                                vector3 = new Vector3f((float)(unit * dimensionDetails.FeatureUsed1Normal.X), (float)(unit * dimensionDetails.FeatureUsed1Normal.Y), (float)(unit * dimensionDetails.FeatureUsed1Normal.Z));
                                Point3D midEnd1 = new Point3D(pt5.x + vector3[0], pt5.y + vector3[1], pt5.z + vector3[2]);
                                unit = 20 / Math.Sqrt(Math.Pow(normalVector.x, 2) + Math.Pow(normalVector.y, 2) + Math.Pow(normalVector.z, 2));
                                vector3 = new Vector3f((float)(unit * normalVector.x), (float)(unit * normalVector.y), (float)(unit * normalVector.z));
                                Point3D end1 = new Point3D(pt5.x + vector3[0], pt5.y + vector3[1], pt5.z + vector3[2]);
                                Point3D end2 = new Point3D(pt5.x - vector3[0], pt5.y - vector3[1], pt5.z - vector3[2]);
                                circularArc.SetStart(end1.ToHPSPoints);
                                circularArc.SetEnd(end2.ToHPSPoints);
                                circularArc.SetMiddle(midEnd1.ToHPSPoints);
                                annotationKeyLines.InsertCircularArc(circularArc);

                                HPS.Point points1 = midEnd1.ToHPSPoints;
                                points[0] = x1End.ToHPSPoints;
                                points[1] = end1.ToHPSPoints;
                                annotationKeyLines.InsertLine(points);
                                points[0] = PointOnLine2.ToHPSPoint;
                                points[1] = end2.ToHPSPoints;
                                annotationKeyLines.InsertLine(points);
                            }
                        }
                    }
                }
                else
                {
                    // General angle: both normals are scaled to one tenth of dist, with the same
                    // fallback to VisualizerSizing when the points coincide.
                    double dist = dimensionDetails.FeatureUsed1Point.DistanceTo(dimensionDetails.FeatureUsed2Point);
                    if (dist == 0) // Visualizer doesn't normal so guess
                    {
                        dist = dimensionDetails.VisualizerSizing;
                    }
                    double unit = dist * 0.1 / Math.Sqrt(Math.Pow(dimensionDetails.FeatureUsed1Normal.X, 2) + Math.Pow(dimensionDetails.FeatureUsed1Normal.Y, 2) + Math.Pow(dimensionDetails.FeatureUsed1Normal.Z, 2));
                    Vector3f vector3 = new Vector3f((float)(unit * dimensionDetails.FeatureUsed1Normal.X), (float)(unit * dimensionDetails.FeatureUsed1Normal.Y), (float)(unit * dimensionDetails.FeatureUsed1Normal.Z));
                    Point3D pt2End = new Point3D(dimensionDetails.FeatureUsed1Point.X + vector3[0], dimensionDetails.FeatureUsed1Point.Y + vector3[1], dimensionDetails.FeatureUsed1Point.Z + vector3[2]);
                    unit = dist * 0.1 / Math.Sqrt(Math.Pow(dimensionDetails.FeatureUsed2Normal.X, 2) + Math.Pow(dimensionDetails.FeatureUsed2Normal.Y, 2) + Math.Pow(dimensionDetails.FeatureUsed2Normal.Z, 2));
                    Vector3f vector3Used2 = new Vector3f((float)(unit * dimensionDetails.FeatureUsed2Normal.X), (float)(unit * dimensionDetails.FeatureUsed2Normal.Y), (float)(unit * dimensionDetails.FeatureUsed2Normal.Z));
                    Point3D pt3End = new Point3D(dimensionDetails.FeatureUsed2Point.X + vector3Used2[0], dimensionDetails.FeatureUsed2Point.Y + vector3Used2[1], dimensionDetails.FeatureUsed2Point.Z + vector3Used2[2]);

                    // pt3 reuses the first normal's offset but starts it at FeatureUsed2Point. The
                    // two legs drawn from FeatureUsed2Point, to pt3End and to pt3, therefore meet
                    // at the same angle as the two normals.
                    Point3D pt3 = new Point3D(dimensionDetails.FeatureUsed2Point.X + vector3[0], dimensionDetails.FeatureUsed2Point.Y + vector3[1], dimensionDetails.FeatureUsed2Point.Z + vector3[2]);
                    points[0] = dimensionDetails.FeatureUsed2Point.ToHPSPoints;
                    points[1] = pt3End.ToHPSPoints;
                    annotationKeyLines.InsertLine(points);

                    points[0] = dimensionDetails.FeatureUsed2Point.ToHPSPoints;
                    points[1] = pt3.ToHPSPoints;
                    annotationKeyLines.InsertLine(points);

                    // The two feature points are linked by up to three axis-aligned legs, taken in
                    // X, then Y, then Z order. A leg whose difference is zero is skipped. For
                    // example, P1=(0,0,0) and P2=(3,0,4) give (0,0,0)→(3,0,0) and then
                    // (3,0,0)→(3,0,4), with no Y leg.
                    double dx = dimensionDetails.FeatureUsed2Point.X - dimensionDetails.FeatureUsed1Point.X;
                    double dy = dimensionDetails.FeatureUsed2Point.Y - dimensionDetails.FeatureUsed1Point.Y;
                    double dz = dimensionDetails.FeatureUsed2Point.Z - dimensionDetails.FeatureUsed1Point.Z;

                    Point3D pt4 = new Point3D(dimensionDetails.FeatureUsed1Point.X + dx, dimensionDetails.FeatureUsed1Point.Y, dimensionDetails.FeatureUsed1Point.Z);
                    if (dx != 0)
                    {
                        points[0] = dimensionDetails.FeatureUsed1Point.ToHPSPoints;
                        points[1] = pt4.ToHPSPoints;
                        annotationKeyLines.InsertLine(points);
                    }
                    Point3D pt5 = new Point3D(pt4.X, pt4.Y + dy, pt4.Z);
                    if (dy != 0)
                    {
                        points[0] = pt4.ToHPSPoints;
                        points[1] = pt5.ToHPSPoints;
                        annotationKeyLines.InsertLine(points);
                    }
                    Point3D pt6 = new Point3D(pt5.X, pt5.Y, pt5.Z + dz);
                    if (dz != 0)
                    {
                        points[0] = pt5.ToHPSPoints;
                        points[1] = pt6.ToHPSPoints;
                        annotationKeyLines.InsertLine(points);
                    }

                    {
                        // The arc runs from one leg tip to the other. Its middle point is placed
                        // one tenth of dist from FeatureUsed2Point toward the midpoint of the two
                        // tips, so all three arc points lie at the same distance from the vertex.
                        // For example, with normals (1,0,0) and (0,1,0) and dist 10, the middle is
                        // offset by (0.707,0.707,0), on the circle of radius 1.
                        HPS.CircularArcKit circularArc = new HPS.CircularArcKit();
                        circularArc.SetStart(pt3End.ToHPSPoints);
                        circularArc.SetEnd(pt3.ToHPSPoints);

                        HPS.Point centerpt = new HPS.Point(((float)pt3.X + (float)pt3End.X) / 2, ((float)pt3.Y + (float)pt3End.Y) / 2, ((float)pt3.Z + (float)pt3End.Z) / 2);
                        HPS.Vector VecMid = new HPS.Vector(centerpt.x - (float)dimensionDetails.FeatureUsed2Point.X, centerpt.y - (float)dimensionDetails.FeatureUsed2Point.Y, centerpt.z - (float)dimensionDetails.FeatureUsed2Point.Z);
                        VecMid.Normalize(false, 1e-20f);
                        unit = dist * 0.1 / Math.Sqrt(Math.Pow(VecMid.x, 2) + Math.Pow(VecMid.y, 2) + Math.Pow(VecMid.z, 2));
                        vector3 = new Vector3f((float)(unit * VecMid.x), (float)(unit * VecMid.y), (float)(unit * VecMid.z));
                        Point3D mid = new Point3D(dimensionDetails.FeatureUsed2Point.X + vector3[0], dimensionDetails.FeatureUsed2Point.Y + vector3[1], dimensionDetails.FeatureUsed2Point.Z + vector3[2]);
                        circularArc.SetMiddle(mid.ToHPSPoints);
                        annotationKeyLines.InsertCircularArc(circularArc);
                        var points2 = mid.ToHPSPoints;
                    }
                }
                // Weight 1 keeps the triangle caps small next to the weight-3 distance lines. The
                // caps apply to every line and arc in MODEL, lead lines included.
                annotationKeyLines.GetLineAttributeControl().SetWeight(1);
                HPS.LinePatternOptionsKit options = new HPS.LinePatternOptionsKit();
                options.SetEndCap("triangleRight");
                options.SetStartCap("triangleLeft");
                annotationKeyLines.GetLineAttributeControl().SetPattern("solid", options);
                annotationKeyLines.GetVisibilityControl().SetLines(true);


                //Add line and touched face outline
                HPS.RGBAColor color = new HPS.RGBAColor(GetRandRGBValue(), GetRandRGBValue(), GetRandRGBValue());
                // Unlike AddDistance, no vertex color is set here, only line and edge color.
                hpsSegmentKey.GetMaterialMappingControl().SetLineColor(color).SetEdgeColor(color);
                hpsSegmentKey.GetEdgeAttributeControl().SetWeight(Constants.FeatureVizEdgeWeight, HPS.Edge.SizeUnits.Pixels);

                //Annotation Setup
                InsertAnnotation(hpsSegmentKey, API.Globals.DeepCopyAClass.DeepClone(dimensionDetails));

                RefreshHoopsView(HPS.Window.UpdateType.Default);

            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Places a single text string, centered on the given point, into keyToInsert. The text is
        /// 10 pixels high and black, in a font chosen from the app language.
        /// </summary>
        public static void InsertText(SegmentKey keyToInsert, HPS.Point center, string sName, bool isVisible = true)
        {
            try
            {
                HPS.TextKit textKit = new HPS.TextKit();
                textKit.SetPosition(center);

                // Chinese and Korean text gets a font with glyphs for those scripts. Every other
                // language uses verdana.
                if (MPSettings.MPLanguage == MPLanguage.ChineseSimplified || MPSettings.MPLanguage == MPLanguage.ChineseTaiwan)
                {
                    textKit.SetFont("Microsoft YaHei");
                }
                else if (MPSettings.MPLanguage == MPLanguage.Korean)
                {
                    textKit.SetFont("Malgun Gothic");
                }
                else
                {
                    textKit.SetFont("verdana");
                }

                textKit.SetText(sName);
                textKit.SetColor(new HPS.RGBAColor(0.0f, 0.0f, 0.0f));
                // A pixel size keeps labels the same size on screen at any zoom.
                textKit.SetSize(10f, HPS.Text.SizeUnits.Pixels);
                textKit.SetAlignment(HPS.Text.Alignment.CenterCenter);
                keyToInsert.InsertText(textKit);
                // Text visibility is a segment attribute, so isVisible shows or hides all text in
                // keyToInsert, not just the string inserted here.
                keyToInsert.GetVisibilityControl().SetText(isVisible);
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }
        /// <summary>
        /// Writes a new item's annotation text into the segment given, passing true as the second
        /// AllToAnnotationString argument. While TreeModel.ProjectLoadingInProgress is set, nothing
        /// is written at all.
        /// </summary>
        static void InsertAnnotation(HPS.SegmentKey keyToInsert, API.Globals.IAnnotationable annotationableItem)
        {
            try
            {
                if (!TreeModel.ProjectLoadingInProgress)
                {
                    annotationableItem.AllToAnnotationString(keyToInsert, true);
                    RefreshHoopsView(HPS.Window.UpdateType.Default);
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Rebuilds an item's annotation. It flushes the item's ANNOTATIONS subsegment, asks the
        /// item to write its text again, and redraws unless a project is loading.
        /// </summary>
        public static void UpdateNewAnnotation(API.Globals.IAnnotationable annotationableItem, bool updateLocation = true)
        {
            try
            {
                if (annotationableItem == null)
                {
                    Utilities.ErrorHandle.LogError.logger.Warn("Annotationable item is null");
                    return;
                }
                HPS.SegmentKey hoopsSegmentKeyOfItem = GetHoopsSegmentKeyOfItem(annotationableItem);
                if (hoopsSegmentKeyOfItem == null)
                {
                    return;
                }
                try
                {
                    // Passing false does not create the subsegment. The Type check then skips the
                    // flush when no ANNOTATIONS segment exists yet.
                    HPS.SegmentKey subsegment = hoopsSegmentKeyOfItem.Subsegment(HoopsSegmentKeyIdentifier.ANNOTATIONS.ToString(), false);
                    if (subsegment != null && subsegment.Type() != HPS.Type.None)
                        subsegment.Flush();
                    subsegment = null;
                }
                catch (Exception ex)
                {
                    // A failed flush is logged but does not stop the rebuild. The new text is
                    // still written, so old and new text can then both show.
                    Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                    Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }
                // Unlike InsertAnnotation, the text is rewritten even during a project load, and
                // only the redraw below waits.
                annotationableItem.AllToAnnotationString(hoopsSegmentKeyOfItem, updateLocation);

                if (!TreeModel.ProjectLoadingInProgress)
                {
                    RefreshHoopsView(HPS.Window.UpdateType.Default);
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Rescales an item's existing annotations through ScaleAnnotations, which receives the
        /// previous scale. The redraw is skipped while a project is loading.
        /// </summary>
        public static void UpdateScaleOfNewAnnotation(API.Globals.IAnnotationable annotationableItem, float prevScale)
        {
            try
            {
                if (annotationableItem == null)
                {
                    Utilities.ErrorHandle.LogError.logger.Warn("Annotationable item is null");
                    return;
                }
                HPS.SegmentKey hoopsSegmentKeyOfItem = GetHoopsSegmentKeyOfItem(annotationableItem);
                if (hoopsSegmentKeyOfItem == null)
                {
                    return;
                }
                ScaleAnnotations(hoopsSegmentKeyOfItem, prevScale);


                if (!TreeModel.ProjectLoadingInProgress)
                {
                    RefreshHoopsView(HPS.Window.UpdateType.Default);
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Removes an item's annotation by flushing its ANNOTATIONS subsegment without creating
        /// one, then always redraws, even during a project load.
        /// </summary>
        public static void DeleteNewAnnotation(API.Globals.IAnnotationable annotationableItem)
        {
            try
            {

                HPS.SegmentKey hoopsSegmentKeyOfItem = GetHoopsSegmentKeyOfItem(annotationableItem);
                if (hoopsSegmentKeyOfItem == null)
                {
                    return;
                }
                HPS.SegmentKey subsegment = hoopsSegmentKeyOfItem.Subsegment(HoopsSegmentKeyIdentifier.ANNOTATIONS.ToString(), false);
                if (subsegment != null && subsegment.Type() != HPS.Type.None)
                    subsegment.Flush();

                RefreshHoopsView(HPS.Window.UpdateType.Default);
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Redraws the annotations for outlier rejection: the usual table only when
        /// showNominalAnnotations, and for each feature of the fit a label with its rejected
        /// observations, in the feature's annotations segment.
        /// </summary>
        public static void DisplayRejectionAnnotations(DataContainer<APIFeatureBase> features, DataContainer<APIFeatureBase> pointFeatures, List<FeatureObservationStats> fit, bool showNominalAnnotations)
        {
            // Runs the whole pass inside MeasureProUtilities.InvokeUIAction, so the segment edits
            // and the single redraw at the end happen within that action.
            MeasureProUtilities.InvokeUIAction(() =>
            {
                List<APIFeatureBase> all = features.GetAllData();
                all.AddRange(pointFeatures.GetAllData());
                // Each feature has its own try block, so one failing feature is logged and the
                // rest are still labeled.
                foreach (APIFeatureBase feature in all)
                {
                    try
                    {
                        HPS.SegmentKey key = GetHoopsSegmentKeyOfItem(feature);
                        if (key == null)
                            continue;
                        // When nominal annotations are off, the true flag creates the ANNOTATIONS
                        // subsegment if it is missing and then empties it. Either way the
                        // rejection label goes into a freshly rebuilt or empty segment, which is
                        // why the label is inserted only after this step.
                        if (showNominalAnnotations)
                            UpdateNewAnnotation(feature);
                        else
                            key.Subsegment(HoopsSegmentKeyIdentifier.ANNOTATIONS.ToString(), true).Flush();
                        // Stats are matched on FeatureName, and Find takes the first match. A
                        // feature with no stats, or without a center, keeps its nominal text or
                        // empty segment and gets no label.
                        FeatureObservationStats stats = fit.Find(s => s.FeatureName == feature.FeatureDetails.FeatureName);
                        // The label reads like "Hole1: 3/12 rejected". Its visibility flag applies
                        // to every piece of text in that ANNOTATIONS subsegment.
                        if (stats != null && feature.GetCenter() != null)
                            InsertText(key.Subsegment(HoopsSegmentKeyIdentifier.ANNOTATIONS.ToString(), true), feature.GetCenter().ToHPSPoints, feature.DisplayName + ": " + stats.RejectedCount + "/" + stats.Observations.Count + " rejected", feature.IsVisible && feature.IsAnnotationVisible);
                    }
                    catch (Exception ex)
                    {
                        Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                        Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                    }
                }
                // One Refresh-type redraw covers all features. Other methods in this class use the
                // Default update type.
                RefreshHoopsView(HPS.Window.UpdateType.Refresh);
            });
        }
    }
}
