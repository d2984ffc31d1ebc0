using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MeasurePro.Utilities.ErrorHandle;
using Properties = MeasurePro.Properties;

namespace API.Globals
{
    /// <summary>
    /// A plane feature: the plane through Center with Normal, bounded by the polygon Vertices.
    /// Length and Width are the extents of the outline along the two in-plane axes (the first as
    /// close to world X as the plane allows), Height its thickness along the normal. XMin..ZMax are
    /// the world box around the outline.
    /// </summary>
    [Serializable]
    public class Plane3d : APIFeatureBase, IPlanarObject, IHasLength, IHasWidth, IHasHeight
    {
        public Point3D Center { get; private set; }
        public List<Point3D> Vertices { get; private set; } = new List<Point3D>();
        public double Length { get; private set; }
        public double Width { get; private set; }
        public double Height { get; private set; }

        #region Constructors
        public Plane3d() : base(new FeatureDetails(FeatureType.Plane)) { }

        public Plane3d(FeatureDetails featureDetails) : base(featureDetails) { }

        /// <summary>
        /// A bare plane through a point, as used for projections and intersections.
        /// </summary>
        public Plane3d(Point3D center, SpatialVector3d normal) : base(new FeatureDetails(FeatureType.Plane))
        {
            Center = center.Copy();
            Normal = normal.Copy();
        }

        public Plane3d(Plane3d other) : base(other)
        {
            Center = other.Center?.Copy();
            Vertices = other.Vertices.Select(v => v.Copy()).ToList();
            Length = other.Length;
            Width = other.Width;
            Height = other.Height;
        }

        /// <summary>
        /// A rectangle of length by width around the centre, height thick.
        /// </summary>
        public Plane3d(FeatureDetails featureDetails, Point3D center, SpatialVector3d normal, double length, double height, double width) : base(featureDetails)
        {
            Center = center.Copy();
            Normal = normal.Copy();
            Length = length;
            Height = height;
            Width = width;
            var (u, v) = GeometryFeatureText.PlaneBasis(Normal.ToMathVector());
            Vertices = new List<Point3D>
            {
                (Center.ToMathVector - u * (length / 2) - v * (width / 2)).ToPoint,
                (Center.ToMathVector + u * (length / 2) - v * (width / 2)).ToPoint,
                (Center.ToMathVector + u * (length / 2) + v * (width / 2)).ToPoint,
                (Center.ToMathVector - u * (length / 2) + v * (width / 2)).ToPoint,
            };
        }

        public Plane3d(FeatureDetails featureDetails, Point3D center, SpatialVector3d normal, List<Point3D> vertices) : base(featureDetails)
        {
            Center = center.Copy();
            Normal = normal.Copy();
            SetVertices(vertices);
        }

        /// <summary>
        /// From a plane the CAD or fitting library found: its outline when it gave one, else its box.
        /// </summary>
        public Plane3d(FeatureDetails featureDetails, MeasurePro.Wrappers.Plane plane) : base(featureDetails)
        {
            var center = new Point3D(plane.center.x, plane.center.y, plane.center.z);
            var normal = new SpatialVector3d(plane.normal.x, plane.normal.y, plane.normal.z);
            if (plane.vertices != null && plane.verticeSize > 2)
            {
                Center = center;
                Normal = normal;
                SetVertices(plane.vertices.Take(plane.verticeSize).Select(p => new Point3D(p.x, p.y, p.z)).ToList());
            }
            else
            {
                UpdateFeature(center, normal, plane.xMax, plane.xMin, plane.yMax, plane.yMin, plane.zMax, plane.zMin);
            }
        }
        #endregion Constructors

        #region Properties
        // The plane equation A x + B y + C z + D = 0 with (A, B, C) the unit normal.
        public double A => Normal.Normalized.X;
        public double B => Normal.Normalized.Y;
        public double C => Normal.Normalized.Z;
        public double D => -(A * Center.X + B * Center.Y + C * Center.Z);

