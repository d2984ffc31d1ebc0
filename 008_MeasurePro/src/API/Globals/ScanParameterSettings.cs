/*
 * Groups four nested settings objects, for point-cloud normals, mesh data, the mesh grid and
 * point-cloud boundaries, and delegates to each one. Initialize creates a default instance of
 * each. The JSON constructor then replaces an instance only when its key is present, passing the
 * subtoken to that type's JSON constructor. GetJObject and ToString nest each child's own output
 * under the same four keys, so a saved object can be read back by the JSON constructor.
 */
using MeasurePro.Utilities.ErrorHandle;
using Newtonsoft.Json.Linq;

namespace API.Globals
{
    /// <summary>
    /// Settings related to scan parameters used in PCNormalCalculation and MeshData sections.
    /// </summary>
    [System.Serializable]
    public class ScanParameterSettings : IAPISettings
    {
        public PCNormalCalculationSettings PCNormalCalculationSettings { get; set; }
        public MeshDataSettings MeshDataSettings { get; set; }
        public GridForMeshDataSettings GridForMeshDataSettings { get; set; }
        public PCBoundaryCalculationSettings PCBoundaryCalculationSettings { get; set; }
        public ScanParameterSettings()
        {
            // Initialize catches its own exceptions. A failing child constructor therefore does
            // not throw here; it leaves that child and the later ones null.
            Initialize();
        }
        public void Initialize()
        {
            try
            {
                this.PCNormalCalculationSettings = new PCNormalCalculationSettings();
                this.MeshDataSettings = new MeshDataSettings();
                this.GridForMeshDataSettings = new GridForMeshDataSettings();
                this.PCBoundaryCalculationSettings = new PCBoundaryCalculationSettings();
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Initialize runs first so that any missing key keeps a default child instance. If one
        /// child's construction throws, the remaining keys are not read and keep their defaults.
        /// </summary>
        public ScanParameterSettings(JToken val)
        {
            try
            {
                Initialize();
                if (val != null)
                {
                    if (val["PCNormalCalculationSettings"] != null)
                    {
                        this.PCNormalCalculationSettings = new PCNormalCalculationSettings(val["PCNormalCalculationSettings"]);
                    }
                    if (val["MeshDataSettings"] != null)
                    {
                        this.MeshDataSettings = new MeshDataSettings(val["MeshDataSettings"]);
                    }
                    if (val["GridForMeshDataSettings"] != null)
                    {
                        this.GridForMeshDataSettings = new GridForMeshDataSettings(val["GridForMeshDataSettings"]);
                    }
                    if (val["PCBoundaryCalculationSettings"] != null)
                    {
                        this.PCBoundaryCalculationSettings = new PCBoundaryCalculationSettings(val["PCBoundaryCalculationSettings"]);
                    }
                }
                LogError.logger.Info(ToString());
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Calls GetJObject on each child directly, so all four must be non-null. There is no try
        /// here, so an exception reaches the caller.
        /// </summary>
        public JObject GetJObject()
        {
            JObject jo = new JObject
            {
                { "PCNormalCalculationSettings", this.PCNormalCalculationSettings.GetJObject() },
                { "MeshDataSettings", this.MeshDataSettings.GetJObject() },
                { "GridForMeshDataSettings",    this.GridForMeshDataSettings.GetJObject() },
                { "PCBoundaryCalculationSettings",this.PCBoundaryCalculationSettings.GetJObject() }
            };

            return jo;
        }

        public override string ToString()
        {
            try
            {
                // Returns an empty string if any child is null or its ToString throws.
                return string.Format("ScanParameterSettings:- PCNormalCalculationSettings:{0}, MeshDataSettings:{1}, GridForMeshDataSettings:{2}, PCBoundaryCalculationSettings:{3}\n",
                   this.PCNormalCalculationSettings.ToString(), this.MeshDataSettings.ToString(), this.GridForMeshDataSettings.ToString(), this.PCBoundaryCalculationSettings.ToString());
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return string.Empty;
        }
    }
}
