using MeasurePro.Models;
using System.Collections.Generic;

namespace MeasurePro.ViewModels
{
    /// <summary>
    /// What a LADAR gather hands to the statistics view: per feature, its observations from the
    /// device positions.
    /// </summary>
    public class GatherPointsUiPackage
    {
        public List<FeatureObservationStats> Stats { get; set; }
    }

    public class LadarStatsViewModel
    {
        /// <summary>
        /// The package of the last gather; null until a gather has been made.
        /// </summary>
        public static GatherPointsUiPackage LastGatherPointsUiPackage { get; set; }
    }
}
