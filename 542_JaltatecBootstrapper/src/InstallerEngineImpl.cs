using System;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace Jaltatec.Bootstrapper
{
    /// <summary>
    /// Provides a thin wrapper around Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Engine
    /// </summary>
    internal sealed class EngineLogWrapper
    {
        private readonly Func<Engine> _engine;

        internal EngineLogWrapper(Func<Engine> engine)
        {
            _engine = engine;
        }

        /// <summary>
        /// Log the message to both to bootstrapper engine trace and System.Diagnostics.Trace.
        /// </summary>
        /// <param name="message">The trace message.</param>
        internal void LogAndTrace(string message)
        {
            // Writes to the engine log once the bootstrapper has its engine; the trace write always runs.
            _engine()?.Log(LogLevel.Standard, message);
            System.Diagnostics.Trace.WriteLine(message);
        }
    }

    /// <summary>
    /// No interface here because this is a POC.
    /// </summary>
    internal sealed class MagicFileManager
    {

    }
}
