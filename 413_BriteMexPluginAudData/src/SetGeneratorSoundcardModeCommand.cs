namespace BriteMex.Plugin.Aud.Data
{
    using System.Globalization;
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// Lets the generators play the sound card input (sound card mode): "SGC 0|1;"; unset counts as off.
    /// </summary>
    internal class SetGeneratorSoundcardModeCommand : AlligatorCommand, IDeviceCommand
    {
        public bool? Enable;

        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("SGC " + ((this.Enable == true) ? "1" : "0") + ";");
        }
    }
}
