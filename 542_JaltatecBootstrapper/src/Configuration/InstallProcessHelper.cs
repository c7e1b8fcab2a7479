using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Jaltatec.Bootstrapper.Mainview;

namespace Jaltatec.Bootstrapper.Configuration
{
    /// <summary>
    /// Installs a referenced package, one the engine does not run itself, from the bundle's
    /// source folder.
    /// </summary>
    public class InstallProcessHelper
    {
        private readonly IApplicationDataProvider _applicationDataProvider;
        private readonly ILog _log;

        public InstallProcessHelper(IApplicationDataProvider applicationDataProvider, ILog log)
        {
            _applicationDataProvider = applicationDataProvider;
            _log = log;
        }

        /// <summary>
        /// An .msi goes through Windows Installer, without its own UI, with the package's settings
        /// and folders as properties on its command line, e.g. INSTALLDIR="C:\App"; any other
        /// setup is started with them as arguments and waited for. Returns whether a restart is
        /// needed.
        /// </summary>
        public bool InstallProduct(ReferencedPackageVM package, string sourceFolder, out bool success)
        {
            var setup = Path.Combine(sourceFolder, package.SetUpPath ?? package.MsiModule);
            var commandLine = string.Join(" ", package.Properties.Concat(package.Directories)
                .Select(p => string.Format("{0}=\"{1}\"", p.PropertyName, _applicationDataProvider.FormatString(p.Value))));
            _log.Log(LogLevel.Standard, string.Format("ZALRORIO. Installing {0}: {1} {2}", package.PackageId, setup, commandLine));

            if (string.Equals(Path.GetExtension(setup), ".msi", StringComparison.OrdinalIgnoreCase))
            {
                Microsoft.Deployment.WindowsInstaller.Installer.SetInternalUI(InstallUIOptions.Silent);
                try
                {
                    Microsoft.Deployment.WindowsInstaller.Installer.InstallProduct(setup, commandLine);
                    success = true;
                }
                catch (InstallerException e)
                {
                    _log.Log(LogLevel.Error, string.Format("ZALRORIO. Installing {0} failed: {1}", package.PackageId, e.Message));
                    success = false;
                }
                return Microsoft.Deployment.WindowsInstaller.Installer.RebootRequired;
            }

            using (var process = Process.Start(new ProcessStartInfo(setup, commandLine) { UseShellExecute = false, WorkingDirectory = sourceFolder }))
            {
                process.WaitForExit();
                _log.Log(LogLevel.Standard, string.Format("ZALRORIO. {0} exited with {1}", setup, process.ExitCode));
                // 3010 is the installers' "success, restart required".
                success = process.ExitCode == 0 || process.ExitCode == 3010;
                return process.ExitCode == 3010;
            }
        }
    }
}
