using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace LadarInterfaceCSharpWrapper
{
	/// <summary>
	/// This structure defines scan settings object, 
	/// this will be used to define the scan settings during tool ball scanning
	/// </summary>
	public struct ScanSettings
	{
		/// <summary>
		/// Number of successive samples grouped and averaged per point. The constructor defaults it
		/// to 5, but the implicit parameterless constructor of a struct leaves it at 0.
		/// </summary>
		public int temporal_group_average_size;

		// Set to 1 if you want point cloud data to be colored based on the camera image
		public byte color_point_cloud;

		// Set to 1 if you want to apply the dynamic area filters at the time of point cloud acquisition. To change the area filter settings there is another settings structure named "AreaFilterSettings". As SDK parameters this parameter might not make a lot of sense unless you are using dll version 4.80 
		public byte apply_area_filter;

		// Marshalling structures is a much faster implementation than passing pointers. So that's why this structure is being passed as a sub field of the original structure
		public AreaFilterSettings area_filter_settings;

		/// <summary>
		/// Every parameter has a default, but a C# struct still has an implicit parameterless
		/// constructor. So "new ScanSettings()" skips this body: it leaves every field zero, and
		/// area_filter_settings holds all zeros instead of 24, 2, 75 and 3.
		/// </summary>
		public ScanSettings(	int _temporal_group_average_size = 5,
								byte _color_point_cloud = 0,
								byte _apply_area_filter = 0)
		{
			temporal_group_average_size = _temporal_group_average_size;
			color_point_cloud = _color_point_cloud;
			apply_area_filter = _apply_area_filter;
			// Arguments are passed so that the constructor below runs instead of the parameterless
			// struct construction, giving the filter defaults of 24, 2, 75 and 3.
			area_filter_settings = new AreaFilterSettings(24, 2, 75, 3);
		}

		/// <summary>
		/// Nested struct marshalled inline inside ScanSettings. Its field order and types must
		/// match the native layout, so add, remove or reorder nothing.
		/// </summary>
		public struct AreaFilterSettings
		{
			// Default value is set to 24. Multiply this with the point_density_scale at the time of the scan to determine the search radius. E.g. if number_of_nearest_neighbors_points needs to be set to 24 but the scan is being collected at 50 micrometer resolution, then search radius is 24 x 2 x 50 or 2400 micrometers.
			public uint number_of_nearest_neighbors_points;

			// Default value is set at 2. Distance travelled between two adjacent points in a line scan is always equal to line resolution; however at the ends of a line if it takes the scanner too long to turn around then point density will decrease because the line resolution remains the same.
			public float point_density_scale;

			// number > 0 and number <= 100 Percentage of points retained. The simpler a shape is, typically few points are need to represent the shape. This parameters defines the percentage of vertices retained. If this parameter is not set them by default it is retained at 75 percent.
			public float simplification_and_regularization_pointcloud_retain_percentage;

			// This method iteratively performs the simplification of the pointcloud data. If number of iterations is very large if will take too long to complete the function. Conversely if the number is too low oversimplification will occur. A typical good number is around 3. If nothing is set, then by default, 3 shall be used. Zero is an invalid number.
			public uint simplification_and_regularization_iteration_count;

			/// <summary>
			/// These defaults apply only when this constructor is called explicitly. "new
			/// AreaFilterSettings()" or default(AreaFilterSettings) gives zeros, and an iteration
			/// count of zero is documented as invalid.
			/// </summary>
			public AreaFilterSettings(	uint _number_of_nearest_neighbors_points = 24, 
										float _point_density_scale = 2,
										float _simplification_and_regularization_pointcloud_retain_percentage = 75,
										uint _simplification_and_regularization_iteration_count = 3)
			{
				// With the defaults, the neighbour search radius is 24 x 2 x scan resolution. At a
				// 50 micrometre resolution that is 2400 micrometres.
				number_of_nearest_neighbors_points = _number_of_nearest_neighbors_points;
				point_density_scale = _point_density_scale;
				// Expected range is greater than 0 and at most 100. This constructor does not
				// clamp or check the value.
				simplification_and_regularization_pointcloud_retain_percentage = _simplification_and_regularization_pointcloud_retain_percentage;
				// Must be at least 1, because zero is documented as invalid. This constructor does
				// not check it.
				simplification_and_regularization_iteration_count = _simplification_and_regularization_iteration_count;
			}
		} ;
	} ;

	/// <summary>
	/// This structure represents a vector with float members
	/// </summary>
	[Serializable]
	public struct Vector3
	{
		/// <summary>
		/// Three 4-byte floats in declaration order make this 12 bytes. Native code reads it as raw
		/// memory inside path points and point-cloud arrays, so keep the field order and types.
		/// </summary>
		public float x;
		public float y;
		public float z;

		public Vector3(float _x, float _y, float _z) { x = _x; y = _y; z = _z; }

		/// <summary>
		/// Copies the three floats. Because this is a struct, plain assignment already does the
		/// same.
		/// </summary>
		public Vector3(Vector3 rhs) { x = rhs.x; y = rhs.y; z = rhs.z; }
		public override string ToString()
		{
			// Tab-separated so that rows can be written straight into a column text file.
			return x + "\t" + y + "\t" + z;
		}
	} ;
	
	/// <summary>
	/// This structure represents a point inside the scan path, which is ment to be passed to StartScan
	/// note: This struct is passed through the C interface as a void * type. This means that it must remain blittable,
	/// and contain only padded fields.
	/// </summary>
	[Serializable]
	public struct ScanPathPoint
	{
		/// <summary>
		/// Nested layout placed inline in ScanPathPoint: a 12-byte point followed by a 4-byte focus
		/// distance.
		/// </summary>
		[Serializable]
		public struct ScanPathPosition
		{
			/// <summary>
			/// Declared first so that the point starts at offset 0 of each path entry.
			/// </summary>
			public Vector3 point;
			public float focus_distance;

			public ScanPathPosition(Vector3 _point, float _focus_distance) { point = _point; focus_distance = _focus_distance; }

			/// <summary>
			/// Member-wise copy. It gives the same result as assigning the struct.
			/// </summary>
			public ScanPathPosition(ScanPathPosition rhs) { point = new Vector3(rhs.point); focus_distance = rhs.focus_distance; }

			public override string ToString()
			{
				return point + "\t" + focus_distance;
			}
		} ;

		/// <summary>
		/// Keep position, is_scan and action in this order to match the native path entry layout.
		/// </summary>
		public ScanPathPosition position;
		/// <summary>
		/// Marshalled as one byte so the native struct size matches. The default bool marshalling
		/// is 4 bytes and would shift action and every later array element.
		/// </summary>
		[MarshalAs(UnmanagedType.U1)]
		public bool is_scan;
		/// <summary>
		/// One-byte enum. After the one-byte is_scan, trailing padding brings the entry to the
		/// native alignment.
		/// </summary>
		public ScanPathAction action;

		public ScanPathPoint(ScanPathPosition _position, bool _is_scan, ScanPathAction _scanPathAction) { position = _position; is_scan = _is_scan; action = _scanPathAction; }

		/// <summary>
		/// Member-wise copy through the nested copy constructors.
		/// </summary>
		public ScanPathPoint(ScanPathPoint rhs) { position = new ScanPathPosition(rhs.position); is_scan = rhs.is_scan; action = rhs.action; }

		public override string ToString()
		{
			// Output has five tab-separated columns: x, y, z, focus_distance, is_scan, then
			// action.
			return position + "\t" + is_scan + "\t" + action;
		}
	} ;

    /// <summary>
    /// Double-precision counterpart of Vector3, 24 bytes. It is not interchangeable with Vector3
    /// where native code expects floats.
    /// </summary>
    [Serializable]
    public struct Vector3D
    {
        public double x;
        public double y;
        public double z;

        public Vector3D(double _x, double _y, double _z) { x = _x; y = _y; z = _z; }

        public Vector3D(Vector3D rhs) { x = rhs.x; y = rhs.y; z = rhs.z; }
    };

	/// <summary>
	/// This enumeration defines the operation mode in which the tracker is operating
	/// So GUI has to divert its control based on this operation mode labels.
	/// </summary>
	[Serializable, ComVisible(true)]
	public enum OperationMode : ushort
	{
	    /// <summary>
	    /// Planned operation mode i.e. tracker is not switching any its state, this operation mode refers to tracker's Idle condition
	    /// So GUI will listen for an Idle event
	    /// </summary>
	    OperationMode_Idle = 0,

	    /// <summary>
	    /// Urgent operation, not operator controlled this Operation mode Servo is nothing but the tracker's operating mode in which its
	    /// resolvers are actively controlled i.e. the tracker this mode. gimbal actively trackers the target.
	    /// </summary>
	    OperationMode_Servo = 1,

	    /// <summary>
	    /// Reserved for Internal management
	    /// </summary>
	    OperationMode_IndexSearch = 2,

	    /// <summary>
	    /// This operating mode of tracker is Scan which means that the tracker is actively collecting the point cloud data by actively
	    /// rotating across the defined path points
	    /// GUI will cease all interaction with operator and operator will be controlled by tracker
	    /// </summary>
	    OperationMode_Scanning = 3,

	    /// <summary>
	    /// Reserved for Internal management
	    /// </summary>
	    OperationMode_Focus = 4,

	    /// <summary>
	    /// Reserved for Internal management
	    /// </summary>
	    OperationMode_JogFocus = 5
	} ;

    /// <summary>
    /// This enumeration defines the operation mode in which the **laser** is operating
    /// so GUI has to divert its control based on this operation mode labels.
    /// </summary>
    [Serializable, ComVisible(true)]
	public enum DigitizerOperationMode : ushort
	{
	    /// <summary>
	    /// In normal measurement circumstances this is the Digitizer Operation Mode of the laser, plan accordingly
	    /// </summary>
	    DigitizerOperationMode_MeasurementMode = 0,

	    /// <summary>
	    /// Calibration mode that is generally operator initiated and used internally to correct the actual measurements in high precision operations
	    /// </summary>
	    DigitizerOperationMode_CalibrationMode = 1,
	    /// <summary>
        /// Scale reference mode, this is laser to use a third beam to calibrate its results and provide and even
        /// more accurate measurement
        /// </summary>
	    DigitizerOperationMode_ScaleReferenceMode = 2,
	    /// <summary>
	    /// Mode D compliance reserved
	    /// </summary>
	    DigitizerOperationMode_ModeD = 3,
	    /// <summary>
	    /// Mode E compliance reserved
	    /// </summary>
	    DigitizerOperationMode_ModeE = 4,
	    /// <summary>
	    /// Mode F compliance reserved
	    /// </summary>
        DigitizerOperationMode_ModeF = 5
	} 

    /// <summary>
    /// This structure signifies the real time data acquired directly from the tracker. Users are encouraged to use this 
    /// structure when interfacing with the Ladar and obtaining real time data from it.
    /// </summary>
	public struct RealTimeData
	{
	    /// <summary>
	    /// Field order must match the native real-time record, because values are copied by
	    /// position.
	    /// </summary>
	    public int timestamp;
	    // Gimbal euler angles
	    public float x;
        /// <summary>
        /// The x, y and z fields hold the position components, and az/el hold the gimbal angles.
        /// This layout has no nested arrays, unlike RealTimeDataInternal.
        /// </summary>
        public float y;
        public float z;
	    public float az;
        public float el;
        public float distance;
	    /// <summary>
	    /// Raw encoder readings, kept separate from the az and el values above.
	    /// </summary>
	    public float encoder_az;
        public float encoder_el;
	    public float body_temp;
	    /// <summary>
	    /// This bool has no MarshalAs attribute, so it marshals as a 4-byte value. Adding U1 would
	    /// change the layout the native side expects.
	    /// </summary>
	    public bool distance_valid;

	    // instead of using raw_level values where arctan of that value needs to be calculated
	    // this structure is obtained from ladar and it comes directly the element's value
	    public float level_1;
	    /// <summary>
	    /// Already-converted level reading, so the caller does not take an arctangent of a raw
	    /// value.
	    /// </summary>
	    public float level_2;
	} ;

    // Raw real time data structure obtained from the laser
	public struct RealTimeDataInternal
	{
        /// <summary>
        /// heartbeat is sent between precise time intervals to confirm that laser is responding
        /// </summary>
	    public UInt32 heartbeat;
        /// <summary>
        /// space for 20 digitizer timestamps since there are 20 packages sent every millisecond starting from the 
        /// actual measurement timestamp i.e. first valid index
        /// </summary>
	    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20, ArraySubType = UnmanagedType.U8)]
        public UInt64[] digitizer_timestamp;
        /// <summary>
        /// location of the target of interest in x coordinates
        /// </summary>
	    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20, ArraySubType = UnmanagedType.R8)]
        public double[] x;
        /// <summary>
        /// location of the target of interest in y (plane-of-the-table) coordinates
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20, ArraySubType = UnmanagedType.R8)]
        public double[] y;
        /// <summary>
        /// location of the target of interest in z (spindle) coordinates
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20, ArraySubType = UnmanagedType.R8)]
        public double[] z;
        /// <summary>
        /// Gimbal's az i.e. shoulder axis rotation angle value, in radians
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20, ArraySubType = UnmanagedType.R8)]
        public double[] az;
        /// <summary>
        /// Gimbal's el i.e. lens tube's rotation angle, in radians
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20, ArraySubType = UnmanagedType.R8)]
        public double[] el;
        /// <summary>
        /// Actual distance measured by the laser from the laser origin to the target of interest
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20, ArraySubType = UnmanagedType.R8)]
        public double[] distance;
        /// <summary>
        /// for future references
        /// </summary>
	    public Int32 system_status;
        /// <summary>
        /// temperature value for reference laser, this is the third beam used in special cases.
        /// </summary>
        public float ref_temperature;
        /// <summary>
        /// This boolean lets us know if laser's optical switch is on or not.
        /// </summary>
	    [MarshalAs(UnmanagedType.U1)]
        public bool optical_switch_on;
        /// <summary>
        /// If this boolean is true then the tracker is currently scanning otherwise it is operating in measurement mode
        /// or some other operator controlled manner.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20, ArraySubType = UnmanagedType.U1)]
	    public bool[] is_scan;
        /// <summary>
        /// Operating mode for tracker, this lets us know what is tracker/laser doing which would aid in user
        /// education on interfacing with the tracker.
        /// </summary>
        public OperationMode operation_mode;
        /// <summary>
        /// Value in raw arcseconds from linear motor, convert this into arcminutes to obtain results desired by the laser.
        /// </summary>
	    public Int32 linear_motor_reading;
        /// <summary>
        /// Body temperature i.e. average temperature of the ladar, please refer to this manual and make sure you are using
        /// the laser under recommended operating environmental conditions.
        /// </summary>
        public float body_temperature;
        /// <summary>
        /// Flashlight flag identifies if flashlight is burning.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
	    public bool flash_light_on;
        /// <summary>
        /// Every per-sample array in this struct has SizeConst 20: one slot per package in the 1 ms
        /// batch. first_valid_index selects where the valid samples start.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20, ArraySubType = UnmanagedType.U1)]
	    public bool[] raw_digitizer_data_valid;
        /// <summary>
        /// One byte per flag for the same 20 sample slots, in the same index order as the
        /// coordinate arrays.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20, ArraySubType = UnmanagedType.U1)]
	    public bool[] result_digitizer_data_valid;
        /// <summary>
        /// Flag on packets to identify if the sample is valid or if it timeouts
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20, ArraySubType = UnmanagedType.U1)]
	    public bool[] scan_data_valid;
	    // Real time X vertex on each channel
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20, ArraySubType = UnmanagedType.R4)]
        public float[] xci_vertex_x;
        /// <summary>
        /// Signal-to-noise ratio for each of the 20 sample slots, in step with xci_vertex_x.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20, ArraySubType = UnmanagedType.R4)]
        public float[] xci_snr;
        /// <summary>
        /// Second vertex value for each sample slot. Keep it in this position in the field order.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20, ArraySubType = UnmanagedType.R4)]
        public float[] xci_vertex_x2;
        /// <summary>
        /// The ofdr1 and ofdr2 arrays come in interleaved pairs. Their declaration order is fixed
        /// by the native layout, not grouped by name.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20, ArraySubType = UnmanagedType.R4)]
        public float[] ofdr1_vertex_x1;
        /// <summary>
        /// Second vertex array for ofdr1, 20 floats.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20, ArraySubType = UnmanagedType.R4)]
        public float[] ofdr1_vertex_x2;
        /// <summary>
        /// SNR array for ofdr1, 20 floats.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20, ArraySubType = UnmanagedType.R4)]
        public float[] ofdr1_snr1;
        /// <summary>
        /// Vertex array for ofdr2. It is declared before ofdr2_snr1, unlike the ofdr1 group.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20, ArraySubType = UnmanagedType.R4)]
        public float[] ofdr2_vertex_x1;
        /// <summary>
        /// SNR array for ofdr2. It sits between the two ofdr2 vertex arrays.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20, ArraySubType = UnmanagedType.R4)]
        public float[] ofdr2_snr1;
        /// <summary>
        /// Second vertex array for ofdr2. This closes the channel block ahead of the copy-number
        /// arrays.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20, ArraySubType = UnmanagedType.R4)]
        public float[] ofdr2_vertex_x2;
	    /// <summary>
	    /// For copy number values in native c++, refer to the native c++ manual
	    /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20, ArraySubType = UnmanagedType.U4)]
        public UInt32[] copy_number_ofdr13;
        /// <summary>
        /// Copy-number array, 20 unsigned 32-bit values in sample order.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20, ArraySubType = UnmanagedType.U4)]
        public UInt32[] copy_number_ofdr24;
	    /// <summary>
	    /// Index into the 20-slot arrays where valid samples begin. Read only slots the validity
	    /// flags mark as valid.
	    /// </summary>
	    public UInt32 first_valid_index;
        /// <summary>
        /// ushort enum marshalled as U2, so each element takes 2 bytes and the array takes 40
        /// bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20, ArraySubType = UnmanagedType.U2)]
        public DigitizerOperationMode[] digitizer_operation_mode;
	    /// <summary>
	    /// This info is based on Ixtevio's implementation detail and is not of use normally
	    /// </summary>
        public UInt32 packet_size;
        /// <summary>
        /// Metres, per the trailing note.
        /// </summary>
        public float focussed_distance; //< Focussed distance in metric units(m)
	    /// <summary>
	    /// If this boolean is true then the tracker is scanning right now, although this is only valid in user controlled scanning
	    /// scenario the Ladar SDK already offers the scanning mode
	    /// </summary>
        [MarshalAs(UnmanagedType.U1)]
	    public bool scan_up;
	    /// <summary>
	    /// Filtered distance i.e. in scanning process the actual raw data is stored in integrated scan_lines and this variable will be
	    /// used by Ixtevio to show exactly what we want to show. This unfiltered data should be of use when providing point cloud or raw data
	    /// into figures.
	    /// </summary>
        public float distance_filtered;

        /// <summary>
        /// filtered azimuth of shoulder axis, (x and y in metric and not really the spherical coordinates)
        /// </summary>
        public float az_filtered;
        /// <summary>
        /// filtered elevation of lens tube
        /// </summary>
        public float el_filtered;

        /// <summary>
        /// filtered x axis value of the ball
        /// </summary>
        public float x_filtered;
        /// <summary>
        /// filtered y axis value
        /// </summary>
        public float y_filtered;
        /// <summary>
        /// filtered z axis value
        /// </summary>
        public float z_filtered;

        /// <summary>
        /// Per-sample flags, one byte each. This is the last live array before the unused space
        /// below.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20, ArraySubType = UnmanagedType.U1)]
	    public bool[] laser_driver_valid;

        // *************Opaque result space starts *****************

        /// <summary>
        /// This space is not really used
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20, ArraySubType = UnmanagedType.R8)]
        public double[] raw_az; 
        /// <summary>
        /// This space is not really used
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20, ArraySubType = UnmanagedType.R8)]
        public double[] raw_el;
        /// <summary>
        /// This space is not really used
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20, ArraySubType = UnmanagedType.R4)]
        public float[] ofdr1_vertex_y1;
        /// <summary>
        /// This space is not really used
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20, ArraySubType = UnmanagedType.R4)]
        public float[] ofdr2_vertex_y1;
        /// <summary>
        /// This space is not really used
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20, ArraySubType = UnmanagedType.R4)]
        public float[] xci_vertex_y1;
        /// <summary>
        /// This space is not really used
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20, ArraySubType = UnmanagedType.R4)]
        public float[] synth_temp1;
        /// <summary>
        /// This space is not really used
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20, ArraySubType = UnmanagedType.R4)]
        public float[] synth_temp2;
        /// <summary>
        /// This space is not really used
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public bool overheat_shutoff;

        // *************Opaque result space ends *****************


        // *************Required Parameters from SDK user I.E. Logging space begins ***************

        /// <summary>
        /// This details the level of the gimbal, refer to the manual to verify that these levels are within limits.
        /// </summary>
        public float level_1;
        /// <summary>
        /// Second level reading, paired with level_1.
        /// </summary>
        public float level_2;

        /// <summary>
        /// Device status contains the diagnostic information related to the general ladar status, things like if laser power is on for example
        /// is contained in this class member
        /// </summary>
        public DeviceStatus device_status;

        /// <summary>
        /// gimbal diagnostic data contains all the diagnostic information related to the gimbal movements and other operational parameters
        /// it could be used for diagnostic records and may give some nice insights into the health of the ladar device from the periodic maintanence point of view.
        /// </summary>
        public GimbalDiagnosticData gimbal_diagnostic_data;
        /// <summary>
        /// Additional firmware errors are logged within the sdk, in-sufficient locking between other threads located hence sdk manages this all automatically.
        /// </summary>
        public int num_gimbal_firmware_errors;


        /// <summary>
        /// Diagnostic information for digitizer is contained in this structure, some channels are valid already in the current firmware version.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public DigitizerRejectionReason[] digitizer_rejection_reason;
        /// <summary>
        /// Number of firmware errors are sent from the Ladar and the high frequency log is kept here since this class structure is used by user for high frequency logging.
        /// </summary>
        public int num_digitizer_firmware_errors;

        /// <summary>
        /// channel specific diagnostic data
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public DigitizerDiagnosticData[] digitizer_diagnostic_data;
        // *************Required Parameters space ends *****************


    } ;

    /// <summary>
    /// Consists of a pixel on the screen which is a vector of Red Green Blue values i.e. RGB
    /// </summary>
    public struct Pixel
    {
        /// <summary>
        /// Three bytes per pixel in r, g, b order, with no alpha.
        /// </summary>
        public byte r, g, b;
    } ;

    /// <summary>
    /// Snapshot of an image is obtained in this structure after calling the Ladarmeasurementsdk function called GetSnapshotImage
    /// </summary>
    public struct SnapshotImage
    {
        /// <summary>
        /// Managed array. Its length is expected to be width x height, for example 640 x 480 gives
        /// 307200 pixels.
        /// </summary>
        public Pixel[] pixels;
        /// <summary>
        /// Width and height together give the pixel count. Row length is width.
        /// </summary>
        public int width;
        public int height;
    } ;
	
    /// <summary>
    /// This enumeration defines the operation mode in which the communication is taking place with the tracker
    /// </summary>
    [Serializable, ComVisible(true)]
	public enum TaskMode : ushort
	{
	    /// <summary>
	    /// No tasks going on between the host and the laser
	    /// </summary>
	    TaskMode_Idle = 0,
	    /// <summary>
	    /// Host computer is connected to the laser
	    /// </summary>
	    TaskMode_Connect = 1,
	    /// <summary>
	    /// Laser is performing a virtual levelling process
	    /// </summary>
	    TaskMode_VirtualLevel = 2,
	    /// <summary>
	    /// Laser is performing a scanning process i.e. collecting some point cloud data by rotating in a 
	    /// certain direction.
	    /// </summary>
	    TaskMode_Scan = 3,
	    /// <summary>
	    /// Laser is repositioning the laser in a jog manner, moving to a specific azimuth and elevation position
	    /// </summary>
	    TaskMode_JogTo = 4,
	    /// <summary>
	    /// Laser is moving by a specific azimuth and elevation offset
	    /// </summary>
	    TaskMode_JogBy = 5,
	    /// <summary>
	    /// Laser is performing a temporary search for its focus.
	    /// </summary>
	    TaskMode_SearchFocus = 6,
	    /// <summary>
	    /// Laser is performing the operation to obtain a specific point in space with x, y and z coordinates.
	    /// </summary>
	    TaskMode_SetPoint = 7,
	    /// <summary>
	    /// Used by testing, not to be altered by user.
	    /// </summary>
	    TaskMode_GeneratePath = 8,
	    /// <summary>
	    /// Laser is obtaining the last position of the ball center
	    /// </summary>
	    TaskMode_GetPoint = 9,
	    /// <summary>
	    /// Not applicable internally, will be ignored
	    /// </summary>
	    TaskMode_Home = 10,
	    /// <summary>
	    /// Not applicable to this SDK version.
	    /// </summary>
	    TaskMode_ToolBallScan = 11,
	    /// <summary>
	    /// Keeps the laser pointing up straight so that user can position the ball no matter what is its resolver position.
	    /// </summary>
	    TaskMode_PointTo3d = 12,
	    /// <summary>
	    /// This is a deprecated operation, refrain from using
	    /// </summary>
	    TaskMode_ToolballScanWithCenter = 13,
	    /// <summary>
	    /// Laser is performing the QVC (Quick Volumetric Compensation) measurements, please refer to the manual
	    /// for reference to the specific task
	    /// </summary>
	    TaskMode_QvcMeasurement = 14,
	    /// <summary>
	    /// May be beneficial while scanning low reflective,  black targets for example.
	    /// </summary>
	    TaskMode_SetLadarGuiSettings = 15,
	    /// <summary>
	    /// Not really applicable to current iteration of the SDK, kept for future inclusions and posterity.
	    /// </summary>
	    TaskMode_JogTo3d = 16,
	    /// <summary>
	    /// Directly jog the laser to specific resolver angles, please refer to the SDK manual before using this.
	    /// </summary>
	    TaskMode_PointToAzEl = 17,
	    /// <summary>
	    /// Laser is performing verification of the front side being aligned to the back face
	    /// </summary>
	    TaskMode_FrontSightBackSightVerification = 18,
	    /// <summary>
	    /// Not applicable
	    /// </summary>
	    TaskMode_FlipFSBS = 19,
	    /// <summary>
	    /// This is can be used to perform specific planned measurements.
	    /// </summary>
	    TaskMode_BatchSinglePointMeasurement = 20,
	    /// <summary>
	    /// The entire QVC measurement process automated into calculations and measurements.
	    /// </summary>
	    TaskMode_AutomaticQvcMeasurement = 21,
	    /// <summary>
	    /// In safety critical scenarios the users may benefit from this version of QVC measurement procedure
	    /// </summary>
	    TaskMode_SingleStepQvcMeasurement = 22,
	    /// <summary>
	    /// Used by Ixtevio Internally.
	    /// </summary>
	    TaskMode_InFieldCalibration = 23,
	    /// <summary>
	    /// If the laser travelled from a site to another site then it is important that the user performs
	    /// the scale measurements to verify that the laser has not gone out of its scale accuracy.
	    /// </summary>
	    TaskMode_ScalebarVerification = 24
	} ;

}
