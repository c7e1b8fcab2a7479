namespace BriteMex.Plugin.Aud.Data
{
    using System.Globalization;
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// Opens a block of commands that the device driver gathers and sends in one write ("MTB;" heads the block).
    /// </summary>
    internal class MetaCommandBegin : AlligatorCommand, IDeviceCommand
    {
        public override bool isMetaStart()
        {
            return true;
        }

        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("MTB;");
        }
    }
}
