// Stand-in for HPS.CylinderKit, SphereKit, CircleKit, CircularArcKit, LineKit, MarkerKit, PolygonKit, NURBSCurveKit and GridKit: the data of inserted geometry.
using System;
using System.Collections.Generic;
using System.Linq;

namespace HPS
{
	/// <summary>
	/// Each kit holds its geometry in internal fields that the matching key reads and edits in
	/// place; setters given arrays store copies made with Kits.Copy, and the kits that override
	/// DeepenCopy re-copy their arrays and dictionaries after a copy. Vertex colours are kept in
	/// dictionaries keyed by vertex index, and the defaults are a radius of 1, a sphere basis of
	/// (0,1,0) and (1,0,0), a circle normal of (0,0,1) and a NURBS end parameter of 1.
	/// </summary>
	[Serializable]
	public class CylinderKit : Kit
	{
		internal Point[] Points = new Point[0];
		internal float[] Radii = new float[0];
		internal Cylinder.Capping Caps = Cylinder.Capping.Both;
		internal Dictionary<ulong, RGBColor> VertexRGB = new Dictionary<ulong, RGBColor>();
		internal Dictionary<ulong, float> VertexIndexColor = new Dictionary<ulong, float>();

		public CylinderKit() { }

		internal CylinderKit Copy() { return (CylinderKit)CopyKit(); }

		protected override void DeepenCopy()
		{
			Points = Kits.Copy(Points);
			Radii = Kits.Copy(Radii);
			VertexRGB = new Dictionary<ulong, RGBColor>(VertexRGB);
			VertexIndexColor = new Dictionary<ulong, float>(VertexIndexColor);
		}

		public CylinderKit SetPoints(Point[] in_points) { Points = Kits.Copy(in_points); return this; }

		public CylinderKit SetRadii(float[] in_radii) { Radii = Kits.Copy(in_radii); return this; }

		public CylinderKit SetCaps(Cylinder.Capping in_caps) { Caps = in_caps; return this; }

		public CylinderKit SetVertexRGBColorsByList(ulong[] in_vertices, RGBColor in_color)
		{
			foreach (ulong v in in_vertices)
				VertexRGB[v] = in_color;
			return this;
		}

		public CylinderKit SetVertexRGBColorsByRange(int in_start, int in_count, RGBColor in_color)
		{
			for (int i = 0; i < in_count; i++)
				VertexRGB[(ulong)(in_start + i)] = in_color;
			return this;
		}
	}

	[Serializable]
	public class SphereKit : Kit
	{
		internal Point Center;
		internal float Radius = 1;
		internal Vector Vertical = new Vector(0, 1, 0), Horizontal = new Vector(1, 0, 0);

		public SphereKit() { }

		internal SphereKit Copy() { return (SphereKit)CopyKit(); }

		public SphereKit SetCenter(Point in_center) { Center = in_center; return this; }

		public SphereKit SetRadius(float in_radius) { Radius = in_radius; return this; }

		public SphereKit SetBasis(Vector in_vertical, Vector in_horizontal) { Vertical = in_vertical; Horizontal = in_horizontal; return this; }
	}

	[Serializable]
	public class CircleKit : Kit
	{
		internal Point Center;
		internal float Radius = 1;
		internal Vector Normal = new Vector(0, 0, 1);

		public CircleKit() { }

		internal CircleKit Copy() { return (CircleKit)CopyKit(); }

		public CircleKit SetCenter(Point in_center) { Center = in_center; return this; }

		public CircleKit SetRadius(float in_radius) { Radius = in_radius; return this; }

		public CircleKit SetNormal(Vector in_normal) { Normal = in_normal; return this; }
	}

	[Serializable]
	public class CircularArcKit : Kit
	{
		internal Point Start, Middle, End;

		public CircularArcKit() { }

		internal CircularArcKit Copy() { return (CircularArcKit)CopyKit(); }

		public CircularArcKit SetStart(Point in_start) { Start = in_start; return this; }

		public CircularArcKit SetMiddle(Point in_middle) { Middle = in_middle; return this; }

		public CircularArcKit SetEnd(Point in_end) { End = in_end; return this; }
	}

	[Serializable]
	internal class LineKit : Kit
	{
		internal Point[] Points = new Point[0];

		internal LineKit() { }

		protected override void DeepenCopy() { Points = Kits.Copy(Points); }

		internal LineKit SetPoints(Point[] in_points) { Points = Kits.Copy(in_points); return this; }
	}

	[Serializable]
	public class MarkerKit : Kit
	{
		internal Point Point;

		public MarkerKit() { }

		internal MarkerKit Copy() { return (MarkerKit)CopyKit(); }

		public MarkerKit SetPoint(Point in_point) { Point = in_point; return this; }
	}

	[Serializable]
	public class PolygonKit : Kit
	{
		internal Point[] Points = new Point[0];

		public PolygonKit() { }

		protected override void DeepenCopy() { Points = Kits.Copy(Points); }

		public PolygonKit SetPoints(Point[] in_points) { Points = Kits.Copy(in_points); return this; }
	}

	[Serializable]
	public class NURBSCurveKit : Kit
	{
		internal ulong Degree;
		internal Point[] Points = new Point[0];
		internal float[] Weights = new float[0], Knots = new float[0];
		internal float StartParameter, EndParameter = 1;

		public NURBSCurveKit() { }

		internal NURBSCurveKit Copy() { return (NURBSCurveKit)CopyKit(); }

		protected override void DeepenCopy()
		{
			Points = Kits.Copy(Points);
			Weights = Kits.Copy(Weights);
			Knots = Kits.Copy(Knots);
		}

		public NURBSCurveKit SetDegree(ulong in_degree) { Degree = in_degree; return this; }

		public NURBSCurveKit SetPoints(Point[] in_points) { Points = Kits.Copy(in_points); return this; }

		public NURBSCurveKit SetWeights(float[] in_weights) { Weights = Kits.Copy(in_weights); return this; }

		public NURBSCurveKit SetKnots(float[] in_knots) { Knots = Kits.Copy(in_knots); return this; }

		public NURBSCurveKit SetParameters(float in_start, float in_end) { StartParameter = in_start; EndParameter = in_end; return this; }
	}

	[Serializable]
	public class GridKit : Kit
	{
		internal Grid.Type GridType;
		internal Point Origin, FirstPoint, SecondPoint;
		internal int FirstCount, SecondCount;

		public GridKit() { }

		internal GridKit Copy() { return (GridKit)CopyKit(); }

		public GridKit SetType(Grid.Type in_type) { GridType = in_type; return this; }

		public GridKit SetOrigin(Point in_origin) { Origin = in_origin; return this; }

		public GridKit SetFirstPoint(Point in_point) { FirstPoint = in_point; return this; }

		public GridKit SetSecondPoint(Point in_point) { SecondPoint = in_point; return this; }

		public GridKit SetFirstCount(int in_count) { FirstCount = in_count; return this; }

		public GridKit SetSecondCount(int in_count) { SecondCount = in_count; return this; }
	}
}
