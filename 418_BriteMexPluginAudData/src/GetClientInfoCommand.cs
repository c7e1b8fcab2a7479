/*
 * Sends GCI with a client ID and turns shared name fields into a Client object. The ID is stored
 * on this command, while the names are read from the SharedMembers instance passed to the
 * constructor.
 */
using System;
using System.Text;
using BriteMex.Drivers;
using IxbeVel.MeasurementMetaData.Interface;

namespace BriteMex.Plugin.Aud.Data
{
    class GetClientInfoCommand : IteraCommand, IGetClientInfoCommand
    {
        internal SharedMembers sharedMembers;
        internal string clientID;
        internal GetClientInfoCommand(SharedMembers sharedMembers)
        {
            this.sharedMembers = sharedMembers;
        }
        #region IDeviceCommand Members

        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("GCI \"" + clientID + "\";"); //Command syntax -> GCI "<ClientID>"
        }
        public override string GetReplyToken()
        {
            return "ReplyGCI";
        }

        #endregion

        #region IGetClientInfoCommand Members

        public string ClientId
        {
            get
            {
                return clientID;
            }
            set
            {
                clientID = value;
            }
        }

        public Client ClientInfo
        {
            get
            {
                // Builds a new Client on each read. Both shared names must be non-null because
                // they are trimmed, and gender is always Male.
                return new Client(clientID, sharedMembers.lastName.Trim(), sharedMembers.firstName.Trim(), null, Gender.Male);
            }
        }

        #endregion
    }
}
