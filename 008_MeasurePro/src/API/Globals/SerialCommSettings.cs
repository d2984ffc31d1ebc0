/*
 * Holds serial port settings (port name, baud rate, parity and device type) and converts them to
 * and from JSON and text. The default, copy and JToken constructors start from Initialize and then
 * overwrite the values from their source, and the JToken constructor also logs the result. Both
 * enums are kept in JSON as JSON-encoded strings, so GetJObject and the JToken constructor must
 * keep using the matching serialize and deserialize calls for the settings to round-trip.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO.Ports;

using MeasurePro.Utilities.ErrorHandle;

#region LDCADContourPath
namespace API.Globals
{
    [Serializable]
    public class SerialCommSettings : IAPISettings
    {
        public string CommPortName { get; set; }
        public int BaudRate { get; set; }

        public System.IO.Ports.Parity Parity { get; set; }

        public SerialCommPortDeviceType SerialCommPortDeviceType { get; set; }

        public SerialCommSettings()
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
        /// After Initialize, a null rhs throws on the first read; the error is logged and the copy
        /// keeps the defaults.
        /// </summary>
        public SerialCommSettings(SerialCommSettings rhs)
        {
            try
            {
                Initialize();
                this.CommPortName = rhs.CommPortName;
                this.BaudRate = rhs.BaudRate;
                this.Parity = rhs.Parity;
                this.SerialCommPortDeviceType = rhs.SerialCommPortDeviceType;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Missing keys keep their defaults. A key that fails to convert stops the load: earlier
        /// keys keep their JSON values, later ones keep defaults, and the Info log line below is
        /// skipped.
        /// </summary>
        public SerialCommSettings(JToken val)
        {
            try
            {
                Initialize();
                if (val != null)
                {
                    if (val["CommPortName"] != null)
                    {
                        CommPortName = val["CommPortName"].Value<string>();
                    }
                    if (val["BaudRate"] != null)
                    {
                        BaudRate = val["BaudRate"].Value<int>();
                    }
                    if (val["Parity"] != null)
                    {
                        // The stored value is JSON text, not a bare enum name. GetJObject writes
                        // Parity.None as the text "None" with its double quotes included, and
                        // DeserializeObject parses that text back to Parity.None.
                        this.Parity = JsonConvert.DeserializeObject<System.IO.Ports.Parity>(val["Parity"].Value<string>());
                    }
                    if (val["SerialCommPortDeviceType"] != null)
                    {
                        this.SerialCommPortDeviceType = JsonConvert.DeserializeObject<SerialCommPortDeviceType>(val["SerialCommPortDeviceType"].Value<string>());
                    }
                }
                // Runs even when val is null, so a load that falls back entirely to defaults is
                // logged too.
                LogError.logger.Info(ToString());
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Defaults are an empty port name, 115200 baud, no parity and device type I360Head; the
        /// port name stays empty until a copy or a JSON load supplies one.
        /// </summary>
        public void Initialize()
        {
            try
            {
                this.CommPortName = string.Empty;
                this.BaudRate = 115200;
                this.Parity = System.IO.Ports.Parity.None;
                this.SerialCommPortDeviceType = SerialCommPortDeviceType.I360Head;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        public JObject GetJObject()
        {
            JObject val = new JObject();
            val.Add("CommPortName",  this.CommPortName);
            val.Add("BaudRate",  this.BaudRate);
            // SerializeObject with StringEnumConverter yields the enum name as quoted JSON text,
            // which is the form the JToken constructor parses back with DeserializeObject.
            val.Add("Parity", JsonConvert.SerializeObject(this.Parity, new Newtonsoft.Json.Converters.StringEnumConverter()));
            val.Add("SerialCommPortDeviceType", JsonConvert.SerializeObject(this.SerialCommPortDeviceType, new Newtonsoft.Json.Converters.StringEnumConverter()));
            return val;
        }

        /// <summary>
        /// The result ends with a newline; an empty string is returned if formatting throws.
        /// </summary>
        public override string ToString()
        {
            try
            {
                return string.Format("SerialCommSettings:- CommPortName:{0}, BaudRate:{1}, Parity:{2}, SerialCommPortDeviceType:{3}\n",
                    CommPortName, BaudRate, this.Parity.ToString(), this.SerialCommPortDeviceType.ToString());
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
