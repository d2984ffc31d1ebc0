using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace LadarInterfaceCSharpWrapper
{
	/// <summary>
	/// Possible log of the rejection reasons that helps us understand the specific behaviour of the Ladar.
	/// </summary>
	[Serializable,ComVisible(true)]
	public enum DigitizerRejectionReason : byte
	{
          /// <summary>
          /// No specific information is available.
          /// </summary>
		Unknown = 0,

		/// <summary>
		/// Implicitly 1. Each later member counts up from this one, so inserting a member renumbers
		/// all the following values.
		/// </summary>
		None,
        /// <summary>
        /// Ofdr X less than X Left
        /// </summary>
		OfdrXLessThanForbiddenZoneL,
        /// <summary>
        /// Y OFDR instrumente threshold reason
        /// </summary>
		OfdrYLessThanThreshold,
        /// <summary>
        /// OFDR Signal to noise ratio reason
        /// </summary>
		OfdrSnrLessThanThreshold,
        /// <summary>
        /// OFDR Peak to Amplitude reason
        /// </summary>
		OfdrPeak2AmpRatioLessThanThreshold,
        /// <summary>
        /// If the slopes do not match, then this reason is the most plausible emergency handling based
        /// event.
        /// </summary>
		SignDoesntMatch,
        /// <summary>
        /// Assumes OFDR range of motion is out of tolerance, this is the very likely faculty
        /// </summary>
		OfdrSingleOrDualOffsetOutOfTolerance,
        /// <summary>
        /// A very specific information regarding hybrid range rejection of OFDR.
        /// </summary>
		Ofdr24RejectedBasedOnOfdr13,
        /// <summary>
        /// If a sample is not inside the movement window
        /// </summary>
		NoValidChannel
	};

    /// <summary>
    /// This structure is populated only when 2.0 version of the SDK is used
    /// </summary>
	public struct DigitizerDiagnosticData
	{
        /// <summary>
        /// Raw Floats obsolete, do not use this.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 255, ArraySubType = UnmanagedType.R4)]
		public float[] debug_floats;
        /// <summary>
        /// Raw intergers obsolete, do not use this.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 255, ArraySubType = UnmanagedType.I4)]
		public Int32[] debug_ints;
	} ;

	/// <summary>
	/// Two ball centres, plus the expected distance between them and the ball radius.
	/// </summary>
	public struct ScaleBarEndpoints
	{
		/// <summary>
		/// Centres of the ball at each end of the bar. Their separation is compared with
		/// nominal_scalebar_length.
		/// </summary>
		public Vector3 first_toolball_point;
		public Vector3 second_toolball_point;

        /// <summary>
        /// This is the scalebar length (i.e. 75mm for standard invar scale bar)
        /// </summary>
		public Single nominal_scalebar_length;
        /// <summary>
        /// this is the radius of the tool ball.
        /// </summary>
        public Single toolball_radius;
	} ;

	/// <summary>
	/// Raw data from the digitizer, no properties, just fields
	/// </summary>
	[ComVisible(true)]
	public struct ScanLine
	{
	    /// <summary>
	    /// Number of valid points, which can be fewer than points.Length.
	    /// </summary>
	    public UInt32 size_of_the_array;
        /// <summary>
        /// This is a managed array reference, not inline data. Native code cannot fill it in place
        /// without custom marshalling.
        /// </summary>
        public ScanPoint[] points;
	} ;

    [ComVisible(true)]
	public struct ScanLineMarshalled
	{
		/// <summary>
		/// Count of ScanPoint elements behind the pointer.
		/// </summary>
		public UInt32 size_of_the_array;
		/// <summary>
		/// Native memory owned by the caller. Copy the data out during the callback instead of
		/// keeping the pointer.
		/// </summary>
		public IntPtr points;
	} ;
}
