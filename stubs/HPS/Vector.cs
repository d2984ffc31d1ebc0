// Stand-in for HPS.Vector: a 3-D vector with the usual vector arithmetic.
using System;

namespace HPS
{
	[Serializable]
	public struct Vector
	{
		public float x, y, z;

		public Vector(float in_x, float in_y, float in_z) { x = in_x; y = in_y; z = in_z; }

		public Vector(Vector in_that) : this(in_that.x, in_that.y, in_that.z) { }

		public Vector(Point in_point) : this(in_point.x, in_point.y, in_point.z) { }

		/// <summary>The plane's normal.</summary>
		public Vector(Plane in_plane) : this(in_plane.a, in_plane.b, in_plane.c) { }

		public static Vector Zero() { return new Vector(0, 0, 0); }

		public static Vector XAxis() { return new Vector(1, 0, 0); }

		public static Vector YAxis() { return new Vector(0, 1, 0); }

		public static Vector ZAxis() { return new Vector(0, 0, 1); }

		public double Length() { return Math.Sqrt(LengthSquared()); }

		public double LengthSquared() { return (double)x * x + (double)y * y + (double)z * z; }

		public Vector Normalize()
		{
			double len = Length();
			if (len > 0)
			{
				x = (float)(x / len);
				y = (float)(y / len);
				z = (float)(z / len);
			}
			return this;
		}

		/// <summary>Normalizes unless the length is below in_epsilon; then it stays as is (or becomes zero when in_return_zero_on_failure).</summary>
		public Vector Normalize(bool in_return_zero_on_failure, float in_epsilon)
		{
			if (Length() < in_epsilon)
			{
				if (in_return_zero_on_failure)
					x = y = z = 0;
				return this;
			}
			return Normalize();
		}

		public float Dot(Vector v) { return x * v.x + y * v.y + z * v.z; }

		public Vector Cross(Vector v) { return new Vector(y * v.z - z * v.y, z * v.x - x * v.z, x * v.y - y * v.x); }

		public static Vector operator +(Vector a, Vector b) { return new Vector(a.x + b.x, a.y + b.y, a.z + b.z); }

		public static Vector operator -(Vector a, Vector b) { return new Vector(a.x - b.x, a.y - b.y, a.z - b.z); }

		public static Vector operator *(Vector a, float s) { return new Vector(a.x * s, a.y * s, a.z * s); }

		public static Vector operator *(float s, Vector a) { return a * s; }

		public static Vector operator /(Vector a, float s) { return new Vector(a.x / s, a.y / s, a.z / s); }
	}
}