        private IEnumerable<Point3D> Outline => Vertices != null && Vertices.Count > 0 ? Vertices : new List<Point3D> { Center };
        public double XMin => Outline.Min(p => p.X);
        public double XMax => Outline.Max(p => p.X);
        public double YMin => Outline.Min(p => p.Y);
        public double YMax => Outline.Max(p => p.Y);
        public double ZMin => Outline.Min(p => p.Z);
        public double ZMax => Outline.Max(p => p.Z);

        public bool IsOriented => true;

        public Plane3d ToPlane => new Plane3d(this);
        #endregion Properties

        #region Updates
        public void UpdateFeature(FeatureDetails featureDetails) => UpdateFeatureDetails(featureDetails);

        /// <summary>
        /// Moves the plane, outline included, so that its centre is at center.
        /// </summary>
        public void UpdateFeature(Point3D center)
        {
            if (Center != null)
            {
                Vector3D shift = center.ToMathVector - Center.ToMathVector;
                Vertices = Vertices.Select(v => (v.ToMathVector + shift).ToPoint).ToList();
            }
            Center = center.Copy();
        }

        /// <summary>
        /// The plane through center with normal, cut to the world box given by its limits: the
        /// outline takes the box corners across the two axes the normal points least along, and
        /// lies in the plane along the third. Height is the box size along that third axis.
        /// </summary>
        public void UpdateFeature(Point3D center, SpatialVector3d normal, double xMax, double xMin, double yMax, double yMin, double zMax, double zMin)
        {
            Center = center.Copy();
            Normal = normal.Copy();
            double[] n = { normal.X, normal.Y, normal.Z };
            double[] c = { center.X, center.Y, center.Z };
            double[] min = { xMin, yMin, zMin };
            double[] max = { xMax, yMax, zMax };
            int k = Math.Abs(n[0]) >= Math.Abs(n[1]) && Math.Abs(n[0]) >= Math.Abs(n[2]) ? 0 : (Math.Abs(n[1]) >= Math.Abs(n[2]) ? 1 : 2);
            int i = (k + 1) % 3, j = (k + 2) % 3;
            var vertices = new List<Point3D>();
            foreach (var (a, b) in new[] { (min[i], min[j]), (max[i], min[j]), (max[i], max[j]), (min[i], max[j]) })
            {
                double[] p = new double[3];
                p[i] = a;
                p[j] = b;
                p[k] = n[k] == 0 ? c[k] : c[k] - (n[i] * (a - c[i]) + n[j] * (b - c[j])) / n[k];
                vertices.Add(new Point3D(p[0], p[1], p[2]));
            }
            SetVertices(vertices);
            Height = Math.Abs(max[k] - min[k]);
        }

        /// <summary>
        /// Takes the outline as given; Length and Width become its extents along the in-plane axes.
        /// </summary>
        public void SetVertices(List<Point3D> vertices)
        {
            Vertices = vertices.Select(v => v.Copy()).ToList();
            if (Vertices.Count == 0 || Normal == null) return;
            var (u, v) = GeometryFeatureText.PlaneBasis(Normal.ToMathVector());
            var us = Vertices.Select(p => p.ToMathVector.Dot(u)).ToList();
            var vs = Vertices.Select(p => p.ToMathVector.Dot(v)).ToList();
            Length = us.Max() - us.Min();
            Width = vs.Max() - vs.Min();
        }

        public void SetLength(float length) => Length = length;

        public void SetWidth(float width) => Width = width;
        #endregion Updates

        #region Geometry
        /// <summary>
        /// A copy of this plane turned by the rotation about the pivot point.
        /// </summary>
        public Plane3d Rotate(Rotation rotation, Point3D pivot)
        {
            var rotated = new Plane3d(this);
            rotated.Center = rotation.RotatePoint(Center, pivot);
            rotated.Normal = new SpatialVector3d(rotation.Matrix * Normal.ToMathVector());
            rotated.Vertices = Vertices.Select(v => rotation.RotatePoint(v, pivot)).ToList();
            return rotated;
        }

