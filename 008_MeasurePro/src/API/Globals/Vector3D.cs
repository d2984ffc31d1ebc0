using System;
using MessagePack;
using Newtonsoft.Json;

namespace API.Globals
{
    /// <summary>
    /// Free 3-D vector (direction or offset) with double components x, y, z. I, J, K name the same
    /// components when the vector is used as a direction. Methods named ...ToThisFrame and
    /// ConvertToCoord change this vector in place; the others return a new vector.
    /// </summary>
    [Serializable]
    [MessagePackObject(false)]
    public class Vector3D
    {
        [Key(0)] public double x;
        [Key(1)] public double y;
        [Key(2)] public double z;

        public Vector3D() { }

        public Vector3D(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public Vector3D(Vector3D v) : this(v.x, v.y, v.z) { }

        public Vector3D(double[] xyz) : this(xyz[0], xyz[1], xyz[2]) { }

        public Vector3D(HPS.Vector v) : this(v.x, v.y, v.z) { }

        public Vector3D(MeasurePro.Wrappers.Vector3 v) : this(v.x, v.y, v.z) { }

        public Vector3D(api_csharp.lt.Vector3 v) : this(v.x, v.y, v.z) { }

        #region Components
        [IgnoreMember, JsonIgnore] public double I { get => x; set => x = value; }
        [IgnoreMember, JsonIgnore] public double J { get => y; set => y = value; }
        [IgnoreMember, JsonIgnore] public double K { get => z; set => z = value; }

        [IgnoreMember, JsonIgnore]
        public double this[int i]
        {
            get
            {
                switch (i)
                {
                    case 0: return x;
                    case 1: return y;
                    case 2: return z;
                    default: throw new IndexOutOfRangeException(string.Format("Index {0} is out of the vector range", i));
                }
            }
        }

        // New instances on every read, so no caller can change a shared value.
        public static Vector3D Zero => new Vector3D(0, 0, 0);
        public static Vector3D AxisX => new Vector3D(1, 0, 0);
        public static Vector3D AxisY => new Vector3D(0, 1, 0);
        public static Vector3D AxisZ => new Vector3D(0, 0, 1);
        public static Vector3D UnitX => AxisX;
        public static Vector3D UnitY => AxisY;
        #endregion Components

        #region Measures
        [IgnoreMember, JsonIgnore] public double LengthSquared => x * x + y * y + z * z;
        [IgnoreMember, JsonIgnore] public double Length => Math.Sqrt(LengthSquared);

        /// <summary>
        /// Unit vector in the same direction. A zero vector has no direction and stays zero.
        /// </summary>
        [IgnoreMember, JsonIgnore]
        public Vector3D Normalized
        {
            get
            {
                double l = Length;
                return l == 0 ? new Vector3D(0, 0, 0) : new Vector3D(x / l, y / l, z / l);
            }
        }

        public void Normalize()
        {
            Vector3D n = Normalized;
            x = n.x; y = n.y; z = n.z;
        }

        public Vector3D Copy() => new Vector3D(x, y, z);

        public double Dot(Vector3D v) => x * v.x + y * v.y + z * v.z;

        public static double Dot(Vector3D a, Vector3D b) => a.Dot(b);

        public Vector3D Cross(Vector3D v) => new Vector3D(y * v.z - z * v.y, z * v.x - x * v.z, x * v.y - y * v.x);

        public static Vector3D Cross(Vector3D a, Vector3D b) => a.Cross(b);

        public Vector3D UnitCross(Vector3D v) => Cross(v).Normalized;

        /// <summary>
        /// Distance between the two vectors read as positions.
        /// </summary>
        public double Distance(Vector3D v) => (this - v).Length;

        /// <summary>
        /// Angle between the two directions in degrees, 0 to 180.
        /// </summary>
        public double AngleD(Vector3D v)
        {
            double c = Dot(v) / (Length * v.Length);
            return Math.Acos(Math.Max(-1.0, Math.Min(1.0, c))) * 180.0 / Math.PI;
        }

        public bool EpsilonEqual(Vector3D v, double epsilon)
        {
            return Math.Abs(x - v.x) <= epsilon && Math.Abs(y - v.y) <= epsilon && Math.Abs(z - v.z) <= epsilon;
        }

        public override bool Equals(object obj) => obj is Vector3D v && x == v.x && y == v.y && z == v.z;

        public override int GetHashCode() => x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2);
        #endregion Measures

        #region Mirror and frames
        /// <summary>
        /// Reflection of this direction in a plane with the given normal: v - 2 (v.n) n.
        /// </summary>
        public Vector3D MirrorPointToPlane(Vector3D planeNormal)
        {
            Vector3D n = planeNormal.Normalized;
            return this - 2.0 * Dot(n) * n;
        }

        public void MirrorCurrentPointToPlane(Vector3D planeNormal)
        {
            Vector3D m = MirrorPointToPlane(planeNormal);
            x = m.x; y = m.y; z = m.z;
        }

        /// <summary>
        /// Re-expresses this direction in the axes of the coordinate frame (rotation only).
        /// </summary>
        public void ConvertToCoord(CoordinateFrame coordinateFrame)
        {
            Vector3D v = coordinateFrame.ConvertToThisFrame(this);
            x = v.x; y = v.y; z = v.z;
        }

        /// <summary>
        /// Turns this direction by the rotation of the alignment frame (no translation).
        /// </summary>
        public void RotateToThisFrame(AlignmentFrame alignmentFrame)
        {
            Vector3D v = alignmentFrame.Frame.Rotate(this);
            x = v.x; y = v.y; z = v.z;
        }

        /// <summary>
        /// The rotated copy of this direction; this vector is left as it is.
        /// </summary>
        public Vector3D ConvertToNormalToFrame(AlignmentFrame alignmentFrame) => alignmentFrame.Frame.Rotate(Copy());
        #endregion Mirror and frames

        #region Conversions
        [IgnoreMember, JsonIgnore] public Vector3D ToMathVector => Copy();
        [IgnoreMember, JsonIgnore] public Point3D ToPoint => new Point3D(x, y, z);
        [IgnoreMember, JsonIgnore] public SpatialVector3d ToSpatialVector => new SpatialVector3d(x, y, z);
        [IgnoreMember, JsonIgnore] public HPS.Point ToHPSPoint => new HPS.Point((float)x, (float)y, (float)z);
        [IgnoreMember, JsonIgnore] public HPS.Vector ToHPSVector => new HPS.Vector((float)x, (float)y, (float)z);
        [IgnoreMember, JsonIgnore] public MeasurePro.Wrappers.Vector3 ToWrapperVector3 => new MeasurePro.Wrappers.Vector3(x, y, z);

        public static implicit operator Vector3D(Vector3f v) => new Vector3D(v.x, v.y, v.z);

        public override string ToString() => ToString("F3");

        public string ToString(string format) => "[" + x.ToString(format) + ", " + y.ToString(format) + ", " + z.ToString(format) + "]";
        #endregion Conversions

        #region Operators
        public static Vector3D operator +(Vector3D a, Vector3D b) => new Vector3D(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3D operator -(Vector3D a, Vector3D b) => new Vector3D(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3D operator -(Vector3D a) => new Vector3D(-a.x, -a.y, -a.z);
        public static Vector3D operator *(Vector3D a, double f) => new Vector3D(a.x * f, a.y * f, a.z * f);
        public static Vector3D operator *(double f, Vector3D a) => a * f;
        public static Vector3D operator /(Vector3D a, double f) => new Vector3D(a.x / f, a.y / f, a.z / f);
        #endregion Operators
    }
}
