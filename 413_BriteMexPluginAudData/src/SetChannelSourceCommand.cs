namespace BriteMex.Plugin.Aud.Data
{
    using System.Globalization;
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// Routes a source (generator, microphone, input or audio stream) to output channel 1 or 2: "SCS channel source;".
    /// </summary>
    internal class SetChannelSourceCommand : AlligatorCommand, IDeviceCommand
    {
        public int Channel;

        public SourceId Switch_id;

        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("SCS " + ((int)(this.Channel)).ToString(CultureInfo.InvariantCulture) + " " + ((int)(this.Switch_id)).ToString(CultureInfo.InvariantCulture) + ";");
        }
    }
}
