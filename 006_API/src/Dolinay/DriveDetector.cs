using System.Windows.Forms;
using System.Diagnostics.PerformanceData;

namespace Dolinay
{
    /// <summary>
    /// Handlers receive drive details through e. That type lives outside this file.
    /// </summary>
    public delegate void DriveDetectorEventHandler(object sender, DriveDetectorEventArgs e);
}
