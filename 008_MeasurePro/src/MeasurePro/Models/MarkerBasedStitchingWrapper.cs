/*
 * Exposes native marker-based point-cloud stitching routines to managed code through the
 * MarkerBasedStitchingInterface. Each explicit interface method forwards its arguments unchanged
 * to a matching P/Invoke declaration. Results come back either as a one-byte bool or through
 * arrays that the native code fills in place.
 */
using System;
using System.Runtime.InteropServices;

namespace MeasurePro.Models
{
    class MarkerBasedStitchingWrapper : MarkerBasedStitchingInterface
    {
        /// <summary>
        /// The DLL is loaded by name on the first call to any of its imports, so a directory set
        /// through SetDllDirectory before that call changes where Windows searches for it.
        /// </summary>
        const string DLLFileName = "MeasureProUtilities.dll";
        
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool SetDllDirectory(string lpPathName);

        /// <summary>
        /// Marshalling the return as I1 reads a one-byte native bool instead of the default
        /// four-byte Win32 BOOL.
        /// </summary>
        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool ConstructGraph(PhotogrammetryControlPoints[] points, System.Int32 points_size, float distance_threshold);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        private static extern void DeleteGraph();

        /// <summary>
        /// The [In, Out] arrays are copied back after the call, so the native code can modify
        /// point_clouds in place and fill transformation_matrix and residual_error. The native side
        /// receives only pointers, so the caller must pass the sizes separately.
        /// </summary>
        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool StitchPointClouds(
            [In, Out] float[,] point_clouds,
            System.Int32 point_cloud_size,
            float[,] marker_centers,
            int centers_size,
            [In, Out] float[] transformation_matrix,
            [In, Out] float[] residual_error);

        /// <summary>
        /// EntryPoint binds this managed name to the native export CoordinateFrameDetails.
        /// </summary>
        [DllImport(DLLFileName, EntryPoint = "CoordinateFrameDetails", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool GetTransformationMatrix(float[,] marker_centers, int centers_size, [In, Out] float[] transformation_matrix);

        [DllImport(DLLFileName, CallingConvention = CallingConvention.Cdecl)]
        private static extern void SetMatchingTolerance(float matching_tolerance);

        /// <summary>
        /// Inside an explicit interface implementation, the method's own name is not in scope as a
        /// simple name, so the unqualified call resolves to the private static extern and does not
        /// recurse.
        /// </summary>
        bool MarkerBasedStitchingInterface.ConstructGraph(PhotogrammetryControlPoints[] points, System.Int32 points_size, float distance_threshold)
        {
            return ConstructGraph(points, points_size, distance_threshold);
        }

        void MarkerBasedStitchingInterface.DeleteGraph()
        {
            DeleteGraph();
        }

        bool MarkerBasedStitchingInterface.StitchPointClouds(
            [In, Out] float[,] point_clouds,
            System.Int32 point_cloud_size,
            float[,] marker_centers,
            int centers_size,
            [In, Out] float[] transformation_matrix,
            [In, Out] float[] residual_error)
        {
            return StitchPointClouds(point_clouds, point_cloud_size, marker_centers, centers_size, transformation_matrix, residual_error);
        }

        bool MarkerBasedStitchingInterface.GetTransformationMatrix(float[,] marker_centers, int centers_size, [In, Out] float[] transformation_matrix)
        {
            return GetTransformationMatrix(marker_centers, centers_size, transformation_matrix);
        }

        void MarkerBasedStitchingInterface.SetMatchingTolerance(float matching_tolerance)
        {
            SetMatchingTolerance(matching_tolerance);
        }


        /// <summary>
        /// The bool that SetDllDirectory returns is discarded, so a failure to set the directory is
        /// not reported here.
        /// </summary>
        void MarkerBasedStitchingInterface.SetDllDirectory(string lpPathName)
        {
            try
              {
                SetDllDirectory(lpPathName);
              }
            catch (Exception e) 
              {
                throw e;
              }
        }
    }

}
