// Stand-in for HPS.KeyPath: a path of keys from an object up through the segments and includes to a window; converts coordinates along it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace HPS
{
	public class KeyPath : Object
	{
		internal List<Node> Nodes = new List<Node>();

		public KeyPath() : base((object)null) { }

		internal KeyPath(IEnumerable<Node> nodes) : this() { Nodes.AddRange(nodes); }

		public KeyPath(Key[] in_keys) : this(in_keys.Select(k => k.Node)) { }

		public KeyPath SetKeys(Key[] in_keys)
		{
			Nodes = in_keys.Select(k => k.Node).ToList();
			return this;
		}

		public bool ShowKeys(out Key[] out_keys)
		{
			out_keys = Nodes.Select(Key.Wrap).ToArray();
			return out_keys.Length > 0;
		}

		public KeyPath PushBack(Key in_key)
		{
			Nodes.Add(in_key.Node);
			return this;
		}

		public KeyPath PushBack(Key[] in_keys)
		{
			Nodes.AddRange(in_keys.Select(k => k.Node));
			return this;
		}

		/// <summary>Converts a point between object, world, window and normalized space along this path.</summary>
		public bool ConvertCoordinate(Coordinate.Space in_space, Point in_point, Coordinate.Space in_output_space, out Point out_point)
		{
			MatrixKit toWorld = Scene.PathMatrix(Nodes);
			CameraKit cam = Scene.PathCamera(Nodes);
			Point world;
			switch (in_space)
			{
				case Coordinate.Space.Object: world = toWorld.Transform(in_point); break;
				case Coordinate.Space.World: world = in_point; break;
				default: world = Scene.WindowToWorld(cam, in_point); break;
			}
			switch (in_output_space)
			{
				case Coordinate.Space.Object: out_point = toWorld.Invert().Transform(world); break;
				case Coordinate.Space.World: out_point = world; break;
				default: out_point = Scene.WorldToWindow(cam, world); break;
			}
			return true;
		}
	}
}
