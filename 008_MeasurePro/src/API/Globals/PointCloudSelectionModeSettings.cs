/*
 * Holds the point-cloud selection mode, selection shape, selection depth and a surface-depth
 * threshold, with defaults from Initialize. The copy and JSON constructors both run Initialize
 * first and then overwrite fields; the JSON one does so only for keys that are present. Absent
 * keys therefore keep Select, CircularBrush, FullDepth3D and 5.0. GetJObject stores the three
 * enums as quoted JSON text produced with StringEnumConverter, the form the JSON constructor
 * parses back with DeserializeObject.
 */
using MeasurePro.Utilities.ErrorHandle;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;

namespace API.Globals
{
    [Serializable]
    public class PointCloudSelectionModeSettings : IAPISettings
    {
        public PointCloudSelectionMode PointCloudSelectionMode { get; set; }
        public PointCloudSelectionType PointCloudSelectionType { get; set; }
        public PointCloudSelectionDepth PointCloudSelectionDepth { get; set; }
        public double PointCloudSelectionDepthSurfaceDeptThreshold { get; set; }

        public PointCloudSelectionModeSettings()
        {
            try
            {
                Initialize();
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// A null rhs throws on the first property read; the catch logs it and the defaults remain.
        /// </summary>
        public PointCloudSelectionModeSettings(PointCloudSelectionModeSettings rhs)
        {
            try
            {
                Initialize();
                this.PointCloudSelectionMode = rhs.PointCloudSelectionMode;
                this.PointCloudSelectionType = rhs.PointCloudSelectionType;
                this.PointCloudSelectionDepth = rhs.PointCloudSelectionDepth;
                this.PointCloudSelectionDepthSurfaceDeptThreshold = rhs.PointCloudSelectionDepthSurfaceDeptThreshold;
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Keys are read in order, and any conversion failure throws. Later keys then keep their
        /// defaults, while earlier ones keep their loaded values. The final state is logged only
        /// when reading completes.
        /// </summary>
        public PointCloudSelectionModeSettings(JToken val)
        {
            try
            {
                Initialize();
                if (val != null)
                {
                    if (val["PointCloudSelectionMode"] != null)
                    {
                        // Value<string> returns quoted JSON such as "\"Select\"", which
                        // DeserializeObject parses into the enum. A name not in the enum throws.
                        this.PointCloudSelectionMode = JsonConvert.DeserializeObject<PointCloudSelectionMode>(val["PointCloudSelectionMode"].Value<string>());
                    }
                    if (val["PointCloudSelectionType"] != null)
                    {
                        this.PointCloudSelectionType = JsonConvert.DeserializeObject<PointCloudSelectionType>(val["PointCloudSelectionType"].Value<string>());
                    }
                    if (val["PointCloudSelectionDepth"] != null)
                    {
                        this.PointCloudSelectionDepth = JsonConvert.DeserializeObject<PointCloudSelectionDepth>(val["PointCloudSelectionDepth"].Value<string>());
                    }
                    if (val["PointCloudSelectionDepthSurfaceDeptThreshold"] != null)
                    {
                        // A plain JSON number, read without the quoting used for the enums.
                        this.PointCloudSelectionDepthSurfaceDeptThreshold = val["PointCloudSelectionDepthSurfaceDeptThreshold"].Value<double>();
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
        /// Not wrapped in try, so exceptions here reach the caller.
        /// </summary>
        public JObject GetJObject()
        {
            JObject jo = new JObject();
            jo.Add("PointCloudSelectionMode", JsonConvert.SerializeObject(this.PointCloudSelectionMode, new StringEnumConverter()));
            jo.Add("PointCloudSelectionType", JsonConvert.SerializeObject(this.PointCloudSelectionType, new StringEnumConverter()));
            jo.Add("PointCloudSelectionDepth", JsonConvert.SerializeObject(this.PointCloudSelectionDepth, new StringEnumConverter()));
            jo.Add("PointCloudSelectionDepthSurfaceDeptThreshold", this.PointCloudSelectionDepthSurfaceDeptThreshold);
            return jo;
        }

        /// <summary>
        /// Returns an empty string if formatting throws.
        /// </summary>
        public override string ToString()
        {
            string st = "";
            try
            {
                st = String.Format("SPCSettings:- PointCloudSelectionMode: {0},PointCloudSelectionType: {1},PointCloudSelectionDepth: {2}, PointCloudSelectionDepthSurfaceDeptThreshold {3}\n", this.PointCloudSelectionMode.ToString(),
                    this.PointCloudSelectionType, this.PointCloudSelectionDepth, this.PointCloudSelectionDepthSurfaceDeptThreshold);
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return st;
        }

        public void Initialize()
        {
            try
            {

                this.PointCloudSelectionMode = API.Globals.PointCloudSelectionMode.Select;
                this.PointCloudSelectionType = API.Globals.PointCloudSelectionType.CircularBrush;
                this.PointCloudSelectionDepth = API.Globals.PointCloudSelectionDepth.FullDepth3D;
                this.PointCloudSelectionDepthSurfaceDeptThreshold = 5.0;
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
    }
}
