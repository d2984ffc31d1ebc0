/*
 * Represents a cone feature as two end circles (CircleCenter1 with Radius1, CircleCenter2 with
 * Radius2) on a shared axis, together with their midpoint Center, the Height between them, and the
 * Apex, DistanceToApex and ApexAngle derived from those. Constructors and UpdateFeature fill one
 * description (a midpoint, two circle centres, or an apex with a distance and an angle) and then
 * run the private Calculate methods to derive the rest, so the order of those calls matters.
 * ApplyRadialOffset moves the surface along its normal by rebuilding the cone from a new apex
 * through the apex-based UpdateFeature. PointCloudDistance and PointcloudFilter measure and select
 * cloud points against the apex, the axis and the half angle. Report and annotation methods format
 * values, mostly from the feature returned by ConvertToCoordNew for the active coordinate frame.
 * Most methods catch any exception and only log it, keeping whatever was assigned before the
 * failure.
 */
using HPS;
using MeasurePro.DialoguesModels;
using MeasurePro.Hoops;
using MeasurePro.Models;
using MeasurePro.Properties;
using MeasurePro.ResourceConverters;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using MeasurePro.Wrappers;
using Microsoft.Win32;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using API.Globals;

namespace API.Globals
{
    /// <summary>
    /// A cone whose state is the auto properties below plus Axis and Normal, which are inherited
    /// from APIFeatureBase and assigned here. Serializable marks the type for runtime serializers
    /// that honour the attribute.
    /// </summary>
    [Serializable]
    public class ConeFeature : APIFeatureBase, IHasHeight, IAxial
    {
        #region Auto properties

        /// <summary>
        /// Centre of the circle with Radius1. The midpoint-based constructors put it at Center +
        /// Axis * Height / 2, and the apex-based UpdateFeature puts it at Apex + (DistanceToApex +
        /// Height) * Axis, the circle farther from the apex. It is null after Initialize until
        /// something sets it.
        /// </summary>
        public Point3D CircleCenter1 { get; private set; }

        /// <summary>
        /// Centre of the circle with Radius2. The midpoint-based constructors place it at Center -
        /// Axis * Height / 2, and the apex-based UpdateFeature places it at Apex + DistanceToApex *
        /// Axis. CalculateApexPointFromCircles measures the apex from this centre.
        /// </summary>
        public Point3D CircleCenter2 { get; private set; }

        /// <summary>
        /// Midpoint of the two circle centres. It stays null when a constructor only calls
        /// Initialize, and AllToStringCollection returns an empty list while it is null. GetCenter
        /// falls back to the circle midpoint instead.
        /// </summary>
        public Point3D Center { get; private set; }

        /// <summary>
        /// Distance between the two circle planes. The Cone2Centers constructor measures it as the
        /// straight-line distance between the circle centres; the other paths take it as given.
        /// DistanceTo(Point3D) subtracts it from the distance to Center.
        /// </summary>
        public double Height { get; private set; }

        /// <summary>
        /// Radius of the circle at CircleCenter1. A value of 0 makes CalculateApexPointFromCircles
        /// use CircleCenter1 as the apex.
        /// </summary>
        public double Radius1 { get; private set; }

        /// <summary>
        /// Radius of the circle at CircleCenter2. A value of 0, with Radius1 non-zero, makes that
        /// centre the apex.
        /// </summary>
        public double Radius2 { get; private set; }

        /// <summary>
        /// Point on the axis where the surface closes. It is derived from the circles or given to
        /// the apex-based UpdateFeature, and ApplyRadialOffset moves it. The offset, distance and
        /// filter methods measure from it.
        /// </summary>
        public Point3D Apex { get; private set; }

        /// <summary>
        /// Signed distance along Axis from Apex to CircleCenter2. With Radius1 = 3, Radius2 = 1 and
        /// Height = 4 it is 4 * 1 / (3 - 1) = 2. With the radii swapped it is 4 * 3 / (1 - 3) = -6,
        /// which puts the apex beyond CircleCenter1.
        /// </summary>
        public double DistanceToApex { get; private set; }

