using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;

namespace LadarInterfaceCSharpWrapper
{
	/// <summary>
	/// Cdecl matches the native caller. A delegate passed to native code must stay referenced for
	/// as long as it may be called, or the garbage collector can collect it.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void LadarRealTimeDataDelegate(IntPtr RealTimeData);
	/// <summary>
	/// scanData is passed by reference. The ScanLine it points to holds a managed array, which may
	/// not map directly to native memory; the IntPtr form in ScanLineMarshalled avoids that.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void LadarScanDataDelegate(ref ScanLine scanData, IntPtr parameter);
	/// <summary>
	/// Variant that receives the points as a raw pointer together with a count. Read the points
	/// with Marshal before the callback returns.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void LadarScanMarshalledDataDelegate(ref ScanLineMarshalled scanData, IntPtr parameter);
	/// <summary>
	/// Called once for each measured point. className is passed back unchanged to identify the
	/// caller.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void BatchSinglePointMeasurementCallback(ref Vector3 result, IntPtr className);

	/// <summary>
	/// Used to define the type of the feature scanned
	/// </summary>
	[Serializable, ComVisible(true)]
	public enum FeatureType : byte
	{
		/// <summary>
		/// Circular plate of the flush hole, define the parameters accordingly.
		/// </summary>
		Circle = 0,
		/// <summary>
		/// Rectangular Plate
		/// </summary>
		Rectangle = 1,
		/// <summary>
		/// Width by length parameters
		/// </summary>
		Slot = 2,
		/// <summary>
		/// Height and width typically measured from the top face of the cylindrical feature
		/// </summary>
		Cylinder = 3
	} ;

    /// <summary>
    /// This is obsolete variable is kept for legacy support from the ixtevio's internal talralor data. Please refrain from using this, for additional details please refer to the 
    /// native c++ laser tracker sdk or other obsolete talralor structures.
    /// </summary>
    [Serializable, ComVisible(true)]
	public enum ScanDirection : byte
	{
		/// <summary>
		/// Horizontal Scanning is simplest, just like reading a text file
		/// </summary>
		Horizontal = 0,
		/// <summary>
		/// Vertical scanning is also like an elevator going up and down the seconds.
		/// </summary>
		Vertical = 1
	} 

    /// <summary>
    /// This enumeration defines the QVC points, please note that A B C and D all belong to the initial set of
    /// points i.e. QVCPositions_Initial 1.
    /// </summary>
    [Serializable, ComVisible(true)]
	public enum QvcPositions : byte
	{
		/// <summary>
		/// Typically in the front of the face, place the plate accordingly in this location and in conjunction with the corresponding tasks
		/// </summary>
		A = 0,
		/// <summary>
		/// Follows in a counter-clock wise orientation that is straight perpendicular to A
		/// </summary>
		B = 1,
		/// <summary>
		/// Slightly higher elevated than the earlier A and B positions
		/// </summary>
		C = 2,
		/// <summary>
		/// 3rd set of QVC positions occupy the opposite position straight backwards to position C
		/// </summary>
		D = 3
	} ;

    /// <summary>
    /// Defines how points in the point-clouds are moved starting from the scan path. For example the besides
    /// pointing the tracker to the next scan position there is jog and set focus operation.
    /// </summary>
    [Serializable, ComVisible(true)]
	public enum ScanPathAction : byte
	{
		/// <summary>
		/// Please refer to the manual for specific jog operation and the consequences that may happen when using certain boolean (scan, saveimage and resume).
		/// </summary>
		Jog = 0,
		/// <summary>
		/// Point the tracker/laser in a straight forward direction, that is direction specific, and set the resolvers to that position
		/// </summary>
		PointTo = 1,
		/// <summary>
		/// Sets focus along the path instead of moving the beam.
		/// </summary>
		SetFocus = 2
	} ;

