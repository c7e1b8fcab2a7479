using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    /// <summary> Reads the speech data an audiometer stored; offered only by audiometers that keep speech data. </summary>
    public interface IGetSpeechDataCommand : IDeviceCommand
    {
    }
}
