/*
 * Right-ear audiogram print that starts with unheard area, speech banana and pictures on and a
 * forced 250 Hz to 8 kHz range. A later SetValue resets these unless its attributes turn them on
 * again.
 */
using System.Windows.Forms;
using BriteMex.BaseGraph;
using BriteMex.D3DBase;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    public class TO_Audiogram_C2Right : AudiogramBase
    {
        public TO_Audiogram_C2Right()
            : base(EarStates.Right)
        {
            var overlays = OverlaySelection;
            overlays.UnheardArea = true;
            overlays.SpeechBanana = true;
            overlays.Pictures = true;
            FrequencyRange = FrequencyRange.F250F8K;
        }
    }
}
