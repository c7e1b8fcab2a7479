namespace BriteMex.Plugin.Aud.Data
{
    using System.Globalization;
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// Sets the test mode the device runs in: "STM mode;".
    /// </summary>
    internal class SetAudiometerTestModeCommand : AlligatorCommand, IDeviceCommand
    {
        public AudiometerTestMode TestMode;

        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("STM " + ((int)(this.TestMode)).ToString(CultureInfo.InvariantCulture) + ";");
        }
    }
}
