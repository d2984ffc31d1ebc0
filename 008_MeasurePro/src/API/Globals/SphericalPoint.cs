/*
 * Converts between Cartesian coordinates and an azimuth, elevation and distance triple in radians.
 * Azimuth is shifted by 90 degrees from the usual atan2 angle, so zero azimuth points along +Y.
 * Both converters log any exception and return null instead of throwing.
 */
using MeasurePro.Utilities.ErrorHandle;
using System;
using MessagePack;

namespace API.Globals
{
    /// <summary>
    /// Stores azimuth, elevation and distance. MessagePackObject(true) keys every serialized
    /// member by its name.
    /// </summary>
    [Serializable]
    [MessagePackObject(true)]
    public class SphericalPoint
    {
        /// <summary>
        /// Az and El are in radians, because they feed Math.Sin and Math.Cos directly.
        /// </summary>
        public double Distance;
        public double El;
        public double Az;

        public SphericalPoint() 
        {
            try
            {
                this.Az = 0.0;
                this.El = 0.0;
                this.Distance = 0.0;
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
        }
        public SphericalPoint(double az, double el, double distance) 
        {
            try
            {
                this.Az = az;
                this.El = el;
                this.Distance = distance;
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
        }

        /// <summary>
        /// The elevation returned here is measured up from the XY plane and the azimuth uses the
        /// same 90 degree shift as ToCartesian, so the two methods are inverses.
        /// </summary>
        public static SphericalPoint CartesianToSpherical(double x, double y, double z)
        {
            try
            {
                double dist = Math.Sqrt(x * x + y * y + z * z);

                // The origin has no direction, and z / dist would divide by zero, so it maps to
                // all-zero angles.
                if (dist == 0)
                {
                    return new SphericalPoint(0, 0, 0);
                }

                // Asin keeps elevation in [-pi/2, pi/2]. For example, (0, 1, 1) gives dist =
                // 1.414, El = pi/4 and Az = atan2(1, 0) - pi/2 = 0.
                double elevationAngle = Math.Asin(z / dist);
                return new SphericalPoint(Math.Atan2(y, x) - Constants.RADIAN_90, elevationAngle, dist);
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
            // Reached only after a logged exception.
            return null;
        }


        public Point3D ToCartesian()
        {
            try
            {
                // Adding the shift back undoes the subtraction in CartesianToSpherical. Az = 0, El
                // = 0 and Distance = 2 give (0, 2, 0), up to rounding.
                double sin_az = Math.Sin(Az + Constants.RADIAN_90);
                double cos_az = Math.Cos(Az + Constants.RADIAN_90);
                double cos_el = Math.Cos(El);
                double sin_el = Math.Sin(El);
                double x = Distance * cos_el * cos_az; double y = Distance * cos_el * sin_az; double z = Distance * sin_el;
                return new Point3D(x, y, z);
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
            return null;
        }
    }
}
