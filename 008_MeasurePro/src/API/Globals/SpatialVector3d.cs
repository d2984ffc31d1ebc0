using System;
using Newtonsoft.Json;

namespace API.Globals
{
    /// <summary>
    /// A direction in space, such as a feature normal. It is not normalized on construction;
    /// Normalized gives the unit vector. RotateToThisFrame and ConvertToCoord turn it in place.
    /// </summary>
    [Serializable]
    public class SpatialVector3d
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        #region Constructors
        public SpatialVector3d() { }

        public SpatialVector3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>
        /// The vector from the origin to the point.
        /// </summary>
        public SpatialVector3d(Point3D p) : this(p.X, p.Y, p.Z) { }

        /// <summary>
        /// The vector from p1 to p2.
        /// </summary>
        public SpatialVector3d(Point3D p1, Point3D p2) : this(p2.X - p1.X, p2.Y - p1.Y, p2.Z - p1.Z) { }

        public SpatialVector3d(PointFeature p1, PointFeature p2) : this(p1.Center, p2.Center) { }

        public SpatialVector3d(Vector3D v) : this(v.x, v.y, v.z) { }

        public SpatialVector3d(Vector3f v) : this(v.x, v.y, v.z) { }

        public SpatialVector3d(HPS.Vector v) : this(v.x, v.y, v.z) { }

        public SpatialVector3d(double[] xyz) : this(xyz[0], xyz[1], xyz[2]) { }
        #endregion Constructors

        #region Properties
        [JsonIgnore] public Vector3D val => new Vector3D(X, Y, Z);

        [JsonIgnore] public double Norm => Math.Sqrt(X * X + Y * Y + Z * Z);

        /// <summary>
        /// Unit vector in the same direction; a zero vector stays zero.
        /// </summary>
        [JsonIgnore]
        public SpatialVector3d Normalized
        {
            get
            {
                double n = Norm;
                return n == 0 ? new SpatialVector3d(0, 0, 0) : new SpatialVector3d(X / n, Y / n, Z / n);
            }
        }

        [JsonIgnore] public HPS.Vector ToHPSVector => new HPS.Vector((float)X, (float)Y, (float)Z);
        #endregion Properties

        #region Methods
        public SpatialVector3d Copy() => new SpatialVector3d(X, Y, Z);

        /// <summary>
        /// Makes this vector unit length in place; a zero vector stays zero.
        /// </summary>
        public void Normalize() => Set(Normalized);

        public Vector3D ToMathVector() => new Vector3D(X, Y, Z);

        public double Dot(SpatialVector3d v) => X * v.X + Y * v.Y + Z * v.Z;

        public SpatialVector3d Cross(SpatialVector3d v) => new SpatialVector3d(Y * v.Z - Z * v.Y, Z * v.X - X * v.Z, X * v.Y - Y * v.X);

        public SpatialVector3d Cross(Vector3D v) => Cross(new SpatialVector3d(v));

        /// <summary>
        /// Angle between the two directions in degrees, 0 to 180; 0 when either has no length.
        /// </summary>
        public double AngleToDeg(SpatialVector3d v)
        {
            double n = Norm * v.Norm;
            if (n == 0) return 0;
            double c = Math.Max(-1.0, Math.Min(1.0, Dot(v) / n));
            return Math.Acos(c) * 180.0 / Math.PI;
        }

        /// <summary>
        /// True when the directions are the same or opposite, within 1e-6 of the unit cross product.
        /// </summary>
        public bool IsParallelTo(SpatialVector3d v) => Normalized.Cross(v.Normalized).Norm < 1e-6;

        /// <summary>
        /// The part of this vector that lies in the plane: v - (v.n) n with n the unit normal.
        /// </summary>
        public SpatialVector3d ProjectToPlane(Plane3d plane)
        {
            SpatialVector3d n = plane.Normal.Normalized;
            return this - n * Dot(n);
        }

        public void RotateToThisFrame(AlignmentFrame alignmentFrame) => Set(alignmentFrame.RotateToThisFrame(this));

        public void ConvertToCoord(CoordinateFrame coordinateFrame) => Set(new SpatialVector3d(coordinateFrame.ConvertToThisFrame(val)));

        private void Set(SpatialVector3d v)
        {
            X = v.X;
            Y = v.Y;
            Z = v.Z;
        }

        public override string ToString() => "(" + X.ToString("F6") + ", " + Y.ToString("F6") + ", " + Z.ToString("F6") + ")";
        #endregion Methods

        #region Operators
        public static SpatialVector3d operator +(SpatialVector3d a, SpatialVector3d b) => new SpatialVector3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static SpatialVector3d operator -(SpatialVector3d a, SpatialVector3d b) => new SpatialVector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static SpatialVector3d operator -(SpatialVector3d a) => new SpatialVector3d(-a.X, -a.Y, -a.Z);
        public static SpatialVector3d operator *(SpatialVector3d a, double f) => new SpatialVector3d(a.X * f, a.Y * f, a.Z * f);
        public static SpatialVector3d operator *(double f, SpatialVector3d a) => a * f;
        public static SpatialVector3d operator /(SpatialVector3d a, double f) => new SpatialVector3d(a.X / f, a.Y / f, a.Z / f);
        #endregion Operators
    }
}
