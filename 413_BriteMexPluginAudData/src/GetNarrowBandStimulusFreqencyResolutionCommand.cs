namespace BriteMex.Plugin.Aud.Data
{
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// Internal class that returns the frequency resolution of the narrowband stimuli.
    /// </summary>
    internal class GetNarrowBandStimulusFreqencyResolutionCommand : AlligatorCommand, IDeviceCommand
    {
        /// <summary>
        /// Takes no arguments. The reply is handled outside this class.
        /// </summary>
        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("ESNF;");
        }
    }
}
