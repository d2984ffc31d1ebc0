/*
 * Holds a planar X, Y coordinate with a rotation R and lifts it into 3D. The point is placed at z
 * = 0, rotated by a matrix built from a quaternion between the unit Z axis and a normal, then
 * offset by a center point.
 */
namespace API.Globals
{
    public class Point2D
    {
        public double X { get; set; }
        public double Y { get; set; }
        public Matrix3d R { get; set; }
        public Point2D() { }
        public Point2D(double x, double y, Matrix3d r)
        {
            X = x;
            Y = y;
            R = r;
        }
        public Point3D To3D(Plane3d p)
        {
            Vector3D v1 = new Vector3D(0, 0, 1);
            Quaterniond qz = new Quaterniond(v1, p.Normal.ToMathVector());
            Matrix3d rz = qz.ToRotationMatrix();
            Vector3D m1 = new Vector3D(X, Y, 0);
            var m3 = rz.Multiply(m1);
            return new Point3D(m3.x + p.Center.X, m3.y + p.Center.Y, m3.z + p.Center.Z);

        }
        public Point3D To3D(Point3D c, Vector3D n)
        {
            // An identity R counts as not yet computed, so the rotation is built from n and
            // stored. Later calls reuse the stored R and ignore whatever n they pass.
            if(R.IsIdentity)
            {
                Vector3D v1 = new Vector3D(0, 0, 1);
                Quaterniond qz = new Quaterniond(n, v1);
                Matrix3d rz = qz.ToRotationMatrix();
                R=rz.Transpose();
            }
            Vector3D m1 = new Vector3D(X, Y, 0);
            var m3 = R.Multiply(m1);
            return new Point3D(m3.x + c.X, m3.y + c.Y, m3.z + c.Z);
        }
    }
}
