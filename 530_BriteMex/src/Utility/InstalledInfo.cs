using System;
using System.IO;
using BriteMex.LowLevelUtility;
using Jalvetro.IO;

namespace BriteMex.Utility
{
    /// <summary>
    /// Where the program is installed and where its data folders are.
    /// </summary>
    public static class InstalledInfo
    {
        /// <summary>
        /// The folder of the installed assemblies (plug-ins, config files), ending in a separator.
        /// </summary>
        public static string BaseDirectory
        {
            get
            {
                string directory = Path.GetDirectoryName(typeof(InstalledInfo).Assembly.Location);
                return directory.EndsWith(Path.DirectorySeparatorChar.ToString()) ? directory : directory + Path.DirectorySeparatorChar;
            }
        }

        /// <summary>
        /// The kernel's installation folder; the kernel is installed with all its assemblies.
        /// </summary>
        public static string ZalriVioInstallDir
        {
            get { return BaseDirectory; }
        }

        public static string CommonApplicationData
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData); }
        }

        public static string LocalApplicationData
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData); }
        }

        public static string MyDocuments
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments); }
        }

        /// <summary>
        /// The installed product version.
        /// </summary>
        public static VersionInfo VersionInfo
        {
            get
            {
                var versionInfo = new VersionInfo();
                versionInfo.CDImage = new VersionComponent(ReleaseInfo.GetUnformattedInstalledZalriVioVersion());
                return versionInfo;
            }
        }

        /// <summary>
        /// Appended to titles and names in an evaluation build; empty in a release build.
        /// </summary>
        public static string EvaluationString
        {
            get { return ReleaseInfo.ReleaseVersion ? string.Empty : " (Evaluation)"; }
        }
    }
}
