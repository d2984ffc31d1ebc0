/*
 * Holds the boundary-calculation options: an enable flag, a minimum feature size and a sharpness
 * angle, with defaults of false, 2.0 and 45. The JToken constructor starts from those defaults
 * through Initialize, overwrites each value whose key is present, and logs the result. GetJObject
 * writes the same three keys back, so output from one can be read by the other.
 */
using System;
using Newtonsoft.Json.Linq;
using MeasurePro.Utilities.ErrorHandle;

namespace API.Globals
{

    [Serializable]
    public class PCBoundaryCalculationSettings: IAPISettings
    {
        public bool CalculateBoundary { get; set; }

        public double MinimumFeatureSize { get; set; }

        public double SharpnessAngle { get; set; }

        public PCBoundaryCalculationSettings()
        {
            Initialize();
        }

        public void Initialize()
        {
            try
            {
                CalculateBoundary = false;
                MinimumFeatureSize = 2.0;
                // The integer literal 45 is stored as the double 45.0.
                SharpnessAngle = 45;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Example: {"CalculateBoundary": true, "SharpnessAngle": 30} yields true, 2.0 and 30.0.
        /// The numbers are read as doubles, so integer JSON values convert. If a conversion fails,
        /// the error is logged rather than thrown, and the values not yet read keep their defaults.
        /// </summary>
        public PCBoundaryCalculationSettings(JToken val)
        {
            try
            {
                Initialize();
                if (val != null)
                {
                    if (val["CalculateBoundary"] != null) CalculateBoundary = val["CalculateBoundary"].Value<bool>();
                    if (val["MinimumFeatureSize"] != null) MinimumFeatureSize = val["MinimumFeatureSize"].Value<double>();
                    if (val["SharpnessAngle"] != null) SharpnessAngle = val["SharpnessAngle"].Value<double>();
                }
                LogError.logger.Info(ToString());
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Uses exactly the key names the JToken constructor looks up.
        /// </summary>
        public JObject GetJObject()
        {
            return new JObject
            {
                { "CalculateBoundary", CalculateBoundary },
                { "MinimumFeatureSize", MinimumFeatureSize },
                { "SharpnessAngle", SharpnessAngle }

            };
        }
        public override string ToString()
        {
            try
            {
                return String.Format("PCBoundaryCalculationSettings:-" +
                     "CalculateBoundary{0}, MinimumFeatureSize:{1}, SharpnessAngle:{2}\n",
                     CalculateBoundary, MinimumFeatureSize, SharpnessAngle);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return String.Empty;
        }
    }
}
