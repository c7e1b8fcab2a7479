namespace BriteMex.Plugin.Aud.Data
{
    using System.Globalization;
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// Sets one level control in tenths of a dB: "SLV control level;", e.g. "SLV 6 -200;".
    /// </summary>
    public class SetLevelCommand : AlligatorCommand, IDeviceCommand
    {
        public LevelControl level_control_id;

        public short Level;

        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("SLV " + ((int)(this.level_control_id)).ToString(CultureInfo.InvariantCulture) + " " + ((int)(this.Level)).ToString(CultureInfo.InvariantCulture) + ";");
        }
    }
}
