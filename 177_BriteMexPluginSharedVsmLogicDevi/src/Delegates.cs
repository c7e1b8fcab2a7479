/*
 * Declares the handler signatures for device discovery, scan progress, new-firmware availability
 * and firmware-upgrade progress events, each taking a sender plus its event-args type.
 */
using BriteMex.Drivers;

namespace BriteMex.Plugin.Shared.Vsm.Logic.DeviceManager
{
    public delegate void DeviceFoundEventHandler(object sender, DeviceInfoEventArgs e);
    public delegate void DeviceScanProgressEventHandler(object sender, DeviceScanProgressEventArgs e);
    public delegate void NewFWAvailableEventHandler(object sender, NewFWAvailableEventArgs e);
    public delegate void UpgradeFirmwareProgressEventHandler(object sender, UpgradeFirmwareProgressEventArgs e);
}
