/*
 * Four colour names stored as short values 0 to 3, used for colour coding in views.
 */
namespace MeasurePro.ViewModels
{
    public enum ColorCodingEnum : short
    {
        DimGray,
        YellowGreen,
        ForestGreen,
        IndianRed
    }
}
