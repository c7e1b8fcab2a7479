namespace BriteMex.Plugin.Aud.Data
{
    using System.Globalization;
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// Sets the increment timing (ms) and size of the SISI or DLI modulation: "SSD on off size;".
    /// </summary>
    internal class SetSisiOrDliParametersCommand : AlligatorCommand, IDeviceCommand
    {
        public int OnTime;

        public int OffTime;

        public short ModSize;

        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("SSD " + ((int)(this.OnTime)).ToString(CultureInfo.InvariantCulture) + " " + ((int)(this.OffTime)).ToString(CultureInfo.InvariantCulture) + " " + ((int)(this.ModSize)).ToString(CultureInfo.InvariantCulture) + ";");
        }
    }
}