        /// <summary>
        /// Full opening angle in degrees. Each trigonometric use in this class halves it and
        /// converts it to radians first. Radii 3 and 1 with Height 4 give 2 * atan(2 / 4) ≈ 53.13°,
        /// a half angle whose tangent is 0.5.
        /// </summary>
        public double ApexAngle { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves all geometry unset: Initialize nulls the point properties, so Center, the circle
        /// centres and Normal stay null until an UpdateFeature overload or the setters fill them.
        /// </summary>
        public ConeFeature() : base()
        {
            // A failure here is only logged. The constructor still completes, and the object keeps
            // whatever was assigned before the exception.
            try
            {
                Initialize();
            }
            catch(Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Same as the parameterless constructor but passes featureDetails to the base. The
        /// geometry is still left for a later UpdateFeature call.
        /// </summary>
        public ConeFeature(FeatureDetails featureDetails) : base(featureDetails)
        {
            try
            {
                Initialize();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Builds the cone from its midpoint. Initialize must run first because it nulls Center and
        /// the circle centres; calling it after the assignments would erase them. Center and axis
        /// are stored through Copy() rather than as the caller's objects.
        /// </summary>
        public ConeFeature(FeatureDetails featureDetails, Point3D center, Vector3D axis, double radius1, double radius2, double height) : base(featureDetails)
        {
            try
            {
                Initialize();
                Center = center.Copy();
                Axis = axis.Copy();
                Height = height;

                Radius1 = radius1;
                Radius2 = radius2;

                // The circle centres need Center, Axis and Height already set. The apex step after
                // it needs the circle centres and both radii, so these two calls must stay in this
                // order.
                CalculateTwoCentersFromConeCenter();
                CalculateApexPointFromCircles();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Same midpoint-based construction without FeatureDetails; the implicit parameterless base
        /// constructor runs instead.
        /// </summary>
        public ConeFeature(Point3D center, Vector3D axis, double radius1, double radius2, double height)
        {
            try
            {
                Initialize();
                Center = center.Copy();
                Axis = axis.Copy();
                Height = height;

                Radius1 = radius1;
                Radius2 = radius2;

                CalculateTwoCentersFromConeCenter();
                CalculateApexPointFromCircles();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Builds the cone from its two circle centres. Height is taken as passed rather than
        /// measured from the centres, so a caller can supply an axial height that differs from the
        /// centre-to-centre distance.
        /// </summary>
        public ConeFeature(FeatureDetails featureDetails, Point3D center1, double radius1, Point3D center2, double radius2, Vector3D axis, double height) : base(featureDetails)
        {
            try
            {
                Initialize();
                CircleCenter1 = center1.Copy();
                Radius1 = radius1;

                CircleCenter2 = center2.Copy();
                Radius2 = radius2;

                Axis = axis.Copy();
                Height = height;

                // The apex step reads CircleCenter2, both radii, Height and Axis, all of which are
                // assigned above.
                CalculateConeCenterFromCircleCenters();
                CalculateApexPointFromCircles();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Two-centre construction without FeatureDetails, in the same order as the overload above.
        /// </summary>
        public ConeFeature(Point3D center1, double radius1, Point3D center2, double radius2, Vector3D axis, double height)
        {
            try
            {
                Initialize();
                CircleCenter1 = center1.Copy();
                Radius1 = radius1;

                CircleCenter2 = center2.Copy();
                Radius2 = radius2;

                Axis = axis.Copy();
                Height = height;
                CalculateConeCenterFromCircleCenters();
                CalculateApexPointFromCircles();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Builds the cone from a Cone2Centers value that holds diameters rather than radii, so
        /// each one is halved: a diameter of 10 gives a radius of 5. The value's normal becomes
        /// Axis.
        /// </summary>
        public ConeFeature(FeatureDetails featureDetails, Cone2Centers cone) : base(featureDetails)
        {
            try
            {
                Initialize();

                Radius1 = cone.diameter1 / 2;
                Radius2 = cone.diameter2 / 2;
                CircleCenter1 = new Point3D(cone.center1.x, cone.center1.y, cone.center1.z);
                CircleCenter2 = new Point3D(cone.center2.x, cone.center2.y, cone.center2.z);
                Axis = new Vector3D(cone.normal.x, cone.normal.y, cone.normal.z);

                // Height must be known before the apex step, which divides by it inside Atan.
                // UpdateHeight reads both circle centres, so it runs after they are assigned. For
                // example, centres (0,0,0) and (0,0,5) give Height 5.
                UpdateHeight();
                CalculateConeCenterFromCircleCenters();
                CalculateApexPointFromCircles();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <Summary>
        /// Initialize the cone feature default settings and properties.
        /// </Summary>
        private void Initialize()
        {
            try
            {
                // Clearing Normal makes GetNormal fall back to Axis. Apex, Axis and the scalar
                // properties are not touched here. AllToAnnotationString calls
                // InitializeAnnotationFields again only if AnnotationFields is null.
                Center = null;
                CircleCenter1 = null;
                CircleCenter2 = null;
                Normal = null;
                InitializeAnnotationFields();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        #endregion

        #region Update features
        /// <summary>
        /// Replaces the geometry with two circle centres, radii, an axis and a height, then
        /// rederives Center and the apex as the matching constructor does. It does not call
        /// Initialize, so Normal and other state set earlier survive.
        /// </summary>
        public void UpdateFeature(Point3D center1, double radius1, Point3D center2, double radius2, Vector3D axis, double height)
        {
            try
            {
                CircleCenter1 = center1.Copy();
                Radius1 = radius1;

                CircleCenter2 = center2.Copy();
                Radius2 = radius2;

                Axis = axis.Copy();
                Height = height;

                CalculateConeCenterFromCircleCenters();
                CalculateApexPointFromCircles();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Rebuilds the cone from an apex. CircleCenter2 lies distanceToApex along the axis and
        /// CircleCenter1 a further height beyond it, and each radius is that circle's distance from
        /// the apex times the tangent of the half angle. The apex, distance and angle are stored as
        /// passed. Axis is used without normalising, so a non-unit axis scales the circle positions
        /// while the radii use the raw distances.
        /// </summary>
        public void UpdateFeature(Point3D apex, Vector3D axis, double distanceToApex, double height, double apexAngle)
        {
            try
            {
                Height = height;
                Apex = apex.Copy();
                DistanceToApex = distanceToApex;
                ApexAngle = apexAngle;
                Axis = axis.Copy();
                // Half of the stored full angle, in radians: the angle between the axis and the
                // surface.
                double radian = ApexAngle / 2 * Math.PI / 180;
                // Example: apex (0,0,0), axis (0,0,1), distanceToApex 2, height 4 and apexAngle
                // 53.13 (half-angle tangent ≈ 0.5) give CircleCenter1 (0,0,6) with Radius1 3 and
                // CircleCenter2 (0,0,2) with Radius2 1.
                CircleCenter1 = new Point3D() { X = apex.X + (height + distanceToApex) * axis.x, Y = apex.Y + (height + distanceToApex) * axis.y, Z = apex.Z + (height + distanceToApex) * axis.z };
                Radius1 = (distanceToApex + height) * Math.Tan(radian);
                CircleCenter2 = new Point3D() { X = apex.X + (distanceToApex) * axis.x, Y = apex.Y + (distanceToApex) * axis.y, Z = apex.Z + (distanceToApex) * axis.z };
                Radius2 = distanceToApex * Math.Tan(radian);

                // Only Center is derived here. CalculateApexPointFromCircles is not called, so the
                // apex passed in is not replaced by one recomputed from the radii.
                CalculateConeCenterFromCircleCenters();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        #endregion

        #region Radial and Planar Offset Logic
        /// <Summary>
        /// Apply radial offset (Workpiece normal) to the features
        /// <param name="offset"> the offset to be applied (mm)</param>
        /// <param name="reverse"> a boolean value indicating whether the offset needs to the applied in the opposite direction</param>
        /// </Summary>
        public override void ApplyRadialOffset(double offset, bool reverse, bool updateOffset = true)
        {
            // Moves the cone surface by offset along its normal while keeping Axis, Height and
            // ApexAngle. It picks a rim point C on the larger circle, builds the surface normal at
            // the midpoint D of the generator from Apex to C, and finds the apex H of the offset
            // surface. It then derives the new DistanceToApex and rebuilds both circles through
            // UpdateFeature. It reads Apex, so the apex must already be set.
            try
            {
                // the apex angle is taken between the apex line and the axis of the cone
                // find a point on the circle with the larger radius, let's call it the cone Point as C

                Point3D apex = new Point3D(0, 0, 0);
                // When the axis passes through the origin, an off-axis reference point is used so
                // the projected direction is not zero.
                if (Axis.Cross(CircleCenter1.ToMathVector).Length < 1e-9)
                {
                    // Uses the X unit point when the axis has a smaller X than Y component,
                    // otherwise the Y unit point, so the point's projection onto the circle plane
                    // lands off the centre. Axis (0,0,1) gives (0,1,0); axis (0,1,0) gives
                    // (1,0,0).
                    apex = Math.Abs(Axis.x) < Math.Abs(Axis.y) ? new Point3D(1, 0, 0) : new Point3D(0, 1, 0);
                }
                // The angle at the apex between the axis and a generator line.
                double apexAngleInRadian = ApexAngle / 2d * Math.PI / 180;
                Point3D cPoint = new Point3D();

                // The larger circle supplies the rim point. Equal radii fall to the else branch
                // and use CircleCenter2.
                if (Radius1 > Radius2)
                {
                    // find the vector for R1 in reference of the Apex point
                    var plane1 = new Plane3d(CircleCenter1, Axis.ToSpatialVector);

                    //plane can't be null
                    var projectedApexPoint = apex.ProjectionTo(plane1);

                    // Unit direction in the circle plane from the projected reference point
                    // towards the centre. Moving Radius1 along it from the centre lands on the rim
                    // on the side away from the reference point; with reverse set, it lands on the
                    // side towards it.
                    var projectedApexPointToCircle = (CircleCenter1 - projectedApexPoint).ToVector;

                    projectedApexPointToCircle.Normalize();

                    if (reverse)
                    {
                        cPoint = (CircleCenter1.ToMathVector - Radius1 * (projectedApexPointToCircle.ToMathVector())).ToPoint;
                    }
                    else
                    {
                        cPoint = (CircleCenter1.ToMathVector + Radius1 * (projectedApexPointToCircle.ToMathVector())).ToPoint;
                    }
                }
                else
                {
                    var plane2 = new Plane3d(CircleCenter2, Axis.ToSpatialVector);

                    //plane can't be null
                    var projectedApexPoint = apex.ProjectionTo(plane2);

                    // Same rim construction on the circle of Radius2.
                    var projectedApexPointToCircle = (CircleCenter2 - projectedApexPoint).ToVector;

                    projectedApexPointToCircle.Normalize();
                    if (reverse)
                    {
                        cPoint = (CircleCenter2.ToMathVector - Radius2 * (projectedApexPointToCircle.ToMathVector())).ToPoint;
                    }
                    else
                    {
                        cPoint = (CircleCenter2.ToMathVector + Radius2 * (projectedApexPointToCircle.ToMathVector())).ToPoint;
                    }
                }
                // find the point in the middle of Apex and Point C -> d
                var midPointDistance = new Point3D((Apex.X + cPoint.X) / 2, (Apex.Y + cPoint.Y) / 2, (Apex.Z + cPoint.Z) / 2);

                //calculate the magnitude of AE by using the apex angle
                var eD = Apex.DistanceTo(midPointDistance) / Math.Cos(apexAngleInRadian);

                //find the point E by finding the distance from the Apex by using the magnitude of AE
                Point3D pointE = (Apex.ToMathVector + eD * Axis).ToPoint;


                //find the direction vector between midPointDistance and E
                var normalVector = midPointDistance.ToVector - pointE.ToVector;
                // E lies on the axis where the line through D perpendicular to the generator meets
                // it, since AE = AD / cos(half angle) in the right triangle A-D-E. The normalised
                // direction from E to D is therefore the surface normal at D, and its radial part
                // points away from the axis.
                normalVector.Normalize();

                //find the point F by using midpoint distance as starting point and apply an offset on normal vector
                Point3D pointF = new Point3D();
                // With reverse, F is moved against the normal, towards the axis, which shrinks the
                // cone. Otherwise F moves away from the axis and enlarges it.
                if (reverse)
                {
                    pointF = (midPointDistance.ToMathVector - offset * normalVector.ToMathVector()).ToPoint;
                }
                else
                {
                    pointF = (midPointDistance.ToMathVector + offset * normalVector.ToMathVector()).ToPoint;
                }

                //find the magnitude of EG
                double eG = (pointF.ToMathVector - pointE.ToMathVector).Length / Math.Sin(apexAngleInRadian);

                //find point H
                Point3D apexH = (pointE.ToMathVector - eG * Axis).ToPoint;

                // EF is perpendicular to the offset generator through F, so the new apex H
                // satisfies EH = EF / sin(half angle) and lies back along the axis from E.
                // Example: Apex (0,0,0), Axis (0,0,1), ApexAngle 90, DistanceToApex 1, Height 1
                // and offset 1 give C (0,-2,2), D (0,-1,1), E (0,0,2), EF ≈ 2.414, EG ≈ 3.414 and
                // H ≈ (0,0,-1.414).
                Apex = apexH;


                //Radius offset
                Point3D radiusCPoint = new Point3D();
                // The rim point C is pushed by the same offset along the same normal, giving a
                // point on the offset surface near the larger circle.
                if (reverse)
                {
                    radiusCPoint = (cPoint.ToMathVector - offset * normalVector.ToMathVector()).ToPoint;
                }
                else
                {
                    radiusCPoint = (cPoint.ToMathVector + offset * normalVector.ToMathVector()).ToPoint;
                }

                //apex distance
                var dI = (radiusCPoint - Apex).ToMathVector.Dot(Axis);
                var pointI = (Apex.ToMathVector + dI * Axis).ToPoint;

                DistanceToApex = Apex.DistanceTo(pointI) - Height;
                // Rebuilds both circles from the new apex with the unchanged Height and ApexAngle.
                // In the example, Radius1 becomes about 2.707 at (0,0,1.293) and Radius2 about
                // 1.707 at (0,0,0.293).
                UpdateFeature(Apex, Axis, DistanceToApex, Height, ApexAngle);
                // ReverseRadialOffset passes false, so reapplying the stored offset does not
                // record it a second time.
                if (updateOffset)
                {
                    FeatureProperties.UpdateRadialOffset(offset);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <Summary>
        /// Apply Planar offset (Combined axis) to the features
        /// <param name="offset"> the offset to be applied (mm)</param>
        /// <param name="reverse"> a boolean value indicating whether the offset needs to the applied in the opposite direction</param>
        /// </Summary>
        public override void ApplyPlanarOffset(double offset, bool reverse, bool updateOffset = true)
        {
            // Records the planar offset without changing any geometry; with updateOffset false the
            // call does nothing.
            try
            {
                if (updateOffset)
                {
                    FeatureProperties.UpdatePlanarOffset(offset);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        #endregion

        #region Calculation Methods
        /// <summary>
        /// Needs Center, Axis and Height. Example: Center (0,0,5), Axis (0,0,1) and Height 4 give
        /// CircleCenter1 (0,0,7) and CircleCenter2 (0,0,3). A null Center or Axis throws, and the
        /// exception is logged with the centres unchanged.
        /// </summary>
        private void CalculateTwoCentersFromConeCenter()
        {
            try
            {
                double heightOffset = Height / 2;
                CircleCenter1 = new Point3D(Center.X + Axis.x * heightOffset, Center.Y + Axis.y * heightOffset, Center.Z + Axis.z * heightOffset);
                CircleCenter2 = new Point3D(Center.X - Axis.x * heightOffset, Center.Y - Axis.y * heightOffset, Center.Z - Axis.z * heightOffset);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Returns early and keeps the previous Center when either circle centre is null. Otherwise
        /// Center is their midpoint: (0,0,6) and (0,0,2) give (0,0,4).
        /// </summary>
        private void CalculateConeCenterFromCircleCenters()
        {
            try
            {
                if (CircleCenter1 == null || CircleCenter2 == null)
                {
                    return;
                }
                Center = new Point3D((CircleCenter1.X + CircleCenter2.X) / 2, (CircleCenter1.Y + CircleCenter2.Y) / 2, (CircleCenter1.Z + CircleCenter2.Z) / 2);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// In the zero-radius branches, Apex refers to the same object as that circle centre, and
        /// DistanceToApex and ApexAngle keep their previous values. Radius1 is checked first, so
        /// when both radii are 0, CircleCenter1 becomes the apex.
        /// </summary>
        private void CalculateApexPointFromCircles()
        {
            try
            {
                if (Radius1 == 0)
                {
                    Apex = CircleCenter1;
                }
                else if ((Radius2 == 0))
                {
                    Apex = CircleCenter2;
                }
                else
                {
                    // DistanceToApex and ApexAngle are derived from the radii and the height, and
                    // the apex lies that distance from CircleCenter2. The cast to float drops
                    // precision from the distance.
                    DistanceToApex = Height * Radius2 / (Radius1 - Radius2);
                    // The tangent of the half angle is |Radius1 - Radius2| / Height. With equal
                    // radii and a positive Height and Radius2, the line above yields positive
                    // infinity, because double division by zero does not throw, and ApexAngle
                    // becomes 0.
                    ApexAngle = 2 * Math.Atan(Math.Abs(Radius1 - Radius2) / Height) * 180 / Math.PI;
                    Apex = CircleCenter2.OffsetPoint(Axis, (float)-DistanceToApex);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Measures the centre-to-centre distance, which equals the axial height only when both
        /// centres lie on the axis. If either centre is null it throws, logs, and leaves Height
        /// unchanged.
        /// </summary>
        private void UpdateHeight()
        {
            try
            {
                Height = CircleCenter1.DistanceTo(CircleCenter2);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        #endregion

        #region Report

        /// <summary>
        /// Builds one delimited line: name, apex X/Y/Z in the selected length unit, the three axis
        /// components, the apex angle in the selected angle unit, the height and the distance to
        /// apex. Values come from the feature returned by ConvertToCoordNew for the active frame.
        /// Any failure returns an empty string, because result is assigned only once, at the end.
        /// </summary>
        public override string AllToString(string delimiter)
        {
            string result = string.Empty;
            try
            {
                ConeFeature coneFeature = (ConeFeature)this.ConvertToCoordNew(TreeModel.ActiveCoordinateFrame);
                string axisString = "";
                if (Axis != null)
                {
                    // Axis components are unitless, so they are formatted with the display
                    // precision ("F" plus the digit count) rather than passed through the length
                    // converter.
                    axisString = delimiter + coneFeature.Axis.x.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString()) + delimiter
                                + coneFeature.Axis.y.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString()) + delimiter
                                + coneFeature.Axis.z.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString());
                }
                else
                {
                    // A null axis still writes three fields, so the column count stays the same.
                    axisString = delimiter + "0.0" + delimiter + "0.0" + delimiter + "0.0";
                }
                result = FeatureDetails.FeatureName + delimiter + UnitsConverter.ConvertToSelectedLengthUnitAndToString(coneFeature.Apex.X) + delimiter
                        + UnitsConverter.ConvertToSelectedLengthUnitAndToString(coneFeature.Apex.Y) + delimiter
                        + UnitsConverter.ConvertToSelectedLengthUnitAndToString(coneFeature.Apex.Z) + axisString + delimiter
                        + UnitsConverter.ConvertToSelectedAngleUnitAndToString(coneFeature.ApexAngle) + delimiter
                        + UnitsConverter.ConvertToSelectedLengthUnitAndToString(coneFeature.Height) + delimiter
                        + UnitsConverter.ConvertToSelectedLengthUnitAndToString(coneFeature.DistanceToApex);

            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return result;
        }

        /// <summary>
        /// Lists apex, axis I/J/K, height, distance to apex and apex angle; RMS is added only for
        /// measured features. A null Center returns an empty list before any conversion, and an
        /// exception returns the lines added so far.
        /// </summary>
        public override ObservableCollection<string> AllToStringCollection()
        {
            ObservableCollection<string> reportInfo = new ObservableCollection<string>();
            try
            {
                if (Center == null)
                {
                    return reportInfo;
                }
                ConeFeature coneFeature = (ConeFeature)this.ConvertToCoordNew(TreeModel.ActiveCoordinateFrame);
                reportInfo.Add(Resources.Apex + " X: " + UnitsConverter.ConvertToSelectedLengthUnitAndToString(coneFeature.Apex.X));
                reportInfo.Add(Resources.Apex + " Y: " + UnitsConverter.ConvertToSelectedLengthUnitAndToString(coneFeature.Apex.Y));
                reportInfo.Add(Resources.Apex + " Z: " + UnitsConverter.ConvertToSelectedLengthUnitAndToString(coneFeature.Apex.Z));
                if (Axis != null)
                {
                    string precision = "F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString();
                    reportInfo.Add(Resources.Axis + " I: " + coneFeature.Axis.x.ToString(precision));
                    reportInfo.Add(Resources.Axis + " J: " + coneFeature.Axis.y.ToString(precision));
                    reportInfo.Add(Resources.Axis + " K: " + coneFeature.Axis.z.ToString(precision));
                }
                reportInfo.Add(Resources.ReportHeight + ": " + UnitsConverter.ConvertToSelectedLengthUnitAndToString(coneFeature.Height));
                reportInfo.Add(Resources.ReportDistanceToApex + ": " + UnitsConverter.ConvertToSelectedLengthUnitAndToString(coneFeature.DistanceToApex));
                reportInfo.Add(Resources.ReportApexAngle + ": " + UnitsConverter.ConvertToSelectedAngleUnitAndToString(coneFeature.ApexAngle));
                if (FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                {
                    reportInfo.Add(Resources.ReportRMS + ": " + UnitsConverter.ConvertToSelectedLengthUnitAndToString(FeatureDetails.RMS));
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return reportInfo;
        }

        public override ObservableCollection<string> CollectionInfoToString()
        {
            ObservableCollection<string> reportInfo = new ObservableCollection<string>();
            try
            {
                // Only the first weather entry is reported, with each value at the display
                // precision.
                if (WeatherData.Count != 0)
                {
                    reportInfo.Add(Resources.BodyTemperature + ": " + WeatherData[0].BodyTemperature.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString()));
                    reportInfo.Add(Resources.AirTemperature + ": " + WeatherData[0].AirTemperature.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString()));
                    reportInfo.Add(Resources.DialogueAirPressure + ": " + WeatherData[0].AirPressure.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString()));
                    reportInfo.Add(Resources.AirHumidity + ": " + WeatherData[0].AirHumdity.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString()));
                }
                // A CultureInfo rebuilt from the current culture's IETF tag formats CreationTime.
                System.Globalization.CultureInfo currentCulture = new System.Globalization.CultureInfo(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag);
                reportInfo.Add(Resources.ReportCreationTime + ": " + CreationTime.ToString(currentCulture));
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return reportInfo;
        }

        /// <summary>
        /// Returns an empty list when the radial offset is exactly 0; otherwise it returns one
        /// entry with the offset in the selected length unit.
        /// </summary>
        public override ObservableCollection<string> RadialOffsetInfoToString()
        {
            ObservableCollection<string> reportInfo = new ObservableCollection<string>();
            try
            {
                if (FeatureProperties.Offsets.RadialOffset == 0)
                {
                    return reportInfo;
                }
                reportInfo.Add(UnitsConverter.ConvertToSelectedLengthUnitAndToString(FeatureProperties.Offsets.RadialOffset));
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return reportInfo;
        }

        /// <summary>
        /// Planar offsets are not reported for cones, so this returns an empty collection for every
        /// cone.
        /// </summary>
        public override ObservableCollection<string> PlanarOffsetInfoToString()
        {
            return new ObservableCollection<string>();
        }

        /// <summary>
        /// Each row is (feature name, property, label, this feature's value, other value). Rows
        /// appear only for properties whose flag in the cone report template is true. Values are
        /// this feature's own and are not converted to the active frame.
        /// </summary>
        public override List<(string, ReportItemProperty, string, string, string)> GenerateReportDetails()
        {
            List<(string, ReportItemProperty, string, string, string)> reportDetails = new List<(string, ReportItemProperty, string, string, string)>();
            try
            {
                Dictionary<ReportItemProperty, bool> properties = ReportSettingsViewModel.ReportTemplates[ReportItemType.Cone];
                string precision = "F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString();
                if (properties != null)
                {
                    // With no corresponding features the last tuple element is null. Otherwise
                    // each corresponding feature adds its own block, named "this ; other", that
                    // holds both values.
                    if (CorrespondingNominalOrMeasuredFeatures.Count == 0)
                    {
                        if (properties.ContainsKey(ReportItemProperty.Apex) && properties[ReportItemProperty.Apex])
                        {
                            reportDetails.AddRange(new List<(string, ReportItemProperty, string, string, string)>() { (this.FeatureDetails.FeatureName, ReportItemProperty.Apex, "Apex X", UnitsConverter.ConvertToSelectedLengthUnitAndToString(Apex.X), null),
                                                                                                                       (this.FeatureDetails.FeatureName, ReportItemProperty.Apex, "Apex Y", UnitsConverter.ConvertToSelectedLengthUnitAndToString(Apex.Y), null),
                                                                                                                       (this.FeatureDetails.FeatureName, ReportItemProperty.Apex, "Apex Z", UnitsConverter.ConvertToSelectedLengthUnitAndToString(Apex.Z), null) });
                        }

                        if (properties.ContainsKey(ReportItemProperty.Axis) && properties[ReportItemProperty.Axis])
                        {
                            reportDetails.AddRange(new List<(string, ReportItemProperty, string, string, string)>() { (this.FeatureDetails.FeatureName, ReportItemProperty.Axis, Resources.Axis + " I", Axis.x.ToString(precision), null),
                                                                                                                       (this.FeatureDetails.FeatureName, ReportItemProperty.Axis, Resources.Axis + " J", Axis.y.ToString(precision), null),
                                                                                                                       (this.FeatureDetails.FeatureName, ReportItemProperty.Axis, Resources.Axis + " K", Axis.z.ToString(precision), null) });
                        }

                        if (properties.ContainsKey(ReportItemProperty.Height) && properties[ReportItemProperty.Height])
                        {
                            reportDetails.Add((this.FeatureDetails.FeatureName, ReportItemProperty.Height, Resources.ReportHeight, UnitsConverter.ConvertToSelectedLengthUnitAndToString(Height), null));
                        }

                        if (properties.ContainsKey(ReportItemProperty.DistanceToApex) && properties[ReportItemProperty.DistanceToApex])
                        {
                            reportDetails.Add((this.FeatureDetails.FeatureName, ReportItemProperty.DistanceToApex, Resources.ReportDistanceToApex, UnitsConverter.ConvertToSelectedLengthUnitAndToString(DistanceToApex), null));
                        }

                        if (properties.ContainsKey(ReportItemProperty.ApexAngle) && properties[ReportItemProperty.ApexAngle])
                        {
                            reportDetails.Add((this.FeatureDetails.FeatureName, ReportItemProperty.ApexAngle, Resources.ReportApexAngle, UnitsConverter.ConvertToSelectedAngleUnitAndToString(ApexAngle), null));
                        }

                        // Trailing rows from GenerateLastReportDetails describe this feature.
                        reportDetails.AddRange(APIFeatureBase.GenerateLastReportDetails(this));
                    }
                    else
                    {
                        foreach (ConeFeature coneFeature in this.CorrespondingNominalOrMeasuredFeatures.Values)
                        {
                            string featureName = this.FeatureDetails.FeatureName + " ; " + coneFeature.FeatureDetails.FeatureName;
                            if (properties.ContainsKey(ReportItemProperty.Apex) && properties[ReportItemProperty.Apex])
                            {
                                reportDetails.AddRange(new List<(string, ReportItemProperty, string, string, string)>() { (featureName, ReportItemProperty.Apex, Resources.Apex + " X", UnitsConverter.ConvertToSelectedLengthUnitAndToString(Apex.X), UnitsConverter.ConvertToSelectedLengthUnitAndToString(coneFeature.Apex.X)),
                                                                                                                           (featureName, ReportItemProperty.Apex, Resources.Apex + " Y", UnitsConverter.ConvertToSelectedLengthUnitAndToString(Apex.Y), UnitsConverter.ConvertToSelectedLengthUnitAndToString(coneFeature.Apex.Y)),
                                                                                                                           (featureName, ReportItemProperty.Apex, Resources.Apex + " Z", UnitsConverter.ConvertToSelectedLengthUnitAndToString(Apex.Z), UnitsConverter.ConvertToSelectedLengthUnitAndToString(coneFeature.Apex.Z)) });
                            }

                            if (properties.ContainsKey(ReportItemProperty.Axis) && properties[ReportItemProperty.Axis])
                            {
                                reportDetails.AddRange(new List<(string, ReportItemProperty, string, string, string)>() { (featureName, ReportItemProperty.Axis, Resources.Axis + " I", Axis.x.ToString(precision), coneFeature.Axis.x.ToString(precision)),
                                                                                                                           (featureName, ReportItemProperty.Axis, Resources.Axis + " J", Axis.y.ToString(precision), coneFeature.Axis.y.ToString(precision)),
                                                                                                                           (featureName, ReportItemProperty.Axis, Resources.Axis + " K", Axis.z.ToString(precision), coneFeature.Axis.z.ToString(precision)) });
                            }

                            if (properties.ContainsKey(ReportItemProperty.Height) && properties[ReportItemProperty.Height])
                            {
                                reportDetails.Add((featureName, ReportItemProperty.Height, Resources.ReportHeight, UnitsConverter.ConvertToSelectedLengthUnitAndToString(Height), UnitsConverter.ConvertToSelectedLengthUnitAndToString(coneFeature.Height)));
                            }

                            if (properties.ContainsKey(ReportItemProperty.DistanceToApex) && properties[ReportItemProperty.DistanceToApex])
                            {
                                reportDetails.Add((featureName, ReportItemProperty.DistanceToApex, Resources.ReportDistanceToApex, UnitsConverter.ConvertToSelectedLengthUnitAndToString(DistanceToApex), UnitsConverter.ConvertToSelectedLengthUnitAndToString(coneFeature.DistanceToApex)));
                            }

                            if (properties.ContainsKey(ReportItemProperty.ApexAngle) && properties[ReportItemProperty.ApexAngle])
                            {
                                reportDetails.Add((featureName, ReportItemProperty.ApexAngle, Resources.ReportApexAngle, UnitsConverter.ConvertToSelectedAngleUnitAndToString(ApexAngle), UnitsConverter.ConvertToSelectedAngleUnitAndToString(coneFeature.ApexAngle)));
                            }

                            // Here the trailing rows describe the corresponding feature, once per
                            // block.
                            reportDetails.AddRange(APIFeatureBase.GenerateLastReportDetails(coneFeature));
                        }
                    }
                    // Runs after all rows are built, and only when a template exists.
                    ReverseReportDetailsIfMeasured(ref reportDetails);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                // Partial rows are discarded, so callers get either the full list or an empty one.
                reportDetails = new List<(string, ReportItemProperty, string, string, string)>();
            }
            return reportDetails;
        }

        /// <summary>
        /// Raw values keyed by property: apex and axis as three-element lists, and distance,
        /// height, angle (in degrees) and RMS as one-element lists, all in this feature's own
        /// frame. A null Apex or Axis throws inside the initializer, and the method then returns
        /// null.
        /// </summary>
        public override System.Collections.Generic.Dictionary<ReportItemProperty, List<Double>> GenerateGeometryControlProperties()
        {
            try
            {
                return new System.Collections.Generic.Dictionary<ReportItemProperty, System.Collections.Generic.List<double>>() { { ReportItemProperty.Apex, new List<double>(3) {
                    Apex.X, Apex.Y, Apex.Z } }, { ReportItemProperty.Axis, new List<double>(3){ Axis.x, Axis.y, Axis.z} }, { ReportItemProperty.DistanceToApex, new List<double>(1) {DistanceToApex } }, { ReportItemProperty.Height, new List<double>(1){Height } },
                    {ReportItemProperty.ApexAngle, new List<double>(1) { ApexAngle } }, { ReportItemProperty.RMS, new List<double>(1) { FeatureDetails.RMS } }};
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Collects (property, label, value, other value) tuples for the enabled annotation fields
        /// and passes them to VisualizeUtilities.SetFeatureAnnotation. This feature and, if there
        /// is one, the first entry enumerated from CorrespondingNominalOrMeasuredFeatures are
        /// converted to the active frame. With no corresponding feature, every other value is 0.
        /// </summary>
        public override void AllToAnnotationString(SegmentKey keyToInsert, bool updateLocation = true)
        {
            try
            {
                if (AnnotationFields == null)
                {
                    InitializeAnnotationFields();
                }
                List<(ReportItemProperty, string, double, double)> reportInfo = new List<(ReportItemProperty, string, double, double)>();
                ConeFeature coneFeature = (ConeFeature)this.ConvertToCoordNew(TreeModel.ActiveCoordinateFrame);
                ConeFeature coneSecondary = this.CorrespondingNominalOrMeasuredFeatures.Count > 0 ? (ConeFeature)this.CorrespondingNominalOrMeasuredFeatures.First().Value.ConvertToCoordNew(TreeModel.ActiveCoordinateFrame) : null;
                if (AnnotationFields.ContainsKey(ReportItemProperty.Apex) && AnnotationFields[ReportItemProperty.Apex])
                {
                    reportInfo.AddRange(new List<(ReportItemProperty, string, double, double)>() { (ReportItemProperty.Apex,Resources.Apex + " X", coneFeature.Apex.X,this.CorrespondingNominalOrMeasuredFeatures.Count > 0? coneSecondary.Apex.X : 0),
                                                                                                   (ReportItemProperty.Apex, Resources.Apex + " Y", coneFeature.Apex.Y, this.CorrespondingNominalOrMeasuredFeatures.Count > 0? coneSecondary.Apex.Y : 0),
                                                                                                   (ReportItemProperty.Apex, Resources.Apex + " Z", coneFeature.Apex.Z, this.CorrespondingNominalOrMeasuredFeatures.Count > 0? coneSecondary.Apex.Z : 0) });
                }
                if (AnnotationFields.ContainsKey(ReportItemProperty.Axis) && AnnotationFields[ReportItemProperty.Axis])
                {
                    reportInfo.AddRange(new List<(ReportItemProperty, string, double, double)>() { (ReportItemProperty.Axis, "I", coneFeature.Axis.x, this.CorrespondingNominalOrMeasuredFeatures.Count > 0? coneSecondary.Axis.x : 0),
                                                                                                   (ReportItemProperty.Axis, "J", coneFeature.Axis.y, this.CorrespondingNominalOrMeasuredFeatures.Count > 0? coneSecondary.Axis.y  : 0),
                                                                                                   (ReportItemProperty.Axis, "K", coneFeature.Axis.z, this.CorrespondingNominalOrMeasuredFeatures.Count > 0? coneSecondary.Axis.z :0) });
                }
                if (AnnotationFields.ContainsKey(ReportItemProperty.Height) && AnnotationFields[ReportItemProperty.Height])
                {
                    reportInfo.Add((ReportItemProperty.Height, Resources.ReportHeight, coneFeature.Height, this.CorrespondingNominalOrMeasuredFeatures.Count > 0 ? coneSecondary.Height : 0));
                }
                if (AnnotationFields.ContainsKey(ReportItemProperty.DistanceToApex) && AnnotationFields[ReportItemProperty.DistanceToApex])
                {
                    reportInfo.Add((ReportItemProperty.DistanceToApex, Resources.ReportDistanceToApex, coneFeature.DistanceToApex, this.CorrespondingNominalOrMeasuredFeatures.Count > 0 ? coneSecondary.DistanceToApex : 0));
                }
                if (AnnotationFields.ContainsKey(ReportItemProperty.ApexAngle) && AnnotationFields[ReportItemProperty.ApexAngle])
                {
                    reportInfo.Add((ReportItemProperty.ApexAngle, Resources.ReportApexAngle, coneFeature.ApexAngle, this.CorrespondingNominalOrMeasuredFeatures.Count > 0 ? coneSecondary.ApexAngle : 0));
                }
                if (AnnotationFields.ContainsKey(ReportItemProperty.RMS) && AnnotationFields[ReportItemProperty.RMS])
                {
                    reportInfo.Add((ReportItemProperty.RMS, Resources.ReportRMS, coneFeature.FeatureDetails.RMS, this.CorrespondingNominalOrMeasuredFeatures.Count > 0 ? coneSecondary.FeatureDetails.RMS : 0));
                }
                // The list is passed even when every annotation field is switched off and it is
                // empty.
                VisualizeUtilities.SetFeatureAnnotation(keyToInsert, this, reportInfo, updateLocation);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        #endregion

        #region Feature functions
        /// <Summary>
        /// Method to get the center point of the feature
        /// </Summary>
        /// <returns>Point3D</returns>
        public override Point3D GetCenter()
        {
            // Falls back to the circle midpoint when Center is null, without storing it. A new
            // Point3D is returned in both cases, so changing the result does not move the feature.
            // With Center and a circle centre both null this throws, as there is no catch here.
            if (Center == null)
            {
                return new Point3D((CircleCenter1.X + CircleCenter2.X) / 2, (CircleCenter1.Y + CircleCenter2.Y) / 2, (CircleCenter1.Z + CircleCenter2.Z) / 2);
            }
            return new Point3D(Center.X, Center.Y, Center.Z);
        }

        /// <summary>
        /// Computes the apex on first use only while it is still null. The stored object itself is
        /// returned, so changing the result moves this feature's apex.
        /// </summary>
        public Point3D GetApex()
        {
            if (Apex == null)
            {
                CalculateApexPointFromCircles();
            }
            return Apex;
        }

        /// <Summary>
        /// Method to get the normal vector of the feature
        /// </Summary>
        /// <returns>SpatialVector3d</returns>
        public override SpatialVector3d GetNormal()
        {
            // Normal takes precedence. A null Normal, as left by Initialize, yields a new vector
            // built from the axis components.
            if (Normal != null)
            {
                return Normal.Copy();
            }
            else
            {
                return new SpatialVector3d(Axis.x, Axis.y, Axis.z);
            }
        }

        /// <Summary>
        /// Method to get the axis vector of the feature
        /// </Summary>
        /// <returns>Vector3D</returns>
        public override Vector3D GetAxis()
        {
            // Throws when Axis is null, as there is no catch here.
            return Axis.Copy();
        }

        /// <summary>
        /// Transforms each non-null point and rotates Normal and Axis in place; the radii, Height,
        /// DistanceToApex and ApexAngle are left as they are. Returns true only when no step threw,
        /// and earlier steps stay applied when a later one fails.
        /// </summary>
        public override bool ConvertToFrame(AlignmentFrame alignmentFrame)
        {
            bool result = false;
            try
            {
                if (CircleCenter1 != null)
                {
                    CircleCenter1.ConvertToFrame(alignmentFrame);
                }
                if (CircleCenter2 != null)
                {
                    CircleCenter2.ConvertToFrame(alignmentFrame);
                }
                if (Center != null)
                {
                    Center.ConvertToFrame(alignmentFrame);
                }
                if (Apex != null)
                {
                    Apex.ConvertToFrame(alignmentFrame);
                }
                if (Normal != null)
                {
                    Normal.RotateToThisFrame(alignmentFrame);
                }
                if (Axis != null)
                {
                    Axis.RotateToThisFrame(alignmentFrame);
                }

                result = true;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return result;
        }

        /// <summary>
        /// Same in-place pass for a coordinate frame, recording the frame's display name first.
        /// Failures are only logged, since the method returns nothing.
        /// </summary>
        public override void ConvertToCoord(CoordinateFrame coordinateFrame)
        {
            try
            {
                CoordinateFrameName = coordinateFrame.DisplayName;
                if (CircleCenter1 != null)
                {
                    CircleCenter1.ConvertToCoord(coordinateFrame);
                }
                if (CircleCenter2 != null)
                {
                    CircleCenter2.ConvertToCoord(coordinateFrame);
                }
                if (Center != null)
                {
                    Center.ConvertToCoord(coordinateFrame);
                }
                if (Apex != null)
                {
                    Apex.ConvertToCoord(coordinateFrame);
                }
                if (Normal != null)
                {
                    Normal.ConvertToCoord(coordinateFrame);
                }
                if (Axis != null)
                {
                    Axis.ConvertToCoord(coordinateFrame);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Returns the distance from the point to Center minus Height. Center (0,0,0), Height 4 and
        /// point (0,0,10) give 6, and any point within 4 of Center gives a negative value. A null
        /// Center or point returns 0 after logging.
        /// </summary>
        public override double DistanceTo(Point3D p)
        {
            double distance = 0;
            try
            {
                distance = Math.Sqrt(((Center.X - p.X) * (Center.X - p.X)) + ((Center.Y - p.Y) * (Center.Y - p.Y))
                                                + ((Center.Z - p.Z) * (Center.Z - p.Z))) - Height;
                return distance;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return distance;
        }

        /// <Summary>
        /// Method to get the radius of a circle IF the feature is sphere or circle.
        /// </Summary>
        /// <returns>double</returns>
        public override double GetRadius()
        {
            // A cone keeps its two radii in Radius1 and Radius2, and this override returns 0 for
            // every cone.
            return 0;
        }

        /// <summary>
        /// These setters take a float and store it widened to double. None of them rederives
        /// Center, the circle centres or the apex, so the derived values stay as before until an
        /// UpdateFeature call.
        /// </summary>
        public void SetRadius1(float radius)
        {
            try
            {
                Radius1 = radius;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        public void SetRadius2(float radius)
        {
            try
            {
                Radius2 = radius;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        public void SetHeight(float height)
        {
            try
            {
                Height = height;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// SetCenter, SetAxis and SetNormal store the given object itself, with no Copy() and no
        /// rederivation of the circle centres or the apex.
        /// </summary>
        public override void SetCenter(Point3D p)
        {
            try
            {
                Center = p;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        public override void SetAxis(Vector3D a)
        {
            try
            {
                Axis = a;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        public override void SetNormal(SpatialVector3d n)
        {
            try
            {
                Normal = n;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Reapplies the stored radial offset in the given direction without recording it again,
        /// then records the direction. Returns the passed direction whether or not either step
        /// failed.
        /// </summary>
        public override bool ReverseRadialOffset(bool direction)
        {
            try
            {
                ApplyRadialOffset(FeatureProperties.Offsets.RadialOffset, direction, false);
                FeatureProperties.UpdateRadialOffsetDirection(direction);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return direction;
        }

        /// <summary>
        /// Only records the direction; planar offsets change no cone geometry.
        /// </summary>
        public override bool ReversePlanarOffset(bool direction)
        {
            try
            {
                FeatureProperties.UpdatePlanarOffsetDirection(direction);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return direction;
        }

        /// <summary>
        /// Computes a distance only when the other feature is a ConeFeature, using only the X and Z
        /// differences of the centres and the Radius1 of each cone. Any other feature leaves
        /// distance at 0.
        /// </summary>
        public override MPError.ErrorCode DistanceTo(APIFeatureBase p, out double distance)
        {
            MPError.ErrorCode errorCode = MPError.ErrorCode.MP_FEATURE_DISTANCE_FEATURES_NOT_SUPPORTED;
            distance = 0;

            try
            {
                ConeFeature coneFeature = p as ConeFeature;
                if (coneFeature != null)
                {
                    Point3D coneCenter = this.Center;
                    double radius1 = this.Radius1;
                    double height1 = this.Height;

                    Point3D otherConeCenter = coneFeature.Center;
                    double radius2 = coneFeature.Radius1;
                    double height2 = coneFeature.Height;
                    // Example: centres 10 apart in X with radii 1 and 2 give 10 > 3, so the first
                    // branch yields min(10, sqrt(100 + (h1 + h2)²)) = 10. Centres 1 apart with
                    // heights 4 and 6 fall to the second branch: |4 - 6| + 1 = 3.
                    if (Math.Abs(coneCenter.X - otherConeCenter.X) > (radius1 + radius2) || Math.Abs(coneCenter.Z - otherConeCenter.Z) > (radius1 + radius2))
                    {
                        distance = Math.Min(Math.Sqrt(Math.Pow(coneCenter.X - otherConeCenter.X, 2) + Math.Pow(coneCenter.Z - otherConeCenter.Z, 2)), Math.Sqrt(Math.Pow(coneCenter.X - otherConeCenter.X, 2) + Math.Pow(coneCenter.Z - otherConeCenter.Z, 2) + Math.Pow(height1 + height2, 2)));
                    }
                    else
                    {
                        distance = Math.Abs(height1 - height2) + Math.Min(Math.Sqrt(Math.Pow(coneCenter.X - otherConeCenter.X, 2) + Math.Pow(coneCenter.Z - otherConeCenter.Z, 2)), Math.Sqrt(Math.Pow(coneCenter.X - otherConeCenter.X, 2) + Math.Pow(coneCenter.Z - otherConeCenter.Z, 2) + Math.Pow(radius1 + radius2, 2)));
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return errorCode;
        }

        /// <Summary>
        /// Method to calculate the distances of the given points to the cone surface
        /// <param name="points">The points to measure</param>
        /// </Summary>
        public List<double> PointCloudDistance(List<Point3D> points)
        {
            // Holds one signed value per point, in input order. Empty input gives an empty result,
            // and an exception returns the values computed before it.
            List<double> distances = new List<double>();
            try
            {
                foreach (var point in points)
                {
                    Vector3D vectorToPoint = new Vector3D(point.X - Apex.X, point.Y - Apex.Y, point.Z - Apex.Z);
                    double normalizedAxisLength = Math.Sqrt(Axis.x * Axis.x + Axis.y * Axis.y + Axis.z * Axis.z);

                    // Normalising makes dotProduct the axial distance of the point from the apex.
                    Vector3D normalizedAxis = new Vector3D(Axis.x / normalizedAxisLength, Axis.y / normalizedAxisLength, Axis.z / normalizedAxisLength);

                    // Find the projection of the vector onto the axis
                    double dotProduct = vectorToPoint.Dot(normalizedAxis);

                    // projection is the foot of the point on the axis, so vectorToProjection is
                    // perpendicular to the axis. With a unit Axis, perpendicularDistance is the
                    // point's radial distance r and distanceVal is 0.
                    Vector3D projection = new Vector3D(Apex.X + (dotProduct * normalizedAxis.x),
                                                        Apex.Y + (dotProduct * normalizedAxis.y),
                                                        Apex.Z + (dotProduct * normalizedAxis.z));

                    Vector3D vectorToProjection = point.ToMathVector - projection;

                    double perpendicularDistance = Axis.Cross(vectorToProjection).Length;

                    double distanceVal = Axis.Dot(vectorToProjection);

                    // apexToCenterLength is the unsigned axial distance h from the apex, so points
                    // behind the apex are measured against the mirrored cone.
                    double apexToCenterLength = Apex.ToMathVector.Distance(projection);
                    double apexToCenterAngle = (ApexAngle / 2) * Math.PI / 180;
                    double distanceX = Math.Sin(apexToCenterAngle) * apexToCenterLength;

                    // r·cos α - h·sin α is the perpendicular distance from the point to the
                    // surface line at half angle α; it is zero when r = h·tan α. Example: apex at
                    // the origin, axis (0,0,1), ApexAngle 90 and point (3,0,1) give r = 3, h = 1
                    // and (3 - 1)·0.707 ≈ 1.414, positive outside the surface.
                    double perpendicularDistanceToLine = perpendicularDistance *  Math.Cos(apexToCenterAngle) + distanceVal * Math.Sin(apexToCenterAngle) - distanceX;
                    // The radial offset is subtracted from the magnitude: with an offset of 0.5,
                    // 1.414 becomes 0.914 and -1.414 becomes -0.914.
                    distances.Add(perpendicularDistanceToLine >= 0 ? (perpendicularDistanceToLine - FeatureProperties.Offsets.RadialOffset) : (perpendicularDistanceToLine + FeatureProperties.Offsets.RadialOffset));
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return distances;
        }

        /// <summary>
        /// Adds to PointsUsedForFittingFiltered, keyed by point Name, the Index of each point that
        /// lies near the cone surface and inside the depth window. Entries are appended to those
        /// already there, so calling this twice can add an index twice. Returns MP_TASK_SUCCESS
        /// only when the whole loop finishes; points added before an exception stay.
        /// </summary>
        public MPError.ErrorCode PointcloudFilter(List<Point3> points)
        {
            MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                foreach (var point in points)
                {
                    Point3D pointToCheck = new Point3D(point.x, point.y, point.z);
                    // Offsets are measured from CircleCenter1. The absolute axial distance is
                    // stepped back from CircleCenter1 against Axis, so the projection always lies
                    // on the CircleCenter2 side of CircleCenter1.
                    Vector3D vectorToPoint = new Vector3D(point.x - CircleCenter1.X, point.y - CircleCenter1.Y, point.z - CircleCenter1.Z);

                    // Find the projection of the vector onto the axis
                    double dotProduct = Math.Abs(vectorToPoint.Dot(Axis));

                    Vector3D projection = new Vector3D(CircleCenter1.X - (dotProduct * Axis.x),
                                                        CircleCenter1.Y - (dotProduct * Axis.y),
                                                        CircleCenter1.Z - (dotProduct * Axis.z));

                    double distanceVal = projection.Distance(pointToCheck.ToMathVector);

                    // Expected radius at that station: the distance from the apex times the
                    // tangent of the half angle. Example: Apex (0,0,0), Axis (0,0,1),
                    // DistanceToApex 2, Height 4 and half-angle tangent 0.5 put CircleCenter1 at
                    // (0,0,6). Point (2,0,4) then projects to (0,0,4), where the expected radius
                    // is 0.5 · 4 = 2 and the actual distance is 2.
                    double apexToCenterLength = Apex.ToMathVector.Distance(projection);
                    // ApexAngle is halved and converted from degrees to radians, as in the other
                    // methods.
                    double lengthOpositeSide = Math.Tan(ApexAngle / 2 * Math.PI / 180) * apexToCenterLength;

                    // The point passes the edge test when its radial distance differs from the
                    // expected radius by less than EdgeSearchDistance; in the example above the
                    // difference is 0.
                    if (Math.Abs(distanceVal - lengthOpositeSide) < FeatureProperties.EdgeSearchDistance)
                    {
                        // Depth window: the projection must lie within DepthSearchRadius of Center
                        // shifted by DepthOffset along Axis. In the example Center is (0,0,4), so
                        // with DepthOffset 0 the point passes for any positive radius.
                        Vector3D offsetCenter = Center.ToMathVector + (FeatureProperties.DepthOffset * Axis);
                        if (projection.Distance(offsetCenter) < FeatureProperties.DepthSearchRadius)
                        {
                            // The first index for a name creates that name's list.
                            if (PointsUsedForFittingFiltered.ContainsKey(point.Name))
                            {
                                PointsUsedForFittingFiltered[point.Name].Add(point.Index);
                            }
                            else
                            {
                                PointsUsedForFittingFiltered.Add(point.Name, new List<UInt64>());
                                PointsUsedForFittingFiltered[point.Name].Add(point.Index);
                            }
                        }
                    }
                }
                errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return errorCode;
        }

        /// <summary>
        /// Mirroring is not supported for cones: the plane is ignored and the feature is unchanged.
        /// </summary>
        public override MPError.ErrorCode MirrorFeature(Plane3d plane)
        {
            return MPError.ErrorCode.MP_OPERATION_NOT_SUPPORTED_ON_THIS_ITEM;
        }

        #endregion

        /// <summary>
        /// This feature's radius minus the other feature's radius.
        /// </summary>
        public override double RadiusDifference(APIFeatureBase featureBase)
        {
            // Because GetRadius here returns 0, the result is the other feature's radius negated,
            // for example -5 for a radius of 5.
            return GetRadius() - featureBase.GetRadius();
        }

        /// <summary>
        /// Side of the surface the point lies on, from the sign of DistanceTo: -1 inside, 0 on it (within 1e-6), 1 outside.
        /// </summary>
        internal override int _PointLocation(Point3D p)
        {
            // Because DistanceTo measures from Center minus Height, inside means within Height of
            // Center. A distance of 4.0000005 with Height 4 gives 5e-7, reported as 0. A
            // DistanceTo failure returns 0 and so is also reported as 0.
            double d = DistanceTo(p);
            return Math.Abs(d) < 1e-6 ? 0 : Math.Sign(d);
        }
    }
}
