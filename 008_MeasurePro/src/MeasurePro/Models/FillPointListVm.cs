using API.Globals;
using System.Collections.Generic;

namespace MeasurePro.Models
{
    /// <summary>
    /// Collects the coordinates of imported points (the Points import of TreeModel) as a list of
    /// Point3D, in the order they are added.
    /// </summary>
    public class FillPointListVm
    {
        public List<Point3D> point_list = new List<Point3D>();

        public void AddPoint(PointInPointCloud point)
        {
            point_list.Add(point.CoordinatePoint);
        }
    }
}
