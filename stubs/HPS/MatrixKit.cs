// Stand-in for HPS.MatrixKit: a 4x4 transform (row-vector convention, translation in elements 12..14).
using System;

namespace HPS
{
	[Serializable]
	public class MatrixKit : Kit
	{
		private float[] m = Identity();

		public MatrixKit() { }

		public MatrixKit(float[] in_elements) { SetElements(in_elements); }

		public MatrixKit(MatrixKit in_that) { m = (float[])in_that.m.Clone(); }

		private static float[] Identity() { return new float[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 }; }

		public static MatrixKit GetDefault() { return new MatrixKit(); }

		internal MatrixKit Copy() { return (MatrixKit)CopyKit(); }

		protected override void DeepenCopy() { m = (float[])m.Clone(); }

		public MatrixKit SetElements(float[] in_elements)
		{
			float[] e = Identity();
			Array.Copy(in_elements, e, Math.Min(16, in_elements.Length));
			m = e;
			return this;
		}

		public bool ShowElements(out float[] out_elements)
		{
			out_elements = (float[])m.Clone();
			return true;
		}

		public override void Reset() { m = Identity(); }

		/// <summary>this * in_right: this transform first, then in_right.</summary>
		public MatrixKit Multiply(MatrixKit in_right)
		{
			float[] r = new float[16];
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++)
				{
					float s = 0;
					for (int k = 0; k < 4; k++)
						s += m[i * 4 + k] * in_right.m[k * 4 + j];
					r[i * 4 + j] = s;
				}
			return new MatrixKit(r);
		}

		private MatrixKit Append(MatrixKit next)
		{
			m = Multiply(next).m;
			return this;
		}

		public MatrixKit Translate(float in_x, float in_y, float in_z)
		{
			var t = new MatrixKit();
			t.m[12] = in_x; t.m[13] = in_y; t.m[14] = in_z;
			return Append(t);
		}

		public MatrixKit Scale(float in_x, float in_y, float in_z)
		{
			var s = new MatrixKit();
			s.m[0] = in_x; s.m[5] = in_y; s.m[10] = in_z;
			return Append(s);
		}

		/// <summary>Rotates by in_degrees about the axis through the origin.</summary>
		public MatrixKit RotateOffAxis(Vector in_axis, float in_degrees)
		{
			Vector a = in_axis;
			a.Normalize();
			double t = in_degrees * Math.PI / 180, c = Math.Cos(t), s = Math.Sin(t), C = 1 - c;
			var r = new MatrixKit();
			// row-vector form: the transpose of the column-vector rotation matrix
			r.m[0] = (float)(c + a.x * a.x * C); r.m[1] = (float)(a.x * a.y * C + a.z * s); r.m[2] = (float)(a.x * a.z * C - a.y * s);
			r.m[4] = (float)(a.y * a.x * C - a.z * s); r.m[5] = (float)(c + a.y * a.y * C); r.m[6] = (float)(a.y * a.z * C + a.x * s);
			r.m[8] = (float)(a.z * a.x * C + a.y * s); r.m[9] = (float)(a.z * a.y * C - a.x * s); r.m[10] = (float)(c + a.z * a.z * C);
			return Append(r);
		}

