/*
 * Defines value types for script stitching records and script loop counts, a marshalable control
 * point, and an interface for marker-based point cloud stitching. The interface passes each array
 * together with an explicit element count. It returns matrices and errors by writing into arrays
 * the caller allocates.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using API.Globals;

namespace MeasurePro.Models
{
    public struct SCRIPT_STITCH
    {
        public String scriptName;
        public List<STITCHING_INFO> stitchRecords;
    }

    public struct ScriptLoops
    {
        public String strScript;
        public int iLoop;
    }

    public struct STITCHING_INFO
    {
        public int srciptIdx;
        public double x;
        public double y;
        public double z;
        public double rotX;
        public double rotY;
        public double rotZ;
        public double disE;
        public double rxE;
        public double ryE;
        public double rzE;
    }

    public struct PhotogrammetryControlPoints
    {
        /// <summary>
        /// ByValTStr with SizeConst 255 marshals the name as a fixed inline buffer of 255
        /// characters, including the terminator. Native code therefore sees a fixed-size struct,
        /// and longer names are cut short.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
        public string name;
        public float x;
        public float y;
        public float z;
    };

    public interface MarkerBasedStitchingInterface
    {
        bool ConstructGraph(PhotogrammetryControlPoints[] points, int points_size, float distance_threshold);
        void DeleteGraph();

        /// <summary>
        /// [In][Out] asks the marshaler to copy these arrays back after the call, so the callee's
        /// changes to the point clouds, the matrix and the residual reach the caller.
        /// </summary>
        bool StitchPointClouds([In][Out] float[,] point_clouds, int point_cloud_size, float[,] marker_centers, int centers_size,
                            [In][Out] float[] transformation_matrix, [In][Out] float[] residual_error);

        bool GetTransformationMatrix(float[,] marker_centers, int centers_size,
                                [In][Out] float[] transformation_matrix);

        void SetDllDirectory(string lpPathName);

        void SetMatchingTolerance(float matching_tolerance);
    }

    public delegate void LDVideoStream(object sender, LDVideoStreamingArgs e);
}
