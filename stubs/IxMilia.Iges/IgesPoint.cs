// Stand-in for IxMilia.Iges.Entities IgesPoint/IgesVector (IxMilia.Iges library): 3-D points and vectors with their arithmetic.
using System;

namespace IxMilia.Iges.Entities
{
    public struct IgesPoint
    {
        public double X, Y, Z;
        public IgesPoint(double x, double y, double z) { X = x; Y = y; Z = z; }

        public static IgesPoint operator +(IgesPoint a, IgesPoint b) => new IgesPoint(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static IgesPoint operator *(IgesPoint p, double s) => new IgesPoint(p.X * s, p.Y * s, p.Z * s);
    }

    public struct IgesVector
    {
        public double X, Y, Z;
        public IgesVector(double x, double y, double z) { X = x; Y = y; Z = z; }

        public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);

        /// <summary>Unit vector in the same direction; the zero vector stays zero.</summary>
        public IgesVector Normalize()
        {
            double length = Length;
            return length == 0 ? this : new IgesVector(X / length, Y / length, Z / length);
        }

        public IgesVector Cross(IgesVector v) => new IgesVector(Y * v.Z - Z * v.Y, Z * v.X - X * v.Z, X * v.Y - Y * v.X);
        public double Dot(IgesVector v) => X * v.X + Y * v.Y + Z * v.Z;

        public static IgesVector operator *(IgesVector v, double s) => new IgesVector(v.X * s, v.Y * s, v.Z * s);
        public static implicit operator IgesPoint(IgesVector v) => new IgesPoint(v.X, v.Y, v.Z);
        public static implicit operator IgesVector(IgesPoint p) => new IgesVector(p.X, p.Y, p.Z);
    }
}
