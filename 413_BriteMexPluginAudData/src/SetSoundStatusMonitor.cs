namespace BriteMex.Plugin.Aud.Data
{
    using System.Globalization;
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// Turns the sound status events (RCE replies) on or off: "RCE 0|1;".
    /// </summary>
    internal class SetSoundStatusMonitor : AlligatorCommand, IDeviceCommand
    {
        public bool EnableSoundEvents;

        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("RCE " + ((this.EnableSoundEvents) ? "1" : "0") + ";");
        }
    }
}
