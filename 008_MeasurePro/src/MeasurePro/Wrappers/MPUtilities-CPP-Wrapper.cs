/*
 * Defines the value types exchanged with native point-cloud and CAD processing code. They cover
 * edge-following parameters with default setters, points with and without normals, CAD import
 * details and debug switches, fit statistics, processing settings and dump flags. Several
 * constructors first give every field a zero or false value and then copy the arguments inside a
 * try block that logs exceptions. That way a failed copy still leaves each field assigned. Some
 * constructors copy from the API.Globals settings objects and map their nested groups into flat
 * fields.
 */
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;

namespace MeasurePro.Wrappers
{
    /// <summary>
    /// A new instance has all three fields at zero; InitializeDefaultValues sets them to 1.0, 0.5
    /// and a quarter of pi.
    /// </summary>
    public struct FollowEdgeParams
    {
        public float anti_backtrack_cylinder_radius;
        public float edge_thickness;
        public float acceptance_cone_angle;

        public void InitializeDefaultValues()
        {
            this.anti_backtrack_cylinder_radius = 1.0f;
            this.edge_thickness = 0.5f;
            // The angle is in radians: pi / 4 is 45 degrees, about 0.785.
            this.acceptance_cone_angle = (float)Math.PI / 4;
        }
    }
    /// <summary>
    /// Wraps the shared edge parameters and adds two tolerances, both set to 0.2 by
    /// InitializeDefaultValues.
    /// </summary>
    public struct FollowInnerEdgeParams
    {
        public FollowEdgeParams edge_params;
        public float filter_method_downsample_spacing;
        public float plane_method_plane_tolerance;

        public void InitializeDefaultValues()
        {
            // edge_params is a mutable field of this struct, so calling the method on it updates
            // it in place.
            edge_params.InitializeDefaultValues();
            this.filter_method_downsample_spacing = 0.2f;
            this.plane_method_plane_tolerance = 0.2f;
        }
    }
    /// <summary>
    /// Carries only the shared edge parameters.
    /// </summary>
    public struct FollowOuterEdgeParams
    {
        public FollowEdgeParams edge_params;

        public void InitializeDefaultValues()
        {
            edge_params.InitializeDefaultValues();
        }
    }
    /// <summary>
    /// ComVisible marks the type for COM exposure; as a struct, it keeps its three doubles in
    /// declaration order.
    /// </summary>
    [ComVisible(true)]
    public struct Vector3
    {
        public double x, y, z;
        public Vector3(double _x, double _y, double _z)
        {
            x = _x;
            y = _y;
            z = _z;
        }
    }
    /// <summary>
    /// A point with an index, a name, a position and a normal. The constructors that take no normal
    /// set it to zero.
    /// </summary>
    public struct Point3
    {
        public UInt64 Index;

        /// <summary>
        /// ByValTStr with SizeConst 100 marshals the name inline as a fixed array of 100 characters
        /// instead of as a pointer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]
        public string Name;

        public double x, y, z;
        public Vector3 normal;

        public Point3(UInt64 index, string name, double _x, double _y, double _z)
        {
            Index = index;
            Name = name;
            x = _x;
            y = _y;
            z = _z;
            normal = new Vector3();
        }
        public Point3(UInt64 index, string name, double _x, double _y, double _z, double _nx, double _ny, double _nz)
        {
            Index = index;
            Name = name;
            x = _x;
            y = _y;
            z = _z;
            normal = new Vector3(_nx, _ny, _nz);
        }

        /// <summary>
        /// Both copy constructors copy the position and the normal but reset Index to 0. This one
        /// takes a new name; the next one sets an empty name.
        /// </summary>
        public Point3(string name, Point3 point3)
        {
            Index = 0;
            Name = name;
            x = point3.x;
            y = point3.y;
            z = point3.z;
            normal = point3.normal;
        }
        public Point3(Point3 point3)
        {
            Index = 0;
            Name = "";
            x = point3.x;
            y = point3.y;
            z = point3.z;
            normal = point3.normal;
        }

        public Point3(double _x, double _y, double _z)
        {
            Index = 0;
            Name = "";
            x = _x;
            y = _y;
            z = _z;
            normal = new Vector3();
        }
        public Point3(double _x, double _y, double _z, double _nx, double _ny, double _nz)
        {
            Index = 0;
            Name = "";
            x = _x;
            y = _y;
            z = _z;
            normal = new Vector3(_nx, _ny, _nz);
        }
        /// <summary>
        /// Index is set to 0 whatever argument is passed; all other fields are zero or empty.
        /// </summary>
        public Point3(UInt64 index = 0)
        {
            Index = 0;
            Name = "";
            x = 0;
            y = 0;
            z = 0;
            normal = new Vector3();
        }

