/*
 * Translates audiometer measurement settings between the plug-in's MeasurementSettings model and
 * the CRemoteMeasSettings form, in both directions. The two forward methods build a
 * CRemoteMeasSettings, either from a full settings object or from a delta whose nullable fields
 * gate some assignments. The reverse method rebuilds MeasurementSettings and uses the previous
 * remote settings to decide whether each channel's signal output must be recomputed. Enum values
 * pass through TypeConverter.Convert. Signal sources, ear side and transducer go through the
 * mapping helpers at the bottom, which fold a signal type and an input channel number into one
 * RSignalType and split it back out. The class holds no state, and every method is static.
 */
using BriteMex.Data.Audiogram;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Kernel.RemoteAud.Types;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Logic;
using IMeasurementSettings = BriteMex.Plugin.Aud.IMeasurementSettings;
using RoutingSelection = BriteMex.Kernel.RemoteAud.Types.RoutingSelection;

namespace BriteMex.Kernel.RemoteAud
{
    internal class RmsHelper
    {
        /// <summary>
        /// Copies every field from the full settings. Each channel's source depends on both
        /// channels' signal types, because CB_STR becomes TEN_Masking when the other channel
        /// carries a tone-like stimulus (see SignalType2SRC). Side and transducer are both derived
        /// from the single SignalOutput value of each channel.
        /// </summary>
        internal static CRemoteMeasSettings MeasurementSettings2CRemoteMeasSettings(IMeasurementSettings iMS)
        {
            var res = new CRemoteMeasSettings
            {
                AudiometerTestMode = TypeConverter.Convert(iMS.MeasCond.TestMode),
                Audiometer = TypeConverter.Convert(iMS.Audiometer),
                ToneIntensity1 = iMS.TonePoint.Intensity1,
                ToneIntensity2 = iMS.TonePoint.Intensity2,
                ToneFreq = iMS.TonePoint.Freq1, // !!! both freqs the same, take first
                PointStatus = TypeConverter.Convert(iMS.TonePoint.Status),
                SpeechIntensity1 = iMS.SpeechPoint.Intensity1,
                SpeechIntensity2 = iMS.SpeechPoint.Intensity2,
                Ch1On = iMS.Channel1On,
                Ch2On = iMS.Channel2On,
                Ch1Reverse = iMS.Channel1Reverse,
                Ch2Reverse = iMS.Channel2Reverse,
                Ch1Src = SignalType2SRC(iMS.MeasCond.SignalType1, iMS.MeasCond.InputChannelNo1, iMS.MeasCond.SignalType2),
                Ch2Src = SignalType2SRC(iMS.MeasCond.SignalType2, iMS.MeasCond.InputChannelNo2, iMS.MeasCond.SignalType1),
                Ch1Side = SignalOutputToSide(iMS.MeasCond.SignalOutput1),
                Ch2Side = SignalOutputToSide(iMS.MeasCond.SignalOutput2),
                Ch1Transducer = TypeConverter.Convert(SignalOutputToTransducer(iMS.MeasCond.SignalOutput1)),
                Ch2Transducer = TypeConverter.Convert(SignalOutputToTransducer(iMS.MeasCond.SignalOutput2)),
                Condition1 = TypeConverter.Convert(iMS.MeasCond.Condition1),
                Condition2 = TypeConverter.Convert(iMS.MeasCond.Condition2),
                Ch1SpeakerSelection = TypeConverter.Convert(iMS.MeasCond.SpeakerSelection1),
                Ch2SpeakerSelection = TypeConverter.Convert(iMS.MeasCond.SpeakerSelection2),
                UseMultispeaker = iMS.MeasCond.UseMultiSpeaker,
                ToneMeasurementType = TypeConverter.Convert(iMS.MeasCond.ToneMeasurementType),
                PresentType1 = TypeConverter.Convert(iMS.MeasCond.PresentType1),
                PresentType2 = TypeConverter.Convert(iMS.MeasCond.PresentType2),
                BsaMode = iMS.MeasCond.BSAMode,
                TalkForwardMaxLevel1 = iMS.TalkForwardMaxLevel1,
                TalkForwardMaxLevel2 = iMS.TalkForwardMaxLevel2,
                TalkToAssistantOn = iMS.InterCom.TalkToAssistantOn,
                MonitorOn = iMS.InterCom.MonitorOn,
                MonitorOn1 = iMS.InterCom.MonitorOn1,
                MonitorOn2 = iMS.InterCom.MonitorOn2,
                MonitorLevel1 = iMS.InterCom.MonitorLevel1,
                MonitorLevel2 = iMS.InterCom.MonitorLevel2,
                TalkbackOn = iMS.InterCom.TalkbackOn,
                TalkbackLevel = iMS.InterCom.TalkbackLevel,
                TalkForwardOn = iMS.InterCom.TalkForwardOn,
                TalkForwardLevel = iMS.InterCom.TalkForwardLevel,
                AllowToneStimulation = iMS.InterCom.AllowToneStimulation,
                MicrophoneSelection = TypeConverter.Convert(iMS.InterCom.MicrophoneSelection),
                MicLevelHeadset = iMS.InterCom.MicLevelHeadset,
                MicLevelTable = iMS.InterCom.MicLevelTable,
                MicLevelMin = iMS.InterCom.MicLevelMin,
                MicLevelMax = iMS.InterCom.MicLevelMax,
                StreamingLevelA = iMS.InterCom.StreamingLevelA,
                StreamingLevelB = iMS.InterCom.StreamingLevelB,
                LineInLevelA = iMS.InterCom.LineInLevelA,
                LineInLevelB = iMS.InterCom.LineInLevelB,
                PatientResponseSignalLevel = iMS.InterCom.PatientResponseSignalLevel,
                FrequencyRanges = TypeConverter.Convert(iMS.UserDefinedFrequencyRange),
                TransType1 = TypeConverter.Convert(iMS.MeasCond.TransType1),
                TransType2 = TypeConverter.Convert(iMS.MeasCond.TransType2),
                SoundcardMode = iMS.SoundcardMode,
                LevelStep = iMS.LevelStep
            };
            return res;
        }

