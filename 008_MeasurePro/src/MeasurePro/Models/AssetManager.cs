/*
 * Declares event handler delegates, each taking a sender and a typed argument. They cover active
 * frame, coordinate frame, coordinate system, CAD addition and unit changes.
 */
using API.Globals;

namespace MeasurePro.Models
{
    public delegate void ActiveFrameChangedDelegate(object sender, ActiveFrameChangedArgs frame);
    public delegate void CoordinateFrameAddedDeletedDelegate(object sender, CoordinateFrameAddedDeletedArgs e);
    public delegate void CoordinateSystemUpdatedDelegate(object sender, CoordinateSystemUpdatedArgs e);
    public delegate void CADAddedDelegate(object sender, CADddedEventArgs e);
    public delegate void UnitsUpdatedDelegate(object sender, UnitsUpdatedArgs e);
}
