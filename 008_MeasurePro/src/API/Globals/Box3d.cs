using System;

namespace API.Globals
{
    /// <summary>
    /// An axis-aligned box given by its lowest and highest corner, the bounding box that
    /// IFiniteObject names.
    /// </summary>
    [Serializable]
    public class Box3d
    {
        public Point3D Min { get; set; }
        public Point3D Max { get; set; }
    }
}
