/*
 * Answers true for exactly six output pairs and false for every other pair. In each of the six,
 * the signal output and the transducer are different outputs. For example soLeft with soRight is
 * true, but soLeft with soLeft is false.
 */
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    internal class BsaPredicateProviderForMaskingEar : IBsaPredicateProvider
    {
        public bool ShouldWeCallGetBsa(TSignalOutput signalOutput1, TSignalOutput transducer)
        {
            return (signalOutput1 == TSignalOutput.soTextTelephone && transducer == TSignalOutput.soRight) ||
                   (signalOutput1 == TSignalOutput.soHeadphone && transducer == TSignalOutput.soLeft) ||
                   (signalOutput1 == TSignalOutput.soPhoneR && transducer == TSignalOutput.soPhoneL) ||
                   (signalOutput1 == TSignalOutput.soPhoneL && transducer == TSignalOutput.soPhoneR) ||
                   (signalOutput1 == TSignalOutput.soRight && transducer == TSignalOutput.soLeft) ||
                   (signalOutput1 == TSignalOutput.soLeft && transducer == TSignalOutput.soRight);
        }
    }
}
