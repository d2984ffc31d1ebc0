using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using MeasurePro.Utilities.ErrorHandle;
using Properties = MeasurePro.Properties;

namespace API.Globals
{
    /// <summary>
    /// A line feature: the segment from Point1 to Point2, with its mid point as Center and the
    /// unit direction from Point1 to Point2 as Axis.
    /// </summary>
    [Serializable]
    public class Segment3d : APIFeatureBase, IHasLength
    {
        public Point3D Point1 { get; private set; }
        public Point3D Point2 { get; private set; }
        public Point3D Center { get; private set; }
        public double Length { get; set; }

        public Segment3d() : base(new FeatureDetails(FeatureType.Line)) { }

        public Segment3d(FeatureDetails featureDetails) : base(featureDetails) { }

        public Segment3d(Point3D point1, Point3D point2) : this(new FeatureDetails(FeatureType.Line), point1, point2) { }

        public Segment3d(FeatureDetails featureDetails, Point3D point1, Point3D point2) : base(featureDetails)
        {
            UpdateFeature(point1, point2);
        }

        private void UpdateFeature(Point3D point1, Point3D point2)
        {
            Point1 = point1.Copy();
            Point2 = point2.Copy();
            Center = Point1.AveragePoints(Point2);
            Length = Point1.DistanceTo(Point2);
            Axis = (Point2.ToMathVector - Point1.ToMathVector).Normalized;
        }

        /// <summary>
        /// The segment of the given length centred on center along axis.
        /// </summary>
        public void UpdateFeature(Point3D center, Vector3D axis, double length)
        {
            Vector3D half = axis.Normalized * (length / 2);
            UpdateFeature((center.ToMathVector - half).ToPoint, (center.ToMathVector + half).ToPoint);
        }

        /// <summary>
        /// A copy of this segment turned by the rotation about the pivot point.
        /// </summary>
        public Segment3d Rotate(Rotation rotation, Point3D pivot)
        {
            var rotated = (Segment3d)MemberwiseClone();
            rotated.UpdateFeature(rotation.RotatePoint(Point1, pivot), rotation.RotatePoint(Point2, pivot));
            return rotated;
        }

        /// <summary>
        /// The segment projected onto the plane, or a single Point3D when the segment stands
        /// perpendicular to the plane.
        /// </summary>
        public object ProjectionTo(Plane3d plane)
        {
            Point3D p1 = Point1.ProjectionTo(plane);
            Point3D p2 = Point2.ProjectionTo(plane);
            if (p1.DistanceTo(p2) < 1e-9) return p1;
            return new Segment3d(FeatureDetails, p1, p2);
        }

        /// <summary>
        /// Where the two lines meet: the mid point of their shortest connection. Null for parallel lines.
        /// </summary>
        public Point3D IntersectionPoint(Segment3d other)
        {
            Vector3D d1 = Point2.ToMathVector - Point1.ToMathVector;
            Vector3D d2 = other.Point2.ToMathVector - other.Point1.ToMathVector;
            Vector3D r = Point1.ToMathVector - other.Point1.ToMathVector;
            double a = d1.Dot(d1), b = d1.Dot(d2), c = d2.Dot(d2), d = d1.Dot(r), e = d2.Dot(r);
            double denominator = a * c - b * b;
            if (Math.Abs(denominator) < 1e-12 * a * c) return null;
            double s = (b * e - c * d) / denominator;
            double t = (a * e - b * d) / denominator;
            return (Point1.ToMathVector + s * d1).ToPoint.AveragePoints((other.Point1.ToMathVector + t * d2).ToPoint);
        }

        /// <summary>
        /// Distance of every point from the segment, less the radial offset.
        /// </summary>
        public List<double> PointCloudDistance(List<Point3D> points)
        {
            var result = new List<double>();
            points.ForEach(p => result.Add(p.DistanceTo(this) - FeatureProperties.Offsets.RadialOffset));
            return result;
        }

        #region APIFeatureBase
        private List<(ReportItemProperty, string, double, bool)> Values() => GeometryFeatureText.Values(Center, ReportItemProperty.Axis, Properties.Resources.Axis, Axis.x, Axis.y, Axis.z,
            (ReportItemProperty.Length, Properties.Resources.Length, Length, true));

        private static List<(ReportItemProperty, string, double, bool)> ValuesOf(APIFeatureBase f) => ((Segment3d)f).Values();

