using System;
using System.Collections.Generic;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.LoudnessScalingModel.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud.Logic;
using Aud = BriteMex.Plugin.Aud;
using IxbeVel.Audiometry.TinnitusModel.Interface;
using SignalType = IxbeVel.Audiometry.TinnitusModel.Interface.SignalType;

namespace IxbeVel.Audiometry.ExternalReportingDataProvider
{
    /// <summary>
    /// The tinnitus measurement parser.
    /// </summary>
    internal static class TinnitusParser
    {
        /// <summary>
        /// The parse tinnitus.
        /// </summary>
        /// <param name="measurementData">
        /// The measurement data.
        /// </param>
        /// <param name="debug">
        /// The debug.
        /// </param>
        /// <returns>
        /// The <see cref="Tinnitus"/>.
        /// </returns>
        internal static Tinnitus ParseTinnitus(IAudioMeasurement measurementData, IDebug debug)
        {
            // Builds the report tinnitus object from the measurement's tinnitus data; the data is
            // dereferenced without a null check, so it must be present before this is called.
            return new Tinnitus(ParseTinnitusTests(measurementData.TinnitusData, debug));
        }

        /// <summary>
        /// The parse tinnitus tests.
        /// </summary>
        /// <param name="tinnitusData">
        /// The tinnitus data.
        /// </param>
        /// <param name="debug">
        /// The debug.
        /// </param>
        /// <returns>
        /// The <see cref="TinnitusTest"/>.
        /// </returns>
        private static TinnitusTest ParseTinnitusTests(Aud.TinnitusData tinnitusData, IDebug debug)
        {
            // One report evaluation is produced per stored evaluation, in the order GetEvaluations
            // returns them; an empty sequence yields a test with an empty list rather than null.
            var tinnitusEvalData = new List<TinnitusEvalData>();
            foreach (var item in tinnitusData.GetEvaluations())
            {
                tinnitusEvalData.Add(ParseTinnitusEvaluation(item, debug));
            }

            return new TinnitusTest(tinnitusEvalData);
        }
        
        /// <summary>
        /// The parse tinnitus evaluation.
        /// </summary>
        /// <param name="item">
        /// The item.
        /// </param>
        /// <param name="debug">
        /// The debug.
        /// </param>
        /// <returns>
        /// The <see cref="TinnitusEvalData"/>.
        /// </returns>
        private static TinnitusEvalData ParseTinnitusEvaluation(Aud.TinnitusEvalData item, IDebug debug)
        {
            // Each evaluation always carries all three ear slots, left, right and binaural, in
            // that fixed order, together with its note and timestamp.
            return new TinnitusEvalData(
                                ParseEvalSingle(item[Aud.TinnitusEar.Left], debug), 
                                ParseEvalSingle(item[Aud.TinnitusEar.Right], debug), 
                                ParseEvalSingle(item[Aud.TinnitusEar.Binaural], debug), 
                                item.Note, 
                                item.DateTime);
        }

        /// <summary>
        /// The parse eval single.
        /// </summary>
        /// <param name="tinnitusEvalSingle">
        /// The tinnitus eval single.
        /// </param>
        /// <param name="debug">
        /// The debug.
        /// </param>
        /// <returns>
        /// The <see cref="TinnitusEvalSingle"/>.
        /// </returns>
        private static TinnitusEvalSingle ParseEvalSingle(Aud.TinnitusEvalSingle tinnitusEvalSingle, IDebug debug)
        {
            // The argument order must match the report constructor: six measurement conditions
            // first, then maskability, inhibition character and residual inhibition.
            return new TinnitusEvalSingle(
                                  ParseMeasCond(tinnitusEvalSingle.PitchMatching), 
                                  ParseMeasCond(tinnitusEvalSingle.LoudnessMatching), 
                                  ParseMeasCond(tinnitusEvalSingle.HearingThreshold), 
                                  ParseMeasCond(tinnitusEvalSingle.MaskingNoiseThreshold), 
                                  ParseMeasCond(tinnitusEvalSingle.MinimumMaskingLevel), 
                                  ParseMeasCond(tinnitusEvalSingle.ResidualInhibitionMeasCond), 
                                  ParseMaskability(tinnitusEvalSingle.Maskability, debug), 
                                  ParseInHibChar(tinnitusEvalSingle.InhibChar, debug), 
                                  ParseResidualInhibChar(tinnitusEvalSingle.ResidualInhibition));
        }

        /// <summary>
        /// The parse measurement condition.
        /// </summary>
        /// <param name="tinnitusMeasCond">
        /// The tinnitus meas cond.
        /// </param>
        /// <returns>
        /// The <see cref="TinnitusMeasCond"/>.
        /// </returns>
        private static TinnitusMeasCond ParseMeasCond(Aud.TinnitusMeasCond tinnitusMeasCond)
        {
            // A condition that was not measured is stored as null and stays null in the report
            // model, so the consumer must handle missing conditions per slot.
            if (tinnitusMeasCond != null)
            {
                // Frequency goes through the shared helper to become a double, while the level in
                // dB is passed through unchanged.
                return new TinnitusMeasCond(
                                            ParserHelper.GetValueAsDouble(tinnitusMeasCond.Frequency),
                                            tinnitusMeasCond.Level_dB,
                                            ParseSignalType(tinnitusMeasCond.Signal)
                                           );
            }
            return null;
        }

