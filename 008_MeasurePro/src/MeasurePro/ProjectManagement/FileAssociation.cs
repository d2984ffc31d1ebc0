/*
 * Registers a file extension for the current user under Software\Classes. The extension key's
 * default value names a progID; when a progID is given, its key gets an optional description, a
 * DefaultIcon and an open command. Icon and application paths are stored in short form.
 * IsAssociated only reports whether the extension key exists under the current user's classes.
 */
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;

namespace MeasurePro.ProjectManagement
{
    public class FileAssociation
    {
        [DllImport("Kernel32.dll")]
        private static extern uint GetShortPathName(string lpszLongPath, [Out] StringBuilder lpszShortPath, uint cchBuffer);
        
        /// <summary>
        /// Asks Windows for the short (8.3) form of the path into a 1000-character buffer and
        /// returns whatever the call wrote there.
        /// </summary>
        private static string ToShortPathName(string longName)
        {
            var s = new StringBuilder(1000);
            uint iSize = (uint)s.Capacity;
            GetShortPathName(longName, s, iSize);
            return s.ToString();
        }

        public static void Associate(string extension, string progID, string description, string icon, string application)
        {
            // The extension key is written first in every case, so a null progID stores an empty
            // default value and the progID block below is skipped.
            Registry.CurrentUser.CreateSubKey("Software\\Classes\\" + extension).SetValue("", progID ?? string.Empty);

            if (progID != null && progID.Length > 0)
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\Classes\\" + progID))
                {
                    if (description != null)
                    {
                        key.SetValue("", description);
                    }

                    if (icon != null)
                    {
                        key.CreateSubKey("DefaultIcon").SetValue("", ToShortPathName(icon));
                    }

                    if (application != null)
                    {
                        // The short path keeps the executable free of spaces, so only the opened
                        // file, passed as "%1", needs quotes.
                        key.CreateSubKey("Shell\\Open\\Command").SetValue("", ToShortPathName(application) + " \"%1\"");
                    }
                }
            }
        }
        public static bool IsAssociated(string extension)
        {
            return (Registry.CurrentUser.OpenSubKey("Software\\Classes\\" + extension, false) != null);
        }
    }
}
