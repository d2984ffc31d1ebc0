namespace MeasurePro.Hoops
{
    /// <summary>
    /// Combination of RapidScan shots named by a "CombineShots" definition file. MainWindowM.CombineShots creates
    /// it once the user picked such a file; no caller reads or calls anything on it, so it holds no members.
    /// </summary>
    public class CombineShots
    {
    }
}
