// Stand-in for HPS.STL: reads ASCII and binary STL files into a shell.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace HPS
{
	public static class STL
	{
		public class ImportOptionsKit : Kit
		{
			internal Node Segment;

			public ImportOptionsKit() { }

			public ImportOptionsKit SetSegment(SegmentKey in_segment) { Segment = in_segment.Must; return this; }
		}

		public class ImportResultsKit : Kit
		{
			internal Node Segment;

			internal ImportResultsKit() { }

			public bool ShowSegment(out SegmentKey out_segment)
			{
				out_segment = new SegmentKey(Segment);
				return Segment != null;
			}
		}

		public class ImportNotifier : IONotifier
		{
			private readonly ImportResultsKit results;

			internal ImportNotifier(IOResult result, ImportResultsKit kit) : base(result) { results = kit; }

			public override IONotifier Wait()
			{
				ThrowIfFailed("STL import");
				return this;
			}

			public ImportResultsKit GetResults() { return results; }
		}

		public static class File
		{
			/// <summary>
			/// Import reads and parses the whole file before it returns, so the notifier it gives
			/// back is already finished and Wait has nothing to wait for; in the library the import
			/// runs on a separate thread and Wait blocks until it ends.
			/// </summary>
			public static ImportNotifier Import(string in_file_name, ImportOptionsKit in_options)
			{
				var results = new ImportResultsKit();
				if (!System.IO.File.Exists(in_file_name))
					return new ImportNotifier(IOResult.FileNotFound, results);
				ShellKit shell;
				try
				{
					shell = Read(System.IO.File.ReadAllBytes(in_file_name));
				}
				catch (FormatException) { return new ImportNotifier(IOResult.UnsupportedFormat, results); }
				catch (System.IO.IOException) { return new ImportNotifier(IOResult.UnableToOpenFile, results); }
				Node target = in_options.Segment ?? new Node(HPS.Type.SegmentKey, null);
				new Node(HPS.Type.ShellKey, target) { Data = shell };
				results.Segment = target;
				return new ImportNotifier(IOResult.Success, results);
			}

			/// <summary>The triangles of an STL file as a shell (shared corners merged).</summary>
			internal static ShellKit Read(byte[] bytes)
			{
				var points = new List<Point>();
				var index = new Dictionary<Point, int>();
				var faces = new List<int>();
				void Corner(Point p)
				{
					if (!index.TryGetValue(p, out int i))
					{
						index[p] = i = points.Count;
						points.Add(p);
					}
					faces.Add(i);
				}
				bool binary = bytes.Length >= 84 && 84 + 50L * BitConverter.ToUInt32(bytes, 80) == bytes.Length;
				if (binary)
				{
					uint count = BitConverter.ToUInt32(bytes, 80);
					for (int t = 0; t < count; t++)
					{
						int at = 84 + t * 50 + 12;
						faces.Add(3);
						for (int c = 0; c < 3; c++, at += 12)
							Corner(new Point(BitConverter.ToSingle(bytes, at), BitConverter.ToSingle(bytes, at + 4), BitConverter.ToSingle(bytes, at + 8)));
					}
				}
				else
				{
					string text = Encoding.ASCII.GetString(bytes);
					if (!text.TrimStart().StartsWith("solid", StringComparison.OrdinalIgnoreCase))
						throw new FormatException("Not an STL file.");
					int corners = 0;
					foreach (string raw in text.Split('\n'))
					{
						string[] w = raw.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
						if (w.Length == 4 && w[0] == "vertex")
						{
							if (corners++ % 3 == 0)
								faces.Add(3);
							Corner(new Point(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture), float.Parse(w[3], CultureInfo.InvariantCulture)));
						}
					}
					if (corners % 3 != 0)
						throw new FormatException("An STL facet has fewer than three vertices.");
				}
				return new ShellKit().SetPoints(points.ToArray()).SetFacelist(faces.ToArray());
			}
		}
	}
}
