using System.Text;

namespace BriteMex.Drivers
{
    /// <summary>
    /// Asks the USB controller for its program version, hardware revision, build date and device
    /// code ("g;", answered by "g").
    /// </summary>
    public class GetSilabsVersionCommand : CommonCommand, IDeviceCommand
    {
        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("g;");
        }
    }
}
