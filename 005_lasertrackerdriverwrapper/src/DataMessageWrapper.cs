#pragma warning disable 1591

using System;

namespace laser_tracker_driver_wrapper
{

/// <summary>
/// Enumeration of all possible camera modes.
/// </summary>
[System.Serializable]
[System.Runtime.InteropServices.ComVisible(true)]
public enum INNOVO_CAMERA_MODE : ushort
{
	///<summary>
	/// Innovo camera is off.
	///</summary>
	INNOVO_OFF = 0,

	///<summary>
	/// Innovo Camera is on to track single SMR.
	///</summary>
	SINGLE_SMR_ON = 1,

	///<summary>
	/// Innovo Camera is on to track multiple SMRs.
	///</summary>
	MULTI_SMR_ON = 2,

	///<summary>
	/// Innovo Camera is on for manual SMR search using Joystick.
	///</summary>
	MANUAL_SMR_MODE_ON = 3,

	///<summary>
	/// Innovo Camera is on for internal calibration.
	///</summary>
	INNOVO_CALIB_ON = 4,

	///<summary>
	/// Innovo Camera is on for SHAKE2DRIVE tracking.
	///</summary>
	SHAKE2DRIVE_ON = 5,

	///<summary>
	/// Innovo Camera is on for teaching mode.
	///</summary>
	TEACHING_ON = 6,

	///<summary>
	/// Innovo Camera is on for teach execute mode.
	///</summary>
	TEACH_EXECUTE_ON = 7,

	///<summary>
	/// Innovo Camera is on for video mode.
	///</summary>
	VIDEO_MODE_ON = 8,
}

/// <summary>
/// Operation mode of the RADIAN.
/// </summary>
[System.Serializable]
[System.Runtime.InteropServices.ComVisible(true)]
public enum OPERATION_MODE : ushort
{
	///<summary>No Operation Mode set yet. Tracker is idling.</summary>
	OP_Idle = 0,
	///<summary>Commanded to go to a user-specified position. This mode is entered when the controlling software commands the tracker either
	///to move the pan and tilt motors to a specified position, or to a target that the software tells it.</summary>
	OP_Position = 1,
	///<summary>Locked onto a target and tracking.</summary>
	OP_Track = 2,
	///<summary>Target lost in tracking phase. Stop and waiting tracking mode.</summary>
	OP_TIdle = 3,
	///<summary>Attempting to re-acquire a target in a spiral pattern after a failed attempt to acquire the target in tracking mode.</summary>
	OP_IndexSearch = 5,
	///<summary>Commanded to search for the target in a spiral pattern. This mode is entered when the controlling software commands
	///the RADIAN to search the position of the target in a spiral pattern.</summary>
	OP_SpiralSearch = 7,
	///<summary>When tracker operates as a camera.</summary>
	OP_CameraSearch = 9,
}

/// <summary>
/// Real-time status of tracker along with the value of measure.
/// </summary>
public struct REALTIME_INFO
{
	///<summary>
	///This indicates the warm up time of the interferometer. The interferometer requires a special high current warm up time following a power interruption.<br/>
	///If this flag is TRUE, the interferometer unit is in the warm up time and the measurement results are unreliable. This flag ensures that measurements during<br/>
	///this time will not be accepted by the controlling software. At boot up, the Warm_Up_Time flag will be TRUE for 45 seconds. During this time ONLY,<br/>
	///the laser will be modulated at a frequency of approximately 260 kHz. When Warm-up time expires the modulation will return to standard operation.<br/>
	///Note: When commanding the home method the measurement results will be unreliable and the laser will be turned off.
	///</summary>
	[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	public bool Warm_Up_Time;

	///<summary>
	///This flag will be set when the calculated air index is outside the bounds of what was input.
	///</summary>
	[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	public bool Laser_Dist_Error;

	///<summary>
	///Operation mode of the RADIAN.
	///</summary>
	public OPERATION_MODE Operation_Mode;

	///<summary>
	///Time stamp value from internal counter.
	///</summary>
	public uint Time_Stamp;

	///<summary>
	///This value represents the intensity of the laser at time stamp.
	///</summary>
	public float Laser_Intensity;

	///<summary>
	///This value represents the measured distance at time stamp.
	///</summary>
	public float Laser_Distance;

	///<summary>
	///This value represents the Azimuth angle of the azimuth motor at time stamp.
	///</summary>
	public float Current_Position_AZ;

	///<summary>
	///This value represents the Elevation angle of the elevation motor at time stamp.
	///</summary>
	public float Current_Position_EL;

	///<summary>
	///This value represents the current air temperature at time stamp.
	///</summary>
	public float Air_Temperature;

	///<summary>
	///This value represents the current air pressure at time stamp.
	///</summary>
	public float Air_Pressure;

	///<summary>
	///This value represents the current air humidity reading at time stamp.
	///</summary>
	public float Air_Humidity;

	///<summary>
	///This value represents the current internal temperature at time stamp.
	///</summary>
	public float Body_Temperature;

	///<summary>
	///This array represents the current material temperatures at time stamp.
	///</summary>
	[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 3)]
	public float[] Material_Temperature;

	///<summary>
	///This value represents the position in X of the SMR at time stamp.
	///</summary>
	public float Current_Position_X;

	///<summary>
	///This value represents the position in Y of the SMR at time stamp.
	///</summary>
	public float Current_Position_Y;

	///<summary>
	///This value represents the position in Z of the SMR at time stamp.
	///</summary>
	public float Current_Position_Z;

	///<summary>
	///This value represents the ADM intensity at time stamp.
	///</summary>
	public float ADM_Intensity;

	///<summary>
	///This value represents the distance of ADM at time stamp.
	///</summary>
	public float ADM_Distance;

	///<summary>
	///This value represents the current AZ position reached when in move mode.
	///</summary>
	public float TgPos_AZ;

	///<summary>
	///This value represents the current EL position reached when in move mode.
	///</summary>
	public float TgPos_EL;

	///<summary>
	///The rotation vector of the probe. It is the first 3 indices of a quaternion
	///</summary>
	[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 3)]
	public double[] Probe_Attitude;