        public override string AllToString(string delimiter) => GeometryFeatureText.AllToString(this, ValuesOf, delimiter);
        public override ObservableCollection<string> AllToStringCollection() => GeometryFeatureText.AllToStringCollection(this, ValuesOf);
        public override ObservableCollection<string> CollectionInfoToString() => GeometryFeatureText.CollectionInfoToString(this);
        public override ObservableCollection<string> RadialOffsetInfoToString() => GeometryFeatureText.OffsetToString(FeatureProperties.Offsets.RadialOffset);
        public override ObservableCollection<string> PlanarOffsetInfoToString() => GeometryFeatureText.OffsetToString(FeatureProperties.Offsets.PlanarOffset);
        public override List<(string, ReportItemProperty, string, string, string)> GenerateReportDetails() => GeometryFeatureText.GenerateReportDetails(this, ReportItemType.Line, ValuesOf);
        public override Dictionary<ReportItemProperty, List<double>> GenerateGeometryControlProperties() => GeometryFeatureText.GenerateGeometryControlProperties(this, Values());
        public override void AllToAnnotationString(HPS.SegmentKey keyToInsert, bool updateLocation = true) => GeometryFeatureText.AllToAnnotationString(this, keyToInsert, updateLocation, ValuesOf);

        public override Point3D GetCenter() => new Point3D(Center);
        public override SpatialVector3d GetNormal() => new SpatialVector3d(Axis);
        public override Vector3D GetAxis() => Axis.Copy();
        public override void SetCenter(Point3D p) => UpdateFeature(p, Axis, Length);
        public override void SetNormal(SpatialVector3d n) => Normal = n;
        public override void SetAxis(Vector3D a) => UpdateFeature(Center, a, Length);

        /// <summary>
        /// Distance to the nearest point of the segment.
        /// </summary>
        public override double DistanceTo(Point3D p) => p.DistanceTo(this);

        /// <summary>
        /// Where the point falls along the segment: -1 before Point1, 0 between the ends, 1 past Point2.
        /// </summary>
        internal override int _PointLocation(Point3D p)
        {
            double t = (p.ToMathVector - Point1.ToMathVector).Dot(Axis);
            return t < 0 ? -1 : (t > Length ? 1 : 0);
        }

        /// <summary>
        /// A line has no radius.
        /// </summary>
        public override double RadiusDifference(APIFeatureBase featureBase) => double.MaxValue;

        /// <summary>
        /// Distance to a point feature, or between the two lines: along their common perpendicular when skew, square to
        /// both when parallel.
        /// </summary>
        public override MPError.ErrorCode DistanceTo(APIFeatureBase p, out double distance)
        {
            distance = 0.0;
            if (p is PointFeature point)
            {
                distance = DistanceTo(point.Center);
                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            if (p is Segment3d line)
            {
                Vector3D between = line.Center.ToMathVector - Center.ToMathVector, normal = Axis.Cross(line.Axis);
                distance = normal.Length < 1e-12 ? between.Cross(Axis).Length / Axis.Length : Math.Abs(between.Dot(normal)) / normal.Length;
                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            return MPError.ErrorCode.MP_FEATURE_DISTANCE_FEATURES_NOT_SUPPORTED;
        }

        public override bool ConvertToFrame(AlignmentFrame alignmentFrame) => GeometryFeatureText.ConvertToFrame(() =>
        {
            Point1.ConvertToFrame(alignmentFrame);
            Point2.ConvertToFrame(alignmentFrame);
            Center.ConvertToFrame(alignmentFrame);
            Axis.RotateToThisFrame(alignmentFrame);
            Normal?.RotateToThisFrame(alignmentFrame);
        });

        public override void ConvertToCoord(CoordinateFrame coordinateFrame) => GeometryFeatureText.ConvertToCoord(this, coordinateFrame, Normal, Axis, Point1, Point2, Center);

        public override bool ReverseRadialOffset(bool direction) => direction;
        public override bool ReversePlanarOffset(bool direction) => direction;

        /// <summary>
        /// A line takes no offset; only the value is recorded.
        /// </summary>
        public override void ApplyRadialOffset(double offset, bool reverse, bool UpdateOffset = true)
        {
            if (UpdateOffset) FeatureProperties.UpdateRadialOffset(offset);
        }

        public override void ApplyPlanarOffset(double offset, bool reverse, bool UpdateOffset = true)
        {
            if (UpdateOffset) FeatureProperties.UpdatePlanarOffset(offset);
        }

        public override MPError.ErrorCode MirrorFeature(Plane3d plane)
        {
            UpdateFeature(Point1.MirrorPointToPlane(plane), Point2.MirrorPointToPlane(plane));
            Mirrored = !Mirrored;
            MirroredPlane = DeepCopyAClass.DeepClone(plane);
            return MPError.ErrorCode.MP_TASK_SUCCESS;
        }
        #endregion APIFeatureBase
    }
}
