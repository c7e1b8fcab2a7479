/*
 * Predicate over two signal-output values that decides whether GetBsa should be called.
 */
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    interface IBsaPredicateProvider
    {
        bool ShouldWeCallGetBsa(TSignalOutput signalOutput1, TSignalOutput transducer);
    }
}
