/*
 * Translates between scan codes and device-independent AcpKeyId values, and provides event-args
 * objects that carry a key or encoder report. ToKeyId collapses each CH1/CH2 pair of scan codes to
 * one key id, and GetChannel recovers the channel from the same scan code. ToScanCode goes the
 * other way, using a Channel to pick the CH1 or CH2 code. AcpKeyEventArgs calls GetChannel and
 * then ToKeyId once, in its constructor, and keeps the results. AcpEncoderEventArgs builds on that
 * and, for encoder and interrupter reports, replaces the channel with the one passed in. The
 * converter methods are static switches and share no state.
 */
namespace BriteMex.Plugin.Aud.Data
{
    using System;
    using System.Text;
    using BriteMex.Data.Audiogram;

    /// <summary>
    /// Converts between AcpScanCode + ScanCode and ScanCode
    /// </summary>
    public class AcpKeyConverter
    {
        /// <summary>
        /// Converts between AcpScanCode to KeyId.
        /// </summary>
        public static AcpKeyId ToKeyId(AcpScanCode scanCode)
        {
            // Each paired CH1/CH2 scan code maps to the same AcpKeyId, so the result carries no
            // channel. Callers that need the channel call GetChannel on the same scan code, as the
            // AcpKeyEventArgs constructor does. Example: ACPL_CH2_ST_TONE gives Tone here and Ch2
            // from GetChannel.
            switch (scanCode)
            {
                // AcpScanCode.NoKey passes straight through to AcpKeyId.NoKey.
                case AcpScanCode.NoKey:                         return AcpKeyId.NoKey;

                case AcpScanCode.ACPL_CH1_CONT_ON:
                case AcpScanCode.ACPL_CH2_CONT_ON:              return AcpKeyId.ContinuousOn;

                case AcpScanCode.ACPL_CH1_MA_NBN:
                case AcpScanCode.ACPL_CH2_MA_NBN:               return AcpKeyId.NarrowBandNoise;

                case AcpScanCode.ACPL_CH1_MA_SWN:
                case AcpScanCode.ACPL_CH2_MA_SWN:               return AcpKeyId.SpeechNoise;

                case AcpScanCode.ACPL_CH1_MA_WN:
                case AcpScanCode.ACPL_CH2_MA_WN:                return AcpKeyId.WhiteNoise;

                case AcpScanCode.ACPL_CH1_RT_BI:
                case AcpScanCode.ACPL_CH2_RT_BI:                return AcpKeyId.Binaural;

                case AcpScanCode.ACPL_CH1_RT_L:
                case AcpScanCode.ACPL_CH2_RT_L:                 return AcpKeyId.Left;

                case AcpScanCode.ACPL_CH1_RT_R:
                case AcpScanCode.ACPL_CH2_RT_R:                 return AcpKeyId.Right;

                case AcpScanCode.ACPL_CH1_ST_MIC:
                case AcpScanCode.ACPL_CH2_ST_MIC:               return AcpKeyId.Mic;

                case AcpScanCode.ACPL_CH1_ST_NBN:
                case AcpScanCode.ACPL_CH2_ST_NBN:               return AcpKeyId.NBN_Stimulus;

                case AcpScanCode.ACPL_CH1_ST_SOA:
                case AcpScanCode.ACPL_CH2_ST_SOA:               return AcpKeyId.SourceA;

                case AcpScanCode.ACPL_CH1_ST_SOB:
                case AcpScanCode.ACPL_CH2_ST_SOB:               return AcpKeyId.SourceB;

                case AcpScanCode.ACPL_CH1_ST_TONE:
                case AcpScanCode.ACPL_CH2_ST_TONE:              return AcpKeyId.Tone;

                case AcpScanCode.ACPL_CH1_ST_WARBLE:
                case AcpScanCode.ACPL_CH2_ST_WARBLE:            return AcpKeyId.Warble;

                case AcpScanCode.ACPL_CH1_TR_BONE:
                case AcpScanCode.ACPL_CH2_TR_BONE:              return AcpKeyId.Bone;

                case AcpScanCode.ACPL_CH1_TR_HIF:
                case AcpScanCode.ACPL_CH2_TR_HIF:               return AcpKeyId.HF_Phone;

                case AcpScanCode.ACPL_CH1_TR_INS:
                case AcpScanCode.ACPL_CH2_TR_INS:               return AcpKeyId.Insert;

                case AcpScanCode.ACPL_CH1_TR_PHO:
                case AcpScanCode.ACPL_CH2_TR_PHO:               return AcpKeyId.Phone;

                case AcpScanCode.ACPL_CH1_TR_SP:
                case AcpScanCode.ACPL_CH2_TR_SP:                return AcpKeyId.Speaker;

                case AcpScanCode.ACPL_DB_1:                     return AcpKeyId.dB_Step1;

                case AcpScanCode.ACPL_DB_2:                     return AcpKeyId.dB_Step2;

                case AcpScanCode.ACPL_DB_5:                     return AcpKeyId.dB_Step5;

                case AcpScanCode.ACPL_HEADSET:                  return AcpKeyId.HeadsetMic;

                case AcpScanCode.ACPL_MON_ASS:                  return AcpKeyId.TalkToAssistantOnOff;

                case AcpScanCode.ACPL_MON_CH1_ON:
                case AcpScanCode.ACPL_MON_CH2_ON:               return AcpKeyId.MonitorOnOff;

                case AcpScanCode.ACPL_MON_MONSP:                return AcpKeyId.MonitorSpeakerOnOff;

                case AcpScanCode.ACPL_MON_TB_ON:                return AcpKeyId.TalkBackOnOff;

                case AcpScanCode.ACPL_PLAY:                     return AcpKeyId.Play;

                case AcpScanCode.ACPL_PULSED:                   return AcpKeyId.Pulsed;

                case AcpScanCode.ACPL_STIM_LOCK:                return AcpKeyId.StimLock;

                case AcpScanCode.ACPL_STOP:                     return AcpKeyId.Stop;

                case AcpScanCode.ACPL_TABLETOP:                 return AcpKeyId.DeskTopMic;

                case AcpScanCode.ACPL_TALK_FORWARD:             return AcpKeyId.TalkForwardOnOff;

                case AcpScanCode.ACPL_TRACKING:                 return AcpKeyId.Tracking;

                case AcpScanCode.ACPL_TST_AIDED:                return AcpKeyId.Aided;

                case AcpScanCode.ACPL_TST_SP_MCL:               return AcpKeyId.Speech_MCL;

                case AcpScanCode.ACPL_TST_SP_SRT:               return AcpKeyId.Speech_SRT;

                case AcpScanCode.ACPL_TST_SP_STD:               return AcpKeyId.Speech_SDT;

                case AcpScanCode.ACPL_TST_SP_UCL:               return AcpKeyId.Speech_UCL;

                case AcpScanCode.ACPL_TST_SP_WRS:               return AcpKeyId.Speech_WRS;

                case AcpScanCode.ACPL_TST_TONE_MCL:             return AcpKeyId.Tone_MCL;

                case AcpScanCode.ACPL_TST_TONE_THR:             return AcpKeyId.Tone_THR;

                case AcpScanCode.ACPL_TST_TONE_UCL:             return AcpKeyId.Tone_UCL;

                case AcpScanCode.ACPN_CH1_STORE:
                case AcpScanCode.ACPN_CH2_STORE:                return AcpKeyId.Store;

                case AcpScanCode.ACPN_CH1_TONEON:
                case AcpScanCode.ACPN_CH2_TONEON:               return AcpKeyId.Interrupter;

                case AcpScanCode.ACPN_CORRECT:                  return AcpKeyId.Correct;

                // Both encoder scan codes map to NoKey, the same result as AcpScanCode.NoKey, so
                // the key id alone cannot tell an encoder report from no key. AcpEncoderEventArgs
                // relies on this NoKey result to take its channel from the encoderChannel
                // argument.
                case AcpScanCode.ACPN_ENC1:
                case AcpScanCode.ACPN_ENC2:                     return AcpKeyId.NoKey;

                case AcpScanCode.ACPN_FREQ_DEC:                 return AcpKeyId.FrequencyDown;

                case AcpScanCode.ACPN_FREQ_INC:                 return AcpKeyId.FrequencyUp;

                case AcpScanCode.ACPN_INCORRECT:                return AcpKeyId.Incorrect;

                case AcpScanCode.ACPN_MON_LEV_CH1:
                case AcpScanCode.ACPN_MON_LEV_CH2:              return AcpKeyId.MonitorLevelKey;

                case AcpScanCode.ACPN_MON_LEV_TB:               return AcpKeyId.TalkBackLevelKey;

                case AcpScanCode.ACPN_OPE_MIC_LEV:              return AcpKeyId.OperatorMicLevelkey;

                case AcpScanCode.ACPN_RESET:                    return AcpKeyId.Reset;

                case AcpScanCode.ACPN_TF_LEV:                   return AcpKeyId.TalkForwardLevelKey;

                case AcpScanCode.ACPN_USER_TEST:                return AcpKeyId.UserTest;

                // Any scan code not listed ends here, including a value cast from an integer
                // outside the enum, and throws a plain Exception rather than returning NoKey. The
                // AcpKeyEventArgs constructor lets this exception propagate.
                default:
                    throw new Exception("Unknown ACP scancode");
            }
        }

