/*
 * Holds camera exposure limits and a device serial number, with defaults. A constructor reads them
 * from a Json.NET token, and GetJObject writes them back. Both constructors call Initialize first,
 * so any key missing from the token keeps its default. Keys are the property names through nameof,
 * so GetJObject's output fed back to the JToken constructor restores the same values.
 */
using MeasurePro.Utilities.ErrorHandle;
using Newtonsoft.Json.Linq;
using System;

namespace API.Globals
{
    [Serializable]
    public class RapidScanSettings : IAPISettings
    {
        public float RSCameraExposureMinValue { get; set; }
        public float RSCameraExposureMaxValue { get; set; }
        public string DeviceSerialNumber { get; set; }

        /// <summary>
        /// Sets defaults only; unlike the JToken constructor, it logs nothing.
        /// </summary>
        public RapidScanSettings()
        {
            Initialize();
        }

        public void Initialize()
        {
            try
            {
                RSCameraExposureMinValue = 0.1f;
                RSCameraExposureMaxValue = 10.0f;
                DeviceSerialNumber = "Default";
            }
            catch (Exception m)
            {
                LogError.logger.Error("Exception Message: " + m.Message);
                LogError.logger.Error("Exception Stack Trace: " + m.StackTrace);
            }
        }

        public RapidScanSettings(JToken val)
        {
            try
            {
                // Defaults must be set before the key checks, since each key is applied only when
                // found; a null val keeps all three defaults.
                Initialize();
                if (val != null)
                {
                    // A value that cannot convert throws, and the catch only logs. Keys read
                    // earlier stay loaded, and later ones keep their defaults.
                    if (val[nameof(RSCameraExposureMinValue)] != null)
                    {
                        RSCameraExposureMinValue = (float)val[nameof(RSCameraExposureMinValue)];
                    }
                    if (val[nameof(RSCameraExposureMaxValue)] != null)
                    {
                        RSCameraExposureMaxValue = (float)val[nameof(RSCameraExposureMaxValue)];
                    }
                    if (val[nameof(DeviceSerialNumber)] != null)
                    {
                        DeviceSerialNumber = (string)val[nameof(DeviceSerialNumber)];
                    }
                }
                // Logs the resulting state at Info, even when val was null.
                LogError.logger.Info(ToString());
            }
            catch (Exception m)
            {
                LogError.logger.Error("Exception Message: " + m.Message);
                LogError.logger.Error("Exception Stack Trace: " + m.StackTrace);
            }
        }

        /// <summary>
        /// Keys match the ones the JToken constructor reads, so the two form a round trip.
        /// </summary>
        public JObject GetJObject()
        {
            return new JObject()
            {
                { nameof(RSCameraExposureMinValue), RSCameraExposureMinValue },
                { nameof(RSCameraExposureMaxValue), RSCameraExposureMaxValue },
                { nameof(DeviceSerialNumber), DeviceSerialNumber },
            };
        }

        /// <summary>
        /// On an exception the error is logged and string.Empty returned instead of null.
        /// </summary>
        public override string ToString()
        {
            try
            {
                return $"RapidScanSettings:- DeviceSerialNumber:{DeviceSerialNumber}," +
                $"RSCameraExposureMinValue:{RSCameraExposureMinValue}," +
                $"RSCameraExposureMaxValue:{RSCameraExposureMaxValue}\n";
            }
            catch (Exception m)
            {
                LogError.logger.Error("Exception Message: " + m.Message);
                LogError.logger.Error("Exception Stack Trace: " + m.StackTrace);
            }
            return string.Empty;
        }
    }
}
