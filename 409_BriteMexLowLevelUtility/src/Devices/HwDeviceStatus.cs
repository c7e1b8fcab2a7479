/*
 * Device states the hardware monitor loop reports to device listeners.
 */
namespace BriteMex.LowLevelUtility.Devices
{
    public enum HwDeviceStatus
    {
        /// <summary>
        /// Reported when any current path of the listener's class contains its SubDevPath.
        /// </summary>
        Connected,
        Disconnected,
        Unknown
    }
}
