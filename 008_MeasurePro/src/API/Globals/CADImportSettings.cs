/*
 * Holds three CAD import options with defaults, reads them from a JSON token and writes them back
 * under the same keys. Both constructors call Initialize first, so any key missing from the JSON
 * keeps its default. The JSON constructor then logs the resulting values through ToString.
 */
using System;
using Newtonsoft.Json.Linq;
using MeasurePro.Utilities.ErrorHandle;

namespace API.Globals
{

    [Serializable]
    public class CADImportSettings
    {
        public bool AutoExtractFeatures { get; set; }

        public bool ExtractTessellation { get; set; }

        /// <summary>
        /// Defaults to 100.0. It is read with Value&lt;double&gt;, so an integer JSON value such as
        /// 50 is accepted and becomes 50.0.
        /// </summary>
        public double TessellationChordLength { get; set; }

        public CADImportSettings()
        {
            Initialize();
        }

        public void Initialize()
        {
            try
            {
                AutoExtractFeatures = true;
                ExtractTessellation = true;
                TessellationChordLength = 100.0;
            }

            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Example: {"ExtractTessellation": false} gives AutoExtractFeatures true,
        /// ExtractTessellation false and TessellationChordLength 100.0. A null token keeps all the
        /// defaults. If a value cannot be converted, the exception is logged instead of thrown, and
        /// that property and any read after it keep their defaults.
        /// </summary>
        public CADImportSettings(JToken val)
        {
            try
            {
                Initialize();
                if (val != null)
                {
                    if (val["AutoExtractFeatures"] != null) AutoExtractFeatures = val["AutoExtractFeatures"].Value<bool>();
                    if (val["ExtractTessellation"] != null) ExtractTessellation = val["ExtractTessellation"].Value<bool>();
                    if (val["TessellationChordLength"] != null) TessellationChordLength = val["TessellationChordLength"].Value<double>();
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
        /// Writes the same three keys that the JToken constructor reads, so passing this result
        /// back to that constructor rebuilds the same values.
        /// </summary>
        public JObject GetJObject()
        {
            return new JObject
            {
                { "AutoExtractFeatures", AutoExtractFeatures },
                { "ExtractTessellation", ExtractTessellation },
                { "TessellationChordLength", TessellationChordLength },
            };
        }

        public override string ToString()
        {
            try
            {
                // This text is only used for logging. If formatting fails, the error is logged and
                // an empty string is returned.
                return String.Format("CADImportSettings:- AutoExtractFeatures: {0}, ExtractTessellation: {1}, TessellationChordLength: {2} \n",
                    AutoExtractFeatures, ExtractTessellation, TessellationChordLength);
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
