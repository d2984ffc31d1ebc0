// Stand-in for the HPS classes that only hold enumerations: Cylinder, Shell, Edge, Window, Camera, Text, Marker, Line, Material, Glyph, LinePattern, Performance, Rendering, Drawing, Coordinate, Selectability, Grid, Subwindow, Selection.
namespace HPS
{
	public class Cylinder { public enum Capping { None, First, Last, Both } }

	public class Shell { public enum Component { Faces, Edges, Vertices } }

	public class Edge { public enum SizeUnits { ScaleFactor, Pixels, World } }

	public class Line { public enum SizeUnits { ScaleFactor, Pixels, World } }

	public class Marker
	{
		public enum SizeUnits { ScaleFactor, Pixels, WorldSpace }

		public enum DrawingPreference { Fastest, Nicest }
	}

	public class Window { public enum UpdateType { Default, Complete, Refresh, Manual } }

	/// <summary>Holds the projections; an instance is the camera of a view.</summary>
	public class Camera
	{
		public enum Projection { Default, Perspective, Orthographic, Stretched }

		internal readonly CameraKit Kit;

		private Camera(CameraKit kit) { Kit = kit; }

		public static implicit operator Camera(View in_view)
		{
			return new Camera(in_view.Data.Segment.TryAttr("Camera", out CameraKit c) ? c.Completed() : CameraKit.Default());
		}
	}

	public class Text
	{
		public enum SizeUnits { Object, ObjectSpace, SubscreenRelative, Points, Pixels }

		public enum Alignment { TopLeft, TopCenter, TopRight, CenterLeft, Center, CenterCenter, CenterRight, BottomLeft, BottomCenter, BottomRight }

		public enum ReferenceFrame { WorldAligned, PathAligned }

		public enum Justification { Left, Right, Center }

		public enum LeaderLineSpace { Object, World }

		public enum RegionAlignment { RegionTop, RegionCenter, RegionBottom, Left }

		public enum RegionFitting { Left, Auto, FitAll }
	}

	public class Material { public enum Type { None, RGBColor, RGBAColor, MaterialIndex, TextureName } }

	public class Glyph { public enum Default { Plus, BlackTriangle, SolidTriangleLeft, SolidTriangleRight } }

	public class LinePattern
	{
		public enum Default { Solid, Dashed }

		public enum Join { Mitre, Round, Bevel }

		public enum InsetBehavior { Overlap, Trim, Inline }

		public enum SizeUnits { ScaleFactor, Pixels, World }
	}

	public class Performance { public enum StaticModel { None, Attribute } }

	public class Rendering { public enum Mode { Phong, Wireframe } }

	public class Drawing
	{
		public enum Overlay { None, Default, InPlace }

		public enum Handedness { Left, Right }
	}

	public class Coordinate { public enum Space { Object, World, Window, Normalized } }

	public class Selectability { public enum Value { Off, On } }

	public class Grid { public enum Type { Quadrilateral, Radial } }

	public class Subwindow { public enum Background { SolidColor, GradientRightToLeft } }

	public class Selection
	{
		public enum Level { Segment, Entity, Subentity }

		public enum Algorithm { Visual, Analytic }

		public enum Granularity { General, Detailed }

		public enum Sorting { Default, Proximity, ZSorting }
	}
}
