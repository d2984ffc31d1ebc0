using System;

namespace API.Globals
{
    /// <summary>
    /// Single-precision 3-D vector, as the drawing code and the tracker probe offsets use it.
    /// Values given as double are narrowed to float.
    /// </summary>
    [Serializable]
    public class Vector3f
    {
        public float x;
        public float y;
        public float z;

        public Vector3f() { }

        public Vector3f(double x, double y, double z)
        {
            this.x = (float)x;
            this.y = (float)y;
            this.z = (float)z;
        }

        public float this[int i] => (float)((Vector3D)this)[i];
    }
}
