using System;

namespace MeasurePro.Hoops
{
    /// <summary>
    /// Vector and matrix arithmetic used by the viewer, the robot simulation and the feature fitting:
    /// matrices are row-major double arrays (3x3 = 9 values, 4x4 = 16 values).
    /// </summary>
    public static class VisualizeGeometry
    {
        public static double[] MatrixMultiplication33(double[] a, double[] b)
        {
            return Multiply(a, b, 3);
        }

        public static double[] MatrixMultiplication(double[] a, double[] b)
        {
            return Multiply(a, b, 4);
        }

        private static double[] Multiply(double[] a, double[] b, int n)
        {
            double[] r = new double[n * n];
            for (int row = 0; row < n; row++)
                for (int col = 0; col < n; col++)
                    for (int k = 0; k < n; k++)
                        r[row * n + col] += a[row * n + k] * b[k * n + col];
            return r;
        }

        public static float dot(HPS.Vector a, HPS.Vector b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }

        /// <summary>
        /// The vector scaled to length 1; a zero vector is returned unchanged.
        /// </summary>
        public static HPS.Vector UnitVector(HPS.Vector v)
        {
            float length = (float)Math.Sqrt(dot(v, v));
            return length == 0 ? v : new HPS.Vector(v.x / length, v.y / length, v.z / length);
        }

        public static float CalPointDistance(HPS.Point a, HPS.Point b)
        {
            return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
        }

        /// <summary>
        /// Signed distance of p from the plane of a fitted feature (through its centre, normal = its direction).
        /// </summary>
        public static float CalDistanceToPlane(Wrappers.FeatureDetails plane, HPS.Point p)
        {
            HPS.Vector normal = UnitVector(new HPS.Vector(plane.directX, plane.directY, plane.directZ));
            return dot(new HPS.Vector(p.x - plane.centerX, p.y - plane.centerY, p.z - plane.centerZ), normal);
        }
    }
}
