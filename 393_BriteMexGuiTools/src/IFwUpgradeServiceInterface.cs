using System;

namespace BriteMex.GuiTools
{
    /// <summary>
    /// The FW upgrade service interface
    /// </summary>
    public interface IFwUpgradeServiceInterface
    {

        /// <summary>
        /// Disconnect Local Event Handler
        /// </summary>
        event DisconnectedCommonEventHandler LocalOnDisconnectSync;

        /// <summary>
        /// New Firmware Available Event Handler
        /// </summary>
        event NewFWAvailableCommonEventHandler NewFirmwareAvailableSync;

        /// <summary>
        /// Upgrade firmware Event Handler
        /// </summary>
        event UpgradeFirmwareProgressEventHandler UpgradeFirmwareProgressSync;

        /// <summary>
        /// Device battery low event handler
        /// </summary>
        event DeviceBatteryLowHandler DeviceBatteryLowSync;

        /// <summary>
        /// Starts the firmware upgrade; progress is reported through UpgradeFirmwareProgressSync.
        /// </summary>
        void UpgradeFirmware();

        void DisconnectLocal();

        /// <summary>
        /// Returns whether the local connection was established.
        /// </summary>
        bool ConnectLocal();

        bool IsBatteryLow();

        /// <summary>
        /// True when the device needs the firmware held in FirmwareVersionOnDisk.
        /// </summary>
        bool FwUpgrNeeded();

        String FirmwareVersionOnDisk
        {
            get;
        }

    }

    public delegate void NewFWAvailableCommonEventHandler(object sender, NewFWAvailableCommonEventArgs e);

    public delegate void UpgradeFirmwareProgressEventHandler(object sender, UpgradeFirmwareProgressEventArgs e);

    /// <summary>
    /// Idle is zero, so a default or unset status reads as Idle rather than Error.
    /// </summary>
    public enum UpgradeStatus
    {
        Idle = 0,
        Upgrading,
        Success,
        Error,
        // the name the video otoscopy live view (438) checks after the wizard
        Upgraded = Success
    }

}
