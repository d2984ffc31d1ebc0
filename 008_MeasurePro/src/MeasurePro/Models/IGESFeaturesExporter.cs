using API.Globals;
using IxMilia.Iges;
using IxMilia.Iges.Entities;
using MeasurePro.Utilities;
using ErrorHandle = MeasurePro.Utilities.ErrorHandle;

using System;
using System.Linq;
using System.IO;

using Cylinder = API.Globals.CylinderFeature;
using Cone = API.Globals.ConeFeature;

namespace MeasurePro.Models
{
    class IGESFeaturesExporter : FeaturesExporter
    {
        private IgesFile iges_;
        public IGESFeaturesExporter()
        {
            Reset();
        }

        // All angles are expressed in radians.

        /// <summary>
        /// Finds the rotation axis and rotation amount (angle) necessary to transform one vector to another
        /// </summary>
        /// <param name="vec_a">vector to rotate from</param>
        /// <param name="vec_b">vector to rotate to</param>
        /// <returns> axis multiplied with amount </returns>
        private static IgesVector GetRotationAxisAndAmount(IgesVector vec_a, IgesVector vec_b)
        {
            var a = vec_a.Normalize();
            var b = vec_b.Normalize();

            var axis = a.Cross(b);
            var axis_length = axis.Length;
            var dot_product = a.Dot(b);

            // Asin of the cross-product length only gives angles in [0, PI/2]; the dot-product
            // sign below is what tells an obtuse angle apart. For unit vectors 120 degrees apart,
            // the cross length is sin(60) and the dot is negative, so the angle becomes PI - PI/3.
            var angle = Math.Asin(axis_length);

            // measure angle with a vector of length equal to the angle
            // must take 180 degree range values into account
            if (dot_product < 0)
            {
                angle = Math.PI - angle; // yields angles in range [0, PI]
            }
            // If the two vectors are parallel or opposite, the cross product is zero and its
            // direction is undefined, so an axis perpendicular to the first vector is used instead.
            if (axis_length == 0)
            {
                axis = a.Cross(new IgesVector(1, 0, 0));
                if (axis.Length == 0)
                    axis = a.Cross(new IgesVector(0, 1, 0));
            }
            return axis.Normalize() * angle;
        }

