/*
 * Describes what the installer's main window binds to: the Windows Installer action result and the
 * progress view model; commands for exit, install, repair, licence viewing and statistics info;
 * the product list; and settable flags for the current phase and for prompts such as errors,
 * terms, licence, reboot and low disk space. The installer engine is exposed as Bootstrapper.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Microsoft.Deployment.WindowsInstaller;

namespace Jaltatec.Bootstrapper.Mainview
{
    public interface IMainWindowModel
    {

        ActionResult ActionResult { get; }

        ProgressViewModel ProgressViewModel { get; }

        double HorisontalScrollPosition { get; set; }

        bool InstallEnabled { get; set; }

        IInstallerEngine Bootstrapper { get; }

        ICommand ExitCommand { get; }

        ICommand InstallCommand { get; }

        ICommand RepairCommand { get; }

        ICommand ShowAnonStatInfoCommand { get; }

        ICommand ViewEulaCommand { get; }

        ObservableCollection<PackageVM> Products { get; }

        bool IsEulaAccepted { get; set; }

        bool ShowInstallationSuccesful { get; set; }
        bool IsThinking { get; set; }

        bool IsRebootRequired { get; set; }

        bool InsufficientDiskSpace { get; set; }

        string InsufficientDiskSpaceString { get; set; }

        bool PresentError { get; set; }

        string ErrorMessage { get; set; }

        bool PresentTerms { get; set; }
        bool LaunchedFromReboot { get; set; }

        bool ForceQuit { get; set; }

        bool IsAfterInstallPhase { get; set; }

        bool IsInInstallPhase { get; set; }

        bool NoahShouldBeUninstalled { get; set; }

        /// <summary>
        /// Unlike most flags here it has no setter, so implementations must derive it rather than
        /// have it assigned.
        /// </summary>
        bool PresentPreRequisites { get; }

        bool PresentEula { get; set; }

        string ButtonExitContent { get; set; }
        void DestroyMenu();

    }
}
