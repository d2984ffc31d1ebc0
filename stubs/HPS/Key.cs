// Stand-in for HPS.Key and HPS.GeometryKey: handles to objects in the renderer's scene database.
using System;

namespace HPS
{
	/// <summary>
	/// A key holds a Ref to a scene node and treats a deleted node as none, so Empty is true and
	/// Must throws for it; Wrap picks the key class by the node's kind.
	/// </summary>
	public class Key : Object
	{
		internal Key(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }

		internal Key(Node node) : base(new Ref(node)) { }

		public Key() : this((Node)null) { }

		internal Key(Key in_that) : this(in_that?.Node) { }

		/// <summary>The database object, or null once deleted.</summary>
		internal Node Node
		{
			get
			{
				Node n = (Impl as Ref)?.Target as Node;
				return n == null || n.Deleted ? null : n;
			}
		}

		internal Node Must
		{
			get { return Node ?? throw new InvalidOperationException("The key is invalid or its object was deleted."); }
		}

		/// <summary>A wrapper of the key class that matches the object's kind.</summary>
		internal static Key Wrap(Node n)
		{
			switch (n?.Kind)
			{
				case HPS.Type.SegmentKey: return new SegmentKey(n);
				case HPS.Type.WindowKey: return new WindowKey(n);
				case HPS.Type.PortfolioKey: return new PortfolioKey(n);
				case HPS.Type.ShellKey: return new ShellKey(n);
				case HPS.Type.CylinderKey: return new CylinderKey(n);
				case HPS.Type.SphereKey: return new SphereKey(n);
				case HPS.Type.LineKey: return new LineKey(n);
				case HPS.Type.TextKey: return new TextKey(n);
				case HPS.Type.MarkerKey: return new MarkerKey(n);
				case HPS.Type.CircleKey: return new CircleKey(n);
				case HPS.Type.CircularArcKey: return new CircularArcKey(n);
				case null: return new Key((Node)null);
				default: return new GeometryKey(n);
			}
		}

		public override HPS.Type Type() { return Node?.Kind ?? HPS.Type.None; }

		public override bool Empty() { return Node == null; }

		public override void Reset() { if (Impl is Ref r) r.Target = null; }

		public virtual void Delete() { Node?.Delete(); }

		public bool HasOwner() { return Node?.Owner != null; }

		public SegmentKey Owner() { return new SegmentKey(Node?.Owner); }

		public SegmentKey Up() { return Owner(); }

		public string Name() { return Node?.Name ?? ""; }

		public override bool Equals(object obj) { return obj is Key k && k.Node == Node; }

		public override int GetHashCode() { return Node?.GetHashCode() ?? 0; }
	}

	/// <summary>Stand-in for HPS.GeometryKey: a key to geometry inserted into a segment.</summary>
	public class GeometryKey : Key
	{
		internal GeometryKey(Node node) : base(node) { }

		internal GeometryKey() { }

		internal GeometryKey(Key in_that) : base(in_that) { }

		public GeometryKey UnsetAllUserData()
		{
			Must.UserData.Clear();
			return this;
		}

		public GeometryKey SetPriority(int in_priority)
		{
			Must.Priority = in_priority;
			return this;
		}
	}
}
