using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    /// <summary> Clears the client list an audiometer keeps. </summary>
    public interface IClearClientListCommand : IDeviceCommand
    {
    }
}