        /// <summary>
        /// Converts between KeyId and ScanCode and input device Channel. 
        /// </summary>
        public static AcpScanCode ToScanCode(AcpKeyId keyId, Channel channel)
        {
            // The channel argument only matters for keys that have a CH1/CH2 pair; single keys
            // such as Play return the same code for every channel. For paired keys only Ch2
            // selects the CH2 code, and every other Channel value selects CH1. Example: (Tone,
            // Ch2) gives ACPL_CH2_ST_TONE, while (Tone, Ch1) gives ACPL_CH1_ST_TONE.
            switch (keyId)
            {
                case AcpKeyId.Aided:                    return AcpScanCode.ACPL_TST_AIDED;

                case AcpKeyId.Binaural:
                    return Channel.Ch2 == channel ? AcpScanCode.ACPL_CH2_RT_BI : AcpScanCode.ACPL_CH1_RT_BI;

                case AcpKeyId.Bone:
                    return Channel.Ch2 == channel ? AcpScanCode.ACPL_CH2_TR_BONE : AcpScanCode.ACPL_CH1_TR_BONE;

                case AcpKeyId.ContinuousOn:
                    return Channel.Ch2 == channel ? AcpScanCode.ACPL_CH2_CONT_ON : AcpScanCode.ACPL_CH1_CONT_ON;

                case AcpKeyId.DeskTopMic:               return AcpScanCode.ACPL_TABLETOP;

                case AcpKeyId.FrequencyDown:   return AcpScanCode.ACPN_FREQ_DEC;

                case AcpKeyId.FrequencyUp:     return AcpScanCode.ACPN_FREQ_INC;

                case AcpKeyId.Correct:                  return AcpScanCode.ACPN_CORRECT;

                case AcpKeyId.dB_Step1:                 return AcpScanCode.ACPL_DB_1;

                case AcpKeyId.dB_Step2:                 return AcpScanCode.ACPL_DB_2;

                case AcpKeyId.dB_Step5:                 return AcpScanCode.ACPL_DB_5;

                case AcpKeyId.HeadsetMic:               return AcpScanCode.ACPL_HEADSET;

                case AcpKeyId.HF_Phone:
                    return Channel.Ch2 == channel ? AcpScanCode.ACPL_CH2_TR_HIF : AcpScanCode.ACPL_CH1_TR_HIF;

                case AcpKeyId.Incorrect:                return AcpScanCode.ACPN_INCORRECT;

                case AcpKeyId.Insert:
                    return Channel.Ch2 == channel ? AcpScanCode.ACPL_CH2_TR_INS : AcpScanCode.ACPL_CH1_TR_INS;

                case AcpKeyId.Interrupter:
                    return Channel.Ch2 == channel ? AcpScanCode.ACPN_CH2_TONEON : AcpScanCode.ACPN_CH1_TONEON;

                case AcpKeyId.Left:
                    return Channel.Ch2 == channel ? AcpScanCode.ACPL_CH2_RT_L : AcpScanCode.ACPL_CH1_RT_L;

                // LevelDown and LevelUp have no scan code of their own here, so they return NoKey
                // instead of throwing.
                case AcpKeyId.LevelDown:   return AcpScanCode.NoKey;

                case AcpKeyId.LevelUp:     return AcpScanCode.NoKey;

                case AcpKeyId.Mic:
                    return Channel.Ch2 == channel ? AcpScanCode.ACPL_CH2_ST_MIC : AcpScanCode.ACPL_CH1_ST_MIC;

                case AcpKeyId.MonitorLevelKey:
                    return Channel.Ch2 == channel ? AcpScanCode.ACPN_MON_LEV_CH2 : AcpScanCode.ACPN_MON_LEV_CH1;

                case AcpKeyId.MonitorOnOff:
                    return Channel.Ch2 == channel ? AcpScanCode.ACPL_MON_CH2_ON : AcpScanCode.ACPL_MON_CH1_ON;

                case AcpKeyId.MonitorSpeakerOnOff:      return AcpScanCode.ACPL_MON_MONSP;

                case AcpKeyId.NarrowBandNoise:
                    return Channel.Ch2 == channel ? AcpScanCode.ACPL_CH2_MA_NBN : AcpScanCode.ACPL_CH1_MA_NBN;

                case AcpKeyId.NBN_Stimulus:
                    return Channel.Ch2 == channel ? AcpScanCode.ACPL_CH2_ST_NBN : AcpScanCode.ACPL_CH1_ST_NBN;

                case AcpKeyId.OperatorMicLevelkey:      return AcpScanCode.ACPN_OPE_MIC_LEV;

                case AcpKeyId.Phone:
                    return Channel.Ch2 == channel ? AcpScanCode.ACPL_CH2_TR_PHO : AcpScanCode.ACPL_CH1_TR_PHO;

                case AcpKeyId.Play:                     return AcpScanCode.ACPL_PLAY;

                case AcpKeyId.Pulsed:                   return AcpScanCode.ACPL_PULSED;

                case AcpKeyId.Reset:                    return AcpScanCode.ACPN_RESET;

                case AcpKeyId.Right:
                    return Channel.Ch2 == channel ? AcpScanCode.ACPL_CH2_RT_R : AcpScanCode.ACPL_CH1_RT_R;

                case AcpKeyId.SourceA:
                    return Channel.Ch2 == channel ? AcpScanCode.ACPL_CH2_ST_SOA : AcpScanCode.ACPL_CH1_ST_SOA;

                case AcpKeyId.SourceB:
                    return Channel.Ch2 == channel ? AcpScanCode.ACPL_CH2_ST_SOB : AcpScanCode.ACPL_CH1_ST_SOB;

                case AcpKeyId.Speaker:
                    return Channel.Ch2 == channel ? AcpScanCode.ACPL_CH2_TR_SP : AcpScanCode.ACPL_CH1_TR_SP;

                case AcpKeyId.Speech_MCL:               return AcpScanCode.ACPL_TST_SP_MCL;

                case AcpKeyId.Speech_SDT:               return AcpScanCode.ACPL_TST_SP_STD;

                case AcpKeyId.Speech_SRT:               return AcpScanCode.ACPL_TST_SP_SRT;

                case AcpKeyId.Speech_UCL:               return AcpScanCode.ACPL_TST_SP_UCL;

                case AcpKeyId.Speech_WRS:               return AcpScanCode.ACPL_TST_SP_WRS;

                case AcpKeyId.SpeechNoise:
                    return Channel.Ch2 == channel ? AcpScanCode.ACPL_CH2_MA_SWN : AcpScanCode.ACPL_CH1_MA_SWN;

                case AcpKeyId.StimLock:                 return AcpScanCode.ACPL_STIM_LOCK;

                case AcpKeyId.Stop:                     return AcpScanCode.ACPL_STOP;

                case AcpKeyId.Store:
                    return Channel.Ch2 == channel ? AcpScanCode.ACPN_CH2_STORE : AcpScanCode.ACPN_CH1_STORE;

                case AcpKeyId.TalkBackLevelKey:         return AcpScanCode.ACPN_MON_LEV_TB;

                case AcpKeyId.TalkBackOnOff:            return AcpScanCode.ACPL_MON_TB_ON;

                case AcpKeyId.TalkForwardLevelKey:      return AcpScanCode.ACPN_TF_LEV;

                case AcpKeyId.TalkForwardOnOff:         return AcpScanCode.ACPL_TALK_FORWARD;

                case AcpKeyId.TalkToAssistantOnOff:     return AcpScanCode.ACPL_MON_ASS;

                case AcpKeyId.Tone:
                    return Channel.Ch2 == channel ? AcpScanCode.ACPL_CH2_ST_TONE : AcpScanCode.ACPL_CH1_ST_TONE;

                case AcpKeyId.Tone_MCL:                 return AcpScanCode.ACPL_TST_TONE_MCL;

                case AcpKeyId.Tone_THR:                 return AcpScanCode.ACPL_TST_TONE_THR;

                case AcpKeyId.Tone_UCL:                 return AcpScanCode.ACPL_TST_TONE_UCL;

                case AcpKeyId.Tracking:                 return AcpScanCode.ACPL_TRACKING;

                case AcpKeyId.UserTest:                 return AcpScanCode.ACPN_USER_TEST;

                case AcpKeyId.Warble:
                    return Channel.Ch2 == channel ? AcpScanCode.ACPL_CH2_ST_WARBLE : AcpScanCode.ACPL_CH1_ST_WARBLE;

                case AcpKeyId.WhiteNoise:
                    return Channel.Ch2 == channel ? AcpScanCode.ACPL_CH2_MA_WN : AcpScanCode.ACPL_CH1_MA_WN;

                // AcpKeyId.NoKey has no case, so it lands here and throws, as does any other
                // unlisted key id. As a result ToScanCode never produces ACPN_ENC1 or ACPN_ENC2,
                // which ToKeyId maps to NoKey.
                default:
                    throw new Exception("Unknown ACP keyId");
            }
        }

