/*
 * Places and draws annotation tables for measured features and relationships in the HOOPS scene
 * graph. GetAnnotationPointer picks an anchor point on the geometry. GetAnnotationTranslation
 * pushes that point off the geometry along a size-scaled direction. GetAnnotationCenter starts
 * from the pushed point and moves the table sideways or upward until it no longer overlaps
 * existing annotation rectangles found under the root segment. InsertAnnotationTable uses the
 * resulting corner to insert the framed shell and divider lines, and ScaleAnnotations rescales the
 * annotation subsegment afterward. The placement is stored on the item's AnnotationMovement, so
 * later calls with updateLocation false reuse it, and every method logs and swallows exceptions,
 * returning null where it has a result.
 */
using API.Globals;
using HPS;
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
        /// Returns the point an annotation is anchored to: a feature-specific spot for
        /// APIFeatureBase items, or a point derived from the two feature points and normals for
        /// Distance and Angle relationships. Items of any other kind, relationship types other than
        /// Distance and Angle, and any logged exception all end at the null return below.
        /// </summary>
        private static Point3D GetAnnotationPointer(IAnnotationable annotationableItem)
        {
            try
            {
                if (annotationableItem is APIFeatureBase)
                {
                    APIFeatureBase feature = (APIFeatureBase)annotationableItem;
                    switch (feature.FeatureDetails.Featuretype)
                    {
                        case FeatureType.Sphere:
                            // Top of the sphere, the center raised by the radius along Z; e.g.
                            // center (1,2,3) with radius 5 gives (1,2,8).
                            return feature.GetCenter() + new Point3D(0, 0, (feature as Sphere).Radius);
                        case FeatureType.Plane:
                            Plane3d plane = feature as Plane3d;
                            // A plane with stored vertices is anchored on its first vertex;
                            // otherwise a corner is derived from the center and half the width,
                            // height and length.
                            if (plane.Vertices != null && plane.Vertices.Count > 0)
                            {
                                return plane.Vertices[0];
                            }
                            // For center (0,0,0), width 4, height 2 and length 6 this gives
                            // (-2,1,3).
                            return new Point3D(plane.Center.X - plane.Width / 2, plane.Center.Y + plane.Height / 2, plane.Center.Z + plane.Length / 2);
                        case FeatureType.Cone:
                            // Cones and cylinders anchor on their first circle center rather than
                            // the feature center.
                            return (feature as ConeFeature).CircleCenter1;
                        case FeatureType.Cylinder:
                            return (feature as CylinderFeature).CircleCenter1;
                        default:
                            return feature.GetCenter();
                    }
                }
                else if (annotationableItem is RelationshipDetails)
                {
                    RelationshipDetails rel = (RelationshipDetails)annotationableItem;
                    switch (rel.RelationshipType)
                    {
                        case RelationshipType.Distance:
                            // Distance annotations sit at the midpoint of the two measured points;
                            // e.g. (0,0,0) and (10,4,2) give (5,2,1).
                            return new Point3D((rel.FeatureUsed1Point.X + rel.FeatureUsed2Point.X)/ 2, (rel.FeatureUsed1Point.Y + rel.FeatureUsed2Point.Y) / 2, (rel.FeatureUsed1Point.Z + rel.FeatureUsed2Point.Z) / 2);
                        case RelationshipType.Angle:
                            // The angle anchor is built as an HPS point and converted back to
                            // Point3D at the end of the case.
                            Point point = new Point();
                            // Values of exactly 0 or 180 mean the two normals are parallel and
                            // have no meeting point, so the anchor is placed relative to two short
                            // ticks drawn along the normals instead.
                            if (rel.value == 0 || rel.value == 180)
                            {
                                Point[] points = new Point[2];
                                double LineDistance = rel.FeatureUsed1Point.DistanceTo(rel.FeatureUsed2Point);
                                // Coincident points would give zero-length ticks, so the
                                // relationship's visualizer size becomes the reference length.
                                if (LineDistance == 0)
                                    LineDistance = rel.VisualizerSizing;

                                //draw a point pair based on the normals
                                double scale = (LineDistance * .1) / Math.Sqrt(Math.Pow(rel.FeatureUsed1Normal.X, 2) + Math.Pow(rel.FeatureUsed1Normal.Y, 2) + Math.Pow(rel.FeatureUsed1Normal.Z, 2));
                                // scale divides the tick length by the normal's magnitude, so temp
                                // is the normal resized to 10% of LineDistance whatever its
                                // original length; e.g. LineDistance 50 and normal (0,0,2) give
                                // scale 2.5 and temp (0,0,5).
                                Vector3f temp = new Vector3f(scale * rel.FeatureUsed1Normal.X, scale * rel.FeatureUsed1Normal.Y, scale * rel.FeatureUsed1Normal.Z);
                                // secondPoint1 is the tip of the tick from the first feature point
                                // along its normal.
                                Point3D secondPoint1 = new Point3D(rel.FeatureUsed1Point.X + temp[0], rel.FeatureUsed1Point.Y + temp[1], rel.FeatureUsed1Point.Z + temp[2]);

                                scale = (LineDistance * .1) / Math.Sqrt(Math.Pow(rel.FeatureUsed2Normal.X, 2) + Math.Pow(rel.FeatureUsed2Normal.Y, 2) + Math.Pow(rel.FeatureUsed2Normal.Z, 2));
                                temp = new Vector3f(scale * rel.FeatureUsed2Normal.X, scale * rel.FeatureUsed2Normal.Y, scale * rel.FeatureUsed2Normal.Z);
                                // secondPoint2 is the matching tick tip from the second feature
                                // point.
                                Point3D secondPoint2 = new Point3D(rel.FeatureUsed2Point.X + temp[0], rel.FeatureUsed2Point.Y + temp[1], rel.FeatureUsed2Point.Z + temp[2]);

                                Vector3D vector2 = new Vector3D(secondPoint2.X - rel.FeatureUsed1Point.X, secondPoint2.Y - rel.FeatureUsed1Point.Y, secondPoint2.Z - rel.FeatureUsed1Point.Z);
                                Vector3D vector1 = new Vector3D(secondPoint1.X - rel.FeatureUsed1Point.X, secondPoint1.Y - rel.FeatureUsed1Point.Y, secondPoint1.Z - rel.FeatureUsed1Point.Z);

                                Vector3D point11 = new Vector3D(rel.FeatureUsed1Point.X, rel.FeatureUsed1Point.Y, rel.FeatureUsed1Point.Z);
                                // Orthogonal projection of secondPoint2 onto the line through
                                // FeatureUsed1Point along vector1. The dot-product ratio is how
                                // many vector1 lengths the foot lies from point11; e.g. vector1
                                // (0,0,5) and vector2 (3,0,10) give 50/25 = 2 and a foot at
                                // point11 + (0,0,10).
                                Vector3D intersectionPointv = point11 + (((vector2.Dot(vector1)) / (vector1.Dot(vector1))) * vector1);

                                // If the foot lies beyond the first tick's tip, the anchor is
                                // taken against the second tick; otherwise the else branch swaps
                                // the roles of the two feature points.
                                if (intersectionPointv.Distance(point11) > secondPoint1.DistanceTo(rel.FeatureUsed1Point))
                                {
                                    points[0] = rel.FeatureUsed1Point.ToHPSPoints;
                                    points[1] = intersectionPointv.ToHPSPoint;

                                    points[0] = rel.FeatureUsed2Point.ToHPSPoints;
                                    points[1] = secondPoint2.ToHPSPoints;

                                    // For 0 degrees the anchor is the midpoint between the
                                    // projected foot and the second tick tip.
                                    if (rel.value == 0)
                                    {
                                        points[0] = intersectionPointv.ToHPSPoint;
                                        points[1] = secondPoint2.ToHPSPoints;
                                        point = new Point((points[0].x + points[1].x) / 2, (points[0].y + points[1].y) / 2, (points[0].z + points[1].z) / 2);
                                    }
                                    else if (rel.value == 180)
                                    {
                                        // For 180 degrees and spans up to 20 units, the midpoint
                                        // is pushed out by half LineDistance along the second
                                        // normal. Longer spans use a fixed 20-unit push along the
                                        // first normal.
                                        if(LineDistance <= 20)
                                        {
                                            Point pointMid = new Point((float)(intersectionPointv.x + secondPoint2.X)/ 2, (float)(intersectionPointv.y + secondPoint2.Y) / 2, (float)(intersectionPointv.z + secondPoint2.Z) / 2);
                                            // LineDistance 10 with any normal gives a 5-unit push,
                                            // because the division cancels the normal's magnitude.
                                            scale = LineDistance * .5 / Math.Sqrt(Math.Pow(rel.FeatureUsed2Normal.X, 2) + Math.Pow(rel.FeatureUsed2Normal.Y, 2) + Math.Pow(rel.FeatureUsed2Normal.Z, 2));
                                            temp = new Vector3f(scale * rel.FeatureUsed2Normal.X, scale * rel.FeatureUsed2Normal.Y, scale * rel.FeatureUsed2Normal.Z);
                                            point = new Point3D(pointMid.x + temp[0], pointMid.y + temp[1], pointMid.z + temp[2]).ToHPSPoints;
                                        }
                                        else
                                        {
                                            Point pointMid = new Point((float)(intersectionPointv.x + secondPoint1.X) / 2, (float)(intersectionPointv.y + secondPoint1.Y) / 2, (float)(intersectionPointv.z + secondPoint1.Z) / 2);
                                            Vector3f tempV = new Vector3f(intersectionPointv.x - secondPoint1.X, intersectionPointv.y - secondPoint1.Y, intersectionPointv.z - secondPoint1.Z);
                                            // Resizes the first normal to exactly 20 units
                                            // regardless of its magnitude.
                                            scale = 20 / Math.Sqrt(Math.Pow(rel.FeatureUsed1Normal.X, 2) + Math.Pow(rel.FeatureUsed1Normal.Y, 2) + Math.Pow(rel.FeatureUsed1Normal.Z, 2));
                                            temp = new Vector3f(scale * rel.FeatureUsed1Normal.X, scale * rel.FeatureUsed1Normal.Y, scale * rel.FeatureUsed1Normal.Z);
                                            Point3D mid1 = new Point3D(pointMid.x + temp[0], pointMid.y + temp[1], pointMid.z + temp[2]);

                                            // tempV runs from the first tick tip to the projected
                                            // foot and is resized to 20 units the same way.
                                            scale = 20 / Math.Sqrt(Math.Pow(tempV.x, 2) + Math.Pow(tempV.y, 2) + Math.Pow(tempV.z, 2));
                                            temp = new Vector3f(scale * tempV.x, scale * tempV.y, scale * tempV.z);
                                            Point3D lineP1 = new Point3D(pointMid.x + temp[0], pointMid.y + temp[1], pointMid.z + temp[2]);
                                            Point3D lineP2 = new Point3D(pointMid.x - temp[0], pointMid.y - temp[1], pointMid.z - temp[2]);

                                            // The anchor is the midpoint pushed 20 units along the
                                            // first normal.
                                            point = mid1.ToHPSPoints;
                                        }
                                    }
                                }
                                else
                                {
                                    // Mirror of the branch above: secondPoint1 is now projected
                                    // onto the line through FeatureUsed2Point along the second
                                    // tick.
                                    vector2 = new Vector3D(secondPoint1.X - rel.FeatureUsed2Point.X, secondPoint1.Y - rel.FeatureUsed2Point.Y, secondPoint1.Z - rel.FeatureUsed2Point.Z);
                                    vector1 = new Vector3D(secondPoint2.X - rel.FeatureUsed2Point.X, secondPoint2.Y - rel.FeatureUsed2Point.Y, secondPoint2.Z - rel.FeatureUsed2Point.Z);

                                    point11 = new Vector3D(rel.FeatureUsed2Point.X, rel.FeatureUsed2Point.Y, rel.FeatureUsed2Point.Z);
                                    intersectionPointv = point11 + (((vector2.Dot(vector1)) / (vector1.Dot(vector1))) * vector1);

                                    points[0] = rel.FeatureUsed1Point.ToHPSPoints;
                                    points[1] = secondPoint1.ToHPSPoints;

                                    points[0] = rel.FeatureUsed2Point.ToHPSPoints;
                                    points[1] = intersectionPointv.ToHPSPoint; ;

                                    // For 0 degrees the anchor is the midpoint between the first
                                    // tick tip and the new projected foot.
                                    if (rel.value == 0)
                                    {
                                        points[0] = secondPoint1.ToHPSPoints;
                                        points[1] = intersectionPointv.ToHPSPoint;
                                        point = new Point((points[0].x + points[1].x) / 2, (points[0].y + points[1].y) / 2, (points[0].z + points[1].z) / 2);
                                    }
                                    else if (rel.value == 180)
                                    {
                                        // Same 20-unit threshold as above, but both sub-cases push
                                        // along the first normal from the midpoint of the foot and
                                        // the first tick tip.
                                        if (LineDistance <= 20)
                                        {
                                            Point pointMid = new Point((float)(intersectionPointv.x + secondPoint1.X) / 2, (float)(intersectionPointv.y + secondPoint1.Y) / 2, (float)(intersectionPointv.z + secondPoint1.Z) / 2);
                                            scale = LineDistance * .5 / Math.Sqrt(Math.Pow(rel.FeatureUsed1Normal.X, 2) + Math.Pow(rel.FeatureUsed1Normal.Y, 2) + Math.Pow(rel.FeatureUsed1Normal.Z, 2));
                                            temp = new Vector3f(scale * rel.FeatureUsed1Normal.X, scale * rel.FeatureUsed1Normal.Y, scale * rel.FeatureUsed1Normal.Z);
                                            point = (new Point3D(pointMid.x + temp[0], pointMid.y + temp[1], pointMid.z + temp[2])).ToHPSPoints;
                                        }
                                        else
                                        {
                                            Point pointMid = new Point((float)(intersectionPointv.x + secondPoint1.X) / 2, (float)(intersectionPointv.y + secondPoint1.Y) / 2, (float)(intersectionPointv.z + secondPoint1.Z) / 2);
                                            Vector3f tempV = new Vector3f(intersectionPointv.x - secondPoint1.X, intersectionPointv.y - secondPoint1.Y, intersectionPointv.z - secondPoint1.Z);
                                            scale = 20 / Math.Sqrt(Math.Pow(rel.FeatureUsed1Normal.X, 2) + Math.Pow(rel.FeatureUsed1Normal.Y, 2) + Math.Pow(rel.FeatureUsed1Normal.Z, 2));
                                            temp = new Vector3f(scale * rel.FeatureUsed1Normal.X, scale * rel.FeatureUsed1Normal.Y, scale * rel.FeatureUsed1Normal.Z);
                                            Point3D mid1 = new Point3D(pointMid.x + temp[0], pointMid.y + temp[1], pointMid.z + temp[2]);

                                            scale = 20 / Math.Sqrt(Math.Pow(tempV.x, 2) + Math.Pow(tempV.y, 2) + Math.Pow(tempV.z, 2));
                                            temp = new Vector3f(scale * tempV.x, scale * tempV.y, scale * tempV.z);
                                            Point3D lineP1 = new Point3D(pointMid.x + temp[0], pointMid.y + temp[1], pointMid.z + temp[2]);
                                            Point3D lineP2 = new Point3D(pointMid.x - temp[0], pointMid.y - temp[1], pointMid.z - temp[2]);

                                            point = mid1.ToHPSPoints;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // For non-parallel angles, the anchor goes along the direction
                                // halfway between the two normals, measured from the second
                                // feature point.
                                double LineDistance = rel.FeatureUsed1Point.DistanceTo(rel.FeatureUsed2Point);
                                if (LineDistance == 0)
                                    LineDistance = rel.VisualizerSizing;

                                //draw a segment starting from point A parallel with rel.FeatureUsed1Normal
                                double scale = (LineDistance * .1) / Math.Sqrt(Math.Pow(rel.FeatureUsed1Normal.X, 2) + Math.Pow(rel.FeatureUsed1Normal.Y, 2) + Math.Pow(rel.FeatureUsed1Normal.Z, 2));
                                Vector3f temp = new Vector3f(scale * rel.FeatureUsed1Normal.X, scale * rel.FeatureUsed1Normal.Y, scale * rel.FeatureUsed1Normal.Z);
                                Point3D secondPoint1 = new Point3D(rel.FeatureUsed1Point.X + temp[0], rel.FeatureUsed1Point.Y + temp[1], rel.FeatureUsed1Point.Z + temp[2]);

                                // now draw a segment of length scale starting from point B parallel with rel.FeatureUsed2Normal
                                scale = (LineDistance * .1) / Math.Sqrt(Math.Pow(rel.FeatureUsed2Normal.X, 2) + Math.Pow(rel.FeatureUsed2Normal.Y, 2) + Math.Pow(rel.FeatureUsed2Normal.Z, 2));
                                Vector3f temp2 = new Vector3f(scale * rel.FeatureUsed2Normal.X, scale * rel.FeatureUsed2Normal.Y, scale * rel.FeatureUsed2Normal.Z);
                                Point3D secondPoint2 = new Point3D(rel.FeatureUsed2Point.X + temp2[0], rel.FeatureUsed2Point.Y + temp2[1], rel.FeatureUsed2Point.Z + temp2[2]);

                                // The first normal's tick is reattached at FeatureUsed2Point, so
                                // both ticks start from the same point and have the same length.
                                Point3D fixedCompulsionPoint3D = new Point3D(rel.FeatureUsed2Point.X + temp[0], rel.FeatureUsed2Point.Y + temp[1], rel.FeatureUsed2Point.Z + temp[2]);

                                // now midpoint between the second point of first segment and the second point of second segment
                                Point mid = new Point((float)(fixedCompulsionPoint3D.X + secondPoint2.X) / 2, (float)(fixedCompulsionPoint3D.Y + secondPoint2.Y) / 2, (float)(fixedCompulsionPoint3D.Z + secondPoint2.Z) / 2);

                                // midpoint might be offset so project that midpoint on the line
                                HPS.Vector midpt = new HPS.Vector(mid.x - (float)rel.FeatureUsed2Point.X, mid.y - (float)rel.FeatureUsed2Point.Y, mid.z - (float)rel.FeatureUsed2Point.Z);

                                // Both ticks are equally long from the same origin, so the vector
                                // from FeatureUsed2Point to their midpoint lies along the bisector
                                // of the two normals. It is normalized here, and the next scale
                                // divides by its length again.
                                midpt.Normalize(false, 1e-20f);

                                scale = LineDistance * .1 / Math.Sqrt(Math.Pow(midpt.x, 2) + Math.Pow(midpt.y, 2) + Math.Pow(midpt.z, 2));
                                temp = new Vector3f(scale * midpt.x, scale * midpt.y, scale * midpt.z);
                                // e.g. normals (1,0,0) and (0,1,0) with LineDistance 100 give
                                // ticks of 10, a midpoint offset of (5,5,0), and an anchor at
                                // FeatureUsed2Point + (7.07,7.07,0).
                                point = new Point3D(rel.FeatureUsed2Point.X + temp[0], rel.FeatureUsed2Point.Y + temp[1], rel.FeatureUsed2Point.Z + temp[2]).ToHPSPoints;
                            }
                            // Converts the HPS point from whichever angle branch ran back to
                            // Point3D.
                            return new Point3D(point);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only logged here, and the method falls through to return null.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Returns the anchor from GetAnnotationPointer moved off the geometry by half of a
        /// size-scaled direction. A null anchor makes the final addition throw, which is caught and
        /// logged, so the result is then null.
        /// </summary>
        private static Point3D GetAnnotationTranslation(IAnnotationable annotationableItem)
        {
            try
            {
                //get the normal to translate the annotation to a free 2D space
                Point3D pointer = GetAnnotationPointer(annotationableItem);

                SpatialVector3d normal = null;
                if (annotationableItem is APIFeatureBase)
                {
                    APIFeatureBase feature = (APIFeatureBase)annotationableItem;

                    if (feature.Normal != null)
                        normal = feature.Normal.DeepClone();

                    // Spheres, cylinders and cones, and features whose normal is missing, NaN in X
                    // or zero-length, are pushed along +Z. Other normals are brought to unit
                    // length before scaling.
                    if (normal == null || Double.IsNaN(normal.X) || normal.Norm == 0 || feature is Sphere || feature is CylinderFeature|| feature is ConeFeature)
                        normal = new SpatialVector3d(0, 0, 1);
                    else
                        normal = normal.Normalized;

                    // The unit direction is scaled by a size measure of the feature, so larger
                    // features push the annotation further; e.g. a circle of radius 4 ends with an
                    // offset of (0,0,2) after the final halving.
                    switch (feature.FeatureDetails.Featuretype)
                    {
                        case FeatureType.Circle:
                            normal *= ((feature as Circle3d).Radius);
                            break;
                        case FeatureType.Cone:
                            normal *= ((feature as ConeFeature).Height);
                            break;
                        case FeatureType.Cylinder:
                            normal *= ((feature as CylinderFeature).Radius);
                            break;
                        case FeatureType.Line:
                            normal *= (feature as Segment3d).Length;
                            break;
                        case FeatureType.Plane:
                            normal *= (feature as Plane3d).Length;
                            break;
                        case FeatureType.Rectangle:
                            normal *= (feature as PolygonFeature).GetAverageEdgeLength();
                            break;
                        case FeatureType.Slot:
                            normal *= (feature as SlotFeature).Length;
                            break;
                        case FeatureType.Sphere:
                            normal *= (feature as Sphere).Radius;
                            break;
                        default:
                            // Feature types not listed get a fixed length of 2, which becomes an
                            // offset of 1 after halving.
                            normal *= 2;
                            break;
                    }
                }
                else if (annotationableItem is RelationshipDetails)
                {
                    RelationshipDetails rel = (RelationshipDetails)annotationableItem;
                    // Relationships always move along +Z. Distance uses half the measured value
                    // before the final halving, so value 10 gives an offset of 2.5; every other
                    // type gets a fixed 0.5.
                    normal = new SpatialVector3d(0, 0, 1);

                    switch (rel.RelationshipType)
                    {
                        case RelationshipType.Distance:
                            normal *= rel.value / 2;
                            break;
                    }
                }

                // Halves whichever length was chosen above, for features and relationships alike.
                normal *= 0.5;

                return new Point3D(pointer.X + normal.X, pointer.Y + normal.Y, pointer.Z + normal.Z);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Chooses where a table of the given height and width goes and returns its bottom-left
        /// corner as an offset from the translated marker point. Both the corner and the marker
        /// point are stored on item.AnnotationMovement. The search shifts the candidate rectangle
        /// sideways past existing annotation rectangles it overlaps, and lifts it above them when
        /// both sides are blocked.
        /// </summary>
        private static Point3D GetAnnotationCenter(IAnnotationable item, float height, float width, bool updateLocation = true)
        {
            try
            {
                // With updateLocation false, a previously stored corner is reused and the search
                // is skipped; it is the same relative offset this method stores below.
                if (!updateLocation && item.AnnotationMovement.AnnotationBottomLeft != null)
                {
                    return item.AnnotationMovement.AnnotationBottomLeft;
                }

                Point3D markerCenter = GetAnnotationTranslation(item);
                Point3D center = new Point3D(markerCenter);

                //imagine your paper is laid flat in 3 free spots. find adjacent coords
                float left = (float)center.X;
                // These are the candidate rectangle's edges in the marker's coordinate space,
                // starting with the bottom-left corner at the marker point.
                float bottom = (float)center.Y;
                float right = (float)center.X + width;
                float top = (float)center.Y + height;

                //start with the segment we know is selected
                SearchResults results = null;
                // The root segment and its subsegments are searched. Annotation
                // rectangles are shells found under "Rectangle" segments whose parent is named
                // "Annotation".
                ToolGrid.RootSegmentKey.Find(Search.Type.Line | Search.Type.Circle | Search.Type.Conic | Search.Type.Unicode | Search.Type.Shell, Search.Space.Subsegments, out results);
                // Walks every line, circle, conic, text and shell found under the root, but the
                // filter below keeps shells only.
                SearchResultsIterator iterator = results.GetIterator();

                (int index, HPS.Point[] points) leftBound = (0, null);
                (int index, HPS.Point[] points) rightBound = (0, null);
                // leftBoundPoint holds the far edge the candidate would have after shifting past
                // the bound found so far. It is the right edge when shifting right and the left
                // edge when shifting left.
                HPS.Point leftBoundPoint = new HPS.Point();
                // olds collects existing annotation rectangles as four shell points, in the order
                // InsertAnnotationTable writes them: bottom-left, bottom-right, top-left,
                // top-right.
                List<HPS.Point[]> olds = new List<HPS.Point[]>();
                while (iterator.IsValid())
                {
                    HPS.Key key = iterator.GetItem();
                    if (key != null
                        && key.Type() == HPS.Type.ShellKey
                        && key.Owner().Name() == "Rectangle"
                        && ((Key)key.Owner()).HasOwner()
                        && ((Key)key.Owner()).Owner().Name() == "Annotation")
                    {
                        ShellKey shell = new ShellKey(key);
                        Point[] points = null;
                        shell.ShowPoints(out points);
                        float[] matrixElements;
                        ((Key)((Key)shell.Owner()).Owner()).Owner().GetModellingMatrixControl().ShowElements(out matrixElements);
                        // Only the translation part (elements 12 to 14) of the matrix on the
                        // segment above "Annotation" is added, which puts the shell points in the
                        // same space as the candidate. Rectangles whose matrix does not have 16
                        // elements are left out of the search.
                        if (matrixElements.Length == 16)
                        {
                            points = points.Select(point => new Point(point.x + matrixElements[12], point.y + matrixElements[13], point.z + matrixElements[14])).ToArray();
                            olds.Add(points);
                        }
                    }
                    iterator.Next();
                }

                for (int i = 0; i < olds.Count; i++)
                {
                    HPS.Point[] old = olds[i];
                    // Rectangles lying wholly above or below the candidate cannot overlap it, so
                    // they go straight to the bound check.
                    if (old == null || top <= old[0].y || bottom >= old[2].y)
                        goto loopExit;

                    // The candidate's left edge lies inside this rectangle, so it becomes a left
                    // bound and the candidate would move 2 units clear to its right. A rectangle
                    // with a smaller left edge replaces an earlier left bound.
                    if (left >= old[0].x && left <= old[1].x)
                    {
                        if (leftBound.points == null || old[0].x < leftBound.points[0].x)
                        {
                            leftBound = (i, old);
                            leftBoundPoint = new Point(old[1].x + width + 2, (float)center.Y, (float)center.Z);
                            i = 0; //all overlaps need to be checked again
                            goto loopExit;
                        }
                    }
                    
                    // Once a right bound exists, a rectangle covering the shifted-left edge blocks
                    // that side too and becomes the left bound.
                    if (rightBound.points != null && leftBoundPoint.x >= old[0].x && leftBoundPoint.x <= old[1].x)
                    {
                        leftBound = (i, old);
                        goto loopExit;
                    }
                    
                    // Mirror case: the candidate's right edge lies inside this rectangle, so it
                    // becomes a right bound. The shifted left edge is then the rectangle's left
                    // edge minus width minus 2; e.g. a left edge of 50 and width 30 give 18.
                    if (right >= old[0].x && right <= old[1].x)
                    {
                        if (rightBound.points == null || old[1].x > rightBound.points[1].x)
                        {
                            rightBound = (i, old);
                            leftBoundPoint = new Point(old[0].x - width - 2, (float)center.Y, (float)center.Z);
                            i = 0; //all overlaps need to be checked again
                            goto loopExit;
                        }
                    }

                    // Once a left bound exists, a rectangle covering the shifted-right edge blocks
                    // that side and becomes the right bound.
                    if (leftBound.points != null && leftBoundPoint.x >= old[0].x && leftBoundPoint.x <= old[1].x)
                    {
                        rightBound = (i, old);
                        goto loopExit;
                    }

                    // A rectangle lying entirely within the candidate's horizontal span fills any
                    // side not yet bound, so it blocks both ways.
                    if (left <= old[0].x && right >= old[1].x)
                    {
                        leftBound = leftBound.points == null ? (i, old) : leftBound;
                        rightBound = rightBound.points == null ? (i, old) : rightBound;
                        goto loopExit;
                    }

                loopExit:
                    if (leftBound.points != null && rightBound.points != null)
                    {
                        // With both sides blocked, the candidate moves up to 2 units above the
                        // higher of the two tops.
                        center.Y = Math.Max(leftBound.points[2].y, rightBound.points[2].y) + 2;

                        bottom = (float)center.Y;
                        top = (float)center.Y + height;
                        // Both rectangles are dropped so they are not hit again after the move.
                        // The higher index is removed first so the lower index still points at the
                        // right entry.
                        if (leftBound.index == rightBound.index)
                        {
                            olds.RemoveAt(leftBound.index);
                        }
                        else if (leftBound.index < rightBound.index)
                        {
                            olds.RemoveAt(rightBound.index);
                            olds.RemoveAt(leftBound.index);
                        }
                        else
                        {
                            olds.RemoveAt(leftBound.index);
                            olds.RemoveAt(rightBound.index);
                        }

                        leftBound = (0, null);
                        rightBound = (0, null);
                        leftBoundPoint = new Point();
                        // Together with clearing the bounds, -1 makes the loop increment restart
                        // the scan at index 0.
                        i = -1;
                    }
                }

                // A single remaining bound decides the horizontal shift: to the right of a left
                // bound, or to the left of a right bound, each 2 units clear.
                if (leftBound.points != null)
                {
                    center.X = leftBound.points[1].x + 2;
                }
                else if (rightBound.points != null)
                {
                    center.X = rightBound.points[0].x - width - 2;
                }

                // The stored corner is relative to markerCenter, matching what the updateLocation
                // shortcut returns.
                item.AnnotationMovement = new AnnotationMovement 
                {
                    Translation = markerCenter,
                    AnnotationBottomLeft = center - markerCenter
                };

                // Returns the relative corner, not the absolute position; e.g. marker (10,5,0) and
                // corner (12,9,0) give (2,4,0).
                return center - markerCenter;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Draws a table frame for item into a "Rectangle" subsegment of annotationSegmentKey and
        /// returns the corner from GetAnnotationCenter that the shapes are built on. The corner is
        /// chosen before this table's shell is inserted, so the table never counts as its own
        /// obstacle. Later searches only recognize the shell if annotationSegmentKey is named
        /// "Annotation". A null corner makes the point construction throw, which is logged, and
        /// null is returned.
        /// </summary>
        public static Point3D InsertAnnotationTable(IAnnotationable item, SegmentKey annotationSegmentKey, int numberOfRows, bool needDistanceRow = false, bool updateLocation = true)
        {
            try
            {
                SegmentKey key = annotationSegmentKey.Subsegment("Rectangle");
                key.GetEdgeAttributeControl().SetWeight(Constants.FeatureVizEdgeWeight - 2, Edge.SizeUnits.World);
                key.GetLineAttributeControl().SetWeight(1, Line.SizeUnits.World);
                key.GetMaterialMappingControl().SetFaceColor(new RGBAColor(1, 1, 1));

                int columnsPerRow = 2;
                // Items with a nominal value get four columns instead of two.
                if (item.HasNominal)
                {
                    columnsPerRow = 4;
                }

                //we need to calculate an average % of window width for annotation for how wide a column will be
                float height = AnnotationFormat.rowHeight * numberOfRows;
                float width;
                // A one-row table is always two column widths wide. Larger tables add a controls
                // column, columnsPerRow - 1 data columns and a color column; e.g. four columns
                // give controlsColumnWidth + 3 * columnWidth + colorColumnWidth.
                if (numberOfRows == 1)
                {
                    width = 2 * AnnotationFormat.columnWidth;
                }
                else
                {
                    width = AnnotationFormat.controlsColumnWidth + AnnotationFormat.columnWidth * (columnsPerRow - 1) + AnnotationFormat.colorColumnWidth;
                }
                Point3D center = GetAnnotationCenter(item, height, width, updateLocation);
                // Corners go in the order bottom-left, bottom-right, top-left, top-right, which
                // GetAnnotationCenter relies on when it reads existing shells.
                Point[] pts = new Point[]
                {
                    new Point((float)center.X, (float)center.Y, (float)center.Z),
                    new Point((float)center.X + width, (float)center.Y, (float)center.Z),
                    new Point((float)center.X, (float)center.Y + height, (float)center.Z),
                    new Point((float)center.X + width, (float)center.Y + height, (float)center.Z)
                };
                // One face of 4 vertices, walked 0, 1, 3, 2, goes around the perimeter instead of
                // crossing from bottom-right to top-left.
                int[] face_list =
                {
                    4,  0, 1, 3, 2
                };
                key.InsertShell(pts, face_list).SetPriority(1);

                //divisions within the table
                if (numberOfRows > 1)
                {
                    //row divider
                    for (int i = 1; i < numberOfRows; i++)
                    {
                        // Row divider i runs the full width, i row heights above the bottom edge;
                        // e.g. 3 rows give lines at one and two row heights.
                        Point[] tempPts = new Point[2]
                        {
                            new Point((float)center.X, (float)center.Y + AnnotationFormat.rowHeight * i, (float)center.Z),
                            new Point((float)center.X + width, (float)center.Y + AnnotationFormat.rowHeight * i, (float)center.Z)
                        };
                        key.InsertLine(tempPts).SetPriority(2).UnsetAllUserData();
                    }

                    //until left bottom corner directly left of located image, base on image setup
                    int adjustedCol = columnsPerRow;
                    // With four columns the loop draws four dividers; the one at
                    // controlsColumnWidth + 3 * columnWidth marks off the color column. The
                    // two-column layout gets only the divider after the controls column.
                    if (columnsPerRow > 3)
                    {
                        adjustedCol = columnsPerRow + 1;
                    }
                    //column divider
                    for (int i = 1; i < adjustedCol; i++)
                    {
                        // Divider i sits after the controls column plus i - 1 data columns.
                        float col = (float)center.X + AnnotationFormat.controlsColumnWidth + AnnotationFormat.columnWidth * (i - 1);
                        // Column dividers stop one row below the top, leaving the top row
                        // undivided, and start one row up when the bottom row is a distance row.
                        Point[] tempPts = new Point[2]
                        {
                            new Point(col, (float)center.Y + ((needDistanceRow)?AnnotationFormat.rowHeight:0f), (float)center.Z),
                            new Point(col, (float)center.Y + AnnotationFormat.rowHeight * (numberOfRows - 1), (float)center.Z)
                        };
                        key.InsertLine(tempPts);
                    }
                    if (needDistanceRow)
                    {
                        // The distance row gets only the divider after the controls column.
                        key.InsertLine(
                            new Point[2]
                            {
                                new Point((float)center.X + AnnotationFormat.controlsColumnWidth, (float)center.Y, (float)center.Z),
                                new Point((float)center.X + AnnotationFormat.controlsColumnWidth, (float)center.Y + AnnotationFormat.rowHeight, (float)center.Z)
                            });
                    }
                }
                // Returns the relative corner, the same offset stored on item.AnnotationMovement.
                return center;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Rescales the "Annotation" subsegment under the ANNOTATIONS segment from prevScale to
        /// AnnotationFormat.currentScale. The matrix is multiplied by the ratio, so one already at
        /// prevScale ends at currentScale; e.g. prevScale 2 and currentScale 3 multiply it by 1.5.
        /// </summary>
        public static void ScaleAnnotations(SegmentKey keyToInsert, float prevScale)
        {
            try
            {
                SegmentKey annotations = keyToInsert.Subsegment(HoopsSegmentKeyIdentifier.ANNOTATIONS.ToString(), false);
                annotations.Subsegment("Annotation", false).GetModellingMatrixControl().Scale(1 / prevScale * AnnotationFormat.currentScale, 1 / prevScale * AnnotationFormat.currentScale, 1 / prevScale * AnnotationFormat.currentScale);
                // Text size is set outright in object units rather than multiplied, so repeated
                // calls do not compound it.
                annotations.GetTextAttributeControl().SetSize(AnnotationFormat.currentScale, Text.SizeUnits.Object);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
    }
}
