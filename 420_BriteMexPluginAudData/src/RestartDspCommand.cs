namespace BriteMex.Plugin.Aud.Data
{
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// Restarts the signal processor without a firmware download ("RSD;"); it reports ready (RDY)
    /// when it is up again. Firmware newer than 1.01.0014 has it.
    /// </summary>
    internal class RestartDspCommand : SparcCommand, IDeviceCommand
    {
        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("RSD;");
        }
    }
}
