// Stand-in for HPS.EventHandler: an object the renderer's dispatcher hands events to.
namespace HPS
{
	public class EventHandler : Object
	{
		public EventHandler() : base(new object()) { }

		public enum HandleResult
		{
			Handled,
			NotHandled
		}

		public virtual HandleResult Handle(Event in_event) { return HandleResult.NotHandled; }

		/// <summary>Disconnects the handler from every dispatcher it was subscribed to.</summary>
		public void Shutdown() { EventDispatcher.UnsubscribeEverywhere(this); }
	}
}
