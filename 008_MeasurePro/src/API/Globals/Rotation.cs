using System;

namespace API.Globals
{
    /// <summary>
    /// A rotation given by its matrix or by an axis and an angle in degrees, applied to features
    /// about a pivot point (Plane3d.Rotate, Segment3d.Rotate).
    /// </summary>
    [Serializable]
    public class Rotation
    {
        public Matrix3d Matrix { get; private set; }

        public Rotation(Matrix3d matrix)
        {
            Matrix = new Matrix3d(matrix);
        }

        /// <summary>
        /// Right-handed turn of angleDeg degrees about the axis; the axis need not be a unit vector.
        /// </summary>
        public Rotation(SpatialVector3d axis, double angleDeg)
        {
            Matrix = Matrix3d.AxisAngle(axis.Normalized.ToMathVector(), angleDeg);
        }

        /// <summary>
        /// The point turned about the pivot: pivot + R (p - pivot).
        /// </summary>
        public Point3D RotatePoint(Point3D p, Point3D pivot) => (pivot.ToMathVector + Matrix * (p.ToMathVector - pivot.ToMathVector)).ToPoint;
    }
}
