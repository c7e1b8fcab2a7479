/*
 * Asks a Xeta device for its current client ID with GCC;. The ID is kept in SharedMembers, where
 * GetToneDataCommand also reads and writes it through its own ClientId.
 */
using System.Text;
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    class GetCurrentClientIdCommand : IteraCommand, IGetCurrentClientIdCommand
    {
        internal SharedMembers sharedMembers;
        internal GetCurrentClientIdCommand(SharedMembers sharedMembers)
        {
            this.sharedMembers = sharedMembers;
        }
        #region IDeviceCommand Members

        public override byte[] GetCommand()
        {
            // Other brands get no request at all: the shared ID is reset to an empty string and
            // null is returned instead of bytes.
            if (sharedMembers.brand != Brands.Xeta)
            {
                sharedMembers.clientID = "";
                return null;
            }
            else
                return Encoding.ASCII.GetBytes("GCC;"); //Command syntax -> GCC;
        }

        public override string GetReplyToken()
        {
            return "ReplyGCC";
        }
        #endregion

        #region IGetCurrentClientCommand Members

        /// <summary>
        /// There is no local field here; the property reads and writes the shared value directly.
        /// </summary>
        public string ClientId
        {
            get
            {
                return sharedMembers.clientID;
            }
            set
            {
                sharedMembers.clientID = value;
            }
        }

        #endregion
    }
}
