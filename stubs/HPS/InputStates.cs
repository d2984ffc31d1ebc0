// Stand-in for HPS.KeyboardState, HPS.TouchState and HPS.TimerTickEvent: input the renderer hands to operators.
using System;

namespace HPS
{
	public class KeyboardState : Object
	{
		internal KeyboardState(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
	}

	public class TouchState : Object
	{
		internal TouchState(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
	}

	public class TimerTickEvent : Event
	{
		internal TimerTickEvent(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
	}
}