	/// <summary>
	/// Methods return an int status where 0 means success, unless noted otherwise. GetErrorMessage
	/// turns a code into text.
	/// </summary>
	public  interface LadarInterface
	{
		/// <summary>
		/// Lets the SDK know of the callback delegate, so whenever the user is interested in getting any
		/// data from the laser 
		/// </summary>
		/// <param name="callBack">allows us to know the condition and the mode of the task update. This is required implementation.</param>
		/// <param name="caller">Context of the caller i.e. mostly the class itself, but could be extended in other places too.</param>
		/// <param name="ip_address">Ip address of the laser tracker, default ip address is "192.168.1.100", however this can be changed by the user, note that the first three octets
		/// 192.168.1 cannot be changed to other ip addresses. So if you intend to use some other class C address, you have to configure your subnet accordingly.
		/// So typically,  use 192.168.1.100 and 192.168.1.1 for connectivity, if there is some issue in connecting to a laser change the ip of the net work interface (the one you
		/// are physically hooked to the laser tracker) to similar IP address i.e.192.168.1. </param>
		/// <param name="dll_directory">Locations where native C++ API will be searching for dlls, typically it should be in the same directory. This DLL is required to perform
		/// measurements.</param>
		/// <returns>If successful gives a zeror return code, refer to the ladar dlls for all the existing user error codes that are exposed to the user</returns>
		int ConnectDevice(TaskUpdateCallBack callBack, IntPtr caller, string prm_files_path = default(string), string ip_address = default(string), string dll_directory = default(string));
		
		/// <summary>
		/// Disconnects the laser tracker gracefully, this always succeeds.
		/// </summary>
		int DisconnectDevice();

		/// <summary>
		/// Verifies if the Sdk is connected to the laser
		/// </summary>
		/// <returns>If the device is connect successfuly, then it returns a non-zero code, if not the return value is 0.</returns>
		int IsDeviceConnected();

		/// <summary>
		/// Registers a call back function for getting real-time data
		/// C# equal for callback in C++ is Delegates. Delegates are type safe
		/// </summary>
		/// <param name="del">This call back must accept a LadarRealTimeData object as a parameter </param>
		/// <param name="caller">Context of the caller i.e. mostly the class itself, but could be extended in other places too.</param>
		int SetRealTimeDataCallback(LadarRealTimeDataDelegate del, IntPtr caller);

		/// <summary>
		/// Gets the real time data from the Ladar, this is equivalent to the method call for C#
		/// that is talralor.GetRealTimeData(RealTimeData)
		/// </summary>
		/// <param name="val">Makes an output call on the LadarRealTimeData structure</param>
		/// <returns>Zero if successful</returns>
		int GetRealTimeData(ref RealTimeData val);

        /// <summary>
        /// Gets the real time data from the Ladar, this is equivalent to the method call for C#
        /// that is talralor.GetRealTimeData(RealTimeData)
        /// </summary>
        /// <param name="val">Makes an output call on the LadarRealTimeDataInternal structure</param>
        /// <returns>Zero if successful</returns>
		int GetRealTimeData(ref RealTimeDataInternal val);

		/// <summary>
		/// Call this method to start the scan operation
		/// </summary>
		/// <param name="settings">settings for scan when laser is in tooball scanning mode otherwise ignored</param>
		/// <param name="path">A list of points of ScanPathPoint class, type contained list, should not ne null</param>
		/// <param name="size">Total number of the points in the tool path,should not be 0 </param>
		/// <param name="del">Call back delegate to accept the scan data!!! </param>
		/// <param name="caller">This is the class context being sent to the delegate for cross-referencing, or identification purposes.</param>
		/// <returns>Zero if successful</returns>
		int StartScan(ScanSettings settings, ScanPathPoint[] path, int size, LadarScanDataDelegate del, IntPtr caller);

        /// <summary>
        /// This method generates the path for a planar scan between two points.
        /// </summary>
        /// <param name="parameters">method parameters, please refer to the manual for correct inputs.</param>
        /// <returns>Zero if successful</returns>
        int GeneratePlanarPath(ref ScanParams2dTriangle parameters);
        /// <summary>
        /// Generates a spiral scan path over a sphere
        /// </summary>
        /// <returns>Zero if successful</returns>
		int GenerateSpiralPath(ref ScanParamsSphere parameters);

