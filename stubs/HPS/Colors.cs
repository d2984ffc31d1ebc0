// Stand-in for HPS.RGBColor and HPS.RGBAColor: colours with 0..1 channels.
using System;

namespace HPS
{
	[Serializable]
	public struct RGBColor
	{
		public float red, green, blue;

		public RGBColor(float r, float g, float b) { red = r; green = g; blue = b; }

		/// <summary>A grey.</summary>
		public RGBColor(float gray) : this(gray, gray, gray) { }

		public static RGBColor operator +(RGBColor a, RGBColor b) { return new RGBColor(a.red + b.red, a.green + b.green, a.blue + b.blue); }

		public static RGBColor operator /(RGBColor a, float s) { return new RGBColor(a.red / s, a.green / s, a.blue / s); }
	}

	[Serializable]
	public struct RGBAColor
	{
		public float red, green, blue, alpha;

		public RGBAColor(float r, float g, float b, float a = 1) { red = r; green = g; blue = b; alpha = a; }
	}
}
