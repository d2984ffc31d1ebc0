// Stand-in for HPS.SelectionControl, SelectionResults, SelectionResultsIterator and SelectionItem: picks from the kept scene by projecting it through the view camera (nothing is drawn).
using System;
using System.Collections.Generic;
using System.Linq;

namespace HPS
{
	public class SelectionItem : Object
	{
		internal Node Item;
		internal List<Node> Path = new List<Node>();
		internal List<ulong> Vertices = new List<ulong>();
		internal List<ulong> Faces = new List<ulong>();
		internal Point Position;
		internal float Distance, Depth;

		internal SelectionItem() : base((object)null) { }

		public bool ShowSelectedItem(out Key out_selection)
		{
			out_selection = Key.Wrap(Item);
			return Item != null;
		}

		public bool ShowPath(out KeyPath out_path)
		{
			out_path = new KeyPath(Path);
			return Path.Count > 0;
		}

		public bool ShowSelectionPosition(out WorldPoint out_location)
		{
			out_location = new WorldPoint(Position);
			return Item != null;
		}

		public bool ShowFaces(out ulong[] out_faces)
		{
			out_faces = Faces.ToArray();
			return out_faces.Length > 0;
		}

		public bool ShowVertices(ref ulong[] out_vertices)
		{
			out_vertices = Vertices.ToArray();
			return out_vertices.Length > 0;
		}
	}

	public class SelectionResults : Object
	{
		internal List<SelectionItem> Items = new List<SelectionItem>();

		public SelectionResults() : base((object)null) { }

		internal SelectionResults(IEnumerable<SelectionItem> items) : this() { Items.AddRange(items); }

		public ulong GetCount() { return (ulong)Items.Count; }

		public SelectionResultsIterator GetIterator() { return new SelectionResultsIterator(Items); }

		/// <summary>Keeps the items that are in exactly one of the two results; true when this changed.</summary>
		public bool SymmetricDifference(SelectionResults in_that)
		{
			var mine = Items.Where(a => !in_that.Items.Any(b => b.Item == a.Item)).ToList();
			var theirs = in_that.Items.Where(b => !Items.Any(a => a.Item == b.Item)).ToList();
			bool changed = mine.Count != Items.Count || theirs.Count > 0;
			Items = mine.Concat(theirs).ToList();
			return changed;
		}
	}

	public class SelectionResultsIterator : Object
	{
		private readonly List<SelectionItem> items;
		private int at;

		internal SelectionResultsIterator(List<SelectionItem> list) : base(list) { items = list; }

		public bool IsValid() { return at < items.Count; }

		public void Next() { at++; }

		public override void Reset() { at = 0; }

		public SelectionItem GetItem()
		{
			if (!IsValid())
				throw new InvalidOperationException("The iterator is past the last selection item.");
			return items[at];
		}
	}

	public class SelectionControl : Control
	{
		internal SelectionControl(Node window) : base(window) { }

		public ulong SelectByPoint(Point in_location, SelectionOptionsKit in_options, out SelectionResults out_results)
		{
			// Proximity is compared directly with window coordinates (-1..1) here. The library
			// takes it in centimetres.
			float prox = in_options.Proximity;
			out_results = Picker.Pick(Seg, in_options, (w, world) => Math.Abs(w.x - in_location.x) <= prox && Math.Abs(w.y - in_location.y) <= prox,
				w => (float)Math.Sqrt((w.x - in_location.x) * (w.x - in_location.x) + (w.y - in_location.y) * (w.y - in_location.y)), in_location);
			return out_results.GetCount();
		}

		public ulong SelectByPoint(Point in_location, out SelectionResults out_results)
		{
			return SelectByPoint(in_location, new SelectionOptionsKit(), out out_results);
		}

		public ulong SelectByArea(Rectangle in_area, SelectionOptionsKit in_options, out SelectionResults out_results)
		{
			out_results = Picker.Pick(Seg, in_options, (w, world) => in_area.Contains(w.x, w.y), w => 0);
			return out_results.GetCount();
		}

		public ulong SelectByPolygon(Point[] in_points, SelectionOptionsKit in_options, out SelectionResults out_results)
		{
			out_results = Picker.Pick(Seg, in_options, (w, world) => Picker.Inside(in_points, w), w => 0);
			return out_results.GetCount();
		}

