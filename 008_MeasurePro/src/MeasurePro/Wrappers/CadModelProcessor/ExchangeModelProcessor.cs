/*
 * Wraps the native CAD model processing library through P/Invoke, with each public method
 * forwarding its arguments unchanged to one native export. A caller points the loader at the
 * library folder with SetDllDirectoryFunc, then calls StartProcessFunc on a CAD file, which fills
 * features_sizes and the ref outputs. Next it calls the retrieval methods, which write into arrays
 * the caller has allocated, and finally calls ReleaseFunc. The retrieval exports take no model
 * handle, so whatever links these calls is held inside the native library, not in this class.
 */
using API.Globals;

using System;
using System.Collections.Generic;
using System.Resources;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

using Globals = API.Globals;
using static MeasurePro.Utilities.ErrorHandle.LogError;

namespace MeasurePro.Wrappers.CadModelProcessor
{
    public class ExchangeModelProcessor
    {
        private const string cadmodelprocessor = "libmpcadmodelprocessor.dll";

        /// <summary>
        /// Adds a folder to the Win32 DLL search path so that the first call into
        /// libmpcadmodelprocessor.dll can find it there; P/Invoke loads the library lazily on first
        /// use, so this must run before any other native call here.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool SetDllDirectory(String lpPathName);

        /// <summary>
        /// I1 marshals the result as a one-byte bool. The [In, Out] array is allocated by the
        /// caller and copied back after the call, and the ref parameters carry values out of native
        /// code.
        /// </summary>
        [DllImport("libmpcadmodelprocessor.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool StartProcess(string sPath,
                                                string cad_path,
                                                string cad_file_name,
                                                [In, Out] int[] features_sizes,
                                                ref int assembleFileSize,
                                                ref Globals.LengthUnitType lengthUnitType,
                                                ref double cadScale,
                                                bool get_tessalation_data,
                                                bool dump_data,
                                                bool accurate_tessalation,
                                                bool tessalation_high_details);

        /// <summary>
        /// Each array must already be allocated with the length the native side will write, since
        /// the marshaler copies back only as many elements as the managed array holds.
        /// </summary>
        [DllImport("libmpcadmodelprocessor.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool GetAllExtractedFeatures([In, Out] Sphere[] sphere_data,
                                                            [In, Out] Circle[] circle_data,
                                                            [In, Out] Cylinder2Centers[] cylinder_data,
                                                            [In, Out] Cone2Centers[] cone_data,
                                                            [In, Out] Rectangle[] rectangle_data,
                                                            [In, Out] Slot[] slot_data,
                                                            [In, Out] Plane[] plane_data);

        [DllImport("libmpcadmodelprocessor.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool GetAllVerticeSizes([In, Out] int[] sizes);

        /// <summary>
        /// Shares its managed name with the export above as an overload, but EntryPoint binds it to
        /// the native GetAllVertices, so index picks which vertex set fills the Point3 array.
        /// </summary>
        [DllImport("libmpcadmodelprocessor.dll", EntryPoint = "GetAllVertices")]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool GetAllVerticeSizes(int index, [In, Out] Point3[] sizes);

        [DllImport("libmpcadmodelprocessor.dll")]
        private static extern int GetTessalationPoints([In, Out] CADTessalationPoint[] t_points);

        [DllImport("libmpcadmodelprocessor.dll")]
        private static extern int GetNumberOfTessalationPoints();

        [DllImport("libmpcadmodelprocessor.dll")]
        private static extern int GetAssemblePathsLoaded([In, Out] AssembleFilePath[] t_points);

        [DllImport("libmpcadmodelprocessor.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool Release();

        /// <summary>
        /// t_points is marked [In] only, so it is passed to native code but not copied back. size
        /// tells the library how many of its elements to read, and projectedPoints receives the
        /// output.
        /// </summary>
        [DllImport("libmpcadmodelprocessor.dll")]
        private static extern int GetProjectedPointCloud(string cad_name, [In] CADTessalationPoint[] t_points, int size, [In, Out] ProjectedPoint[] projectedPoints);

        public ExchangeModelProcessor()
        {

        }

        /// <summary>
        /// Every tessellation and dump flag defaults to false, so a call that leaves them out asks
        /// only for the non-optional outputs.
        /// </summary>
        public bool StartProcessFunc(string sPath,
                                     string cad_path,
                                     string cad_file_name,
                                     int[] features_sizes,
                                     ref int assembleFileSize,
                                     ref Globals.LengthUnitType lengthUnitType,
                                     ref double cadScale,
                                     bool get_tessalation_data = false,
                                     bool dump_data = false,
                                     bool accurate_tessalation = false,
                                     bool tessalation_high_details = false)
        {
            return StartProcess(sPath,
                                cad_path,
                                cad_file_name,
                                features_sizes,
                                ref assembleFileSize,
                                ref lengthUnitType,
                                ref cadScale,
                                get_tessalation_data,
                                dump_data,
                                accurate_tessalation,
                                tessalation_high_details);
        }

        public bool GetAllExtractedFeaturesFunc(Sphere[] sphere_data,
                                                Circle[] circle_data,
                                                Cylinder2Centers[] cylinder_data,
                                                Cone2Centers[] cone_data,
                                                Rectangle[] rectangle_data,
                                                Slot[] slot_data,
                                                Plane[] plane_data)
        {
            return GetAllExtractedFeatures(sphere_data,
                                           circle_data,
                                           cylinder_data,
                                           cone_data,
                                           rectangle_data,
                                           slot_data,
                                           plane_data);

        }

        /// <summary>
        /// Fills sizes through the first GetAllVerticeSizes overload. The caller can use these
        /// counts to allocate Point3 arrays before calling GetAllPlaneVertices with each index.
        /// </summary>
        public bool GetAllPlaneVerticeSizes(int[] sizes)
        {
            return GetAllVerticeSizes(sizes);
        }

        public bool GetAllPlaneVertices(int index, Point3[] pts)
        {
            return GetAllVerticeSizes(index, pts);
        }

        /// <summary>
        /// The returned count can be used to allocate the CADTessalationPoint array passed to
        /// GetTessalationPointsFunc.
        /// </summary>
        public int GetNumberOfTessalationPointsFunc()
        {
            return GetNumberOfTessalationPoints();
        }

        public int GetTessalationPointsFunc(CADTessalationPoint[] t_points)
        {
            return GetTessalationPoints(t_points);
        }

        public int GetAssemblePathsLoadedFunc(AssembleFilePath[] t_points)
        {
            return GetAssemblePathsLoaded(t_points);
        }

        public bool ReleaseFunc()
        {
            return Release();
        }

        /// <summary>
        /// The native int result is discarded. Any managed exception, such as a failure to load the
        /// library or find the export, is logged and not rethrown, so the caller receives no signal
        /// and projectedPoints may be left unfilled.
        /// </summary>
        public void GetProjectedPointCloudFunc(string cad_name, CADTessalationPoint[] t_points, int size, ProjectedPoint[] projectedPoints)
        {
            try
            {
                GetProjectedPointCloud(cad_name, t_points, size, projectedPoints);
            }
            catch (Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// The bool returned by the native call is ignored, so a folder the loader rejects goes
        /// unreported here.
        /// </summary>
        public void SetDllDirectoryFunc(string lpPathName)
        {

            // The catch only rethrows, so any exception from the call still reaches the caller.
            try
            {
                SetDllDirectory(lpPathName);

            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

    }
}
