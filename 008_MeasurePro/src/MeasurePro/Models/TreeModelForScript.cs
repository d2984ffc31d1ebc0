/*
 * Builds new measurement features (spheres, slots, cones and circles) from numbers or from
 * features already in the tree, one public method per script command. Each method looks its inputs
 * up by name with GetFeature and casts them to the type it needs, gives the result a
 * FeatureDetails carrying the new name and type, computes the geometry, adds it with InsertFeature
 * and reports the outcome through MeasureProCommandManager.CommandFinished. Any exception,
 * including a failed cast when a name points at the wrong kind of feature, is logged and reported
 * as a failed command. Every method then returns MP_TASK_FAILED. Input checks that reject the
 * geometry return a more specific error code early.
 */
using API.Globals;
using MeasurePro.CommandManager;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using static MeasurePro.Utilities.ErrorHandle.MPError;

namespace MeasurePro.Models {
	public partial class TreeModel {
		/// <summary>
		/// Makes a sphere with the circle's centre and radius. Only the circle's nominal type is
		/// carried over, not its other details.
		/// </summary>
		public MPError.ErrorCode ScriptCreateSphereCircle(string name, string featureName) {

			// Starts as failure so that any exception thrown before the success assignment leaves
			// this value to be returned from the catch path.
			MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
			try {
				API.Globals.FeatureDetails feaDetails = new API.Globals.FeatureDetails(featureName: name, featuretype: API.Globals.FeatureType.Sphere);
				// If the named feature is not a Circle3d, this cast throws InvalidCastException,
				// which the catch below turns into MP_TASK_FAILED.
				API.Globals.Circle3d circle = (API.Globals.Circle3d)GetFeature(featureName);
				// The new feature takes its nominal type from the source feature rather than from
				// the Measured value passed to InsertFeature below.
				feaDetails.UpdateFeatureNominalType(circle.FeatureDetails.FeatureNominalType, false, "");
				API.Globals.Sphere sphere = new API.Globals.Sphere(circle.Center, circle.Radius, feaDetails);
				InsertFeature(sphere, name, "", API.Globals.FeatureNominalType.Measured, false, "");

				errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
				// Success is reported with the full argument list, so the command can be recorded
				// with the same inputs the script supplied.
				MeasureProCommandManager.CommandFinished("Create Sphere From Circle", new object[] { name, featureName }, true);
			}
			catch(Exception ex) {
				// Message and stack trace are logged as two separate entries before the command is
				// reported as failed, with no arguments.
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				MeasureProCommandManager.CommandFinished("Create Sphere From Circle", false);
			}
			return errorCode;
		}

		/// <summary>
		/// Centres a sphere on an existing point feature and gives it a radius from the script
		/// instead of from any geometry.
		/// </summary>
		public MPError.ErrorCode ScriptCreateSpherePointRadius(string name, string featureName, double radius) {

			MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
			try {
				API.Globals.FeatureDetails feaDetails = new API.Globals.FeatureDetails(featureName: name, featuretype: API.Globals.FeatureType.Sphere);
				API.Globals.PointFeature point = GetPointFeature(featureName);
				feaDetails.UpdateFeatureNominalType(point.FeatureDetails.FeatureNominalType, false, "");
				// The radius is narrowed to float here, so a script value such as 12.3456789 is
				// stored with float precision, roughly 12.345679.
				API.Globals.Sphere sphere = new API.Globals.Sphere(point.Center, (float)radius, feaDetails);
				InsertFeature(sphere, name, "", API.Globals.FeatureNominalType.Measured, false, "");

				errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
				MeasureProCommandManager.CommandFinished("Create Sphere From Point", new object[] { name, featureName, radius }, true);
			}
			catch(Exception ex) {
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				MeasureProCommandManager.CommandFinished("Create Sphere From Point", false);
			}
			return errorCode;
		}

