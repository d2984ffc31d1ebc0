using System;
using System.Collections.Generic;
using MessagePack;
using Newtonsoft.Json;
using MeasurePro.ResourceConverters;
using MeasurePro.Utilities;

namespace API.Globals
{
    /// <summary>
    /// A position in millimetres. The ConvertTo... methods without "New" move this point in place;
    /// every other method leaves it as it is and returns a new value.
    /// </summary>
    [Serializable]
    [MessagePackObject(false)]
    public class Point3D
    {
        [Key(0)] public double X { get; set; }
        [Key(1)] public double Y { get; set; }
        [Key(2)] public double Z { get; set; }

        #region Constructors
        public Point3D() { }

        public Point3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Point3D(Point3D p) : this(p.X, p.Y, p.Z) { }

        public Point3D(Vector3D v) : this(v.x, v.y, v.z) { }

        public Point3D(HPS.Point p) : this(p.x, p.y, p.z) { }

        public Point3D(HPS.WorldPoint p) : this(p.x, p.y, p.z) { }

        public Point3D(api_csharp.lt.Vector3 p) : this(p.x, p.y, p.z) { }

        /// <summary>
        /// The coordinates are given in lengthUnitType and stored in millimetres, with the same
        /// factors the CAD import uses (1 inch = 25.4 mm, 1 m = 1000 mm, ...).
        /// </summary>
        public Point3D(HPS.Point p, LengthUnitType lengthUnitType) : this(p.x, p.y, p.z)
        {
            double scale = MillimetresPerUnit(lengthUnitType);
            X *= scale;
            Y *= scale;
            Z *= scale;
        }

        /// <summary>
        /// The point (x, y, z) carried into the alignment frame, as ConvertToFrame does.
        /// </summary>
        public Point3D(double x, double y, double z, AlignmentFrame alignmentFrame) : this(x, y, z)
        {
            ConvertToFrame(alignmentFrame);
        }

        private static double MillimetresPerUnit(LengthUnitType lengthUnitType)
        {
            switch (lengthUnitType)
            {
                case LengthUnitType.LengthUnit_Inch: return 25.4;
                case LengthUnitType.LengthUnit_Centimeter: return 10.0;
                case LengthUnitType.LengthUnit_Pica: return 4.23333;
                case LengthUnitType.LengthUnit_Foot: return 304.8;
                case LengthUnitType.LengthUnit_Yard: return 914.4;
                case LengthUnitType.LengthUnit_Meter: return 1000;
                case LengthUnitType.LengthUnit_Kilometer: return 1000000;
                case LengthUnitType.LengthUnit_Mile: return 1.609 * 1000000;
                default: return 1.0;
            }
        }
        #endregion Constructors

        #region Conversions
        public Point3D Copy() => new Point3D(X, Y, Z);

        [IgnoreMember, JsonIgnore] public Vector3D ToMathVector => new Vector3D(X, Y, Z);
        [IgnoreMember, JsonIgnore] public SpatialVector3d ToVector => new SpatialVector3d(X, Y, Z);
        [IgnoreMember, JsonIgnore] public HPS.Point ToHPSPoints => new HPS.Point((float)X, (float)Y, (float)Z);
        [IgnoreMember, JsonIgnore] public MeasurePro.Wrappers.Point3 Point3 => new MeasurePro.Wrappers.Point3(0, string.Empty, X, Y, Z);

        /// <summary>
        /// The point as the LADAR SDK takes it. False when a coordinate is not a number.
        /// </summary>
        public bool GetLadarSDKVector3(out LadarInterfaceCSharpWrapper.Vector3 vector)
        {
            vector = new LadarInterfaceCSharpWrapper.Vector3((float)X, (float)Y, (float)Z);
            return !(double.IsNaN(X) || double.IsNaN(Y) || double.IsNaN(Z) || double.IsInfinity(X) || double.IsInfinity(Y) || double.IsInfinity(Z));
        }

        /// <summary>
        /// Azimuth, elevation (degrees) and distance from the origin, by the same rule the
        /// instruments use.
        /// </summary>
        public SphericalPoint ToSpherical()
        {
            var s = MeasureProUtilities.CartesianToSpherical(X, Y, Z);
            return new SphericalPoint(s.Item1, s.Item2, s.Item3);
        }

        public override string ToString() => "(" + X.ToString("F3") + ", " + Y.ToString("F3") + ", " + Z.ToString("F3") + ")";

        /// <summary>
        /// Coordinates in the length unit and precision chosen in the settings.
        /// </summary>
        public string ToUnitString()
        {
            return UnitsConverter.ConvertToSelectedLengthUnitAndToString(X) + ", " +
                   UnitsConverter.ConvertToSelectedLengthUnitAndToString(Y) + ", " +
                   UnitsConverter.ConvertToSelectedLengthUnitAndToString(Z);
        }
        #endregion Conversions

