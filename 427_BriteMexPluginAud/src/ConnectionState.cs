namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Initialized comes after Connected, so checking Connected alone misses a device that is
    /// already initialized.
    /// </summary>
    public enum ConnectionState
    {
        Disconnected,
        Connected,
        Connecting,
        Initialized,
        // names the audio device (421) uses
        NoConnection = Disconnected,
        NotConnected = Disconnected,
        // names 432 uses (other version) (ConnectCommand: Busy while connecting, Idle when the connect is given up)
        CONNECTED = Connected, Online = Connected, Offline = Disconnected, Busy = Connecting, Idle = Disconnected,
        // names 430's boxes enable their buttons on (the audiometer is connected)
        PortOpened = Connected, OK = Connected, Active = Connected,
        // name 430's tone view uses (other version)
        DISCONNECTED = Disconnected
    }
}