	    /// <summary>
	    /// Generates a circular path, in the form of C++ NA structure
	    /// </summary>
	    /// <param name="parameters">structure containing the parameters for this particular scan</param>
	    /// <returns>Zero if successful</returns>
        int GeneratePlanarPathForCircle(ref ScanParamsCircleCSharp parameters);
		
        /// <summary>
        /// In a blocking manner (i.e. it waits till  the scan is completed) stops the scan, call this before issuing another scan.
        /// Otherwise this call with return an error code to SDK, so its a redundant call
        /// </summary>
        /// <returns>Zero if successful</returns>
        int StopScan();
		
        /// <summary>
        /// This jogs the laser in a direction specific manner, so if you are interested in going to a specific direction that is the way to go
        /// </summary>
        /// <param name="az">rotation angle of the shoulder axis, in radians</param>
        /// <param name="el">rotation angle of the lens tube in a specific jog position, in radians</param>
        /// <returns>Zero if successful</returns>
        int JogTo(float az, float el);
		
        /// <summary>
        /// Method that jogs the fsbs angle in specific orientations
        /// </summary>
        /// <param name="az">rotation angle of the shoulder axis, in radians</param>
        /// <param name="el">rotation angle of the lens tube, in radians</param>
        /// <returns>Zero if successful, otherwise an error code</returns>
        int JogBy(float az, float el);

        /// <summary>
        /// This method has been marked internal to ixtevio/talralor C++, the users should not be concerned
        /// with calling this method.
        /// </summary>
        /// <returns>Zero if successful</returns>
		int OpenIxtevioControlWindow();

		/// <summary>
		/// This method does not deal with real path generation, however in some internal functioning debugging purposes, it becomes
		/// relevant.
        /// </summary>
        /// <param name="path">requires a pre-allocated array of ScanPathPoints to be passed to the method</param>
        /// <param name="size">size of the array, pass on the size of the array</param>
        /// <returns>Zero if successful</returns>
        int GetGeneratedPath(ScanPathPoint[] path, ref int size);
		
        /// <summary>
        /// returns zero if successful.
        /// Obsolete, should not be called, however this method is still used internally for searching focus in 1 dimension only.
        /// </summary>
        int SearchFocus();
		
        /// <summary>
        /// Returns a readable error message from the laser
        /// </summary>
        /// <param name="error_code">code returned by any of the talralor methods</param>
        /// <param name="error_string">space that will be filled with the specific error messages related to the ladar </param>
        void GetErrorMessage(int error_code, System.Text.StringBuilder error_string);
		
        /// <summary>
        /// Obsolete, do not call this method, this was used in older SDKs.
        /// </summary>
        void CollectHardwareDiagnosticData(bool start);
		
        /// <summary>
        /// Obsolete.
        /// </summary>
        /// <returns>Zero if successful</returns>
        int DriveLinearMotor(float encoder_value);
		
        /// <summary>
        /// Changes laser's internal mode to idle, normally the axes will stop moving, not really used in newer SDKs.
        /// </summary>
        /// <returns>Zero if successful</returns>
        int SwitchModeToIdle();
		
        /// <summary>
        /// Changes laser's internal mode to servo, typically used with testing applications.
        /// </summary>
        /// <returns>Zero if successful</returns>
        int SwitchModeToServo();

        /// <summary>
        /// Obsolete.
        /// </summary>
        /// <returns>Returns normally zero if the laser is connected properly.</returns>
        int PowerEnableDisable(bool enable_or_disble);

		/// <summary>
        /// Obsolete, do not use this now.
		/// </summary>
		int Home(bool goto_previous_position = true);

        /// <summary>
        /// Obsolete do not call this method
        /// </summary>
		int SwitchDigitizerOperationMode(int mode, float distance);

