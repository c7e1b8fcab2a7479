namespace BriteMex.Plugin.Aud.Data
{
    using System.Text;
    using BriteMex.Drivers;
    using BriteMex.Data.Audiogram.AudCommon;

    /// <summary>
    /// Writes the transducer name of a socket (NTN, read back with ENTN): the type's known name followed by the custom name, which the NTN reply splits again.
    /// </summary>
    public class WriteTransducerNameCommand : AlligatorCommand, IDeviceCommand
    {
        internal SocketId socketId;

        internal TTransType transducerType;

        internal string customName;

        public override byte[] GetCommand()
        {
            // A TDH39 with custom name "L" on socket 2 gives "NTN 2 \"TDH39 L\";".
            string s = "NTN " + (int)this.socketId + " \"" + (TokenHandlersAlligator.CombinedTransducerName(this.transducerType, this.customName) ?? string.Empty).Replace("\"", string.Empty) + "\";";

            return Encoding.ASCII.GetBytes(s);
        }

        public SocketId SocketId
        {
            get { return this.socketId; }
            set { this.socketId = value; }
        }

        public TTransType TransducerType
        {
            get { return this.transducerType; }
            set { this.transducerType = value; }
        }

        public string CustomName
        {
            get { return this.customName; }
            set { this.customName = value; }
        }
    }
}
