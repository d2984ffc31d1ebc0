// Stand-in for HPS.Database: creates root segments and portfolios, owns the event dispatcher, reports memory.
using System;

namespace HPS
{
	public static class Database
	{
		private static readonly EventDispatcher dispatcher = new EventDispatcher();

		public static SegmentKey CreateRootSegment() { return new SegmentKey(new Node(HPS.Type.SegmentKey, null)); }

		public static PortfolioKey CreatePortfolio() { return new PortfolioKey(new Node(HPS.Type.PortfolioKey, null)); }

		public static EventDispatcher GetEventDispatcher() { return dispatcher; }

		/// <summary>Gives back the memory of deleted objects.</summary>
		public static void RelinquishMemory()
		{
			GC.Collect();
			GC.WaitForPendingFinalizers();
		}

		public static void ShowMemoryUsage(out ulong out_allocated, out ulong out_used)
		{
			out_used = (ulong)GC.GetTotalMemory(false);
			out_allocated = (ulong)System.Diagnostics.Process.GetCurrentProcess().PrivateMemorySize64;
		}
	}
}
