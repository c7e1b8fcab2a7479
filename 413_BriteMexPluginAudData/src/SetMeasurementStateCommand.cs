namespace BriteMex.Plugin.Aud.Data
{
    using System.Globalization;
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// Tells the device the state of the running measurement: "SMS state;".
    /// </summary>
    internal class SetMeasurementStateCommand : AlligatorCommand, IDeviceCommand
    {
        public MeasurementState MeasurementState;

        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("SMS " + ((int)(this.MeasurementState)).ToString(CultureInfo.InvariantCulture) + ";");
        }
    }
}
