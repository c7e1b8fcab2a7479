/*
 * Cloneable post-install action tied to a package, with index, enabled flag, executable and
 * arguments.
 */
namespace Jaltatec.Bootstrapper.Configuration
{
	using System;

	public interface  IPostInstallAction : ICloneable
	{
		string Id { get; }
		string PackageId { get; }
		int Index { get; }
		bool IsEnabled { get; }
		string Executable { get; set; }
		string Arguments { get; }
	}
}
