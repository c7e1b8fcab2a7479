/*
 * Describes a change to one speech point: it carries the condition, the new and previous point,
 * aiding, ear, measurement type, index, kind of modification and view mode.
 */
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud.Data;
using BriteMex.LowLevelUtility;

namespace BriteMex.Plugin.Aud.Logic {
    public interface ISpeechDataChange : IDataChange {
        IMeasCond MeasCond { get; }
        ISpeechPoint SpeechPoint { get; }
        ISpeechPoint OldSpeechPoint { get; }
        AidedCondition Aiding { get; }
        EarStates Ear { get; }
        SpeechMeasurementType Measurement { get; }
        int Index { get; }
        DataModifyType DataModifyType { get; }
        MeasurementViewMode SpeechViewMode { get; }
    }
}
