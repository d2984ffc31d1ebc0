/*
 * Pairs a distance with an incident angle for a point and serializes both through MessagePack
 * under integer keys 0 and 1. A default, a value and a copy constructor are provided, and each
 * logs rather than rethrows any exception.
 */
using System;
using MessagePack;
using MeasurePro.Utilities.ErrorHandle;

namespace API.Globals
{
    [MessagePackObject(false)]
    public class PointFilterDetails
    {
        #region Properties
        /// <summary>
        /// Keys 0 and 1 fix the binary layout, so renumbering or swapping them would misread data
        /// serialized earlier.
        /// </summary>
        [MessagePack.Key(0)]
        public double Distance { get; set; }
        [MessagePack.Key(1)]
        public double IncidentAngle { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Sets both fields to zero explicitly, which matches the default a double field already
        /// has.
        /// </summary>
        public PointFilterDetails()
        {
            try
            {
                Distance = 0.0;
                IncidentAngle = 0.0;
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
        }

        public PointFilterDetails(double distance, double incident_angle)
        {
            try
            {
                Distance = distance;
                IncidentAngle = incident_angle;
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
        }

        /// <summary>
        /// Copies field by field. A null rhs is caught and logged, which leaves both values at 0.
        /// </summary>
        public PointFilterDetails(PointFilterDetails rhs)
        {
            try
            {
                Distance = rhs.Distance;
                IncidentAngle = rhs.IncidentAngle;
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
        }
        #endregion
    }
}
