/*
 * Carries one named setting with an untyped value and a separate type name string, as a plain data
 * object whose constructors log and swallow any exception.
 */
using System;

namespace MeasurePro.Communication.APICommunication
{
    public class SystemSetting
    {
        public string SettingName { get; set; }
        /// <summary>
        /// Held as object; nothing here converts it or checks it against SettingType.
        /// </summary>
        public object SettingValue { get; set; }

        public string SettingType { get; set; }

        /// <summary>
        /// Name and type start empty and the value starts null.
        /// </summary>
        public SystemSetting()
        {
            try
            {
                SettingName = string.Empty;
                SettingValue = null;
                SettingType = string.Empty;
            }
            catch (Exception e)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {e.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
        }

        /// <summary>
        /// Stores all three arguments unchanged.
        /// </summary>
        public SystemSetting(string name, object value, string type)
        {
            try
            {
                SettingName = name;
                SettingValue = value;
                SettingType = type;
            }
            catch (Exception e)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {e.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
        }
    }
}
