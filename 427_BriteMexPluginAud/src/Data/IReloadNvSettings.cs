using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>
    /// Makes the audiometer reload its settings from its non-volatile memory.
    /// </summary>
    public interface IReloadNvSettings : IDeviceCommand
    {
    }
}
