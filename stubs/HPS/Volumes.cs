// Stand-in for HPS.Rectangle, HPS.SimpleSphere and HPS.SimpleCuboid: areas and volumes used for selection.
using System;

namespace HPS
{
	[Serializable]
	public struct Rectangle
	{
		internal float left, right, bottom, top;

		public Rectangle(float in_left, float in_right, float in_bottom, float in_top) { left = in_left; right = in_right; bottom = in_bottom; top = in_top; }

		internal bool Contains(float px, float py)
		{
			return px >= Math.Min(left, right) && px <= Math.Max(left, right) && py >= Math.Min(bottom, top) && py <= Math.Max(bottom, top);
		}
	}

	[Serializable]
	public struct SimpleSphere
	{
		internal Point center;
		internal float radius;

		public SimpleSphere(Point in_center, float in_radius) { center = in_center; radius = in_radius; }
	}

	[Serializable]
	public struct SimpleCuboid
	{
		internal Point min, max;

		public SimpleCuboid(Point in_min, Point in_max) { min = in_min; max = in_max; }

		/// <summary>The box around the sphere.</summary>
		public SimpleCuboid(SimpleSphere in_sphere)
		{
			Vector r = new Vector(in_sphere.radius, in_sphere.radius, in_sphere.radius);
			min = in_sphere.center - r;
			max = in_sphere.center + r;
		}

		internal bool Contains(Point p)
		{
			return p.x >= Math.Min(min.x, max.x) && p.x <= Math.Max(min.x, max.x) && p.y >= Math.Min(min.y, max.y) && p.y <= Math.Max(min.y, max.y) && p.z >= Math.Min(min.z, max.z) && p.z <= Math.Max(min.z, max.z);
		}
	}
}
