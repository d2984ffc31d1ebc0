// Stand-in for HPS.DrawingAttributeControl, DebuggingControl, TextAttributeControl, LineAttributeControl, EdgeAttributeControl, MarkerAttributeControl, SphereAttributeControl, CurveAttributeControl, CullingControl, BoundingControl, TransformMaskControl, VisualEffectsControl, PerformanceControl, SelectabilityControl and SubwindowControl: settings kept on a segment.
namespace HPS
{
	/// <summary>
	/// These controls only record each setting on the segment, under a name. In HPS, the same calls
	/// change how the segment is drawn.
	/// </summary>
	public class DrawingAttributeControl : Control
	{
		internal DrawingAttributeControl(Node segment) : base(segment) { }

		public DrawingAttributeControl SetDepthRange(float in_near, float in_far) { Put("DepthRange", new[] { in_near, in_far }); return this; }

		public DrawingAttributeControl SetOverlay(Drawing.Overlay in_overlay) { Put("Overlay", in_overlay); return this; }

		public DrawingAttributeControl SetWorldHandedness(Drawing.Handedness in_handedness) { Put("WorldHandedness", in_handedness); return this; }

		public DrawingAttributeControl SetPolygonHandedness(Drawing.Handedness in_handedness) { Put("PolygonHandedness", in_handedness); return this; }
	}

	public class TextAttributeControl : Control
	{
		internal TextAttributeControl(Node segment) : base(segment) { }

		public TextAttributeControl SetAlignment(Text.Alignment in_alignment, Text.ReferenceFrame in_reference_frame = Text.ReferenceFrame.WorldAligned, Text.Justification in_justification = Text.Justification.Center)
		{
			Put("Alignment", in_alignment);
			Put("ReferenceFrame", in_reference_frame);
			Put("Justification", in_justification);
			return this;
		}

		public TextAttributeControl SetBackground(bool in_state, string in_name = "")
		{
			Put("Background", in_state);
			Put("BackgroundShape", in_name);
			return this;
		}

		public TextAttributeControl SetBackground(string in_name) { return SetBackground(true, in_name); }

		public TextAttributeControl SetFont(string in_name) { Put("Font", in_name); return this; }

		public TextAttributeControl SetSize(float in_size, Text.SizeUnits in_units)
		{
			Put("Size", in_size);
			Put("SizeUnits", in_units);
			return this;
		}
	}

	public class LineAttributeControl : Control
	{
		internal LineAttributeControl(Node segment) : base(segment) { }

		public LineAttributeControl SetWeight(float in_weight, Line.SizeUnits in_units = Line.SizeUnits.ScaleFactor)
		{
			Put("Weight", in_weight);
			Put("WeightUnits", in_units);
			return this;
		}

		public LineAttributeControl SetPattern(string in_pattern, LinePatternOptionsKit in_options = null)
		{
			Put("Pattern", in_pattern);
			Put("PatternOptions", in_options);
			return this;
		}
	}

	public class EdgeAttributeControl : Control
	{
		internal EdgeAttributeControl(Node segment) : base(segment) { }

		public EdgeAttributeControl SetWeight(float in_weight, Edge.SizeUnits in_units = Edge.SizeUnits.ScaleFactor)
		{
			Put("Weight", in_weight);
			Put("WeightUnits", in_units);
			return this;
		}

		public EdgeAttributeControl SetPattern(string in_pattern) { Put("Pattern", in_pattern); return this; }
	}

	public class MarkerAttributeControl : Control
	{
		internal MarkerAttributeControl(Node segment) : base(segment) { }

		public MarkerAttributeControl SetSize(float in_size, Marker.SizeUnits in_units = Marker.SizeUnits.ScaleFactor)
		{
			Put("Size", in_size);
			Put("SizeUnits", in_units);
			return this;
		}

		public MarkerAttributeControl SetSymbol(string in_glyph_name) { Put("Symbol", in_glyph_name); return this; }

		public MarkerAttributeControl SetDrawingPreference(Marker.DrawingPreference in_preference) { Put("DrawingPreference", in_preference); return this; }
	}

