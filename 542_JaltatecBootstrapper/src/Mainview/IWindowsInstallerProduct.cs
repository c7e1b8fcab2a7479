/*
 * Identifies an installer product by name, package id, product and upgrade codes, and version.
 */
namespace Jaltatec.Bootstrapper.Mainview
{
	public interface IWindowsInstallerProduct
	{
		string ProductName { get; set; }

		string PackageId { get; set; }

		string ProductCode { get; set; }

		string UpgradeCode { get; set; }

		string Version { get; set; }
	}
}