        /// <summary>
        /// Builds remote settings from a delta. Most fields are copied straight from iDMS. Signal
        /// sources, side and transducer are assigned only when the delta carries a value for them,
        /// and otherwise those result fields stay unassigned. iMS supplies the full current signal
        /// types and input channels used for source mapping.
        /// </summary>
        internal static CRemoteMeasSettings MeasurementSettings2CRemoteMeasSettings
            (IMeasurementSettings iMS, IDeltaMeasurementSettings iDMS)
        {
            var res = new CRemoteMeasSettings
            {
                Audiometer = TypeConverter.Convert(iDMS.Audiometer),
                AudiometerTestMode = TypeConverter.Convert(iDMS.MeasCond.TestMode),
                ToneIntensity1 = iDMS.TonePoint.Intensity1,
                ToneIntensity2 = iDMS.TonePoint.Intensity2,
                ToneFreq = iDMS.TonePoint.Freq1, // !!! both freqs the same, take first
                PointStatus = TypeConverter.Convert(iDMS.TonePoint.Status),

                SpeechIntensity1 = iDMS.SpeechPoint.Intensity1,
                SpeechIntensity2 = iDMS.SpeechPoint.Intensity2,
                Ch1On = iDMS.Channel1On,
                Ch2On = iDMS.Channel2On,
                Ch1Reverse = iDMS.Channel1Reverse,
                Ch2Reverse = iDMS.Channel2Reverse,

                TalkForwardMaxLevel1 = iDMS.TalkForwardMaxLevel1,
                TalkForwardMaxLevel2 = iDMS.TalkForwardMaxLevel2,

                Condition1 = TypeConverter.Convert(iDMS.MeasCond.Condition1),
                Condition2 = TypeConverter.Convert(iDMS.MeasCond.Condition2),
            };

            // Either a signal type or an input channel in the delta triggers recomputation. The
            // arguments come from iMS because SignalType2SRC needs a complete type and channel
            // pair plus the other channel's signal type, and the nullable delta members may not
            // carry them.
            if ((iDMS.MeasCond.SignalType1 != null) || (iDMS.MeasCond.InputChannelNo1 != null))
                res.Ch1Src = SignalType2SRC(iMS.MeasCond.SignalType1,
                    iMS.MeasCond.InputChannelNo1, iMS.MeasCond.SignalType2);

            if ((iDMS.MeasCond.SignalType2 != null) || (iDMS.MeasCond.InputChannelNo2 != null))
                res.Ch2Src = SignalType2SRC(iMS.MeasCond.SignalType2, iMS.MeasCond.InputChannelNo2,
                    iMS.MeasCond.SignalType1);
            // SignalOutput1 is nullable in the delta. When it is present, it is cast to
            // TSignalOutput and drives side and transducer together.
            if (iDMS.MeasCond.SignalOutput1 != null)
            {
                res.Ch1Side = SignalOutputToSide((TSignalOutput)iDMS.MeasCond.SignalOutput1);
                res.Ch1Transducer =
                    TypeConverter.Convert(SignalOutputToTransducer((TSignalOutput)iDMS.MeasCond.SignalOutput1));
            }
            if(iDMS.MeasCond.SignalOutput2 != null)
            {
                res.Ch2Side = SignalOutputToSide((TSignalOutput)iDMS.MeasCond.SignalOutput2);
                res.Ch2Transducer =
                    TypeConverter.Convert(SignalOutputToTransducer((TSignalOutput)iDMS.MeasCond.SignalOutput2));
            }
            // The remaining fields are copied without a null check, unlike the source and output
            // fields above.
            res.Ch1SpeakerSelection = TypeConverter.Convert(iDMS.MeasCond.SpeakerSelection1);
            res.Ch2SpeakerSelection = TypeConverter.Convert(iDMS.MeasCond.SpeakerSelection2);
            res.UseMultispeaker = iDMS.MeasCond.UseMultiSpeaker;
            res.ToneMeasurementType = TypeConverter.Convert(iDMS.MeasCond.ToneMeasurementType);
            res.PresentType1 = TypeConverter.Convert(iDMS.MeasCond.PresentType1);
            res.PresentType2 = TypeConverter.Convert(iDMS.MeasCond.PresentType2);
            res.BsaMode = iDMS.MeasCond.BSAMode;
            res.MonitorOn = iDMS.InterCom.MonitorOn;
            res.MonitorOn1 = iDMS.InterCom.MonitorOn1;
            res.MonitorOn2 = iDMS.InterCom.MonitorOn2;
            res.MonitorLevel1 = iDMS.InterCom.MonitorLevel1;
            res.MonitorLevel2 = iDMS.InterCom.MonitorLevel2;
            res.TalkbackOn = iDMS.InterCom.TalkbackOn;
            res.TalkbackLevel = iDMS.InterCom.TalkbackLevel;
            res.TalkToAssistantOn = iDMS.InterCom.TalkToAssistantOn;
            res.TalkForwardOn = iDMS.InterCom.TalkForwardOn;
            res.TalkForwardLevel = iDMS.InterCom.TalkForwardLevel;
            res.AllowToneStimulation = iDMS.InterCom.AllowToneStimulation;
            res.MicrophoneSelection = TypeConverter.Convert(iDMS.InterCom.MicrophoneSelection);
            res.MicLevelHeadset = iDMS.InterCom.MicLevelHeadset;
            res.MicLevelTable = iDMS.InterCom.MicLevelTable;
            res.StreamingLevelA = iDMS.InterCom.StreamingLevelA;
            res.StreamingLevelB = iDMS.InterCom.StreamingLevelB;
            res.LineInLevelA = iDMS.InterCom.LineInLevelA;
            res.LineInLevelB = iDMS.InterCom.LineInLevelB;
            res.PatientResponseSignalLevel = iDMS.InterCom.PatientResponseSignalLevel;
            res.FrequencyRanges = TypeConverter.Convert(iDMS.UserDefinedFrequencyRange);
            res.TransType1 = TypeConverter.Convert(iDMS.MeasCond.TransType1);
            res.TransType2 = TypeConverter.Convert(iDMS.MeasCond.TransType2);
            res.SoundcardMode = iDMS.SoundcardMode;
            res.LevelStep = iDMS.LevelStep;
            return res;
        }

