/*
 * Holds a Cartesian pose as X, Y, Z positions and Rx, Ry, Rz rotations, together with a Tool and a
 * Work value, and turns it into a six-element array in X, Y, Z, Rx, Ry, Rz order.
 */
using System;

namespace ZalreLin
{
    public class CarPos
    {
        public double X, Y, Z, Rx, Ry, Rz;
        public Tool tool = new Tool();
        public Work work = new Work();
        public CarPos() { }
        public CarPos(Tool t)
        {
            this.tool = t;
        }
        public CarPos(Work w)
        {
            this.work = w;
        }
        public CarPos(Tool t, Work w)
        {
            this.tool = t;
            this.work = w;
        }
        public CarPos(CarPos pt)
        {
            this.tool = pt.tool;
            this.work = pt.work;
            this.X=pt.X;
            this.Y=pt.Y;
            this.Z=pt.Z;
            this.Rx=pt.Rx;
            this.Ry=pt.Ry;
            this.Rz=pt.Rz;
        }
        /// <summary>
        /// The arguments a, b and c become Rx, Ry and Rz; tool and work keep their defaults.
        /// </summary>
        public CarPos(double x, double y, double z, double a, double b, double c)
        {
            this.X = x;
            this.Y = y;
            this.Z = z;
            this.Rx = a;
            this.Ry = b;
            this.Rz = c;
        }

        /// <summary>
        /// Scales each value by 10^precision and truncates toward zero, e.g. X = 12.3456 with
        /// precision 2 gives 1234, and -0.019 gives -1.
        /// </summary>
        public int[] TranArray(int precision)
        {
            return new int[] { (int)(X * Math.Pow(10, precision)), (int)(Y * Math.Pow(10, precision)), (int)(Z * Math.Pow(10, precision)), (int)(Rx * Math.Pow(10, precision)), (int)(Ry * Math.Pow(10, precision)), (int)(Rz * Math.Pow(10, precision)) };
        }
        public double[] TranArray()
        {
            return new double[] { X, Y, Z, Rx, Ry, Rz };
        }
    }
}
