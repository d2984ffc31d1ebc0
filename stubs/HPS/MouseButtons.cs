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

		public bool Right() { return (Bits & 2) != 0; }

		public bool Middle() { return (Bits & 4) != 0; }

		public MouseButtons Left(bool in_state) { return Set(1, in_state); }

		public MouseButtons Right(bool in_state) { return Set(2, in_state); }

		public MouseButtons Middle(bool in_state) { return Set(4, in_state); }

		private MouseButtons Set(int bit, bool state)
		{
			Bits = state ? Bits | bit : Bits & ~bit;
			return this;
		}

		internal bool HasAll(MouseButtons other) { return (Bits & other.Bits) == other.Bits; }
	}
}
