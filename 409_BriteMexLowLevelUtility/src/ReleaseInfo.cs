using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace BriteMex.LowLevelUtility
{
    /// <summary>
    /// Release or evaluation build, its version and, for evaluation builds, the end of the trial
    /// period.
    /// </summary>
    public class ReleaseInfo
    {
        /// <summary>
        /// Days an evaluation build may be used after it was built.
        /// </summary>
        private const int TrialPeriodDays = 90;

        /// <summary>
        /// True for a release build; a debug build is an evaluation version with a trial period.
        /// </summary>
        public static bool ReleaseVersion
        {
            get
            {
#if DEBUG
                return false;
#else
                return true;
#endif
            }
        }

        /// <summary>
        /// Same as ReleaseVersion, for callers holding an instance.
        /// </summary>
        public bool IsReleaseVersion
        {
            get { return ReleaseVersion; }
        }

        /// <summary>
        /// The day this build was made (the write time of this assembly).
        /// </summary>
        public static DateTime BuildDate
        {
            get { return File.GetLastWriteTime(typeof(ReleaseInfo).Assembly.Location).Date; }
        }

        /// <summary>
        /// Last day an evaluation build may be used.
        /// </summary>
        public static DateTime TrialExpirationDate
        {
            get { return BuildDate.AddDays(TrialPeriodDays); }
        }

        /// <summary>
        /// The installed product version as major.minor.build.
        /// </summary>
        public static Version GetInstalledZalriVioVersion()
        {
            Version version = GetUnformattedInstalledZalriVioVersion();
            return new Version(version.Major, version.Minor, Math.Max(version.Build, 0));
        }

        /// <summary>
        /// The installed product version with all four parts, from the file version of the suite's
        /// assemblies.
        /// </summary>
        public static Version GetUnformattedInstalledZalriVioVersion()
        {
            Assembly assembly = typeof(ReleaseInfo).Assembly;
            FileVersionInfo info = FileVersionInfo.GetVersionInfo(assembly.Location);
            Version version;
            if (info.FileVersion != null && Version.TryParse(info.FileVersion, out version))
                return version;
            return assembly.GetName().Version;
        }
    }
}
