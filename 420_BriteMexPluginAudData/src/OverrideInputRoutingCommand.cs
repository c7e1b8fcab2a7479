/*
 * Builds the ASCII "RSP" routing command with an input code first and 0 second. The code is 1 for
 * line in, else 2 for talkback microphone, else 0, so line in wins when both are set.
 */
using System;
using System.Text;
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    internal class OverrideInputRoutingCommand: AlligatorCommand, IOverrideInputRoutingCommand
    {
        public override byte[] GetCommand()
        {
            int value = this.RouteFromLineIn ? 1 : this.RouteFromTalkbackMicrophone ? 2 : 0;
            return Encoding.ASCII.GetBytes(String.Format("RSP {0} 0 ;", value));
        }

        public bool RouteFromLineIn { private get; set; } 
        public bool RouteFromTalkbackMicrophone { private get; set; }
    }
}
