// Stand-in for the HPS renderer's native object table: the handles (IntPtr) that wrappers carry map to the objects they stand for.
using System;
using System.Collections.Generic;

namespace HPS
{
	internal static class Native
	{
		private static readonly Dictionary<IntPtr, object> table = new Dictionary<IntPtr, object>();
		private static readonly Dictionary<System.Type, IntPtr> classIds = new Dictionary<System.Type, IntPtr>();
		private static long next;

		internal static IntPtr Add(object target)
		{
			lock (table)
			{
				IntPtr handle = new IntPtr(++next);
				table[handle] = target;
				return handle;
			}
		}

		internal static object Get(IntPtr handle)
		{
			lock (table)
				return table.TryGetValue(handle, out object o) ? o : null;
		}

		internal static void Remove(IntPtr handle)
		{
			lock (table)
				table.Remove(handle);
		}

		/// <summary>One id per kind of native object, as the renderer's class ids are.</summary>
		internal static IntPtr ClassId(System.Type kind)
		{
			lock (classIds)
			{
				if (!classIds.TryGetValue(kind, out IntPtr id))
					classIds[kind] = id = new IntPtr(classIds.Count + 1);
				return id;
			}
		}
	}

	/// <summary>A native-side slot a wrapper points at; the renderer fills it (keys, views).</summary>
	internal sealed class Ref
	{
		internal object Target;
		internal Ref(object target) { Target = target; }
	}
}
