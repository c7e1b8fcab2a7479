/*
 * Builds the ASCII command that opens or closes a switch from its id and a flag.
 */
namespace BriteMex.Plugin.Aud.Data
{
    using System.Globalization;
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// Opens or closes one signal switch: "SSW switch 0|1;".
    /// </summary>
    internal class SetSignalOnOffCommand : AlligatorCommand, IDeviceCommand
    {
        public SwitchId Switch_id;

        public bool Switch_value;

        public override byte[] GetCommand()
        {
            // The flag is sent as 1 or 0, so switch 3 with true gives "SSW 3 1;".
            return Encoding.ASCII.GetBytes("SSW " + ((int)(this.Switch_id)).ToString(CultureInfo.InvariantCulture) + " " + ((this.Switch_value) ? "1" : "0") + ";");
        }
    }
}
