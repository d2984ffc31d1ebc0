// Stand-in for HPS.SelectabilityKit, HPS.SelectionOptionsKit and HPS.HighlightOptionsKit: what can be picked, how picking works, how highlights look.
using System;
using System.Collections.Generic;

namespace HPS
{
	[Serializable]
	public class SelectabilityKit : Kit
	{
		/// <summary>Setting per kind of geometry ("Faces", "Edges", ...); unset kinds follow "Everything".</summary>
		internal Dictionary<string, Selectability.Value> Values = new Dictionary<string, Selectability.Value>();

		public SelectabilityKit() { }

		protected override void DeepenCopy() { Values = new Dictionary<string, Selectability.Value>(Values); }

		internal SelectabilityKit Copy() { return (SelectabilityKit)CopyKit(); }

		private SelectabilityKit Set(string kind, bool state)
		{
			Values[kind] = state ? Selectability.Value.On : Selectability.Value.Off;
			return this;
		}

		public SelectabilityKit SetEverything(bool in_state)
		{
			Values.Clear();
			return Set("Everything", in_state);
		}

		public SelectabilityKit SetFaces(bool in_state) { return Set("Faces", in_state); }

		public SelectabilityKit SetEdges(bool in_state) { return Set("Edges", in_state); }

		public SelectabilityKit SetVertices(bool in_state) { return Set("Vertices", in_state); }

		public SelectabilityKit SetLines(bool in_state) { return Set("Lines", in_state); }

		public SelectabilityKit SetText(bool in_state) { return Set("Text", in_state); }

		public SelectabilityKit SetMarkers(bool in_state) { return Set("Markers", in_state); }

		public SelectabilityKit SetGeometry(bool in_state)
		{
			foreach (string k in new[] { "Faces", "Edges", "Vertices", "Lines", "Markers", "Text" })
				Set(k, in_state);
			return this;
		}

		/// <summary>The setting for a kind, or null when neither it nor "Everything" is set.</summary>
		internal Selectability.Value? For(string kind)
		{
			if (Values.TryGetValue(kind, out Selectability.Value v) || Values.TryGetValue("Everything", out v))
				return v;
			return null;
		}
	}

	[Serializable]
	public class SelectionOptionsKit : Kit
	{
		internal Selection.Level Level = Selection.Level.Segment;
		/// <summary>
		/// Picker never reads Algorithm, so items hidden behind others are picked too. The
		/// library's Visual algorithm picks only what is drawn in front.
		/// </summary>
		internal Selection.Algorithm Algorithm = Selection.Algorithm.Visual;
		internal Selection.Granularity Granularity = Selection.Granularity.General;
		internal Selection.Sorting Sorting = Selection.Sorting.Default;
		internal float Proximity = 0.01f;
		internal SelectabilityKit Selectability;
		internal Node[] Scope;
		internal ulong InternalLimit = 0, RelatedLimit = 0;

		public SelectionOptionsKit() { }

		internal SelectionOptionsKit Copy() { return (SelectionOptionsKit)CopyKit(); }

		protected override void DeepenCopy() { Selectability = Selectability?.Copy(); Scope = Kits.Copy(Scope); }

		public SelectionOptionsKit SetLevel(Selection.Level in_level) { Level = in_level; return this; }

		public SelectionOptionsKit SetAlgorithm(Selection.Algorithm in_algorithm) { Algorithm = in_algorithm; return this; }

		public SelectionOptionsKit SetGranularity(Selection.Granularity in_granularity) { Granularity = in_granularity; return this; }

		public SelectionOptionsKit SetSorting(Selection.Sorting in_sorting) { Sorting = in_sorting; return this; }

		public SelectionOptionsKit SetProximity(float in_proximity) { Proximity = in_proximity; return this; }

		public SelectionOptionsKit SetSelectability(SelectabilityKit in_kit) { Selectability = in_kit.Copy(); return this; }

		public SelectionOptionsKit SetScope(KeyPath in_path) { Scope = in_path.Nodes.ToArray(); return this; }

		public SelectionOptionsKit SetScope(SegmentKey in_segment) { Scope = new[] { in_segment.Must }; return this; }

		public SelectionOptionsKit SetInternalLimit(ulong in_limit) { InternalLimit = in_limit; return this; }

		public SelectionOptionsKit SetRelatedLimit(ulong in_limit) { RelatedLimit = in_limit; return this; }
	}

	[Serializable]
	public class HighlightOptionsKit : Kit
	{
		internal string StyleName = "";
		internal Drawing.Overlay Overlay = Drawing.Overlay.Default;
		internal bool SubentityHighlighting;

		public HighlightOptionsKit() { }

		public HighlightOptionsKit(string in_style_name) { StyleName = in_style_name ?? ""; }

		internal HighlightOptionsKit Copy() { return (HighlightOptionsKit)CopyKit(); }

		public HighlightOptionsKit SetStyleName(string in_style_name) { StyleName = in_style_name ?? ""; return this; }

		public HighlightOptionsKit SetOverlay(Drawing.Overlay in_overlay) { Overlay = in_overlay; return this; }

		public HighlightOptionsKit SetSubentityHighlighting(bool in_state) { SubentityHighlighting = in_state; return this; }
	}
}
