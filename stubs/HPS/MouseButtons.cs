// Stand-in for HPS.MouseButtons: a set of mouse buttons.
namespace HPS
{
	public struct MouseButtons
	{
		internal int Bits;

		private MouseButtons(int bits) { Bits = bits; }

		public static MouseButtons ButtonLeft() { return new MouseButtons(1); }

		public static MouseButtons ButtonRight() { return new MouseButtons(2); }

		public static MouseButtons ButtonMiddle() { return new MouseButtons(4); }

		public bool Left() { return (Bits & 1) != 0; }

		internal bool HasAll(MouseButtons other) { return (Bits & other.Bits) == other.Bits; }

		public override bool Equals(object obj) { return obj is MouseButtons m && m.Bits == Bits; }

		public override int GetHashCode() { return Bits; }
	}
}
