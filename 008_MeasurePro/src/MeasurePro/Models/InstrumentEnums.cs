/*
 * Enumerates camera types and scanner unit models, each numbered from zero.
 */
namespace MeasurePro.Models
{
    public enum CAMERA_TYPE {
        NIT_CAMERA,
        BASLER_CAMERA
    };
    public enum UNIT_TYPE
    {
        RAPIDSCAN1,
        RAPIDSCAN_2,
        RAPIDSCAN_2_PLUS
    };
}
