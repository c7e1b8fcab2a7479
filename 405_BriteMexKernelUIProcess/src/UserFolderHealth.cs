using System;
using System.IO;
using BriteMex.Diagnostics;
using BriteMex.Plugin;
using BriteMex.Utility;

namespace BriteMex.Kernel.UI.Process
{
    /// <summary>
    /// Keeps the program's data folders usable: moves personal settings from the folder of the
    /// old company name and makes sure the personal and shared folders exist.
    /// </summary>
    public static class UserFolderHealth
    {
        private static string PersonalFolder
        {
            get { return Path.Combine(InstalledInfo.LocalApplicationData, GlobalConstants.AppDataSubFolder); }
        }

        private static string SharedFolder
        {
            get { return Path.Combine(InstalledInfo.CommonApplicationData, GlobalConstants.AppDataSubFolder); }
        }

        /// <summary>
        /// Copies the personal files of the old folder that the personal folder does not have yet;
        /// files already there are kept. Runs before tracing starts, so failures are not logged.
        /// </summary>
        public static void MigratePersonalSettings()
        {
            var oldFolder = Path.Combine(InstalledInfo.LocalApplicationData, GlobalConstants.OldAppDataSubFolder);
            if (!Directory.Exists(oldFolder))
                return;
            try
            {
                Directory.CreateDirectory(PersonalFolder);
                foreach (var file in Directory.GetFiles(oldFolder))
                {
                    var target = Path.Combine(PersonalFolder, Path.GetFileName(file));
                    if (!File.Exists(target))
                        File.Copy(file, target);
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }

        /// <summary>
        /// Creates the personal and shared folders when they are missing and logs a folder that
        /// cannot be written.
        /// </summary>
        public static void Verify()
        {
            foreach (var folder in new[] { PersonalFolder, SharedFolder })
            {
                try
                {
                    Directory.CreateDirectory(folder);
                    var probe = Path.Combine(folder, Path.GetRandomFileName());
                    File.WriteAllText(probe, string.Empty);
                    File.Delete(probe);
                }
                catch (Exception e)
                {
                    OdsTrace.Instance.WriteError("UserFolderHealth: folder " + folder + " is not writable - " + e.Message);
                }
            }
        }
    }
}
