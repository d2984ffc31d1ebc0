// Stand-in for HPS.MouseButtons: a set of mouse buttons.
namespace HPS
{
	public struct MouseButtons
	{
		internal int Bits;

		private MouseButtons(int bits) { Bits = bits; }

		public static MouseButtons ButtonLeft() { return new MouseButtons(1); }

		public bool Left() { return (Bits & 1) != 0; }

		internal bool HasAll(MouseButtons other) { return (Bits & other.Bits) == other.Bits; }
	}
}
