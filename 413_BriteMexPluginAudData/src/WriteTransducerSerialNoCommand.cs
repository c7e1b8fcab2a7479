namespace BriteMex.Plugin.Aud.Data
{
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// Writes the serial number of the transducer on a socket (NTS, read back with ENTS).
    /// </summary>
    public class WriteTransducerSerialNoCommand : AlligatorCommand, IDeviceCommand
    {
        internal SocketId socketId;

        internal string transducerSerial;

        public override byte[] GetCommand()
        {
            // Socket 1 gives "NTS 1 \"12345\";".
            string s = "NTS " + (int)this.socketId + " \"" + (this.transducerSerial ?? string.Empty).Replace("\"", string.Empty) + "\";";

            return Encoding.ASCII.GetBytes(s);
        }

        public SocketId SocketId
        {
            get { return this.socketId; }
            set { this.socketId = value; }
        }

        public string TranducerSerial
        {
            get { return this.transducerSerial; }
            set { this.transducerSerial = value; }
        }
    }
}
