/*
 * Computes geometric tolerance values (form, orientation and position) for a measured or nominal
 * feature and writes them into a GDT record. CalculateGDT is the public entry point. It
 * deep-clones the feature, then picks a private calculator from the GDT type and the feature's
 * runtime type. Form checks collect the feature's fitting points into Point3 arrays and pass them
 * to native routines in the feature-fitting library. Orientation checks work from segment, plane
 * and axis geometry. Position checks pair each feature with its nominal or measured counterpart,
 * refit the measured features, and compare them in datum frames. The recalculating field is set on
 * each CalculateGDT call and is read by the helpers to suppress many popups. Failures are logged
 * and turned into -1 for numeric helpers or null for GDT results.
 */
using MeasurePro.CommandManager;
using MeasurePro.Utilities;
using MeasurePro.Wrappers.FeatureFitting;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using MeasurePro.Models;
using MeasurePro.Properties;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Wrappers;
using Point3 = MeasurePro.Wrappers.Point3;
using Vector3 = MeasurePro.Wrappers.Vector3;

namespace API.Globals
{
    /// <summary>
    /// Holds no geometry of its own: every calculation reads the feature passed in plus point
    /// clouds, points and datum features fetched through MainWindow.TreeModel.
    /// </summary>
    public class GDTModel
    {
        /// <summary>
        /// Copied from the recalculate argument at the start of every CalculateGDT call and left
        /// set afterwards. Only the popups wrapped in a !recalculating check are skipped when it is
        /// true; popups guarded by the operation-mode check, or by nothing, still appear.
        /// </summary>
        private bool recalculating;

