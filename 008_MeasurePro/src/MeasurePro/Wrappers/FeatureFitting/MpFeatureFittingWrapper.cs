/*
 * Connects the application's feature objects to a native fitting library. Most public methods copy
 * a feature's current geometry and fitting properties into interop structs, call a native routine,
 * and on success write the fitted geometry, statistics and kept point indices back onto the
 * feature. The constructor points the Windows DLL search path at an API\Others folder beside the
 * entry executable, so it must run before the first native call loads the library. The shape fits
 * share a pattern: record every input point by name and index, call the native fit with the point
 * count passed by ref, then rebuild the filtered index map from the leading entries that count
 * reports. The plane helpers compute a convex hull, subsample or shift points on a plane, and
 * build a mesh in two native calls. Apart from the constructor, failures come back as MPError
 * codes, and exceptions are logged first.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Linq;

using System.Windows;
using MeasurePro.Utilities.ErrorHandle;
using API.Globals;
using MathNet.Numerics;
using System.Collections;

namespace MeasurePro.Wrappers.FeatureFitting
{
    /// <summary>
    /// Has no instance fields, only the library-name constant, so all instances behave the same.
    /// What they share is the process-wide DLL search directory set by the constructor and any
    /// state the native library keeps between calls, such as the mesh that GetMeshData reads.
    /// </summary>
    public class MpFeatureFittingWrapper
    {
        #region Library Functions

        /// <summary>
        /// Library file name used as the DllImport target by the line and circle declarations. The
        /// other declarations spell the same name as a literal, so renaming the file means changing
        /// this constant and every literal.
        /// </summary>
        private const string mpfeaturefitting = "libmpfeaturefitting.dll";

        /// <summary>
        /// CharSet.Auto selects the wide-character Win32 entry point on current Windows.
        /// SetLastError lets the Win32 error of a failed call be read through
        /// Marshal.GetLastWin32Error. The setting is process-wide, and each call replaces the
        /// directory set by the previous one.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool SetDllDirectory(string lpPathName);

        /// <summary>
        /// Fit Plane Feature
        /// </summary>
        /// <param name="pointcloud">Input point cloud list</param>
        /// <param name="size">Input point cloud list size</param>
        /// <param name="fit_type">Fitting type -BestFit, MinimumFit, MaximumFit</param>
        /// <param name="vertices">Input list of boundary points</param>
        /// <param name="reject_outlier_percent">outlier threshold in between 0 to 100</param>
        /// <param name="plane">Output Plane Feature - center and normal</param>
        /// <param name="stats">Output FittingStatistics - rsm, min deviation, max deviation v</param>
        /// <param name="settings">FittingSettings - max search, min search, edge sarch v</param>
        /// <returns>Returns true if successful - else false</returns>
        [DllImport("libmpfeaturefitting.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool FitPlaneFeature([In, Out] Point3[] pointcloud, ref Int32 size, FittingType fit_type, [In] Point3[] vertices, float reject_outlier_percent, ref Plane plane, ref FeatureStatistics stats, ref FittingSettings settings);


        /// <summary>
        /// Fit Line Feature
        /// </summary>
        /// <param name="pointcloud">Input point cloud list</param>
        /// <param name="size">Input point cloud list size</param>
        /// <param name="fit_type">Fitting type -BestFit, MinimumFit, MaximumFit</param>
        /// <param name="reject_outlier_percent">outlier threshold in between 0 to 100</param>
        /// <param name="line">Output FittingStatistics - center, axis, length</param>
        /// <param name="stats">Output FittingStatistics - rsm, min deviation, max deviation v</param>
        [DllImport(mpfeaturefitting)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool FitLineFeature([In, Out] Point3[] pointcloud, ref Int32 size, FittingType fit_type, float reject_outlier_percent, ref Line line, ref FeatureStatistics stats);
        /// <summary>
        /// Fit Circle Feature
        /// </summary>
        /// <param name="pointcloud">Input point cloud list</param>
        /// <param name="size">Input point cloud list size</param>
        /// <param name="fit_type">Fitting type -BestFit, MinimumFit, MaximumFit</param>
        /// <param name="reject_outlier_percent">outlier threshold in between 0 to 100</param>
        /// <param name="circle">Output FittingStatistics - center, normal, diameter</param>
        /// <param name="stats">Output FittingStatistics - rsm, min deviation, max deviation v</param>
        /// <param name="settings">FittingSettings - max search, min search, edge sarch v</param>
        [DllImport(mpfeaturefitting)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool FitCircleFeature(
            [In, Out] Point3[] pointcloud, ref Int32 size,
			FittingType fit_type,
			float reject_outlier_percent,
			bool ussPlaneConstraint,
			Plane plane,
			bool useRadiusConstraint,
			double radius,
			bool filter_using_normals,
            double max_allowable_angle,
			ref Circle circle,
			ref FeatureStatistics stats,
            ref FittingSettings settings,
            [In] string[] localPlanePCNamees,
            ref Int32 lPPCSize,
            [In] string[] featurePCNames,
            ref Int32 fPCSize);

        /// <summary>
        /// Fit Sphere Feature
        /// </summary>
        /// <param name="pointcloud">Input point cloud list</param>
        /// <param name="size">Input point cloud list size</param>
        /// <param name="fit_type">Fitting type -BestFit, MinimumFit, MaximumFit</param>
        /// <param name="reject_outlier_percent">outlier threshold in between 0 to 100</param>
        /// <param name="sphere">Output FittingStatistics - center, diameter</param>
        /// <param name="stats">Output FittingStatistics - rsm, min deviation, max deviation</param>
        /// <param name="settings">FittingSettings - max search, min search, edge sarch</param>
        /// <returns>Returns true if successful - else false</returns>
        [DllImport("libmpfeaturefitting.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool FitSphereFeature([In, Out] Point3[] pointcloud, ref Int32 size, FittingType fit_type, float reject_outlier_percent, bool useRadiusConstraint, double radius, ref Sphere sphere, ref FeatureStatistics stats, ref FittingSettings settings);

        /// <summary>
        /// Fit Cylinder Feature
        /// </summary>
        /// <param name="pointcloud">Input point cloud list</param>
        /// <param name="size">Input point cloud list size</param>
        /// <param name="fit_type">Fitting type -BestFit, MinimumFit, MaximumFit</param>
        /// <param name="reject_outlier_percent">outlier threshold in between 0 to 100</param>
        /// <param name="cylinder">Output FittingStatistics - center, diameter, height, axis</param>
        /// <param name="stats">Output FittingStatistics - rsm, min deviation, max deviation</param>
        /// <param name="settings">FittingSettings - max search, min search, edge sarch</param>
        /// <returns>Returns true if successful - else false</returns>
        [DllImport("libmpfeaturefitting.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool FitCylinderFeature([In, Out] Point3[] pointcloud, ref Int32 size, FittingType fit_type, float reject_outlier_percent, ref Cylinder cylinder, ref FeatureStatistics stats, ref FittingSettings settings);

        /// <summary>
        /// Fit Slot Feature
        /// </summary>
        /// <param name="pointcloud">Input point cloud list</param>
        /// <param name="size">Input point cloud list size</param>
        /// <param name="fit_type">Fitting type -BestFit, MinimumFit, MaximumFit</param>
        /// <param name="reject_outlier_percent">outlier threshold in between 0 to 100</param>
        /// <param name="slot">Output FittingStatistics - center, normal, diameter, halfx, halfy</param>
        /// <param name="stats">Output FittingStatistics - rsm, min deviation, max deviation</param>
        /// <param name="settings">FittingSettings - max search, min search, edge sarch</param>
        /// <returns>Returns true if successful - else false</returns>
        [DllImport("libmpfeaturefitting.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool FitSlotFeature(
            [In, Out] Point3[] pointcloud, ref Int32 size,
			FittingType fit_type,
			float reject_outlier_percent,
			bool ussPlaneConstraint,
			Plane plane,
			ref Slot slot,
			ref FeatureStatistics stats,
            ref FittingSettings settings,
            [In] string[] localPlanePCNamees,
            ref Int32 lPPCSize,
            [In] string[] featurePCNames,
            ref Int32 fPCSize);

        /// <summary>
        /// Fit Cone Feature
        /// </summary>
        /// <param name="pointcloud">Input point cloud list</param>
        /// <param name="size">Input point cloud list size</param>
        /// <param name="fit_type">Fitting type -BestFit, MinimumFit, MaximumFit</param>
        /// <param name="reject_outlier_percent">outlier threshold in between 0 to 100</param>
        /// <param name="cone">Output FittingStatistics - apex, normal, length, apex_angle</param>
        /// <param name="stats">Output FittingStatistics - rsm, min deviation, max deviation</param>
        /// <param name="settings">FittingSettings - max search, min search, edge sarch</param>
        /// <returns>Returns true if successful - else false</returns>
        [DllImport("libmpfeaturefitting.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool FitConeFeature([In, Out] Point3[] pointcloud, ref Int32 size, FittingType fit_type, float reject_outlier_percent, ref Cone cone, ref FeatureStatistics stats, ref FittingSettings settings);

        /// <summary>
        /// Rectangle fit with the same plane-constraint and point-cloud-name arguments as the
        /// circle and slot fits. The caller seeds the Rectangle struct, and on success it holds
        /// center, normal, axis, length, width and vertices. The parameter named cone carries the
        /// rectangle.
        /// </summary>
        [DllImport("libmpfeaturefitting.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool FitRectangleFeature(
            [In, Out] Point3[] pointcloud, ref Int32 size,
			FittingType fit_type,
			float reject_outlier_percent,
			bool ussPlaneConstraint,
			Plane plane,
			ref Rectangle cone,
			ref FeatureStatistics stats,
            ref FittingSettings settings,
            [In] string[] localPlanePCNamees,
            ref Int32 lPPCSize,
            [In] string[] featurePCNames,
            ref Int32 fPCSize);

        /// <summary>
        /// The points array goes in and out, and size comes back as the count of leading entries
        /// that the managed wrapper treats as hull vertices. The plane is passed by value, so the
        /// library works on a copy.
        /// </summary>
        [DllImport("libmpfeaturefitting.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool CalculateConvexHull([In, Out] Point3[] pointcloud, ref Int32 size, Plane plane);

        /// <summary>
        /// Writes subsampled points into pointsOut and returns their count through size. Spacing
        /// also travels by ref, but the managed wrapper reads back only size and the output array.
        /// </summary>
        [DllImport("libmpfeaturefitting.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool SubSamplePlane([In, Out] Point3[] pointcloud, ref Int32 size, ref double spacing, Plane plane, [In, Out] Point3[] pointsOut);

        /// <summary>
        /// Shifts the points in place by the move distance relative to the plane. It reports a
        /// length and a width through the two trailing ref parameters.
        /// </summary>
        [DllImport("libmpfeaturefitting.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool ShiftPointsOnPlane([In, Out] Point3[] pointcloud, ref Int32 size,ref double move, Plane plane, ref double length, ref double width);

        /// <summary>
        /// First half of the mesh protocol: builds a mesh from the points and reports the triangle
        /// and vertex counts through the out parameters. GetMeshData then copies the triangle data.
        /// </summary>
        [DllImport("libmpfeaturefitting.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool CreateMeshFromSubSampledPlane(Point3[] pointcloud, ref Int32 size, out Int32 triangles, out Int32 vertices, Plane plane);

        /// <summary>
        /// Second half of the mesh protocol. It receives only a buffer and its length, with no
        /// points or plane, so the data it copies comes from the preceding
        /// CreateMeshFromSubSampledPlane call.
        /// </summary>
        [DllImport("libmpfeaturefitting.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void GetMeshData([In, Out] Int32[] triangeles, Int32 trianglesSize);

        /// <summary>
        /// Fits a plane under a constraint from another feature, described by BaseFeature as a
        /// circle, slot or rectangle. The feature and the plane both go by ref. The two name arrays
        /// travel with their counts, as in the circle fit.
        /// </summary>
        [DllImport("libmpfeaturefitting.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool FitConstrainedPlaneFeature(
         [In, Out] Point3[] pointcloud, ref Int32 size,
         ref BaseFeature feature,
         ref Plane plane,
         ref FeatureStatistics stats,
         ref FittingSettings settings,
         [In] string[] localPlanePCNamees,
         ref Int32 lPPCSize,
         [In] string[] featurePCNames,
         ref Int32 fPCSize);

        #endregion

        #region Managed Functions

        /// <summary>
        /// Must run before the first native call in the process, because the library is located
        /// when an extern is first invoked and that lookup uses the directory set here.
        /// Constructing another instance sets the same directory again.
        /// </summary>
        public MpFeatureFittingWrapper()
        {
            try
            {
                // Cuts the entry executable's full path at its last backslash to get its folder;
                // X:\apps\mp\mp.exe gives X:\apps\mp. GetEntryAssembly returns null when the
                // process has no managed entry assembly, and the resulting NullReferenceException
                // reaches the catch below.
                string executionPath = System.Reflection.Assembly.GetEntryAssembly().Location.Substring(0,
                    System.Reflection.Assembly.GetEntryAssembly().Location.LastIndexOf('\\'));
                // Appends the subfolder that holds the native library, so the example path becomes
                // X:\apps\mp\API\Others.
                string currentPath = executionPath + "\\API\\Others";
                // If the library is not found here or on the normal search path, nothing fails
                // yet. The first native call raises DllNotFoundException, and the fit method
                // returns MP_EXTRACT_FEATURES_DLL_NOT_FOUND.
                SetDllDirectory(currentPath);
            }
            catch (Exception ex)
            {
                // Rethrows to the code that creates the wrapper, so a failure here stops
                // construction instead of being turned into an error code as in the fit methods.
                throw ex;
            }
        }

        /// <summary>
        /// Sets a different search directory. Because SetDllDirectory holds only one directory,
        /// this replaces the API\Others folder chosen by the constructor. It only affects where the
        /// library is found if it runs before the library is first loaded.
        /// </summary>
        private void SetDllDirectoryFunc(string lpPathName)
        {
            try
            {
                SetDllDirectory(lpPathName);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Plane fitting wrapper function
        /// </summary>
        /// <param name="points">Input Points to fit. To fit all input points, pass all the points. To fit selected points pass selected points </param>
        /// <param name="planeFeature">Output Plane feature with center and normal.</param>
        /// <returns>Error Code</returns>
        public MPError.ErrorCode FitPlaneFeatureFunc(Point3[] points, Plane3d planeFeature)
        {
            // Overwritten on every path: success, native failure, missing library and any other
            // exception each set their own code before the single return at the end.
            MPError.ErrorCode mperror = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                // The native call can shrink this count, for example 500 points in and 470 after
                // rejection. The loop after the call then walks points[0] to points[469].
                Int32 inputSize = points.Length;

                // Zeroed plane struct, seeded only when the feature already has a center.
                // Otherwise the native fit starts from an all-zero center and normal.
                Plane outputPlane = new Plane();

                // Sized from the feature's vertex list, so the array always exists. When Center is
                // null it stays filled with default Point3 values while verticeSize stays 0.
                // Vertices must be non-null, or this line throws into the generic catch.
                Point3[] vertices = new Point3[planeFeature.Vertices.Count];

                // Center acts as the marker for a feature that already has geometry. Normal is
                // read in the same branch, so a feature with a center is expected to have a normal
                // too.
                if (planeFeature.Center != null)
                {
                    outputPlane.center = new Point3(planeFeature.Center.X, planeFeature.Center.Y, planeFeature.Center.Z);

                    outputPlane.normal = new Vector3(planeFeature.Normal.X, planeFeature.Normal.Y, planeFeature.Normal.Z);

                    List<Point3> verticesList = new List<Point3>();

                    foreach (Point3D point3D in planeFeature.Vertices)
                    {
                        verticesList.Add(new Point3(point3D.X, point3D.Y, point3D.Z));
                    }
                    // Replaces the placeholder array with the converted boundary points, and
                    // verticeSize tells the library how many there are; four corners give
                    // verticeSize 4.
                    vertices = verticesList.ToArray();
                    outputPlane.verticeSize = verticesList.Count;

                }

                FeatureStatistics outputStatistics = new FeatureStatistics();

                // Copies the feature's search settings into the native struct field by field. Any
                // FittingSettings field not set here, such as give_plane_points, keeps its default
                // value.
                FittingSettings fittingSettings = new FittingSettings();
				fittingSettings.max_search = planeFeature.FeatureProperties.OuterFittingSelection;
				fittingSettings.min_search = planeFeature.FeatureProperties.InnerFittingSelection;
				fittingSettings.edge_search_radius = planeFeature.FeatureProperties.EdgeSearchDistance;
				fittingSettings.depth_search_radius = planeFeature.FeatureProperties.DepthSearchRadius;
				fittingSettings.extract_local_plane = planeFeature.FeatureProperties.ExtractLocalPlane;
				fittingSettings.depth_offset = planeFeature.FeatureProperties.DepthOffset;
				fittingSettings.use_filters = planeFeature.FeatureProperties.UseFilters;

                // Rebuilt on every call before the native fit, so it lists every input point even
                // when the fit later fails or rejects outliers.
                planeFeature.PointsUsedForFitting = new Dictionary<string, List<ulong>>();
                
                foreach (Point3 point in points)
                {
                    // Groups indices by point-cloud name: points (A,3), (B,1), (A,7) give
                    // {A:[3,7], B:[1]}. A repeated name and index pair is added twice. A null Name
                    // makes ContainsKey throw ArgumentNullException, which ends in the generic
                    // catch.
                    if (planeFeature.PointsUsedForFitting.ContainsKey(point.Name))
                    {
                        planeFeature.PointsUsedForFitting[point.Name].Add(point.Index);
                    }
                    else
                    {
                        List<ulong> indices = new List<ulong>();
                        indices.Add(point.Index);
                        planeFeature.PointsUsedForFitting.Add(point.Name, indices);
                    }
                }

                // The feature's fitting-type number is cast straight to the private FittingType
                // enum, so 0, 1 and 2 must mean minimum, best and maximum fit on both sides. The
                // points array is [In, Out], so the library can write back into the caller's
                // array.
                if (FitPlaneFeature(points, ref inputSize, (FittingType)planeFeature.FeatureDetails.FeatureFittingType, vertices,
					(float)planeFeature.FeatureProperties.OutlierRejection, ref outputPlane, ref outputStatistics, ref fittingSettings))
				{
					// Writes the center, the normal and the six extent values from the plane
					// struct back to the feature. The statistics follow at the end of the block.
					planeFeature.UpdateFeature(new Point3D(outputPlane.center.x, outputPlane.center.y, outputPlane.center.z),
						new SpatialVector3d(new Point3D(outputPlane.normal.x, outputPlane.normal.y, outputPlane.normal.z)),
						outputPlane.xMax, outputPlane.xMin, outputPlane.yMax, outputPlane.yMin, outputPlane.zMax, outputPlane.zMin);

					// Filtering is a one-shot request: after a successful fit the flag is cleared,
					// so the next fit of this feature runs without filters unless something sets
					// it again. A failed fit leaves the flag as it was.
					planeFeature.FeatureProperties.UseFilters = false;
					planeFeature.PointsUsedForFittingFiltered = new Dictionary<string, List<ulong>>();
                    // Walks only the prefix of points whose length the native call reported,
                    // grouping by name as before. If the library kept every point, both maps hold
                    // the same indices per name.
                    for (int itr = 0; itr < inputSize; itr++)
                    {
                        if (planeFeature.PointsUsedForFittingFiltered.ContainsKey(points[itr].Name))
                        {
                            planeFeature.PointsUsedForFittingFiltered[points[itr].Name].Add(points[itr].Index);
                        }
                        else
                        {
                            List<ulong> indices = new List<ulong>();
                            indices.Add(points[itr].Index);
                            planeFeature.PointsUsedForFittingFiltered.Add(points[itr].Name, indices);
                        }
                    }

					// Takes the RMS error, minimum deviation and maximum deviation from the native
					// statistics struct.
					planeFeature.UpdateFeatureStats(outputStatistics.rmsError, outputStatistics.minDeviation, outputStatistics.maxDeviation);
					mperror = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
				else
				{
					// The native routine returned false. The feature keeps its previous geometry,
					// but PointsUsedForFitting already holds the new input points.
					mperror = MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED;
				}			
			}
			catch (DllNotFoundException dllEx)
			{
				// Raised on the first native call when the library cannot be found, including in
				// the API\Others folder set by the constructor. It gets its own code so callers
				// can tell a deployment problem from a failed fit.
				LogError.logger.Error("DllNotFoundException Message: " + dllEx.Message);
				LogError.logger.Error("DllNotFoundException Stack Trace: " + dllEx.StackTrace);
				mperror = MPError.ErrorCode.MP_EXTRACT_FEATURES_DLL_NOT_FOUND;
			}
			catch (Exception ex)
			{
				// Any other exception, such as a null property on the feature or a null name key,
				// is logged with its stack trace and reported as MP_THREW_EXCEPTION instead of
				// propagating.
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				mperror = MPError.ErrorCode.MP_THREW_EXCEPTION;
			}

			return mperror;
		}

		/// <summary>
		/// Line fitting wrapper function
		/// </summary>
		/// <param name="points">Input Points to fit. To fit all input points, pass all the points. To fit selected points pass selected points </param>
		/// <param name="lineFeature">Output Line feature with center and vector.</param>
		/// <returns>Error Code</returns>
		public MPError.ErrorCode FitLineFeatureFunc(Point3[] points, Segment3d lineFeature)
        {
            // Same result protocol as the plane fit: one code per outcome, with exceptions
            // converted to codes.
            MPError.ErrorCode mperror = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                // Updated by the library to the number of points it kept; the filtered map below reads it back.
                Int32 size = points.Length;

                // Unlike the other fits, the line struct is not seeded from the feature and no
                // FittingSettings are passed. The line fit uses only the points, the fitting type
                // and the outlier percentage.
                Line line = new Line();
                FeatureStatistics stats = new FeatureStatistics();

                // Same name-to-indices grouping as the plane fit, rebuilt before the native call.
                lineFeature.PointsUsedForFitting = new Dictionary<string, List<ulong>>();

				foreach (Point3 point in points)
				{
					if (lineFeature.PointsUsedForFitting.ContainsKey(point.Name))
					{
						lineFeature.PointsUsedForFitting[point.Name].Add(point.Index);
					}
					else
					{
						List<ulong> indices = new List<ulong>();
						indices.Add(point.Index);
						lineFeature.PointsUsedForFitting.Add(point.Name, indices);
					}
				}

                if (FitLineFeature(points, ref size, (FittingType)lineFeature.FeatureDetails.FeatureFittingType, (float)lineFeature.FeatureProperties.OutlierRejection, ref line, ref stats))
                {
                    // Length is assigned here and is also passed to UpdateFeature below.
                    lineFeature.Length = line.length;

					// Sends the fitted center and axis plus the length. The axis goes in as a
					// plain Vector3D rather than the SpatialVector3d used for plane and circle
					// normals.
					lineFeature.UpdateFeature(new Point3D(line.center.x, line.center.y, line.center.z),
                        new Vector3D(line.axis.x, line.axis.y, line.axis.z), line.length);
                    lineFeature.UpdateFeatureStats(stats.rmsError, stats.minDeviation, stats.maxDeviation);

                    lineFeature.PointsUsedForFittingFiltered = new Dictionary<string, List<ulong>>();

                    
                    // Like the other fits, this loop walks only the first size entries, which
                    // are the points the library kept after outlier rejection.
                    for (int itr = 0; itr < size; itr++)
                    {
                        if (lineFeature.PointsUsedForFittingFiltered.ContainsKey(points[itr].Name))
                        {
                            lineFeature.PointsUsedForFittingFiltered[points[itr].Name].Add(points[itr].Index);
                        }
                        else
                        {
                            List<ulong> indices = new List<ulong>();
                            indices.Add(points[itr].Index);
                            lineFeature.PointsUsedForFittingFiltered.Add(points[itr].Name, indices);
                        }
                    }


                    // UseFilters is left unchanged here; the line fit sends no FittingSettings to
                    // the library.
                    mperror = MPError.ErrorCode.MP_TASK_SUCCESS;
				}
				else
				{
					mperror = MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED;
				}

            }
			catch (DllNotFoundException dllEx)
			{
				LogError.logger.Error("DllNotFoundException Message: " + dllEx.Message);
				LogError.logger.Error("DllNotFoundException Stack Trace: " + dllEx.StackTrace);
				mperror = MPError.ErrorCode.MP_EXTRACT_FEATURES_DLL_NOT_FOUND;
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				mperror = MPError.ErrorCode.MP_THREW_EXCEPTION;
			}

			return mperror;
		}

		/// <summary>
		/// Circle fitting wrapper function
		/// </summary>
		/// <param name="points">Input Points to fit. To fit all input points, pass all the points. To fit selected points pass selected points </param>
		/// <param name="circleFeature">Output Circle feature with center normal and radius</param>
		/// <returns>Error Code</returns>
		public MPError.ErrorCode FitCircleFeatureFunc(Point3[] points, Circle3d circleFeature, Plane3d planeFeature, bool normalsAvailable = false)
        {
            MPError.ErrorCode mperror = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                Int32 size = points.Length;
				// The surface plane is optional. A null planeFeature sends a zeroed Plane with the
				// constraint flag false; a given plane sends its center, normal and six extents.
				bool hasUseSurfacePlane = false;
				Plane outputPlane = new Plane();
				if (planeFeature != null)
				{
					hasUseSurfacePlane = true;
					// GetCenter and GetNormal are called once per coordinate, and the extents are
					// copied one by one as the plane's bounds.
					outputPlane.center.x = planeFeature.GetCenter().X;
					outputPlane.center.y = planeFeature.GetCenter().Y;
					outputPlane.center.z = planeFeature.GetCenter().Z;
					outputPlane.normal.x = planeFeature.GetNormal().X;
					outputPlane.normal.y = planeFeature.GetNormal().Y;
					outputPlane.normal.z = planeFeature.GetNormal().Z;
					outputPlane.xMax = planeFeature.XMax;
					outputPlane.xMin = planeFeature.XMin;
					outputPlane.yMax = planeFeature.YMax;
					outputPlane.yMin = planeFeature.YMin;
					outputPlane.zMax = planeFeature.ZMax;
					outputPlane.zMin = planeFeature.ZMin;
				}
				bool hasUseRadiusConstraint = false;
                double radius = circleFeature.FeatureDetails.RadiusConstraintValue;

                // Seed for the fit: when the feature already has a center, its center, normal and
                // diameter go to the library; otherwise the struct stays zeroed.
                Circle circle = new Circle();
                if (circleFeature.Center != null)
                {
                    circle.center = new Point3(circleFeature.Center.X, circleFeature.Center.Y, circleFeature.Center.Z);

                    circle.normal = new Vector3(circleFeature.Normal.X, circleFeature.Normal.Y, circleFeature.Normal.Z);

					// The native struct holds a diameter while the feature holds a radius, so a
					// radius of 5 is sent as 10.
					circle.diameter = circleFeature.Radius * 2;
				}
                FeatureStatistics stats = new FeatureStatistics();

                // Same field-by-field settings copy as the plane fit, taken from the circle's own
                // properties.
                FittingSettings fittingSettings = new FittingSettings();
				fittingSettings.max_search = circleFeature.FeatureProperties.OuterFittingSelection;
				fittingSettings.min_search = circleFeature.FeatureProperties.InnerFittingSelection;
				fittingSettings.edge_search_radius = circleFeature.FeatureProperties.EdgeSearchDistance;
				fittingSettings.depth_search_radius = circleFeature.FeatureProperties.DepthSearchRadius;
				fittingSettings.extract_local_plane = circleFeature.FeatureProperties.ExtractLocalPlane;
				fittingSettings.depth_offset = circleFeature.FeatureProperties.DepthOffset;
				fittingSettings.use_filters = circleFeature.FeatureProperties.UseFilters;

                // Counts of the selected point-cloud names, passed by ref next to their arrays so
                // the library knows each array's length. An empty selection sends an empty array
                // with count 0.
                int localPlaneSize = circleFeature.FeatureProperties.LocalPlanePCSelectedNames.Count;
				int featurePCSize = circleFeature.FeatureProperties.AutoFeatureExtractPCSelectedNames.Count;

                // Filtering with local-plane extraction needs point normals. When both flags are
                // on and the caller reports no normals, the method returns early, before touching
                // PointsUsedForFitting, so the feature's point maps and UseFilters stay as they
                // were.
                if(fittingSettings.use_filters && fittingSettings.extract_local_plane && !normalsAvailable)
                {
                    return MPError.ErrorCode.MP_INPUTS_INVALID_NORMALS;
                }

				// Cleared and refilled only after the normals check has passed.
				circleFeature.PointsUsedForFitting = new Dictionary<string, List<ulong>>();


				foreach (Point3 point in points)
				{
					if (circleFeature.PointsUsedForFitting.ContainsKey(point.Name))
					{
						circleFeature.PointsUsedForFitting[point.Name].Add(point.Index);
					}
					else
					{
						List<ulong> indices = new List<ulong>();
						indices.Add(point.Index);
						circleFeature.PointsUsedForFitting.Add(point.Name, indices);
					}
				}

				// normalsAvailable is also sent as filter_using_normals, together with the
				// feature's MaxAllowableAngle. The name lists are converted with ToArray on each
				// call.
				if (FitCircleFeature(points, ref size, (FittingType)circleFeature.FeatureDetails.FeatureFittingType, 
					(float)circleFeature.FeatureProperties.OutlierRejection,hasUseSurfacePlane, outputPlane,
					hasUseRadiusConstraint, circleFeature.FeatureDetails.RadiusConstraintValue,normalsAvailable,
                    circleFeature.MaxAllowableAngle,
					ref circle, ref stats, ref fittingSettings, circleFeature.FeatureProperties.LocalPlanePCSelectedNames.ToArray(), ref localPlaneSize, circleFeature.FeatureProperties.AutoFeatureExtractPCSelectedNames.ToArray(), ref featurePCSize))
				{
					// Converts the fitted diameter back to a radius, so 12.4 from the library
					// becomes 6.2 on the feature.
					circleFeature.UpdateFeature(new Point3D(circle.center.x, circle.center.y, circle.center.z),
						new SpatialVector3d(new Point3D(circle.normal.x, circle.normal.y, circle.normal.z)), circle.diameter/2);
                    //Local Variable Circle Radius is implemented as diameter unlike earlier feature definition
					circleFeature.UpdateFeatureStats(stats.rmsError, stats.minDeviation, stats.maxDeviation);

					// Same one-shot filter rule as the plane fit: cleared only after success.
					circleFeature.FeatureProperties.UseFilters = false;

					circleFeature.PointsUsedForFittingFiltered = new Dictionary<string, List<ulong>>();
					// Same prefix walk as in the plane fit, using the count the circle call left
					// in size.
					for (int itr = 0; itr < size; itr++)
					{
						if (circleFeature.PointsUsedForFittingFiltered.ContainsKey(points[itr].Name))
						{
							circleFeature.PointsUsedForFittingFiltered[points[itr].Name].Add(points[itr].Index);
						}
						else
						{
							List<ulong> indices = new List<ulong>();
							indices.Add(points[itr].Index);
							circleFeature.PointsUsedForFittingFiltered.Add(points[itr].Name, indices);
						}
					}

					mperror = MPError.ErrorCode.MP_TASK_SUCCESS;
				}
				else
				{
					mperror = MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED;
				}
			}
			catch (DllNotFoundException dllEx)
			{
				LogError.logger.Error("DllNotFoundException Message: " + dllEx.Message);
				LogError.logger.Error("DllNotFoundException Stack Trace: " + dllEx.StackTrace);
				mperror = MPError.ErrorCode.MP_EXTRACT_FEATURES_DLL_NOT_FOUND;
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				mperror = MPError.ErrorCode.MP_THREW_EXCEPTION;
			}

			return mperror;
		}

		/// <summary>
		/// Sphere fitting wrapper function
		/// </summary>
		/// <param name="points">Input Points to fit. To fit all input points, pass all the points. To fit selected points pass selected points </param>
		/// <param name="sphereFeature">Output Sphere feature with center normal and radius</param>
		/// <returns>Error Code</returns>
		public MPError.ErrorCode FitSphereFeatureFunc(Point3[] points, API.Globals.Sphere sphereFeature)
        {
            MPError.ErrorCode mperror = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
				// Passed by ref so the prefix walk below can use the count the sphere fit leaves
				// in it.
				Int32 size = points.Length;

				// Seeded with the existing center and a diameter of twice the radius when the
				// feature has a center. A sphere has no normal to send.
				Sphere sphere = new Sphere();
				if (sphereFeature.Center != null)
				{
					sphere.center = new Point3(sphereFeature.Center.X, sphereFeature.Center.Y, sphereFeature.Center.Z);
					sphere.diameter = sphereFeature.Radius * 2;
				}
				FeatureStatistics stats = new FeatureStatistics();

				// Same settings copy as the other fits. It is the only channel for filter options
				// here, because the sphere call takes no plane or name arrays.
				FittingSettings fittingSettings = new FittingSettings();
				fittingSettings.max_search = sphereFeature.FeatureProperties.OuterFittingSelection;
				fittingSettings.min_search = sphereFeature.FeatureProperties.InnerFittingSelection;
				fittingSettings.edge_search_radius = sphereFeature.FeatureProperties.EdgeSearchDistance;
				fittingSettings.depth_search_radius = sphereFeature.FeatureProperties.DepthSearchRadius;
				fittingSettings.extract_local_plane = sphereFeature.FeatureProperties.ExtractLocalPlane;
				fittingSettings.depth_offset = sphereFeature.FeatureProperties.DepthOffset;
				fittingSettings.use_filters = sphereFeature.FeatureProperties.UseFilters;

				bool hasUseRadiusConstraint = false;
				double radius = sphereFeature.FeatureDetails.RadiusConstraintValue;

				sphereFeature.PointsUsedForFitting = new Dictionary<string, List<ulong>>();
				foreach (Point3 point in points)
				{
					if (sphereFeature.PointsUsedForFitting.ContainsKey(point.Name))
					{
						sphereFeature.PointsUsedForFitting[point.Name].Add(point.Index);
					}
					else
					{
						List<ulong> indices = new List<ulong>();
						indices.Add(point.Index);
						sphereFeature.PointsUsedForFitting.Add(point.Name, indices);
					}
				}

				// The call passes the radius constraint value read from FeatureDetails along with
				// its flag. The sphere struct and the statistics come back by ref.
				if (FitSphereFeature(points, ref size, (FittingType)sphereFeature.FeatureDetails.FeatureFittingType,
					(float)sphereFeature.FeatureProperties.OutlierRejection, hasUseRadiusConstraint, sphereFeature.FeatureDetails.RadiusConstraintValue,
					ref sphere, ref stats, ref fittingSettings))
				{
					// Writes Center and Radius directly instead of calling an UpdateFeature
					// method; diameter 8 from the library becomes radius 4.
					sphereFeature.Center = new Point3D(sphere.center.x, sphere.center.y, sphere.center.z);
					sphereFeature.Radius = sphere.diameter / 2;
					sphereFeature.UpdateFeatureStats(stats.rmsError, stats.minDeviation, stats.maxDeviation);



					// Cleared after success, as in the other shape fits.
					sphereFeature.FeatureProperties.UseFilters = false;
					sphereFeature.PointsUsedForFittingFiltered = new Dictionary<string, List<ulong>>();
					// Copies the kept prefix of points into the filtered map, grouped by name.
					for (int itr = 0; itr < size; itr++)
					{
						if (sphereFeature.PointsUsedForFittingFiltered.ContainsKey(points[itr].Name))
						{
							sphereFeature.PointsUsedForFittingFiltered[points[itr].Name].Add(points[itr].Index);
						}
						else
						{
							List<ulong> indices = new List<ulong>();
							indices.Add(points[itr].Index);
							sphereFeature.PointsUsedForFittingFiltered.Add(points[itr].Name, indices);
						}
					}
					mperror = MPError.ErrorCode.MP_TASK_SUCCESS;
				}
				else
				{
					mperror = MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED;
				}
			}
			catch (DllNotFoundException dllEx)
			{
				LogError.logger.Error("DllNotFoundException Message: " + dllEx.Message);
				LogError.logger.Error("DllNotFoundException Stack Trace: " + dllEx.StackTrace);
				mperror = MPError.ErrorCode.MP_EXTRACT_FEATURES_DLL_NOT_FOUND;
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				mperror = MPError.ErrorCode.MP_THREW_EXCEPTION;
			}

			return mperror;
		}

		/// <summary>
		/// Cylinder fitting wrapper function
		/// </summary>
		/// <param name="points">Input Points to fit. To fit all input points, pass all the points. To fit selected points pass selected points </param>
		/// <param name="cylinderFeature">Output Cylinder feature with axis, center normal and radius</param>
		/// <returns>Error Code</returns>
		public MPError.ErrorCode FitCylinderFeatureFunc(Point3[] points, CylinderFeature cylinderFeature)
        {
            MPError.ErrorCode mperror = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
				// The size the cylinder fit leaves here bounds the filtered map below.
				Int32 size = points.Length;

				Cylinder cylinder = new Cylinder();
				// The seed is sent only when the feature already has a center.
				if (cylinderFeature.Center != null)
				{
					cylinder.center = new Point3(cylinderFeature.Center.X, cylinderFeature.Center.Y, cylinderFeature.Center.Z);

					// The axis is read through lowercase x, y, z members, unlike the uppercase X,
					// Y, Z of centers and normals.
					cylinder.axis = new Vector3(cylinderFeature.Axis.x, cylinderFeature.Axis.y, cylinderFeature.Axis.z);

					// Diameter is twice the radius; height is sent unchanged.
					cylinder.diameter = cylinderFeature.Radius * 2;
					cylinder.height = cylinderFeature.Height;
				}
				FeatureStatistics stats = new FeatureStatistics();

				FittingSettings fittingSettings = new FittingSettings();
				fittingSettings.max_search = cylinderFeature.FeatureProperties.OuterFittingSelection;
				fittingSettings.min_search = cylinderFeature.FeatureProperties.InnerFittingSelection;
				fittingSettings.edge_search_radius = cylinderFeature.FeatureProperties.EdgeSearchDistance;
				fittingSettings.depth_search_radius = cylinderFeature.FeatureProperties.DepthSearchRadius;
				fittingSettings.extract_local_plane = cylinderFeature.FeatureProperties.ExtractLocalPlane;
				fittingSettings.depth_offset = cylinderFeature.FeatureProperties.DepthOffset;
				fittingSettings.use_filters = cylinderFeature.FeatureProperties.UseFilters;

				cylinderFeature.PointsUsedForFitting = new Dictionary<string, List<ulong>>();
				foreach (Point3 point in points)
				{
					if (cylinderFeature.PointsUsedForFitting.ContainsKey(point.Name))
					{
						cylinderFeature.PointsUsedForFitting[point.Name].Add(point.Index);
					}
					else
					{
						List<ulong> indices = new List<ulong>();
						indices.Add(point.Index);
						cylinderFeature.PointsUsedForFitting.Add(point.Name, indices);
					}
				}

				// No plane constraint or name arrays; settings and outlier percentage are the only
				// options.
				if (FitCylinderFeature(points, ref size, (FittingType)cylinderFeature.FeatureDetails.FeatureFittingType,
					(float)cylinderFeature.FeatureProperties.OutlierRejection, ref cylinder, ref stats, ref fittingSettings))
				{
					// Center, axis, radius and height go back through UpdateFeature; a returned
					// diameter of 20 and height of 35 give radius 10 and height 35.
					cylinderFeature.UpdateFeature(new Point3D(cylinder.center.x, cylinder.center.y, cylinder.center.z),
						new Vector3D(cylinder.axis.x, cylinder.axis.y, cylinder.axis.z), cylinder.diameter / 2,cylinder.height);
					cylinderFeature.UpdateFeatureStats(stats.rmsError, stats.minDeviation, stats.maxDeviation);

					// Filter flag cleared and kept points regrouped, as in the other fits.
					cylinderFeature.FeatureProperties.UseFilters = false;
					cylinderFeature.PointsUsedForFittingFiltered = new Dictionary<string, List<ulong>>();
					for (int itr = 0; itr < size; itr++)
					{
						if (cylinderFeature.PointsUsedForFittingFiltered.ContainsKey(points[itr].Name))
						{
							cylinderFeature.PointsUsedForFittingFiltered[points[itr].Name].Add(points[itr].Index);
						}
						else
						{
							List<ulong> indices = new List<ulong>();
							indices.Add(points[itr].Index);
							cylinderFeature.PointsUsedForFittingFiltered.Add(points[itr].Name, indices);
						}
					}
					mperror = MPError.ErrorCode.MP_TASK_SUCCESS;
				}
				else
				{
					mperror = MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED;
				}
			}
			catch (DllNotFoundException dllEx)
			{
				LogError.logger.Error("DllNotFoundException Message: " + dllEx.Message);
				LogError.logger.Error("DllNotFoundException Stack Trace: " + dllEx.StackTrace);
				mperror = MPError.ErrorCode.MP_EXTRACT_FEATURES_DLL_NOT_FOUND;
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				mperror = MPError.ErrorCode.MP_THREW_EXCEPTION;
			}

			return mperror;
		}

		/// <summary>
		/// Slot fitting wrapper function
		/// </summary>
		/// <param name="points">Input Points to fit. To fit all input points, pass all the points. To fit selected points pass selected points </param>
		/// <param name="slotFeature">Output Slot feature with center normal, radius and halflength and half width</param>
		/// <returns>Error Code</returns>
		public MPError.ErrorCode FitSlotFeatureFunc(Point3[] points, SlotFeature slotFeature, Plane3d planeFeature, bool normalsAvailable = false)
        {
            MPError.ErrorCode mperror = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
				// Count sent by ref; the slot fit reports how many leading points it kept.
				Int32 size = points.Length;

				Slot slot = new Slot();
				// The Center check gates the seed, but the values copied are the two end-circle
				// centers, normal, width, length and axis; Center itself is not sent.
				if (slotFeature.Center != null)
				{
					slot.center1 = new Point3(slotFeature.CircleCenter1.X, slotFeature.CircleCenter1.Y, slotFeature.CircleCenter1.Z);
					slot.center2 = new Point3(slotFeature.CircleCenter2.X, slotFeature.CircleCenter2.Y, slotFeature.CircleCenter2.Z);
					slot.normal = new Vector3(slotFeature.Normal.X, slotFeature.Normal.Y, slotFeature.Normal.Z);
					slot.width = slotFeature.Width;
					slot.length = slotFeature.Length;
					slot.axis = new Vector3(slotFeature.Axis.x, slotFeature.Axis.y, slotFeature.Axis.z);
				}
				FeatureStatistics stats = new FeatureStatistics();

				// Optional plane constraint built exactly as in the circle fit; a null
				// planeFeature sends a zeroed plane with the flag false.
				bool hasUseSurfacePlane = false;
				Plane outputPlane = new Plane();
				if (planeFeature != null)
				{
					hasUseSurfacePlane = true;
					outputPlane.center.x = planeFeature.GetCenter().X;
					outputPlane.center.y = planeFeature.GetCenter().Y;
					outputPlane.center.z = planeFeature.GetCenter().Z;
					outputPlane.normal.x = planeFeature.GetNormal().X;
					outputPlane.normal.y = planeFeature.GetNormal().Y;
					outputPlane.normal.z = planeFeature.GetNormal().Z;
					outputPlane.xMax = planeFeature.XMax;
					outputPlane.xMin = planeFeature.XMin;
					outputPlane.yMax = planeFeature.YMax;
					outputPlane.yMin = planeFeature.YMin;
					outputPlane.zMax = planeFeature.ZMax;
					outputPlane.zMin = planeFeature.ZMin;
				}

				FittingSettings fittingSettings = new FittingSettings();
				fittingSettings.max_search = slotFeature.FeatureProperties.OuterFittingSelection;
				fittingSettings.min_search = slotFeature.FeatureProperties.InnerFittingSelection;
				fittingSettings.edge_search_radius = slotFeature.FeatureProperties.EdgeSearchDistance;
				fittingSettings.depth_search_radius = slotFeature.FeatureProperties.DepthSearchRadius;
				fittingSettings.extract_local_plane = slotFeature.FeatureProperties.ExtractLocalPlane;
				fittingSettings.depth_offset = slotFeature.FeatureProperties.DepthOffset;
				fittingSettings.use_filters = slotFeature.FeatureProperties.UseFilters;

                // Same normals precondition as the circle fit. Here it runs after the plane struct
                // is built but still before the point maps are reset.
                if(fittingSettings.use_filters && fittingSettings.extract_local_plane && !normalsAvailable)
                {
                    return MPError.ErrorCode.MP_INPUTS_INVALID_NORMALS;
                }

                // Name counts for the two arrays below, sent by ref beside them.
                int localPlaneSize = slotFeature.FeatureProperties.LocalPlanePCSelectedNames.Count;
				int featurePCSize = slotFeature.FeatureProperties.AutoFeatureExtractPCSelectedNames.Count;

                slotFeature.PointsUsedForFitting = new Dictionary<string, List<ulong>>();
                foreach (Point3 point in points)
                {
                    if (slotFeature.PointsUsedForFitting.ContainsKey(point.Name))
                    {
                        slotFeature.PointsUsedForFitting[point.Name].Add(point.Index);
                    }
                    else
                    {
                        List<ulong> indices = new List<ulong>();
                        indices.Add(point.Index);
                        slotFeature.PointsUsedForFitting.Add(point.Name, indices);
                    }
                }

                // Same argument layout as the circle fit, without the radius and normal-filter
                // arguments.
                if (FitSlotFeature(points, ref size, (FittingType)slotFeature.FeatureDetails.FeatureFittingType,
					(float)slotFeature.FeatureProperties.OutlierRejection, hasUseSurfacePlane, outputPlane,
					ref slot, ref stats, ref fittingSettings, slotFeature.FeatureProperties.LocalPlanePCSelectedNames.ToArray(), ref localPlaneSize,
					slotFeature.FeatureProperties.AutoFeatureExtractPCSelectedNames.ToArray(), ref featurePCSize)) 
				{
					// Both circle centers, the axis, the normal, the length and the width come
					// back in one UpdateFeature call; the argument order puts length before width.
					slotFeature.UpdateFeature(new Point3D(slot.center1.x, slot.center1.y, slot.center1.z),
                        new Point3D(slot.center2.x, slot.center2.y, slot.center2.z), 
						new Vector3D(slot.axis.x, slot.axis.y, slot.axis.z),
						new SpatialVector3d(new Point3D(slot.normal.x, slot.normal.y, slot.normal.z)), slot.length, slot.width);

                    slotFeature.UpdateFeatureStats(stats.rmsError, stats.minDeviation, stats.maxDeviation);

                    // Filter flag cleared only after success.
                    slotFeature.FeatureProperties.UseFilters = false;

                    slotFeature.PointsUsedForFittingFiltered = new Dictionary<string, List<ulong>>();

                    // Only the first size entries of the possibly rewritten points array are
                    // grouped into the filtered map.
                    for (int itr = 0; itr < size; itr++)
                    {
                        if (slotFeature.PointsUsedForFittingFiltered.ContainsKey(points[itr].Name))
                        {
                            slotFeature.PointsUsedForFittingFiltered[points[itr].Name].Add(points[itr].Index);
                        }
                        else
                        {
                            List<ulong> indices = new List<ulong>();
                            indices.Add(points[itr].Index);
                            slotFeature.PointsUsedForFittingFiltered.Add(points[itr].Name, indices);
                        }
                    }

                    mperror = MPError.ErrorCode.MP_TASK_SUCCESS;
				}
				else
				{
					mperror = MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED;
				}
			}
			catch (DllNotFoundException dllEx)
			{
				LogError.logger.Error("DllNotFoundException Message: " + dllEx.Message);
				LogError.logger.Error("DllNotFoundException Stack Trace: " + dllEx.StackTrace);
				mperror = MPError.ErrorCode.MP_EXTRACT_FEATURES_DLL_NOT_FOUND;
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				mperror = MPError.ErrorCode.MP_THREW_EXCEPTION;
			}

			return mperror;
		}

		/// <summary>
		/// Cone fitting wrapper function
		/// </summary>
		/// <param name="points">Input Points to fit. To fit all input points, pass all the points. To fit selected points pass selected points </param>
		/// <param name="coneFeature">Output Cone feature with axis, apex angle, height, and Distance to apex </param>
		/// <returns>Error Code</returns>
		public MPError.ErrorCode FitConeFeatureFunc(Point3[] points, ConeFeature coneFeature)
        {
            MPError.ErrorCode mperror = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
				// Count sent by ref and read back after the cone fit for the filtered map.
				Int32 size = points.Length;

				Cone cone = new Cone();
				// Seeded with apex, axis, height, distance to apex and apex angle when the feature
				// has a center. The feature's center itself is not sent.
				if (coneFeature.Center != null)
				{
					cone.apex = new Point3(coneFeature.Apex.X, coneFeature.Apex.Y, coneFeature.Apex.Z);
					cone.axis = new Vector3(coneFeature.Axis.x, coneFeature.Axis.y, coneFeature.Axis.z);
					cone.height = coneFeature.Height;
					cone.distance_to_apex = coneFeature.DistanceToApex;
					cone.apex_angle = coneFeature.ApexAngle;
				}
				FeatureStatistics stats = new FeatureStatistics();

				// Same settings copy as the other fits.
				FittingSettings fittingSettings = new FittingSettings();
				fittingSettings.max_search = coneFeature.FeatureProperties.OuterFittingSelection;
				fittingSettings.min_search = coneFeature.FeatureProperties.InnerFittingSelection;
				fittingSettings.edge_search_radius = coneFeature.FeatureProperties.EdgeSearchDistance;
				fittingSettings.depth_search_radius = coneFeature.FeatureProperties.DepthSearchRadius;
				fittingSettings.extract_local_plane = coneFeature.FeatureProperties.ExtractLocalPlane;
				fittingSettings.depth_offset = coneFeature.FeatureProperties.DepthOffset;
				fittingSettings.use_filters = coneFeature.FeatureProperties.UseFilters;

				coneFeature.PointsUsedForFitting = new Dictionary<string, List<ulong>>();
				foreach (Point3 point in points)
				{
					if (coneFeature.PointsUsedForFitting.ContainsKey(point.Name))
					{
						coneFeature.PointsUsedForFitting[point.Name].Add(point.Index);
					}
					else
					{
						List<ulong> indices = new List<ulong>();
						indices.Add(point.Index);
						coneFeature.PointsUsedForFitting.Add(point.Name, indices);
					}
				}

				// Like the cylinder and sphere fits, there is no plane constraint or name list for
				// the cone.
				if (FitConeFeature(points, ref size, (FittingType)coneFeature.FeatureDetails.FeatureFittingType,
					(float)coneFeature.FeatureProperties.OutlierRejection, ref cone, ref stats, ref fittingSettings))
				{
					// The argument order is apex, axis, distance to apex, height, apex angle,
					// which differs from the order the struct was seeded in. Swapping height and
					// distance here would silently mix them up.
					coneFeature.UpdateFeature(new Point3D(cone.apex.x, cone.apex.y, cone.apex.z),
						new Vector3D(cone.axis.x, cone.axis.y, cone.axis.z), cone.distance_to_apex, cone.height,cone.apex_angle);
					coneFeature.UpdateFeatureStats(stats.rmsError, stats.minDeviation, stats.maxDeviation);

					// One-shot filter flag cleared after success.
					coneFeature.FeatureProperties.UseFilters = false;
					coneFeature.PointsUsedForFittingFiltered = new Dictionary<string, List<ulong>>();
					for (int itr = 0; itr < size; itr++)
					{
						if (coneFeature.PointsUsedForFittingFiltered.ContainsKey(points[itr].Name))
						{
							coneFeature.PointsUsedForFittingFiltered[points[itr].Name].Add(points[itr].Index);
						}
						else
						{
							List<ulong> indices = new List<ulong>();
							indices.Add(points[itr].Index);
							coneFeature.PointsUsedForFittingFiltered.Add(points[itr].Name, indices);
						}
					}
					mperror = MPError.ErrorCode.MP_TASK_SUCCESS;
				}
				else
				{
					mperror = MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED;
				}
			}
			catch (DllNotFoundException dllEx)
			{
				LogError.logger.Error("DllNotFoundException Message: " + dllEx.Message);
				LogError.logger.Error("DllNotFoundException Stack Trace: " + dllEx.StackTrace);
				mperror = MPError.ErrorCode.MP_EXTRACT_FEATURES_DLL_NOT_FOUND;
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				mperror = MPError.ErrorCode.MP_THREW_EXCEPTION;
			}

			return mperror;
		}

		/// <summary>
		/// Rectangle fitting wrapper function
		/// </summary>
		/// <param name="points">Input Points to fit. To fit all input points, pass all the points. To fit selected points pass selected points </param>
		/// <param name="polygonFeature">Output Polygon feature with axis, center, normal, height, width and vertices</param>
		/// <returns>Error Code</returns>
		public MPError.ErrorCode FitRectanglFeatureFunc(Point3[] points, PolygonFeature polygonFeature, Plane3d planeFeature, bool normalsAvailable = false)
        {
            MPError.ErrorCode mperror = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                // int and Int32 are the same type, so this passes by ref to the Int32 parameter.
                int size = points.Length;

                Rectangle rectangle = new Rectangle();
                // Seeds center, normal, length, width and axis when the feature has a center; the
                // existing vertices are not sent.
                if (polygonFeature.Center != null)
                {
                    rectangle.center = new Point3(polygonFeature.Center.X, polygonFeature.Center.Y, polygonFeature.Center.Z);

                    rectangle.normal = new Vector3(polygonFeature.Normal.X, polygonFeature.Normal.Y, polygonFeature.Normal.Z);

                    rectangle.length_ = polygonFeature.Length;
                    rectangle.width_ = polygonFeature.Width;

                    rectangle.axis = new Vector3(polygonFeature.Axis.x, polygonFeature.Axis.y, polygonFeature.Axis.z);

                }
                FeatureStatistics stats = new FeatureStatistics();

                FittingSettings fittingSettings = new FittingSettings();
				fittingSettings.max_search = polygonFeature.FeatureProperties.OuterFittingSelection;
				fittingSettings.min_search = polygonFeature.FeatureProperties.InnerFittingSelection;
				fittingSettings.edge_search_radius = polygonFeature.FeatureProperties.EdgeSearchDistance;
				fittingSettings.depth_search_radius = polygonFeature.FeatureProperties.DepthSearchRadius;
				fittingSettings.extract_local_plane = polygonFeature.FeatureProperties.ExtractLocalPlane;
				fittingSettings.depth_offset = polygonFeature.FeatureProperties.DepthOffset;
				fittingSettings.use_filters = polygonFeature.FeatureProperties.UseFilters;

				// Counts sent beside the selected point-cloud name arrays.
				int localPlaneSize = polygonFeature.FeatureProperties.LocalPlanePCSelectedNames.Count;
				int featurePCSize = polygonFeature.FeatureProperties.AutoFeatureExtractPCSelectedNames.Count;

                // Same normals precondition as the circle and slot fits, checked before the plane
                // struct and the point maps.
                if(fittingSettings.use_filters && fittingSettings.extract_local_plane && !normalsAvailable)
                {
                    return MPError.ErrorCode.MP_INPUTS_INVALID_NORMALS;
                }

				// Optional plane constraint built as in the circle fit.
				bool hasUseSurfacePlane = false;
				Plane outputPlane = new Plane();
				if (planeFeature != null)
				{
					hasUseSurfacePlane = true;
					outputPlane.center.x = planeFeature.GetCenter().X;
					outputPlane.center.y = planeFeature.GetCenter().Y;
					outputPlane.center.z = planeFeature.GetCenter().Z;
					outputPlane.normal.x = planeFeature.GetNormal().X;
					outputPlane.normal.y = planeFeature.GetNormal().Y;
					outputPlane.normal.z = planeFeature.GetNormal().Z;
					outputPlane.xMax = planeFeature.XMax;
					outputPlane.xMin = planeFeature.XMin;
					outputPlane.yMax = planeFeature.YMax;
					outputPlane.yMin = planeFeature.YMin;
					outputPlane.zMax = planeFeature.ZMax;
					outputPlane.zMin = planeFeature.ZMin;
				}

				// Rebuilt right before the native call, grouping every input point by name.
				polygonFeature.PointsUsedForFitting = new Dictionary<string, List<ulong>>();
                foreach (Point3 point in points)
                {
                    if (polygonFeature.PointsUsedForFitting.ContainsKey(point.Name))
                    {
                        polygonFeature.PointsUsedForFitting[point.Name].Add(point.Index);
                    }
                    else
                    {
                        List<ulong> indices = new List<ulong>();
                        indices.Add(point.Index);
                        polygonFeature.PointsUsedForFitting.Add(point.Name, indices);
                    }
                }

                // Same argument layout as the slot fit; the struct comes back holding center,
                // normal, axis, length, width and vertices.
                if (FitRectangleFeature(points, ref size, (FittingType)polygonFeature.FeatureDetails.FeatureFittingType,
					(float)polygonFeature.FeatureProperties.OutlierRejection, hasUseSurfacePlane, outputPlane,
					ref rectangle, ref stats, ref fittingSettings, polygonFeature.FeatureProperties.LocalPlanePCSelectedNames.ToArray(),
					ref localPlaneSize, polygonFeature.FeatureProperties.AutoFeatureExtractPCSelectedNames.ToArray(),
					ref featurePCSize))
				{
					// Converts every entry of the struct's vertices array in order. The count is
					// the array's length, not a count reported by the library.
					List<Point3D> point3Ds = new List<Point3D>();
					foreach (Point3 point in rectangle.vertices)
					{
						point3Ds.Add(new Point3D(point.x, point.y, point.z));
					}

					// Vertices, center, normal, axis, length and width go back together. The
					// normal is built from three components directly rather than from a Point3D.
					polygonFeature.UpdateFeature(point3Ds, new Point3D(rectangle.center.x, rectangle.center.y, rectangle.center.z),
						new SpatialVector3d(rectangle.normal.x, rectangle.normal.y, rectangle.normal.z),
						new Vector3D(rectangle.axis.x, rectangle.axis.y, rectangle.axis.z), rectangle.length_, rectangle.width_);
                    polygonFeature.UpdateFeatureStats(stats.rmsError, stats.minDeviation, stats.maxDeviation);



					polygonFeature.PointsUsedForFittingFiltered = new Dictionary<string, List<ulong>>();
					// Cleared after the filtered map is reset; the order has no effect, since both
					// run only on success.
					polygonFeature.FeatureProperties.UseFilters = false;
					// Groups the kept prefix of points by name, bounded by the count the rectangle
					// call left in size.
					for (int itr = 0; itr < size; itr++)
					{
						if (polygonFeature.PointsUsedForFittingFiltered.ContainsKey(points[itr].Name))
						{
							polygonFeature.PointsUsedForFittingFiltered[points[itr].Name].Add(points[itr].Index);
						}
						else
						{
							List<ulong> indices = new List<ulong>();
							indices.Add(points[itr].Index);
							polygonFeature.PointsUsedForFittingFiltered.Add(points[itr].Name, indices);
						}
					}
					mperror = MPError.ErrorCode.MP_TASK_SUCCESS;
				}
				else
				{
					mperror = MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED;
				}
			}
			catch (DllNotFoundException dllEx)
			{
				LogError.logger.Error("DllNotFoundException Message: " + dllEx.Message);
				LogError.logger.Error("DllNotFoundException Stack Trace: " + dllEx.StackTrace);
				mperror = MPError.ErrorCode.MP_EXTRACT_FEATURES_DLL_NOT_FOUND;
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				mperror = MPError.ErrorCode.MP_THREW_EXCEPTION;
			}

			return mperror;
		}

        /// <summary>
        /// Shares its name with the extern. The overload is chosen by argument types, so the inner
        /// call with ref pointCount and a Plane goes to the native routine, not back here.
        /// </summary>
        public MPError.ErrorCode CalculateConvexHull(Point3[] points, Plane3d planeFeature)
        {
            MPError.ErrorCode mperror = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                // Passed by ref; after the call it is the number of hull vertices at the start of
                // points.
                int pointCount = points.Length;

                // A null planeFeature sends a zeroed plane to the hull routine.
                Plane outputPlane = new Plane();
                if (planeFeature != null)
                {
                    outputPlane.center.x = planeFeature.GetCenter().X;
                    outputPlane.center.y = planeFeature.GetCenter().Y;
                    outputPlane.center.z = planeFeature.GetCenter().Z;
                    outputPlane.normal.x = planeFeature.GetNormal().X;
                    outputPlane.normal.y = planeFeature.GetNormal().Y;
                    outputPlane.normal.z = planeFeature.GetNormal().Z;
                    outputPlane.xMax = planeFeature.XMax;
                    outputPlane.xMin = planeFeature.XMin;
                    outputPlane.yMax = planeFeature.YMax;
                    outputPlane.yMin = planeFeature.YMin;
                    outputPlane.zMax = planeFeature.ZMax;
                    outputPlane.zMin = planeFeature.ZMin;
                }

                // The points array is [In, Out], so the caller's array is rewritten with the hull
                // vertices at its start.
                if (CalculateConvexHull(points, ref pointCount, outputPlane))
                {
                    List<Point3D> convexhullpoints = new List<Point3D>();
                    int itr = 0;
                    // Copies the first pointCount entries; 200 points in and a pointCount of 12
                    // out give 12 vertices.
                    foreach (Point3 point in points)
                    {
                        if (itr >= pointCount) break;

                        convexhullpoints.Add(new Point3D(point.x, point.y, point.z));
                        itr++;
                    }

                    // Hands the hull to the plane feature. On failure the plane's vertices are
                    // left as they were.
                    planeFeature.SetVertices(convexhullpoints);

                    mperror = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                else
                {
                    mperror = MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED;
                }
            }
            catch (DllNotFoundException dllEx)
            {
                LogError.logger.Error("DllNotFoundException Message: " + dllEx.Message);
                LogError.logger.Error("DllNotFoundException Stack Trace: " + dllEx.StackTrace);
                mperror = MPError.ErrorCode.MP_EXTRACT_FEATURES_DLL_NOT_FOUND;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                mperror = MPError.ErrorCode.MP_THREW_EXCEPTION;
            }

            return mperror;
        }

        /// <summary>
        /// Subsamples the area bounded by the plane's current vertices at the given spacing and
        /// appends the points to pointCoords. The list is not cleared, so reusing a list keeps its
        /// old points before the new ones.
        /// </summary>
        public MPError.ErrorCode SubSamplePlaneFunc(Plane3d planeFeature, double spacing, List<Point3D> pointCoords)
        {
            MPError.ErrorCode mperror = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                // The native input is the plane's vertex list, not a point cloud. Its count goes
                // by ref and comes back as the number of points written to pointsOut.
                int pointSize = planeFeature.Vertices.Count;
                List<Point3> pointCloud = new List<Point3>();
                foreach (Point3D coord in planeFeature.Vertices)
                {
                    pointCloud.Add(new Point3(coord.X, coord.Y, coord.Z));
                }

                // Converted into a new array, so the plane's own vertex list is never changed by
                // this call.
                Point3[] points = pointCloud.ToArray();

                // Plane struct filled from the same plane whose vertices were just read.
                Plane outputPlane = new Plane();
                if (planeFeature != null)
                {
                    outputPlane.center.x = planeFeature.GetCenter().X;
                    outputPlane.center.y = planeFeature.GetCenter().Y;
                    outputPlane.center.z = planeFeature.GetCenter().Z;
                    outputPlane.normal.x = planeFeature.GetNormal().X;
                    outputPlane.normal.y = planeFeature.GetNormal().Y;
                    outputPlane.normal.z = planeFeature.GetNormal().Z;
                    outputPlane.xMax = planeFeature.XMax;
                    outputPlane.xMin = planeFeature.XMin;
                    outputPlane.yMax = planeFeature.YMax;
                    outputPlane.yMin = planeFeature.YMin;
                    outputPlane.zMax = planeFeature.ZMax;
                    outputPlane.zMin = planeFeature.ZMin;
                }

                // Output buffer of ten million Point3 entries, allocated on every call. The native
                // call writes into it, and only the first pointSize entries are read.
                Point3[] pointsOut = new Point3[10000000];

                // spacing is the method's own copy, so any value the native call writes back
                // through ref does not reach the caller.
                if(SubSamplePlane(points, ref pointSize, ref spacing, outputPlane, pointsOut))
                {
                    int itr = 0;
                    // Stops after pointSize entries, so a count of 2,500 copies pointsOut[0]
                    // through pointsOut[2499].
                    foreach (Point3 point in pointsOut)
                    {
                        if (itr >= pointSize) break;
                        pointCoords.Add(new Point3D(point.x, point.y, point.z));
                        itr++;
                    }

                    mperror = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                else
                {
                    mperror = MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED;
                }
            }
            catch (DllNotFoundException dllEx)
            {
                LogError.logger.Error("DllNotFoundException Message: " + dllEx.Message);
                LogError.logger.Error("DllNotFoundException Stack Trace: " + dllEx.StackTrace);
                mperror = MPError.ErrorCode.MP_EXTRACT_FEATURES_DLL_NOT_FOUND;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                mperror = MPError.ErrorCode.MP_THREW_EXCEPTION;
            }

            return mperror;
        }

        /// <summary>
        /// Shares its name with the extern and is told apart by argument types. It moves the
        /// caller's points relative to the plane and stores the reported length and width on the
        /// plane.
        /// </summary>
        public MPError.ErrorCode ShiftPointsOnPlane(List<Point3> points, double move, Plane3d planeFeature )
        {
            MPError.ErrorCode mperror = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                int pointCount = points.Count;

                // Copied into an array because the native call takes an array; the list is
                // refilled from it on success.
                Point3[] pointCloud = points.ToArray();
                Plane outputPlane = new Plane();
                if (planeFeature != null)
                {
                    outputPlane.center.x = planeFeature.GetCenter().X;
                    outputPlane.center.y = planeFeature.GetCenter().Y;
                    outputPlane.center.z = planeFeature.GetCenter().Z;
                    outputPlane.normal.x = planeFeature.GetNormal().X;
                    outputPlane.normal.y = planeFeature.GetNormal().Y;
                    outputPlane.normal.z = planeFeature.GetNormal().Z;
                    outputPlane.xMax = planeFeature.XMax;
                    outputPlane.xMin = planeFeature.XMin;
                    outputPlane.yMax = planeFeature.YMax;
                    outputPlane.yMin = planeFeature.YMin;
                    outputPlane.zMax = planeFeature.ZMax;
                    outputPlane.zMin = planeFeature.ZMin;
                }
                // Start at zero and are filled by the native call through ref.
                double length = 0;
                double width = 0;
                if (ShiftPointsOnPlane(pointCloud, ref pointCount, ref move, outputPlane, ref  length, ref width))
                {
                    // The list is cleared and refilled from the whole array, so its count stays as
                    // before. On failure the list is left untouched.
                    points.Clear();
                    foreach (Point3 point in pointCloud)
                    {
                        points.Add(point);
                    }
                    // Narrowed to float for the setters, so a double length is stored as the
                    // nearest float value.
                    planeFeature.SetLength((float)length);
                    planeFeature.SetWidth((float)width);
                    mperror = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                else
                {
                    mperror = MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED;
                }
            }
            catch (DllNotFoundException dllEx)
            {
                LogError.logger.Error("DllNotFoundException Message: " + dllEx.Message);
                LogError.logger.Error("DllNotFoundException Stack Trace: " + dllEx.StackTrace);
                mperror = MPError.ErrorCode.MP_EXTRACT_FEATURES_DLL_NOT_FOUND;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                mperror = MPError.ErrorCode.MP_THREW_EXCEPTION;
            }

            return mperror;
        }

        /// <summary>
        /// triangles is replaced with a new list on success and left as it was on failure. The
        /// points list itself is only read.
        /// </summary>
        public MPError.ErrorCode CreateMeshFromSubSampledPlane(List<Point3> points, Plane3d planeFeature, ref List<int> triangles)
        {
            MPError.ErrorCode mperror = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                // Sent by ref; the value it holds after the call is not read.
                int pointCount = points.Count;

                Point3[] pointCloud = points.ToArray();
                int triangleCount = 0;
                int vertexCount = 0;
                Plane outputPlane = new Plane();
                if (planeFeature != null)
                {
                    outputPlane.center.x = planeFeature.GetCenter().X;
                    outputPlane.center.y = planeFeature.GetCenter().Y;
                    outputPlane.center.z = planeFeature.GetCenter().Z;
                    outputPlane.normal.x = planeFeature.GetNormal().X;
                    outputPlane.normal.y = planeFeature.GetNormal().Y;
                    outputPlane.normal.z = planeFeature.GetNormal().Z;
                    outputPlane.xMax = planeFeature.XMax;
                    outputPlane.xMin = planeFeature.XMin;
                    outputPlane.yMax = planeFeature.YMax;
                    outputPlane.yMin = planeFeature.YMin;
                    outputPlane.zMax = planeFeature.ZMax;
                    outputPlane.zMin = planeFeature.ZMin;
                }
                // The public method shares this name; the call with ref and out counts and a Plane
                // resolves to the extern.
                if (CreateMeshFromSubSampledPlane(pointCloud, ref pointCount, out triangleCount,out vertexCount, outputPlane))
                {
                    // Sized exactly from the count the first call reported, and the same number is
                    // passed to GetMeshData as the buffer length.
                    int[] triangleArray = new int[triangleCount];
                    int triangeleSize = triangleCount;

                    LogError.logger.Info("Plane Contour Mesh Triangles " + triangleCount.ToString());
                    // Must follow the successful create call, since it takes no mesh input of its
                    // own. The count is logged first so the size of each mesh shows in the log.
                    GetMeshData(triangleArray, triangeleSize);

                    // Replaces the caller's list reference with a new list built from the filled
                    // array.
                    triangles = triangleArray.ToList();
                    
                    mperror = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                else
                {
                    mperror = MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED;
                }
            }
            catch (DllNotFoundException dllEx)
            {
                LogError.logger.Error("DllNotFoundException Message: " + dllEx.Message);
                LogError.logger.Error("DllNotFoundException Stack Trace: " + dllEx.StackTrace);
                mperror = MPError.ErrorCode.MP_EXTRACT_FEATURES_DLL_NOT_FOUND;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                mperror = MPError.ErrorCode.MP_THREW_EXCEPTION;
            }

            return mperror;
        }

        /// <summary>
        /// Fits planeFeature to the points under a constraint taken from a second feature. The
        /// constraint's geometry and its fitting properties are sent, and only planeFeature is
        /// updated.
        /// </summary>
        public MPError.ErrorCode FitConstrainedPlaneFeature(Point3[] pointcloud, Plane3d planeFeature, APIFeatureBase feature)
        {
            MPError.ErrorCode mperror = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                // Passed by ref; bounds the filtered map after the call, as in the other fits.
                int size = pointcloud.Length;

                // Not seeded from planeFeature, so the library starts from a zeroed plane.
                Plane outputPlane = new Plane();
                FeatureStatistics stats = new FeatureStatistics();

                // The input points are recorded on the plane feature, not on the constraining
                // feature.
                planeFeature.PointsUsedForFitting = new Dictionary<string, List<ulong>>();
                foreach (Point3 point in pointcloud)
                {
                    if (planeFeature.PointsUsedForFitting.ContainsKey(point.Name))
                    {
                        planeFeature.PointsUsedForFitting[point.Name].Add(point.Index);
                    }
                    else
                    {
                        List<ulong> indices = new List<ulong>();
                        indices.Add(point.Index);
                        planeFeature.PointsUsedForFitting.Add(point.Name, indices);
                    }
                }

                // A default BaseFeature is sent as is when the constraining feature is none of
                // circle, slot or rectangle.
                BaseFeature baseFeatureFitting = new BaseFeature();
                if(feature.FeatureDetails.Featuretype == API.Globals.FeatureType.Circle)
                {
                    // The cast follows the type tag. An object whose tag says Circle but which is
                    // not a Circle3d throws InvalidCastException, reported as MP_THREW_EXCEPTION.
                    Circle3d feature3d = (Circle3d)feature;
                    baseFeatureFitting.center = new Point3(feature3d.Center.X, feature3d.Center.Y, feature3d.Center.Z);
                    baseFeatureFitting.normal = new Vector3(feature3d.Normal.X, feature3d.Normal.Y, feature3d.Normal.Z);
                    // Sends the radius itself, unlike the circle fit, which sends twice the radius
                    // as a diameter.
                    baseFeatureFitting.radius = feature3d.Radius;
                    baseFeatureFitting.type = FeatureType.Circle;
                }
                else if(feature.FeatureDetails.Featuretype == API.Globals.FeatureType.Slot)
                {
                    // A slot sends its center as well as its two end-circle centers, along with
                    // the normal, width, length and axis.
                    API.Globals.SlotFeature feature3d = (API.Globals.SlotFeature)feature;
                    baseFeatureFitting.center = new Point3(feature3d.Center.X, feature3d.Center.Y, feature3d.Center.Z);
                    baseFeatureFitting.center1 = new Point3(feature3d.CircleCenter1.X, feature3d.CircleCenter1.Y, feature3d.CircleCenter1.Z);
                    baseFeatureFitting.center2 = new Point3(feature3d.CircleCenter2.X, feature3d.CircleCenter2.Y, feature3d.CircleCenter2.Z);
                    baseFeatureFitting.normal = new Vector3(feature3d.Normal.X, feature3d.Normal.Y, feature3d.Normal.Z);
                    baseFeatureFitting.width = feature3d.Width;
                    baseFeatureFitting.length = feature3d.Length;
                    baseFeatureFitting.axis = new Vector3(feature3d.Axis.x, feature3d.Axis.y, feature3d.Axis.z);
                    baseFeatureFitting.type = FeatureType.Slot;
                }
                else if (feature.FeatureDetails.Featuretype == API.Globals.FeatureType.Rectangle)
                {
                    // A rectangle sends center, normal, length, width and axis, but no vertices.
                    API.Globals.PolygonFeature feature3d = (API.Globals.PolygonFeature)feature;
                    baseFeatureFitting.center = new Point3(feature3d.Center.X, feature3d.Center.Y, feature3d.Center.Z);
                    baseFeatureFitting.normal = new Vector3(feature3d.Normal.X, feature3d.Normal.Y, feature3d.Normal.Z);
                    baseFeatureFitting.length = feature3d.Length;
                    baseFeatureFitting.width = feature3d.Width;
                    baseFeatureFitting.axis = new Vector3(feature3d.Axis.x, feature3d.Axis.y, feature3d.Axis.z);
                    baseFeatureFitting.type = FeatureType.Rectangle;
                }


                FittingSettings fittingSettings = new FittingSettings();
                // Settings come from the constraining feature, not from planeFeature.
                fittingSettings.max_search = feature.FeatureProperties.OuterFittingSelection;
                fittingSettings.min_search = feature.FeatureProperties.InnerFittingSelection;
                fittingSettings.edge_search_radius = feature.FeatureProperties.EdgeSearchDistance;
                fittingSettings.depth_search_radius = feature.FeatureProperties.DepthSearchRadius;
                fittingSettings.extract_local_plane = feature.FeatureProperties.ExtractLocalPlane;
                fittingSettings.depth_offset = feature.FeatureProperties.DepthOffset;
                fittingSettings.use_filters = feature.FeatureProperties.UseFilters;
                // The only call that sets give_plane_points; every other fit leaves it at its
                // default.
                fittingSettings.give_plane_points = feature.FeatureProperties.GivePlanePoints;

                // Name counts taken from the constraining feature's selections.
                int localPlaneSize = feature.FeatureProperties.LocalPlanePCSelectedNames.Count;
                int featurePCSize = feature.FeatureProperties.AutoFeatureExtractPCSelectedNames.Count;
                
                // The BaseFeature goes by ref, so the library can write into it, but the wrapper
                // reads back only the plane and the statistics.
                if (FitConstrainedPlaneFeature(pointcloud, ref size, ref baseFeatureFitting ,ref outputPlane, ref stats, ref fittingSettings,
                    feature.FeatureProperties.LocalPlanePCSelectedNames.ToArray(), ref localPlaneSize, feature.FeatureProperties.AutoFeatureExtractPCSelectedNames.ToArray(), ref featurePCSize))
                {
                    planeFeature.UpdateFeature(new Point3D(outputPlane.center.x, outputPlane.center.y, outputPlane.center.z),
                        new SpatialVector3d(new Point3D(outputPlane.normal.x, outputPlane.normal.y, outputPlane.normal.z)),
                        outputPlane.xMax, outputPlane.xMin, outputPlane.yMax, outputPlane.yMin, outputPlane.zMax, outputPlane.zMin);
                    
                    planeFeature.PointsUsedForFittingFiltered = new Dictionary<string, List<ulong>>();

                    // Groups the kept prefix of the point cloud by name onto the plane feature.
                    for (int itr = 0; itr < size; itr++)
                    {
                        if (planeFeature.PointsUsedForFittingFiltered.ContainsKey(pointcloud[itr].Name))
                        {
                            planeFeature.PointsUsedForFittingFiltered[pointcloud[itr].Name].Add(pointcloud[itr].Index);
                        }
                        else
                        {
                            List<ulong> indices = new List<ulong>();
                            indices.Add(pointcloud[itr].Index);
                            planeFeature.PointsUsedForFittingFiltered.Add(pointcloud[itr].Name, indices);
                        }
                    }

                    // UseFilters on the constraining feature is left unchanged here, so its value
                    // carries over to later calls.
                    planeFeature.UpdateFeatureStats(stats.rmsError, stats.minDeviation, stats.maxDeviation);
                    mperror = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                else
                {
                    mperror = MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED;
                }
            }
            catch (DllNotFoundException dllEx)
            {
                LogError.logger.Error("DllNotFoundException Message: " + dllEx.Message);
                LogError.logger.Error("DllNotFoundException Stack Trace: " + dllEx.StackTrace);
                mperror = MPError.ErrorCode.MP_EXTRACT_FEATURES_DLL_NOT_FOUND;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                mperror = MPError.ErrorCode.MP_THREW_EXCEPTION;
            }

            return mperror;
        }

        #endregion

        /// <summary>
        /// The ushort base makes this enum travel as a two-byte unsigned integer in the native
        /// calls. Its numbers must match the FeatureFittingType values cast into it.
        /// </summary>
        [Serializable]
        [ComVisible(true)]
        private enum FittingType : ushort
        {
            /// <summary>
            /// The mapping is by number, so a FeatureFittingType of 1 arrives at the library as
            /// BestFit.
            /// </summary>
            MinimumFit = 0,
            BestFit = 1,
            MaximumFit = 2,
        }
    }
}