	///<summary>
	///This value represents the x, y, and z position of the Tip of the probe
	///</summary>
	[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 3)]
	public float[] IP_RTTip;

	///<summary>
	///This value flags whether the Laser is locked on to a SMR
	///</summary>
	[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	public bool Is_Laser_Lock_on;


	///<summary>
	///This value represents the accessory the beam is locked on to.
	///</summary>
	public ConnectedAccessory Beam_Locked_On_Accessory;

}

/// <summary>
/// Enumeration of all possible capture modes.
/// </summary>
[System.Serializable]
[System.Runtime.InteropServices.ComVisible(true)]
public enum TCK_CAPTUREMODE : ushort
{
	///<summary>
	///Idle mode.
	///</summary>
	TCK_CAPTURE_IDLE = 0,

	///<summary>
	///First in first out (FIFO) mode.
	///</summary>
	TCK_CAPTURE_FIFO,

	///<summary>
	///Static capture mode (time based and no gaussian, front sight).
	///</summary>
	TCK_CAPTURE_STATIC_FSIGHT,

	///<summary>
	///Static capture mode (time based and no gaussian, back sight).
	///</summary>
	TCK_CAPTURE_STATIC_FBSIGHT,

	///<summary>
	///Auto static capture mode (use factory setting and no gaussian, front sight).
	///</summary>
	TCK_CAPTURE_STATIC_FSIGHT_AUTO,

	///<summary>
	///Auto static capture mode (use factory setting and no gaussian, back sight).
	///</summary>
	TCK_CAPTURE_STATIC_FBSIGHT_AUTO,

	///<summary>
	///Temporal based dynamic capture mode.
	///</summary>
	TCK_CAPTURE_DYNAMIC_TEMPORAL,

