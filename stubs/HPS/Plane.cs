// Stand-in for HPS.Plane: the plane a*x + b*y + c*z + d = 0.
using System;

namespace HPS
{
	[Serializable]
	public struct Plane
	{
		public float a, b, c, d;

		public Plane(float in_a, float in_b, float in_c, float in_d) { a = in_a; b = in_b; c = in_c; d = in_d; }

		/// <summary>The plane through in_point with normal in_normal.</summary>
		public Plane(Vector in_normal, Point in_point)
		{
			Vector n = in_normal;
			n.Normalize();
			a = n.x; b = n.y; c = n.z;
			d = -(a * in_point.x + b * in_point.y + c * in_point.z);
		}

		/// <summary>Where the line through p1 and p2 meets the plane; p1 when the line is parallel to it.</summary>
		public Point IntersectLineSegment2(Point p1, Point p2)
		{
			float s1 = a * p1.x + b * p1.y + c * p1.z + d;
			float s2 = a * p2.x + b * p2.y + c * p2.z + d;
			if (Math.Abs(s1 - s2) < 1e-12f)
				return p1;
			float t = s1 / (s1 - s2);
			return p1 + (p2 - p1) * t;
		}
	}
}
