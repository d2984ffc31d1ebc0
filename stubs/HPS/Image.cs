// Stand-in for HPS.Image and HPS.ImageKit: window snapshots (the stand-in draws nothing, so a snapshot is the window's background) written as PNG.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace HPS
{
	/// <summary>
	/// Png writes each pixel row after a zero filter byte, deflates the rows, wraps them in a zlib
	/// header and Adler-32 sum, and writes the IHDR, IDAT and IEND chunks, each ended by a CRC-32
	/// of its type and data; file errors become an IOException with UnableToOpenFile.
	/// </summary>
	public static class Image
	{
		public enum Format { RGBA, Png }

		public static class File
		{
			public static void Export(string in_file_name, ImageKit in_image_kit)
			{
				try
				{
					System.IO.File.WriteAllBytes(in_file_name, Png(in_image_kit));
				}
				catch (System.IO.IOException e) { throw new IOException(e.Message, IOResult.UnableToOpenFile); }
				catch (UnauthorizedAccessException e) { throw new IOException(e.Message, IOResult.UnableToOpenFile); }
			}

			private static void Chunk(BinaryWriter w, string type, byte[] data)
			{
				byte[] t = Encoding.ASCII.GetBytes(type);
				w.Write(BigEndian((uint)data.Length));
				w.Write(t);
				w.Write(data);
				uint crc = 0xFFFFFFFF;
				foreach (byte b in Concat(t, data))
				{
					crc ^= b;
					for (int k = 0; k < 8; k++)
						crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
				}
				w.Write(BigEndian(~crc));
			}

			private static byte[] Concat(byte[] a, byte[] b)
			{
				byte[] r = new byte[a.Length + b.Length];
				a.CopyTo(r, 0);
				b.CopyTo(r, a.Length);
				return r;
			}

			private static byte[] BigEndian(uint v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }

			/// <summary>The image as an 8-bit RGBA PNG.</summary>
			internal static byte[] Png(ImageKit image)
			{
				int w = image.Width, h = image.Height;
				byte[] raw = new byte[h * (w * 4 + 1)];
				for (int y = 0; y < h; y++)
					Array.Copy(image.Pixels, y * w * 4, raw, y * (w * 4 + 1) + 1, w * 4);
				byte[] deflated;
				using (var ms = new MemoryStream())
				{
					using (var ds = new DeflateStream(ms, CompressionLevel.Optimal, true))
						ds.Write(raw, 0, raw.Length);
					deflated = ms.ToArray();
				}
				uint a = 1, b = 0;
				foreach (byte x in raw)
				{
					a = (a + x) % 65521;
					b = (b + a) % 65521;
				}
				byte[] zlib = Concat(Concat(new byte[] { 0x78, 0x9C }, deflated), BigEndian((b << 16) | a));
				using (var ms = new MemoryStream())
				{
					var bw = new BinaryWriter(ms);
					bw.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
					Chunk(bw, "IHDR", Concat(Concat(BigEndian((uint)w), BigEndian((uint)h)), new byte[] { 8, 6, 0, 0, 0 }));
					Chunk(bw, "IDAT", zlib);
					Chunk(bw, "IEND", new byte[0]);
					return ms.ToArray();
				}
			}
		}
	}

	public class ImageKit : Kit
	{
		internal int Width, Height;
		internal byte[] Pixels = new byte[0];
		internal Image.Format Format = Image.Format.RGBA;

		public ImageKit() { }

		protected override void DeepenCopy() { Pixels = (byte[])Pixels.Clone(); }

		/// <summary>Takes the source image in the given format.</summary>
		public ImageKit Convert(ImageKit in_source, Image.Format in_format)
		{
			Width = in_source.Width;
			Height = in_source.Height;
			Pixels = (byte[])in_source.Pixels.Clone();
			Format = in_format;
			return this;
		}

		internal static ImageKit Filled(int width, int height, RGBAColor color)
		{
			var k = new ImageKit { Width = width, Height = height, Pixels = new byte[width * height * 4] };
			for (int i = 0; i < k.Pixels.Length; i += 4)
			{
				k.Pixels[i] = (byte)(color.red * 255);
				k.Pixels[i + 1] = (byte)(color.green * 255);
				k.Pixels[i + 2] = (byte)(color.blue * 255);
				k.Pixels[i + 3] = (byte)(color.alpha * 255);
			}
			return k;
		}
	}
}
