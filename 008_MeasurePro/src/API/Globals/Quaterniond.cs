using System;

namespace API.Globals
{
    /// <summary>
    /// Unit quaternion w + xi + yj + zk holding a rotation, as Frame3d keeps it next to its matrix.
    /// </summary>
    [Serializable]
    public class Quaterniond
    {
        public double w;
        public double x;
        public double y;
        public double z;

        /// <summary>
        /// The identity rotation; also what JSON reading starts from.
        /// </summary>
        public Quaterniond() : this(1, 0, 0, 0) { }

        public Quaterniond(double w, double x, double y, double z)
        {
            this.w = w;
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public Quaterniond(Quaterniond q) : this(q.w, q.x, q.y, q.z) { }

        /// <summary>
        /// The shortest rotation that turns the direction from onto the direction to. Opposite
        /// directions turn by 180 degrees about an axis perpendicular to from.
        /// </summary>
        public Quaterniond(Vector3D from, Vector3D to)
        {
            Vector3D a = from.Normalized;
            Vector3D b = to.Normalized;
            double d = a.Dot(b);
            if (d < -1.0 + 1e-12)
            {
                Vector3D axis = a.Cross(Vector3D.AxisX);
                if (axis.Length < 1e-6) axis = a.Cross(Vector3D.AxisY);
                axis = axis.Normalized;
                w = 0; x = axis.x; y = axis.y; z = axis.z;
                return;
            }
            Vector3D c = a.Cross(b);
            w = 1.0 + d; x = c.x; y = c.y; z = c.z;
            Normalize();
        }

        /// <summary>
        /// The quaternion of a rotation matrix (Shepperd's method, largest diagonal term first).
        /// </summary>
        public Quaterniond(Matrix3d m)
        {
            double trace = m[0, 0] + m[1, 1] + m[2, 2];
            if (trace > 0)
            {
                double s = Math.Sqrt(trace + 1.0) * 2;
                w = 0.25 * s;
                x = (m[2, 1] - m[1, 2]) / s;
                y = (m[0, 2] - m[2, 0]) / s;
                z = (m[1, 0] - m[0, 1]) / s;
            }
            else if (m[0, 0] > m[1, 1] && m[0, 0] > m[2, 2])
            {
                double s = Math.Sqrt(1.0 + m[0, 0] - m[1, 1] - m[2, 2]) * 2;
                w = (m[2, 1] - m[1, 2]) / s;
                x = 0.25 * s;
                y = (m[0, 1] + m[1, 0]) / s;
                z = (m[0, 2] + m[2, 0]) / s;
            }
            else if (m[1, 1] > m[2, 2])
            {
                double s = Math.Sqrt(1.0 + m[1, 1] - m[0, 0] - m[2, 2]) * 2;
                w = (m[0, 2] - m[2, 0]) / s;
                x = (m[0, 1] + m[1, 0]) / s;
                y = 0.25 * s;
                z = (m[1, 2] + m[2, 1]) / s;
            }
            else
            {
                double s = Math.Sqrt(1.0 + m[2, 2] - m[0, 0] - m[1, 1]) * 2;
                w = (m[1, 0] - m[0, 1]) / s;
                x = (m[0, 2] + m[2, 0]) / s;
                y = (m[1, 2] + m[2, 1]) / s;
                z = 0.25 * s;
            }
            Normalize();
        }

        public static Quaterniond Identity => new Quaterniond(1, 0, 0, 0);

        public Quaterniond Copy() => new Quaterniond(this);

        private void Normalize()
        {
            double n = Math.Sqrt(w * w + x * x + y * y + z * z);
            w /= n; x /= n; y /= n; z /= n;
        }

        public Matrix3d ToRotationMatrix()
        {
            return new Matrix3d(1 - 2 * (y * y + z * z), 2 * (x * y - w * z), 2 * (x * z + w * y),
                                2 * (x * y + w * z), 1 - 2 * (x * x + z * z), 2 * (y * z - w * x),
                                2 * (x * z - w * y), 2 * (y * z + w * x), 1 - 2 * (x * x + y * y), true);
        }

        /// <summary>
        /// The frame axes this rotation gives, the columns of its matrix.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore] public Vector3D AxisX => ToRotationMatrix().Column(0);
        [Newtonsoft.Json.JsonIgnore] public Vector3D AxisY => ToRotationMatrix().Column(1);
        [Newtonsoft.Json.JsonIgnore] public Vector3D AxisZ => ToRotationMatrix().Column(2);
    }
}