		/// <summary>
		/// Combines two spheres into one whose centre comes from AveragePoints of both centres and
		/// whose radius is the arithmetic mean. For example, radii 10 and 12 give 11.
		/// </summary>
		public MPError.ErrorCode ScriptCreateSphereAverage(string name, string featureName1, string featureName2) {

			MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
			try {
				API.Globals.FeatureDetails feaDetails = new API.Globals.FeatureDetails(featureName: name, featuretype: API.Globals.FeatureType.Sphere);
				// Both inputs must be spheres. A mix such as a sphere and a circle fails the cast
				// and ends in MP_TASK_FAILED.
				API.Globals.Sphere sphere1 = (API.Globals.Sphere)GetFeature(featureName1);
				API.Globals.Sphere sphere2 = (API.Globals.Sphere)GetFeature(featureName2);
				// Only the first sphere's nominal type is used. The second sphere contributes
				// geometry only.
				feaDetails.UpdateFeatureNominalType(sphere1.FeatureDetails.FeatureNominalType, false, "");
				API.Globals.Point3D midPoint = sphere1.Center.AveragePoints(sphere2.Center);
				double radius = (sphere1.Radius + sphere2.Radius) / 2;
				API.Globals.Sphere newSphere = new API.Globals.Sphere(midPoint, radius, feaDetails);
				InsertFeature(newSphere, name, "", API.Globals.FeatureNominalType.Measured, false, "");

				errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
				MeasureProCommandManager.CommandFinished("Create Average Sphere", new object[] { name, featureName1, featureName2 }, true);
			}
			catch(Exception ex) {
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				MeasureProCommandManager.CommandFinished("Create Average Sphere", false);
			}
			return errorCode;
		}

		/// <summary>
		/// Copies a sphere and moves its centre by a signed distance along the axis or normal of a
		/// second feature, keeping the original radius.
		/// </summary>
		public MPError.ErrorCode ScriptCreateSphereOffset(string name, string featureName1, string featureName2, double offset) {

			MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
			try {
				API.Globals.FeatureDetails feaDetails = new API.Globals.FeatureDetails(featureName: name, featuretype: API.Globals.FeatureType.Sphere);
				API.Globals.Sphere sphere1 = (API.Globals.Sphere)GetFeature(featureName1);
				// The second feature may be of any type. Only its axis or normal, from
				// GetFeatureAxisNormal, is used.
				API.Globals.APIFeatureBase projectionFeature = GetFeature(featureName2);
				feaDetails.UpdateFeatureNominalType(sphere1.FeatureDetails.FeatureNominalType, false, "");
				API.Globals.Vector3D normal = projectionFeature.GetFeatureAxisNormal();
				// Zero is tested after narrowing to float. A tiny offset such as 1e-50 becomes 0
				// as a float and is rejected as an invalid parameter, like an exact 0. Both
				// lookups above have already run, so a missing or wrong-typed feature still yields
				// MP_TASK_FAILED first.
				if((float)offset==0) {
					errorCode = MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
					return errorCode;
				}
				API.Globals.Sphere sphere2 = new API.Globals.Sphere(sphere1.Center.OffsetPoint(normal, (float)offset), sphere1.Radius, feaDetails);
				InsertFeature(sphere2, name, "", API.Globals.FeatureNominalType.Measured, false, "");

				errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
				MeasureProCommandManager.CommandFinished("Create Offset Sphere", new object[] { name, featureName1, featureName2, offset }, true);
			}
			catch(Exception ex) {
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				MeasureProCommandManager.CommandFinished("Create Offset Sphere", false);
			}
			return errorCode;
		}

