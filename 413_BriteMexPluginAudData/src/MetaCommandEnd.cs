namespace BriteMex.Plugin.Aud.Data
{
    using System.Globalization;
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// Closes a block opened by MetaCommandBegin; the gathered commands go out with this one ("MTE;" ends the block).
    /// </summary>
    internal class MetaCommandEnd : AlligatorCommand, IDeviceCommand
    {
        public override bool isMetaEnd()
        {
            return true;
        }

        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("MTE;");
        }
    }
}
