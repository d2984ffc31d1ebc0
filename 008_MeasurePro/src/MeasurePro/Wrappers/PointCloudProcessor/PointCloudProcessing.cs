/*
 * Wraps two native libraries, one for point-cloud processing and one for alignment, behind
 * IPointCloudProcessingInterface. Managed points, features and dictionaries are copied into flat
 * double arrays or Point3/Vector3 structs and passed to Cdecl P/Invoke calls. Results come back in
 * one of two ways: through out parameters and caller-sized arrays, or through a second native call
 * that reads out data the library kept from the first call. Every public alignment wrapper times
 * its native call, logs the time, and catches exceptions so that it returns a failure value
 * instead of throwing. SetDllDirectory changes where Windows looks for the two libraries, so it
 * only matters if it is called before the first native call loads them.
 */
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;


namespace MeasurePro.Wrappers.PointCloudProcessor
{
    /// <summary>
    /// Has no instance fields. The two-step native calls pass no handle, so whatever the first step
    /// stores is held by the native library itself and not by this object.
    /// </summary>
    internal class PointCloudProcessing : IPointCloudProcessingInterface
    {
        /// <summary>
        /// Bare file names, so they are found through the normal DLL search order, which
        /// SetDllDirectory can extend. The constants are used directly inside the DllImport
        /// attributes.
        /// </summary>
        private const string mputilities = "libmputilities.dll";
        private const string libmpalignment = "libmpalignment.dll";

        /// <summary>
        /// Win32 SetDllDirectory from kernel32. With SetLastError set, the Win32 error code is kept
        /// for Marshal.GetLastWin32Error when the call returns false.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        static extern bool SetDllDirectory(string lpPathName);
        /// <summary>
        /// Explicit interface implementation. Inside the class the simple name SetDllDirectory
        /// binds to the static extern above, so the call is not recursive. The extern's bool result
        /// is not passed back to the caller, and the catch only sees exceptions such as load or
        /// marshalling failures.
        /// </summary>
        void IPointCloudProcessingInterface.SetDllDirectory(string lpPathName)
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
        #region dllImports
        /// <summary>
        /// Cdecl must match the native exports' calling convention. This is the first half of a
        /// two-call sequence: it takes an N x 9 row-major block plus one extra value per point and
        /// returns the reduced count, which sizes the buffers for VoxelDownSampleGetPoints.
        /// </summary>
        [DllImport(mputilities, CallingConvention = CallingConvention.Cdecl)]
        static extern int VoxelDownSample(double[,] points, uint points_size, double spacing, double[] other_quantities, int number_of_other_fields);

        /// <summary>
        /// Takes no size argument, so both arrays must already hold as many rows as the preceding
        /// VoxelDownSample returned; the native side writes into them.
        /// </summary>
        [DllImport(mputilities, CallingConvention = CallingConvention.Cdecl)]
        static extern void VoxelDownSampleGetPoints(double[,] points, double[] other_quantities);

        /// <summary>
        /// No CharSet is given, so pointCloudName is marshalled with the default ANSI conversion
        /// for C# DllImport.
        /// </summary>
        [DllImport(mputilities, CallingConvention = CallingConvention.Cdecl)]
        static extern void CreateTriangleMeshPoisson(double[,] point_clouds, int point_cloud_size, string pointCloudName);

        /// <summary>
        /// Both outlier filters return a count that RemovePointCloudOutlier uses as the number of
        /// indexes to fetch next with GetPointCloudIndexAfterOutlierRemoval.
        /// </summary>
        [DllImport(mputilities, CallingConvention = CallingConvention.Cdecl)]
        static extern int RemovePointCloudStatisticalOutliers(double[,] points, int pointsSize, int neighborSize, double filterStdOrRadius);

        [DllImport(mputilities, CallingConvention = CallingConvention.Cdecl)]
        static extern int RemovePointCloudRadiusOutliers(double[,] points, int pointsSize, int neighborSize, double filterStdOrRadius);

        /// <summary>
        /// Has no size parameter, so the array must already be sized to the count returned by the
        /// filter call just before it.
        /// </summary>
        [DllImport(mputilities, CallingConvention = CallingConvention.Cdecl)]
        static extern void GetPointCloudIndexAfterOutlierRemoval(int[] indexes);

        /// <summary>
        /// [In, Out] copies the array back after the call, so values the native code writes into
        /// point_clouds reach the caller.
        /// </summary>
        [DllImport(mputilities, CallingConvention = CallingConvention.Cdecl)]
        static extern void GetPointNormal([In, Out]double[,] point_clouds, int point_cloud_size, double[] direction);

        /// <summary>
        /// The boundary count comes back through an out parameter written by the native code. The
        /// point, direction and boundary arrays are all copied back to managed memory.
        /// </summary>
        [DllImport(mputilities, CallingConvention = CallingConvention.Cdecl)]
        static extern void GetPointNormalVectorWithDirectionForEachPoint([In, Out]Point3[] point_clouds, int point_cloud_size, [In, Out] Vector3[] direction, 
            bool calculate_boundary_points, [In, Out]int[] pointcount_array, int pointcount_array_size, [In, Out]Point3[] boundary_points, out int boundadry_pointcount_array_size, 
            double min_feature_size, double max_angle_change);

        [DllImport(mputilities, CallingConvention = CallingConvention.Cdecl)]
        static extern void ProcessPointClouds([In, Out]Point3[] point_clouds, int point_cloud_size, [In, Out] Vector3[] direction,
            bool calculate_boundary_points, [In, Out]int[] pointcount_array, int pointcount_array_size, double min_feature_size, double max_angle_change,
            double kdtree_search_radius, double number_of_neighbours, bool calculateMesh);

        /// <summary>
        /// Normals are written into the same Point3 array that carries the coordinates, which is
        /// why it is marked [In, Out].
        /// </summary>
        [DllImport(mputilities, CallingConvention = CallingConvention.Cdecl)]
        static extern void GetPointCloudNormal([In, Out]Point3[] points, int pointsSize);