		/// <summary>
		/// Produces a circle, not a sphere, by moving the sphere's centre onto the plane and
		/// intersecting the plane with that moved sphere.
		/// </summary>
		public MPError.ErrorCode ScriptProjectSpherePlane(string name, string featureName1, string featureName2) {

			MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
			try {
				// The details are typed as a Circle because the inserted result is the
				// intersection circle.
				API.Globals.FeatureDetails feaDetails = new API.Globals.FeatureDetails(featureName: name, featuretype: API.Globals.FeatureType.Circle);
				API.Globals.Sphere sphere = (API.Globals.Sphere)GetFeature(featureName1);
				API.Globals.Plane3d plane = (API.Globals.Plane3d)GetFeature(featureName2);
				feaDetails.UpdateFeatureNominalType(sphere.FeatureDetails.FeatureNominalType, false, "");

				// num is the signed distance from the sphere centre to the plane along the plane
				// normal, measured when that normal has unit length. For example, a plane centred
				// at (0,0,5) with normal (0,0,1) and a sphere centre at (1,2,0) give num = 5.
				var num = (plane.Center - sphere.Center).ToMathVector.Dot(plane.Normal.ToMathVector());
				// Stepping num along the normal lands on the foot of the perpendicular. Continuing
				// the example, (1,2,0) moves to (1,2,5).
				API.Globals.Vector3D centerOnPlane = new Vector3D(sphere.Center.X + (num * plane.Normal.X), sphere.Center.Y + (num * plane.Normal.Y), sphere.Center.Z + (num * plane.Normal.Z));
				// This helper sphere is built without feature details. It only exists to be
				// intersected and is never inserted.
				API.Globals.Sphere sphereOnPlane = new Sphere(centerOnPlane.ToPoint, sphere.Radius);
				// If the intersection is anything other than a Circle3d, the cast throws and the
				// command fails.
				API.Globals.Circle3d circle = (Circle3d)plane.IntersectionWith(sphereOnPlane);
				// The intersection result replaces its own details with the new name, type and
				// copied nominal type before insertion.
				circle.FeatureDetails = feaDetails;
				InsertFeature(circle, name, "", API.Globals.FeatureNominalType.Measured, false, "");

				errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
				MeasureProCommandManager.CommandFinished("Project Sphere To Plane", new object[] { name, featureName1, featureName2 }, true);
			}
			catch(Exception ex) {
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				MeasureProCommandManager.CommandFinished("Project Sphere To Plane", false);
			}
			return errorCode;
		}
		/// <summary>
		/// Creates a slot entirely from script numbers: a centre (x, y, z), a direction (i, j, k),
		/// a second vector (l, m, n), an overall length and a width.
		/// </summary>
		public MPError.ErrorCode ScriptCreateSlotNumerical(string name, double x, double y, double z, double i, double j, double k, double l, double m, double n, double length, double width) {
			MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
			try {
				// The nominal type is fixed to Nominal because no source feature exists to copy it
				// from.
				API.Globals.FeatureDetails feaDetails = new API.Globals.FeatureDetails(featureName: name, featuretype: API.Globals.FeatureType.Slot);
				feaDetails.UpdateFeatureNominalType(API.Globals.FeatureNominalType.Nominal, false, "");
				// The length handed to the constructor is the script length minus the width. For
				// example, length 50 and width 10 pass 40.
				API.Globals.SlotFeature slot = new API.Globals.SlotFeature(
                    feaDetails,
                    new API.Globals.Point3D(x, y, z),
                    new API.Globals.Vector3D(i, j, k),
                    new API.Globals.SpatialVector3d(l, m, n),
                    length - width, width);
				InsertFeature(slot, name, "", API.Globals.FeatureNominalType.Measured, false, "");

				errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
				MeasureProCommandManager.CommandFinished("Create Slot Numerically", new object[] { name, x, y, z, i, j, k, l, m, n, length, width }, true);
			}
			catch(Exception ex) {
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				MeasureProCommandManager.CommandFinished("Create Slot Numerically", false);
			}
			return errorCode;
		}
		/// <summary>
		/// Builds a slot spanning two circles. The circles must lie in nearly the same plane and
		/// face nearly the same way.
		/// </summary>
		public MPError.ErrorCode ScriptCreateSlotCircles(string name, string featureName1, string featureName2) {
			MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
			try {
				API.Globals.FeatureDetails feaDetails = new API.Globals.FeatureDetails(featureName: name, featuretype: API.Globals.FeatureType.Slot);
				API.Globals.Circle3d circle1 = (API.Globals.Circle3d)GetFeature(featureName1);
				API.Globals.Circle3d circle2 = (API.Globals.Circle3d)GetFeature(featureName2);
				feaDetails.UpdateFeatureNominalType(circle1.FeatureDetails.FeatureNominalType, false, "");
				// The centre-to-centre vector is not normalised, so this is a distance limit along
				// the first circle's normal, in model units when that normal has unit length. For
				// example, centres (0,0,0) and (30,0,0.3) with normal (0,0,1) give 0.3, which is
				// above 0.2, so they are rejected as out of line.
				if(Math.Abs(circle1.Normal.Dot(circle2.Center.ToVector - circle1.Center.ToVector)) > 0.2) {
					errorCode = MPError.ErrorCode.MP_FEATURE_CREATION_FEATURE_OUT_OF_LINE;
					return errorCode;
				}
				API.Globals.Point3D midPoint = circle1.Center.AveragePoints(circle2.Center);
				// For unit normals, 0.8 is the cosine of about 36.87 degrees. Normals further
				// apart than that in either direction are rejected. Opposite-facing normals pass
				// because of Math.Abs.
				if(Math.Abs(circle1.Normal.Dot(circle2.Normal)) < 0.8) {
					errorCode = MPError.ErrorCode.MP_FEATURE_CREATION_FEATURE_OUT_OF_LINE;
					return errorCode;
				}
				API.Globals.SpatialVector3d normal = circle1.AverageNormals(circle2.Normal).Normalized;
				// The axis runs from the second circle's centre toward the first. Swapping the two
				// feature names reverses it.
				API.Globals.Vector3D axis = new Vector3D(circle1.Center.X - circle2.Center.X, circle1.Center.Y - circle2.Center.Y, circle1.Center.Z - circle2.Center.Z).Normalized;
				// The larger radius sets the width, so radii 4 and 5 give a slot width of 10.
				double radius = Math.Max(circle1.Radius, circle2.Radius);
				// The centre-to-centre distance becomes the slot length as it is, unlike the
				// numerical method, which subtracts the width.
				double length = circle1.Center.DistanceTo(circle2.Center);
				API.Globals.SlotFeature slot = new SlotFeature(feaDetails, midPoint, axis, normal, length, radius * 2);
				InsertFeature(slot, name, "", API.Globals.FeatureNominalType.Measured, false, "");

				errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
				MeasureProCommandManager.CommandFinished("Create Slot From Circles", new object[] { name, featureName1, featureName2 }, true);
			}
			catch(Exception ex) {
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				MeasureProCommandManager.CommandFinished("Create Slot From Circles", false);
			}
			return errorCode;
		}
		/// <summary>
		/// Merges two slots into one. Centre, normal and axis come from the averaging helpers, and
		/// length and width are arithmetic means.
		/// </summary>
		public MPError.ErrorCode ScriptCreateSlotAverage(string name, string featureName1, string featureName2) {

			MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
			try {
				API.Globals.FeatureDetails feaDetails = new API.Globals.FeatureDetails(featureName: name, featuretype: API.Globals.FeatureType.Slot);
				API.Globals.SlotFeature slot1 = (API.Globals.SlotFeature)GetFeature(featureName1);
				API.Globals.SlotFeature slot2 = (API.Globals.SlotFeature)GetFeature(featureName2);
				feaDetails.UpdateFeatureNominalType(slot1.FeatureDetails.FeatureNominalType, false, "");
				API.Globals.Point3D center = slot1.Center.AveragePoints(slot2.Center);
				// Averaged normals and axes are renormalised so that the new slot gets unit
				// direction vectors.
				API.Globals.SpatialVector3d normal = slot1.AverageNormals(slot2.Normal).Normalized;
				API.Globals.Vector3D axis = slot1.AverageAxis(slot2.Axis).Normalized;
				// Plain means of the two slots. Lengths 40 and 60 with widths 8 and 12 give length
				// 50 and width 10.
				var length = (slot1.Length + slot2.Length) / 2;
				var width = (slot1.Width + slot2.Width) / 2;
				API.Globals.SlotFeature newSlot = new API.Globals.SlotFeature(feaDetails, center, axis, normal, length, width);
				InsertFeature(newSlot, name, "", API.Globals.FeatureNominalType.Measured, false, "");
				errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
				MeasureProCommandManager.CommandFinished("Create Average Slot", new object[] { name, featureName1, featureName2 }, true);
			}
			catch(Exception ex) {
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				MeasureProCommandManager.CommandFinished("Create Average Slot", false);
			}
			return errorCode;
		}

