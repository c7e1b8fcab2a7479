using System.Text;

namespace BriteMex.Drivers
{
    /// <summary>
    /// Asks the signal processor for the result of its self test ("INR;", answered by "INR").
    /// </summary>
    public class GetSelfTestStatusCommand : CommonCommand, IDeviceCommand
    {
        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("INR;");
        }
    }
}
