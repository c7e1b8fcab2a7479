/*
 * Builds the "ENTN" query for one output socket and exposes the custom name held in shared state
 * for that socket.
 */
namespace BriteMex.Plugin.Aud.Data
{
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// Command to get the name of the transducer on a specified output socket.
    /// </summary>
    public class GetTransducerNameCommand : AlligatorCommand, IDeviceCommand
    {
		internal SocketId socketId;

        public override byte[] GetCommand()
        {
            // For example, socket value 0 gives "ENTN 0;".
            string s = "ENTN " + ((int)this.socketId) + ";";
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

        public string Description
        {
            get
			{
                // Reads the same per-socket custom-name table that the device information listing
                // uses for its "Desc" part.
                return TheAlligatorSharedMembers.transducerCustomName[(int)this.SocketId];
			}
        }
    }
}
