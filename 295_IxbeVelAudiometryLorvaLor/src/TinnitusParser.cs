/*
 * Converts the tinnitus part of an audiometry session into TinnitusModel.Interface objects.
 * ParseTinnitus walks the session's evaluation list and, for each entry, builds left, right and
 * binaural sides through ParseTinnitusEvalSingle. That method in turn maps six measurement
 * conditions plus maskability and inhibition characteristic with small switch-based helpers. Each
 * converted entry is appended to an instance list, which the public ParseTinnitus then wraps in a
 * TinnitusTest and a Tinnitus. The list is filled but never cleared, so one instance serves one
 * parse.
 */
using System.Collections.Generic;
using IxbeVel.Audiometry.TinnitusModel.Interface;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.Audiogram.Aud200_12XML;
using Aud200_9 = BriteMex.Data.Audiogram.Aud200_9;

namespace IxbeVel.Audiometry.LorvaLor
{
    public class TinnitusParser
    {
        /// <summary>
        /// Holds converted entries in source order, and the same list object is passed to the
        /// TinnitusTest constructor.
        /// </summary>
        readonly List<TinnitusEvalData> _internalTinnitusEvalData;
        private TAudioSession _audSession;

        public TinnitusParser(TAudioSession audSession)
        {
            _internalTinnitusEvalData = new List<TinnitusEvalData>();
            _audSession = audSession;
        }

        /// <summary>
        /// Fills the list from the session's tinnitus block, then builds the result. With no
        /// tinnitus block or no evaluation list, a Tinnitus is still returned, but its TinnitusTest
        /// holds an empty list.
        /// </summary>
        public Tinnitus ParseTinnitus()
        {
            ParseTinnitus(_audSession.Tinnitus);
            return new Tinnitus(new TinnitusTest(_internalTinnitusEvalData));
        }

        private void ParseTinnitus(Aud200_9.Tinnitus tinnitus)
        {
            // A missing block or a missing list is treated as zero evaluations rather than as an
            // error.
            if (tinnitus == null || tinnitus.EvaluationList == null)
            {
                return;
            }
            // Entries are processed in list order, so the output list keeps the source order.
            foreach (Aud200_9.TinnitusEvalData tinnitusData in tinnitus.EvaluationList)
            {
                TinnitusEvalSingle tinnitusEvalLeft = ParseTinnitusEvalSingle(tinnitusData.Left);
                TinnitusEvalSingle tinnitusEvalRight = ParseTinnitusEvalSingle(tinnitusData.Right);
                TinnitusEvalSingle tinnitusEvalBinaural = ParseTinnitusEvalSingle(tinnitusData.Binaural);
                // Note and DateTime are copied through unchanged, so only the three sides need
                // conversion.
                TinnitusEvalData tinnitusEvalData = new TinnitusEvalData(tinnitusEvalLeft, tinnitusEvalRight,
                                                                         tinnitusEvalBinaural, tinnitusData.Note, tinnitusData.DateTime);
                _internalTinnitusEvalData.Add(tinnitusEvalData);
            }
        }

        /// <summary>
        /// Converts one side of an evaluation. Each of the six measurement conditions goes through
        /// the same NaN substitution and signal mapping, maskability and inhibition characteristic
        /// are mapped by enum, and ResidualInhibition is passed through as is.
        /// </summary>
        private TinnitusEvalSingle ParseTinnitusEvalSingle(Aud200_9.TinnitusEvalSingle tinnitusEvalSingle)
        {
            TinnitusMeasCond pitchMatching = ParseTinnitusMeasCondition(tinnitusEvalSingle.PitchMatching);
            TinnitusMeasCond loudnessMatching = ParseTinnitusMeasCondition(tinnitusEvalSingle.LoudnessMatching);
            TinnitusMeasCond hearingThreshold = ParseTinnitusMeasCondition(tinnitusEvalSingle.HearingThreshold);
            TinnitusMeasCond maskingNoiseThreshold = ParseTinnitusMeasCondition(tinnitusEvalSingle.MaskingNoiseThreshold);
            TinnitusMeasCond minimumMaskingLevel = ParseTinnitusMeasCondition(tinnitusEvalSingle.MinimumMaskingLevel);
            TinnitusMeasCond residualInhibitionMeasCond = ParseTinnitusMeasCondition(tinnitusEvalSingle.ResidualInhibitionMeasCond);
            TinnitusMaskability tinnitusMaskability = ParseMaskability(tinnitusEvalSingle.Maskability);
            TinnitusInhibChar inhibChar = ParseInhibChar(tinnitusEvalSingle.InhibChar);

            return new TinnitusEvalSingle(pitchMatching, loudnessMatching, hearingThreshold, maskingNoiseThreshold, minimumMaskingLevel, residualInhibitionMeasCond, tinnitusMaskability, inhibChar, tinnitusEvalSingle.ResidualInhibition);
        }

