// Stand-in for api_csharp.lt.LaserTrackerInterface (laser tracker device SDK): a tracker that answers, keeps the beam position, level and settings it is given and reports them back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace api_csharp.lt
{
    public class LaserTrackerInterface
    {
        private static readonly float[] Identity = { 1, 0, 0, 0, 1, 0, 0, 0, 1 };
        private readonly object sync = new object();
        private bool connected;
        private string address, directory, accessoryPrmFile;
        private DateTime connectedAt;
        private TaskUpdateCallBackDelegate taskCallback;
        private Vector3 position;
        private Vector3 lastDelivered;
        private readonly List<Vector3> targets = new List<Vector3>();
        private OperationMode mode = OperationMode.IDLE;
        private float[] virtualLevel = (float[])Identity.Clone();
        private bool fsbsDone;
        private MeasurementCallBackDelegate measurementCallback;
        private object measurementParam;
        private bool stableMode;
        private float spatialDistance = -1;
        private Timer temporalTimer;
        private MeasurementCallbackProbeDelegate probeCallback;
        private object probeParam;
        private MeasurementCallbackTTLDelegate ttlCallback;
        private object ttlParam;
        private MeasurementCallBack6DDelegate sixDCallback;
        private object sixDParam;
        private ScanLineDataCallbackDelegate scanCallback;
        private StylusChangeCallbackDelegate stylusCallback;
        private ProbeSmartButtonCallbackDelegate smartButtonCallback;

        /// <summary>The accessory attached to this tracker (none unless set).</summary>
        public AccessoryModel Accessory { get; set; } = AccessoryModel.AccessoryModelNone;
        public DeviceModel Model { get; set; } = DeviceModel.RADIANPRO;
        /// <summary>Readings of the weather station; the reference atmosphere unless set.</summary>
        public WeatherStationInfo Weather { get; set; } = new WeatherStationInfo { air_temperature = 20f, air_pressure = 1013.25f, air_humidity = 50f };
        /// <summary>Where Home puts the target (the home nest), in the tracker frame.</summary>
        public Vector3 HomeNest { get; set; }
        /// <summary>Pitch, yaw and roll of the 6-D accessory (STS); level unless set.</summary>
        public RotationAngles AccessoryOrientation { get; set; }
        public bool CameraSearch { get; private set; }
        public SmrSize Smr { get; private set; } = SmrSize.SE_SMRSIZE_1_PT_5_INCH;

        public ErrorType SetDirectory(string path)
        {
            if (string.IsNullOrEmpty(path)) return ErrorType.ErrorInvalidParameter;
            directory = path;
            return ErrorType.NO_ERROR;
        }

        /// <summary>Connects; the result comes later through the task callback as TaskConnect.</summary>
        public ErrorType Connect(string ip, string ixtevioIp, TaskUpdateCallBackDelegate callback, IntPtr window, string parameterPath, string trackerFolder)
        {
            if (string.IsNullOrEmpty(ip)) return ErrorType.ErrorInvalidParameter;
            lock (sync)
            {
                address = ip;
                taskCallback = callback;
                connected = true;
                connectedAt = DateTime.UtcNow;
                mode = OperationMode.IDLE;
                targets.Clear();
            }
            return RunTask(TaskMode.TaskConnect, () => ErrorType.NO_ERROR);
        }

        public ErrorType Disconnect()
        {
            if (!connected) return ErrorType.ErrorNotConnected;
            StopMeasurement();
            StopTTLMeasurement();
            StopIscan3dScanning();
            lock (sync) { connected = false; mode = OperationMode.IDLE; }
            return ErrorType.NO_ERROR;
        }

        public bool IsDeviceConnected() => connected;

        public DeviceInformation GetDeviceInformation()
        {
            if (!connected) return null;
            return new DeviceInformation
            {
                serial_number = Model + "-" + address,
                accessory_serial_number = Accessory == AccessoryModel.AccessoryModelNone ? "" : Accessory + "-" + address,
                device_firmware_version = Version,
                camera_firmware_version = Version,
                accessory_model = Accessory,
                device_model = Model,
            };
        }

        private static string Version => typeof(LaserTrackerInterface).Assembly.GetName().Version.ToString();

        public ErrorType GetSdkVersionNumber(out string version)
        {
            version = Version;
            return ErrorType.NO_ERROR;
        }

        public ErrorType GetErrorMessage(ErrorType error, out string message)
        {
            switch (error)
            {
                case ErrorType.NO_ERROR: message = "No error."; break;
                case ErrorType.ET_FAILED: message = "The operation failed."; break;
                case ErrorType.ErrorNotConnected: message = "The tracker is not connected."; break;
                case ErrorType.ErrorInvalidParameter: message = "A parameter is not valid."; break;
                case ErrorType.ErrorSMRNotFound: message = "No target is locked on."; break;
                case ErrorType.ErrorScanStopped: message = "The measurement was stopped."; break;
                case ErrorType.ErrorProbePRMNotFound: message = "The probe parameter file was not found."; break;
                case ErrorType.LTDriver_ERR_ALIGNMENT_OFF: message = "The tracker alignment is off."; break;
                case ErrorType.ErrorNoMeasurementRunning: message = "The needed measurement has not been made."; break;
                case ErrorType.ErrorNotAvailable: message = "Not available on this tracker or its accessory."; break;
                default: message = "Undefined instrument error " + (int)error + "."; break;
            }
            return ErrorType.NO_ERROR;
        }

        public ErrorType GetRealTimeData(out RealTimeInfo info)
        {
            info = new RealTimeInfo();
            if (!connected) return ErrorType.ErrorNotConnected;
            lock (sync)
            {
                bool tracking = mode == OperationMode.TRACK;
                double distance = Math.Sqrt(position.x * position.x + position.y * position.y + position.z * position.z);
                info.x = position.x; info.y = position.y; info.z = position.z;
                info.distance = (float)distance;
                info.az = (float)(Math.Atan2(position.y, position.x) * 180 / Math.PI);
                info.el = distance == 0 ? 0 : (float)(Math.Asin(position.z / distance) * 180 / Math.PI);
                info.operation_mode = mode;
                info.is_tracking = info.is_measurement_valid = tracking;
                info.is_warmed_up = true;
                info.body_temperature = Weather.air_temperature;
                info.battery_status = 100;
                info.timestamp = (ulong)(DateTime.UtcNow - connectedAt).TotalMilliseconds;
                info.diagnostic_info.laser_intensity = info.diagnostic_info.adm_intensity = tracking ? 1f : 0f;
                bool onProbe = tracking && IsProbe(Accessory);
                info.vp2_info.is_locked_on = onProbe;
                if (onProbe) info.vp2_info.tip_position = position;
                bool onSts = tracking && IsSts(Accessory);
                info.sts_info.is_sts_tracking = info.sts_info.is_sts_data_available = onSts;
                if (onSts)
                {
                    info.sts_info.sts_az = info.az; info.sts_info.sts_el = info.el;
                    info.sts_info.pitch = AccessoryOrientation.pitch; info.sts_info.yaw = AccessoryOrientation.yaw; info.sts_info.roll = AccessoryOrientation.roll;
                }
            }
            return ErrorType.NO_ERROR;
        }

        public ErrorType GetWeatherStationData(ref WeatherStationInfo info)
        {
            if (!connected) return ErrorType.ErrorNotConnected;
            info = Weather;
            return ErrorType.NO_ERROR;
        }

        /// <summary>Fills the list with the row-major 3x3 virtual level matrix.</summary>
        public ErrorType GetVirtualLevelMatrix(List<float> matrix)
        {
            if (matrix == null) return ErrorType.ErrorInvalidParameter;
            if (!connected) return ErrorType.ErrorNotConnected;
            lock (sync) { matrix.Clear(); matrix.AddRange(virtualLevel); }
            return ErrorType.NO_ERROR;
        }

        public ErrorType SetVirtualLevelMatrix(IList<float> matrix)
        {
            if (matrix == null || matrix.Count != 9) return ErrorType.ErrorInvalidParameter;
            if (!connected) return ErrorType.ErrorNotConnected;
            lock (sync) { matrix.CopyTo(virtualLevel, 0); }
            return ErrorType.NO_ERROR;
        }

        /// <summary>Levels the tracker (this one stands level); reported as TaskVirtualLevel.</summary>
        public ErrorType VirtualLevel() => RunTask(TaskMode.TaskVirtualLevel, () =>
        {
            lock (sync) virtualLevel = (float[])Identity.Clone();
            return ErrorType.NO_ERROR;
        });

        /// <summary>Sends the beam to the home nest and locks on; reported as TaskHoming.</summary>
        public ErrorType Home(SmrSize smrSize) => RunTask(TaskMode.TaskHoming, () =>
        {
            Smr = smrSize;
            MoveTo(HomeNest, OperationMode.TRACK);
            LockedOn(HomeNest);
            return ErrorType.NO_ERROR;
        });

        /// <summary>Turns the beam by az and el degrees about the tracker, keeping the distance; reported as TaskJoggingByAzEl.</summary>
        public ErrorType JogBy(float az, float el, bool matchTarget) => RunTask(TaskMode.TaskJoggingByAzEl, () =>
        {
            Vector3 p;
            lock (sync) p = position;
            double r = Math.Sqrt(p.x * p.x + p.y * p.y + p.z * p.z);
            double azimuth = Math.Atan2(p.y, p.x) + az * Math.PI / 180;
            double elevation = (r == 0 ? 0 : Math.Asin(p.z / r)) + el * Math.PI / 180;
            var moved = new Vector3
            {
                x = (float)(r * Math.Cos(elevation) * Math.Cos(azimuth)),
                y = (float)(r * Math.Cos(elevation) * Math.Sin(azimuth)),
                z = (float)(r * Math.Sin(elevation)),
            };
            MoveTo(moved, matchTarget ? OperationMode.TRACK : OperationMode.POSITION);
            return ErrorType.NO_ERROR;
        });

        /// <summary>Points the beam at a point and locks on to the target there; reported as TaskPointTo.</summary>
        public ErrorType PointToCartesian(Vector3 point) => RunTask(TaskMode.TaskPointTo, () =>
        {
            MoveTo(point, OperationMode.TRACK);
            LockedOn(point);
            return ErrorType.NO_ERROR;
        });

        public ErrorType AbortProcedure() => connected ? ErrorType.NO_ERROR : ErrorType.ErrorNotConnected;

        public ErrorType EnableCameraSearch(bool enable)
        {
            if (!connected) return ErrorType.ErrorNotConnected;
            CameraSearch = enable;
            return ErrorType.NO_ERROR;
        }

        public bool IsBeamLockedOnAcc() => connected && mode == OperationMode.TRACK && Accessory != AccessoryModel.AccessoryModelNone;

        /// <summary>Measures the locked-on target once.</summary>
        public ErrorType GetSinglePointMeasurement(double averagingTime, ref Vector3 point, ref float rms)
        {
            ErrorType state = Tracking();
            if (state != ErrorType.NO_ERROR) return state;
            lock (sync) point = position;
            rms = 0;
            return ErrorType.NO_ERROR;
        }

        /// <summary>Reports each new resting place of the target: Moving, DataCollected, then the complete point.</summary>
        public ErrorType StartStablePointMeasurement(double averagingTime, MeasurementCallBackDelegate callback, object param, StablePointDataCollectionCriteria criteria)
        {
            if (callback == null) return ErrorType.ErrorInvalidParameter;
            return StartMeasurement(callback, param, stable: true, spatial: -1, temporalMs: 0);
        }

        /// <summary>Measures every target the beam has locked on since connecting (home nest, Point To), then ends with ErrorScanStopped.</summary>
        public ErrorType StartMultiSmrMeasurement(double averagingTime, MeasurementCallBackDelegate callback, object param)
        {
            if (callback == null) return ErrorType.ErrorInvalidParameter;
            ErrorType state = Tracking();
            if (state != ErrorType.NO_ERROR) return state;
            Vector3[] found;
            Vector3 p;
            lock (sync) { found = targets.Count > 0 ? targets.ToArray() : new[] { position }; p = position; }
            ThreadPool.QueueUserWorkItem(_ =>
            {
                foreach (Vector3 target in found)
                    callback(new MeasurementResult { error_code = ErrorType.NO_ERROR, measured_point = target }, param);
                callback(new MeasurementResult { error_code = ErrorType.ErrorScanStopped, measured_point = p }, param);
            });
            return ErrorType.NO_ERROR;
        }

        /// <summary>Reports a point each time the target has moved at least distance from the last one.</summary>
        public ErrorType StartSpatialDynamicMeasurement(float distance, MeasurementCallBackDelegate callback)
        {
            if (callback == null || distance < 0) return ErrorType.ErrorInvalidParameter;
            return StartMeasurement(callback, null, stable: false, spatial: distance, temporalMs: 0);
        }

        /// <summary>Reports the target every intervalMs milliseconds.</summary>
        public ErrorType StartTemporalDynamicMeasurement(uint intervalMs, MeasurementCallBackDelegate callback)
        {
            if (callback == null || intervalMs == 0) return ErrorType.ErrorInvalidParameter;
            return StartMeasurement(callback, null, stable: false, spatial: -1, temporalMs: intervalMs);
        }

        /// <summary>Measures position and orientation of the 6-D accessory (STS) once.</summary>
        public ErrorType Get6DSinglePointMeasurement(double averagingTime, ref Vector3 point, ref RotationAngles angles, ref float rms)
        {
            ErrorType state = Tracking();
            if (state != ErrorType.NO_ERROR) return state;
            if (!IsSts(Accessory)) return ErrorType.ErrorNotAvailable;
            lock (sync) point = position;
            angles = AccessoryOrientation;
            rms = 0;
            return ErrorType.NO_ERROR;
        }

        /// <summary>Reports the 6-D accessory (STS) each time it moves.</summary>
        public ErrorType Start6DDynamicMeasurement(double interval, MeasurementCallBack6DDelegate callback, object param)
        {
            if (callback == null || interval <= 0) return ErrorType.ErrorInvalidParameter;
            if (!connected) return ErrorType.ErrorNotConnected;
            if (!IsSts(Accessory)) return ErrorType.ErrorNotAvailable;
            lock (sync) { sixDCallback = callback; sixDParam = param; }
            return ErrorType.NO_ERROR;
        }

        public ErrorType StartSinglePointProbeMeasurement(double averagingTime, MeasurementCallbackProbeDelegate callback, object param) => StartProbe(callback, param);

        public ErrorType StartSpatialDynamicProbeMeasurement(float distance, MeasurementCallbackProbeDelegate callback, object param) => StartProbe(callback, param);

        /// <summary>Takes one probe reading and hands it to the probe measurement callback.</summary>
        public ErrorType TriggerProbeMeasurement()
        {
            MeasurementCallbackProbeDelegate callback;
            object param;
            Vector3 tip;
            lock (sync) { callback = probeCallback; param = probeParam; tip = position; }
            if (callback == null) return ErrorType.ErrorNoMeasurementRunning;
            ErrorType state = Tracking();
            if (state != ErrorType.NO_ERROR) return state;
            var result = new MeasurementResultProbe
            {
                error_code = ErrorType.NO_ERROR,
                tip_position = tip,
                rotation_matrix = (float[])Identity.Clone(),
                direction_vector = new Vector3 { z = 1 },
            };
            ThreadPool.QueueUserWorkItem(_ => callback(result, param));
            return ErrorType.NO_ERROR;
        }

        public ErrorType StopMeasurement()
        {
            if (!connected) return ErrorType.ErrorNotConnected;
            lock (sync)
            {
                measurementCallback = null;
                probeCallback = null;
                sixDCallback = null;
                stableMode = false;
                spatialDistance = -1;
                temporalTimer?.Dispose();
                temporalTimer = null;
            }
            return ErrorType.NO_ERROR;
        }

        /// <summary>Through-the-lens measurement: reports the target each time it moves.</summary>
        public ErrorType StartTTLMeasurement(MeasurementCallbackTTLDelegate callback, object param)
        {
            if (callback == null) return ErrorType.ErrorInvalidParameter;
            if (!connected) return ErrorType.ErrorNotConnected;
            lock (sync) { ttlCallback = callback; ttlParam = param; }
            return ErrorType.NO_ERROR;
        }

        public ErrorType StopTTLMeasurement()
        {
            if (!connected) return ErrorType.ErrorNotConnected;
            lock (sync) ttlCallback = null;
            return ErrorType.NO_ERROR;
        }

        /// <summary>Needs a scanner accessory; scan lines come from what the scanner sees.</summary>
        public ErrorType StartIscan3dScanning(ScanSettings settings, ScanLineDataCallbackDelegate callback, object param)
        {
            if (callback == null || settings.camera_exposure_value < 0) return ErrorType.ErrorInvalidParameter;
            if (!connected) return ErrorType.ErrorNotConnected;
            if (Accessory != AccessoryModel.iScan3D && Accessory != AccessoryModel.ACC_STS_EISCAN) return ErrorType.ErrorNotAvailable;
            lock (sync) scanCallback = callback;
            return ErrorType.NO_ERROR;
        }

        public ErrorType StopIscan3dScanning()
        {
            if (!connected) return ErrorType.ErrorNotConnected;
            lock (sync) scanCallback = null;
            return ErrorType.NO_ERROR;
        }

        public ErrorType RegisterForStylusChangeNotification(StylusChangeCallbackDelegate callback, object param)
        {
            if (callback == null) return ErrorType.ErrorInvalidParameter;
            stylusCallback = callback;
            return ErrorType.NO_ERROR;
        }

        public ErrorType RegisterForProbeSmartButtonNotification(ProbeSmartButtonCallbackDelegate callback, object param)
        {
            if (callback == null) return ErrorType.ErrorInvalidParameter;
            smartButtonCallback = callback;
            return ErrorType.NO_ERROR;
        }

        /// <summary>Front-sight/back-sight check; reported as TaskRunFSBS.</summary>
        public ErrorType PerformFrontsightBacksightCheck() => RunTask(TaskMode.TaskRunFSBS, () =>
        {
            ErrorType state = Tracking();
            if (state == ErrorType.NO_ERROR) fsbsDone = true;
            return state;
        });

        /// <summary>Differences of the last check; this tracker's two faces agree.</summary>
        public ErrorType GetFrontsightBacksightResults(ref float diffAz, ref float diffEl, ref bool isWithinTolerance)
        {
            if (!fsbsDone) return ErrorType.ErrorNoMeasurementRunning;
            diffAz = 0;
            diffEl = 0;
            isWithinTolerance = true;
            return ErrorType.NO_ERROR;
        }

        public ErrorType SetAccessoryPrmFile(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) return ErrorType.ErrorProbePRMNotFound;
            accessoryPrmFile = path;
            return ErrorType.NO_ERROR;
        }

        /// <summary>The vendor's windows are not part of this stand-in.</summary>
        public ErrorType OpenIxtevioControlWindow() => ErrorType.ErrorNotAvailable;
        public ErrorType OpenProbeCalibrationWindow() => ErrorType.ErrorNotAvailable;
        public ErrorType OpenQvcCalibrationWindow() => ErrorType.ErrorNotAvailable;
        public ErrorType OpenWirelessConfigurationWindow() => ErrorType.ErrorNotAvailable;

        private static bool IsProbe(AccessoryModel accessory) => accessory == AccessoryModel.AccessoryModelProbe || accessory == AccessoryModel.ACC_VANTAGE_EISCAN_MODEL;

        private static bool IsSts(AccessoryModel accessory) => accessory == AccessoryModel.ACC_STS || accessory == AccessoryModel.ACC_STS_EISCAN;

        private ErrorType Tracking()
        {
            if (!connected) return ErrorType.ErrorNotConnected;
            return mode == OperationMode.TRACK ? ErrorType.NO_ERROR : ErrorType.ErrorSMRNotFound;
        }

        /// <summary>Runs a procedure in the background and reports it through the task callback.</summary>
        private ErrorType RunTask(TaskMode task, Func<ErrorType> work)
        {
            if (!connected) return ErrorType.ErrorNotConnected;
            TaskUpdateCallBackDelegate callback = taskCallback;
            ThreadPool.QueueUserWorkItem(_ =>
            {
                ErrorType error = work();
                callback?.Invoke(new TaskResult { task = task, success = error == ErrorType.NO_ERROR, error_code = error }, null);
            });
            return ErrorType.NO_ERROR;
        }

        private ErrorType StartMeasurement(MeasurementCallBackDelegate callback, object param, bool stable, float spatial, uint temporalMs)
        {
            if (!connected) return ErrorType.ErrorNotConnected;
            lock (sync)
            {
                temporalTimer?.Dispose();
                temporalTimer = null;
                measurementCallback = callback;
                measurementParam = param;
                stableMode = stable;
                spatialDistance = spatial;
                lastDelivered = position;
                if (temporalMs > 0)
                    temporalTimer = new Timer(_ => DeliverCurrent(), null, temporalMs, temporalMs);
            }
            return ErrorType.NO_ERROR;
        }

        private ErrorType StartProbe(MeasurementCallbackProbeDelegate callback, object param)
        {
            if (callback == null) return ErrorType.ErrorInvalidParameter;
            if (!connected) return ErrorType.ErrorNotConnected;
            if (!IsProbe(Accessory)) return ErrorType.ErrorNotAvailable;
            lock (sync) { probeCallback = callback; probeParam = param; }
            return ErrorType.NO_ERROR;
        }

        private void DeliverCurrent()
        {
            MeasurementCallBackDelegate callback;
            object param;
            Vector3 p;
            lock (sync) { callback = measurementCallback; param = measurementParam; p = position; if (mode != OperationMode.TRACK) return; }
            callback?.Invoke(new MeasurementResult { error_code = ErrorType.NO_ERROR, measured_point = p }, param);
        }

        /// <summary>Keeps a target the beam locked on to, once per place.</summary>
        private void LockedOn(Vector3 p)
        {
            lock (sync) if (!targets.Contains(p)) targets.Add(p);
        }

        /// <summary>Moves the beam and tells the running measurements about the new target position.</summary>
        private void MoveTo(Vector3 p, OperationMode newMode)
        {
            MeasurementCallBackDelegate callback;
            MeasurementCallbackTTLDelegate ttl;
            MeasurementCallBack6DDelegate sixD;
            object param, ttlP, sixDP;
            bool stable, spatialDue;
            lock (sync)
            {
                position = p;
                mode = newMode;
                callback = measurementCallback; param = measurementParam; ttl = ttlCallback; ttlP = ttlParam; sixD = sixDCallback; sixDP = sixDParam;
                stable = stableMode;
                double dx = p.x - lastDelivered.x, dy = p.y - lastDelivered.y, dz = p.z - lastDelivered.z;
                spatialDue = spatialDistance >= 0 && Math.Sqrt(dx * dx + dy * dy + dz * dz) >= spatialDistance;
                if (spatialDue || stable) lastDelivered = p;
            }
            if (newMode != OperationMode.TRACK) return;
            if (callback != null && stable)
            {
                callback(new MeasurementResult { error_code = ErrorType.NO_ERROR, measured_point = p, stable_point_collection_state = StablePointCollectionState.Moving }, param);
                callback(new MeasurementResult { error_code = ErrorType.NO_ERROR, measured_point = p, stable_point_collection_state = StablePointCollectionState.DataCollected }, param);
                callback(new MeasurementResult { error_code = ErrorType.NO_ERROR, measured_point = p, stable_point_collection_state = StablePointCollectionState.STABLEPOINT_COLLECTION_COMPLETE }, param);
            }
            else if (callback != null && spatialDue)
            {
                callback(new MeasurementResult { error_code = ErrorType.NO_ERROR, measured_point = p }, param);
            }
            ttl?.Invoke(new MeasurementResultTTL { error_code = ErrorType.NO_ERROR, measured_point = p }, ttlP);
            sixD?.Invoke(new MeasurementResult6D { error_code = ErrorType.NO_ERROR, position = p, orientation = AccessoryOrientation }, sixDP);
        }
    }
}
