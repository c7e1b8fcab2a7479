/*
 * Sends BRN; to ask for the brand name. It names ReplyBRN as its reply token, which is the prefix
 * shown in the reply syntax.
 */
using System.Text;
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    class GetBrandCommand: IteraCommand, IDeviceCommand
    {
        #region IDeviceCommand Members

        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("BRN;"); //Command syntax -> BRN;
                                                    //Reply syntax -> ReplyBRN <0>[;]<Brand name>
        }
        public override string GetReplyToken()
        {
            return "ReplyBRN";
        }

        #endregion
    }
}
