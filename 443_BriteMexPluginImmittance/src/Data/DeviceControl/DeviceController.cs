namespace BriteMex.Plugin.Immittance.Data.DeviceControl
{

    using BriteMex.Plugin.Immittance.Data.DeviceTypes;
    using BriteMex.Plugin.Immittance.ImmittanceSettings;

    /// <summary>
    /// Device handling behind the device selection wizard page: the known devices of the device
    /// configuration and the selection of one of them (handed to the native framework by its port).
    /// </summary>
    public class DeviceController
    {
        /// <summary>
        /// Gets the known devices (the demo device among them).
        /// </summary>
        public DeviceList KnownDevices
        {
            get { return SettingsManager.ConfigurationSettings.DeviceConfiguration.KnownDevices; }
        }

        /// <summary>
        /// Gets the selected device.
        /// </summary>
        public DeviceInfo SelectedDevice
        {
            get { return SettingsManager.ConfigurationSettings.DeviceConfiguration.SelectedDevice; }
        }

        /// <summary>
        /// Makes the device the selected one and connects the native framework to its port.
        /// </summary>
        public void Select(DeviceInfo device)
        {
            SettingsManager.ConfigurationSettings.DeviceConfiguration.SelectedDevice = device;
            FrameWorkFacadeAdapter.FrameWorkFacadeAdapter.Instance().SelectDevice(device.ComPort);
        }
    }
}
