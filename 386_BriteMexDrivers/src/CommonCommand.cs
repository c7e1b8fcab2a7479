using System.Text;
using BriteMex.Drivers.Silabs;

namespace BriteMex.Drivers
{
    /// <summary>
    /// A command of the ASCII protocol of the USB audiometer family: GetCommand gives the bytes
    /// sent, the reply is parsed by the token handler into the shared members that the command
    /// reads its results from. A command that returns null from GetCommand sends nothing.
    /// </summary>
    public abstract class CommonCommand
    {
        protected SharedMembers sharedMembers;

        private bool disconnectOnTimeout = true;

        public void SetSharedMembers(SharedMembers sharedMembers)
        {
            this.sharedMembers = sharedMembers;
        }

        public abstract byte[] GetCommand();

        /// <summary>
        /// The command as text for the log.
        /// </summary>
        public virtual string GetCommandString()
        {
            byte[] command = GetCommand();
            return command == null ? null : Encoding.ASCII.GetString(command);
        }

        /// <summary>
        /// A meta block gathers the commands between its start and its end and sends them in one
        /// write.
        /// </summary>
        public virtual bool isMetaStart()
        {
            return false;
        }

        public virtual bool isMetaEnd()
        {
            return false;
        }

        /// <summary>
        /// The error code of the NAK this command must be answered with, or 0 when an ACK or data
        /// reply is expected.
        /// </summary>
        public virtual int expectNAK()
        {
            return 0;
        }

        /// <summary>
        /// Milliseconds added to the device timeout while waiting for the reply.
        /// </summary>
        public virtual int CommandTimeout { get; set; }

        /// <summary>
        /// Whether a reply timeout disconnects the device.
        /// </summary>
        public bool DisconnectOnTimeout
        {
            get { return disconnectOnTimeout; }
            set { disconnectOnTimeout = value; }
        }
    }
}
