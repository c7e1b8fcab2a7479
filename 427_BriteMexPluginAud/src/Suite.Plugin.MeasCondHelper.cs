/*
 * Classifies the signal types, outputs and transducer types of a two-channel audiometer
 * measurement condition, and answers questions built on them: which channel carries the stimulus,
 * which carries masking noise, which ear and transducer family are in use, and which routings or
 * ear states are valid. Small membership tests over the enums form the base layer. Per-channel
 * stimulus and noise tests build on that layer, and GetStimulusChannel builds on those tests to
 * pick channel 1 or 2. Most side, output, transducer and masking helpers then read the fields of
 * that channel or of the opposite one. Multi-speaker conditions skip the per-output logic: their
 * side comes from MultiSpeakerSaveAs and their masking output from speaker selection flags.
 * Intensities equal to the NoValue sentinel rule a channel out, and UpdateMasking and CorrectAC2
 * build and return new objects.
 */
using System;
using BriteMex.Data.Audiogram.Aud200;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.LowLevelUtility;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Every member is static and most are extension methods, so callers can write output.IsLeft()
    /// or measCond.GetStimulusChannel(). The class holds no mutable fields, only the NoValue
    /// constant.
    /// </summary>
    public static class MeasCondHelper
    {
        /// <summary>
        /// Intensity sentinel. An intensity equal to -32767 makes the intensity-taking stimulus and
        /// noise checks return false for that channel, and UpdateMasking writes it into Intensity2
        /// to clear masking. Checks that pass 0 or no intensity never hit it.
        /// </summary>
        private const short NoValue = -32767;

        /// <summary>
        /// Membership test over the stimulus signal types. Unknown is in this list and also in
        /// IsNoiseSignal, so an Unknown type passes both. Tone is in neither list, which is why
        /// IsValidSignalType accepts Tone separately.
        /// </summary>
        public static bool IsStimulusSignal(this TSignalType signalType)
        {
            return (signalType == TSignalType.SpeechStimulus ||
                   signalType == TSignalType.PsdStimulus ||
                   signalType == TSignalType.ToneStimulus ||
                   signalType == TSignalType.SweepStimulus ||
                   signalType == TSignalType.MusicStimulus ||
                   signalType == TSignalType.EnvironmentStimulus ||
                   signalType == TSignalType.BBNoiseStimulus ||
                   signalType == TSignalType.InputStimulus ||
                   signalType == TSignalType.InputUsb1Stimulus ||
                   signalType == TSignalType.InputUsb3Stimulus ||
                   signalType == TSignalType.InputUsb2Stimulus ||
                   signalType == TSignalType.InputUsb4Stimulus ||
                   signalType == TSignalType.Unknown);
        }

        /// <summary>
        /// Membership test over the noise types, InputNoise included. IsChannel1Noise and
        /// IsChannel2Noise use it outside speech mode, and IsValidSignalType uses it for both
        /// channels.
        /// </summary>
        public static bool IsNoiseSignal(this TSignalType signalType)
        {
            return (signalType == TSignalType.InputNoise
                   || signalType == TSignalType.PsmNoise
                   || signalType == TSignalType.WbNoise
                   || signalType == TSignalType.SpeechNoise
                   || signalType == TSignalType.NbNoise
                   || signalType == TSignalType.Unknown);
        }

        /// <summary>
        /// True when the two outputs are the left and right members of one family (insert, Hf,
        /// phone, bone or sound field) in either order, e.g. InsertLeft with InsertRight. Binaural,
        /// earbud, BOA and FreeField outputs never match, and neither do two outputs on the same
        /// side. Is1ChannelBinaural uses it for its equal-stimulus test.
        /// </summary>
        private static bool IsSameOutputType(IMeasCond meascond)
        {
            if (meascond.SignalOutput1 == TSignalOutput.InsertLeft && meascond.SignalOutput2 == TSignalOutput.InsertRight)
            {
                return true;
            }
            else if (meascond.SignalOutput1 == TSignalOutput.InsertRight && meascond.SignalOutput2 == TSignalOutput.InsertLeft)
            {
                return true;
            }
            else if (meascond.SignalOutput1 == TSignalOutput.Hf_Left && meascond.SignalOutput2 == TSignalOutput.Hf_Right)
            {
                return true;
            }
            else if (meascond.SignalOutput1 == TSignalOutput.Hf_Right && meascond.SignalOutput2 == TSignalOutput.Hf_Left)
            {
                return true;
            }
            else if (meascond.SignalOutput1 == TSignalOutput.PhoneLeft && meascond.SignalOutput2 == TSignalOutput.PhoneRight)
            {
                return true;
            }
            else if (meascond.SignalOutput1 == TSignalOutput.PhoneRight && meascond.SignalOutput2 == TSignalOutput.PhoneLeft)
            {
                return true;
            }
            else if (meascond.SignalOutput1 == TSignalOutput.BcLeft && meascond.SignalOutput2 == TSignalOutput.BcRight)
            {
                return true;
            }
            else if (meascond.SignalOutput1 == TSignalOutput.BcRight && meascond.SignalOutput2 == TSignalOutput.BcLeft)
            {
                return true;
            }
            else if (meascond.SignalOutput1 == TSignalOutput.SfLeft && meascond.SignalOutput2 == TSignalOutput.SfRight)
            {
                return true;
            }
            else if (meascond.SignalOutput1 == TSignalOutput.SfRight && meascond.SignalOutput2 == TSignalOutput.SfLeft)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Bone family: the left, right and binaural bone outputs plus BOA. IsMonoTransducer treats
        /// every output in this set as mono.
        /// </summary>
        public static bool IsBone(this TSignalOutput signalOutput)
        {
            return signalOutput == TSignalOutput.BcLeft || signalOutput == TSignalOutput.BcRight || signalOutput == TSignalOutput.BcBinaural || signalOutput == TSignalOutput.BOA;
        }

        /// <summary>
        /// Sound field family. The plain Binaural value belongs here rather than to any headphone
        /// family. Unlike the IMeasCond overloads of the same name, this is not an extension
        /// method.
        /// </summary>
        public static bool IsFreeField(TSignalOutput signalOutput)
        {
            return signalOutput == TSignalOutput.Binaural || signalOutput == TSignalOutput.SfLeft || signalOutput == TSignalOutput.SfRight || signalOutput == TSignalOutput.FreeField;
        }

        /// <summary>
        /// Insert family, the earbud insert output included. IsAir and the transducer-combination
        /// checks rely on it.
        /// </summary>
        public static bool IsInsert(this TSignalOutput signalOutput)
        {
            return signalOutput == TSignalOutput.InsertBinaural
                   || signalOutput == TSignalOutput.InsertLeft
                   || signalOutput == TSignalOutput.InsertRight || signalOutput == TSignalOutput.InsertEarbud;
        }

        /// <summary>
        /// Covers both headphone groups: ordinary phone outputs plus AcEarbud, and every Hf output.
        /// IsAir therefore treats Hf outputs as air. IsPhone1 and IsPhone2 split this same set in
        /// two for IsSameOutputTypeOrBin.
        /// </summary>
        public static bool IsPhone(TSignalOutput signalOutput)
        {
            return (signalOutput == TSignalOutput.PhoneBinaural)
                   || (signalOutput == TSignalOutput.PhoneLeft)
                   || (signalOutput == TSignalOutput.PhoneRight) || (signalOutput == TSignalOutput.AcEarbud)
                   || (signalOutput == TSignalOutput.Hf_Binaural) || (signalOutput == TSignalOutput.Hf_Left)
                   || (signalOutput == TSignalOutput.Hf_Right) || signalOutput == TSignalOutput.Hf_Earbud;
        }

        /// <summary>
        /// Insert transducer types. Hfs counts as an insert here and in GetACTransducers4View.
        /// IsSignalAllowed uses this test together with IsHF and IsPhone to accept InputNoise.
        /// </summary>
        public static bool IsInsert(this TTransType transType)
        {
            switch (transType)
            {
                case TTransType.InsertPhone:
                case TTransType.Insert_ER3C:
                case TTransType.Hfs:
                case TTransType.InsertFoamTip:
                case TTransType.InsertEarMold:
                case TTransType.InsertEarbud:
                case TTransType.Insert:
                case TTransType.InsertAndRotatableMicrophone:
                case TTransType.InsertsER2:
                case TTransType.Inserts3A:
                case TTransType.OTOinsert:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// High-frequency and circumaural headphone types. This set is broader than the three types
        /// IsHfPone checks, adding HDA200, HDA300 and KOSS.
        /// </summary>
        public static bool IsHF(this TTransType transType)
        {
            switch (transType)
            {
                case TTransType.HighFrequencyHeadphone:
                case TTransType.CircumAural:
                case TTransType.PhonePlusHF:
                case TTransType.HDA200:
                case TTransType.HDA300:
                case TTransType.KOSS:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Supra-aural and other ordinary headphone types. With IsHF and IsInsert, it decides
        /// whether IsSignalAllowed accepts the stimulus transducer for InputNoise.
        /// </summary>
        public static bool IsPhone(this TTransType transType)
        {
            switch (transType)
            {
                case TTransType.Phone:
                case TTransType.SupraAural:
                case TTransType.EarCalibratedPhone:
                case TTransType.DefaultPhone:
                case TTransType.DefaultEarCalibratedPhone:
                case TTransType.TDH39:
                case TTransType.TDH49:
                case TTransType.TDH50:
                case TTransType.DT48:
                case TTransType.ME70:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// First half of IsPhone: the ordinary phone outputs and AcEarbud, without the Hf outputs.
        /// </summary>
        public static bool IsPhone1(TSignalOutput signalOutput)
        {
            return (signalOutput == TSignalOutput.PhoneBinaural)
                   || (signalOutput == TSignalOutput.PhoneLeft)
                   || (signalOutput == TSignalOutput.PhoneRight)
                   || (signalOutput == TSignalOutput.AcEarbud);
        }

        /// <summary>
        /// Second half of IsPhone: the Hf outputs, Hf_Earbud included. Keeping the halves apart
        /// makes an ordinary phone paired with an Hf phone count as different transducers in
        /// IsSameOutputTypeOrBin.
        /// </summary>
        public static bool IsPhone2(TSignalOutput signalOutput)
        {
            return (signalOutput == TSignalOutput.Hf_Binaural)
                   || (signalOutput == TSignalOutput.Hf_Left)
                   || (signalOutput == TSignalOutput.Hf_Right)
                   || signalOutput == TSignalOutput.Hf_Earbud;
        }

        /// <summary>
        /// Left outputs of the five families. Earbud outputs, BOA, FreeField and NoOutput are
        /// neither left, right nor binaural, so GetSide returns None for them.
        /// </summary>
        public static bool IsLeft(this TSignalOutput signalOutput)
        {
            switch (signalOutput)
            {
                case TSignalOutput.PhoneLeft:
                case TSignalOutput.Hf_Left:
                case TSignalOutput.BcLeft:
                case TSignalOutput.SfLeft:
                case TSignalOutput.InsertLeft:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Mirror of IsLeft for the right-hand outputs; the same outputs fall outside it.
        /// </summary>
        public static bool IsRight(this TSignalOutput signalOutput)
        {
            switch (signalOutput)
            {
                case TSignalOutput.PhoneRight:
                case TSignalOutput.Hf_Right:
                case TSignalOutput.BcRight:
                case TSignalOutput.SfRight:
                case TSignalOutput.InsertRight:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Binaural member of each family; plain Binaural is the sound field one.
        /// IsIpsilateralRouting treats any binaural output as ipsilateral.
        /// </summary>
        public static bool IsBinaural(this TSignalOutput signalOutput)
        {
            switch (signalOutput)
            {
                case TSignalOutput.PhoneBinaural:
                case TSignalOutput.Hf_Binaural:
                case TSignalOutput.BcBinaural:
                case TSignalOutput.Binaural:
                case TSignalOutput.InsertBinaural:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Any one of three cases means MCL. The first is the dedicated ToneMcl test mode. The
        /// second is the manual-threshold, auto-screening or auto-threshold mode with
        /// ToneMeasurementType MCL. The third is speech mode with SpeechMeasurementType Mcl. A
        /// ToneMeasurementType of MCL in any other mode does not count.
        /// </summary>
        public static bool IsMcl(IMeasCond measCond)
        {
            bool result;

            if (measCond.TestMode == AudiometerTestMode.ToneMcl
               || (measCond.TestMode == AudiometerTestMode.ManualThreshold && measCond.ToneMeasurementType == ToneMeasurementType.MCL)
                || (measCond.TestMode == AudiometerTestMode.AutoScreening && measCond.ToneMeasurementType == ToneMeasurementType.MCL)
               || (measCond.TestMode == AudiometerTestMode.AutoThreshold && measCond.ToneMeasurementType == ToneMeasurementType.MCL)
                || (measCond.TestMode == AudiometerTestMode.Speech && measCond.SpeechMeasurementType == SpeechMeasurementType.Mcl)
                )
            {
                result = true;
            }
            else
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Same structure as IsMcl for UCL. It matches the ToneUcl mode, the same three tone modes
        /// with ToneMeasurementType UCL, or speech mode with SpeechMeasurementType Ucl.
        /// </summary>
        public static bool IsUcl(IMeasCond measCond)
        {
            bool result;

            if (measCond.TestMode == AudiometerTestMode.ToneUcl
                || (measCond.TestMode == AudiometerTestMode.ManualThreshold && measCond.ToneMeasurementType == ToneMeasurementType.UCL)
                || (measCond.TestMode == AudiometerTestMode.AutoScreening && measCond.ToneMeasurementType == ToneMeasurementType.UCL)
                || (measCond.TestMode == AudiometerTestMode.AutoThreshold && measCond.ToneMeasurementType == ToneMeasurementType.UCL)
                || (measCond.TestMode == AudiometerTestMode.Speech && measCond.SpeechMeasurementType == SpeechMeasurementType.Ucl)
                )
            {
                result = true;
            }
            else
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Aided when either channel's condition is HeatingAid or HeatinfAidFm; one channel is
        /// enough.
        /// </summary>
        public static bool IsAided(this IMeasCond measCond)
        {
            return
                (measCond.Condition1 == THICondition.HeatingAid) ||
                (measCond.Condition1 == THICondition.HeatinfAidFm) ||
                (measCond.Condition2 == THICondition.HeatingAid) ||
                (measCond.Condition2 == THICondition.HeatinfAidFm);
        }

        /// <summary>
        /// Ch1 reads Condition1, and any other channel value reads Condition2, so an unexpected
        /// value raises no error.
        /// </summary>
        public static THICondition GetCondition(IMeasCond measCond, Channel channel)
        {
            switch (channel)
            {
                case Channel.Ch1:
                    return measCond.Condition1;

                default:
                    return measCond.Condition2;
            }
        }

        /// <summary>
        /// Same channel rule as GetCondition: Ch1 reads PresentType1 and anything else reads
        /// PresentType2.
        /// </summary>
        public static TPresentType GetPresentType(IMeasCond measCond, Channel channel)
        {
            switch (channel)
            {
                case Channel.Ch1:
                    return measCond.PresentType1;

                default:
                    return measCond.PresentType2;
            }
        }

        /// <summary>
        /// True when both outputs lie on the same side, both left or both right; a binaural or
        /// side-less output on either channel gives false. Is2ChannelMonaural requires this test
        /// and Is2ChannelBinaural requires its negation.
        /// </summary>
        private static bool IsMixed(IMeasCond meascond)
        {
            return (IsLeft(meascond.SignalOutput1)
                    && IsLeft(meascond.SignalOutput2))

                   || ((IsRight(meascond.SignalOutput1))
                   && (IsRight(meascond.SignalOutput2)));
        }

        public static bool IsSignalStreamed(IMeasurementSettings measurementSettings, Channel channel)
        {
            // Reads SignalType1 when channel compares equal to 0 and SignalType2 otherwise, then
            // defers to the audiometer-based overload.
            BriteMex.Data.Audiogram.AudCommon.TSignalType signalType = channel == 0 ? measurementSettings.MeasCond.SignalType1 : measurementSettings.MeasCond.SignalType2;

            return IsSignalStreamed(measurementSettings.Audiometer, signalType);
        }

        /// <summary>
        /// Streaming depends only on the signal type, except for InputStimulus, which streams only
        /// when EnumUtil.IsT2 accepts the audiometer. USB inputs 1, 3 and 4 and InputNoise always
        /// stream. Every other type, InputUsb2Stimulus included, does not.
        /// </summary>
        public static bool IsSignalStreamed(Audiometers audiometer, TSignalType signalType)
        {
            switch (signalType)
            {
                case TSignalType.InputStimulus:
                    return EnumUtil.IsT2(audiometer);

                case TSignalType.InputUsb1Stimulus:
                case TSignalType.InputNoise:
                case TSignalType.InputUsb4Stimulus:
                case TSignalType.InputUsb3Stimulus:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Only InputNoise is restricted; every other signal type is allowed on any channel. The
        /// three checks run in order, and the first failure returns false.
        /// </summary>
        public static bool IsSignalAllowed(IMeasurementSettings measurementSettings, Channel channel)
        {
            TSignalType signalType = (channel == Channel.Ch1) ? measurementSettings.MeasCond.SignalType1 : measurementSettings.MeasCond.SignalType2;

            if (signalType == TSignalType.InputNoise)
            {
                // The transducer comes from the stimulus channel, not from the channel being
                // checked. Under multi-speaker it is TTransType.Unknown.
                TTransType transType = GetStimulusTransducer(measurementSettings.MeasCond);

                // The stimulus transducer must be HF, insert or phone; bone and sound field types
                // fail here.
                if (!transType.IsHF() && !transType.IsInsert() && !transType.IsPhone())
                {
                    return false;
                }

                // Both channels must route to the identical output, e.g. InsertLeft on both.
                // PhoneLeft with PhoneRight fails.
                if (measurementSettings.MeasCond.SignalOutput1 != measurementSettings.MeasCond.SignalOutput2)
                {
                    return false;
                }

                // A binaural stimulus output also disallows the signal, as does a multi-speaker
                // condition saved as Both.
                if (IsBinaural(measurementSettings.MeasCond))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A channel counts as on when its own switch is on, or when StimLock is set and the other
        /// channel is on; the reverse flag then inverts that result through XOR. Example:
        /// Channel1On false, StimLock true and Channel2On true give true, and with Channel1Reverse
        /// also true the result becomes false. Likewise, an off channel with its reverse flag set
        /// reports on.
        /// </summary>
        public static bool IsChannelOn(IMeasurementSettings measurementSettings, Channel channel)
        {
            if (channel == Channel.Ch1)
            {
                return (measurementSettings.Channel1On
                       || (measurementSettings.StimLock && measurementSettings.Channel2On)) ^ measurementSettings.Channel1Reverse;
            }
            else
            {
                return (measurementSettings.Channel2On
                   || (measurementSettings.StimLock && measurementSettings.Channel1On)) ^ measurementSettings.Channel2Reverse;
            }
        }

        /// <summary>
        /// If Meascond is snr-measurement
        /// </summary>
        public static bool IsSnrValid(IMeasCond meascond)
        {
            // Only speech mode counts, so an SNR measurement type left set in a tone mode returns
            // false.
            return meascond.TestMode == AudiometerTestMode.Speech
                && meascond.SpeechMeasurementType == SpeechMeasurementType.SNR;
        }

        /// <summary>
        /// Builds an air-conduction output from a transducer choice and an ear. InsertPhone and
        /// Phone each pick their own family, and every other selection, HF_Phone and BoneConductor
        /// included, yields an Hf output. Any ear other than Left or Right gives the binaural
        /// member, e.g. Phone with Both gives PhoneBinaural.
        /// </summary>
        public static TSignalOutput GetACTransducer(TransducerSelection acTransducer, EarStates ear)
        {
            switch (acTransducer)
            {
                case TransducerSelection.InsertPhone:
                    switch (ear)
                    {
                        case EarStates.Left: return TSignalOutput.InsertLeft;
                        case EarStates.Right: return TSignalOutput.InsertRight;
                        default: return TSignalOutput.InsertBinaural;
                    }

                case TransducerSelection.Phone:
                    switch (ear)
                    {
                        case EarStates.Left: return TSignalOutput.PhoneLeft;
                        case EarStates.Right: return TSignalOutput.PhoneRight;
                        default: return TSignalOutput.PhoneBinaural;
                    }

                default:
                    switch (ear)
                    {
                        case EarStates.Left: return TSignalOutput.Hf_Left;
                        case EarStates.Right: return TSignalOutput.Hf_Right;
                        default: return TSignalOutput.Hf_Binaural;
                    }
            }
        }

        /// <summary>
        /// Display mapping for transducer types. InsertPhone, Hfs and InsertEarbud share
        /// InsertPhone, and Insert_ER3C shows as InsertEarMould. Every unlisted type, such as
        /// SupraAural or InsertFoamTip itself, falls to InsertFoamTip.
        /// </summary>
        public static ACTransducers4View GetACTransducers4View(this TTransType transType)
        {
            switch (transType)
            {
                case TTransType.InsertPhone:
                case TTransType.Hfs:
                case TTransType.InsertEarbud:
                    return ACTransducers4View.InsertPhone;

                case TTransType.PhonePlusHF:
                case TTransType.HighFrequencyHeadphone:
                    return ACTransducers4View.CircumAural;

                case TTransType.Phone:
                    return ACTransducers4View.SupraAural;

                case TTransType.Insert_ER3C:
                    return ACTransducers4View.InsertEarMould;

                default:
                    return ACTransducers4View.InsertFoamTip;
            }
        }

        /// <summary>
        /// Only InsertPhone and HF_Phone get their own transducer types. Every other selection,
        /// BoneConductor and SoundField included, becomes Phone.
        /// </summary>
        public static TTransType GetACTransType(TransducerSelection transducer)
        {
            switch (transducer)
            {
                case TransducerSelection.InsertPhone:
                    return TTransType.InsertPhone;

                case TransducerSelection.HF_Phone:
                    return TTransType.HighFrequencyHeadphone;

                default:
                    return TTransType.Phone;
            }
        }

        /// <summary>
        /// InsertEarMould maps to Insert_ER3C, and GetACTransducers4View maps Insert_ER3C back to
        /// InsertEarMould. All other values become InsertFoamTip.
        /// </summary>
        public static TTransType GetERATransType(ERATransducer eraTransducer)
        {
            switch (eraTransducer)
            {
                case ERATransducer.InsertEarMould:
                    return TTransType.Insert_ER3C;

                default:
                    return TTransType.InsertFoamTip;
            }
        }

        /// <summary>
        /// Swaps Ch1 and Ch2, and any other value throws ArgumentOutOfRangeException. Callers such
        /// as IsMaskingOn pass the result of GetStimulusChannel, which only ever returns Ch1 or
        /// Ch2.
        /// </summary>
        public static Channel GetOtherChannel(this Channel channel)
        {
            switch (channel)
            {
                case Channel.Ch1:
                    return Channel.Ch2;

                case Channel.Ch2:
                    return Channel.Ch1;

                default:
                    throw new System.ArgumentOutOfRangeException("channel");
            }
        }

        /// <summary>
        /// Swaps Left and Right. Left_and_Right and any other value give Left_and_Right, so a
        /// both-sides routing stays both-sided.
        /// </summary>
        public static RoutingSelection GetOtherRoutingSide(this RoutingSelection routingSelection)
        {
            switch (routingSelection)
            {
                case RoutingSelection.Left:
                    return RoutingSelection.Right;

                case RoutingSelection.Right:
                    return RoutingSelection.Left;

                default:
                    return RoutingSelection.Left_and_Right;
            }
        }

        /// <summary>
        /// Opposite ear of an output: left outputs give Right, right outputs give Left, binaural
        /// outputs give Both, and everything else gives None. ChangeSide feeds this result into
        /// ChangeToSide.
        /// </summary>
        public static EarStates GetOtherSide(TSignalOutput signalOutput)
        {
            if (IsLeft(signalOutput))
            {
                return EarStates.Right;
            }
            else
            {
                if (IsRight(signalOutput))
                {
                    return EarStates.Left;
                }
                else
                {
                    if (IsBinaural(signalOutput))
                    {
                        return EarStates.Both;
                    }
                    else
                    {
                        return EarStates.None;
                    }
                }
            }
        }

        /// <summary>
        /// Groups outputs into transducer selections by family. Unlisted outputs such as NoOutput
        /// default to Phone, so the result alone cannot tell a missing output from a phone.
        /// </summary>
        public static TransducerSelection GetTransducer(this TSignalOutput signalOutput)
        {
            switch (signalOutput)
            {
                case TSignalOutput.InsertBinaural:
                case TSignalOutput.InsertLeft:
                case TSignalOutput.InsertRight:
                case TSignalOutput.InsertEarbud:
                    return TransducerSelection.InsertPhone;

                case TSignalOutput.PhoneBinaural:
                case TSignalOutput.PhoneLeft:
                case TSignalOutput.PhoneRight:
                case TSignalOutput.AcEarbud:
                    return TransducerSelection.Phone;

                case TSignalOutput.Hf_Binaural:
                case TSignalOutput.Hf_Left:
                case TSignalOutput.Hf_Right:
                case TSignalOutput.Hf_Earbud:
                    return TransducerSelection.HF_Phone;

                case TSignalOutput.BcBinaural:
                case TSignalOutput.BcLeft:
                case TSignalOutput.BcRight:
                case TSignalOutput.BOA:
                    return TransducerSelection.BoneConductor;

                case TSignalOutput.Binaural:
                case TSignalOutput.SfLeft:
                case TSignalOutput.SfRight:
                case TSignalOutput.FreeField:
                    return TransducerSelection.SoundField;

                default:
                    return TransducerSelection.Phone;
            }
        }

        /// <summary>
        /// Transducer of the output chosen by GetStimulusOutput. Under multi-speaker that output is
        /// always a sound field one, which gives SoundField.
        /// </summary>
        public static TransducerSelection GetTransducerViaStimulusOutput(this IMeasCond measCond)
        {
            return GetTransducer(GetStimulusOutput(measCond));
        }

        /// <summary>
        /// Only the listed types get explicit groups; every other type, e.g. InsertFoamTip or
        /// Insert_ER3C, falls to Phone. The public IMeasCond overload further down maps those two
        /// types to InsertPhone instead.
        /// </summary>
        private static TransducerSelection GetTransducer(TTransType transType)
        {
            switch (transType)
            {
                case TTransType.ForeheadBcl:
                case TTransType.MasToidBone:
                case TTransType.VibrationBinaural:
                case TTransType.Andy:
                    return TransducerSelection.BoneConductor;

                case TTransType.InsertPhone:
                case TTransType.Hfs:
                    return TransducerSelection.InsertPhone;

                case TTransType.HighFrequencyHeadphone:
                case TTransType.CircumAural:
                case TTransType.PhonePlusHF:
                    return TransducerSelection.HF_Phone;

                case TTransType.Phone:
                case TTransType.SupraAural:
                    return TransducerSelection.Phone;

                default:
                    return TransducerSelection.Phone;
            }
        }

        /// <summary>
        /// Keeps an output's family and sets its side. Left and Right pick the family's left or
        /// right output, and any other side (Both, None, Primary) picks the binaural one. Earbud
        /// and BOA inputs come back as their family's regular member, e.g. AcEarbud with Left gives
        /// PhoneLeft and BOA with Both gives BcBinaural.
        /// </summary>
        public static TSignalOutput ChangeToSide(this TSignalOutput signalOutput, EarStates side)
        {
            switch (signalOutput)
            {
                // Phone
                case TSignalOutput.PhoneBinaural:
                    switch (side)
                    {
                        case EarStates.Left: return TSignalOutput.PhoneLeft;
                        case EarStates.Right: return TSignalOutput.PhoneRight;
                        default: return TSignalOutput.PhoneBinaural;
                    }

                case TSignalOutput.PhoneLeft:
                    switch (side)
                    {
                        case EarStates.Left: return TSignalOutput.PhoneLeft;
                        case EarStates.Right: return TSignalOutput.PhoneRight;
                        default: return TSignalOutput.PhoneBinaural;
                    }

                case TSignalOutput.PhoneRight:
                    switch (side)
                    {
                        case EarStates.Left: return TSignalOutput.PhoneLeft;
                        case EarStates.Right: return TSignalOutput.PhoneRight;
                        default: return TSignalOutput.PhoneBinaural;
                    }

                case TSignalOutput.AcEarbud:
                    switch (side)
                    {
                        case EarStates.Left: return TSignalOutput.PhoneLeft;
                        case EarStates.Right: return TSignalOutput.PhoneRight;
                        default: return TSignalOutput.PhoneBinaural;
                    }

                // Hf_Phone
                case TSignalOutput.Hf_Binaural:
                    switch (side)
                    {
                        case EarStates.Left: return TSignalOutput.Hf_Left;
                        case EarStates.Right: return TSignalOutput.Hf_Right;
                        default: return TSignalOutput.Hf_Binaural;
                    }

                case TSignalOutput.Hf_Left:
                    switch (side)
                    {
                        case EarStates.Left: return TSignalOutput.Hf_Left;
                        case EarStates.Right: return TSignalOutput.Hf_Right;
                        default: return TSignalOutput.Hf_Binaural;
                    }

                case TSignalOutput.Hf_Right:
                    switch (side)
                    {
                        case EarStates.Left: return TSignalOutput.Hf_Left;
                        case EarStates.Right: return TSignalOutput.Hf_Right;
                        default: return TSignalOutput.Hf_Binaural;
                    }

                case TSignalOutput.Hf_Earbud:
                    switch (side)
                    {
                        case EarStates.Left: return TSignalOutput.Hf_Left;
                        case EarStates.Right: return TSignalOutput.Hf_Right;
                        default: return TSignalOutput.Hf_Binaural;
                    }

                // BC
                case TSignalOutput.BcBinaural:
                    switch (side)
                    {
                        case EarStates.Left: return TSignalOutput.BcLeft;
                        case EarStates.Right: return TSignalOutput.BcRight;
                        default: return TSignalOutput.BcBinaural;
                    }

                case TSignalOutput.BcLeft:
                    switch (side)
                    {
                        case EarStates.Left: return TSignalOutput.BcLeft;
                        case EarStates.Right: return TSignalOutput.BcRight;
                        default: return TSignalOutput.BcBinaural;
                    }

                case TSignalOutput.BcRight:
                    switch (side)
                    {
                        case EarStates.Left: return TSignalOutput.BcLeft;
                        case EarStates.Right: return TSignalOutput.BcRight;
                        default: return TSignalOutput.BcBinaural;
                    }

                case TSignalOutput.BOA:
                    switch (side)
                    {
                        case EarStates.Left: return TSignalOutput.BcLeft;
                        case EarStates.Right: return TSignalOutput.BcRight;
                        default: return TSignalOutput.BcBinaural;
                    }

                // SF
                case TSignalOutput.Binaural:
                    switch (side)
                    {
                        case EarStates.Left: return TSignalOutput.SfLeft;
                        case EarStates.Right: return TSignalOutput.SfRight;
                        default: return TSignalOutput.Binaural;
                    }

                case TSignalOutput.SfLeft:
                    switch (side)
                    {
                        case EarStates.Left: return TSignalOutput.SfLeft;
                        case EarStates.Right: return TSignalOutput.SfRight;
                        default: return TSignalOutput.Binaural;
                    }

                case TSignalOutput.SfRight:
                    switch (side)
                    {
                        case EarStates.Left: return TSignalOutput.SfLeft;
                        case EarStates.Right: return TSignalOutput.SfRight;
                        default: return TSignalOutput.Binaural;
                    }

                case TSignalOutput.FreeField:
                    switch (side)
                    {
                        case EarStates.Left: return TSignalOutput.SfLeft;
                        case EarStates.Right: return TSignalOutput.SfRight;
                        default: return TSignalOutput.Binaural;
                    }

                // Insert
                case TSignalOutput.InsertBinaural:
                    switch (side)
                    {
                        case EarStates.Left: return TSignalOutput.InsertLeft;
                        case EarStates.Right: return TSignalOutput.InsertRight;
                        default: return TSignalOutput.InsertBinaural;
                    }

                case TSignalOutput.InsertLeft:
                    switch (side)
                    {
                        case EarStates.Left: return TSignalOutput.InsertLeft;
                        case EarStates.Right: return TSignalOutput.InsertRight;
                        default: return TSignalOutput.InsertBinaural;
                    }

                case TSignalOutput.InsertRight:
                    switch (side)
                    {
                        case EarStates.Left: return TSignalOutput.InsertLeft;
                        case EarStates.Right: return TSignalOutput.InsertRight;
                        default: return TSignalOutput.InsertBinaural;
                    }

                case TSignalOutput.InsertEarbud:
                    switch (side)
                    {
                        case EarStates.Left: return TSignalOutput.InsertLeft;
                        case EarStates.Right: return TSignalOutput.InsertRight;
                        default: return TSignalOutput.InsertBinaural;
                    }
            }

            // Reached only for outputs outside the five families, such as NoOutput, which are
            // returned unchanged whatever the side.
            return signalOutput;
        }

        /// <summary>
        /// Scans channel 1 and then channel 2 for InputUsb2Stimulus or InputUsb1Stimulus and
        /// returns the first match, so channel 1 wins when both stream. USB inputs 3 and 4 and
        /// InputStimulus are not recognised here and give Unknown.
        /// </summary>
        public static TSignalType ExtractStreamingSignalType(this IMeasCond measCond)
        {
            if (measCond.SignalType1 == TSignalType.InputUsb2Stimulus || measCond.SignalType1 == TSignalType.InputUsb1Stimulus)
            {
                return measCond.SignalType1;
            }
            else
            {
                if (measCond.SignalType2 == TSignalType.InputUsb2Stimulus || measCond.SignalType2 == TSignalType.InputUsb1Stimulus)
                {
                    return measCond.SignalType2;
                }
            }

            return TSignalType.Unknown;
        }

        /// <summary>
        /// Every left, right and binaural output maps to its ear, while earbud outputs, BOA,
        /// FreeField and NoOutput map to Primary. GetSide returns None for those same outputs
        /// instead.
        /// </summary>
        public static EarStates SignalOutputToEar(TSignalOutput signalOutput)
        {
            switch (signalOutput)
            {
                case TSignalOutput.PhoneBinaural:
                    return EarStates.Both;

                case TSignalOutput.PhoneLeft:
                    return EarStates.Left;

                case TSignalOutput.PhoneRight:
                    return EarStates.Right;

                case TSignalOutput.Hf_Binaural:
                    return EarStates.Both;

                case TSignalOutput.Hf_Left:
                    return EarStates.Left;

                case TSignalOutput.Hf_Right:
                    return EarStates.Right;

                case TSignalOutput.BcLeft:
                    return EarStates.Left;

                case TSignalOutput.BcRight:
                    return EarStates.Right;

                case TSignalOutput.BcBinaural:
                    return EarStates.Both;

                case TSignalOutput.Binaural:
                    return EarStates.Both;

                case TSignalOutput.SfLeft:
                    return EarStates.Left;

                case TSignalOutput.SfRight:
                    return EarStates.Right;

                case TSignalOutput.InsertBinaural:
                    return EarStates.Both;

                case TSignalOutput.InsertLeft:
                    return EarStates.Left;

                case TSignalOutput.InsertRight:
                    return EarStates.Right;

                default:
                    return EarStates.Primary;
            }
        }

        /// <summary>
        /// Only SrtPhonemic and WRS get distinct threshold types. Mcl, Ucl, SNR and every other
        /// value become ThresholdManual.
        /// </summary>
        public static TSpeechThresholdType TSpeechThresholdTypeFromSpeechMeasurementType(SpeechMeasurementType measurementType)
        {
            switch (measurementType)
            {
                case SpeechMeasurementType.Mcl:
                    return TSpeechThresholdType.ThresholdManual;

                case SpeechMeasurementType.Ucl:
                    return TSpeechThresholdType.ThresholdManual;

                case SpeechMeasurementType.SrtPhonemic:
                    return TSpeechThresholdType.IndirectSrt;

                case SpeechMeasurementType.WRS:
                    return TSpeechThresholdType.DirectSrt;

                case SpeechMeasurementType.SNR:
                    return TSpeechThresholdType.ThresholdManual;

                default:
                    return TSpeechThresholdType.ThresholdManual;
            }
        }

        /// <summary>
        /// Inverse of the mapping above for its two distinct values only; ThresholdManual and
        /// anything else become Undefined. Mcl, Ucl and SNR therefore do not survive a round trip:
        /// Mcl becomes ThresholdManual and then Undefined.
        /// </summary>
        public static SpeechMeasurementType SpeechMeasurementTypeFromTSpeechThresholdType(TSpeechThresholdType measurementType)
        {
            switch (measurementType)
            {
                case TSpeechThresholdType.IndirectSrt:
                    return SpeechMeasurementType.SrtPhonemic;

                case TSpeechThresholdType.DirectSrt:
                    return SpeechMeasurementType.WRS;

                default:
                    return SpeechMeasurementType.Undefined;
            }
        }

        /// <summary>
        /// Returns a new MeasCond built from the interface, with every Hf left, right or binaural
        /// output on either channel replaced by the matching phone output, e.g. Hf_Left becomes
        /// PhoneLeft. Hf_Earbud and the transducer types stay as they are. The checks are
        /// independent, but each replacement leaves a non-Hf value, so at most one fires per
        /// channel.
        /// </summary>
        public static MeasCond CorrectAC2(IMeasCond iMeasCond)
        {
            MeasCond cond = new MeasCond(iMeasCond);

            if (cond.SignalOutput1 == TSignalOutput.Hf_Right)
            {
                cond.SignalOutput1 = TSignalOutput.PhoneRight;
            }

            if (cond.SignalOutput1 == TSignalOutput.Hf_Left)
            {
                cond.SignalOutput1 = TSignalOutput.PhoneLeft;
            }

            if (cond.SignalOutput1 == TSignalOutput.Hf_Binaural)
            {
                cond.SignalOutput1 = TSignalOutput.PhoneBinaural;
            }

            if (cond.SignalOutput2 == TSignalOutput.Hf_Right)
            {
                cond.SignalOutput2 = TSignalOutput.PhoneRight;
            }

            if (cond.SignalOutput2 == TSignalOutput.Hf_Left)
            {
                cond.SignalOutput2 = TSignalOutput.PhoneLeft;
            }

            if (cond.SignalOutput2 == TSignalOutput.Hf_Binaural)
            {
                cond.SignalOutput2 = TSignalOutput.PhoneBinaural;
            }
            return cond;
        }

        /// <summary>
        /// Outputs on the concrete MeasCond are nullable, and .Value throws
        /// InvalidOperationException when the selected output has no value. Ch1 reads output 1, and
        /// any other channel reads output 2.
        /// </summary>
        public static TSignalOutput GetSignalOutput(this MeasCond measCond, Channel ch)
        {
            return ch == Channel.Ch1 ? measCond.SignalOutput1.Value : measCond.SignalOutput2.Value;
        }

        /// <summary>
        /// Moves an output to the opposite ear within its family. SfLeft gives side Right and so
        /// becomes SfRight, and a binaural output gives Both and stays binaural. An output with no
        /// side, e.g. AcEarbud, gives None and so becomes PhoneBinaural.
        /// </summary>
        public static TSignalOutput ChangeSide(this TSignalOutput signalOutput)
        {
            return ChangeToSide(signalOutput, GetOtherSide(signalOutput));
        }

        /// <summary>
        /// Air conduction means any phone, Hf or insert output, earbud ones included. Bone, sound
        /// field and NoOutput are not air.
        /// </summary>
        public static bool IsAir(this TSignalOutput signalOutput)
        {
            return IsPhone(signalOutput) || IsInsert(signalOutput);
        }

        /// <summary>
        /// Nullable variant: a missing output counts as not air instead of throwing.
        /// </summary>
        public static bool IsAir(this TSignalOutput? signalOutput)
        {
            return signalOutput != null && (IsPhone(signalOutput.Value) || IsInsert(signalOutput.Value));
        }

        /// <summary>
        /// Needs an output in the phone group, which includes the Hf outputs, and one of three
        /// high-frequency transducer types. An insert output with an HF transducer type returns
        /// false.
        /// </summary>
        public static bool IsHfPone(TSignalOutput signalOutput, TTransType transType)
        {
            if (!IsPhone(signalOutput))
            {
                return false;
            }

            return (transType == TTransType.HighFrequencyHeadphone) ||
                   (transType == TTransType.PhonePlusHF) ||
                   (transType == TTransType.CircumAural);
        }

        /// <summary>
        /// The NoValue test runs first, so a cleared intensity skips the signal checks. Any other
        /// intensity, 0 included, defers to the condition-only overload.
        /// </summary>
        public static bool IsChannel1StimulusSignal(this IMeasCond meascond, short intensity1)
        {
            return intensity1 != NoValue && IsChannel1StimulusSignal(meascond);
        }

        /// <summary>
        /// Per-channel stimulus test with a fixed priority. Speech mode decides purely by
        /// IsChannelInputSpeechStimulus, so Ch1IsAllwaysStimulus does not apply there. Outside
        /// speech mode, Ch1IsAllwaysStimulus forces channel 1, and otherwise the stimulus type list
        /// decides.
        /// </summary>
        private static bool IsStimulusSignal(IMeasCond measCond, Channel channel, TSignalType signalType)
        {
            if (measCond.TestMode == AudiometerTestMode.Speech)
            {
                return IsChannelInputSpeechStimulus(measCond, channel);
            }

            if (channel == Channel.Ch1 && measCond.Ch1IsAllwaysStimulus)
            {
                return true;
            }

            return IsStimulusSignal(signalType);
        }

        /// <summary>
        /// Channel 1 carries stimulus when it has an output and a transducer and passes the
        /// stimulus test. Failing that, a multi-speaker condition needs neither output nor
        /// transducer and consults only the type list, which skips the speech-mode and
        /// always-stimulus rules.
        /// </summary>
        public static bool IsChannel1StimulusSignal(IMeasCond measCond)
        {
            bool isStimulusSignal = IsStimulusSignal(measCond, Channel.Ch1, measCond.SignalType1);
            if (((measCond.SignalOutput1 != TSignalOutput.NoOutput && measCond.TransType1 != TTransType.NoTransducer) && isStimulusSignal))
            {
                return true;
            }
            else
            {
                return measCond.UseMultiSpeaker && IsStimulusSignal(measCond.SignalType1);
            }
        }

        /// <summary>
        /// Dispatches on the channel; any value other than Ch1 checks channel 2.
        /// </summary>
        public static bool IsChannelStimulusSignal(Channel channel, IMeasCond measCond)
        {
            if (channel == Channel.Ch1)
            {
                return IsChannel1StimulusSignal(measCond);
            }
            else
            {
                return IsChannel2StimulusSignal(measCond);
            }
        }

        /// <summary>
        /// Channel 2 counterpart of the intensity overload: NoValue gives false, and otherwise the
        /// condition decides.
        /// </summary>
        public static bool IsChannel2StimulusSignal(this IMeasCond meascond, short intensity2)
        {
            return intensity2 != NoValue && IsChannel2StimulusSignal(meascond);
        }

        /// <summary>
        /// Returns the stimulus-2 text when channel 2 itself carries stimulus, and the masking text
        /// otherwise. Passing 0 as the intensity means the NoValue check never applies.
        /// </summary>
        public static string GetTextForMasking(this IMeasCond measCond, string maskingText, string stimulus2Text)
        {
            return IsChannel2StimulusSignal(measCond, 0) ? stimulus2Text : maskingText;
        }

        /// <summary>
        /// Input1 maps to input number 1 and every other source maps to 2.
        /// IsChannelInputSpeechStimulus compares this number with the channel's InputChannelNo.
        /// </summary>
        public static short SpeechStimulusSourceToInputNo(SpeechStimulusSource speechStimulusSource)
        {
            switch (speechStimulusSource)
            {
                case SpeechStimulusSource.Input1:
                    {
                        return 1;
                    }

                default:
                    {
                        return 2;
                    }
            }
        }

        /// <summary>
        /// Speech-mode stimulus test for one channel. PsdStimulus always counts, while speech and
        /// USB 1 or 2 inputs count only when the channel's input number equals the selected speech
        /// source. Example: SpeechStimulus on channel 2 with InputChannelNo2 = 2 and source Input1
        /// gives 1 != 2, so false; with any other source it is true. All other types give false.
        /// </summary>
        public static bool IsChannelInputSpeechStimulus(IMeasCond measCond, Channel outputCh)
        {
            TSignalType signalType = (outputCh == Channel.Ch1) ? measCond.SignalType1 : measCond.SignalType2;
            if (signalType == TSignalType.PsdStimulus)
            {
                return true;
            }

            if (signalType == TSignalType.SpeechStimulus
                || signalType == TSignalType.InputUsb2Stimulus || signalType == TSignalType.InputUsb1Stimulus)
            {
                short inputChannelNo = outputCh == Channel.Ch1 ? measCond.InputChannelNo1 : measCond.InputChannelNo2;

                return inputChannelNo == SpeechStimulusSourceToInputNo(measCond.SpeechStimulusSourceSelection);
            }

            return false;
        }

        /// <summary>
        /// Same rule as IsChannel1StimulusSignal, applied to channel 2's output, transducer and
        /// signal type. Ch1IsAllwaysStimulus never forces channel 2.
        /// </summary>
        public static bool IsChannel2StimulusSignal(IMeasCond measCond)
        {
            bool isStimulusSignal = IsStimulusSignal(measCond, Channel.Ch2, measCond.SignalType2);
            if ((((measCond.SignalOutput2 != TSignalOutput.NoOutput) && (measCond.TransType2 != TTransType.NoTransducer)) && isStimulusSignal))
            {
                return true;
            }
            else
            {
                return measCond.UseMultiSpeaker && IsStimulusSignal(measCond.SignalType2);
            }
        }

        /// <summary>
        /// Decides whether channel 1 carries masking noise. A forced-stimulus channel 1 is never
        /// noise, and neither is a NoValue intensity.
        /// </summary>
        public static bool IsChannel1Noise(this IMeasCond measCond, short intensity1)
        {
            if (measCond.Ch1IsAllwaysStimulus)
            {
                return false;
            }

            if (intensity1 == NoValue)
            {
                return false;
            }

            // In speech mode, any signal that is not the selected input speech can be noise, even
            // if it is not in the noise list. Other modes require a listed noise type.
            if (measCond.TestMode == AudiometerTestMode.Speech)
            {
                if (IsChannelInputSpeechStimulus(measCond, Channel.Ch1))
                {
                    return false;
                }
            }
            else
            {
                if (!IsNoiseSignal(measCond.SignalType1))
                {
                    return false;
                }
            }

            // && binds tighter than ||, so multi-speaker alone is enough; otherwise the channel
            // needs both an output and a transducer.
            return measCond.UseMultiSpeaker || (measCond.SignalOutput1 != TSignalOutput.NoOutput) && (measCond.TransType1 != TTransType.NoTransducer);
        }

        /// <summary>
        /// Channel 2 version of IsChannel1Noise. It has no always-stimulus check, because that flag
        /// concerns only channel 1.
        /// </summary>
        public static bool IsChannel2Noise(this IMeasCond measCond, short intensity2)
        {
            if (intensity2 == NoValue)
            {
                return false;
            }

            if (measCond.TestMode == AudiometerTestMode.Speech)
            {
                if (IsChannelInputSpeechStimulus(measCond, Channel.Ch2))
                {
                    return false;
                }
            }
            else
            {
                if (!IsNoiseSignal(measCond.SignalType2))
                {
                    return false;
                }
            }

            return measCond.UseMultiSpeaker || (measCond.SignalOutput2 != TSignalOutput.NoOutput) && (measCond.TransType2 != TTransType.NoTransducer);
        }

        /// <summary>
        /// Both channels need a known type that is a stimulus, a noise or Tone. Unknown is rejected
        /// up front because it would otherwise pass the stimulus and noise lists.
        /// </summary>
        public static bool IsValidSignalType(IMeasCond measCond)
        {
            if (measCond.SignalType1 == TSignalType.Unknown || measCond.SignalType2 == TSignalType.Unknown)
            {
                return false;
            }

            return (IsStimulusSignal(measCond.SignalType1) || IsNoiseSignal(measCond.SignalType1) || measCond.SignalType1 == TSignalType.Tone) &&
                   (IsStimulusSignal(measCond.SignalType2) || IsNoiseSignal(measCond.SignalType2) || measCond.SignalType2 == TSignalType.Tone);
        }

        /// <summary>
        /// A channel value of 1 reads output 1, and any other int reads output 2. An insert counts
        /// as mono only when InsertPhoneSelection is Monaural.
        /// </summary>
        public static bool IsMonoInsertTransducer(IMeasCond meascond, int channel)
        {
            return IsInsert(channel == 1 ? meascond.SignalOutput1 : meascond.SignalOutput2) && meascond.InsertPhoneSelection == InsertPhoneSelection.Monaural;
        }

        /// <summary>
        /// True when both outputs fall in the same transducer group regardless of side: insert,
        /// ordinary phone, Hf phone, bone or sound field. An ordinary phone paired with an Hf phone
        /// is not the same group.
        /// </summary>
        public static bool IsSameTransducer(IMeasCond meascond)
        {
            return IsSameOutputTypeOrBin(meascond);
        }

        private static bool IsSameOutputTypeOrBin(IMeasCond meascond)
        {
            if (IsInsert(meascond.SignalOutput1) && IsInsert(meascond.SignalOutput2))
            {
                return true;
            }

            if (IsPhone1(meascond.SignalOutput1) && IsPhone1(meascond.SignalOutput2))
            {
                return true;
            }

            if (IsPhone2(meascond.SignalOutput1) && IsPhone2(meascond.SignalOutput2))
            {
                return true;
            }

            if (IsBone(meascond.SignalOutput1) && IsBone(meascond.SignalOutput2))
            {
                return true;
            }

            if (IsFreeField(meascond.SignalOutput1) && IsFreeField(meascond.SignalOutput2))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Under multi-speaker, contralateral means the condition is saved as a single ear.
        /// Otherwise the two outputs must be on opposite sides, e.g. PhoneLeft with InsertRight,
        /// and binaural or side-less outputs never qualify.
        /// </summary>
        public static bool IsContralateralRouting(this IMeasCond measCond)
        {
            if (measCond.UseMultiSpeaker)
            {
                return (measCond.MultiSpeakerSaveAs == EarStates.Left || measCond.MultiSpeakerSaveAs == EarStates.Right);
            }
            else
            {
                return IsLeft(measCond.SignalOutput1) && IsRight(measCond.SignalOutput2)
                    || IsRight(measCond.SignalOutput1) && IsLeft(measCond.SignalOutput2);
            }
        }

        /// <summary>
        /// Outputs on the same side, or a binaural output on either channel. Unlike the
        /// contralateral test, this reads the outputs directly and ignores UseMultiSpeaker.
        /// </summary>
        public static bool IsIpsilateralRouting(this IMeasCond measCond)
        {
            if (IsLeft(measCond.SignalOutput1) && IsLeft(measCond.SignalOutput2)
                    || IsRight(measCond.SignalOutput1) && IsRight(measCond.SignalOutput2)
                    || IsBinaural(measCond.SignalOutput1)
                    || IsBinaural(measCond.SignalOutput2))
            {
                return true;
            }

            return false;
        }

        public static bool IsMaskingChannelReversed(IMeasurementSettings measurementSettings)
        {
            // Reads Channel1Reverse when the channel opposite the stimulus compares equal to 0,
            // and Channel2Reverse otherwise.
            return GetOtherChannel(GetStimulusChannel(measurementSettings.MeasCond)) == 0
                       ? measurementSettings.Channel1Reverse
                       : measurementSettings.Channel2Reverse;
        }

        /// <summary>
        /// Left outputs give Left and right outputs give Right; binaural, earbud and NoOutput
        /// values all give Left_and_Right.
        /// </summary>
        public static RoutingSelection GetRoutingSelection(this TSignalOutput signalOutput)
        {
            if (IsLeft(signalOutput))
            {
                return RoutingSelection.Left;
            }

            if (IsRight(signalOutput))
            {
                return RoutingSelection.Right;
            }

            return RoutingSelection.Left_and_Right;
        }

        /// <summary>
        /// Routing of the stimulus output. Multi-speaker conditions saved as Left or Right resolve
        /// through SfLeft or SfRight, and those saved as Both resolve through Binaural to
        /// Left_and_Right.
        /// </summary>
        public static RoutingSelection GetRoutingSelection(this IMeasCond measCond)
        {
            return GetRoutingSelection(GetStimulusOutput(measCond));
        }

        /// <summary>
        /// Same classification as GetOtherSide without the swap: Left, Right, Both or None.
        /// </summary>
        public static EarStates GetSide(this TSignalOutput signalOutput)
        {
            if (IsLeft(signalOutput))
            {
                return EarStates.Left;
            }
            else
            {
                if (IsRight(signalOutput))
                {
                    return EarStates.Right;
                }
                else
                {
                    if (IsBinaural(signalOutput))
                    {
                        return EarStates.Both;
                    }
                    else
                    {
                        return EarStates.None;
                    }
                }
            }
        }

        /// <summary>
        /// Side of the stimulus output. Under multi-speaker, any save-as value other than Left or
        /// Both resolves to Right through SfRight.
        /// </summary>
        public static EarStates GetStimulusSide(IMeasCond measCond)
        {
            return GetSide(GetStimulusOutput(measCond));
        }

        /// <summary>
        /// Checks air first and then free field. Anything else, NoOutput included, is reported as
        /// Bone.
        /// </summary>
        public static AirBoneFreefield TSignalOutput2AirBoneFreefield(this TSignalOutput signalOutput)
        {
            if (IsAir(signalOutput))
            {
                return AirBoneFreefield.Air;
            }

            if (IsFreeField(signalOutput))
            {
                return AirBoneFreefield.Freefield;
            }

            return AirBoneFreefield.Bone;
        }

        /// <summary>
        /// Intensity-aware air test of the stimulus. Channel 1 is checked first, so when both
        /// channels carry stimulus, channel 1's output decides. Multi-speaker conditions and
        /// conditions with no stimulus channel give false.
        /// </summary>
        public static bool IsAir(IMeasCond measCond, short intensity1, short intensity2)
        {
            if (measCond.UseMultiSpeaker)
            {
                return false;
            }

            if (IsChannel1StimulusSignal(measCond, intensity1))
            {
                return IsAir(measCond.SignalOutput1);
            }
            else
            {
                if (IsChannel2StimulusSignal(measCond, intensity2))
                {
                    return IsAir(measCond.SignalOutput2);
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Same as the overload above without intensities, so NoValue cannot rule a channel out.
        /// </summary>
        public static bool IsAir(this IMeasCond measCond)
        {
            if (measCond.UseMultiSpeaker)
            {
                return false;
            }

            if (IsChannel1StimulusSignal(measCond))
            {
                return IsAir(measCond.SignalOutput1);
            }
            else
            {
                if (IsChannel2StimulusSignal(measCond))
                {
                    return IsAir(measCond.SignalOutput2);
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Insert-only variant of IsAir, with the same channel-1-first order and multi-speaker
        /// rule.
        /// </summary>
        private static bool IsAirInsert(IMeasCond measCond, short intensity1, short intensity2)
        {
            if (measCond.UseMultiSpeaker)
            {
                return false;
            }

            if (IsChannel1StimulusSignal(measCond, intensity1))
            {
                return IsInsert(measCond.SignalOutput1);
            }
            else
            {
                if (IsChannel2StimulusSignal(measCond, intensity2))
                {
                    return IsInsert(measCond.SignalOutput2);
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Bone test of the stimulus output, with the same channel order and multi-speaker rule as
        /// IsAir.
        /// </summary>
        public static bool IsBone(IMeasCond measCond, short intensity1, short intensity2)
        {
            if (measCond.UseMultiSpeaker)
            {
                return false;
            }

            if (IsChannel1StimulusSignal(measCond, intensity1))
            {
                return IsBone(measCond.SignalOutput1);
            }
            else
            {
                if (IsChannel2StimulusSignal(measCond, intensity2))
                {
                    return IsBone(measCond.SignalOutput2);
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Condition-only bone test, used by GetValidEarStates_ManualEntry after IsAir.
        /// </summary>
        public static bool IsBone(IMeasCond measCond)
        {
            if (measCond.UseMultiSpeaker)
            {
                return false;
            }

            if (IsChannel1StimulusSignal(measCond))
            {
                return IsBone(measCond.SignalOutput1);
            }
            else
            {
                if (IsChannel2StimulusSignal(measCond))
                {
                    return IsBone(measCond.SignalOutput2);
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Unlike IsBone, this reads GetStimulusOutput, which follows GetStimulusChannel. When
        /// neither channel carries stimulus, it still checks channel 1's output.
        /// </summary>
        public static bool IsStimulusChannelBone(IMeasCond measCond)
        {
            if (measCond.UseMultiSpeaker)
            {
                return false;
            }

            return IsBone(GetStimulusOutput(measCond));
        }

        /// <summary>
        /// Classifies the stimulus as AC, BC or SF. SF is also the fallback when neither channel
        /// carries stimulus, and for multi-speaker conditions, where IsAir and IsBone both return
        /// false.
        /// </summary>
        public static TransducerGroup GetTransducerGroup(IMeasCond measCond, short intensity1, short intensity2)
        {
            if (IsAir(measCond, intensity1, intensity2))
            {
                return TransducerGroup.AC;
            }

            if (IsBone(measCond, intensity1, intensity2))
            {
                return TransducerGroup.BC;
            }

            return TransducerGroup.SF;
        }

        /// <summary>
        /// Multi-speaker conditions always count as free field here. Otherwise the first stimulus
        /// channel's output decides, and no stimulus gives false.
        /// </summary>
        public static bool IsFreeField(this IMeasCond measCond, short intensity1, short intensity2)
        {
            if (measCond.UseMultiSpeaker)
            {
                return true;
            }

            if (IsChannel1StimulusSignal(measCond, intensity1))
            {
                return IsFreeField(measCond.SignalOutput1);
            }
            else
            {
                if (IsChannel2StimulusSignal(measCond, intensity2))
                {
                    return IsFreeField(measCond.SignalOutput2);
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Condition-only version, used by IsFrontBackActive and GetValidEarStates_ManualEntry.
        /// </summary>
        public static bool IsFreeField(this IMeasCond measCond)
        {
            if (measCond.UseMultiSpeaker)
            {
                return true;
            }

            if (IsChannel1StimulusSignal(measCond))
            {
                return IsFreeField(measCond.SignalOutput1);
            }
            else
            {
                if (IsChannel2StimulusSignal(measCond))
                {
                    return IsFreeField(measCond.SignalOutput2);
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Takes the opposite multi-speaker rule to IsFreeField: a multi-speaker condition returns
        /// false here. Otherwise it checks the GetStimulusChannel output, which defaults to channel
        /// 1.
        /// </summary>
        public static bool IsStimulusChannelFreeField(this IMeasCond measCond)
        {
            if (measCond.UseMultiSpeaker)
            {
                return false;
            }

            return IsFreeField(GetStimulusOutput(measCond));
        }

        /// <summary>
        /// Bone outputs are always mono, and inserts are mono only when the monaural insert
        /// selection is set. A channel of 1 means output 1, and any other int means output 2.
        /// </summary>
        public static bool IsMonoTransducer(IMeasCond meascond, int channel)
        {
            return IsBone(channel == 1 ? meascond.SignalOutput1 : meascond.SignalOutput2)
                || IsMonoInsertTransducer(meascond, channel);
        }

        /// <summary>
        /// Tone-point overload that passes on the point's Intensity1 and Intensity2.
        /// </summary>
        public static bool IsMasking(IMeasCond measCond, ITonePoint tonePoint)
        {
            return IsMasking(measCond, tonePoint.Intensity1, tonePoint.Intensity2);
        }

        /// <summary>
        /// Masking means exactly one channel carries noise; both noisy or neither gives false.
        /// Example: channel 1 a stimulus at 40 and channel 2 a listed noise at 50 gives true.
        /// Setting Intensity2 to NoValue makes channel 2 not noise, so the result becomes false.
        /// </summary>
        public static bool IsMasking(IMeasCond measCond, short intensity1, short intensity2)
        {
            bool bNoise1 = IsChannel1Noise(measCond, intensity1);
            bool bNoise2 = IsChannel2Noise(measCond, intensity2);

            if (bNoise1 && bNoise2)
            {
                return false;
            }

            return bNoise1 || bNoise2;
        }

        public static bool IsIpsilateral(IMeasCond measCond, ITonePoint tonePoint)
        {
            return IsIpsilateral(measCond, tonePoint.Intensity1, tonePoint.Intensity2);
        }

        /// <summary>
        /// Returns false when both channels carry stimulus or when either output is binaural.
        /// Otherwise it returns true, even if neither channel carries stimulus.
        /// </summary>
        public static bool Is1ChannelMonaural(this IMeasCond meascond, ITonePoint tonePoint)
        {
            bool c = IsChannel1StimulusSignal(meascond, tonePoint.Intensity1);
            bool b = IsChannel2StimulusSignal(meascond, tonePoint.Intensity2);

            if (c && b)
            {
                return false;
            }

            if (meascond.SignalOutput1 == TSignalOutput.PhoneBinaural
                || meascond.SignalOutput1 == TSignalOutput.Hf_Binaural
                || meascond.SignalOutput1 == TSignalOutput.BcBinaural
                || meascond.SignalOutput1 == TSignalOutput.Binaural
                || meascond.SignalOutput1 == TSignalOutput.InsertBinaural)
            {
                return false;
            }

            if (meascond.SignalOutput2 == TSignalOutput.PhoneBinaural
                || meascond.SignalOutput2 == TSignalOutput.Hf_Binaural
                || meascond.SignalOutput2 == TSignalOutput.BcBinaural
                || meascond.SignalOutput2 == TSignalOutput.Binaural
                || meascond.SignalOutput2 == TSignalOutput.InsertBinaural)
            {
                return false;
            }

            return true;
        }

        public static bool Is1ChannelBinaural(this IMeasCond meascond, short intensity1, short intensity2)
        {
            // Both channels play one stimulus type from one input, on the two sides of one output
            // family, at one real intensity and with one transducer type. Example: SpeechStimulus
            // on PhoneLeft and PhoneRight, intensity 40 on both, TransType Phone, counts as one
            // binaural channel.
            if (meascond.SignalType1 == meascond.SignalType2
                && meascond.InputChannelNo1 == meascond.InputChannelNo2
                && IsStimulusSignal(meascond.SignalType1)
                && IsSameOutputType(meascond)
                && intensity1 == intensity2
                && intensity1 != NoValue
                && meascond.TransType1 == meascond.TransType2
                && meascond.TransType1 != TTransType.NoTransducer)
            {
                return true;
            }

            // Otherwise, two independent stimulus channels are not a single binaural channel.
            if (IsChannel2StimulusSignal(meascond, intensity2) && IsChannel1StimulusSignal(meascond, intensity1))
            {
                return false;
            }

            // A remaining single stimulus channel is binaural when either output is a binaural
            // one.
            if (meascond.SignalOutput1 == TSignalOutput.PhoneBinaural
                || meascond.SignalOutput1 == TSignalOutput.Hf_Binaural
                || meascond.SignalOutput1 == TSignalOutput.BcBinaural
                || meascond.SignalOutput1 == TSignalOutput.Binaural
                || meascond.SignalOutput1 == TSignalOutput.InsertBinaural)
            {
                return true;
            }

            if (meascond.SignalOutput2 == TSignalOutput.PhoneBinaural
                || meascond.SignalOutput2 == TSignalOutput.Hf_Binaural
                || meascond.SignalOutput2 == TSignalOutput.BcBinaural
                || meascond.SignalOutput2 == TSignalOutput.Binaural
                || meascond.SignalOutput2 == TSignalOutput.InsertBinaural)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Finds the noise channel, channel 1 first, and returns its output. Under multi-speaker
        /// the speaker selection flags decide: a selection with the FrontLeft bit set gives SfLeft,
        /// and any other gives SfRight. With no noise channel it returns NoOutput.
        /// </summary>
        public static TSignalOutput GetMaskingOutput(IMeasCond measCond, ITonePoint tonePoint)
        {
            if (IsChannel1Noise(measCond, tonePoint.Intensity1))
            {
                if (!measCond.UseMultiSpeaker)
                {
                    return measCond.SignalOutput1;
                }
                else
                {
                    if ((measCond.SpeakerSelection1 & SpeakerSelection.FrontLeft) != SpeakerSelection.FrontLeft)
                    {
                        return TSignalOutput.SfRight;
                    }
                    else
                    {
                        return TSignalOutput.SfLeft;
                    }
                }
            }
            else
            {
                if (IsChannel2Noise(measCond, tonePoint.Intensity2))
                {
                    if (!measCond.UseMultiSpeaker)
                    {
                        return measCond.SignalOutput2;
                    }
                    else
                    {

                        if ((measCond.SpeakerSelection2 & SpeakerSelection.FrontLeft) != SpeakerSelection.FrontLeft)
                        {
                            return TSignalOutput.SfRight;
                        }
                        else
                        {
                            return TSignalOutput.SfLeft;
                        }
                    }
                }
                else
                {
                    return TSignalOutput.NoOutput;
                }
            }
        }

        /// <summary>
        /// Condition-only variant. It returns the output of the channel opposite GetStimulusChannel
        /// without checking that this channel carries noise, and applies the same FrontLeft flag
        /// rule under multi-speaker.
        /// </summary>
        public static TSignalOutput GetMaskingOutput(IMeasCond measCond)
        {
            if (GetStimulusChannel(measCond) == Channel.Ch1)
            {
                if (!measCond.UseMultiSpeaker)
                {
                    return measCond.SignalOutput2;
                }
                else
                {
                    if ((measCond.SpeakerSelection2 & SpeakerSelection.FrontLeft) != SpeakerSelection.FrontLeft)
                    {
                        return TSignalOutput.SfRight;
                    }
                    else
                    {
                        return TSignalOutput.SfLeft;
                    }
                }
            }
            else
            {
                if (!measCond.UseMultiSpeaker)
                {
                    return measCond.SignalOutput1;
                }
                else
                {
                    if ((measCond.SpeakerSelection1 & SpeakerSelection.FrontLeft) != SpeakerSelection.FrontLeft)
                    {
                        return TSignalOutput.SfRight;
                    }
                    else
                    {
                        return TSignalOutput.SfLeft;
                    }
                }
            }
        }

        /// <summary>
        /// Central channel choice behind most side, output and masking helpers. ABLB forces Ch2 and
        /// SISI forces Ch1, with ABLB checked first. Otherwise the result is Ch2 only when channel
        /// 1 is not a stimulus and channel 2 is; both-stimulus and neither-stimulus cases give Ch1.
        /// </summary>
        public static Channel GetStimulusChannel(this IMeasCond measCond)
        {
            if (measCond.IsABLB)
            {
                return Channel.Ch2;
            }
            else
            {
                if (measCond.IsSisi)
                {
                    return Channel.Ch1;
                }
                else
                {
                    if (!IsChannel1StimulusSignal(measCond) && IsChannel2StimulusSignal(measCond))
                    {
                        return Channel.Ch2;
                    }
                    else
                    {
                        return Channel.Ch1;
                    }
                }
            }
        }

        /// <summary>
        /// Takes the family from the first output and the side from the second, e.g. InsertLeft
        /// with PhoneRight gives InsertRight. A side provider with no side gives None, which
        /// ChangeToSide turns into the binaural member.
        /// </summary>
        public static TSignalOutput MergeSignalAndSide(TSignalOutput signalProvider, TSignalOutput sideProvider)
        {
            EarStates ear = GetSide(sideProvider);

            return ChangeToSide(signalProvider, ear);
        }

        /// <summary>
        /// Tells if we need to set up front/back settings
        /// </summary>
        public static bool IsFrontBackActive(IMeasurementSettings measurementSettings)
        {
            // Only these four audiometer values can enable front/back. For them, the condition
            // needs FrontBackSpeaker, speech and free field, and every multi-speaker condition
            // meets the free-field test through IsFreeField.
            if (measurementSettings.Audiometer == Audiometers.T2Demo
                || measurementSettings.Audiometer == Audiometers.Sparc
                || measurementSettings.Audiometer == Audiometers.Dragonfly
                || measurementSettings.Audiometer == Audiometers.DragonflyDemo)
            {
                return measurementSettings.MeasCond.FrontBackSpeaker && measurementSettings.MeasCond.IsSpeech && IsFreeField(measurementSettings.MeasCond);
            }

            return false;
        }

        /// <summary>
        /// Builds a new TonePoint from the settings' point. When IsMaskingOn reports masking off,
        /// its Intensity2 is set to NoValue, so later intensity-based checks treat that channel as
        /// absent. Nothing is written back to the settings.
        /// </summary>
        public static TonePoint UpdateMasking(IMeasurementSettings iMeasurementSettings)
        {
            TonePoint TonePoint = new TonePoint(iMeasurementSettings.TonePoint);

            if (!IsMaskingOn(iMeasurementSettings))
            {
                TonePoint.Intensity2 = NoValue;
            }

            return TonePoint;
        }

        /// <summary>
        /// Side of the stimulus output when not multi-speaker; under multi-speaker it uses
        /// MultiSpeakerSaveAs. A binaural or side-less stimulus is neither left nor right.
        /// </summary>
        public static bool IsLeft(this IMeasCond measCond)
        {
            if (!measCond.UseMultiSpeaker)
            {
                return IsLeft(GetStimulusChannel(measCond) == Channel.Ch1 ? measCond.SignalOutput1 : measCond.SignalOutput2);
            }
            else
            {
                return measCond.MultiSpeakerSaveAs == EarStates.Left;
            }
        }

        public static bool IsRight(this IMeasCond measCond)
        {
            if (!measCond.UseMultiSpeaker)
            {
                return IsRight(GetStimulusChannel(measCond) == Channel.Ch1 ? measCond.SignalOutput1 : measCond.SignalOutput2);
            }
            else
            {
                return measCond.MultiSpeakerSaveAs == EarStates.Right;
            }
        }

        // a binaural presentation over the outputs themselves, not a sound field multi-speaker one (423 speech validation)
        public static bool IsTrueBinaural(this IMeasCond measCond)
        {
            return !measCond.UseMultiSpeaker && IsBinaural(measCond);
        }

        /// <summary>
        /// True for a binaural stimulus output, or for a multi-speaker condition saved as Both.
        /// IsTrueBinaural excludes the second case.
        /// </summary>
        public static bool IsBinaural(IMeasCond measCond)
        {
            if (!measCond.UseMultiSpeaker)
            {
                return IsBinaural(GetStimulusChannel(measCond) == Channel.Ch1 ? measCond.SignalOutput1 : measCond.SignalOutput2);
            }
            else
            {
                return measCond.MultiSpeakerSaveAs == EarStates.Both;
            }
        }

        /// <summary>
        /// Masking needs a speech or tone condition. Speech uses the speech point's intensities and
        /// tone uses the tone point's, and IsMasking must find exactly one noise channel. Any other
        /// condition is not set up.
        /// </summary>
        private static bool IsMaskingSetup(IMeasurementSettings measurementSettings)
        {
            if (measurementSettings.MeasCond.IsSpeech)
            {
                if (!IsMasking(measurementSettings.MeasCond, measurementSettings.SpeechPoint.Intensity1, measurementSettings.SpeechPoint.Intensity2))
                {
                    return false;
                }
            }
            else if (measurementSettings.MeasCond.IsTone)
            {
                if (!IsMasking(measurementSettings.MeasCond, measurementSettings.TonePoint.Intensity1, measurementSettings.TonePoint.Intensity2))
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        // masking set up by the condition alone (059 speech symbols): the channel opposite
        // the stimulus carries noise at any set level
        public static bool IsMaskingOn(this IMeasCond measCond)
        {
            Channel maskingChannel = GetOtherChannel(GetStimulusChannel(measCond));
            return maskingChannel == Channel.Ch1 ? IsChannel1Noise(measCond, 0) : IsChannel2Noise(measCond, 0);
        }

        /// <summary>
        /// Masking is on only when the setup has one noise channel and the channel opposite the
        /// stimulus is switched on per IsChannelOn, StimLock and reverse flags included.
        /// </summary>
        public static bool IsMaskingOn(this IMeasurementSettings measurementSettings)
        {
            if (!IsMaskingSetup(measurementSettings))
            {
                return false;
            }

            return IsMaskingChannelOn(measurementSettings);
        }

        public static bool IsMaskingChannelOn(IMeasurementSettings measurementSettings)
        {
            Channel stimulusChannel = GetStimulusChannel(measurementSettings.MeasCond);

            return MeasCondHelper.IsChannelOn(measurementSettings, GetOtherChannel(stimulusChannel));
        }

        /// <summary>
        /// Ipsilateral masking: ipsilateral routing plus exactly one noise channel, the same XOR
        /// rule as IsMasking.
        /// </summary>
        public static bool IsIpsilateral(IMeasCond measCond, short intensity1, short intensity2)
        {
            if (!IsIpsilateralRouting(measCond))
            {
                return false;
            }

            if (IsChannel1Noise(measCond, intensity1) && IsChannel2Noise(measCond, intensity2))
            {
                return false;
            }

            return IsChannel1Noise(measCond, intensity1) || IsChannel2Noise(measCond, intensity2);
        }

        /// <summary>
        /// Two-channel presentation: both channels carry stimulus at real intensities, and
        /// Is1ChannelBinaural does not merge them into one binaural channel.
        /// </summary>
        private static bool Is2Channel(IMeasCond meascond, short intensity1, short intensity2)
        {
            if (IsChannel1StimulusSignal(meascond, intensity1))
            {
                if (IsChannel2StimulusSignal(meascond, intensity2))
                {
                    if (!Is1ChannelBinaural(meascond, intensity1, intensity2))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Side of the stimulus. Under multi-speaker it returns MultiSpeakerSaveAs unchanged, so
        /// the result can be any EarStates value.
        /// </summary>
        public static EarStates GetSide(this IMeasCond measCond)
        {
            Channel channel = GetStimulusChannel(measCond);

            if (!measCond.UseMultiSpeaker)
            {
                return GetSide(channel == Channel.Ch1 ? measCond.SignalOutput1 : measCond.SignalOutput2);
            }
            else
            {
                return measCond.MultiSpeakerSaveAs;
            }
        }

        /// <summary>
        /// Same as GetSide(IMeasCond), but the caller supplies the channel instead of
        /// GetStimulusChannel.
        /// </summary>
        public static EarStates GetSide(IMeasCond measCond, Channel stimulusChannel)
        {
            if (!measCond.UseMultiSpeaker)
            {
                return GetSide(stimulusChannel == Channel.Ch1 ? measCond.SignalOutput1 : measCond.SignalOutput2);
            }
            else
            {
                return measCond.MultiSpeakerSaveAs;
            }
        }

        /// <summary>
        /// Side of the non-stimulus channel. Under multi-speaker, a side comes back only when both
        /// channels carry stimulus and the save-as value is Left or Right, in which case the
        /// opposite ear is returned; otherwise the result is None.
        /// </summary>
        public static EarStates GetOtherSide(IMeasCond measCond)
        {
            if (measCond.UseMultiSpeaker)
            {
                if (IsChannel1StimulusSignal(measCond) && IsChannel2StimulusSignal(measCond))
                {
                    if (measCond.MultiSpeakerSaveAs == EarStates.Left)
                    {
                        return EarStates.Right;
                    }
                    else if (measCond.MultiSpeakerSaveAs == EarStates.Right)
                    {
                        return EarStates.Left;
                    }
                }

                return EarStates.None;
            }
            else
            {
                return GetSide(GetStimulusChannel(measCond) == Channel.Ch1 ? measCond.SignalOutput2 : measCond.SignalOutput1);
            }
        }

        /// <summary>
        /// Stimulus output. Under multi-speaker it builds a sound field output from
        /// MultiSpeakerSaveAs: Left gives SfLeft, Both gives Binaural, and every other value, None
        /// included, gives SfRight.
        /// </summary>
        public static TSignalOutput GetStimulusOutput(this IMeasCond measCond)
        {
            if (!measCond.UseMultiSpeaker)
            {
                if (GetStimulusChannel(measCond) == Channel.Ch1)
                {
                    return measCond.SignalOutput1;
                }
                else
                {
                    return measCond.SignalOutput2;
                }
            }
            else
            {
                if (measCond.MultiSpeakerSaveAs == EarStates.Left)
                {
                    return TSignalOutput.SfLeft;
                }

                if (measCond.MultiSpeakerSaveAs == EarStates.Both)
                {
                    return TSignalOutput.Binaural;
                }

                return TSignalOutput.SfRight;
            }
        }

        /// <summary>
        /// Joins both transducer type names with " + ". Any exception while reading, such as a null
        /// settings object or MeasCond, is caught and null is returned.
        /// </summary>
        public static string GetTransDescr(IMeasurementSettings measurementSettings)
        {
            try
            {
                IMeasCond measCond = measurementSettings.MeasCond;

                return measCond.TransType1.ToString() + " + " + measCond.TransType2.ToString();
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Transducer type of the stimulus channel; under multi-speaker it returns Unknown.
        /// </summary>
        public static TTransType GetStimulusTransducer(this IMeasCond measCond)
        {
            if (measCond.UseMultiSpeaker)
            {
                return TTransType.Unknown;
            }

            return GetStimulusChannel(measCond) == Channel.Ch1 ? measCond.TransType1 : measCond.TransType2;
        }

        /// <summary>
        /// A null channel means the stimulus channel. Unlike the private TTransType overload, this
        /// one maps Insert_ER3C and InsertFoamTip to InsertPhone. Unlisted types, InsertEarbud
        /// included, fall to Phone.
        /// </summary>
        public static TransducerSelection GetTransducer(this IMeasCond meascond, Channel? channel = null)
        {
            if (channel == null)
            {
                channel = GetStimulusChannel(meascond);
            }

            TTransType transType = channel == Channel.Ch1 ? meascond.TransType1 : meascond.TransType2;

            switch (transType)
            {
                case TTransType.ForeheadBcl:
                case TTransType.MasToidBone:
                case TTransType.VibrationBinaural:
                case TTransType.Andy:
                    return TransducerSelection.BoneConductor;

                case TTransType.InsertPhone:
                case TTransType.Insert_ER3C:
                case TTransType.Hfs:
                case TTransType.InsertFoamTip:
                    return TransducerSelection.InsertPhone;

                case TTransType.HighFrequencyHeadphone:
                case TTransType.CircumAural:
                case TTransType.PhonePlusHF:
                    return TransducerSelection.HF_Phone;

                case TTransType.Phone:
                case TTransType.SupraAural:
                    return TransducerSelection.Phone;

                default:
                    return TransducerSelection.Phone;
            }
        }

        /// <summary>
        /// Signal type of the channel opposite the stimulus, whether or not that channel actually
        /// carries noise.
        /// </summary>
        public static TSignalType GetMaskingSignal(IMeasCond measCond)
        {
            if (GetStimulusChannel(measCond) == Channel.Ch1)
            {
                return measCond.SignalType2;
            }
            else
            {
                return measCond.SignalType1;
            }
        }

        /// <summary>
        /// Signal type of the GetStimulusChannel channel, which is channel 1 when neither channel
        /// is a stimulus.
        /// </summary>
        public static TSignalType GetStimulusSignal(this IMeasCond measCond)
        {
            if (GetStimulusChannel(measCond) == Channel.Ch1)
            {
                return measCond.SignalType1;
            }
            else
            {
                return measCond.SignalType2;
            }
        }

        /// <summary>
        /// Classifies the two outputs in a fixed order, so earlier tests shadow later ones.
        /// Example: PhoneLeft with BcRight are different transducers, and channel 2 is mono because
        /// bone is always mono, so both stereo tests fail. The pair is neither bone-and-bone nor
        /// bone-and-mono-insert, and reaches StereoAndBone because channel 1 is non-mono with bone
        /// on channel 2.
        /// </summary>
        public static TransducerCombination GetTransducerCombination(IMeasCond meascond)
        {
            // if NoOut channel2, than this is monaural
            if (meascond.SignalOutput2 == TSignalOutput.NoOutput)
            {
                return TransducerCombination.OneChannelSetup;
            }

            // same stereo transducers
            if (IsSameTransducer(meascond) && !IsMonoTransducer(meascond, 1))
            {
                return TransducerCombination.SameStereoTransducers;
            }

            // different stereo transducers
            if (!IsSameTransducer(meascond) && !IsMonoTransducer(meascond, 1) && !IsMonoTransducer(meascond, 2))
            {
                return TransducerCombination.DifferentStereoTransducers;
            }

            // monaural transducer combinations below
            // bone and bone
            if (IsBone(meascond.SignalOutput1) && IsBone(meascond.SignalOutput2))
            {
                return TransducerCombination.BoneAndBone;
            }

            // bone and mono 3AC
            if ((IsBone(meascond.SignalOutput1) && IsMonoInsertTransducer(meascond, 2))
                || IsBone(meascond.SignalOutput2) && IsMonoInsertTransducer(meascond, 1))
            {
                return TransducerCombination.BoneAndMonoInsert;
            }

            // mono 3AC and mono 3AC
            if (IsMonoInsertTransducer(meascond, 1) && IsMonoInsertTransducer(meascond, 2))
            {
                return TransducerCombination.MonoInsertAndMonoInsert;
            }

            // stereo and bone
            if ((!IsMonoTransducer(meascond, 1) && IsBone(meascond.SignalOutput2))
                || (!IsMonoTransducer(meascond, 2) && IsBone(meascond.SignalOutput1)))
            {
                return TransducerCombination.StereoAndBone;
            }

            // stereo and mono insert
            if ((!IsMonoTransducer(meascond, 1) && IsMonoInsertTransducer(meascond, 2))
                || (!IsMonoTransducer(meascond, 2) && IsMonoInsertTransducer(meascond, 1)))
            {
                return TransducerCombination.StereoAndMonoInsert;
            }

            return TransducerCombination.NotClassified;
        }

        public static bool IsOnSide(RightLeft side, IMeasCond measCond)
        {
            // RightLeft.Right checks the right side, and every other value checks the left.
            return side == RightLeft.Right ? IsRight(measCond) : IsLeft(measCond);
        }

        /// <summary>
        /// Whether the channel opposite the stimulus uses a binaural output; multi-speaker gives
        /// false.
        /// </summary>
        public static bool IsBinauralMasking(this IMeasCond measCond)
        {
            if (measCond.UseMultiSpeaker)
            {
                return false;
            }

            return IsBinaural(GetStimulusChannel(measCond) == Channel.Ch1 ? measCond.SignalOutput2 : measCond.SignalOutput1);
        }

        /// <summary>
        /// Multi-speaker conditions and the Left and Right routings are always valid, so only Both
        /// and other values reach the checks. For the four listed audiometers, such a routing is
        /// valid in speech mode or on a non-air output. Other audiometers defer to the transducer
        /// combination.
        /// </summary>
        public static bool IsRoutingValid(IMeasurementSettings measurementSettings, EarStates routing, Channel channel)
        {
            if (measurementSettings.MeasCond.UseMultiSpeaker || routing == EarStates.Left || routing == EarStates.Right)
            {
                return true;
            }

            TSignalOutput signalOutput = channel == 0 ? measurementSettings.MeasCond.SignalOutput1 : measurementSettings.MeasCond.SignalOutput2;

            if (measurementSettings.Audiometer == Audiometers.Sparc
                || measurementSettings.Audiometer == Audiometers.T2Demo
                || measurementSettings.Audiometer == Audiometers.Dragonfly
                || measurementSettings.Audiometer == Audiometers.DragonflyDemo)
            {
                return (measurementSettings.MeasCond.TestMode == AudiometerTestMode.Speech) || (!IsAir(signalOutput));
            }
            else
            {
                return IsRoutingValid(measurementSettings, signalOutput);
            }
        }

        /// <summary>
        /// Validity of a both-sides routing by transducer combination. Bone combinations allow it
        /// only on a bone output, same stereo transducers and one-channel setups always allow it,
        /// and every other combination never does.
        /// </summary>
        private static bool IsRoutingValid(IMeasurementSettings measurementSettings, TSignalOutput signalOutput)
        {
            switch (GetTransducerCombination(measurementSettings.MeasCond))
            {
                case TransducerCombination.StereoAndBone:
                case TransducerCombination.BoneAndBone:
                case TransducerCombination.BoneAndMonoInsert:
                    return IsBone(signalOutput);

                case TransducerCombination.DifferentStereoTransducers:
                    return false;

                case TransducerCombination.MonoInsertAndMonoInsert:
                    return false;

                case TransducerCombination.SameStereoTransducers:
                    return true;

                case TransducerCombination.StereoAndMonoInsert:
                    return false;

                case TransducerCombination.OneChannelSetup:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Two independent stimulus channels on the same side, both left or both right.
        /// </summary>
        public static bool Is2ChannelMonaural(this IMeasCond meascond, short intensity1, short intensity2)
        {
            return Is2Channel(meascond, intensity1, intensity2) && IsMixed(meascond);
        }

        /// <summary>
        /// Two independent stimulus channels not on the same side, e.g. on opposite sides or with
        /// any binaural output.
        /// </summary>
        public static bool Is2ChannelBinaural(this IMeasCond meascond, short intensity1, short intensity2)
        {
            return Is2Channel(meascond, intensity1, intensity2) && !IsMixed(meascond);
        }

        /// <summary>
        /// Manual entry. Air stimuli allow only the Left_and_Right flags, and bone or free-field
        /// stimuli also allow Both unless masking is on. When no test matches, e.g. with no
        /// stimulus channel, Both stays allowed. Multi-speaker conditions reach the free-field
        /// branch because IsFreeField returns true for them.
        /// </summary>
        private static EarStates GetValidEarStates_ManualEntry(IMeasurementSettings measurementSettings)
        {
            bool isBothAllowed = true;
            if (IsAir(measurementSettings.MeasCond))
            {
                isBothAllowed = false;
            }
            else if (IsBone(measurementSettings.MeasCond) || IsFreeField(measurementSettings.MeasCond))
            {
                isBothAllowed = !IsMaskingOn(measurementSettings);
            }

            if (isBothAllowed)
            {
                return EarStates.Left_and_Right | EarStates.Both;
            }
            else
            {
                return EarStates.Left_and_Right;
            }
        }

        /// <summary>
        /// Online entry collects each routing that IsRoutingValid accepts. Left and Right are
        /// always accepted, so only Both varies.
        /// </summary>
        private static EarStates GetValidEarStates_OnlineEntry(IMeasurementSettings measurementSettings)
        {
            EarStates earStates = EarStates.None;

            Channel channel = GetStimulusChannel(measurementSettings.MeasCond);

            if (IsRoutingValid(measurementSettings, EarStates.Both, channel))
            {
                earStates |= EarStates.Both;
            }

            if (IsRoutingValid(measurementSettings, EarStates.Left, channel))
            {
                earStates |= EarStates.Left;
            }

            if (IsRoutingValid(measurementSettings, EarStates.Right, channel))
            {
                earStates |= EarStates.Right;
            }

            return earStates;
        }

        /// <summary>
        /// Uses the online rules when isManualEntry is false and the manual rules otherwise.
        /// </summary>
        public static EarStates GetValidEarStates(IMeasurementSettings measurementSettings, bool isManualEntry)
        {
            if (!isManualEntry)
            {
                return GetValidEarStates_OnlineEntry(measurementSettings);
            }
            else
            {
                return GetValidEarStates_ManualEntry(measurementSettings);
            }
        }
    }
}
