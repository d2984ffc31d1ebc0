// Stand-in for HPS.WindowKey: the top segment of a window, with its selection, highlight and event controls.
using System;

namespace HPS
{
	public class WindowKey : SegmentKey
	{
		internal WindowKey(Node node) : base(node) { }

		public SelectionControl GetSelectionControl() { return new SelectionControl(Must); }

		public HighlightControl GetHighlightControl() { return new HighlightControl(Must); }

		public DebuggingControl GetDebuggingControl() { return new DebuggingControl(Must); }

		/// <summary>The window's input: a mouse event injected here goes to the operators of its views.</summary>
		public EventDispatcher GetEventDispatcher() { return dispatchers.GetValue(Must, w => new EventDispatcher(w)); }

		private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Node, EventDispatcher> dispatchers = new System.Runtime.CompilerServices.ConditionalWeakTable<Node, EventDispatcher>();

		/// <summary>What the window shows; the stand-in draws nothing, so this is the window's colour (white unless set).</summary>
		public bool ShowSnapshot(ref ImageKit out_kit)
		{
			RGBAColor back = Must.Attr("MaterialMapping.WindowColor", new RGBAColor(1, 1, 1));
			// no window size reaches the stand-in: the snapshot has the renderer's default 640 x 480
			out_kit = ImageKit.Filled(640, 480, back);
			return true;
		}
	}
}
