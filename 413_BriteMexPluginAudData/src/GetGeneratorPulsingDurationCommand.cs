namespace BriteMex.Plugin.Aud.Data
{
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// Internal class to calculate pulsing durations for the noise and narrow band noise generators.
    /// </summary>
    internal class GetGeneratorPulsingDurationCommand : AlligatorCommand, IDeviceCommand
    {
        public override byte[] GetCommand()
        {
            // Takes no arguments. The pulsing durations are worked out from the reply elsewhere.
            return Encoding.ASCII.GetBytes("EGPD;");
        }
    }
}
