namespace BriteMex.Drivers
{
    /// <summary>
    /// Enum to represent a connection-state of a device
    /// </summary>
    public enum DeviceConnectionState
    {
        /// <summary>
        /// Zero is Disconnected, so a default-initialized value means disconnected.
        /// </summary>
        Disconnected = 0,
        Connected = 1,
        // Names the audio device (421) uses
        NotConnected = Disconnected,
    }
}
