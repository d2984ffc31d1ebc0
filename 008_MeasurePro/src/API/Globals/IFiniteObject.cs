/*
 * Declares small geometric capability interfaces: a bounding sphere and minimum box for finite
 * objects, height, length or width, and direction or normal vectors with an orientation flag and a
 * line or plane conversion.
 */
namespace API.Globals
{
    public interface IFiniteObject
    {
        Sphere BoundingSphere { get; }

        Box3d MinimumBoundingBox { get; }
    }

    public interface IHasHeight
    {
        double Height { get; }
    }

    public interface IHasLength
    {
        double Length { get; }
    }

    public interface IHasWidth
    {
        double Width { get; }
    }

    public interface ILinearObject
    {
        SpatialVector3d DirectionVector { get; }

        bool IsOriented { get; }

        Line3d ToLine { get; }
    }

    public interface IPlanarObject
    {
        SpatialVector3d Normal { get; }

        bool IsOriented { get; }

        Plane3d ToPlane { get; }
    }
}
