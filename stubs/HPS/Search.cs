// Stand-in for HPS.Search: what a search looks for and where; walks the scene the code built.
using System;
using System.Collections.Generic;
using System.Linq;

namespace HPS
{
	public static class Search
	{
		[Flags]
		public enum Type : long
		{
			None = 0,
			Shell = 1 << 0,
			MeshData = 1 << 1,
			Cylinder = 1 << 2,
			Sphere = 1 << 3,
			Circle = 1 << 4,
			CircularArc = 1 << 5,
			BlendArc = 1 << 6,
			NurbsCurve = 1 << 7,
			Line = 1 << 8,
			Conic = 1 << 9,
			Text = 1 << 10,
			Unicode = 1 << 11,
			Marker = 1 << 12,
			Polygon = 1 << 13,
			Grid = 1 << 14,
			DistantLight = 1 << 15,
			Segment = 1 << 16,
			Geometry = Shell | MeshData | Cylinder | Sphere | Circle | CircularArc | BlendArc | NurbsCurve | Line | Conic | Text | Unicode | Marker | Polygon | Grid | DistantLight,
			Everything = Geometry | Segment
		}

		public enum Space
		{
			SegmentOnly,
			LocalOnly,
			SubSegment,
			Subsegments,
			SubSegmentTree,
			SubsegmentsAndIncludes
		}

		private static Type Of(HPS.Type kind)
		{
			switch (kind)
			{
				case HPS.Type.ShellKey: return Type.Shell | Type.MeshData;
				case HPS.Type.CylinderKey: return Type.Cylinder;
				case HPS.Type.SphereKey: return Type.Sphere;
				case HPS.Type.CircleKey: return Type.Circle;
				case HPS.Type.CircularArcKey: return Type.CircularArc;
				case HPS.Type.NURBSCurveKey: return Type.NurbsCurve;
				case HPS.Type.LineKey: return Type.Line;
				case HPS.Type.TextKey: return Type.Text | Type.Unicode;
				case HPS.Type.MarkerKey: return Type.Marker;
				case HPS.Type.PolygonKey: return Type.Polygon;
				case HPS.Type.GridKey: return Type.Grid;
				case HPS.Type.DistantLightKey: return Type.DistantLight;
				case HPS.Type.SegmentKey: return Type.Segment;
				default: return Type.None;
			}
		}

		/// <summary>The objects of the requested kinds in the searched segments, in scene order.</summary>
		internal static List<Node> Run(Node start, IEnumerable<Type> requests, Space space)
		{
			Type wanted = requests.Aggregate(Type.None, (a, b) => a | b);
			bool sub = space != Space.SegmentOnly && space != Space.LocalOnly;
			bool includes = space == Space.SubsegmentsAndIncludes;
			var found = new List<Node>();
			foreach (Node seg in start.Walk(sub, includes))
			{
				if (seg != start && (wanted & Of(seg.Kind)) != 0)
					found.Add(seg);
				found.AddRange(seg.Geometry.Where(g => (wanted & Of(g.Kind)) != 0));
			}
			return found;
		}
	}

	/// <summary>Stand-in for HPS.SearchResults: the keys a search found.</summary>
	public class SearchResults : Object
	{
		private readonly List<Node> found;

		internal SearchResults(List<Node> nodes) : base(nodes) { found = nodes; }

		internal ulong GetCount() { return (ulong)found.Count; }

		public SearchResultsIterator GetIterator() { return new SearchResultsIterator(found); }
	}

	/// <summary>Stand-in for HPS.SearchResultsIterator.</summary>
	public class SearchResultsIterator : Object
	{
		private readonly List<Node> found;
		private int at;

		internal SearchResultsIterator(List<Node> nodes) : base(nodes) { found = nodes; }

		public bool IsValid() { return at < found.Count; }

		public void Next() { at++; }

		public Key GetItem()
		{
			if (!IsValid())
				throw new InvalidOperationException("The iterator is past the last search result.");
			return Key.Wrap(found[at]);
		}
	}
}
