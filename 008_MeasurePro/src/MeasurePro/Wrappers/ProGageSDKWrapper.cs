/*
 * Wraps a native probe and scanner library, libprogage.dll. The constructor adds an Others\ProGage
 * folder beside the entry assembly to the DLL search path. A DllImport library is loaded only on
 * its first call, so the constructor must run before any of the other methods. Each method
 * forwards to one native export and turns a DllNotFoundException into a logged error with a -1 or
 * false result; other exceptions propagate. POINT_DATA is a serializable record whose fields all
 * start at zero.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Reflection;
using MeasurePro.Utilities.ErrorHandle;

namespace MeasurePro.Wrappers

{
    public class ProGageSDKWrapper
    {
        private const string proGageSDK = "libprogage.dll";

        /// <summary>
        /// SetDllDirectory changes the folder Windows searches when this process loads a DLL by
        /// name.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        static extern bool SetDllDirectory(string lpPathName);

        /// <summary>
        /// Both callbacks are marshalled as native function pointers that the library can call
        /// back, and logPath follows CharSet.Auto.
        /// </summary>
        [DllImport(proGageSDK, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto)]
        static extern int Connect([MarshalAs(UnmanagedType.FunctionPtr)] ProbeHandleCallBack probeDel, [MarshalAs(UnmanagedType.FunctionPtr)] ScannerHandleCallBack scanDel, string logPath);


        [DllImport(proGageSDK, CallingConvention = CallingConvention.Cdecl)]
        static extern int Disconnect();

        [DllImport(proGageSDK, CallingConvention = CallingConvention.Cdecl)]
        static extern int StartScan();

        [DllImport(proGageSDK, CallingConvention = CallingConvention.Cdecl)]
        static extern int StopScan();

        [DllImport(proGageSDK, CallingConvention = CallingConvention.Cdecl)]
        static extern void Calibrate();

        [DllImport(proGageSDK, CallingConvention = CallingConvention.Cdecl)]
        static extern void ShowConfiguration();

        public ProGageSDKWrapper()
        {
            try
            {
                var path = System.Reflection.Assembly.GetEntryAssembly().Location;
                // Cuts the path at its last backslash to get the folder. For example, a location
                // ending in \bin\MeasurePro.exe gives \bin\Others\ProGage.
                string pathFoldertoSet = path.Substring(0, path.LastIndexOf('\\')) + "\\Others\\ProGage";
                SetDllDirectory(pathFoldertoSet);

            }
            catch (Exception e)
            {
                // The exception is rethrown, so a failure here leaves the caller without a
                // wrapper.
                throw e;
            }
        }

        /// <summary>
        /// Returns the native result unchanged, or -1 when the DLL cannot be found.
        /// </summary>
        public int ConnectFunc(ProbeHandleCallBack probeDel, ScannerHandleCallBack scanDel, string logPath)
        {
            try
            {
                return Connect(probeDel, scanDel, logPath);
            }
            catch (DllNotFoundException dllEx)
            {
                LogError.logger.Error("DllNotFoundException Message: " + dllEx.Message);
                LogError.logger.Error("DllNotFoundException Stack Trace: " + dllEx.StackTrace);
            }
            return -1;
        }

        public bool DisconnectFunc()
        {
            try
            {
                // A native result of 0 counts as success; any other value, or a missing DLL, gives
                // false.
                return (Disconnect() == 0);
            }
            catch (DllNotFoundException dllEx)
            {
                LogError.logger.Error("DllNotFoundException Message: " + dllEx.Message);
                LogError.logger.Error("DllNotFoundException Stack Trace: " + dllEx.StackTrace);
            }
            return false;
        }

        /// <summary>
        /// Returns the native result, or -1 if the DLL is missing; StopScanFunc below follows the
        /// same pattern.
        /// </summary>
        public int StartScanFunc()
        {
            try
            {
                return StartScan();
            }
            catch (DllNotFoundException dllEx)
            {
                LogError.logger.Error("DllNotFoundException Message: " + dllEx.Message);
                LogError.logger.Error("DllNotFoundException Stack Trace: " + dllEx.StackTrace);
            }
            return -1;
        }

        public int StopScanFunc()
        {
            try
            {
                return StopScan();
            }
            catch (DllNotFoundException dllEx)
            {
                LogError.logger.Error("DllNotFoundException Message: " + dllEx.Message);
                LogError.logger.Error("DllNotFoundException Stack Trace: " + dllEx.StackTrace);
            }
            return -1;
        }

        /// <summary>
        /// No result is reported; a missing DLL is only logged.
        /// </summary>
        public void CalibrateFunc()
        {
            try
            {
                Calibrate();
            }
            catch (DllNotFoundException dllEx)
            {
                LogError.logger.Error("DllNotFoundException Message: " + dllEx.Message);
                LogError.logger.Error("DllNotFoundException Stack Trace: " + dllEx.StackTrace);
            }
        }

        public void ShowConfigurationFunc()
        {
            try
            {
                ShowConfiguration();
            }
            catch(DllNotFoundException dllEx)
            {
                LogError.logger.Error("DllNotFoundException Message: " + dllEx.Message);
                LogError.logger.Error("DllNotFoundException Stack Trace: " + dllEx.StackTrace);
            }
        }
    }

    /// <summary>
    /// Twelve doubles, an int and a uint. The parameterless constructor sets all fourteen to zero,
    /// which matches default(POINT_DATA).
    /// </summary>
    [Serializable]
    public struct POINT_DATA
    {
        public double Xe;
        public double Xs;
        public double Ye;
        public double Ys;
        public double Ze;
        public double Zs;
        public double I;
        public double J;
        public double K;
        public double vI;
        public double vJ;
        public double vK;
        public int State;
        public uint tim;

        public POINT_DATA()
        {
            this.Xe = 0;
            this.Xs = 0;
            this.Ye = 0;
            this.Ys = 0;
            this.Ze = 0;
            this.Zs = 0;
            this.I = 0;
            this.J = 0;
            this.K = 0;
            this.vI = 0;
            this.vJ = 0;
            this.vK = 0;
            this.State = 0;
            this.tim = 0;
        }
    }
}