		/// <summary>The inverse transform (general 4x4 inverse).</summary>
		public MatrixKit Invert()
		{
			double[] a = new double[16], inv = new double[16];
			for (int i = 0; i < 16; i++) a[i] = m[i];
			inv[0] = a[5] * a[10] * a[15] - a[5] * a[11] * a[14] - a[9] * a[6] * a[15] + a[9] * a[7] * a[14] + a[13] * a[6] * a[11] - a[13] * a[7] * a[10];
			inv[4] = -a[4] * a[10] * a[15] + a[4] * a[11] * a[14] + a[8] * a[6] * a[15] - a[8] * a[7] * a[14] - a[12] * a[6] * a[11] + a[12] * a[7] * a[10];
			inv[8] = a[4] * a[9] * a[15] - a[4] * a[11] * a[13] - a[8] * a[5] * a[15] + a[8] * a[7] * a[13] + a[12] * a[5] * a[11] - a[12] * a[7] * a[9];
			inv[12] = -a[4] * a[9] * a[14] + a[4] * a[10] * a[13] + a[8] * a[5] * a[14] - a[8] * a[6] * a[13] - a[12] * a[5] * a[10] + a[12] * a[6] * a[9];
			inv[1] = -a[1] * a[10] * a[15] + a[1] * a[11] * a[14] + a[9] * a[2] * a[15] - a[9] * a[3] * a[14] - a[13] * a[2] * a[11] + a[13] * a[3] * a[10];
			inv[5] = a[0] * a[10] * a[15] - a[0] * a[11] * a[14] - a[8] * a[2] * a[15] + a[8] * a[3] * a[14] + a[12] * a[2] * a[11] - a[12] * a[3] * a[10];
			inv[9] = -a[0] * a[9] * a[15] + a[0] * a[11] * a[13] + a[8] * a[1] * a[15] - a[8] * a[3] * a[13] - a[12] * a[1] * a[11] + a[12] * a[3] * a[9];
			inv[13] = a[0] * a[9] * a[14] - a[0] * a[10] * a[13] - a[8] * a[1] * a[14] + a[8] * a[2] * a[13] + a[12] * a[1] * a[10] - a[12] * a[2] * a[9];
			inv[2] = a[1] * a[6] * a[15] - a[1] * a[7] * a[14] - a[5] * a[2] * a[15] + a[5] * a[3] * a[14] + a[13] * a[2] * a[7] - a[13] * a[3] * a[6];
			inv[6] = -a[0] * a[6] * a[15] + a[0] * a[7] * a[14] + a[4] * a[2] * a[15] - a[4] * a[3] * a[14] - a[12] * a[2] * a[7] + a[12] * a[3] * a[6];
			inv[10] = a[0] * a[5] * a[15] - a[0] * a[7] * a[13] - a[4] * a[1] * a[15] + a[4] * a[3] * a[13] + a[12] * a[1] * a[7] - a[12] * a[3] * a[5];
			inv[14] = -a[0] * a[5] * a[14] + a[0] * a[6] * a[13] + a[4] * a[1] * a[14] - a[4] * a[2] * a[13] - a[12] * a[1] * a[6] + a[12] * a[2] * a[5];
			inv[3] = -a[1] * a[6] * a[11] + a[1] * a[7] * a[10] + a[5] * a[2] * a[11] - a[5] * a[3] * a[10] - a[9] * a[2] * a[7] + a[9] * a[3] * a[6];
			inv[7] = a[0] * a[6] * a[11] - a[0] * a[7] * a[10] - a[4] * a[2] * a[11] + a[4] * a[3] * a[10] + a[8] * a[2] * a[7] - a[8] * a[3] * a[6];
			inv[11] = -a[0] * a[5] * a[11] + a[0] * a[7] * a[9] + a[4] * a[1] * a[11] - a[4] * a[3] * a[9] - a[8] * a[1] * a[7] + a[8] * a[3] * a[5];
			inv[15] = a[0] * a[5] * a[10] - a[0] * a[6] * a[9] - a[4] * a[1] * a[10] + a[4] * a[2] * a[9] + a[8] * a[1] * a[6] - a[8] * a[2] * a[5];
			double det = a[0] * inv[0] + a[1] * inv[4] + a[2] * inv[8] + a[3] * inv[12];
			if (Math.Abs(det) < 1e-30)
				throw new InvalidOperationException("The matrix is singular and has no inverse.");
			float[] r = new float[16];
			for (int i = 0; i < 16; i++) r[i] = (float)(inv[i] / det);
			return new MatrixKit(r);
		}

