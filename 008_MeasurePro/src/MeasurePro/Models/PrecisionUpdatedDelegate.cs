using API.Globals;

namespace MeasurePro.Models
{
    /// <summary>
    /// Raised when the precision setting changes.
    /// </summary>
    public delegate void PrecisionUpdatedDelegate(object sender, PrecisionUpdatedArgs e);
}
