using System;
using Jalvetro.Framework.DI.Interface.Register;

namespace ValdaVan.Modules.Common.Logger.Interface
{
    ///<summary>The application log. One instance is shared by the whole container
    ///(the kernel adds OdsTrace.Instance.Logger).</summary>
    public interface ILogger : IGlobalSingletonDependency
    {
        void WriteError(string text);
        void WriteWarning(string text);
        void WriteInfo(string text);
        void WriteVerbose(string text);
        void WriteDebug(string text);

        ///<summary>Writes the exception with its inner exceptions; track also reports it to the exception tracking.</summary>
        void TraceException(Exception exception, bool track = true);
    }
}
