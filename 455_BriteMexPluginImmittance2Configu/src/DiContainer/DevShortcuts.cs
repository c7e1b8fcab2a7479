using IxbeVel.Immittance.ConfigurationSettings.Interface;
using IxbeVel.Immittance.DeviceValues.Interface;
using IxbeVel.Immittance.TestModel.Interface;

namespace BriteMex.Plugin.Immittance2.DiContainer
{
    /// <summary>
    /// Short ways to the device state and licensed capabilities that decide which options are shown.
    /// </summary>
    public static class DevShortcuts
    {
        /// <summary>
        /// The licensed capabilities of the connected device.
        /// </summary>
        public static ICapabilitiesReadModel Capabilities
        {
            get { return DiContainerClass.Instance.Resolve<ICapabilitiesReadModel>(); }
        }

        private static IDeviceDetails DeviceDetails
        {
            get { return DiContainerClass.Instance.Resolve<IDeviceDetailsProvider>().DeviceDetails; }
        }

        private static HardwareInfo HardwareInfo
        {
            get
            {
                var details = DeviceDetails;
                return details != null && details.Connected ? details.HardwareInfo : null;
            }
        }

        /// <summary>
        /// True while a device is connected.
        /// </summary>
        public static bool Connected
        {
            get
            {
                var details = DeviceDetails;
                return details != null && details.Connected;
            }
        }

        /// <summary>
        /// True while the connected device has a screener probe.
        /// </summary>
        public static bool ScreenerIsAvailable
        {
            get
            {
                var hardwareInfo = HardwareInfo;
                return hardwareInfo != null && hardwareInfo.ScreenerProbeAvailable;
            }
        }

        /// <summary>
        /// True while the connected device has a diagnostic probe.
        /// </summary>
        public static bool DiagnosticIsAvailable
        {
            get
            {
                var hardwareInfo = HardwareInfo;
                return hardwareInfo != null && hardwareInfo.DiagnosticProbeAvailable;
            }
        }

        /// <summary>
        /// True while the connected device has a contra phone.
        /// </summary>
        public static bool ContraPhoneAvailable
        {
            get
            {
                var hardwareInfo = HardwareInfo;
                return hardwareInfo != null && hardwareInfo.ContraPhoneAvailable;
            }
        }
    }
}
