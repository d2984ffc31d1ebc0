using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Windows.Controls;
using MeasurePro;
using API.Globals;
using MeasurePro.CommandManager;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Models;
using System.Windows;
using System.Windows.Media.Animation;
using ScottPlot.Plottables;

namespace MeasurePro.Models
{
    /// <summary>
    /// Script command for create cylinder in MeasurePro
    ///</summary>
   
    public partial class TreeModel
    {
        /// <summary>
        /// Script command for creating cylinder numerically(in x,y,z)
        /// </summary>
        /// <param name="name">The cylinder feature name of the new feature</param>
        /// <param name="x">The x value of the new cylinder feature</param>
        /// <param name="y">The y value of the new cylinder feature</param>
        /// <param name="z">The z value of the new cylinder feature</param>
        /// <param name="i">The i value of the cylinder feature axis</param>
        /// <param name="j">The j value of the cylinder feature axis</param>
        /// <param name="k">The k value of the cylinder feature axis</param>
        /// <param name="radius">The radius of the cylinder feature</param>
        /// <param name="height">The height of the cylinder feature</param>
        /// <returns>the error code for the command</returns>
        public MPError.ErrorCode ScriptCreateCylinderNumerical(string name, double x, double y, double z, double i, double j, double k, double radius, double height)
        {
            // Starts as failed and becomes success only after the feature is inserted, so any
            // exception caught below returns failure.
            MPError.ErrorCode error = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                FeatureDetails featureDetails = new FeatureDetails(name, FeatureType.Cylinder);
                // The typed-in values are marked as nominal, while the feature is inserted as
                // measured below.
                featureDetails.UpdateFeatureNominalType(FeatureNominalType.Nominal, false, "");

                //CreateFeature
                Point3D coord = new Point3D(x, y, z);
                // The axis is passed on as typed, without normalizing, so its length is whatever
                // i, j and k give.
                Vector3D axis = new Vector3D(i, j, k);
                CylinderFeature apiCylinder = new CylinderFeature(featureDetails, coord, axis, radius, height);
                InsertFeature(apiCylinder, name, "", FeatureNominalType.Measured, false);

                //Finish
                error = MPError.ErrorCode.MP_TASK_SUCCESS;
                // The argument array is reported in the same order as the method parameters.
                MeasureProCommandManager.CommandFinished("Create Cylinder Numerically", new object[] { name, x, y, z, i, j, k, radius, height }, true);
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so the caller sees only the returned error
                // code.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished("Create Cylinder Numerically", false);
            }
            return error;
        }

