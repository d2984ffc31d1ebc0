// Stand-in for HPS.Operator, the renderer's base for input operators: keeps the triggers, the attached view and the registered callbacks.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace HPS
{
	public class Operator : Object
	{
		protected HandleRef sptr;

		internal Operator(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }

		internal Operator(MouseButtons in_mouse_trigger, ModifierKeys in_modifier_trigger)
			: base(new OperatorData(in_mouse_trigger, in_modifier_trigger)) { }

		internal OperatorData Data { get { return Impl as OperatorData; } }

		/// <summary>Where an operator stands on a view's stack: high ones get events before default ones, default before low.</summary>
		public enum Priority { Low, Default, High }

		public delegate void RemoveCacheItemDelegate(IntPtr cPtr);

		private static readonly Dictionary<IntPtr, Operator> cache = new Dictionary<IntPtr, Operator>();

		internal static void StoreCachedObject(Operator op)
		{
			lock (cache) cache[op.cptr.Handle] = op;
		}

		internal static Operator FindCachedObject(IntPtr cPtr)
		{
			lock (cache) return cache.TryGetValue(cPtr, out Operator op) ? op : null;
		}

		internal static void RemoveCachedObject(IntPtr cPtr)
		{
			lock (cache) cache.Remove(cPtr);
		}

		protected virtual bool IsUserDerived() { return GetType().Assembly != typeof(Operator).Assembly; }

		protected virtual bool DerivedClassHasMethod(string methodName, System.Type[] methodTypes)
		{
			var method = GetType().GetMethod(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, methodTypes, null);
			return method != null && method.DeclaringType.Assembly != typeof(Operator).Assembly;
		}

		/// <summary>The name of the renderer's operator this one is or derives from.</summary>
		public virtual string GetName()
		{
			System.Type t = GetType();
			while (t.Assembly != typeof(Operator).Assembly)
				t = t.BaseType;
			return "HPS_" + t.Name;
		}

		public virtual void OnViewAttached(View in_attached_view) { if (Data != null) Data.View = in_attached_view?.Data; }

		public virtual void OnViewDetached(View in_detached_view) { if (Data != null) Data.View = null; }

		public virtual void OnModelAttached() { }

		public virtual void OnModelDetached() { }

		public virtual bool OnMouseDown(MouseState in_state) { return false; }

		public virtual bool OnMouseUp(MouseState in_state) { return false; }

		public virtual bool OnMouseMove(MouseState in_state) { return false; }

		public virtual bool OnMouseWheel(MouseState in_state) { return false; }

		public virtual bool OnMouseEnter(MouseState in_state) { return false; }

		public virtual bool OnMouseLeave(MouseState in_state) { return false; }

		public virtual bool OnTouchDown(TouchState in_state) { return false; }

		public virtual bool OnTouchUp(TouchState in_state) { return false; }

		public virtual bool OnTouchMove(TouchState in_state) { return false; }

		public virtual bool OnKeyDown(KeyboardState in_state) { return false; }

		public virtual bool OnKeyUp(KeyboardState in_state) { return false; }

		public virtual bool OnTextInput(string in_text) { return false; }

		public virtual bool OnTimerTick(TimerTickEvent in_event) { return false; }

		public virtual void Assign(Operator in_that)
		{
			if (Data != null && in_that?.Data != null)
				Data.CopyFrom(in_that.Data);
		}

		public virtual bool Equals(Operator in_that) { return in_that != null && Impl == in_that.Impl; }

		/// <summary>True when every trigger button is down and every trigger modifier is held.</summary>
		public virtual bool IsMouseTriggered(MouseState in_state)
		{
			OperatorData d = Data;
			if (d == null || in_state == null)
				return false;
			return in_state.GetButtons().HasAll(d.MouseTrigger) && in_state.GetModifierKeys().HasAll(d.ModifierTrigger);
		}

		public ModifierKeys GetModifierTrigger() { return Data?.ModifierTrigger ?? new ModifierKeys(); }

		public View GetAttachedView() { return Data?.View == null ? null : new View(Data.View); }
	}

	/// <summary>The renderer-side state of an operator.</summary>
	internal class OperatorData
	{
		internal MouseButtons MouseTrigger;
		internal ModifierKeys ModifierTrigger;
		internal ViewData View;
		internal Delegate[] Callbacks = new Delegate[0];

		internal OperatorData(MouseButtons mouse, ModifierKeys modifiers)
		{
			MouseTrigger = mouse;
			ModifierTrigger = modifiers;
		}

		internal virtual void CopyFrom(OperatorData other)
		{
			MouseTrigger = other.MouseTrigger;
			ModifierTrigger = other.ModifierTrigger;
		}
	}
}
