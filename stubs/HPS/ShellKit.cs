// Stand-in for HPS.ShellKit: the points, face list and per-vertex / per-face attributes of a shell.
using System;
using System.Collections.Generic;
using System.Linq;

namespace HPS
{
	[Serializable]
	public class ShellKit : Kit
	{
		internal List<Point> Points = new List<Point>();
		internal int[] Facelist = new int[0];
		/// <summary>Per-vertex attributes, index-aligned with Points (null entries are unset).</summary>
		internal List<RGBColor?> VertexRGB;
		internal List<float?> VertexIndexColor;
		internal List<Vector?> VertexNormal;
		internal List<bool?> VertexVisibility;
		/// <summary>Per-face attributes by face index.</summary>
		internal Dictionary<ulong, RGBColor> FaceRGB = new Dictionary<ulong, RGBColor>();
		internal Dictionary<ulong, float> FaceIndexColor = new Dictionary<ulong, float>();
		internal Dictionary<ulong, Vector> FaceNormal = new Dictionary<ulong, Vector>();

		public ShellKit() { }

		internal ShellKit Copy() { return (ShellKit)CopyKit(); }

		protected override void DeepenCopy()
		{
			Points = Kits.Copy(Points);
			Facelist = Kits.Copy(Facelist);
			VertexRGB = Kits.Copy(VertexRGB);
			VertexIndexColor = Kits.Copy(VertexIndexColor);
			VertexNormal = Kits.Copy(VertexNormal);
			VertexVisibility = Kits.Copy(VertexVisibility);
			FaceRGB = new Dictionary<ulong, RGBColor>(FaceRGB);
			FaceIndexColor = new Dictionary<ulong, float>(FaceIndexColor);
			FaceNormal = new Dictionary<ulong, Vector>(FaceNormal);
		}

		public ShellKit SetPoints(Point[] in_points)
		{
			Points = new List<Point>(in_points ?? new Point[0]);
			VertexRGB = null;
			VertexIndexColor = null;
			VertexNormal = null;
			VertexVisibility = null;
			return this;
		}

		public ShellKit SetFacelist(int[] in_facelist)
		{
			Facelist = Kits.Copy(in_facelist) ?? new int[0];
			return this;
		}

		public ShellKit SetVertexNormalsByRange(int in_start, Vector[] in_normals)
		{
			SetRange(ref VertexNormal, in_start, in_normals.Select(v => (Vector?)v));
			return this;
		}

		public ShellKit SetFaceNormalsByRange(int in_start, Vector[] in_normals)
		{
			for (int i = 0; i < in_normals.Length; i++)
				FaceNormal[(ulong)(in_start + i)] = in_normals[i];
			return this;
		}

		/// <summary>Writes values into a per-vertex list from in_start on, creating the list when first used.</summary>
		internal void SetRange<T>(ref List<T> list, long in_start, IEnumerable<T> values)
		{
			if (list == null)
				list = Enumerable.Repeat(default(T), Points.Count).ToList();
			long i = in_start;
			foreach (T v in values)
			{
				if (i < 0 || i >= list.Count)
					throw new IndexOutOfRangeException("Vertex index " + i + " is outside the shell's " + list.Count + " points.");
				list[(int)i++] = v;
			}
		}

		/// <summary>The faces of the face list: each entry lists the vertex indices of one face (holes are kept with their face).</summary>
		internal List<int[]> Faces()
		{
			var faces = new List<int[]>();
			for (int i = 0; i < Facelist.Length;)
			{
				int n = Math.Abs(Facelist[i]);
				int[] f = new int[n];
				Array.Copy(Facelist, i + 1, f, 0, Math.Min(n, Facelist.Length - i - 1));
				if (Facelist[i] < 0 && faces.Count > 0)
					faces[faces.Count - 1] = faces[faces.Count - 1].Concat(f).ToArray();
				else
					faces.Add(f);
				i += n + 1;
			}
			return faces;
		}

		internal Vector FaceNormalOf(int[] face)
		{
			if (face.Length < 3)
				return Vector.Zero();
			Vector n = Vector.Zero();
			Point p0 = Points[face[0]];
			for (int i = 1; i + 1 < face.Length; i++)
				n = n + (Points[face[i]] - p0).Cross(Points[face[i + 1]] - p0);
			return n.Normalize();
		}
	}
}
