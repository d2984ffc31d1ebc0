/*
 * Declares a parameterless, cdecl-convention callback type that native code can invoke.
 */
using System.Runtime.InteropServices;

namespace laser_tracker_driver_wrapper
{
    #region  datatype
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void AccMeasureCallBack();   
    #endregion
}