        private TinnitusInhibChar ParseInhibChar(Aud200_9.TinnitusInhibChar tinnitusInhibChar)
        {
            // Unlisted source values fall back to NoInhibChar, whereas ParseMaskability falls back
            // to NotTested. A source NotTested is mapped explicitly, so it is not lost to this
            // fallback.
            switch (tinnitusInhibChar)
            {
                case Aud200_9.TinnitusInhibChar.HasInhibCharMasking:
                    return TinnitusModel.Interface.TinnitusInhibChar.HasInhibCharMasking;
                case Aud200_9.TinnitusInhibChar.NoInhibChar:
                    return TinnitusModel.Interface.TinnitusInhibChar.NoInhibChar;
                case Aud200_9.TinnitusInhibChar.NotTested:
                    return TinnitusModel.Interface.TinnitusInhibChar.NotTested;
                case Aud200_9.TinnitusInhibChar.HasInhibChar:
                    return TinnitusModel.Interface.TinnitusInhibChar.HasInhibChar;
                default:
                    return TinnitusModel.Interface.TinnitusInhibChar.NoInhibChar;
            }
        }

        private TinnitusMaskability ParseMaskability(Aud200_9.TinnitusMaskability tinnitusMaskability)
        {
            // Four values map by name, and any other source value comes out as NotTested.
            switch (tinnitusMaskability)
            {
                case Aud200_9.TinnitusMaskability.BeyondLimitAndALittlePlausible:
                    return TinnitusModel.Interface.TinnitusMaskability.BeyondLimitAndALittlePlausible;
                case Aud200_9.TinnitusMaskability.BeyondLimitHighAndPlausible:
                    return TinnitusModel.Interface.TinnitusMaskability.BeyondLimitHighAndPlausible;
                case Aud200_9.TinnitusMaskability.NoBeyondLimitImplausible:
                    return TinnitusModel.Interface.TinnitusMaskability.NoBeyondLimitImplausible;
                case Aud200_9.TinnitusMaskability.NoBeyondLimitPlausible:
                    return TinnitusModel.Interface.TinnitusMaskability.NoBeyondLimitPlausible;
                default:
                    return TinnitusModel.Interface.TinnitusMaskability.NotTested;
            }
        }

        private TinnitusMeasCond ParseTinnitusMeasCondition(Aud200_9.TinnitusMeasCond tinnitusMeasCond)
        {
            // The value -32767 is replaced by NaN and any other value is kept. For example, a
            // frequency of -32767 yields NaN, while 1000 yields 1000.0.
            double freq = tinnitusMeasCond.Frequency == -32767
                          ? double.NaN
                          : tinnitusMeasCond.Frequency;
            // Level uses exact double equality, so -32767.0 becomes NaN but -32766.9 passes
            // through unchanged.
            double level_dB = tinnitusMeasCond.Level_dB.Equals(-32767d)
                          ? double.NaN
                          : tinnitusMeasCond.Level_dB;
            return new TinnitusMeasCond(freq, level_dB,
                                        GetSignal(tinnitusMeasCond.Signal));
        }

        /// <summary>
        /// Maps each listed TSignalType to the SignalType of matching name. Any value not listed
        /// returns Unknown rather than throwing.
        /// </summary>
        private SignalType GetSignal(TSignalType tSignalType)
        {
            switch (tSignalType)
            {
                case TSignalType.SIGNAL_CONTINUOUS:
                    return SignalType.Continuous;
                case TSignalType.SIGNAL_CONTINUOUS_L:
                    return SignalType.ContinuousL;
                case TSignalType.SIGNAL_CONTINUOUS_R:
                    return SignalType.ContinuousR;
                case TSignalType.SIGNAL_CONTINUOUS_LR_SAME:
                    return SignalType.ContinuousLRSame;
                case TSignalType.SIGNAL_CONTINUOUS_INTERAURAL_PHASE_DIFFERENCE:
                    return SignalType.ContinuousInterauralPhaseDifference;
                case TSignalType.SIGNAL_SHORT_CONTINUOUS:
                    return SignalType.ShortContinuous;
                case TSignalType.SIGNAL_ECHO_BURST_HIGH_LEVEL:
                    return SignalType.EchoBurstHighLevel;
                case TSignalType.SIGNAL_ECHO_BURST_LOW_LEVEL:
                    return SignalType.EchoBurstLowLevel;
                case TSignalType.SIGNAL_PULSATING_TONE:
                    return SignalType.PulsatingTone;
                case TSignalType.SIGNAL_PULSING:
                    return SignalType.Pulsing;
                case TSignalType.SIGNAL_PURETONE:
                    return SignalType.PureTone;
                case TSignalType.SIGNAL_SHORT:
                    return SignalType.Short;
                case TSignalType.SIGNAL_ECHO_BURST_MIDDLE_LEVEL:
                    return SignalType.EchoBurstMiddleLevel;
                case TSignalType.SIGNAL_BURST:
                    return SignalType.Burst;
                case TSignalType.SIGNAL_LONG:
                    return SignalType.Long;
                case TSignalType.SIGNAL_LONG_PERIODIC:
                    return SignalType.LongPeriodic;
                case TSignalType.SIGNAL_SUBJECTIVE:
                    return SignalType.Subjective;
                default:
                    return SignalType.Unknown;
            }
        }
    }
}