        /// <summary>
        /// The point where the line crosses the plane; null when the line runs parallel to it.
        /// </summary>
        public object IntersectionWith(Line3d line)
        {
            Vector3D n = Normal.ToMathVector().Normalized;
            Vector3D d = line.Normal.ToMathVector();
            double denominator = d.Dot(n);
            if (Math.Abs(denominator) < 1e-12) return null;
            double t = (Center.ToMathVector - line.Center.ToMathVector).Dot(n) / denominator;
            return (line.Center.ToMathVector + t * d).ToPoint;
        }

        /// <summary>
        /// The line where the two planes meet, through the point of it nearest to this plane's
        /// centre; null for parallel planes.
        /// </summary>
        public object IntersectionWith(Plane3d plane)
        {
            Vector3D n1 = Normal.ToMathVector().Normalized;
            Vector3D n2 = plane.Normal.ToMathVector().Normalized;
            Vector3D d = n1.Cross(n2);
            if (d.Length < 1e-9) return null;
            double h1 = n1.Dot(Center.ToMathVector);
            double h2 = n2.Dot(plane.Center.ToMathVector);
            Vector3D p = (h1 * n2.Cross(d) + h2 * d.Cross(n1)) * (1.0 / d.LengthSquared);
            Vector3D u = d.Normalized;
            Vector3D nearest = p + (Center.ToMathVector - p).Dot(u) * u;
            return new Line3d(nearest.ToPoint, u);
        }

        /// <summary>
        /// The single point the three planes share; null when two of them are parallel.
        /// </summary>
        public object IntersectionWith(Plane3d plane2, Plane3d plane3)
        {
            Vector3D n1 = Normal.ToMathVector(), n2 = plane2.Normal.ToMathVector(), n3 = plane3.Normal.ToMathVector();
            double det = n1.Dot(n2.Cross(n3));
            if (Math.Abs(det) < 1e-9 * n1.Length * n2.Length * n3.Length) return null;
            double h1 = n1.Dot(Center.ToMathVector), h2 = n2.Dot(plane2.Center.ToMathVector), h3 = n3.Dot(plane3.Center.ToMathVector);
            return ((h1 * n2.Cross(n3) + h2 * n3.Cross(n1) + h3 * n1.Cross(n2)) * (1.0 / det)).ToPoint;
        }

        /// <summary>
        /// The circle the plane cuts from the sphere; null when the plane misses the sphere.
        /// </summary>
        public object IntersectionWith(Sphere sphere)
        {
            double distance = sphere.Center.SignedDistanceTo(this);
            if (Math.Abs(distance) > sphere.Radius) return null;
            return new Circle3d(new FeatureDetails(FeatureType.Circle), sphere.Center.ProjectionTo(this), Normal.Normalized, Math.Sqrt(sphere.Radius * sphere.Radius - distance * distance));
        }
        #endregion Geometry

        /// <summary>
        /// Signed distance of every point from the plane, positive on the side the normal points to.
        /// </summary>
        public List<double> PointCloudDistance(List<Point3D> points) => points.Select(p => p.SignedDistanceTo(this)).ToList();

        #region APIFeatureBase
        private List<(ReportItemProperty, string, double, bool)> Values() => GeometryFeatureText.Values(Center, ReportItemProperty.Normal, Properties.Resources.Normal, Normal.X, Normal.Y, Normal.Z,
            (ReportItemProperty.Length, Properties.Resources.Length, Length, true), (ReportItemProperty.Width, Properties.Resources.Width, Width, true));

        private static List<(ReportItemProperty, string, double, bool)> ValuesOf(APIFeatureBase f) => ((Plane3d)f).Values();

        public override string AllToString(string delimiter) => GeometryFeatureText.AllToString(this, ValuesOf, delimiter);
        public override ObservableCollection<string> AllToStringCollection() => GeometryFeatureText.AllToStringCollection(this, ValuesOf);
        public override ObservableCollection<string> CollectionInfoToString() => GeometryFeatureText.CollectionInfoToString(this);
        public override ObservableCollection<string> RadialOffsetInfoToString() => GeometryFeatureText.OffsetToString(FeatureProperties.Offsets.RadialOffset);
        public override ObservableCollection<string> PlanarOffsetInfoToString() => GeometryFeatureText.OffsetToString(FeatureProperties.Offsets.PlanarOffset);
        public override List<(string, ReportItemProperty, string, string, string)> GenerateReportDetails() => GeometryFeatureText.GenerateReportDetails(this, ReportItemType.Plane, ValuesOf);
        public override Dictionary<ReportItemProperty, List<double>> GenerateGeometryControlProperties() => GeometryFeatureText.GenerateGeometryControlProperties(this, Values());
        public override void AllToAnnotationString(HPS.SegmentKey keyToInsert, bool updateLocation = true) => GeometryFeatureText.AllToAnnotationString(this, keyToInsert, updateLocation, ValuesOf);

