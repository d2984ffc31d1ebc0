/*
 * Wraps a connection to RoboDK on localhost for the main window. Construction kills running RoboDK
 * processes, waits, then connects. Check_RDK verifies the connection and retries once. StartRdk
 * places RoboDK's main window inside a host window and loads the configured project file.
 * SetParent and MoveWindow are raw user32 window calls.
 */
using MeasurePro.Views;
using System;
using System.Configuration;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace MeasurePro.Models
{
    public class RoboDKM : WithNotification
    {
        private MainWindowM MainWinM;
        public RoboDKNs.RoboDK RDK;
        public RoboDKNs.RoboDK.Item ROBOT;

        [DllImport("user32.dll")]
        public static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool MoveWindow(IntPtr hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint);

        public RoboDKM(MainWindowM _MainWinM)
        {
            MainWinM = _MainWinM;
            MeasurePro.Utilities.RapidScanUtility.KillApplication("RoboDK");
            // The one-second pause gives the killed process time to exit before a new connection
            // is opened.
            Thread.Sleep(1000);
            RDK = new RoboDKNs.RoboDK("localhost", false);
        }

        /// <summary>
        /// Returns false with no connection object. When disconnected, it shows a notice and tries
        /// once to reconnect, returning false only if that fails.
        /// </summary>
        public bool Check_RDK()
        {
            if (RDK == null)
                return false;
            if (!RDK.Connected())
            {
                System.Windows.Forms.MessageBox.Show("RobotDK not connected");
                if (!RDK.Connect())
                {
                    System.Windows.Forms.MessageBox.Show("RobotDK connect failed");
                    return false;
                }
            }

            return true;
        }

        public void StartRdk(IntPtr rdkHandle)
        {
            if (!Check_RDK()) //Not connected to RoboDK, exit
            {
                System.Windows.Forms.MessageBox.Show("RoboDK fail");
                return;
            }
            // The window is first detached to the desktop and then reparented to rdkHandle.
            SetParent(RDK.PROCESS.MainWindowHandle, IntPtr.Zero);
            SetParent(RDK.PROCESS.MainWindowHandle, rdkHandle);
            RDK.setWindowState(RoboDKNs.FormWindowState.minimize);
            RDK.setWindowState(RoboDKNs.FormWindowState.normal);
            string appPath = Directory.GetCurrentDirectory();
            int lastInd = appPath.LastIndexOf('\\');
            appPath = appPath.Substring(0, lastInd);
            // The working directory's parent and the RobodkProjectFile setting are concatenated,
            // so the setting has to start with a separator. A missing file is skipped.
            string pathToFile = appPath + ConfigurationManager.AppSettings["RobodkProjectFile"];
            if (File.Exists(pathToFile))
                RDK.AddFile(pathToFile);
        }
    }
}