        #region Geometry
        public double DistanceTo(Point3D p) => Math.Sqrt((X - p.X) * (X - p.X) + (Y - p.Y) * (Y - p.Y) + (Z - p.Z) * (Z - p.Z));

        /// <summary>
        /// Distance along the plane normal, positive on the side the normal points to.
        /// </summary>
        public double SignedDistanceTo(Plane3d plane)
        {
            Vector3D n = plane.Normal.ToMathVector().Normalized;
            return (ToMathVector - plane.Center.ToMathVector).Dot(n);
        }

        public double DistanceTo(Plane3d plane) => Math.Abs(SignedDistanceTo(plane));

        /// <summary>
        /// Distance to the nearest point of the segment between its two end points.
        /// </summary>
        public double DistanceTo(Segment3d segment)
        {
            Vector3D a = segment.Point1.ToMathVector;
            Vector3D ab = segment.Point2.ToMathVector - a;
            double l2 = ab.LengthSquared;
            double t = l2 == 0 ? 0 : Math.Max(0, Math.Min(1, (ToMathVector - a).Dot(ab) / l2));
            return ToMathVector.Distance(a + t * ab);
        }

        /// <summary>
        /// Perpendicular distance to the infinite line: |(p - c) x d| / |d|.
        /// </summary>
        public double DistanceTo(Line3d line)
        {
            Vector3D d = line.Normal.ToMathVector();
            return (ToMathVector - line.Center.ToMathVector).Cross(d).Length / d.Length;
        }

        /// <summary>
        /// Distance to the surface of the sphere, from inside or outside.
        /// </summary>
        public double DistanceTo(Sphere sphere) => Math.Abs(DistanceTo(sphere.Center) - sphere.Radius);

        public Point3D ProjectionTo(Plane3d plane)
        {
            Vector3D n = plane.Normal.ToMathVector().Normalized;
            return (ToMathVector - SignedDistanceTo(plane) * n).ToPoint;
        }

        public Point3D MirrorPointToPlane(Plane3d plane)
        {
            Vector3D n = plane.Normal.ToMathVector().Normalized;
            return (ToMathVector - 2.0 * SignedDistanceTo(plane) * n).ToPoint;
        }

        public void MirrorCurrentPointToPlane(Plane3d plane) => Set(MirrorPointToPlane(plane));

        public Point3D AveragePoints(Point3D p) => new Point3D((X + p.X) / 2.0, (Y + p.Y) / 2.0, (Z + p.Z) / 2.0);

        /// <summary>
        /// The point moved by distance along the direction of axis.
        /// </summary>
        public Point3D OffsetPoint(Vector3D axis, float distance) => (ToMathVector + axis.Normalized * distance).ToPoint;

        public Point3D Translate(SpatialVector3d v) => new Point3D(X + v.X, Y + v.Y, Z + v.Z);

        /// <summary>
        /// The point of the list nearest to this one; a feature without centre when the list is empty.
        /// </summary>
        public PointFeature ClosestPoint(List<PointFeature> points)
        {
            PointFeature closest = new PointFeature();
            double best = double.MaxValue;
            foreach (PointFeature p in points)
            {
                if (p?.Center == null) continue;
                double d = DistanceTo(p.Center);
                if (d < best)
                {
                    best = d;
                    closest = p;
                }
            }
            return closest;
        }
        #endregion Geometry

        #region Frames
        private void Set(Point3D p)
        {
            X = p.X;
            Y = p.Y;
            Z = p.Z;
        }

        public void ConvertToCoord(CoordinateFrame coordinateFrame) => Set(coordinateFrame.ConvertToThisFrame(this));

        public Point3D ConvertToCoordNew(CoordinateFrame coordinateFrame) => coordinateFrame.ConvertToThisFrame(this);

        public void ConvertToFrame(AlignmentFrame alignmentFrame) => Set(alignmentFrame.ConvertToThisFrame(this));

        public void ConvertToFrameInverse(AlignmentFrame alignmentFrame) => Set(alignmentFrame.ConvertToThisFrameInverse(this));

        public void ConvertToFrameInverseWoShift(AlignmentFrame alignmentFrame) => Set(alignmentFrame.ConvertToThisFrameInverseWoShift(this));
        #endregion Frames

        #region Operators
        public static Point3D operator +(Point3D a, Point3D b) => new Point3D(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Point3D operator -(Point3D a, Point3D b) => new Point3D(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Point3D operator /(Point3D a, double f) => new Point3D(a.X / f, a.Y / f, a.Z / f);
        public static Point3D operator *(Matrix3d m, Point3D p) => (m * p.ToMathVector).ToPoint;

        public static bool operator ==(Point3D a, Point3D b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (a is null || b is null) return false;
            return a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        }

        public static bool operator !=(Point3D a, Point3D b) => !(a == b);

        public override bool Equals(object obj) => obj is Point3D p && this == p;

        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() << 2) ^ (Z.GetHashCode() >> 2);
        #endregion Operators
    }
}
