/*
 * Holds a display name length limit and a settings-window border brush, filled with defaults by
 * Initialize and optionally overridden from a JSON token. Only NameMaxCharacterLimit is read from
 * JSON and written back by GetJObject, so the brush keeps whatever Initialize or a later setter
 * assigned.
 */
using MeasurePro.Utilities.ErrorHandle;
using Newtonsoft.Json.Linq;

namespace API.Globals
{
    [System.Serializable]
    public class DisplaySettings : IAPISettings
    {
        public int NameMaxCharacterLimit { get; set; }
        public System.Windows.Media.Brush RectangleBorderForSettingsWindowStrokeBrushColor { get; set; }
        public DisplaySettings()
        {
            Initialize();
        }
        public void Initialize()
        {
            try
            {
                // The default of 25 is kept whenever the JSON token is null or lacks this key.
                this.NameMaxCharacterLimit = 25;
                this.RectangleBorderForSettingsWindowStrokeBrushColor = System.Windows.Media.Brushes.DarkGreen;
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Runs Initialize before reading, so a null token or a missing key leaves the default. A
        /// value that cannot convert to int throws before the assignment; the catch logs it and the
        /// default stays in place.
        /// </summary>
        public DisplaySettings(JToken val)
        {
            try
            {
                Initialize();
                if (val != null)
                {
                    if (val["NameMaxCharacterLimit"] != null)
                    {this.NameMaxCharacterLimit = val["NameMaxCharacterLimit"].Value<int>();
                    }
                }
                LogError.logger.Info(ToString());
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// With defaults this produces {"NameMaxCharacterLimit": 25}, the same key the JSON
        /// constructor reads, so the value survives a save and load.
        /// </summary>
        public JObject GetJObject()
        {
            JObject jo = new JObject
            {
                { "NameMaxCharacterLimit", NameMaxCharacterLimit }
            };
            return jo;
        }

        public override string ToString()
        {
            try
            {
                return string.Format("DisplaySettings:- NameMaxCharacterLimit:{0} \n", NameMaxCharacterLimit);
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
