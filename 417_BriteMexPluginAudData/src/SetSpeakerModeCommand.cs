/*
 * The body is empty: it supplies an ISetSpeakerModeCommand instance with no behaviour of its own.
 */
using BriteMex.Plugin.Aud;
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    internal class SetSpeakerModeCommand : ISetSpeakerModeCommand
    {
        #region ISetSpeakerModeCommand Members
        #endregion
    }
}
