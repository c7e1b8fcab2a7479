namespace BriteMex.Plugin.Aud.Data
{
    using System.Globalization;
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// Turns uncorrelated noise on the two channels on or off: "SUN 0|1;".
    /// </summary>
    internal class SetUncorrelatedNoiseCommand : AlligatorCommand, IDeviceCommand
    {
        public bool UncorrelatedNoise;

        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("SUN " + ((this.UncorrelatedNoise) ? "1" : "0") + ";");
        }
    }
}
