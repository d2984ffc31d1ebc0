/*
 * Holds scanner settings: a set of defaults, a loader that reads them from a Json.NET token, and a
 * writer that turns them back into a JObject. Both constructors call Initialize first, so every
 * value starts at its default. The JToken constructor then overwrites only the keys it finds.
 * GetJObject writes the same keys back, so its output fed to the JToken constructor restores the
 * same values. The key for each property is its own name, taken through nameof.
 */
using MeasurePro.Wrappers;
using MeasurePro.Utilities.ErrorHandle;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;


namespace API.Globals
{
    /// <summary>
    /// Each key comes from nameof on the property, so renaming a property changes the key that is
    /// both written and read; JSON saved under the old name would then load that value as its
    /// default.
    /// </summary>
    [Serializable]
    public class IScanSettings : IAPISettings
    {
        public string ScannerSerialNumber { get; set; }
        public bool ScannerOrTracker { get; set; }
        public float Resolution { get; set; }
        public float Exposure { get; set; }
        public emScannerLaserType ScannerLaserType { get; set; }
        public bool Marker3 { get; set; }
        public bool Marker6 { get; set; }
        public bool Marker12 { get; set; }
        public bool DistanceAlarmOnOff { get; set; }

        /// <summary>
        /// Fills defaults only; unlike the JToken constructor, it writes nothing to the log.
        /// </summary>
        public IScanSettings()
        {
            Initialize();
        }

        /// <summary>
        /// Resets every property to its default, and so defines the value of any key missing from
        /// loaded JSON. Calling it on an existing instance discards whatever was loaded.
        /// </summary>
        public void Initialize()
        {
            try
            {
                ScannerSerialNumber = "Default";
                ScannerOrTracker = true;
                Resolution = 0.5f;
                Exposure = 1.0f;
                ScannerLaserType = emScannerLaserType.Cross;
                Marker3 = false;
                Marker6 = true;
                Marker12 = false;
                DistanceAlarmOnOff = true;
            }
            catch (Exception m)
            {
                LogError.logger.Error("Exception Message: " + m.Message);
                LogError.logger.Error("Exception Stack Trace: " + m.StackTrace);
            }
        }

        public IScanSettings(JToken val)
        {
            try
            {
                // Defaults must be set before the key checks, because each key is applied only
                // when present; with val null the object keeps every default.
                Initialize();
                if (val != null)
                {
                    // A missing key makes the indexer return null, and that key is skipped. A
                    // present value that cannot convert to the property type throws; the catch
                    // only logs, so keys read before it keep their loaded values and later ones
                    // stay at defaults.
                    if (val[nameof(ScannerSerialNumber)] != null)
                    {
                        ScannerSerialNumber = (string)val[nameof(ScannerSerialNumber)];
                    }
                    if (val[nameof(ScannerOrTracker)] != null)
                    {
                        ScannerOrTracker = (bool)val[nameof(ScannerOrTracker)];
                    }
                    if (val[nameof(Resolution)] != null)
                    {
                        Resolution = (float)val[nameof(Resolution)];
                    }
                    if (val[nameof(Exposure)] != null)
                    {
                        Exposure = (float)val[nameof(Exposure)];
                    }
                    if (val[nameof(ScannerLaserType)] != null)
                    {
                        // The stored value is itself JSON text. GetJObject writes the enum through
                        // SerializeObject with StringEnumConverter, so Cross is held as the string
                        // "\"Cross\"" including its quotes, and DeserializeObject parses that text
                        // back into the enum.
                        ScannerLaserType = JsonConvert.DeserializeObject<emScannerLaserType>(
                            (string)val[nameof(ScannerLaserType)]
                            );
                    }
                    if (val[nameof(Marker3)] != null)
                    {
                        Marker3 = (bool)val[nameof(Marker3)];
                    }
                    if (val[nameof(Marker6)] != null)
                    {
                        Marker6 = (bool)val[nameof(Marker6)];
                    }
                    if (val[nameof(Marker12)] != null)
                    {
                        Marker12 = (bool)val[nameof(Marker12)];
                    }
                    if (val[nameof(DistanceAlarmOnOff)] != null)
                    {
                        DistanceAlarmOnOff = (bool)val[nameof(DistanceAlarmOnOff)];
                    }
                }
                // Logs the final state at Info, also when val was null and only defaults apply.
                LogError.logger.Info(ToString());
            }
            catch (Exception m)
            {
                LogError.logger.Error("Exception Message: " + m.Message);
                LogError.logger.Error("Exception Stack Trace: " + m.StackTrace);
            }
        }

        public JObject GetJObject()
        {
            var value = new JObject();
            value.Add(nameof(ScannerSerialNumber), ScannerSerialNumber);
            value.Add(nameof(ScannerOrTracker), ScannerOrTracker);
            value.Add(nameof(Resolution), Resolution);
            value.Add(nameof(Exposure), Exposure);
            // Stores the quoted JSON text for the enum rather than a bare name or number; the
            // JToken constructor expects exactly that form.
            value.Add(nameof(ScannerLaserType), JsonConvert.SerializeObject(ScannerLaserType, new StringEnumConverter()));
            value.Add(nameof(Marker3), Marker3);
            value.Add(nameof(Marker6), Marker6);
            value.Add(nameof(Marker12), Marker12);
            value.Add(nameof(DistanceAlarmOnOff), DistanceAlarmOnOff);
            return value;
        }

        /// <summary>
        /// On an exception the error is logged and string.Empty returned, so the constructor's log
        /// call never receives null.
        /// </summary>
        public override string ToString()
        {
            try
            {
                return $"IScanSettings:- Resolution:{Resolution}," +
                        $"Exposure:{Exposure},ScannerLaserType:{ScannerLaserType.ToString()}," +
                        $"ScannerSerialNumber:{ScannerSerialNumber}," +
                        $"DistanceAlarmOnOff:{DistanceAlarmOnOff}," +
                        $"Marker3:{Marker3}," +
                        $"Marker6:{Marker6}," +
                        $"Marker12:{Marker12}," +
                        $"ScannerOrTracker:{ScannerOrTracker}\n";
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
