// Stand-in for the native entry points of the HPS measurement sprocket (hps_sprk_ops) that 001_HPS/src/MeasurementOperator.cs calls; compiled into 001_HPS. It keeps each operator's and event's settings; a measurement is made between the points picked by two presses (nothing is drawn).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace HPS
{
	internal static class HPS_pinvoke_hps_sprk_ops
	{
		/// <summary>The error a native call left for the wrapper to throw.</summary>
		internal static class HPSPendingException
		{
			[ThreadStatic]
			private static System.Exception pending;

			internal static bool Pending { get { return pending != null; } }

			internal static System.Exception Get()
			{
				System.Exception e = pending;
				pending = null;
				return e;
			}

			internal static void Set(System.Exception e) { pending = e; }
		}

		/// <summary>The native measurement operator.</summary>
		private sealed class OpData : OperatorData
		{
			internal MeasurementOperator.MeasurementType Type = MeasurementOperator.MeasurementType.PointToPoint;
			internal bool Snapping = true;
			internal float Proximity = 0.2f;
			internal bool Hinting = true;
			internal ulong Precision = 2;
			internal MeasurementOperator.LineMeasurementPosition LinePosition = MeasurementOperator.LineMeasurementPosition.LastPoint;
			internal MeasurementOperator.DistanceMeasurementReference Reference = MeasurementOperator.DistanceMeasurementReference.Entity;
			internal Point? First;
			internal readonly List<Node> Measurements = new List<Node>();
			internal readonly Dictionary<MeasurementOperator.SelectionHint, Node> Hints = new Dictionary<MeasurementOperator.SelectionHint, Node>();

			internal OpData(MouseButtons mouse, ModifierKeys modifiers) : base(mouse, modifiers) { }

			internal override void CopyFrom(OperatorData other)
			{
				base.CopyFrom(other);
				if (other is OpData o)
				{
					Type = o.Type; Snapping = o.Snapping; Proximity = o.Proximity; Hinting = o.Hinting;
					Precision = o.Precision; LinePosition = o.LinePosition; Reference = o.Reference;
				}
			}
		}

		/// <summary>The native measurement event.</summary>
		private sealed class EventData
		{
			internal ViewData View;
			internal Node Segment;
			internal MeasurementOperator.MeasurementType Type;
			internal float Value;
			internal Delegate[] Callbacks = new Delegate[0];

			internal EventData Copy() { return new EventData { View = View, Segment = Segment, Type = Type, Value = Value }; }
		}

		private static OpData Op(HandleRef cptr) { return Native.Get(cptr.Handle) as OpData; }

		private static EventData Ev(HandleRef cptr) { return Native.Get(cptr.Handle) as EventData; }

		private static T Call<T>(Func<T> body)
		{
			try { return body(); }
			catch (System.Exception e) { HPSPendingException.Set(e); return default(T); }
		}

		private static void Call(Action body)
		{
			try { body(); }
			catch (System.Exception e) { HPSPendingException.Set(e); }
		}

		// construction: the returned handle is the owning (shared) one; rentalPtrGet gives the object's own handle

		private static IntPtr Create(OpData data)
		{
			IntPtr raw = Native.Add(data);
			return Native.Add(new Ref(raw));
		}

		internal static IntPtr HPS_MeasurementOperator_MeasurementOperator_0_0(ref MouseButtons in_mouse_trigger, ref ModifierKeys in_modifier_trigger, bool own) { return Create(new OpData(in_mouse_trigger, in_modifier_trigger)); }

		internal static IntPtr HPS_MeasurementOperator_MeasurementOperator_0_1(ref MouseButtons in_mouse_trigger, bool own) { return Create(new OpData(in_mouse_trigger, new ModifierKeys())); }

		internal static IntPtr HPS_MeasurementOperator_MeasurementOperator_0_2(bool own) { return Create(new OpData(MouseButtons.ButtonLeft(), new ModifierKeys())); }

		internal static IntPtr HPS_MeasurementOperator_MeasurementOperator_1(HandleRef in_that, bool own)
		{
			return Call(() =>
			{
				OpData that = Op(in_that) ?? throw new InvalidOperationException("The operator to copy was deleted.");
				var copy = new OpData(that.MouseTrigger, that.ModifierTrigger);
				copy.CopyFrom(that);
				return Create(copy);
			});
		}

		internal static IntPtr HPS_MeasurementOperator_rentalPtrGet(IntPtr cPtr) { return (Native.Get(cPtr) as Ref)?.Target is IntPtr raw ? raw : IntPtr.Zero; }

		private static Operator.RemoveCacheItemDelegate removeCacheItem;

		internal static void HPS_MeasurementOperator_RegisterCacheCallback(Operator.RemoveCacheItemDelegate callback) { removeCacheItem = callback; }

		internal static void HPS_MeasurementOperator_delete(HandleRef sptr)
		{
			IntPtr raw = HPS_MeasurementOperator_rentalPtrGet(sptr.Handle);
			Native.Remove(sptr.Handle);
			Native.Remove(raw);
			removeCacheItem?.Invoke(raw);
		}

		internal static void HPS_MeasurementOperator_RegisterCallbacks(HandleRef cptr, params Delegate[] callbacks)
		{
			OpData d = Op(cptr);
			if (d == null)
				return;
			d.Callbacks = callbacks;
			if (cptr.Wrapper is Operator op)
				Operator.StoreCachedObject(op);
		}

		internal static IntPtr HPS_MeasurementOperator_nondirector_classid() { return Native.ClassId(typeof(OpData)); }

		// a plain MeasurementOperator has no overrides registered, so its virtual calls run the native behaviour as the Explicit forms do

		internal static void HPS_MeasurementOperator_GetName(HandleRef cptr, out IntPtr out_str) { HPS_MeasurementOperator_ExplicitGetName(cptr, out out_str); }

		internal static void HPS_MeasurementOperator_ExplicitGetName(HandleRef cptr, out IntPtr out_str) { out_str = Native.Add("HPS_MeasurementOperator"); }

		internal static void HPS_MeasurementOperator_OnViewAttached(HandleRef cptr, HandleRef in_view) { HPS_MeasurementOperator_ExplicitOnViewAttached(cptr, in_view); }

		internal static void HPS_MeasurementOperator_ExplicitOnViewAttached(HandleRef cptr, HandleRef in_view)
		{
			OpData d = Op(cptr);
			if (d != null)
				d.View = (Native.Get(in_view.Handle) as Ref)?.Target as ViewData;
		}

		internal static void HPS_MeasurementOperator_OnViewDetached(HandleRef cptr, HandleRef in_view) { HPS_MeasurementOperator_ExplicitOnViewDetached(cptr, in_view); }

		internal static void HPS_MeasurementOperator_ExplicitOnViewDetached(HandleRef cptr, HandleRef in_view)
		{
			OpData d = Op(cptr);
			if (d != null)
				d.View = null;
		}

		internal static void HPS_MeasurementOperator_OnModelAttached(HandleRef cptr) { }

		internal static void HPS_MeasurementOperator_ExplicitOnModelAttached(HandleRef cptr) { }

		internal static void HPS_MeasurementOperator_OnModelDetached(HandleRef cptr) { }

		internal static void HPS_MeasurementOperator_ExplicitOnModelDetached(HandleRef cptr) { }

		private static MouseStateData Mouse(HandleRef state) { return Native.Get(state.Handle) as MouseStateData ?? new MouseStateData(); }

		private static bool Triggered(OpData d, MouseStateData m) { return m.Buttons.HasAll(d.MouseTrigger) && m.Modifiers.HasAll(d.ModifierTrigger); }

		internal static bool HPS_MeasurementOperator_OnMouseDown(HandleRef cptr, HandleRef in_state) { return HPS_MeasurementOperator_ExplicitOnMouseDown(cptr, in_state); }

		/// <summary>A triggered press picks the point under the pointer (on the target plane of the view's camera when nothing is there). The first press starts a measurement; the second ends it: their world distance is kept in a measurement segment of the view and announced with a MeasurementEvent.</summary>
		internal static bool HPS_MeasurementOperator_ExplicitOnMouseDown(HandleRef cptr, HandleRef in_state)
		{
			return Call(() =>
			{
				OpData d = Op(cptr);
				MouseStateData m = Mouse(in_state);
				if (d?.View == null || !Triggered(d, m))
					return false;
				var at = new Point(m.Location.x, m.Location.y, 0);
				// Only the first hit of a plain point selection is used, and Snapping, Proximity
				// and Hinting are just stored. In HPS, vertex snapping pulls the pick to a nearby
				// vertex within the set proximity.
				Point picked = m.Source != null && new SelectionControl(m.Source).SelectByPoint(at, out SelectionResults hits) > 0
					? hits.Items[0].Position : Scene.WindowToWorld(Scene.PathCamera(new[] { d.View.Segment }), at);
				if (d.First == null)
				{
					d.First = picked;
					return true;
				}
				// The value is the straight world distance between the two picks for every
				// MeasurementType, Precision, line position and distance reference. In HPS, the
				// measurement type chooses among point-to-point, edge and radius,
				// feature-to-feature and face-angle measurements, each built from the selected
				// geometry.
				float value = (float)(picked - d.First.Value).Length();
				d.First = null;
				Node seg = new Node(HPS.Type.SegmentKey, d.View.Segment, "measurement " + (d.Measurements.Count + 1));
				seg.UserData["MeasurementType"] = d.Type;
				seg.UserData["MeasurementValue"] = value;
				d.Measurements.Add(seg);
				var ev = new EventData { View = d.View, Segment = seg, Type = d.Type, Value = value };
				Database.GetEventDispatcher().InjectEvent(new Event(ev));
				return true;
			});
		}

		internal static bool HPS_MeasurementOperator_OnMouseMove(HandleRef cptr, HandleRef in_state) { return HPS_MeasurementOperator_ExplicitOnMouseMove(cptr, in_state); }

		internal static bool HPS_MeasurementOperator_ExplicitOnMouseMove(HandleRef cptr, HandleRef in_state) { return false; }

		internal static bool HPS_MeasurementOperator_OnMouseUp(HandleRef cptr, HandleRef in_state) { return HPS_MeasurementOperator_ExplicitOnMouseUp(cptr, in_state); }

		internal static bool HPS_MeasurementOperator_ExplicitOnMouseUp(HandleRef cptr, HandleRef in_state) { return false; }

		internal static bool HPS_MeasurementOperator_OnTouchDown(HandleRef cptr, HandleRef in_state) { return false; }

		internal static bool HPS_MeasurementOperator_ExplicitOnTouchDown(HandleRef cptr, HandleRef in_state) { return false; }

		internal static bool HPS_MeasurementOperator_OnTouchMove(HandleRef cptr, HandleRef in_state) { return false; }

		internal static bool HPS_MeasurementOperator_ExplicitOnTouchMove(HandleRef cptr, HandleRef in_state) { return false; }

		internal static bool HPS_MeasurementOperator_OnTouchUp(HandleRef cptr, HandleRef in_state) { return false; }

		internal static bool HPS_MeasurementOperator_ExplicitOnTouchUp(HandleRef cptr, HandleRef in_state) { return false; }

		internal static bool HPS_MeasurementOperator_OnKeyDown(HandleRef cptr, HandleRef in_state) { return false; }

		internal static bool HPS_MeasurementOperator_ExplicitOnKeyDown(HandleRef cptr, HandleRef in_state) { return false; }

		// settings

		internal static void HPS_MeasurementOperator_SetMeasurementType(HandleRef cptr, MeasurementOperator.MeasurementType in_type) { Call(() => { Op(cptr).Type = in_type; }); }

		internal static MeasurementOperator.MeasurementType HPS_MeasurementOperator_GetMeasurementType(HandleRef cptr) { return Call(() => Op(cptr).Type); }

		internal static void HPS_MeasurementOperator_SetVertexSnapping_0(HandleRef cptr, bool in_state, float in_proximity) { Call(() => { Op(cptr).Snapping = in_state; Op(cptr).Proximity = in_proximity; }); }

		internal static void HPS_MeasurementOperator_SetVertexSnapping_1(HandleRef cptr, bool in_state) { Call(() => { Op(cptr).Snapping = in_state; }); }

		internal static void HPS_MeasurementOperator_GetVertexSnapping(HandleRef cptr, out bool out_state, out float out_proximity)
		{
			OpData d = Op(cptr);
			out_state = d?.Snapping ?? false;
			out_proximity = d?.Proximity ?? 0;
			if (d == null)
				HPSPendingException.Set(new InvalidOperationException("The operator was deleted."));
		}

		internal static void HPS_MeasurementOperator_SetSelectionHinting(HandleRef cptr, bool in_state) { Call(() => { Op(cptr).Hinting = in_state; }); }

		internal static bool HPS_MeasurementOperator_GetSelectionHinting(HandleRef cptr) { return Call(() => Op(cptr).Hinting); }

		internal static void HPS_MeasurementOperator_SetPrecision(HandleRef cptr, ulong in_precision) { Call(() => { Op(cptr).Precision = in_precision; }); }

		internal static ulong HPS_MeasurementOperator_GetPrecision(HandleRef cptr) { return Call(() => Op(cptr).Precision); }

		internal static void HPS_MeasurementOperator_SetLineMeasurementPosition(HandleRef cptr, MeasurementOperator.LineMeasurementPosition in_position) { Call(() => { Op(cptr).LinePosition = in_position; }); }

		internal static MeasurementOperator.LineMeasurementPosition HPS_MeasurementOperator_GetLineMeasurementPosition(HandleRef cptr) { return Call(() => Op(cptr).LinePosition); }

		internal static void HPS_MeasurementOperator_SetDistanceMeasurementReference(HandleRef cptr, MeasurementOperator.DistanceMeasurementReference in_reference) { Call(() => { Op(cptr).Reference = in_reference; }); }

		internal static MeasurementOperator.DistanceMeasurementReference HPS_MeasurementOperator_GetDistanceMeasurementReference(HandleRef cptr) { return Call(() => Op(cptr).Reference); }

		internal static void HPS_MeasurementOperator_DeleteAllMeasurements(HandleRef cptr)
		{
			Call(() =>
			{
				OpData d = Op(cptr);
				foreach (Node n in d.Measurements)
					n.Delete();
				d.Measurements.Clear();
			});
		}

		/// <summary>The segment (under the attached view) where hints of this kind are kept.</summary>
		internal static IntPtr HPS_MeasurementOperator_GetHintSegment(HandleRef cptr, MeasurementOperator.SelectionHint in_hint)
		{
			return Call(() =>
			{
				OpData d = Op(cptr);
				if (!d.Hints.TryGetValue(in_hint, out Node n) && d.View != null)
					d.Hints[in_hint] = n = new Node(HPS.Type.SegmentKey, d.View.Segment, "measurement hint " + in_hint);
				return Native.Add(new Ref(n));
			});
		}

		// the measurement event

		internal static IntPtr HPS_MeasurementOperator_MeasurementEvent_MeasurementEvent_0() { return Native.Add(new EventData()); }

		internal static IntPtr HPS_MeasurementOperator_MeasurementEvent_MeasurementEvent_1(HandleRef in_view, HandleRef in_segment_key, MeasurementOperator.MeasurementType in_type, float in_value)
		{
			return Native.Add(new EventData
			{
				View = (Native.Get(in_view.Handle) as Ref)?.Target as ViewData,
				Segment = (Native.Get(in_segment_key.Handle) as Ref)?.Target as Node,
				Type = in_type,
				Value = in_value
			});
		}

		/// <summary>A measurement event from a generic event that carries one (else an empty one).</summary>
		internal static IntPtr HPS_MeasurementOperator_MeasurementEvent_MeasurementEvent_2(HandleRef in_event) { return Native.Add(Ev(in_event)?.Copy() ?? new EventData()); }

		internal static IntPtr HPS_MeasurementOperator_MeasurementEvent_MeasurementEvent_3(HandleRef in_that) { return HPS_MeasurementOperator_MeasurementEvent_MeasurementEvent_2(in_that); }

		internal static void HPS_MeasurementOperator_MeasurementEvent_delete(HandleRef cptr) { Native.Remove(cptr.Handle); }

		internal static IntPtr HPS_MeasurementOperator_MeasurementEvent_Clone(HandleRef cptr) { return HPS_MeasurementOperator_MeasurementEvent_MeasurementEvent_2(cptr); }

		internal static IntPtr HPS_MeasurementOperator_MeasurementEvent_ExplicitClone(HandleRef cptr) { return HPS_MeasurementOperator_MeasurementEvent_MeasurementEvent_2(cptr); }

		internal static void HPS_MeasurementOperator_MeasurementEvent_RegisterCallbacks(HandleRef cptr, params Delegate[] callbacks)
		{
			EventData e = Ev(cptr);
			if (e != null)
				e.Callbacks = callbacks;
		}

		internal static IntPtr HPS_MeasurementOperator_MeasurementEvent_nondirector_classid() { return Native.ClassId(typeof(EventData)); }

		internal static void HPS_MeasurementOperator_MeasurementEvent_segment_key_set(HandleRef cptr, HandleRef value) { Ev(cptr).Segment = (Native.Get(value.Handle) as Ref)?.Target as Node; }

		internal static void HPS_MeasurementOperator_MeasurementEvent_segment_key_get(HandleRef cptr, HandleRef ret)
		{
			if (Native.Get(ret.Handle) is Ref r)
				r.Target = Ev(cptr)?.Segment;
		}

		internal static void HPS_MeasurementOperator_MeasurementEvent_view_set(HandleRef cptr, HandleRef value) { Ev(cptr).View = (Native.Get(value.Handle) as Ref)?.Target as ViewData; }

		internal static void HPS_MeasurementOperator_MeasurementEvent_view_get(HandleRef cptr, HandleRef ret)
		{
			if (Native.Get(ret.Handle) is Ref r)
				r.Target = Ev(cptr)?.View;
		}

		internal static void HPS_MeasurementOperator_MeasurementEvent_measurement_type_set(HandleRef cptr, MeasurementOperator.MeasurementType value) { Ev(cptr).Type = value; }

		internal static MeasurementOperator.MeasurementType HPS_MeasurementOperator_MeasurementEvent_measurement_type_get(HandleRef cptr) { return Ev(cptr)?.Type ?? default(MeasurementOperator.MeasurementType); }

		internal static void HPS_MeasurementOperator_MeasurementEvent_measurement_value_set(HandleRef cptr, float value) { Ev(cptr).Value = value; }

		internal static float HPS_MeasurementOperator_MeasurementEvent_measurement_value_get(HandleRef cptr) { return Ev(cptr)?.Value ?? 0; }
	}
}
