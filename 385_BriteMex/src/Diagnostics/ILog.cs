using System;
using System.Runtime.InteropServices;

namespace BriteMex.Diagnostics
{
    /// <summary>
    /// Log interface of the legacy ActiveX components, implemented by LegacyTrace.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ILog
    {
        void Construction(string className, string sourceFileName, string dateOfCompilation);

        void Destruction();

        [CLSCompliant(false)]
        void WriteLog(uint logLevel, string logMessage);

        [CLSCompliant(false)]
        uint LogLevel { get; set; }
    }
}
