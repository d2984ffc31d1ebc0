/*
 * Wraps a native measurement operator and its event type so managed code can create, configure and
 * dispose them. Each public member forwards to a matching entry point on HPS_pinvoke_hps_sprk_ops
 * and then throws any exception the native call left pending. Constructors create the native
 * object, keep two handles (sptr, which is freed on disposal, and cptr, which method calls use)
 * and then run DirectorConnect. For subclasses, DirectorConnect uses reflection to find overridden
 * virtuals and registers static Director callbacks, so native code can call back into those
 * overrides by looking up the managed object from its pointer. The nested MeasurementEvent follows
 * the same create, connect and dispose pattern with a single handle. Four enums carry option
 * values across the boundary as plain numbers.
 */
namespace HPS {

	/// <summary>
	/// Managed handle over a native operator. sptr holds the pointer the native constructor
	/// returned and is what deleteCptr frees. cptr holds the pointer derived from it through
	/// HPS_MeasurementOperator_rentalPtrGet and is what every forwarding method passes. cMemOwn
	/// records whether this wrapper is responsible for freeing the native object.
	/// </summary>
	public class MeasurementOperator : Operator {

		/// <summary>
		/// Binds to an existing pointer without creating anything. The public constructors chain
		/// here with IntPtr.Zero and false, so the base starts unbound and owning nothing. They set
		/// the real handles themselves once the native object exists.
		/// </summary>
		internal MeasurementOperator(System.IntPtr cPtr, bool cMemoryOwn)
			: base(cPtr, cMemoryOwn) {
		}

		protected internal override void deleteCptr() {
			// The zero check makes a second call harmless, because sptr is cleared right after the
			// delete.
			if(sptr.Handle != System.IntPtr.Zero)
			{
				// Deletion goes through sptr, the pointer the native constructor returned, not
				// through cptr, which methods use.
				HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_delete(sptr);
				sptr = new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero);
			}
		}

		/// <summary>
		/// The finalizer path releases the native object when the wrapper was never disposed
		/// explicitly. An explicit Dispose calls SuppressFinalize, so this does not repeat that
		/// work.
		/// </summary>
		~MeasurementOperator() {
			Dispose();
		}

