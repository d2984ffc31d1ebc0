// Stand-in for HPS.ModifierKeys: a set of held keyboard modifiers.
namespace HPS
{
	public struct ModifierKeys
	{
		internal int Bits;

		private ModifierKeys(int bits) { Bits = bits; }

		public static ModifierKeys KeyLeftShift() { return new ModifierKeys(1); }

		public static ModifierKeys KeyControl() { return new ModifierKeys(2); }

		public static ModifierKeys KeyAlt() { return new ModifierKeys(4); }

		/// <summary>True when a shift key is held.</summary>
		public bool Shift() { return (Bits & 1) != 0; }

		public bool Control() { return (Bits & 2) != 0; }

		public bool Alt() { return (Bits & 4) != 0; }

		public ModifierKeys Shift(bool in_state) { return Set(1, in_state); }

		public ModifierKeys Control(bool in_state) { return Set(2, in_state); }

		public ModifierKeys Alt(bool in_state) { return Set(4, in_state); }

		private ModifierKeys Set(int bit, bool state)
		{
			Bits = state ? Bits | bit : Bits & ~bit;
			return this;
		}

		internal bool HasAll(ModifierKeys other) { return (Bits & other.Bits) == other.Bits; }

		public override bool Equals(object obj) { return obj is ModifierKeys m && m.Bits == Bits; }

		public override int GetHashCode() { return Bits; }
	}
}
