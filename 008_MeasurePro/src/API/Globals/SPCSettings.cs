/*
 * Holds SPC connection settings (address, port, SPC type and wait timeout) and converts them to
 * and from Json.NET objects. Each constructor calls Initialize first and then overwrites fields
 * from a copy source or a JToken, so any value that is not supplied keeps its default. GetJObject
 * writes the keys that the JToken constructor reads, storing the type as quoted enum text, so a
 * saved object loads back. Exceptions in the constructors and in ToString are logged instead of
 * thrown.
 */
using MeasurePro.Utilities.ErrorHandle;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace API.Globals
{
    [Serializable]
    public class SPCSettings : IAPISettings
    {

        public string IPAddress { get; set; }
        public int Port { get; set; }
        public SPCType SPCType { get; set; }
        public int WaitTimeout { get; set; }

        public SPCSettings()
        {
            try
            {
                Initialize();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// A null rhs throws on the first read; the exception is caught and logged, and the object
        /// keeps the defaults.
        /// </summary>
        public SPCSettings(SPCSettings rhs)
        {
            try
            {
                Initialize();
                this.IPAddress = rhs.IPAddress;
                this.Port = rhs.Port;
                this.SPCType = rhs.SPCType;
                this.WaitTimeout = rhs.WaitTimeout;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public SPCSettings(JToken val)
        {
            try
            {
                Initialize();
                if (val != null)
                {
                    if (val["IPAddress"] != null)
                        this.IPAddress = val["IPAddress"].Value<string>();
                    if (val["Port"] != null)
                        this.Port = val["Port"].Value<int>();
                    // The stored value is JSON text such as "\"None\"", and DeserializeObject
                    // turns the quoted name into the enum.
                    if (val["SPCType"] != null)
                        this.SPCType = JsonConvert.DeserializeObject<SPCType>(val["SPCType"].Value<string>());
                    if (val["WaitTimeout"] != null)
                        this.WaitTimeout = val["WaitTimeout"].Value<int>();
                }
                LogError.logger.Info(this.ToString());
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }

        /// <summary>
        /// This method has no try block, so exceptions reach the caller.
        /// </summary>
        public JObject GetJObject()
        {
            JObject jsonObject = new JObject();
            jsonObject.Add("IPAddress", this.IPAddress);
            jsonObject.Add("Port", this.Port);
            // SerializeObject with StringEnumConverter yields the enum name with its quotes, which
            // matches what the JToken constructor parses.
            jsonObject.Add("SPCType", JsonConvert.SerializeObject(this.SPCType, new StringEnumConverter()));
            jsonObject.Add("WaitTimeout", this.WaitTimeout);
            return jsonObject;
        }

        public override string ToString()
        {
            string printData = "";
            try
            {
                printData = string.Format("SPCSettings:- SPC Type: {0},IPAddress: {1},Port: {2}, WaitTimeout: {3}\n",
                  this.SPCType.ToString(), IPAddress, Port, this.WaitTimeout);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return printData;
        }

        /// <summary>
        /// The address and port defaults are the same as those in PLCSettings.Initialize.
        /// </summary>
        public void Initialize()
        {
            try
            {
                this.IPAddress = "127.0.0.1";
                this.Port = 59909;
                this.SPCType = SPCType.None;
                this.WaitTimeout = 10;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
    }
}