        /// <summary>
        /// Rebuilds a MeasurementSettings from remote settings. oldSettings is used only in the two
        /// signal-output blocks. There it decides, per channel, whether side or transducer changed,
        /// and it fills in whichever of the two rms leaves null.
        /// </summary>
        internal static MeasurementSettings CRemoteMeasSettings2MeasurementSettings(CRemoteMeasSettings rms, CRemoteMeasSettings oldSettings)
        {
            // The nested MeasCond, TonePoint and SpeechPoint initializers set members on the
            // objects the constructor already created rather than replacing them, so those
            // sub-objects must exist after construction.
            var res = new MeasurementSettings(false)
            {
                Audiometer = TypeConverter.Convert(rms.Audiometer),
                MeasCond =
            {
                TestMode = TypeConverter.Convert(rms.AudiometerTestMode)
            },
                TonePoint =
            {
                Intensity1 = rms.ToneIntensity1,
                Intensity2 = rms.ToneIntensity2
            },
                SpeechPoint =
            {
                Intensity1 = rms.SpeechIntensity1,
                Intensity2 = rms.SpeechIntensity2
            }
            };
            // The remote form carries a single frequency, so it is written to both Freq1 and
            // Freq2.
            res.TonePoint.Freq1 = res.TonePoint.Freq2 = rms.ToneFreq;
            res.TonePoint.Status = TypeConverter.Convert( rms.PointStatus);
            res.Channel1On = rms.Ch1On;
            res.Channel2On = rms.Ch2On;

            res.Channel1Reverse = rms.Ch1Reverse;
            res.Channel2Reverse = rms.Ch2Reverse;

            res.TalkForwardMaxLevel1 = rms.TalkForwardMaxLevel1;
            res.TalkForwardMaxLevel2 = rms.TalkForwardMaxLevel2;

            res.MeasCond.Condition1 = TypeConverter.Convert(rms.Condition1);
            res.MeasCond.Condition2 = TypeConverter.Convert(rms.Condition2);

            // A null source leaves SignalType1 and InputChannelNo1 as constructed. Otherwise one
            // RSignalType is split into a signal type and an input channel; for example,
            // SourceB_Line gives CB_PLAY on channel 2.
            if (rms.Ch1Src != null)
            {
                res.MeasCond.SignalType1 = SignalType(rms.Ch1Src.Value);
                res.MeasCond.InputChannelNo1 = GetInputSrc(rms.Ch1Src.Value);
            }

            // Same split for channel 2. TEN_Masking comes back as CB_STR on input channel 1.
            if (rms.Ch2Src != null)
            {
                res.MeasCond.SignalType2 = SignalType(rms.Ch2Src.Value);
                res.MeasCond.InputChannelNo2 = GetInputSrc(rms.Ch2Src.Value);
            }

            // Shared by both channel blocks below. Each block reassigns both variables before use.
            RoutingSelection? side;
            Types.TransducerSelection? transducer;
            // SignalOutput1 is recomputed only when rms has a side or transducer that differs from
            // oldSettings. Any old value read here must be present, since Value on an empty
            // nullable throws InvalidOperationException. Worked case: rms side Left and transducer
            // null, with old side Right and transducer T, counts as a change and yields side Left
            // with transducer T.
            if ((rms.Ch1Side.HasValue && rms.Ch1Side.Value != oldSettings.Ch1Side.Value)
                || (rms.Ch1Transducer.HasValue && rms.Ch1Transducer.Value != oldSettings.Ch1Transducer.Value))
            {
                // Starts from the old pair and overwrites only the parts rms supplies, so changing
                // one part keeps the other.
                side = oldSettings.Ch1Side;
                transducer = oldSettings.Ch1Transducer;

                if (rms.Ch1Side != null) side = rms.Ch1Side;
                if (rms.Ch1Transducer != null) transducer = rms.Ch1Transducer;

                res.MeasCond.SignalOutput1 =
                    MeasurementSettingsHelper.GetSignalOutput(TypeConverter.Convert(side.Value),
                        TypeConverter.Convert(transducer.Value));
            }
            // Same rule for channel 2: an absent or unchanged side and transducer leave
            // SignalOutput2 as constructed.
            if ((rms.Ch2Side.HasValue && rms.Ch2Side.Value != oldSettings.Ch2Side.Value)
                || (rms.Ch2Transducer.HasValue && rms.Ch2Transducer.Value != oldSettings.Ch2Transducer.Value))
            {
                side = oldSettings.Ch2Side;
                transducer = oldSettings.Ch2Transducer;

                if (rms.Ch2Side != null) side = rms.Ch2Side;
                if (rms.Ch2Transducer != null) transducer = rms.Ch2Transducer;
                res.MeasCond.SignalOutput2 =
                    MeasurementSettingsHelper.GetSignalOutput(TypeConverter.Convert(side.Value),
                        TypeConverter.Convert(transducer.Value));
            }

            // The rest is a field-by-field copy mirroring the forward conversion.
            res.MeasCond.SpeakerSelection1 = TypeConverter.Convert(rms.Ch1SpeakerSelection);
            res.MeasCond.SpeakerSelection2 = TypeConverter.Convert(rms.Ch2SpeakerSelection);
            res.MeasCond.UseMultiSpeaker = rms.UseMultispeaker;
            res.MeasCond.ToneMeasurementType = TypeConverter.Convert(rms.ToneMeasurementType);
            res.MeasCond.PresentType1 = TypeConverter.Convert(rms.PresentType1);
            res.MeasCond.PresentType2 = TypeConverter.Convert(rms.PresentType2);
            res.MeasCond.BSAMode = rms.BsaMode;
            res.InterCom.MonitorOn = rms.MonitorOn;
            res.InterCom.MonitorOn1 = rms.MonitorOn1;
            res.InterCom.MonitorOn2 = rms.MonitorOn2;
            res.InterCom.MonitorLevel1 = rms.MonitorLevel1;
            res.InterCom.MonitorLevel2 = rms.MonitorLevel2;
            res.InterCom.TalkbackOn = rms.TalkbackOn;
            res.InterCom.TalkbackLevel = rms.TalkbackLevel;
            res.InterCom.TalkForwardOn = rms.TalkForwardOn;
            res.InterCom.TalkToAssistantOn = rms.TalkToAssistantOn;
            res.InterCom.TalkForwardLevel = rms.TalkForwardLevel;
            res.InterCom.AllowToneStimulation = rms.AllowToneStimulation;
            res.InterCom.MicrophoneSelection = TypeConverter.Convert(rms.MicrophoneSelection);
            res.InterCom.MicLevelHeadset = rms.MicLevelHeadset;
            res.InterCom.MicLevelTable = rms.MicLevelTable;
            res.InterCom.StreamingLevelA = rms.StreamingLevelA;
            res.InterCom.StreamingLevelB = rms.StreamingLevelB;
            res.InterCom.LineInLevelA = rms.LineInLevelA;
            res.InterCom.LineInLevelB = rms.LineInLevelB;
            res.InterCom.PatientResponseSignalLevel = rms.PatientResponseSignalLevel;

            // Copied member by member into the existing UserDefinedFrequencyRange object.
            // rms.FrequencyRanges is dereferenced without a check, so it must be set.
            res.UserDefinedFrequencyRange.BoneMinFreq = rms.FrequencyRanges.BoneMinFreq;
            res.UserDefinedFrequencyRange.BoneMaxFreq = rms.FrequencyRanges.BoneMaxFreq;
            res.UserDefinedFrequencyRange.HFPhoneMinFreq = rms.FrequencyRanges.HFPhoneMinFreq;
            res.UserDefinedFrequencyRange.HFPhoneMaxFreq = rms.FrequencyRanges.HFPhoneMaxFreq;
            res.UserDefinedFrequencyRange.InsertPhoneMinFreq = rms.FrequencyRanges.InsertPhoneMinFreq;
            res.UserDefinedFrequencyRange.InsertPhoneMaxFreq = rms.FrequencyRanges.InsertPhoneMaxFreq;
            res.UserDefinedFrequencyRange.PhoneMinFreq = rms.FrequencyRanges.PhoneMinFreq;
            res.UserDefinedFrequencyRange.PhoneMaxFreq = rms.FrequencyRanges.PhoneMaxFreq;
            res.UserDefinedFrequencyRange.SpeakerMinFreq = rms.FrequencyRanges.SpeakerMinFreq;
            res.UserDefinedFrequencyRange.SpeakerMaxFreq = rms.FrequencyRanges.SpeakerMaxFreq;

            res.MeasCond.TransType1 = TypeConverter.Convert(rms.TransType1);
            res.MeasCond.TransType2 = TypeConverter.Convert(rms.TransType2);
            res.SoundcardMode = rms.SoundcardMode;
            res.LevelStep = rms.LevelStep;
            return res;
        }

