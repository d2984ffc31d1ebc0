// Stand-in for HPS.VisibilityControl: which kinds of geometry a segment shows.
namespace HPS
{
	public class VisibilityControl : Control
	{
		internal VisibilityControl(Node segment) : base(segment) { }

		private VisibilityControl Set(string kind, bool state) { Put(kind, state); return this; }

		/// <summary>Sets every kind; the kinds set afterwards override it.</summary>
		public VisibilityControl SetEverything(bool in_state) { UnsetAll(); return Set("Everything", in_state); }

		public VisibilityControl SetFaces(bool in_state) { return Set("Faces", in_state); }

		public VisibilityControl SetEdges(bool in_state) { return Set("Edges", in_state); }

		public VisibilityControl SetGenericEdges(bool in_state) { return Set("GenericEdges", in_state); }

		public VisibilityControl SetPerimeterEdges(bool in_state) { return Set("PerimeterEdges", in_state); }

		public VisibilityControl SetCutEdges(bool in_state) { return Set("CutEdges", in_state); }

		public VisibilityControl SetCutFaces(bool in_state) { return Set("CutFaces", in_state); }

		public VisibilityControl SetLines(bool in_state) { return Set("Lines", in_state); }

		public VisibilityControl SetMarkers(bool in_state) { return Set("Markers", in_state); }

		public VisibilityControl SetVertices(bool in_state) { return Set("Vertices", in_state); }

		public VisibilityControl SetText(bool in_state) { return Set("Text", in_state); }

		public VisibilityControl SetLeaderLines(bool in_state) { return Set("LeaderLines", in_state); }

		public VisibilityControl SetLights(bool in_state) { return Set("Lights", in_state); }

		public VisibilityControl SetFaceLights(bool in_state) { return Set("FaceLights", in_state); }

		public VisibilityControl SetMarkerLights(bool in_state) { return Set("MarkerLights", in_state); }

		public VisibilityControl SetShadows(bool in_state) { return Set("Shadows", in_state); }

		public VisibilityControl SetShadowCasting(bool in_state) { return Set("ShadowCasting", in_state); }

		public VisibilityControl UnsetVertices() { Seg.Attributes.Remove("Visibility.Vertices"); return this; }

		private bool Show(string kind, out bool state)
		{
			if (Get(kind, out state) || Get("Everything", out state))
				return true;
			state = true;
			return false;
		}

		public bool ShowVertices(out bool out_state) { return Show("Vertices", out out_state); }

		public bool ShowText(out bool out_state) { return Show("Text", out out_state); }
	}
}
