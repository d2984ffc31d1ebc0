// Stand-in for HPS.ShellKey: a shell in the scene; its points, faces, colours, normals and visibilities are kept and handed back.
using System;
using System.Collections.Generic;
using System.Linq;

namespace HPS
{
	public class ShellKey : GeometryKey
	{
		internal ShellKey(Node node) : base(node) { }

		public ShellKey() { }

		public ShellKey(Key in_that) : base(in_that) { }

		private ShellKit Kit { get { return Must.Data as ShellKit ?? throw new InvalidOperationException("The key is not a shell."); } }

		public ulong GetPointCount() { return (ulong)Kit.Points.Count; }

		public ulong GetFaceCount() { return (ulong)Kit.Faces().Count; }

		public ShellKey SetPoints(Point[] in_points)
		{
			Kit.SetPoints(in_points);
			return this;
		}

		public bool ShowPoints(out Point[] out_points)
		{
			out_points = Kit.Points.ToArray();
			return out_points.Length > 0;
		}

		public bool ShowPointsByList(ulong[] in_vertices, ref Point[] out_points)
		{
			var k = Kit;
			out_points = in_vertices.Select(v => k.Points[(int)v]).ToArray();
			return out_points.Length > 0;
		}

		public bool ShowFacelist(out int[] out_facelist)
		{
			out_facelist = (int[])Kit.Facelist.Clone();
			return out_facelist.Length > 0;
		}

		/// <summary>Inserts points at in_offset; the face list's indices at or after it move up.</summary>
		public ShellKey EditPointsByInsertion(ulong in_offset, Point[] in_points)
		{
			var k = Kit;
			int at = (int)in_offset, n = in_points.Length;
			k.Points.InsertRange(at, in_points);
			k.VertexRGB?.InsertRange(at, new RGBColor?[n]);
			k.VertexIndexColor?.InsertRange(at, new float?[n]);
			k.VertexNormal?.InsertRange(at, new Vector?[n]);
			k.VertexVisibility?.InsertRange(at, new bool?[n]);
			k.Facelist = Reindex(k.Facelist, i => i >= at ? i + n : i);
			return this;
		}

		/// <summary>Deletes in_count points from in_offset on, with the faces that used them.</summary>
		public ShellKey EditPointsByDeletion(ulong in_offset, ulong in_count)
		{
			var k = Kit;
			int at = (int)in_offset, n = (int)Math.Min(in_count, (ulong)k.Points.Count - in_offset);
			k.Points.RemoveRange(at, n);
			k.VertexRGB?.RemoveRange(at, n);
			k.VertexIndexColor?.RemoveRange(at, n);
			k.VertexNormal?.RemoveRange(at, n);
			k.VertexVisibility?.RemoveRange(at, n);
			var kept = new List<int>();
			foreach (int[] face in k.Faces())
				if (!face.Any(i => i >= at && i < at + n))
				{
					kept.Add(face.Length);
					kept.AddRange(face.Select(i => i >= at + n ? i - n : i));
				}
			k.Facelist = kept.ToArray();
			k.FaceRGB.Clear();
			k.FaceIndexColor.Clear();
			k.FaceNormal.Clear();
			return this;
		}

		private static int[] Reindex(int[] facelist, Func<int, int> map)
		{
			int[] r = (int[])facelist.Clone();
			for (int i = 0; i < r.Length;)
			{
				int n = Math.Abs(r[i]);
				for (int j = 1; j <= n && i + j < r.Length; j++)
					r[i + j] = map(r[i + j]);
				i += n + 1;
			}
			return r;
		}

		// colours

		public ShellKey SetVertexRGBColorsByRange(ulong in_start, RGBColor[] in_colors, Shell.Component in_apply_to = Shell.Component.Vertices)
		{
			// in_apply_to is ignored here and in the colour overloads below, because one
			// per-vertex colour list serves every component; the library keeps the vertex colours
			// of faces, edges and vertices apart.
			var k = Kit;
			k.SetRange(ref k.VertexRGB, (long)in_start, in_colors.Select(c => (RGBColor?)c));
			return this;
		}

		public ShellKey SetVertexRGBColorsByList(ulong[] in_vertices, RGBColor in_color, Shell.Component in_apply_to = Shell.Component.Vertices)
		{
			var k = Kit;
			foreach (ulong v in in_vertices)
				k.SetRange(ref k.VertexRGB, (long)v, new RGBColor?[] { in_color });
			return this;
		}

		public ShellKey SetVertexRGBColorsByList(ulong[] in_vertices, RGBColor[] in_colors, Shell.Component in_apply_to = Shell.Component.Vertices)
		{
			var k = Kit;
			for (int i = 0; i < in_vertices.Length; i++)
				k.SetRange(ref k.VertexRGB, (long)in_vertices[i], new RGBColor?[] { in_colors[i] });
			return this;
		}

		public ShellKey SetVertexRGBColorsByRange(ulong in_start, ulong in_count, RGBColor in_color, Shell.Component in_apply_to = Shell.Component.Vertices)
		{
			var k = Kit;
			k.SetRange(ref k.VertexRGB, (long)in_start, Enumerable.Repeat((RGBColor?)in_color, (int)in_count));
			return this;
		}

