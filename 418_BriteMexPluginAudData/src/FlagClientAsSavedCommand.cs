/*
 * Builds the FAS request that flags one client as saved, using the ID set through ClientId.
 */
using System.Text;
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    class FlagClientAsSavedCommand : IteraCommand, IFlagClientAsSavedCommand
    {
        internal string clientID;
        #region IDeviceCommand Members

        public override byte[] GetCommand()
        {            
            // The ID is placed between double quotes exactly as given, so ID 7 gives FAS "7";.
            // Unlike AddClientCommand, this request is encoded as ASCII.
            return Encoding.ASCII.GetBytes("FAS \"" + clientID + "\";"); //Command syntax -> FAS "<clientid>";
        }

        #endregion                 

        #region IFlagClientAsSavedCommand Members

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

        #endregion
    }
}
