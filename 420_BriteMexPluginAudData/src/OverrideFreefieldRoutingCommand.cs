/*
 * Builds the ASCII "RSP" routing command with 0 first and an output code second. The code is 1 for
 * speaker out, else 2 for line out, else 0, so speaker out wins when both are set.
 */
using System;
using System.Text;
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    internal class OverrideFreefieldRoutingCommand: AlligatorCommand, IOverrideFreefieldRoutingCommand
    {
        public override byte[] GetCommand()
        {
            int value = this.RouteToSpeakerOut ? 1 : this.RouteToLineOut ? 2 : 0;
            return Encoding.ASCII.GetBytes(String.Format("RSP 0 {0} ;", value));
        }

        public bool RouteToLineOut { private get; set; }
        public bool RouteToSpeakerOut { private get; set; }
    }
}
