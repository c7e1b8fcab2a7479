/*
 * Sends the fixed NEP; request with no reply token and the inherited timeout.
 */
using System.Text;
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    class NewClientCommand : IteraCommand, INewClientCommand
    {
        #region IDeviceCommand Members

        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("NEP;"); //Command syntax -> NEP;
        }

        #endregion
    }
}
