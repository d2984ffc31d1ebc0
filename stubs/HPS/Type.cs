// Stand-in for HPS.Type: what kind of renderer object a key or object is.
namespace HPS
{
	public enum Type
	{
		None,
		Unknown,
		MSVC_Only,
		SegmentKey,
		WindowKey,
		PortfolioKey,
		ShellKey,
		CylinderKey,
		SphereKey,
		LineKey,
		TextKey,
		MarkerKey,
		CircleKey,
		CircularArcKey,
		PolygonKey,
		NURBSCurveKey,
		GridKey,
		DistantLightKey,
		IncludeKey,
		Metadata_String,
		/// <summary>The type the renderer reports for the segment keys of a selection path (the program tests path keys with it).</summary>
		DrawingAttributeControl = SegmentKey
	}
}
