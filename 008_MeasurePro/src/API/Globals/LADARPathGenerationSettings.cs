/*
 * Holds five settings for generating a LADAR scan path (scan resolution, the area around the
 * feature, vertical scanning and two depth-of-field values) and moves them between objects, JSON
 * and text. Every constructor except the five-argument one first calls Initialize for defaults and
 * then overwrites them from another instance or from whichever JSON keys are present. GetJObject
 * writes the same keys the JToken constructor reads, so the settings round-trip through JSON.
 * Constructors, Update, Initialize and ToString catch their own exceptions and only log them, so a
 * failed load leaves a partly filled object instead of throwing.
 */
using Newtonsoft.Json.Linq;
using System;

using MeasurePro.Utilities.ErrorHandle;

#region LDCADContourPath
namespace API.Globals
{
    [Serializable]
    public class LADARPathGenerationSettings : IAPISettings
    {
        public float ScanResolution { get; set; }
        public float AreaAoundTheFeature { get; set; }

        public bool IsVerticalScanning { get; set; }

        public float DepthOfFieldRatio { get; set; }

        public float DepthOfFieldOverlap { get; set; }

        /// <summary>
        /// Defaults come only from Initialize; an exception there is logged here, not rethrown.
        /// </summary>
        public LADARPathGenerationSettings()
        {
            try
            {
                Initialize();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Initialize runs first, so if rhs is null the first property read throws, the error is
        /// logged, and the copy keeps all the default values instead of failing.
        /// </summary>
        public LADARPathGenerationSettings(LADARPathGenerationSettings rhs)
        {
            try
            {
                Initialize();
                this.ScanResolution = rhs.ScanResolution;
                this.AreaAoundTheFeature = rhs.AreaAoundTheFeature;
                this.IsVerticalScanning = rhs.IsVerticalScanning;
                this.DepthOfFieldRatio = rhs.DepthOfFieldRatio;
                this.DepthOfFieldOverlap = rhs.DepthOfFieldOverlap;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Each key is applied only when present, so a missing key or a null token keeps the
        /// Initialize default. Keys are read in the order below, so a value that cannot convert (a
        /// non-numeric string for ScanResolution, for example) stops the load there: earlier keys
        /// keep their JSON values, later ones keep defaults, and the error is only logged.
        /// </summary>
        public LADARPathGenerationSettings(JToken val)
        {
            try
            {
                Initialize();
                if (val != null) 
                {
                    if (val["ScanResolution"] != null)
                    {
                        ScanResolution = val["ScanResolution"].Value<float>();
                    }
                    if (val["AreaAoundTheFeature"] != null)
                    {
                        AreaAoundTheFeature = val["AreaAoundTheFeature"].Value<float>();
                    }
                    if (val["IsVerticalScanning"] != null)
                    {
                        IsVerticalScanning = val["IsVerticalScanning"].Value<bool>();
                    }
                    if (val["DepthOfFieldRatio"] != null)
                    {
                        DepthOfFieldRatio = val["DepthOfFieldRatio"].Value<float>();
                    }
                    if (val["DepthOfFieldOverlap"] != null)
                    {
                        DepthOfFieldOverlap = val["DepthOfFieldOverlap"].Value<float>();
                    }
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Skips Initialize because all five properties are assigned directly from the arguments.
        /// </summary>
        public LADARPathGenerationSettings(float scanResolution, float areaAoundTheFeature, bool isVerticalScanning,  float depthOfFieldRatio,
            float depthOfFieldOverlap)
        {
            try
            {
                ScanResolution = scanResolution;
                AreaAoundTheFeature = areaAoundTheFeature;
                IsVerticalScanning = isVerticalScanning;
                DepthOfFieldRatio = depthOfFieldRatio;
                DepthOfFieldOverlap = depthOfFieldOverlap;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        /// <summary>
        /// Keys match those read by the JToken constructor, so building a new instance from this
        /// object rebuilds the same five values. Unlike the other members, there is no exception
        /// handling here.
        /// </summary>
        public JObject GetJObject()
        {
            JObject val = new JObject();
            val.Add("ScanResolution", ScanResolution);
            val.Add("AreaAoundTheFeature", AreaAoundTheFeature);
            val.Add("IsVerticalScanning", IsVerticalScanning);
            val.Add("DepthOfFieldRatio", DepthOfFieldRatio);
            val.Add("DepthOfFieldOverlap", DepthOfFieldOverlap);
            return val;
        }
        /// <summary>
        /// Changes only the three scan values; DepthOfFieldRatio and DepthOfFieldOverlap keep
        /// whatever they held before the call.
        /// </summary>
        public void Update(float scanResolution, float areaAoundTheFeature, bool isVerticalScanning)
        {
            try
            {
                ScanResolution = scanResolution;
                AreaAoundTheFeature = areaAoundTheFeature;
                IsVerticalScanning = isVerticalScanning;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Same assignments as the five-argument constructor but on an existing object, with no
        /// reset to defaults first.
        /// </summary>
        public void Update(float scanResolution, float areaAoundTheFeature, bool isVerticalScanning, float depthOfFieldRatio, float depthOfFieldOverlap)
        {
            try
            {
                ScanResolution = scanResolution;
                AreaAoundTheFeature = areaAoundTheFeature;
                IsVerticalScanning = isVerticalScanning;
                DepthOfFieldRatio = depthOfFieldRatio;
                DepthOfFieldOverlap = depthOfFieldOverlap;  
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Defaults are resolution 0.5, area 2.0, vertical scanning on, overlap 0.8 and ratio 1.0.
        /// Because the constructors call this before applying their source, any value the source
        /// lacks ends up at these numbers.
        /// </summary>
        public void Initialize()
        {
            try
            {
                this.ScanResolution = (float)0.500;
                this.AreaAoundTheFeature = (float)2.0;
                this.IsVerticalScanning = true;
                this.DepthOfFieldOverlap = (float)0.8;
                this.DepthOfFieldRatio = (float)1.0;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        /// <summary>
        /// Produces one comma-separated line of name and value pairs in the current culture's
        /// number format; if formatting throws, the error is logged and an empty string is
        /// returned.
        /// </summary>
        public override string ToString()
        {
            try
            {
                return string.Format("ScanResolution:{0},AreaAoundTheFeature:{1},IsVerticalScanning{2},DepthOfFieldRatio:{3},DepthOfFieldOverlap:{4}", 
                    ScanResolution, AreaAoundTheFeature, IsVerticalScanning, DepthOfFieldRatio, DepthOfFieldOverlap);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return string.Empty;
        }
    }
}

#endregion LDCADContourPath
