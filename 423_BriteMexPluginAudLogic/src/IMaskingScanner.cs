using System.Collections.Generic;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>Sets the masking warnings of the tone audiograms after a change.</summary>
    internal interface IMaskingScanner
    {
        void UpdateMaskingWarnings(SortedList<IMeasCond, ToneAudiogramData> toneAudList);
    }
}
