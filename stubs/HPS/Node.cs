// Stand-in for the HPS renderer's scene database: segments, their geometry, attributes, metadata and include links.
using System.Collections.Generic;
using System.Linq;

namespace HPS
{
	[System.Serializable]
	internal sealed class Node
	{
		internal HPS.Type Kind;
		internal Node Owner;
		internal string Name = "";
		internal readonly List<Node> Segments = new List<Node>();
		internal readonly List<Node> Geometry = new List<Node>();
		internal readonly List<Node> Includes = new List<Node>();
		internal readonly Dictionary<string, object> Attributes = new Dictionary<string, object>();
		internal readonly Dictionary<string, object> UserData = new Dictionary<string, object>();
		/// <summary>The kit a geometry was inserted from (its points, colours, normals...).</summary>
		internal object Data;
		internal int Priority;
		internal bool Deleted;

		internal Node(HPS.Type kind, Node owner, string name = "")
		{
			Kind = kind;
			Name = name ?? "";
			Owner = owner;
			if (owner != null)
			{
				if (kind == HPS.Type.SegmentKey)
					owner.Segments.Add(this);
				else
					owner.Geometry.Add(this);
			}
		}

		internal bool IsSegment { get { return Kind == HPS.Type.SegmentKey || Kind == HPS.Type.WindowKey; } }

		internal T Attr<T>(string name, T fallback)
		{
			return Attributes.TryGetValue(name, out object v) && v is T t ? t : fallback;
		}

		internal bool TryAttr<T>(string name, out T value)
		{
			if (Attributes.TryGetValue(name, out object v) && v is T t)
			{
				value = t;
				return true;
			}
			value = default(T);
			return false;
		}

		internal void Detach()
		{
			if (Owner != null)
			{
				Owner.Segments.Remove(this);
				Owner.Geometry.Remove(this);
			}
			Owner = null;
		}

		internal void Delete()
		{
			Detach();
			MarkDeleted();
		}

		private void MarkDeleted()
		{
			Deleted = true;
			foreach (Node n in Segments.Concat(Geometry).ToList())
				n.MarkDeleted();
		}

		internal void MoveTo(Node newOwner)
		{
			Detach();
			Owner = newOwner;
			if (IsSegment)
				newOwner.Segments.Add(this);
			else
				newOwner.Geometry.Add(this);
		}

		/// <summary>A deep copy placed under newOwner.</summary>
		internal Node CopyTo(Node newOwner)
		{
			Node copy = new Node(Kind, newOwner, Name) { Data = Kits.Copy(Data), Priority = Priority };
			foreach (var a in Attributes)
				copy.Attributes[a.Key] = Kits.Copy(a.Value);
			foreach (var u in UserData)
				copy.UserData[u.Key] = u.Value;
			copy.Includes.AddRange(Includes);
			foreach (Node g in Geometry)
				g.CopyTo(copy);
			foreach (Node s in Segments)
				s.CopyTo(copy);
			return copy;
		}

		internal Node Child(string name)
		{
			return Segments.FirstOrDefault(s => s.Name == name);
		}

		/// <summary>The segments a search or a draw walks from here.</summary>
		internal IEnumerable<Node> Walk(bool subsegments, bool includes)
		{
			var seen = new HashSet<Node>();
			var stack = new Stack<Node>();
			stack.Push(this);
			while (stack.Count > 0)
			{
				Node n = stack.Pop();
				if (!seen.Add(n))
					continue;
				yield return n;
				if (subsegments || n == this)
				{
					if (includes)
						foreach (Node i in n.Includes)
							if (!i.Deleted)
								stack.Push(i);
				}
				if (subsegments)
					foreach (Node s in n.Segments)
						stack.Push(s);
			}
		}

		/// <summary>The segment itself and every owner above it, nearest first.</summary>
		internal IEnumerable<Node> Ancestry()
		{
			for (Node n = IsSegment ? this : Owner; n != null; n = n.Owner)
				yield return n;
		}

		/// <summary>The nearest value of an attribute set on this segment or above it.</summary>
		internal bool Inherited<T>(string name, out T value)
		{
			foreach (Node n in Ancestry())
				if (n.TryAttr(name, out value))
					return true;
			value = default(T);
			return false;
		}

		/// <summary>Object-to-world matrix: the modelling matrices of this segment and its owners.</summary>
		internal MatrixKit WorldMatrix()
		{
			MatrixKit m = MatrixKit.GetDefault();
			foreach (Node n in Ancestry())
				if (n.TryAttr("ModellingMatrix", out MatrixKit mm))
					m = m.Multiply(mm);
			return m;
		}
	}
}