        /// <summary>
        /// Rotates a point about an axis by angle given in an axis vector
        /// </summary>
        /// <param name="p">point to be rotated</param>
        /// <param name="axis_and_amount">rotation parameters</param>
        /// <returns>rotated point</returns>
        private static IgesPoint RotatePointAboutAxis(IgesPoint p, IgesVector axis_and_amount)
        {
            // The vector's length is the angle and its direction is the axis, matching the packing
            // done by GetRotationAxisAndAmount. This is Rodrigues' rotation formula about an axis
            // through the origin, so points must be rotated before they are translated.
            var theta = axis_and_amount.Length;
            if (theta == 0)
                return p;
            var axis = axis_and_amount.Normalize();
            return p * Math.Cos(theta) +
                      axis.Cross(p) * Math.Sin(theta) +
                      axis * axis.Dot(p) * (1 - Math.Cos(theta));
        }
        #region Add Features
        // Converts the API Class features (Globals.Features) to IGES Features (IxMilia.Iges.Entity)
        public override void AddFeature(API.Globals.APIFeatureBase featureToAdd)
        {
            IgesEntity igesFeature = null;

            switch (featureToAdd.FeatureDetails.Featuretype)
            {
                case API.Globals.FeatureType.Point:
                    igesFeature = new IgesLocation(
                        ResourceConverters.UnitsConverter.ConvertLengthToDisplay(featureToAdd.GetCenter().X),
                                        ResourceConverters.UnitsConverter.ConvertLengthToDisplay(featureToAdd.GetCenter().Y),
                                        ResourceConverters.UnitsConverter.ConvertLengthToDisplay(featureToAdd.GetCenter().Z));
                    break;

                case API.Globals.FeatureType.Plane:
                    var igesPlane = new IgesPlane();
                    // p=aX+bY+cZ, with reference coord, pt, 
                    // p=aX+bY+cZ-(aX0 +bY0 +cZ0)=0
                    igesPlane.PlaneCoefficientA = featureToAdd.GetNormal().X;
                    igesPlane.PlaneCoefficientB = featureToAdd.GetNormal().Y;
                    igesPlane.PlaneCoefficientC = featureToAdd.GetNormal().Z;
                    // D = A*X0 + B*Y0 + C*Z0 for the converted center. With normal (0, 0, 1) and a
                    // center at Z = 5, the plane is Z = 5.
                    igesPlane.PlaneCoefficientD = ((igesPlane.PlaneCoefficientA) *
                                                   ResourceConverters.UnitsConverter.ConvertLengthToDisplay(featureToAdd.GetCenter().X)
                                                    + (igesPlane.PlaneCoefficientB) *
                                                    ResourceConverters.UnitsConverter.ConvertLengthToDisplay(featureToAdd.GetCenter().Y)
                                                    + (igesPlane.PlaneCoefficientC) *
                                                    ResourceConverters.UnitsConverter.ConvertLengthToDisplay(featureToAdd.GetCenter().Z));
                    igesFeature = igesPlane;
                    break;
                case API.Globals.FeatureType.Circle:
                    var igesCirc = new IgesRationalBSplineCurve
                    {
                        IsPlanar = true,//If the spline is planar to the XY-plane of the Local Coordinate System, or not, either TRUE or FALSE
                        IsClosed = true,//If TRUE, then the spline is closed in the Xt, Yt space.If FALSE, then the spline is not closed in Tt space
                        IsPolynomial = false,//range 0 or 1. Used in conjunction with K and Sequence to indicate the curve form.
                        IsPeriodic = false,//If TRUE, spline is periodic. If FALSE-spline is non-periodic
                        CurveType = IgesSplineCurveType.CircularArc,
                        KnotValues = {
                                // K1 to N must be nondecreasing values
                                0,0,0,
                                1.0 / 4, 1.0 / 4, 2.0 / 4, 2.0 / 4, 3.0 / 4, 3.0 / 4,
                                1,1,1
                            },
                        Weights = {1,Math.Sqrt(1.0/2),1, Math.Sqrt(1.0/2) ,1,  Math.Sqrt(1.0/2),1, Math.Sqrt(1.0/2),1 }
                    };

                    // move and rotate the circle to proper orientation
                    var normal = new IgesVector(featureToAdd.GetNormal().X, featureToAdd.GetNormal().Y, featureToAdd.GetNormal().Z);
                    normal = normal.Normalize();
                    // The circle is built in the XY plane around the origin with normal (0, 0, 1),
                    // then carried to the feature's normal by this single rotation.
                    var primaryRotationAboutAxis = GetRotationAxisAndAmount(new IgesVector(0, 0, 1), normal);
                    var center = new IgesPoint(ResourceConverters.UnitsConverter.ConvertLengthToDisplay(featureToAdd.GetCenter().X),
                                                ResourceConverters.UnitsConverter.ConvertLengthToDisplay(featureToAdd.GetCenter().Y),
                                                ResourceConverters.UnitsConverter.ConvertLengthToDisplay(featureToAdd.GetCenter().Z));

                    // rotate the control points from the axis (0, 0, 1) to the circle's normal, then move them to the circle's center
                    igesCirc.ControlPoints.Add(RotatePointAboutAxis(new IgesPoint(1, 0, 0)
                                                                            * ResourceConverters.UnitsConverter.ConvertLengthToDisplay(featureToAdd.GetRadius()),
                                                                            primaryRotationAboutAxis) + center);
                    igesCirc.ControlPoints.Add(RotatePointAboutAxis(new IgesPoint(1, 1, 0)
                                                                            * ResourceConverters.UnitsConverter.ConvertLengthToDisplay(featureToAdd.GetRadius()),
                                                                            primaryRotationAboutAxis) + center);
                    igesCirc.ControlPoints.Add(RotatePointAboutAxis(new IgesPoint(0, 1, 0)
                        * ResourceConverters.UnitsConverter.ConvertLengthToDisplay(featureToAdd.GetRadius()),
                        primaryRotationAboutAxis) + center);

                    igesCirc.ControlPoints.Add(RotatePointAboutAxis(new IgesPoint(-1 * ResourceConverters.UnitsConverter.ConvertLengthToDisplay(featureToAdd.GetRadius()), 1 * ResourceConverters.UnitsConverter.ConvertLengthToDisplay(featureToAdd.GetRadius()), 0),
                                primaryRotationAboutAxis) + center);
                    igesCirc.ControlPoints.Add(RotatePointAboutAxis(new IgesPoint(-1 * ResourceConverters.UnitsConverter.ConvertLengthToDisplay(featureToAdd.GetRadius()), 0, 0),
                        primaryRotationAboutAxis) + center);
                    igesCirc.ControlPoints.Add(RotatePointAboutAxis(new IgesPoint(-1 * ResourceConverters.UnitsConverter.ConvertLengthToDisplay(featureToAdd.GetRadius()), -1 * ResourceConverters.UnitsConverter.ConvertLengthToDisplay(featureToAdd.GetRadius()), 0),
                        primaryRotationAboutAxis) + center);

                    igesCirc.ControlPoints.Add(RotatePointAboutAxis(new IgesPoint(0, -1 * ResourceConverters.UnitsConverter.ConvertLengthToDisplay(featureToAdd.GetRadius()), 0),
                        primaryRotationAboutAxis) + center);
                    igesCirc.ControlPoints.Add(RotatePointAboutAxis(new IgesPoint(1 * ResourceConverters.UnitsConverter.ConvertLengthToDisplay(featureToAdd.GetRadius()), -1 * ResourceConverters.UnitsConverter.ConvertLengthToDisplay(featureToAdd.GetRadius()), 0),
                        primaryRotationAboutAxis) + center);
                    igesCirc.ControlPoints.Add(RotatePointAboutAxis(new IgesPoint(1 * ResourceConverters.UnitsConverter.ConvertLengthToDisplay(featureToAdd.GetRadius()), 0, 0),
                        primaryRotationAboutAxis) + center);

                    // set to be correct normal
                    igesCirc.Normal = normal;

                    igesFeature = igesCirc;
                    break;
                case API.Globals.FeatureType.Sphere:
                    igesFeature = new IgesSphere(ResourceConverters.UnitsConverter.ConvertLengthToDisplay(featureToAdd.GetRadius()),
                                                 new IgesPoint(ResourceConverters.UnitsConverter.ConvertLengthToDisplay(featureToAdd.GetCenter().X),
                                                ResourceConverters.UnitsConverter.ConvertLengthToDisplay(featureToAdd.GetCenter().Y),
                                                ResourceConverters.UnitsConverter.ConvertLengthToDisplay(featureToAdd.GetCenter().Z)));
                    break;
                case API.Globals.FeatureType.Cylinder:
                    var igesCylinder = new IgesRightCircularCylinder();
                    var newCylinder = featureToAdd as Cylinder;
                    igesCylinder.Height = ResourceConverters.UnitsConverter.ConvertLengthToDisplay(newCylinder.Height);
                    igesCylinder.Radius = ResourceConverters.UnitsConverter.ConvertLengthToDisplay(newCylinder.GetRadius());
                    // The axis is a direction, so it is copied without unit conversion, while
                    // height, radius and face center are converted.
                    igesCylinder.AxisDirection = new IgesVector(newCylinder.Axis.x, newCylinder.Axis.y, newCylinder.Axis.z);
                    igesCylinder.FirstFaceCenter = new IgesPoint(
                                        ResourceConverters.UnitsConverter.ConvertLengthToDisplay(
                                        newCylinder.CircleCenter1.X),
                                        ResourceConverters.UnitsConverter.ConvertLengthToDisplay(
                                        newCylinder.CircleCenter1.Y),
                                        ResourceConverters.UnitsConverter.ConvertLengthToDisplay(
                                        newCylinder.CircleCenter1.Z));
                    igesFeature = igesCylinder;
                    break;
                case API.Globals.FeatureType.Cone:
                    // Cones aren't the same as right circular cones frustrum.
                    var igesCone = new IgesRightCircularConeFrustrum();
                    var coneFeature = featureToAdd as Cone;
                    // As in the other branches, the height, radii and face center are converted
                    // with ConvertLengthToDisplay.
                    igesCone.Height = ResourceConverters.UnitsConverter.ConvertLengthToDisplay(coneFeature.Height);
                    igesCone.LargeFaceRadius = ResourceConverters.UnitsConverter.ConvertLengthToDisplay(coneFeature.Radius1);
                    igesCone.SmallFaceRadius = ResourceConverters.UnitsConverter.ConvertLengthToDisplay(coneFeature.Radius2);
                    igesCone.AxisDirection = new IgesVector(coneFeature.Axis.x, coneFeature.Axis.y, coneFeature.Axis.z);
                    // The large face center is taken from CircleCenter1, so Radius1 must be the
                    // radius at that face.
                    igesCone.LargeFaceCenter = new IgesPoint(ResourceConverters.UnitsConverter.ConvertLengthToDisplay(coneFeature.CircleCenter1.X),
                                                             ResourceConverters.UnitsConverter.ConvertLengthToDisplay(coneFeature.CircleCenter1.Y),
                                                             ResourceConverters.UnitsConverter.ConvertLengthToDisplay(coneFeature.CircleCenter1.Z));
                    igesFeature = igesCone;
                    break;
                case API.Globals.FeatureType.Line:
                    var segment = featureToAdd as API.Globals.Segment3d;
                    var p1 = new IgesPoint(ResourceConverters.UnitsConverter.ConvertLengthToDisplay(segment.Point1.X),
                        ResourceConverters.UnitsConverter.ConvertLengthToDisplay(segment.Point1.Y),
                        ResourceConverters.UnitsConverter.ConvertLengthToDisplay(segment.Point1.Z));
                    var p2 = new IgesPoint(
                        ResourceConverters.UnitsConverter.ConvertLengthToDisplay(segment.Point2.X),
                        ResourceConverters.UnitsConverter.ConvertLengthToDisplay(segment.Point2.Y),
                        ResourceConverters.UnitsConverter.ConvertLengthToDisplay(segment.Point2.Z));
                    igesFeature = new IgesLine(p1, p2);
                    break;
                case API.Globals.FeatureType.Edge:
                    // edges are exported either as splines or as lines
                    var edgeFeature = featureToAdd as API.Globals.EdgeFeature;

                    // internal and curved outer edges are exported as splines
                    if (edgeFeature.EdgeFeatureType == API.Globals.EdgeFeatureType.Internal ||
                        edgeFeature.EdgeFeatureType == API.Globals.EdgeFeatureType.CurvedOuterEdge)
                    {
                        // The same feature is also read as a NurbsFeature here. If it is not one,
                        // the cast yields null and the knot count below fails.
                        var nurbsFeature = featureToAdd as API.Globals.NurbsFeature;
                        var igesCirc2 = new IgesRationalBSplineCurve();
                        igesCirc2.IsPlanar = false;//If the spline is planar to the XY-plane of the Local Coordinate System, or not, either TRUE or FALSE
                        igesCirc2.IsClosed = false;//If TRUE, then the spline is closed in the Xt, Yt space.If FALSE, then the spline is not closed in Tt space
                        igesCirc2.IsPolynomial = false;//range 0 or 1. Used in conjunction with K and Sequence to indicate the curve form.
                        igesCirc2.IsPeriodic = false;//If TRUE, spline is periodic. If FALSE-spline is non-periodic
                        igesCirc2.CurveType = IgesSplineCurveType.Custom;

                        // knot values calculations
                        const int conDeg = 2;
                        // Each knot vector has control points + degree + 1 entries. With degree 2
                        // and five fitting points that is 8 knots: 0,0,0,1,2,3,3,3.
                        var numKnots = nurbsFeature.PointsUsedForFitting.Count + conDeg + 1;
                        var Ks = new double[numKnots];
                        // The first degree+1 knots are 0 so the curve starts exactly at the first
                        // control point.
                        for (int i = 0; i < conDeg + 1; i++)
                            Ks[i] = 0;
                        // The last three knots all equal numKnots - 2 * degree - 1 (3 in the 8-knot
                        // example), which clamps the curve to end at the last control point.
                        for (int i = numKnots - conDeg - 1; i < numKnots; i++)
                            Ks[i] = (numKnots - 2 * conDeg - 1);
                        // Interior knots are evenly spaced by 1, starting at 1 right after the
                        // clamped start.
                        for (int i = conDeg + 1; i < numKnots - conDeg - 1; i++)
                            Ks[i] = i - conDeg;
                        foreach (var knot in Ks)
                            igesCirc2.KnotValues.Add(knot);
                        // The knot count comes from PointsUsedForFitting while the control points
                        // and weights come from EdgePoints. Both lists must have the same length,
                        // or the knot vector will not match the curve.
                        foreach (var point in nurbsFeature.EdgePoints)
                        {
                            // All weights are 1, so this rational spline acts as a plain
                            // polynomial B-spline through these points.
                            igesCirc2.Weights.Add(1);
                            igesCirc2.ControlPoints.Add(new IgesPoint(ResourceConverters.UnitsConverter.ConvertLengthToDisplay(point.X),
                                                                      ResourceConverters.UnitsConverter.ConvertLengthToDisplay(point.Y),
                                                                      ResourceConverters.UnitsConverter.ConvertLengthToDisplay(point.Z)));
                        }
                        igesFeature = igesCirc2;

                    }
                    else
                    {
                        var p3 = new IgesPoint(ResourceConverters.UnitsConverter.ConvertLengthToDisplay(edgeFeature.GetCenter().X),
                                               ResourceConverters.UnitsConverter.ConvertLengthToDisplay(edgeFeature.GetCenter().Y),
                                               ResourceConverters.UnitsConverter.ConvertLengthToDisplay(edgeFeature.GetCenter().Z));
                        var axis2 = new IgesVector(edgeFeature.Axis.x, edgeFeature.Axis.y, edgeFeature.Axis.z);
                        // The second endpoint is the center moved along the axis by the height.
                        // The length only matches the height when the axis has unit length, since
                        // the axis is not normalized here.
                        var p4 = p3 + axis2 * ResourceConverters.UnitsConverter.ConvertLengthToDisplay(edgeFeature.Height);
                        igesFeature = new IgesLine(p3, p4);
                    }



                    break;
                case API.Globals.FeatureType.Slot:
                    ErrorHandle.LogError.logger.Warn("Slot feature is not supported for export.");
                    throw new ArgumentException("Feature type not supported for export: " + featureToAdd.FeatureDetails.Featuretype.ToString());
                
                case API.Globals.FeatureType.None:
                    throw new InvalidOperationException("Cannot export a feature of type None");
                default: // other feature types aren't supported
                    ErrorHandle.LogError.logger.Warn("Unsupported/unknown feature type for export.");
                    throw new ArgumentException("Feature type not supported for export: " + featureToAdd.FeatureDetails.Featuretype.ToString());
            }

            // Every branch that doesn't assign an entity throws instead, so in practice this only
            // skips a case that leaves the entity null.
            if (igesFeature != null)
            {
                // The feature name becomes the IGES entity label, which lets exported entities be
                // traced back to their features.
                igesFeature.EntityLabel = featureToAdd.FeatureDetails.FeatureName;
                iges_.Entities.Add(igesFeature);
            }
        }


