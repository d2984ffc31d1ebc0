// Stand-in for HPS.SegmentKey: a segment of the renderer's scene tree; keeps its subsegments, geometry, attributes and includes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace HPS
{
	public class SegmentKey : Key
	{
		internal SegmentKey(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }

		internal SegmentKey(Node node) : base(node) { }

		public SegmentKey() { }

		public SegmentKey(Key in_that) : base(in_that) { }

		/// <summary>The named subsegment; created when missing unless in_create_if_not_present is false (then the key is empty). Without a name a new unnamed subsegment is made each time.</summary>
		public SegmentKey Subsegment(string in_segment_name = "", bool in_create_if_not_present = true)
		{
			Node n = string.IsNullOrEmpty(in_segment_name) ? null : Must.Child(in_segment_name);
			if (n == null && in_create_if_not_present)
				n = new Node(HPS.Type.SegmentKey, Must, in_segment_name);
			return new SegmentKey(n);
		}

		public SegmentKey Down(string in_segment_name, bool in_create_if_not_present = false)
		{
			return Subsegment(in_segment_name, in_create_if_not_present);
		}

		public new SegmentKey Up() { return Owner(); }

		public SegmentKey SetName(string in_name)
		{
			Must.Name = in_name ?? "";
			return this;
		}

		public SegmentKey SetPriority(int in_priority)
		{
			Must.Priority = in_priority;
			return this;
		}

		public SegmentKey CopyTo(SegmentKey in_destination)
		{
			return new SegmentKey(Must.CopyTo(in_destination.Must));
		}

		public void MoveTo(SegmentKey in_new_owner) { Must.MoveTo(in_new_owner.Must); }

		public ulong ShowSubsegments(out SegmentKey[] out_children)
		{
			out_children = Must.Segments.Select(s => new SegmentKey(s)).ToArray();
			return (ulong)out_children.Length;
		}

		public IncludeKey IncludeSegment(SegmentKey in_segment)
		{
			Must.Includes.Add(in_segment.Must);
			return new IncludeKey(Must);
		}

		// geometry

		private T Insert<T>(HPS.Type kind, object kit) where T : Key
		{
			return (T)Wrap(new Node(kind, Must) { Data = kit });
		}

		public ShellKey InsertShell(ShellKit in_kit) { return Insert<ShellKey>(HPS.Type.ShellKey, in_kit.Copy()); }

		public ShellKey InsertShell(Point[] in_points, int[] in_facelist)
		{
			return InsertShell(new ShellKit().SetPoints(in_points).SetFacelist(in_facelist));
		}

		/// <summary>A shell with the tessellated faces of the given geometry (sphere, cylinder, circle, shell).</summary>
		public ShellKey InsertShellFromGeometry(Key in_geometry)
		{
			return InsertShell(Tessellation.ToShell(in_geometry.Must));
		}

		public CylinderKey InsertCylinder(CylinderKit in_kit) { return Insert<CylinderKey>(HPS.Type.CylinderKey, in_kit.Copy()); }

		public CylinderKey InsertCylinder(Point in_point1, Point in_point2, float in_radius, Cylinder.Capping in_caps)
		{
			return InsertCylinder(new CylinderKit().SetPoints(new[] { in_point1, in_point2 }).SetRadii(new[] { in_radius }).SetCaps(in_caps));
		}

		public CylinderKey InsertCylinder(Point[] in_points, float[] in_radii, Cylinder.Capping in_caps)
		{
			return InsertCylinder(new CylinderKit().SetPoints(in_points).SetRadii(in_radii).SetCaps(in_caps));
		}

		public SphereKey InsertSphere(SphereKit in_kit) { return Insert<SphereKey>(HPS.Type.SphereKey, in_kit.Copy()); }

		public CircleKey InsertCircle(CircleKit in_kit) { return Insert<CircleKey>(HPS.Type.CircleKey, in_kit.Copy()); }

		public CircularArcKey InsertCircularArc(CircularArcKit in_kit) { return Insert<CircularArcKey>(HPS.Type.CircularArcKey, in_kit.Copy()); }

		public CircularArcKey InsertCircularArc(Point in_start, Point in_middle, Point in_end) { return InsertCircularArc(new CircularArcKit().SetStart(in_start).SetMiddle(in_middle).SetEnd(in_end)); }

		public LineKey InsertLine(Point in_point1, Point in_point2)
		{
			return Insert<LineKey>(HPS.Type.LineKey, new LineKit().SetPoints(new[] { in_point1, in_point2 }));
		}

		public LineKey InsertLine(Point[] in_points) { return Insert<LineKey>(HPS.Type.LineKey, new LineKit().SetPoints(in_points)); }

		public MarkerKey InsertMarker(MarkerKit in_kit) { return Insert<MarkerKey>(HPS.Type.MarkerKey, in_kit.Copy()); }

		public MarkerKey InsertMarker(Point in_point) { return InsertMarker(new MarkerKit().SetPoint(in_point)); }

		public TextKey InsertText(TextKit in_kit) { return Insert<TextKey>(HPS.Type.TextKey, in_kit.Copy()); }

		public TextKey InsertText(Point in_position, string in_text) { return InsertText(new TextKit().SetPosition(in_position).SetText(in_text)); }

		public GeometryKey InsertPolygon(PolygonKit in_kit) { return Insert<GeometryKey>(HPS.Type.PolygonKey, in_kit.CopyKit()); }

		public GeometryKey InsertPolygon(Point[] in_points) { return InsertPolygon(new PolygonKit().SetPoints(in_points)); }

		public GeometryKey InsertNURBSCurve(NURBSCurveKit in_kit) { return Insert<GeometryKey>(HPS.Type.NURBSCurveKey, in_kit.Copy()); }

		public GeometryKey InsertGrid(GridKit in_kit) { return Insert<GeometryKey>(HPS.Type.GridKey, in_kit.Copy()); }

		public GeometryKey InsertDistantLight(Vector in_direction) { return Insert<GeometryKey>(HPS.Type.DistantLightKey, in_direction); }

		// search

		public ulong Find(Search.Type in_request, Search.Space in_search_space, out SearchResults out_results)
		{
			return Find(new[] { in_request }, in_search_space, out out_results);
		}

		public ulong Find(Search.Type[] in_requests, Search.Space in_search_space, out SearchResults out_results)
		{
			out_results = new SearchResults(Search.Run(Must, in_requests, in_search_space));
			return out_results.GetCount();
		}

		/// <summary>Removes the matching geometry (and, for Everything, the subsegments and attributes) from the searched segments.</summary>
		public SegmentKey Flush(Search.Type in_type_to_remove = Search.Type.Everything, Search.Space in_search_space = Search.Space.SegmentOnly)
		{
			foreach (Node n in Search.Run(Must, new[] { in_type_to_remove }, in_search_space).ToList())
				if (n != Node)
					n.Delete();
			if (in_type_to_remove == Search.Type.Everything)
				Must.Attributes.Clear();
			return this;
		}

		// attributes held as kits

		public SegmentKey SetModellingMatrix(MatrixKit in_kit)
		{
			Must.Attributes["ModellingMatrix"] = in_kit.Copy();
			return this;
		}

		public bool ShowModellingMatrix(out MatrixKit out_kit)
		{
			bool set = Must.TryAttr("ModellingMatrix", out MatrixKit m);
			out_kit = set ? m.Copy() : MatrixKit.GetDefault();
			return set;
		}

		public SegmentKey SetCamera(CameraKit in_kit)
		{
			Must.Attributes["Camera"] = in_kit.Copy();
			return this;
		}

		public bool ShowCamera(out CameraKit out_kit)
		{
			bool set = Must.TryAttr("Camera", out CameraKit c);
			out_kit = set ? c.Copy() : new CameraKit();
			return set;
		}

		public SegmentKey SetMaterialMapping(MaterialMappingKit in_kit)
		{
			Must.Attributes["MaterialMapping"] = in_kit.CopyKit();
			return this;
		}

		public SegmentKey SetMaterialPalette(string in_name)
		{
			Must.Attributes["MaterialPalette"] = in_name;
			return this;
		}

		// attribute controls

		public VisibilityControl GetVisibilityControl() { return new VisibilityControl(Must); }

		public MaterialMappingControl GetMaterialMappingControl() { return new MaterialMappingControl(Must); }

		public ModellingMatrixControl GetModellingMatrixControl() { return new ModellingMatrixControl(Must); }

		public CameraControl GetCameraControl() { return new CameraControl(Must); }

		public DrawingAttributeControl GetDrawingAttributeControl() { return new DrawingAttributeControl(Must); }

		public TextAttributeControl GetTextAttributeControl() { return new TextAttributeControl(Must); }

		public LineAttributeControl GetLineAttributeControl() { return new LineAttributeControl(Must); }

		public EdgeAttributeControl GetEdgeAttributeControl() { return new EdgeAttributeControl(Must); }

		public MarkerAttributeControl GetMarkerAttributeControl() { return new MarkerAttributeControl(Must); }

		public SphereAttributeControl GetSphereAttributeControl() { return new SphereAttributeControl(Must); }

		public CurveAttributeControl GetCurveAttributeControl() { return new CurveAttributeControl(Must); }

		public CullingControl GetCullingControl() { return new CullingControl(Must); }

		public BoundingControl GetBoundingControl() { return new BoundingControl(Must); }

		public TransformMaskControl GetTransformMaskControl() { return new TransformMaskControl(Must); }

		public VisualEffectsControl GetVisualEffectsControl() { return new VisualEffectsControl(Must); }

		public PerformanceControl GetPerformanceControl() { return new PerformanceControl(Must); }

		public SelectabilityControl GetSelectabilityControl() { return new SelectabilityControl(Must); }

		public SubwindowControl GetSubwindowControl() { return new SubwindowControl(Must); }

		public PortfolioControl GetPortfolioControl() { return new PortfolioControl(Must); }
	}

	/// <summary>Stand-in for HPS.IncludeKey: the link that includes one segment in another (owned by the including segment).</summary>
	public class IncludeKey : Key
	{
		internal IncludeKey(Node includer) : base(new Node(HPS.Type.IncludeKey, null) { Owner = includer }) { }
	}
}