		public ulong SelectByPolygon(Point[] in_points, ref SelectionResults out_results)
		{
			return SelectByPolygon(in_points, new SelectionOptionsKit(), out out_results);
		}

		public ulong SelectByVolume(SimpleCuboid in_volume, SelectionOptionsKit in_options, out SelectionResults out_results)
		{
			out_results = Picker.Pick(Seg, in_options, (w, world) => in_volume.Contains(world), w => 0);
			return out_results.GetCount();
		}
	}

	/// <summary>Walks what a window shows and tests the projected points of each selectable object.</summary>
	internal static class Picker
	{
		/// <summary>Picks what the window shows; with a probe point, faces under the point are hit too.</summary>
		internal static SelectionResults Pick(Node window, SelectionOptionsKit options, Func<Point, Point, bool> hit, Func<Point, float> distance, Point? probe = null)
		{
			var items = new List<SelectionItem>();
			var roots = options.Scope != null && options.Scope.Length > 0 ? options.Scope.Where(n => n != null).Take(1) : new[] { window };
			foreach (Node root in roots)
				Visit(root, root.IsSegment ? root.Owner?.WorldMatrix() ?? MatrixKit.GetDefault() : MatrixKit.GetDefault(), Scene.PathCamera(new[] { root }), Full, new List<Node>(), options, hit, distance, probe, items, new HashSet<Node>());
			IEnumerable<SelectionItem> sorted = options.Sorting == Selection.Sorting.ZSorting ? items.OrderBy(i => i.Depth) : items.OrderBy(i => i.Distance);
			if (options.RelatedLimit > 0)
				sorted = sorted.Take((int)options.RelatedLimit + 1);
			return new SelectionResults(sorted);
		}

		/// <summary>The whole window (-1..1), where a view that fills it is shown.</summary>
		private static readonly Rectangle Full = new Rectangle(-1, 1, -1, 1);

		/// <summary>A point of a view's own window space placed in the part of the window the view is shown in.</summary>
		private static Point InWindow(Rectangle area, Point w)
		{
			return new Point(area.left + (w.x + 1) / 2 * (area.right - area.left), area.bottom + (w.y + 1) / 2 * (area.top - area.bottom), w.z);
		}

		private static void Visit(Node seg, MatrixKit parent, CameraKit cam, Rectangle area, List<Node> path, SelectionOptionsKit options, Func<Point, Point, bool> hit, Func<Point, float> distance, Point? probe, List<SelectionItem> items, HashSet<Node> seen)
		{
			if (!seen.Add(seg) || seg.Deleted)
				return;
			MatrixKit m = seg.TryAttr("ModellingMatrix", out MatrixKit mm) ? mm.Multiply(parent) : parent;
			if (seg.TryAttr("Camera", out CameraKit c))
				cam = c.Completed();
			var here = new List<Node>(path) { seg };
			foreach (Node g in seg.Geometry)
			{
				if (!Selectable(g, options))
					continue;
				// a shell's faces are tried first: a probe inside a face picks the face, not its corners
				if (probe.HasValue && g.Data is ShellKit probed && FaceUnder(g, probed, m, cam, area, probe.Value, options, here, items) != null)
					continue;
				SelectionItem item = null;
				var pts = Tessellation.SamplePoints(g);
				for (int i = 0; i < pts.Count; i++)
				{
					Point world = m.Transform(pts[i]);
					Point w = InWindow(area, Scene.WorldToWindow(cam, world));
					if (!hit(w, world))
						continue;
					float d = distance(w);
					if (item == null)
					{
						item = new SelectionItem { Item = options.Level == Selection.Level.Segment ? seg : g, Position = world, Distance = d, Depth = w.z };
						item.Path.Add(g);
						item.Path.AddRange(Enumerable.Reverse(here));
						items.Add(item);
					}
					else if (d < item.Distance)
					{
						item.Distance = d;
						item.Position = world;
						item.Depth = w.z;
					}
					if (g.Kind == HPS.Type.ShellKey)
						item.Vertices.Add((ulong)i);
				}
				if (item != null && g.Data is ShellKit shell && item.Vertices.Count > 0)
				{
					var picked = new HashSet<ulong>(item.Vertices);
					var faces = shell.Faces();
					for (int f = 0; f < faces.Count; f++)
						if (faces[f].Any(v => picked.Contains((ulong)v)))
							item.Faces.Add((ulong)f);
				}
			}
			foreach (Node s in seg.Segments)
				Visit(s, m, cam, area, here, options, hit, distance, probe, items, seen);
			foreach (Node inc in seg.Includes)
			{
				// a layer shown in a part of the window: a probe picks in the front-most layer over it
				if (!inc.TryAttr("LayoutPosition", out Rectangle layer))
					Visit(inc, m, cam, area, here, options, hit, distance, probe, items, seen);
				else if (!probe.HasValue || layer.Contains(probe.Value.x, probe.Value.y))
				{
					Visit(inc, m, cam, layer, here, options, hit, distance, probe, items, seen);
					if (probe.HasValue)
						break;
				}
			}
		}

