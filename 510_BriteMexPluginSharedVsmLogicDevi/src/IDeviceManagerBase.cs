using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;

namespace BriteMex.Plugin.Shared.Vsm.Logic.DeviceManager
{
    /// <summary>
    /// DeviceManager Base Interface
    /// </summary>
    public interface IDeviceManagerBase
    {
        /// <summary>
        /// Returns or sets the selected device
        /// </summary>
        DeviceInfo SelectedDevice { get; set; }
        /// <summary>
        /// Looks for a device to connect to
        /// </summary>
        /// <returns>
        /// returns true if successfull, otherwise false.
        /// </returns>
        bool RepairConnection(bool useOnlyOTOair);
        /// <summary>
        /// Scans all available device
        /// </summary>
        /// <param name="WithRepair">true = use also autorepair</param>
        /// <param name="codArray">int array with cods to scan for</param>
        void DeviceScan(bool WithRepair, int[] codArray, bool useOnlyOTOair);

        /// <summary>
        /// Aborts the device scan if running.
        /// </summary>
        void AbortDeviceScan();

        /// <summary>
        /// Removes a device from the device list
        /// </summary>
        /// <param name="deviceInfo"></param>
        void RemoveDevice(DeviceInfo deviceInfo);
        /// <summary>
        /// Performs a Firmware Upgrade on a device.
        /// </summary>
        void FWUpgrade();

        /// <summary>
        /// 	The OnDataReady event is a placeholder for informing you that
        /// 	device specific data is ready to displayed.
        /// 	the event name set this way do not reflect the name
        /// 	the driver provide.
        /// </summary>
        event BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.DataReadyEventHandler OnDataReady;

        /// <summary>
        /// Event reporting the progress of a device scan
        /// </summary>
        event DeviceScanProgressEventHandler OnDeviceScanProgress;

        /// <summary>
        /// Event when a new device is found.
        /// </summary>
        event DeviceFoundEventHandler OnDeviceFound;

        /// <summary>
        /// Event is fired for each chunk sended doring upgrade.
        /// </summary>
        event UpgradeFirmwareProgressEventHandler OnFWUpgradeProgress;

        /// <summary>
        /// Raised when a newer firmware image is available for the connected device. Nothing in
        /// this interface links it to FWUpgrade, so subscribers should not assume an upgrade is
        /// started for them; FWUpgrade takes no arguments and acts on the device the implementation
        /// holds, presumably SelectedDevice. Progress for that upgrade arrives through
        /// OnFWUpgradeProgress, once per chunk sent, so handlers may run many times and should stay
        /// short.
        /// </summary>
        event NewFWAvailableEventHandler OnNewFWAvailable;
    }
}
