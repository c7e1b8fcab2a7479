/*
 * Writes leveled log messages and traces that carry a payload object.
 */
namespace Jaltatec.Bootstrapper.Mainview
{
	using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

	public interface ILog
	{
		void Log(LogLevel level, string message);

		void Trace(string message, object payload);
	}
}
