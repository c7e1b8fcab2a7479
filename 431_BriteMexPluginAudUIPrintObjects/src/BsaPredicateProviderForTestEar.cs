/*
 * Answers true when both outputs are the same, or for the headphone/right and text-telephone/left
 * pairs. For example soLeft with soLeft is true.
 */
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    internal class BsaPredicateProviderForTestEar : IBsaPredicateProvider
    {
        public bool ShouldWeCallGetBsa(TSignalOutput signalOutput1, TSignalOutput transducer)
        {
            return (signalOutput1 == TSignalOutput.soHeadphone && transducer == TSignalOutput.soRight) ||
                   (signalOutput1 == TSignalOutput.soTextTelephone && transducer == TSignalOutput.soLeft) ||
                   (signalOutput1 == transducer);
        }
    }
}
