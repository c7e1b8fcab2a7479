using System.Text;

namespace BriteMex.Drivers
{
    /// <summary>
    /// Keeps the connection alive: the heart beat the USB controller passes on to the signal
    /// processor ("HAE;", acknowledged by "HACK").
    /// </summary>
    public class SendHeartBeatCommand : CommonCommand, IDeviceCommand
    {
        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("HAE;");
        }
    }
}
