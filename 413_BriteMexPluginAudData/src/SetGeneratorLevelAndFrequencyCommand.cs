namespace BriteMex.Plugin.Aud.Data
{
    using System.Globalization;
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// Sets a signal generator's level (tenths of a dB, -200 = no level) and frequency in Hz: "SGL generator level frequency;".
    /// </summary>
    internal class SetGeneratorLevelAndFrequencyCommand : AlligatorCommand, IDeviceCommand
    {
        public GeneratorSelect Id;

        public int Level;

        public short Frequency;

        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("SGL " + ((int)(this.Id)).ToString(CultureInfo.InvariantCulture) + " " + ((int)(this.Level)).ToString(CultureInfo.InvariantCulture) + " " + ((int)(this.Frequency)).ToString(CultureInfo.InvariantCulture) + ";");
        }
    }
}