        /// <summary>
        /// Only stores the window model; every later lookup of point clouds, points, datums and
        /// frame construction goes through it, so it has to be supplied before any calculation
        /// runs.
        /// </summary>
        public GDTModel(MainWindowM main_window)
        {
            try
            {
                MainWindow = main_window;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Library name shared by every DllImport below; the platform loader resolves it on the
        /// first call into any of these entry points.
        /// </summary>
        private const string mpfeaturefitting = "libmpfeaturefitting.dll";

        #region dllimport

        /// <summary>
        /// Native entry points all follow one pattern: the point array is marshalled In/Out, the
        /// element count travels by ref, the result comes back through the final ref double, and a
        /// one-byte bool (UnmanagedType.I1) reports success. Callers return -1 when it is false.
        /// This one scores straightness for points fitted to a line.
        /// </summary>
        [DllImport(mpfeaturefitting, CallingConvention = CallingConvention.Cdecl, EntryPoint = "CalculateStraightnessLine")]
        [return: MarshalAs(UnmanagedType.I1)]
        extern static
        bool CalculateStraightnessLine(
            [In, Out] Point3[] pointcloud, ref int size,
            ref double straightness);
        /// <summary>
        /// Same contract as the line variant, but scores straightness for points fitted to a
        /// cylinder; it is reached from CalculateStraightness(CylinderFeature).
        /// </summary>
        [DllImport(mpfeaturefitting, CallingConvention = CallingConvention.Cdecl, EntryPoint = "CalculateStraightnessCylinder")]
        [return: MarshalAs(UnmanagedType.I1)]
        extern static
        bool CalculateStraightnessCylinder(
            [In, Out] Point3[] pointcloud, ref int size,
            ref double straightness);
        /// <summary>
        /// Receives the plane's fitting points and writes the flatness zone width into the last
        /// argument; it is reached only from CalculateFlatness(Plane3d).
        /// </summary>
        [DllImport(mpfeaturefitting, CallingConvention = CallingConvention.Cdecl, EntryPoint = "CalculateFlatness")]
        [return: MarshalAs(UnmanagedType.I1)]
        extern static
        bool CalculateFlatness(
            [In, Out] Point3[] pointcloud, ref int size,
            ref double flatness);
        /// <summary>
        /// Receives a circle's fitting points and writes circularity into the last argument; it is
        /// reached only from CalculateCircularity(Circle3d).
        /// </summary>
        [DllImport(mpfeaturefitting, CallingConvention = CallingConvention.Cdecl, EntryPoint = "CalculateCircularity")]
        [return: MarshalAs(UnmanagedType.I1)]
        extern static
        bool CalculateCircularity(
            [In, Out] Point3[] pointcloud, ref int size,
            ref double circularity);
        /// <summary>
        /// Receives a cylinder's fitting points and writes cylindricity into the last argument; it
        /// is reached only from CalculateCylindricity(CylinderFeature).
        /// </summary>
        [DllImport(mpfeaturefitting, CallingConvention = CallingConvention.Cdecl, EntryPoint = "CalculateCylindricity")]
        [return: MarshalAs(UnmanagedType.I1)]
        extern static
        bool CalculateCylindricity(
            [In, Out] Point3[] pointcloud, ref int size,
            ref double cylindricity);
        /// <summary>
        /// Compares the feature plane's points against a datum plane passed as a wrapper Plane
        /// (center plus normal) and writes the perpendicularity result into the final ref argument.
        /// </summary>
        [DllImport(mpfeaturefitting, CallingConvention = CallingConvention.Cdecl, EntryPoint = "CalculatePlaneToPlanePerpendicularity")]
        [return: MarshalAs(UnmanagedType.I1)]
        extern static
        bool CalculatePlaneToPlanePerpendicularity(
            [In, Out] Point3[] featPts, ref int size,
            Plane datumPlane, ref double perpendicularity);
        /// <summary>
        /// Like the perpendicularity entry, but also takes the nominal angle between feature and
        /// datum plane as a plain double, which is passed straight through from the GDT record.
        /// </summary>
        [DllImport(mpfeaturefitting, CallingConvention = CallingConvention.Cdecl, EntryPoint = "CalculatePlaneToPlaneAngularity")]
        [return: MarshalAs(UnmanagedType.I1)]
        extern static
        bool CalculatePlaneToPlaneAngularity(
            [In, Out] Point3[] featPts, ref int size,
            Plane datumPlane, double angle, ref double angularity);
        /// <summary>
        /// Takes a measured datum circle, a measured feature center and a nominal distance, and
        /// writes its result into the final ref parameter, which keeps the name perpendicularity as
        /// declared.
        /// </summary>
        [DllImport(mpfeaturefitting, CallingConvention = CallingConvention.Cdecl, EntryPoint = "CalculateCircleToCircleTruePosition")]
        [return: MarshalAs(UnmanagedType.I1)]
        extern static
        bool CalculateCircleToCircleTruePosition(
            [In] Circle datumMeaCircle, [In] Point3 featMeaCenter,
            double nomDistance, ref double perpendicularity);


        #endregion

        /// <summary>
        /// Only route to TreeModel, which supplies point clouds, single points, datum features, the
        /// point-cloud mutex and frame construction.
        /// </summary>
        private MainWindowM MainWindow { get; set; }

        /// <summary>
        /// Turns a feature's filtered fitting points into native Point3 records. The dictionary key
        /// names either a point cloud or a single point, and the values are point indices within
        /// that cloud. It returns null when the feature has no fitting points or when anything
        /// throws, and every caller treats null as "no fitted feature".
        /// </summary>
        private List<Point3> GetFeaturePointsAsPoint3(APIFeatureBase feature)
        {
            try
            {
                List<Point3> point3s = new List<Point3>();
                // Copies the index lists into arrays first, because GetAllPointDetailsByIndex and
                // kv.Value[i] both work on arrays.
                Dictionary<string, ulong[]> fittedPoints = new Dictionary<string, ulong[]>();
                if (feature.PointsUsedForFittingFiltered.Count > 0)
                {
                    foreach (KeyValuePair<string, List<ulong>> f in feature.PointsUsedForFittingFiltered) fittedPoints.Add(f.Key, f.Value.ToArray());
                }
                else
                {
                    // An empty dictionary means the feature was never fitted from points; null
                    // lets each caller show its own popup.
                    return null;
                }
                foreach (KeyValuePair<string, ulong[]> kv in fittedPoints)
                {
                    // The shared mutex is taken per key, waiting up to 1000 ms, so point clouds
                    // are read under the same lock that guards appending to them.
                    MainWindow.TreeModel.append_pointcloud_lock_.WaitOne(1000);
                    try
                    {
                    var pc = MainWindow.TreeModel.GetPointCloud(kv.Key);
                    if (pc != null)
                    {
                        // The counter pairs each returned point with kv.Value[i], which relies on
                        // points coming back in the same order as the requested indices.
                        var i = 0;
                        foreach (var pnt in pc.GetAllPointDetailsByIndex(kv.Value))
                        {
                            // Points with a normal use the constructor that also carries the
                            // normal; both constructors keep the point's index and cloud name.
                            if (pnt.NormalVector != null)
                            {
                                point3s.Add(new Point3(kv.Value[i], kv.Key, pnt.CoordinatePoint.X, pnt.CoordinatePoint.Y, pnt.CoordinatePoint.Z, pnt.NormalVector.x, pnt.NormalVector.y, pnt.NormalVector.z));
                            }
                            else
                            {
                                point3s.Add(new Point3(kv.Value[i], kv.Key, pnt.CoordinatePoint.X, pnt.CoordinatePoint.Y, pnt.CoordinatePoint.Z));
                            }
                            i++;
                        }
                    }
                    else
                    {
                        // A key that is not a cloud is read as a standalone point feature; it adds
                        // one Point3 with coordinates only, without index or cloud name.
                        var pt = MainWindow.TreeModel.GetPoint(kv.Key);
                        point3s.Add(new Point3(pt.X, pt.Y, pt.Z));
                    }
                    }
                    finally
                    {
                        // Released in finally so an exception while reading a cloud still frees
                        // the mutex before the outer catch logs it.
                        MainWindow.TreeModel.append_pointcloud_lock_.ReleaseMutex();
                    }
                }
                return point3s;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Fetches the circle's fitting points and hands them to the native circularity routine. It
        /// returns -1 when there are no points (after a popup unless a feature is being probed and
        /// reporting the command as failed), when the native call returns false, or when an
        /// exception is thrown.
        /// </summary>
        private double CalculateCircularity(Circle3d feature)
        {
            try
            {
                var pointsUsed = GetFeaturePointsAsPoint3(feature);
                if (pointsUsed == null)
                {
                    // In probing mode the popup is skipped, but the command is still reported as
                    // not finished successfully.
                    if (TreeModel.MPCurrentOperationMode != MPOperationMode.ProbingFeature)
                    {
                        MeasureProUtilities.DisplayMessageBox(
                            System.Reflection.MethodBase.GetCurrentMethod().Name,
                            Resources.PopupPleaseSelectAFittedCircle,
                            Resources.PopupMeasureProGDTCalculationHandle,
                            System.Windows.MessageBoxButton.OK,
                            System.Windows.MessageBoxImage.Hand,
                            false,
                            "CalculateCircularity");
                    }
                    MeasureProCommandManager.CommandFinished("Calculate Parallelism", false);
                    return -1;
                }
                // The count is passed by ref because the native signature requires it; the
                // returned value is not read afterwards.
                int circlesize = pointsUsed.Count;
                double circularity = 0.0;
                if (CalculateCircularity(pointsUsed.ToArray(), ref circlesize, ref circularity))
                {
                    return circularity;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return -1;
        }

        /// <summary>
        /// For a sphere, circularity is taken from the existing fit as the spread between largest
        /// and smallest point deviation, e.g. maximum 0.012 and minimum -0.008 give 0.020. No
        /// native call or point lookup is made.
        /// </summary>
        private double CalculateCircularity(Sphere feature)
        {
            try
            {
                return feature.FeatureDetails.MaximumDeviation - feature.FeatureDetails.MinimumDeviation;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// Same flow as circularity but through the native cylindricity routine. The missing-points
        /// branch does not return early; it falls through to the final -1, so the result is the
        /// same.
        /// </summary>
        private double CalculateCylindricity(CylinderFeature feature)
        {
            try
            {
                var pointsUsed = GetFeaturePointsAsPoint3(feature);
                if (pointsUsed == null)
                {
                    if (TreeModel.MPCurrentOperationMode != MPOperationMode.ProbingFeature)
                    {
                        MeasureProUtilities.DisplayMessageBox(
                            System.Reflection.MethodBase.GetCurrentMethod().Name,
                            Resources.PopupPleaseSelectAFittedCylinder,
                            Resources.PopupMeasureProGDTCalculationHandle,
                            System.Windows.MessageBoxButton.OK,
                            System.Windows.MessageBoxImage.Hand,
                            false,
                            "CalculateCylindricity");
                    }
                    MeasureProCommandManager.CommandFinished("Calculate Parallelism", false);
                }
                else
                {
                    int cylindersize = pointsUsed.Count;
                    double cylindricity = 0.0;
                    if (CalculateCylindricity(pointsUsed.ToArray(), ref cylindersize, ref cylindricity))
                    {
                        return cylindricity;
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return -1;
        }

        /// <summary>
        /// A cone's cylindricity is the deviation spread from its existing fit (maximum minus
        /// minimum), with no refit; e.g. 0.05 and -0.02 give 0.07.
        /// </summary>
        private double CalculateCylindricity(ConeFeature feature)
        {
            try
            {
                return feature.FeatureDetails.MaximumDeviation - feature.FeatureDetails.MinimumDeviation;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// Fetches the plane's fitting points and runs the native flatness routine. It returns -1
        /// on missing points, native failure or exception, and shows the popup only outside probing
        /// mode.
        /// </summary>
        private double CalculateFlatness(Plane3d feature)
        {
            try
            {
                var pointsUsed = GetFeaturePointsAsPoint3(feature);
                if (pointsUsed == null)
                {
                    if (TreeModel.MPCurrentOperationMode != MPOperationMode.ProbingFeature)
                    {
                        MeasureProUtilities.DisplayMessageBox(
                            System.Reflection.MethodBase.GetCurrentMethod().Name,
                            Resources.PopupPleaseSelectAFittedPlane,
                            Resources.PopupMeasureProGDTCalculationHandle,
                            System.Windows.MessageBoxButton.OK,
                            System.Windows.MessageBoxImage.Hand,
                            false,
                            "CalculateFlatness");
                    }
                    MeasureProCommandManager.CommandFinished("Calculate Flatness", false);
                    return -1;
                }
                int planesize = pointsUsed.Count;
                double flatness = 0.0;
                if (CalculateFlatness(pointsUsed.ToArray(), ref planesize, ref flatness))
                {
                    return flatness;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return -1;
        }

        /// <summary>
        /// A slot's flatness is read from its fit deviations as maximum minus minimum; e.g. 0.004
        /// and -0.006 give 0.010.
        /// </summary>
        private double CalculateFlatness(SlotFeature feature)
        {
            try
            {
                return feature.FeatureDetails.MaximumDeviation - feature.FeatureDetails.MinimumDeviation;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// Straightness of a line feature from its fitting points via the line-specific native
        /// routine; any failure yields -1.
        /// </summary>
        private double CalculateStraightness(Segment3d feature)
        {
            try
            {
                var pointsUsed = GetFeaturePointsAsPoint3(feature);
                if (pointsUsed == null)
                {
                    if (TreeModel.MPCurrentOperationMode != MPOperationMode.ProbingFeature)
                    {
                        MeasureProUtilities.DisplayMessageBox(
                            System.Reflection.MethodBase.GetCurrentMethod().Name,
                            Resources.PopupPleaseSelectAFittedFeature,
                            Resources.PopupMeasureProGDTCalculationHandle,
                            System.Windows.MessageBoxButton.OK,
                            System.Windows.MessageBoxImage.Hand,
                            false,
                            "CalculateStraightness");
                    }
                    MeasureProCommandManager.CommandFinished("Calculate Straightness", false);
                    return -1;
                }
                int linesize = pointsUsed.Count;
                double straightness = 0.0;
                if (CalculateStraightnessLine(pointsUsed.ToArray(), ref linesize, ref straightness))
                {
                    return straightness;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
            return -1;
        }

        /// <summary>
        /// Straightness of a cylinder from its fitting points via the cylinder-specific native
        /// routine, with the same -1 failure handling as the line version.
        /// </summary>
        private double CalculateStraightness(CylinderFeature feature)
        {
            try
            {
                var pointsUsed = GetFeaturePointsAsPoint3(feature);
                if (pointsUsed == null)
                {
                    if (TreeModel.MPCurrentOperationMode != MPOperationMode.ProbingFeature)
                    {
                        MeasureProUtilities.DisplayMessageBox(
                            System.Reflection.MethodBase.GetCurrentMethod().Name,
                            Resources.PopupPleaseSelectAFittedFeature,
                            Resources.PopupMeasureProGDTCalculationHandle,
                            System.Windows.MessageBoxButton.OK,
                            System.Windows.MessageBoxImage.Hand,
                            false,
                            "CalculateStraightness");
                    }
                    MeasureProCommandManager.CommandFinished("Calculate Straightness", false);
                    return -1;
                }
                int cylindersize = pointsUsed.Count;
                double straightness = 0.0;
                if (CalculateStraightnessCylinder(pointsUsed.ToArray(), ref cylindersize, ref straightness))
                {
                    return straightness;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
            return -1;
        }

        /// <summary>
        /// Plane-to-plane parallelism is the width of the zone, parallel to the datum, that holds
        /// every fitted point. It reads each fitted point's signed distance to the datum plane and
        /// returns the largest minus the smallest; e.g. distances 0.10, 0.13 and 0.07 give 0.06.
        /// Points are read straight from the tree model rather than through
        /// GetFeaturePointsAsPoint3.
        /// </summary>
        private double CalculateParallelism(Plane3d feature, Plane3d datum)
        {
            try
            {
                // Starting at the opposite extremes means the first distance read becomes both the
                // running minimum and the running maximum.
                double maxDistance = double.MinValue;
                double minDistance = double.MaxValue;
                Dictionary<string, ulong[]> fittedPoints = new Dictionary<string, ulong[]>();
                if (feature.PointsUsedForFittingFiltered.Count > 0)
                {
                    foreach (KeyValuePair<string, List<ulong>> f in feature.PointsUsedForFittingFiltered) fittedPoints.Add(f.Key, f.Value.ToArray());
                }
                else
                {
                    // Here the popup is shown whatever the recalculating flag or the operation
                    // mode.
                    MeasureProUtilities.DisplayMessageBox(
                        System.Reflection.MethodBase.GetCurrentMethod().Name,
                        Resources.PopupPleaseSelectAFittedFeature,
                        Resources.PopupMeasureProGDTCalculationHandle,
                        System.Windows.MessageBoxButton.OK,
                        System.Windows.MessageBoxImage.Hand,
                        false,
                        "CalculateParallelism");
                    MeasureProCommandManager.CommandFinished("Calculate Parallelism", false);
                    return -1;
                }
                foreach (KeyValuePair<string, ulong[]> kv in fittedPoints)
                {
                    var pc = MainWindow.TreeModel.GetPointCloud(kv.Key);
                    if (pc != null)
                    {
                        foreach (var pnt in pc.GetAllPointDetailsByIndex(kv.Value))
                        {
                            // Signed distance keeps points on opposite sides of the datum apart,
                            // so the zone width counts both sides.
                            var dist = pnt.CoordinatePoint.SignedDistanceTo(datum);
                            minDistance = dist < minDistance ? dist : minDistance;
                            maxDistance = dist > maxDistance ? dist : maxDistance;
                        }
                    }
                    else
                    {
                        // A key that is not a cloud is a single named point, and it joins the
                        // min/max tracking like any cloud point.
                        var pt = MainWindow.TreeModel.GetPoint(kv.Key);
                        var dist = pt.SignedDistanceTo(datum);
                        minDistance = dist < minDistance ? dist : minDistance;
                        maxDistance = dist > maxDistance ? dist : maxDistance;
                    }
                }
                // With one point the result is 0, since the same distance is both the minimum and
                // the maximum.
                return maxDistance - minDistance;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return -1;
        }

        /// <summary>
        /// Axis-to-plane parallelism is the change in signed distance from the datum plane along
        /// the axis; endpoints at 2.00 and 2.05 give 0.05. Math.Abs makes the endpoint order
        /// irrelevant.
        /// </summary>
        private double CalculateParallelism(Segment3d featureAxis, Plane3d datum)
        {
            try
            {
                return Math.Abs(featureAxis.Point1.SignedDistanceTo(datum) - featureAxis.Point2.SignedDistanceTo(datum));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return -1;
        }

        /// <summary>
        /// Axis-to-axis parallelism builds a datum segment of the same length as the feature,
        /// centered on the feature's center along the datum direction. It then sums the distances
        /// between matching endpoints in both pairings and keeps the smaller sum.
        /// </summary>
        private double CalculateParallelism(Segment3d featureAxis, Vector3D datumAxis)
        {
            try
            {
                Segment3d datumSeg = new Segment3d();
                datumSeg.UpdateFeature(featureAxis.Center, datumAxis, featureAxis.Length);

                // Pairing endpoints directly and crosswise, then taking the minimum, means a datum
                // axis pointing the opposite way gives the same answer; perfectly parallel axes
                // give 0.
                double down = featureAxis.Point1.DistanceTo(datumSeg.Point1) + featureAxis.Point2.DistanceTo(datumSeg.Point2);
                double up = featureAxis.Point2.DistanceTo(datumSeg.Point1) + featureAxis.Point1.DistanceTo(datumSeg.Point2);
                return Math.Min(down, up);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return -1;
        }

        /// <summary>
        /// Plane-to-plane perpendicularity is computed natively from the feature's fitting points
        /// and the datum plane, with the same missing-point popup and -1 handling as the form
        /// checks.
        /// </summary>
        private double CalculatePerpendicularity(Plane3d feature, Plane3d datum)
        {
            try
            {
                List<Point3> point3s = GetFeaturePointsAsPoint3(feature);
                if (point3s == null)
                {
                    if (TreeModel.MPCurrentOperationMode != MPOperationMode.ProbingFeature)
                    {
                        MeasureProUtilities.DisplayMessageBox(
                            System.Reflection.MethodBase.GetCurrentMethod().Name,
                            Resources.PopupPleaseSelectAFittedPlane,
                            Resources.PopupMeasureProGDTCalculationHandle,
                            System.Windows.MessageBoxButton.OK,
                            System.Windows.MessageBoxImage.Hand,
                            false,
                            "CalculatePerpendicularity");
                    }
                    MeasureProCommandManager.CommandFinished("Calculate Perpendicularity", false);
                    return -1;
                }
                int size = point3s.Count;
                double perpendicularity = 0.0;
                // The datum's center and normal are copied component by component into the wrapper
                // Plane, the type the native signature marshals.
                var datumPlane = new MeasurePro.Wrappers.Plane()
                {
                    center = new Point3(datum.Center.X, datum.Center.Y, datum.Center.Z),
                    normal = new Vector3(datum.Normal.X, datum.Normal.Y, datum.Normal.Z),
                };
                if (CalculatePlaneToPlanePerpendicularity(point3s.ToArray(), ref size, datumPlane, ref perpendicularity))
                {
                    return perpendicularity;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return -1;
        }

        /// <summary>
        /// An axis perpendicular to a plane is parallel to that plane's normal, so this reuses the
        /// axis-to-axis parallelism calculation with the normal as the datum axis.
        /// </summary>
        private double CalculatePerpendicularity(Segment3d featureAxis, Plane3d datum)
        {
            try
            {
                return CalculateParallelism(featureAxis, datum.Normal.val);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return -1;
        }

        /// <summary>
        /// Builds a datum segment through the feature center along the datum axis, with the same
        /// length as the feature. It rotates that segment 90 degrees about the cross product of the
        /// two axes, so it becomes the ideal perpendicular direction in the plane both axes span.
        /// </summary>
        private double CalculatePerpendicularity(Segment3d featureAxis, Vector3D datumAxis)
        {
            try
            {
                Segment3d datumSeg = new Segment3d();
                datumSeg.UpdateFeature(featureAxis.Center, datumAxis, featureAxis.Length);

                // The cross product is normal to the plane containing both axes, so rotating about
                // it keeps the rotated datum in that plane.
                SpatialVector3d ax = new SpatialVector3d(featureAxis.Axis.Cross(datumAxis));

                // The rotation pivots on the feature center, so the ideal line and the feature
                // axis share a midpoint.
                datumSeg = datumSeg.Rotate(new Rotation(ax, 90), featureAxis.Center);

                // Both segments share a center, so Point1's offset is the deviation at one end and
                // the other end deviates equally the other way; doubling gives the full zone, e.g.
                // 0.01 off gives 0.02.
                return featureAxis.Point1.DistanceTo(datumSeg) * 2.0;

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return -1;
        }

        /// <summary>
        /// Plane-to-plane angularity is computed natively from the feature's fitting points, the
        /// datum plane and the nominal angle. It returns -1 when there are no points, when the
        /// native call fails, or when an exception is thrown.
        /// </summary>
        private double CalculateAngularity(Plane3d feature, Plane3d datum, double angle)
        {

            try
            {
                List<Point3> point3s = GetFeaturePointsAsPoint3(feature);
                if (point3s == null)
                {
                    if (TreeModel.MPCurrentOperationMode != MPOperationMode.ProbingFeature)
                    {
                        MeasureProUtilities.DisplayMessageBox(
                            System.Reflection.MethodBase.GetCurrentMethod().Name,
                            Resources.PopupPleaseSelectAFittedPlane,
                            Resources.PopupMeasureProGDTCalculationHandle,
                            System.Windows.MessageBoxButton.OK,
                            System.Windows.MessageBoxImage.Hand,
                            false,
                            "CalculateAngularity");
                    }
                    MeasureProCommandManager.CommandFinished("Calculate Perpendicularity", false);
                    return -1;
                }
                int size = point3s.Count;
                double angularity = 0.0;
                var datumPlane = new MeasurePro.Wrappers.Plane()
                {
                    center = new Point3(datum.Center.X, datum.Center.Y, datum.Center.Z),
                    normal = new Vector3(datum.Normal.X, datum.Normal.Y, datum.Normal.Z),
                };
                if (CalculatePlaneToPlaneAngularity(point3s.ToArray(), ref size, datumPlane, angle, ref angularity))
                {
                    return angularity;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return -1;
        }

        /// <summary>
        /// Projects the feature axis onto the datum plane and measures angularity against the
        /// projection's direction with the axis-to-axis version. An axis standing perpendicular to
        /// the plane projects to a single point, which gives no direction and returns -1.
        /// </summary>
        private double CalculateAngularity(Segment3d featureAxis, Plane3d datum, double angle)
        {
            try
            {

                var projection = featureAxis.ProjectionTo(datum);
                if (projection is Point3D)
                {
                    return -1;
                }

                Segment3d projectedSeg = (Segment3d)projection;

                // Passing the projected segment's axis turns the plane datum into an in-plane
                // direction, so the same rotation logic can be used.
                return CalculateAngularity(featureAxis, projectedSeg.Axis, angle);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return -1;
        }

        /// <summary>
        /// Builds a datum segment through the feature center and rotates it by angle and by 360
        /// minus angle about the common normal, giving the two ideal directions on either side of
        /// the datum. For a 30 degree callout those are 30 and 330 degrees.
        /// </summary>
        private double CalculateAngularity(Segment3d featureAxis, Vector3D datumAxis, double angle)
        {
            try
            {
                Segment3d datumSeg = new Segment3d();
                datumSeg.UpdateFeature(featureAxis.Center, datumAxis, featureAxis.Length);

                SpatialVector3d ax = new SpatialVector3d(featureAxis.Axis.Cross(datumAxis));

                var datumSegRight = datumSeg.Rotate(new Rotation(ax, angle), featureAxis.Center);
                var datumSegLeft = datumSeg.Rotate(new Rotation(ax, 360.0 - angle), featureAxis.Center);

                // Point1's distance to each rotated candidate is measured; the nearer one is the
                // side the feature actually leans toward.
                var distanceFromTheRight = featureAxis.Point1.DistanceTo(datumSegLeft);
                var distanceFromTheLeft = featureAxis.Point1.DistanceTo(datumSegRight);
                // Doubling turns the one-end offset into a full zone width, as in the
                // perpendicular case, because both segments share their midpoint.
                return Math.Min(distanceFromTheRight, distanceFromTheLeft) * 2.0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return -1;
        }

        /// <summary>
        /// Position tolerance setup. It splits the feature and each datum into nominal and measured
        /// partners and refits the measured feature. Then it sends the work to the one-datum or
        /// three-datum calculation by datum count, and finally applies bonus tolerance from the
        /// feature's own material condition modifier. It returns null when a partner is missing,
        /// when a refit fails, for two datums, or when the measured size is out of tolerance.
        /// </summary>
        private GDT CalculatePosition(APIFeatureBase feature, List<APIFeatureBase> datums, GDT gdt)
        {
            try
            {
                List<APIFeatureBase> nomDatums = new List<APIFeatureBase>();
                List<APIFeatureBase> meaDatums = new List<APIFeatureBase>();

                // Without a linked counterpart there is nothing to compare against, so position
                // cannot be computed.
                if (feature.CorrespondingNominalOrMeasuredFeatures.Count == 0)
                {
                    if (!recalculating)
                    {
                        MeasureProUtilities.DisplayMessageBox(
                            System.Reflection.MethodBase.GetCurrentMethod().Name,
                            Resources.PopupBothTheFeatureOfInterestAndTheDatumFeatureMustHaveANominalAndMeasuredFeatureAssociated,
                            Resources.PopupMeasureProGDTCalculationHandle,
                            System.Windows.MessageBoxButton.OK,
                            System.Windows.MessageBoxImage.Hand,
                            false,
                            "CalculatePosition");
                    }
                    return null;
                }
                // If the feature is itself nominal, its first linked counterpart is taken as the
                // measured one, and the other way round; only the first dictionary entry is ever
                // used.
                APIFeatureBase featNom = feature.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal ? feature : feature.CorrespondingNominalOrMeasuredFeatures.First().Value;
                APIFeatureBase featMea = feature.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal ? feature.CorrespondingNominalOrMeasuredFeatures.First().Value : feature;


                // Every datum must have a counterpart too; nomDatums and meaDatums are filled in
                // the same order, so index i refers to the same datum in both lists.
                foreach (var datum in datums)
                {
                    if (datum.CorrespondingNominalOrMeasuredFeatures.Count == 0)
                    {
                        if (!recalculating)
                        {
                            MeasureProUtilities.DisplayMessageBox(
                            System.Reflection.MethodBase.GetCurrentMethod().Name,
                            Resources.PopupBothTheFeatureOfInterestAndTheDatumFeatureMustHaveANominalAndMeasuredFeatureAssociated,
                            Resources.PopupMeasureProGDTCalculationHandle,
                            System.Windows.MessageBoxButton.OK,
                            System.Windows.MessageBoxImage.Hand,
                            false,
                            "CalculatePosition");
                        }
                        return null;
                    }
                    if (datum.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal)
                    {
                        nomDatums.Add(datum);
                        meaDatums.Add(datum.CorrespondingNominalOrMeasuredFeatures.First().Value);
                    }
                    else
                    {
                        nomDatums.Add(datum.CorrespondingNominalOrMeasuredFeatures.First().Value);
                        meaDatums.Add(datum);
                    }

                }

                // Measured feature is replaced by a copy refit with the fitting type chosen by
                // internal or external orientation before any distance is taken.
                var refittedFeatMea = RefitFeatureForPosition(featMea);

                if (refittedFeatMea == null)
                {
                    return null;
                }

                // One datum uses coaxial or concentric comparison, two datums are rejected, and
                // three datums build a full reference frame; any other count leaves gdt as it was
                // passed in.
                if (nomDatums.Count == 1)
                {
                    gdt = CalculatePosition1Datum(featNom, refittedFeatMea, nomDatums[0], meaDatums[0], gdt);
                }
                else if (nomDatums.Count == 2)
                {
                    if (!recalculating)
                    {
                        MeasureProUtilities.DisplayMessageBox(
                                System.Reflection.MethodBase.GetCurrentMethod().Name,
                                Resources.PopupThisDatumCombinationIsCurrentlyNotSupported,
                                Resources.PopupMeasureProGDTCalculationHandle,
                                System.Windows.MessageBoxButton.OK,
                                System.Windows.MessageBoxImage.Hand,
                                false,
                                "CalculatePosition");
                    }
                    return null;
                }
                else if (nomDatums.Count == 3)
                {
                    gdt = CalculatePosition3Datums(featNom, refittedFeatMea, nomDatums, meaDatums, gdt);
                }

                // Bonus stays 0 under RFS, so the check below lets the result through unchanged.
                double bonusTolerance = 0.0;
                if (gdt.FeatureModifier != MaterialConditionModifier.RFS)
                {
                    // A diameter tolerance of 0 leaves no size range to draw bonus from, so MMC or
                    // LMC cannot be evaluated.
                    var tol = (featNom as ICircularObject).DiameterTolerance;
                    if (tol == 0)
                    {
                        if (!recalculating)
                        {
                            MeasureProUtilities.DisplayMessageBox(
                            System.Reflection.MethodBase.GetCurrentMethod().Name,
                            Resources.PopupTheFeatureMustHaveADiameterToleranceForMMCLMCBonusTolerance,
                            Resources.PopupMeasureProGDTCalculationHandle,
                            System.Windows.MessageBoxButton.OK,
                            System.Windows.MessageBoxImage.Hand,
                            false,
                            "CalculatePosition");
                            MeasureProCommandManager.CommandFinished("Calculate Position", false);
                        }
                        return null;
                    }
                    else
                    {
                        // Measured size at the material condition comes from a separate refit, for
                        // example the fit that gives the smallest hole diameter under MMC.
                        var refittedFeatMeaMC = RefitFeatureForMC(featMea, gdt.FeatureModifier);
                        var mcDia = (refittedFeatMeaMC as ICircularObject).Radius * 2.0;
                        var nomDia = (featNom as ICircularObject).Radius * 2.0;

                        if (gdt.FeatureModifier == MaterialConditionModifier.MMC)
                        {
                            if (featNom.FeatureDetails.FeatureInSpaceOrientation == FeatureInSpaceOrientation.Internal)
                            {
                                // Internal feature at MMC: bonus is measured size over the
                                // smallest allowed size. A hole of nominal 10.0, tolerance 0.1 and
                                // MC diameter 10.05 gives 10.05 - 9.9 = 0.15.
                                bonusTolerance = mcDia - (nomDia - tol);
                            }
                            else
                            {
                                // External feature at MMC: bonus is the largest allowed size minus
                                // measured size. A pin of nominal 10.0, tolerance 0.1 and MC
                                // diameter 10.02 gives 10.1 - 10.02 = 0.08.
                                bonusTolerance = nomDia + tol - mcDia;
                            }
                        }
                        else if (gdt.FeatureModifier == MaterialConditionModifier.LMC)
                        {
                            if (featNom.FeatureDetails.FeatureInSpaceOrientation == FeatureInSpaceOrientation.Internal)
                            {
                                // Internal feature at LMC uses the upper limit, e.g. nominal 10.0,
                                // tolerance 0.1, MC diameter 10.06 gives 10.1 - 10.06 = 0.04.
                                bonusTolerance = nomDia + tol - mcDia;
                            }
                            else
                            {
                                // External feature at LMC uses the lower limit, e.g. nominal 10.0,
                                // tolerance 0.1, MC diameter 9.95 gives 9.95 - 9.9 = 0.05.
                                bonusTolerance = mcDia - (nomDia - tol);
                            }
                        }
                    }
                }

                // A negative bonus means the measured size lies outside its diameter limits, so no
                // valid position result is returned.
                if (bonusTolerance < 0.0)
                {
                    if (!recalculating)
                    {
                        MeasureProUtilities.DisplayMessageBox(
                           System.Reflection.MethodBase.GetCurrentMethod().Name,
                           Resources.PopupTheMeasuredFeatureSizeIsNotWithinTheDiameterToleranceAndCannotBeUsed,
                           Resources.PopupMeasureProGDTCalculationHandle,
                           System.Windows.MessageBoxButton.OK,
                           System.Windows.MessageBoxImage.Hand,
                           false,
                           "CalculatePosition");
                    }
                    return null;
                }

                // Written only when positive; a zero bonus leaves whatever BonusTolerance the
                // record already carried.
                if (bonusTolerance > 0.0)
                {
                    gdt.BonusTolerance = bonusTolerance;
                }

                return gdt;

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// One-datum position for circles, cylinders, lines or spheres. It requires the feature and
        /// datum to be the same feature type and the nominal feature to be circular. It compares
        /// the nominal offset between feature and datum with the measured offset after refitting
        /// the datum, and reports twice their difference minus any datum bonus.
        /// </summary>
        private GDT CalculatePosition1Datum(APIFeatureBase featNom, APIFeatureBase featMea, APIFeatureBase datumNom, APIFeatureBase datumMea, GDT gdt)
        {
            try
            {

                if (featNom.FeatureDetails.Featuretype != datumNom.FeatureDetails.Featuretype || !(featNom is ICircularObject))
                {
                    if (!recalculating)
                    {
                        MeasureProUtilities.DisplayMessageBox(
                            System.Reflection.MethodBase.GetCurrentMethod().Name,
                            Resources.PopupThisDatumCombinationIsCurrentlyNotSupported,
                            Resources.PopupMeasureProGDTCalculationHandle,
                            System.Windows.MessageBoxButton.OK,
                            System.Windows.MessageBoxImage.Hand,
                            false,
                            "CalculatePosition1Datum");
                    }
                    return null;
                }

                double finalAnswer = 0;

                // If this refit yields null, the casts below yield null, the exception is caught
                // (in the distance helper or here), and the method ends returning null.
                var refittedFeat1 = RefitFeatureForPosition(datumMea);

                double dist1 = 0.0;
                double dist2 = 0.0;

                // Each branch measures the nominal pair and the measured pair with the same
                // helper. A circular type outside these four leaves both distances at 0, so the
                // result is 0.
                if (featNom is Circle3d)
                {
                    dist1 = CalculatePositionDistance(featNom as Circle3d, datumNom as Circle3d);
                    dist2 = CalculatePositionDistance(featMea as Circle3d, refittedFeat1 as Circle3d);
                }
                else if (featNom is CylinderFeature)
                {
                    dist1 = CalculatePositionDistance(featNom as CylinderFeature, datumNom as CylinderFeature);
                    dist2 = CalculatePositionDistance(featMea as CylinderFeature, refittedFeat1 as CylinderFeature);
                }
                else if (featNom is Segment3d)
                {
                    var nomDatumSeg = (Segment3d)datumNom;
                    var meaRefittedSeg = (Segment3d)refittedFeat1;

                    // Line features are compared against the datum's infinite line through its
                    // center, not against its finite segment.
                    dist1 = CalculatePositionDistance(featNom as Segment3d, new Line3d(nomDatumSeg.Center, nomDatumSeg.Axis));
                    dist2 = CalculatePositionDistance(featMea as Segment3d, new Line3d(meaRefittedSeg.Center, meaRefittedSeg.Axis));
                }
                else if (featNom is Sphere)
                {
                    dist1 = CalculatePositionDistance(featNom as Sphere, datumNom as Sphere);
                    dist2 = CalculatePositionDistance(featMea as Sphere, refittedFeat1 as Sphere);
                }
                

                // Distance helpers return -1 on failure, so a negative distance here means one of
                // them failed.
                if (dist1 < 0 || dist2 < 0)
                {
                    return null;
                }


                // The radial offset change is doubled into a diameter zone; nominal offset 5.000
                // and measured 5.012 give 0.024.
                finalAnswer = 2.0 * Math.Abs(dist2 - dist1);

                double bonus = 0.0;
                // Only the primary datum's modifier is read; with one datum that is the only
                // entry.
                if (gdt.Datums[0].DatumModifier != MaterialConditionModifier.RFS)
                {

                    var mod = gdt.Datums[0].DatumModifier;
                    var tol = (datumNom as ICircularObject).DiameterTolerance;
                    var dnNomDia = (datumNom as ICircularObject).Radius * 2.0;
                    // The false argument makes any missing-points popup ask for a fitted datum
                    // rather than a feature.
                    var datumMc = RefitFeatureForMC(datumMea, mod, false);
                    var dnMcDia = (datumMc as ICircularObject).Radius * 2.0;

                    if (tol == 0)
                    {
                        if (!recalculating)
                        {
                            MeasureProUtilities.DisplayMessageBox(
                                System.Reflection.MethodBase.GetCurrentMethod().Name,
                                Resources.PopupTheDatumMustHaveADiameterToleranceForMMBLMBModifier,
                                Resources.PopupMeasureProGDTCalculationHandle,
                                System.Windows.MessageBoxButton.OK,
                                System.Windows.MessageBoxImage.Hand,
                                false,
                                "CalculatePosition1Datum");
                        }
                        MeasureProCommandManager.CommandFinished("Calculate Position", false);
                        return null;
                    }
                    else
                    {
                        if (mod == MaterialConditionModifier.MMC)
                        {
                            if (datumMea.FeatureDetails.FeatureInSpaceOrientation == FeatureInSpaceOrientation.Internal)
                            {
                                // Internal datum at MMC: the shift allowance is MC size over the
                                // lower limit. Nominal 20.0, tolerance 0.05 and MC diameter 20.03
                                // give 0.08; it is capped at the raw position value so the result
                                // cannot go below 0.
                                var low = dnNomDia - tol;
                                var mmcCalc = dnMcDia - low;
                                if (mmcCalc > finalAnswer)
                                {
                                    bonus = finalAnswer;
                                }
                                else
                                {
                                    bonus = mmcCalc;
                                }
                            }
                            else
                            {
                                // External datum at MMC: the allowance is the upper limit minus MC
                                // size, again capped at the raw position value.
                                var high = dnNomDia + tol;
                                var mmcCalc = high - dnMcDia;
                                if (mmcCalc > finalAnswer)
                                {
                                    bonus = finalAnswer;
                                }
                                else
                                {
                                    bonus = mmcCalc;
                                }
                            }
                        }
                        else
                        {
                            if (datumMea.FeatureDetails.FeatureInSpaceOrientation == FeatureInSpaceOrientation.Internal)
                            {
                                // Internal datum at LMC: the allowance is the upper limit minus MC
                                // size, capped at the raw position value.
                                var high = dnNomDia + tol;
                                var lmcCalc = high - dnMcDia;
                                if (lmcCalc > finalAnswer)
                                {
                                    bonus = finalAnswer;
                                }
                                else
                                {
                                    bonus = lmcCalc;
                                }
                            }
                            else
                            {
                                // External datum at LMC: the allowance is MC size minus the lower
                                // limit, capped at the raw position value.
                                var low = dnNomDia - tol;
                                var lmcCalc = dnMcDia - low;
                                if (lmcCalc > finalAnswer)
                                {
                                    bonus = finalAnswer;
                                }
                                else
                                {
                                    bonus = lmcCalc;
                                }
                            }
                        }
                    }
                }

                // A negative allowance means the measured datum size is outside its limits, so the
                // result is rejected.
                if (bonus < 0.0)
                {
                    if (!recalculating)
                    {
                        MeasureProUtilities.DisplayMessageBox(
                            System.Reflection.MethodBase.GetCurrentMethod().Name,
                            Resources.PopupTheMeasuredDatumFeatureSizeIsNotWithinTheDiameterToleranceAndCannotBeUsed,
                            Resources.PopupMeasureProGDTCalculationHandle,
                            System.Windows.MessageBoxButton.OK,
                            System.Windows.MessageBoxImage.Hand,
                            false,
                            "CalculatePosition1Datum");
                    }
                    return null;
                }

                // Datum shift is subtracted from the raw value; e.g. 0.05 raw with 0.08 available
                // bonus is capped to 0.05 and gives 0.
                gdt.Value = finalAnswer - bonus;

                return gdt;

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Three-datum position. It builds a nominal and a measured datum reference frame from the
        /// first two datums' directions, with an origin from all three. It orients each frame's
        /// axes so the feature sits on the positive side of every frame plane, moves the feature
        /// geometry into its frame, and reports twice the measured-to-nominal deviation.
        /// </summary>
        private GDT CalculatePosition3Datums(APIFeatureBase featNom, APIFeatureBase featMea, List<APIFeatureBase> nomDatums, List<APIFeatureBase> meaDatums, GDT gdt)
        {
            try
            {

                // Combinations handled are three planes, or two planar or axial datums followed by
                // a point feature; any other mix raises the unsupported-combination popup.
                if (!(meaDatums[0] is Plane3d) || !(meaDatums[1] is Plane3d) || !(meaDatums[2] is Plane3d))
                {
                    if (!(meaDatums[0] is IPlanarObject) && !(meaDatums[0] is IAxial) ||
                    !(meaDatums[1] is IPlanarObject) && !(meaDatums[1] is IAxial) ||
                    !(meaDatums[2] is PointFeature))
                    {
                        MeasureProUtilities.DisplayMessageBox(
                            System.Reflection.MethodBase.GetCurrentMethod().Name,
                            Resources.PopupThisDatumCombinationIsCurrentlyNotSupported,
                            Resources.PopupMeasureProGDTCalculationHandle,
                            System.Windows.MessageBoxButton.OK,
                            System.Windows.MessageBoxImage.Hand,
                            false,
                            "CalculatePosition3Datums");
                    }
                }

                Vector3D datum1NomVector = null;
                Vector3D datum2NomVector = null;
                Vector3D datum1MeaVector = null;
                Vector3D datum2MeaVector = null;

                // A planar datum contributes its normal and an axial datum its axis; a datum that
                // is neither leaves its vector null for frame construction.
                if (nomDatums[0] is IPlanarObject)
                {
                    datum1NomVector = nomDatums[0].Normal.ToMathVector();
                    datum1MeaVector = meaDatums[0].Normal.ToMathVector();
                }
                else if (nomDatums[0] is IAxial)
                {
                    datum1NomVector = nomDatums[0].Axis;
                    datum1MeaVector = meaDatums[0].Axis;
                }

                if (nomDatums[1] is IPlanarObject)
                {
                    datum2NomVector = nomDatums[1].Normal.ToMathVector();
                    datum2MeaVector = meaDatums[1].Normal.ToMathVector();
                }
                else if (nomDatums[1] is IAxial)
                {
                    datum2NomVector = nomDatums[1].Axis;
                    datum2MeaVector = meaDatums[1].Axis;
                }

                // Starts as a 4x4 identity array; it is then passed to ConstructFrame3FeatsTh and
                // afterwards read to build the nominal CoordinateFrame.
                double[] basicFrameNom = { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };

                // ZXY alignment with a default origin sets only the orientation; the origin is
                // supplied later from GetDatumReferenceFrameOrigin. A false return means the two
                // directions cannot define a frame.
                if (!MainWindow.TreeModel.ConstructFrame3FeatsTh(datum1NomVector, datum2NomVector, new Point3D(), AxisForAlignment.ZXY, basicFrameNom))
                {
                    if (!recalculating)
                    {
                        MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                                    Resources.PopupThisCombinationOfDatumFeaturesIsNotValidForCreatingADatumReferenceFrame, Resources.PopupMeasureProGDTCalculationHandle,
                                                                    System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, false, "CalculatePosition3Datums");
                    }
                    return null;
                }

                double[] basicFrameMea = { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };

                // Measured frame is built the same way from the measured datum directions, so both
                // frames follow the same axis convention.
                if (!MainWindow.TreeModel.ConstructFrame3FeatsTh(datum1MeaVector, datum2MeaVector, new Point3D(), AxisForAlignment.ZXY, basicFrameMea))
                {
                    if (!recalculating)
                    {
                        MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                                    Resources.PopupThisCombinationOfDatumFeaturesIsNotValidForCreatingADatumReferenceFrame, Resources.PopupMeasureProGDTCalculationHandle,
                                                                    System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, false, "CalculatePosition3Datums");
                    }
                    return null;
                }

                CoordinateFrame coordNom = new CoordinateFrame(basicFrameNom, "", true);
                CoordinateFrame coordMea = new CoordinateFrame(basicFrameMea, "", true);

                // Origin is found separately per frame, because measured datum planes are
                // re-placed through their extreme points while nominal planes are used as they
                // are.
                Point3D originNom = GetDatumReferenceFrameOrigin(coordNom, featNom, nomDatums[0], nomDatums[1], nomDatums[2]);
                Point3D originMea = GetDatumReferenceFrameOrigin(coordMea, featMea, meaDatums[0], meaDatums[1], meaDatums[2]);

                coordNom.Origin = originNom;
                coordMea.Origin = originMea;

                // Each entry becomes -1 when the feature center lies on the negative side of the
                // matching frame plane (YZ for X, XZ for Y, XY for Z).
                double[] signs1 = { 1.0, 1.0, 1.0 };
                double[] signs2 = { 1.0, 1.0, 1.0 };

                // Flipping an axis puts the feature in positive coordinates in both frames, e.g. a
                // center at x = -12 in frame terms reads +12. Nominal and measured values then
                // compare in the same octant even if the datums were picked with opposite
                // orientation.
                if (featNom.GetCenter().SignedDistanceTo(coordNom.YZPlane) < 0)
                {
                    signs1[0] = -1.0;
                }
                if (featNom.GetCenter().SignedDistanceTo(coordNom.XZPlane) < 0)
                {
                    signs1[1] = -1.0;
                }
                if (featNom.GetCenter().SignedDistanceTo(coordNom.XYPlane) < 0)
                {
                    signs1[2] = -1.0;
                }

                if (featMea.GetCenter().SignedDistanceTo(coordMea.YZPlane) < 0)
                {
                    signs2[0] = -1.0;
                }
                if (featMea.GetCenter().SignedDistanceTo(coordMea.XZPlane) < 0)
                {
                    signs2[1] = -1.0;
                }
                if (featMea.GetCenter().SignedDistanceTo(coordMea.XYPlane) < 0)
                {
                    signs2[2] = -1.0;
                }
                
                // Matrix columns are the frame's X, Y and Z axes, each multiplied by its sign.
                double[,] nomCFrame = { { signs1[0] * coordNom.AxisX.x, signs1[1] * coordNom.AxisY.x, signs1[2] * coordNom.AxisZ.x },
                                        { signs1[0] * coordNom.AxisX.y, signs1[1] * coordNom.AxisY.y, signs1[2] * coordNom.AxisZ.y },
                                        { signs1[0] * coordNom.AxisX.z, signs1[1] * coordNom.AxisY.z, signs1[2] * coordNom.AxisZ.z } };
                double[,] meaCFrame = { { signs2[0] * coordMea.AxisX.x, signs2[1] * coordMea.AxisY.x, signs2[2] * coordMea.AxisZ.x },
                                        { signs2[0] * coordMea.AxisX.y, signs2[1] * coordMea.AxisY.y, signs2[2] * coordMea.AxisZ.y },
                                        { signs2[0] * coordMea.AxisX.z, signs2[1] * coordMea.AxisY.z, signs2[2] * coordMea.AxisZ.z } };

                // Axes are replaced after the origin is set, so the frame keeps the chosen origin
                // but uses the sign-corrected directions.
                coordNom.Axes = new Matrix3d(nomCFrame);
                coordMea.Axes =  new Matrix3d(meaCFrame);

                // Measured XY plane is the plane that circle and cylinder axes are projected down
                // to.
                Plane3d xyMea = coordMea.XYPlane;

                // Stays -1 for feature types outside the branches below; after doubling it is -2,
                // and the negative check returns null.
                double finalAnswer = -1;

                if (featMea is Circle3d || featMea is CylinderFeature || featMea is Segment3d) // Is centerline Circular, so could be a cylinder, line, or circle.
                {

                    Segment3d projectedSeg1 = null;
                    Line3d nomSeg = null;
                    var actualMeaCirc = featMea as Circle3d;
                    if (actualMeaCirc != null) // Circle
                    {
                        // For a circle, the measured axis becomes the segment from its center
                        // along its normal to where that line meets the frame's XY plane. A normal
                        // parallel to the plane gives no intersection and leaves the segment null.
                        var intersection = new Line3d(actualMeaCirc.Center, actualMeaCirc.Normal).IntersectionWith(xyMea) as Point3D;
                        if (intersection != null)
                        {
                            projectedSeg1 = new Segment3d(actualMeaCirc.Center, intersection);
                        }
                        var actualNomCirc = (Circle3d)featNom;

                        // Nominal circle is represented by its full axis line, through its center
                        // along its normal.
                        nomSeg = new Line3d(actualNomCirc.Center, actualNomCirc.Normal.ToMathVector());
                    }
                    else
                    {
                        var actualMeaCyl = featMea as CylinderFeature;
                        if (actualMeaCyl != null) // Cylinder
                        {
                            // For a cylinder, the end center farther from the XY plane is used, so
                            // the segment runs the whole cylinder length down to that plane.
                            var farthestPnt = actualMeaCyl.CircleCenter1.DistanceTo(xyMea) > actualMeaCyl.CircleCenter2.DistanceTo(xyMea) ? actualMeaCyl.CircleCenter1 : actualMeaCyl.CircleCenter2;
                            var intersection = new Line3d(farthestPnt, actualMeaCyl.Axis).IntersectionWith(xyMea) as Point3D;
                            if (intersection != null)
                            {
                                projectedSeg1 = new Segment3d(farthestPnt, intersection);
                            }
                            var actualNomCyl = (CylinderFeature)featNom;
                            nomSeg = new Line3d(actualNomCyl.CircleCenter1, actualNomCyl.Axis);
                        }
                        else // Line
                        {
                            // A measured line is compared as it stands, without projection,
                            // against the nominal line's infinite axis.
                            projectedSeg1 = featMea as Segment3d;
                            var actualNomSeg = (Segment3d)featNom;
                            nomSeg = new Line3d(actualNomSeg.Center, actualNomSeg.Axis);
                        }
                    }

                    // No segment means the measured axis never reaches the XY plane, so no
                    // position can be given.
                    if (projectedSeg1 == null || nomSeg == null)
                    {
                        return null;
                    }
                    // Both geometries are expressed in their own datum frame, so the distance
                    // below measures deviation relative to the datums rather than in machine
                    // coordinates.
                    projectedSeg1.ConvertToCoord(coordMea);
                    nomSeg.ConvertToCoord(coordNom);

                    // Uses the larger of the two endpoint distances from the nominal axis, i.e.
                    // the worst end of the measured axis.
                    finalAnswer = CalculatePositionDistance(projectedSeg1, nomSeg);
                }
                else if (featMea is Sphere)
                {
                    // Spheres are converted in place; the feature was cloned in CalculateGDT, so
                    // the caller's objects are not moved.
                    featMea.ConvertToCoord(coordMea);
                    featNom.ConvertToCoord(coordNom);

                    finalAnswer = CalculatePositionDistance(featMea as Sphere, featNom as Sphere);
                }

                // Radial deviation is doubled into a diametral zone; a helper's -1 becomes -2 and
                // is rejected.
                finalAnswer *= 2.0;
                if (finalAnswer < 0.0)
                {
                    return null;
                }
                gdt.Value = finalAnswer;

                return gdt;

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }


        /// <summary>
        /// Distance from the feature center to the datum circle's axis line; coaxial circles give
        /// 0.
        /// </summary>
        private double CalculatePositionDistance(Circle3d feat, Circle3d datum)
        {
            try
            {
                return feat.Center.DistanceTo(new Line3d(datum.Center, datum.Normal));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return -1;
        }

        /// <summary>
        /// Cylinder axis is taken as the segment between its end centers and compared with the
        /// datum cylinder's axis line.
        /// </summary>
        private double CalculatePositionDistance(CylinderFeature feat, CylinderFeature datum)
        {
            try
            {
                return CalculatePositionDistance(new Segment3d(feat.CircleCenter1, feat.CircleCenter2), new Line3d(datum.CircleCenter1, datum.Axis));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return -1;
        }

        /// <summary>
        /// Larger endpoint distance wins, e.g. endpoints 0.01 and 0.03 from the axis give 0.03.
        /// </summary>
        private double CalculatePositionDistance(Segment3d feat, Line3d datumAxis)
        {
            try
            {
                return Math.Max(feat.Point1.DistanceTo(datumAxis), feat.Point2.DistanceTo(datumAxis));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return -1;
        }

        /// <summary>
        /// Spheres are compared only by center-to-center distance; radius plays no part.
        /// </summary>
        private double CalculatePositionDistance(Sphere feat, Sphere datum)
        {
            try
            {
                return feat.Center.DistanceTo(datum.Center);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return -1;
        }

        /// <summary>
        /// Returns the measured feature refit with the fitting type position uses: Min for internal
        /// features, Max for external ones. It returns the same instance when it already has that
        /// fitting type, otherwise a refit deep copy. It returns null for missing points, for Cone
        /// and Edge types, for any fit code other than success, or on an exception.
        /// </summary>
        private APIFeatureBase RefitFeatureForPosition(APIFeatureBase measuredFeat)
        {
            try
            {
                FittingType fit;

                if (measuredFeat.FeatureDetails.FeatureInSpaceOrientation == FeatureInSpaceOrientation.Internal)
                {
                    fit = FittingType.Min;
                }
                else
                {
                    fit = FittingType.Max;
                }

                if(measuredFeat.FeatureDetails.FeatureFittingType == fit)
                {
                    return measuredFeat;
                }

                // Refit works on a clone, so the original feature keeps its fitting type and
                // parameters.
                APIFeatureBase refittedFeat = DeepCopyAClass.DeepClone(measuredFeat);
                refittedFeat.FeatureDetails.UpdateFeatureFittingDetails(measuredFeat.FeatureDetails.FeatureName, measuredFeat.FeatureDetails.Featuretype, fit);

                MpFeatureFittingWrapper featureFitting = new MpFeatureFittingWrapper();

                // Clone carries the same filtered fitting points, so the refit uses exactly the
                // points of the original fit.
                var stMeaPts = GetFeaturePointsAsPoint3(refittedFeat);

                if (stMeaPts == null)
                {
                    if (!recalculating)
                    {
                        MeasureProUtilities.DisplayMessageBox(
                            System.Reflection.MethodBase.GetCurrentMethod().Name,
                            Resources.PopupPleaseSelectAFittedFeature,
                            Resources.PopupMeasureProGDTCalculationHandle,
                            System.Windows.MessageBoxButton.OK,
                            System.Windows.MessageBoxImage.Hand,
                            false,
                            "RefitFeatureForPosition");
                    }
                    MeasureProCommandManager.CommandFinished("Calculate Position", false);
                    return null;
                }
                
                //refitted feat should be the same feature type as measured feat
                int fitResult = -1;

                // Each case casts the clone to the type that matches its feature type; Cone and
                // Edge leave fitResult at -1, which the success check rejects.
                switch (measuredFeat.FeatureDetails.Featuretype)
                {
                    case FeatureType.Circle:
                        fitResult = (int)featureFitting.FitCircleFeatureFunc(stMeaPts.ToArray(), (Circle3d)refittedFeat, null, false);
                        break;
                    case FeatureType.Cylinder:
                        fitResult = (int)featureFitting.FitCylinderFeatureFunc(stMeaPts.ToArray(), (CylinderFeature)refittedFeat);
                        break;
                    case FeatureType.Line:
                        fitResult = (int)featureFitting.FitLineFeatureFunc(stMeaPts.ToArray(), (Segment3d)refittedFeat);
                        break;
                    case FeatureType.Sphere:
                        fitResult = (int)featureFitting.FitSphereFeatureFunc(stMeaPts.ToArray(), (Sphere)refittedFeat);
                        break;
                    case FeatureType.Cone:
                    case FeatureType.Edge:
                        break;
                }

                // Only the wrapper's success code counts; any other value ends in null.
                if (fitResult == (int)MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    return refittedFeat;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Refits a feature at its material condition: MMC internal and LMC external map to Min,
        /// MMC external and LMC internal map to Max. Any other modifier or orientation returns
        /// null. The isFeatOrDatum flag only picks the popup text. Otherwise it behaves like
        /// RefitFeatureForPosition, returning the same instance when the fitting type already
        /// matches.
        /// </summary>
        private APIFeatureBase RefitFeatureForMC(APIFeatureBase measuredFeat, MaterialConditionModifier mc, bool isFeatOrDatum = true)
        {
            try
            {
                FittingType fit = FittingType.Min;

                if (mc == MaterialConditionModifier.MMC && measuredFeat.FeatureDetails.FeatureInSpaceOrientation == FeatureInSpaceOrientation.Internal ||
                    mc == MaterialConditionModifier.LMC && measuredFeat.FeatureDetails.FeatureInSpaceOrientation == FeatureInSpaceOrientation.External)
                {
                    fit = FittingType.Min;
                }
                else if (mc == MaterialConditionModifier.MMC && measuredFeat.FeatureDetails.FeatureInSpaceOrientation == FeatureInSpaceOrientation.External ||
                    mc == MaterialConditionModifier.LMC && measuredFeat.FeatureDetails.FeatureInSpaceOrientation == FeatureInSpaceOrientation.Internal)
                {
                    fit = FittingType.Max;
                }
                else
                {
                    return null;// this error should not be able to happen, inspace orientation should always be set correctly
                }

                if (measuredFeat.FeatureDetails.FeatureFittingType == fit)
                {
                    return measuredFeat;
                }

                // Cloned before refitting so the feature passed in keeps its current fit.
                APIFeatureBase mcFeat = DeepCopyAClass.DeepClone(measuredFeat);
                mcFeat.FeatureDetails.UpdateFeatureFittingDetails(measuredFeat.FeatureDetails.FeatureName, measuredFeat.FeatureDetails.Featuretype, fit);

                MpFeatureFittingWrapper featureFitting = new MpFeatureFittingWrapper();

                var stMeaPts = GetFeaturePointsAsPoint3(mcFeat);

                if (stMeaPts == null)
                {
                    if (!recalculating)
                    {
                        MeasureProUtilities.DisplayMessageBox(
                            System.Reflection.MethodBase.GetCurrentMethod().Name,
                            isFeatOrDatum ? Resources.PopupPleaseSelectAFittedFeature : Resources.PopupPleaseSelectAFittedDatum,
                            Resources.PopupMeasureProGDTCalculationHandle,
                            System.Windows.MessageBoxButton.OK,
                            System.Windows.MessageBoxImage.Hand,
                            false,
                            "RefitFeatureForMC");
                        MeasureProCommandManager.CommandFinished("Calculate Parallelism", false);
                    }
                    return null;
                }

                //refitted feat should be the same feature type as measured feat
                int fitResult = -1;

                // Same type switch as in the position refit; unsupported types leave -1 and return
                // null.
                switch (measuredFeat.FeatureDetails.Featuretype)
                {
                    case FeatureType.Circle:
                        fitResult = (int)featureFitting.FitCircleFeatureFunc(stMeaPts.ToArray(), (Circle3d)mcFeat, null, false);
                        break;
                    case FeatureType.Cylinder:
                        fitResult = (int)featureFitting.FitCylinderFeatureFunc(stMeaPts.ToArray(), (CylinderFeature)mcFeat);
                        break;
                    case FeatureType.Line:
                        fitResult = (int)featureFitting.FitLineFeatureFunc(stMeaPts.ToArray(), (Segment3d)mcFeat);
                        break;
                    case FeatureType.Sphere:
                        fitResult = (int)featureFitting.FitSphereFeatureFunc(stMeaPts.ToArray(), (Sphere)mcFeat);
                        break;
                    case FeatureType.Cone:
                    case FeatureType.Edge:
                        break;
                }

                if (fitResult == (int)MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    return mcFeat;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Finds the datum reference frame origin. For three planar datums it intersects the three
        /// planes. Nominal planes are used directly; each measured plane is replaced by a plane
        /// with the frame axis for that datum as its normal, passing through whichever fitted point
        /// lies farthest from the feature center. A point feature as third datum supplies its
        /// center instead. Anything else returns null.
        /// </summary>
        private Point3D GetDatumReferenceFrameOrigin(CoordinateFrame coord, APIFeatureBase feat, APIFeatureBase datum1, APIFeatureBase datum2, APIFeatureBase datum3)
        {
            try
            {
                if (datum1 is Plane3d && datum2 is Plane3d && datum3 is Plane3d)
                {
                    Plane3d[] datumMinMax = new Plane3d[3];
                    APIFeatureBase[] datums = { datum1, datum2, datum3 };
                    if (datum1.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal) // No need to optimize if nominal because they can be anything
                    {
                        datumMinMax = new Plane3d[] { (Plane3d)datum1, (Plane3d)datum2, (Plane3d)datum3 };
                    }
                    else
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            var checkDatum = datums[i];
                            // Starting at -1 lets the first fitted point always become the
                            // candidate plane.
                            double farthestDistance = -1.0;
                            Plane3d maxPlane = null;
                            SpatialVector3d normalAxis = null;
                            // First datum is aligned with the frame's Z axis, the second with X
                            // and the third with Y, matching the ZXY alignment used to build the
                            // frame.
                            if (i == 0)
                            {
                                normalAxis = new SpatialVector3d(coord.AxisZ);
                            }
                            else if (i == 1)
                            {
                                normalAxis = new SpatialVector3d(coord.AxisX);
                            }
                            else if (i == 2)
                            {
                                normalAxis = new SpatialVector3d(coord.AxisY);
                            }

                            Dictionary<string, ulong[]> fittedPoints = new Dictionary<string, ulong[]>();
                            if (checkDatum.PointsUsedForFittingFiltered.Count > 0)
                            {
                                foreach (KeyValuePair<string, List<ulong>> f in checkDatum.PointsUsedForFittingFiltered) fittedPoints.Add(f.Key, f.Value.ToArray());
                            }
                            else
                            {
                                // Here the popup is shown regardless of the recalculating flag.
                                MeasureProUtilities.DisplayMessageBox(
                                    System.Reflection.MethodBase.GetCurrentMethod().Name,
                                    Resources.PopupPleaseSelectAFittedFeature,
                                    Resources.PopupMeasureProGDTCalculationHandle,
                                    System.Windows.MessageBoxButton.OK,
                                    System.Windows.MessageBoxImage.Hand,
                                    false,
                                    "GetDatumReferenceFrameOrigin");
                                MeasureProCommandManager.CommandFinished("Calculate Parallelism", false);
                                return null;
                            }
                            foreach (KeyValuePair<string, ulong[]> kv in fittedPoints)
                            {
                                var pc = MainWindow.TreeModel.GetPointCloud(kv.Key);
                                if (pc != null)
                                {
                                    foreach (var pnt in pc.GetAllPointDetailsByIndex(kv.Value))
                                    {
                                        // A plane through each fitted point with the frame-axis
                                        // normal is tested, and the one farthest from the feature
                                        // center is kept, which is the outermost point of the
                                        // measured datum surface in that direction.
                                        var testPlane = new Plane3d(pnt.CoordinatePoint, normalAxis);
                                        if (feat.GetCenter().DistanceTo(testPlane) > farthestDistance)
                                        {
                                            farthestDistance = feat.GetCenter().DistanceTo(testPlane);
                                            maxPlane = testPlane;
                                        }
                                    }
                                }
                                else
                                {
                                    var pt = MainWindow.TreeModel.GetPoint(kv.Key);
                                    var testPlane = new Plane3d(pt, normalAxis);
                                    if (feat.GetCenter().DistanceTo(testPlane) > farthestDistance)
                                    {
                                        farthestDistance = feat.GetCenter().DistanceTo(testPlane);
                                        maxPlane = testPlane;
                                    }
                                }
                            }
                            datumMinMax[i] = maxPlane;
                        }
                    }

                    // If the three planes do not meet in a single point, the result is not a
                    // Point3D and the method falls through to null.
                    var origin = datumMinMax[0].IntersectionWith(datumMinMax[1], datumMinMax[2]) as Point3D;
                    if (origin != null)
                    {
                        return origin;
                    }
                }
                else if (datum3 is PointFeature)
                {
                    return datum3.GetCenter();
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Public entry point. It records the recalculate flag and deep-clones the feature so
        /// calculations that move or convert geometry do not change the caller's object. It then
        /// picks a calculator by GDT type and feature type and stores the value in gdt. It returns
        /// null when the calculator returned -1, when no branch matched, or on an exception.
        /// Position returns whatever CalculatePosition produced.
        /// </summary>
        public GDT CalculateGDT(GDT gdt, APIFeatureBase feature, bool recalculate = false)
        {
            try
            {
                recalculating = recalculate;
                APIFeatureBase answer = DeepCopyAClass.DeepClone(feature);
                double gdtValue = -1.0;
                if (gdt.Type == GDTType.Circularity)
                {
                    if (answer is Circle3d)
                    {
                        gdtValue = CalculateCircularity(answer as Circle3d);
                    }
                    else if (answer is Sphere)
                    {
                        gdtValue = CalculateCircularity(answer as Sphere);
                    }
                }
                else if (gdt.Type == GDTType.Cylindricity)
                {
                    if (answer is CylinderFeature)
                    {
                        gdtValue = CalculateCylindricity(answer as CylinderFeature);
                    }
                    else if (answer is ConeFeature)
                    {
                        gdtValue = CalculateCylindricity(answer as ConeFeature);
                    }
                }
                else if (gdt.Type == GDTType.Flatness)
                {
                    if (answer is SlotFeature)
                    {
                        gdtValue = CalculateFlatness(answer as SlotFeature);
                    }
                    else if (answer is Plane3d)
                    {
                        gdtValue = CalculateFlatness(answer as Plane3d);
                    }
                }
                else if (gdt.Type == GDTType.Straightness)
                {
                    if (answer is Segment3d)
                    {
                        gdtValue = CalculateStraightness(answer as Segment3d);
                    }
                    else if (answer is CylinderFeature)
                    {
                        gdtValue = CalculateStraightness(answer as CylinderFeature);
                    }
                }
                else if (gdt.Type == GDTType.Parallelism ||
                         gdt.Type == GDTType.Perpendicularity ||
                         gdt.Type == GDTType.Angularity)
                {
                    // Orientation checks use only the first datum, looked up by name and
                    // deep-cloned like the feature.
                    var datum = DeepCopyAClass.DeepClone(MainWindow.TreeModel.GetDatumFeature(gdt.Datums[0].DatumName));
                    if (answer is IPlanarObject && datum is IPlanarObject)
                    {
                        // Both sides are turned into plain planes; the feature plane gets the
                        // fitting points of the original feature so the point-based calculators
                        // can read them.
                        var featPlane = ((IPlanarObject)answer).ToPlane;
                        featPlane.PointsUsedForFittingFiltered = answer.PointsUsedForFittingFiltered;
                        var datumPlane = ((IPlanarObject)datum).ToPlane;
                        // Angularity at exactly 0 or 90 degrees is routed to the parallelism or
                        // perpendicularity calculation; any other angle uses the angle-aware
                        // version.
                        if (gdt.Type == GDTType.Parallelism || (gdt.Type == GDTType.Angularity && gdt.Angle == 0.0))
                        {
                            gdtValue = CalculateParallelism(featPlane, datumPlane);
                        }
                        else if (gdt.Type == GDTType.Perpendicularity || (gdt.Type == GDTType.Angularity && gdt.Angle == 90.0))
                        {
                            gdtValue = CalculatePerpendicularity(featPlane, datumPlane);
                        }
                        else
                        {
                            gdtValue = CalculateAngularity(featPlane, datumPlane, gdt.Angle);
                        }
                    }
                    else if (answer is CylinderFeature || answer is Segment3d || answer is ConeFeature)
                    {
                        // Axis features set RadialTolerance before any value is known, even if the
                        // datum type then matches no branch.
                        gdt.RadialTolerance = true;
                        // Feature axis as a segment: cylinder end center to end center, a line as
                        // it is, or cone apex to CircleCenter2.
                        Segment3d seg = new Segment3d();
                        if (answer is CylinderFeature)
                        {
                            seg = new Segment3d((answer as CylinderFeature).CircleCenter1, (answer as CylinderFeature).CircleCenter2);
                        }
                        else if (answer is Segment3d)
                        {
                            seg = (Segment3d)answer;
                        }
                        else if (answer is ConeFeature)
                        {
                            seg = new Segment3d((answer as ConeFeature).Apex, (answer as ConeFeature).CircleCenter2);
                        }
                        if (datum is IPlanarObject)
                        {
                            var datumPlane = ((IPlanarObject)datum).ToPlane;
                            if (gdt.Type == GDTType.Parallelism || (gdt.Type == GDTType.Angularity && gdt.Angle == 0.0))
                            {
                                gdtValue = CalculateParallelism(seg, datumPlane);
                            }
                            else if (gdt.Type == GDTType.Perpendicularity || (gdt.Type == GDTType.Angularity && gdt.Angle == 90.0))
                            {
                                gdtValue = CalculatePerpendicularity(seg, datumPlane);
                            }
                            else
                            {
                                gdtValue = CalculateAngularity(seg, datumPlane, gdt.Angle);
                            }
                        }
                        else if (datum is IAxial)
                        {
                            var datumAxis = ((IAxial)datum).Axis;
                            if (gdt.Type == GDTType.Parallelism || (gdt.Type == GDTType.Angularity && gdt.Angle == 0.0))
                            {
                                gdtValue = CalculateParallelism(seg, datumAxis);
                            }
                            else if (gdt.Type == GDTType.Perpendicularity || (gdt.Type == GDTType.Angularity && gdt.Angle == 90.0))
                            {
                                gdtValue = CalculatePerpendicularity(seg, datumAxis);
                            }
                            else
                            {
                                gdtValue = CalculateAngularity(seg, datumAxis, gdt.Angle);
                            }
                        }
                    }
                }
                else if (gdt.Type == GDTType.Position)
                {
                    // Datums are collected in the order listed in gdt.Datums; in the three-datum
                    // case the first two give the frame directions and the third helps fix the
                    // origin.
                    gdt.RadialTolerance = true;
                    List<APIFeatureBase> datums = new List<APIFeatureBase>();
                    foreach (var dat in gdt.Datums)
                    {
                        var datum = MainWindow.TreeModel.GetDatumFeature(dat.DatumName);
                        datums.Add(datum);
                    }
                    return CalculatePosition(answer, datums, gdt);
                }

                // -1 is the shared failure value of every calculator, so only a computed value is
                // written back.
                if (gdtValue != -1)
                {
                    gdt.Value = gdtValue;
                    return gdt;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }
    }
}
