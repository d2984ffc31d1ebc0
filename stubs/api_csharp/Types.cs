// Stand-in for the types of the laser tracker SDK api_csharp.lt (device SDK): results, enums and callbacks as MeasurePro uses them.
using System;

namespace api_csharp.lt
{
    /// <summary>Status codes; the names the SDK versions use for success all mean 0.</summary>
    public enum ErrorType
    {
        NO_ERROR = 0, ERROR_NO_ERROR = 0, ErrorNone = 0, ET_NONE = 0, SE_OK = 0, BSTATUS_OK = 0,
        ET_FAILED = 1, BSTATUS_FAIL = 1,
        SE_INSTRUMENT_UNDEFINED_ERROR = 2,
        ErrorNotConnected = 3,
        ErrorInvalidParameter = 4,
        ErrorSMRNotFound = 5,
        ErrorScanStopped = 6,
        ErrorProbePRMNotFound = 7,
        LTDriver_ERR_ALIGNMENT_OFF = 8,
        ErrorNoMeasurementRunning = 9,
        ErrorNotAvailable = 10,
    }

    public enum OperationMode { IDLE = 0, POSITION = 1, SEARCH = 2, ACQUIRE = 3, TRACK = 4, VCI_MODE = 5 }

    public enum TaskMode { TaskConnect, TaskVirtualLevel, TaskHoming, TaskJoggingByRelativeXYZ, TaskJoggingByAzEl, TaskPointTo, TaskRunFSBS }

    /// <summary>Accessory on the tracker; names for the same accessory share a value.</summary>
    public enum AccessoryModel
    {
        AccessoryModelNone = 0, ACC_UNKNOWN = 0,
        AccessoryModelProbe = 1, ACC_VANTAGE_MODEL = 1, ProbeCarriageMini = 1, vProbe = 1,
        ACC_VANTAGE_EISCAN_MODEL = 2, iScan3D = 2,
        ACC_STS = 3, Sts1 = 3, STS1 = 3, StatuScan = 3,
        ACC_STS_EISCAN = 4, Sts2 = 4, STS2 = 4, StatuScanInEx = 4,
        I360 = 5,
    }

    public enum DeviceModel
    {
        RADIAN = 0, GEN3 = 1, RADIANPLUS = 2, RADIANPRO = 3, RADIANPROPLUS = 4, INTELLIGENTLASERTRACKER = 5,
        API_RADIAN_PLUS_DEVICE_TYPE = RADIANPLUS, API_RADIAN_PRO_DEVICE_TYPE = RADIANPRO, API_PAPA_DEVICE_TYPE = INTELLIGENTLASERTRACKER,
    }

    public enum SmrSize { SE_SMRSIZE_0_PT_5_INCH = 0, SE_SMRSIZE_0_PT_875_INCH = 1, SE_SMRSIZE_1_PT_5_INCH = 2 }

    public enum StablePointCollectionState { STABLEPOINT_NO_POINTS = 0, Moving = 1, DataCollected = 2, STABLEPOINT_COLLECTION_COMPLETE = 3 }

    public struct Vector3
    {
        public float x, y, z;
    }

    public struct TaskResult
    {
        public TaskMode task;
        public bool success;
        public ErrorType error_code;
    }

    public struct MeasurementResult
    {
        public ErrorType error_code;
        public Vector3 measured_point;
        public float rms_error;
        public StablePointCollectionState stable_point_collection_state;
    }

    public struct MeasurementResultProbe
    {
        public ErrorType error_code;
        public Vector3 tip_position;
        /// <summary>Row-major 3x3 rotation of the probe.</summary>
        public float[] rotation_matrix;
        public Vector3 direction_vector;
    }

    public struct MeasurementResultTTL
    {
        public ErrorType error_code;
        public Vector3 measured_point;
    }

    public struct RotationAngles
    {
        public float pitch, yaw, roll;
    }

    public struct MeasurementResult6D
    {
        public ErrorType error_code;
        public Vector3 position;
        public RotationAngles orientation;
    }

    public class ScanLineData
    {
        public int points_size;
        public Vector3[] points = new Vector3[0];
        public Vector3 direction_vector;
    }

    public struct ScanSettings
    {
        public float camera_exposure_value;
    }

    public struct ProbeStylusDetails
    {
        public float diameter, length;
        public string id;
    }

    public struct StablePointDataCollectionCriteria
    {
        public uint distance_buffer_size;
        public float distance_error_moving, distance_error_stable;
    }

    public struct WeatherStationInfo
    {
        public float air_temperature, air_pressure, air_humidity;
    }

    public struct DiagnosticInfo
    {
        public float laser_intensity, adm_intensity;
    }

    public struct StsInfo
    {
        public bool is_sts_tracking, is_sts_data_available;
        public float pitch, yaw, roll, sts_az, sts_el;
    }

    public struct Vp2Info
    {
        public bool is_locked_on;
        public float pitch, yaw, roll;
        public Vector3 tip_position;
    }

    public struct RealTimeInfo
    {
        public float x, y, z, az, el, distance, body_temperature, level_x;
        public int battery_status;
        public ulong timestamp;
        public bool is_measurement_valid, is_tracking, is_warmed_up;
        public OperationMode operation_mode;
        public DiagnosticInfo diagnostic_info;
        public StsInfo sts_info;
        public Vp2Info vp2_info;
    }

    public class DeviceInformation
    {
        public string serial_number, accessory_serial_number, device_firmware_version, camera_firmware_version;
        public AccessoryModel accessory_model;
        public DeviceModel device_model;
    }

    public delegate void TaskUpdateCallBackDelegate(TaskResult result, object param);
    public delegate void MeasurementCallBackDelegate(MeasurementResult result, object param);
    public delegate void MeasurementCallbackProbeDelegate(MeasurementResultProbe result, object param);
    public delegate void MeasurementCallbackTTLDelegate(MeasurementResultTTL result, object param);
    public delegate void MeasurementCallBack6DDelegate(MeasurementResult6D result, object param);
    public delegate void ScanLineDataCallbackDelegate(ScanLineData data, object param);
    public delegate void StylusChangeCallbackDelegate(ProbeStylusDetails stylus, object param);
    public delegate void ProbeSmartButtonCallbackDelegate(Enum signal, object param);
}
