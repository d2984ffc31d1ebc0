// Stand-in for HPS.Kit, the base of the renderer's kits (plain value holders that are copied in and out of the database).
using System;
using System.Linq;

namespace HPS
{
	[Serializable]
	public abstract class Kit : Object
	{
		internal Kit() : base((object)null) { }

		/// <summary>A copy that shares nothing mutable with this kit.</summary>
		internal Kit CopyKit()
		{
			Kit k = (Kit)MemberwiseClone();
			k.DeepenCopy();
			return k;
		}

		/// <summary>Replaces the copied references to arrays and lists with copies.</summary>
		protected virtual void DeepenCopy() { }
	}

	internal static class Kits
	{
		internal static object Copy(object value)
		{
			if (value is Kit k)
				return k.CopyKit();
			if (value is Array a)
				return a.Clone();
			return value;
		}

		internal static T[] Copy<T>(T[] a) { return a == null ? null : (T[])a.Clone(); }

		internal static System.Collections.Generic.List<T> Copy<T>(System.Collections.Generic.List<T> l) { return l == null ? null : l.ToList(); }
	}
}