		public override void Dispose() {
			// The lock serializes this Dispose with any other Dispose on the same instance.
			lock(this) {
				if(cptr.Handle != System.IntPtr.Zero) {
					// Ownership is cleared before deleteCptr runs, so a repeated Dispose cannot
					// delete the native object a second time.
					if(cMemOwn) {
						cMemOwn = false;
						deleteCptr();
					}
					// cptr is zeroed whether or not this wrapper owned the object, so later calls
					// pass a zero handle instead of the old address.
					cptr = new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero);
				}
				System.GC.SuppressFinalize(this);
				// The base class disposes inside the same lock, after this class has released its
				// own native object.
				base.Dispose();
			}
		}

		/// <summary>
		/// Creates a native operator triggered by the given mouse button and modifier keys, which
		/// are passed by ref. Order matters here: check for errors, store both handles, take
		/// ownership, then connect callbacks. Each later step depends on the earlier ones having
		/// succeeded.
		/// </summary>
		public MeasurementOperator(MouseButtons in_mouse_trigger, ModifierKeys in_modifier_trigger) : this(System.IntPtr.Zero, false) {
			System.IntPtr cPtr = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_MeasurementOperator_0_0(ref in_mouse_trigger, ref in_modifier_trigger, true);
			// This check runs before any handle is stored, so on a native error the wrapper stays
			// unbound with zero handles and owns nothing.
			if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
				throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			}
			// cptr receives the pointer HPS_MeasurementOperator_rentalPtrGet returns for the new
			// object, while sptr keeps the constructed pointer itself. Methods call through cptr,
			// and deleteCptr frees sptr.
			System.IntPtr cachedObjPtr = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_rentalPtrGet(cPtr);
			cptr = new System.Runtime.InteropServices.HandleRef(this, cachedObjPtr);
			sptr = new System.Runtime.InteropServices.HandleRef(this, cPtr);
			cMemOwn = true;
			// DirectorConnect must come after cptr is set, because it registers the callbacks
			// against cptr. The second check surfaces any error raised during that registration.
			DirectorConnect();
			if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
				throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			}
		}

		/// <summary>
		/// Same sequence as the two-trigger constructor, but only a mouse trigger is passed, so the
		/// native one-argument constructor decides the rest.
		/// </summary>
		public MeasurementOperator(MouseButtons in_mouse_trigger) : this(System.IntPtr.Zero, false) {
			System.IntPtr cPtr = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_MeasurementOperator_0_1(ref in_mouse_trigger, true);
			if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
				throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			}
			System.IntPtr cachedObjPtr = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_rentalPtrGet(cPtr);
			cptr = new System.Runtime.InteropServices.HandleRef(this, cachedObjPtr);
			sptr = new System.Runtime.InteropServices.HandleRef(this, cPtr);
			cMemOwn = true;
			DirectorConnect();
			if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
				throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			}
		}

		/// <summary>
		/// Same sequence with no trigger arguments passed to the native constructor.
		/// </summary>
		public MeasurementOperator() : this(System.IntPtr.Zero, false) {
			System.IntPtr cPtr = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_MeasurementOperator_0_2(true);
			if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
				throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			}
			System.IntPtr cachedObjPtr = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_rentalPtrGet(cPtr);
			cptr = new System.Runtime.InteropServices.HandleRef(this, cachedObjPtr);
			sptr = new System.Runtime.InteropServices.HandleRef(this, cPtr);
			cMemOwn = true;
			DirectorConnect();
			if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
				throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			}
		}

		/// <summary>
		/// Builds a new native operator from in_that's pointer. This wrapper then owns the result
		/// through its own sptr and cptr and registers its own callbacks.
		/// </summary>
		public MeasurementOperator(MeasurementOperator in_that) : this(System.IntPtr.Zero, false) {
			// A null source returns early. The wrapper is left unbound, with zero handles, no
			// ownership and no callbacks registered.
			if(in_that == null)
				return;
			System.IntPtr cPtr = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_MeasurementOperator_1(HPS.Object.getCPtr(in_that, false), true);
			if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
				throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			}
			System.IntPtr cachedObjPtr = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_rentalPtrGet(cPtr);
			cptr = new System.Runtime.InteropServices.HandleRef(this, cachedObjPtr);
			sptr = new System.Runtime.InteropServices.HandleRef(this, cPtr);
			cMemOwn = true;
			DirectorConnect();
			if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
				throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			}
		}

		/// <summary>
		/// Wraps the pointer the native call returns for the given hint in a SegmentKey built with
		/// true. The wrapper exists before the error check, so on a pending error it is simply
		/// discarded and the exception is thrown instead.
		/// </summary>
		public SegmentKey GetHintSegment(MeasurementOperator.SelectionHint in_hint) {
			SegmentKey ret = new SegmentKey(HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_GetHintSegment(cptr, in_hint), true);
			if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
				throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			}
			return ret;
		}

		/// <summary>
		/// Reads the name through a native string handle and copies it into a managed string.
		/// Instances of exactly MeasurementOperator use the plain entry point, and any subclass
		/// instance uses the Explicit one. Subclasses are also the only instances DirectorConnect
		/// registers callbacks for, and a subclass override that calls base.GetName lands here.
		/// </summary>
		public override string GetName() {
			System.String ret;
			System.IntPtr out_str;
			if(this.GetType() == typeof(MeasurementOperator))
				HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_GetName(cptr, out out_str);
			else
				HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_ExplicitGetName(cptr, out out_str);
			// The InternalString is built with true and disposed right after ToString, before the
			// error check, so it is released even when an exception follows.
			InternalString inout_str = new InternalString(out_str, true);
			ret = inout_str.ToString();
			inout_str.Dispose();

			if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
				throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			}
			return ret;
		}

		/// <summary>
		/// Passes only the view's pointer to native code. Exact-type instances take the plain entry
		/// point and subclass instances the Explicit one, the same split GetName uses. That split
		/// holds for each override from here through OnKeyDown.
		/// </summary>
		public override void OnViewAttached(View in_attached_view) {
			if(this.GetType() == typeof(MeasurementOperator))
				HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_OnViewAttached(cptr, HPS.View.getCPtr(in_attached_view, false));
			else
				HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_ExplicitOnViewAttached(cptr, HPS.View.getCPtr(in_attached_view, false));
			if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
				throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			}
		}

		/// <summary>
		/// Detach counterpart of OnViewAttached, with the same exact-type versus subclass routing.
		/// </summary>
		public override void OnViewDetached(View in_detached_view) {
			if(this.GetType() == typeof(MeasurementOperator))
				HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_OnViewDetached(cptr, HPS.View.getCPtr(in_detached_view, false));
			else
				HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_ExplicitOnViewDetached(cptr, HPS.View.getCPtr(in_detached_view, false));
			if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
				throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			}
		}

		/// <summary>
		/// No arguments cross the boundary; only the operator's own cptr is passed.
		/// </summary>
		public override void OnModelAttached() {
			if(this.GetType() == typeof(MeasurementOperator))
				HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_OnModelAttached(cptr);
			else
				HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_ExplicitOnModelAttached(cptr);
			if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
				throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			}
		}

		public override void OnModelDetached() {
			if(this.GetType() == typeof(MeasurementOperator))
				HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_OnModelDetached(cptr);
			else
				HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_ExplicitOnModelDetached(cptr);
			if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
				throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			}
		}

		/// <summary>
		/// Only the state object's pointer is passed, and the native handler's bool comes back
		/// unchanged once no error is pending. OnMouseMove and OnMouseUp below follow the same
		/// shape.
		/// </summary>
		public override bool OnMouseDown(MouseState in_state) {
			bool ret;
			if(this.GetType() == typeof(MeasurementOperator))
				ret = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_OnMouseDown(cptr, HPS.Object.getCPtr(in_state, false));
			else
				ret = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_ExplicitOnMouseDown(cptr, HPS.Object.getCPtr(in_state, false));
			if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
				throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			}
			return ret;
		}

		public override bool OnMouseMove(MouseState in_state) {
			bool ret;
			if(this.GetType() == typeof(MeasurementOperator))
				ret = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_OnMouseMove(cptr, HPS.Object.getCPtr(in_state, false));
			else
				ret = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_ExplicitOnMouseMove(cptr, HPS.Object.getCPtr(in_state, false));
			if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
				throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			}
			return ret;
		}

		public override bool OnMouseUp(MouseState in_state) {
			bool ret;
			if(this.GetType() == typeof(MeasurementOperator))
				ret = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_OnMouseUp(cptr, HPS.Object.getCPtr(in_state, false));
			else
				ret = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_ExplicitOnMouseUp(cptr, HPS.Object.getCPtr(in_state, false));
			if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
				throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			}
			return ret;
		}

		/// <summary>
		/// Touch handlers mirror the mouse handlers, passing the TouchState pointer and returning
		/// the native bool.
		/// </summary>
		public override bool OnTouchDown(TouchState in_state) {
			bool ret;
			if(this.GetType() == typeof(MeasurementOperator))
				ret = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_OnTouchDown(cptr, HPS.Object.getCPtr(in_state, false));
			else
				ret = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_ExplicitOnTouchDown(cptr, HPS.Object.getCPtr(in_state, false));
			if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
				throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			}
			return ret;
		}

		public override bool OnTouchMove(TouchState in_state) {
			bool ret;
			if(this.GetType() == typeof(MeasurementOperator))
				ret = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_OnTouchMove(cptr, HPS.Object.getCPtr(in_state, false));
			else
				ret = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_ExplicitOnTouchMove(cptr, HPS.Object.getCPtr(in_state, false));
			if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
				throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			}
			return ret;
		}

		public override bool OnTouchUp(TouchState in_state) {
			bool ret;
			if(this.GetType() == typeof(MeasurementOperator))
				ret = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_OnTouchUp(cptr, HPS.Object.getCPtr(in_state, false));
			else
				ret = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_ExplicitOnTouchUp(cptr, HPS.Object.getCPtr(in_state, false));
			if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
				throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			}
			return ret;
		}

		/// <summary>
		/// Keyboard input follows the same pattern with a KeyboardState pointer.
		/// </summary>
		public override bool OnKeyDown(KeyboardState in_state) {
			bool ret;
			if(this.GetType() == typeof(MeasurementOperator))
				ret = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_OnKeyDown(cptr, HPS.Object.getCPtr(in_state, false));
			else
				ret = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_ExplicitOnKeyDown(cptr, HPS.Object.getCPtr(in_state, false));
			if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
				throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			}
			return ret;
		}

		/// <summary>
		/// The enum crosses the boundary as its underlying integer, so MeasurementType's explicit
		/// numbers are what the native side receives.
		/// </summary>
		public void SetMeasurementType(MeasurementOperator.MeasurementType in_measurement_type) {
			HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_SetMeasurementType(cptr, in_measurement_type);
			if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
				throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			}
		}

		/// <summary>
		/// The raw number comes back cast to MeasurementType. C# enums accept any value of their
		/// underlying type, so a number outside the declared members would still arrive without
		/// error.
		/// </summary>
		public MeasurementOperator.MeasurementType GetMeasurementType() {
			MeasurementOperator.MeasurementType ret = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_GetMeasurementType(cptr);
			if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
				throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			}
			return ret;
		}

		/// <summary>
		/// The managed side does no range checking on in_proximity; the value is passed straight
		/// through.
		/// </summary>
		public void SetVertexSnapping(bool in_state, float in_proximity) {
			HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_SetVertexSnapping_0(cptr, in_state, in_proximity);
			if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
				throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			}
		}

		/// <summary>
		/// Only the on/off state is passed, with no proximity, so the native one-argument overload
		/// decides what proximity applies.
		/// </summary>
		public void SetVertexSnapping(bool in_state) {
			HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_SetVertexSnapping_1(cptr, in_state);
			if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
				throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			}
		}

		/// <summary>
		/// A single native call writes both values through out parameters.
		/// </summary>
		public void GetVertexSnapping(out bool out_state, out float out_proximity) {
			HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_GetVertexSnapping(cptr, out out_state, out out_proximity);
			if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
				throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			}
		}

		/// <summary>
		/// Plain on/off setter. GetSelectionHinting reads the same native setting back.
		/// </summary>
		public void SetSelectionHinting(bool in_state) {
			HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_SetSelectionHinting(cptr, in_state);
			if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
				throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			}
		}

		public bool GetSelectionHinting() {
			bool ret = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_GetSelectionHinting(cptr);
			if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
				throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			}
			return ret;
		}

		/// <summary>
		/// Precision crosses as an unsigned 64-bit value, so negative numbers cannot be expressed
		/// at this layer.
		/// </summary>
		public void SetPrecision(System.UInt64 in_precision) {
			HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_SetPrecision(cptr, in_precision);
			if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
				throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			}
		}

		public System.UInt64 GetPrecision() {
			System.UInt64 ret = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_GetPrecision(cptr);
			if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
				throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			}
			return ret;
		}

		/// <summary>
		/// A single native call. The wrapper keeps no managed list of measurements, so there is
		/// nothing to clear on this side.
		/// </summary>
		public void DeleteAllMeasurements() {
			HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_DeleteAllMeasurements(cptr);
			if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
				throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			}
		}

		/// <summary>
		/// Same enum rule as SetMeasurementType: LineMeasurementPosition's explicit numbers are
		/// what cross the boundary.
		/// </summary>
		public void SetLineMeasurementPosition(MeasurementOperator.LineMeasurementPosition in_position) {
			HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_SetLineMeasurementPosition(cptr, in_position);
			if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
				throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			}
		}

		public MeasurementOperator.LineMeasurementPosition GetLineMeasurementPosition() {
			MeasurementOperator.LineMeasurementPosition ret = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_GetLineMeasurementPosition(cptr);
			if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
				throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			}
			return ret;
		}

		/// <summary>
		/// DistanceMeasurementReference crosses as its number, so Entity and Body arrive as 0 and
		/// 1.
		/// </summary>
		public void SetDistanceMeasurementReference(MeasurementOperator.DistanceMeasurementReference in_reference) {
			HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_SetDistanceMeasurementReference(cptr, in_reference);
			if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
				throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			}
		}

		public MeasurementOperator.DistanceMeasurementReference GetDistanceMeasurementReference() {
			MeasurementOperator.DistanceMeasurementReference ret = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_GetDistanceMeasurementReference(cptr);
			if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
				throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			}
			return ret;
		}

		/// <summary>
		/// One slot per native callback, 25 in all, numbered like Director0 through Director24. A
		/// slot stays null unless DirectorConnect finds a subclass override for it. Keeping the
		/// delegates in instance fields keeps them reachable while the wrapper lives. A delegate
		/// handed to native code and then collected would leave a dangling function pointer on the
		/// native side.
		/// </summary>
		private MeasurementOperator.MeasurementOperatorDelegate_0 hpsDelegate0 = null;
		private MeasurementOperator.MeasurementOperatorDelegate_1 hpsDelegate1 = null;
		private MeasurementOperator.MeasurementOperatorDelegate_2 hpsDelegate2 = null;
		private MeasurementOperator.MeasurementOperatorDelegate_3 hpsDelegate3 = null;
		private MeasurementOperator.MeasurementOperatorDelegate_4 hpsDelegate4 = null;
		private MeasurementOperator.MeasurementOperatorDelegate_5 hpsDelegate5 = null;
		private MeasurementOperator.MeasurementOperatorDelegate_6 hpsDelegate6 = null;
		private MeasurementOperator.MeasurementOperatorDelegate_7 hpsDelegate7 = null;
		private MeasurementOperator.MeasurementOperatorDelegate_8 hpsDelegate8 = null;
		private MeasurementOperator.MeasurementOperatorDelegate_9 hpsDelegate9 = null;
		private MeasurementOperator.MeasurementOperatorDelegate_10 hpsDelegate10 = null;
		private MeasurementOperator.MeasurementOperatorDelegate_11 hpsDelegate11 = null;
		private MeasurementOperator.MeasurementOperatorDelegate_12 hpsDelegate12 = null;
		private MeasurementOperator.MeasurementOperatorDelegate_13 hpsDelegate13 = null;
		private MeasurementOperator.MeasurementOperatorDelegate_14 hpsDelegate14 = null;
		private MeasurementOperator.MeasurementOperatorDelegate_15 hpsDelegate15 = null;
		private MeasurementOperator.MeasurementOperatorDelegate_16 hpsDelegate16 = null;
		private MeasurementOperator.MeasurementOperatorDelegate_17 hpsDelegate17 = null;
		private MeasurementOperator.MeasurementOperatorDelegate_18 hpsDelegate18 = null;
		private MeasurementOperator.MeasurementOperatorDelegate_19 hpsDelegate19 = null;
		private MeasurementOperator.MeasurementOperatorDelegate_20 hpsDelegate20 = null;
		private MeasurementOperator.MeasurementOperatorDelegate_21 hpsDelegate21 = null;
		private MeasurementOperator.MeasurementOperatorDelegate_22 hpsDelegate22 = null;
		private MeasurementOperator.MeasurementOperatorDelegate_23 hpsDelegate23 = null;
		private MeasurementOperator.MeasurementOperatorDelegate_24 hpsDelegate24 = null;

		/// <summary>
		/// Static, so one delegate serves every instance and stays reachable while the class is
		/// loaded. It is registered only when a subclass instance connects.
		/// </summary>
		private static Operator.RemoveCacheItemDelegate removeCacheItemDelegate = new Operator.RemoveCacheItemDelegate(Operator.RemoveCachedObject);

		/// <summary>
		/// For subclass instances, checks each of the 25 overridable methods by name and exact
		/// parameter types, and creates a delegate only for those the subclass declares. For
		/// example, a subclass overriding only OnMouseDown gets hpsDelegate5 and leaves 24 slots
		/// null. RegisterCallbacks runs for every instance, so an exact MeasurementOperator
		/// registers all 25 slots as null.
		/// </summary>
		private void DirectorConnect() {
			if(IsUserDerived()) {
				if(DerivedClassHasMethod("GetName", methodTypes0))
					hpsDelegate0 = new MeasurementOperator.MeasurementOperatorDelegate_0(Director0);
				if(DerivedClassHasMethod("OnViewAttached", methodTypes1))
					hpsDelegate1 = new MeasurementOperator.MeasurementOperatorDelegate_1(Director1);
				if(DerivedClassHasMethod("OnViewDetached", methodTypes2))
					hpsDelegate2 = new MeasurementOperator.MeasurementOperatorDelegate_2(Director2);
				if(DerivedClassHasMethod("OnModelAttached", methodTypes3))
					hpsDelegate3 = new MeasurementOperator.MeasurementOperatorDelegate_3(Director3);
				if(DerivedClassHasMethod("OnModelDetached", methodTypes4))
					hpsDelegate4 = new MeasurementOperator.MeasurementOperatorDelegate_4(Director4);
				if(DerivedClassHasMethod("OnMouseDown", methodTypes5))
					hpsDelegate5 = new MeasurementOperator.MeasurementOperatorDelegate_5(Director5);
				if(DerivedClassHasMethod("OnMouseMove", methodTypes6))
					hpsDelegate6 = new MeasurementOperator.MeasurementOperatorDelegate_6(Director6);
				if(DerivedClassHasMethod("OnMouseUp", methodTypes7))
					hpsDelegate7 = new MeasurementOperator.MeasurementOperatorDelegate_7(Director7);
				if(DerivedClassHasMethod("OnTouchDown", methodTypes8))
					hpsDelegate8 = new MeasurementOperator.MeasurementOperatorDelegate_8(Director8);
				if(DerivedClassHasMethod("OnTouchMove", methodTypes9))
					hpsDelegate9 = new MeasurementOperator.MeasurementOperatorDelegate_9(Director9);
				if(DerivedClassHasMethod("OnTouchUp", methodTypes10))
					hpsDelegate10 = new MeasurementOperator.MeasurementOperatorDelegate_10(Director10);
				if(DerivedClassHasMethod("OnKeyDown", methodTypes11))
					hpsDelegate11 = new MeasurementOperator.MeasurementOperatorDelegate_11(Director11);
				if(DerivedClassHasMethod("ObjectType", methodTypes12))
					hpsDelegate12 = new MeasurementOperator.MeasurementOperatorDelegate_12(Director12);
				if(DerivedClassHasMethod("Assign", methodTypes13))
					hpsDelegate13 = new MeasurementOperator.MeasurementOperatorDelegate_13(Director13);
				if(DerivedClassHasMethod("Equals", methodTypes14))
					hpsDelegate14 = new MeasurementOperator.MeasurementOperatorDelegate_14(Director14);
				if(DerivedClassHasMethod("OnMouseWheel", methodTypes15))
					hpsDelegate15 = new MeasurementOperator.MeasurementOperatorDelegate_15(Director15);
				if(DerivedClassHasMethod("OnMouseEnter", methodTypes16))
					hpsDelegate16 = new MeasurementOperator.MeasurementOperatorDelegate_16(Director16);
				if(DerivedClassHasMethod("OnMouseLeave", methodTypes17))
					hpsDelegate17 = new MeasurementOperator.MeasurementOperatorDelegate_17(Director17);
				if(DerivedClassHasMethod("OnKeyUp", methodTypes18))
					hpsDelegate18 = new MeasurementOperator.MeasurementOperatorDelegate_18(Director18);
				if(DerivedClassHasMethod("OnTextInput", methodTypes19))
					hpsDelegate19 = new MeasurementOperator.MeasurementOperatorDelegate_19(Director19);
				if(DerivedClassHasMethod("OnTimerTick", methodTypes20))
					hpsDelegate20 = new MeasurementOperator.MeasurementOperatorDelegate_20(Director20);
				if(DerivedClassHasMethod("IsMouseTriggered", methodTypes21))
					hpsDelegate21 = new MeasurementOperator.MeasurementOperatorDelegate_21(Director21);
				if(DerivedClassHasMethod("Type", methodTypes22))
					hpsDelegate22 = new MeasurementOperator.MeasurementOperatorDelegate_22(Director22);
				if(DerivedClassHasMethod("Empty", methodTypes23))
					hpsDelegate23 = new MeasurementOperator.MeasurementOperatorDelegate_23(Director23);
				if(DerivedClassHasMethod("Reset", methodTypes24))
					hpsDelegate24 = new MeasurementOperator.MeasurementOperatorDelegate_24(Director24);
				HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_RegisterCacheCallback(removeCacheItemDelegate);
			}
			// Arguments are matched to the native signature by position. Reordering the delegates
			// here would wire callbacks to the wrong methods.
			HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_RegisterCallbacks(cptr, hpsDelegate0, hpsDelegate1, hpsDelegate2, hpsDelegate3, hpsDelegate4, hpsDelegate5, hpsDelegate6, hpsDelegate7, hpsDelegate8, hpsDelegate9, hpsDelegate10, hpsDelegate11, hpsDelegate12, hpsDelegate13, hpsDelegate14, hpsDelegate15, hpsDelegate16, hpsDelegate17, hpsDelegate18, hpsDelegate19, hpsDelegate20, hpsDelegate21, hpsDelegate22, hpsDelegate23, hpsDelegate24);

		}

		/// <summary>
		/// True only for proper subclasses. IsSubclassOf returns false for MeasurementOperator
		/// itself, so exact instances skip delegate creation.
		/// </summary>
		protected override bool IsUserDerived() {
			return (this.GetType().IsSubclassOf(typeof(MeasurementOperator)));
		}

		/// <summary>
		/// Finds the method with the given name and exact parameter types on the runtime type,
		/// public or not, and reports whether the class declaring it lies below
		/// MeasurementOperator. A method declared on MeasurementOperator or higher counts as not
		/// overridden, so no callback slot is filled for it.
		/// </summary>
		protected override bool DerivedClassHasMethod(string methodName, System.Type[] methodTypes) {
			System.Reflection.MethodInfo method = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, methodTypes, null);
			return method.DeclaringType.IsSubclassOf(typeof(MeasurementOperator));
		}

		/// <summary>
		/// Each methodTypesN array is passed to DerivedClassHasMethod to pick one overload of the
		/// matching method. An empty array selects the parameterless form.
		/// </summary>
		private static System.Type[] methodTypes0 = { };
		/// <summary>
		/// Director methods are static entry points that native code calls back into.
		/// MonoPInvokeCallback marks them for ahead-of-time runtimes, which accept only static
		/// callbacks. Each one recovers the managed instance from the native pointer through
		/// Operator.FindCachedObject and calls the virtual method, so the subclass override runs.
		/// The cast throws InvalidCastException if the cached object is not a MeasurementOperator.
		/// </summary>
		[MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_0))]
		private static int Director0(System.IntPtr cPtr, int ret_maxsize, System.IntPtr ret_str) {
			MeasurementOperator obj = (MeasurementOperator)Operator.FindCachedObject(cPtr);
			System.String ret = obj.GetName();
			byte[] managedArray = System.Text.Encoding.UTF8.GetBytes(ret);
			// Copies at most ret_maxsize bytes of the UTF-8 name and returns the count copied; no
			// terminating zero byte is written. For example, a six-byte name with ret_maxsize 4
			// copies the first 4 bytes and returns 4, while ret_maxsize 16 copies all 6 and
			// returns 6.
			int numBytesToRead = System.Math.Min(managedArray.Length, ret_maxsize);
			System.Runtime.InteropServices.Marshal.Copy(managedArray, 0, ret_str, numBytesToRead);
			return numBytesToRead;
		}

		private static System.Type[] methodTypes1 = { typeof(View) };
		[MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_1))]
		private static void Director1(System.IntPtr cPtr, System.IntPtr in_attached_view) {
			MeasurementOperator obj = (MeasurementOperator)Operator.FindCachedObject(cPtr);
			// The raw view pointer is wrapped with false as the second argument, the same
			// ownership flag this file's internal constructors take, and the wrapper lives only
			// for this call.
			obj.OnViewAttached(new View(in_attached_view, false));
		}

		private static System.Type[] methodTypes2 = { typeof(View) };
		[MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_2))]
		private static void Director2(System.IntPtr cPtr, System.IntPtr in_detached_view) {
			MeasurementOperator obj = (MeasurementOperator)Operator.FindCachedObject(cPtr);
			obj.OnViewDetached(new View(in_detached_view, false));
		}

		private static System.Type[] methodTypes3 = { };
		[MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_3))]
		private static void Director3(System.IntPtr cPtr) {
			MeasurementOperator obj = (MeasurementOperator)Operator.FindCachedObject(cPtr);
			obj.OnModelAttached();
		}

		private static System.Type[] methodTypes4 = { };
		[MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_4))]
		private static void Director4(System.IntPtr cPtr) {
			MeasurementOperator obj = (MeasurementOperator)Operator.FindCachedObject(cPtr);
			obj.OnModelDetached();
		}

		private static System.Type[] methodTypes5 = { typeof(MouseState) };
		[MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_5))]
		private static bool Director5(System.IntPtr cPtr, System.IntPtr in_state) {
			MeasurementOperator obj = (MeasurementOperator)Operator.FindCachedObject(cPtr);
			// The override's bool is handed straight back to the native caller. Directors 6
			// through 11 follow the same pattern for the other mouse, touch and key handlers.
			bool ret = obj.OnMouseDown(new MouseState(in_state, false));
			return ret;
		}

		private static System.Type[] methodTypes6 = { typeof(MouseState) };
		[MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_6))]
		private static bool Director6(System.IntPtr cPtr, System.IntPtr in_state) {
			MeasurementOperator obj = (MeasurementOperator)Operator.FindCachedObject(cPtr);
			bool ret = obj.OnMouseMove(new MouseState(in_state, false));
			return ret;
		}

		private static System.Type[] methodTypes7 = { typeof(MouseState) };
		[MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_7))]
		private static bool Director7(System.IntPtr cPtr, System.IntPtr in_state) {
			MeasurementOperator obj = (MeasurementOperator)Operator.FindCachedObject(cPtr);
			bool ret = obj.OnMouseUp(new MouseState(in_state, false));
			return ret;
		}

		private static System.Type[] methodTypes8 = { typeof(TouchState) };
		[MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_8))]
		private static bool Director8(System.IntPtr cPtr, System.IntPtr in_state) {
			MeasurementOperator obj = (MeasurementOperator)Operator.FindCachedObject(cPtr);
			bool ret = obj.OnTouchDown(new TouchState(in_state, false));
			return ret;
		}

		private static System.Type[] methodTypes9 = { typeof(TouchState) };
		[MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_9))]
		private static bool Director9(System.IntPtr cPtr, System.IntPtr in_state) {
			MeasurementOperator obj = (MeasurementOperator)Operator.FindCachedObject(cPtr);
			bool ret = obj.OnTouchMove(new TouchState(in_state, false));
			return ret;
		}

		private static System.Type[] methodTypes10 = { typeof(TouchState) };
		[MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_10))]
		private static bool Director10(System.IntPtr cPtr, System.IntPtr in_state) {
			MeasurementOperator obj = (MeasurementOperator)Operator.FindCachedObject(cPtr);
			bool ret = obj.OnTouchUp(new TouchState(in_state, false));
			return ret;
		}

		private static System.Type[] methodTypes11 = { typeof(KeyboardState) };
		[MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_11))]
		private static bool Director11(System.IntPtr cPtr, System.IntPtr in_state) {
			MeasurementOperator obj = (MeasurementOperator)Operator.FindCachedObject(cPtr);
			bool ret = obj.OnKeyDown(new KeyboardState(in_state, false));
			return ret;
		}

		private static System.Type[] methodTypes12 = { };
		[MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_12))]
		private static HPS.Type Director12(System.IntPtr cPtr) {
			MeasurementOperator obj = (MeasurementOperator)Operator.FindCachedObject(cPtr);
			HPS.Type ret = obj.ObjectType();
			return ret;
		}

		private static System.Type[] methodTypes13 = { typeof(Operator) };
		[MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_13))]
		private static void Director13(System.IntPtr cPtr, System.IntPtr in_that) {
			MeasurementOperator obj = (MeasurementOperator)Operator.FindCachedObject(cPtr);
			// Assign receives a plain Operator wrapper around the source pointer, not a
			// MeasurementOperator, so an override sees only the Operator surface of the source.
			obj.Assign(new Operator(in_that, false));
		}

		private static System.Type[] methodTypes14 = { typeof(Operator) };
		[MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_14))]
		private static bool Director14(System.IntPtr cPtr, System.IntPtr in_that) {
			MeasurementOperator obj = (MeasurementOperator)Operator.FindCachedObject(cPtr);
			// Like Assign, Equals is called with a plain Operator wrapper built with false.
			bool ret = obj.Equals(new Operator(in_that, false));
			return ret;
		}

		private static System.Type[] methodTypes15 = { typeof(MouseState) };
		[MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_15))]
		private static bool Director15(System.IntPtr cPtr, System.IntPtr in_state) {
			MeasurementOperator obj = (MeasurementOperator)Operator.FindCachedObject(cPtr);
			// Wheel, enter and leave events reuse the MouseState wrapping pattern from the other
			// mouse directors.
			bool ret = obj.OnMouseWheel(new MouseState(in_state, false));
			return ret;
		}

		private static System.Type[] methodTypes16 = { typeof(MouseState) };
		[MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_16))]
		private static bool Director16(System.IntPtr cPtr, System.IntPtr in_state) {
			MeasurementOperator obj = (MeasurementOperator)Operator.FindCachedObject(cPtr);
			bool ret = obj.OnMouseEnter(new MouseState(in_state, false));
			return ret;
		}

		private static System.Type[] methodTypes17 = { typeof(MouseState) };
		[MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_17))]
		private static bool Director17(System.IntPtr cPtr, System.IntPtr in_state) {
			MeasurementOperator obj = (MeasurementOperator)Operator.FindCachedObject(cPtr);
			bool ret = obj.OnMouseLeave(new MouseState(in_state, false));
			return ret;
		}

		private static System.Type[] methodTypes18 = { typeof(KeyboardState) };
		[MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_18))]
		private static bool Director18(System.IntPtr cPtr, System.IntPtr in_state) {
			MeasurementOperator obj = (MeasurementOperator)Operator.FindCachedObject(cPtr);
			bool ret = obj.OnKeyUp(new KeyboardState(in_state, false));
			return ret;
		}

		/// <summary>
		/// The delegate signature already marshals the text as a managed string, so no wrapper is
		/// built before calling OnTextInput.
		/// </summary>
		private static System.Type[] methodTypes19 = { typeof(System.String) };
		[MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_19))]
		private static bool Director19(System.IntPtr cPtr, System.String in_text) {
			MeasurementOperator obj = (MeasurementOperator)Operator.FindCachedObject(cPtr);
			bool ret = obj.OnTextInput(in_text);
			return ret;
		}

		private static System.Type[] methodTypes20 = { typeof(TimerTickEvent) };
		[MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_20))]
		private static bool Director20(System.IntPtr cPtr, System.IntPtr in_event) {
			MeasurementOperator obj = (MeasurementOperator)Operator.FindCachedObject(cPtr);
			// The timer event pointer is wrapped in a TimerTickEvent built with false before the
			// override sees it.
			bool ret = obj.OnTimerTick(new TimerTickEvent(in_event, false));
			return ret;
		}

		private static System.Type[] methodTypes21 = { typeof(MouseState) };
		[MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_21))]
		private static bool Director21(System.IntPtr cPtr, System.IntPtr in_state) {
			MeasurementOperator obj = (MeasurementOperator)Operator.FindCachedObject(cPtr);
			bool ret = obj.IsMouseTriggered(new MouseState(in_state, false));
			return ret;
		}

		/// <summary>
		/// These directors return HPS.Type, which is unrelated to System.Type; the fully qualified
		/// names keep the two apart throughout this class.
		/// </summary>
		private static System.Type[] methodTypes22 = { };
		[MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_22))]
		private static HPS.Type Director22(System.IntPtr cPtr) {
			MeasurementOperator obj = (MeasurementOperator)Operator.FindCachedObject(cPtr);
			HPS.Type ret = obj.Type();
			return ret;
		}

		private static System.Type[] methodTypes23 = { };
		[MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_23))]
		private static bool Director23(System.IntPtr cPtr) {
			MeasurementOperator obj = (MeasurementOperator)Operator.FindCachedObject(cPtr);
			// Parameterless boolean callback; the override's result goes straight back to native
			// code.
			bool ret = obj.Empty();
			return ret;
		}

		private static System.Type[] methodTypes24 = { };
		[MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_24))]
		private static void Director24(System.IntPtr cPtr) {
			MeasurementOperator obj = (MeasurementOperator)Operator.FindCachedObject(cPtr);
			// Reset has no result, so the director only forwards the call.
			obj.Reset();
		}

		/// <summary>
		/// Signatures of the native callback slots, in the order RegisterCallbacks takes them. Each
		/// must agree with its Director method. Delegate_0 takes a buffer and its size and returns
		/// the byte count written.
		/// </summary>
		public delegate int MeasurementOperatorDelegate_0(System.IntPtr cPtr, int ret_maxsize, System.IntPtr ret_str);
		public delegate void MeasurementOperatorDelegate_1(System.IntPtr cPtr, System.IntPtr in_attached_view);
		public delegate void MeasurementOperatorDelegate_2(System.IntPtr cPtr, System.IntPtr in_detached_view);
		public delegate void MeasurementOperatorDelegate_3(System.IntPtr cPtr);
		public delegate void MeasurementOperatorDelegate_4(System.IntPtr cPtr);
		public delegate bool MeasurementOperatorDelegate_5(System.IntPtr cPtr, System.IntPtr in_state);
		public delegate bool MeasurementOperatorDelegate_6(System.IntPtr cPtr, System.IntPtr in_state);
		public delegate bool MeasurementOperatorDelegate_7(System.IntPtr cPtr, System.IntPtr in_state);
		public delegate bool MeasurementOperatorDelegate_8(System.IntPtr cPtr, System.IntPtr in_state);
		public delegate bool MeasurementOperatorDelegate_9(System.IntPtr cPtr, System.IntPtr in_state);
		public delegate bool MeasurementOperatorDelegate_10(System.IntPtr cPtr, System.IntPtr in_state);
		public delegate bool MeasurementOperatorDelegate_11(System.IntPtr cPtr, System.IntPtr in_state);
		public delegate HPS.Type MeasurementOperatorDelegate_12(System.IntPtr cPtr);
		public delegate void MeasurementOperatorDelegate_13(System.IntPtr cPtr, System.IntPtr in_that);
		public delegate bool MeasurementOperatorDelegate_14(System.IntPtr cPtr, System.IntPtr in_that);
		public delegate bool MeasurementOperatorDelegate_15(System.IntPtr cPtr, System.IntPtr in_state);
		public delegate bool MeasurementOperatorDelegate_16(System.IntPtr cPtr, System.IntPtr in_state);
		public delegate bool MeasurementOperatorDelegate_17(System.IntPtr cPtr, System.IntPtr in_state);
		public delegate bool MeasurementOperatorDelegate_18(System.IntPtr cPtr, System.IntPtr in_state);
		public delegate bool MeasurementOperatorDelegate_19(System.IntPtr cPtr, System.String in_text);
		public delegate bool MeasurementOperatorDelegate_20(System.IntPtr cPtr, System.IntPtr in_event);
		public delegate bool MeasurementOperatorDelegate_21(System.IntPtr cPtr, System.IntPtr in_state);
		public delegate HPS.Type MeasurementOperatorDelegate_22(System.IntPtr cPtr);
		public delegate bool MeasurementOperatorDelegate_23(System.IntPtr cPtr);
		public delegate void MeasurementOperatorDelegate_24(System.IntPtr cPtr);

		/// <summary>
		/// Overrides the base hook with this class's own value from
		/// HPS_MeasurementOperator_nondirector_classid.
		/// </summary>
		protected internal override System.IntPtr GetNonDirectorClassID() {
			return HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_nondirector_classid();
		}

		/// <summary>
		/// Managed wrapper for a native event that carries a view, a segment key, a measurement
		/// type and a value. Unlike the operator it keeps a single handle, cptr, which both method
		/// calls and deleteCptr use. Its constructors bind through rebind rather than setting
		/// handles directly.
		/// </summary>
		public class MeasurementEvent : Event {

			internal MeasurementEvent(System.IntPtr cPtr, bool cMemoryOwn)
				: base(cPtr, cMemoryOwn) {
			}

			protected internal override void deleteCptr() {
				// No zero check here. Dispose calls this only while cptr is non-zero and cMemOwn
				// is true.
				HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_MeasurementEvent_delete(cptr);
			}

			~MeasurementEvent() {
				Dispose();
			}

			/// <summary>
			/// Same release-once pattern as the operator's Dispose: ownership is cleared before
			/// deletion and cptr is zeroed afterwards.
			/// </summary>
			public override void Dispose() {
				lock(this) {
					if(cptr.Handle != System.IntPtr.Zero) {
						if(cMemOwn) {
							cMemOwn = false;
							deleteCptr();
						}
						cptr = new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero);
					}
					System.GC.SuppressFinalize(this);
					base.Dispose();
				}
			}

			/// <summary>
			/// Each property reads or writes one field of the native event on every access. No
			/// managed copy is kept between calls.
			/// </summary>
			public SegmentKey segment_key {
				set {
					HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_MeasurementEvent_segment_key_set(cptr, HPS.SegmentKey.getCPtr(value, false));
				}
				get {
					// The getter constructs a new SegmentKey, passes its pointer to the native
					// getter and returns that object, so each read gives a distinct wrapper.
					SegmentKey ret = new SegmentKey();
					HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_MeasurementEvent_segment_key_get(cptr, HPS.SegmentKey.getCPtr(ret, false));
					return ret;
				}
			}

			public MeasurementOperator.MeasurementType measurement_type {
				set {
					HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_MeasurementEvent_measurement_type_set(cptr, value);
				}
				get {
					// The enum comes back as its raw number, as in GetMeasurementType.
					return HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_MeasurementEvent_measurement_type_get(cptr);
				}
			}

			/// <summary>
			/// The value crosses as a single-precision float in both directions.
			/// </summary>
			public float measurement_value {
				set {
					HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_MeasurementEvent_measurement_value_set(cptr, value);
				}
				get {
					return HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_MeasurementEvent_measurement_value_get(cptr);
				}
			}

			public View view {
				set {
					HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_MeasurementEvent_view_set(cptr, HPS.View.getCPtr(value, false));
				}
				get {
					// Built like segment_key: a fresh View wrapper is handed to the native getter
					// and returned.
					View ret = new View();
					HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_MeasurementEvent_view_get(cptr, HPS.View.getCPtr(ret, false));
					return ret;
				}
			}

			/// <summary>
			/// rebind with true follows the native constructor, and DirectorConnect comes after it
			/// because it registers callbacks against cptr. The error check follows both steps.
			/// </summary>
			public MeasurementEvent() : this(System.IntPtr.Zero, false) {
				System.IntPtr cPtr = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_MeasurementEvent_MeasurementEvent_0();
				this.rebind(cPtr, true);
				DirectorConnect();
				if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
					throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
				}
			}

			/// <summary>
			/// Builds the event from all four fields at once. The view and segment key cross as
			/// pointers, and the type and value cross by value.
			/// </summary>
			public MeasurementEvent(View in_view, SegmentKey in_segment_key, MeasurementOperator.MeasurementType in_measurement_type, float in_measurement_value) : this(System.IntPtr.Zero, false) {
				System.IntPtr cPtr = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_MeasurementEvent_MeasurementEvent_1(HPS.View.getCPtr(in_view, false), HPS.SegmentKey.getCPtr(in_segment_key, false), in_measurement_type, in_measurement_value);
				this.rebind(cPtr, true);
				DirectorConnect();
				if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
					throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
				}
			}

			/// <summary>
			/// Builds a MeasurementEvent from a general Event through its pointer. A null source
			/// returns early and leaves the wrapper unbound, with no callbacks registered.
			/// </summary>
			public MeasurementEvent(Event in_event) : this(System.IntPtr.Zero, false) {
				if(in_event == null)
					return;
				System.IntPtr cPtr = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_MeasurementEvent_MeasurementEvent_2(HPS.Event.getCPtr(in_event, false));
				this.rebind(cPtr, true);
				DirectorConnect();
				if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
					throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
				}
			}

			/// <summary>
			/// Copy constructor with the same null rule: a null source leaves an unbound wrapper
			/// that owns nothing.
			/// </summary>
			public MeasurementEvent(MeasurementOperator.MeasurementEvent in_that) : this(System.IntPtr.Zero, false) {
				if(in_that == null)
					return;
				System.IntPtr cPtr = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_MeasurementEvent_MeasurementEvent_3(HPS.Event.getCPtr(in_that, false));
				this.rebind(cPtr, true);
				DirectorConnect();
				if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
					throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
				}
			}

			/// <summary>
			/// Exact-type instances use the plain native clone and subclasses the Explicit one.
			/// Either way the result is wrapped as a plain MeasurementEvent built with true, so
			/// cloning a subclass instance here does not produce the subclass type.
			/// </summary>
			public override Event Clone() {
				Event ret;
				if(this.GetType() == typeof(MeasurementOperator.MeasurementEvent))
					ret = new MeasurementOperator.MeasurementEvent(HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_MeasurementEvent_Clone(cptr), true);
				else
					ret = new MeasurementOperator.MeasurementEvent(HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_MeasurementEvent_ExplicitClone(cptr), true);
				if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
					throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
				}
				return ret;
			}

			/// <summary>
			/// Held in fields for the same reachability reason as the operator's callback slots.
			/// All four stay null for exact-type instances.
			/// </summary>
			private MeasurementOperator.MeasurementEvent.MeasurementEventDelegate_0 hpsDelegate0 = null;
			private MeasurementOperator.MeasurementEvent.MeasurementEventDelegate_1 hpsDelegate1 = null;
			private MeasurementOperator.MeasurementEvent.MeasurementEventDelegate_2 hpsDelegate2 = null;
			private Event.DtorDelegate hpsDtorDelegate = null;

			private void DirectorConnect() {
				if(IsUserDerived()) {
					if(DerivedClassHasMethod("Clone", methodTypes0))
						hpsDelegate0 = new MeasurementOperator.MeasurementEvent.MeasurementEventDelegate_0(Director0);
					if(DerivedClassHasMethod("Drop", methodTypes1))
						hpsDelegate1 = new MeasurementOperator.MeasurementEvent.MeasurementEventDelegate_1(Director1);
					if(DerivedClassHasMethod("Freshen", methodTypes2))
						hpsDelegate2 = new MeasurementOperator.MeasurementEvent.MeasurementEventDelegate_2(Director2);
					// The destructor callback is created only for subclass instances, together
					// with any overrides found.
					hpsDtorDelegate = new Event.DtorDelegate(Event.DtorCallback);
				}
				// Registration runs for every instance, passing null for each slot that was not
				// set.
				HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_MeasurementEvent_RegisterCallbacks(cptr, hpsDtorDelegate, hpsDelegate0, hpsDelegate1, hpsDelegate2);
			}

			protected override bool IsUserDerived() {
				// IsSubclassOf excludes MeasurementEvent itself, so only proper subclasses count
				// as user-derived.
				return (this.GetType().IsSubclassOf(typeof(MeasurementOperator.MeasurementEvent)));
			}

			protected override bool DerivedClassHasMethod(string methodName, System.Type[] methodTypes) {
				// Same lookup as the operator's version, with MeasurementEvent as the boundary
				// class.
				System.Reflection.MethodInfo method = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, methodTypes, null);
				return method.DeclaringType.IsSubclassOf(typeof(MeasurementOperator.MeasurementEvent));
			}

			private static System.Type[] methodTypes0 = { };
			/// <summary>
			/// Runs the managed Clone override, takes the clone's pointer with getCPtr(ret, true),
			/// and passes the clone to Event.StoreCachedObject before returning the pointer. An
			/// override must return a MeasurementEvent or subclass, or the cast throws
			/// InvalidCastException.
			/// </summary>
			[MonoPInvokeCallback(typeof(MeasurementEventDelegate_0))]
			private static System.IntPtr Director0(System.IntPtr cPtr) {
				MeasurementOperator.MeasurementEvent obj = (MeasurementOperator.MeasurementEvent)Event.FindCachedObject(cPtr);
				MeasurementOperator.MeasurementEvent ret = (MeasurementOperator.MeasurementEvent)obj.Clone();
				System.IntPtr retCptr = Event.getCPtr(ret, true).Handle;
				Event.StoreCachedObject(ret);
				return retCptr;
			}

			private static System.Type[] methodTypes1 = { typeof(Event) };
			[MonoPInvokeCallback(typeof(MeasurementEventDelegate_1))]
			private static bool Director1(System.IntPtr cPtr, System.IntPtr in_that_event) {
				MeasurementOperator.MeasurementEvent obj = (MeasurementOperator.MeasurementEvent)Event.FindCachedObject(cPtr);
				// The other event is obtained through Event.NewCachedObject with false, not
				// wrapped as a fresh MeasurementEvent.
				bool ret = obj.Drop(Event.NewCachedObject(in_that_event, false));
				return ret;
			}

			private static System.Type[] methodTypes2 = { };
			[MonoPInvokeCallback(typeof(MeasurementEventDelegate_2))]
			private static System.IntPtr Director2(System.IntPtr cPtr) {
				MeasurementOperator.MeasurementEvent obj = (MeasurementOperator.MeasurementEvent)Event.FindCachedObject(cPtr);
				// The pointer Freshen returns goes back to native code unchanged.
				System.IntPtr ret = obj.Freshen();
				return ret;
			}

			/// <summary>
			/// Callback signatures for Clone, Drop and Freshen, in the order RegisterCallbacks
			/// receives them after the destructor delegate.
			/// </summary>
			public delegate System.IntPtr MeasurementEventDelegate_0(System.IntPtr cPtr);
			public delegate bool MeasurementEventDelegate_1(System.IntPtr cPtr, System.IntPtr in_that_event);
			public delegate System.IntPtr MeasurementEventDelegate_2(System.IntPtr cPtr);

			/// <summary>
			/// Supplies this nested class's own value from
			/// HPS_MeasurementOperator_MeasurementEvent_nondirector_classid.
			/// </summary>
			protected internal override System.IntPtr GetNonDirectorClassID() {
				return HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_MeasurementEvent_nondirector_classid();
			}

		} // MeasurementEvent

		/// <summary>
		/// Values cross the native boundary as their numbers, so each explicit value must stay as
		/// written. Renumbering or reordering the members would change what the native side
		/// receives.
		/// </summary>
		public enum MeasurementType {
			PointToPoint=0,
			Line=1,
			Angle=2,
			Area=3,
			Distance=4,
			EdgeAndRadius=5}

		;

		/// <summary>
		/// Argument to GetHintSegment. It follows the same numbering rule, so Snapped, Valid and
		/// Invalid arrive as 0, 1 and 2.
		/// </summary>
		public enum SelectionHint {
			Snapped=0,
			Valid=1,
			Invalid=2}

		;

		/// <summary>
		/// Used by SetLineMeasurementPosition and GetLineMeasurementPosition, with the same fixed
		/// numbering.
		/// </summary>
		public enum LineMeasurementPosition {
			LastPoint=0,
			FirstPoint=1,
			MidPoint=2}

		;

		/// <summary>
		/// Used by SetDistanceMeasurementReference and GetDistanceMeasurementReference.
		/// </summary>
		public enum DistanceMeasurementReference {
			Entity=0,
			Body=1}

		;

	} // MeasurementOperator

} // HPS
