/*
 * Reports readiness for portable speech as true for every ExtendedOutputType. The property can be
 * set, but Ready does not read it.
 */
using BriteMex.Plugin.Aud;
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    internal class IsReadyForPortableSpeechCommand : IIsReadyForPortableSpeechCommand
    {
        #region IIsReadyForPortableSpeechCommand Members

        public ExtendedOutputType ExtendedOutputType { get; set; }

        public bool Ready
        {
            get { return true; }
        }

        #endregion
    }
}
