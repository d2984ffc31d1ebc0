/*
 * Keeps a NewProjectDataRetentionEnum value for each named data category, plus a flag for
 * retaining data from the previous project. Initialize seeds ten categories. The JSON constructor
 * starts from those and then adds or overwrites the categories listed in a "ProjectRetetionPolicy"
 * array, while the dictionary constructor takes exactly the given entries instead. GetJObject
 * writes that array as one single-property object per category, the shape the JSON constructor
 * reads back. GetJString serializes only the dictionary, as a flat object.
 */
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace API.Globals
{
    [System.Serializable]
    public class NewProjectRetentionPolicy : IAPISettings
    {
        public SerializableDictionary<string, NewProjectDataRetentionEnum> NewProjectRetentionData { get; set; }
        public bool RetainDataFromPreviousProject { get; set; }
        public NewProjectRetentionPolicy()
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
        /// Does not call Initialize, so the result holds only the given categories and
        /// RetainDataFromPreviousProject stays false. A null argument throws at the loop; the catch
        /// logs it and the dictionary stays empty.
        /// </summary>
        public NewProjectRetentionPolicy(Dictionary<string, NewProjectDataRetentionEnum> newProjectRetentionData)
        {
            try
            {
                NewProjectRetentionData = new SerializableDictionary<string, NewProjectDataRetentionEnum>();
                foreach (KeyValuePair<string, NewProjectDataRetentionEnum> kvp in newProjectRetentionData)
                {
                    NewProjectRetentionData.Add(kvp.Key, kvp.Value);
                }
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        public NewProjectRetentionPolicy(JToken val)
        {
            try
            {
                Initialize();
                if (val != null)
                {
                    // The flag is read before the array, so it is kept even if parsing the array
                    // later throws.
                    if (val["RetainDataFromPreviousProject"] != null)
                    {
                        RetainDataFromPreviousProject = val["RetainDataFromPreviousProject"].Value<bool>();
                    }
                    if (val["ProjectRetetionPolicy"] != null)
                    {
                        // Re-parses the token's text into a JArray. A value that is not an array
                        // throws here, and the categories keep their Initialize values.
                        JArray policyArray = JArray.Parse(val["ProjectRetetionPolicy"].ToString());
                        // Each element is expected to look like {"CAD": "\"Nominal\""}, the form
                        // GetJObject writes. Children that are not objects are skipped by
                        // Children<JObject>.
                        foreach (JObject item in policyArray.Children<JObject>())
                        {
                            string policyName = "";
                            // Takes the last property name, so an element with several properties
                            // uses only its final one.
                            foreach (JProperty prop in item.Properties())
                            {
                                policyName = prop.Name;
                            }
                            // The stored text is quoted JSON, so DeserializeObject turns
                            // "\"Nominal\"" into NewProjectDataRetentionEnum.Nominal.
                            NewProjectDataRetentionEnum policyValue = JsonConvert.DeserializeObject<NewProjectDataRetentionEnum>(item[policyName].Value<string>());

                            // Categories not in the defaults are added and known ones are
                            // overwritten. If the array names a category twice, the later entry
                            // wins.
                            if (!NewProjectRetentionData.ContainsKey(policyName))
                            {
                                NewProjectRetentionData.Add(policyName, policyValue);
                            }
                            else
                            {
                                NewProjectRetentionData[policyName] = policyValue;
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        public void Initialize()
        {

            try
            {
                RetainDataFromPreviousProject = false;

                // Of the ten default categories, eight are Nominal, and Relationships and
                // SupportingInstrument are NominalAndMeasured.
                NewProjectRetentionData = new SerializableDictionary<string, NewProjectDataRetentionEnum>
                {
                    {"CAD" , NewProjectDataRetentionEnum.Nominal },

                    {"PointClouds", NewProjectDataRetentionEnum.Nominal },

                    {"Points", NewProjectDataRetentionEnum.Nominal },

                    {"Features", NewProjectDataRetentionEnum.Nominal },

                    {"DevicePosition", NewProjectDataRetentionEnum.Nominal },

                    {"Instrument", NewProjectDataRetentionEnum.Nominal},

                    {"LDPaths", NewProjectDataRetentionEnum.Nominal},

                    {"Alignments" , NewProjectDataRetentionEnum.Nominal},

                    { "Relationships", NewProjectDataRetentionEnum.NominalAndMeasured },

                    { "SupportingInstrument", NewProjectDataRetentionEnum.NominalAndMeasured}
                };
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        public JObject GetJObject()
        {
            JObject jo = new JObject();
            try
            {
                jo.Add("RetainDataFromPreviousProject", RetainDataFromPreviousProject);
                JArray arr = new JArray();
                foreach (KeyValuePair<string, NewProjectDataRetentionEnum> pair in NewProjectRetentionData)
                {
                    // Each value is stored as SerializeObject output, so CAD becomes {"CAD":
                    // "\"Nominal\""}, matching what the JSON constructor parses.
                    arr.Add(new JObject() { { pair.Key, JsonConvert.SerializeObject(pair.Value, new StringEnumConverter()) } });
                }
                jo.Add("ProjectRetetionPolicy", arr);
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return jo;
        }

        /// <summary>
        /// Produces a flat object such as {"CAD":"Nominal",...} from the dictionary alone. This
        /// format differs from GetJObject and omits RetainDataFromPreviousProject. Returns an empty
        /// string on failure.
        /// </summary>
        public string GetJString()
        {
            string st = "";
            try
            {
                st = JsonConvert.SerializeObject(NewProjectRetentionData, new StringEnumConverter());
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return st;
        }

        public override string ToString()
        {
            try
            {
                string policyString = string.Empty;
                foreach (KeyValuePair<string, NewProjectDataRetentionEnum> kvp in NewProjectRetentionData)
                {
                    // Entries are joined with no separator, giving text like "Name:
                    // CAD,NewProjectDataRetentionEnum:NominalName: PointClouds,...".
                    policyString += string.Format("Name: {0},NewProjectDataRetentionEnum:{1}", kvp.Key, kvp.Value.ToString());
                }
                return string.Format("NewProjectRetentionData:{0},RetainDataFromPreviousProject:{1}\n", policyString, RetainDataFromPreviousProject);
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
