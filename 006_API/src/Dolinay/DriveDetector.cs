/*
 * Keeps a snapshot of removable drive names and, on each Windows Forms timer tick, compares it
 * with a fresh scan, raising DeviceRemoved for every vanished name. Newly inserted drives raise
 * nothing. They only join the snapshot.
 */
using System.Windows.Forms;
using System.Diagnostics.PerformanceData;
using System.Collections.Generic;
using System.IO;

namespace Dolinay
{
    public delegate void DriveDetectorEventHandler(object sender, DriveDetectorEventArgs e);

    /// <summary>
    /// Watches the removable drives once a second on the UI timer and raises DeviceRemoved for each
    /// drive that has gone since the last look.
    /// </summary>
    public class DriveDetector
    {
        public event DriveDetectorEventHandler DeviceRemoved;

        private readonly Timer timer = new Timer();
        /// <summary>
        /// Holds the drive names from the last scan; each tick replaces the whole set.
        /// </summary>
        private HashSet<string> drives;

        public DriveDetector()
        {
            // Baseline taken before the timer starts, so drives present at construction are never
            // reported as added.
            drives = RemovableDrives();
            timer.Interval = 1000;
            timer.Tick += (s, e) => CheckDrives();
            timer.Enabled = true;
        }

        private static HashSet<string> RemovableDrives()
        {
            var set = new HashSet<string>();
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                if (drive.DriveType == DriveType.Removable)
                    set.Add(drive.Name);
            }
            return set;
        }

        /// <summary>
        /// Example: snapshot {E:\, F:\}, scan {E:\, G:\} raises one event for F:\, then G:\ is kept
        /// so its later removal is reported.
        /// </summary>
        private void CheckDrives()
        {
            HashSet<string> now = RemovableDrives();
            foreach (string drive in drives)
            {
                if (!now.Contains(drive))
                    DeviceRemoved?.Invoke(this, new DriveDetectorEventArgs(drive));
            }
            drives = now;
        }
    }
}
