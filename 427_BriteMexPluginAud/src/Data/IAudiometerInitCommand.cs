using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>
    /// Brings the audiometer to its initial measurement settings after connect.
    /// </summary>
    public interface IAudiometerInitCommand : IDeviceCommand
    {
    }
}
