using System.Collections.Generic;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>What to do to a tone audiogram when a point is searched in it (set, delete, masking).</summary>
    internal interface IToneAudiogramVisitor
    {
        bool IsSpecialized { get; }
        void PointFound(TonePointSortedList curve, int index, TonePoint tonePoint);
        void PointNotFound(TonePointSortedList curve, TonePoint tonePoint);
        void AudiogramNotFound(SortedList<IMeasCond, ToneAudiogramData> toneAudiograms, MeasCond measCond, TonePoint tonePoint);
        void AudiogramChanged(SortedList<IMeasCond, ToneAudiogramData> toneAudiograms, MeasCond measCond, TonePoint tonePoint);
    }
}