        /// <summary>
        /// True for Tone, Warble and NBN_Stimulus. SignalType2SRC uses it to decide whether a
        /// CB_STR channel becomes TEN_Masking.
        /// </summary>
        private static bool IsToneStimulus(TSignalType sT)
        {
            return (sT == TSignalType.Tone || sT == TSignalType.Warble
                                           || sT == TSignalType.NBN_Stimulus);
        }

        /// <summary>
        /// Folds a signal type sT, its input channel number and the other channel's signal type sTO
        /// into one RSignalType. Only CB_STR and CB_PLAY consult inCh, and only CB_STR consults
        /// sTO. Example: CB_STR with sTO Warble gives TEN_Masking whatever inCh is, while CB_STR
        /// with sTO WhiteNoise and inCh 2 gives SourceB_Streaming.
        /// </summary>
        internal static RSignalType SignalType2SRC(TSignalType sT, short inCh, TSignalType sTO)
        {
            switch (sT)
            {
                case TSignalType.Tone:
                    return RSignalType.Tone;
                case TSignalType.MIC:
                    return RSignalType.Mic;
                case TSignalType.NBN_Masking:
                    return RSignalType.NBN_Masking;
                case TSignalType.NBN_Stimulus:
                    return RSignalType.NBN_Stimulus;
                case TSignalType.CB_STR:
                    // The other channel's stimulus check comes first, so TEN_Masking takes
                    // precedence over the input channel.
                    if (IsToneStimulus(sTO))
                        return RSignalType.TEN_Masking;

                    // Only channel number 2 selects source B. Any other value, including 0 or a
                    // negative number, falls to source A.
                    if (inCh == 2)
                        return RSignalType.SourceB_Streaming;

                    return RSignalType.SourceA_Streaming;
                case TSignalType.CB_PLAY:
                    if (inCh == 2)
                        return RSignalType.SourceB_Line;

                    return RSignalType.SourceA_Line;
                case TSignalType.SpeechNoise:
                    return RSignalType.SpeechNoise;
                case TSignalType.Warble:
                    return RSignalType.Warble;
                case TSignalType.WhiteNoise:
                    return RSignalType.WhiteNoise;
                // Unlisted signal types, including NoSignal, map to NoSignal.
                default:
                    return RSignalType.NoSignal;
            }
        }

