// Stand-in for HPS.Quaternion: a rotation.
using System;

namespace HPS
{
	[Serializable]
	public struct Quaternion
	{
		public float w, x, y, z;

		internal Quaternion(float in_w, float in_x, float in_y, float in_z) { w = in_w; x = in_x; y = in_y; z = in_z; }
	}
}
