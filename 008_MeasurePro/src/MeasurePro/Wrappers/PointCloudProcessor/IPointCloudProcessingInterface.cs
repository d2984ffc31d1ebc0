using API.Globals;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Policy;
using System.Windows.Forms;
using MeasurePro.Utilities.ErrorHandle;

namespace MeasurePro.Wrappers.PointCloudProcessor
{
    /// <summary>
    /// This interface wraps calls that are marked for interop. [In, Out] on an array means its
    /// contents are marshalled both ways, so callers read their results from the arrays they passed
    /// in.
    /// </summary>
    public interface IPointCloudProcessingInterface
    {
        // METHODS

        void SetDllDirectory(string lpPathName);

        /// <summary>
        /// alignmentFrame is optional, and null is its default value.
        /// </summary>
        List<PointInPointCloud> VoxelDownsample(List<PointInPointCloud> points, double spacing, AlignmentFrame alignmentFrame = null);

        bool CreateTriangleMesh(double[,] points, int pointsSize, string displayName);

        List<PointInPointCloud> RemovePointCloudOutlier(List<PointInPointCloud> points, int filterMethod, int filterNeighborSize, double filterStdOrRadius);

        /// <summary>
        /// transformation_matrix is caller-allocated here as well. The two Point3D lists are passed
        /// in alongside the inputs, and number_of_iterations defaults to 30 when it is not given.
        /// </summary>
        int AlignPCandCADFunc(List<PointInPointCloud> point_clouds, List<Point3D> cad_tessalation_points, List<Vector3D> cad_tessalation_points_normals, double[] transformation_matrix, List<Point3D> pointsInPointClouds, List<Point3D> cadPoints, bool normalsAvailable = false, bool use_global_transformation = false, uint number_of_iterations = 30);

        int Start321AlignementFunc(List<PointFeature> measured_single_points, List<PointFeature> reference_single_points, double[] transformation_matrix);

        /// <summary>
        /// transformation_matrix is a plain array, not an out parameter, so the caller must
        /// allocate it before the call. The scale argument is passed by ref and is both read and
        /// written.
        /// </summary>
        MPError.ErrorCode BestFitPointSetFunc(List<Point3D> reference_points, List<Point3D> measured_points, ResidualStatistics residualStatistics, double[] transformation_matrix, List<Point3D> weights, bool autoCalculateScale, ref double scale, DoF dof = DoF.All);

        /// <summary>
        /// This overload pairs the points by dictionary key instead of by list position. The other
        /// arguments are the same as in the list overload above.
        /// </summary>
        MPError.ErrorCode BestFitPointSetFunc(Dictionary<string, Point3D> reference_points, Dictionary<string, Point3D> measured_points, ResidualStatistics residualStatistics, double[] transformation_matrix, List<Point3D> weights, bool autoCalculateScale, ref double scale, DoF dof = DoF.All);

        /// <summary>
        /// axisInverses is optional and defaults to null.
        /// </summary>
        bool AlignPlaneLinePointFunc(Plane3d planeFeature, Segment3d lineFeature, Point3D pointFeature, AxisForAlignment axisForAlignment, double[] transformation_matrix, int[] axisInverses = null);

        bool ConstructFrameLineLinePointFunc(Vector3D line1, Vector3D line2, Point3D pointFeature, AxisForAlignment axisForAlignment, double[] transformation_matrix, int[] axisInverses = null);

        bool ConstructFrameFrom3PointsFunc(Point3D origin, Point3D point1, Point3D point2, double[] transformation_matrix);

        void GetPointNormalVector([In, Out] double[,] point_clouds, int point_cloud_size, double[] direction);

