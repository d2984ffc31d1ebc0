// Stand-in for HPS.WindowPoint: a point in window space (x, y in -1..1).
using System;

namespace HPS
{
	[Serializable]
	public struct WindowPoint
	{
		public float x, y, z;

		public WindowPoint(float in_x, float in_y, float in_z = 0) { x = in_x; y = in_y; z = in_z; }
	}
}
