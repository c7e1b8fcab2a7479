using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>
    /// Sets the audiometer's speaker mode.
    /// </summary>
    public interface ISetSpeakerModeCommand : IDeviceCommand
    {
    }
}