        /// <summary>
        /// The existing comments describe how the point array is laid out by slice, with
        /// pointcount_array giving each slice's start. Keep the arrays consistent with that layout
        /// and with the size arguments passed beside them.
        /// </summary>
        void GetPointNormalVectorWithDirectionForEachPoint(
        [In, Out] Point3[] point_clouds, //colum major array of point cloud data, arranged in order starting with 1st vector of 1st grid then the next vector of the 1st grid until the full range of the grid has been exhausted. Then moves on to the next grid.
        int point_cloud_size, //size of the point cloud passed
        [In, Out] Vector3[] direction, //line/vector direction of the grid/slice
        bool calculate_boundary_points, //if true calculates the boundary points, if false just calculated normals of the points
        [In, Out] int[] pointcount_array, // an array, that lets each grid/slice know where it starts in the point array based on the total points in each grid.
        int pointcount_array_size, // the size of the point count array.
        [In, Out] Point3[] boundary_points, // if the calcuate_bounary_points is true, it outputs the bounday ponits per grid in this array
        out int boundadry_pointcount_array_size, // size of the boundary_pointcount array
        double min_feature_size, // minimum feature size in fractional percentage (0.9,0.5,0.1)
        double max_angle_change // maximum angle of contour from the growing vector arm
        );

        /// <summary>
        /// Unlike the call above, this overload takes no boundary_points array, and
        /// number_of_neighbours is a double rather than an int.
        /// </summary>
        void ProcessPointClouds([In, Out] Point3[] point_clouds, int point_cloud_size, [In, Out] Vector3[] direction, bool calculate_boundary_points, [In, Out] int[] pointcount_array, int pointcount_array_size, double min_feature_size, double max_angle_change, double kdtree_search_radius, double number_of_neighbours, bool calculateMesh);

        void GetPointCloudNormal([In, Out] Point3[] points, int pointsSize); // normals are added to the point cloud data itself

        /// <summary>
        /// This call reports only sizes. Use them to allocate the arrays for GetBoundaryPoints and
        /// GetMeshData.
        /// </summary>
        void GetMeshAndBoundaryDataSize(out int boundaryPointSize, out int meshVerticesSize, out int meshTriangleSize);

        void GetBoundaryPoints([In, Out] Point3[] boundaryPoints, int boundaryDataSize);

        /// <summary>
        /// This overload receives the sizes as inputs. The bool overload further down returns them
        /// through out parameters instead.
        /// </summary>
        void GetMeshData([In, Out] Point3[] vertices, int verticesSize, Int32[] triangeles, int trianglesSize, [In, Out] Vector3[] faceNoramls);

        bool SamplePointCloudsFromMesh([In, Out] Point3[] vertices, int vertices_size, Int32[] triangles, [In, Out] Vector3[] triangle_normals, int triangles_size, int sampled_points_size, [In, Out] Point3[] sampled_pointcloud);

        void InitiateDataForPCProcess([In, Out] Point3[] points, int points_size, [In, Out] Vector3[] direction, int direction_size, [In, Out] int[] pointcount_array, int pointcount_array_size, PointCloudProcessingSettings pointcloud_processing_settings);

        void AppendPointClouds([In, Out] Point3[] points, int points_size, [In, Out] Vector3[] direction, int direction_size, [In, Out] int[] pointcount_array, int pointcount_array_size);

        bool ProcessData(bool calculate_normals, bool calculate_boundary_points, bool calculate_grid, bool calculate_mesh, MPUtilitiesCPPProjSettings mPUtilitiesCPPProjSettings);

        /// <summary>
        /// The getters below take [In, Out] arrays that the caller allocates. Size those arrays
        /// from the counts that this call returns.
        /// </summary>
        bool GetSizes(out int boundary_points_size, out int mesh_vertices_size, out int mesh_triangles_size, out int grid_points_size);

        bool GetNormals([In, Out] Point3[] points, out int points_size);

        bool GetBoundaryPoints([In, Out] Point3[] boundary_data, out int boundary_data_size);

        bool GetMeshData([In, Out] Point3[] vertices, out int vertices_size, [In, Out] Int32[] triangles, out int triangles_size, [In, Out] Vector3[] triangle_normals);

        bool GetGridPoints([In, Out] Point3[] grid_data, out int grid_data_size);

        void ReleaseResources();
    }
}
