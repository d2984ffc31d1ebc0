// Stand-in for HPS.EventDispatcher: delivers injected events to the handlers subscribed for their class; a window's dispatcher hands mouse events to the window's views.
using System;
using System.Collections.Generic;

namespace HPS
{
	public class EventDispatcher : Object
	{
		private static readonly List<EventDispatcher> all = new List<EventDispatcher>();
		private readonly List<KeyValuePair<IntPtr, EventHandler>> handlers = new List<KeyValuePair<IntPtr, EventHandler>>();

		/// <summary>The window this dispatcher takes input for (null for the database's dispatcher).</summary>
		private readonly Node window;

		internal EventDispatcher() : base(new object()) { lock (all) all.Add(this); }

		internal EventDispatcher(Node in_window) : this() { window = in_window; }

		/// <summary>Lets the handler receive injected events of the given class.</summary>
		public void Subscribe(EventHandler in_handler, IntPtr in_type)
		{
			lock (handlers) handlers.Add(new KeyValuePair<IntPtr, EventHandler>(in_type, in_handler));
		}

		/// <summary>Hands the event to each handler subscribed for its class until one handles it; a window's mouse events go to its views' operators.</summary>
		public void InjectEvent(Event in_event)
		{
			if (window != null && in_event is MouseEvent mouse)
			{
				Input.Mouse(window, mouse);
				return;
			}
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