        /// <summary>
        /// Maps the ear reported by MeasCondHelper.GetSide to a routing selection, with Both
        /// becoming Binaural.
        /// </summary>
        internal static RoutingSelection? SignalOutputToSide(TSignalOutput tso) //result says which ear: right/left                
        {
            switch (MeasCondHelper.GetSide(tso))
            {
                case EarStates.Left:
                    return RoutingSelection.Left;
                case EarStates.Right:
                    return RoutingSelection.Right;
                case EarStates.Both:
                    return RoutingSelection.Binaural;
                case EarStates.None:
                    return RoutingSelection.None;
                // The zero value of EarStates, which differs from the four named values above, is
                // treated like None. Any other value yields null, which callers store in the
                // nullable Ch1Side or Ch2Side.
                case default(EarStates):
                    return RoutingSelection.None;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Delegates to EnumUtil.GetTransducer. Each call site converts the returned plug-in
        /// transducer to the remote type with TypeConverter.
        /// </summary>
        internal static BriteMex.Plugin.Aud.TransducerSelection SignalOutputToTransducer(TSignalOutput tso) //result says which transducer
        {
            return EnumUtil.GetTransducer(tso);
        }

        /// <summary>
        /// Inverse of SignalType2SRC, except that it drops the input channel (GetInputSrc recovers
        /// it) and the TEN distinction. Both streaming sources and TEN_Masking become CB_STR, so
        /// CB_STR on channel 2 beside a tone stimulus comes back as CB_STR on channel 1.
        /// </summary>
        internal static TSignalType SignalType(RSignalType source)
        {
            switch (source)
            {
                case RSignalType.Tone:
                    return TSignalType.Tone;
                case RSignalType.Mic:
                    return TSignalType.MIC;
                case RSignalType.NBN_Masking:
                    return TSignalType.NBN_Masking;
                case RSignalType.NBN_Stimulus:
                    return TSignalType.NBN_Stimulus;
                case RSignalType.SourceA_Streaming:
                case RSignalType.SourceB_Streaming:
                    return TSignalType.CB_STR;
                case RSignalType.SourceA_Line:
                case RSignalType.SourceB_Line:
                    return TSignalType.CB_PLAY;
                case RSignalType.SpeechNoise:
                    return TSignalType.SpeechNoise;
                case RSignalType.Warble:
                    return TSignalType.Warble;
                case RSignalType.WhiteNoise:
                    return TSignalType.WhiteNoise;
                case RSignalType.TEN_Masking:
                    return TSignalType.CB_STR;
                default:
                    return TSignalType.NoSignal;
            }
        }

        /// <summary>
        /// Returns 2 only for the two source B variants. Every other source, including tones and
        /// TEN_Masking, reports 1.
        /// </summary>
        internal static short GetInputSrc(RSignalType src)
        {
            if (src == RSignalType.SourceB_Streaming || src == RSignalType.SourceB_Line)
                return 2;
            return 1;
        }
    }
}
