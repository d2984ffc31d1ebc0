/*
 * Registers the program's three file extensions for the current user and tells the shell when
 * anything was written. The parameterless EnsureAssociationsSet builds one descriptor per
 * extension, each pointing at the running executable. It passes them to the params overload, which
 * runs SetAssociation for each and sends a single association-changed notification if at least one
 * write succeeded. SetAssociation writes through SetKeyDefaultValue, which turns each failure into
 * false. The public entry points catch exceptions, so registration problems do not reach callers.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.Win32;
namespace MeasurePro.ProjectManagement
{
    public class FileAssociations
    {
        // needed so that Explorer windows get refreshed after the registry is updated
        [DllImport("Shell32.dll")]    
        private static extern int SHChangeNotify(int eventId, int flags, IntPtr item1, IntPtr item2);

        /// <summary>
        /// Shell event saying file associations changed; it is sent with flags 0 and no item
        /// pointers.
        /// </summary>
        private const int SHCNE_ASSOCCHANGED = 0x8000000;
        private const int SHCNF_FLUSH = 0;

        public static void EnsureAssociationsSet()
        {
            try
            {
                // MainModule.FileName is the full path of the running executable. If reading it
                // throws, the catch below lets the caller continue without associations.
                var filePath = Process.GetCurrentProcess().MainModule.FileName;
                // All three share the progId "MeasurePro", so SetAssociation gives each extension
                // its own key, such as "MeasurePro.apimp".
                FileAssociations.EnsureAssociationsSet(
                         new CFileAssociation()
                         {
                             Extension = ".apimp",
                             ProgId = "MeasurePro",
                             FileTypeDescription = "MeasurePro Project File",
                             ExecutableFilePath = filePath
                         },
                         new CFileAssociation()
                         {
                             Extension = ".apispt",
                             ProgId = "MeasurePro",
                             FileTypeDescription = "MeasurePro Script File",
                             ExecutableFilePath = filePath
                         },
                        new CFileAssociation()
                        {
                            Extension = ".hsf",
                            ProgId = "MeasurePro",
                            FileTypeDescription = "MeasurePro Supported HSF File",
                            ExecutableFilePath = filePath
                        }
                    );
            }
            catch (Exception)
            {
            }
        }

        public static void EnsureAssociationsSet(params CFileAssociation[] associations)
        {
            try
            {
                // The |= still runs SetAssociation for every entry after one has reported a
                // change.
                bool madeChanges = false;
                foreach (var association in associations)
                {
                    madeChanges |= SetAssociation(association.Extension, association.ProgId, association.FileTypeDescription, association.ExecutableFilePath);
                }

                // A write counts as a change even when it stores the same value as before, so this
                // fires on any run where a key could be written.
                if (madeChanges)
                {
                    SHChangeNotify(SHCNE_ASSOCCHANGED, SHCNF_FLUSH, IntPtr.Zero, IntPtr.Zero);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes both the bare extension key and a progId+extension key such as
        /// "MeasurePro.apimp". The bare key names the progId key, which gets a description; each gets
        /// an icon (index 0 of the executable) and an open command. Returns true if any of the six
        /// writes succeeded.
        /// </summary>
        public static bool SetAssociation(string extension, string progId, string fileTypeDescription, string applicationFilePath)
        {
            // Declared before the try so the catch can still report writes that succeeded before
            // an exception.
            bool madeChanges = false;
            try
            {
                madeChanges |= SetKeyDefaultValue("Software\\Classes\\" + extension, progId + extension);
                madeChanges |= SetKeyDefaultValue("Software\\Classes\\" + extension + "\\DefaultIcon", applicationFilePath + ",0");
                madeChanges |= SetKeyDefaultValue("Software\\Classes\\" + extension + "\\Shell\\Open\\Command", "\"" + applicationFilePath + "\" \"%1\"");
                madeChanges |= SetKeyDefaultValue("Software\\Classes\\" + progId + extension, fileTypeDescription);
                madeChanges |= SetKeyDefaultValue("Software\\Classes\\" + progId + extension + "\\DefaultIcon", applicationFilePath + ",0");
                madeChanges |= SetKeyDefaultValue("Software\\Classes\\" + progId + extension + "\\shell\\open\\command", "\"" + applicationFilePath + "\" \"%1\"");
                return madeChanges;
            }
            catch (Exception)
            {
                return madeChanges;
            }
        }

        /// <summary>
        /// Creates or opens the key under HKEY_CURRENT_USER and sets its unnamed default value. Any
        /// exception, including one from a key that could not be created, is reported as false.
        /// </summary>
        private static bool SetKeyDefaultValue(string keyPath, string value)
        {
            try
            {
                using (var key = Registry.CurrentUser.CreateSubKey(keyPath))
                {
                    key.SetValue(null, value);
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// HKEY_CLASSES_ROOT merges per-user and machine-wide classes, so an extension registered
        /// for the whole machine also counts. Errors read as not associated.
        /// </summary>
        public static bool IsAssociated(string extension)
        {
            bool isAssociated = false;
            try
            {
                isAssociated = Registry.ClassesRoot.OpenSubKey(extension, false) != null;
                return isAssociated;
            }
            catch (Exception)
            {
                return isAssociated;
            }
        }
    }
}
