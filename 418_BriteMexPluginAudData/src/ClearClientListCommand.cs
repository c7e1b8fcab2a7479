/*
 * Sends CSC; to clear the device's client list, with a timeout raised above the base default.
 */
using System.Text;
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    class ClearClientListCommand : IteraCommand, IClearClientListCommand
    {
        internal ClearClientListCommand()
        {
            // Replaces the base field's default of 0 for this command only.
            CommandTimeout = 5000;
        }
        #region IDeviceCommand Members

        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("CSC;"); //Command syntax -> CSC;
        }

        #endregion
    }
}
