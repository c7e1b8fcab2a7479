/*
 * Builds the "ESTR" query for one output socket and returns that socket's TransducerInfo from the
 * shared info table.
 */
namespace BriteMex.Plugin.Aud.Data
{
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// Command to get transducer info on a specified output socket.
    /// </summary>
    public class GetSocketTransducerInfoCommand : AlligatorCommand, IDeviceCommand, IGetSocketTransducerInfoCommand
    {
		internal SocketId socketId;

        public override byte[] GetCommand()
        {
            // For example, socket value 1 gives "ESTR 1;".
            string s = "ESTR " + ((int)this.socketId) + ";";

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

        public TransducerInfo TransducerInfo
        {
            get
			{
                // The socket is cast to Transducers, which relies on the two enums sharing
                // numbers. The dictionary indexer throws KeyNotFoundException when the socket has
                // no entry.
                return TheAlligatorSharedMembers.transducerInfo[(Transducers)this.socketId];
			}
        }
    }
}
