/*
 * Generates simulated measurement point clouds. One generator samples random points in a box
 * spanned by two corners, flattens them onto a feature's plane, orders them by in-plane position
 * and drops those that land inside a circle, slot or polygon feature. The others scatter random
 * points over a whole sphere or over a hemisphere turned toward a given location. The generators
 * share private helpers: a projection-and-sort routine, point-in-shape tests, Rodrigues rotation
 * and two CalculateCenter overloads that place a sphere center relative to a surface point. Most
 * methods catch exceptions, log the message and stack trace, and return whatever they had built
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using API.Globals;
using System.Windows;
using HPS;
using System.Diagnostics;
using Unity;
using MeasurePro.Simulation;
using MathNet.Numerics.Statistics;
using MeasurePro.Utilities;

namespace MeasurePro.Simulation
{
    /// <summary>
    /// Holds no fields, so calls are independent; each generator creates its own Random without a
    /// seed, so repeated calls give different clouds.
    /// </summary>
    public static class LDOfflineSimulationHandle
    {
        static LDOfflineSimulationHandle()
        {
        }
        /// <summary>
        /// Samples numberOfPoints random points in the box between the two corners and projects
        /// them onto the plane through the box center with the feature's normal. It sorts them,
        /// then for a circle, slot or polygon feature returns only the projected points outside
        /// that feature's outline. For any other feature type it falls through and returns the
        /// unprojected samples.
        /// </summary>
        public static List<Point3D> GenerateRectanglePathPointCloudsWithFeature(Point3D point1, Point3D point2, APIFeatureBase aPIFeatureBase, int numberOfPoints)
        {

            List<Point3D> points = new List<Point3D>();
            try
            {
                Random random = new Random();


                // Generate point cloud data
                Vector3D normal1 = aPIFeatureBase.GetNormal().ToMathVector();  // Normal vector of the plane
                // Midpoint of the two corners; for corners (0,0,0) and (10,4,0) the center is
                // (5,2,0), and it also serves as the point the projection plane passes through.
                Point3D center = (point1 + point2) / 2;
                // calculate length, width, and height
                Point3D dimensions = new Point3D(Math.Abs(point2.X - point1.X), Math.Abs(point2.Y - point1.Y), Math.Abs(point2.Z - point1.Z));

                // Builds an in-plane axis perpendicular to the normal from its cross product with
                // the X axis.
                Vector3D tangential = Vector3D.Cross(normal1, Vector3D.UnitX).Normalized;
                // A normal parallel to X makes that cross product zero-length, so the Y axis is
                // used instead to get a usable in-plane direction.
                if (tangential.Length == 0) // handle situation that normal1 same with UnitX
                {
                    tangential = Vector3D.Cross(normal1, Vector3D.UnitY).Normalized;
                }

                // Crossing the normal with the first in-plane axis gives a second axis
                // perpendicular to both; the two span the feature plane and serve as the u and v
                // axes for sorting and for the inside tests.
                Vector3D bitangential = Vector3D.Cross(normal1, tangential).Normalized;
                // Each coordinate is drawn uniformly from [center - size/2, center + size/2). For
                // the example box, x falls in [0,10) and y in [0,4).
                for (int i = 0; i < numberOfPoints; i++)
                {
                    // The cast to float rounds each coordinate to single precision before it is
                    // stored back in a Point3D.
                    float x = (float)(center.X - dimensions.X / 2 + random.NextDouble() * dimensions.X);
                    float y = (float)(center.Y - dimensions.Y / 2 + random.NextDouble() * dimensions.Y);
                    float z = (float)(center.Z - dimensions.Z / 2 + random.NextDouble() * dimensions.Z);
                    points.Add(new Point3D(x, y, z));
                }
                // Project each point onto the plane
                List<Point3D> projectedPoints = ProjectToPlaneAndSortPointsFromTopLeftToBottomRight(points, normal1, center, tangential, bitangential);

                // Holds the projected points that survive the feature test, in the sorted order
                // produced above.
                List<Point3D> pointsInRec = new List<Point3D>();
                //adding only points outside the feature
                if (aPIFeatureBase is Circle3d circle3d)
                {
                    foreach (Point3D projectedPoint in projectedPoints)
                    {
                        // A point is dropped when its in-plane offset from the circle center is at
                        // most the radius, so points exactly on the rim are also removed.
                        if (!IsPointInCircle(projectedPoint, circle3d.GetCenter(), circle3d.GetRadius(), tangential, bitangential))
                        {
                            pointsInRec.Add(projectedPoint);
                        }
                    }

                    return pointsInRec;
                }
                else if (aPIFeatureBase is SlotFeature slotFeature)
                {
                    foreach (Point3D projectedPoint in projectedPoints)
                    {
                        // Uses the length-and-width overload, which removes points within
                        // max(Length, Width)/2 of the slot center.
                        if (!IsPointInSlot(projectedPoint, slotFeature.GetCenter(), slotFeature.Length, slotFeature.Width
                            , tangential, bitangential))
                        {
                            pointsInRec.Add(projectedPoint);
                        }
                    }

                    return pointsInRec;
                }
                else if (aPIFeatureBase is PolygonFeature polygonFeature)
                {
                    foreach (Point3D projectedPoint in projectedPoints)
                    {
                        // The polygon's own normal and center are used for its test, while the u
                        // and v axes come from this method; a point is removed when its local
                        // coordinates fall within half the length along u and half the width along
                        // v.
                        if (!IsPointInRectangle(projectedPoint, polygonFeature.GetCenter(), polygonFeature.GetNormal().ToMathVector(), polygonFeature.Length, polygonFeature.Width, tangential, bitangential))
                        {
                            pointsInRec.Add(projectedPoint);
                        }
                    }

                    return pointsInRec;
                }
            }
            catch (Exception ex)
            {
                // The same logging pattern recurs in every catch below: the message and stack
                // trace go to the shared logger and the method continues to its fallback return.
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }


            // Reached for feature types that match none of the branches, or after an exception;
            // the list then holds the raw box samples, not the projected ones.
            return points;
        }

        // project to plane and sorting
        private static List<Point3D> ProjectToPlaneAndSortPointsFromTopLeftToBottomRight(List<Point3D> points, Vector3D normal, Point3D center,
            Vector3D u, Vector3D v)
        {
            // Each input point is projected onto the plane through center perpendicular to normal,
            // which must be a unit vector for the result to land on the plane.
            List<Point3D> projectedPoints = new List<Point3D>();
            try
            {
                foreach (var point in points)
                {
                    // Signed distance of the point from the plane along the normal; with normal
                    // (0,0,1), a plane through z = 2 and a point at z = 5 it is 3, and subtracting
                    // 3 times the normal puts the point at z = 2.
                    double distance = Vector3D.Dot(point.ToMathVector, normal) - Vector3D.Dot(center.ToMathVector, normal);
                    Point3D projectedPoint = new Point3D()
                    {
                        X = point.X - distance * normal.x,
                        Y = point.Y - distance * normal.y,
                        Z = point.Z - distance * normal.z
                    };
                    projectedPoints.Add(projectedPoint);
                }


                // Orders by descending component along v, then by ascending component along u, so
                // points go row by row from the high-v edge, each row running from low u to high
                // u.
                return projectedPoints
                    .OrderBy(p => -Vector3D.Dot(p.ToMathVector, v))
                    .ThenBy(p => Vector3D.Dot(p.ToMathVector, u))
                    .ToList();
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            // Reached only after an exception; returns the points projected before the failure,
            // unsorted.
            return projectedPoints;
        }



        /// <summary>
        /// Applies the same v-then-u ordering as the projecting variant but leaves the points where
        /// they are; the normal argument plays no part in the ordering.
        /// </summary>
        private static List<Point3D> SortPointsFromTopLeftToBottomRight(List<Point3D> points, Vector3D normal,
            Vector3D u, Vector3D v)
        {

            try
            {


                return points
                    .OrderBy(p => -Vector3D.Dot(p.ToMathVector, v))
                    .ThenBy(p => Vector3D.Dot(p.ToMathVector, u))
                    .ToList();
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return points;
        }

        /// <summary>
        /// Rebuilds the point's in-plane offset from the center from its components along u and v,
        /// discarding any offset along the normal, then compares its length with the radius. With
        /// radius 5 and an offset of 3 along u and 4 along v, the distance is exactly 5 and the
        /// point counts as inside.
        /// </summary>
        private static bool IsPointInCircle(Point3D point, Point3D center, double radius, Vector3D u, Vector3D v)
        {
            try
            {
                Point3D projectedPoint = center + new Point3D(Vector3D.Dot(point.ToMathVector - center.ToMathVector, u) * u +
                              Vector3D.Dot(point.ToMathVector - center.ToMathVector, v) * v);

                return projectedPoint.DistanceTo(center) <= radius;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return false;
        }

        //only adding the slot length 
        private static bool IsPointInSlot(Point3D point, Point3D slotCenter, Point3D slotDimensions, Vector3D u, Vector3D v)
        {
            try
            {
                // Project the point onto the plane defined by u and v
                Point3D projectedPoint = slotCenter + new Point3D(Vector3D.Dot(point.ToMathVector - slotCenter.ToMathVector, u) * u +
                    Vector3D.Dot(point.ToMathVector - slotCenter.ToMathVector, v) * v);

                // Calculate the bounding box of the slot
                Point3D min = slotCenter - slotDimensions / 2;
                // With slotCenter (0,0,0) and dimensions (10,4,2), the box runs from (-5,-2,-1) to
                // (5,2,1), and a point at (4.9,-1,0) passes the X and Y checks.
                Point3D max = slotCenter + slotDimensions / 2;

                // Now you can compare X and Y components safely
                return projectedPoint.X >= min.X && projectedPoint.X <= max.X &&
                       projectedPoint.Y >= min.Y && projectedPoint.Y <= max.Y;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return false;
        }
        //slot with length and width only
        private static bool IsPointInSlot(Point3D point, Point3D slotCenter, double slotLength, double slotWidth, Vector3D u, Vector3D v)
        {
            try
            {

                Point3D projectedPoint = slotCenter + new Point3D(Vector3D.Dot(point.ToMathVector - slotCenter.ToMathVector, u) * u +
                              Vector3D.Dot(point.ToMathVector - slotCenter.ToMathVector, v) * v);



                double distance = projectedPoint.DistanceTo(slotCenter);
                // Passes when the distance is within either half-dimension, so the effective test
                // is a disc of radius max(length, width)/2; with length 20 and width 6 a point 8
                // away counts as inside.
                return distance <= (slotLength / 2) || distance <= (slotWidth / 2);
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return false;
        }

        //convert to local
        private static bool IsPointInSlot(Point3D point, Point3D center, Vector3D normal, double length, double width, Vector3D u, Vector3D v)
        {
            try
            {
                // Project the point onto the slot plane using the normal vector
                Point3D projectedPoint = point - new Point3D(Vector3D.Dot(point.ToMathVector - center.ToMathVector, normal) * normal);

                // Calculate the coordinates of the projected point in the local coordinate system of the slot
                double x = Vector3D.Dot(projectedPoint.ToMathVector - center.ToMathVector, u);
                // With length 8 and width 4, local coordinates (4, 1) are inside because |4| <= 4
                // and |1| <= 2, while (4.1, 0) is outside.
                double y = Vector3D.Dot(projectedPoint.ToMathVector - center.ToMathVector, v);

                // Check if the projected point lies within the slot's boundaries
                if (Math.Abs(x) <= length / 2 && Math.Abs(y) <= width / 2)
                {
                    // Falling out of the if, or any exception, reaches the shared return false
                    // below.
                    return true;
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return false;
        }


        //convert to local
        private static bool IsPointInSlot(Point3D point, Point3D center1, Point3D center2, Vector3D normal, double length, double width,
            Vector3D u, Vector3D v)
        {
            try
            {
                // Calculate the distance between the point and the plane defined by the normal vector
                double distance1 = Vector3D.Dot((point.ToMathVector - center1.ToMathVector), normal);
                // The signed distance to the plane through center2 is computed, but only distance1
                // feeds the projection and the boundary test.
                double distance2 = Vector3D.Dot((point.ToMathVector - center2.ToMathVector), normal);


                // Project the point onto the slot plane using the normal vector
                Vector3D projectedPoint = point.ToMathVector - distance1 * normal;

                // Calculate the coordinates of the projected point in the local coordinate system of the slot
                Point3D center = center1;
                // Local coordinates are measured from center1, since center is set to it just
                // above.
                double x = Vector3D.Dot(projectedPoint.ToMathVector - center.ToMathVector, u);
                double y = Vector3D.Dot(projectedPoint.ToMathVector - center.ToMathVector, v);

                // Check if the projected point lies within the slot's boundaries
                if (Math.Abs(x) <= length / 2 && Math.Abs(y) <= width / 2)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return false;
        }
        /// <summary>
        /// Axis-aligned box test in world coordinates with inclusive bounds; dimensions holds the
        /// full extent along X, Y and Z.
        /// </summary>
        private static bool IsPointInCuboid(Point3D point, Point3D center, Point3D dimensions)
        {
            try
            {
                Point3D min = center - dimensions / 2;
                // For center (0,0,0) and dimensions (2,2,2), the box spans -1 to 1 on each axis.
                Point3D max = center + dimensions / 2;

                return point.X >= min.X && point.X <= max.X &&
                       point.Y >= min.Y && point.Y <= max.Y &&
                       point.Z >= min.Z && point.Z <= max.Z;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return false;
        }
        /// <summary>
        /// Same inclusive world-axis box test as the cuboid check but without the Z comparison, so
        /// a point at any height over the X-Y footprint passes.
        /// </summary>
        private static bool IsPointInRectangle(Point3D point, Point3D center, Point3D dimensions)
        {
            try
            {
                Point3D min = center - dimensions / 2;
                Point3D max = center + dimensions / 2;

                return point.X >= min.X && point.X <= max.X &&
                       point.Y >= min.Y && point.Y <= max.Y;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return false;


        }
        /// <summary>
        /// Identical rule to the local slot test with a normal: the point is flattened onto the
        /// plane through center, then |u coordinate| &lt;= length/2 and |v coordinate| &lt;=
        /// width/2 must both hold. The polygon branch of the rectangle generator relies on this.
        /// </summary>
        private static bool IsPointInRectangle(Point3D point, Point3D center, Vector3D normal, double length, double width,
           Vector3D u, Vector3D v)
        {
            try
            {
                // Project the point onto the plane defined by the normal vector
                Point3D projectedPoint = point - new Point3D(Vector3D.Dot(point.ToMathVector - center.ToMathVector, normal) * normal);

                // Calculate the coordinates of the projected point in the local coordinate system of the rectangle
                double x = Vector3D.Dot(projectedPoint.ToMathVector - center.ToMathVector, u);
                double y = Vector3D.Dot(projectedPoint.ToMathVector - center.ToMathVector, v);

                // Check if the projected point lies within the rectangle's boundaries
                if (Math.Abs(x) <= length / 2 && Math.Abs(y) <= width / 2)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return false;
        }



        /// <summary>
        /// Places the sphere so that pointOnSphere is its highest point along Z, then draws
        /// numPoints random surface points. sphereCenter is assigned before the try so the out
        /// parameter is set even if sampling fails.
        /// </summary>
        public static List<Point3D> GeneratePointsOnSphere(Point3D pointOnSphere, out Point3D sphereCenter, double radius, int numPoints)
        {
            List<Point3D> points = new List<Point3D>();
            sphereCenter = new Point3D();
            try
            {

                // Calculate the center of the sphere
                sphereCenter = new Point3D(pointOnSphere.X, pointOnSphere.Y, pointOnSphere.Z - radius);

                Random rand = new Random();

                for (int i = 0; i < numPoints; i++)
                {
                    // Generate a random azimuthal angle (theta)
                    double theta = 2 * Math.PI * rand.NextDouble();

                    // Generate a random polar angle (phi)
                    double phi = Math.Acos(2 * rand.NextDouble() - 1);

                    // Calculate the Cartesian coordinates
                    double x = sphereCenter.X + radius * Math.Sin(phi) * Math.Cos(theta);
                    double y = sphereCenter.Y + radius * Math.Sin(phi) * Math.Sin(theta);
                    double z = sphereCenter.Z + radius * Math.Cos(phi);

                    points.Add(new Point3D(x, y, z));
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return points;
        }





        /// <summary>
        /// Generates points of a sphere and keeps only those on the half facing the given location.
        /// </summary>
        /// <param name="pointOnSphere">A point on the sphere.</param>
        /// <param name="ldLocation">The location the kept half faces.</param>
        /// <param name="sphereCenter">The center of the sphere.</param>
        /// <param name="radius">The radius of the sphere.</param>
        /// <param name="numPoints">The number of points to generate.</param>
        /// <returns>
        /// A list of <see cref="Point3D"/> objects representing the generated points.
        /// </returns>
        public static List<Point3D> GeneratePointsOnHalfSphere1(Point3D pointOnSphere, Point3D ldLocation, ref Point3D sphereCenter, double radius, int numPoints)
        {
            List<Point3D> points = new List<Point3D>();

            bool isCenterAvail = true;
            // A genuine center at the origin is indistinguishable from not supplied here and is
            // recalculated.
            if (sphereCenter.X == 0 && sphereCenter.Y == 0 && sphereCenter.Z == 0)
                isCenterAvail = false;
            try
            {

                // The direction from pointOnSphere toward ldLocation, normalized below; if the two
                // points coincide the magnitude is zero and the components become NaN.
                double directionX = ldLocation.X - pointOnSphere.X;
                double directionY = ldLocation.Y - pointOnSphere.Y;
                double directionZ = ldLocation.Z - pointOnSphere.Z;

                double magnitude = Math.Sqrt(directionX * directionX + directionY * directionY + directionZ * directionZ);

                directionX /= magnitude;
                directionY /= magnitude;
                directionZ /= magnitude;

                // The computed center lies radius units behind pointOnSphere, opposite the
                // direction toward ldLocation.
                if (!isCenterAvail)
                    sphereCenter = CalculateCenter(pointOnSphere, new Vector3D(directionX, directionY, directionZ), radius);

                Random rand = new Random();

                for (int i = 0; i < numPoints; i++)
                {
                    // Generate a random azimuthal angle (theta)
                    double theta = 2 * Math.PI * rand.NextDouble();

                    // Generate a random polar angle (phi)
                    double phi = Math.Acos(2 * rand.NextDouble() - 1);

                    // Calculate the Cartesian coordinates
                    double x = sphereCenter.X + radius * Math.Sin(phi) * Math.Cos(theta);
                    double y = sphereCenter.Y + radius * Math.Sin(phi) * Math.Sin(theta);
                    double z = sphereCenter.Z + radius * Math.Cos(phi);

                    //adding only front half
                    if ((x - pointOnSphere.X) * directionX + (y - pointOnSphere.Y) * directionY + (z - pointOnSphere.Z) * directionZ >= 0)
                    {
                        points.Add(new Point3D(x, y, z));
                        if (points.Count == numPoints)
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return points;
        }


        /// <summary>
        /// Builds a hemisphere of exactly numPoints points, unless an exception occurs. Samples are
        /// made around +Z at the origin, rotated so +Z points from the center toward ldLocation,
        /// then shifted to sphereCenter. As in the other variant, an all-zero sphereCenter is
        /// replaced by one computed from pointOnSphere.
        /// </summary>
        public static List<Point3D> GeneratePointsOnHalfSphere(Point3D pointOnSphere, Point3D ldLocation, ref Point3D sphereCenter, double radius, int numPoints)
        {
            List<Point3D> points = new List<Point3D>();
            bool isCenterAvail = true;
            if (sphereCenter.X == 0 && sphereCenter.Y == 0 && sphereCenter.Z == 0)
                isCenterAvail = false;

            try
            {

                double directionX = ldLocation.X - pointOnSphere.X;
                double directionY = ldLocation.Y - pointOnSphere.Y;
                double directionZ = ldLocation.Z - pointOnSphere.Z;

                double magnitude = Math.Sqrt(directionX * directionX + directionY * directionY + directionZ * directionZ);

                directionX /= magnitude;
                directionY /= magnitude;
                directionZ /= magnitude;

                // Unit vector from pointOnSphere toward ldLocation; it fixes both the computed
                // center and the axis the hemisphere is turned to face.
                Vector3D normal = new Vector3D(directionX, directionY, directionZ);


                if (!isCenterAvail)
                {
                    sphereCenter = CalculateCenter(pointOnSphere, normal, radius);
                }

                Random rand = new Random();

                for (int i = 0; i < numPoints; i++)
                {
                    // Generate random angles for spherical coordinates
                    double theta = 2 * Math.PI * rand.NextDouble();
                    // With the uniform value in [0,1), cos(phi) lands in (0,1], so every local
                    // sample has z > 0 and lies on the upper half, spread evenly over its area.
                    double phi = Math.Acos(rand.NextDouble());

                    // Calculate Cartesian coordinates
                    float x = (float)(radius * Math.Sin(phi) * Math.Cos(theta));
                    float y = (float)(radius * Math.Sin(phi) * Math.Sin(theta));
                    float z = (float)(radius * Math.Cos(phi));
                    // Coordinates pass through float, so they carry single-precision rounding
                    // before rotation.
                    Point3D point3 = new Point3D(x, y, z);

                    // Rotate points to align with direction vector
                    point3 = RotatePointToDirection(point3, normal);

                    // With pointOnSphere (50,0,0), ldLocation (100,0,0) and radius 10, the
                    // direction is (1,0,0) and the center (40,0,0). The local top point (0,0,10)
                    // rotates to (10,0,0) and lands at (50,0,0), the given surface point.
                    points.Add(sphereCenter + point3);
                }

                return points;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return points;
        }


        // Function to rotate a point to align with a given direction vector
        private static Point3D RotatePointToDirection(Point3D point, Vector3D direction)
        {
            // The rotation axis is perpendicular to both +Z and the target direction, and the
            // angle between them comes from their dot product; direction must be unit length for
            // the arccosine to give the true angle.
            Vector3D axis = Vector3D.Cross(new Vector3D(0, 0, 1), direction);
            float angle = (float)Math.Acos(Vector3D.Dot(new Vector3D(0, 0, 1), direction));

            // If the axis is zero, the direction is already aligned with the z-axis
            if (axis.LengthSquared > 0)
            {
                // Rodrigues' formula requires a unit axis, so the cross product is normalized
                // first.
                axis = axis.Normalized;
                point = RotateAroundAxis(point, axis, angle);
            }

            return point;
        }

        // Function to rotate a vector around an axis by a given angle (Rodrigues' rotation formula)
        private static Point3D RotateAroundAxis(Point3D vector, Vector3D axis, float angle)
        {
            // The angle arrives as float and the trig results are stored as float, so the rotated
            // point carries single-precision rounding.
            float cosTheta = (float)Math.Cos(angle);
            float sinTheta = (float)Math.Sin(angle);

            // Rotating (0,0,10) about +Y by a quarter turn leaves the first term zero and the last
            // term zero because the axis is perpendicular to the vector, so only the cross-product
            // term remains, giving (10,0,0).
            Point3D rotatedVector = new Point3D((vector.ToMathVector * cosTheta)
                  + (Vector3D.Cross(axis, vector.ToMathVector) * sinTheta)
                  + (axis * Vector3D.Dot(axis, vector.ToMathVector) * (1 - cosTheta)));

            return rotatedVector;
        }

        /// <summary>
        /// Calculates the center (dot vector) of a half-sphere.
        /// </summary>
        /// <param name="point">vector  of  the half-sphere.</param>
        ///<param name="radius">radius  of  sphere the half-sphere.</param>
        /// <returns>Vector3Dof  the center .</returns>
        public static Vector3D CalculateCenter(Vector3D point, double radius)
        {
            // A zero vector is returned if an exception occurs.
            Vector3D center = new Vector3D();
            try
            {
                // Normalize the point to get the unit vector
                Vector3D normalizedPoint = point.Normalized;

                // Calculate the vector from origin to the point with magnitude R
                Vector3D vectorToCenter = normalizedPoint * radius;

                // Move from the point to the center by adding the vector to the original point
                center = point + vectorToCenter;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return center;
        }

        /// <summary>
        /// Calculates the center of a half-sphere.
        /// </summary>
        /// <param name="point">point on the half-sphere.</param>
        /// <param name="directionVector">direction from the center towards the point.</param>
        ///<param name="radius">radius  of  sphere the half-sphere.</param>
        /// <returns>Point3Dof  the center .</returns>
        public static Point3D CalculateCenter(Point3D point, Vector3D directionVector, double radius)
        {
            Point3D center = new Point3D();
            try
            {
                // Steps back from the point by radius along the direction using its I, J and K
                // components; for point (50,0,0), direction (1,0,0) and radius 10 the center is
                // (40,0,0). The point ends up exactly radius away only when the direction is unit
                // length.
                double x = point.X - radius * directionVector.I;
                double y = point.Y - radius * directionVector.J;
                double z = point.Z - radius * directionVector.K;
                center = new Point3D(x, y, z);
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return center;
        }
    }
}