        /// <summary>
        /// Returns three sizes through out parameters. Their names match the size arguments of the
        /// void GetBoundaryPoints(Point3[], int) and GetMeshData(Point3[], int, ...) overloads
        /// below.
        /// </summary>
        [DllImport(mputilities, CallingConvention = CallingConvention.Cdecl)]
        static extern void GetMeshAndBoundaryDataSize(out int boundaryPointSize, out int meshVerticesSize, out int meshTriangleSize);

        /// <summary>
        /// The void overload. It is chosen over the bool one later because its size is passed by
        /// value, not as out.
        /// </summary>
        [DllImport(mputilities, CallingConvention = CallingConvention.Cdecl)]
        static extern void GetBoundaryPoints([In, Out]Point3[] boundaryPoints, int boundaryDataSize);

        /// <summary>
        /// Vertices, triangle indexes and face normals are filled in separate arrays whose lengths
        /// the caller passes.
        /// </summary>
        [DllImport(mputilities, CallingConvention = CallingConvention.Cdecl)]
        static extern void GetMeshData([In, Out]Point3[] vertices, int verticesSize, int[] triangeles, int trianglesSize, [In, Out] Vector3[] faceNoramls);

        /// <summary>
        /// MarshalAs I1 reads the native return as a one-byte bool. Without it the marshaller
        /// expects a four-byte Win32 BOOL.
        /// </summary>
        [DllImport(mputilities, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool SamplePointCloudsFromMesh([In, Out] Point3[] vertices, int vertices_size,
            int[] triangles, [In, Out] Vector3[] triangle_normals, int triangles_size, int sampled_points_size, [In, Out]Point3[] sampled_pointcloud);

        /// <summary>
        /// The settings struct is passed by value. The point, direction and count arrays are copied
        /// back after the call.
        /// </summary>
        [DllImport(mputilities, CallingConvention = CallingConvention.Cdecl)]
        static extern void InitiateDataForPCProcess([In, Out]Point3[] points, int points_size, [In, Out] Vector3[] direction, int direction_size, 
            [In, Out] int[] pointcount_array, int pointcount_array_size, PointCloudProcessingSettings pointcloud_processing_settings);

        /// <summary>
        /// Same array layout as InitiateDataForPCProcess, but without the settings struct.
        /// </summary>
        [DllImport(mputilities, CallingConvention = CallingConvention.Cdecl)]
        static extern void AppendPointClouds([In, Out]Point3[] points, int points_size, [In, Out] Vector3[] direction, int direction_size,
            [In, Out] int[] pointcount_array, int pointcount_array_size);

        /// <summary>
        /// Four flags choose which results to compute. The settings struct is passed by value.
        /// </summary>
        [DllImport(mputilities, CallingConvention = CallingConvention.Cdecl)]
        static extern bool ProcessData(bool calculate_normals, bool calculate_boundary_points, bool calculate_grid, bool calculate_mesh,
           MPUtilitiesCPPProjSettings mPUtilitiesCPPProjSettings);

        /// <summary>
        /// Reports four sizes through out parameters and returns a one-byte bool.
        /// </summary>
        [DllImport(mputilities, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool GetSizes(out int boundary_points_size, out int mesh_vertices_size, out int mesh_triangles_size, out int grid_points_size);

        /// <summary>
        /// The point count comes back as out, so the caller's array has to be allocated before the
        /// native side reports how many entries it filled.
        /// </summary>
        [DllImport(mputilities, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool GetNormals([In, Out]Point3[] points, out int points_size);

        /// <summary>
        /// The out modifier on the size parameter is what selects this bool overload instead of the
        /// void GetBoundaryPoints declared earlier.
        /// </summary>
        [DllImport(mputilities, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool GetBoundaryPoints([In, Out]Point3[] boundary_data, out int boundary_data_size);

        /// <summary>
        /// The bool counterpart of the earlier GetMeshData. Vertex and triangle counts are returned
        /// as out values, not passed in.
        /// </summary>
        [DllImport(mputilities, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool GetMeshData([In, Out]Point3[] vertices, out int vertices_size, 
            [In, Out] int[] triangles, out int triangles_size, [In, Out] Vector3[] triangle_normals);

        /// <summary>
        /// Grid points are returned the same way as the other bool getters: a caller array plus an
        /// out count.
        /// </summary>
        [DllImport(mputilities, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool GetGridPoints([In, Out]Point3[] grid_data, out int grid_data_size);

        /// <summary>
        /// Takes no handle, so it acts on whatever the native library holds from earlier calls.
        /// </summary>
        [DllImport(mputilities, CallingConvention = CallingConvention.Cdecl)]
        static extern void ReleaseResources();

        /*Item feature point alignment dllimports*/

        [DllImport(libmpalignment, CallingConvention = CallingConvention.Cdecl)]
        static extern int AlignPCandCAD([In, Out] Point3[] point_clouds, ulong point_cloud_size,
           [In, Out] Point3[] cad_tessalation_points, ulong cad_tessalation_points_size,
           [In, Out] Point3[] nominalPoints, ulong nominalPointsSize,
           [In, Out] Point3[] MeasuredPoints, ulong MeasuredPointSize,
           double[] transformation_matrix, bool normals_available, bool use_global_transformation, uint number_of_iterations);

        /// <summary>
        /// One reference count is passed for both point arrays, so measured_points must be at least
        /// that long. point_offset receives the six-element buffer from Start321AlignementFunc.
        /// </summary>
        [DllImport(libmpalignment, CallingConvention = CallingConvention.Cdecl)]
        static extern int Start321Alignement([In, Out] Point3[] measured_points, [In, Out] Point3[] reference_points, ulong reference_points_size,
            double[] transformation_matrix, double[] point_offset);

        /// <summary>
        /// ref struct parameters are passed as pointers, so the native side reads the caller's
        /// local structs in place. The axis sign array and the matrix are separate arrays.
        /// </summary>
        [DllImport(libmpalignment, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool AlignPlaneLinePoint([In, Out] ref Plane plane, ref Line line, ref Point3 point, AxisForAlignment axisForAlignment, int[] axisInverses,
            double[] transformation_matrix);

        /// <summary>
        /// Same parameter shape as AlignPlaneLinePoint, with a second line in place of the plane.
        /// </summary>
        [DllImport(libmpalignment, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool ConstructFrameLineLinePoint([In, Out] ref Line line1, ref Line line2, ref Point3 point, AxisForAlignment axisForAlignment, int[] axisInverses,
            double[] transformation_matrix);

        /// <summary>
        /// Weights are Point3 values, one per point. scale is ref so the fit can write a value
        /// back. residuals must have points_size entries, and fitstats is filled by reference.
        /// </summary>
        [DllImport(libmpalignment, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool BestFitPointsSet(
            [In, Out] Point3[] reference_points, [In, Out] Point3[] measured_points,
            [In, Out] Point3[] weigths, uint points_size, bool auto_calculate_scale,
            ref double scale, DoF doF, double[] transformation_matrix,
            [In, Out] Vector3[] residuals, ref Fitstats fitstats);

        /// <summary>
        /// The three points are passed by value, so nothing the native side writes to them reaches
        /// the caller. transformation_matrix is the only output.
        /// </summary>
        [DllImport(libmpalignment, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool ConstructFrameFrom3Points([In, Out] Point3 origin, [In, Out] Point3 point1, [In, Out] Point3 point2,
            double[] transformation_matrix);


        #endregion dllImports

        /// <summary>
        /// Packs each point into a row of nine doubles (XYZ, normal IJK, RGB) plus intensity, calls
        /// the native downsampler, then builds new points from the reduced rows. Columns for a
        /// missing normal or color stay 0. Example: 1000 input points and a spacing that leaves 120
        /// voxels give newSize 120, so both result buffers hold 120 rows and 120 points are
        /// returned.
        /// </summary>
        List<API.Globals.PointInPointCloud> IPointCloudProcessingInterface.VoxelDownsample(List<API.Globals.PointInPointCloud> points, double spacing, API.Globals.AlignmentFrame alignmentFrame)
        {
            // Becomes true as soon as any input point has colors. From then on every output point
            // is built with RGB, including rows that came from points without colors and so carry
            // zeros.
            bool hasPointCloudColors = false;
            double[,] points_array = new double[points.Count, 9];
            // One extra value per point, which is why 1 is passed as number_of_other_fields.
            double[] other_attributes = new double[points.Count];
            for (int i = 0; i < points.Count; i++)
            {
                // When a frame is given, coordinates are expressed in that frame before
                // downsampling, and the returned points stay in it because nothing converts them
                // back.
                if (alignmentFrame == null)
                {
                    points_array[i, 0] = points[i].CoordinatePoint.X;
                    points_array[i, 1] = points[i].CoordinatePoint.Y;
                    points_array[i, 2] = points[i].CoordinatePoint.Z;
                }
                else
                {
                    // ConvertToFrame is applied to the value returned by Copy(), not to
                    // points[i].CoordinatePoint directly.
                    API.Globals.Point3D tempPoint = points[i].CoordinatePoint.Copy();
                    tempPoint.ConvertToFrame(alignmentFrame);

                    points_array[i, 0] = tempPoint.X;
                    points_array[i, 1] = tempPoint.Y;
                    points_array[i, 2] = tempPoint.Z;
                }

                // Points without a NormalVector send 0, 0, 0 in columns 3 to 5, and those zeros
                // come back as the normal of any output row they end up in.
                if (points[i].NormalVector != null)
                {
                    points_array[i, 3] = points[i].NormalVector.I;
                    points_array[i, 4] = points[i].NormalVector.J;
                    points_array[i, 5] = points[i].NormalVector.K;
                }
                if (points[i].PointCloudColors != null) 
                {
                    hasPointCloudColors = true;
                    points_array[i, 6] = points[i].PointCloudColors.R;
                    points_array[i, 7] = points[i].PointCloudColors.G;
                    points_array[i, 8] = points[i].PointCloudColors.B;               
                }
                // Intensity is the only extra attribute sent. Points without PointExtraDetails
                // send 0.
                if (points[i].PointExtraDetails != null)
                {
                    other_attributes[i] = points[i].PointExtraDetails.Intensity;
                }
                
            }

            // Must run before VoxelDownSampleGetPoints, because the returned count decides how
            // large the buffers for the second call are.
            int newSize = VoxelDownSample(points_array, (uint)points.Count, spacing, other_attributes, 1);

            double[,] downsampled_points_array = new double[newSize, 9];
            double[] downsampled_other_attributes = new double[newSize];

            // Copies the retained rows and intensities out of the native library into the buffers
            // just allocated.
            VoxelDownSampleGetPoints(downsampled_points_array, downsampled_other_attributes);
            List<API.Globals.PointInPointCloud> returnPoints = new List<API.Globals.PointInPointCloud>();
            for (int i = 0; i < newSize; i++)
            {
                // Which constructor is used depends on whether any input had colors, not on the
                // row itself.
                if (hasPointCloudColors) 
                {
                    returnPoints.Add(new API.Globals.PointInPointCloud(downsampled_points_array[i, 0], downsampled_points_array[i, 1], downsampled_points_array[i, 2],
                                                                   downsampled_points_array[i, 3], downsampled_points_array[i, 4], downsampled_points_array[i, 5],
                                                                   downsampled_points_array[i, 6], downsampled_points_array[i, 7], downsampled_points_array[i, 8],
                                                                   downsampled_other_attributes[i]));
                }
                else
                {
                    returnPoints.Add(new API.Globals.PointInPointCloud(downsampled_points_array[i, 0], downsampled_points_array[i, 1], downsampled_points_array[i, 2],
                                                                   downsampled_points_array[i, 3], downsampled_points_array[i, 4], downsampled_points_array[i, 5],
                                                                   downsampled_other_attributes[i]));

                }
            }
            return returnPoints;
        }

        #region implementation
        /// <summary>
        /// Returns true whenever the native call returns without throwing, because the native
        /// function gives nothing back to check.
        /// </summary>
        public bool CreateTriangleMesh(double[,] points, int pointsSize, string displayName)
        {
            CreateTriangleMeshPoisson(points, pointsSize, displayName);
            return true;
        }

        /// <summary>
        /// filterMethod 0 uses RemovePointCloudStatisticalOutliers and 1 uses
        /// RemovePointCloudRadiusOutliers. filterStdOrRadius is handed to whichever is chosen. Any
        /// other value leaves the count at 0, so the result is empty. Kept points are taken from
        /// the input list by index, so the result holds the same PointInPointCloud references.
        /// </summary>
        public List<API.Globals.PointInPointCloud> RemovePointCloudOutlier(List<API.Globals.PointInPointCloud> points, int filterMethod,  int filterNeighborSize, double filterStdOrRadius)
        {
            // Only XYZ goes to native code. Normals, colors and other data are preserved because
            // points are later taken back from the input list by index.
            double[,] outputPoints = GetPointsAsXYZArray(points);
            int noOfOuliers = 0;
            switch (filterMethod) 
            {
                case 0:                   
                    noOfOuliers = RemovePointCloudStatisticalOutliers(outputPoints, points.Count, filterNeighborSize, filterStdOrRadius);
                    break;
                case 1:
                    noOfOuliers = RemovePointCloudRadiusOutliers(outputPoints, points.Count, filterNeighborSize, filterStdOrRadius);
                   break;
            }
            // The native count is used as the number of surviving indexes. Example: 500 points of
            // which the filter keeps 470 gives an indexes array of 470, and each index picks the
            // point at that position in points.
            int[] pointIndexes = new int[noOfOuliers];
            GetPointCloudIndexAfterOutlierRemoval(pointIndexes);
            List<API.Globals.PointInPointCloud> oulierRemovedPointcloud = new List<API.Globals.PointInPointCloud>(noOfOuliers);
            for (int i = 0; i < noOfOuliers; i++) 
            {
                oulierRemovedPointcloud.Add(points[pointIndexes[i]]);
            }
            return oulierRemovedPointcloud;
        }

        /// <summary>
        /// Builds an N x 3 row-major array of raw coordinates, with no frame conversion and no
        /// normals.
        /// </summary>
        private double[,] GetPointsAsXYZArray(List<API.Globals.PointInPointCloud> points) 
        {
            double[,] outputPoints = new double[points.Count, 3];
            for (int i = 0; i < points.Count; i++)
            {
                outputPoints[i, 0] = points[i].CoordinatePoint.X;
                outputPoints[i, 1] = points[i].CoordinatePoint.Y;
                outputPoints[i, 2] = points[i].CoordinatePoint.Z;
            }
            return outputPoints;
        }

        /// <summary>
        /// Aligns a point cloud to CAD tessellation points. When pointsInPointClouds and cadPoints
        /// are both non-empty and equal in length, they go to native code as measured/nominal
        /// correspondences and global transformation is off; otherwise no correspondences are sent
        /// and it is on. transformation_matrix is filled by the native call. Returns the native
        /// result, or -1 when an exception is caught.
        /// </summary>
        public int AlignPCandCADFunc(
            List<API.Globals.PointInPointCloud> point_clouds, 
            List<API.Globals.Point3D> cad_tessalation_points,
            List<API.Globals.Vector3D> cad_tessalation_points_normals, 
            double[] transformation_matrix,
            List<API.Globals.Point3D> pointsInPointClouds,
            List<API.Globals.Point3D> cadPoints,
            bool normalsAvailable = true,
            bool use_global_transformation = false,
            uint number_of_iterations = 30) 
        {
            int resultNew = -1;
            try
            {
                // The use_global_transformation argument is overridden here. Only the
                // correspondence check below decides its value.
                use_global_transformation = false;
                if (pointsInPointClouds != null && pointsInPointClouds.Count > 0 && 
                    cadPoints != null && cadPoints.Count > 0 &&
                    pointsInPointClouds.Count == cadPoints.Count) 
                {
                    use_global_transformation = false;
                }
                else
                {
                    use_global_transformation = true;
                }
                Point3[] pointCloudArray = new Point3[point_clouds.Count];
                Point3[] CADTesselationPointArray = new Point3[cad_tessalation_points.Count];

                Point3[] nominalPoints = null;
                Point3[] measuredPoints = null;

                int pcCounter = 0;
                // If any point lacks a normal, the flag drops to false. The native call then
                // treats the whole cloud as having no normals, even though the other points still
                // carry theirs.
                if (normalsAvailable)
                {
                    foreach (API.Globals.PointInPointCloud point in point_clouds)
                    {
                        if (point.NormalVector != null)
                        {
                            pointCloudArray[pcCounter++] = new Point3()
                            {
                                x = point.CoordinatePoint.X,
                                y = point.CoordinatePoint.Y,
                                z = point.CoordinatePoint.Z,
                                normal = new Vector3()
                                {
                                    x = point.NormalVector.x,
                                    y = point.NormalVector.y,
                                    z = point.NormalVector.z
                                }

                            };
                        }
                        else
                        {
                            pointCloudArray[pcCounter++] = new Point3()
                            {
                                x = point.CoordinatePoint.X,
                                y = point.CoordinatePoint.Y,
                                z = point.CoordinatePoint.Z,
                            };
                            normalsAvailable = false;
                        }
                    }
                }
                else 
                {
                    foreach (API.Globals.PointInPointCloud point in point_clouds)
                    {
                        pointCloudArray[pcCounter++] = new Point3(
                                point.CoordinatePoint.X,
                                point.CoordinatePoint.Y,
                                point.CoordinatePoint.Z);
                    }
                }
                // Starts at -1 because it is pre-incremented, so one value addresses both the
                // array slot and the matching entry in cad_tessalation_points_normals.
                pcCounter = -1;
                // CAD normals are used only when there is exactly one per tessellation point. A
                // null list or a count mismatch drops all of them, and this does not change the
                // normalsAvailable flag sent to native code.
                if (cad_tessalation_points_normals != null && cad_tessalation_points.Count == cad_tessalation_points_normals.Count)
                {
                    foreach (API.Globals.Point3D point in cad_tessalation_points)
                    {
                        CADTesselationPointArray[++pcCounter] = new Point3()
                        {
                            x = point.X,
                            y = point.Y,
                            z = point.Z,
                            normal = new Vector3()
                            {
                                x = cad_tessalation_points_normals[pcCounter].x,
                                y = cad_tessalation_points_normals[pcCounter].y,
                                z = cad_tessalation_points_normals[pcCounter].z
                            }

                        };
                    }
                }
                else
                {
                    foreach (API.Globals.Point3D point in cad_tessalation_points)
                    {
                        CADTesselationPointArray[++pcCounter] = new Point3(
                                point.X,
                                point.Y,
                                point.Z);
                    }
                }
                pcCounter = 0;

                if (!use_global_transformation) 
                {
                    // Equal counts were checked above, so one loop index covers both lists.
                    // Nominal points come from cadPoints and measured points from
                    // pointsInPointClouds.
                    nominalPoints = new Point3[cadPoints.Count];
                    measuredPoints = new Point3[pointsInPointClouds.Count];

                    for (int i = 0; i < pointsInPointClouds.Count; i++)
                    {
                        nominalPoints[i] = new Point3(
                                cadPoints[i].X,
                                cadPoints[i].Y,
                                cadPoints[i].Z);
                        measuredPoints[i] = new Point3(
                                pointsInPointClouds[i].X,
                                pointsInPointClouds[i].Y,
                                pointsInPointClouds[i].Z);
                    }
                }
                Stopwatch stopWatch = Stopwatch.StartNew();
                LogError.logger.Info("Starting AlignPCandCADFunc Alignment Procedure. PC size: " + point_clouds.Count.ToString() + " CAD tess size: " + cad_tessalation_points.Count.ToString());

                // In global mode both arrays stay null and are sent with length 0.
                ulong nominalPointsLength = 0;
                ulong MeasuredPointslength = 0;
                if (nominalPoints == null)
                {
                    nominalPointsLength = 0;
                }
                else 
                {
                    nominalPointsLength = (ulong)(nominalPoints.Length);
                }
                if (measuredPoints == null)
                {
                    MeasuredPointslength = 0;
                }
                else
                {
                    MeasuredPointslength = (ulong)(measuredPoints.Length);
                }
                // Counts come from the input lists, which equal the array lengths because every
                // element was filled.
                resultNew = AlignPCandCAD(pointCloudArray, (ulong)point_clouds.Count,
                                                        CADTesselationPointArray, (ulong)cad_tessalation_points.Count,
                                                        nominalPoints, nominalPointsLength,
                                                        measuredPoints, MeasuredPointslength,
                                                        transformation_matrix, normalsAvailable, use_global_transformation, number_of_iterations);
                stopWatch.Stop();
                LogError.logger.Info("Alignment Procedure took " + stopWatch.ElapsedMilliseconds.ToString() + " ms");
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return resultNew;
        }

        /// <summary>
        /// Pairs measured and reference point features by list position. Before calling the native
        /// Start321Alignement, it moves each reference point along its own normal by the measured
        /// feature's radial offset. Example: reference center (10, 0, 0), normal (0, 0, 1) and
        /// offset 2 give (10, 0, 2). Returns -1 on a count mismatch or a caught exception,
        /// otherwise the native result.
        /// </summary>
        public int Start321AlignementFunc(List<API.Globals.PointFeature> measured_single_points, List<API.Globals.PointFeature> reference_single_points,
            double[] transformation_matrix)
        {
            int returnVal = -1;
            try
            {
                // Count mismatch returns before any arrays are built or anything is timed.
                if (measured_single_points.Count != reference_single_points.Count) 
                {
                    LogError.logger.Warn("size mismatch. reference_single_points size: "+ measured_single_points.Count.ToString()+ 
                        " reference_single_points size: "+ reference_single_points.Count.ToString());
                    return -1;
                }
                int count = measured_single_points.Count;
                Point3[] point_clouds_array = new Point3[count];
                Point3[] single_point_feature_array = new Point3[count];
                double[] residual = new double[6] ;
                string pointNames = string.Empty;
                for (int i = 0; i < count; i++) 
                {
                    // The offset comes from the measured feature, but the center and normal come
                    // from the reference feature at the same index.
                    double offset = measured_single_points[i].FeatureProperties.Offsets.RadialOffset;

                    API.Globals.PointFeature temp_point = reference_single_points[i];
                    
                    single_point_feature_array[i] = new Point3(
                        temp_point.Center.X + offset * temp_point.Normal.X,
                        temp_point.Center.Y + offset * temp_point.Normal.Y,
                        temp_point.Center.Z + offset * temp_point.Normal.Z
                        );
                    // Measured points go in unshifted. Only the reference side carries the offset.
                    point_clouds_array[i] = new Point3(measured_single_points[i].Center.Point3);
                    // Builds a reference, measured name pair per index, used only in the log line.
                    pointNames = pointNames + temp_point.FeatureDetails.FeatureName + ", " + measured_single_points[i].FeatureDetails.FeatureName+", ";
                }

                Stopwatch stopWatch = Stopwatch.StartNew();
                LogError.logger.Info("reference_single_points size: " + measured_single_points.Count.ToString() +
                    " reference_single_points size: " + reference_single_points.Count.ToString());
                LogError.logger.Info("Input Point Names: "+ pointNames);
                returnVal = Start321Alignement(point_clouds_array, single_point_feature_array, (ulong)single_point_feature_array.Length, transformation_matrix, residual);

                stopWatch.Stop();
                LogError.logger.Info("Alignment Procedure took " + stopWatch.ElapsedMilliseconds.ToString() + " ms");
                string matrixText = string.Empty;
                // Reads 16 entries, so transformation_matrix needs at least 16 elements. A shorter
                // array throws here, after returnVal is already set, so the native result is still
                // returned.
                for (int i = 0; i < 16; i++) 
                {
                    matrixText = matrixText + transformation_matrix[i].ToString() + ", ";
                }
                LogError.logger.Info("transformation Matrix returned:  " + matrixText);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return returnVal;
        }

        /// <summary>
        /// Converts the plane, line and point features into native structs and builds a
        /// transformation from them according to axisForAlignment. Returns the native bool, or
        /// false if an exception is caught.
        /// </summary>
        public bool AlignPlaneLinePointFunc(
            API.Globals.Plane3d planeFeature,
            API.Globals.Segment3d lineFeature,
            API.Globals.Point3D pointFeature,
            AxisForAlignment axisForAlignment,
            double[] transformation_matrix,
            int[] axisInverses = null)
        {
            bool returnVal = false;
            try
            { 
                Plane planeFeature_new = new Plane()
                {
                    center = planeFeature.Center.Point3,
                    normal = planeFeature.Normal.ToMathVector().ToWrapperVector3
                };
                
                Line lineFeature_new = new Line()
                {                    
                    center = lineFeature.Center.Point3,
                    axis = lineFeature.Axis.ToWrapperVector3
                };
                Point3 pointFeature_new = pointFeature.Point3;
                // Defaults to one entry of 1 per axis, so native code always receives a
                // three-element array, never null.
                if (axisInverses == null) 
                {
                    axisInverses = new int[] { 1, 1, 1 };
                }
                Stopwatch stopWatch = Stopwatch.StartNew();
                // The three structs are passed by reference to the native side. The result lands
                // in transformation_matrix.
                returnVal = AlignPlaneLinePoint(ref planeFeature_new, ref lineFeature_new, ref pointFeature_new, axisForAlignment, axisInverses, transformation_matrix);
                stopWatch.Stop();
                LogError.logger.Info("Alignment Procedure took " + stopWatch.ElapsedMilliseconds.ToString() + " ms");
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return returnVal;
        }

        /// <summary>
        /// Builds lines from direction vectors only. Their centers are never set, so orientation
        /// comes from vec1 and vec2 and position only from pointFeature.
        /// </summary>
        public bool ConstructFrameLineLinePointFunc(
            API.Globals.Vector3D vec1,
            API.Globals.Vector3D vec2,
            API.Globals.Point3D pointFeature,
            AxisForAlignment axisForAlignment,
            double[] transformation_matrix,
            int[] axisInverses = null)
        {
            bool returnVal = false;
            try
            {
                Line lineFeature1_new = new Line()
                {
                    axis = vec1.ToWrapperVector3
                };
                Line lineFeature2_new = new Line()
                {
                    axis = vec2.ToWrapperVector3
                };
                Point3 pointFeature_new = pointFeature.Point3;
                // Same three-element default as in AlignPlaneLinePointFunc.
                if (axisInverses == null)
                {
                    axisInverses = new int[] { 1, 1, 1 };
                }

                Stopwatch stopWatch = Stopwatch.StartNew();
                returnVal = ConstructFrameLineLinePoint(ref lineFeature1_new, ref lineFeature2_new, ref pointFeature_new,
                    axisForAlignment, axisInverses, transformation_matrix);
                stopWatch.Stop();
                LogError.logger.Info("Alignment Procedure took " + stopWatch.ElapsedMilliseconds.ToString() + " ms");
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return returnVal;
        }

        /// <summary>
        /// Needs at least three points in each list and equal counts; otherwise it returns
        /// MP_INPUTS_SIZE_NOT_SAME, including when there are too few points. weights must have at
        /// least as many entries as the point lists; a shorter list throws, is logged, and
        /// MP_TASK_FAILED is returned. Example: three reference points with three measured points
        /// give point_count 3 and one residual vector per pair.
        /// </summary>
        public Utilities.ErrorHandle.MPError.ErrorCode BestFitPointSetFunc(List<API.Globals.Point3D> reference_points,
            List<API.Globals.Point3D> measured_points,
            API.Globals.ResidualStatistics residualStatistics,
            double[] transformation_matrix,
            List<API.Globals.Point3D> weights,
            bool autoCalculateScale,
            ref double scale,
            DoF dof = DoF.All)
        {
            // scale is passed by reference and may be changed by the native fit when
            // autoCalculateScale is false (the caller passes the negated Calculate Scale box).
            Utilities.ErrorHandle.MPError.ErrorCode returnVal = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                Stopwatch stopWatch = Stopwatch.StartNew();
                // These early returns skip the timing log line further down.
                if (reference_points == null || reference_points.Count < 3) 
                {
                    return Utilities.ErrorHandle.MPError.ErrorCode.MP_INPUTS_SIZE_NOT_SAME;
                }
                if (measured_points == null || measured_points.Count < 3)
                {
                    return Utilities.ErrorHandle.MPError.ErrorCode.MP_INPUTS_SIZE_NOT_SAME;
                }
                if (reference_points.Count != measured_points.Count)
                {
                    return Utilities.ErrorHandle.MPError.ErrorCode.MP_INPUTS_SIZE_NOT_SAME;
                }

                uint point_count = (uint)reference_points.Count;

                Point3[] reference_points_pointer = new Point3[point_count];
                Point3[] measured_points_pointer = new Point3[point_count];
                Point3[] point_weight = new Point3[point_count];
                Vector3[] residuals = new Vector3[point_count];
                Fitstats fitstats = new Fitstats();

                // Reference, measured and weight entries are matched purely by index.
                for (var i = 0; i < point_count; i++)
                {
                    reference_points_pointer[i] = reference_points[i].Point3;
                    measured_points_pointer[i] = measured_points[i].Point3;
                    point_weight[i] = weights[i].Point3;
                }

                if(BestFitPointsSet(reference_points_pointer, measured_points_pointer, point_weight, point_count, autoCalculateScale, ref scale,
                    dof, transformation_matrix, residuals, ref fitstats))
                {     
                    // residualStatistics is updated only when the native fit succeeds; on failure
                    // it keeps its earlier values and MP_TASK_FAILED is returned.
                    residualStatistics.UpdateResidualStatistics(residuals.ToList());
                    LogError.logger.Info("fitstats : " + fitstats.ToString());
                    returnVal = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS;
                }

                stopWatch.Stop();
                LogError.logger.Info("Alignment Procedure took " + stopWatch.ElapsedMilliseconds.ToString() + " ms");
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return returnVal;
        }

        /// <summary>
        /// Same checks, native call and return codes as the list overload, but points come from
        /// dictionaries and each key is passed into Point3 along with the coordinates.
        /// </summary>
        public Utilities.ErrorHandle.MPError.ErrorCode BestFitPointSetFunc(Dictionary<string, API.Globals.Point3D> reference_points,
            Dictionary<string, API.Globals.Point3D> measured_points,
            API.Globals.ResidualStatistics residualStatistics,
            double[] transformation_matrix,
            List<API.Globals.Point3D> weights,
            bool autoCalculateScale,
            ref double scale,
            DoF dof = DoF.All)
        {
            Utilities.ErrorHandle.MPError.ErrorCode returnVal = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                Stopwatch stopWatch = Stopwatch.StartNew();
                if (reference_points == null || reference_points.Count < 3)
                {
                    return Utilities.ErrorHandle.MPError.ErrorCode.MP_INPUTS_SIZE_NOT_SAME;
                }
                if (measured_points == null || measured_points.Count < 3)
                {
                    return Utilities.ErrorHandle.MPError.ErrorCode.MP_INPUTS_SIZE_NOT_SAME;
                }
                if (reference_points.Count != measured_points.Count)
                {
                    return Utilities.ErrorHandle.MPError.ErrorCode.MP_INPUTS_SIZE_NOT_SAME;
                }

                uint point_count = (uint)reference_points.Count;

                Point3[] reference_points_pointer = new Point3[point_count];
                Point3[] measured_points_pointer = new Point3[point_count];
                Vector3[] residuals = new Vector3[point_count];
                Point3[] point_weight = new Point3[point_count];
                Fitstats fitstats = new Fitstats();

                int index = 0;
                // Reference and measured entries are paired by their position in each dictionary's
                // enumeration. Nothing here matches keys between the two dictionaries.
                foreach (KeyValuePair<string, API.Globals.Point3D> point in reference_points)
                {
                    reference_points_pointer[index++] = new Point3(point.Key,point.Value.Point3);
                }
                // Weights are still taken by position from a list, independent of the dictionary
                // keys, and need at least point_count entries.
                for (var i = 0; i < point_count; i++)
                {
                    point_weight[i] = weights[i].Point3;
                }
                index = 0;
                foreach (KeyValuePair<string, API.Globals.Point3D> point in measured_points)
                {
                    measured_points_pointer[index++] = new Point3(point.Key, point.Value.Point3);
                }

                if (BestFitPointsSet(reference_points_pointer, measured_points_pointer, point_weight, point_count, autoCalculateScale, ref scale,
                    dof, transformation_matrix, residuals, ref fitstats))
                {
                    // As in the list overload, the statistics change only on a successful fit.
                    residualStatistics.UpdateResidualStatistics(residuals.ToList());
                    LogError.logger.Info("fitstats : " + fitstats.ToString());
                    returnVal = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                

                stopWatch.Stop();
                LogError.logger.Info("Alignment Procedure took " + stopWatch.ElapsedMilliseconds.ToString() + " ms");
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return returnVal;
        }

        /// <summary>
        /// Returns the native call's result: false when the three points give no frame (collinear)
        /// or the call throws.
        /// </summary>
        public bool ConstructFrameFrom3PointsFunc(API.Globals.Point3D origin,
            API.Globals.Point3D point1,
            API.Globals.Point3D point2,
            double[] transformation_matrix)
        {
            bool returnBool = false;
            try
            {
                Point3 origin_pointer = origin.Point3;
                Point3 point1_pointer = point1.Point3;
                Point3 point2_pointer = point2.Point3;
                Stopwatch stopWatch = Stopwatch.StartNew();
                // Only transformation_matrix carries results back, because the three Point3 values
                // are passed by value.
                returnBool = ConstructFrameFrom3Points(origin_pointer, point1_pointer, point2_pointer, transformation_matrix);
                stopWatch.Stop();
                LogError.logger.Info("ConstructFrameFrom3PointsFunc " + stopWatch.ElapsedMilliseconds.ToString() + " ms");
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return returnBool;
        }
        #endregion
        /// <summary>
        /// Each explicit interface member from here down forwards to the static extern of the same
        /// name. Explicit implementations can't be called by simple name inside the class, so these
        /// calls bind to the externs, not to themselves.
        /// </summary>
        void IPointCloudProcessingInterface.GetPointNormalVector(double[,] point_clouds, int point_cloud_size, double[] direction)
        {
            GetPointNormal(point_clouds, point_cloud_size, direction);
        }

        void IPointCloudProcessingInterface.GetPointNormalVectorWithDirectionForEachPoint([In, Out]Point3[] point_clouds, 
            int point_cloud_size, [In, Out] Vector3[] direction, bool calculate_boundary_points, 
            [In, Out]int[] pointcount_array, int pointcount_array_size, [In, Out]Point3[] boundary_points, out int boundadry_pointcount_array_size, double min_feature_size, double max_angle_change)
        {
            // Assigned first to satisfy the out rule. The native call then writes its own value
            // through the same out parameter.
            boundadry_pointcount_array_size = pointcount_array_size;
            GetPointNormalVectorWithDirectionForEachPoint(point_clouds, point_cloud_size, direction, calculate_boundary_points, 
                pointcount_array, pointcount_array_size, boundary_points, out boundadry_pointcount_array_size, min_feature_size, max_angle_change);
        }

        void IPointCloudProcessingInterface.ProcessPointClouds([In, Out]Point3[] point_clouds, int point_cloud_size, [In, Out] Vector3[] direction, 
            bool calculate_boundary_points, [In, Out]int[] pointcount_array, int pointcount_array_size, double min_feature_size, double max_angle_change, 
            double kdtree_search_radius, double number_of_neighbours, bool calculateMesh)
        {
            ProcessPointClouds(point_clouds, point_cloud_size, direction, calculate_boundary_points, pointcount_array, pointcount_array_size, min_feature_size, max_angle_change, 
                kdtree_search_radius, number_of_neighbours, calculateMesh);
        }
        void IPointCloudProcessingInterface.GetPointCloudNormal([In, Out]Point3[] points, int pointsSize)
        {
            GetPointCloudNormal(points, pointsSize);
        }

        void IPointCloudProcessingInterface.GetMeshAndBoundaryDataSize(out int boundaryPointSize, out int meshVerticesSize, out int meshTriangleSize)
        {
            GetMeshAndBoundaryDataSize(out boundaryPointSize, out meshVerticesSize, out meshTriangleSize);
        }
        /// <summary>
        /// A by-value size selects the void extern overload, whose sizes match
        /// GetMeshAndBoundaryDataSize.
        /// </summary>
        void IPointCloudProcessingInterface.GetBoundaryPoints([In, Out]Point3[] boundaryPoints, int boundaryDataSize)
        {
            GetBoundaryPoints(boundaryPoints, boundaryDataSize);
        }
        /// <summary>
        /// Forwards to the void overload, which takes the vertex and triangle counts as input.
        /// </summary>
        void IPointCloudProcessingInterface.GetMeshData([In, Out]Point3[] vertices, int verticesSize, int[] triangeles, int trianglesSize, [In, Out] Vector3[] faceNoramls)
        {
            GetMeshData(vertices, verticesSize, triangeles, trianglesSize, faceNoramls);
        }
        /// <summary>
        /// The one-byte bool from the extern is returned unchanged.
        /// </summary>
        bool IPointCloudProcessingInterface.SamplePointCloudsFromMesh([In, Out] Point3[] vertices, int vertices_size, int[] triangles,
            [In, Out] Vector3[] triangle_normals, int triangles_size, int sampled_points_size, [In, Out]Point3[] sampled_pointcloud)
        {
            return SamplePointCloudsFromMesh(vertices, vertices_size, triangles, triangle_normals, triangles_size, sampled_points_size, sampled_pointcloud);
        }
        void IPointCloudProcessingInterface.InitiateDataForPCProcess([In, Out]Point3[] points, int points_size, [In, Out] Vector3[] direction, int direction_size, 
            [In, Out] int[] pointcount_array, int pointcount_array_size, PointCloudProcessingSettings pointcloud_processing_settings)
        {
            // Arrays and settings are forwarded as is, so the [In, Out] copy-back on the extern
            // reaches the caller's arrays.
            InitiateDataForPCProcess(points, points_size, direction, direction_size, pointcount_array, pointcount_array_size, pointcloud_processing_settings);
        }
        void IPointCloudProcessingInterface.AppendPointClouds([In, Out]Point3[] points, int points_size, [In, Out] Vector3[] direction, int direction_size,
            [In, Out] int[] pointcount_array, int pointcount_array_size)
        {
            AppendPointClouds(points, points_size, direction, direction_size, pointcount_array, pointcount_array_size);
        }
        bool IPointCloudProcessingInterface.ProcessData(bool calculate_normals, bool calculate_boundary_points, bool calculate_grid, bool calculate_mesh,
           MPUtilitiesCPPProjSettings mPUtilitiesCPPProjSettings)
        {
            // The native bool is returned as is; nothing else here checks the result.
            return ProcessData(calculate_normals, calculate_boundary_points, calculate_grid, calculate_mesh, mPUtilitiesCPPProjSettings);
        }
        bool IPointCloudProcessingInterface.GetSizes(out int boundary_points_size, out int mesh_vertices_size, out int mesh_triangles_size, out int grid_points_size)
        {
            // The four sizes are passed straight through from the native out parameters.
            return GetSizes(out boundary_points_size, out mesh_vertices_size, out mesh_triangles_size, out grid_points_size);
        }
        bool IPointCloudProcessingInterface.GetNormals([In, Out]Point3[] points, out int points_size)
        {
            return GetNormals(points, out points_size);
        }
        /// <summary>
        /// The out size selects the bool overload of GetBoundaryPoints, separate from the void one
        /// above.
        /// </summary>
        bool IPointCloudProcessingInterface.GetBoundaryPoints([In, Out]Point3[] boundary_data, out int boundary_data_size)
        {
            return GetBoundaryPoints(boundary_data, out boundary_data_size);
        }
        bool IPointCloudProcessingInterface.GetMeshData([In, Out]Point3[] vertices, out int vertices_size, 
            [In, Out] int[] triangles, out int triangles_size, [In, Out] Vector3[] triangle_normals)
        {
            // The out sizes select the bool overload, separate from the void GetMeshData above.
            return GetMeshData(vertices, out vertices_size, triangles, out triangles_size, triangle_normals);
        }
        bool IPointCloudProcessingInterface.GetGridPoints([In, Out]Point3[] grid_data, out int grid_data_size)
        {
            // Grid data and its count come straight from the native call.
            return GetGridPoints(grid_data, out grid_data_size);
        }
        void IPointCloudProcessingInterface.ReleaseResources()
        {
            // Frees whatever the native library holds from earlier calls; this object has nothing
            // of its own to release.
            ReleaseResources();
        }
    }
}
