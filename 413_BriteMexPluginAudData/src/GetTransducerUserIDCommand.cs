/*
 * Builds the "ENUI" query for one output socket and exposes the user id held in shared state for
 * that socket.
 */
namespace BriteMex.Plugin.Aud.Data
{
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// Command to get userID of the transducer on a specified output socket.
    /// </summary>
    public class GetTransducerUserIDCommand : AlligatorCommand, IDeviceCommand
    {
		internal SocketId socketId;

        public override byte[] GetCommand()
        {
            // The extra space sits outside the literal, so socket value 1 gives "ENUI 1;".
            string s = "ENUI "  + ((int)this.socketId) + ";";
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

        public string UserID
        {
            get
			{
                // Indexes the shared user-id table by the socket's number.
                return TheAlligatorSharedMembers.transducerUserId[(int)this.socketId];
			}
        }
    }
}