		/// <summary>
		/// Copies a slot with its centre shifted along another feature's axis or normal. Axis,
		/// normal, length and width are copied unchanged.
		/// </summary>
		public MPError.ErrorCode ScriptCreateSlotOffset(string name, string featureName1, string featureName2, double offset) {

			MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
			try {
				API.Globals.FeatureDetails feaDetails = new API.Globals.FeatureDetails(featureName: name, featuretype: API.Globals.FeatureType.Slot);
				API.Globals.SlotFeature slot = (API.Globals.SlotFeature)GetFeature(featureName1);
				API.Globals.APIFeatureBase projectionFeature = GetFeature(featureName2);
				feaDetails.UpdateFeatureNominalType(slot.FeatureDetails.FeatureNominalType, false, "");
				API.Globals.Vector3D normal = projectionFeature.GetFeatureAxisNormal();
				// The zero check follows the same float narrowing as the sphere offset, so offsets
				// that round to 0 as a float are refused.
				if((float)offset == 0) {
					errorCode = MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
					return errorCode;
				}
				API.Globals.Point3D newCenter = slot.Center.OffsetPoint(normal, (float)offset);
				API.Globals.SlotFeature newSlot = new API.Globals.SlotFeature(feaDetails, newCenter, slot.Axis, slot.Normal, slot.Length, slot.Width);
				InsertFeature(newSlot, name, "", API.Globals.FeatureNominalType.Measured, false, "");

				errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
				MeasureProCommandManager.CommandFinished("Create Offset Slot", new object[] { name, featureName1, featureName2, offset }, true);
			}
			catch(Exception ex) {
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				MeasureProCommandManager.CommandFinished("Create Offset Slot", false);
			}
			return errorCode;
		}

