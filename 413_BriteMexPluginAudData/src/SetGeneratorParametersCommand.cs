namespace BriteMex.Plugin.Aud.Data
{
    using System.Globalization;
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// Sets the pulse rate, warble rate and warble depth of both generators in device units: "SGP pulse warble modulation;".
    /// </summary>
    internal class SetGeneratorParametersCommand : AlligatorCommand, IDeviceCommand
    {
        public short Pulse_freq;

        public short Warble_freq;

        public short Warble_modulation;

        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("SGP " + ((int)(this.Pulse_freq)).ToString(CultureInfo.InvariantCulture) + " " + ((int)(this.Warble_freq)).ToString(CultureInfo.InvariantCulture) + " " + ((int)(this.Warble_modulation)).ToString(CultureInfo.InvariantCulture) + ";");
        }
    }
}
