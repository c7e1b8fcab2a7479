using System.Text;

namespace BriteMex.Drivers
{
    /// <summary>
    /// Asks the USB controller whether the signal processor runs ("e;", answered by "e").
    /// </summary>
    public class GetDSPStatusCommand : CommonCommand, IDeviceCommand
    {
        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("e;");
        }
    }
}
