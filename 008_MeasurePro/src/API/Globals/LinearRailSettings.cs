/*
 * Holds the linear rail's connection endpoint, update timing, speed, protocol, encoding, rail type
 * and motion limits, with defaults set by Initialize. Every constructor runs Initialize first. The
 * copy constructor then overwrites all nine properties from another instance, while the JSON
 * constructor overwrites only the keys present in the token. GetJObject writes the same keys the
 * JSON constructor reads, with the three enums stored as quoted JSON text, so a saved object loads
 * back to the same values. Each constructor catches and logs any exception, leaving whatever had
 * been assigned before the failure.
 */
using System;
using MeasurePro.Utilities.ErrorHandle;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace API.Globals
{
    /// <summary>
    /// Settings related to Linear Rail Device's TCP connection parameters.
    /// </summary>
    [System.Serializable]
    public class LinearRailSettings : IAPISettings
    {
        /// <summary> Equipment's IP address. </summary>
        public string IPAddress { get; set; }

        /// <summary> Equipment's TCP port. </summary>
        public int Port { get; set; }

        /// <summary> Update interval for equipment in secs. </summary>
        public double RealTimeDataEventInterval { get; set; }

        /// <summary> Linear rail speed in mm/s. </summary>
        public double ToolSpeed { get; set; }

        /// <summary> Instrument communication protocol used. </summary>
        public InstrumentCommunicationProtocol InstrumentCommunicationProtocol { get; set; }
        /// <summary> Instrument encoding type. </summary>
        public InstrumentEncodingType InstrumentEncodingType { get; set; }
        /// <summary>
        /// Defaults to LinearRailType.API in Initialize and is saved and loaded as enum name text,
        /// like the other two enums.
        /// </summary>
        public LinearRailType LinearRailType { get; set; }

        /// <summary> Linear Goto step value value. </summary>
        public double GotoStepValue { get; set; }
        /// <summary>
        /// Defaults to 2000.0 and is copied, saved and loaded like the other doubles.
        /// </summary>
        public double MaximumVerticalLiftHeight { get; set; }


        public LinearRailSettings()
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
        /// Copies by plain value assignment. A null rhs throws on the first read; the catch logs it
        /// and the instance keeps the Initialize defaults.
        /// </summary>
        public LinearRailSettings(LinearRailSettings rhs)
        {
            try
            {
                Initialize();
                this.IPAddress = rhs.IPAddress;
                this.Port = rhs.Port;
                this.RealTimeDataEventInterval = rhs.RealTimeDataEventInterval;
                this.ToolSpeed = rhs.ToolSpeed;
                this.InstrumentCommunicationProtocol = rhs.InstrumentCommunicationProtocol;
                this.InstrumentEncodingType = rhs.InstrumentEncodingType;
                this.LinearRailType = rhs.LinearRailType;
                this.GotoStepValue = rhs.GotoStepValue;
                this.MaximumVerticalLiftHeight = rhs.MaximumVerticalLiftHeight;
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Keys are read one at a time in this order. A value that fails to convert, for example
        /// text in Port, throws and skips every later key. Those later keys keep their defaults,
        /// while earlier keys keep their loaded values.
        /// </summary>
        public LinearRailSettings(JToken val)
        {
            try
            {
                Initialize();
                if (val != null)
                {
                    if (val["IPAddress"] != null)
                    {
                        this.IPAddress = val["IPAddress"].Value<string>();
                    }
                    if (val["Port"] != null)
                    {
                        this.Port = val["Port"].Value<int>();
                    }
                    if (val["RealTimeDataEventInterval"] != null)
                    {
                        this.RealTimeDataEventInterval = val["RealTimeDataEventInterval"].Value<double>();
                    }
                    if (val["ToolSpeed"] != null)
                    {
                        this.ToolSpeed = val["ToolSpeed"].Value<double>();
                    }
                    if (val["InstrumentCommunicationProtocol"] != null)
                    {
                        // Reverses the encoding used by GetJObject. Value<string> returns quoted
                        // JSON text such as "\"None\"", and DeserializeObject parses it into the
                        // enum member. A name that is not in the enum throws and ends loading.
                        this.InstrumentCommunicationProtocol = JsonConvert.DeserializeObject<InstrumentCommunicationProtocol>(val["InstrumentCommunicationProtocol"].Value<string>());
                    }

                    if (val["InstrumentEncodingType"] != null)
                    {
                        this.InstrumentEncodingType = JsonConvert.DeserializeObject<InstrumentEncodingType>(val["InstrumentEncodingType"].Value<string>());
                    }
                    if (val["LinearRailType"] != null)
                    {
                        this.LinearRailType = JsonConvert.DeserializeObject<LinearRailType>(val["LinearRailType"].Value<string>());
                    }
                    if (val["GotoStepValue"] != null)
                    {
                        this.GotoStepValue = val["GotoStepValue"].Value<double>();
                    }
                    if (val["MaximumVerticalLiftHeight"] != null)
                    {
                        this.MaximumVerticalLiftHeight = val["MaximumVerticalLiftHeight"].Value<double>();
                    }
                }
                // Logs the final state, meaning defaults plus loaded values. This line is skipped
                // when reading throws.
                LogError.logger.Info(ToString());
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Not wrapped in try, so unlike the constructors, any exception here reaches the caller.
        /// </summary>
        public JObject GetJObject()
        {
            JObject jo = new JObject();
            jo.Add("IPAddress", this.IPAddress);
            jo.Add("Port", this.Port);
            jo.Add("RealTimeDataEventInterval", this.RealTimeDataEventInterval);
            jo.Add("ToolSpeed", this.ToolSpeed);
            // SerializeObject with StringEnumConverter yields the member name as JSON text, quotes
            // included, which is the form the JSON constructor expects.
            jo.Add("InstrumentCommunicationProtocol", JsonConvert.SerializeObject(this.InstrumentCommunicationProtocol, new StringEnumConverter()));
            jo.Add("InstrumentEncodingType", JsonConvert.SerializeObject(this.InstrumentEncodingType, new StringEnumConverter()));
            jo.Add("LinearRailType", JsonConvert.SerializeObject(this.LinearRailType, new StringEnumConverter()));
            jo.Add("GotoStepValue", this.GotoStepValue);
            jo.Add("MaximumVerticalLiftHeight", this.MaximumVerticalLiftHeight);
            return jo;
        }

        /// <summary>
        /// Returns an empty string if formatting throws, so the JSON constructor's log line never
        /// receives null.
        /// </summary>
        public override string ToString()
        {
            string st = "";
            try
            {
                st = String.Format("LinearRailSettings:- IPAddress: {0}, Port:  {1}, InstrumentCommunicationProtocol: {2}, InstrumentEncodingType: {3}, RealTimeDataEventInterval: {4} \nToolSpeed: {5}, LinearRailType: {6}, GotoStepValue: {7}, MaximumVerticalLiftHeight: {8} \n",
                    IPAddress, Port, this.InstrumentCommunicationProtocol.ToString(), this.InstrumentEncodingType.ToString(), RealTimeDataEventInterval, ToolSpeed, this.LinearRailType, this.GotoStepValue, this.MaximumVerticalLiftHeight);
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return st;
        }

        /// <summary>
        /// These are the defaults every constructor applies before copying or loading, and that any
        /// key missing from JSON keeps.
        /// </summary>
        public void Initialize()
        {
            try
            {
                this.IPAddress = "192.168.0.218";
                this.Port = 1294;
                // The interval is in seconds, so 0.100 means one update every 100 ms.
                this.RealTimeDataEventInterval = 0.100;
                this.ToolSpeed = 12.0;
                this.InstrumentCommunicationProtocol = InstrumentCommunicationProtocol.None;
                this.InstrumentEncodingType = InstrumentEncodingType.None;
                this.LinearRailType = LinearRailType.API;
                this.GotoStepValue = 10.0;
                this.MaximumVerticalLiftHeight = 2000.0;
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
    }
}
