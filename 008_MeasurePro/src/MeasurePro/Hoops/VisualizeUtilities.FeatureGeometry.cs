/*
 * Draws measured, nominal and auto-extracted features as HOOPS geometry: cylinders, cones,
 * spheres, slots, edge shells, line segments, NURBS curves and polygons. Each method first returns
 * if the sprocket control is missing. It then picks a named segment under the root: CAD_MODEL/<CAD
 * name>/CAD_AUTO_FEATURE/<kind>/<name> for auto-extracted features, FEATURES/<kind>/<name> for the
 * rest. Geometry goes into a MODEL child, and colour, weight and visibility are set on the parent
 * segment so the child inherits them. Exceptions are caught and logged, so a failed call can leave
 * segments it already created in the scene.
 */
using API.Globals;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using static API.Globals.Constants;

namespace MeasurePro.Hoops
{
    public partial class VisualizeUtilities
    {
        /// <summary>
        /// Draws a cylinder between CircleCenter1 and CircleCenter2 with the same radius at both
        /// ends. User features show as a coloured, edge-only wireframe with an annotation.
        /// Auto-extracted features get the CAD edge colour and weight instead. The view is not
        /// refreshed here.
        /// </summary>
        public static void AddCylinder(CylinderFeature cylinder, string sName,
          bool isAutoExtractedFeatureBeingAdded = false, bool inDeviceFrame = true)
        {
            try
            {
                // Returns without logging when there is no control, unlike AddEdgeLine and
                // AddLineSegment, which log a warning first.
                if (ToolGrid.HoopsSprocketControl == null) return;

                #region Parameters for the Cylinder in cartesian form

                // A null cylinder is only caught after the control check, so with no control a
                // null input also returns silently.
                if (cylinder == null) return;

                #endregion Parameters for the Cylinder in cartesian form.

                #region Cylinder visualization

                // The canvas front view is fetched before any segment is built, and the returned
                // view is not stored.
                ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();

                HPS.SegmentKey scbt = null;
                // Auto-extracted features are grouped under the CAD model they came from, so that
                // model's NominalFeatureCADName must be set for this branch.
                if (isAutoExtractedFeatureBeingAdded)
                {
                    // For a feature named "Cyl1", this gives the path CAD_MODEL/<CAD
                    // name>/CAD_AUTO_FEATURE/Cylinder/Cyl1 under the root.
                    scbt = ToolGrid.RootSegmentKey
                      .Subsegment(HoopsSegmentKeyIdentifier.CAD_MODEL.ToString())
                      .Subsegment(cylinder.FeatureDetails.NominalFeatureCADName)
                      .Subsegment(HoopsSegmentKeyIdentifier.CAD_AUTO_FEATURE.ToString(), true)
                      .Subsegment(ExtractFeaturesEnum.Cylinder.ToString(), true)
                      .Subsegment(sName, true);
                }
                else
                {
                    // User features share one FEATURES/FEATURE_CYLINDER parent, and sName makes
                    // each feature's segment distinct; the same name reuses the same segment.
                    scbt = ToolGrid.RootSegmentKey
                    .Subsegment(HoopsSegmentKeyIdentifier.FEATURES.ToString())
                    .Subsegment(HoopsSegmentKeyIdentifier.FEATURE_CYLINDER.ToString())
                    .Subsegment(sName, true);
                }

                // The double coordinates are narrowed to float, because HOOPS points are single
                // precision; very large coordinates lose digits.
                HPS.Point[] points = new HPS.Point[2]{
            new HPS.Point(
            (float)cylinder.CircleCenter1.X,
            (float)cylinder.CircleCenter1.Y,
            (float)cylinder.CircleCenter1.Z),//axis start

            new HPS.Point(    (float)cylinder.CircleCenter2.X,
            (float)cylinder.CircleCenter2.Y,
            (float)cylinder.CircleCenter2.Z)
            //axis end
        };

                // The kit collects the axis, capping and radii, and InsertCylinder turns it into a
                // shape in one step.
                HPS.CylinderKit k = new HPS.CylinderKit();

                // This sets the position of the cylinder.
                k.SetPoints(points);

                // Cap both ends of the cylinder at the actual line ends.
                k.SetCaps(HPS.Cylinder.Capping.Both);
                // Passing the same radius for both points gives a straight cylinder. AddCone uses
                // this same kit with two different radii.
                float rad = (float)cylinder.Radius;
                k.SetRadii(new float[] { rad, rad });

                // The shape goes into a MODEL child, so the colour and visibility set on scbt
                // below reach it through HOOPS attribute inheritance.
                scbt.Subsegment(HoopsSegmentKeyIdentifier.MODEL.ToString(),
             true).InsertCylinder(k);                // inserts cylinder between the points in the space with the diameter mentioned.

                // User features get measured or nominal colouring, pixel edge weight and an
                // annotation. Auto-extracted ones get only the CAD colour and weight.
                if (!isAutoExtractedFeatureBeingAdded)
                {
                    // Only the Measured type gets ColorMeasured; every other nominal type falls to
                    // ColorNominal.
                    if (cylinder.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                    {
                        scbt.GetMaterialMappingControl().
                            SetEdgeColor(Constants.ColorMeasured.GetColorAsHoopsColorRGBAStruct());
                    }
                    else
                    {
                        scbt.GetMaterialMappingControl().
                           SetEdgeColor(Constants.ColorNominal.GetColorAsHoopsColorRGBAStruct());
                    }

                    // Set the Edge fatness value.
                    scbt.GetEdgeAttributeControl().SetWeight(Constants.FeatureVizEdgeWeight,
                        HPS.Edge.SizeUnits.Pixels);

                    // Set Faces to false
                    scbt.GetVisibilityControl().SetFaces(false).SetEdges(true).SetLights(false);

                    // This would show the text close to this feature on the screen.
                    InsertAnnotation(scbt, cylinder.DeepClone<CylinderFeature>());
                }
                else
                {
                    // Set the CAD feature edge color when the feature is extracted and not saved by user / CAD defined feature.
                    scbt.GetVisibilityControl().SetFaces(false).SetLights(false);

                    scbt.GetMaterialMappingControl().
                     SetEdgeColor(Constants.CADFeatureEdgeColor.GetColorAsHoopsColorRGBAStruct());

                    // No size unit is passed here, while the user branch states pixels for its
                    // weight.
                    scbt.GetEdgeAttributeControl().SetWeight(Constants.AutoCADFeatureVizEdgeWeight);
                }

                #endregion Cylinder visualization
            }
            catch (Exception exception)
            {
                // The error is logged and not rethrown, so callers cannot tell that drawing
                // failed.
                LogError.logger.Error("Exception Message: " + exception.Message);
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
            }
        }

        /// <summary>
        /// Draws a cone as a HOOPS cylinder whose two radii differ, along the axis from
        /// CircleCenter1 to CircleCenter2. Segment layout, colouring and annotation follow
        /// AddCylinder, except that the segment kinds are Cone and FEATURE_CONE.
        /// </summary>
        public static void AddCone(ConeFeature coneFeature, string sName,
         bool isAutoExtractedFeatureBeingAdded = false, bool inDeviceFrame = true)
        {
            try
            {
                // Returns silently with no log when the control is missing.
                if (ToolGrid.HoopsSprocketControl == null) return;

                #region Parameters for the Cone in cartesian form

                // A null cone returns before any segment is created.
                if (coneFeature == null) return;

                #endregion Parameters for the Cone in cartesian form.

                #region Cone visualization

                // Fetches the canvas front view; the returned view is not kept.
                ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();
                // A cylinder with two radii is used to visualize the cone.
                HPS.SegmentKey scbt = null;
                // The auto-extracted path needs FeatureDetails.NominalFeatureCADName; a null
                // FeatureDetails throws and is logged by the catch below.
                if (isAutoExtractedFeatureBeingAdded)
                {
                    scbt = ToolGrid.RootSegmentKey
                     .Subsegment(HoopsSegmentKeyIdentifier.CAD_MODEL.ToString())
                     .Subsegment(coneFeature.FeatureDetails.NominalFeatureCADName)
                     .Subsegment(HoopsSegmentKeyIdentifier.CAD_AUTO_FEATURE.ToString(), true)
                     .Subsegment(ExtractFeaturesEnum.Cone.ToString(), true)
                     .Subsegment(sName, true);
                }
                else
                {
                    // User cones all sit under FEATURES/FEATURE_CONE, one child segment per sName.
                    scbt = ToolGrid.RootSegmentKey
                    .Subsegment(HoopsSegmentKeyIdentifier.FEATURES.ToString())
                    .Subsegment(HoopsSegmentKeyIdentifier.FEATURE_CONE.ToString())
                    .Subsegment(sName, true);
                }

                // Point order matters: the first point takes Radius1 and the second takes Radius2
                // in the radii array set below.
                HPS.Point[] points = new HPS.Point[2]{
            new HPS.Point(
             (float)coneFeature.CircleCenter1.X,
            (float)coneFeature.CircleCenter1.Y,
            (float)coneFeature.CircleCenter1.Z),//axis start

            new HPS.Point((float)coneFeature.CircleCenter2.X,
             (float)coneFeature.CircleCenter2.Y,
             (float)coneFeature.CircleCenter2.Z)
            //axis end
        };

                // HOOPS has no separate cone kit here, so a cylinder kit with two radii gives the
                // tapered shape.
                HPS.CylinderKit k = new HPS.CylinderKit();

                // This sets the position of the cone.
                k.SetPoints(points);

                // Cap both ends of the cone at the actual line ends.
                k.SetCaps(HPS.Cylinder.Capping.Both);

                // The radii pair up with the points in order. For example, Radius1 = 10 and
                // Radius2 = 4 gives a cross-section of radius 10 at CircleCenter1 narrowing to 4
                // at CircleCenter2.
                k.SetRadii(new float[] { (float)coneFeature.Radius1, (float)coneFeature.Radius2 });

                // The shape goes into the MODEL child so the parent's attributes apply to it.
                scbt.Subsegment(HoopsSegmentKeyIdentifier.MODEL.ToString(),
             true).InsertCylinder(k);       // inserts cylinder between the points in the space with the diameter mentioned.

                // Same split as AddCylinder: user features get nominal-type colouring and an
                // annotation, and auto ones get CAD styling.
                if (!isAutoExtractedFeatureBeingAdded)
                {
                    // Measured selects ColorMeasured; any other type uses ColorNominal.
                    if (coneFeature.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                    {
                        // Only the edge colour is set, because faces are hidden below and edges
                        // are all that show.
                        scbt.GetMaterialMappingControl().
                            SetEdgeColor(Constants.ColorMeasured.GetColorAsHoopsColorRGBAStruct());
                    }
                    else
                    {
                        // The nominal colour is used for every type that is not Measured.
                        scbt.GetMaterialMappingControl().
                           SetEdgeColor(Constants.ColorNominal.GetColorAsHoopsColorRGBAStruct());
                    }

                    // Set the Edge fatness value.
                    scbt.GetEdgeAttributeControl().SetWeight(Constants.FeatureVizEdgeWeight,
                        HPS.Edge.SizeUnits.Pixels);

                    // Set Faces to false
                    scbt.GetVisibilityControl().SetFaces(false).SetEdges(true).SetLights(false);

                    // This would show the text close to this feature on the screen.
                    InsertAnnotation(scbt, coneFeature.DeepClone<ConeFeature>());
                }
                else
                {
                    // Set the CAD feature edge color when the feature is extracted and not saved by user / CAD defined feature.

                    scbt.GetMaterialMappingControl().
                     SetEdgeColor(Constants.CADFeatureEdgeColor.GetColorAsHoopsColorRGBAStruct());

                    // The CAD weight is set without a unit, as in the other auto branches.
                    scbt.GetEdgeAttributeControl().SetWeight(Constants.AutoCADFeatureVizEdgeWeight);

                    // Hides faces and lights for auto cones; the attributes take effect no matter
                    // which order these calls run in.
                    scbt.GetVisibilityControl().SetFaces(false).SetLights(false);
                }

                #endregion Cone visualization
            }
            catch (Exception exception)
            {
                // Logs and swallows the exception; anything already inserted stays in the scene.
                LogError.logger.Error("Exception Message: " + exception.Message);
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
            }
        }

        /// <summary>
        /// Draws a sphere at the feature's centre and radius as an edge-only shape. Layout and
        /// colouring follow AddCylinder, except that sphereFeature is not tested for null: a null
        /// input throws here and is logged by the catch.
        /// </summary>
        public static void AddSphere(Sphere sphereFeature, string sName,
         bool isAutoExtractedFeatureBeingAdded = false, bool inDeviceFrame = true)
        {
            try
            {
                // The control check is the only guard before sphereFeature is dereferenced.
                if (ToolGrid.HoopsSprocketControl == null) return;

                #region Sphere visualization

                // Fetches the front view, which is not used afterwards.
                ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();

                HPS.SegmentKey scbt = null;
                // Picks the CAD auto-feature path under Sphere, or the user path under
                // FEATURE_SPHERE.
                if (isAutoExtractedFeatureBeingAdded)
                {
                    scbt = ToolGrid.RootSegmentKey
                   .Subsegment(HoopsSegmentKeyIdentifier.CAD_MODEL.ToString())
                   .Subsegment(sphereFeature.FeatureDetails.NominalFeatureCADName)
                   .Subsegment(HoopsSegmentKeyIdentifier.CAD_AUTO_FEATURE.ToString(), true)
                   .Subsegment(ExtractFeaturesEnum.Sphere.ToString(), true)
                   .Subsegment(sName, true);
                }
                else
                {
                    // Unlike the cylinder and cone paths, the FEATURES and FEATURE_SPHERE levels
                    // here are also called with true.
                    scbt = ToolGrid.RootSegmentKey
                   .Subsegment(HoopsSegmentKeyIdentifier.FEATURES.ToString(), true)
                   .Subsegment(HoopsSegmentKeyIdentifier.FEATURE_SPHERE.ToString(), true)
                   .Subsegment(sName, true);
                }

                #region Visualize using a sphere kit

                // The sphere is built from a kit with a centre, radius and basis, then inserted in
                // one call.
                HPS.SphereKit sphereKit = new HPS.SphereKit();
                // The centre comes from GetCenter() and goes through ToHPSPoints, so the
                // coordinates become HOOPS float values.
                sphereKit.SetCenter(sphereFeature.GetCenter().ToHPSPoints);
                // The radius is narrowed from double to float.
                sphereKit.SetRadius((float)sphereFeature.Radius);
                // Sets a fixed basis, with (0,1,0) as one axis and (1,0,0) as the other, whatever
                // the feature's orientation. Only the sphere's wireframe layout depends on it, not
                // its position or size.
                sphereKit.SetBasis(new HPS.Vector(0, 1, 0), new HPS.Vector(1, 0, 0));

                scbt.Subsegment(HoopsSegmentKeyIdentifier.MODEL.ToString(),
                    true).InsertSphere(sphereKit);

                #endregion Visualize using a sphere kit

                // User spheres get nominal-type colouring and an annotation; auto-extracted ones
                // get CAD colouring.
                if (!isAutoExtractedFeatureBeingAdded)
                {
                    // Measured uses ColorMeasured; all other types use ColorNominal.
                    if (sphereFeature.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                    {
                        scbt.GetMaterialMappingControl().
                            SetEdgeColor(Constants.ColorMeasured.GetColorAsHoopsColorRGBAStruct());
                    }
                    else
                    {
                        scbt.GetMaterialMappingControl().
                           SetEdgeColor(Constants.ColorNominal.GetColorAsHoopsColorRGBAStruct());
                    }

                    // Set the Edge fatness value.
                    scbt.GetEdgeAttributeControl().SetWeight(Constants.FeatureVizEdgeWeight,
                        HPS.Edge.SizeUnits.Pixels);

                    // Faces and lights are off and edges are on, so the sphere shows as its mesh
                    // edges in the chosen colour.
                    scbt.GetVisibilityControl().SetFaces(false).SetEdges(true).SetLights(false);

                    // This would show the text close to this feature on the screen.
                    InsertAnnotation(scbt, sphereFeature.DeepClone<Sphere>());
                }
                else
                {
                    // Set the CAD feature edge color when the feature is extracted and not saved by user / CAD defined feature.
                    scbt.GetVisibilityControl().SetFaces(false).SetLights(false);

                    // The CAD edge colour marks spheres that were extracted but not saved by the
                    // user.
                    scbt.GetMaterialMappingControl().
                     SetEdgeColor(Constants.CADFeatureEdgeColor.GetColorAsHoopsColorRGBAStruct());

                    // The CAD weight is set without a size unit.
                    scbt.GetEdgeAttributeControl().SetWeight(Constants.AutoCADFeatureVizEdgeWeight);
                }

                #endregion Sphere visualization
            }
            catch (Exception exception)
            {
                // Logs the failure instead of throwing it.
                LogError.logger.Error("Exception Message: " + exception.Message);
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
            }
        }

        /// <summary>
        /// Draws a slot outline as two straight sides and two end arcs built from six points that
        /// CalculatePointOnTheSlotToGenerateViz returns. User slots also get an annotation and a
        /// normal-vector visual. Auto-extracted slots get CAD colouring and weight.
        /// </summary>
        public static void AddSlot(SlotFeature slotFeature, string sName,
            bool isAutoExtractedFeatureBeingAdded = false, bool inDeviceFrame = true)
        {
            try
            {
                // Returns silently when the control is missing; slotFeature itself is never tested
                // for null.
                if (ToolGrid.HoopsSprocketControl == null) return;

                #region Slot visualization

                // Fetches the front view, which is not stored.
                ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();

                HPS.SegmentKey scbt = null;
                // Auto-extracted slots go under the CAD model's auto-feature Slot group; others go
                // under FEATURES/FEATURE_SLOT.
                if (isAutoExtractedFeatureBeingAdded)
                {
                    scbt = ToolGrid.RootSegmentKey
                  .Subsegment(HoopsSegmentKeyIdentifier.CAD_MODEL.ToString())
                  .Subsegment(slotFeature.FeatureDetails.NominalFeatureCADName)
                  .Subsegment(HoopsSegmentKeyIdentifier.CAD_AUTO_FEATURE.ToString(), true)
                  .Subsegment(ExtractFeaturesEnum.Slot.ToString(), true)
                  .Subsegment(sName, true);
                }
                else
                {
                    // One child segment per sName under FEATURE_SLOT.
                    scbt = ToolGrid.RootSegmentKey
                    .Subsegment(HoopsSegmentKeyIdentifier.FEATURES.ToString())
                    .Subsegment(HoopsSegmentKeyIdentifier.FEATURE_SLOT.ToString())
                    .Subsegment(sName, true);
                }

                // The MODEL child is created before the points are computed, so if the point
                // calculation fails, this empty segment is left behind.
                HPS.SegmentKey subSegLineKey = scbt.Subsegment(HoopsSegmentKeyIdentifier.MODEL.ToString(), true);

                // At least six points are needed; a shorter list throws when it is indexed below,
                // and the error is logged.
                List<Point3D> points = slotFeature.CalculatePointOnTheSlotToGenerateViz();

                // The first side runs from point 0 to point 3.
                HPS.Point[] p1 = new HPS.Point[2];
                // Point 0 starts the first side and also starts the first arc.
                p1[0] = new HPS.Point(points[0].ToHPSPoints);
                // Point 3 ends the first side and also ends the second arc.
                p1[1] = new HPS.Point(points[3].ToHPSPoints);

                // The second side runs from point 4 to point 1.
                HPS.Point[] p2 = new HPS.Point[2];
                // Point 4 starts the second side and also starts the second arc.
                p2[0] = new HPS.Point(points[4].ToHPSPoints);
                // Point 1 ends the second side and also ends the first arc.
                p2[1] = new HPS.Point(points[1].ToHPSPoints);

                // The first arc runs from point 0 through point 2 to point 1, closing one end of
                // the outline.
                HPS.CircularArcKit arc1 = new HPS.CircularArcKit();
                // Sharing point 0 with the first side joins the side and the arc without a gap.
                arc1.SetStart(p1[0]);
                // The arc's middle point, point 2, sets its curve; the three points define a
                // single circle.
                arc1.SetMiddle(points[2].ToHPSPoints);
                // Ending at point 1 joins the first arc to the second side.
                arc1.SetEnd(p2[1]);

                // The second arc runs from point 4 through point 5 to point 3. The whole loop is
                // then 0-3-5-4-1-2-0.
                HPS.CircularArcKit arc2 = new HPS.CircularArcKit();
                // Starting at point 4 joins the second arc to the second side.
                arc2.SetStart(p2[0]);
                // Point 5 is the middle point of the second arc.
                arc2.SetMiddle(points[5].ToHPSPoints);
                // Ending at point 3 closes the loop back at the first side.
                arc2.SetEnd(p1[1]);

                // Both sides and both arcs go into the same MODEL child, so they share the
                // parent's line colour and weight.
                subSegLineKey.InsertLine(p1);
                // The second straight side goes into the same segment.
                subSegLineKey.InsertLine(p2);
                // The first end arc goes into the same segment.
                subSegLineKey.InsertCircularArc(arc1);
                // The second end arc goes into the same segment.
                subSegLineKey.InsertCircularArc(arc2);

                // The user branch styles lines as well as edges, because the slot is built from
                // lines and arcs rather than faces.
                if (!isAutoExtractedFeatureBeingAdded)
                {
                    // The weight is given in pixels, so the outline keeps the same screen
                    // thickness at any zoom.
                    scbt.GetLineAttributeControl()
                        .SetWeight(Constants.FeatureVizEdgeWeight, HPS.Line.SizeUnits.Pixels);
                    // Measured slots get ColorMeasured on both lines and edges; every other type
                    // gets ColorNominal.
                    if (slotFeature.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                    {
                        // Sets the line colour for a measured slot.
                        scbt.GetMaterialMappingControl().
                           SetLineColor(Constants.ColorMeasured.GetColorAsHoopsColorRGBAStruct());

                        // Also sets the edge colour for a measured slot.
                        scbt.GetMaterialMappingControl().
                            SetEdgeColor(Constants.ColorMeasured.GetColorAsHoopsColorRGBAStruct());
                    }
                    else
                    {
                        // Sets the line colour for a slot that is not measured.
                        scbt.GetMaterialMappingControl().
                          SetLineColor(Constants.ColorNominal.GetColorAsHoopsColorRGBAStruct());

                        // Also sets the edge colour for a slot that is not measured.
                        scbt.GetMaterialMappingControl().
                           SetEdgeColor(Constants.ColorNominal.GetColorAsHoopsColorRGBAStruct());
                    }

                    // Set lines and edges visible

                    scbt.GetVisibilityControl().SetLines(true).SetEdges(true).SetLights(false);

                    // This would show the text close to this feature on the screen.
                    InsertAnnotation(scbt, slotFeature.DeepClone<SlotFeature>());

                    // Passes a deep clone, so AddNormalVectorViz works on a copy separate from
                    // slotFeature.
                    AddNormalVectorViz(slotFeature.DeepClone<SlotFeature>(),
                    scbt, invert: false);
                }
                else
                {
                    // Set the CAD feature edge color when the feature is extracted and not saved by user / CAD defined feature.
                    scbt.GetVisibilityControl().SetFaces(false).SetLights(false).SetLines(false);
                    // The auto branch turns lines off just above, while the user branch turns them
                    // on.
                    scbt.GetLineAttributeControl()
                        .SetWeight(Constants.AutoCADFeatureVizEdgeWeight, HPS.Line.SizeUnits.Pixels);
                    // The CAD edge colour marks auto-extracted slots.
                    scbt.GetMaterialMappingControl()
                        .SetEdgeColor(Constants.CADFeatureEdgeColor.GetColorAsHoopsColorRGBAStruct());
                    // The line colour is set to the same CAD colour.
                    scbt.GetMaterialMappingControl()
                        .SetLineColor(Constants.CADFeatureEdgeColor.GetColorAsHoopsColorRGBAStruct());
                }

                #endregion Slot visualization
            }
            catch (Exception exception)
            {
                // Logs the message and the stack trace; nothing is rethrown.
                LogError.logger.Error("Exception Message: " + exception.Message);
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
            }
        }

        /// <summary>
        /// Draws one line along the feature normal, plus a face-less shell of the given points
        /// shown as vertices. Red vertices, a random face colour and a fixed 6-pixel line weight
        /// are applied. The view refreshes only when inDeviceFrame is true.
        /// </summary>
        public static void AddEdgeLine(EdgeFeature feature, string sName, List<Point3D> pointArray,
            string display_name = "", bool inDeviceFrame = true)
        {
            try
            {
                // Unlike the solid-shape methods, a missing control is logged as a warning before
                // returning.
                if (ToolGrid.HoopsSprocketControl == null)
                {
                    LogError.logger.Warn("ToolGrid.ctrl is null.");
                    return;
                }

                // A null feature is logged and skipped; a null pointArray is not tested and throws
                // further down.
                if (feature == null)
                {
                    LogError.logger.Warn("Feature is null.");
                    return;
                }

                // Fetches the front view, which is not stored.
                ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();

                // Edge features always use the user FEATURES/FEATURE_EDGE path; there is no
                // auto-extracted branch.
                HPS.SegmentKey scbt = ToolGrid.RootSegmentKey
                    .Subsegment(HoopsSegmentKeyIdentifier.FEATURES.ToString())
                    .Subsegment(HoopsSegmentKeyIdentifier.FEATURE_EDGE.ToString())
                    .Subsegment(sName, true);

                // Both the line and the shell go into this one MODEL child.
                HPS.SegmentKey subseg = scbt.Subsegment(HoopsSegmentKeyIdentifier.MODEL.ToString(), true);

                // Both ends lie on the normal through the centre, offset by Height and then by
                // Width. For example, centre (0,0,0), normal (0,0,1), Height 2 and Width 5 give
                // (0,0,2) and (0,0,5).
                HPS.Point[] pt = new HPS.Point[2]{
                        new HPS.Point((float)feature.GetCenter().X+(float)feature.GetNormal().X*(float)feature.Height,
                        (float)feature.GetCenter().Y+(float)feature.GetNormal().Y*(float)feature.Height,
                        (float)feature.GetCenter().Z+(float)feature.GetNormal().Z*(float)feature.Height),
                        new HPS.Point((float)feature.GetCenter().X+(float)feature.GetNormal().X*(float)feature.Width,
                        (float)feature.GetCenter().Y+(float)feature.GetNormal().Y*(float)feature.Width,
                        (float)feature.GetCenter().Z+(float)feature.GetNormal().Z*(float)feature.Width)
                    };

                // Inserts the offset line before the point shell is built.
                subseg.InsertLine(pt);

                // A null pointArray throws here, after the line above has already been inserted.
                int n_points = pointArray.Count;
                // The array has one slot per input point.
                HPS.Point[] point_array = new HPS.Point[n_points];
                // Copies each input point into a HOOPS point.
                for (int i = 0; i < n_points; i++)
                {
                    // A failure for one point is swallowed, so that slot keeps its default value
                    // and the loop goes on.
                    try
                    {
                        // Narrows each coordinate from double to float.
                        point_array[i] =
                        new HPS.Point((float)pointArray[i].X, (float)pointArray[i].Y, (float)pointArray[i].Z);
                    }
                    catch (Exception)
                    {
                    }
                }

                // The empty face list makes a shell with points and no faces, so only vertices and
                // lines can show.
                int[] vertex_indices = new int[0];

                // Full red, with the colour type's default alpha.
                HPS.RGBAColor edge_color = new HPS.RGBAColor(1, 0, 0);

                // Inserts the shell made of the copied points.
                subseg.InsertShell(point_array, vertex_indices);

                // Vertices are made visible so the face-less shell points show as dots.
                scbt.GetVisibilityControl()
                .SetLines(true)
                .SetVertices(true)
                .SetLights(false);

                // Uses a hard-coded 6-pixel weight rather than the shared feature weight constant.
                scbt.GetLineAttributeControl().SetWeight(6, HPS.Line.SizeUnits.Pixels);

                // Each call picks a new random face colour from three GetRandRGBValue calls.
                scbt.GetMaterialMappingControl()
                    .SetVertexColor(edge_color)
                    .SetFaceColor(new HPS.RGBAColor(GetRandRGBValue(), GetRandRGBValue(), GetRandRGBValue()));

                // Only this method and AddLineSegment refresh the view based on inDeviceFrame; the
                // solid-shape methods never refresh.
                if (inDeviceFrame)
                {
                    // Redraws the view so the new edge shows at once.
                    RefreshHoopsView();
                }
            }
            catch (Exception exception)
            {
                // sName is logged first so the failing feature can be identified.
                LogError.logger.Error("Exception Input Details: Name: " + sName);
                // Logs the exception message.
                LogError.logger.Error("Exception Message: " + exception.Message);
                // Logs the stack trace; the exception is not rethrown.
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
            }
        }

        /// <summary>
        /// Draws a straight segment from Point1 to Point2, coloured by its nominal type, with an
        /// annotation and a 4-pixel line weight.
        /// </summary>
        public static void AddLineSegment(Segment3d lineFeature, string sName, string display_name = "",
            bool inDeviceFrame = true)
        {
            try
            {
                // Logs a warning and returns when the control is missing.
                if (ToolGrid.HoopsSprocketControl == null)
                {
                    LogError.logger.Warn("ToolGrid.ctrl is null.");
                    return;
                }

                // Logs and returns for a null segment.
                if (lineFeature == null)
                {
                    LogError.logger.Warn("Feature is null.");
                    return;
                }

                // Fetches the front view, which is not stored.
                ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();

                // Line features always use FEATURES/FEATURE_LINE, with one child per sName.
                HPS.SegmentKey scbt = ToolGrid.RootSegmentKey
                    .Subsegment(HoopsSegmentKeyIdentifier.FEATURES.ToString())
                    .Subsegment(HoopsSegmentKeyIdentifier.FEATURE_LINE.ToString())
                    .Subsegment(sName, true);

                // The line goes into the MODEL child under scbt.
                HPS.SegmentKey subseg = scbt.Subsegment(HoopsSegmentKeyIdentifier.MODEL.ToString(), true);

                // ToHPSPoints converts each end to a HOOPS point.
                HPS.Point[] pt = new HPS.Point[2]{
                        new HPS.Point(lineFeature.Point1.ToHPSPoints),
                        new HPS.Point(lineFeature.Point2.ToHPSPoints)
                    };

                // Inserts the line before any colour is applied; attributes on the parent apply to
                // it once set.
                subseg.InsertLine(pt);
                // Measured gets ColorMeasured on lines and edges; every other type gets
                // ColorNominal.
                if (lineFeature.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                {
                    scbt.GetMaterialMappingControl().SetLineColor(Constants.ColorMeasured.GetColorAsHoopsColorRGBAStruct());
                    scbt.GetMaterialMappingControl().SetEdgeColor(Constants.ColorMeasured.GetColorAsHoopsColorRGBAStruct());
                }
                else
                {
                    scbt.GetMaterialMappingControl().SetLineColor(Constants.ColorNominal.GetColorAsHoopsColorRGBAStruct());
                    scbt.GetMaterialMappingControl().SetEdgeColor(Constants.ColorNominal.GetColorAsHoopsColorRGBAStruct());
                }

                // Set the Edge fatness value.
                scbt.GetEdgeAttributeControl().SetWeight(Constants.FeatureVizEdgeWeight,
                    HPS.Edge.SizeUnits.Pixels);

                // Lines are made visible and lighting is turned off.
                scbt.GetVisibilityControl().SetLines(true).SetLights(false);

                // The face colour is set to black.
                scbt.GetMaterialMappingControl()
                   .SetFaceColor(new HPS.RGBAColor(0, 0, 0));

                // This would show the text close to this feature on the screen.
                InsertAnnotation(scbt, lineFeature.DeepClone<Segment3d>());

                // Sets a line weight of 4 pixels on the parent segment after the annotation is
                // inserted.
                scbt.GetLineAttributeControl().SetWeight(4, HPS.Line.SizeUnits.Pixels);

                // Refreshes only when inDeviceFrame is true.
                if (inDeviceFrame)
                {
                    RefreshHoopsView();
                }
            }
            catch (Exception exception)
            {
                // Logs sName with the error details.
                LogError.logger.Error("Exception Input Details: Name: " + sName);
                LogError.logger.Error("Exception Message: " + exception.Message);
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
            }
        }

        /// <summary>
        /// Builds a degree-2 NURBS curve through the feature's edge points, each shifted by the
        /// Normal vector, with unit weights and a clamped knot vector. It then refreshes the view
        /// and labels the curve at the first edge point. There is no inDeviceFrame switch: this
        /// method always refreshes.
        /// </summary>
        public static void AddNURBSLine(NurbsFeature nurbsFeature, string sName, string display_name = "")
        {
            try
            {
                // Logs and returns when the control is missing.
                if (ToolGrid.HoopsSprocketControl == null)
                {
                    LogError.logger.Warn("ToolGrid.ctrl is null.");
                    return;
                }

                // Logs and returns for a null feature.
                if (nurbsFeature == null)
                {
                    LogError.logger.Warn("Feature is null.");
                    return;
                }

                #region NURBS line visualization

                ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();

                // NURBS features always use FEATURES/FEATURE_NURBS_LINE, with one child per sName.
                HPS.SegmentKey scbt = ToolGrid.RootSegmentKey
                    .Subsegment(HoopsSegmentKeyIdentifier.FEATURES.ToString())
                    .Subsegment(HoopsSegmentKeyIdentifier.FEATURE_NURBS_LINE.ToString())
                    .Subsegment(sName, true);

                // Holds the curve and, further down, its text label.
                HPS.SegmentKey subseg = scbt.Subsegment(HoopsSegmentKeyIdentifier.MODEL.ToString(), true);

                // The capacity matches EdgePoints, but null entries are skipped, so the final
                // count can be smaller.
                List<HPS.Point> points = new List<HPS.Point>(nurbsFeature.EdgePoints.Count);

                // points is still empty here, so weights starts with zero capacity and grows as
                // entries are added.
                List<float> weights = new List<float>(points.Count());

                for (int i = 0; i < nurbsFeature.EdgePoints.Count; i++)
                {
                    Point3D p = nurbsFeature.EdgePoints[i];

                    // Skipping null entries in both lists keeps points and weights the same
                    // length, which the kit needs.
                    if (p == null)
                        continue;

                    // Each point is shifted by the whole Normal vector, unscaled; the label below
                    // uses the unshifted first point.
                    points.Add(new HPS.Point((float)(p.X + nurbsFeature.Normal.X),
                                                                 (float)(p.Y + nurbsFeature.Normal.Y),
                                                                 (float)(p.Z + nurbsFeature.Normal.Z)));

                    // A weight of 1 everywhere makes the rational curve act as a plain B-spline.
                    weights.Add(1.0f);
                }

                // For degree 2 (order 3), n control points need n + 3 knots. For example, 5 points
                // give 8 knots.
                float[] knots = new float[points.Count() + 2 + 1];

                // First point
                for (int i = 0; i < 3; i++)
                {
                    // The first three knots are 0, so the curve starts at the first control point.
                    knots[i] = 0.0f;
                }

                // Last point
                for (int i = knots.Count() - 2 - 1; i < knots.Count(); i++)
                {
                    // The last three knots share the end value of length minus 3. With 8 knots,
                    // indices 5 to 7 become 5.
                    knots[i] = knots.Count() - 4 + 1;
                }

                for (int i = 3; i < knots.Count() - 2 - 1; i++)
                {
                    // Each inner knot equals its index minus 1. With 5 points, indices 3 and 4
                    // become 2 and 3, giving [0,0,0,2,3,5,5,5]. With 2 points, the end loop
                    // overwrites index 2, giving [0,0,2,2,2].
                    knots[i] = i - 2 + 1;
                }

                HPS.NURBSCurveKit nurbsCurveBuilder = new HPS.NURBSCurveKit();

                // Set knots
                // If there are n control points and the order of the curve is o,
                // then there are n + o knots. Eg. 3rd order curve with 7 control points
                // will generate a knot vector with 3 + 7 knots
                nurbsCurveBuilder.SetPoints(points.ToArray());
                // The knot count must equal the point count plus 3 to match degree 2.
                nurbsCurveBuilder.SetKnots(knots);
                // Gives one weight for each point.
                nurbsCurveBuilder.SetWeights(weights.ToArray());
                // Degree 2 matches the three repeated knots at each end.
                nurbsCurveBuilder.SetDegree(2);
                // Asks for the curve from parameter 0 to 1.
                nurbsCurveBuilder.SetParameters(0.0f, 1.0f);

                // The curve's smoothness is set to depend on the view.
                scbt.GetCurveAttributeControl().SetViewDependent(true);

                // The curve goes into the MODEL child.
                subseg.InsertNURBSCurve(nurbsCurveBuilder);

                // Lines are made visible and lighting is turned off.
                scbt.GetVisibilityControl().SetLines(true).SetLights(false);
                // Sets a 4-pixel curve weight.
                scbt.GetLineAttributeControl().SetWeight(4, HPS.Line.SizeUnits.Pixels);
                // The face colour is set to black.
                scbt.GetMaterialMappingControl()
                    .SetFaceColor(new HPS.RGBAColor(0, 0, 0));

                // The refresh happens before the label is inserted.
                RefreshHoopsView();

                // After this line sName holds the display name, so errors logged after this point
                // show the display name instead.
                if (!String.IsNullOrEmpty(display_name)) sName = display_name;

                // An empty EdgePoints list throws here, after the curve is inserted; the catch
                // logs it.
                InsertText(subseg, nurbsFeature.EdgePoints[0].ToHPSPoints, sName, true);

                #endregion NURBS line visualization
            }
            catch (Exception exception)
            {
                // Logs the name, which may already be display_name at this point.
                LogError.logger.Error("Exception Input Details: Name: " + sName);
                LogError.logger.Error("Exception Message: " + exception.Message);
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
            }
        }

        /// <summary>
        /// Draws a polygon through its vertices in list order, showing only its edges. The segment
        /// kinds are Rectangle and FEATURE_RECTANGLE. User polygons get colouring, an annotation
        /// and a normal-vector visual; auto-extracted ones get CAD styling.
        /// </summary>
        public static void AddPolygon(PolygonFeature polygonFeature, string sName,
          bool isAutoExtractedFeatureBeingAdded = false, bool inDeviceFrame = true)
        {
            try
            {
                // Returns silently when the control is missing; a null polygonFeature throws
                // further down and is logged.
                if (ToolGrid.HoopsSprocketControl == null) return;

                #region Polygon visualization

                // Fetches the front view, which is not stored.
                ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();

                HPS.SegmentKey scbt = null;
                // The auto path files the polygon under the CAD model's auto-feature Rectangle
                // group.
                if (isAutoExtractedFeatureBeingAdded)
                {
                    scbt = ToolGrid.RootSegmentKey
                 .Subsegment(HoopsSegmentKeyIdentifier.CAD_MODEL.ToString())
                 .Subsegment(polygonFeature.FeatureDetails.NominalFeatureCADName)
                 .Subsegment(HoopsSegmentKeyIdentifier.CAD_AUTO_FEATURE.ToString(), true)
                 .Subsegment(ExtractFeaturesEnum.Rectangle.ToString(), true)
                 .Subsegment(sName, true);
                }
                else
                {
                    // The user path passes true at every level.
                    scbt = ToolGrid.RootSegmentKey
                   .Subsegment(HoopsSegmentKeyIdentifier.FEATURES.ToString(), true)
                   .Subsegment(HoopsSegmentKeyIdentifier.FEATURE_RECTANGLE.ToString(), true)
                   .Subsegment(sName, true);
                }

                // The polygon goes into the MODEL child.
                HPS.SegmentKey subseg = scbt.Subsegment(HoopsSegmentKeyIdentifier.MODEL.ToString(), true);

                // The array has one slot per vertex; HOOPS closes the polygon, so the first vertex
                // is not repeated.
                HPS.Point[] points = new HPS.Point[polygonFeature.Vertices.Count];
                int index = 0;
                // Copies the vertices in list order, which becomes the edge order of the polygon.
                foreach (Point3D p in polygonFeature.Vertices)
                {
                    points[index++] = p.ToHPSPoints;
                }

                // Visualize the polygon through its vertices
                subseg.InsertPolygon(points);

                // User polygons get nominal-type colouring, an annotation and a normal visual;
                // auto ones get CAD styling.
                if (!isAutoExtractedFeatureBeingAdded)
                {
                    // Measured uses ColorMeasured; any other type uses ColorNominal.
                    if (polygonFeature.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                    {
                        scbt.GetMaterialMappingControl().
                            SetEdgeColor(Constants.ColorMeasured.GetColorAsHoopsColorRGBAStruct());
                    }
                    else
                    {
                        scbt.GetMaterialMappingControl().
                           SetEdgeColor(Constants.ColorNominal.GetColorAsHoopsColorRGBAStruct());
                    }

                    // Set the Edge fatness value.
                    scbt.GetEdgeAttributeControl().SetWeight(Constants.FeatureVizEdgeWeight,
                        HPS.Edge.SizeUnits.Pixels);

                    // With faces hidden and edges shown, only the outline of the filled polygon
                    // appears.
                    scbt.GetVisibilityControl().SetFaces(false).SetEdges(true).SetLights(false);

                    // This would show the text close to this feature on the screen.
                    InsertAnnotation(scbt, polygonFeature.DeepClone<PolygonFeature>());

                    // Passes a deep clone of the polygon to AddNormalVectorViz.
                    AddNormalVectorViz(polygonFeature.DeepClone<PolygonFeature>(),
                    scbt, invert: false);
                }
                else
                {
                    // Set the CAD feature edge color when the feature is extracted and not saved by user / CAD defined feature.
                    scbt.GetVisibilityControl().SetFaces(false).SetLights(false);

                    // The CAD edge colour marks auto-extracted polygons.
                    scbt.GetMaterialMappingControl().
                     SetEdgeColor(Constants.CADFeatureEdgeColor.GetColorAsHoopsColorRGBAStruct());

                    // The CAD weight is set without a size unit.
                    scbt.GetEdgeAttributeControl().SetWeight(Constants.AutoCADFeatureVizEdgeWeight);
                }

                #endregion Polygon visualization
            }
            catch (Exception exception)
            {
                // Logs the message and the stack trace; nothing is rethrown.
                LogError.logger.Error("Exception Message: " + exception.Message);
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
            }
        }
    }
}
