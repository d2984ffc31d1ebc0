using System.Collections.Generic;

namespace API.Globals
{
    /// <summary>
    /// The points picked in the tree for a feature fit, kept in five parallel lists: entry i of
    /// every list belongs to the same point. The lists are shared (static); callers clear them
    /// before a new selection.
    /// </summary>
    public class SelectedPointsDetails
    {
        public static List<Vector3D> selectedPoints = new List<Vector3D>();
        public static List<double> offsetValue = new List<double>();
        public static List<Vector3D> directionVector = new List<Vector3D>();
        public static List<string> pointNames = new List<string>();
        public static List<FeatureNominalType> nominalTypes = new List<FeatureNominalType>();
    }
}
