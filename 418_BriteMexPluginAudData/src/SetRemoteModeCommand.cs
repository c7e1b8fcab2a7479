/*
 * Builds a REM request with the RemoteMode number appended directly, with no space between them.
 */
using System.Text;
using BriteMex.Drivers;
using System.Globalization;

namespace BriteMex.Plugin.Aud.Data
{
    class SetRemoteModeCommand : IteraCommand, IDeviceCommand
    {
        internal int remoteMode;
        #region IDeviceCommand Members

        public override byte[] GetCommand()
        {
            // Uses invariant culture formatting. For example, mode 1 gives REM1; and mode -1 gives
            // REM-1;.
            return Encoding.ASCII.GetBytes("REM" + RemoteMode.ToString( CultureInfo.InvariantCulture) + ";"); //Command syntax -> REM<MODE>;
        }

        #endregion

        public int RemoteMode
        {
            get
            {
                return remoteMode;
            }
            set
            {
                remoteMode = value;
            }
        }
    }
}
