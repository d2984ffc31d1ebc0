/*
 * Plain data row for a residual statistics table: reference and measured coordinates, per-axis
 * weights, deltas and their magnitude, with flags for use in the calculation and for edited
 * weights.
 */
namespace MeasurePro.Dialogues;

public class TableResidualStatistics {
    public bool IsUsedForCalculation { get; set; }

    public string Name { get; set; }

    public double RefX { get; set; }

    public double RefY { get; set; }

    public double RefZ { get; set; }

    public double MeaX { get; set; }

    public double MeaY { get; set; }

    public double MeaZ { get; set; }

    public double WeigthX { get; set; }

    public double WeigthY { get; set; }

    public double WeigthZ { get; set; }

    public double DeltaX { get; set; }

    public double DeltaY { get; set; }

    public double DeltaZ { get; set; }

    /// <summary>
    /// Stored as set; nothing here works it out from the axis deltas.
    /// </summary>
    public double DeltaMag { get; set; }

    public bool IsWeightsEdited { get; set; }
}