		public Point Transform(Point p)
		{
			float w = p.x * m[3] + p.y * m[7] + p.z * m[11] + m[15];
			if (w == 0) w = 1;
			return new Point((p.x * m[0] + p.y * m[4] + p.z * m[8] + m[12]) / w, (p.x * m[1] + p.y * m[5] + p.z * m[9] + m[13]) / w, (p.x * m[2] + p.y * m[6] + p.z * m[10] + m[14]) / w);
		}

		public Point[] Transform(Point[] in_points) { return Array.ConvertAll(in_points, Transform); }

		public Vector[] Transform(Vector[] in_vectors) { return Array.ConvertAll(in_vectors, Transform); }

		/// <summary>The vector turned and scaled (not moved).</summary>
		public Vector Transform(Vector v)
		{
			return new Vector(v.x * m[0] + v.y * m[4] + v.z * m[8], v.x * m[1] + v.y * m[5] + v.z * m[9], v.x * m[2] + v.y * m[6] + v.z * m[10]);
		}

		/// <summary>The plane through the transformed points of the plane.</summary>
		public Plane Transform(Plane p)
		{
			Vector n = new Vector(p.a, p.b, p.c);
			double len2 = n.LengthSquared();
			Point on = len2 > 0 ? new Point((float)(-p.d * p.a / len2), (float)(-p.d * p.b / len2), (float)(-p.d * p.c / len2)) : new Point();
			Vector tn = Invert().TransposedTransform(n);
			return new Plane(tn, Transform(on));
		}

		private Vector TransposedTransform(Vector v)
		{
			return new Vector(v.x * m[0] + v.y * m[1] + v.z * m[2], v.x * m[4] + v.y * m[5] + v.z * m[6], v.x * m[8] + v.y * m[9] + v.z * m[10]);
		}

		/// <summary>Splits the transform into translation, scale and rotation.</summary>
		public void Decompose(ref Vector out_translation, ref Vector out_scale, ref Quaternion out_rotation)
		{
			out_translation = new Vector(m[12], m[13], m[14]);
			Vector r0 = new Vector(m[0], m[1], m[2]), r1 = new Vector(m[4], m[5], m[6]), r2 = new Vector(m[8], m[9], m[10]);
			out_scale = new Vector((float)r0.Length(), (float)r1.Length(), (float)r2.Length());
			if (out_scale.x != 0) r0 = r0 / out_scale.x;
			if (out_scale.y != 0) r1 = r1 / out_scale.y;
			if (out_scale.z != 0) r2 = r2 / out_scale.z;
			// as a column-vector rotation R[i][j] = rj[i]
			double R00 = r0.x, R11 = r1.y, R22 = r2.z, R21 = r1.z, R12 = r2.y, R02 = r2.x, R20 = r0.z, R10 = r0.y, R01 = r1.x;
			double w, x, y, z, trace = R00 + R11 + R22;
			if (trace > 0)
			{
				double s = 0.5 / Math.Sqrt(trace + 1);
				w = 0.25 / s; x = (R21 - R12) * s; y = (R02 - R20) * s; z = (R10 - R01) * s;
			}
			else if (R00 > R11 && R00 > R22)
			{
				double s = 2 * Math.Sqrt(1 + R00 - R11 - R22);
				w = (R21 - R12) / s; x = 0.25 * s; y = (R01 + R10) / s; z = (R02 + R20) / s;
			}
			else if (R11 > R22)
			{
				double s = 2 * Math.Sqrt(1 + R11 - R00 - R22);
				w = (R02 - R20) / s; x = (R01 + R10) / s; y = 0.25 * s; z = (R12 + R21) / s;
			}
			else
			{
				double s = 2 * Math.Sqrt(1 + R22 - R00 - R11);
				w = (R10 - R01) / s; x = (R02 + R20) / s; y = (R12 + R21) / s; z = 0.25 * s;
			}
			out_rotation = new Quaternion((float)w, (float)x, (float)y, (float)z);
		}
	}
}
