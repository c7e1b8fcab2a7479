/*
 * Passes log lines to the engine of the injected IInstallerEngine. Trace turns a payload's public
 * properties into "Name = value" pairs and writes them after the message, always at Verbose level.
 */
using System.Linq;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace Jaltatec.Bootstrapper.Mainview
{
    /// <summary>
    /// Writes to the engine's log; a traced payload is written with its property values.
    /// </summary>
    public class BootstrapperLog : ILog
    {
        private readonly IInstallerEngine _engine;

        public BootstrapperLog(IInstallerEngine engine)
        {
            _engine = engine;
        }

        public void Log(LogLevel level, string message)
        {
            _engine.Engine.Log(level, message);
        }

        public void Trace(string message, object payload)
        {
            // A null payload gives no pairs, so only the prefix and the message are written; new {
            // Id = 3 } adds "Id = 3".
            var values = payload?.GetType().GetProperties().Select(p => p.Name + " = " + p.GetValue(payload)) ?? Enumerable.Empty<string>();
            Log(LogLevel.Verbose, "ZALRORIO. " + message + " " + string.Join(", ", values));
        }
    }
}
