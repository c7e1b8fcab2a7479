namespace BriteMex.Plugin.Aud.Data
{
    using BriteMex.Drivers;

    /// <summary>
    /// Switches the audiometer's firmware into test mode; offered only by devices that have one.
    /// </summary>
    public interface ISetFirmwareInTestModeCommand : IDeviceCommand
    {
    }
}
