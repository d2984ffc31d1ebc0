// Stand-in for HPS.WorldPoint: a point in world space.
using System;

namespace HPS
{
	[Serializable]
	public struct WorldPoint
	{
		public float x, y, z;

		public WorldPoint(Point p) { x = p.x; y = p.y; z = p.z; }
	}
}
