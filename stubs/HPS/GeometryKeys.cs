// Stand-in for HPS.CylinderKey, SphereKey, LineKey, TextKey, MarkerKey, CircleKey and CircularArcKey: inserted geometry whose data is kept and handed back.
using System;
using System.Linq;

namespace HPS
{
	/// <summary>
	/// Each key reaches its kit through the node's Data and throws InvalidOperationException when
	/// the key is empty, deleted or of another kind; setters change the kit in place, and the
	/// edit-by-replacement methods grow the array when offset plus count runs past its end. Text
	/// edits turn a row and column into a string offset by adding each earlier row's length plus
	/// one for its newline, clamped to the text's length; with "ab\ncd", row 1 column 1 gives 3 + 1
	/// = 4.
	/// </summary>
	public class CylinderKey : GeometryKey
	{
		internal CylinderKey(Node node) : base(node) { }

		public CylinderKey() { }

		public CylinderKey(Key in_that) : base(in_that) { }

		private CylinderKit Kit { get { return Must.Data as CylinderKit ?? throw new InvalidOperationException("The key is not a cylinder."); } }

		/// <summary>The cylinder's own data: changes to the kit change the cylinder.</summary>
		public static implicit operator CylinderKit(CylinderKey in_key) { return in_key.Kit; }

		public CylinderKey EditRadiiByReplacement(ulong in_offset, float[] in_radii)
		{
			float[] r = Kit.Radii;
			if (r.Length < (int)in_offset + in_radii.Length)
				Array.Resize(ref r, (int)in_offset + in_radii.Length);
			Array.Copy(in_radii, 0, r, (int)in_offset, in_radii.Length);
			Kit.Radii = r;
			return this;
		}

		public CylinderKey SetVertexRGBColorsByRange(ulong in_start, ulong in_count, RGBColor in_color)
		{
			Kit.SetVertexRGBColorsByRange((int)in_start, (int)in_count, in_color);
			return this;
		}

		public CylinderKey SetVertexIndexColorsByRange(ulong in_start, float[] in_indices)
		{
			for (int i = 0; i < in_indices.Length; i++)
				Kit.VertexIndexColor[in_start + (ulong)i] = in_indices[i];
			return this;
		}
	}

	public class SphereKey : GeometryKey
	{
		internal SphereKey(Node node) : base(node) { }

		public SphereKey() { }

		public SphereKey(Key in_that) : base(in_that) { }

		private SphereKit Kit { get { return Must.Data as SphereKit ?? throw new InvalidOperationException("The key is not a sphere."); } }

		public SphereKey SetRadius(float in_radius) { Kit.Radius = in_radius; return this; }

		public bool ShowCenter(ref Point out_center) { out_center = Kit.Center; return true; }
	}

	public class LineKey : GeometryKey
	{
		internal LineKey(Node node) : base(node) { }

		public LineKey() { }

		private LineKit Kit { get { return Must.Data as LineKit ?? throw new InvalidOperationException("The key is not a line."); } }

		public LineKey SetPoints(Point[] in_points) { Kit.SetPoints(in_points); return this; }

		public bool ShowPoints(out Point[] out_points)
		{
			out_points = Kits.Copy(Kit.Points);
			return out_points.Length > 0;
		}

		public LineKey EditPointsByReplacement(ulong in_offset, Point[] in_points)
		{
			Point[] p = Kit.Points;
			if (p.Length < (int)in_offset + in_points.Length)
				Array.Resize(ref p, (int)in_offset + in_points.Length);
			Array.Copy(in_points, 0, p, (int)in_offset, in_points.Length);
			Kit.Points = p;
			return this;
		}
	}

	public class TextKey : GeometryKey
	{
		internal TextKey(Node node) : base(node) { }

		public TextKey() { }

		public TextKey(Key in_that) : base(in_that) { }

		private TextKit Kit { get { return Must.Data as TextKit ?? throw new InvalidOperationException("The key is not text."); } }

		public TextKey SetPosition(Point in_position) { Kit.SetPosition(in_position); return this; }

		public bool ShowPosition(out Point out_position)
		{
			out_position = Kit.Position;
			return true;
		}

		public TextKey SetColor(RGBAColor in_color) { Kit.SetColor(in_color); return this; }

		public TextKey SetBold(bool in_state) { Kit.Bold = in_state; return this; }

		public TextKey SetAlignment(Text.Alignment in_alignment) { Kit.SetAlignment(in_alignment); return this; }

		public TextKey SetFont(string in_font) { Kit.SetFont(in_font); return this; }

		public TextKey SetSize(float in_size, Text.SizeUnits in_units) { Kit.SetSize(in_size, in_units); return this; }

		public TextKey SetLeaderLine(Point in_position, Text.LeaderLineSpace in_space = Text.LeaderLineSpace.World)
		{
			Kit.LeaderLine = in_position;
			Kit.LeaderLineSpace = in_space;
			return this;
		}

		public TextKey SetRegion(Point[] in_region, Text.RegionAlignment in_region_alignment, Text.RegionFitting in_region_fitting, bool in_adjust_direction, bool in_relative_coordinates, bool in_window_space)
		{
			Kit.SetRegion(in_region, in_region_alignment, in_region_fitting, in_adjust_direction, in_relative_coordinates, in_window_space);
			return this;
		}

		public bool ShowText(out string out_string)
		{
			out_string = Kit.Text;
			return true;
		}

		private static int Offset(string text, ulong in_row, ulong in_column)
		{
			string[] rows = text.Split('\n');
			int at = 0;
			for (ulong r = 0; r < in_row && r < (ulong)rows.Length; r++)
				at += rows[r].Length + 1;
			return Math.Min(text.Length, at + (int)in_column);
		}

		public TextKey EditTextByDeletion(ulong in_row, ulong in_column, ulong in_count)
		{
			string t = Kit.Text;
			int at = Offset(t, in_row, in_column);
			Kit.Text = t.Remove(at, (int)Math.Min(in_count, (ulong)(t.Length - at)));
			return this;
		}

		public TextKey EditTextByInsertion(ulong in_row, ulong in_column, ulong in_count, string in_text)
		{
			string t = Kit.Text;
			Kit.Text = t.Insert(Offset(t, in_row, in_column), in_text.Substring(0, (int)Math.Min(in_count, (ulong)in_text.Length)));
			return this;
		}
	}

	public class MarkerKey : GeometryKey
	{
		internal MarkerKey(Node node) : base(node) { }

		public MarkerKey() { }
	}

	public class CircleKey : GeometryKey
	{
		internal CircleKey(Node node) : base(node) { }
	}

	public class CircularArcKey : GeometryKey
	{
		internal CircularArcKey(Node node) : base(node) { }

		public CircularArcKey() { }

		private CircularArcKit Kit { get { return Must.Data as CircularArcKit ?? throw new InvalidOperationException("The key is not a circular arc."); } }

		public bool ShowMiddle(out Point out_middle) { out_middle = Kit.Middle; return true; }

		public bool ShowEnd(out Point out_end) { out_end = Kit.End; return true; }
	}
}
