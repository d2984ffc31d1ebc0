using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace LadarInterfaceCSharpWrapper
{
	/// <summary>
	/// Optional Contour Scanning Parameter
	/// </summary>
	public struct ScanParamsContourCSharp
	{
		/// <summary>
		/// Tessellation Points Array with a number of tessellated points read from CAD model faces e.g. *x,*y,*z ...
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 20000)]
		public Vector3[] tesslation_points;
		/// <summary>
		/// Number of valid entries in the 20000-slot array above.
		/// </summary>
		public UInt32 num_tessaltion_points;

		/// <summary>
		/// Triangle face list in sets of three consecutive indices , for a triangular mesh read from CAD model e.g. f1,f2,f3,...
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 20000)]
		public Int32[] triangle_face_list;
		/// <summary>
		/// Count of indices, which should be a multiple of 3 (three indices per triangle).
		/// </summary>
		public UInt32 num_triangle_face_list;

		/// <summary>
		/// Spacing considered between two consecutive scan lines [metric_unit]
		/// </summary>
		public Single line_spacing;

		/// <summary>
		/// "VERTICAL" or "HORIZONTAL" scan direction considered for Discrete Depth Of Focus Scanning
		/// </summary>
		public ScanDirection scan_direction;

		/// <summary>
		/// [0,1] Ratio of Depth Of Focus(DOF) by each Scanning Slice
		/// </summary>
		public Single depth_of_field_ratio;

		/// <summary>
		/// [0,1] MAX Ratio of overlap between two consecutive Slices
		/// </summary>
		public Single depth_of_field_overlap;
	} ;

	/// <summary>
	/// Scan Parameters for a Scanning Contours
	/// </summary>
	public struct ScanParamsContourDetailsCSharp
	{
		/// <summary>
		/// Spacing considered between two consecutive scan lines [metric_unit]
		/// </summary>
		public float line_spacing;

		/// <summary>
		/// "VERTICAL" or "HORIZONTAL" scan direction considered for Discrete Depth Of Focus Scanning
		/// </summary>
		public ScanDirection scan_direction;

		/// <summary>
		/// [0,1] Ratio of Depth Of Focus(DOF) by each Scanning Slice
		/// </summary>
		public float depth_of_field_ratio;

		/// <summary>
		/// [0,1] MAX Ratio of overlap between two consecutive Slices
		/// </summary>
		public float depth_of_field_overlap;
	} ;
	
	/// <summary>
	/// Scan path customization parameters\
	/// </summary>
	public struct ScanParamsCircleCSharp
	{
		/// <summary>
		/// The fields of the circle struct appear to be in native order. Reordering them breaks the
		/// path request.
		/// </summary>
		public Vector3   circle_centre;

		public float   circle_radius;

        /// <summary>
        /// Direction the scan is viewed or faces from. It is expected to be a non-zero vector.
        /// </summary>
        public Vector3    direction_vector;
		/// <summary>
		/// Spacing between adjacent lines. Smaller values give more lines and a longer scan.
		/// </summary>
		public float   line_spacing;
		/// <summary>
		/// Margin scanned beyond the circle edge.
		/// </summary>
		public float   area_around_circle;

		// This is already obsolete in newest implemenation of the SDK
		public ScanDirection direction;
	} ;

	/// <summary>
	/// Same layout pattern as the rectangle parameters, with centre, length and width.
	/// </summary>
	public struct ScanParamsSlotCSharp
	{
		public Vector3 centre;
		public float  length;
		public float  width;
	    public Vector3 direction_vector;
	    public float  line_spacing;
		public float  area_around_feature;
		public ScanDirection direction;
	} ; 

	/// <summary>
	/// Identical field layout to the slot parameters.
	/// </summary>
	public struct ScanParamsRectangleCSharp
	{
		public Vector3 centre;
		public float  length;
		public float  width;
		public Vector3 direction_vector;
		public float  line_spacing;
		public float  area_around_feature;
		public ScanDirection direction;
	} ; 

	/// <summary>
	/// Spelt center here, unlike centre in the slot and rectangle parameters. Field names do not
	/// affect marshalling.
	/// </summary>
	public struct ScanParamsCylinderCSharp
	{
		public Vector3 center;
		public float   height;
	    public float   radius;
		public Vector3 direction_vector;
	    public float   line_spacing;
		public float   area_around_feature;
		public ScanDirection direction;
	} ;

	/// <summary>
	/// Same field layout as the rectangle, with height in place of length.
	/// </summary>
	public struct ScanParamsFlushAndGapCSharp
	{
	    public Vector3 center;
	    public float  height;
        public float  width;
	    public Vector3 direction_vector;
	    public float  line_spacing;
	    public float  area_around_feature;
		public ScanDirection direction;
	} ; 

	/// <summary>
	/// Pitch sets the spacing between spiral turns.
	/// </summary>
	public struct ScanParamsSphere
	{
	    public Vector3 sphere_centre;
	    public float	sphere_radius;
	    public float	spiral_pitch;
        /// <summary>
        /// One byte, so that percent_of_radius_to_be_covered lands at the native offset after
        /// padding.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)] // sizeof(bool) = 1 byte
	    public bool scan_flat;
	    /// <summary>
	    /// Fraction of the radius that the spiral covers.
	    /// </summary>
	    public float	percent_of_radius_to_be_covered;
	} ;

	/// <summary>
	/// Plane or rectangle defined by two corner points.
	/// </summary>
	public struct ScanParams2dTriangle
	{
	    public Vector3 point1;
	    public Vector3 point2;
	    /// <summary>
	    /// Resolution between points.
	    /// </summary>
	    public float horizontalResolution;
        /// <summary>
        /// One byte to match the native bool.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)] // sizeof(bool) = 1 byte
	    public bool is_vertical_scanning;
	} ;

	/// <summary>
	/// This is similar to Scanparameterscirclecsharp
	/// </summary>
	[Serializable]
	public struct ScanParamsToolBall
	{
	    /// <summary>
	    /// Radius of the ball being scanned.
	    /// </summary>
	    public float radius;
	    public Vector3 focussed_center_point;
	    public float line_spacing;
	    /// <summary>
	    /// Full ScanSettings embedded by value, including the nested filter settings. Build it with
	    /// its constructor so that the filter defaults are applied.
	    /// </summary>
	    public ScanSettings settings;
	    // Scan_identifier can be used to identify a unique scan for logging purpose.
	    // This will be helpful in further diagnosis if something is wrong with specific scans.
	    // Identifier number is totally dependent on the client application how actually they manage it.
	    // We will log this number in logs.
	    // Client can ignore this if don't want to maintain scan identifiers.
	    public int scan_identifier;
        /// <summary>
        /// One byte to match the native bool.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)] // sizeof(bool) = 1 byte
	    public bool is_focussed_point_at_surface;
	} ;

    /// <summary>
    /// Raw data element
    /// </summary>
	[ComVisible(true)]
	[StructLayout(LayoutKind.Sequential)]
    public struct ScanPoint
	{
		/// <summary>
		/// Four doubles followed by three bytes give 35 bytes of data. Sequential layout pads this
		/// to 40, so native arrays of points keep 8-byte alignment.
		/// </summary>
		public double x;
		public double y;
		public double z;
		public double intensity;
		/// <summary>
		/// Colour is filled only when point-cloud colouring is enabled.
		/// </summary>
		public Byte color_r;
		public Byte color_g;
		public Byte color_b;
	} ;

	/// <summary>
	/// Fields are ordered to match the native structure, including a one-byte bool followed by an
	/// int with padding.
	/// </summary>
	public struct ScanningDebugData
	{
	    public float target_az;
	    public float target_el;
	    public float az_feedback;
	    public float el_feedback;
	    public float az_output;
	    public float el_output;
	    public float az_speed;
	    public float el_speed;
	    [MarshalAs(UnmanagedType.U1)]
	    public bool approaching_target;
	    /// <summary>
	    /// Index of the current scan path point.
	    /// </summary>
	    public int current_point;
	} ; 


};
