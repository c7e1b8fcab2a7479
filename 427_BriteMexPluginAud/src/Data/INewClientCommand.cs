using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    /// <summary> Starts a new client (patient) on an audiometer that keeps a client list. </summary>
    public interface INewClientCommand : IDeviceCommand
    {
    }
}
