/*
 * Packs version and device details into one object: three version strings plus a LADARInfo and a
 * TrackerInfo. The second constructor copies them from an API.Globals.SystemInfo, sending the
 * fields prefixed LD to LADARInfo and those prefixed LT, along with PersistenceLevelExists, to
 * TrackerInfo. Both constructors leave LADAR and Tracker non-null when they succeed, unlike the
 * null defaults used for object fields elsewhere in this namespace.
 */
using System;

namespace MeasurePro.Communication.APICommunication
{
    public class SystemInfo
    {
        public string MeasureProVersion { get; set; }

        /// <summary>
        /// LADARSDKVersion and TrackerSDKVersion are copied as text with no parsing.
        /// </summary>
        public string LADARSDKVersion { get; set; }

        public string TrackerSDKVersion { get; set; }

        public LADARInfo LADAR { get; set; }

        public TrackerInfo Tracker { get; set; }

        /// <summary>
        /// Versions start empty and the nested objects are created with their own empty defaults,
        /// so reads such as LADAR.SerialNumber are not null.
        /// </summary>
        public SystemInfo()
        {
            try
            {
                MeasureProVersion = string.Empty;
                LADARSDKVersion = string.Empty;
                TrackerSDKVersion = string.Empty;
                LADAR = new LADARInfo();
                Tracker = new TrackerInfo();
            }
            catch (Exception e)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {e.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
        }

        /// <summary>
        /// If info is null, the first read throws, the exception is logged, and every property of
        /// the new object stays null, including LADAR and Tracker.
        /// </summary>
        public SystemInfo(API.Globals.SystemInfo info)
        {
            try
            {
                MeasureProVersion = info.MeasureProVersion;
                LADARSDKVersion = info.LADARSDKVersion;
                TrackerSDKVersion = info.TrackerSDKVersion;
                // The four LD values go positionally to serial number, firmware, camera firmware
                // and digitizer firmware.
                LADAR = new LADARInfo(info.LDSerialNumber, info.LDFirmwareVersion, info.LDCameraFirmwareVersion, info.LDDigitizerFirmwareVersion);
                // PersistenceLevelExists becomes TrackerInfo.PersistenceLevel.
                Tracker = new TrackerInfo(info.LTSerialNumber, info.LTFirmwareVersion, info.LTAccessorySerialNumber, info.PersistenceLevelExists);
            }
            catch (Exception e)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {e.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
        }

        /// <summary>
        /// Serial number and three firmware strings for the LADAR device.
        /// </summary>
        public class LADARInfo
        {
            public string SerialNumber { get; set; }
            public string FirmwareVersion { get; set; }

            public string CameraFirmwareVersion { get; set; }

            public string DigitizerFirmwareVersion { get; set; }

            public LADARInfo()
            {
                try
                {
                    SerialNumber = string.Empty;
                    FirmwareVersion = string.Empty;
                    CameraFirmwareVersion = string.Empty;
                    DigitizerFirmwareVersion = string.Empty;
                }
                catch (Exception e)
                {
                    Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {e.Message}");
                    Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
                }
            }

            /// <summary>
            /// The second argument, omap, is stored as FirmwareVersion.
            /// </summary>
            public LADARInfo(string sn, string omap, string camera, string digitizer)
            {
                try
                {
                    SerialNumber = sn;
                    FirmwareVersion = omap;
                    CameraFirmwareVersion = camera;
                    DigitizerFirmwareVersion = digitizer;
                }
                catch (Exception e)
                {
                    Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {e.Message}");
                    Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
                }
            }
        }

        /// <summary>
        /// Serial number, firmware and accessory serial strings for the tracker, plus a
        /// PersistenceLevel flag.
        /// </summary>
        public class TrackerInfo
        {
            public string SerialNumber { get; set; }

            public string FirmwareVersion { get; set; }

            public string AccessorySerialNumber { get; set; }

            /// <summary>
            /// A flag taken from PersistenceLevelExists in the outer constructor; false by default.
            /// </summary>
            public bool PersistenceLevel { get; set; }

            public TrackerInfo()
            {
                try
                {
                    SerialNumber = string.Empty;
                    FirmwareVersion = string.Empty;
                    AccessorySerialNumber = string.Empty;
                    PersistenceLevel = false;
                }
                catch (Exception e)
                {
                    Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {e.Message}");
                    Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
                }
            }

            /// <summary>
            /// Stores its four arguments unchanged; null strings are kept as null.
            /// </summary>
            public TrackerInfo(string sn, string firmware, string accessory, bool level) {
                try
                {
                    SerialNumber = sn;
                    FirmwareVersion = firmware;
                    AccessorySerialNumber = accessory;
                    PersistenceLevel = level;
                }
                catch (Exception e)
                {
                    Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {e.Message}");
                    Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
                }
            }
        }
    }
}
