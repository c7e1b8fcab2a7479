namespace BriteMex.Plugin.Aud.Data
{
    using System.Globalization;
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// Subscribes to VU meter events (VME/VMS replies) at Event_freq per second, 0 stops them; TalkForwardOn adds the talk forward level: "VMS frequency 0|1;".
    /// </summary>
    public class SetVuMeterSubscriptonCommand : AlligatorCommand, IDeviceCommand
    {
        public int Event_freq;

        public bool? TalkForwardOn;

        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("VMS " + ((int)(this.Event_freq)).ToString(CultureInfo.InvariantCulture) + " " + ((this.TalkForwardOn == true) ? "1" : "0") + ";");
        }
    }
}
