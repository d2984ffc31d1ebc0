// Stand-in for the HPS renderer's tessellation: the points of kept geometry (for picking) and shells made from spheres, cylinders and circles.
using System;
using System.Collections.Generic;
using System.Linq;

namespace HPS
{
	internal static class Tessellation
	{
		/// <summary>
		/// Every sphere, cylinder and circle gets this fixed count; HPS takes it from the segment's
		/// tessellation settings.
		/// </summary>
		private const int Facets = 16;

		/// <summary>Two unit vectors perpendicular to n and to each other.</summary>
		private static void Basis(Vector n, out Vector u, out Vector v)
		{
			n.Normalize();
			Vector a = Math.Abs(n.x) < 0.9f ? Vector.XAxis() : Vector.YAxis();
			u = n.Cross(a).Normalize();
			v = n.Cross(u).Normalize();
		}

		private static IEnumerable<Point> Ring(Point c, Vector n, float r, int count)
		{
			Basis(n, out Vector u, out Vector v);
			for (int i = 0; i < count; i++)
			{
				double t = 2 * Math.PI * i / count;
				yield return c + u * (float)(r * Math.Cos(t)) + v * (float)(r * Math.Sin(t));
			}
		}

		/// <summary>The arc from start through middle to end, sampled.</summary>
		private static IEnumerable<Point> Arc(Point s, Point m, Point e, int count)
		{
			Vector ab = m - s, ac = e - s, n = ab.Cross(ac);
			double n2 = n.LengthSquared();
			if (n2 < 1e-20)
				return new[] { s, m, e };
			Vector toCenter = (n.Cross(ab) * (float)ac.LengthSquared() + ac.Cross(n) * (float)ab.LengthSquared()) / (float)(2 * n2);
			Point c = s + toCenter;
			Vector x = (s - c), y = n.Cross(x).Normalize() * (float)x.Length();
			double Angle(Point p) { Vector d = p - c; double a = Math.Atan2(d.Dot(y), d.Dot(x)); return a < 0 ? a + 2 * Math.PI : a; }
			double end = Angle(e), mid = Angle(m);
			if (mid > end)
				end -= 2 * Math.PI;
			return Enumerable.Range(0, count + 1).Select(i => c + x * (float)Math.Cos(end * i / count) + y * (float)Math.Sin(end * i / count));
		}

		internal static List<Point> SamplePoints(Node g)
		{
			switch (g.Data)
			{
				case ShellKit s: return s.Points;
				case CylinderKit c:
					var pts = new List<Point>(c.Points);
					for (int i = 0; i + 1 < c.Points.Length; i++)
						pts.AddRange(Ring(c.Points[i], c.Points[i + 1] - c.Points[i], c.Radii.Length == 0 ? 0 : c.Radii[Math.Min(i, c.Radii.Length - 1)], 8));
					return pts;
				case SphereKit sp: return new[] { sp.Center }.Concat(ToShell(g).Points).ToList();
				case CircleKit ci: return Ring(ci.Center, ci.Normal, ci.Radius, Facets * 2).ToList();
				case CircularArcKit a: return Arc(a.Start, a.Middle, a.End, Facets).ToList();
				case LineKit l: return l.Points.ToList();
				case PolygonKit p: return p.Points.ToList();
				// The control points stand in for the curve, which HPS evaluates instead.
				case NURBSCurveKit nc: return nc.Points.ToList();
				case MarkerKit mk: return new List<Point> { mk.Point };
				case TextKit t: return new List<Point> { t.Position };
				default: return new List<Point>();
			}
		}

		internal static ShellKit ToShell(Node g)
		{
			var points = new List<Point>();
			var faces = new List<int>();
			switch (g.Data)
			{
				case ShellKit s:
					return s.Copy();
				case SphereKit sp:
				{
					Vector up = sp.Vertical, side = sp.Horizontal;
					up.Normalize();
					side.Normalize();
					Vector third = up.Cross(side).Normalize();
					int rings = Facets / 2;
					for (int i = 0; i <= rings; i++)
						for (int j = 0; j < Facets; j++)
						{
							double lat = Math.PI * i / rings - Math.PI / 2, lon = 2 * Math.PI * j / Facets;
							points.Add(sp.Center + up * (float)(sp.Radius * Math.Sin(lat)) + side * (float)(sp.Radius * Math.Cos(lat) * Math.Cos(lon)) + third * (float)(sp.Radius * Math.Cos(lat) * Math.Sin(lon)));
						}
					for (int i = 0; i < rings; i++)
						for (int j = 0; j < Facets; j++)
							faces.AddRange(new[] { 4, i * Facets + j, i * Facets + (j + 1) % Facets, (i + 1) * Facets + (j + 1) % Facets, (i + 1) * Facets + j });
					break;
				}
				case CylinderKit c:
					for (int i = 0; i < c.Points.Length; i++)
					{
						Vector axis = i + 1 < c.Points.Length ? c.Points[i + 1] - c.Points[i] : c.Points[i] - c.Points[Math.Max(0, i - 1)];
						points.AddRange(Ring(c.Points[i], axis, c.Radii.Length == 0 ? 0 : c.Radii[Math.Min(i, c.Radii.Length - 1)], Facets));
					}
					for (int i = 0; i + 1 < c.Points.Length; i++)
						for (int j = 0; j < Facets; j++)
							faces.AddRange(new[] { 4, i * Facets + j, i * Facets + (j + 1) % Facets, (i + 1) * Facets + (j + 1) % Facets, (i + 1) * Facets + j });
					// Only Capping.Both gets caps here; HPS also caps the one end named by First
					// or Second.
					if (c.Points.Length > 1 && c.Caps == Cylinder.Capping.Both)
					{
						faces.AddRange(new[] { Facets }.Concat(Enumerable.Range(0, Facets).Reverse()));
						faces.AddRange(new[] { Facets }.Concat(Enumerable.Range((c.Points.Length - 1) * Facets, Facets)));
					}
					break;
				case CircleKit ci:
					points.AddRange(Ring(ci.Center, ci.Normal, ci.Radius, Facets * 2));
					faces.Add(points.Count);
					faces.AddRange(Enumerable.Range(0, points.Count));
					break;
				case PolygonKit p:
					points.AddRange(p.Points);
					faces.Add(points.Count);
					faces.AddRange(Enumerable.Range(0, points.Count));
					break;
				default:
					throw new InvalidOperationException("A shell cannot be made from a " + g.Kind + ".");
			}
			return new ShellKit().SetPoints(points.ToArray()).SetFacelist(faces.ToArray());
		}
	}
}
