/*
 * Enumerates the eight window edges and corners, counterclockwise from top-left.
 */
namespace MeasurePro.Resize
{
    public enum ResizeDirections
    {
        TopLeft,
        Left,
        BottomLeft,
        Bottom,
        BottomRight,
        Right,
        TopRight,
        Top
    }
}
