/*
 * Reconciles a merged set of audiometer measurement settings after a client change, so that
 * channels, transducers, levels, frequencies and test counters stay consistent. Most public
 * methods take three settings objects: the merged state, corrected in place; the state before the
 * change (org/old), used for comparison; and the delta, which holds only the fields the client
 * sent, where a null field means untouched. A method reads the delta to learn what the client
 * changed, fixes the merged state, and writes each corrected value that now differs from the
 * original back into the delta so that clients see it. CorrectFreqAndLevel chains the level
 * subroutines in a fixed order, because minimum and maximum levels depend on the corrected
 * frequencies and intensities are clamped against those levels. The class itself holds only one
 * constant; every other value lives in the objects passed in.
 */
using System;
using System.Collections.Generic;
using BriteMex.Data.Audiogram;
using AudCommon = BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Static class containing methods for performing corrections to avoid inconsistencies in settings of the measurement.
    /// </summary>
    public static class MeasurementSettingsCorrector
    {
        #region Const

        /// <summary>
        /// Number of SISI increments after which a Run request resets the increment and hit
        /// counters in CorrectSisiCounters.
        /// </summary>
        public const int TotalNumberOfSisiIncrements = 20;

        #endregion

        #region Static methods

        #region General

        /// <summary>
        /// Adjusts the Merged measurement settings when left/right button is pressed.
        /// </summary>
        public static void CorrectLeftRightShift(MeasurementSettings mergedMeasurementSettings,
            MeasurementSettings orgMeasurementSettings, MeasurementSettings deltaMeasurementSettings)
        {
            // Returns early unless the delta is a plain left/right change of the stimulus output;
            // the helper below lists the conditions.
            if (!Does_CorrectLeftRightShift_HaveWorkToDo(mergedMeasurementSettings, orgMeasurementSettings, deltaMeasurementSettings))
                return;

            // Starts from the current masking output, so an output not handled by the switches
            // below keeps its value and causes no write at the end.
            AudCommon.TSignalOutput tsignaloutput = mergedMeasurementSettings.MaskingOutput.Value;

            // The ear swapped between left and right, so the masking output from the original
            // settings is mirrored to the other side: TDH becomes TDH_Left and TDF22_Left becomes
            // TDF22. The explicit _Right outputs and any output not listed keep the merged masking
            // output.
            if (MeasCondHelper.IsLeft(mergedMeasurementSettings.MeasCond) && MeasCondHelper.IsRight(orgMeasurementSettings.MeasCond) ||
                MeasCondHelper.IsRight(mergedMeasurementSettings.MeasCond) && MeasCondHelper.IsLeft(orgMeasurementSettings.MeasCond))
            {
                switch (orgMeasurementSettings.MaskingOutput.Value)
                {
                    case AudCommon.TSignalOutput.TDH_Right:
                    case AudCommon.TSignalOutput.TDF22_Right:
                    case AudCommon.TSignalOutput.TDH49_Right:
                        break;

                    case AudCommon.TSignalOutput.TDH:
                        tsignaloutput = AudCommon.TSignalOutput.TDH_Left;
                        break;

                    case AudCommon.TSignalOutput.TDH_Left:
                        tsignaloutput = AudCommon.TSignalOutput.TDH;
                        break;

                    case AudCommon.TSignalOutput.TDF:
                        tsignaloutput = AudCommon.TSignalOutput.TDF_Left;
                        break;

                    case AudCommon.TSignalOutput.TDF_Left:
                        tsignaloutput = AudCommon.TSignalOutput.TDF;
                        break;

                    case AudCommon.TSignalOutput.TDF22:
                        tsignaloutput = AudCommon.TSignalOutput.TDF22_Left;
                        break;

                    case AudCommon.TSignalOutput.TDF22_Left:
                        tsignaloutput = AudCommon.TSignalOutput.TDF22;
                        break;

                    case AudCommon.TSignalOutput.TDH49:
                        tsignaloutput = AudCommon.TSignalOutput.TDH49_Left;
                        break;

                    case AudCommon.TSignalOutput.TDH49_Left:
                        tsignaloutput = AudCommon.TSignalOutput.TDH49;
                        break;

                    case AudCommon.TSignalOutput.ACIndustrial:
                        tsignaloutput = AudCommon.TSignalOutput.ACIndustrial_Left;
                        break;

                    case AudCommon.TSignalOutput.ACIndustrial_Left:
                        tsignaloutput = AudCommon.TSignalOutput.ACIndustrial;
                        break;
                }
            }

            // Moving from binaural to left puts every listed transducer on its _Left form, whether
            // the original was unsided or already _Left. The masking keeps its transducer family.
            if (MeasCondHelper.IsLeft(mergedMeasurementSettings.MeasCond) && MeasCondHelper.IsBinaural(orgMeasurementSettings.MeasCond))
            {
                switch (orgMeasurementSettings.MaskingOutput.Value)
                {
                    case AudCommon.TSignalOutput.TDH_Right:
                    case AudCommon.TSignalOutput.TDF22_Right:
                    case AudCommon.TSignalOutput.TDH49_Right:
                        break;

                    case AudCommon.TSignalOutput.TDH:
                        tsignaloutput = AudCommon.TSignalOutput.TDH_Left;
                        break;

                    case AudCommon.TSignalOutput.TDH_Left:
                        tsignaloutput = AudCommon.TSignalOutput.TDH_Left;
                        break;

                    case AudCommon.TSignalOutput.TDF:
                        tsignaloutput = AudCommon.TSignalOutput.TDF_Left;
                        break;

                    case AudCommon.TSignalOutput.TDF_Left:
                        tsignaloutput = AudCommon.TSignalOutput.TDF_Left;
                        break;

                    case AudCommon.TSignalOutput.TDF22:
                        tsignaloutput = AudCommon.TSignalOutput.TDF22_Left;
                        break;

                    case AudCommon.TSignalOutput.TDF22_Left:
                        tsignaloutput = AudCommon.TSignalOutput.TDF22_Left;
                        break;

                    case AudCommon.TSignalOutput.TDH49:
                        tsignaloutput = AudCommon.TSignalOutput.TDH49_Left;
                        break;

                    case AudCommon.TSignalOutput.TDH49_Left:
                        tsignaloutput = AudCommon.TSignalOutput.TDH49_Left;
                        break;

                    case AudCommon.TSignalOutput.ACIndustrial:
                        tsignaloutput = AudCommon.TSignalOutput.ACIndustrial_Left;
                        break;

                    case AudCommon.TSignalOutput.ACIndustrial_Left:
                        tsignaloutput = AudCommon.TSignalOutput.ACIndustrial_Left;
                        break;
                }
            }

            // Moving from binaural to right puts every listed transducer on its unsided form,
            // which the left/right swap above treats as the counterpart of _Left.
            if (MeasCondHelper.IsRight(mergedMeasurementSettings.MeasCond) && MeasCondHelper.IsBinaural(orgMeasurementSettings.MeasCond))
            {
                switch (orgMeasurementSettings.MaskingOutput.Value)
                {
                    case AudCommon.TSignalOutput.TDH_Right:
                    case AudCommon.TSignalOutput.TDF22_Right:
                    case AudCommon.TSignalOutput.TDH49_Right:
                        break;

                    case AudCommon.TSignalOutput.TDH:
                        tsignaloutput = AudCommon.TSignalOutput.TDH;
                        break;

                    case AudCommon.TSignalOutput.TDH_Left:
                        tsignaloutput = AudCommon.TSignalOutput.TDH;
                        break;

                    case AudCommon.TSignalOutput.TDF:
                        tsignaloutput = AudCommon.TSignalOutput.TDF;
                        break;

                    case AudCommon.TSignalOutput.TDF_Left:
                        tsignaloutput = AudCommon.TSignalOutput.TDF;
                        break;

                    case AudCommon.TSignalOutput.TDF22:
                        tsignaloutput = AudCommon.TSignalOutput.TDF22;
                        break;

                    case AudCommon.TSignalOutput.TDF22_Left:
                        tsignaloutput = AudCommon.TSignalOutput.TDF22;
                        break;

                    case AudCommon.TSignalOutput.TDH49:
                        tsignaloutput = AudCommon.TSignalOutput.TDH49;
                        break;

                    case AudCommon.TSignalOutput.TDH49_Left:
                        tsignaloutput = AudCommon.TSignalOutput.TDH49;
                        break;

                    case AudCommon.TSignalOutput.ACIndustrial:
                        tsignaloutput = AudCommon.TSignalOutput.ACIndustrial;
                        break;

                    case AudCommon.TSignalOutput.ACIndustrial_Left:
                        tsignaloutput = AudCommon.TSignalOutput.ACIndustrial;
                        break;
                }
            }

            // Writes only when the mirrored output differs. The result goes to the channel that is
            // not the stimulus channel, so a Ch1 stimulus updates SignalOutput2 and any other
            // stimulus updates SignalOutput1. Both merged and delta are set in one chained
            // assignment so clients receive the change.
            if (tsignaloutput != mergedMeasurementSettings.MaskingOutput)
            {
                if (MeasCondHelper.GetStimulusChannel(mergedMeasurementSettings.MeasCond) == Channel.Ch1)
                {
                    deltaMeasurementSettings.MeasCond.SignalOutput2 =
                        mergedMeasurementSettings.MeasCond.SignalOutput2 = tsignaloutput;
                }
                else
                {
                    deltaMeasurementSettings.MeasCond.SignalOutput1 =
                        mergedMeasurementSettings.MeasCond.SignalOutput1 = tsignaloutput;
                }
            }
        }

        /// <summary>
        /// True only when multi-speaker is off, the delta carries exactly one signal output and it
        /// is the stimulus channel's own, the stimulus channel did not move, and masking is not
        /// binaural. Example: stimulus on Ch1 and a delta setting only SignalOutput1 gives true; a
        /// delta setting both outputs gives false.
        /// </summary>
        private static bool Does_CorrectLeftRightShift_HaveWorkToDo(MeasurementSettings mergedMeasurementSettings,
            MeasurementSettings orgMeasurementSettings, MeasurementSettings deltaMeasurementSettings)
        {
            // If left/right is pressed and multi, the user is trying
            // to set steering, in that case, do nothing.
            if (mergedMeasurementSettings.MeasCond.UseMultiSpeaker.Value)
                return false;

            // Both outputs set, or neither set, means this is not a single-sided change of one
            // output.
            if (deltaMeasurementSettings.MeasCond.SignalOutput1.HasValue ==
                deltaMeasurementSettings.MeasCond.SignalOutput2.HasValue)
                return false;
            // A stimulus that moved to the other channel is not a left/right swap of the same
            // output.
            if (MeasCondHelper.GetStimulusChannel(mergedMeasurementSettings.MeasCond) !=
                MeasCondHelper.GetStimulusChannel(orgMeasurementSettings.MeasCond))
                return false;
            // The changed output must belong to the stimulus channel; a delta that touches only
            // the masking channel's output is not mirrored here.
            if (MeasCondHelper.GetStimulusChannel(mergedMeasurementSettings.MeasCond) == Channel.Ch1)
            {
                if (deltaMeasurementSettings.MeasCond.SignalOutput2.HasValue)
                    return false;
            }
            else
            {
                if (deltaMeasurementSettings.MeasCond.SignalOutput1.HasValue)
                    return false;
            }

            // Binaural masking already covers both ears, so there is no side to mirror.
            if (MeasCondHelper.IsBinauralMasking(mergedMeasurementSettings.MeasCond))
                return false;

            return true;
        }

        /// <summary>
        /// With the TurnOffMaskingWhenChangingEar option on, a change of ear clears the reverse
        /// flag of the channel opposite the stimulus. Only merged settings change. A Reverse value
        /// the client sent in the same delta is left as sent.
        /// </summary>
        public static void CorrectMasking(MeasurementSettings mergedMeasurementSettings,
            MeasurementSettings orgMeasurementSettings, MeasurementSettings deltaMeasurementSettings)
        {
            // An unset option counts as off.
            if (!mergedMeasurementSettings.MeasCond.TurnOffMaskingWhenChangingEar.HasValue ||
                !mergedMeasurementSettings.MeasCond.TurnOffMaskingWhenChangingEar.Value)
                return;

            // Changed to left or right
            if (MeasCondHelper.GetSide(mergedMeasurementSettings.MeasCond) != MeasCondHelper.GetSide(orgMeasurementSettings.MeasCond))
            {
                // The other channel is taken relative to the stimulus channel after the change.
                Channel otherChannel = MeasCondHelper.GetOtherChannel(MeasCondHelper.GetStimulusChannel(mergedMeasurementSettings.MeasCond));

                if (otherChannel == Channel.Ch1)
                {
                    // A channel that is itself a stimulus channel keeps its reverse state.
                    if (!mergedMeasurementSettings.IsCh1Stimulus())
                    {
                        // A reverse value in the delta means the client chose it explicitly in
                        // this request, so it is not overridden.
                        if (!deltaMeasurementSettings.Channel1Reverse.HasValue)
                        {
                            mergedMeasurementSettings.Channel1Reverse = false;
                        }
                    }
                }
                else if (otherChannel == Channel.Ch2)
                {
                    if (!mergedMeasurementSettings.IsCh2Stimulus())
                    {
                        if (!deltaMeasurementSettings.Channel2Reverse.HasValue)
                        {
                            mergedMeasurementSettings.Channel2Reverse = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Brings the two channel outputs into one transducer family and applies the routing
        /// calculator's side to each channel. It then reports changed outputs and transducer types
        /// through the delta. Both SignalOutput1 and SignalOutput2 must have values in the merged
        /// settings, because they are read with .Value.
        /// </summary>
        public static void CorrectTransducers(MeasurementSettings mergedMs, MeasurementSettings orgMs,
            MeasurementSettings deltaMs)
        {
            //
            // Check for some wrong settings
            //
            AudCommon.TSignalOutput o1 = mergedMs.MeasCond.SignalOutput1.Value;
            AudCommon.TSignalOutput o2 = mergedMs.MeasCond.SignalOutput2.Value;
            // Mismatch check: both outputs are air conduction but differ in family (phone1, phone2
            // or insert), for example a phone on one channel and an insert on the other.
            if (MeasCondHelper.IsAir(o1) && MeasCondHelper.IsAir(o2) && (MeasCondHelper.IsPhone1(o1) != MeasCondHelper.IsPhone1(o2) ||
                    MeasCondHelper.IsPhone2(o1) != MeasCondHelper.IsPhone2(o2) || MeasCondHelper.IsInsert(o1) != MeasCondHelper.IsInsert(o2)))
            {
                // When the client did not send output 1, channel 2's family is copied to channel
                // 1, channel 1 keeps its current side, and channel 1's transducer type follows
                // channel 2's.
                if (deltaMs.MeasCond.SignalOutput1 == null) // This means they used the left right steering control.
                {
                    AudCommon.TSignalOutput? newOutput1 = MeasCondHelper.ChangeToSide(mergedMs.MeasCond.SignalOutput2.Value, MeasCondHelper.GetSide(mergedMs.MeasCond.SignalOutput1.Value));
                    // The log call receives the old value and the new one before the assignment is
                    // made.
                    MeasurementSettings.LogIfDifferent(mergedMs.MeasCond.SignalOutput1, newOutput1, "CorrectTransducers, SignalOutput1 (1)");
                    mergedMs.MeasCond.SignalOutput1 = newOutput1;
                    MeasurementSettings.LogIfDifferent(mergedMs.MeasCond.TransType1, mergedMs.MeasCond.TransType2, "CorrectTransducers, TransType1");
                    mergedMs.MeasCond.TransType1 = mergedMs.MeasCond.TransType2;
                }
                else
                {
                    // Otherwise channel 1, as the client sent it, wins: its family is copied to
                    // channel 2 on channel 2's side, together with its transducer type.
                    AudCommon.TSignalOutput? newOutput2 = MeasCondHelper.ChangeToSide(mergedMs.MeasCond.SignalOutput1.Value, MeasCondHelper.GetSide(mergedMs.MeasCond.SignalOutput2.Value));
                    MeasurementSettings.LogIfDifferent(mergedMs.MeasCond.SignalOutput2, newOutput2, "CorrectTransducers, SignalOutput2 (1)");
                    mergedMs.MeasCond.SignalOutput2 = newOutput2;
                    MeasurementSettings.LogIfDifferent(mergedMs.MeasCond.TransType2, mergedMs.MeasCond.TransType1, "CorrectTransducers, TransType2");
                    mergedMs.MeasCond.TransType2 = mergedMs.MeasCond.TransType1;
                }
            }

            //
            // Calculate routings
            //
            TransducerToRoutingCalculator calculator = new TransducerToRoutingCalculator(mergedMs, orgMs);
            // The calculator gets both the merged and the original settings and returns one
            // routing per channel, Item1 for channel 1 and Item2 for channel 2.
            Tuple<EarStates, EarStates> routings = calculator.GetRouting();
            EarStates routing1 = routings.Item1;
            EarStates routing2 = routings.Item2;

            // Undefined means the calculator has no side for that channel, and its output is kept
            // as it is.
            if (routing1 != EarStates.Undefined)
            {
                // ChangeToSide keeps the output's transducer family and moves it to the routed
                // ear.
                AudCommon.TSignalOutput? routedOutput1 = MeasCondHelper.ChangeToSide(mergedMs.MeasCond.SignalOutput1.Value, routing1);
                MeasurementSettings.LogIfDifferent(mergedMs.MeasCond.SignalOutput1, routedOutput1, "CorrectTransducers, SignalOutput1 (2)");
                mergedMs.MeasCond.SignalOutput1 = routedOutput1;
            }
            if (routing2 != EarStates.Undefined)
            {
                AudCommon.TSignalOutput? routedOutput2 = MeasCondHelper.ChangeToSide(mergedMs.MeasCond.SignalOutput2.Value, routing2);
                MeasurementSettings.LogIfDifferent(mergedMs.MeasCond.SignalOutput2, routedOutput2, "CorrectTransducers, SignalOutput2 (2)");
                mergedMs.MeasCond.SignalOutput2 = routedOutput2;
            }

            //
            // Send change back to client
            //
            if (mergedMs.MeasCond.SignalOutput1 != orgMs.MeasCond.SignalOutput1)
            {
                deltaMs.MeasCond.SignalOutput1 = mergedMs.MeasCond.SignalOutput1;
            }

            if (mergedMs.MeasCond.SignalOutput2 != orgMs.MeasCond.SignalOutput2)
            {
                deltaMs.MeasCond.SignalOutput2 = mergedMs.MeasCond.SignalOutput2;
            }

            // Transducer types are compared on their own, because the mismatch step above can
            // change a type without changing an output.
            if (mergedMs.MeasCond.TransType1 != orgMs.MeasCond.TransType1)
            {
                deltaMs.MeasCond.TransType1 = mergedMs.MeasCond.TransType1;
            }

            if (mergedMs.MeasCond.TransType2 != orgMs.MeasCond.TransType2)
            {
                deltaMs.MeasCond.TransType2 = mergedMs.MeasCond.TransType2;
            }
        }

        /// <summary>
        /// Runs the level pipeline. It applies the client's tone point, snaps frequencies, rebuilds
        /// minimum and maximum levels and tightens them with the user limits. It may reset
        /// intensities to 20 dB, clamps intensities and applies the level lock. Then it limits
        /// talk-forward, copies the tone point to the speech and special test points and reports
        /// all changes through UpdateDelta. The order matters: the min and max levels read the
        /// corrected frequencies, and intensity clamping reads those levels.
        /// </summary>
        public static void CorrectFreqAndLevel(MeasurementSettings mergedMs, MeasurementSettings orgMs,
            MeasurementSettings deltaMs)
        {
            // The delta's tone point values go in first, so the steps below work on the client's
            // new frequencies and intensities.
            mergedMs.CopyToTonePointFrom(deltaMs);
            // A change in the effective frequency range makes both frequencies snap again, even
            // when the client did not touch them.
            bool effectiveFrequencyRangeChanged = mergedMs.EffectiveMaxFreq != orgMs.EffectiveMaxFreq ||
                                                  mergedMs.EffectiveMinFreq != orgMs.EffectiveMinFreq;

            CorrectToneFrequency(mergedMs, deltaMs, effectiveFrequencyRangeChanged);
            CorrectChannelMinLevels(mergedMs);
            CorrectChannelMaxLevels(mergedMs);

            // Bone conductor and user-defined limits can only tighten the levels set by the two
            // calls above, so they run after them.
            PossiblyApplyUserdefinedLimitation(mergedMs);

            // The reset happens before clamping, so the 20 dB value is still limited to the
            // channel range and rounded to the step.
            if (ShouldLevelBeResetTo20dB(mergedMs, orgMs, deltaMs))
            {
                mergedMs.SetIntensitiesTo20dB();
            }

            CorrectTonePointIntensities(mergedMs, true);

            // With level lock on, the lock manager adjusts the intensities from the original and
            // delta settings. The result is clamped and rounded again because that adjustment can
            // move an intensity outside the channel range or off the step.
            if (mergedMs.LevelLock.Value)
            {
                LevelLockManager.CorrectTonePointIntensities_LevelLock(mergedMs, orgMs, deltaMs);
                CorrectTonePointIntensities(mergedMs, true);
            }
            else
            {
                LevelLockManager.ResetLevelLockDiffs();
            }

            CorrectTalkForwardLevel(mergedMs);

            // The speech and special test points receive the final tone point values after every
            // intensity correction.
            mergedMs.CopyFromTonePointToSpeechAndSpecialTests();

            // Runs last so that the delta reflects the fully corrected state.
            UpdateDelta(mergedMs, orgMs, deltaMs);
        }

        /// <summary>
        /// Sets each channel's maximum level from the transducer it drives; with allowLoudPlay both
        /// channels get 1200 whatever the transducer. Example: a TDF22 output on channel 1 maps to
        /// a bone conductor and a TDH output on channel 2 maps to an HF phone, giving 800 and 1150.
        /// This method writes no delta.
        /// </summary>
        public static void CorrectMaxLevels(MeasurementSettings mergedMs, bool allowLoudPlay = false)
        {
            if (allowLoudPlay)
            {
                // 1200 equals the highest ceiling GetMaxLevel returns.
                mergedMs.Channel1MaxLevel = 1200;
                mergedMs.Channel2MaxLevel = 1200;
                return;
            }
            Transducers[] transducers = GetTransducers(mergedMs);

            // Index 0 is channel 1 and index 1 is channel 2, matching the array GetTransducers
            // builds.
            for (int iChannel = 0; iChannel < 2; iChannel++)
            {
                short maxLevel = GetMaxLevel(transducers[iChannel]);
                if (iChannel == 0)
                    mergedMs.Channel1MaxLevel = maxLevel;
                else
                    mergedMs.Channel2MaxLevel = maxLevel;
            }
        }

        /// <summary>
        /// Asks the device for the transducer type of each channel's transducer and reports types
        /// that differ from the old settings.
        /// </summary>
        public static void CorrectTransducerTypes(MeasurementSettings mergedMs, MeasurementSettings oldMs,
               MeasurementSettings deltaMs, IHasDeviceInfo devInfo)
        {
            Transducers[] transducers = GetTransducers(mergedMs);

            mergedMs.MeasCond.TransType1 = devInfo.GetTransducerType(transducers[0]);
            mergedMs.MeasCond.TransType2 = devInfo.GetTransducerType(transducers[1]);

            if (oldMs.MeasCond.TransType1 != mergedMs.MeasCond.TransType1)
            {
                deltaMs.MeasCond.TransType1 = mergedMs.MeasCond.TransType1;
            }

            if (oldMs.MeasCond.TransType2 != mergedMs.MeasCond.TransType2)
            {
                deltaMs.MeasCond.TransType2 = mergedMs.MeasCond.TransType2;
            }
        }

        /// <summary>
        /// Ceiling used by CorrectMaxLevels: 1150 for the HF phones, 800 for bone conductors, 1000
        /// for free-field speakers, and 1200 for inserts, LF phones and any other transducer. The
        /// ACPhone2 values that GetTransducers produces for TDH49 outputs also fall into the 1200
        /// case.
        /// </summary>
        private static short GetMaxLevel(Transducers transducer)
        {
            switch (transducer)
            {
                case Transducers.ACHFPhoneLeft:
                case Transducers.ACHFPhoneRight:
                    return 1150;

                case Transducers.ACInsertLeft:
                case Transducers.ACInsertRight:
                case Transducers.ACLFPhoneLeft:
                case Transducers.ACLFPhoneRight:
                    return 1200;

                case Transducers.BCForehead:
                case Transducers.BCMastoid:
                    return 800;

                case Transducers.FFSpeaker1:
                case Transducers.FFSpeaker2:
                case Transducers.FFSpeaker3:
                case Transducers.FFSpeaker4:
                case Transducers.FFSpeaker5:
                    return 1000;

                default:
                    return 1200;
            }
        }

        /// <summary>
        /// Recomputes whether noise may be uncorrelated. Without multi-speaker the result is true.
        /// With multi-speaker, every selected speaker on each noise channel is counted, and
        /// uncorrelated noise is allowed while that count stays within the device maximum. Example:
        /// channel 1 noise on FrontLeft and FrontRight plus channel 2 noise on Socket3 gives 3, so
        /// a device limit of 2 turns it off.
        /// </summary>
        public static void CorrectUncorrelatedNoise(MeasurementSettings mergedMs, MeasurementSettings oldMs,
              MeasurementSettings deltaMs, IHasDeviceInfo devInfo)
        {
            // Starts from the current value, so the value is kept when the delta touches none of
            // the fields checked next.
            bool uncorrelatedNoise = mergedMs.MeasCond.UncorrelatedNoise.Value;

            // Only changes to signal types, multi-speaker use or speaker selections trigger a
            // recount.
            if (deltaMs.MeasCond.SignalType1 != null || deltaMs.MeasCond.SignalType2 != null
              || deltaMs.MeasCond.UseMultiSpeaker != null || null != deltaMs.MeasCond.SpeakerSelection1 || null != deltaMs.MeasCond.SpeakerSelection2)
            {
                if (mergedMs.MeasCond.UseMultiSpeaker.Value == false)
                {
                    uncorrelatedNoise = true;
                }
                else
                {
                    // Count channels with noise...
                    int noiseChannelCount = 0;
                    for (int iChannel = 0; iChannel < 2; iChannel++)
                    {
                        // Each channel's mask is counted separately, so a speaker selected on both
                        // noise channels counts twice.
                        if (((iChannel == 0) && MeasCondHelper.IsChannel1Noise(mergedMs.MeasCond, 10)) ||
                         ((iChannel == 1) && MeasCondHelper.IsChannel2Noise(mergedMs.MeasCond, 10)))
                        {
                            SpeakerSelection speakerMask = (iChannel == 0) ? mergedMs.MeasCond.SpeakerSelection1.Value : mergedMs.MeasCond.SpeakerSelection2.Value;
                            if ((speakerMask & SpeakerSelection.FrontLeft) == SpeakerSelection.FrontLeft)
                                noiseChannelCount++;
                            if ((speakerMask & SpeakerSelection.FrontRight) == SpeakerSelection.FrontRight)
                                noiseChannelCount++;
                            if ((speakerMask & SpeakerSelection.Socket3) == SpeakerSelection.Socket3)
                                noiseChannelCount++;
                            if ((speakerMask & SpeakerSelection.Socket4) == SpeakerSelection.Socket4)
                                noiseChannelCount++;
                            if ((speakerMask & SpeakerSelection.Socket5) == SpeakerSelection.Socket5)
                                noiseChannelCount++;
                        }
                    }
                    // The limit is inclusive: a count equal to the device maximum still allows
                    // uncorrelated noise.
                    uncorrelatedNoise = (noiseChannelCount <= devInfo.GetMaxNumberOfUncorrelatedNoiseChannels());
                }
            }

            // Written back in every case, and reported only when it differs from the old settings.
            mergedMs.MeasCond.UncorrelatedNoise = uncorrelatedNoise;
            if (mergedMs.MeasCond.UncorrelatedNoise != oldMs.MeasCond.UncorrelatedNoise)
            {
                deltaMs.MeasCond.UncorrelatedNoise = mergedMs.MeasCond.UncorrelatedNoise;
            }
        }

        /// <summary>
        /// In SISI mode, a Run request that arrives after all TotalNumberOfSisiIncrements
        /// increments zeroes the increment and hit counters. The delta gets only the counters that
        /// now differ from the old values. Any other count, mode or state leaves the counters as
        /// they are.
        /// </summary>
        public static void CorrectSisiCounters(MeasurementSettings mergedMs, MeasurementSettings oldMs,
            MeasurementSettings deltaMs)
        {
            if (mergedMs.MeasCond.TestMode == AudiometerTestMode.Sisi)
            {
                if (deltaMs.State != null && deltaMs.State == MeasurementState.Run)
                {
                    // The cast makes a null increment count compare unequal to 20, so no reset
                    // happens then.
                    if ((int?)mergedMs.SisiPoint.NoOfIncrements == TotalNumberOfSisiIncrements)
                    {
                        mergedMs.SisiPoint.NoOfIncrements = 0;
                        mergedMs.SisiPoint.NoOfHits = 0;

                        if (mergedMs.SisiPoint.NoOfIncrements != oldMs.SisiPoint.NoOfIncrements)
                        {
                            deltaMs.SisiPoint.NoOfIncrements = mergedMs.SisiPoint.NoOfIncrements;
                        }

                        if (mergedMs.SisiPoint.NoOfHits != oldMs.SisiPoint.NoOfHits)
                        {
                            deltaMs.SisiPoint.NoOfHits = mergedMs.SisiPoint.NoOfHits;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Switches the monitor off when a free-field output or multi-speaker is combined with a
        /// microphone signal on either channel or with talk forward. The delta is written only when
        /// the value differs from the old settings.
        /// </summary>
        public static void CorrectMonitorSpeaker(MeasurementSettings mergedMs, MeasurementSettings oldMs,
            MeasurementSettings deltaMs)
        {
            // If free field signal and talk over
            if ((MeasCondHelper.IsFreeField(mergedMs.MeasCond.SignalOutput1.Value) ||
                 MeasCondHelper.IsFreeField(mergedMs.MeasCond.SignalOutput2.Value) ||
                 mergedMs.MeasCond.UseMultiSpeaker.Value) &&
                (mergedMs.MeasCond.SignalType1.Value == AudCommon.TSignalType.TMicrophone ||
                 mergedMs.MeasCond.SignalType2.Value == AudCommon.TSignalType.TMicrophone ||
                 mergedMs.InterCom.TalkForwardOn.Value))
            {
                if (mergedMs.InterCom.MonitorOn.Value)
                {
                    mergedMs.InterCom.MonitorOn = false;
                    if (mergedMs.InterCom.MonitorOn != oldMs.InterCom.MonitorOn)
                    {
                        deltaMs.InterCom.MonitorOn = mergedMs.InterCom.MonitorOn;
                    }
                }
            }
        }

        /// <summary>
        /// In soundcard mode tone stimulation is forced off. The delta is set whenever merged had
        /// it on, with no comparison against the original settings.
        /// </summary>
        public static void CorrectAllowToneStimulus(MeasurementSettings mergedMs, MeasurementSettings deltaMs)
        {
            if (mergedMs.SoundcardMode.Value)
            {
                if (mergedMs.InterCom.AllowToneStimulation.Value)
                {
                    mergedMs.InterCom.AllowToneStimulation = false;

                    // Inform the clients of the AllowToneStimulation change
                    deltaMs.InterCom.AllowToneStimulation = false;
                }
            }
        }

        /// <summary>
        /// If both channels speaks noise, I change it to the same type for both of them if the client accidentially
        /// only set one of them.
        /// </summary>
        public static void CorrectNoiseType(MeasurementSettings mergedMs, MeasurementSettings orgMs,
            MeasurementSettings deltaMs)
        {
            // Both signal types must have values, since they are read with .Value.
            bool isNoise1 = MeasCondHelper.IsNoiseSignal(mergedMs.MeasCond.SignalType1.Value);
            bool isNoise2 = MeasCondHelper.IsNoiseSignal(mergedMs.MeasCond.SignalType2.Value);

            // Example: the client switches channel 1 to another noise while channel 2 still has
            // the old noise, so the delta carries SignalType1 and channel 2 takes channel 1's
            // type. Without SignalType1 in the delta, channel 2's type is copied to channel 1
            // instead.
            if (isNoise1 && isNoise2)
            {
                if (mergedMs.MeasCond.SignalType1 != mergedMs.MeasCond.SignalType2)
                {
                    if (deltaMs.MeasCond.SignalType1 != null)
                    {
                        deltaMs.MeasCond.SignalType2 =
                        mergedMs.MeasCond.SignalType2 = mergedMs.MeasCond.SignalType1;
                    }
                    else
                    {
                        deltaMs.MeasCond.SignalType1 =
                        mergedMs.MeasCond.SignalType1 = mergedMs.MeasCond.SignalType2;
                    }
                }
            }
        }

        /// <summary>
        /// Raises each pulse duration to the device minimum when it lies below it, then reports
        /// durations that differ from the old settings. Example: a minimum of 200 and a
        /// PulseOnDuration of 150 give 200. A null duration compares false and is left unchanged.
        /// </summary>
        public static void CorrectPulsingDurations(MeasurementSettings mergedMs, MeasurementSettings oldMs,
            MeasurementSettings deltaMs, IHasDeviceInfo devInfo)
        {
            int pulseOnDurationLimit = devInfo.GetMinPulseOnDuration();
            // The int? cast lets the nullable short compare with the int limit.
            if ((int?)mergedMs.PulseOnDuration < pulseOnDurationLimit)
            {
                mergedMs.PulseOnDuration = (short)pulseOnDurationLimit;
            }
            
            int pulseOffDurationLimit = devInfo.GetMinPulseOffDuration();
            if ((int?)mergedMs.PulseOffDuration < pulseOffDurationLimit)
            {
                mergedMs.PulseOffDuration = (short)pulseOffDurationLimit;
            }

            if (oldMs.PulseOnDuration != mergedMs.PulseOnDuration)
            {
                deltaMs.PulseOnDuration = mergedMs.PulseOnDuration;
            }

            if (oldMs.PulseOffDuration != mergedMs.PulseOffDuration)
            {
                deltaMs.PulseOffDuration = mergedMs.PulseOffDuration;
            }
        }

        /// <summary>
        /// Only tone signals keep a timed stimulus duration; any other signal is set to Manual.
        /// </summary>
        public static void CorrectStimulusDuration(MeasurementSettings mergedMs, MeasurementSettings oldMs, MeasurementSettings deltaMs)
        {
            if (!mergedMs.MeasCond.IsTone)
            {
                mergedMs.StimulusDuration = StimulusDurationEnum.Manual;
            }

            // The static Equals compares the two values and accepts a null on either side.
            if (!Equals(oldMs.StimulusDuration, mergedMs.StimulusDuration))
            {
                deltaMs.StimulusDuration = mergedMs.StimulusDuration;
            }
        }

        /// <summary>
        /// A channel playing a WAV signal, plain or one of the three loudness scaling types, gets
        /// both its line-in and streaming level set to 0; channels with other signals keep their
        /// levels. Channel 1 maps to the A levels and any other Channel value to the B levels. All
        /// four levels are then reported where they differ from the old settings.
        /// </summary>
        public static void UpdateStreamingLevels(MeasurementSettings mergedMs, MeasurementSettings oldMs,
             MeasurementSettings deltaMs)
        {
            // The channel list comes from the Channel enum itself, and each value picks its signal
            // type through the Ch1 test below.
            foreach (Channel channel in Enum.GetValues(typeof(Channel)))
            {
                AudCommon.TSignalType signalType =
                    channel == Channel.Ch1 ? mergedMs.MeasCond.SignalType1.Value : mergedMs.MeasCond.SignalType2.Value;
                short? streamingLevel = null;
                if (signalType == AudCommon.TSignalType.TWAV)
                {
                    streamingLevel = 0;
                }
                else if (signalType == AudCommon.TSignalType.TWavLoudnessScaling ||
                    signalType == AudCommon.TSignalType.TWavLoudnessScalingLoudness ||
                    signalType == AudCommon.TSignalType.TWavLoudnessScalingLoudnessDiscomfort)
                {
                    streamingLevel = 0;
                }
                // A null streaming level marks a signal type that is not a WAV type, and those
                // channels are skipped.
                if (streamingLevel != null)
                {
                    if (channel == Channel.Ch1)
                    {
                        mergedMs.InterCom.LineInLevelA =
                            mergedMs.InterCom.StreamingLevelA = streamingLevel;
                    }
                    else
                    {
                        mergedMs.InterCom.LineInLevelB =
                        mergedMs.InterCom.StreamingLevelB = streamingLevel;
                    }
                }
            }

            // These comparisons cover every channel, including channels changed elsewhere before
            // this call.
            if (oldMs.InterCom.LineInLevelA != mergedMs.InterCom.LineInLevelA)
            {
                deltaMs.InterCom.LineInLevelA = mergedMs.InterCom.LineInLevelA;
            }

            if (oldMs.InterCom.LineInLevelB != mergedMs.InterCom.LineInLevelB)
            {
                deltaMs.InterCom.LineInLevelB = mergedMs.InterCom.LineInLevelB;
            }

            if (oldMs.InterCom.StreamingLevelA != mergedMs.InterCom.StreamingLevelA)
            {
                deltaMs.InterCom.StreamingLevelA = mergedMs.InterCom.StreamingLevelA;
            }

            if (oldMs.InterCom.StreamingLevelB != mergedMs.InterCom.StreamingLevelB)
            {
                deltaMs.InterCom.StreamingLevelB = mergedMs.InterCom.StreamingLevelB;
            }
        }

        /// <summary>
        /// In manual threshold mode, when Freq1 lies below 250 or above 12500 and white noise
        /// masking is on, the masking channel's reverse flag is cleared in both merged and delta.
        /// Example: Freq1 125 with the stimulus on channel 1 clears Channel2Reverse. The delta is
        /// written even if the flag was already false.
        /// </summary>
        public static void UpdateWhiteNoiseMasking(MeasurementSettings mergedMs, MeasurementSettings deltaMs)
        {
            // only care about manual tone audiometry
            if (mergedMs.MeasCond.TestMode == AudiometerTestMode.ManualThreshold)
            {
                // A null Freq1 makes both range comparisons false, so the block is skipped.
                if (((int?)mergedMs.TonePoint.Freq1 < 250 || (int?)mergedMs.TonePoint.Freq1 > 12500) &&
                    MeasCondHelper.IsMaskingOn(mergedMs) &&
                    MeasCondHelper.GetMaskingSignal(mergedMs.MeasCond) == AudCommon.TSignalType.TWhiteNoise)
                {
                    // The masking channel is the one opposite the stimulus channel.
                    if (MeasCondHelper.GetStimulusChannel(mergedMs.MeasCond) == Channel.Ch1)
                    {
                        mergedMs.Channel2Reverse = false;
                        deltaMs.Channel2Reverse = false;
                    }
                    else
                    {
                        mergedMs.Channel1Reverse = false;
                        deltaMs.Channel1Reverse = false;
                    }
                }
            }
        }

        /// <summary>
        /// This is pretty special, but for DLI I have decided that stop takes precedence over pause, since
        /// manual abort leaves the smiley in stop_mode, even when pause is pressed.
        /// </summary>
        public static void CorrectMeasurementState(MeasurementSettings mergedMs, MeasurementSettings orgMs, MeasurementSettings deltaMs)
        {
            // Applies only to DLI. A Pause sent while the original state is Stop becomes Stop in
            // merged and is removed from the delta, so no state change goes back to clients.
            if (mergedMs.MeasCond.TestMode.Value == AudiometerTestMode.Dli)
            {
                if (orgMs.State == MeasurementState.Stop)
                {
                    if (deltaMs.State != null)
                    {
                        if (deltaMs.State.Value == MeasurementState.Pause)
                        {
                            mergedMs.State = MeasurementState.Stop;
                            deltaMs.State = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Switches off channels whose signal is not allowed. When a channel's signal is not
        /// allowed and that channel is active, it is turned off, and with stimulus lock the other
        /// active channel is turned off as well. Only merged settings change.
        /// </summary>
        public static void CorrectChannelOnAllowed(MeasurementSettings merged)
        {
            IMeasurementSettings ms = merged;
            // A channel counts as active when exactly one of On and Reverse is set: On without
            // Reverse is active, and both set is inactive.
            bool is1 = ms.Channel1On ^ ms.Channel1Reverse;
            bool is2 = ms.Channel2On ^ ms.Channel2Reverse;

            // is1 and is2 are read once before any change, so the second check below still uses
            // the channel states from before the first one.
            if (!MeasCondHelper.IsSignalAllowed(merged, Channel.Ch2))
            {
                if (ms.StimLock && is1)
                {
                    merged.Channel1Reverse = false;
                    merged.Channel1On = false;
                }

                if (is2)
                {
                    merged.Channel2Reverse = false;
                    merged.Channel2On = false;
                }
            }

            // Same rule with the channels swapped.
            if (!MeasCondHelper.IsSignalAllowed(merged, Channel.Ch1))
            {
                if (ms.StimLock && is2)
                {
                    merged.Channel2Reverse = false;
                    merged.Channel2On = false;
                }

                if (is1)
                {
                    merged.Channel1Reverse = false;
                    merged.Channel1On = false;
                }
            }
        }

        /// <summary>
        /// When the client sends either AUX parameter and the speech measurement type is not
        /// Speech, both AUX parameters are forced: UserDefined outside the speech test mode,
        /// NoiseAndTalkOver inside it. The delta gets the forced value only when the original
        /// differs; otherwise its entry becomes null.
        /// </summary>
        public static void CorrectAuxParms(MeasurementSettings mergedMs, MeasurementSettings orgMs, MeasurementSettings deltaMs)
        {
            if (deltaMs.MeasCond.AUXParm1 != null || deltaMs.MeasCond.AUXParm2 != null)
            {
                if (mergedMs.MeasCond.SpeechMeasurementType == AudCommon.SpeechMeasurementType.Speech)
                {
                    // Nothing to do, the client is trying to remove the masking signal.
                }
                else
                {
                    if (mergedMs.MeasCond.TestMode != AudiometerTestMode.Speech)
                    {
                        // Both parameters are set together, even if the client sent only one of
                        // them.
                        mergedMs.MeasCond.AUXParm1 = AudCommon.TAUXParm.UserDefined;
                        mergedMs.MeasCond.AUXParm2 = AudCommon.TAUXParm.UserDefined;
                        // Example: the original already held UserDefined, so the delta entry
                        // becomes null, which also drops the value the client sent, and no AUX
                        // change is reported.
                        deltaMs.MeasCond.AUXParm1 = orgMs.MeasCond.AUXParm1 == AudCommon.TAUXParm.UserDefined ? null : (AudCommon.TAUXParm?) AudCommon.TAUXParm.UserDefined;
                        deltaMs.MeasCond.AUXParm2 = orgMs.MeasCond.AUXParm2 == AudCommon.TAUXParm.UserDefined ? null : (AudCommon.TAUXParm?)AudCommon.TAUXParm.UserDefined;
                    }
                    else
                    {
                        mergedMs.MeasCond.AUXParm1 = AudCommon.TAUXParm.NoiseAndTalkOver;
                        deltaMs.MeasCond.AUXParm1 = orgMs.MeasCond.AUXParm1 == AudCommon.TAUXParm.NoiseAndTalkOver ? null : (AudCommon.TAUXParm?) AudCommon.TAUXParm.NoiseAndTalkOver;
                        mergedMs.MeasCond.AUXParm2 = AudCommon.TAUXParm.NoiseAndTalkOver;
                        deltaMs.MeasCond.AUXParm2 = orgMs.MeasCond.AUXParm2 == AudCommon.TAUXParm.NoiseAndTalkOver ? null : (AudCommon.TAUXParm?) AudCommon.TAUXParm.NoiseAndTalkOver;
                    }
                }
            }
        }

        /// <summary>
        /// Records which channel the client touched by comparing tone and speech intensity,
        /// reverse, on, output and signal type with the original. Channel 1 is checked first, so it
        /// wins when both channels changed. When neither changed, the merged value stays as it was.
        /// </summary>
        public static void CorrectLastModifiedChannel(MeasurementSettings mergedMs, MeasurementSettings orgMs, MeasurementSettings deltaMs)
        {
            // Check if the modifications happening in an initialized test case.
            int? ch1IntensityOld = (int?)orgMs.TonePoint.Intensity1;
            // Intensities are compared as int? so that null and numeric values compare
            // consistently.
            int? ch1IntensityNew = (int?)mergedMs.TonePoint.Intensity1;
            if (ch1IntensityNew != ch1IntensityOld ||
                mergedMs.SpeechPoint.Intensity1 != orgMs.SpeechPoint.Intensity1 ||
                mergedMs.Channel1Reverse != orgMs.Channel1Reverse ||
                mergedMs.Channel1On != orgMs.Channel1On ||
                mergedMs.MeasCond.SignalOutput1 != orgMs.MeasCond.SignalOutput1 ||
                mergedMs.MeasCond.SignalType1 != orgMs.MeasCond.SignalType1)
            {
                mergedMs.LastModifiedChannel = Channel.Ch1;
            }
            else
            {
                int? ch2IntensityOld = (int?)orgMs.TonePoint.Intensity2;
                int? ch2IntensityNew = (int?)mergedMs.TonePoint.Intensity2;
                if (ch2IntensityNew != ch2IntensityOld ||
                    mergedMs.SpeechPoint.Intensity2 != orgMs.SpeechPoint.Intensity2 ||
                    mergedMs.Channel2Reverse != orgMs.Channel2Reverse ||
                    mergedMs.Channel2On != orgMs.Channel2On ||
                    mergedMs.MeasCond.SignalOutput2 != orgMs.MeasCond.SignalOutput2 ||
                    mergedMs.MeasCond.SignalType2 != orgMs.MeasCond.SignalType2)
                {
                    mergedMs.LastModifiedChannel = Channel.Ch2;
                }
            }

            // The delta is written only when the recorded channel differs from the original one.
            if (mergedMs.LastModifiedChannel != orgMs.LastModifiedChannel)
            {
                deltaMs.LastModifiedChannel = mergedMs.LastModifiedChannel;
            }
        }
        
        /// <summary>
        /// Resets the score counters with the current counter mode, total word count and word-list
        /// setting when ShouldWeResetSpeech allows it. Words, score, current word count and
        /// presented phonemes that then differ from the original are reported.
        /// </summary>
        public static void CorrectScoreCounters(MeasurementSettings mergedMs, MeasurementSettings orgMs, MeasurementSettings deltaMs)
        {
            // Passing true for considerScore means a score in the delta blocks the reset.
            if (ShouldWeResetSpeech(mergedMs, deltaMs, true))
            {
                mergedMs.ResetScoreCounters(mergedMs.WordCounterMode.Value,
                                            mergedMs.TotalWordCount.Value,
                                            mergedMs.UsingWordLists.Value);

                if ((int?)mergedMs.SpeechPoint.Words != (int?)orgMs.SpeechPoint.Words)
                {
                    deltaMs.SpeechPoint.Words = mergedMs.SpeechPoint.Words;
                }

                if ((int?)mergedMs.SpeechPoint.Score != (int?)orgMs.SpeechPoint.Score)
                {
                    deltaMs.SpeechPoint.Score = mergedMs.SpeechPoint.Score;
                }

                if ((int?)mergedMs.CurrentWordCount != (int?)orgMs.CurrentWordCount)
                {
                    deltaMs.CurrentWordCount = mergedMs.CurrentWordCount;
                }

                if ((int?)mergedMs.PresentedPhonemes != (int?)orgMs.PresentedPhonemes)
                {
                    deltaMs.PresentedPhonemes = mergedMs.PresentedPhonemes;
                }
            }
        }

        /// <summary>
        /// In automatic SNR mode the SNR is recalculated from the settings. In any mode, a value
        /// that differs from the original is reported.
        /// </summary>
        public static void CorrectSnrValue(MeasurementSettings mergedMs, MeasurementSettings orgMs, MeasurementSettings deltaMs)
        {
            if (mergedMs.MeasCond.SpeechMeasurementSnrMode == SnrMode.Automatic)
            {
                mergedMs.MeasCond.SpeechMeasurementSNRinDB = mergedMs.GetEffectiveSnr();
            }

            if ((int?)orgMs.MeasCond.SpeechMeasurementSNRinDB != (int?)mergedMs.MeasCond.SpeechMeasurementSNRinDB)
            {
                deltaMs.MeasCond.SpeechMeasurementSNRinDB = mergedMs.MeasCond.SpeechMeasurementSNRinDB;
            }
        }

        /// <summary>
        /// Works on a full settings object, not a merged/delta pair. With multi-speaker on, any
        /// save-as value other than Left, Right or Binaural, null included, is replaced by Left.
        /// Without multi-speaker nothing changes.
        /// </summary>
        public static void CorrectMultiSpeakerSaveAs(MeasurementSettings fullMs)
        {
            if (!fullMs.MeasCond.UseMultiSpeaker.Value)
                return;

            EarStates? value = fullMs.MeasCond.MultiSpeakerSaveAs;
            if (value != null && (value == EarStates.Left || value == EarStates.Right || value == EarStates.Binaural))
                return;

            // Bug 18046 ("Multi-Speaker H/V" are saved as "^Data_Binaural_(Direct)" if one don't 
            // press "left", "right" or "binaural" when multi speaker is applied).
            fullMs.MeasCond.MultiSpeakerSaveAs = EarStates.Left;
        }

        /// <summary>
        /// When the client changes a signal type, the stimulus channel's type sets the sound
        /// source. Line-in maps to LineIn, user mp3 to AudioCD and user file to File; any other
        /// type keeps the current source. Only merged is updated; no delta is written.
        /// </summary>
        public static void CorrectSoundSource(MeasurementSettings mergedMeasurementSettings, MeasurementSettings orgMeasurementSettings, MeasurementSettings deltaMeasurementSettings)
        {
            if (deltaMeasurementSettings.MeasCond.SignalType1 != null ||
                deltaMeasurementSettings.MeasCond.SignalType2 != null)
            {
                // Channel 2's type is used only when it is the stimulus channel; any other case
                // reads channel 1.
                AudCommon.TSignalType chosenSignalType = MeasCondHelper.GetStimulusChannel(mergedMeasurementSettings.MeasCond) == Channel.Ch2 ? mergedMeasurementSettings.MeasCond.SignalType2.Value : mergedMeasurementSettings.MeasCond.SignalType1.Value;

                SoundSource? newSoundSource = null;
                switch (chosenSignalType)
                {
                    case AudCommon.TSignalType.TLineIn:
                        newSoundSource = SoundSource.LineIn;
                        break;
                    case AudCommon.TSignalType.TuserMp3:
                        newSoundSource = SoundSource.AudioCD;
                        break;
                    case AudCommon.TSignalType.TuserFile:
                        newSoundSource = SoundSource.File;
                        break;
                }

                if (newSoundSource != null)
                {
                    if (newSoundSource != mergedMeasurementSettings.MeasCond.SoundSourceSelection)
                    {
                        mergedMeasurementSettings.MeasCond.SoundSourceSelection = newSoundSource;
                    }
                }
            }
        }

        /// <summary>
        /// A test mode change turns soundcard mode off in merged and delta. The one exception is a
        /// delta that also sets soundcard mode while the new test mode is Speech. Example:
        /// switching to Speech and sending soundcard mode keeps it on; switching to Speech without
        /// sending it turns it off.
        /// </summary>
        public static void CorrectSoundcardMode(MeasurementSettings mergedMs, MeasurementSettings orgMs, MeasurementSettings deltaMs)
        {
            if (deltaMs.MeasCond.TestMode != null)
            {
                if (mergedMs.SoundcardMode.Value)
                {
                    if (!(deltaMs.SoundcardMode != null && mergedMs.MeasCond.TestMode == AudiometerTestMode.Speech))
                    {
                        mergedMs.SoundcardMode = false;
                        deltaMs.SoundcardMode = false;
                    }
                }
            }
        }

        #endregion

        #region More complex logic

        /// <summary>
        /// Complex logic. This is all about when to reset the level to 20 dB
        /// when the transducers change.
        /// </summary>
        public static bool ShouldLevelBeResetTo20dB(MeasurementSettings mergedMs, MeasurementSettings orgMs,
            MeasurementSettings deltaMs)
        {
            // True when the reset option is on and some channel's transducer type changed while
            // its intensity did not. An intensity counts as changed if the delta holds a tone or
            // speech intensity for that channel, or if the merged tone intensity differs from the
            // original. Example: channel 1 moves from a phone to a bone conductor with no level
            // sent, so the result is true.
            if (mergedMs.MeasCond.ResetLevelOnTransducerChange.Value == false)
                return false;

            bool intensity1Changed = (int?)deltaMs.TonePoint.Intensity1 != null || (int?)deltaMs.SpeechPoint.Intensity1 != null
                || (int?)mergedMs.TonePoint.Intensity1 != (int?)orgMs.TonePoint.Intensity1;
            bool intensity2Changed = (int?)deltaMs.TonePoint.Intensity2 != null || (int?)deltaMs.SpeechPoint.Intensity2 != null
                || (int?)mergedMs.TonePoint.Intensity2 != (int?)orgMs.TonePoint.Intensity2;

            bool transType1Changed = (int?)mergedMs.MeasCond.TransType1 != (int?)orgMs.MeasCond.TransType1;
            bool transType2Changed = (int?)mergedMs.MeasCond.TransType2 != (int?)orgMs.MeasCond.TransType2;

            return (transType1Changed && !intensity1Changed) ||
                   (transType2Changed && !intensity2Changed);
        }

        /// <summary>
        /// Complex logic. This is all about when to reset the speech score counters
        /// when things change.
        /// </summary>
        public static bool ShouldWeResetSpeech(IMeasurementSettings fullMeas, IDeltaMeasurementSettings deltaMeas,
            bool considerScore = false)
        {
            // Rules in order. A changed word counter mode or word-list use always resets. With
            // considerScore, a score in the delta blocks the reset. Otherwise a reset happens only
            // when ResetScoreOnIntensityChange is on and the method is Hint. In that case any
            // listed field in the delta resets, and when none is present only a word list name
            // change does.
            bool wordCounterChanged = deltaMeas.WordCounterMode != null;
            bool usingWordListsChanged = deltaMeas.UsingWordLists != null;

            if (wordCounterChanged || usingWordListsChanged)
                return true;

            // This means that the sentences are playing, do not clear.
            if (considerScore && (deltaMeas.SpeechPoint.Score != null))
                return false;

            if (fullMeas.ResetScoreOnIntensityChange &&
                fullMeas.SpeechPoint.Method == SpeechPointMethod.Hint)
            {
                if (deltaMeas.TotalWordCount == null &&
                    deltaMeas.StreamingCond.CdDrive == null &&
                    deltaMeas.UsingWordLists == null &&
                    deltaMeas.TonePoint.Intensity1 == null &&
                    deltaMeas.TonePoint.Intensity2 == null &&
                    deltaMeas.MeasCond.AUXParm1 == null &&
                    deltaMeas.MeasCond.AUXParm2 == null &&
                    deltaMeas.MeasCond.BoneConductorSelection == null &&
                    deltaMeas.MeasCond.Condition1 == null &&
                    deltaMeas.MeasCond.Condition2 == null &&
                    deltaMeas.MeasCond.InsertPhoneSelection == null &&
                    deltaMeas.MeasCond.MultiSpeakerSaveAs == null &&
                    deltaMeas.MeasCond.PresentType1 == null &&
                    deltaMeas.MeasCond.PresentType2 == null &&
                    deltaMeas.MeasCond.SignalOutput1 == null &&
                    deltaMeas.MeasCond.SignalOutput2 == null &&
                    deltaMeas.MeasCond.SoundSourceSelection == null &&
                    deltaMeas.MeasCond.SpeakerSelection1 == null &&
                    deltaMeas.MeasCond.SpeakerSelection2 == null &&
                    deltaMeas.MeasCond.SpeakerSelectionTalkOver == null &&
                    deltaMeas.MeasCond.TransType1 == null &&
                    deltaMeas.MeasCond.TransType2 == null &&
                    deltaMeas.MeasCond.UseMultiSpeaker == null)
                {
                    // With none of the listed fields in the delta, only a new word list name
                    // resets the counters.
                    return deltaMeas.MeasCond.WordListName != null;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Maps each channel's output to a transducer, index 0 for channel 1 and index 1 for
        /// channel 2. With multi-speaker, the first selected speaker in the order FrontLeft,
        /// FrontRight, Socket3, Socket4, Socket5 wins, with FFSpeaker1 when none is selected. An
        /// output matching none of the families keeps the enum's default value.
        /// </summary>
        public static Transducers[] GetTransducers(MeasurementSettings ms)
        {
            Transducers[] transducers = new Transducers[2];
            for (int iChannel = 0; iChannel < 2; iChannel++)
            {
                AudCommon.TSignalOutput signalOutput;
                SpeakerSelection speakerMask;
                if (iChannel == 0)
                {
                    signalOutput = ms.MeasCond.SignalOutput1.Value;
                    speakerMask = ms.MeasCond.SpeakerSelection1.Value;
                }
                else
                {
                    signalOutput = ms.MeasCond.SignalOutput2.Value;
                    speakerMask = ms.MeasCond.SpeakerSelection2.Value;
                }

                // Multi-speaker takes precedence over the signal output, so the output is ignored
                // in that case.
                if (ms.MeasCond.UseMultiSpeaker.Value)
                {
                    if ((speakerMask & SpeakerSelection.FrontLeft) == SpeakerSelection.FrontLeft)
                        transducers[iChannel] = Transducers.FFSpeaker1;
                    else if ((speakerMask & SpeakerSelection.FrontRight) == SpeakerSelection.FrontRight)
                        transducers[iChannel] = Transducers.FFSpeaker2;
                    else if ((speakerMask & SpeakerSelection.Socket3) == SpeakerSelection.Socket3)
                        transducers[iChannel] = Transducers.FFSpeaker3;
                    else if ((speakerMask & SpeakerSelection.Socket4) == SpeakerSelection.Socket4)
                        transducers[iChannel] = Transducers.FFSpeaker4;
                    else if ((speakerMask & SpeakerSelection.Socket5) == SpeakerSelection.Socket5)
                        transducers[iChannel] = Transducers.FFSpeaker5;
                    else
                        transducers[iChannel] = Transducers.FFSpeaker1;
                }
                else if (signalOutput == AudCommon.TSignalOutput.TDH || signalOutput == AudCommon.TSignalOutput.TDH_Left || signalOutput == AudCommon.TSignalOutput.TDH_Right)
                {
                    // Unsided TDH maps to the right phone, and only TDH_Left maps to the left one;
                    // TDF below follows the same rule.
                    transducers[iChannel] = signalOutput == AudCommon.TSignalOutput.TDH_Left ? Transducers.ACHFPhoneLeft : Transducers.ACHFPhoneRight;
                }
                else if (signalOutput == AudCommon.TSignalOutput.TDF || signalOutput == AudCommon.TSignalOutput.TDF_Left || signalOutput == AudCommon.TSignalOutput.TDF_Right)
                {
                    transducers[iChannel] = signalOutput == AudCommon.TSignalOutput.TDF_Left ? Transducers.ACLFPhoneLeft : Transducers.ACLFPhoneRight;
                }
                else if (signalOutput == AudCommon.TSignalOutput.TDF22 || signalOutput == AudCommon.TSignalOutput.TDF22_Left || signalOutput == AudCommon.TSignalOutput.TDF22_Right)
                {
                    // Bone outputs ignore the side and use the bone conductor selection: Forehead,
                    // or Mastoid for any other selection.
                    if (ms.MeasCond.BoneConductorSelection.Value == BoneConductorSelection.Forehead)
                        transducers[iChannel] = Transducers.BCForehead;
                    else
                        transducers[iChannel] = Transducers.BCMastoid;
                }
                else if (signalOutput == AudCommon.TSignalOutput.ACIndustrial || signalOutput == AudCommon.TSignalOutput.ACIndustrial_Left ||
                      signalOutput == AudCommon.TSignalOutput.ACIndustrial_Right)
                {
                    // The industrial output takes its side from the output only when the insert
                    // phone selection is Left; with any other selection it maps to ACInsertLeft.
                    if (ms.MeasCond.InsertPhoneSelection.Value == InsertPhoneSelection.Left)
                        transducers[iChannel] = signalOutput == AudCommon.TSignalOutput.ACIndustrial_Left ? Transducers.ACInsertLeft : Transducers.ACInsertRight;
                    else
                        transducers[iChannel] = Transducers.ACInsertLeft;
                }
                else if (signalOutput == AudCommon.TSignalOutput.TDH49 || signalOutput == AudCommon.TSignalOutput.TDH49_Left || signalOutput == AudCommon.TSignalOutput.TDH49_Right)
                {
                    // TDH49 outputs map to the second phone type, on the right unless the output
                    // is TDH49_Left.
                    transducers[iChannel] = signalOutput == AudCommon.TSignalOutput.TDH49_Left ? Transducers.ACPhone2Left : Transducers.ACPhone2Right;
                }
            }

            return transducers;
        }

        #endregion

        #region Subroutines

        /// <summary>
        /// Corrects the tone frequencies so no illegale values
        /// are returned to the client.
        /// </summary>
        internal static void CorrectToneFrequency(MeasurementSettings ms, MeasurementSettings deltaMs,
            bool effectiveFrequencyRangeChanged = false)
        {
            // Each frequency is snapped to the nearest valid one when the client sent it or when
            // the range, resolution or audiometer changed; otherwise it keeps its value.
            if ((deltaMs.TonePoint.Freq1 != null) || (effectiveFrequencyRangeChanged) || (deltaMs.FrequencyResolution != null) || (deltaMs.Audiometer != null))
            {
                ms.TonePoint.Freq1 = ms.FindNearestValidFrequency(ms.TonePoint.Freq1.Value);
            }

            if ((deltaMs.TonePoint.Freq2 != null) || (effectiveFrequencyRangeChanged) || (deltaMs.FrequencyResolution != null) || (deltaMs.Audiometer != null))
            {
                ms.TonePoint.Freq2 = ms.FindNearestValidFrequency(ms.TonePoint.Freq2.Value);
            }
        }

        /// <summary>
        /// Builds the delta for level and frequency fields by comparing merged with original. A
        /// Freq1 change also goes to the SISI, DLI and MLD points, and an Intensity1 change to the
        /// speech, SISI, DLI and MLD points. Freq2 goes only to the tone point, and Intensity2 goes
        /// to the tone, speech and MLD points.
        /// </summary>
        internal static void UpdateDelta(MeasurementSettings mergedMs, MeasurementSettings orgMs, MeasurementSettings deltaMs)
        {
            if ((int?)mergedMs.Channel1MinLevel != (int?)orgMs.Channel1MinLevel)
            {
                deltaMs.Channel1MinLevel = mergedMs.Channel1MinLevel;
            }

            if ((int?)mergedMs.Channel2MinLevel != (int?)orgMs.Channel2MinLevel)
            {
                deltaMs.Channel2MinLevel = mergedMs.Channel2MinLevel;
            }

            if ((int?)mergedMs.Channel1MaxLevel != (int?)orgMs.Channel1MaxLevel)
            {
                deltaMs.Channel1MaxLevel = mergedMs.Channel1MaxLevel;
            }

            if ((int?)mergedMs.Channel2MaxLevel != (int?)orgMs.Channel2MaxLevel)
            {
                deltaMs.Channel2MaxLevel = mergedMs.Channel2MaxLevel;
            }

            if ((int?)mergedMs.TonePoint.Freq1 != (int?)orgMs.TonePoint.Freq1)
            {
                // The chained assignment gives every point the same merged tone frequency.
                deltaMs.TonePoint.Freq1 =
                deltaMs.SisiPoint.Freq1 =
                deltaMs.DLIPoint.Freq1 =
                deltaMs.MldPoint.Freq1 =
                mergedMs.TonePoint.Freq1;
            }

            if ((int?)mergedMs.TonePoint.Freq2 != (int?)orgMs.TonePoint.Freq2)
            {
                deltaMs.TonePoint.Freq2 = mergedMs.TonePoint.Freq2;
            }

            if ((int?)mergedMs.TonePoint.Intensity1 != (int?)orgMs.TonePoint.Intensity1)
            {
                deltaMs.TonePoint.Intensity1 =
                    deltaMs.SpeechPoint.Intensity1 =
                    deltaMs.SisiPoint.Intensity1 =
                    deltaMs.DLIPoint.Intensity1 =
                    deltaMs.MldPoint.Intensity1 =
                    mergedMs.TonePoint.Intensity1;
            }

            if ((int?)mergedMs.TonePoint.Intensity2 != (int?)orgMs.TonePoint.Intensity2)
            {
                deltaMs.TonePoint.Intensity2 =
                    deltaMs.SpeechPoint.Intensity2 =
                    deltaMs.MldPoint.Intensity2 =
                    mergedMs.TonePoint.Intensity2;
            }

            if ((int?)mergedMs.InterCom.TalkForwardLevel != (int?)orgMs.InterCom.TalkForwardLevel)
            {
                deltaMs.InterCom.TalkForwardLevel = mergedMs.InterCom.TalkForwardLevel;
            }

            if ((int?)mergedMs.MaxFrequencyForFresh != (int?)orgMs.MaxFrequencyForFresh)
            {
                deltaMs.MaxFrequencyForFresh = mergedMs.MaxFrequencyForFresh;
            }
        }

        /// <summary>
        /// Clamps the talk-forward level between a lower bound and the larger of the two
        /// talk-forward maxima, then rounds down to a whole dB; -32767 skips the correction. The
        /// lower bound starts at 300 and drops to the maximum when the maximum is smaller, so the
        /// range is never empty. Example: maxima 250 and 400 with level 347 gives bounds 300 to 400
        /// and a result of 340.
        /// </summary>
        internal static void CorrectTalkForwardLevel(MeasurementSettings ms)
        {
            // Correct talk forward level
            short maxLevelTFOut = 300;
            // The larger of the two channel maxima sets the upper bound, so a single talk-forward
            // level fits either channel's limit.
            short maxLevelTFIn = Math.Max(ms.TalkForwardMaxLevel1.Value, ms.TalkForwardMaxLevel2.Value);
            if (maxLevelTFOut > maxLevelTFIn)
            {
                maxLevelTFOut = maxLevelTFIn;
            }

            // Adding 1000 before the integer division keeps values above -1000 positive, so
            // rounding goes downward: -35 becomes -40 rather than -30.
            if ((int?)ms.InterCom.TalkForwardLevel != -32767)
            {
                if ((int?)ms.InterCom.TalkForwardLevel > maxLevelTFIn)
                {
                    ms.InterCom.TalkForwardLevel = maxLevelTFIn;
                }
                else if ((int?)ms.InterCom.TalkForwardLevel < maxLevelTFOut)
                {
                    ms.InterCom.TalkForwardLevel = maxLevelTFOut;
                }

                // round down to a whole db
                ms.InterCom.TalkForwardLevel = (short)(((ms.InterCom.TalkForwardLevel + 1000) / 10 * 10) - 1000);
            }
        }

        /// <summary>
        /// Each channel's minimum level is -200 when that channel's frequency is above 8000 and
        /// -100 otherwise; soundcard mode overrides both with -500. Example: Freq1 10000 and Freq2
        /// 1000 give -200 and -100.
        /// </summary>
        internal static void CorrectChannelMinLevels(MeasurementSettings ms)
        {
            if ((int?)ms.TonePoint.Freq1 > 8000)
            {
                ms.Channel1MinLevel = -200;
            }
            else
            {
                ms.Channel1MinLevel = -100;
            }

            if ((int?)ms.TonePoint.Freq2 > 8000)
            {
                ms.Channel2MinLevel = -200;
            }
            else
            {
                ms.Channel2MinLevel = -100;
            }

            // There can be restriction when using the soundcard for audiometry, 
            // since a little soundcards distorts with too loud signals.
            if (ms.SoundcardMode == true)
            {
                // Soundcard mode replaces both values, including the -200 chosen for high
                // frequencies.
                ms.Channel1MinLevel = ms.Channel2MinLevel = -500;
            }
        }

        /// <summary>
        /// Only lowers the maximum levels. Freq1 alone sets the cap for both channels: 1100 at or
        /// above 8000 and 1200 below. Soundcard mode then caps both at 1000. Levels set earlier by
        /// CorrectMaxLevels are reduced here and never raised.
        /// </summary>
        internal static void CorrectChannelMaxLevels(MeasurementSettings ms)
        {
            if ((int?)ms.TonePoint.Freq1 >= 8000)
            {
                if ((int?)ms.Channel1MaxLevel > 1100)
                {
                    ms.Channel1MaxLevel = 1100;
                }

                if ((int?)ms.Channel2MaxLevel > 1100)
                {
                    ms.Channel2MaxLevel = 1100;
                }
            }
            else
            {
                if ((int?)ms.Channel1MaxLevel > 1200)
                {
                    ms.Channel1MaxLevel = 1200;
                }

                if ((int?)ms.Channel2MaxLevel > 1200)
                {
                    ms.Channel2MaxLevel = 1200;
                }
            }

            // There can be restriction when using the soundcard for audiometry, 
            // since a little soundcards distorts with too loud signals.
            if (ms.SoundcardMode == true)
            {
                if ((int?)ms.Channel1MaxLevel > 1000)
                {
                    ms.Channel1MaxLevel = 1000;
                }
                if ((int?)ms.Channel2MaxLevel > 1000)
                {
                    ms.Channel2MaxLevel = 1000;
                }
            }
        }

        /// <summary>
        /// Outside speech mode and the manual audiometer, caps each bone channel with the bone
        /// conductor table, then applies the user-defined minimum and maximum to both channels. The
        /// table follows the bone conductor selection. The chosen key is found by walking down from
        /// the last key while Freq1 lies below the geometric mean of a key and the one before it.
        /// </summary>
        internal static void PossiblyApplyUserdefinedLimitation(MeasurementSettings ms)
        {
            // Get the max level for the chosen bone conductor.
            if ((MeasCondHelper.IsBone(ms.MeasCond.SignalOutput1.Value) ||
                 MeasCondHelper.IsBone(ms.MeasCond.SignalOutput2.Value)) &&
                ms.MeasCond.TestMode.Value != AudiometerTestMode.Speech &&
                ms.Audiometer != Audiometers.Manual)
            {
                // Any selection other than Mastoid uses the forehead table.
                MaxLevelTable table = ms.MeasCond.BoneConductorSelection.Value == BoneConductorSelection.Mastoid ? ms.BcMastiodMaxLevels : ms.BcForeheadMaxLevels;
                int[] freqs = new int[table.Keys.Count];
                table.Keys.CopyTo(freqs, 0);
                int i = table.Keys.Count - 1;
                // Example with keys 500, 1000 and 2000: Freq1 1500 is not below √(2000·1000)≈1414,
                // so 2000 is chosen; Freq1 1200 is below 1414 but not below √(1000·500)≈707, so
                // 1000 is chosen. The walk treats the keys as ascending in the order the table
                // yields them.
                while (i > 0 && ms.TonePoint.Freq1.Value < Math.Sqrt(freqs[i] * freqs[i - 1]))
                    i--;

                int bestFreq = freqs[i];
                // Both bone channels use the level found for Freq1, even if Freq2 differs.
                short maxLevel = (short)table[bestFreq];

                if (MeasCondHelper.IsBone(ms.MeasCond.SignalOutput1.Value))
                {
                    if ((int?)ms.Channel1MaxLevel > maxLevel)
                        ms.Channel1MaxLevel = maxLevel;
                }

                if (MeasCondHelper.IsBone(ms.MeasCond.SignalOutput2.Value))
                {
                    if ((int?)ms.Channel2MaxLevel > maxLevel)
                        ms.Channel2MaxLevel = maxLevel;
                }
            }

            // A user minimum can only raise each channel's minimum, and a user maximum can only
            // lower each channel's maximum.
            if (ms.Channel1MinLevel < ms.UserDefinedMinLevel) // this includes the condition of -32767
            {
                ms.Channel1MinLevel = ms.UserDefinedMinLevel;
            }

            if (ms.Channel1MaxLevel > ms.UserDefinedMaxLevel) // this includes the condition of -32767
            {
                ms.Channel1MaxLevel = ms.UserDefinedMaxLevel;
            }

            if (ms.Channel2MinLevel < ms.UserDefinedMinLevel) // this includes the condition of -32767
            {
                ms.Channel2MinLevel = ms.UserDefinedMinLevel;
            }

            if (ms.Channel2MaxLevel > ms.UserDefinedMaxLevel) // this includes the condition of -32767
            {
                ms.Channel2MaxLevel = ms.UserDefinedMaxLevel;
            }
        }

        /// <summary>
        /// Clamps each channel's tone intensity to that channel's minimum and maximum and rounds it
        /// down to the level step; an intensity of -32767 is left as it is. The step is the
        /// effective step-up when the flag is set and the plain level step otherwise. Speech with
        /// the Spin or Spiq method uses 10.
        /// </summary>
        internal static void CorrectTonePointIntensities(MeasurementSettings ms, bool take_5up10down_into_account = false)
        {
            // The flag chooses EffectiveLevelStepUp; without it the plain LevelStep is used.
            short dbStep = take_5up10down_into_account ? ms.EffectiveLevelStepUp : ms.LevelStep.Value;

            if (ms.MeasCond.IsSpeech && (ms.SpeechPoint.Method == SpeechPointMethod.Spin ||
                                         ms.SpeechPoint.Method == SpeechPointMethod.Spiq))
            {
                dbStep = 10;
            }

            short dBMin = ms.Channel1MinLevel.Value;
            short dBMax = ms.Channel1MaxLevel.Value;
            if ((int?)ms.TonePoint.Intensity1 != -32767)
            {
                short newIntensity = GetNewIntensity(ms.TonePoint.Intensity1, dBMin, dBMax, dbStep);
                MeasurementSettings.LogIfDifferent(ms.TonePoint.Intensity1, newIntensity, "Intensity1 change (CorrectTonePointIntensities).");
                ms.TonePoint.Intensity1 = newIntensity;
            }

            // The ABLB and MLD steps are chosen after channel 1 is finished, so they affect only
            // channel 2.
            if (ms.MeasCond.TestMode.Value == AudiometerTestMode.Ablb)
                dbStep = ms.LevelStepABLB.Value;
            else if (ms.MeasCond.TestMode.Value == AudiometerTestMode.Mld)
                dbStep = ms.LevelStepMLD.Value;

            dBMin = ms.Channel2MinLevel.Value;
            dBMax = ms.Channel2MaxLevel.Value;
            if ((int?)ms.TonePoint.Intensity2 != -32767)
            {
                short newIntensity = GetNewIntensity(ms.TonePoint.Intensity2, dBMin, dBMax, dbStep);
                MeasurementSettings.LogIfDifferent(ms.TonePoint.Intensity2, newIntensity, "Intensity2 change (CorrectTonePointIntensities).");
                ms.TonePoint.Intensity2 = newIntensity;
            }
        }

        /// <summary>
        /// Clamps to dBMin..dBMax and only then rounds down to a multiple of dBstep counted from
        /// -1000. Example: 237 with step 50 gives 1237/50 = 24, 24·50 = 1200, result 200. With
        /// maximum 1150 and step 100, 1200 is clamped to 1150 and rounds to 1100.
        /// </summary>
        private static short GetNewIntensity(short? oldIntensity, short dBMin, short dBMax, short dBstep)
        {
            short? intensity = oldIntensity;
            if ((int?)oldIntensity > dBMax)
            {
                intensity = dBMax;
            }
            if ((int?)oldIntensity < dBMin)
            {
                intensity = dBMin;
            }

            //Round to minimum step
            intensity = (short)(((intensity + 1000) / dBstep * dBstep) - 1000);
            return (short)intensity;
        }

        #endregion

        #endregion
    }
}