		/// <summary>
		/// Drops the slot's centre perpendicularly onto the plane and keeps every other slot
		/// property. The result is still a slot, unlike the sphere and cone projections, which
		/// yield circles.
		/// </summary>
		public MPError.ErrorCode ScriptProjectSlotPlane(string name, string featureName1, string featureName2) {
			MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
			try {
				API.Globals.FeatureDetails feaDetails = new API.Globals.FeatureDetails(featureName: name, featuretype: API.Globals.FeatureType.Slot);
				API.Globals.SlotFeature slot = (API.Globals.SlotFeature)GetFeature(featureName1);
				API.Globals.Plane3d plane = (API.Globals.Plane3d)GetFeature(featureName2);
				feaDetails.UpdateFeatureNominalType(slot.FeatureDetails.FeatureNominalType, false, "");

				// The same signed-distance step as the sphere projection. A slot centred at
				// (0,0,2) and a plane through (0,0,0) with normal (0,0,1) give d = -2, and the
				// centre moves to (0,0,0).
				var d = (plane.Center - slot.Center).ToMathVector.Dot(plane.Normal.ToMathVector());
				API.Globals.Vector3D projectedCenter = new Vector3D(slot.Center.X + (d * plane.Normal.X), slot.Center.Y + (d * plane.Normal.Y), slot.Center.Z + (d * plane.Normal.Z));
				// The slot's own axis and normal are reused, so a slot tilted against the plane
				// keeps its tilt after its centre moves.
				API.Globals.SlotFeature newSlot = new API.Globals.SlotFeature(feaDetails, projectedCenter.ToPoint, slot.Axis, slot.Normal, slot.Length, slot.Width);
				InsertFeature(newSlot, name, "", API.Globals.FeatureNominalType.Measured, false, "");

				errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
				MeasureProCommandManager.CommandFinished("Create Projected Slot", new object[] { name, featureName1, featureName2 }, true);
			}
			catch(Exception ex) {
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				MeasureProCommandManager.CommandFinished("Create Projected Slot", false);
			}
			return errorCode;
		}

