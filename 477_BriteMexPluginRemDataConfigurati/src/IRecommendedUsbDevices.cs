namespace BriteMex.Plugin.Rem.Data.Configuration
{
    /// <summary>The IRecommendedUsbDevices interface.</summary>
    public interface IRecommendedUsbDevices
    {
        /// <summary>Gets or sets the USB device Id for audio card to use to play output audio.</summary>
        /// <value>The USB device Id connected to the speakers.</value>
        string SpeakerDeviceId { get; }

        /// <summary>Gets the USB device Id connected to the headphones.</summary>
        string HeadphoneDeviceId { get; }

        /// <summary>Gets the USB device Id connected to the bluetooth.</summary>
        string BluetoothDeviceId { get; }
    }
}
