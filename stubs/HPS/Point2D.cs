// Stand-in for HPS.Point2D: a 2-D point.
using System;

namespace HPS
{
	[Serializable]
	public struct Point2D
	{
		public float x, y;

		public Point2D(float in_x, float in_y) { x = in_x; y = in_y; }
	}
}
