namespace BriteMex.Plugin.Aud.Data
{
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// Internal class to get the number of uncorrelated noise channels.
    /// </summary>
    internal class GetNumberOfUncorrelatedNoiseChannelsCommand : AlligatorCommand, IDeviceCommand
    {
        /// <summary>
        /// Fixed query with no arguments. A new byte array is returned on each call.
        /// </summary>
        public override byte[] GetCommand()
        {
            byte[] data = Encoding.ASCII.GetBytes("EGUM;");
            return data;
        }
    }
}
