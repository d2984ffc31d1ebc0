// Stand-in for HPS.ModifierKeys: a set of held keyboard modifiers.
namespace HPS
{
	public struct ModifierKeys
	{
		internal int Bits;

		private ModifierKeys(int bits) { Bits = bits; }

		public static ModifierKeys KeyLeftShift() { return new ModifierKeys(1); }

		/// <summary>True when a shift key is held.</summary>
		public bool Shift() { return (Bits & 1) != 0; }

		internal bool HasAll(ModifierKeys other) { return (Bits & other.Bits) == other.Bits; }

		public override bool Equals(object obj) { return obj is ModifierKeys m && m.Bits == Bits; }

		public override int GetHashCode() { return Bits; }
	}
}
