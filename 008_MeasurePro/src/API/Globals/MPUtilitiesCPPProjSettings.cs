/*
 * Holds five on/off flags, all false by default, and converts them to and from a JSON token keyed
 * by the property names. The JToken constructor runs Initialize first and then overwrites only the
 * flags whose keys are present, so a partial JSON object changes just those flags. It then logs
 * the result through ToString. GetJObject writes every flag, so feeding its output back into the
 * JToken constructor gives the same flags.
 */
using System;
using Newtonsoft.Json.Linq;
using MeasurePro.Utilities.ErrorHandle;

namespace API.Globals {

    [Serializable]
    public class MPUtilitiesCPPProjSettings: IAPISettings
    {
        public bool DumpRawDataPC { get; set; }

        public bool DumpNormalsPC { get; set; }

        public bool DumpCalculatedBoundaryPC { get; set; }

        public bool DumpCalculatedGridPC { get; set; }

        public bool DumpCalculatedMeshPC { get; set; }

        public MPUtilitiesCPPProjSettings()
        {
            Initialize();
        }

        public void Initialize()
        {
            try
            {
                DumpRawDataPC = false;
                DumpNormalsPC = false;
                DumpCalculatedBoundaryPC = false;
                DumpCalculatedGridPC = false;
                DumpCalculatedMeshPC = false;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Example: {"DumpNormalsPC": true, "DumpCalculatedMeshPC": true} sets those two flags and
        /// leaves the other three false. Keys are read in the order shown. If one value fails to
        /// convert to bool, the exception is logged; that flag and every later one stay false,
        /// while earlier flags keep the values already read.
        /// </summary>
        public MPUtilitiesCPPProjSettings(JToken val)
        {
            try
            {
                Initialize();
                if (val != null)
                {
                    if (val["DumpRawDataPC"] != null) DumpRawDataPC = val["DumpRawDataPC"].Value<bool>();
                    if (val["DumpNormalsPC"] != null) DumpNormalsPC = val["DumpNormalsPC"].Value<bool>();
                    if (val["DumpCalculatedBoundaryPC"] != null) DumpCalculatedBoundaryPC = val["DumpCalculatedBoundaryPC"].Value<bool>();
                    if (val["DumpCalculatedGridPC"] != null) DumpCalculatedGridPC = val["DumpCalculatedGridPC"].Value<bool>();
                    if (val["DumpCalculatedMeshPC"] != null) DumpCalculatedMeshPC = val["DumpCalculatedMeshPC"].Value<bool>();

                }
                LogError.logger.Info(ToString());
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public JObject GetJObject()
        {
            return new JObject
            {
                { "DumpRawDataPC", DumpRawDataPC },
                { "DumpNormalsPC", DumpNormalsPC },
                { "DumpCalculatedBoundaryPC", DumpCalculatedBoundaryPC },
                { "DumpCalculatedGridPC", DumpCalculatedGridPC },
                { "DumpCalculatedMeshPC", DumpCalculatedMeshPC }

            };
        }

        /// <summary>
        /// This text is only used for logging. If formatting fails, the error is logged and an
        /// empty string is returned instead of an exception.
        /// </summary>
        public override string ToString()
        {
            try
            {
                return String.Format("MPUtilitiesCPPProjSettings:-" +
                     "DumpRawDataPC{0}, DumpNormalsPC:{1}, DumpCalculatedBoundaryPC:{2}, DumpCalculatedGridPC:{3}, DumpCalculatedMeshPC{4} \n",
                     DumpRawDataPC, DumpNormalsPC, DumpCalculatedBoundaryPC, DumpCalculatedGridPC, DumpCalculatedMeshPC);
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
