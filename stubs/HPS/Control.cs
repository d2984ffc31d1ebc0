// Stand-in for HPS.Control, the base of the renderer's attribute controls: each keeps its settings on the segment it belongs to.
using System;

namespace HPS
{
	public class Control : Object
	{
		internal readonly Node Seg;

		internal Control(Node segment) : base(new Ref(segment)) { Seg = segment ?? throw new InvalidOperationException("The key is invalid or its object was deleted."); }

		private string Full(string name) { return GetType().Name.Replace("Control", "") + "." + name; }

		internal void Put(string name, object value) { Seg.Attributes[Full(name)] = value; }

		internal bool Get<T>(string name, out T value) { return Seg.TryAttr(Full(name), out value); }

		/// <summary>Removes every setting of this control from the segment.</summary>
		internal void UnsetAll()
		{
			string prefix = Full("");
			foreach (string k in new System.Collections.Generic.List<string>(Seg.Attributes.Keys))
				if (k.StartsWith(prefix, StringComparison.Ordinal))
					Seg.Attributes.Remove(k);
		}
	}
}