        /// <summary>
        /// You use this method to initiate the tool ball scan at some specific focus point. Remember that this is a blocking call, so the laser will wait
        /// for the time till the entire point-cloud is obtained from the laser device.
        /// </summary>
        /// <param name="parameters">parameters for the scan, please refer to the PDF manual and take care of the clamped inputs as the sdk will automatically clamp the inputs for a human user/testing friendliness.
        /// Remember that you should have already set the scan settings by calling the SetLadarGuiSettings also as all these settings must come into play.</param>
        /// <returns>Zero if successful</returns>
		int StartToolballScan(ScanParamsToolBall parameters);

		/// <summary>
		/// Gets the point-clouds collected by the tool ball scan.
		/// </summary>
		/// <param name="point_clouds">Caller is expected to have allocated enough memory into this structure that will be used by the laser SDK to fill the point-clouds into. This contains plenty of data.</param>
		/// <returns>Zero if successful</returns>
		int GetToolballPointClouds(Vector3[] point_clouds);
		
        /// <summary>
        /// Occassionally you may want to turn on the flashlight to see your workspace. Then this method can be very handy.
        /// </summary>
        /// <param name="switch_on">Turns the flashlight on if required.</param>
        int ControlFlashLight(bool switch_on);

        /// <summary>
        /// Currently unused method, but it may resume its use in the new upgrades. Set this boolean to a state you need eventually, however
        /// users should not be concerned with low level data logging, and the laser itself has a capability of performing strict quality control in the measurements.
        /// </summary>
        void SetDigitizerDataLog(bool start, float frequency);

        /// <summary>
        /// Upon boolean start ceases the hardware diagnostic datalogging that is performed at a certain frequency.
        /// </summary>
        /// <param name="start">Boolean value if true, starts the writing the file (dependent on frequency being non-zero)</param>
        /// <param name="frequency">Frequency at which to write the log in the the text file, only happens when digitizer logging is marked as 2.0 version or higher data logging sdk.</param>
		void SetHardwareDataLog(bool start, float frequency);
		
        /// <summary>
        /// Sets the diagnostic gimbal data logging at a specific frequency per second.
        /// </summary>
        /// <param name="start">Begins gimbal data log at a specific frequency level selectively</param>
        /// <param name="frequency">frequency in seconds at which the log should be written</param>
		void SetGimbalDataLog(bool start, float frequency);

		/// <summary>
        /// Sets particle point, without the need for class guity.
		/// </summary>
		int SetPoint(Vector3 point,  UInt32 averaging_time);

		/// <summary>
		/// Points the laser at the given x, y and z coordinates.
		/// </summary>
		/// <param name="point">X, Y and z coordinates of the ball</param>
		/// <returns>Zero if successful</returns>
		int PointTo3d(Vector3 point);

		/// <summary>
		/// Obsolete, do not call this method
		/// </summary>
		void CollectOfflineData(bool start);

        /// <summary>
        /// Normally laser automatically adjusts the PID gains to suit the current circumstances although the users can also
        /// exercise control over the system.
        /// </summary>
        /// <param name="kp">proportional gain parameter</param>
        /// <param name="ki">integral gain parameter</param>
        /// <param name="kd">derivative gain parameter</param>
        /// <param name="anti_windup">anti-windup limit</param>
        /// <param name="motor_id">default should be used</param>
        /// <returns>Zero if successful</returns>
		int SetPIDControlParameters(float kp, float ki, float kd, float anti_windup, int motor_id);

        /// <summary>
        /// Default should be used; advanced
        /// </summary>
        /// <param name="kp">proportional gain parameter</param>
        /// <param name="ki">integral gain parameter</param>
        /// <param name="kd">derivative gain parameter</param>
        /// <param name="anti_windup">anti-windup limit</param>
        /// <param name="motor_id">default should be used</param>
        int GetPIDControlParameters(out float kp, out float ki, out float kd, out float anti_windup, int motor_id);

        /// <summary>
        /// Set known directory that contains the required DLL that is required for the SDK to perform the measurements.
        /// </summary>
		void SetDllDirectory(string lpPathName); 

		/// <summary>
        /// Advanced, internal use only.
		/// </summary>
		int GetMeasuredPoint(ref Vector3 measure_points);