        public override Point3D GetCenter() => new Point3D(Center);
        public override SpatialVector3d GetNormal() => Normal.Copy();
        public override Vector3D GetAxis() => Normal.ToMathVector();
        public override void SetCenter(Point3D p) => UpdateFeature(p);
        public override void SetNormal(SpatialVector3d n) => Normal = n;
        public override void SetAxis(Vector3D a) => Normal = new SpatialVector3d(a);

        /// <summary>
        /// -1 below the plane, 0 on it (within 1e-6), 1 on the side the normal points to.
        /// </summary>
        internal override int _PointLocation(Point3D p)
        {
            double d = p.SignedDistanceTo(this);
            return Math.Abs(d) < 1e-6 ? 0 : Math.Sign(d);
        }

        /// <summary>
        /// A plane has no radius.
        /// </summary>
        public override double RadiusDifference(APIFeatureBase featureBase) => double.MaxValue;

        public override double DistanceTo(Point3D p) => p.DistanceTo(this);

        public override MPError.ErrorCode DistanceTo(APIFeatureBase p, out double distance)
        {
            distance = 0.0;
            if (p is PointFeature point)
            {
                distance = DistanceTo(point.Center);
                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            return MPError.ErrorCode.MP_FEATURE_DISTANCE_FEATURES_NOT_SUPPORTED;
        }

        public override bool ConvertToFrame(AlignmentFrame alignmentFrame) => GeometryFeatureText.ConvertToFrame(() =>
        {
            Center?.ConvertToFrame(alignmentFrame);
            Vertices?.ForEach(v => v.ConvertToFrame(alignmentFrame));
            Normal?.RotateToThisFrame(alignmentFrame);
        });

        public override void ConvertToCoord(CoordinateFrame coordinateFrame)
        {
            GeometryFeatureText.ConvertToCoord(this, coordinateFrame, Normal, null, Center);
            Vertices?.ForEach(v => v.ConvertToCoord(coordinateFrame));
        }

        public override bool ReverseRadialOffset(bool direction) => direction;
        public override bool ReversePlanarOffset(bool direction) => GeometryFeatureText.ReversePlanarOffset(this, direction);

        /// <summary>
        /// A plane has no radius; only the value is recorded.
        /// </summary>
        public override void ApplyRadialOffset(double offset, bool reverse, bool UpdateOffset = true)
        {
            if (UpdateOffset) FeatureProperties.UpdateRadialOffset(offset);
        }

        /// <summary>
        /// Moves the plane along its normal, against it when reverse is set.
        /// </summary>
        public override void ApplyPlanarOffset(double offset, bool reverse, bool UpdateOffset = true)
        {
            Vector3D shift = Normal.ToMathVector().Normalized * (reverse ? -offset : offset);
            UpdateFeature((Center.ToMathVector + shift).ToPoint);
            if (UpdateOffset) FeatureProperties.UpdatePlanarOffset(offset);
        }

        public override MPError.ErrorCode MirrorFeature(Plane3d plane)
        {
            Center.MirrorCurrentPointToPlane(plane);
            Vertices.ForEach(v => v.MirrorCurrentPointToPlane(plane));
            Normal = new SpatialVector3d(Normal.ToMathVector().MirrorPointToPlane(plane.Normal.ToMathVector()));
            Mirrored = !Mirrored;
            MirroredPlane = DeepCopyAClass.DeepClone(plane);
            return MPError.ErrorCode.MP_TASK_SUCCESS;
        }
        #endregion APIFeatureBase
    }
}
