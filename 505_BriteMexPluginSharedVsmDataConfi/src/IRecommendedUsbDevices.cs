/*
 * Read-only device id strings: a single Bluetooth id, plus arrays of headphone and speaker ids.
 */
namespace BriteMex.Plugin.Shared.Vsm.Data.Configuration
{
    using BriteMex.Plugin.Shared;

    public interface IRecommendedUsbDevices
    {
        string BluetoothDeviceId { get; }

        string[] HeadphoneDeviceId { get; }

        string[] SpeakerDeviceId { get; }
    }
}
