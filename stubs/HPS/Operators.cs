// Stand-in for the HPS sprocket operators SelectOperator, SelectAreaOperator, HighlightOperator, ZoomBoxOperator, MouseWheelOperator, AnnotationOperator and HandlesOperator: they keep their options and act on the attached view's scene and camera (nothing is drawn).
using System;
using System.Collections.Generic;

namespace HPS
{
	public class SelectOperator : Operator
	{
		private SelectionOptionsKit options = new SelectionOptionsKit();
		private SelectionResults active = new SelectionResults();

		public SelectOperator(MouseButtons in_mouse_trigger, ModifierKeys in_modifier_trigger) : base(in_mouse_trigger, in_modifier_trigger) { }

		public SelectOperator(MouseButtons in_mouse_trigger) : this(in_mouse_trigger, new ModifierKeys()) { }

		public void SetSelectionOptions(SelectionOptionsKit in_options) { options = in_options.Copy(); }

		public SelectionResults GetActiveSelection() { return active; }

		/// <summary>Selects at the pointer in the attached view's window; true when something was selected.</summary>
		public override bool OnMouseDown(MouseState in_state)
		{
			if (!IsMouseTriggered(in_state))
				return false;
			return SelectAt(in_state, in_state.GetLocation()) > 0;
		}

		public override bool OnMouseMove(MouseState in_state) { return false; }

		internal ulong SelectAt(MouseState in_state, WindowPoint location)
		{
			Node window = in_state.Data.Source;
			if (window == null)
				return 0;
			new SelectionControl(window).SelectByPoint(new Point(location.x, location.y, 0), options, out active);
			return active.GetCount();
		}
	}

	public class SelectAreaOperator : Operator
	{
		private WindowPoint start, end;

		public SelectAreaOperator(MouseButtons in_mouse_trigger, ModifierKeys in_modifier_trigger) : base(in_mouse_trigger, in_modifier_trigger) { }

		/// <summary>Starts the area at the pointer.</summary>
		public override bool OnMouseDown(MouseState in_state)
		{
			if (!IsMouseTriggered(in_state))
				return false;
			start = end = in_state.GetLocation();
			return true;
		}

		/// <summary>Moves the far corner of the area to the pointer.</summary>
		public override bool OnMouseMove(MouseState in_state)
		{
			end = in_state.GetLocation();
			return false;
		}

		/// <summary>The area dragged so far, in window coordinates.</summary>
		public Rectangle GetWindowRectangle() { return new Rectangle(start.x, end.x, start.y, end.y); }
	}

	public class HighlightOperator : SelectOperator
	{
		public HighlightOperator(MouseButtons in_mouse_trigger, ModifierKeys in_modifier_trigger) : base(in_mouse_trigger, in_modifier_trigger) { }

		/// <summary>Selects at the pointer and highlights the selection in the window.</summary>
		public override bool OnMouseDown(MouseState in_state)
		{
			if (!base.OnMouseDown(in_state))
				return false;
			new HighlightControl(in_state.Data.Source).Highlight(GetActiveSelection(), new HighlightOptionsKit("highlight_style"));
			return true;
		}
	}

	public class ZoomBoxOperator : Operator
	{
		private WindowPoint? start;

		public ZoomBoxOperator(MouseButtons in_mouse_trigger, ModifierKeys in_modifier_trigger) : base(in_mouse_trigger, in_modifier_trigger) { }

		/// <summary>Starts the box at the pointer.</summary>
		public override bool OnMouseDown(MouseState in_state)
		{
			if (!IsMouseTriggered(in_state))
				return false;
			start = in_state.GetLocation();
			return true;
		}

