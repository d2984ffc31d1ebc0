/*
 * Wraps kernel32's GetShortPathName behind an interface so callers can get the 8.3 short form of a
 * path. The path is sent with the \\?\ prefix, and that prefix is removed from the result. Any
 * exception is logged and yields an empty string.
 */
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Text;
using System.Runtime.InteropServices;


namespace MeasurePro.Utilities
{

    interface IWin32MarshalWrapperInterface
    {
        string GetShortPath(string path);
    }

	public class Win32MarshalWrapper : IWin32MarshalWrapperInterface
	{		
		/// <summary>
		/// Buffer size in characters for the short name.
		/// </summary>
		private const int MAX_PATH = 255;

		[DllImport("kernel32", SetLastError=true, CharSet=CharSet.Unicode)]
		private static extern int GetShortPathName(
			[MarshalAs(UnmanagedType.LPTStr)]
			string pathName,
			[MarshalAs(UnmanagedType.LPTStr)]
			StringBuilder shortName,
			int cbShortName);



        /// <summary>
        /// Explicit interface implementation, so it can be called only through an
        /// IWin32MarshalWrapperInterface reference.
        /// </summary>
        string IWin32MarshalWrapperInterface.GetShortPath(string path)
        {
            try
            {
                StringBuilder shortPath = new StringBuilder(MAX_PATH);
                // The return value is not checked: if the path does not exist or the short name
                // needs more than MAX_PATH characters, the buffer stays empty and "" is returned.
                GetShortPathName(@"\\?\" + path, shortPath, MAX_PATH);
                return shortPath.ToString().Replace(@"\\?\", string.Empty);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return "";
        }


    }
}
