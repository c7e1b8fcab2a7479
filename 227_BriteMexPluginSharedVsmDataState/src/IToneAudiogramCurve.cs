/*
 * Read side of a tone audiogram curve: points by index, lookup by frequency, a visibility check
 * and a change event; the Ex variant adds transducer and audiogram-type metadata, which
 * ToneAudiogramCurve implements and UnsortedToneAudiogramCurve does not.
 */
using System.Collections;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Shared.Vsm.Types;

namespace BriteMex.Plugin.Shared.Vsm.Data.StateStore
{
    public interface IToneAudiogramCurve : IEnumerable
    {
        int Count { get; }
        ITonePoint this[int index] { get; }
        ITonePoint GetTonePoint(int frequency);
        bool AnyVisiblePoints { get; }
        event AudiogramCurveChangedEventHandler AudiogramCurveChanged;
        GraphType DBWeighting { get; set; }
    }

    public interface IToneAudiogramCurveEx : IToneAudiogramCurve
    {
        TTransType TransducerType { get; }
        TransducerCategory TransducerCategory { get; set; }
        ToneAudiogramType AudiogramType { get; set; }
    }
}