		/// <summary>
		/// Creates a cone from a centre (x, y, z), an axis direction (i, j, k), two radii and a
		/// height, all supplied by the script.
		/// </summary>
		public MPError.ErrorCode ScriptCreateConeNumerical(string name, double x, double y, double z, double i, double j, double k, double radius1, double radius2, double height) {
			MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
			try {
				API.Globals.FeatureDetails feaDetails = new API.Globals.FeatureDetails(featureName: name, featuretype: API.Globals.FeatureType.Cone);
				// As with the numerical slot, there is no source feature, so the nominal type is
				// fixed to Nominal.
				feaDetails.UpdateFeatureNominalType(API.Globals.FeatureNominalType.Nominal, false, "");
				API.Globals.ConeFeature cone = new API.Globals.ConeFeature(
                    feaDetails,
                    new API.Globals.Point3D(x, y, z),
                    new API.Globals.Vector3D(i, j, k),
                    radius1, radius2, height);
				InsertFeature(cone, name, "", API.Globals.FeatureNominalType.Measured, false, "");

				errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
				MeasureProCommandManager.CommandFinished("Create Cone Numerically", new object[] { name, x, y, z, i, j, k, radius1, radius2, height }, true);
			}
			catch(Exception ex) {
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				MeasureProCommandManager.CommandFinished("Create Cone Numerically", false);
			}
			return errorCode;
		}
		/// <summary>
		/// Builds a cone between two circles. The first circle supplies radius1 and the second
		/// radius2, and the cone is centred midway between them.
		/// </summary>
		public MPError.ErrorCode ScriptCreateConeTwoCircle(string name, string featureName1, string featureName2) {
			MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
			try {
				API.Globals.FeatureDetails feaDetails = new API.Globals.FeatureDetails(featureName: name, featuretype: API.Globals.FeatureType.Cone);
				API.Globals.Circle3d circle1 = (API.Globals.Circle3d)GetFeature(featureName1);
				API.Globals.Circle3d circle2 = (API.Globals.Circle3d)GetFeature(featureName2);
				feaDetails.UpdateFeatureNominalType(circle1.FeatureDetails.FeatureNominalType, false, "");

				// The centre-to-centre vector is normalised, so this 0.8 limit depends only on how
				// well each normal lines up with the line joining the centres.
				var centreDir = (circle2.Center.ToVector - circle1.Center.ToVector).Normalized;
				// Each normal is compared with the same normalised centre line, so both circles
				// must sit roughly square to it.
				double dot1 = Math.Abs(circle1.Normal.Dot(centreDir));
				double dot2 = Math.Abs(circle2.Normal.Dot(centreDir));
				// For unit normals, 0.8 allows up to about 36.87 degrees between either normal and
				// the centre line. Either circle failing is enough to reject the pair.
				if(dot1 < 0.8 || dot2 < 0.8) {
					errorCode = MPError.ErrorCode.MP_FEATURE_CREATION_FEATURE_OUT_OF_LINE;
					return errorCode;
				}

				API.Globals.Point3D midPoint = circle1.Center.AveragePoints(circle2.Center);
				// The axis points from the second circle's centre toward the first. For centres
				// (0,0,0) and (0,0,20) it is (0,0,-1), the midpoint is (0,0,10) and the height is
				// 20.
				API.Globals.Vector3D axis = new Vector3D(circle1.Center.X - circle2.Center.X, circle1.Center.Y - circle2.Center.Y, circle1.Center.Z - circle2.Center.Z).Normalized;
				double height = circle1.Center.DistanceTo(circle2.Center);
				API.Globals.ConeFeature cone = new ConeFeature(feaDetails, midPoint, axis, circle1.Radius, circle2.Radius, height);
				InsertFeature(cone, name, "", API.Globals.FeatureNominalType.Measured, false, "");

				errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
				MeasureProCommandManager.CommandFinished("Create Cone From Circles", new object[] { name, featureName1, featureName2 }, true);
			}
			catch(Exception ex) {
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				MeasureProCommandManager.CommandFinished("Create Cone From Circles", false);
			}
			return errorCode;
		}