		/// <summary>The nearest face of the shell whose projection contains the probe point; the item's position is where the pick ray through the probe meets that face.</summary>
		private static SelectionItem FaceUnder(Node g, ShellKit shell, MatrixKit m, CameraKit cam, Rectangle area, Point probe, SelectionOptionsKit options, List<Node> here, List<SelectionItem> items)
		{
			// the pick ray: the probe at two depths of the view's own window space
			var local = new Point((probe.x - area.left) / (area.right - area.left) * 2 - 1, (probe.y - area.bottom) / (area.top - area.bottom) * 2 - 1, 0);
			Point near = Scene.WindowToWorld(cam, local);
			Vector ray = Scene.WindowToWorld(cam, new Point(local.x, local.y, 1)) - near;
			var faces = shell.Faces();
			int best = -1;
			float bestDepth = float.MaxValue;
			Point bestHit = default(Point);
			for (int f = 0; f < faces.Count; f++)
			{
				Point[] world = faces[f].Select(v => m.Transform(shell.Points[v])).ToArray();
				Point[] win = world.Select(p => InWindow(area, Scene.WorldToWindow(cam, p))).ToArray();
				if (win.Length < 3 || !Inside(win, probe))
					continue;
				Vector normal = (world[1] - world[0]).Cross(world[2] - world[0]);
				float along = normal.Dot(ray);
				Point hit = Math.Abs(along) > 1e-12f ? near + ray * (normal.Dot(world[0] - near) / along) : world[0];
				float depth = Scene.WorldToWindow(cam, hit).z;
				if (depth < bestDepth)
				{
					best = f;
					bestDepth = depth;
					bestHit = hit;
				}
			}
			if (best < 0)
				return null;
			var item = new SelectionItem { Item = options.Level == Selection.Level.Segment ? g.Owner : g, Position = bestHit, Distance = 0, Depth = bestDepth };
			item.Path.Add(g);
			item.Path.AddRange(Enumerable.Reverse(here));
			item.Faces.Add((ulong)best);
			items.Add(item);
			return item;
		}

		/// <summary>Whether the options' selectability (else the segment's) lets this geometry be picked.</summary>
		private static bool Selectable(Node g, SelectionOptionsKit options)
		{
			string kind;
			switch (g.Kind)
			{
				case HPS.Type.ShellKey:
				case HPS.Type.CylinderKey:
				case HPS.Type.SphereKey:
				case HPS.Type.PolygonKey: kind = "Faces"; break;
				case HPS.Type.MarkerKey: kind = "Markers"; break;
				case HPS.Type.TextKey: kind = "Text"; break;
				case HPS.Type.DistantLightKey:
				case HPS.Type.GridKey: return false;
				default: kind = "Lines"; break;
			}
			Selectability.Value? v = options.Selectability?.For(kind);
			if (v == null && g.Inherited("Selectability", out SelectabilityKit segKit))
				v = segKit.For(kind);
			return v != Selectability.Value.Off;
		}

		internal static bool Inside(Point[] polygon, Point p)
		{
			bool inside = false;
			for (int i = 0, j = polygon.Length - 1; i < polygon.Length; j = i++)
				if ((polygon[i].y > p.y) != (polygon[j].y > p.y) && p.x < (polygon[j].x - polygon[i].x) * (p.y - polygon[i].y) / (polygon[j].y - polygon[i].y) + polygon[i].x)
					inside = !inside;
			return inside;
		}
	}
}
