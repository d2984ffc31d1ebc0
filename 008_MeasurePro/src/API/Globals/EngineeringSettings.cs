/*
 * Wraps one nested MPUtilitiesCPPProjSettings object and passes JSON reading, JSON writing and log
 * text through to it. Initialize always creates a default nested object first. The JSON
 * constructor replaces that object only when its key is present, handing the sub-token to the
 * nested class's own JToken constructor, which fills in defaults for each missing flag.
 */
using System;
using Newtonsoft.Json.Linq;
using MeasurePro.Utilities.ErrorHandle;

namespace API.Globals
{

    [Serializable]
    public class EngineeringSettings: IAPISettings
    {
        public MPUtilitiesCPPProjSettings MPUtilitiesCPPProjSettings { get; set; }

        public EngineeringSettings()
        {
            Initialize();
        }

        public void Initialize()
        {
            try
            {
                MPUtilitiesCPPProjSettings = new MPUtilitiesCPPProjSettings();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// With null or {} the nested object stays the default one from Initialize. With
        /// {"MPUtilitiesCPPProjSettings": {"DumpRawDataPC": true}} only that one flag becomes true.
        /// </summary>
        public EngineeringSettings(JToken val)
        {
            try
            {
                Initialize();
                if (val != null)
                {
                    if (val["MPUtilitiesCPPProjSettings"] != null)
                        MPUtilitiesCPPProjSettings = new MPUtilitiesCPPProjSettings(val["MPUtilitiesCPPProjSettings"]);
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
        /// Nests the child's own JObject under a single key, which is the shape the JToken
        /// constructor expects.
        /// </summary>
        public JObject GetJObject()
        {
            return new JObject
            {
                { "MPUtilitiesCPPProjSettings", MPUtilitiesCPPProjSettings.GetJObject() }

            };
        }

        /// <summary>
        /// Embeds the nested object's text, which already ends in a newline, ahead of this class's
        /// own newline.
        /// </summary>
        public override string ToString()
        {
            try
            {
                return String.Format("EngineeringSettings:- " +
                     "MPUtilitiesCPPProjSettings{0}\n",
                     MPUtilitiesCPPProjSettings.ToString());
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