        /// <summary>
        /// Given a ACP scanCode return a Channel
        /// </summary>
        public static Channel GetChannel(AcpScanCode scanCode)
        {
            // Ch1 is the fallback. Any scan code not in the list below yields Ch1 without
            // throwing, including single-channel keys such as ACPL_PLAY and codes that ToKeyId
            // would reject.
            Channel channel = Channel.Ch1;

            // The list holds the 23 CH2 variants, including ACPN_ENC2, so the second encoder
            // reports Ch2 here even though ToKeyId maps it to NoKey. Example: ACPN_MON_LEV_CH2
            // gives Ch2, while ACPN_MON_LEV_CH1 falls through and gives Ch1.
            switch (scanCode)
            {
                case AcpScanCode.ACPL_MON_CH2_ON:
                case AcpScanCode.ACPN_MON_LEV_CH2:
                case AcpScanCode.ACPL_CH2_ST_TONE:
                case AcpScanCode.ACPL_CH2_ST_WARBLE:
                case AcpScanCode.ACPL_CH2_ST_NBN:
                case AcpScanCode.ACPL_CH2_ST_MIC:
                case AcpScanCode.ACPL_CH2_ST_SOA:
                case AcpScanCode.ACPL_CH2_ST_SOB:
                case AcpScanCode.ACPL_CH2_MA_NBN:
                case AcpScanCode.ACPL_CH2_MA_SWN:
                case AcpScanCode.ACPL_CH2_MA_WN:
                case AcpScanCode.ACPL_CH2_CONT_ON:
                case AcpScanCode.ACPL_CH2_RT_L:
                case AcpScanCode.ACPL_CH2_RT_R:
                case AcpScanCode.ACPL_CH2_RT_BI:
                case AcpScanCode.ACPN_CH2_STORE:
                case AcpScanCode.ACPL_CH2_TR_INS:
                case AcpScanCode.ACPL_CH2_TR_PHO:
                case AcpScanCode.ACPL_CH2_TR_HIF:
                case AcpScanCode.ACPL_CH2_TR_BONE:
                case AcpScanCode.ACPL_CH2_TR_SP:
                case AcpScanCode.ACPN_ENC2:
                case AcpScanCode.ACPN_CH2_TONEON:
                    channel = Channel.Ch2;
                    break;
            }

            return channel;
        }
    }

