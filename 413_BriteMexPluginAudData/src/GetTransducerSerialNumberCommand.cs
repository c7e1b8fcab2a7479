namespace BriteMex.Plugin.Aud.Data
{
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// Command to get the serial number of the transducer on a specified output socket.
    /// </summary>
    public class GetTransducerSerialNumberCommand : AlligatorCommand, IDeviceCommand
    {
		internal SocketId socketId;

        /// <summary>
        /// Example: socket 0 gives "ENTS 0;".
        /// </summary>
        public override byte[] GetCommand()
        {
            string s = "ENTS " + ((int)this.socketId) + ";";
            return System.Text.Encoding.ASCII.GetBytes(s);
        }

        public SocketId SocketId
        {
            get
			{
                return this.socketId;
			}
            set
			{
                this.socketId = value;
			}
        }

        /// <summary>
        /// Holds the value from the last reply for this socket.
        /// </summary>
        public string SerialNumber
        {
            get
			{
                return TheAlligatorSharedMembers.transducerSerial[(int)this.socketId];
			}
        }
    }
}
