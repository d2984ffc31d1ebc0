/*
 * Builds new point, plane, circle and sphere features for scripted commands, either from typed-in
 * numbers or from features already in the tree that are looked up by name with GetFeature or
 * GetPointFeature. Each method follows the same path: create a FeatureDetails for the new name,
 * copy the nominal type from a source feature (or set Nominal for numeric input), compute the
 * geometry, add it with InsertFeature or InsertPoint, and then report through
 * MeasureProCommandManager.CommandFinished. The return code starts as MP_TASK_FAILED and becomes
 * MP_TASK_SUCCESS only after the insert. Any exception from a lookup, cast or calculation is
 * therefore logged and returned as a failure. Successful calls pass the command's arguments to
 * CommandFinished, and failures pass false.
 */
using MeasurePro.CommandManager;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using API.Globals;
using System;
using System.Collections.Generic;
using System.Linq;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;

namespace MeasurePro.Models
{
    public partial class TreeModel
    {
        /** SCRIPTING FUNCTIONS **/
        public MPError.ErrorCode ScriptProjectPointPlane(string name, string featureName1, string featureName2)
        {
            // The code stays MP_TASK_FAILED unless every step in the try block completes; the
            // catch block does not change it.
            MPError.ErrorCode returncode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                API.Globals.FeatureDetails featureDetails = new API.Globals.FeatureDetails(name, API.Globals.FeatureType.Point);
                API.Globals.PointFeature point = GetPointFeature(featureName1);
                // The second name must resolve to a Plane3d; any other feature type makes the cast
                // throw, and the catch block reports failure.
                API.Globals.Plane3d plane = (API.Globals.Plane3d)GetFeature(featureName2);
                // The new point takes the plane's nominal type, not the source point's.
                featureDetails.UpdateFeatureNominalType(plane.FeatureDetails.FeatureNominalType, false);
                // num is the dot product of (plane center − point) with the normal, which is the
                // signed distance from the point to the plane when the normal has unit length.
                // Example: plane center (0,0,5), normal (0,0,1) and point (1,2,3) give
                // (−1,−2,2)·(0,0,1) = 2.
                double num = (plane.Center - point.Center).ToMathVector.Dot(plane.Normal.ToMathVector());
                // Moving the point num units along the normal places it on the plane. Continuing
                // the example, (1,2,3) + 2·(0,0,1) = (1,2,5). The result lies exactly on the plane
                // only when the normal is unit length.
                API.Globals.Vector3D vector3D = new API.Globals.Vector3D(point.Center.X + num * plane.Normal.X, point.Center.Y + num * plane.Normal.Y, point.Center.Z + num * plane.Normal.Z);
                API.Globals.PointFeature point2 = new API.Globals.PointFeature(featureDetails, vector3D.x, vector3D.y, vector3D.z);
                // Points are added with InsertPoint; the plane, circle and sphere methods use
                // InsertFeature instead.
                InsertPoint(point2, name);
                returncode = MPError.ErrorCode.MP_TASK_SUCCESS;
                // On success, the command name is reported together with its inputs; every failure
                // path in this file passes false instead.
                MeasureProCommandManager.CommandFinished("Create Projected Point", new object[] { name, featureName1, featureName2 });
            }
            catch (Exception ex)
            {
                // The message and the stack trace are both logged before the failure is reported
                // to the command manager.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished("Create Projected Point", false);
            }
            return returncode;
        }

