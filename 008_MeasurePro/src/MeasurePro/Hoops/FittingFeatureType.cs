namespace MeasurePro.Hoops
{
    /// <summary>
    /// Feature codes of the native FeatureDetails fits (libmputilities CommonFitFeature/FitFeature, the feaType argument of
    /// MpFeatureFittingInterfaceWrapper: 0 circle, 1 cone, 2 cylinder, 4 bevel edge; CalibrationGuide passes 7 for a sphere).
    /// </summary>
    public enum FittingFeatureType
    {
        Circle = 0,
        Cone = 1,
        Cylinder = 2,
        Line = 3,
        BevelEdge = 4,
        Plane = 5,
        Point = 6,
        Sphere = 7
    }
}
