using System.Runtime.InteropServices;
using System.Security.Policy;
using UnmanagedType = System.Runtime.InteropServices.UnmanagedType;

namespace MeasurePro.Wrappers
{
}
