using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace LadarInterfaceCSharpWrapper
{
	/// <summary>
	/// This structure defines the Ladar GUI settings that can be changed, all others are read-only though!!!
	/// with these table of constants, we can change Ladar's measurement units, language.
	///
	/// </summary>
	public struct LadarGuiSettings
	{
		/// <summary>
		/// UInt32 enums, 4 bytes each. Value 0 in each settings enum means keep the current setting
		/// when settings are applied.
		/// </summary>
		public enum MeasurementUnits :UInt32
		{
			/// <summary>
			/// Zero means no change, so a zero-initialised struct changes nothing.
			/// </summary>
			NoChange = 0,
			Metric = 1,
			US_Customary = 2
		} ;

		public enum Language :UInt32
		{
			/// <summary>
			/// Zero leaves the language unchanged.
			/// </summary>
			NoChange = 0,
			English = 1
		} ;

		/// <summary>
		/// Float sentinel for settings: 0 leaves the value unchanged.
		/// </summary>
		public const float NoChange = 0.0f; 
		/// <summary>
		/// Very large negative sentinel, -1e20, standing for "no distance". Compare against this
		/// constant rather than against a computed value.
		/// </summary>
		public const float NoDistance = -1e20f; 


        /// <summary>
        /// to change the units from metric to US_Customary etc, locking to enforce the precise need of the application, provides us with an extremely safe way of zero standard measurements.
        /// </summary>
		public MeasurementUnits unit;
        /// <summary>
        /// Default language
        /// </summary>
		public Language language;
        /// <summary>
        /// This cannot be changed from the SDK.
        /// </summary>
		public float minimum_searchfocus_distance;
        /// <summary>
        /// This cannot be changed from the SDK.
        /// </summary>
        public float maximum_searchfocus_distance;
	    /// <summary>
	    /// This cannot be changed from the SDK, refer to the Ixtevio calibration manual for this type of information and calibration specifics.
	    /// </summary>
        public float default_toolball_radius;
        /// <summary>
        /// This cannot be changed from the SDK.
        /// </summary>
        public float default_toolball_resolution;

		/// <summary>
		/// Threshold for median filtering. Setting it to NoChange (0) keeps the device value.
		/// </summary>
		public float median_threshold_value;

		public enum QualitySettings :UInt32
		{
			/// <summary>
			/// Zero leaves the quality setting unchanged.
			/// </summary>
			NoChange = 0,
			Normal = 1,
			High = 2
		} ;

		/// <summary>
		/// 4-byte enum field, kept in this position in the layout.
		/// </summary>
		public QualitySettings quality;

		public enum AutomaticHoming : UInt32
		{
			/// <summary>
			/// Zero leaves the homing setting unchanged. Enable and Disable are explicit values, so
			/// a bool would not fit here.
			/// </summary>
			NoChange = 0,
			Enable = 1,
			Disable = 2
		} ;

		/// <summary>
		/// 4-byte enum field.
		/// </summary>
		public AutomaticHoming automatic_homing;

		public enum ScanResolution:UInt32
		{
			/// <summary>
			/// Zero leaves the resolution unchanged. Levels start at 1.
			/// </summary>
			NoChange = 0,
			Level1 = 1,
			Level2 = 2,
			Level3 = 3,
			Level4 = 4
		};

		/// <summary>
		/// 4-byte enum field.
		/// </summary>
		public ScanResolution scan_resolution;

		public enum AutomaticParking:UInt32
		{
			/// <summary>
			/// Zero leaves the parking setting unchanged.
			/// </summary>
			NoChange = 0,
			Enable = 1,
			Disable = 2
		};

		/// <summary>
		/// 4-byte enum field, the last one before the reserved block.
		/// </summary>
		public AutomaticParking automatic_parking;

        /// <summary>
        /// This variable is reserved, different implementation of interactions would have lead to different set a data values, refer to the manual for the actual implementation.
        /// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 29, ArraySubType = UnmanagedType.U4)]
		public UInt32[] reserved;
	} ;

	/// <summary>
	/// Information associated with the connected device
	/// </summary>
	public struct DeviceInformation
	{
		/// <summary>
		/// Fixed 255-element char buffers. The char marshalling set for the struct decides whether
		/// each element is 1 or 2 bytes, and text ends at the first NUL.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
		public char[] serial_number;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
		public char[] device_firmware_version;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
		public char[] digitizer_firmware_version;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
		public char[] camera_firmware_version;
		/// <summary>
		/// The address buffer holds 40 chars, enough for IPv6 text plus the terminator.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
		public char[] connected_ip_address;
	} ;

	/// <summary>
	/// Extended information associated with the connected device
	/// </summary>
	public struct DeviceInformationInternal
	{
		/// <summary>
		/// Same first five fields as DeviceInformation, in the same order. The extra fields follow
		/// after them.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
		public char[] serial_number;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
		public char[] device_firmware_version;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
		public char[] digitizer_firmware_version;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
		public char[] camera_firmware_version;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
		public char[] connected_ip_address;
		/// <summary>
		/// The buffers from here on are the extended fields, 255 chars each.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
		public char[] omap_carrier_logic_version;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
		public char[] az_sub_logic_version;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
		public char[] el_sub_logic_version;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
		public char[] lrhd_logic_version;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
		public char[] synthesizer_logic_version;
	} ;

    /// <summary>
    /// This structure is populated only when the 2.0 version of the SD is used
    /// </summary>
	public struct DeviceStatus
	{
	    /// <summary>
	    /// Is the laser power on or off (should come on when connected to the real laser)
	    /// </summary>
	    public Int32 laser_power_status;
	    /// <summary>
	    /// Is the red laser on or off
	    /// </summary>
	    public Int32 red_laser_status;
	    /// <summary>
	    /// Is warm up status over or is the device still warumg up to operating temperature.
	    /// </summary>
	    public Int32 warm_up_status;
	} ; 

    /// <summary>
    /// This diagnostic data is highly highly relevant when you are diagnosing some unexplained discrepancies that the user is trying
    /// to explore. Very relevant data that is highly relevant in logging the laser performance and how it self-calibrates itself across different phases.
    /// A must implement data structure and we highly encourage the parties to log the data, implementations that are using more than 2.0 SD version.
    /// </summary>
	public struct GimbalDiagnosticData
	{
        /// <summary>
        /// is this above diagnostic data valid or not
        /// </summary>
		[MarshalAs(UnmanagedType.U1)]
		public bool available;

        /// <summary>
        /// resolver1 cos value
        /// </summary>
		public Int32 az1cos;
        /// <summary>
        /// resolver1 sin value (from Azimuth)
        /// </summary>
		public Int32 az1sin;

        /// <summary>
        /// resolver2 cos value
        /// </summary>
		public Int32 az2cos;
        /// <summary>
        /// resolver2 sin value (from Azimuth)
        /// </summary>
		public Int32 az2sin;

        /// <summary>
        /// resolver1 cos value (from Elevation)
        /// </summary>
		public Int32 el1cos;
        /// <summary>
        /// resolver1 sin value (from Elevation)
        /// </summary>
		public Int32 el1sin;

        /// <summary>
        /// resolver2 cos value (from Elevation)
        /// </summary>
		public Int32 el2cos;
        /// <summary>
        /// resolver2 sin value (from Elevation)
        /// </summary>
		public Int32 el2sin;


        /// <summary>
        /// Az and el differences stored as floats. This struct stores them and does not compute
        /// them.
        /// </summary>
        public float azdiff;
        public float eldiff;

        /// <summary>
        /// raw data from the az systems
        /// </summary>
		public float az_no_comp;

        /// <summary>
        /// raw data from the el system, in the same fashion as above.
        /// </summary>
		public float el_no_comp;

		/// <summary>
		/// Nested inline, not a pointer, so its size is included in this struct.
		/// </summary>
		public ScanningDebugData scanning_debug_data;

		/// <summary>
		/// Per-channel digitizer SNR values. The field names do not follow the channel pairing used
		/// elsewhere.
		/// </summary>
		public float ofdr1_snr_from_digitizer;
	    public float ofdr24_snr_from_digitizer;
        public float ofdr3_snr_from_digitizer;
	} ;
};
