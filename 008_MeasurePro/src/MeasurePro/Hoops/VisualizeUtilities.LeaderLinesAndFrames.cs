/*
 * Builds and edits HOOPS Visualize (HPS) scene content under ToolGrid.RootSegmentKey: leader-line
 * styles, a red tracking sphere and a single inspection marker that are flushed and redrawn on
 * each move, CAD feature circles, spheres and cylinders filed by model and feature name, stream
 * save and load of the whole root segment, and axis triads for coordinate and alignment frames.
 * The class's static fields SMRKey, SMRKit, PreviousSMRCentre_ and CADInspectionKey carry state
 * between calls and are created lazily on first use. Several public methods return early when
 * ToolGrid.HoopsSprocketControl is null, and most call RefreshHoopsView after changing the scene.
 * Every method catches and logs exceptions instead of letting them reach the caller.
 */
using HPS;
using API.Globals;
using static MeasurePro.DialoguesModels.MeasureProSetting;
using MeasureProSetting = MeasurePro.DialoguesModels.MeasureProSetting;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;

namespace MeasurePro.Hoops
{
    public partial class VisualizeUtilities
    {
        /// <summary>
        /// Sets up a window segment for a label with a leader line. Named shapes, glyphs and line
        /// patterns are defined in a new portfolio that is pushed onto the window and its
        /// subsegments, and the text segment then refers to them by name. Any failure is logged and
        /// the window keeps whatever settings were applied before the throw.
        /// </summary>
        static private void CreateLeaderLines(HPS.SegmentKey myWindowKey)
        {
            try
            {
                // Window-wide colours: white background and contrast, plus face, edge and line
                // defaults that the subsegments below inherit unless they set their own.
                myWindowKey.GetMaterialMappingControl()
                    .SetWindowColor(new HPS.RGBAColor(1f, 1f, 1f))  // White
                    .SetWindowContrastColor(new HPS.RGBAColor(1f, 1f, 1f))  // White   
                    .SetFaceColor(new HPS.RGBAColor(1f, 0.75f, 0f)) // Golden
                    .SetEdgeColor(new HPS.RGBAColor(0.2f, 0.2f, 0.2f))  // Gray
                    .SetLineColor(new HPS.RGBAColor(0.2f, 0.2f, 0.2f)); // Gray
                myWindowKey.GetVisibilityControl()
                    .SetLeaderLines(true)
                    .SetEdges(true);
                myWindowKey.GetTextAttributeControl()
                    .SetBackground(true)
                    .SetSize(24, Text.SizeUnits.Points)
                    .SetAlignment(Text.Alignment.CenterCenter, Text.ReferenceFrame.WorldAligned, Text.Justification.Center);
                // Left-handed world coordinates change which way the axes point on screen, so
                // every position given below is read in that convention.
                myWindowKey.GetDrawingAttributeControl()
                    .SetWorldHandedness(Drawing.Handedness.Left);
                myWindowKey.GetMaterialMappingControl()
                    .SetWindowColor(new HPS.RGBAColor(1f, 1f, 1f));
                // An orthographic projection keeps the label and leader line the same size at any
                // depth.
                myWindowKey.GetCameraControl()
                    .SetPosition(new HPS.Point(8f, -4f, 10f))
                    .SetProjection(HPS.Camera.Projection.Orthographic);

                // Pushing the portfolio onto the window makes the shape, glyph and line-pattern
                // names defined later resolvable from this segment and all segments beneath it.
                HPS.PortfolioKey portfolioKey = Database.CreatePortfolio();
                myWindowKey.GetPortfolioControl().Push(portfolioKey);

                // This subsegment gets its own face colour and edge visibility, overriding the
                // window defaults, and it has the same portfolio pushed onto it.
                HPS.SegmentKey sphereSegmentKey = myWindowKey.Subsegment();

                sphereSegmentKey.GetMaterialMappingControl().SetFaceColor(new HPS.RGBAColor(0.4f, 0.68f, 0.96f));
                sphereSegmentKey.GetPortfolioControl().Push(portfolioKey);
                sphereSegmentKey.GetVisibilityControl().SetEdges(true);

                HPS.SegmentKey textSegmentKey = myWindowKey.Subsegment();
                //* This portion draws the polygon around the text(label).
                HPS.ShapePoint minPoint = new HPS.ShapePoint(-1, -1);
                // Square corners in shape space, from (-1,-1) to (1,1), used to frame the text.
                HPS.ShapePoint minMaxPoint = new HPS.ShapePoint(-1, 1);
                HPS.ShapePoint maxMinPoint = new HPS.ShapePoint(1, -1);
                HPS.ShapePoint maxPoint = new HPS.ShapePoint(1, 1);
                // The order min, maxMin, max, minMax walks the corners around the square, so the
                // polygon closes without crossing itself.
                HPS.PolygonShapeElement boundingPolygonShapeElement = new HPS.PolygonShapeElement(new HPS.ShapePoint[] { minPoint, maxMinPoint, maxPoint, minMaxPoint });
                // The anchor element starts at the top-right corner (1,1) and bends through the
                // intermediate point (1.5,2.5); together with the polygon it forms the label's
                // background outline.
                HPS.AnchorShapeElement anchorShapeElement = new HPS.AnchorShapeElement(maxPoint);
                HPS.ShapeCoordinate maxWinPoint = new HPS.ShapeCoordinate(1.5f, 2.5f);
                anchorShapeElement.SetIntermediatePoints(new HPS.ShapePoint[] { new HPS.ShapePoint(maxWinPoint.x, maxWinPoint.y) });

                HPS.ShapeKit anchoredShapeKit = new HPS.ShapeKit();
                anchoredShapeKit.SetElements(new HPS.ShapeElement[] { boundingPolygonShapeElement, anchorShapeElement });

                // The name given here must match the string passed to SetBackground on the next
                // line, because the text background is looked up in the pushed portfolio by that
                // name.
                portfolioKey.DefineShape("anchored_leader_line_rectangle", anchoredShapeKit);
                textSegmentKey.GetTextAttributeControl().SetBackground("anchored_leader_line_rectangle");


                //* This portion specifies the text information, where it needs to be placed, etc.
                HPS.TextKey textKey = textSegmentKey.InsertText(new HPS.Point(2f, -2f, 0f), "Vertex is 0.5, 0.5, -0.5\nin world space.");
                // The text is placed at (2,-2,0) and styled on the text key itself, so these
                // settings override the window's 24-point text attributes for this string only.
                textKey.SetColor(new HPS.RGBAColor(0.1f, 0.1f, 0.1f))
                    .SetFont("stroked")
                    .SetBold(true)
                    .SetSize(26, Text.SizeUnits.Points);

                // A 2-pixel edge weight in the text segment controls how thick the background
                // outline is drawn.
                textSegmentKey.GetEdgeAttributeControl().SetWeight(2f, Edge.SizeUnits.Pixels);

                HPS.Point sphereCenter = new HPS.Point(0.47f, 0.50f, -0.57f);
                // The leader line runs from the label to this fixed point, so moving the label
                // does not move the end of the line.
                textKey.SetLeaderLine(sphereCenter);
                //* This portion creates a custom line pattern(used for drawing the Custom leader line).
                HPS.SolidLinePatternElement solidLinePatternElement = new HPS.SolidLinePatternElement();
                // The solid element forms the body of the line pattern, drawn in the same grey as
                // the window's line colour.
                solidLinePatternElement.SetColor(new HPS.RGBAColor(0.2f, 0.2f, 0.2f));
                HPS.LinePatternParallelKit linePatternParallelKit = new HPS.LinePatternParallelKit();
                linePatternParallelKit.SetBody(solidLinePatternElement);

                //* This portion draws a glyph at the tip of the leader line.
                HPS.GlyphKit glyphKit = new HPS.GlyphKit();
                // The glyph is taken from the default black triangle with an offset, and is
                // registered under the name that glyphLinePatternElement.SetSource uses below.
                glyphKit = HPS.GlyphKit.GetDefault(HPS.Glyph.Default.BlackTriangle).SetOffset(new HPS.GlyphPoint(127, 0));
                portfolioKey.DefineGlyph("anchored_leader_line_triangle", glyphKit);

                HPS.GlyphLinePatternElement glyphLinePatternElement = new HPS.GlyphLinePatternElement();
                glyphLinePatternElement.SetSize(15, LinePattern.SizeUnits.Pixels);
                glyphLinePatternElement.SetSource("anchored_leader_line_triangle");
                // Trim inset behaviour shortens the line so that it ends where the 15-pixel
                // triangle begins, instead of running underneath it.
                glyphLinePatternElement.SetInsetBehavior(LinePattern.InsetBehavior.Trim);
                linePatternParallelKit.SetEndCap(glyphLinePatternElement)
                    .SetWeight(1, LinePattern.SizeUnits.Pixels);

                //* Finally the custom leader line is created. Since we do not have custom patterns, we push it to portfolio.
                HPS.LinePatternKit linePatternKit = new HPS.LinePatternKit();
                // The parallel kit combines the solid body, the triangle end cap and the 1-pixel
                // weight into one pattern definition.
                linePatternKit.SetParallel(linePatternParallelKit);
                portfolioKey.DefineLinePattern("myLinePattern", linePatternKit);
                // SetPattern resolves "myLinePattern" through the portfolio pushed onto the
                // window, so the define on the previous line has to happen first.
                textSegmentKey.GetLineAttributeControl().SetPattern("myLinePattern");
                // Lines are switched on in the text segment so the patterned leader line is drawn.
                textSegmentKey.GetVisibilityControl().SetLines(true);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }



        /// <summary>
        /// Applies the same solid-body, triangle-capped leader-line pattern to an existing text
        /// segment. Each call creates a new portfolio and pushes it onto the given segment, so
        /// repeated calls stack further portfolios there. Line visibility is not changed here, so
        /// the caller's segment must already show lines for the pattern to be seen.
        /// </summary>
        static public void UpdateLeaderLinesVizProperties(HPS.SegmentKey textSegmentKey)
        {
            try
            {
                //* This portion creates a custom line pattern(used for drawing the Custom leader line).
                HPS.SolidLinePatternElement solidLinePatternElement = new HPS.SolidLinePatternElement();
                solidLinePatternElement.SetColor(new HPS.RGBAColor(0.2f, 0.2f, 0.2f));
                HPS.LinePatternParallelKit linePatternParallelKit = new HPS.LinePatternParallelKit();
                linePatternParallelKit.SetBody(solidLinePatternElement);

                // The portfolio is pushed before any definitions are added, and everything defined
                // in it below becomes resolvable through this segment.
                HPS.PortfolioKey portfolioKey = Database.CreatePortfolio();
                textSegmentKey.GetPortfolioControl().Push(portfolioKey);

                //* This portion draws a glyph at the tip of the leader line.
                HPS.GlyphKit glyphKit = new HPS.GlyphKit();
                glyphKit = HPS.GlyphKit.GetDefault(HPS.Glyph.Default.BlackTriangle).SetOffset(new HPS.GlyphPoint(127, 0));
                portfolioKey.DefineGlyph("anchored_leader_line_triangle", glyphKit);

                HPS.GlyphLinePatternElement glyphLinePatternElement = new HPS.GlyphLinePatternElement();
                glyphLinePatternElement.SetSize(15, LinePattern.SizeUnits.Pixels);
                glyphLinePatternElement.SetSource("anchored_leader_line_triangle");
                glyphLinePatternElement.SetInsetBehavior(LinePattern.InsetBehavior.Trim);
                linePatternParallelKit.SetEndCap(glyphLinePatternElement)
                    .SetWeight(1, LinePattern.SizeUnits.Pixels);

                //* Finally the custom leader line is created. Since we do not have custom patterns, we push it to portfolio.
                HPS.LinePatternKit linePatternKit = new HPS.LinePatternKit();
                linePatternKit.SetParallel(linePatternParallelKit);
                portfolioKey.DefineLinePattern("myLinePattern", linePatternKit);
                // The name matches the one defined on the line above; if the two strings differ,
                // the segment has no pattern of that name to resolve.
                textSegmentKey.GetLineAttributeControl().SetPattern("myLinePattern");
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Draws or moves a red sphere of fixed radius at (fx, fy, fz) in the "RealTimeSMR"
        /// subsegment of the root. An all-zero position clears the sphere instead of drawing one. A
        /// move shorter than 0.05 from the last drawn centre is ignored, so a steady stream of
        /// nearly equal positions does not redraw the scene each time.
        /// </summary>
        static public void MoveSMR(double fx, double fy, double fz, double pitch = 0, double yaw = 0, double roll = 0)
        {
            try
            {
                if (ToolGrid.HoopsSprocketControl == null)
                    return;
                ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();
                HPS.Point newCenter = new HPS.Point((float)fx, (float)fy, (float)fz);
                // The segment is created only for a non-zero position. Otherwise the distance to
                // the last drawn centre is checked. Example: last centre (10,0,0) and new
                // (10.03,0,0) give a distance of 0.03, which is below 0.05, so the method returns
                // without redrawing.
                if (SMRKey == null && (fx != 0 || fy != 0 || fz != 0))
                    SMRKey = ToolGrid.RootSegmentKey.Subsegment("RealTimeSMR");
                else
                    if (Math.Sqrt(Math.Pow(newCenter.x - PreviousSMRCentre_.x, 2) + Math.Pow(newCenter.y - PreviousSMRCentre_.y, 2) + Math.Pow(newCenter.z - PreviousSMRCentre_.z, 2)) < 0.05)
                    return;
                // Flush empties the segment, so at most one sphere is present after this method
                // inserts a new one.
                if (SMRKey != null)
                    SMRKey.Flush();
                // All-zero coordinates act as a hide request: the sphere has already been flushed
                // above and nothing new is drawn. Example: a sphere at (10,0,0) followed by a call
                // with (0,0,0) gives a distance of 10, so the sphere is flushed and the method
                // returns here.
                if (fx == 0 && fy == 0 && fz == 0)
                    return;

                // The sphere kit is built once, with its radius and basis, and is then reused;
                // later calls change only its centre.
                if (SMRKit == null)
                {
                    SMRKit = new HPS.SphereKit();
                    SMRKit.SetCenter(newCenter);
                    SMRKit.SetRadius(19.05f);
                    SMRKit.SetBasis(new HPS.Vector(0, 1, 0), new HPS.Vector(1, 0, 0));
                }
                else
                {
                    SMRKit.SetCenter(new HPS.Point((float)fx, (float)fy, (float)fz));
                }
                // The reference centre for the 0.05 threshold is updated only when a sphere is
                // actually drawn.
                PreviousSMRCentre_ = newCenter;
                SMRKey.GetMaterialMappingControl().SetFaceColor(new HPS.RGBAColor(0.9f, 0f, 0f));
                SMRKey.InsertSphere(SMRKit);
                RefreshHoopsView();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Empties the tracking-sphere segment but keeps SMRKey, so a later MoveSMR call draws into
        /// the same segment without creating it again.
        /// </summary>
        static public void deleteTargetTracking()
        {
            try
            {
                if (SMRKey != null)
                {
                    SMRKey.Flush();
                    RefreshHoopsView();
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        
        /// <summary>
        /// Shows a single marker at (fx, fy, fz), coloured by the deviation within the configured
        /// colour-map range. The segment is flushed before each insert, so the marker moves rather
        /// than leaving a trail.
        /// </summary>
        static public void MoveCADInspectionPoint(double fx, double fy, double fz, double deviation)
        {
            try
            {
                if (ToolGrid.HoopsSprocketControl == null)
                    return;

                // On the first call the "RealTimeCADInspection" subsegment is created and there is
                // nothing to flush. On later calls the previous marker is removed first.
                if (CADInspectionKey == null)
                    CADInspectionKey = ToolGrid.RootSegmentKey.Subsegment("RealTimeCADInspection");
                else
                    CADInspectionKey.Flush();

                CADInspectionKey.InsertMarker(new HPS.Point((float)fx, (float)fy, (float)fz));
                // GetHeatMapColorMap maps the deviation against CADInspectionColorMapMin and
                // CADInspectionColorMapMax from the visualize settings; the resulting RGB is given
                // full alpha for the marker colour.
                HPS.RGBColor rGBColor = GetHeatMapColorMap(deviation, MeasureProSetting.MPSettings.VisualizeSettings.CADInspectionColorMapMin, MeasureProSetting.MPSettings.VisualizeSettings.CADInspectionColorMapMax);
                CADInspectionKey.GetMaterialMappingControl().SetMarkerColor(new RGBAColor(rGBColor.red, rGBColor.green, rGBColor.blue));
                // The marker size is in pixels, so the marker stays the same size on screen at any
                // zoom.
                CADInspectionKey.GetMarkerAttributeControl().SetSize(15, Marker.SizeUnits.Pixels);
                CADInspectionKey.GetVisibilityControl().SetMarkers(true);
                RefreshHoopsView();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Removes the inspection marker but keeps CADInspectionKey for reuse by
        /// MoveCADInspectionPoint.
        /// </summary>
        static public void DeleteCADInspectionPoint()
        {
            try
            {
                if (CADInspectionKey != null)
                {
                    CADInspectionKey.Flush();
                    RefreshHoopsView();
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Draws a CAD circle feature as a thick dark-red outline. The circle goes under a segment
        /// path built from the model name and the circle name, creating any missing level. The
        /// segment is not flushed first, so a second call with the same names adds another circle
        /// to the same segment.
        /// </summary>
        static public void AddCADCircle(HPS.Point centerP, HPS.Point normalD, float diameter, string cadName, string circleName)
        {
            try
            {
                if (ToolGrid.HoopsSprocketControl == null)
                    return;
                // A zero or negative diameter is ignored without any message or log entry.
                if (diameter <= 0)
                    return;
                ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();

                // The path is root / CAD_MODEL / cadName / CAD_AUTO_FEATURE / Circle / circleName.
                // Circles, spheres and cylinders of one model share everything above the
                // feature-type level.
                HPS.SegmentKey tempSegKey = ToolGrid.RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.CAD_MODEL.ToString()).Subsegment(cadName).Subsegment(HoopsSegmentKeyIdentifier.CAD_AUTO_FEATURE.ToString(), true).Subsegment(ExtractFeaturesEnum.Circle.ToString(), true).Subsegment(circleName, true);

                HPS.CircleKit circleKit = new HPS.CircleKit();
                circleKit.SetCenter(centerP);
                // The kit needs a radius, so the diameter is halved; for example, a diameter of 20
                // gives a radius of 10.
                circleKit.SetRadius(diameter / 2);
                // Only the x, y and z of normalD are used; it is copied into a vector that gives
                // the plane the circle lies in.
                circleKit.SetNormal(new HPS.Vector(normalD.x, normalD.y, normalD.z));
                tempSegKey.InsertCircle(circleKit);

                // With faces hidden, the circle is not filled and only its edge is drawn, at
                // weight 10 in dark red.
                tempSegKey.GetVisibilityControl().SetFaces(false);
                tempSegKey.GetMaterialMappingControl().SetEdgeColor(new RGBAColor(0.5f, 0.0f, 0f));
                tempSegKey.GetEdgeAttributeControl().SetWeight(10);


                RefreshHoopsView();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Draws a CAD sphere feature, filled and edged in dark red, under root / CAD_MODEL /
        /// cadName / CAD_AUTO_FEATURE / Sphere / sphereName. Non-positive diameters are ignored,
        /// and nothing is flushed, so repeat calls add more spheres to the same segment.
        /// </summary>
        static public void AddCADSphere(double fx, double fy, double fz, double dia, string cadName, string sphereName)
        {
            try
            {
                if (ToolGrid.HoopsSprocketControl == null)
                    return;
                if (dia <= 0)
                    return;
                ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();

                HPS.SegmentKey tempSegKey = ToolGrid.RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.CAD_MODEL.ToString()).Subsegment(cadName).Subsegment(HoopsSegmentKeyIdentifier.CAD_AUTO_FEATURE.ToString(), true).Subsegment(ExtractFeaturesEnum.Sphere.ToString(), true).Subsegment(sphereName, true);
                HPS.SphereKit sphere = new HPS.SphereKit();
                sphere.SetCenter(new HPS.Point((float)fx, (float)fy, (float)fz)); // sphere kit's center should be in local coordinates.
                // The diameter is halved into a radius in double precision and then narrowed to
                // float.
                sphere.SetRadius((float)(dia / 2));
                // The basis fixes the sphere's local axes and is set the same way as the tracking
                // sphere in MoveSMR.
                sphere.SetBasis(new HPS.Vector(0, 1, 0), new HPS.Vector(1, 0, 0));
                tempSegKey.GetMaterialMappingControl().SetFaceColor(new RGBAColor(0.5f, 0.0f, 0f));
                tempSegKey.GetMaterialMappingControl().SetEdgeColor(new RGBAColor(0.5f, 0.0f, 0f));
                tempSegKey.InsertSphere(sphere);
                tempSegKey.GetEdgeAttributeControl().SetWeight(10);

                RefreshHoopsView();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Draws a CAD cylinder feature between two axis end points as a capped dark-red wireframe
        /// under root / CAD_MODEL / cadName / CAD_AUTO_FEATURE / Cylinder / cylinderName.
        /// Non-positive diameters are ignored, and repeat calls with the same names add further
        /// cylinders.
        /// </summary>
        static public void AddCADCylinder(float p1x, float p1y, float p1z, float p2x, float p2y, float p2z, float dia, string cadName, string cylinderName)
        {
            try
            {
                if (ToolGrid.HoopsSprocketControl == null)
                    return;
                if (dia <= 0)
                    return;
                ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();

                HPS.SegmentKey tempSegKey = ToolGrid.RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.CAD_MODEL.ToString()).Subsegment(cadName).Subsegment(HoopsSegmentKeyIdentifier.CAD_AUTO_FEATURE.ToString(), true).Subsegment(ExtractFeaturesEnum.Cylinder.ToString(), true).Subsegment(cylinderName, true);

                HPS.CylinderKit cylinderKit = new HPS.CylinderKit();
                HPS.Point[] points = new HPS.Point[] { new HPS.Point(p1x, p1y, p1z), new HPS.Point(p2x, p2y, p2z) };
                // Giving both ends the same radius makes a straight cylinder; for example, dia 8
                // gives radii {4, 4}.
                float[] radii = new float[] { dia / 2, dia / 2 };
                cylinderKit.SetPoints(points);
                // Both end caps are generated, so their rims appear as edges even though faces are
                // hidden below.
                cylinderKit.SetCaps(Cylinder.Capping.Both);
                cylinderKit.SetRadii(radii);
                tempSegKey.InsertCylinder(cylinderKit);
                tempSegKey.GetMaterialMappingControl().SetEdgeColor(new RGBAColor(0.5f, 0f, 0f));
                // Hiding faces leaves only the edges visible, drawn at weight 10.
                tempSegKey.GetVisibilityControl().SetFaces(false);
                tempSegKey.GetEdgeAttributeControl().SetWeight(10);
                RefreshHoopsView();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Exports the whole scene under the root segment to the given stream file and waits for
        /// the export to finish. Success is returned only when the export reports success.
        /// </summary>
        static public MPError.ErrorCode SaveHoops(string strFileName)
        {
            // The result starts as the failure code and changes only when the export reports
            // success, so an early return or any exception leaves MP_TASK_FAILED.
            MPError.ErrorCode returnValue = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (ToolGrid.HoopsSprocketControl == null)
                {
                    return returnValue;
                }
                ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();

                HPS.SegmentKey wholeGeometrySegKey = ToolGrid.RootSegmentKey;
                try
                {
                    HPS.Stream.ExportOptionsKit optOpts = new HPS.Stream.ExportOptionsKit();
                    // Wait blocks until the export has finished, so the status read here is the
                    // final result and not an in-progress one.
                    if (((HPS.IONotifier)HPS.Stream.File.Export(strFileName, wholeGeometrySegKey, optOpts)).Wait().Status() == HPS.IOResult.Success)
                        returnValue = MPError.ErrorCode.MP_TASK_SUCCESS;
                    HPS.ShellKey impShellKey = new HPS.ShellKey();
                    HPS.SegmentKey impSegKey = new HPS.SegmentKey();
                }
                catch (HPS.IOException ex)
                {
                    LogError.logger.Error("IOException Message: " + ex.Message);
                    LogError.logger.Error("IOException Stack Trace: " + ex.StackTrace);
                    // The rethrow is caught by the outer handler, which logs it again, and the
                    // caller gets the failure code.
                    throw;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return returnValue;
        }

        /// <summary>
        /// Imports a stream file into the root segment and waits until the import completes. On an
        /// I/O error the user sees a message box, the error is logged twice and the view is not
        /// refreshed. The method returns no result, so callers cannot tell a failed load from a
        /// successful one.
        /// </summary>
        static public void LoadHoops(string strFileName)
        {
            try
            {
                if (ToolGrid.HoopsSprocketControl == null)
                {
                    return;
                }
                ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();

                HPS.SegmentKey wholeGeometrySegKey = ToolGrid.RootSegmentKey;
                HPS.Stream.ImportNotifier impNotifier = new HPS.Stream.ImportNotifier();
                try
                {
                    HPS.Stream.ImportOptionsKit impOpts = new HPS.Stream.ImportOptionsKit();
                    // Import targets the root segment, so the loaded content is added under the
                    // same root that SaveHoops exports.
                    impOpts.SetSegment(wholeGeometrySegKey);
                    ((HPS.IONotifier)HPS.Stream.File.Import(strFileName, impOpts)).Wait();
                }
                catch (HPS.IOException ex)
                {
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, "un-handled Visualizer exception: ",
                                          "Measure Pro Visualize Handle", MessageBoxButton.OK, MessageBoxImage.Information, false, "LoadHoops", true);
                    LogError.logger.Error("IOException Message: " + ex.Message);
                    LogError.logger.Error("IOException Stack Trace: " + ex.StackTrace);
                    // The rethrow skips RefreshHoopsView and lands in the outer handler, which
                    // logs the exception again and swallows it.
                    throw;
                }
                RefreshHoopsView();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Draws a coordinate frame and then moves the front view's camera to a fixed viewpoint:
        /// position (300,300,300), aimed at the origin, with a 400 by 400 field and Z as the up
        /// vector. This method does not check whether HoopsSprocketControl is null; a failure there
        /// is caught and logged after the frame has already been drawn.
        /// </summary>
        static public void AddOriginalFrame(CoordinateFrame frame)
        {
            try
            {
                AddFrame(frame);
                View currentView = ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();
                currentView.GetSegmentKey().GetCameraControl()
                                    .SetPosition(new HPS.Point(300, 300, 300))
                                    .SetField(400, 400)
                                    .SetTarget(new HPS.Point(0, 0, 0))
                                    .SetUpVector(new HPS.Vector(0, 0, 1));
                RefreshHoopsView();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Draws a coordinate frame as three shafts, each tipped with a cone, under root / FRAME /
        /// DisplayName. A null frame falls back to the global coordinate system. Inactive frames
        /// are drawn entirely in grey, and frames that are not visible are hidden right after they
        /// are built.
        /// </summary>
        static public void AddFrame(CoordinateFrame frame)
        {
            try
            {
                if (frame == null)
                    frame = CoordinateFrame.GlobalCS();
                // The "World Frame" is drawn at 80 percent of FrameDisplaySize. Example: with a
                // FrameDisplaySize of 100, the world frame uses 80, so with unit axes each shaft
                // is 0.4*80=32 long, its tip reaches 0.55*80=44, the shaft radius is 0.02*80=1.6
                // and the cone base radius is 0.05*80=4.
                float eachframedisplaysize = FrameDisplaySize;
                if (frame.DisplayName == "World Frame")
                    eachframedisplaysize *= 0.8f;
                HPS.RGBColor semiTransparentWhite = new RGBColor(0.50980395f);
                var origin = frame.Origin;
                HPS.Point center = new HPS.Point((float)origin.X, (float)origin.Y, (float)origin.Z);

                float lengthScaleFactor = 0.4f;         // Length of the axis lines
                float lineRadiusScaleFactor = 0.02f;     // Thickness of the axis lines
                float arrowLengthScaleFactor = 0.15f;    // Length of the arrow 
                // A cone is a cylinder whose radii go from the base radius to zero at the tip.
                float[] coneRadii = new float[2] { 0.05f * eachframedisplaysize * 1, 0.0f }; // the thickness at the calling end and tipping end

                ulong[] vertexConeIndices = new ulong[2] { 0, 1 };
                HPS.Point xAxis, yAxis, zAxis, xAxisH, yAxisH, zAxisH;

                //=== Points for cylinder lines
                var scaledAxisX = frame.AxisX * lengthScaleFactor * eachframedisplaysize;
                var scaledAxisY = frame.AxisY * lengthScaleFactor * eachframedisplaysize;
                var scaledAxisZ = frame.AxisZ * lengthScaleFactor * eachframedisplaysize;

                // Each shaft ends at the origin plus the axis vector scaled by 0.4 times the
                // display size, so the drawn length also scales with the axis vector's own length.
                xAxis = new HPS.Point(center.x + (float)scaledAxisX.x, center.y + (float)scaledAxisX.y, center.z + (float)scaledAxisX.z);
                yAxis = new HPS.Point(center.x + (float)scaledAxisY.x, center.y + (float)scaledAxisY.y, center.z + (float)scaledAxisY.z);
                zAxis = new HPS.Point(center.x + (float)scaledAxisZ.x, center.y + (float)scaledAxisZ.y, center.z + (float)scaledAxisZ.z);


                //=== Points for cone
                scaledAxisX = frame.AxisX * (lengthScaleFactor + arrowLengthScaleFactor) * eachframedisplaysize;
                scaledAxisY = frame.AxisY * (lengthScaleFactor + arrowLengthScaleFactor) * eachframedisplaysize;
                scaledAxisZ = frame.AxisZ * (lengthScaleFactor + arrowLengthScaleFactor) * eachframedisplaysize;

                // The cone tips lie at 0.55 times the display size, so each cone covers the span
                // from 0.4 to 0.55 beyond its shaft.
                xAxisH = new HPS.Point(center.x + (float)scaledAxisX.x, center.y + (float)scaledAxisX.y, center.z + (float)scaledAxisX.z);
                yAxisH = new HPS.Point(center.x + (float)scaledAxisY.x, center.y + (float)scaledAxisY.y, center.z + (float)scaledAxisY.z);
                zAxisH = new HPS.Point(center.x + (float)scaledAxisZ.x, center.y + (float)scaledAxisZ.y, center.z + (float)scaledAxisZ.z);

                // Create the segment key where new points will be added
                HPS.SegmentKey frameSegKey = ToolGrid.RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.FRAME.ToString()).Subsegment(frame.DisplayName, true);

                // X-axis red
                HPS.CylinderKit cylXKit = frameSegKey.InsertCylinder(center, xAxis, lineRadiusScaleFactor * eachframedisplaysize * 1, HPS.Cylinder.Capping.Both);
                // The segment at root / FRAME / DisplayName is created if needed and is not
                // flushed here; UpdateFrame flushes it before calling this method. The range (0,
                // 2) colours both shaft vertices, red for X when the frame is active and grey
                // otherwise.
                cylXKit.SetVertexRGBColorsByRange(0, 2, frame.IsThisActive ? new RGBColor(1, 0, 0) : semiTransparentWhite);
                HPS.Point[] xConePoints = new HPS.Point[2] { xAxis, xAxisH };
                HPS.CylinderKit cylXHKit = new HPS.CylinderKit();
                cylXHKit.SetPoints(xConePoints);
                cylXHKit.SetRadii(coneRadii);
                cylXHKit.SetCaps(HPS.Cylinder.Capping.Both);
                // Vertex indices 0 and 1 are the cone's base and tip, so the whole cone takes the
                // same colour as its shaft.
                cylXHKit.SetVertexRGBColorsByList(vertexConeIndices, frame.IsThisActive ? new RGBColor(1, 0, 0) : semiTransparentWhite);
                frameSegKey.InsertCylinder(cylXHKit);
                // Y-axis green
                HPS.CylinderKit cylYKit = frameSegKey.InsertCylinder(center, yAxis, lineRadiusScaleFactor * eachframedisplaysize * 1, HPS.Cylinder.Capping.Both);
                cylYKit.SetVertexRGBColorsByRange(0, 2, frame.IsThisActive ? new RGBColor(0, 1, 0) : semiTransparentWhite);
                HPS.Point[] yConePoints = new HPS.Point[2] { yAxis, yAxisH };
                HPS.CylinderKit cylYHKit = new HPS.CylinderKit();
                cylYHKit.SetPoints(yConePoints);
                cylYHKit.SetRadii(coneRadii);
                cylYHKit.SetCaps(HPS.Cylinder.Capping.Both);
                cylYHKit.SetVertexRGBColorsByList(vertexConeIndices, frame.IsThisActive ? new RGBColor(0, 1, 0) : semiTransparentWhite);
                frameSegKey.InsertCylinder(cylYHKit);
                //  Z-axis blue
                HPS.CylinderKit cylZKit = frameSegKey.InsertCylinder(center, zAxis, lineRadiusScaleFactor * eachframedisplaysize * 1, HPS.Cylinder.Capping.Both);
                cylZKit.SetVertexRGBColorsByRange(0, 2, frame.IsThisActive ? new RGBColor(0, 0, 1) : semiTransparentWhite);
                HPS.Point[] zConePoints = new HPS.Point[2] { zAxis, zAxisH };
                HPS.CylinderKit cylZHKit = new HPS.CylinderKit();
                cylZHKit.SetPoints(zConePoints);
                cylZHKit.SetRadii(coneRadii);
                cylZHKit.SetCaps(HPS.Cylinder.Capping.Both);
                cylZHKit.SetVertexRGBColorsByList(vertexConeIndices, frame.IsThisActive ? new RGBColor(0, 0, 1) : semiTransparentWhite);
                frameSegKey.InsertCylinder(cylZHKit);

                frameSegKey.GetMarkerAttributeControl().SetSize(50, Marker.SizeUnits.Pixels);
                // The transform mask and the disabled eye-dome lighting apply to this segment only
                // and do not affect other geometry.
                frameSegKey.GetTransformMaskControl().SetCameraPerspectiveScale(false);
                frameSegKey.GetVisualEffectsControl().SetEyeDomeLightingEnabled(false);
                // Only faces are shown, so the cylinders appear as solid shafts and cones without
                // outline edges or vertex markers.
                frameSegKey.GetVisibilityControl().SetFaces(true).SetLines(false).SetEdges(false).SetVertices(false);
                if (frame.IsVisible == false)
                {
                    // The segment is built first and then hidden by name, so it exists and can be
                    // shown again later without being rebuilt.
                    ShowOrHideFrameSegments(new List<string> { frame.DisplayName }, frame.IsVisible);
                }
                RefreshHoopsView();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Draws an alignment frame the same way as AddFrame(CoordinateFrame), but under root /
        /// ALIGNMENT_FRAME / frameName. It always uses full FrameDisplaySize and red, green and
        /// blue colours, and it does not consult any visibility or active flag. A null frame is
        /// logged and nothing is drawn.
        /// </summary>
        static public void AddFrame(AlignmentFrame frame, string frameName)
        {
            try
            {
                if (frame == null)
                {
                    LogError.logger.Error("Provide alignment frame is null");
                    return;
                }
                var origin = frame.Origin;
                HPS.Point center = new HPS.Point((float)origin.X, (float)origin.Y, (float)origin.Z);

                float lengthScaleFactor = 0.4f;         // Length of the axis lines
                float lineRadiusScaleFactor = 0.02f;     // Thickness of the axis lines
                float arrowLengthScaleFactor = 0.15f;    // Length of the arrow 
                // Without the 0.8 world-frame factor, the cone base radius is 0.05 times
                // FrameDisplaySize; for example, a size of 100 gives 5.
                float[] coneRadii = new float[2] { 0.05f * FrameDisplaySize * 1, 0.0f }; // the thickness at the calling end and tipping end

                ulong[] vertexConeIndices = new ulong[2] { 0, 1 };
                HPS.Point xAxis, yAxis, zAxis, xAxisH, yAxisH, zAxisH;

                //=== Points for cylinder lines
                var scaledAxisX = frame.AxisX * lengthScaleFactor * FrameDisplaySize;
                var scaledAxisY = frame.AxisY * lengthScaleFactor * FrameDisplaySize;
                var scaledAxisZ = frame.AxisZ * lengthScaleFactor * FrameDisplaySize;

                xAxis = new HPS.Point(center.x + (float)scaledAxisX.x, center.y + (float)scaledAxisX.y, center.z + (float)scaledAxisX.z);
                yAxis = new HPS.Point(center.x + (float)scaledAxisY.x, center.y + (float)scaledAxisY.y, center.z + (float)scaledAxisY.z);
                zAxis = new HPS.Point(center.x + (float)scaledAxisZ.x, center.y + (float)scaledAxisZ.y, center.z + (float)scaledAxisZ.z);


                //=== Points for cone
                scaledAxisX = frame.AxisX * (lengthScaleFactor + arrowLengthScaleFactor) * FrameDisplaySize;
                scaledAxisY = frame.AxisY * (lengthScaleFactor + arrowLengthScaleFactor) * FrameDisplaySize;
                scaledAxisZ = frame.AxisZ * (lengthScaleFactor + arrowLengthScaleFactor) * FrameDisplaySize;

                xAxisH = new HPS.Point(center.x + (float)scaledAxisX.x, center.y + (float)scaledAxisX.y, center.z + (float)scaledAxisX.z);
                yAxisH = new HPS.Point(center.x + (float)scaledAxisY.x, center.y + (float)scaledAxisY.y, center.z + (float)scaledAxisY.z);
                zAxisH = new HPS.Point(center.x + (float)scaledAxisZ.x, center.y + (float)scaledAxisZ.y, center.z + (float)scaledAxisZ.z);

                // Create the segment key where new points will be added
                HPS.SegmentKey frameSegKey = ToolGrid.RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.ALIGNMENT_FRAME.ToString()).Subsegment(frameName, true);

                // X-axis red
                HPS.CylinderKit cylXKit = frameSegKey.InsertCylinder(center, xAxis, lineRadiusScaleFactor * FrameDisplaySize, HPS.Cylinder.Capping.Both);
                // Like the coordinate-frame version, this segment is not flushed, so calling again
                // with the same frameName adds a second triad on top of the first.
                cylXKit.SetVertexRGBColorsByRange(0, 2, new RGBColor(1, 0, 0));
                HPS.Point[] xConePoints = new HPS.Point[2] { xAxis, xAxisH };
                HPS.CylinderKit cylXHKit = new HPS.CylinderKit();
                cylXHKit.SetPoints(xConePoints);
                cylXHKit.SetRadii(coneRadii);
                cylXHKit.SetCaps(HPS.Cylinder.Capping.Both);
                cylXHKit.SetVertexRGBColorsByList(vertexConeIndices, new RGBColor(1, 0, 0));
                frameSegKey.InsertCylinder(cylXHKit);
                // Y-axis green
                HPS.CylinderKit cylYKit = frameSegKey.InsertCylinder(center, yAxis, lineRadiusScaleFactor * FrameDisplaySize, HPS.Cylinder.Capping.Both);
                cylYKit.SetVertexRGBColorsByRange(0, 2, new RGBColor(0, 1, 0));
                HPS.Point[] yConePoints = new HPS.Point[2] { yAxis, yAxisH };
                HPS.CylinderKit cylYHKit = new HPS.CylinderKit();
                cylYHKit.SetPoints(yConePoints);
                cylYHKit.SetRadii(coneRadii);
                cylYHKit.SetCaps(HPS.Cylinder.Capping.Both);
                cylYHKit.SetVertexRGBColorsByList(vertexConeIndices, new RGBColor(0, 1, 0));
                frameSegKey.InsertCylinder(cylYHKit);
                //  Z-axis blue
                HPS.CylinderKit cylZKit = frameSegKey.InsertCylinder(center, zAxis, lineRadiusScaleFactor * FrameDisplaySize, HPS.Cylinder.Capping.Both);
                cylZKit.SetVertexRGBColorsByRange(0, 2, new RGBColor(0, 0, 1));
                HPS.Point[] zConePoints = new HPS.Point[2] { zAxis, zAxisH };
                HPS.CylinderKit cylZHKit = new HPS.CylinderKit();
                cylZHKit.SetPoints(zConePoints);
                cylZHKit.SetRadii(coneRadii);
                cylZHKit.SetCaps(HPS.Cylinder.Capping.Both);
                cylZHKit.SetVertexRGBColorsByList(vertexConeIndices, new RGBColor(0, 0, 1));
                frameSegKey.InsertCylinder(cylZHKit);

                frameSegKey.GetMarkerAttributeControl().SetSize(50, Marker.SizeUnits.Pixels);
                frameSegKey.GetTransformMaskControl().SetCameraPerspectiveScale(false);
                frameSegKey.GetVisualEffectsControl().SetEyeDomeLightingEnabled(false);
                frameSegKey.GetVisibilityControl().SetFaces(true).SetLines(false).SetEdges(false).SetVertices(false);

                RefreshHoopsView();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Rebuilds a coordinate frame by emptying its segment and drawing it again from the
        /// frame's current values. A null frame throws when DisplayName is read, which is caught,
        /// so the method returns false.
        /// </summary>
        static public bool UpdateFrame(CoordinateFrame frame)
        {
            try
            {
                // Passing false means a missing frame segment is not created here; the flush
                // removes the old shafts and cones so AddFrame does not stack a second triad on
                // the first.
                ToolGrid.RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.FRAME.ToString()).Subsegment(frame.DisplayName, false).Flush();
                AddFrame(frame);
                // AddFrame catches and logs its own exceptions, so true means only that the lookup
                // and flush did not throw.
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