		/// <summary>
		/// Since the laser is interphased with the host operating system in a tightly integrated manner using GetScan method the programmer is able to obtain the
		/// entire point cloud scan that was performed by the laser. You need to provide a pre-allocated array of points because we can't necessarily do this
		/// automatically within the sdk due to language limits of C++ to C# interaction.
		/// </summary>
		/// <param name="point">returns the path scan points i.e. line scanning path scan that will typically have the unaltered observations. </param>
		/// <returns>Zero if successful</returns>
		int GetScanDataPoints(ref ScanLine point);

		/// <summary>
		/// Used only for internal debugging or testing purposes, this shall not be typically required.
		/// </summary>
		int SetCameraExposure(float exposure);

		/// <summary>
		/// This allows the Ixtevio SDK to obtain the weather station data from the laser
		/// </summary>
		int GetWeatherStationData(ref WeatherStationData data);

		/// <summary>
		/// speed is in rpm. 1 rpm with or without the trigger mode determines the laser scanning speed, but keep it simple, there aren't many
		/// situations where this may be needed.
		/// </summary>
        int SetScanningSpeed(float speed); 

        /// <summary>
        /// Advanced, must be used precisely as indicated in the manual.
        /// </summary>
		int VirtualLevel();

		/// <summary>
		/// This method is used to obtain a c++ or C# styled matrix object that will be used within the laser itself,
		/// please not that this method is an expensive one, just use in such circumstances when you need it.
		/// </summary>
		int GetVirtualLevelFrame(float[] matrix);

		/// <summary>
        /// This same method as above method is used to set the frame from to the Ladar device
		/// </summary>
		int SetVirtualLevelFrame(float[] matrix);

		/// <summary>
        /// Returns the camera snapshot prior to applying any image processing
		/// </summary>
		/// <returns>Zero if successful</returns>
		int GetSnapshotImage(ref SnapshotImage img);

		/// <summary>
		/// This method applies the settings to the laser. Typically, you should call SetLadarGuiSettings and then GetLadarGuiSettings.
		/// </summary>
		int SetLadarGuiSettings(ref LadarGuiSettings settings);

		/// <summary>
		/// Gets the latest copy of the settings from the laser itself.
		/// </summary>
		/// <param name="settings">filled by the sdk call automatically, please ensure that the settings are set to required values if the user intends to call this between another non-user call, like scan (or any other specific call).</param>
		/// <returns>if successful returns zero, please check the return code for additional return information.</returns>
		int GetLadarGuiSettings(out LadarGuiSettings settings);
		
        /// <summary>
        /// Gets the information associated with the device. Sometimes this returns wrong values, please use the async variant which is more reliable
        /// and this synchronous method should be avoided.
        /// </summary>
        /// <param name="device_info">SDK populates this outgoing parameter with the device information that comes in handy for some specific implementations</param>
        /// <returns>Does not return any kind of ladar related errors, only sdk level errors are returned.</returns>
		int GetDeviceInformation(out DeviceInformation device_info);
			
        /// <summary>
        /// Gets extended device information, this is in place if you need some data which may or may not be of interest, normally laser will not change 
        /// so I would urge you to import the above types and get on with the job.
        /// </summary>
        /// <param name="device_info">SDK populates this outgoing parameter with the device information that comes in handy for some specific implementations</param>
        /// <returns>Does not return any kind of ladar related errors, only sdk level errors are returned.</returns>
		int GetDeviceInformationInternal(out DeviceInformationInternal device_info);

		/// <summary>
		/// valid range of prism affixture to the ball, in a eye-safe manner.
		/// </summary>
		int GetDeviceDistanceLimits(out float min_distance, out float max_distance);

		/// <summary>
		/// If you ask for support or raise some query, do mention which version of the sdk you are using.
		/// </summary>
		void GetSdkVersionNumber(System.Text.StringBuilder version_number);

        /// <summary>
        /// Not required to be set anymore.
        /// </summary>
        /// <param name="air_temperature">air temperature to be set in Celsius</param>
        /// <param name="air_pressure">air pressure to be set in N/m^2</param>
        /// <param name="humidity">unitless ratio</param>
		int SetWeatherStationData(float air_temperature, float air_pressure, float humidity);


