using System;

namespace Dolinay
{
    /// <summary>
    /// The drive that was removed, as its root name (for example "E:\").
    /// </summary>
    public class DriveDetectorEventArgs : EventArgs
    {
        public string Drive;

        public DriveDetectorEventArgs(string drive)
        {
            Drive = drive;
        }
    }
}