	public class SphereAttributeControl : Control
	{
		internal SphereAttributeControl(Node segment) : base(segment) { }

		public SphereAttributeControl SetTessellation(ulong in_facets) { Put("Tessellation", in_facets); return this; }
	}

	public class CurveAttributeControl : Control
	{
		internal CurveAttributeControl(Node segment) : base(segment) { }

		public CurveAttributeControl SetViewDependent(bool in_state) { Put("ViewDependent", in_state); return this; }
	}

	public class CullingControl : Control
	{
		internal CullingControl(Node segment) : base(segment) { }

		public CullingControl SetBackFace(bool in_state) { Put("BackFace", in_state); return this; }
	}

	public class BoundingControl : Control
	{
		internal BoundingControl(Node segment) : base(segment) { }

		public BoundingControl SetExclusion(bool in_state) { Put("Exclusion", in_state); return this; }
	}

	public class TransformMaskControl : Control
	{
		internal TransformMaskControl(Node segment) : base(segment) { }

		private TransformMaskControl Set(string name, bool state) { Put(name, state); return this; }

		public TransformMaskControl SetCameraScale(bool in_state) { return Set("CameraScale", in_state); }

		public TransformMaskControl SetCameraPerspectiveScale(bool in_state) { return Set("CameraPerspectiveScale", in_state); }

		public TransformMaskControl SetCameraProjection(bool in_state) { return Set("CameraProjection", in_state); }

		public TransformMaskControl SetCameraRotation(bool in_state) { return Set("CameraRotation", in_state); }

		public TransformMaskControl SetCameraNearLimit(bool in_state) { return Set("CameraNearLimit", in_state); }

		public TransformMaskControl UnsetEverything() { UnsetAll(); return this; }
	}

	public class VisualEffectsControl : Control
	{
		internal VisualEffectsControl(Node segment) : base(segment) { }

		public VisualEffectsControl SetEyeDomeLightingEnabled(bool in_state) { Put("EyeDomeLighting", in_state); return this; }

		public VisualEffectsControl SetEyeDomeLightingBackColor(bool in_state, RGBColor in_color)
		{
			Put("EyeDomeLightingBackColorEnabled", in_state);
			Put("EyeDomeLightingBackColor", in_color);
			return this;
		}

		public VisualEffectsControl SetSimpleShadow(bool in_state) { Put("SimpleShadow", in_state); return this; }

		public VisualEffectsControl SetPostProcessEffectsEnabled(bool in_state) { Put("PostProcessEffects", in_state); return this; }

		public VisualEffectsControl SetSilhouetteEdgesEnabled(bool in_state) { Put("SilhouetteEdges", in_state); return this; }

		public VisualEffectsControl SetSimpleReflection(bool in_state) { Put("SimpleReflection", in_state); return this; }
	}

	public class PerformanceControl : Control
	{
		internal PerformanceControl(Node segment) : base(segment) { }

		public PerformanceControl SetStaticModel(Performance.StaticModel in_model_type) { Put("StaticModel", in_model_type); return this; }
	}

	public class SelectabilityControl : Control
	{
		internal SelectabilityControl(Node segment) : base(segment) { }

		private SelectabilityKit Kit
		{
			get
			{
				if (!Seg.TryAttr("Selectability", out SelectabilityKit k))
					Seg.Attributes["Selectability"] = k = new SelectabilityKit();
				return k;
			}
		}

		public SelectabilityControl SetEverything(Selectability.Value in_value)
		{
			Kit.Values.Clear();
			Kit.Values["Everything"] = in_value;
			return this;
		}
	}

	public class DebuggingControl : Control
	{
		internal DebuggingControl(Node window) : base(window) { }

		public DebuggingControl SetResourceMonitor(bool in_display) { Put("ResourceMonitor", in_display); return this; }

		public bool ShowResourceMonitor(out bool out_display)
		{
			return Get("ResourceMonitor", out out_display);
		}
	}

	public class SubwindowControl : Control
	{
		internal SubwindowControl(Node segment) : base(segment) { }

		public SubwindowControl SetBackground(Subwindow.Background in_background) { Put("Background", in_background); return this; }
	}
}
