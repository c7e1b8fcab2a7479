using System.Text;

namespace BriteMex.Drivers
{
    /// <summary>
    /// Asks the USB controller whether its main program runs, whether it found an error at power
    /// on, and its serial number ("i;", answered by "i").
    /// </summary>
    public class GetSilabsStatusCommand : CommonCommand, IDeviceCommand
    {
        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("i;");
        }
    }
}
