/*
 * Declares the handler signature that receives a LicenseUpdate.
 */
namespace MeasurePro.LicenseHandle
{
    public delegate void LicenseUpdateDelegate(LicenseUpdate e);
}
