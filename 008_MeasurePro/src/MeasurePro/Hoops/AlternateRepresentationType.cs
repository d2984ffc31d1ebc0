/*
 * Chooses between two alternate representations: all points or edges.
 */
namespace MeasurePro.Hoops
{
    public enum AlternateRepresentationType
    {
        AllPoints,
        Edges
    }
}
