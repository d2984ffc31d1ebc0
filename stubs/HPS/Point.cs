// Stand-in for HPS.Point: a 3-D point.
using System;

namespace HPS
{
	[Serializable]
	public struct Point
	{
		public float x, y, z;

		public Point(float in_x, float in_y, float in_z) { x = in_x; y = in_y; z = in_z; }

		public Point(Point in_that) : this(in_that.x, in_that.y, in_that.z) { }

		public static Point Midpoint(Point a, Point b) { return new Point((a.x + b.x) / 2, (a.y + b.y) / 2, (a.z + b.z) / 2); }

		public static Vector operator -(Point a, Point b) { return new Vector(a.x - b.x, a.y - b.y, a.z - b.z); }

		public static Point operator +(Point a, Vector b) { return new Point(a.x + b.x, a.y + b.y, a.z + b.z); }

		public static Point operator -(Point a, Vector b) { return new Point(a.x - b.x, a.y - b.y, a.z - b.z); }

		public static Point operator *(Point a, float s) { return new Point(a.x * s, a.y * s, a.z * s); }

		public static Point operator /(Point a, float s) { return new Point(a.x / s, a.y / s, a.z / s); }

		public static bool operator ==(Point a, Point b) { return a.x == b.x && a.y == b.y && a.z == b.z; }

		public static bool operator !=(Point a, Point b) { return !(a == b); }

		public override bool Equals(object obj) { return obj is Point p && this == p; }

		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 1) ^ (z.GetHashCode() << 2); }

		public static explicit operator Point(WorldPoint p) { return new Point(p.x, p.y, p.z); }

		public static explicit operator Point(WindowPoint p) { return new Point(p.x, p.y, p.z); }
	}
}
