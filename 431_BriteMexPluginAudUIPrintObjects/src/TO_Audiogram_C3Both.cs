/*
 * Both-ears audiogram print with a forced 250 Hz to 8 kHz range at construction.
 */
using System.Windows.Forms;
using BriteMex.BaseGraph;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    public class TO_Audiogram_C3Both : AudiogramBase
    {
        public TO_Audiogram_C3Both()
            : base(EarStates.Both)
        {
            FrequencyRange = FrequencyRange.F250F8K;
        }
    }
}