		public bool ShowVertexColorsByList(ulong[] in_vertices, Shell.Component in_apply_to, ref Material.Type[] out_types, ref RGBColor[] out_rgb_colors, ref RGBAColor[] out_rgba_colors, ref float[] out_indices)
		{
			var k = Kit;
			int n = in_vertices.Length;
			out_types = new Material.Type[n];
			out_rgb_colors = new RGBColor[n];
			out_rgba_colors = new RGBAColor[n];
			out_indices = new float[n];
			bool any = false;
			for (int i = 0; i < n; i++)
			{
				int v = (int)in_vertices[i];
				RGBColor? rgb = k.VertexRGB?[v];
				float? index = k.VertexIndexColor?[v];
				if (rgb.HasValue)
				{
					out_types[i] = Material.Type.RGBColor;
					out_rgb_colors[i] = rgb.Value;
					out_rgba_colors[i] = new RGBAColor(rgb.Value.red, rgb.Value.green, rgb.Value.blue);
					any = true;
				}
				else if (index.HasValue)
				{
					out_types[i] = Material.Type.MaterialIndex;
					out_indices[i] = index.Value;
					any = true;
				}
			}
			return any;
		}

		public ShellKey SetFaceRGBColorsByRange(ulong in_start, RGBColor[] in_colors)
		{
			for (int i = 0; i < in_colors.Length; i++)
				Kit.FaceRGB[in_start + (ulong)i] = in_colors[i];
			return this;
		}

		public ShellKey SetFaceRGBColorsByRange(ulong in_start, ulong in_count, RGBColor in_color)
		{
			for (ulong i = 0; i < in_count; i++)
				Kit.FaceRGB[in_start + i] = in_color;
			return this;
		}

		public ShellKey SetFaceRGBColorsByList(ulong[] in_faces, RGBColor in_color)
		{
			foreach (ulong f in in_faces)
				Kit.FaceRGB[f] = in_color;
			return this;
		}

		public ShellKey SetFaceRGBColorsByList(ulong[] in_faces, RGBColor[] in_colors)
		{
			for (int i = 0; i < in_faces.Length; i++)
				Kit.FaceRGB[in_faces[i]] = in_colors[i];
			return this;
		}

		public ShellKey SetFaceIndexColorsByRange(ulong in_start, ulong in_count, float in_index)
		{
			for (ulong i = 0; i < in_count; i++)
				Kit.FaceIndexColor[in_start + i] = in_index;
			return this;
		}

		public ShellKey UnsetFaceColors()
		{
			Kit.FaceRGB.Clear();
			Kit.FaceIndexColor.Clear();
			return this;
		}

		// normals

		public ShellKey SetVertexNormalsByRange(ulong in_start, Vector[] in_normals)
		{
			Kit.SetVertexNormalsByRange((int)in_start, in_normals);
			return this;
		}

		public ShellKey UnsetVertexNormals()
		{
			Kit.VertexNormal = null;
			return this;
		}

		public bool ShowVertexNormals(out bool[] out_validities, out Vector[] out_normals)
		{
			var k = Kit;
			int n = k.Points.Count;
			out_validities = new bool[n];
			out_normals = new Vector[n];
			for (int i = 0; i < n && k.VertexNormal != null; i++)
				if (k.VertexNormal[i].HasValue)
				{
					out_validities[i] = true;
					out_normals[i] = k.VertexNormal[i].Value;
				}
			return out_validities.Any(v => v);
		}

		public bool ShowVertexNormalsByList(ulong[] in_vertices, out bool[] out_validities, out Vector[] out_normals)
		{
			ShowVertexNormals(out bool[] valid, out Vector[] normals);
			out_validities = in_vertices.Select(v => valid[(int)v]).ToArray();
			out_normals = in_vertices.Select(v => normals[(int)v]).ToArray();
			return out_validities.Any(v => v);
		}

		public bool ShowFaceNormals(ref bool[] out_validities, ref Vector[] out_normals)
		{
			var k = Kit;
			int n = k.Faces().Count;
			out_validities = new bool[n];
			out_normals = new Vector[n];
			for (int i = 0; i < n; i++)
				if (k.FaceNormal.TryGetValue((ulong)i, out Vector v))
				{
					out_validities[i] = true;
					out_normals[i] = v;
				}
			return out_validities.Any(v => v);
		}

		/// <summary>The normals the faces are lit with: the set normal, else the one from the face's points.</summary>
		public bool ShowNetFaceNormalsByList(ulong[] in_faces, out Vector[] out_normals)
		{
			var k = Kit;
			var faces = k.Faces();
			out_normals = in_faces.Select(f => k.FaceNormal.TryGetValue(f, out Vector v) ? v : k.FaceNormalOf(faces[(int)f])).ToArray();
			return out_normals.Length > 0;
		}

		// visibilities

		public ShellKey SetVertexVisibilitiesByRange(ulong in_start, ulong in_count, bool in_state)
		{
			var k = Kit;
			k.SetRange(ref k.VertexVisibility, (long)in_start, Enumerable.Repeat((bool?)in_state, (int)in_count));
			return this;
		}

		public ShellKey SetVertexVisibilitiesByRange(ulong in_start, bool[] in_states)
		{
			var k = Kit;
			k.SetRange(ref k.VertexVisibility, (long)in_start, in_states.Select(v => (bool?)v));
			return this;
		}

		public bool ShowVertexVisibilitiesByRange(ulong in_start, ulong in_count, ref bool[] out_validities, ref bool[] out_visibilities)
		{
			var k = Kit;
			out_validities = new bool[in_count];
			out_visibilities = new bool[in_count];
			for (ulong i = 0; i < in_count; i++)
			{
				bool? v = k.VertexVisibility?[(int)(in_start + i)];
				out_validities[i] = v.HasValue;
				out_visibilities[i] = v ?? true;
			}
			return out_validities.Any(v => v);
		}
	}
}
