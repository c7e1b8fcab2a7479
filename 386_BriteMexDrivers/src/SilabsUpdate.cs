using System;
using System.ComponentModel;
using System.IO;

namespace BriteMex.Drivers
{
    /// <summary>
    /// The firmware upgrade of the device's USB controller (the Intel-hex image next to the
    /// program, e.g. Firmware\usb_control.hex), offered by the drivers as their IUpgradeFirmware
    /// service. Where the image keeps its version and how the controller's boot loader takes a new
    /// image are not known to this code base: reading the version and upgrading refuse with
    /// NotSupportedException (the asynchronous upgrade reports it through UpgradeCompleted).
    /// </summary>
    public class SilabsUpdate : IUpgradeFirmware
    {
        private readonly string firmwareFilePath;
        private readonly SilabsPort port;
        private readonly SilabsDeviceType deviceType;

        public SilabsUpdate(string firmwareFilePath, SilabsPort port, SilabsDeviceType deviceType)
        {
            this.firmwareFilePath = firmwareFilePath;
            this.port = port;
            this.deviceType = deviceType;
            IsReady = true;
        }

        public event EventHandler<AsyncCompletedEventArgs> UpgradeCompleted;

        public event EventHandler<UpgradeProgressChangedEventArgs> UpgradeProgressChanged;

        public bool IsBusy { get; private set; }

        /// <summary>
        /// False while an upgrade owns the port; the driver stops its own traffic until it is
        /// true again.
        /// </summary>
        public bool IsReady { get; private set; }

        public string DisplayName
        {
            get { return port.Options.DisplayName ?? deviceType.ToString(); }
        }

        /// <summary>
        /// Product name, program version, boot loader version and device code of the image on
        /// disk.
        /// </summary>
        public void GetFileVersion(out string productName, out Version progVer, out byte bootLoaderVer, out byte deviceCode)
        {
            if (!File.Exists(firmwareFilePath))
                throw new FileNotFoundException("USB controller image not found", firmwareFilePath);
            throw new NotSupportedException("Where " + firmwareFilePath + " keeps its version is not known here.");
        }

        /// <summary>
        /// Whether the controller runs its boot loader (monitor) instead of its main program.
        /// </summary>
        public bool InMonitor()
        {
            return false;
        }

        public void Upgrade()
        {
            throw new NotSupportedException("Upgrading the USB controller of a " + deviceType + " device is not supported here.");
        }

        public void UpgradeAsync()
        {
            Exception error = null;
            try
            {
                Upgrade();
            }
            catch (Exception ex)
            {
                error = ex;
            }
            if (UpgradeProgressChanged != null)
                UpgradeProgressChanged(this, new UpgradeProgressChangedEventArgs(100, null, error.Message));
            if (UpgradeCompleted != null)
                UpgradeCompleted(this, new AsyncCompletedEventArgs(error, false, null));
        }
    }
}
