namespace BriteMex.Plugin.Aud.Data
{
    using System.Globalization;
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// Asks for the hardware version of the audiometer ("ENHV;"); the NHV reply sets AlligatorSharedMembers.HardwareVersion.
    /// </summary>
    internal class GetHardwareVersionCommand : AlligatorCommand, IDeviceCommand
    {
        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("ENHV;");
        }
    }
}