    /// <summary>
    /// Event object for the AudEventArgs.KeyEvent and AudEventArgs.LongKeyEvent events.
    /// </summary>
    public class AcpKeyEventArgs : EventArgs
    {
        #region Construction

        /// <summary>
        /// Construct AcpKeyEventArgs object corresponding to the event.
        /// </summary>
        public AcpKeyEventArgs(AcpScanCode scanCode, AcpKeyAction keyAction)
        {
            // The raw scan code and action are kept as given. The channel and key id below are
            // derived from the scan code once, and no member of this class changes them
            // afterwards, because the properties have no setters.
            this.scanCode = scanCode;
            this.keyAction = keyAction;

            // GetChannel runs first and never throws, while ToKeyId throws for an unknown scan
            // code. So an unrecognised code makes construction fail, and no event object is
            // created.
            this.channel = AcpKeyConverter.GetChannel(scanCode);
            this.keyId = AcpKeyConverter.ToKeyId(scanCode);
        }
        #endregion

        #region Public propertys

        /// <summary>
        /// Stored unchanged from the constructor; for AcpEncoderEventArgs it is always
        /// AcpKeyAction.On.
        /// </summary>
        private AcpKeyAction keyAction;
        public AcpKeyAction KeyAction
        {
            get
            {
                return keyAction;
            }
        }

