/*
 * Answers false for every output pair, so GetBsa is never requested under these options.
 */
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    internal class NoToneViewOptions : IBsaPredicateProvider
    {
        public bool ShouldWeCallGetBsa(TSignalOutput signalOutput1, TSignalOutput transducer)
        {
            return false;
        }
    }
}
