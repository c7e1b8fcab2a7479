namespace BriteMex.Plugin.Aud.Data
{
    using System.Globalization;
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// Selects the speakers (bit flags) of channel 1, channel 2 and talkover in multi-speaker mode: "SSR speakers1 speakers2 talkover;".
    /// </summary>
    internal class SetSpeakerRoutingCommand : AlligatorCommand, IDeviceCommand
    {
        public SpeakerSelect Channel1_speaker_id;

        public SpeakerSelect Channel2_speaker_id;

        public SpeakerSelect Talkover_speaker_id;

        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("SSR " + ((int)(this.Channel1_speaker_id)).ToString(CultureInfo.InvariantCulture) + " " + ((int)(this.Channel2_speaker_id)).ToString(CultureInfo.InvariantCulture) + " " + ((int)(this.Talkover_speaker_id)).ToString(CultureInfo.InvariantCulture) + ";");
        }
    }
}
