/*
 * Sends SER; to read the serial number. It names ReplySER, the prefix in the reply syntax, as its
 * reply token.
 */
using System.Text;
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    class GetSerialNumberCommand: IteraCommand, IDeviceCommand
    {
        #region IDeviceCommand Members

        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("SER;"); //Command syntax -> SER;
                                                    //Reply syntax -> ReplySER <0>[;]<Serial number>
        }

        public override string GetReplyToken()
        {
            return "ReplySER";
        }

        #endregion
    }
}
