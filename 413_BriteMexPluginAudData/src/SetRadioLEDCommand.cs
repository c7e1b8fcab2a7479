namespace BriteMex.Plugin.Aud.Data
{
    using System.Globalization;
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// Sets the LED of a key in a radio group (lighting it clears the others of the group): "RLED key channel action;".
    /// </summary>
    public class SetRadioLEDCommand : AlligatorCommand, IDeviceCommand
    {
        public AcpKeyId KeyId;

        public Channel Channel;

        public AcpLedAction Action;

        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("RLED " + ((int)this.KeyId).ToString(CultureInfo.InvariantCulture) + " " + ((int)this.Channel).ToString(CultureInfo.InvariantCulture) + " " + ((int)this.Action).ToString(CultureInfo.InvariantCulture) + ";");
        }
    }
}