	///<summary>
	///Spatial based dynamic capture mode.
	///</summary>
	TCK_CAPTURE_DYNAMIC_SPATIAL,

	///<summary>
	///Sigma based on point capture.
	///</summary>
	TCK_CAPTURE_STATIC_SIGMA,

	///<summary>
	///Distance based dynamic capture mode.
	///</summary>
	TCK_CAPTURE_DYNAMIC_DISTANCE,

	///<summary>
	///Time based dynamic capture mode.
	///</summary>
	TCK_CAPTURE_DYNAMIC_TIME,

	///<summary>
	///Nest reading capture mode.
	///</summary>
	TCK_CAPTURE_NEST_READING,

	///<summary>
	///Scan capture mode.
	///</summary>
	TCK_CAPTURE_SCAN,

	///<summary>
	///Event capture mode.
	///</summary>
	TCK_CAPTURE_EVENT_ONLY,

	///<summary>
	///Temporal dynamic capture mode with rate filter.
	///</summary>
	TCK_CAPTURE_TEMPORAL_RATEFILTER,

	///<summary>
	///Dynamic capture mode with rate filter.
	///</summary>
	TCK_CAPTURE_DYNAMIC_RATEFILTER,

	///<summary>
	///STS dynamic mode.
	///</summary>
	TCK_CAPTURE_STS_DYNAMIC,

	///<summary>
	///IS(First Generation of InSpec) scannning mode.
	///</summary>
	TCK_CAPTURE_IS3_SCAN,

	///<summary>
	///IS(First Generation of InSpec) probing mode.
	///</summary>
	TCK_CAPTURE_IS3_PROBE,

	///<summary>
	///IS(First Generation of InSpec) tip calibration mode.
	///</summary>
	TCK_CAPTURE_IS3_TIPCAL,

};

/// <summary>
/// Enumeration of all possible tracker types.
/// </summary>
[System.Serializable]
[System.Runtime.InteropServices.ComVisible(true)]
public enum TrackerType : ushort
{
	///<summary>
	///RADIAN Pro Tracker. Air interferometer with onboarding processing.
	///</summary>
	RADIAN_PRO = 0,

	///<summary>
	///RADIAN Plus Tracker. Absolute distance meter with off board processing.
	///</summary>
	RADIAN_PLUS = 1,
}


/// <summary>
/// Fixed-size scan line as the native side lays it out. The array always marshals as exactly 3000
/// points whatever the line holds, so only the first size entries carry data.
/// </summary>
public struct ScanLine{
	/// <summary>
	/// Count of valid entries in pts. Entries at or past this index are padding and should not be
	/// read. A value above 3000 points past the array.
	/// </summary>
	public UInt32 size;
	/// <summary>
	/// SizeConst must match the native buffer length exactly. If it differs, every field after it
	/// lands at the wrong offset. When marshalling to native code, pts must hold 3000 elements.
	/// </summary>
	[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst=3000)]
	public Pt3D[] pts;
	/// <summary>
	/// One extra point stored after the point buffer, so its offset depends on the 3000-element
	/// array before it.
	/// </summary>
	public Pt3D scannertoobjvec;
	public int line_index;
};

/// <summary>
/// Scan line in separate coordinate arrays. x_, y_ and z_ at the same index form one point, and
/// only the first size_ indices are valid.
/// </summary>
public struct IScanLine{
	/// <summary>
	/// All three coordinate arrays share the 3000 length. Changing one shifts the offsets of the
	/// others and of size_ and line_index_.
	/// </summary>
	[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst=3000)]
	public float[] x_;
	[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst=3000)]
	public float[] y_;
	[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst=3000)]
	public float[] z_;
	/// <summary>
	/// Three floats, one per axis, like the other three-element arrays in this file.
	/// </summary>
	[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst=3)]
	public float[] direction_;
	/// <summary>
	/// Comes after the arrays here, unlike ScanLine, where the count comes first. Field order
	/// follows the native layout, so keep it as it is.
	/// </summary>
	public UInt32 size_;
	public int line_index_;
};