		/// <summary>Ends the box at the pointer: the attached view's camera moves to the box's centre and its field shrinks to the box's larger side; a box without size zooms in by half.</summary>
		public override bool OnMouseUp(MouseState in_state)
		{
			View view = GetAttachedView();
			if (start == null || view == null)
				return false;
			WindowPoint a = start.Value, b = in_state.GetLocation();
			start = null;
			CameraKit cam = view.Data.Segment.Inherited("Camera", out CameraKit c) ? c.Completed() : CameraKit.Default();
			Point centre = Scene.WindowToWorld(cam, new Point((a.x + b.x) / 2, (a.y + b.y) / 2, 0));
			float scale = Math.Max(Math.Abs(b.x - a.x), Math.Abs(b.y - a.y)) / 2;
			if (scale < 1e-3f)
				scale = 0.5f;
			view.GetSegmentKey().GetCameraControl().SetTarget(centre).SetPosition(cam.Position.Value + (centre - cam.Target.Value)).SetField(cam.FieldWidth.Value * scale, cam.FieldHeight.Value * scale);
			return true;
		}
	}

	public class MouseWheelOperator : Operator
	{
		public enum ZoomType { Accurate }

		private readonly ZoomType zoom;

		public MouseWheelOperator(ZoomType in_default_type = ZoomType.Accurate) : base(new MouseButtons(), new ModifierKeys()) { zoom = in_default_type; }

		/// <summary>Zooms the attached view's camera by one wheel step (a tenth of the field).</summary>
		public override bool OnMouseWheel(MouseState in_state)
		{
			View view = GetAttachedView();
			if (view == null)
				return false;
			CameraControl cam = view.GetSegmentKey().GetCameraControl();
			CameraKit kit = view.Data.Segment.Inherited("Camera", out CameraKit c) ? c.Completed() : CameraKit.Default();
			float factor = in_state.Data.WheelDelta > 0 ? 0.9f : 1 / 0.9f;
			cam.SetField(kit.FieldWidth.Value * factor, kit.FieldHeight.Value * factor);
			return true;
		}
	}

	public class AnnotationOperator : Operator
	{
		public AnnotationOperator(MouseButtons in_mouse_trigger, ModifierKeys in_modifier_trigger) : base(in_mouse_trigger, in_modifier_trigger) { }

		/// <summary>A triggered press on geometry inserts an annotation at the picked point: an empty text, for the user to type, in a new segment of the attached view's model.</summary>
		public override bool OnMouseDown(MouseState in_state)
		{
			Model model = GetAttachedView()?.GetAttachedModel();
			if (!IsMouseTriggered(in_state) || model == null || in_state.Data.Source == null)
				return false;
			WindowPoint at = in_state.GetLocation();
			if (new SelectionControl(in_state.Data.Source).SelectByPoint(new Point(at.x, at.y, 0), out SelectionResults picked) == 0)
				return false;
			model.GetSegmentKey().Subsegment().InsertText(picked.Items[0].Position, "");
			return true;
		}
	}

	public class HandlesOperator : Operator
	{
		private CADModel cad_model;

		public HandlesOperator(MouseButtons in_mouse_trigger) : base(in_mouse_trigger, new ModifierKeys()) { }

		/// <summary>Keeps the CAD model whose components the handles move.</summary>
		public void SetCADModel(CADModel in_cad_model) { cad_model = in_cad_model; }

		/// <summary>Sent when the handles have moved geometry: the segment that was transformed.</summary>
		public class GeometryTransformedEvent : Event
		{
			public GeometryTransformedEvent() : base(new GeometryTransformedData()) { }

			public GeometryTransformedEvent(Event in_event) : base(in_event.Impl as GeometryTransformedData ?? new GeometryTransformedData()) { }

			public SegmentKey segment_key
			{
				get { return new SegmentKey(((GeometryTransformedData)Impl).Segment); }
			}
		}
	}

	internal sealed class GeometryTransformedData
	{
		internal Node Segment;
	}

	/// <summary>Stand-in for HPS.HighlightEvent: a highlight or unhighlight announced to event handlers.</summary>
	public class HighlightEvent : Event
	{
		public enum Action { Highlight }

		public HighlightEvent(Action in_action, SelectionResults in_items, HighlightOptionsKit in_options)
			: base(new HighlightData { Action = in_action, Items = new SelectionResults(in_items.Items), Options = in_options.Copy() }) { }
	}

	internal sealed class HighlightData
	{
		internal HighlightEvent.Action Action;
		internal SelectionResults Items;
		internal HighlightOptionsKit Options;
	}
}
