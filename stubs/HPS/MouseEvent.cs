// Stand-in for HPS.MouseEvent: one mouse input event (action, location, button, modifiers, wheel, click count).
namespace HPS
{
	public class MouseEvent : Event
	{
		public enum Action { None, ButtonUp, ButtonDown, Move, Scroll, Enter, Leave }

		internal MouseEvent(MouseEventData data) : base(data) { }

		/// <summary>A press, release or move at a window point (-1..1); in_buttons is the button pressed or released, or those held while moving.</summary>
		public MouseEvent(Action in_action, WindowPoint in_location, MouseButtons in_buttons, ModifierKeys in_modifiers, ulong in_click_count = 0)
			: this(new MouseEventData { EventAction = in_action, Location = in_location, CurrentButton = in_buttons, Modifiers = in_modifiers, ClickCount = in_click_count }) { }

		/// <summary>A wheel turn at a window point; the delta is positive away from the user.</summary>
		public MouseEvent(Action in_action, float in_wheel_delta, WindowPoint in_location, ModifierKeys in_modifiers, ulong in_click_count = 0)
			: this(new MouseEventData { EventAction = in_action, WheelDelta = in_wheel_delta, Location = in_location, Modifiers = in_modifiers, ClickCount = in_click_count }) { }

		internal MouseEventData Data { get { return (MouseEventData)Impl; } }

		public MouseButtons CurrentButton { get { return Data.CurrentButton; } }

		public ulong ClickCount { get { return Data.ClickCount; } }
	}

	internal sealed class MouseEventData
	{
		internal MouseEvent.Action EventAction;
		internal WindowPoint Location;
		internal MouseButtons CurrentButton;
		internal ModifierKeys Modifiers;
		internal float WheelDelta;
		internal ulong ClickCount;
	}
}