        /// <summary>
        /// Writes the position followed by the normal as six comma-separated values, for example
        /// 1,2,3,0,0,1. Index and Name are not included, and numbers use the current culture's
        /// format.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0},{1},{2},{3},{4},{5}", x, y, z, normal.x, normal.y, normal.z);
        }

    }
    /// <summary>
    /// Six doubles with no index or name. The constructors that take only a position set the normal
    /// to zero, including the one from Point3, which drops that point's normal.
    /// </summary>
    public struct Point6
    {
        public double x, y, z;
        public double nx, ny, nz;

        public Point6(double _x, double _y, double _z)
        {
            x = _x;
            y = _y;
            z = _z;
            nx = 0;
            ny = 0;
            nz = 0;
        }
        public Point6(Point3 point3)
        {
            x = point3.x;
            y = point3.y;
            z = point3.z;
            nx = 0;
            ny = 0;
            nz = 0;
        }
        /// <summary>
        /// The position comes from Point3D's X, Y and Z, and the normal from Vector3D's x, y and z.
        /// </summary>
        public Point6(API.Globals.Point3D points, API.Globals.Vector3D normals)
        {
            this.x = points.X;
            this.y = points.Y;
            this.z = points.Z;
            nx = normals.x;
            ny = normals.y;
            nz = normals.z;
        }
        public Point6(API.Globals.Point3D points)
        {
            this.x = points.X;
            this.y = points.Y;
            this.z = points.Z;
            nx = 0;
            ny = 0;
            nz = 0;
        }
        public Point6(double _x, double _y, double _z, double _nx, double _ny, double _nz)
        {
            x = _x;
            y = _y;
            z = _z;
            nx = _nx;
            ny = _ny;
            nz = _nz;
        }
        /// <summary>
        /// The index argument is not used; all six values start at zero.
        /// </summary>
        public Point6(UInt64 index = 0)
        {
            x = 0;
            y = 0;
            z = 0;
            nx = 0;
            ny = 0;
            nz = 0;
        }
        public override string ToString()
        {
            return string.Format("{0},{1},{2},{3},{4},{5}", x, y, z, nx, ny, nz);
        }

    }
    /// <summary>
    /// Summary values for an imported CAD model.
    /// </summary>
    public struct HoopsExchangeCADDetails
    {
        public int[] FeatureSizes;

        public int AssemblyFilesCount;

        public API.Globals.LengthUnitType LengthUnitType;

        public double CADScale;

        public HoopsExchangeCADDetails(int[] featureSizes, int assemblyFilesCount, API.Globals.LengthUnitType lengthUnitType, double CADScale)
        {
            // The featureSizes argument is stored as given.
            FeatureSizes = featureSizes;
            AssemblyFilesCount = assemblyFilesCount;
            LengthUnitType = lengthUnitType;
            this.CADScale = CADScale;
        }
    }
    /// <summary>
    /// Four debug switches, each false unless set by the constructor.
    /// </summary>
    public struct HoopsExchangeCADDebugDetails
    {
        public bool GetTessalationData;
        public bool DumpData;
        public bool AccurateTessalation;
        public bool TessalatioHighDetails;

        /// <summary>
        /// Every field is given false first so each is assigned before the try block, and then the
        /// arguments overwrite them.
        /// </summary>
        public HoopsExchangeCADDebugDetails(bool getTessalationData = false, bool dumpData = false, bool accurateTessalation = false, bool tessalatioHighDetails = false)
        {
            GetTessalationData = false;
            DumpData = false;
            AccurateTessalation = false;
            TessalatioHighDetails = false;
            try
            {
                GetTessalationData = getTessalationData;
                DumpData = dumpData;
                AccurateTessalation = accurateTessalation;
                TessalatioHighDetails = tessalatioHighDetails;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
    }
    /// <summary>
    /// Per-axis error statistics of a fit, each held as an x, y, z triple.
    /// </summary>
    public struct Fitstats
    {
        public Vector3 StdDeviation;
        public Vector3 RMSError;
        public Vector3 MaxDeviation;
        public Vector3 MinDeviation;

        /// <summary>
        /// Builds four labelled lines, Min, Max, RMS and StdDev, each with x, y and z to six
        /// decimals, followed by one extra blank line. For example, a MinDeviation of (0.1, 0, 0)
        /// gives "Min Error: 0.100000, 0.000000, 0.000000".
        /// </summary>
        public string ToString()
        {
            string line = Environment.NewLine;
            var fitstatsTxt = new System.Text.StringBuilder();
            try
            {
                fitstatsTxt.Append(string.Format("Min Error: {0:F6}, {1:F6}, {2:F6}", MinDeviation.x, MinDeviation.y, MinDeviation.z) + line);
                fitstatsTxt.Append(string.Format("Max Error: {0:F6}, {1:F6}, {2:F6}", MaxDeviation.x, MaxDeviation.y, MaxDeviation.z) + line);
                fitstatsTxt.Append(string.Format("RMS Error: {0:F6}, {1:F6}, {2:F6}", RMSError.x, RMSError.y, RMSError.z) + line);
                fitstatsTxt.Append(string.Format("StdDev Error: {0:F6}, {1:F6}, {2:F6}", StdDeviation.x, StdDeviation.y, StdDeviation.z) + line + line);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return fitstatsTxt.ToString();
        }

    }
    /// <summary>
    /// Tuning values for point-cloud boundary, normal, mesh and grid processing.
    /// </summary>
    public struct PointCloudProcessingSettings
    {
        public double MinimumFeatureSize;

        public double SharpnessAngle;

        public double KDTreeSearchRadius;

        public double NumberOfNeighbors;

        public double MeshKDTreeSearchRadius;

        public double MeshNumberOfNeighbors;

        public double SamplePercentage;

        /// <summary>
        /// Private, so only the constructors set it.
        /// </summary>
        private double MeshMaxEdgeLength;

        public double GridCellSize;

        public Boolean GridInterpolate;

        public double GridSearchRadius;

        /// <summary>
        /// Sets the defaults, for example a 45 sharpness angle, 24 neighbours and 75 sample
        /// percentage. default(PointCloudProcessingSettings) does not run this constructor and
        /// leaves every field at zero.
        /// </summary>
        public PointCloudProcessingSettings()
        {
            this.MinimumFeatureSize = 2;
            this.SharpnessAngle = 45;
            this.KDTreeSearchRadius = 4;
            this.NumberOfNeighbors = 24;

            this.MeshKDTreeSearchRadius = 4;
            this.MeshNumberOfNeighbors = 24;
            this.SamplePercentage = 75;
            this.MeshMaxEdgeLength = 4;

            this.GridCellSize = 0.5;
            this.GridInterpolate = false;
            this.GridSearchRadius = 100;
        }

        /// <summary>
        /// The argument order differs from the field order: the seventh argument, mesh_sample_size,
        /// goes into SamplePercentage.
        /// </summary>
        public PointCloudProcessingSettings(double min_feature_size, double sharpness_angle, double kdtree_search_radius, double number_of_neighbours,
                                                double meshKDTreeSearchRadius, double meshNumberOfNeighbors, double mesh_sample_size, double meshMaxEdgeLength,
                                                double gridCellSize, Boolean gridInterpolate, double gridSearchRadius)
        {
            this.MinimumFeatureSize = 0;
            this.SharpnessAngle = 0;
            this.KDTreeSearchRadius = 0;
            this.NumberOfNeighbors = 0;
            this.MeshKDTreeSearchRadius = 0;
            this.MeshNumberOfNeighbors = 0;
            this.SamplePercentage = 0;
            this.MeshMaxEdgeLength = 0;
            this.GridCellSize = 0;
            this.GridInterpolate = false;
            this.GridSearchRadius = 0;
            try
            {
                this.MinimumFeatureSize = min_feature_size;
                this.SharpnessAngle = sharpness_angle;
                this.KDTreeSearchRadius = kdtree_search_radius;
                this.NumberOfNeighbors = number_of_neighbours;

                this.SamplePercentage = mesh_sample_size;
                this.MeshKDTreeSearchRadius = meshKDTreeSearchRadius;
                this.MeshNumberOfNeighbors = meshNumberOfNeighbors;
                this.MeshMaxEdgeLength = meshMaxEdgeLength;

                this.GridCellSize = gridCellSize;
                this.GridInterpolate = gridInterpolate;
                this.GridSearchRadius = gridSearchRadius;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Flattens the nested scan settings. Boundary settings give the feature size and
        /// sharpness, normal settings give the KD-tree radius and neighbour count, mesh settings
        /// give the mesh values and sample percentage, and grid settings give the grid values. If
        /// reading a group throws, the error is logged and the fields not yet copied stay at zero.
        /// </summary>
        public PointCloudProcessingSettings(API.Globals.ScanParameterSettings scanParameterSettings)
        {
            this.MinimumFeatureSize = 0;
            this.SharpnessAngle = 0;
            this.KDTreeSearchRadius = 0;
            this.NumberOfNeighbors = 0;
            this.MeshKDTreeSearchRadius = 0;
            this.MeshNumberOfNeighbors = 0;
            this.SamplePercentage = 0;
            this.MeshMaxEdgeLength = 0;
            this.GridCellSize = 0;
            this.GridInterpolate = false;
            this.GridSearchRadius = 0;
            try
            {
                this.MinimumFeatureSize = scanParameterSettings.PCBoundaryCalculationSettings.MinimumFeatureSize;
                this.SharpnessAngle = scanParameterSettings.PCBoundaryCalculationSettings.SharpnessAngle;
                this.KDTreeSearchRadius = scanParameterSettings.PCNormalCalculationSettings.KDTreeSearchRadius;
                this.NumberOfNeighbors = scanParameterSettings.PCNormalCalculationSettings.NumberOfNeighbors;

                this.MeshKDTreeSearchRadius = scanParameterSettings.MeshDataSettings.KDTreeSearchRadius;
                this.MeshNumberOfNeighbors = scanParameterSettings.MeshDataSettings.NumberOfNeighbors;
                this.SamplePercentage = scanParameterSettings.MeshDataSettings.SamplePercentage;
                this.MeshMaxEdgeLength = scanParameterSettings.MeshDataSettings.MaxEdgeLength;

                this.GridCellSize = scanParameterSettings.GridForMeshDataSettings.GridCellSize;
                this.GridInterpolate = scanParameterSettings.GridForMeshDataSettings.GridInterpolate;
                this.GridSearchRadius = scanParameterSettings.GridForMeshDataSettings.GridSearchRadius;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }

    }
    /// <summary>
    /// Flags that choose which point-cloud stages are dumped: raw data, normals, boundary, grid and
    /// mesh results.
    /// </summary>
    public struct MPUtilitiesCPPProjSettings
    {
        public bool DumpRawDataPC { get; set; }

        public bool DumpNormalsPC { get; set; }

        public bool DumpCalculatedBoundaryPC { get; set; }

        public bool DumpCalculatedGridPC { get; set; }

        public bool DumpCalculatedMeshPC { get; set; }

        /// <summary>
        /// Turns every dump off.
        /// </summary>
        public MPUtilitiesCPPProjSettings()
        {
            this.DumpRawDataPC = false;
            this.DumpNormalsPC = false;
            this.DumpCalculatedBoundaryPC = false;
            this.DumpCalculatedGridPC = false;
            this.DumpCalculatedMeshPC = false;
        }

        public MPUtilitiesCPPProjSettings(bool dumpRawDataPC, bool dumpNormalsPC, bool dumpCalculatedBoundaryPC, bool dumpCalculatedGridPC, bool dumpCalculatedMeshPC)
        {
            this.DumpRawDataPC = false;
            this.DumpNormalsPC = false;
            this.DumpCalculatedBoundaryPC = false;
            this.DumpCalculatedGridPC = false;
            this.DumpCalculatedMeshPC = false;
            try
            {
                this.DumpRawDataPC = dumpRawDataPC;
                this.DumpNormalsPC = dumpNormalsPC;
                this.DumpCalculatedBoundaryPC = dumpCalculatedBoundaryPC;
                this.DumpCalculatedGridPC = dumpCalculatedGridPC;
                this.DumpCalculatedMeshPC = dumpCalculatedMeshPC;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Copies the five flags one to one from the API.Globals settings of the same name.
        /// </summary>
        public MPUtilitiesCPPProjSettings(API.Globals.MPUtilitiesCPPProjSettings mPUtilitiesCPPProjSettings)
        {
            this.DumpRawDataPC = false;
            this.DumpNormalsPC = false;
            this.DumpCalculatedBoundaryPC = false;
            this.DumpCalculatedGridPC = false;
            this.DumpCalculatedMeshPC = false;
            try
            {
                this.DumpRawDataPC = mPUtilitiesCPPProjSettings.DumpRawDataPC;
                this.DumpNormalsPC = mPUtilitiesCPPProjSettings.DumpNormalsPC;
                this.DumpCalculatedBoundaryPC = mPUtilitiesCPPProjSettings.DumpCalculatedBoundaryPC;
                this.DumpCalculatedGridPC = mPUtilitiesCPPProjSettings.DumpCalculatedGridPC;
                this.DumpCalculatedMeshPC = mPUtilitiesCPPProjSettings.DumpCalculatedMeshPC;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

    }
}
