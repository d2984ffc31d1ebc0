/*
 * Holds a joint count and a color as three float channels.
 */
namespace MeasurePro.Hoops
{
    public struct DefinedModelProperties
    {
        public int joints;
        public float colorR;
        public float colorG;
        public float colorB;
    }
}
