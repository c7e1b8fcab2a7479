using System.Text;

namespace BriteMex.Drivers
{
    /// <summary>
    /// Asks which modules (AUD, REM) the device is enabled for ("r;", answered by "r").
    /// </summary>
    public class GetModuleEnableStatusCommand : CommonCommand, IDeviceCommand
    {
        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("r;");
        }

        public bool AudEnable
        {
            get { return sharedMembers.silabsDevice.AudEnable == true; }
        }

        public bool RemEnable
        {
            get { return sharedMembers.silabsDevice.RemEnable == true; }
        }
    }
}