        #endregion
        public override void WriteExportedData(String filename)
        {
            iges_.Save(filename);
        }
        public override void WriteExportedData(Stream stream)
        {
            iges_.Save(stream);
        }

        //Resets Iges File
        public void Reset()
        {
            // Replacing the file drops every entity added so far and sets the units back to
            // millimetres. Any earlier SetUnit call must be repeated after a Reset.
            iges_ = new IgesFile
            {
                ModelUnits = IgesUnits.Millimeters,
                Author = "API MeasurePro-" + Constants.MeasureProVersion,
                Organization = "Example Metrology Ltd"
            };
        }

        /// <summary>
        /// This only changes the unit declared in the file; the coordinates already added are not
        /// rescaled. It should match the display unit used by ConvertLengthToDisplay.
        /// </summary>
        public void SetUnit(API.Globals.LengthUnitType api_unit)
        {
            switch (api_unit)
            {
                case LengthUnitType.LengthUnit_MM:
                    iges_.ModelUnits = IgesUnits.Millimeters;
                    break;
                case LengthUnitType.LengthUnit_Inch:
                    iges_.ModelUnits = IgesUnits.Inches;
                    break;
                // Any unit other than inch falls back to millimetres instead of failing.
                default:
                    iges_.ModelUnits = IgesUnits.Millimeters;
                    break;
            }
        }
    }
}
