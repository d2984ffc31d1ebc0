/*
 * Declares the handler signature that receives ChangeBottomMessageArgs.
 */
using API.Globals;

namespace MeasurePro.Utilities
{
    public delegate void UpdateBottomMessageDelegate(object sender, ChangeBottomMessageArgs e);
}
