using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

using MeasurePro.Utilities.ErrorHandle;

namespace API.Globals
{
    /// <summary>
    /// Class to Hold the Settings related to Point Cloud Normals
    /// </summary>
    [System.Serializable]
    public class PCNormalCalculationSettings : IAPISettings
    {
        /// <summary>
        /// KDTree Search Radius
        /// </summary>
        public double KDTreeSearchRadius { get; set; }

        /// <summary>
        /// Number of Nearest Neighbours
        /// </summary>
        public double NumberOfNeighbors { get; set; }


        /// <summary>
        /// Constructor
        /// </summary>
        public PCNormalCalculationSettings()
        {
            // Defaults live in Initialize so the JSON constructor can reuse them.
            Initialize();
        }

        /// <summary>
        /// Sets the default values
        /// </summary>
        public void Initialize()
        {
            try
            {
                // Default neighbourhood is a radius of 4 and 24 neighbours.
                this.KDTreeSearchRadius = 4;
                this.NumberOfNeighbors = 24;
            }
            catch (System.Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
        }

        /// <summary>
        /// Parse Jason object to initialize Normal Calculation Settings
        /// </summary>
        /// <param name="val">J-Token</param>
        public PCNormalCalculationSettings(JToken val)
        {

            try
            {
                // Defaults come first so missing keys keep them.
                Initialize();
                if (val != null)
                {
                    if (val["KDTreeSearchRadius"] != null)
                    {
                        this.KDTreeSearchRadius = val["KDTreeSearchRadius"].Value<double>();
                    }
                    // The key is read as "NumberOfNeighbor", matching the name GetJObject writes,
                    // not the property name; both must change together.
                    if (val["NumberOfNeighbor"] != null)
                    {
                        // The neighbour count is held as a double, so a fractional value in the
                        // file is accepted as is.
                        this.NumberOfNeighbors = val["NumberOfNeighbor"].Value<double>();
                    }
                }

                // Logged after load; an exception above skips this line.
                LogError.logger.Info(this.ToString());
            }
            catch (System.Exception exc)
            {
                // Parse errors are swallowed, leaving defaults for any key not yet read.
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
        }

        /// <summary>
        /// Returns JObject from the Normal Calculation Settings
        /// </summary>
        /// <returns></returns>
        public JObject GetJObject()
        {
            // Key names here must match those read in the JToken constructor.
            return new JObject
                    {
                        {"KDTreeSearchRadius", this.KDTreeSearchRadius },
                        {"NumberOfNeighbor",this.NumberOfNeighbors },

                    };
        }

        /// <summary>
        /// Debug String to Dump the PCNormalCalculationSettings
        /// </summary>
        /// <returns>string</returns>
        public override string ToString()
        {
            try
            {
                return String.Format("PCNormalCalculationSettings:- KDTreeSearchRadius{0}, NumberOfNeighbors:{1},\n",
                KDTreeSearchRadius,
                NumberOfNeighbors);
            }
            catch (System.Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
            // Reached only when formatting throws.
            return string.Empty;
        }
    }

    /// <summary>
    /// Class to Hold the Settings related to Triangulation of Mesh Data
    /// </summary>
    [System.Serializable]
    public class MeshDataSettings : IAPISettings
    {
        /// <summary>
        /// Enable Disable Mesh Calculation
        /// </summary>
        public bool CalculateMesh { get; set; }

        /// <summary>
        /// Enable Disable Normals Display
        /// </summary>
        public bool DisplayMeshNormals { get; set; }

        /// <summary>
        /// Specifies how much percentage of the mesh to be sampled to render in viz
        /// </summary>
        public int SamplePercentage { get; set; }

        /// <summary>
        /// KDTree Search Radius
        /// </summary>
        public double KDTreeSearchRadius { get; set; }

        /// <summary>
        /// Number of Nearest Neighbours
        /// </summary>
        public double NumberOfNeighbors { get; set; }

        /// <summary>
        /// Max Edge Length for a Triangle
        /// </summary>
        public double MaxEdgeLength { get; set; }


        /// <summary>
        /// Constructor
        /// </summary>
        public MeshDataSettings()
        {
            // Defaults live in Initialize so the JSON constructor can reuse them.
            Initialize();
        }

        /// <summary>
        /// Sets the default values
        /// </summary>
        public void Initialize()
        {
            try
            {
                CalculateMesh = false;
                DisplayMeshNormals = false;
                // The sample percentage is an integer percent, so 75 means three quarters of the
                // mesh is rendered; values are not range-checked.
                SamplePercentage = 75;
                // The mesh defaults use a radius of 0.5, smaller than the normal calculation
                // radius of 4, with the same 24 neighbours.
                this.KDTreeSearchRadius = 0.5;
                this.NumberOfNeighbors = 24;
                // Maximum triangle edge length in the same units as the search radius.
                this.MaxEdgeLength = 4;
            }
            catch (System.Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
        }
        /// <summary>
        /// Parse Jason object to initialize Mesh Data Settings
        /// </summary>
        /// <param name="val">J-Token</param>
        public MeshDataSettings(JToken val)
        {

            try
            {
                // Defaults come first so missing keys keep them.
                Initialize();
                if (val != null)
                {
                    if (val["CalculateMesh"] != null)
                    {
                        this.CalculateMesh = val["CalculateMesh"].Value<bool>();
                    }
                    if (val["DisplayMeshNormals"] != null)
                    {
                        this.DisplayMeshNormals = val["DisplayMeshNormals"].Value<bool>();
                    }
                    if (val["SamplePercentage"] != null)
                    {
                        // Read as int; a non-integer value in the file throws and stops parsing at
                        // this key.
                        this.SamplePercentage = val["SamplePercentage"].Value<int>();
                    }
                    if (val["KDTreeSearchRadius"] != null)
                    {
                        this.KDTreeSearchRadius = val["KDTreeSearchRadius"].Value<double>();
                    }
                    // Unlike the normal calculation settings, this key uses the plural property
                    // name, matching GetJObject below.
                    if (val["NumberOfNeighbors"] != null)
                    {
                        this.NumberOfNeighbors = val["NumberOfNeighbors"].Value<double>();
                    }
                    if (val["MaxEdgeLength"] != null)
                    {
                        this.MaxEdgeLength = val["MaxEdgeLength"].Value<double>();
                    }
                }

              // Logged after load; an exception above skips this line.
              LogError.logger.Info(this.ToString());
            }
            catch (System.Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
        }

        /// <summary>
        /// Returns JObject from the Mesh Data Settings
        /// </summary>
        /// <returns></returns>
        public JObject GetJObject()
        {
            // Key names here must match those read in the JToken constructor.
            return new JObject
                    {
                        {"CalculateMesh", this.CalculateMesh },
                        {"DisplayMeshNormals", this.DisplayMeshNormals },
                        {"SamplePercentage", this.SamplePercentage },
                        {"KDTreeSearchRadius", this.KDTreeSearchRadius },
                        {"NumberOfNeighbors",this.NumberOfNeighbors },
                        {"MaxEdgeLength",this.MaxEdgeLength }
                    };
        }

        /// <summary>
        /// Debug String to Dump the MeshDataSettings
        /// </summary>
        /// <returns>string</returns>
        public override string ToString()
        {
            try
            {
                return String.Format("MeshDataSettings:-CalculateMesh{0}, DisplayMeshNormals:{1}, SamplePercentage:{2}, KDTreeSearchRadius{3}, NumberOfNeighbors{4}\n, MaxEdgeLength{5}\n",
                CalculateMesh,
                   DisplayMeshNormals,
                    SamplePercentage,
                KDTreeSearchRadius,
                NumberOfNeighbors,
                MaxEdgeLength);

            }
            catch (System.Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
            // Reached only when formatting throws.
            return string.Empty;
        }
    }

    /// <summary>
    /// Class to Hold the Settings related to the Grid for Mesh Data
    /// </summary>
    [System.Serializable]
    public class GridForMeshDataSettings : IAPISettings
    {
        /// <summary>
        /// Enable Disable Grid For Mesh Calculation
        /// </summary>
        public bool CalculateGridForMesh { get; set; }

        /// <summary>
        /// Cell Size in Scale for Grid
        /// </summary>
        public double GridCellSize { get; set; }

        /// <summary>
        /// Sapce Interpolate 
        /// </summary>
        public bool GridInterpolate { get; set; }

        /// <summary>
        /// Sapce Search Radius of Interpolation For Grid
        /// </summary>
        public double GridSearchRadius { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public GridForMeshDataSettings()
        {
            // Defaults live in Initialize so the JSON constructor can reuse them.
            Initialize();
        }

        /// <summary>
        /// Sets the default values
        /// </summary>
        public void Initialize()
        {
            try
            {
                this.CalculateGridForMesh = false;
                // Default grid cell size is 0.5 with a search radius of 100, so interpolation can
                // reach 200 cells away when enabled.
                this.GridCellSize = 0.5;
                this.GridInterpolate = false;
                // The search radius is kept even while interpolation is off, so enabling it later
                // has a usable value.
                this.GridSearchRadius = 100;
            }
            catch (System.Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
        }
        /// <summary>
        /// Parse Jason object to Setup Grid For Mesh Data Settings
        /// </summary>
        /// <param name="val">J-Token</param>
        public GridForMeshDataSettings(JToken val)
        {

            try
            {
                // Defaults come first so missing keys keep them.
                Initialize();
                if (val != null)
                {
                    if (val["CalculateGridForMesh"] != null)
                    {
                        this.CalculateGridForMesh = val["CalculateGridForMesh"].Value<bool>();
                    }
                    if (val["GridCellSize"] != null)
                    {
                        this.GridCellSize = val["GridCellSize"].Value<double>();
                    }
                    if (val["GridInterpolate"] != null)
                    {
                        this.GridInterpolate = val["GridInterpolate"].Value<bool>();
                    }
                    if (val["GridSearchRadius"] != null)
                    {
                        this.GridSearchRadius = val["GridSearchRadius"].Value<double>();
                    }
                }

               // Logged after load; an exception above skips this line.
               LogError.logger.Info(this.ToString());
            }
            catch (System.Exception exc)
            {
                // Parse errors are swallowed, leaving defaults for any key not yet read.
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
        }

        /// <summary>
        /// Returns JObject from the Grid For Mesh Data Settings
        /// </summary>
        /// <returns></returns>
        public JObject GetJObject()
        {
            // Key names here must match those read in the JToken constructor.
            return new JObject
                    {
                        {"CalculateGridForMesh", this.CalculateGridForMesh },
                        {"GridCellSize", this.GridCellSize },
                        {"GridInterpolate", this.GridInterpolate },
                        {"GridSearchRadius", this.GridSearchRadius },
                    };
        }

        /// <summary>
        /// Debug String to Dump the GridForMeshDataSettings
        /// </summary>
        /// <returns>string</returns>
        public override string ToString()
        {
            try
            {
                return String.Format("GridForMeshDataSettings:-CalculateGridForMesh{0}, GridCellSize:{1}, GridInterpolate:{2}, GridSearchRadius:{3}\n",
                 this.CalculateGridForMesh,
                  this.GridCellSize,
                 this.GridInterpolate,
                 this.GridSearchRadius);
            }
            catch (System.Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
            // Reached only when formatting throws.
            return string.Empty;
        }
    }
}
