// Stand-in for HPS.GlyphKit, GlyphPoint, LinePatternKit, LinePatternOptionsKit, LinePatternParallelKit, the line pattern elements, ShapeKit and its elements, MaterialKit and MaterialMappingKit: named looks defined in portfolios.
using System;

namespace HPS
{
	[Serializable]
	public struct GlyphPoint
	{
		internal sbyte x, y;

		public GlyphPoint(sbyte in_x, sbyte in_y) { x = in_x; y = in_y; }
	}

	[Serializable]
	public class GlyphKit : Kit
	{
		internal Glyph.Default Source;
		internal int Radius;
		internal GlyphPoint Offset;

		public GlyphKit() { }

		/// <summary>A kit for one of the renderer's built-in glyphs.</summary>
		public static GlyphKit GetDefault(Glyph.Default in_default_glyph) { return new GlyphKit { Source = in_default_glyph }; }

		public GlyphKit SetRadius(sbyte in_radius) { Radius = in_radius; return this; }

		public GlyphKit SetOffset(GlyphPoint in_point) { Offset = in_point; return this; }
	}

	[Serializable]
	public class SolidLinePatternElement
	{
		internal RGBAColor Color;

		public SolidLinePatternElement() { }

		public SolidLinePatternElement SetColor(RGBAColor in_color) { Color = in_color; return this; }
	}

	[Serializable]
	public class GlyphLinePatternElement
	{
		internal string Source;
		internal LinePattern.InsetBehavior Inset;
		internal float Size;
		internal LinePattern.SizeUnits Units;

		public GlyphLinePatternElement() { }

		public GlyphLinePatternElement SetSource(string in_source) { Source = in_source; return this; }

		public GlyphLinePatternElement SetInsetBehavior(LinePattern.InsetBehavior in_behavior) { Inset = in_behavior; return this; }

		public GlyphLinePatternElement SetSize(float in_size, LinePattern.SizeUnits in_units) { Size = in_size; Units = in_units; return this; }
	}

	[Serializable]
	public class LinePatternParallelKit : Kit
	{
		internal SolidLinePatternElement Body;
		internal GlyphLinePatternElement EndCap;

		public LinePatternParallelKit() { }

		public LinePatternParallelKit SetBody(SolidLinePatternElement in_body) { Body = in_body; return this; }

		public LinePatternParallelKit SetEndCap(GlyphLinePatternElement in_end_cap) { EndCap = in_end_cap; return this; }

		internal float Weight;
		internal LinePattern.SizeUnits WeightUnits;

		public LinePatternParallelKit SetWeight(float in_weight, LinePattern.SizeUnits in_units) { Weight = in_weight; WeightUnits = in_units; return this; }
	}

	[Serializable]
	public class LinePatternKit : Kit
	{
		internal LinePattern.Default? Source;
		internal LinePattern.Join Join;
		internal LinePatternParallelKit Parallel;

		public LinePatternKit() { }

		/// <summary>
		/// Only records which default pattern was asked for, while the real GetDefault returns a
		/// kit filled with that pattern's definition.
		/// </summary>
		public static LinePatternKit GetDefault(LinePattern.Default in_default_pattern) { return new LinePatternKit { Source = in_default_pattern }; }

		public LinePatternKit SetJoin(LinePattern.Join in_join) { Join = in_join; return this; }

		public LinePatternKit SetParallel(LinePatternParallelKit in_parallel) { Parallel = in_parallel; return this; }
	}

	[Serializable]
	public class LinePatternOptionsKit : Kit
	{
		internal string StartCap, EndCap;

		public LinePatternOptionsKit() { }

		public LinePatternOptionsKit SetStartCap(string in_glyph) { StartCap = in_glyph; return this; }

		public LinePatternOptionsKit SetEndCap(string in_glyph) { EndCap = in_glyph; return this; }
	}

	[Serializable]
	public struct ShapeCoordinate
	{
		public float x, y;

		public ShapeCoordinate(float in_x, float in_y) { x = in_x; y = in_y; }
	}

	[Serializable]
	public struct ShapePoint
	{
		internal float X, Y;

		public ShapePoint(float in_x, float in_y) { X = in_x; Y = in_y; }
	}

	[Serializable]
	public class ShapeElement { }

	[Serializable]
	public class PolygonShapeElement : ShapeElement
	{
		internal ShapePoint[] Points;

		public PolygonShapeElement(ShapePoint[] in_points) { Points = Kits.Copy(in_points); }
	}

	[Serializable]
	public class AnchorShapeElement : ShapeElement
	{
		internal ShapePoint Anchor;
		internal ShapePoint[] Intermediate = new ShapePoint[0];

		public AnchorShapeElement(ShapePoint in_anchor) { Anchor = in_anchor; }

		public AnchorShapeElement SetIntermediatePoints(ShapePoint[] in_points) { Intermediate = Kits.Copy(in_points); return this; }
	}

	[Serializable]
	public class ShapeKit : Kit
	{
		internal ShapeElement[] Elements = new ShapeElement[0];

		public ShapeKit() { }

		public ShapeKit SetElements(ShapeElement[] in_elements) { Elements = Kits.Copy(in_elements); return this; }
	}

	[Serializable]
	public class MaterialKit : Kit
	{
		internal RGBAColor? Diffuse;

		public MaterialKit() { }

		public MaterialKit SetDiffuseColor(RGBAColor in_color) { Diffuse = in_color; return this; }
	}

	[Serializable]
	public class MaterialMappingKit : Kit
	{
		internal RGBAColor? FaceColor, EdgeColor;

		public MaterialMappingKit() { }

		public MaterialMappingKit SetFaceColor(RGBAColor in_color) { FaceColor = in_color; return this; }

		public MaterialMappingKit SetEdgeColor(RGBAColor in_color) { EdgeColor = in_color; return this; }
	}
}
