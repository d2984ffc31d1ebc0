// Stand-in for the HPS renderer's view transform: maps world space to window space (-1..1) through a segment's camera; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace HPS
{
	internal static class Scene
	{
		/// <summary>The object-to-world matrix of the first node of a path (its segments and the segments above it).</summary>
		internal static MatrixKit PathMatrix(IList<Node> path)
		{
			Node first = path.FirstOrDefault(n => n != null);
			return first == null ? MatrixKit.GetDefault() : first.WorldMatrix();
		}

		/// <summary>The nearest camera along the path (own segments first, then through the includes), else the default camera.</summary>
		internal static CameraKit PathCamera(IEnumerable<Node> path)
		{
			foreach (Node n in path.Where(n => n != null))
				if (n.Inherited("Camera", out CameraKit cam))
					return cam.Completed();
			return CameraKit.Default();
		}

		private static void Frame(CameraKit cam, out Vector right, out Vector up, out Vector forward)
		{
			forward = cam.Target.Value - cam.Position.Value;
			forward.Normalize();
			Vector u = cam.UpVector.Value;
			u = u - forward * u.Dot(forward);
			u.Normalize();
			up = u;
			right = up.Cross(forward);
		}

		private static float PerspectiveScale(CameraKit cam, float depth)
		{
			if (cam.Projection != Camera.Projection.Perspective)
				return 1;
			float dist = (float)(cam.Target.Value - cam.Position.Value).Length();
			return dist + depth > 1e-6f ? dist / (dist + depth) : 1;
		}

		internal static Point WorldToWindow(CameraKit cam, Point p)
		{
			Frame(cam, out Vector r, out Vector u, out Vector f);
			Vector d = p - cam.Target.Value;
			float depth = d.Dot(f), s = PerspectiveScale(cam, depth);
			return new Point(d.Dot(r) * s / (cam.FieldWidth.Value / 2), d.Dot(u) * s / (cam.FieldHeight.Value / 2), depth);
		}

		internal static Point WindowToWorld(CameraKit cam, Point w)
		{
			Frame(cam, out Vector r, out Vector u, out Vector f);
			float s = PerspectiveScale(cam, w.z);
			return cam.Target.Value + r * (w.x * cam.FieldWidth.Value / 2 / s) + u * (w.y * cam.FieldHeight.Value / 2 / s) + f * w.z;
		}
	}
}
