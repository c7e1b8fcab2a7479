/*
 * Exposes command-line settings: launch action, layout directory, display mode and raw arguments.
 */
namespace Jaltatec.Bootstrapper.Mainview
{
	using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

	public interface ICommandLine
	{
		LaunchAction Action { get; }

		string LayoutDirectory { get; }

		Display Display { get; }

		string[] GetCommandLineArgs();
	}
}