/// <summary>
/// Sixteen bytes per point: four 4-byte floats. A ScanLine buffer is therefore 3000 × 16 = 48000
/// bytes.
/// </summary>
public struct Pt3D{
	public float x;
	public float y;
	public float z;
	public float confidence;
};

/// <summary>
/// Doubles with a 32-bit stamp. Under default sequential layout the struct is padded to a multiple
/// of 8, which gives 3 × 8 + 4 + 4 = 32 bytes.
/// </summary>
public struct Point3D{
	public double x_;
	public double y_;
	public double z_;
	/// <summary>
	/// Same width as the uint Time_Stamp in REALTIME_INFO.
	/// </summary>
	public UInt32 time_stamp_;
};

/// <summary>
/// Cdecl must match the native caller. A mismatch corrupts the stack when the callback returns. The
/// delegate instance must stay referenced while native code holds the pointer, or it may be
/// collected.
/// </summary>
[System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
public delegate void SmartButtonCallBack(int result);

/// <summary>
/// Device identity block filled by the native side. It has three 255-element text buffers after two
/// ints.
/// </summary>
[System.Runtime.InteropServices.ComVisible(true)]
public struct TrackerInfo
{
  /// <summary>
  /// Field order and types must match the native struct. Only sequential order sets the offsets.
  /// </summary>
  public int tracker_serial_number_;
  public int acc_serial_number_;
  /// <summary>
  /// Marshalled as a fixed char array, not a string, so the text runs up to a terminator, with
  /// padding after it. With no CharSet given the default is ANSI, so each char is one native byte.
  /// Arrays passed in must hold 255 elements.
  /// </summary>
  [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 255)]
  public char[] fw_version_number_;
  [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 255)]
  public char[] acc_type_;
  [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 255)]
  public char[] dll_ver;
}

/// <summary>
/// Three doubles with no stamp, 24 bytes in all.
/// </summary>
[System.Runtime.InteropServices.ComVisible(true)]
public struct cartesian_measurement
{
  /// <summary>
  /// Field order must match the native struct.
  /// </summary>
  public double x_;
  public double y_;
  public double z_;
}

/// <summary>
/// Stored as ushort to match the 2-byte field in REALTIME_INFO.Beam_Locked_On_Accessory. Changing
/// the underlying type changes that struct's layout.
/// </summary>
[System.Serializable]
[System.Runtime.InteropServices.ComVisible(true)]
public enum ConnectedAccessory : ushort
{
  ///<summary>
  ///No Accessory Attached
  ///</summary>
  ACCESSORY_NONE = 0,
  ///<summary>
  ///VRadian is attached.
  ///</summary>
  ACCESSORY_VPROBE = 1,
  ///<summary>
  ///IScanner is attached.
  ///</summary>
  ACCESSORY_ISCAN3D = 2,
  ///<summary>
  ///STS is attached.
  ///</summary>
  ACCESSORY_STS = 3,
}

/// <summary>
/// Pointing request or result. Target coordinates and angles follow the two flags.
/// </summary>
[System.Runtime.InteropServices.ComVisible(true)]
public struct PointToTarget
{
  /// <summary>
  /// I1 makes this bool one byte, matching the native side. The default bool marshalling is four
  /// bytes and would shift every field after it.
  /// </summary>
  [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
  public bool InPosition;
  /// <summary>
  /// Also one byte, so x starts after two one-byte flags plus whatever alignment padding the native
  /// compiler inserts.
  /// </summary>
  [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
  public bool UseSTSJog;
  /// <summary>
  /// Cartesian target position.
  /// </summary>
  public float x;
  public float y;
  public float z;
  /// <summary>
  /// Target azimuth and elevation, in the same units as Current_Position_AZ/EL in REALTIME_INFO.
  /// </summary>
  public float tg_AZ;
  public float tg_EL;
}

}
