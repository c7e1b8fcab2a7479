using System.Text;

namespace BriteMex.Drivers
{
    /// <summary>
    /// Asks the signal processor for its product name, program version and link date ("VER;",
    /// answered by "VER").
    /// </summary>
    public class GetDSPVersionCommand : CommonCommand, IDeviceCommand
    {
        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("VER;");
        }
    }
}
