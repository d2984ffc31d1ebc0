// Stand-in for HPS.MouseState: the mouse state the renderer hands to operators.
using System;

namespace HPS
{
	public class MouseState : Object
	{
		internal MouseState(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }

		internal MouseState(MouseStateData data) : base(data) { }

		internal MouseStateData Data { get { return Impl as MouseStateData ?? new MouseStateData(); } }

		public WindowPoint GetLocation() { return Data.Location; }

		internal MouseButtons GetButtons() { return Data.Buttons; }

		public ModifierKeys GetModifierKeys() { return Data.Modifiers; }

		public MouseEvent GetActiveEvent() { return Data.ActiveEvent ?? new MouseEvent(new MouseEventData()); }

		/// <summary>The keys from the object under the pointer up to the window.</summary>
		public Key[] GetEventPath() { return System.Array.ConvertAll(Data.EventPath, Key.Wrap); }

		public WindowKey GetEventSource() { return new WindowKey(Data.Source); }
	}

	internal sealed class MouseStateData
	{
		internal WindowPoint Location;
		internal MouseButtons Buttons;
		internal ModifierKeys Modifiers;
		internal MouseEvent ActiveEvent;
		internal Node[] EventPath = new Node[0];
		internal Node Source;
		internal float WheelDelta;
	}
}
