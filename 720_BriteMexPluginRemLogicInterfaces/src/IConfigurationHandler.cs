using BriteMex.Plugin.Shared.Vsm.Logic.DeviceManager;
using static BriteMex.Plugin.Rem.Types;

namespace BriteMex.Plugin.Rem.Logic.Interfaces
{
    /// <summary>
    /// The configuration wizards the REM service interface (489) opens for the IMC command
    /// handlers (486, 487). Written from those callers.
    /// </summary>
    public interface IConfigurationHandler
    {
        void LaunchConfigurationWizard(int windowHandle, FittingMode fittingMode, ConfigurationAction configurationAction = ConfigurationAction.None);

        void LaunchFreeFitFirmwareUpgradeWizard(int windowHandle, NewFWAvailableEventArgs firmwareInfo);
    }
}
