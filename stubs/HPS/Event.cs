// Stand-in for HPS.Event, the renderer's base event class (class ids, cloning, the wrapper cache used by callbacks).
using System;
using System.Collections.Generic;

namespace HPS
{
	public class Event : Object
	{
		internal Event(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }

		internal Event(object data) : base(data) { }

		public IntPtr GetClassID() { return Native.ClassId(Impl?.GetType() ?? typeof(Event)); }

		public virtual Event Clone() { return new Event(Impl); }

		/// <summary>True when this event may be dropped because in_that_event supersedes it (same kind).</summary>
		public virtual bool Drop(Event in_that_event) { return in_that_event != null && in_that_event.GetClassID() == GetClassID(); }

		public virtual IntPtr Freshen() { return cptr.Handle; }

		protected virtual bool IsUserDerived() { return GetType().Assembly != typeof(Event).Assembly; }

		protected virtual bool DerivedClassHasMethod(string methodName, System.Type[] methodTypes)
		{
			var method = GetType().GetMethod(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, methodTypes, null);
			return method != null && method.DeclaringType.Assembly != typeof(Event).Assembly;
		}

		public delegate void DtorDelegate(IntPtr cPtr);

		[MonoPInvokeCallback(typeof(DtorDelegate))]
		internal static void DtorCallback(IntPtr cPtr) { RemoveCachedObject(cPtr); }

		private static readonly Dictionary<IntPtr, Event> cache = new Dictionary<IntPtr, Event>();

		internal static void StoreCachedObject(Event e)
		{
			lock (cache) cache[e.cptr.Handle] = e;
		}

		internal static Event FindCachedObject(IntPtr cPtr)
		{
			lock (cache) return cache.TryGetValue(cPtr, out Event e) ? e : null;
		}

		internal static void RemoveCachedObject(IntPtr cPtr)
		{
			lock (cache) cache.Remove(cPtr);
		}

		internal static Event NewCachedObject(IntPtr cPtr, bool cMemoryOwn)
		{
			return FindCachedObject(cPtr) ?? new Event(cPtr, cMemoryOwn);
		}
	}
}
