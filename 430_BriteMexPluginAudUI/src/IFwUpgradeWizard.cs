using System;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// The firmware upgrade wizard (432 FwUpgradeWizard) as its cancel and status pages use it.
    /// </summary>
    public interface IFwUpgradeWizard
    {
        /// <summary>
        /// The wizard's pages: the cancel page, then the status page.
        /// </summary>
        BriteMex.Utility.ControlCollection GetWizardPages(string helpNameSpace, string helpKeyword);

        void UpgradeFirmware();

        void CancelUpgrade();

        void CleanUp();

        /// <summary>
        /// Set by the status page when the upgrade has finished well.
        /// </summary>
        bool Upgraded { get; set; }

        event EventHandler DeviceDisconnected;
    }
}
