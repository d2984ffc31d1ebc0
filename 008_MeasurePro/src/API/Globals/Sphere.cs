using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using MeasurePro.Utilities.ErrorHandle;
using static MeasurePro.DialoguesModels.MeasureProSetting;
using Properties = MeasurePro.Properties;

namespace API.Globals
{
    /// <summary>
    /// A sphere feature: Center and Radius. The fit and the construct dialogs set both directly.
    /// </summary>
    [Serializable]
    public class Sphere : APIFeatureBase, ICircularObject
    {
        public Point3D Center { get; set; }
        public double Radius { get; set; }
        public double DiameterTolerance { get; set; } = MPSettings.FeatureProperties.GDTToleranceLength;

        public Sphere() : base(new FeatureDetails(FeatureType.Sphere)) { }

        public Sphere(FeatureDetails featureDetails) : base(featureDetails) { }

        public Sphere(Point3D center, double radius) : this(center, radius, new FeatureDetails(FeatureType.Sphere)) { }

        public Sphere(Point3D center, double radius, FeatureDetails featureDetails) : base(featureDetails)
        {
            Center = center.Copy();
            Radius = radius;
        }

        /// <summary>
        /// From a sphere the CAD library found; it reports the diameter.
        /// </summary>
        public Sphere(FeatureDetails featureDetails, MeasurePro.Wrappers.Sphere sphere) : this(new Point3D(sphere.center.x, sphere.center.y, sphere.center.z), sphere.diameter / 2, featureDetails) { }

        /// <summary>
        /// Keeps, as the filtered fitting points, the points that lie within the edge search
        /// distance of the sphere surface.
        /// </summary>
        public MPError.ErrorCode PointcloudFilter(List<MeasurePro.Wrappers.Point3> points)
        {
            try
            {
                foreach (var point in points)
                {
                    if (Math.Abs(Center.DistanceTo(new Point3D(point.x, point.y, point.z)) - Radius) < FeatureProperties.EdgeSearchDistance)
                    {
                        GeometryFeatureText.AddFilteredPoint(this, point);
                    }
                }
                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return MPError.ErrorCode.MP_TASK_FAILED;
        }

        /// <summary>
        /// Deviation of every point from the surface (outside positive), each shrunk towards zero
        /// by the radial offset.
        /// </summary>
        public List<double> PointCloudDistance(List<Point3D> points) => GeometryFeatureText.PointCloudDistance(this, points, DistanceTo);

        #region APIFeatureBase
        private List<(ReportItemProperty, string, double, bool)> Values() => GeometryFeatureText.Values(Center, (ReportItemProperty.Diameter, Properties.Resources.ReportDiameter, Radius * 2, true));

        private static List<(ReportItemProperty, string, double, bool)> ValuesOf(APIFeatureBase f) => ((Sphere)f).Values();

        public override string AllToString(string delimiter) => GeometryFeatureText.AllToString(this, ValuesOf, delimiter);
        public override ObservableCollection<string> AllToStringCollection() => GeometryFeatureText.AllToStringCollection(this, ValuesOf);
        public override ObservableCollection<string> CollectionInfoToString() => GeometryFeatureText.CollectionInfoToString(this);
        public override ObservableCollection<string> RadialOffsetInfoToString() => GeometryFeatureText.OffsetToString(FeatureProperties.Offsets.RadialOffset);
        public override ObservableCollection<string> PlanarOffsetInfoToString() => new ObservableCollection<string>();
        public override List<(string, ReportItemProperty, string, string, string)> GenerateReportDetails() => GeometryFeatureText.GenerateReportDetails(this, ReportItemType.Sphere, ValuesOf);
        public override Dictionary<ReportItemProperty, List<double>> GenerateGeometryControlProperties() => GeometryFeatureText.GenerateGeometryControlProperties(this, Values());
        public override void AllToAnnotationString(HPS.SegmentKey keyToInsert, bool updateLocation = true) => GeometryFeatureText.AllToAnnotationString(this, keyToInsert, updateLocation, ValuesOf);

        public override Point3D GetCenter() => new Point3D(Center);
        public override SpatialVector3d GetNormal() => Normal?.Copy();
        public override Vector3D GetAxis() => Axis?.Copy();
        public override double GetRadius() => Radius;
        public override void SetCenter(Point3D p) => Center = p;
        public override void SetNormal(SpatialVector3d n) => Normal = n;
        public override void SetAxis(Vector3D a) => Axis = a;

        /// <summary>
        /// Distance from the surface, negative inside the sphere.
        /// </summary>
        public override double DistanceTo(Point3D p) => Center.DistanceTo(p) - Radius;

        /// <summary>
        /// -1 inside, 0 on the surface (within 1e-6), 1 outside.
        /// </summary>
        internal override int _PointLocation(Point3D p)
        {
            double d = DistanceTo(p);
            return Math.Abs(d) < 1e-6 ? 0 : Math.Sign(d);
        }

        public override double RadiusDifference(APIFeatureBase featureBase) => Radius - featureBase.GetRadius();

        /// <summary>
        /// To a point: the distance from the surface; to another sphere: the gap between the two
        /// surfaces (negative when they overlap).
        /// </summary>
        public override MPError.ErrorCode DistanceTo(APIFeatureBase p, out double distance)
        {
            distance = 0.0;
            if (p is PointFeature point)
            {
                distance = DistanceTo(point.Center);
                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            if (p is Sphere sphere)
            {
                distance = Center.DistanceTo(sphere.Center) - Radius - sphere.Radius;
                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            return MPError.ErrorCode.MP_FEATURE_DISTANCE_FEATURES_NOT_SUPPORTED;
        }

        public override bool ConvertToFrame(AlignmentFrame alignmentFrame) => GeometryFeatureText.ConvertToFrame(() => Center?.ConvertToFrame(alignmentFrame));

        public override void ConvertToCoord(CoordinateFrame coordinateFrame) => GeometryFeatureText.ConvertToCoord(this, coordinateFrame, null, null, Center);

        public override bool ReverseRadialOffset(bool direction) => GeometryFeatureText.ReverseRadialOffset(this, direction);
        public override bool ReversePlanarOffset(bool direction) => direction;

        /// <summary>
        /// Grows the radius by the offset, or shrinks it when reverse is set; a radius that would
        /// turn negative is refused with a message.
        /// </summary>
        public override void ApplyRadialOffset(double offset, bool reverse, bool UpdateOffset = true) => Radius = GeometryFeatureText.ApplyRadialOffset(this, Radius, offset, reverse, UpdateOffset);

        /// <summary>
        /// A sphere has no plane; only the value is recorded.
        /// </summary>
        public override void ApplyPlanarOffset(double offset, bool reverse, bool UpdateOffset = true)
        {
            if (UpdateOffset) FeatureProperties.UpdatePlanarOffset(offset);
        }

        public override MPError.ErrorCode MirrorFeature(Plane3d plane)
        {
            Center.MirrorCurrentPointToPlane(plane);
            Mirrored = !Mirrored;
            MirroredPlane = DeepCopyAClass.DeepClone(plane);
            return MPError.ErrorCode.MP_TASK_SUCCESS;
        }
        #endregion APIFeatureBase
    }
}
