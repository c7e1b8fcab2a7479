/*
 * Sends the fixed LOC1; request with mode 1 hard-coded and, like the base class, declares no reply
 * token.
 */
using System.Text;
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    class EnableEventCommand: IteraCommand, IDeviceCommand
    {
        #region IDeviceCommand Members

        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("LOC1;"); //Command syntax -> LOC<Mode>;
        }

        #endregion
    }
}
