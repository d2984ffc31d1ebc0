// Stand-in for HPS.InternalString: a string the renderer hands back through a handle.
using System;

namespace HPS
{
	internal class InternalString : Object
	{
		internal InternalString(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }

		public override string ToString() { return Impl as string ?? ""; }
	}
}
