using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using MeasurePro.Utilities.ErrorHandle;
using static MeasurePro.DialoguesModels.MeasureProSetting;
using Properties = MeasurePro.Properties;

namespace API.Globals
{
    /// <summary>
    /// A circle feature: Center, Radius and the Normal of the plane it lies in.
    /// MaxAllowableAngle is handed to the circle fit, which drops points whose normals turn
    /// further than that from the circle normal.
    /// </summary>
    [Serializable]
    public class Circle3d : APIFeatureBase, ICircularObject, IPlanarObject
    {
        public Point3D Center { get; private set; }
        public double Radius { get; private set; }
        public double DiameterTolerance { get; set; } = MPSettings.FeatureProperties.GDTToleranceLength;
        public double MaxAllowableAngle { get; set; }

        public Circle3d(FeatureDetails featureDetails) : base(featureDetails) { }

        public Circle3d(FeatureDetails featureDetails, Point3D center, SpatialVector3d normal, double radius) : base(featureDetails)
        {
            UpdateFeature(center, normal, radius);
        }

        /// <summary>
        /// From a circle the CAD or fitting library found; it reports the diameter.
        /// </summary>
        public Circle3d(FeatureDetails featureDetails, MeasurePro.Wrappers.Circle circle) : base(featureDetails)
        {
            UpdateFeature(new Point3D(circle.center.x, circle.center.y, circle.center.z), new SpatialVector3d(circle.normal.x, circle.normal.y, circle.normal.z), circle.diameter / 2);
        }

        public void UpdateFeature(Point3D center, SpatialVector3d normal, double radius)
        {
            Center = center.Copy();
            Normal = normal.Copy();
            Radius = radius;
        }

        public bool IsOriented => false;

        public Plane3d ToPlane => new Plane3d(Center, Normal);

        /// <summary>
        /// Distance from the point to the nearest point of the circle line: the height above the
        /// circle plane and the radial miss combined.
        /// </summary>
        public double DistanceTo(PointFeature point) => DistanceTo(point.Center);

        /// <summary>
        /// Radial deviation of every point in the circle plane (outside positive), each shrunk
        /// towards zero by the radial offset.
        /// </summary>
        public List<double> PointCloudDistance(List<Point3D> points) => GeometryFeatureText.PointCloudDistance(this, points, p => Offsets(p).r - Radius);

        #region APIFeatureBase
        private List<(ReportItemProperty, string, double, bool)> Values() => GeometryFeatureText.Values(Center, ReportItemProperty.Normal, Properties.Resources.Normal, Normal.X, Normal.Y, Normal.Z,
            (ReportItemProperty.Diameter, Properties.Resources.ReportDiameter, Radius * 2, true));

        private static List<(ReportItemProperty, string, double, bool)> ValuesOf(APIFeatureBase f) => ((Circle3d)f).Values();

        public override string AllToString(string delimiter) => GeometryFeatureText.AllToString(this, ValuesOf, delimiter);
        public override ObservableCollection<string> AllToStringCollection() => GeometryFeatureText.AllToStringCollection(this, ValuesOf);
        public override ObservableCollection<string> CollectionInfoToString() => GeometryFeatureText.CollectionInfoToString(this);
        public override ObservableCollection<string> RadialOffsetInfoToString() => GeometryFeatureText.OffsetToString(FeatureProperties.Offsets.RadialOffset);
        public override ObservableCollection<string> PlanarOffsetInfoToString() => GeometryFeatureText.OffsetToString(FeatureProperties.Offsets.PlanarOffset);
        public override List<(string, ReportItemProperty, string, string, string)> GenerateReportDetails() => GeometryFeatureText.GenerateReportDetails(this, ReportItemType.Circle, ValuesOf);
        public override Dictionary<ReportItemProperty, List<double>> GenerateGeometryControlProperties() => GeometryFeatureText.GenerateGeometryControlProperties(this, Values());
        public override void AllToAnnotationString(HPS.SegmentKey keyToInsert, bool updateLocation = true) => GeometryFeatureText.AllToAnnotationString(this, keyToInsert, updateLocation, ValuesOf);