        public MPError.ErrorCode ScriptCreatePlaneNumerical(string name, double x, double y, double z, double i, double j, double k, double length, double height, double width)
        {
            MPError.ErrorCode returncode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                API.Globals.FeatureDetails featureDetails = new API.Globals.FeatureDetails(name, API.Globals.FeatureType.Plane);
                // Numeric input has no source feature to copy a nominal type from, so the type is
                // set to Nominal here.
                featureDetails.UpdateFeatureNominalType(API.Globals.FeatureNominalType.Nominal, false);
                // (x,y,z) becomes the center and (i,j,k) the normal, passed as given without
                // normalizing; length, height and width go to the Plane3d constructor in that
                // order.
                API.Globals.Plane3d plane = new API.Globals.Plane3d(featureDetails, new API.Globals.Point3D(x, y, z), new API.Globals.SpatialVector3d(i, j, k), length, height, width);
                InsertFeature(plane, name);
                returncode = MPError.ErrorCode.MP_TASK_SUCCESS;
                // All ten inputs are passed in call order.
                MeasureProCommandManager.CommandFinished("Create Plane Numerically", new object[] { name, x, y, z, i, j, k, length, height, width });
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished("Create Plane Numerically", false);
            }
            return returncode;
        }

        public MPError.ErrorCode ScriptCreatePlaneFeature(string name, string featureName)
        {
            MPError.ErrorCode returncode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                API.Globals.FeatureDetails featureDetails = new API.Globals.FeatureDetails(name, API.Globals.FeatureType.Plane);
                // Any feature type is accepted here; the plane's center and normal come from that
                // feature's own GetCenter and GetNormal.
                API.Globals.APIFeatureBase featureBase = GetFeature(featureName);
                featureDetails.UpdateFeatureNominalType(featureBase.FeatureDetails.FeatureNominalType, false);
                // Only the first three entries are read, as length, height and width. A list with
                // fewer than three entries makes the List indexer throw
                // ArgumentOutOfRangeException, which the catch block turns into MP_TASK_FAILED.
                List<double> dimensions = GetFeatureDimensions(featureBase);
                API.Globals.Plane3d plane = new API.Globals.Plane3d(featureDetails, featureBase.GetCenter(), featureBase.GetNormal(), dimensions[0], dimensions[1], dimensions[2]);
                InsertFeature(plane, name);
                returncode = MPError.ErrorCode.MP_TASK_SUCCESS;
                MeasureProCommandManager.CommandFinished("Create 2D Feature Plane", new object[] { name, featureName });
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished("Create 2D Feature Plane", false);
            }
            return returncode;
        }

        public MPError.ErrorCode ScriptCreatePlanePointAxis(string name, string featureName1, string featureName2)
        {
            MPError.ErrorCode returncode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                API.Globals.FeatureDetails featureDetails = new API.Globals.FeatureDetails(name, API.Globals.FeatureType.Plane);
                API.Globals.PointFeature pointFeature = GetPointFeature(featureName1);
                API.Globals.APIFeatureBase apiFeatureBase = GetFeature(featureName2);
                // The nominal type comes from the point, which is the first feature, not from the
                // axis feature.
                featureDetails.UpdateFeatureNominalType(pointFeature.FeatureDetails.FeatureNominalType, false);
                // The plane's dimensions are taken from the axis feature, not from the point.
                List<double> dimensions = GetFeatureDimensions(apiFeatureBase);
                // The second feature's axis is copied into a SpatialVector3d and normalized. It
                // becomes the plane's normal, so the plane stands perpendicular to that axis and
                // passes through the point.
                API.Globals.SpatialVector3d spatialVector3D = new API.Globals.SpatialVector3d(apiFeatureBase.GetAxis().x, apiFeatureBase.GetAxis().y, apiFeatureBase.GetAxis().z).Normalized;
                API.Globals.Plane3d plane = new API.Globals.Plane3d(featureDetails, pointFeature.Center, spatialVector3D, dimensions[0], dimensions[1], dimensions[2]);
                InsertFeature(plane, name);
                returncode = MPError.ErrorCode.MP_TASK_SUCCESS;
                MeasureProCommandManager.CommandFinished("Create Plane From Point & Axis", new object[] { name, featureName1, featureName2 });
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished("Create Plane From Point & Axis", false);
            }
            return returncode;
        }

        public MPError.ErrorCode ScriptCreatePlanePointNormal(string name, string featureName1, string featureName2)
        {
            MPError.ErrorCode returncode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                API.Globals.FeatureDetails featureDetails = new API.Globals.FeatureDetails(name, API.Globals.FeatureType.Plane);
                API.Globals.PointFeature pointFeature = GetPointFeature(featureName1);
                API.Globals.APIFeatureBase apiFeatureBase = GetFeature(featureName2);
                featureDetails.UpdateFeatureNominalType(pointFeature.FeatureDetails.FeatureNominalType, false);
                List<double> dimensions = GetFeatureDimensions(apiFeatureBase);
                // Unlike the point-and-axis variant, the vector from GetNormal is used as
                // returned, with no Normalized call. The center is the point, and the sizes come
                // from the second feature.
                API.Globals.Plane3d plane = new API.Globals.Plane3d(featureDetails, pointFeature.Center, apiFeatureBase.GetNormal(), dimensions[0], dimensions[1], dimensions[2]);
                InsertFeature(plane, name);
                returncode = MPError.ErrorCode.MP_TASK_SUCCESS;
                MeasureProCommandManager.CommandFinished("Create Plane From Point & Normal", new object[] { name, featureName1, featureName2 });
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished("Create Plane From Point & Normal", false);
            }
            return returncode;
        }

        public MPError.ErrorCode ScriptCreatePlaneAverage(string name, string featureName1, string featureName2)
        {
            MPError.ErrorCode returncode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                API.Globals.FeatureDetails featureDetails = new API.Globals.FeatureDetails(name, API.Globals.FeatureType.Plane);
                // Both names must resolve to planes; the first one also supplies the nominal type.
                API.Globals.Plane3d plane1 = (API.Globals.Plane3d)GetFeature(featureName1);
                API.Globals.Plane3d plane2 = (API.Globals.Plane3d)GetFeature(featureName2);
                featureDetails.UpdateFeatureNominalType(plane1.FeatureDetails.FeatureNominalType, false);
                API.Globals.Point3D point = plane1.Center.AveragePoints(plane2.Center);
                // The combined normal from AverageNormals is normalized before the new plane is
                // built.
                API.Globals.SpatialVector3d spatialVector3D = plane1.AverageNormals(plane2.Normal).Normalized;
                // Each size is the mean of the two planes' values; lengths 10 and 20 give (10 +
                // 20) / 2 = 15.
                double length = (plane1.Length + plane2.Length) / 2;
                double height = (plane1.Height + plane2.Height) / 2;
                double width = (plane1.Width + plane2.Width) / 2;
                API.Globals.Plane3d plane = new API.Globals.Plane3d(featureDetails, point, spatialVector3D, length, height, width);
                InsertFeature(plane, name);
                returncode = MPError.ErrorCode.MP_TASK_SUCCESS;
                MeasureProCommandManager.CommandFinished("Create Average Plane", new object[] { name, featureName1, featureName2 });
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished("Create Average Plane", false);
            }
            return returncode;
        }

        public MPError.ErrorCode ScriptCreatePlaneOffset(string name, string featureName1, string featureName2, double offset)
        {
            MPError.ErrorCode returncode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                API.Globals.FeatureDetails featureDetails = new API.Globals.FeatureDetails(name, API.Globals.FeatureType.Plane);
                API.Globals.Plane3d plane1 = (API.Globals.Plane3d)GetFeature(featureName1);
                API.Globals.APIFeatureBase featureBase2 = GetFeature(featureName2);
                featureDetails.UpdateFeatureNominalType(plane1.FeatureDetails.FeatureNominalType, false);
                // The offset direction comes from the second feature through GetFeatureAxisNormal.
                // The new plane keeps the first plane's normal and sizes.
                API.Globals.Vector3D axisNormal = featureBase2.GetFeatureAxisNormal();
                // The test runs on the value cast to float, so a double too small for float, such
                // as 1e-50, rounds to 0 and is rejected as well. The test comes after both
                // lookups, so a missing feature yields MP_TASK_FAILED before a zero offset is
                // checked.
                if ((float)offset == 0) //make sure offset is not 0
                {
                    returncode = MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                    // This early return skips CommandFinished, so no success or failure is
                    // reported to the command manager for a zero offset.
                    return returncode;
                }
                // The distance is also passed as float, so precision beyond float is lost for the
                // move.
                API.Globals.Point3D point = plane1.Center.OffsetPoint(axisNormal, (float)offset);
                API.Globals.Plane3d plane = new API.Globals.Plane3d(featureDetails, point, plane1.Normal, plane1.Length, plane1.Height, plane1.Width);
                InsertFeature(plane, name);
                returncode = MPError.ErrorCode.MP_TASK_SUCCESS;
                // The reported arguments carry the original double offset, not the float value
                // that was used for the move.
                MeasureProCommandManager.CommandFinished("Create Offset Plane", new object[] { name, featureName1, featureName2, offset });
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished("Create Offset Plane", false);
            }
            return returncode;
        }

        public MPError.ErrorCode ScriptProjectPlanePlane(string name, string featureName1, string featureName2)
        {
            MPError.ErrorCode returncode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                API.Globals.FeatureDetails featureDetails = new API.Globals.FeatureDetails(name, API.Globals.FeatureType.Plane);
                API.Globals.Plane3d plane1 = (API.Globals.Plane3d)GetFeature(featureName1);
                API.Globals.Plane3d plane2 = (API.Globals.Plane3d)GetFeature(featureName2);
                featureDetails.UpdateFeatureNominalType(plane1.FeatureDetails.FeatureNominalType, false);
                // This is the same projection as for a point: num is the distance from plane1's
                // center to plane2, measured along plane2's normal. Example: plane1 center
                // (0,0,0), plane2 center (3,4,10) and normal (0,0,1) give num = 10.
                double num = (plane2.Center - plane1.Center).ToMathVector.Dot(plane2.Normal.ToMathVector());
                // The shifted center is plane1's center plus num times plane2's normal, which
                // gives (0,0,10) in the example. It lies on plane2 when that normal is unit
                // length.
                API.Globals.Vector3D vector3D = new API.Globals.Vector3D(plane1.Center.X + num * plane2.Normal.X, plane1.Center.Y + num * plane2.Normal.Y, plane1.Center.Z + num * plane2.Normal.Z);
                // Only the center moves. The normal, length, height and width are copied from
                // plane1, so the result stays parallel to plane1 rather than to plane2.
                API.Globals.Plane3d plane = new API.Globals.Plane3d(featureDetails, vector3D.ToPoint, plane1.Normal, plane1.Length, plane1.Height, plane1.Width);
                InsertFeature(plane, name);
                returncode = MPError.ErrorCode.MP_TASK_SUCCESS;
                MeasureProCommandManager.CommandFinished("Create Projected Plane", new object[] { name, featureName1, featureName2 });
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished("Create Projected Plane", false);
            }
            return returncode;
        }

        public MPError.ErrorCode ScriptCreateCircleNumerical(string name, double x, double y, double z, double i, double j, double k, double radius)
        {
            MPError.ErrorCode returncode = MPError.ErrorCode.MP_TASK_FAILED;            
            try
            {
                API.Globals.FeatureDetails featureDetails = new API.Globals.FeatureDetails(name, API.Globals.FeatureType.Circle);
                // As with numeric planes, the nominal type is set to Nominal because there is no
                // source feature.
                featureDetails.UpdateFeatureNominalType(API.Globals.FeatureNominalType.Nominal, false);
                // The center (x,y,z), the normal (i,j,k) as given, and the radius go straight to
                // the Circle3d constructor.
                API.Globals.Circle3d circle = new API.Globals.Circle3d(featureDetails, new API.Globals.Point3D(x, y, z), new API.Globals.SpatialVector3d(i, j, k), radius);
                InsertFeature(circle, name);
                returncode = MPError.ErrorCode.MP_TASK_SUCCESS;
                MeasureProCommandManager.CommandFinished("Create Circle Numerically", new object[] { name, x, y, z, i, j, k, radius });
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished("Create Circle Numerically", false);
            }
            return returncode;
        }

        public MPError.ErrorCode ScriptCreateCircleCylinder(string name, string featureName)
        {
            MPError.ErrorCode returncode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                API.Globals.FeatureDetails featureDetails = new API.Globals.FeatureDetails(name, API.Globals.FeatureType.Circle);
                // The source must be a CylinderFeature; any other type fails the cast and ends in
                // the catch block.
                API.Globals.CylinderFeature cylinderFeature = (API.Globals.CylinderFeature)GetFeature(featureName);

                featureDetails.UpdateFeatureNominalType(cylinderFeature.FeatureDetails.FeatureNominalType, false);
                // Both end circles share this normalized axis as their normal, and both use the
                // cylinder's radius.
                API.Globals.SpatialVector3d spatialVector3D = new API.Globals.SpatialVector3d(cylinderFeature.Axis.x, cylinderFeature.Axis.y, cylinderFeature.Axis.z).Normalized;
                API.Globals.Circle3d circle = new API.Globals.Circle3d(featureDetails, cylinderFeature.CircleCenter1, spatialVector3D, cylinderFeature.Radius);
                // The first circle is inserted before the second one is built. If a later step
                // throws, the method returns MP_TASK_FAILED even though this insert has already
                // run.
                InsertFeature(circle, name);
                // Second end circle, placed at CircleCenter2. Both circles are inserted under the
                // same name, each with its own details object.
                API.Globals.FeatureDetails featureDetails2 = new API.Globals.FeatureDetails(name, API.Globals.FeatureType.Circle);
                featureDetails2.UpdateFeatureNominalType(cylinderFeature.FeatureDetails.FeatureNominalType, false);
                circle = new API.Globals.Circle3d(featureDetails2, cylinderFeature.CircleCenter2, spatialVector3D, cylinderFeature.Radius);
                // The second insert uses the same name as the first, so one call adds two circles
                // under one name.
                InsertFeature(circle, name);
                returncode = MPError.ErrorCode.MP_TASK_SUCCESS;
                MeasureProCommandManager.CommandFinished("Create Cylinder Endpoint Circles", new object[] { name, featureName });
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished("Create Cylinder Endpoint Circles", false);
            }
            return returncode;
        }

        public MPError.ErrorCode ScriptCreateCircleSlot(string name, string featureName)
        {
            MPError.ErrorCode returncode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                API.Globals.FeatureDetails featureDetails = new API.Globals.FeatureDetails(name, API.Globals.FeatureType.Circle);
                // The source must be a SlotFeature, or the cast throws.
                API.Globals.SlotFeature slotFeature = (API.Globals.SlotFeature)GetFeature(featureName);

                featureDetails.UpdateFeatureNominalType(slotFeature.FeatureDetails.FeatureNominalType, false);
                // Each end circle uses the slot's normal as given and half the slot width as its
                // radius; a width of 8 gives a radius of 4.
                API.Globals.Circle3d circle = new API.Globals.Circle3d(featureDetails, slotFeature.CircleCenter1, slotFeature.Normal, slotFeature.Width / 2);
                InsertFeature(circle, name);

                // As in the cylinder case, the second circle gets its own FeatureDetails with the
                // same name and nominal type.
                API.Globals.FeatureDetails featureDetails2 = new API.Globals.FeatureDetails(name, API.Globals.FeatureType.Circle);
                featureDetails2.UpdateFeatureNominalType(slotFeature.FeatureDetails.FeatureNominalType, false);
                circle = new API.Globals.Circle3d(featureDetails2, slotFeature.CircleCenter2, slotFeature.Normal, slotFeature.Width / 2);
                InsertFeature(circle, name);
                returncode = MPError.ErrorCode.MP_TASK_SUCCESS;
                MeasureProCommandManager.CommandFinished("Create Slot Arc Circles", new object[] { name, featureName });
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished("Create Slot Arc Circles", false);
            }
            return returncode;
        }

        public MPError.ErrorCode ScriptCreateCircleAverage(string name, string featureName1, string featureName2)
        {
            MPError.ErrorCode returncode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                API.Globals.FeatureDetails featureDetails = new API.Globals.FeatureDetails(name, API.Globals.FeatureType.Circle);
                // Both names must resolve to circles; the first one also supplies the nominal
                // type.
                API.Globals.Circle3d circle1 = (API.Globals.Circle3d)GetFeature(featureName1);
                API.Globals.Circle3d circle2 = (API.Globals.Circle3d)GetFeature(featureName2);
                featureDetails.UpdateFeatureNominalType(circle1.FeatureDetails.FeatureNominalType, false);
                API.Globals.Point3D point = circle1.Center.AveragePoints(circle2.Center);
                // The radius is the plain mean; radii 3 and 5 give 4.
                double radius = (circle1.Radius + circle2.Radius) / 2;
                // The normal from the first circle's AverageNormals is normalized. The center,
                // radius and normal are each averaged on their own.
                API.Globals.SpatialVector3d spatialVector3D = circle1.AverageNormals(circle2.Normal).Normalized;
                API.Globals.Circle3d circle = new API.Globals.Circle3d(featureDetails, point, spatialVector3D, radius);
                InsertFeature(circle, name);
                returncode = MPError.ErrorCode.MP_TASK_SUCCESS;
                MeasureProCommandManager.CommandFinished("Create Average Circle", new object[] { name, featureName1, featureName2 });
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished("Create Average Circle", false);
            }
            return returncode;
        }

        public MPError.ErrorCode ScriptCreateCircleOffset(string name, string featureName1, string featureName2, double offset)
        {
            MPError.ErrorCode returncode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                API.Globals.FeatureDetails featureDetails = new API.Globals.FeatureDetails(name, API.Globals.FeatureType.Circle);
                API.Globals.Circle3d circle1 = (API.Globals.Circle3d)GetFeature(featureName1);
                API.Globals.APIFeatureBase featureBase2 = GetFeature(featureName2);
                featureDetails.UpdateFeatureNominalType(circle1.FeatureDetails.FeatureNominalType, false);
                // The direction of the shift comes from the second feature, which can be of any
                // type that GetFeatureAxisNormal supports.
                API.Globals.Vector3D axisNormal = featureBase2.GetFeatureAxisNormal();
                // As in the plane offset, the zero test uses the float value and runs after both
                // lookups. A zero offset returns MP_INPUTS_INVALID_PARAMETER without calling
                // CommandFinished.
                if ((float)offset == 0) //make sure offset is not 0
                {
                    returncode = MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                    return returncode;
                }
                API.Globals.Point3D point = circle1.Center.OffsetPoint(axisNormal, (float)offset);
                // The offset circle keeps the first circle's normal and radius; only its center
                // moves.
                API.Globals.Circle3d circle = new API.Globals.Circle3d(featureDetails, point, circle1.Normal, circle1.Radius);
                InsertFeature(circle, name);
                returncode = MPError.ErrorCode.MP_TASK_SUCCESS;
                MeasureProCommandManager.CommandFinished("Create Offset Circle", new object[] { name, featureName1, featureName2, offset });
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished("Create Offset Circle", false);
            }
            return returncode;
        }

        public MPError.ErrorCode ScriptIntersectCircle(string name, string featureName1, string featureName2)
        {
            MPError.ErrorCode returncode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                API.Globals.FeatureDetails featureDetails = new API.Globals.FeatureDetails(name, API.Globals.FeatureType.Circle);
                // circle stays null unless one of the branches below builds it, and null later
                // selects the no-intersection result.
                API.Globals.Circle3d circle = null;
                API.Globals.APIFeatureBase feature1 = GetFeature(featureName1);
                // The second feature must be a plane; the first feature's Featuretype decides
                // which branch runs.
                API.Globals.Plane3d plane = (API.Globals.Plane3d)GetFeature(featureName2);
                // The nominal type is copied from the first feature, the solid being cut.
                featureDetails.UpdateFeatureNominalType(feature1.FeatureDetails.FeatureNominalType, false);
                if (feature1.FeatureDetails.Featuretype == API.Globals.FeatureType.Sphere)
                {
                    API.Globals.Sphere sphere = (API.Globals.Sphere)feature1;
                    // For a sphere, the whole circle comes from IntersectionWith; its result must
                    // be a Circle3d or the cast throws.
                    circle = (API.Globals.Circle3d)plane.IntersectionWith(sphere);
                }
                else if (feature1.FeatureDetails.Featuretype == API.Globals.FeatureType.Cylinder)
                {
                    API.Globals.CylinderFeature cylinder = (API.Globals.CylinderFeature)feature1;
                    // The cylinder's axis is taken as the line through its two end-circle centers,
                    // and the plane is intersected with that line.
                    API.Globals.Line3d line = new API.Globals.Line3d(cylinder.CircleCenter1, cylinder.CircleCenter2);
                    API.Globals.Point3D point = (API.Globals.Point3D)plane.IntersectionWith(line);
                    // The hit is kept only when it lies within half the height of the cylinder's
                    // Center. With a height of 10, a point 4 away gives a circle, and a point 6
                    // away leaves circle null.
                    if(point.DistanceTo(cylinder.Center) <= cylinder.Height / 2)
                    {
                                            // The circle lies in the cutting plane, so it takes
                                            // the plane's normal, and its radius is the cylinder's
                                            // radius.
                                            circle = new API.Globals.Circle3d(featureDetails, point, plane.Normal, cylinder.Radius);

                    }
                }
                else if (feature1.FeatureDetails.Featuretype == API.Globals.FeatureType.Cone)
                {
                    API.Globals.ConeFeature cone = (API.Globals.ConeFeature)feature1;
                    // The cone uses the same axis line and height test as the cylinder, built from
                    // the cone's end centers.
                    API.Globals.Line3d line = new API.Globals.Line3d(cone.CircleCenter1, cone.CircleCenter2);
                    API.Globals.Point3D point = (API.Globals.Point3D)plane.IntersectionWith(line);
                    if (point.DistanceTo(cone.Center) <= cone.Height / 2)
                    {
                        // The radius is interpolated linearly along the axis, from Radius2 at
                        // CircleCenter2 to Radius1 at CircleCenter1. Example: Radius1 6, Radius2
                        // 2, centers 10 apart and a point 5 from CircleCenter2 give (6 − 2) / 10 ·
                        // 5 + 2 = 4.
                        double radius = (cone.Radius1 - cone.Radius2) / cone.CircleCenter1.DistanceTo(cone.CircleCenter2) * cone.CircleCenter2.DistanceTo(point) + cone.Radius2;
                        circle = new API.Globals.Circle3d(featureDetails, point, plane.Normal, radius);
                    }
                }
                // A first feature that is not a sphere, cylinder or cone, or a hit outside the
                // height range, reaches this point with circle null.
                if (circle != null)
                {
                    InsertFeature(circle, name);
                    returncode = MPError.ErrorCode.MP_TASK_SUCCESS;
                    MeasureProCommandManager.CommandFinished("Create Circle from Intersection", new object[] { name, featureName1, featureName2 });
                }
                else
                {
                    // No exception is involved on this path, so nothing is logged. The dedicated
                    // code lets callers tell a missed intersection apart from MP_TASK_FAILED.
                    returncode = MPError.ErrorCode.MP_FEATURE_CREATION_NO_INTERSECTION;
                    MeasureProCommandManager.CommandFinished("Create Circle from Intersection", false);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished("Create Circle from Intersection", false);
            }
            return returncode;
        }

        public MPError.ErrorCode ScriptProjectCirclePlane(string name, string featureName1, string featureName2)
        {
            MPError.ErrorCode returncode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                API.Globals.FeatureDetails featureDetails = new API.Globals.FeatureDetails(name, API.Globals.FeatureType.Circle);
                // The first name must resolve to a circle and the second to a plane, or a cast
                // throws.
                API.Globals.Circle3d circle = (API.Globals.Circle3d)GetFeature(featureName1);
                API.Globals.Plane3d plane = (API.Globals.Plane3d)GetFeature(featureName2);
                featureDetails.UpdateFeatureNominalType(circle.FeatureDetails.FeatureNominalType, false);
                // This is the same signed-distance step as in ScriptProjectPointPlane, applied to
                // the circle's center.
                double num = (plane.Center - circle.Center).ToMathVector.Dot(plane.Normal.ToMathVector());
                API.Globals.Vector3D vector3D = new API.Globals.Vector3D(circle.Center.X + num * plane.Normal.X, circle.Center.Y + num * plane.Normal.Y, circle.Center.Z + num * plane.Normal.Z);
                // The projected circle keeps its own normal and radius, not the plane's normal;
                // only its center moves onto the plane.
                API.Globals.Circle3d circle2 = new API.Globals.Circle3d(featureDetails, vector3D.ToPoint, circle.Normal, circle.Radius);
                InsertFeature(circle2, name);
                returncode = MPError.ErrorCode.MP_TASK_SUCCESS;
                MeasureProCommandManager.CommandFinished("Create Projected Circle", new object[] { name, featureName1, featureName2 });
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished("Create Projected Circle", false);
            }
            return returncode;
        }

        public MPError.ErrorCode ScriptCreateSphereNumerical(string name, double x, double y, double z, double radius)
        {
            MPError.ErrorCode returncode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                API.Globals.FeatureDetails featureDetails = new API.Globals.FeatureDetails(name, API.Globals.FeatureType.Sphere);
                featureDetails.UpdateFeatureNominalType(API.Globals.FeatureNominalType.Nominal, false);
                // The sphere is built with the parameterless constructor and filled through its
                // properties, unlike the other features, which take their details in the
                // constructor.
                API.Globals.Sphere sphere = new API.Globals.Sphere();
                API.Globals.Point3D center = new API.Globals.Point3D(x, y, z);
                sphere.Center = center;
                sphere.Radius = radius;
                // FeatureDetails, already set to Nominal, is assigned after the center and radius
                // and before InsertFeature.
                sphere.FeatureDetails = featureDetails;
                InsertFeature(sphere, name);
                returncode = MPError.ErrorCode.MP_TASK_SUCCESS;
                MeasureProCommandManager.CommandFinished("Create Sphere Numerically", new object[] { name, x, y, z, radius });
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished("Create Sphere Numerically", false);
            }
            return returncode;
        }
    }
}
