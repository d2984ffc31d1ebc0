// Stand-in for HPS.MouseEvent: one mouse input event (button, click count).
namespace HPS
{
	public class MouseEvent : Event
	{
		internal MouseEvent(MouseEventData data) : base(data) { }

		private MouseEventData Data { get { return (MouseEventData)Impl; } }

		public MouseButtons CurrentButton { get { return Data.CurrentButton; } }

		public ulong ClickCount { get { return Data.ClickCount; } }
	}

	internal sealed class MouseEventData
	{
		internal MouseButtons CurrentButton;
		internal ulong ClickCount;
	}
}
