/*
 * Holds a startup-script flag and two script paths, and converts them to and from Json.NET
 * objects. The default, copy and JToken constructors call Initialize first and then overwrite
 * fields, so absent values stay false or empty. GetJObject writes exactly the three keys that the
 * JToken constructor reads. No enum is involved, so values are stored as plain JSON booleans and
 * strings with no extra quoting. Exceptions in the constructors and in ToString are logged instead
 * of thrown.
 */
using MeasurePro.Utilities.ErrorHandle;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Windows;

namespace API.Globals
{
    [Serializable]
    public class ScriptSettings : IAPISettings
    {

        public bool RunStartUpScript { get; set; }
        public string StartupScriptFilePath { get; set; }
        public string DefaultScriptPath { get; set; }

        public ScriptSettings()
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
        public ScriptSettings(ScriptSettings rhs)
        {
            try
            {
                Initialize();
                this.RunStartUpScript = rhs.RunStartUpScript;
                this.StartupScriptFilePath = rhs.StartupScriptFilePath;
                this.DefaultScriptPath = rhs.DefaultScriptPath;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// For example, {"RunStartUpScript": true} sets only the flag, and both paths remain empty
        /// strings. If a value cannot be converted, reading stops there, later keys keep their
        /// defaults, and the Info log line is skipped.
        /// </summary>
        public ScriptSettings(JToken val)
        {
            try
            {
                this.Initialize();

                if (val != null)
                {
                    if (val["RunStartUpScript"] != null)
                        this.RunStartUpScript = val["RunStartUpScript"].Value<bool>();
                    if (val["StartupScriptFilePath"] != null)
                        this.StartupScriptFilePath = val["StartupScriptFilePath"].Value<string>();
                    if (val["DefaultScriptPath"] != null)
                        this.DefaultScriptPath = val["DefaultScriptPath"].Value<string>();
                }
                LogError.logger.Info(this.ToString());
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }

        public JObject GetJObject()
        {
            // The collection initializer calls Add once for each pair. There is no try block, so
            // exceptions reach the caller.
            JObject jsonObject = new JObject
            {
                { "RunStartUpScript", this.RunStartUpScript },
                { "StartupScriptFilePath", this.StartupScriptFilePath },
                { "DefaultScriptPath", this.DefaultScriptPath }
            };

            return jsonObject;
        }

        /// <summary>
        /// The defaults give "Script Settings:- Run StartUp Script: False,StartupScriptFilePath:
        /// ,DefaultScriptPath: " followed by a newline. It returns an empty string if formatting
        /// throws.
        /// </summary>
        public override string ToString()
        {
            string printData = "";
            try
            {
                printData = string.Format("Script Settings:- Run StartUp Script: {0},StartupScriptFilePath: {1},DefaultScriptPath: {2} \n",
                  this.RunStartUpScript, this.StartupScriptFilePath, this.DefaultScriptPath);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return printData;


        }

        /// <summary>
        /// The paths default to empty strings, not null. The method is public, so calling it later
        /// clears all three values.
        /// </summary>
        public void Initialize()
        {
            try
            {
                this.RunStartUpScript = false;
                this.StartupScriptFilePath = string.Empty;
                this.DefaultScriptPath = string.Empty;

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
    }

}
