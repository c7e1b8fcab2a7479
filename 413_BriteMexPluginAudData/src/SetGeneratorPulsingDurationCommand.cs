namespace BriteMex.Plugin.Aud.Data
{
    using System.Globalization;
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// Sets the pulse on and off durations in ms ("GPD on off;", the form the device reports them in); an unset duration is sent as 0, which leaves it unchanged.
    /// </summary>
    internal class SetGeneratorPulsingDurationCommand : AlligatorCommand, IDeviceCommand
    {
        public short? PulsingOnDuration;

        public short? PulsingOffDuration;

        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("GPD " + ((int)(this.PulsingOnDuration ?? 0)).ToString(CultureInfo.InvariantCulture) + " " + ((int)(this.PulsingOffDuration ?? 0)).ToString(CultureInfo.InvariantCulture) + ";");
        }
    }
}
