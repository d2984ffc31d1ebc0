// Stand-in for HPS.PortfolioKey and HPS.PortfolioControl: named definitions (glyphs, line patterns, shapes, styles, material palettes) and the portfolios a segment uses.
using System.Collections.Generic;
using System.Linq;

namespace HPS
{
	public class PortfolioKey : Key
	{
		internal PortfolioKey(Node node) : base(node) { }

		private PortfolioKey Define(string kind, string name, object definition)
		{
			Must.UserData[kind + ":" + name] = definition;
			return this;
		}

		public PortfolioKey DefineGlyph(string in_name, GlyphKit in_source) { return Define("Glyph", in_name, in_source.CopyKit()); }

		public PortfolioKey DefineLinePattern(string in_name, LinePatternKit in_source) { return Define("LinePattern", in_name, in_source.CopyKit()); }

		public PortfolioKey DefineShape(string in_name, ShapeKit in_source) { return Define("Shape", in_name, in_source.CopyKit()); }

		public NamedStyleDefinition DefineNamedStyle(string in_name, SegmentKey in_style_source)
		{
			Define("NamedStyle", in_name, in_style_source.Must);
			return new NamedStyleDefinition(in_style_source.Must);
		}

		public PortfolioKey DefineMaterialPalette(string in_name, MaterialKit[] in_source) { return Define("MaterialPalette", in_name, in_source.Select(m => m.CopyKit()).ToArray()); }
	}

	/// <summary>Stand-in for HPS.NamedStyleDefinition: a style defined in a portfolio.</summary>
	public class NamedStyleDefinition : Object
	{
		private readonly Node source;

		internal NamedStyleDefinition(Node style_source) : base(style_source) { source = style_source; }

		public SegmentKey GetSource() { return new SegmentKey(source); }
	}

	public class PortfolioControl : Control
	{
		internal PortfolioControl(Node segment) : base(segment) { }

		private List<Node> Stack
		{
			get
			{
				if (!Seg.TryAttr("Portfolios", out List<Node> list))
					Seg.Attributes["Portfolios"] = list = new List<Node>();
				return list;
			}
		}

		public PortfolioControl Push(PortfolioKey in_portfolio)
		{
			Stack.Add(in_portfolio.Must);
			return this;
		}

		public bool ShowTop(out PortfolioKey out_portfolio)
		{
			var s = Stack;
			out_portfolio = new PortfolioKey(s.Count > 0 ? s[s.Count - 1] : null);
			return s.Count > 0;
		}
	}
}
