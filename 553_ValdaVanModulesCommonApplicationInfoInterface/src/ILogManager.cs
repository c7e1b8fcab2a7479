using System;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.Logger.Interface;

namespace ValdaVan.Modules.Common.ApplicationInfo.Interface
{
    ///<summary>Where and how much the application logs: the log file, its size limits and the
    ///lines written first.</summary>
    public interface ILogManager : IGlobalSingletonDependency
    {
        string LogFile { get; }

        ///<summary>Above this length the log file is cut to TruncateLength.</summary>
        long MaxLogLength { get; }

        long TruncateLength { get; }

        bool IsClearingRequested();

        void TrackException(Exception e);

        void WriteHeaderInformation(ILogger log);
    }
}
