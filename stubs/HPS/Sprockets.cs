// Stand-in for the HPS sprockets Canvas, Layout, View, Model and SprocketPath: a window that includes a layout, which includes views, which include a model; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace HPS
{
	internal sealed class CanvasData
	{
		internal Node Window;
		internal LayoutData Layout;
		internal Node LayoutLink;
		/// <summary>The mouse buttons held over the window.</summary>
		internal MouseButtons Held;

		private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Node, CanvasData> byWindow = new System.Runtime.CompilerServices.ConditionalWeakTable<Node, CanvasData>();

		internal static CanvasData Create(Node window)
		{
			var c = new CanvasData { Window = window };
			byWindow.Add(window, c);
			return c;
		}

		/// <summary>The canvas whose window this is, or null.</summary>
		internal static CanvasData Of(Node window) { return window != null && byWindow.TryGetValue(window, out CanvasData c) ? c : null; }
	}

	internal sealed class LayoutData
	{
		internal Node Segment = new Node(HPS.Type.SegmentKey, null, "layout");
		internal List<ViewData> Views = new List<ViewData>();
		internal List<CanvasData> Canvases = new List<CanvasData>();
	}

	internal sealed class ViewData
	{
		internal Node Segment = new Node(HPS.Type.SegmentKey, null, "view");
		internal Node Portfolio = new Node(HPS.Type.PortfolioKey, null, "view portfolio");
		internal ModelData Model;
		internal List<LayoutData> Layouts = new List<LayoutData>();
		internal Rendering.Mode Mode = Rendering.Mode.Phong;
		internal bool Deleted;
		/// <summary>The operator stack, bottom first.</summary>
		internal readonly List<KeyValuePair<Operator, Operator.Priority>> Operators = new List<KeyValuePair<Operator, Operator.Priority>>();
	}

	internal sealed class ModelData
	{
		internal Node Segment = new Node(HPS.Type.SegmentKey, null, "model");
	}

	public class Canvas : Object
	{
		internal Canvas(CanvasData data) : base(data) { }

		internal CanvasData Data { get { return (CanvasData)Impl; } }

		public WindowKey GetWindowKey() { return new WindowKey(Data.Window); }

		public Layout GetAttachedLayout() { return new Layout(Data.Layout); }

		public IncludeKey GetAttachedLayoutIncludeLink() { return new IncludeKey(Data.Window); }

		/// <summary>Makes a one-layer layout holding the view and attaches it to the window.</summary>
		public Canvas AttachViewAsLayout(View in_view)
		{
			var layout = new LayoutData();
			layout.Views.Add(in_view.Data);
			in_view.Data.Layouts.Add(layout);
			return AttachLayout(layout);
		}

		private Canvas AttachLayout(LayoutData layout)
		{
			CanvasData d = Data;
			if (d.Layout != null)
			{
				d.Window.Includes.Remove(d.Layout.Segment);
				d.Layout.Canvases.Remove(d);
			}
			d.Layout = layout;
			layout.Canvases.Add(d);
			d.Window.Includes.Add(layout.Segment);
			foreach (ViewData v in layout.Views)
				if (!layout.Segment.Includes.Contains(v.Segment))
					layout.Segment.Includes.Add(v.Segment);
			return this;
		}

		/// <summary>The view in the front layer of the attached layout.</summary>
		public View GetFrontView() { return Data.Layout?.Views.FirstOrDefault() is ViewData v ? new View(v) : null; }

		/// <summary>Redraws the window (the stand-in draws nothing).</summary>
		public void Update(Window.UpdateType in_type = Window.UpdateType.Default) { }

		/// <summary>Detaches the layout and deletes the window.</summary>
		public void Delete()
		{
			CanvasData d = Data;
			if (d.Layout != null)
				d.Layout.Canvases.Remove(d);
			d.Layout = null;
			d.Window.Delete();
		}
	}

	public class Layout : Object
	{
		internal Layout(LayoutData data) : base(data) { }

		internal LayoutData Data { get { return (LayoutData)Impl; } }

		public SegmentKey GetSegmentKey() { return new SegmentKey(Data?.Segment); }

		public ulong GetLayerCount() { return (ulong)(Data?.Views.Count ?? 0); }

		public View GetAttachedView(ulong in_layer = 0) { return Data != null && in_layer < (ulong)Data.Views.Count ? new View(Data.Views[(int)in_layer]) : null; }

		/// <summary>
		/// in_layer is ignored and the key wraps the layout segment itself; the library returns the
		/// include link of the view in the given layer.
		/// </summary>
		public IncludeKey GetAttachedViewIncludeLink(ulong in_layer = 0) { return new IncludeKey(Data.Segment); }

		/// <summary>Puts the view in a new front layer (layer 0) shown in the given window area.</summary>
		public Layout AttachViewFront(View in_view, Rectangle in_position)
		{
			LayoutData d = Data;
			d.Views.Insert(0, in_view.Data);
			in_view.Data.Layouts.Add(d);
			in_view.Data.Segment.Attributes["LayoutPosition"] = in_position;
			d.Segment.Includes.Insert(0, in_view.Data.Segment);
			return this;
		}

		public Layout DetachLayer(ulong in_layer)
		{
			LayoutData d = Data;
			ViewData v = d.Views[(int)in_layer];
			d.Views.RemoveAt((int)in_layer);
			v.Layouts.Remove(d);
			d.Segment.Includes.Remove(v.Segment);
			return this;
		}

		public Canvas[] GetOwningCanvases() { return Data.Canvases.Select(c => new Canvas(c)).ToArray(); }
	}

	public class View : Object
	{
		internal View(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }

		internal View(ViewData data) : base(new Ref(data)) { }

		public View() : this((ViewData)null) { }

		internal ViewData Data { get { return (Impl as Ref)?.Target as ViewData; } }

		public SegmentKey GetSegmentKey() { return new SegmentKey(Data?.Segment); }

		public PortfolioKey GetPortfolioKey() { return new PortfolioKey(Data?.Portfolio); }

		public Model GetAttachedModel() { return Data?.Model == null ? null : new Model(Data.Model); }

		public IncludeKey GetAttachedModelIncludeLink() { return new IncludeKey(Data.Segment); }

		public Layout[] GetOwningLayouts() { return Data.Layouts.Select(l => new Layout(l)).ToArray(); }

		public View AttachModel(Model in_model)
		{
			ViewData d = Data;
			if (d.Model != null)
				d.Segment.Includes.Remove(d.Model.Segment);
			d.Model = in_model.Data;
			d.Segment.Includes.Add(d.Model.Segment);
			return this;
		}

		public View SetRenderingMode(Rendering.Mode in_mode) { Data.Mode = in_mode; return this; }

		public OperatorControl GetOperatorControl() { return new OperatorControl(Data); }

		/// <summary>Sets the view camera so that everything the view shows fits the field.</summary>
		public View FitWorld() { return Fit(Data.Segment, MatrixKit.GetDefault()); }

		/// <summary>Fits the camera to one segment's contents, placed by its own matrices.</summary>
		public View FitWorld(SegmentKey in_segment) { return Fit(in_segment.Must, in_segment.Must.Owner?.WorldMatrix() ?? MatrixKit.GetDefault()); }

		/// <summary>Fits the camera to one segment's contents placed by the given matrix.</summary>
		public View FitWorld(SegmentKey in_segment, MatrixKit in_transform)
		{
			Node seg = in_segment.Must;
			MatrixKit own = seg.TryAttr("ModellingMatrix", out MatrixKit mm) ? mm : MatrixKit.GetDefault();
			return Fit(seg, own.Invert().Multiply(in_transform));
		}

		private View Fit(Node root, MatrixKit placement)
		{
			ViewData d = Data;
			var pts = new List<Point>();
			Collect(root, placement, pts, new HashSet<Node>());
			if (pts.Count == 0)
				return this;
			Point min = new Point(pts.Min(p => p.x), pts.Min(p => p.y), pts.Min(p => p.z));
			Point max = new Point(pts.Max(p => p.x), pts.Max(p => p.y), pts.Max(p => p.z));
			Point center = Point.Midpoint(min, max);
			float radius = Math.Max((float)(max - min).Length() / 2, 1e-6f);
			CameraKit cam = d.Segment.TryAttr("Camera", out CameraKit c) ? c.Completed() : CameraKit.Default();
			Vector dir = cam.Position.Value - cam.Target.Value;
			dir.Normalize();
			cam.SetTarget(center).SetPosition(center + dir * (radius * 2.5f)).SetField(radius * 2, radius * 2);
			d.Segment.Attributes["Camera"] = cam;
			return this;
		}

		private static void Collect(Node seg, MatrixKit parent, List<Point> pts, HashSet<Node> seen)
		{
			if (!seen.Add(seg))
				return;
			MatrixKit m = seg.TryAttr("ModellingMatrix", out MatrixKit mm) ? mm.Multiply(parent) : parent;
			foreach (Node g in seg.Geometry)
				pts.AddRange(Tessellation.SamplePoints(g).Select(m.Transform));
			foreach (Node s in seg.Segments.Concat(seg.Includes))
				Collect(s, m, pts, seen);
		}

		/// <summary>Redraws the view (the stand-in draws nothing).</summary>
		public void Update(Window.UpdateType in_type = Window.UpdateType.Default) { }

		public void Delete()
		{
			ViewData d = Data;
			d.Deleted = true;
			foreach (LayoutData l in d.Layouts)
			{
				l.Views.Remove(d);
				l.Segment.Includes.Remove(d.Segment);
			}
			d.Layouts.Clear();
		}
	}

	public class Model : Object
	{
		internal Model(ModelData data) : base(data) { }

		internal ModelData Data { get { return (ModelData)Impl; } }

		public SegmentKey GetSegmentKey() { return new SegmentKey(Data.Segment); }
	}

	public class SprocketPath : Object
	{
		/// <summary>The path of the canvas's front view (window, layout, view, model).</summary>
		public SprocketPath(Canvas in_canvas) : base(in_canvas.Data) { }
	}

	/// <summary>Stand-in for HPS.Factory: creates canvases, views and models.</summary>
	public static class Factory
	{
		/// <summary>
		/// in_window_handle is ignored, so the window node is tied to no native window; the library
		/// draws into the window the handle names.
		/// </summary>
		public static Canvas CreateCanvas(IntPtr in_window_handle, string in_name = "")
		{
			return new Canvas(CanvasData.Create(new Node(HPS.Type.WindowKey, null, in_name)));
		}

		public static View CreateView(string in_name = "") { return new View(new ViewData { Segment = { Name = in_name } }); }

		public static Model CreateModel(string in_name = "") { return new Model(new ModelData { Segment = { Name = in_name } }); }
	}
}
