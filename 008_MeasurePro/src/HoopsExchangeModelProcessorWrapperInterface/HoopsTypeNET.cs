/*
 * Defines serializable structs of plain doubles: a circle curve, a cylinder surface and a sphere
 * surface. Each one stores a center and radius. The circle also holds two axis vectors, split into
 * x, y and z components, and a parameter interval.
 */
using System;

namespace HoopsExchangeModelProcessorWrapperInterface
{
    [Serializable]
    public struct Circle3DCurvature
    {
        public double centerX;
        public double centerY;
        public double centerZ;
        public double vectorX_x;
        public double vectorX_y;
        public double vectorX_z;
        public double vectorY_x;
        public double vectorY_y;
        public double vectorY_z;
        public double r; //<radius
        public double intervalMin; //<min t to eval
        public double intervalMax; //<max t to eval
    }

    [Serializable]
    public struct CylinderSurface
    {
        /// <summary>
        /// Holds only a center and a radius, with no axis direction.
        /// </summary>
        public double centerX;
        public double centerY;
        public double centerZ;
        public double r;
    }


    [Serializable]
    public struct SphereSurface
    {
        public double centerX;
        public double centerY;
        public double centerZ;
        public double r;
    }

}
