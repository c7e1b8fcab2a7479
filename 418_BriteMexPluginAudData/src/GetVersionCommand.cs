/*
 * Sends VER; to read the device version and names ReplyVER as its reply token. GetToneDataCommand
 * and GetDeviceInfoCommand both depend on a version string held in SharedMembers.
 */
using System;
using System.Text;
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    class GetVersionCommand: IteraCommand, IDeviceCommand
    {
        #region IDeviceCommand Members

        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("VER;"); //Command syntax -> VER;
                                                    //Reply syntax -> ReplyVER <0>[;]<Version number>
        }

        public override string GetReplyToken()
        {
            return "ReplyVER";
        }

        #endregion
    }
}