		/// <summary>
		/// Turns a line segment into a cone centred on the segment's midpoint, with the segment
		/// length as height and the script's two radii.
		/// </summary>
		public MPError.ErrorCode ScriptCreateConeLineSlope(string name, string featureName, double radius1, double radius2) {
			MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
			try {
				API.Globals.FeatureDetails feaDetails = new API.Globals.FeatureDetails(featureName: name, featuretype: API.Globals.FeatureType.Cone);
				API.Globals.Segment3d segment = (API.Globals.Segment3d)GetFeature(featureName);
				feaDetails.UpdateFeatureNominalType(segment.FeatureDetails.FeatureNominalType, false, "");

				API.Globals.Point3D midPoint = segment.Point1.AveragePoints(segment.Point2);
				// The axis points from Point2 toward Point1, matching the circle-based cone, where
				// the first input sits at the head of the axis.
				API.Globals.Vector3D axis = new Vector3D(segment.Point1.X - segment.Point2.X, segment.Point1.Y - segment.Point2.Y, segment.Point1.Z - segment.Point2.Z).Normalized;
				double height = segment.Point1.DistanceTo(segment.Point2);
				// Both radii are narrowed to float before reaching the constructor, while the
				// height stays double.
				API.Globals.ConeFeature cone = new ConeFeature(feaDetails, midPoint, axis, (float)radius1, (float)radius2, height);
				InsertFeature(cone, name, "", API.Globals.FeatureNominalType.Measured, false, "");

				errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
				MeasureProCommandManager.CommandFinished("Create Cone From Line", new object[] { name, featureName, radius1, radius2 }, true);
			}
			catch(Exception ex) {
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				MeasureProCommandManager.CommandFinished("Create Cone From Line", false);
			}
			return errorCode;
		}
		/// <summary>
		/// Averages two cones. Each radius is paired with the same-numbered radius of the other
		/// cone, and the centre and axis come from the averaging helpers.
		/// </summary>
		public MPError.ErrorCode ScriptCreateConeAverage(string name, string featureName1, string featureName2) {

			MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
			try {
				API.Globals.FeatureDetails feaDetails = new API.Globals.FeatureDetails(featureName: name, featuretype: API.Globals.FeatureType.Cone);
				API.Globals.ConeFeature cone1 = (API.Globals.ConeFeature)GetFeature(featureName1);
				API.Globals.ConeFeature cone2 = (API.Globals.ConeFeature)GetFeature(featureName2);
				feaDetails.UpdateFeatureNominalType(cone1.FeatureDetails.FeatureNominalType, false, "");
				API.Globals.Point3D center = cone1.Center.AveragePoints(cone2.Center);
				API.Globals.Vector3D axis = cone1.AverageAxis(cone2.Axis).Normalized;
				// Radius1 values are averaged together and Radius2 values together. For example, 6
				// and 8 give 7, and heights 10 and 14 give 12.
				var topRadius = (cone1.Radius1 + cone2.Radius1) / 2;
				var bottomRadius = (cone1.Radius2 + cone2.Radius2) / 2;
				var height = (cone1.Height + cone2.Height) / 2;
				API.Globals.ConeFeature newCone = new API.Globals.ConeFeature(feaDetails, center, axis, topRadius, bottomRadius, height);
				InsertFeature(newCone, name, "", API.Globals.FeatureNominalType.Measured, false, "");

				errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
				MeasureProCommandManager.CommandFinished("Create Average Cone", new object[] { name, featureName1, featureName2 }, true);
			}
			catch(Exception ex) {
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				MeasureProCommandManager.CommandFinished("Create Average Cone", false);
			}
			return errorCode;
		}

