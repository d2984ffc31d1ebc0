/*
 * Declares internal enums for a manipulator's movement kind and its ten handle types.
 */
using HPS;

namespace MeasurePro.Hoops.Operators
{
    internal enum Movement
    {
        None,
        Translation,
        Rotation,
        PlaneTranslation,
        ViewPlaneTranslation,
    };

    internal enum InternalHandleType
    {
        rotation_x,
        rotation_y,
        rotation_z,
        axis_translation_x,
        axis_translation_y,
        axis_translation_z,
        plane_translation_x,
        plane_translation_y,
        plane_translation_z,
        center_point_translation,
        /// <summary>
        /// last is an alias of center_point_translation, so its value is nine, the highest handle
        /// value.
        /// </summary>
        last = center_point_translation
    };
}
