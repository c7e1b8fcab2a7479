/*
 * Uses the same write-only pattern for input routing. The line-in and talkback microphone flags
 * can be set but cannot be read from outside the class.
 */
using BriteMex.Plugin.Aud;
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    internal class OverrideInputRoutingCommand : IOverrideInputRoutingCommand
    {
        #region IOverrideInputRoutingCommand Members

        public bool RouteFromLineIn { private get; set; }

        public bool RouteFromTalkbackMicrophone { private get; set; }

        #endregion
    }
}
