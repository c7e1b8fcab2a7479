/*
 * Pairs a full tone curve with a visible one; the interface fixes no relation between them.
 */
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Shared.Vsm.Types;

namespace BriteMex.Plugin.Shared.Vsm.Data.StateStore
{
    public interface IDualAudiogramCurve
    {
        IToneAudiogramCurve FullCurve { get; }
        IToneAudiogramCurve VisibleCurve { get; }
    }
}
