/*
 * Declares a set of Ex curves keyed by AudiogramCurveType with a shared timestamp, a change event
 * with HoldEvents and ReleaseEvents calls, and tinnitus points, plus a pair of such sets keyed by
 * ear.
 */
using BriteMex.Plugin.Shared.Vsm.Types;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace BriteMex.Plugin.Shared.Vsm.Data.StateStore
{
    public interface IAudiogramCurveSet
    {
        IToneAudiogramCurveEx this[AudiogramCurveType type] { get; }
        System.DateTime Timestamp { get; set; }
        void RecalculatePredictedUcl();
        event System.EventHandler AudiogramCurveSetChanged;
        void HoldEvents();
        void ReleaseEvents();
        List<TinnitusPoint> GetAllTinnitusPoints();
        ReadOnlyCollection<TinnitusPoint> TinnitusPointForCurve { get; }
    }

    public interface IAudiogramCurveSetPair
    {
        IAudiogramCurveSet this[EarStates ear] { get; }
        event System.EventHandler AudiogramCurveSetPairChanged;
    }
}
