/*
 * Sends the fixed XMIT; request and explicitly returns no reply token, which is the same as the
 * base class default.
 */
using System.Text;

namespace BriteMex.Plugin.Aud.Data
{
    class AudiometerInitCommand : IteraCommand, IAudiometerInitCommand
    {
        #region IDeviceCommand Members

        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("XMIT;"); //Command syntax -> XMIT;
        }

        public override string GetReplyToken()
        {
            return null;
        }

        #endregion
    }
}
