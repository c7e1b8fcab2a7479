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
        // aud-ui: the audio device's (421) name for the disconnect the devices send
        NotConnected = Disconnected,
    }
}