        /// <summary>
        /// Script command for creating cylinder features(2 circle)
        /// </summary>
        /// <param name="name">The name of the new cylinder feature </param>
        /// <param name="featureName1">The name of the first feature for constructing the cylinder</param>
        /// <param name="featureName2">The name of the second feature for constructing the cylinder</param>
        /// <returns>the error code for the command</returns>
        public MPError.ErrorCode ScriptCreateCylinderTwoCircle(string name, string featureName1, string featureName2)
        {
            MPError.ErrorCode error = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                //Gather Data
                FeatureDetails featureDetails = new FeatureDetails(name, FeatureType.Cylinder);
                // A direct cast, so a named feature that is not a circle throws and ends as
                // failure through the catch.
                Circle3d feature1 = (Circle3d)GetFeature(featureName1);
                Circle3d feature2 = (Circle3d)GetFeature(featureName2);
                // The new feature takes its nominal type from the first circle only.
                featureDetails.UpdateFeatureNominalType(feature1.FeatureDetails.FeatureNominalType, false);
                

                // Projects the normalised center-to-center direction onto each circle's normal.
                // Both projections must reach 0.8 or the circles count as not lined up, however
                // far apart they are.
                var centreDir = (feature2.Center.ToVector - feature1.Center.ToVector).Normalized;
                double ab = Math.Abs(feature1.Normal.Dot(centreDir));
                double bc = Math.Abs(feature2.Normal.Dot(centreDir));
                if (ab < 0.8 || bc < 0.8)
                {
                    error = MPError.ErrorCode.MP_FEATURE_CREATION_FEATURE_OUT_OF_LINE;
                    // Returns before CommandFinished is called, so no completion is reported for
                    // this rejection.
                    return error;
                }

                //CreateFeature
                Point3D coord = feature1.Center.AveragePoints(feature2.Center);
                // The axis points from the second circle toward the first. Identical centers give
                // a zero vector to normalize.
                Vector3D axis = new Vector3D(feature1.Center.X - feature2.Center.X, feature1.Center.Y - feature2.Center.Y, feature1.Center.Z - feature2.Center.Z).Normalized;
                // Takes the larger of the two radii rather than their mean.
                double radius = Math.Max(feature1.Radius, feature2.Radius);
                // Height is the center-to-center distance, so the cylinder ends at the two circle
                // planes when the circles are coaxial.
                double height = feature1.Center.DistanceTo(feature2.Center);
                CylinderFeature apiCylinder = new CylinderFeature(featureDetails, coord, axis, radius, height);
                InsertFeature(apiCylinder, name, "", FeatureNominalType.Measured, false);

                //Finish
                error = MPError.ErrorCode.MP_TASK_SUCCESS;
                MeasureProCommandManager.CommandFinished("Create Cylinder From Circles", new object[] { name, featureName1, featureName2 }, true);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished("Create Cylinder From Circles", false);
            }
            return error;
        }

        /// <summary>
        /// Script command for creating cylinder features(point&axis)
        /// </summary>
        /// <param name="name">The name of the new cylinder feature </param>
        /// <param name="featureName1">The name of the first feature for constructing the cylinder</param>
        /// <param name="featureName2">The name of the second feature for constructing the cylinder</param>
        /// <param name="radius">The radius of the cylinder feature</param>
        /// <param name="height">The height of the cylinder feature</param>
        /// <returns>the error code for the command</returns>
        public MPError.ErrorCode ScriptCreateCylinderPointAxis(string name, string featureName1, string featureName2, double radius, double height)
        {
            MPError.ErrorCode error = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                //Gather Data
                FeatureDetails featureDetails = new FeatureDetails(name, FeatureType.Cylinder);
                // The point feature supplies the base point and the nominal type. The second
                // feature only supplies a direction.
                PointFeature feature1 = GetPointFeature(featureName1);
                APIFeatureBase feature2 = GetFeature(featureName2);//axis
                featureDetails.UpdateFeatureNominalType(feature1.FeatureDetails.FeatureNominalType, false, "");

                // The second end is found by moving the point along the feature's axis by the
                // height, given as a float. With height 5 from (0,0,0) along +Z, the end is
                // (0,0,5), the center is (0,0,2.5) and the axis is -Z.
                Vector3D normal = feature2.GetFeatureAxisNormal();
                Point3D coord2 = feature1.Center.OffsetPoint(normal, (float)height);

                //CreateFeature
                Point3D coord = feature1.Center.AveragePoints(coord2);
                // The axis points back from the offset end toward the point, against the feature's
                // axis direction.
                Vector3D axis = new Vector3D(feature1.Center.X - coord2.X, feature1.Center.Y - coord2.Y, feature1.Center.Z - coord2.Z).Normalized;
                // Radius and height are checked after the geometry is built, but before anything
                // is inserted. Values are compared as floats, so doubles too small for a float
                // fail as zero.
                if ((float)radius <= 0 || (float)height <= 0)
                {
                    error = MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                    // This early return reports no completion through CommandFinished.
                    return error;
                }
                // Radius and height are cut to float precision before use.
                CylinderFeature apiCylinder = new CylinderFeature(featureDetails, coord, axis, (float)radius, (float)height);
                InsertFeature(apiCylinder, name, "", FeatureNominalType.Measured, false);

                //Finish
                error = MPError.ErrorCode.MP_TASK_SUCCESS;
                MeasureProCommandManager.CommandFinished("Create Cylinder From Point & Axis", new object[] { name, featureName1, featureName2, radius, height }, true);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished("Create Cylinder From Point & Axis", false);
            }
            return error;
        }

        /// <summary>
        /// Script command for creating cylinder features(point&normal)
        /// </summary>
        /// <param name="name">The name of the new cylinder feature</param>
        /// <param name="featureName1">The name of the first feature for constructing the cylinder</param>
        /// <param name="featureName2">The name of the second feature for constructing the cylinder</param>
        /// <param name="radius">The radius of the cylinder feature</param>
        /// <param name="height">The height of the cylinder feature</param>
        /// <returns>the error code for the command</returns>
        public MPError.ErrorCode ScriptCreateCylinderPointNormal(string name, string featureName1, string featureName2, double radius, double height)
        {
            MPError.ErrorCode error = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                //Gather Data
                FeatureDetails featureDetails = new FeatureDetails(name, FeatureType.Cylinder);
                // Same construction as point and axis. Here the direction comes from the second
                // feature's normal.
                PointFeature feature1 = GetPointFeature(featureName1);
                APIFeatureBase feature2 = GetFeature(featureName2);//normal
                featureDetails.UpdateFeatureNominalType(feature1.FeatureDetails.FeatureNominalType, false, "");

                Vector3D normal = feature2.GetFeatureAxisNormal();
                // The second end is offset by the height along the normal. For example, height 4
                // from (1,1,1) along +X gives (5,1,1), center (3,1,1) and axis -X.
                Point3D coord2 = feature1.Center.OffsetPoint(normal, (float)height);

                //CreateFeature
                Point3D coord = feature1.Center.AveragePoints(coord2);
                Vector3D axis = new Vector3D(feature1.Center.X - coord2.X, feature1.Center.Y - coord2.Y, feature1.Center.Z - coord2.Z).Normalized;
                // Rejects zero or negative radius or height as a float before insertion. No
                // completion is reported on this path.
                if ((float)radius <= 0 || (float)height <= 0)
                {
                    error = MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                    return error;
                }
                CylinderFeature apiCylinder = new CylinderFeature(featureDetails, coord, axis, (float)radius, (float)height);
                InsertFeature(apiCylinder, name, "", FeatureNominalType.Measured, false);

                //Finish
                error = MPError.ErrorCode.MP_TASK_SUCCESS;
                MeasureProCommandManager.CommandFinished("Create Cylinder From Point & Normal", new object[] { name, featureName1, featureName2, radius, height }, true);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished("Create Cylinder From Point & Normal", false);
            }
            return error;
        }

        /// <summary>
        /// Script command for creating cylinder features(line radius)
        /// </summary>
        /// <param name="name">The name of the new cylinder feature </param>
        /// <param name="featureName">The name of the feature for constructing the cylinder</param>
        /// <param name="radius">The radius of the cylinder</param>
        /// <returns>the error code for the command</returns>
        public MPError.ErrorCode ScriptCreateCylinderLineRadius(string name, string featureName, double radius)
        {
            MPError.ErrorCode error = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                //Gather Data
                FeatureDetails featureDetails = new FeatureDetails(name, FeatureType.Cylinder);
                // A direct cast, so the feature must be a segment or the catch handles it as
                // failure.
                Segment3d feature = (Segment3d)GetFeature(featureName);
                featureDetails.UpdateFeatureNominalType(feature.FeatureDetails.FeatureNominalType, false, "");

                

                //CreateFeature
                Point3D coord = feature.Point1.AveragePoints(feature.Point2);
                // The axis runs from Point2 toward Point1. The center is the segment midpoint and
                // the height is the segment length, so the cylinder covers the whole line.
                Vector3D axis = new Vector3D(feature.Point1.X - feature.Point2.X, feature.Point1.Y - feature.Point2.Y, feature.Point1.Z - feature.Point2.Z).Normalized;
                double height = feature.Point1.DistanceTo(feature.Point2);
                // Only the radius is checked. A zero-length segment still passes here.
                if ((float)radius <= 0)
                {
                    error = MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                    return error;
                }
                CylinderFeature apiCylinder = new CylinderFeature(featureDetails, coord, axis, (float)radius, height);
                InsertFeature(apiCylinder, name, "", FeatureNominalType.Measured, false);

                //Finish
                error = MPError.ErrorCode.MP_TASK_SUCCESS;
                MeasureProCommandManager.CommandFinished("Create Cylinder From Line", new object[] { name, featureName, radius }, true);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished("Create Cylinder From Line", false);
            }
            return error;
        }

        /// <summary>
        /// Script command for creating cylinder features(average)
        /// </summary>
        /// <param name="name">The name of the new cylinder feature</param>
        /// <param name="featureName1">The name of the first feature for constructing the cylinder</param>
        /// <param name="featureName2">The name of the second feature for constructing the cylinder</param>
        /// <returns>the error code for the command</returns>
        public MPError.ErrorCode ScriptCreateCylinderAverage(string name, string featureName1, string featureName2)
        {
            MPError.ErrorCode error = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                //Gather Data
                FeatureDetails featureDetails = new FeatureDetails(name, FeatureType.Cylinder);
                // Both named features must be cylinders, or the cast throws.
                CylinderFeature feature1 = (CylinderFeature)GetFeature(featureName1);
                CylinderFeature feature2 = (CylinderFeature)GetFeature(featureName2);
                featureDetails.UpdateFeatureNominalType(feature1.FeatureDetails.FeatureNominalType, false, "");

                

                //CreateFeature
                Point3D coord = feature1.Center.AveragePoints(feature2.Center);
                // The axis comes from the first cylinder's AverageAxis with the second's axis,
                // then is normalized.
                Vector3D axis = feature1.AverageAxis(feature2.Axis).Normalized;
                // Radius and height are plain means. For example, radii 4 and 6 give 5.
                double radius = (feature1.Radius + feature2.Radius) / 2;
                double height = (feature1.Height + feature2.Height) / 2;
                CylinderFeature apiCylinder = new CylinderFeature(featureDetails, coord, axis, radius, height);
                InsertFeature(apiCylinder, name, "", FeatureNominalType.Measured, false);

                //Finish
                error = MPError.ErrorCode.MP_TASK_SUCCESS;
                MeasureProCommandManager.CommandFinished("Create Average Cylinder", new object[] { name, featureName1, featureName2 }, true);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                // On an exception this reports the command as finished with false, matching the
                // failure the method returns.
                MeasureProCommandManager.CommandFinished("Create Average Cylinder", false);
            }
            return error;
        }

        /// <summary>
        /// Script command for creating cylinder features(offset)
        /// </summary>
        /// <param name="name">The name of the new cylinder feature</param>
        /// <param name="featureName1">The name of the first feature for constructing the cylinder</param>
        /// <param name="featureName2">The name of the second feature for constructing the cylinder</param>
        /// <param name="offset">The value offsetted</param>
        /// <returns>the error code for the command</returns>
        public MPError.ErrorCode ScriptCreateCylinderOffset(string name, string featureName1, string featureName2, double offset)
        {
            MPError.ErrorCode error = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                //Gather Data
                FeatureDetails featureDetails = new FeatureDetails(name, FeatureType.Cylinder);
                CylinderFeature feature1 = (CylinderFeature)GetFeature(featureName1);
                // The second feature only gives the direction of the shift.
                APIFeatureBase feature2 = GetFeature(featureName2);//normal
                featureDetails.UpdateFeatureNominalType(feature1.FeatureDetails.FeatureNominalType, false, "");

                Vector3D normal = feature2.GetFeatureAxisNormal();

                //CreateFeature
                if ((float)offset == 0)
                {
                    error = MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                    return error;
                }
                // Only the center moves. Axis, radius and height are copied from the source
                // cylinder.
                Point3D coord = feature1.Center.OffsetPoint(normal, (float)offset);
                CylinderFeature apiCylinder = new CylinderFeature(featureDetails, coord, feature1.Axis, feature1.Radius, feature1.Height);
                InsertFeature(apiCylinder, name, "", FeatureNominalType.Measured, false);

                //Finish
                error = MPError.ErrorCode.MP_TASK_SUCCESS;
                MeasureProCommandManager.CommandFinished("Create Offset Cylinder", new object[] { name, featureName1, featureName2, offset }, true);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished("Create Offset Cylinder", false);
            }
            return error;
        }

        /// <summary>
        /// Script command for the projection of cylinder onto plane
        /// </summary>
        /// <param name="name">The name of the new cirlce feature</param>
        /// <param name="featureName1">The name of the first feature for constructing the cylinder</param>
        /// <param name="featureName2">The name of the second feature for constructing the cylinder</param>
        /// <returns>the error code for the command</returns>
        public MPError.ErrorCode ScriptProjectCylinderPlane(string name, string featureName1, string featureName2)
        {
            MPError.ErrorCode error = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                //Gather Data
                FeatureDetails featureDetails = new FeatureDetails(name, FeatureType.Circle);
                CylinderFeature feature1 = (CylinderFeature)GetFeature(featureName1);
                // A direct cast, so the second feature must be a plane.
                Plane3d feature2 = (Plane3d)GetFeature(featureName2);
                featureDetails.UpdateFeatureNominalType(feature1.FeatureDetails.FeatureNominalType, false, "");

                //Project Cylinder's Center to PLane
                var distance = feature2.Center - feature1.Center;
                // The signed distance along the plane normal from the cylinder center to the
                // plane. This assumes the plane normal is unit length.
                double scale = distance.ToMathVector.Dot(feature2.Normal.ToMathVector());//distance from cylinder to plane
                // Moves the center by that distance along the plane normal. For example, center
                // (0,0,0), plane through (0,0,3) with normal +Z gives scale 3 and a new center of
                // (0,0,3).
                Vector3D scaled = new Vector3D(feature1.Center.X + scale * feature2.Normal.X, feature1.Center.Y + scale * feature2.Normal.Y, feature1.Center.Z + scale * feature2.Normal.Z);//set cylinder center on plane
                // A temporary cylinder with the shifted center. It is never inserted.
                CylinderFeature feature1_ongoingProjection = new CylinderFeature(scaled.ToPoint, feature1.Axis, feature1.Radius, feature1.Height);

                //Add Circle if Height/2 is larger than the distance of the plane from center of the cylinder
                Line3d projectionLine = new Line3d(feature1_ongoingProjection.CircleCenter1, feature1_ongoingProjection.CircleCenter2);
                // A direct cast of the plane-axis intersection. A null result, from an axis
                // parallel to the plane, gives an exception here and ends as failure.
                Point3D projectionIntersectPoint = (Point3D)feature2.IntersectionWith(projectionLine);
                // A circle is made only when the intersection lies within half the height of the
                // shifted center. Otherwise the method still returns success without inserting
                // anything.
                if (projectionIntersectPoint.DistanceTo(feature1_ongoingProjection.Center) <= feature1_ongoingProjection.Height / 2)
                {
                    // The circle lies in the plane and uses the plane normal with the cylinder
                    // radius, whatever the tilt between axis and plane.
                    Circle3d cylProjection = new Circle3d(featureDetails, projectionIntersectPoint, feature2.Normal, feature1_ongoingProjection.Radius);
                    InsertFeature(cylProjection, name, "", FeatureNominalType.Measured, false);
                }

                //Finish
                error = MPError.ErrorCode.MP_TASK_SUCCESS;
                MeasureProCommandManager.CommandFinished("Project Cylinder To Plane", new object[] { name, featureName1, featureName2 }, true);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished("Project Cylinder To Plane", false);
            }
            return error;
        }
    }
}
