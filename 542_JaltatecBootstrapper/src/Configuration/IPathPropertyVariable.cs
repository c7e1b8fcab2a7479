/*
 * Read-only contract for a named variable exposing a directory and a target folder.
 */
namespace Jaltatec.Bootstrapper.Configuration
{
	using System.Windows;

	using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

	using Jaltatec.Bootstrapper.Mainview;

	public interface IPathPropertyVariable
	{
		string directory { get; }

		string TargetFolder { get; }

		string Name { get; }
	}
}
