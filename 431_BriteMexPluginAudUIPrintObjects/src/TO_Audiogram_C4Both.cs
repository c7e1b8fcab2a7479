/*
 * Both-ears audiogram print forced to 250 Hz to 16 kHz at construction.
 */
using BriteMex.D3DBase;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    public class TO_Audiogram_C4Both : AudiogramBase
    {
        public TO_Audiogram_C4Both()
            : base(EarStates.Both)
        {
            FrequencyRange = FrequencyRange.F250F16K;
        }
    }
}
