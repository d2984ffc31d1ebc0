// Stand-in for HPS.EventDispatcher: delivers injected events to the handlers subscribed for their class.
using System;
using System.Collections.Generic;

namespace HPS
{
	public class EventDispatcher : Object
	{
		private static readonly List<EventDispatcher> all = new List<EventDispatcher>();
		private readonly List<KeyValuePair<IntPtr, EventHandler>> handlers = new List<KeyValuePair<IntPtr, EventHandler>>();

		internal EventDispatcher() : base(new object()) { lock (all) all.Add(this); }

		/// <summary>Lets the handler receive injected events of the given class.</summary>
		public void Subscribe(EventHandler in_handler, IntPtr in_type)
		{
			lock (handlers) handlers.Add(new KeyValuePair<IntPtr, EventHandler>(in_type, in_handler));
		}

		/// <summary>Hands the event to each handler subscribed for its class until one handles it.</summary>
		public void InjectEvent(Event in_event)
		{
			List<KeyValuePair<IntPtr, EventHandler>> copy;
			lock (handlers) copy = new List<KeyValuePair<IntPtr, EventHandler>>(handlers);
			foreach (var h in copy)
				if (h.Key == in_event.GetClassID() && h.Value.Handle(in_event) == EventHandler.HandleResult.Handled)
					break;
		}

		internal static void UnsubscribeEverywhere(EventHandler handler)
		{
			lock (all)
				foreach (EventDispatcher d in all)
					lock (d.handlers) d.handlers.RemoveAll(h => h.Value == handler);
		}
	}
}