        /// <summary>
        /// Channel derived from the scan code by GetChannel. AcpEncoderEventArgs declares its own
        /// channel field and Channel property with the same name, so a reference typed as
        /// AcpKeyEventArgs still reads this value.
        /// </summary>
        private Channel channel;
        public Channel Channel
        {
            get
            {
                return channel;
            }
        }

        /// <summary>
        /// Key id from ToKeyId. Paired CH1/CH2 codes share one value here, so combine it with
        /// Channel to tell the two apart.
        /// </summary>
        private AcpKeyId keyId;
        /// <summary>
        /// Returns which KeyId the event corresponds to.
        /// </summary>
        public AcpKeyId KeyId
        {
            get
            {
                return keyId;
            }
        }

        /// <summary>
        /// Original scan code. It lets handlers distinguish codes that share a KeyId, such as
        /// ACPN_ENC1, ACPN_ENC2 and AcpScanCode.NoKey.
        /// </summary>
        private AcpScanCode scanCode;
        /// <summary>
        /// Returns which scancode the event corresponds to.
        /// </summary>
        public AcpScanCode ScanCode
        {
            get
            {
                return scanCode;
            }
        }
        #endregion
    }

    /// <summary>
    /// Event object for the AudEventArgs.EncoderEvent event.
    /// </summary>
    public class AcpEncoderEventArgs : AcpKeyEventArgs
    {
        #region Construction

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="scanCode">Scancode of the encoder event e.g ACPN_ENC1/ACPN_ENC2.</param>
        /// <param name="encoderChannel">Ch used to rotate the encoder.</param>
        /// <param name="count">Encoder count adjustment</param>
        public AcpEncoderEventArgs(AcpScanCode scanCode, Channel encoderChannel, int count)
            : base(scanCode, AcpKeyAction.On)
        {
            // KeyId is already set here because the base constructor has run. NoKey (which
            // includes the encoder codes) and Interrupter take the channel passed as
            // encoderChannel; every other key keeps the scan code's channel. Example: ACPN_ENC1
            // with encoderChannel Ch2 sets this class's Channel to Ch2, while the base Channel
            // stays Ch1 because ENC1 is not in GetChannel's list.
            switch (KeyId)
            {
                case AcpKeyId.NoKey:
                case AcpKeyId.Interrupter:
                    this.channel = encoderChannel;
                    break;

                default:
                    // Same value the base constructor computed, so for these keys both Channel
                    // properties agree.
                    this.channel = AcpKeyConverter.GetChannel(scanCode);
                    break;
            }

            // Stored as given; zero or negative counts are not checked here.
            this.count = count;
        }

        #endregion

        /// <summary>
        /// Encoder count adjustment.
        /// </summary>
        private int count;
        /// <summary>
        /// Unlike the other event properties, Count has a setter, so its value can be changed after
        /// construction.
        /// </summary>
        public int Count
        {
            get
            {
                return count;
            }
            set
            {
                this.count = value;
            }
        }

        /// <summary>
        /// Encoder channel.
        /// </summary>
        private Channel channel;
        /// <summary>
        /// Hides the base Channel property, so the value a caller sees depends on the static type
        /// of its reference. Through AcpEncoderEventArgs it is the value chosen in the constructor;
        /// through AcpKeyEventArgs it is the GetChannel result. Example: ACPN_ENC2 with
        /// encoderChannel Ch1 reads Ch1 here and Ch2 through the base type.
        /// </summary>
        public Channel Channel
        {
            get
            {
                return channel;
            }
        }
    }
}
