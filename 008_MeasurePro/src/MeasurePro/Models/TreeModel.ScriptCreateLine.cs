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
    /// Script command for create line in MeasurePro
    ///</summary>
    public partial class TreeModel
    {

        /// <summary>
        /// Script command for creating line numerically
        /// </summary>
        /// <param name="name">The name of new line feature</param>
        /// <param name="x">The x value of starting point of the line</param>
        /// <param name="y">The y value of starting point of the line</param>
        /// <param name="z">The z value of starting point of the line</param>
        /// <param name="i">The x value of ending point of the line </param>
        /// <param name="j">The y value of ending point of the line</param>
        /// <param name="k">The z value of ending point of the line</param>
        /// <returns>the error code for the command</returns>
        public MPError.ErrorCode ScriptCreateLineNumerical(string name, double x, double y, double z, double i, double j, double k)
        {
            MPError.ErrorCode error = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                // Here i, j and k are the end point coordinates, not a direction.
                FeatureDetails featureDetails = new FeatureDetails(name, FeatureType.Line);
                // Typed-in coordinates are marked nominal.
                featureDetails.UpdateFeatureNominalType(FeatureNominalType.Nominal, false, "");

                //CreateFeature
                Point3D m = new Point3D(x, y, z);
                Point3D n = new Point3D(i, j, k);
                // Equal end points are not checked here, unlike the two-point command.
                Segment3d apiLine = new Segment3d(featureDetails, m, n);
                InsertFeature(apiLine, name, "", FeatureNominalType.Measured, false);

                //Finish
                error = MPError.ErrorCode.MP_TASK_SUCCESS;
                MeasureProCommandManager.CommandFinished("Create Line Numerically", new object[] { name, x, y, z, i, j, k }, true);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                // On an exception this reports finished with true, while the method returns
                // failure.
                MeasureProCommandManager.CommandFinished("Create Line Numerically", true);
            }
            return error;
        }

        /// <summary>
        /// Script command for creating line features(two point)
        /// </summary>
        /// <param name="name">The name of the new line feature </param>
        /// <param name="featureName1">The name of the first feature for constructing the line</param>
        /// <param name="featureName2">The name of the second feature for constructing the line</param>
        /// <returns>the error code for the command</returns>
        public MPError.ErrorCode ScriptCreateLineTwoPoints(string name, string featureName1, string featureName2)
        {
            MPError.ErrorCode error = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                //Gather Data
                FeatureDetails featureDetails = new FeatureDetails(name, FeatureType.Line);
                PointFeature feature1 = GetPointFeature(featureName1);
                PointFeature feature2 = GetPointFeature(featureName2);
                featureDetails.UpdateFeatureNominalType(feature1.FeatureDetails.FeatureNominalType, false, "");
                

                // Coincident points are refused with a distinct error code, using an exact zero
                // compare. Nearly equal points pass. No completion is reported.
                if (feature1.DistanceTo(feature2) == 0)
                {
                    error = MPError.ErrorCode.MP_FEATURE_CREATION_SAME_VALUES;
                    return error;
                }

                //CreateFeature
                Segment3d apiLine = new Segment3d(featureDetails, feature1.Center, feature2.Center);
                InsertFeature(apiLine, name, "", FeatureNominalType.Measured, false);

                //Finish
                error = MPError.ErrorCode.MP_TASK_SUCCESS;
                MeasureProCommandManager.CommandFinished("Create Line From Points", new object[] { name, featureName1, featureName2 }, true);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished("Create Line From Points", false);
            }
            return error;
        }

        /// <summary>
        /// Script command for creating line features from axis
        /// </summary>
        /// <param name="name">The name of the new line feature</param>
        /// <param name="featureName">The name of the feature for constructing the line</param>
        /// <returns>the error code for the command</returns>
        public MPError.ErrorCode ScriptCreateLineAxis(string name, string featureName)
        {
            MPError.ErrorCode error = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                //Gather Data
                FeatureDetails featureDetails = new FeatureDetails(name, FeatureType.Line);
                APIFeatureBase feature = GetFeature(featureName);//cylinder object
                Segment3d lineOut = null;
                // Only cylinder, cone and slot are handled. Any other type leaves lineOut null and
                // gives failure.
                if (feature.FeatureDetails.Featuretype == FeatureType.Cylinder)
                {
                    CylinderFeature featureAfterCast = (CylinderFeature)feature;
                    featureDetails.UpdateFeatureNominalType(featureAfterCast.FeatureDetails.FeatureNominalType, false, "");

                    //CreateFeature
                    lineOut = new Segment3d(featureDetails, featureAfterCast.CircleCenter1, featureAfterCast.CircleCenter2);
                }
                else if (feature.FeatureDetails.Featuretype == FeatureType.Cone)
                {
                    ConeFeature featureAfterCast = (ConeFeature)feature;
                    featureDetails.UpdateFeatureNominalType(featureAfterCast.FeatureDetails.FeatureNominalType, false, "");

                    //CreateFeature
                    lineOut = new Segment3d(featureDetails, featureAfterCast.CircleCenter1, featureAfterCast.CircleCenter2);
                }
                else if (feature.FeatureDetails.Featuretype == FeatureType.Slot)
                {
                    SlotFeature featureAfterCast = (SlotFeature)feature;
                    featureDetails.UpdateFeatureNominalType(featureAfterCast.FeatureDetails.FeatureNominalType, false, "");

                    //CreateFeature
                    lineOut = new Segment3d(featureDetails, featureAfterCast.CircleCenter1, featureAfterCast.CircleCenter2);
                }



                // An unsupported type reports failure and returns MP_TASK_FAILED.
                if (lineOut != null)
                {
                    //Insert the Feature with API command
                    InsertFeature(lineOut, name, "", FeatureNominalType.Measured, false);

                    //Finish
                    error = MPError.ErrorCode.MP_TASK_SUCCESS;
                    MeasureProCommandManager.CommandFinished("Create Line From Axis", new object[] { name, featureName }, true);
                }
                else
                {
                    MeasureProCommandManager.CommandFinished("Create Line From Axis", false);
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished("Create Line From Axis", false);
            }

            return error;
        }

        /// <summary>
        /// Script command for creating line features from normal
        /// </summary>
        /// <param name="name">The name of the new line feature</param>
        /// <param name="featureName">The name of the feature for constructing the line</param>
        /// <param name="length">The length of the line</param>
        /// <returns>the error code for the command</returns>
        public MPError.ErrorCode ScriptCreateLineNormal(string name, string featureName, double length)
        {
            MPError.ErrorCode error = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                //Gather Data
                FeatureDetails featureDetails = new FeatureDetails(name, FeatureType.Line);
                APIFeatureBase feature = GetFeature(featureName);
                featureDetails.UpdateFeatureNominalType(feature.FeatureDetails.FeatureNominalType, false, "");

                Vector3D normal = feature.GetFeatureAxisNormal();
                // Zero length is refused. Negative length is allowed and gives a line opposite to
                // the normal.
                if ((float)length == 0)
                {
                    error = MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                    return error;
                }
                // GetCenter is called again for the segment start below, so both calls must return
                // the same point.
                Point3D coord2 = feature.GetCenter().OffsetPoint(normal, (float)length);

                //CreateFeature
                Segment3d lineOut = new Segment3d(featureDetails, feature.GetCenter(), coord2);

                //Insert
                InsertFeature(lineOut, name, "", FeatureNominalType.Measured, false);

                //Finish
                error = MPError.ErrorCode.MP_TASK_SUCCESS;
                MeasureProCommandManager.CommandFinished("Create Line From Normal", new object[] { name, featureName, length }, true);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                // On an exception this reports finished with true, while the returned code stays
                // failure.
                MeasureProCommandManager.CommandFinished("Create Line From Normal", true);
            }
            return error;
        }

        /// <summary>
        /// Script command for creating line features(average)
        /// </summary>
        /// <param name="name">The name of the new line feature</param>
        /// <param name="featureName1">The name of the first feature for constructing the line</param>
        /// <param name="featureName2">The name of the second feature for constructing the line</param>
        /// <returns>the error code for the command</returns>
        public MPError.ErrorCode ScriptCreateLineAverage(string name, string featureName1, string featureName2)
        {
            MPError.ErrorCode error = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                //Gather Data
                FeatureDetails featureDetails = new FeatureDetails(name, FeatureType.Line);
                // Both features must be segments. End points are paired by order, Point1 with
                // Point1, so opposite directions collapse toward the midpoints.
                Segment3d feature1 = (Segment3d)GetFeature(featureName1);
                Segment3d feature2 = (Segment3d)GetFeature(featureName2);
                featureDetails.UpdateFeatureNominalType(feature1.FeatureDetails.FeatureNominalType, false, "");
                
                

                //CreateFeature
                Point3D n = feature1.Point1.AveragePoints(feature2.Point1);
                Point3D m = feature1.Point2.AveragePoints(feature2.Point2);
                Segment3d result = new Segment3d(featureDetails, n, m);
                //Insert
                InsertFeature(result, name, "", FeatureNominalType.Measured, false);

                //Finish
                error = MPError.ErrorCode.MP_TASK_SUCCESS;
                MeasureProCommandManager.CommandFinished("Create Average Line", new object[] { name, featureName1, featureName2 }, true);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                // On an exception this reports finished with true, while the returned code stays
                // failure.
                MeasureProCommandManager.CommandFinished("Create Average Line", true);
            }

            return error;
        }

        /// <summary>
        /// Script command for creating line features(offset)
        /// </summary>
        /// <param name="name">The name of the new line feature</param>
        /// <param name="featureName1">The name of the first feature for constructing the Line</param>
        /// <param name="featureName2">The name of the second feature for constructing the Line</param>
        /// <param name="offset">The value offseted</param>
        /// <returns>the error code for the command</returns>
        public MPError.ErrorCode ScriptCreateLineOffset(string name, string featureName1, string featureName2, double offset)
        {
            MPError.ErrorCode error = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                //Gather Data
                FeatureDetails featureDetails = new FeatureDetails(name, FeatureType.Line);
                Segment3d feature1 = (Segment3d)GetFeature(featureName1);
                APIFeatureBase feature2 = GetFeature(featureName2);//direction
                featureDetails.UpdateFeatureNominalType(feature1.FeatureDetails.FeatureNominalType, false, "");
                

                Vector3D normal = feature2.GetFeatureAxisNormal();
                // Both end points move by the same amount along the direction, so the length and
                // direction of the line are kept.
                Point3D n = feature1.Point1.OffsetPoint(normal, (float)offset);
                Point3D m = feature1.Point2.OffsetPoint(normal, (float)offset);


                //CreateFeature
                if ((float)offset == 0)
                {
                    error = MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                    return error;
                }

                Segment3d lineOut = new Segment3d(featureDetails, n, m);

                // Insert
                InsertFeature(lineOut, name, "", FeatureNominalType.Measured, false);

                //Finish
                error = MPError.ErrorCode.MP_TASK_SUCCESS;
                MeasureProCommandManager.CommandFinished("Create Offset Line", new object[] { name, featureName1, featureName2, offset }, true);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished("Create Offset Line", false);
            }

            return error;
        }

        /// <summary>
        /// Intersects two planes into a line segment of the first plane's Length, centered on the
        /// point the intersection line reports.
        /// </summary>
        public MPError.ErrorCode ScriptIntersectLinePlane(string name, string featureName1, string featureName2)
        {
            MPError.ErrorCode err = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                //Gather Data
                FeatureDetails featureDetails = new FeatureDetails(name, FeatureType.Line);
                

                // Despite the line naming, both features are cast to planes.
                Plane3d feature1 = (Plane3d)GetFeature(featureName1);
                Plane3d feature2 = (Plane3d)GetFeature(featureName2);
                featureDetails.UpdateFeatureNominalType(feature1.FeatureDetails.FeatureNominalType, false);

                //CreateFeature

                Line3d intersect = (Line3d)feature1.IntersectionWith(feature2);

                //Insert
                if (intersect != null)
                {
                    // Each end lies half of the first plane's Length from the intersection center,
                    // in opposite directions. For example, Length 20 with a +X line through the
                    // origin gives (10,0,0) and (-10,0,0).
                    Point3D lineCenter1 = new Point3D(intersect.Center.X + feature1.Length / 2 * intersect.Normal.X, intersect.Center.Y + feature1.Length / 2 * intersect.Normal.Y, intersect.Center.Z + feature1.Length / 2 * intersect.Normal.Z);
                    Point3D lineCenter2 = new Point3D(intersect.Center.X + feature1.Length / 2 * intersect.Normal.X * -1, intersect.Center.Y + feature1.Length / 2 * intersect.Normal.Y * -1, intersect.Center.Z + feature1.Length / 2 * intersect.Normal.Z * -1);

                    Segment3d convertedline = new Segment3d(featureDetails, lineCenter1, lineCenter2);

                    // Success is set before insertion, but an exception in InsertFeature still
                    // returns success here.
                    err = MPError.ErrorCode.MP_TASK_SUCCESS;
                    InsertFeature(convertedline, name, "", FeatureNominalType.Measured, false);

                    //Finish
                    MeasureProCommandManager.CommandFinished("Create Line From Plane Intersection", new object[] { name, featureName1, featureName2 }, true);
                }
                else
                {
                    // Parallel planes end here with a dedicated error code, and failure is
                    // reported.
                    err = MPError.ErrorCode.MP_FEATURE_CREATION_NO_INTERSECTION;
                    MeasureProCommandManager.CommandFinished("Create Line From Plane Intersection", false);
                    return err;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished("Create Line From Plane Intersection", false);
            }
            return err;
        }
    }
}
