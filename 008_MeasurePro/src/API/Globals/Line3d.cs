using System;

namespace API.Globals
{
    /// <summary>
    /// An infinite line through Center with the unit direction Normal.
    /// </summary>
    [Serializable]
    public class Line3d
    {
        public Point3D Center { get; private set; }
        public SpatialVector3d Normal { get; private set; }

        public Line3d(Point3D center, SpatialVector3d direction)
        {
            Center = center.Copy();
            Normal = direction.Normalized;
        }

        public Line3d(Point3D center, Vector3D direction) : this(center, new SpatialVector3d(direction)) { }

        /// <summary>
        /// The line through p1 and p2, with Center at p1 and Normal pointing to p2.
        /// </summary>
        public Line3d(Point3D p1, Point3D p2) : this(p1, new SpatialVector3d(p1, p2)) { }

        /// <summary>
        /// The point where the line crosses the plane; null when it runs parallel to the plane.
        /// </summary>
        public object IntersectionWith(Plane3d plane) => plane.IntersectionWith(this);

        /// <summary>
        /// Re-expresses the line in the coordinate frame, in place.
        /// </summary>
        public void ConvertToCoord(CoordinateFrame coordinateFrame)
        {
            Center.ConvertToCoord(coordinateFrame);
            Normal.ConvertToCoord(coordinateFrame);
        }
    }
}
