using API.Globals;
using MathNet.Numerics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MeasurePro.Models
{
    /// <summary>
    /// Outlier rejection applied to the LADAR gather statistics. The setting OutlierRejectionType
    /// holds one of these names.
    /// </summary>
    public enum RejectionTypes { None, Sigma, Chauvenet }

    /// <summary>
    /// One observation of a feature in a LADAR gather: the device position it was measured from
    /// and the deviation measured there.
    /// </summary>
    public class FeatureObservation
    {
        public string DevicePositionName { get; set; }
        public Point3D DevicePositionLocation { get; set; }
        public double Deviation { get; set; }
        public bool IsDuplicate { get; set; }
        public bool IsRejected { get; set; }
    }

    /// <summary>
    /// The observations of one feature gathered from several device positions.
    /// </summary>
    public class FeatureObservationStats
    {
        public string FeatureName { get; set; }
        public List<FeatureObservation> Observations { get; set; } = new List<FeatureObservation>();
        public int RejectedCount => Observations.Count(o => o.IsRejected);
    }

    public static class RobotCalibrationUtilities
    {
        /// <summary>
        /// Flags, per feature, the observations to reject. An observation whose device position
        /// lies closer than distanceFilter to one already counted is a duplicate and stays out of
        /// the statistics. With sigmaMultiplier k &gt; 0 an observation is rejected when
        /// |d - mean| &gt; k*sigma; with -1 Chauvenet's criterion rejects it when
        /// N*erfc(|d - mean| / (sigma*sqrt 2)) &lt; 0.5. The input is not changed.
        /// </summary>
        public static List<FeatureObservationStats> GetFeatureFit(List<FeatureObservationStats> stats, double distanceFilter, double sigmaMultiplier)
        {
            List<FeatureObservationStats> fit = new List<FeatureObservationStats>();
            foreach (FeatureObservationStats feature in stats)
            {
                FeatureObservationStats result = new FeatureObservationStats { FeatureName = feature.FeatureName };
                List<FeatureObservation> counted = new List<FeatureObservation>();
                foreach (FeatureObservation o in feature.Observations)
                {
                    bool duplicate = o.DevicePositionLocation != null && counted.Any(c => c.DevicePositionLocation != null && c.DevicePositionLocation.DistanceTo(o.DevicePositionLocation) < distanceFilter);
                    FeatureObservation copy = new FeatureObservation { DevicePositionName = o.DevicePositionName, DevicePositionLocation = o.DevicePositionLocation, Deviation = o.Deviation, IsDuplicate = duplicate };
                    result.Observations.Add(copy);
                    if (!duplicate)
                        counted.Add(copy);
                }
                int n = counted.Count;
                if (n > 1)
                {
                    double mean = counted.Average(c => c.Deviation);
                    double sigma = Math.Sqrt(counted.Sum(c => (c.Deviation - mean) * (c.Deviation - mean)) / (n - 1));
                    if (sigma > 0)
                    {
                        foreach (FeatureObservation c in counted)
                        {
                            double z = Math.Abs(c.Deviation - mean) / sigma;
                            c.IsRejected = sigmaMultiplier < 0 ? n * SpecialFunctions.Erfc(z / Math.Sqrt(2)) < 0.5 : z > sigmaMultiplier;
                        }
                    }
                }
                fit.Add(result);
            }
            return fit;
        }
    }
}
