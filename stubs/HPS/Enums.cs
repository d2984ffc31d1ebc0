// Stand-in for the HPS classes that only hold enumerations: Cylinder, Shell, Edge, Window, Camera, Text, Marker, Line, Material, Glyph, LinePattern, Performance, Rendering, Drawing, Coordinate, Selectability, Grid, Subwindow, Selection.
namespace HPS
{
	/// <summary>
	/// These enumerations list only some of the members the library defines; the library's
	/// Cylinder.Capping, for one, also has Top, Bottom and None.
	/// </summary>
	public static class Cylinder { public enum Capping { Both } }

	public static class Shell { public enum Component { Vertices } }

	public static class Edge { public enum SizeUnits { ScaleFactor, Pixels, World } }

	public static class Line { public enum SizeUnits { ScaleFactor, Pixels, World } }

	public static class Marker
	{
		public enum SizeUnits { ScaleFactor, Pixels, WorldSpace }

		public enum DrawingPreference { Nicest }
	}

	public static class Window { public enum UpdateType { Default, Complete, Refresh, Manual } }

	/// <summary>Holds the projections; an instance is the camera of a view.</summary>
	public class Camera
	{
		public enum Projection { Perspective, Orthographic, Stretched }

		internal readonly CameraKit Kit;

		private Camera(CameraKit kit) { Kit = kit; }

		public static implicit operator Camera(View in_view)
		{
			return new Camera(in_view.Data.Segment.TryAttr("Camera", out CameraKit c) ? c.Completed() : CameraKit.Default());
		}
	}

	public static class Text
	{
		public enum SizeUnits { Object, ObjectSpace, SubscreenRelative, Points, Pixels }

		public enum Alignment { TopLeft, Center, CenterCenter, CenterRight, BottomLeft }

		public enum ReferenceFrame { WorldAligned }

		public enum Justification { Center }

		public enum LeaderLineSpace { World }

		public enum RegionAlignment { RegionCenter, Left }

		public enum RegionFitting { Left, Auto, FitAll }
	}

	public static class Material { public enum Type { None, RGBColor, MaterialIndex } }

	public static class Glyph { public enum Default { Plus, BlackTriangle, SolidTriangleLeft, SolidTriangleRight } }

	public static class LinePattern
	{
		public enum Default { Dashed }

		public enum Join { Bevel }

		public enum InsetBehavior { Trim }

		public enum SizeUnits { Pixels }
	}

	public static class Performance { public enum StaticModel { None, Attribute } }

	public static class Rendering { public enum Mode { Phong, Wireframe } }

	public static class Drawing
	{
		public enum Overlay { Default, InPlace }

		public enum Handedness { Left }
	}

	public static class Coordinate { public enum Space { Object, World, Window, Normalized } }

	public static class Selectability { public enum Value { Off, On } }

	public static class Grid { public enum Type { Quadrilateral } }

	public static class Subwindow { public enum Background { SolidColor, GradientRightToLeft } }

	public static class Selection
	{
		public enum Level { Segment, Entity, Subentity }

		public enum Algorithm { Visual, Analytic }

		public enum Granularity { General, Detailed }

		public enum Sorting { Default, Proximity, ZSorting }
	}
}