        public override Point3D GetCenter() => new Point3D(Center);
        public override SpatialVector3d GetNormal() => Normal.Copy();
        public override Vector3D GetAxis() => Normal.ToMathVector();
        public override double GetRadius() => Radius;
        public override void SetCenter(Point3D p) => Center = p;
        public override void SetNormal(SpatialVector3d n) => Normal = n;
        public override void SetAxis(Vector3D a) => Normal = new SpatialVector3d(a);

        /// <summary>
        /// Splits the offset of p from the centre into the part along the normal (h) and the part
        /// in the circle plane (r).
        /// </summary>
        private (double h, double r) Offsets(Point3D p)
        {
            Vector3D n = Normal.ToMathVector().Normalized;
            Vector3D d = p.ToMathVector - Center.ToMathVector;
            double h = d.Dot(n);
            return (h, (d - h * n).Length);
        }

        public override double DistanceTo(Point3D p)
        {
            var (h, r) = Offsets(p);
            return Math.Sqrt(h * h + (r - Radius) * (r - Radius));
        }

        /// <summary>
        /// -1 inside the circle, 0 on its line (within 1e-6), 1 outside, judged in the circle plane.
        /// </summary>
        internal override int _PointLocation(Point3D p)
        {
            double d = Offsets(p).r - Radius;
            return Math.Abs(d) < 1e-6 ? 0 : Math.Sign(d);
        }

        public override double RadiusDifference(APIFeatureBase featureBase) => Radius - featureBase.GetRadius();

        public override MPError.ErrorCode DistanceTo(APIFeatureBase p, out double distance)
        {
            distance = 0.0;
            if (p is PointFeature point)
            {
                distance = DistanceTo(point);
                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            if (p is Circle3d circle)
            {
                distance = Center.DistanceTo(circle.Center);
                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            return MPError.ErrorCode.MP_FEATURE_DISTANCE_FEATURES_NOT_SUPPORTED;
        }

        public override bool ConvertToFrame(AlignmentFrame alignmentFrame) => GeometryFeatureText.ConvertToFrame(() =>
        {
            Center?.ConvertToFrame(alignmentFrame);
            Normal?.RotateToThisFrame(alignmentFrame);
        });

        public override void ConvertToCoord(CoordinateFrame coordinateFrame) => GeometryFeatureText.ConvertToCoord(this, coordinateFrame, Normal, null, Center);

        public override bool ReverseRadialOffset(bool direction) => GeometryFeatureText.ReverseRadialOffset(this, direction);
        public override bool ReversePlanarOffset(bool direction) => GeometryFeatureText.ReversePlanarOffset(this, direction);

        /// <summary>
        /// Grows the radius by the offset, or shrinks it when reverse is set; a radius that would
        /// turn negative is refused with a message.
        /// </summary>
        public override void ApplyRadialOffset(double offset, bool reverse, bool UpdateOffset = true) => Radius = GeometryFeatureText.ApplyRadialOffset(this, Radius, offset, reverse, UpdateOffset);

        /// <summary>
        /// Moves the circle along its normal, against it when reverse is set.
        /// </summary>
        public override void ApplyPlanarOffset(double offset, bool reverse, bool UpdateOffset = true)
        {
            Center = (Center.ToMathVector + Normal.ToMathVector().Normalized * (reverse ? -offset : offset)).ToPoint;
            if (UpdateOffset) FeatureProperties.UpdatePlanarOffset(offset);
        }

        public override MPError.ErrorCode MirrorFeature(Plane3d plane)
        {
            Center.MirrorCurrentPointToPlane(plane);
            Normal = new SpatialVector3d(Normal.ToMathVector().MirrorPointToPlane(plane.Normal.ToMathVector()));
            Mirrored = !Mirrored;
            MirroredPlane = DeepCopyAClass.DeepClone(plane);
            return MPError.ErrorCode.MP_TASK_SUCCESS;
        }
        #endregion APIFeatureBase
    }
}
