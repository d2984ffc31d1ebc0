// Stand-in for HPS.HighlightControl: which objects (and which of their vertices and faces) a window shows highlighted, and with which style.
using System.Collections.Generic;
using System.Linq;

namespace HPS
{
	/// <summary>
	/// Highlights are entries in a list kept in the window segment's Highlights attribute, created
	/// on first use; Highlight appends one entry per node, first dropping all of that node's
	/// entries when removal is asked, and Unhighlight drops entries that match both node and style
	/// name.
	/// </summary>
	public class HighlightControl : Control
	{
		internal HighlightControl(Node window) : base(window) { }

		internal sealed class Entry
		{
			internal Node Item;
			internal string Style;
			internal ulong[] Vertices, Faces;
		}

		private List<Entry> Highlights
		{
			get
			{
				if (!Seg.TryAttr("Highlights", out List<Entry> list))
					Seg.Attributes["Highlights"] = list = new List<Entry>();
				return list;
			}
		}

		private HighlightControl Add(IEnumerable<Node> nodes, HighlightOptionsKit in_options, bool in_remove_existing, ulong[] vertices = null, ulong[] faces = null)
		{
			foreach (Node n in nodes.Where(n => n != null))
			{
				if (in_remove_existing)
					Highlights.RemoveAll(h => h.Item == n);
				Highlights.Add(new Entry { Item = n, Style = in_options.StyleName, Vertices = vertices, Faces = faces });
			}
			return this;
		}

		private HighlightControl Remove(IEnumerable<Node> nodes, HighlightOptionsKit in_options)
		{
			var set = new HashSet<Node>(nodes);
			Highlights.RemoveAll(h => set.Contains(h.Item) && h.Style == in_options.StyleName);
			return this;
		}

		public HighlightControl Highlight(Key in_key, HighlightOptionsKit in_options) { return Add(new[] { in_key.Node }, in_options, true); }

		/// <summary>Highlights some vertices and faces of the object (edges are not kept).</summary>
		public HighlightControl Highlight(Key in_key, HighlightOptionsKit in_options, ulong[] in_vertices, ulong[] in_edges1, ulong[] in_edges2, ulong[] in_faces, bool in_remove_existing = true)
		{
			return Add(new[] { in_key.Node }, in_options, in_remove_existing, in_vertices, in_faces);
		}

		public HighlightControl Highlight(KeyPath in_path, HighlightOptionsKit in_options) { return Add(in_path.Nodes.Take(1), in_options, true); }

		public HighlightControl Highlight(SelectionResults in_items, HighlightOptionsKit in_options, bool in_remove_existing = true)
		{
			foreach (SelectionItem i in in_items.Items)
				Add(new[] { i.Item }, in_options, in_remove_existing, i.Vertices.ToArray(), i.Faces.ToArray());
			return this;
		}

		public HighlightControl Unhighlight(Key in_key, HighlightOptionsKit in_options) { return Remove(new[] { in_key.Node }, in_options); }

		public HighlightControl Unhighlight(Key in_key, HighlightOptionsKit in_options, ulong[] in_vertices, ulong[] in_edges1, ulong[] in_edges2, ulong[] in_faces)
		{
			return Remove(new[] { in_key.Node }, in_options);
		}

		public HighlightControl Unhighlight(SelectionResults in_items, HighlightOptionsKit in_options) { return Remove(in_items.Items.Select(i => i.Item), in_options); }

		public HighlightControl UnhighlightEverything() { Highlights.Clear(); return this; }
	}
}
