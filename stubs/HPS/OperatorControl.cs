// Stand-in for HPS.OperatorControl, a view's operator stack, and for the renderer's input loop that feeds it: a mouse event injected into a window goes to the views under the pointer, front layer first, and to each view's operators from the top down, until one handles it.
using System.Collections.Generic;
using System.Linq;

namespace HPS
{
	public class OperatorControl : Object
	{
		internal OperatorControl(ViewData view) : base(view) { }

		private ViewData View { get { return (ViewData)Impl; } }

		/// <summary>Puts the operator on top of those of its priority and attaches it to the view.</summary>
		public OperatorControl Push(Operator in_operator, Operator.Priority in_priority = Operator.Priority.Default)
		{
			View.Operators.Add(new KeyValuePair<Operator, Operator.Priority>(in_operator, in_priority));
			in_operator.OnViewAttached(new View(View));
			return this;
		}

		/// <summary>Takes the top operator of the priority off the view; false when there is none.</summary>
		public bool Pop(Operator.Priority in_priority = Operator.Priority.Default)
		{
			return Pop(in_priority, out Operator _);
		}

		public bool Pop(Operator.Priority in_priority, out Operator out_operator)
		{
			int at = View.Operators.FindLastIndex(o => o.Value == in_priority);
			out_operator = at < 0 ? null : View.Operators[at].Key;
			if (at < 0)
				return false;
			View.Operators.RemoveAt(at);
			out_operator.OnViewDetached(new View(View));
			return true;
		}

		/// <summary>The operators of the priority, bottom first.</summary>
		public bool Show(Operator.Priority in_priority, out Operator[] out_operators)
		{
			out_operators = View.Operators.Where(o => o.Value == in_priority).Select(o => o.Key).ToArray();
			return out_operators.Length > 0;
		}

		public bool Show(out Operator[] out_operators) { return Show(Operator.Priority.Default, out out_operators); }

		/// <summary>Every operator of the view from the top down: high priority first, the last pushed first.</summary>
		internal static List<Operator> TopDown(ViewData view)
		{
			return view.Operators.Select((o, i) => new { o, i }).OrderByDescending(x => x.o.Value).ThenByDescending(x => x.i).Select(x => x.o.Key).ToList();
		}
	}

	/// <summary>The renderer's mouse input: keeps the held buttons of each window and hands a mouse state to the view under the pointer.</summary>
	internal static class Input
	{
		internal static void Mouse(Node window, MouseEvent e)
		{
			CanvasData canvas = CanvasData.Of(window);
			if (canvas?.Layout == null)
				return;
			MouseEventData d = e.Data;
			if (d.EventAction == MouseEvent.Action.ButtonDown)
				canvas.Held.Bits |= d.CurrentButton.Bits;
			else if (d.EventAction == MouseEvent.Action.ButtonUp)
				canvas.Held.Bits &= ~d.CurrentButton.Bits;
			else if (d.EventAction == MouseEvent.Action.Move)
				canvas.Held = d.CurrentButton;
			var state = new MouseStateData { Location = d.Location, Buttons = canvas.Held, Modifiers = d.Modifiers, ActiveEvent = e, Source = window, WheelDelta = d.WheelDelta };
			// the layers from the front; a layer shown in a part of the window takes only the events in that part
			foreach (ViewData view in canvas.Layout.Views.ToList())
			{
				if (view.Segment.TryAttr("LayoutPosition", out Rectangle area) && !area.Contains(d.Location.x, d.Location.y))
					continue;
				state.EventPath = new[] { view.Model?.Segment, view.Segment, canvas.Layout.Segment, window }.Where(n => n != null).ToArray();
				if (Dispatch(view, new MouseState(state), d.EventAction))
					return;
			}
		}

		private static bool Dispatch(ViewData view, MouseState state, MouseEvent.Action action)
		{
			try
			{
				foreach (Operator op in OperatorControl.TopDown(view))
				{
					bool handled;
					switch (action)
					{
						case MouseEvent.Action.ButtonDown: handled = op.OnMouseDown(state); break;
						case MouseEvent.Action.ButtonUp: handled = op.OnMouseUp(state); break;
						case MouseEvent.Action.Move: handled = op.OnMouseMove(state); break;
						case MouseEvent.Action.Scroll: handled = op.OnMouseWheel(state); break;
						case MouseEvent.Action.Enter: handled = op.OnMouseEnter(state); break;
						case MouseEvent.Action.Leave: handled = op.OnMouseLeave(state); break;
						default: handled = false; break;
					}
					if (handled)
						return true;
				}
				return false;
			}
			finally
			{
				// an operator that handed the state to the native side registered it there
				state.deleteCptr();
			}
		}
	}
}
