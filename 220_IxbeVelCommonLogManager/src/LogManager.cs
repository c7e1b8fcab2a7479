/*
 * Provides fixed logging settings to the dependency container, registered once as a global
 * singleton under ILogManager: a log file under the common application data folder, size limits,
 * and header lines naming the OS and application version. Clearing is never requested and
 * TrackException ignores the exception it receives.
 */
using System;
using System.Runtime.CompilerServices;
using System.Timers;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.ApplicationInfo.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using Path = System.IO.Path;

namespace IxbeVel.Common.LogManager
{
    [RegisterType(typeof(ILogManager))]
    public class LogManager : ILogManager, IGlobalSingletonDependency
    {
        private const string jalvetroLogPath = "Jaltatec\\log";
        private const string OTODocsLogFileName = "OTOdocs_Main_Log.OTOlog";
        private static readonly string PathPrefix = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        private static readonly string DefaultLocalPrivatePath = Path.Combine(PathPrefix, jalvetroLogPath);
        /// <summary>
        /// Resolves to CommonApplicationData\Jaltatec\log\OTOdocs_Main_Log.OTOlog, computed once
        /// per process.
        /// </summary>
        private static readonly string TheLogFile = Path.Combine(DefaultLocalPrivatePath , OTODocsLogFileName );
        private string _versionNumber;

        public LogManager( IReleaseInfo releaseInfo )
        {
            Version version = releaseInfo.ApplicationVersion;
            _versionNumber = String.Format("{0}.{1}.{2}", version.Major, version.Minor.ToString("00"), String.Format("{0}{1}", version.Build.ToString("00"), version.Revision.ToString("00")));
        }

        public bool IsClearingRequested()
        {
            return false;
        }

        public string LogFile
        {
            get { return TheLogFile; }
        }

        public long MaxLogLength
        {
            get { return 4000000; }
        }

        public void TrackException(Exception e)
        {
        }

        public long TruncateLength
        {
            // Half of MaxLogLength.
            get { return 2000000; }
        }

        /// <summary>
        /// Uses the version string built in the constructor.
        /// </summary>
        public void WriteHeaderInformation(ILogger log)
        {
             log.WriteInfo( "Windows Version: " + Environment.OSVersion.ToString() );
                log.WriteInfo("OTOdocs Software Version: " + _versionNumber );

        }
    }
}