		/// <summary>
		/// SetToolballScanDataCallback registers callback method to be invoked whenever scanning
		/// result is available. This happens as soon as tool ball scan process is completed.
		/// Scan result is stuffed into VectorD_t's array.
		/// </summary>
		/// <param name="callback_fn">Callback method to be invoked as soon as scan master or parent scan is complete with results. Callback method must not consume too much of time. Callback will be invoked from different thread context.</param>
		/// <param name="callback_param">void * is C++ notation, in C# we can pass in pretty much anything. This is kept for internal debugging purposes.</param>
		int SetToolballScanDataCallback(ToolballScanDataCallback callback_fn, IntPtr callback_param);

		/// <summary>
		/// An latest version of the slot-based scanning, typically 3D fit.
		/// </summary>
		int GeneratePlanarPathForSlot(ref ScanParamsSlotCSharp parameters);

		/// <summary>
		/// 3D fit scanning for the rectangluar features.
		/// </summary>
		int GeneratePlanarPathForRectangle(ref ScanParamsRectangleCSharp parameters);

		/// <summary>
		/// Cylinder scan path that can be generated.
		/// </summary>
		int GeneratePlanarPathForCylinder(ref ScanParamsCylinderCSharp parameters);

		/// <summary>
		/// Flush and gap scan path that can be generated.
		/// </summary>
		int GeneratePlanarPathForFlushAndGap(ref ScanParamsFlushAndGapCSharp parameters);

		/// <summary>
		/// Experimental, scanning a still free-form object CAD model.
		/// </summary>
		int GeneratePlanarPathForContour(
    [In, Out] Vector3[] tesslation_points,
    uint num_tessaltion_points,
    [In, Out] int[] triangle_face_list,
    uint num_triangle_face_list,
    ref ScanParamsContourDetailsCSharp parameters);

		/// <summary>
		/// Getting good results, by now we know that knife-edge scanning is very poor because of the emulated shadows.
		/// </summary>
		int GetFilteredScanDataPoints(ref ScanPoint[] scan_points, ref Int32 size);

		/// <summary>
		/// Do this carefully, as it moves you to a very absolute position.
		/// </summary>
		int RestorePositionFromPark();

		/// <summary>
		/// Point to a position a de-normalized gimbal position away.
		/// </summary>
		int GetPoint(UInt32 averaging_time);

		/// <summary>
		/// Single batch measureements can be obtained by a this method.
		/// </summary>
		int StartBatchSinglePointMeasurement(Vector3[] points, UInt32 points_size, BatchSinglePointMeasurementCallback callback_function, IntPtr callback_param);

		/// <summary>
		/// Flip the front sight and back sights
		/// </summary>
		int FlipFrontSightBackSight();

		/// <summary>
		/// Gets the indication if the level sensor is in the tracker is present.
		/// </summary>
		bool IsLevelSensorPresent();

		/// <summary>
		/// Used to obtain the video feed that is not represented by standard RGV video feed, instead at Ixtevio we prefer to convert the image into NVG vision system for some specific applications/
		/// </summary>
		int GetVideoStreamImage(out byte[] image, out UInt32 width, out UInt32 height);

		/// <summary>
		/// Beginning of the QVC Calibration.
		/// </summary>
		int StartQvcCalibrationProcedure(bool ignore_warmup);

		/// <summary>
		/// Performing the measurement, in a single point.
		/// </summary>
		int PerformQvcMeasurement(QvcPositions position, Vector3 toolball_location, float toolball_radius);

		/// <summary>
		/// Performimng the calculations like required by the manual.
		/// </summary>
		int CalculateQvcParameters();

		/// <summary>
		/// Completing of the QVC without issues
		/// </summary>
		int FinishQvcCalibrationProcedure();

		/// <summary>
		/// Save the report that is required for the QVC, to ensure calibration has been performed. Very recommended.
		/// </summary>
		int SaveQvcHtmlReport(string file_directory);

