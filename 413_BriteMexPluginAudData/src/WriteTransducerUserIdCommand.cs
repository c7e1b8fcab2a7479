namespace BriteMex.Plugin.Aud.Data
{
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// Writes who calibrated the transducer on a socket (NUI, read back with ENUI).
    /// </summary>
    public class WriteTransducerUserIdCommand : AlligatorCommand, IDeviceCommand
    {
        internal SocketId socketId;

        internal string transducerUserid;

        public override byte[] GetCommand()
        {
            // Socket 1 gives "NUI 1 \"JD\";".
            string s = "NUI " + (int)this.socketId + " \"" + (this.transducerUserid ?? string.Empty).Replace("\"", string.Empty) + "\";";

            return Encoding.ASCII.GetBytes(s);
        }

        public SocketId SocketId
        {
            get { return this.socketId; }
            set { this.socketId = value; }
        }

        public string TransducerUserid
        {
            get { return this.transducerUserid; }
            set { this.transducerUserid = value; }
        }
    }
}
