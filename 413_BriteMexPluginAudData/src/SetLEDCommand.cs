namespace BriteMex.Plugin.Aud.Data
{
    using System.Globalization;
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// Lights, flashes or clears the LED of one control panel key for a channel: "LED key channel action;".
    /// </summary>
    public class SetLEDCommand : AlligatorCommand, IDeviceCommand
    {
        public AcpKeyId KeyId;

        public Channel Channel;

        public AcpLedAction Action;

        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("LED " + ((int)this.KeyId).ToString(CultureInfo.InvariantCulture) + " " + ((int)this.Channel).ToString(CultureInfo.InvariantCulture) + " " + ((int)this.Action).ToString(CultureInfo.InvariantCulture) + ";");
        }
    }
}
