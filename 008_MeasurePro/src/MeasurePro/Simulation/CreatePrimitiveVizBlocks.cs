/*
 * Builds three kinds of plain HOOPS geometry (a box shell, a capped vertical cylinder and a
 * sphere) into a segment the caller supplies, sizing each from the trailing data values. Each
 * method inserts its primitive, paints the segment's faces with the given color, sets the same
 * lighting and shadow visibility, and hands the same segment back. Any exception, including too
 * few data values, is logged and null is returned instead. The methods share no state, so they can
 * be called in any order; two calls on one segment add both shapes, but the later color then
 * covers the whole segment.
 */
using API.Globals;
using HPS;
using System;
using System.Collections.Generic;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;

namespace MeasurePro.Simulation
{
    public static class CreatePrimitiveVizBlocks
    {
        static CreatePrimitiveVizBlocks()
        {

        }

        /// <summary>
        /// Expects data as length (X), breadth (Y), height (Z), with center at the middle of the
        /// bottom face rather than of the box. The box spans center.X ± length/2, center.Y ±
        /// breadth/2, and center.Z up to center.Z + height. For center (0,0,0) and data {400, 500,
        /// 900}, the corners lie at x = ±200, y = ±250, z = 0 and 900.
        /// </summary>
        public static SegmentKey CreateACuboid(Point3D center,
                                               string segmentName,
                                               SegmentKey segmentKey,
                                               RGBAColor color,
                                               bool isMovable = false,
                                               params double[] data)
        {
            SegmentKey segmentKeyReturn = null;
            try
            {
                double length = data[0];
                double breadth = data[1];
                double height = data[2];

                Point[] points = new Point[8];

                // One point is walked round the top face, then dropped by height and walked round
                // the bottom in the same order, so corner i+4 sits directly below corner i.
                Point3D wheelHouseCubeCenter = new Point3D(center.X + length / 2, center.Y + breadth / 2, center.Z + height);
                points[0] = wheelHouseCubeCenter.ToHPSPoints;

                wheelHouseCubeCenter.Y -= breadth;
                points[1] = wheelHouseCubeCenter.ToHPSPoints;

                wheelHouseCubeCenter.X -= length;
                points[2] = wheelHouseCubeCenter.ToHPSPoints;

                wheelHouseCubeCenter.Y += breadth;
                points[3] = wheelHouseCubeCenter.ToHPSPoints;

                wheelHouseCubeCenter.X += length;
                wheelHouseCubeCenter.Z -= height;
                points[4] = wheelHouseCubeCenter.ToHPSPoints;

                wheelHouseCubeCenter.Y -= breadth;
                points[5] = wheelHouseCubeCenter.ToHPSPoints;

                wheelHouseCubeCenter.X -= length;
                points[6] = wheelHouseCubeCenter.ToHPSPoints;

                wheelHouseCubeCenter.Y += breadth;
                points[7] = wheelHouseCubeCenter.ToHPSPoints;

                // A HOOPS face list puts each face's vertex count before its indices: six quads,
                // top and bottom first, then four sides each joining a top edge to the bottom edge
                // under it.
                int[] faceList = new int[]
                {
                                            /* #faces    #indices-in-face   */
                                                4,          0, 1, 2, 3,
                                                4,          4, 5, 6, 7,
                                                4,          3, 2, 6, 7,
                                                4,          2, 1, 5, 6,
                                                4,          1, 0, 4, 5,
                                                4,          0, 3, 7, 4
                };

                segmentKey.InsertShell(points, faceList);
                // Color and visibility are set on the segment, not on the shell, so they also
                // apply to any other geometry already in that segment or added later.
                segmentKey.GetMaterialMappingControl().SetFaceColor(color);
                segmentKey.GetVisualEffectsControl().SetEyeDomeLightingEnabled(false);
                segmentKey.GetVisibilityControl().SetLights(false).SetShadows(true).SetFaceLights(true);

                return segmentKey;
            }
            catch (Exception exception)
            {
                LogError.logger.Error($"Exception Message: {exception.Message}");
                LogError.logger.Error($"Exception Stack Trace: {exception.StackTrace}");
            }

            // Reached only after an exception, so callers get null in place of the segment.
            return segmentKeyReturn;
        }

        /// <summary>
        /// data is radius, zMin and height; the axis is vertical through center's X and Y, from
        /// center.Z + zMin to center.Z + zMin + height. With data {500, 200, 100} at the origin,
        /// the cylinder runs from z = 200 to z = 300 with radius 500.
        /// </summary>
        public static SegmentKey CreateACylinder(Point3D center,
                                                 string segmentName,
                                                 SegmentKey segmentKey,
                                                 RGBAColor color,
                                                 bool isMovable = false,
                                                 params double[] data)
        {
            SegmentKey segmentKeyReturn = null;
            try
            {
                double radius = data[0];
                double zMin = data[1];
                double height = data[2];


                CylinderKit cylinder = new CylinderKit();

                Point[] points = new Point[2];
                points[0] = new Point3D(center.X, center.Y, center.Z + zMin).ToHPSPoints;
                points[1] = new Point3D(center.X, center.Y, center.Z + zMin + height).ToHPSPoints;
                cylinder.SetPoints(points);

                // Both ends capped and equal radii give a closed straight solid rather than an
                // open tube or a cone.
                cylinder.SetCaps(Cylinder.Capping.Both);
                cylinder.SetRadii(new float[] { Convert.ToSingle(radius), Convert.ToSingle(radius) });
                segmentKey.InsertCylinder(cylinder);
                segmentKey.GetMaterialMappingControl().SetFaceColor(color);
                segmentKey.GetVisualEffectsControl().SetEyeDomeLightingEnabled(false);
                segmentKey.GetVisibilityControl().SetLights(false).SetShadows(true).SetFaceLights(true);

                return segmentKey;

            }
            catch (Exception exception)
            {
                LogError.logger.Error($"Exception Message: {exception.Message}");
                LogError.logger.Error($"Exception Stack Trace: {exception.StackTrace}");
            }
            return segmentKeyReturn;
        }

        /// <summary>
        /// Only data[0], the radius, is read, and center is the sphere's true center.
        /// </summary>
        public static SegmentKey CreateASphere(Point3D center,
                                               string segmentName,
                                               SegmentKey segmentKey,
                                               RGBAColor color,
                                               bool isMovable = false,
                                               params double[] data)
        {
            SegmentKey segmentKeyReturn = null;
            try
            {
                double radius = data[0];

                SphereKit sphere = new SphereKit();
                sphere.SetCenter(center.ToHPSPoints);
                sphere.SetRadius(Convert.ToSingle(radius));
                sphere.SetBasis(new Vector(0, 1, 0), new Vector(1, 0, 0));

                segmentKey.InsertSphere(sphere);
                segmentKey.GetMaterialMappingControl().SetFaceColor(color);
                segmentKey.GetVisualEffectsControl().SetEyeDomeLightingEnabled(false);
                // Chained setters apply in order, so the final SetEdges(false) is what holds:
                // faces shown, edges hidden.
                segmentKey.GetVisibilityControl().SetLights(false).SetShadows(true).SetFaceLights(true).SetEdges(true).SetFaces(true).SetEdges(false);

                return segmentKey;
            }
            catch (Exception exception)
            {
                LogError.logger.Error($"Exception Message: {exception.Message}");
                LogError.logger.Error($"Exception Stack Trace: {exception.StackTrace}");
            }
            return segmentKeyReturn;
        }
    }
}
