// Stand-in for HPS.Object, the base of the renderer's wrapper classes (handle, ownership, type, class id).
using System;
using System.Runtime.InteropServices;

namespace HPS
{
	[Serializable]
	public class Object : IDisposable
	{
		[NonSerialized]
		protected HandleRef cptr;
		[NonSerialized]
		protected bool cMemOwn;
		[NonSerialized]
		private object impl;

		internal Object(IntPtr cPtr, bool cMemoryOwn)
		{
			cptr = new HandleRef(this, cPtr);
			cMemOwn = cMemoryOwn;
		}

		internal Object(object target) { impl = target; }

		/// <summary>The native object behind this wrapper.</summary>
		internal object Impl
		{
			get { return cptr.Handle != IntPtr.Zero ? Native.Get(cptr.Handle) : impl; }
		}

		internal static HandleRef getCPtr(Object obj, bool take_ownership)
		{
			if (obj == null)
				return new HandleRef(null, IntPtr.Zero);
			if (obj.cptr.Handle == IntPtr.Zero && obj.impl != null)
				obj.cptr = new HandleRef(obj, Native.Add(obj.impl));
			if (take_ownership)
				obj.cMemOwn = false;
			return obj.cptr;
		}

		/// <summary>Points the wrapper at another native object.</summary>
		internal void rebind(IntPtr cPtr, bool cMemoryOwn)
		{
			cptr = new HandleRef(this, cPtr);
			cMemOwn = cMemoryOwn;
		}

		protected internal virtual void deleteCptr()
		{
			Native.Remove(cptr.Handle);
		}

		public virtual void Dispose()
		{
			lock (this)
			{
				// Unlike SWIG-generated wrappers, which set the handle to zero here, this stub
				// keeps it, so Impl still looks it up in Native after disposal; cMemOwn alone
				// stops a second delete.
				if (cptr.Handle != IntPtr.Zero && cMemOwn)
				{
					cMemOwn = false;
					deleteCptr();
				}
				GC.SuppressFinalize(this);
			}
		}

		protected internal virtual IntPtr GetNonDirectorClassID()
		{
			return Native.ClassId(Impl?.GetType() ?? GetType());
		}

		public static IntPtr ClassID<T>() where T : Object, new()
		{
			return new T().GetNonDirectorClassID();
		}

		public virtual HPS.Type Type() { return HPS.Type.None; }

		public virtual HPS.Type ObjectType() { return Type(); }

		public virtual bool Empty() { return Impl == null; }

		public virtual void Reset() { impl = null; cptr = new HandleRef(this, IntPtr.Zero); }
	}
}
