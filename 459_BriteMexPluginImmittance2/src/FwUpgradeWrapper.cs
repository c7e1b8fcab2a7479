using System;
using BriteMex.GuiTools;
using IxbeVel.Immittance.ExternalPort.Interface;
using IxbeVel.Immittance.TestModel.Interface;

namespace BriteMex.Plugin.Immittance2
{
    /// <summary>
    /// The platform's firmware upgrade wizard (393) over the immittance device of a firmware
    /// upgrade request: the device's upgrade, and its progress as the wizard shows it.
    /// </summary>
    internal sealed class FwUpgradeWrapper : IFwUpgradeServiceInterface, IFwUpgradeSink
    {
        private readonly IFwUpgradeableDevice _device;

        public FwUpgradeWrapper(FwUpgradeRequest request)
        {
            _device = request.Device;
        }

        public event DisconnectedCommonEventHandler LocalOnDisconnectSync;
        public event NewFWAvailableCommonEventHandler NewFirmwareAvailableSync;
        public event UpgradeFirmwareProgressEventHandler UpgradeFirmwareProgressSync;
        public event DeviceBatteryLowHandler DeviceBatteryLowSync;

        public void UpgradeFirmware()
        {
            _device.SetFwUpgradeSink(this);
            _device.FirmwareUpgrade();
        }

        public void UpgradeFirmwareProgress(int step, int totalSteps, string description)
        {
            var handler = UpgradeFirmwareProgressSync;
            if (handler != null)
                handler(this, new UpgradeFirmwareProgressEventArgs(step, totalSteps, description));
        }

        public void DisconnectLocal()
        {
            _device.Disconnect();
            var handler = LocalOnDisconnectSync;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        public bool ConnectLocal()
        {
            return _device.Connect();
        }

        /// <summary>The immittance devices report no battery state; the upgrade is not held back.</summary>
        public bool IsBatteryLow()
        {
            return false;
        }

        public bool FwUpgrNeeded()
        {
            return _device.CheckForFirmwareUpdate();
        }

        public string FirmwareVersionOnDisk
        {
            get { return _device.NewFirmwareVersion; }
        }
    }
}
