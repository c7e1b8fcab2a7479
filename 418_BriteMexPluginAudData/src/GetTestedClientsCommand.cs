/*
 * Sends GAC; to request the tested clients and exposes the shared list in which those IDs are
 * kept.
 */
using System.Collections.Generic;
using System.Text;
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    class GetTestedClientsCommand : IteraCommand, IGetTestedClientsCommand
    {
        internal SharedMembers sharedMembers;
        internal GetTestedClientsCommand(SharedMembers sharedMembers)
        {
            this.sharedMembers = sharedMembers;
        }
        #region IDeviceCommand Members

        public override byte[] GetCommand()
        {
            // Building the request also resets state. The list is created if it is missing and is
            // then emptied, so each GetCommand call discards earlier results.
            if (sharedMembers.testedClients == null)
            {
                sharedMembers.testedClients = new List<string>();
            }
            sharedMembers.testedClients.Clear();
            return Encoding.ASCII.GetBytes("GAC;"); //Command syntax -> GAC;
        }

        #endregion

        #region IGetTestedClientsCommand Members

        public ICollection<string> TestedClients
        {
            // Returns the live shared list, not a copy; it may be null before GetCommand has run.
            get { return sharedMembers.testedClients; }
        }

        #endregion
    }
}