		/// <summary>
		/// Gets the indication if the entire data collection has happened in a specific manner.
		/// </summary>
		bool IsQvcDataCollectionCompleted();

		/// <summary>
		/// If you use locking threads and do your own synchronization, you may need to do this, but important to note that not all data lock and go
		/// </summary>
		int PerformFullQvcCalibration(
	bool ignore_warmup,
		Vector3[] toolball_location,
		UInt32 toolball_location_size,
		float toolball_radius,
		bool generate_report,
     string report_file_directory);

		/// <summary>
		/// Performs a single time calibration method based on the scale bar. You have to ensure that your settings are set as expected by the laser, for example if you are using 75mm (standard) scalebar
		/// then ensure 75mm is entered in the scalebar length without any errors in the parameters passed.
		/// </summary>
		int PerformCalibrationBasedOnScaleBar(ScaleBarEndpoints[] scalebar ,Int32 scalebar_size , bool ignore_warmup );

		/// <summary>
		/// Much more like the calibration method, but however this one is 1 time because the verification method requests a lot of time,
		/// however it is very very relevant to perform the calibration after every life change like tripod and travel change.
		/// </summary>
		int PerformVerificationBasedOnScaleBar(ScaleBarEndpoints scalebar);

		/// <summary>
		/// Allows us to get the scalebar verification results, please refer to the OEM manual for additional log information
		/// </summary>
		int GetScaleBarVerificationResults(out float measured_length,out float measurement_error,out float tolerance,out bool is_within_tolerance );

		/// <summary>
		/// After this call, ensure a new Mode is set otherwise measurements and other events may lock-out
		/// </summary>
		int AbortCurrentRunningTask();

		/// <summary>
		/// Keeping the ball on the superparker, verify if the back and the front are still aligned, typical routine.
		/// </summary>
		int FrontSightBackSightVerification(float toolball_radius);

		/// <summary>
		/// Results from the Front sight and back-sight verification
		/// </summary>
		int GetFrontSightBackSightVerificationResults(out float diff_az, out float diff_el, out bool is_within_tolerance);

		/// <summary>
		/// Start the logging of native C++ debug levels for SDK verification purposes.
		/// </summary>
		int StartDigitizerDiagnosticDataTransmission();

		/// <summary>
		/// Stop this correctly in the log, so that not too much data is collected into the log (if you are logging to the real-file)
		/// </summary>
		int StopDigitizerDiagnosticDataTransmission();

		/// <summary>
		/// Get some path out of the SDK, in the path itself you may not specify basically have a look at the offline scanning.
		/// So you request the sdk to do something to give you some points, pre-allocate the memory and supply it, then SDK will give you some points back.
		/// </summary>
		int GeneratePlanarPathOfflineForCircle(ScanParamsCircleCSharp parameters, bool is_gimble_fronsight, out ScanPathPoint[] generated_path);
		
		/// <summary>
		/// Offline rectangle path generation. The path is returned through the out array, and the
		/// gimbal face is chosen by the bool.
		/// </summary>
		int GeneratePlanarPathOfflineForRectangle(ScanParamsRectangleCSharp parameters, bool is_gimbal_frontface, out ScanPathPoint[] generated_path);

		/// <summary>
		/// Offline slot path generation, following the same pattern as the rectangle variant.
		/// </summary>
		int GeneratePlanarPathOfflineForSlot(ScanParamsSlotCSharp parameters, bool is_gimbal_frontface, out ScanPathPoint[] generated_path);

		/// <summary>
		/// Offline cylinder path generation, following the same pattern as the rectangle variant.
		/// </summary>
		int GeneratePlanarPathOfflineForCylinder(ScanParamsCylinderCSharp parameters, bool is_gimbal_frontface, out ScanPathPoint[] generated_path);

		/// <summary>
		/// Experimental itself. please use this to log the laser behaviour, there are some very important diagnostic data
		/// that is being logged here which will help us synchronize.
		/// </summary>
		int DumpRejectionAnalysis(string path);
	} ; // interface LadarInterface
};
