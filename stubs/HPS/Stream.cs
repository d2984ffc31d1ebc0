// Stand-in for HPS.Stream (HSF files): exports a segment tree to a file and imports it back (the stand-in's own serialization of the kept scene).
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

namespace HPS
{
	public static class Stream
	{
		[Serializable]
		public class ImportOptionsKit : Kit
		{
			internal Node Segment;

			public ImportOptionsKit() { }

			public ImportOptionsKit SetSegment(SegmentKey in_segment) { Segment = in_segment.Must; return this; }
		}

		[Serializable]
		public class ExportOptionsKit : Kit
		{
			internal bool ColorCompression;
			internal int ColorCompressionBits;

			public ExportOptionsKit() { }

			public ExportOptionsKit SetColorCompression(bool in_state, int in_bits_per_color = 24)
			{
				ColorCompression = in_state;
				ColorCompressionBits = in_bits_per_color;
				return this;
			}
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

			/// <summary>A notifier of no import yet.</summary>
			public ImportNotifier() : this(IOResult.InProgress, new ImportResultsKit()) { }

			/// <summary>Throws the IOException of a failed import.</summary>
			public override IONotifier Wait()
			{
				ThrowIfFailed("HSF import");
				return this;
			}

			public ImportResultsKit GetResults() { return results; }
		}

		public class ExportNotifier : IONotifier
		{
			internal ExportNotifier(IOResult result) : base(result) { }
		}

		public static class File
		{
			private const string Magic = "HPS stand-in HSF 1";

			/// <summary>
			/// Writes a header string and then a .NET BinaryFormatter dump of a copy of the tree,
			/// not the HSF format, so only this stub's Import can read the file and it cannot read
			/// real HSF files; the options kit is never read, so color compression has no effect.
			/// </summary>
			public static ExportNotifier Export(string in_file_name, SegmentKey in_segment, ExportOptionsKit in_options)
			{
				Node copy = in_segment.Must.CopyTo(null);
				foreach (Node n in copy.Walk(true, false))
					n.Includes.Clear();
				try
				{
					using (var fs = System.IO.File.Create(in_file_name))
					{
						new BinaryWriter(fs).Write(Magic);
						new BinaryFormatter().Serialize(fs, copy);
					}
					return new ExportNotifier(IOResult.Success);
				}
				catch (UnauthorizedAccessException) { return new ExportNotifier(IOResult.UnableToOpenFile); }
				catch (System.IO.IOException) { return new ExportNotifier(IOResult.UnableToOpenFile); }
			}

			/// <summary>Reads a file written by Export into the options' segment (else a new root segment).</summary>
			public static ImportNotifier Import(string in_file_name, ImportOptionsKit in_options)
			{
				// The whole import finishes before this returns, so the notifier is already
				// complete, unlike the real import, which runs in the background until Wait.
				var results = new ImportResultsKit();
				if (!System.IO.File.Exists(in_file_name))
					return new ImportNotifier(IOResult.FileNotFound, results);
				try
				{
					Node read;
					using (var fs = System.IO.File.OpenRead(in_file_name))
					{
						if (new BinaryReader(fs).ReadString() != Magic)
							return new ImportNotifier(IOResult.UnsupportedFormat, results);
						read = (Node)new BinaryFormatter().Deserialize(fs);
					}
					Node target = in_options.Segment ?? new Node(HPS.Type.SegmentKey, null);
					foreach (Node g in read.Geometry.ToArray())
						g.MoveTo(target);
					foreach (Node s in read.Segments.ToArray())
						s.MoveTo(target);
					foreach (var a in read.Attributes)
						target.Attributes[a.Key] = a.Value;
					results.Segment = target;
					return new ImportNotifier(IOResult.Success, results);
				}
				catch (EndOfStreamException) { return new ImportNotifier(IOResult.UnsupportedFormat, results); }
				catch (System.Runtime.Serialization.SerializationException) { return new ImportNotifier(IOResult.VersionIncompatibility, results); }
				catch (System.IO.IOException) { return new ImportNotifier(IOResult.UnableToOpenFile, results); }
			}
		}
	}
}
