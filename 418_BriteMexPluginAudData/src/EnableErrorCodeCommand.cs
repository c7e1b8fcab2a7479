/*
 * Sends the fixed ERR1; request with display mode 1 hard-coded, declares no reply token and keeps
 * the inherited timeout.
 */
using System.Text;
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    class EnableErrorCodeCommand: IteraCommand, IDeviceCommand
    {
        #region IDeviceCommand Members

        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("ERR1;"); //Command syntax -> ERR<displaymode>;
        }

        #endregion
    }
}
