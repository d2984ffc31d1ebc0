/*
 * Carries one intensity value per point, serialized by MessagePack under integer key 0, with a
 * default, a value and a copy constructor.
 */
using System;
using MessagePack;
using MeasurePro.Utilities.ErrorHandle;

namespace API.Globals
{
    /// <summary>
    /// MessagePackObject(false) keys members by their Key numbers rather than names, so key 0 must
    /// stay fixed for stored data to read back.
    /// </summary>
    [MessagePackObject(false)]
    public class PointExtraDetails
    {
        #region Properties
        [MessagePack.Key(0)]
        public double Intensity {  get; set; }
        #endregion

        #region Constructors
        public PointExtraDetails() { }

        public PointExtraDetails(double intensity)
        {
            try
            {
                Intensity = intensity;
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
        }

        /// <summary>
        /// A null rhs throws inside the try, is logged, and leaves Intensity at 0.
        /// </summary>
        public PointExtraDetails(PointExtraDetails rhs)
        {
            try
            {
                Intensity = rhs.Intensity;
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