		/// <summary>
		/// Copies a cone with its centre moved along another feature's axis or normal. The radii,
		/// height and axis stay the same.
		/// </summary>
		public MPError.ErrorCode ScriptCreateConeOffset(string name, string featureName1, string featureName2, double offset) {
			MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
			try {
				API.Globals.FeatureDetails feaDetails = new API.Globals.FeatureDetails(featureName: name, featuretype: API.Globals.FeatureType.Cone);
				API.Globals.ConeFeature cone = (API.Globals.ConeFeature)GetFeature(featureName1);
				API.Globals.APIFeatureBase projectionFeature = GetFeature(featureName2);
				feaDetails.UpdateFeatureNominalType(cone.FeatureDetails.FeatureNominalType, false, "");
				API.Globals.Vector3D normal = projectionFeature.GetFeatureAxisNormal();
				// An offset that becomes 0 as a float is rejected before any new cone is built.
				if((float)offset == 0) {
					errorCode = MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
					return errorCode;
				}
				API.Globals.Point3D newCenter = cone.Center.OffsetPoint(normal, (float)offset);
				API.Globals.ConeFeature newCone = new API.Globals.ConeFeature(feaDetails, newCenter, cone.Axis, cone.Radius1, cone.Radius2, cone.Height);
				InsertFeature(newCone, name, "", API.Globals.FeatureNominalType.Measured, false, "");

				errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
				MeasureProCommandManager.CommandFinished("Create Offset Cone", new object[] { name, featureName1, featureName2, offset }, true);
			}
			catch(Exception ex) {
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				MeasureProCommandManager.CommandFinished("Create Offset Cone", false);
			}
			return errorCode;
		}

		/// <summary>
		/// Finds the circle where a plane cuts the cone. The cone is first moved so that its centre
		/// lies on the plane, then the radius is interpolated along the axis.
		/// </summary>
		public MPError.ErrorCode ScriptProjectConePlane(string name, string featureName1, string featureName2) {
			MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
			try {
				API.Globals.FeatureDetails feaDetails = new API.Globals.FeatureDetails(featureName: name, featuretype: API.Globals.FeatureType.Circle);
				API.Globals.ConeFeature cone = (API.Globals.ConeFeature)GetFeature(featureName1);
				API.Globals.Plane3d plane = (API.Globals.Plane3d)GetFeature(featureName2);
				feaDetails.UpdateFeatureNominalType(cone.FeatureDetails.FeatureNominalType, false, "");

				// The same signed distance used by the other projections moves the cone centre
				// onto the plane.
				var d = (plane.Center - cone.Center).ToMathVector.Dot(plane.Normal.ToMathVector());
				API.Globals.Vector3D coneCenterInPlane = new Vector3D(cone.Center.X + (d * plane.Normal.X), cone.Center.Y + (d * plane.Normal.Y), cone.Center.Z + (d * plane.Normal.Z));

				// This cone has no feature details. It only supplies the two axis end points and
				// is never inserted.
				API.Globals.ConeFeature newCone = new API.Globals.ConeFeature(coneCenterInPlane.ToPoint, cone.Axis, cone.Radius1, cone.Radius2, cone.Height);
				// The line through the two axis end points is the cone's axis, which is
				// intersected with the plane next.
				API.Globals.Line3d segment = new Line3d(newCone.CircleCenter1, newCone.CircleCenter2);

				// If the plane returns anything other than a Point3D, for example when the axis
				// runs parallel to it, the cast throws and the command fails.
				API.Globals.Point3D projectedCenter = (API.Globals.Point3D)plane.IntersectionWith(segment);
				// A circle is inserted only when the intersection lies within half the height of
				// the moved cone's centre, that is, between the cone's two ends.
				if(projectedCenter.DistanceTo(newCone.Center) <= newCone.Height / 2) {
					// The radius changes linearly from Radius2 at CircleCenter2 to Radius1 at
					// CircleCenter1. With Radius1 = 6, Radius2 = 2, ends 10 apart and the point 5
					// from CircleCenter2, the result is (4/10)*5 + 2 = 4.
					var radius = (newCone.Radius1 - newCone.Radius2) / newCone.CircleCenter1.DistanceTo(newCone.CircleCenter2) * newCone.CircleCenter2.DistanceTo(projectedCenter) + newCone.Radius2;
					// The circle takes the plane's normal rather than the cone axis, so it lies
					// flat in the plane even when the cone is tilted against it.
					API.Globals.Circle3d circle = new Circle3d(feaDetails, projectedCenter, plane.Normal, radius);
					InsertFeature(circle, name, "", API.Globals.FeatureNominalType.Measured, false, "");
				}

				errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
				MeasureProCommandManager.CommandFinished("Project Cone To Plane", new object[] { name, featureName1, featureName2 }, true);
			}
			catch(Exception ex) {
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				MeasureProCommandManager.CommandFinished("Project Cone To Plane", false);
			}
			return errorCode;
		}
	}
}
