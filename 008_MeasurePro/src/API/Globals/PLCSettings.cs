/*
 * Holds PLC connection options (address, port, PLC type, wait timeout and an optional Python
 * program path) and converts them to and from Json.NET objects. Every constructor first calls
 * Initialize to set defaults and then overwrites them from a copy source or a JToken, so any value
 * that is not supplied keeps its default. GetJObject writes the same keys that the JToken
 * constructor reads, so a saved object can be loaded back. Exceptions in the constructors and in
 * ToString are logged instead of thrown.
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
    public class PLCSettings : IAPISettings
    {

        public string IPAddress { get; set; }
        public int Port { get; set; }
        /// <summary>
        /// In JSON this is stored as quoted enum-name text, not as a number or a bare name; see
        /// GetJObject.
        /// </summary>
        public PLCType PLCType { get; set; }
        public int WaitTimeout { get; set; }
        public bool UsePythonApplication { get; set; }
        public string PythonApplicationPLCPath { get; set; }

        public PLCSettings()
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
        /// Copies every property from rhs after setting defaults. A null rhs throws on the first
        /// read; the exception is caught and logged, and the object keeps the Initialize defaults.
        /// </summary>
        public PLCSettings(PLCSettings rhs)
        {
            try
            {
                Initialize();
                this.IPAddress = rhs.IPAddress;
                this.Port = rhs.Port;
                this.PLCType = rhs.PLCType;
                this.WaitTimeout = rhs.WaitTimeout;
                this.UsePythonApplication = rhs.UsePythonApplication;
                this.PythonApplicationPLCPath = rhs.PythonApplicationPLCPath;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Reads each key only if it is present, so {"Port": 5000} gives Port 5000 while the other
        /// five values stay at their defaults. If a value cannot be converted, reading stops there:
        /// properties read before it in this order are kept, the rest stay at their defaults, and
        /// the Info log line is skipped.
        /// </summary>
        public PLCSettings(JToken val)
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
                    // The stored text is itself JSON, such as "\"None\"", and DeserializeObject
                    // parses that quoted string into the enum.
                    if (val["PLCType"] != null)
                        this.PLCType = JsonConvert.DeserializeObject<PLCType>(val["PLCType"].Value<string>());
                    if (val["WaitTimeout"] != null)
                        this.WaitTimeout = val["WaitTimeout"].Value<int>();
                    if (val["UsePythonApplication"] != null)
                        this.UsePythonApplication = val["UsePythonApplication"].Value<bool>();
                    if (val["PythonApplicationPLCPath"] != null)
                        this.PythonApplicationPLCPath = val["PythonApplicationPLCPath"].Value<string>();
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
        /// This method has no try block, so any exception reaches the caller.
        /// </summary>
        public JObject GetJObject()
        {
            JObject jsonObject = new JObject();
            jsonObject.Add("IPAddress", this.IPAddress);
            jsonObject.Add("Port", this.Port);
            // SerializeObject with StringEnumConverter returns JSON text that includes the quotes,
            // so PLCType.None is stored as the string "\"None\"". This is the form the JToken
            // constructor parses back.
            jsonObject.Add("PLCType", JsonConvert.SerializeObject(this.PLCType, new StringEnumConverter()));
            jsonObject.Add("WaitTimeout", this.WaitTimeout);
            jsonObject.Add("UsePythonApplication", this.UsePythonApplication);
            jsonObject.Add("PythonApplicationPLCPath", this.PythonApplicationPLCPath);
            return jsonObject;
        }

        public override string ToString()
        {
            string printData = "";
            try
            {
                printData = string.Format("PLCSettings:- PLC Type: {0}, IPAddress: {1}, Port: {2}, WaitTimeout: {3}, UsePythonApplication {4}, PythonApplicationPLCPath {5} \n",
                  this.PLCType.ToString(), IPAddress, Port, this.WaitTimeout, this.UsePythonApplication, this.PythonApplicationPLCPath);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return printData;
        }

        /// <summary>
        /// Resets all six properties. The method is public, so calling it after loading discards
        /// the loaded values.
        /// </summary>
        public void Initialize()
        {
            try
            {
                this.IPAddress = "127.0.0.1";
                this.Port = 59909;
                this.PLCType = PLCType.None;
                this.WaitTimeout = 10;
                this.UsePythonApplication = false;
                this.PythonApplicationPLCPath = "";
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
    }
}