        /// <summary>
        /// The parse signal type.
        /// </summary>
        /// <param name="signal">
        /// The signal.
        /// </param>
        /// <returns>
        /// The <see cref="SignalType"/>.
        /// </returns>
        private static SignalType ParseSignalType(Aud.Signal signal)
        {
            // Each stored signal type maps one to one onto a report signal type; any value not
            // listed, including ones added later to the stored enum, falls back to None without a
            // debug failure.
            switch (signal)
            {
                case Aud.Signal.Cont_triple:
                    return SignalType.ContTripple;
                case Aud.Signal.Pulse_1s: 
                    return SignalType.Pulse1s;
                case Aud.Signal.Pulse_onesec_pause_fivesec: 
                    return SignalType.PulseOnesecPauseFivesec;
                case Aud.Signal.Pulse_fast:
                    return SignalType.PulseFast;
                case Aud.Signal.Pulse_pause_4x:
                    return SignalType.PulsePause4x;
                case Aud.Signal.Pulse_pause_singlehearing: 
                    return SignalType.PulsePauseSinglehearing;
                case Aud.Signal.Wobbler_large: 
                    return SignalType.WobblerLarge;
                case Aud.Signal.Wobbler_small: 
                    return SignalType.WobblerSmall;
                // The stored continuous tone maps to the plain Cont report value, not to the
                // triple continuous one above.
                case Aud.Signal.ContTone:
                    return SignalType.Cont;
                case Aud.Signal.Noise_sin_sweep_high: 
                    return SignalType.NoiseSinSweepHigh;
                case Aud.Signal.Noise_sin_sweep_low: 
                    return SignalType.NoiseSinSweepLow;
                default:
                    return SignalType.None;
            }
        }

        /// <summary>
        /// The parse maskability.
        /// </summary>
        /// <param name="tinnitusMaskability">
        /// The tinnitus maskability.
        /// </param>
        /// <param name="debug">
        /// The debug.
        /// </param>
        /// <returns>
        /// The <see cref="TinnitusMaskability"/>.
        /// </returns>
        private static TinnitusMaskability ParseMaskability(Aud.TinnitusMaskability? tinnitusMaskability, IDebug debug)
        {
            // A missing maskability is a normal state and maps to None silently; only an unknown
            // non-null value raises a debug failure.
            if(tinnitusMaskability != null)
            {
                switch (tinnitusMaskability)
                {
                    case Aud.TinnitusMaskability.NotConfigured:
                        return TinnitusMaskability.NotConfigured;
                    case Aud.TinnitusMaskability.MaskingAccepted:
                        return TinnitusMaskability.MaskingAccepted;
                    case Aud.TinnitusMaskability.NoMasking:
                        return TinnitusMaskability.NoMasking;
                    case Aud.TinnitusMaskability.OtherMaskingCondition:
                        return TinnitusMaskability.OtherMaskingCondition;
                    default:
                        // In a release build the failure is reported and None is returned, so
                        // parsing continues rather than aborting the whole report.
                        debug.Fail("Unexcpected value for tinnitusMaskability");
                        return TinnitusMaskability.None;
                } 
            }
            return TinnitusMaskability.None;            
        }

        /// <summary>
        /// The parse in hib char.
        /// </summary>
        /// <param name="tinnitusInhibChar">
        /// The tinnitus inhib char.
        /// </param>
        /// <param name="debug">
        /// The debug.
        /// </param>
        /// <returns>
        /// The <see cref="TinnitusInhibChar"/>.
        /// </returns>
        private static TinnitusInhibChar ParseInHibChar(Aud.TinnitusInhibChar? tinnitusInhibChar, IDebug debug)
        {
            // As with maskability, no value means None, and only an unrecognised value is reported
            // through the debug service.
            if (tinnitusInhibChar.HasValue)
            {
                switch (tinnitusInhibChar.Value)
                {
                    // The stored CompletelyInhib name maps to the report's CompleteInhib value.
                    case Aud.TinnitusInhibChar.CompletelyInhib:
                        return TinnitusInhibChar.CompleteInhib;
                    case Aud.TinnitusInhibChar.IncompleteInhib:
                        return TinnitusInhibChar.IncompleteInhib;
                    case Aud.TinnitusInhibChar.Cover:
                        return TinnitusInhibChar.Cover;
                    case Aud.TinnitusInhibChar.NoInhib:
                        return TinnitusInhibChar.NoInhib;
                    default:
                        debug.Fail("Unexpected value for tinnitusInhibChar");
                        return TinnitusInhibChar.None;
                }
            }
            return TinnitusInhibChar.None;
        }

        /// <summary>
        /// The parse residual inhib char.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// The <see cref="double"/>.
        /// </returns>
        private static double ParseResidualInhibChar(double? value)
        {
           // A missing residual inhibition becomes NaN, so consumers must test with double.IsNaN
           // rather than comparing to zero.
           return value ?? double.NaN;
        }
    }
}
