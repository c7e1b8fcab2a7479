using System.ComponentModel;

namespace BriteMex.Drivers
{
    /// <summary>
    /// Firmware upgrade contract offering blocking Upgrade and event-driven UpgradeAsync.
    /// </summary>
    public interface IUpgradeFirmware
    {
        /// <summary>
        /// Determines if a upgrade is currently in progress.
        /// </summary>
        /// <value>
        /// true if a upgrade is currently in progress; otherwise, false.
        /// </value>
        bool IsBusy { get;}

        /// <summary>
        /// Gets the display name of the device, to be used in error-messages
        /// </summary>
        /// <value>The display name of the device.</value>
        string DisplayName { get;}

        #region Synchronous interface

        /// <summary>
        /// Upgrades the Firmware to the Current Version
        /// </summary>
        void Upgrade();

        #endregion

        #region Asynchronous Interface

        /// <summary>
        /// Upgrades the firmware asynchronously.
        /// </summary>
        void UpgradeAsync();

        /// <summary>
        /// Occurs when the upgrade process is completed.
        /// </summary>
        event System.EventHandler<AsyncCompletedEventArgs> UpgradeCompleted;
        /// <summary>
        /// Reports percentage and a text description while UpgradeAsync runs, before
        /// UpgradeCompleted is raised.
        /// </summary>
        event System.EventHandler<UpgradeProgressChangedEventArgs> UpgradeProgressChanged;

        #endregion
    }
}
