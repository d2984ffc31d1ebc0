using System;

namespace API.Globals
{
    public static class MathUtil
    {
        /// <summary>
        /// The value limited to [min, max], e.g. a cosine kept in [-1, 1] before Math.Acos.
        /// </summary>
        public static double Clamp(double value, double min, double max) => Math.Max(min, Math.Min(max, value));

        /// <summary>
        /// True when the value lies within epsilon of zero.
        /// </summary>
        public static bool NearZero(double value, double epsilon) => Math.Abs(value) < epsilon;
    }
}
