/*
 * Holds routing flags for line and speaker outputs. The setters are public and the getters
 * private, so outside code can write the flags but never read them back.
 */
using BriteMex.Plugin.Aud;
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    internal class OverrideFreefieldRoutingCommand : IOverrideFreefieldRoutingCommand
    {
        #region IOverrideFreefieldRoutingCommand Members

        public bool RouteToLineOut { private get; set; }

        public bool RouteToSpeakerOut { private get; set; }

        #endregion
    }
}
