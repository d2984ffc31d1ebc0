using System.Collections.Generic;

namespace MeasurePro.Hoops
{
    /// <summary>
    /// Points selected in one point cloud (VisualizeSelection.selectedPC): the cloud's shell and the
    /// set of selected vertex indices, so a point selected twice is held once.
    /// </summary>
    public class SelectedPointCloudDetails
    {
        public HPS.ShellKey PointKey { get; }
        public HashSet<ulong> PointsIndices { get; set; }

        public SelectedPointCloudDetails(HPS.ShellKey shellKey, HashSet<ulong> pointsIndices)
        {
            PointKey = shellKey;
            PointsIndices = pointsIndices;
        }
    }
}
