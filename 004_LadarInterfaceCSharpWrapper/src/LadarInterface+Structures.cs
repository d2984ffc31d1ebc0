using System;
using System.Runtime.InteropServices;

namespace LadarInterfaceCSharpWrapper
{
    /// <summary>
    /// Result of a task reported by the LADAR, holding its success state,
    /// error code and serialized task-specific parameters.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct TaskResult
    {
        /// <summary>
        /// Type of the task this result belongs to.
        /// </summary>
        public TaskMode task;

        /// <summary>
        /// Flag indicating whether the process was successful.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public bool success;

        /// <summary>
        /// Error code specified if the scan failed.
        /// </summary>
        public Int32 error_code;

        /// <summary>
        /// The number of bytes of the serialized task parameters struct.
        /// </summary>
        public Int32 task_parameters_size;

        /// <summary>
        /// Pointer to the <see cref="task"/>-specific parameters
        /// in the form of a serialized byte array.
        /// </summary>
        public IntPtr task_parameters;
    }

    /// <summary>
    /// Callback that notifies users about task success and state.
    /// </summary>
    /// <param name="result">
    /// Object that holds the relevant task information.
    /// </param>
    /// <param name="className">
    /// Pointer to the class holding the instance of <see cref="LadarInterface"/> in C#.
    /// </param>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void TaskUpdateCallBack(ref TaskResult result, IntPtr className);

    /// <summary>
    /// Results of <see cref="LadarInterface.PerformToolballScan"/>.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ToolballScanResults
    {
        /// <summary>
        /// Error code specified if the scan failed.
        /// </summary>
        public Int32 error_code;

        /// <summary>
        /// The number of 3D points of the cloud.
        /// </summary>
        public UInt32 pointcloud_size;

        /// <summary>
        /// Center of the fit sphere.
        /// </summary>
        public Vector3 sphere_center;

        /// <summary>
        /// Radius of the fit sphere.
        /// </summary>
        public Single sphere_radius;

        /// <summary>
        /// Global scan identifier.
        /// </summary>
        public Int32 scan_identifier;
    }

    /// <summary>
    /// Callback that notifies users of <see cref="LadarInterface.PerformToolballScan"/>
    /// of the results.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void ToolballScanDataCallback(ref ToolballScanResults result, IntPtr className);

    /// <summary>
    /// Weather-station data.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct WeatherStationData
    {
        /// <summary>
        /// Air temperature.
        /// </summary>
        public Single air_temperature;
        /// <summary>
        /// Air pressure.
        /// </summary>
        public Single air_pressure;
        /// <summary>
        /// Humidity.
        /// </summary>
        public Single air_humidity;
        /// <summary>
        /// Raw value of temperature channel 1
        /// </summary>
        public Single material_temperature_1;
        /// <summary>
        /// Raw value of temperature channel 2
        /// </summary>
        public Single material_temperature_2;
        /// <summary>
        /// Raw value of temperature channel 3
        /// </summary>
        public Single material_temperature_3;
    };
}
