namespace BriteMex.Plugin.Aud.Data
{
    using System.Globalization;
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// Sets how long a tone stays on after presenting, per generator: "STO duration1 duration2;" (StimulusDurationEnum values; unset is sent as continuous).
    /// </summary>
    internal class SetGeneratorToneOnCommand : AlligatorCommand, IDeviceCommand
    {
        public StimulusDurationEnum? StimulusDuration1;

        public StimulusDurationEnum? StimulusDuration2;

        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("STO " + ((int)(this.StimulusDuration1 ?? StimulusDurationEnum.Continuous)).ToString(CultureInfo.InvariantCulture) + " " + ((int)(this.StimulusDuration2 ?? StimulusDurationEnum.Continuous)).ToString(CultureInfo.InvariantCulture) + ";");
        }
    }
}
