namespace BriteMex.Plugin.Aud.Data
{
    using System.Globalization;
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// The transducers the device reported at connect (NTP/STR replies), by socket; it sends nothing.
    /// </summary>
    internal class GetTransducerInfoCommand : AlligatorCommand, IGetTransducerInfoCommand
    {
        public override byte[] GetCommand()
        {
            return null;
        }

        public System.Collections.Generic.Dictionary<Transducers, TransducerInfo> TransducerInfo
        {
            get { return new System.Collections.Generic.Dictionary<Transducers, TransducerInfo>(TheAlligatorSharedMembers.transducerInfo); }
        }
    }
}
