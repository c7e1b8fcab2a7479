namespace BriteMex.Plugin.Aud.Data
{
    using System.Globalization;
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// Turns the two output channels on or off together: "SCO 0|1 0|1;".
    /// </summary>
    internal class SetChannelsOnOffCommand : AlligatorCommand, IDeviceCommand
    {
        public bool Ch1On;

        public bool Ch2On;

        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("SCO " + ((this.Ch1On) ? "1" : "0") + " " + ((this.Ch2On) ? "1" : "0") + ";");
        }
    }
}
