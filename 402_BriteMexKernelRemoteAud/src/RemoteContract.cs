/*
 * Defines what the remote audiometer server and its clients exchange: the audiometer settings with
 * nullable fields, the user options as plain values, and the callback interface the server calls
 * on each client. Because a null settings field means not sent or not changed, one
 * CRemoteMeasSettings type serves both as a full snapshot and as a change set.
 */
using System;
using BriteMex.Kernel.RemoteAud.Types;

namespace BriteMex.Kernel.RemoteAud
{
    /// <summary>
    /// The audiometer's settings as the remote clients see them; a null field is not sent or not changed.
    /// </summary>
    [Serializable]
    public class CRemoteMeasSettings
    {
        public RAudiometers? Audiometer;
        public AudiometerTestMode? AudiometerTestMode;
        /// <summary>
        /// Each short? groups several fields on one declaration; null for any of them leaves that
        /// value as it is.
        /// </summary>
        public short? ToneIntensity1, ToneIntensity2, ToneFreq, SpeechIntensity1, SpeechIntensity2;
        public RPointStatus? PointStatus;
        public bool? Ch1On, Ch2On, Ch1Reverse, Ch2Reverse;
        public RSignalType? Ch1Src, Ch2Src;
        public RoutingSelection? Ch1Side, Ch2Side;
        public TransducerSelection? Ch1Transducer, Ch2Transducer;
        public RCondition? Condition1, Condition2;
        public SpeakerSelection? Ch1SpeakerSelection, Ch2SpeakerSelection;
        public bool? UseMultispeaker;
        public RToneMeasurementType? ToneMeasurementType;
        public RPresentType? PresentType1, PresentType2;
        public bool? BsaMode;
        public short? TalkForwardMaxLevel1, TalkForwardMaxLevel2;
        public bool? TalkToAssistantOn, MonitorOn, MonitorOn1, MonitorOn2, TalkbackOn, TalkForwardOn, AllowToneStimulation;
        public short? MonitorLevel1, MonitorLevel2, TalkbackLevel, TalkForwardLevel;
        public RMicrophoneSelection? MicrophoneSelection;
        public short? MicLevelHeadset, MicLevelTable, MicLevelMin, MicLevelMax, StreamingLevelA, StreamingLevelB, LineInLevelA, LineInLevelB,
            PatientResponseSignalLevel;
        // never null (RmsHelper reads its ranges): a client's new batch carries empty ranges, i.e. none changed
        public FrequencyRanges FrequencyRanges = new FrequencyRanges();
        public RTransType? TransType1, TransType2;
        public bool? SoundcardMode;
        public short? LevelStep;
    }

    /// <summary>
    /// Unlike the settings, options have no nullable fields, so each OptionsChanged carries all of
    /// them.
    /// </summary>
    [Serializable]
    public class CRemoteOptions
    {
        public RMaskingNoiseType MaskingNoiseType;
        public RStepSize StepSize;
        public FrequencyResolution FrequencyResolution;
        public RArrowKeys StimulusLevelArrowKeys;
        public bool GoTo1000Hz20dBonEarChange, TurnMaskingOffOnStore, DualResponders, ManualEntry;
    }

    /// <summary>What the remote audiometer server (RemoteAud) calls back on each attached client.</summary>
    public interface IRemoteAudCallback
    {
        /// <summary>
        /// Receives the complete settings and the changed part together, so a client can apply the
        /// delta or refresh everything from the full copy.
        /// </summary>
        void MeasurementSettingsChanged(CRemoteMeasSettings fullRMS, CRemoteMeasSettings deltaRMS);
        void PatientResponseChanged(CPatientResponse pr);
        void VUMeterChanged(CVUMeterLevels vml);
        void ConnectedChanged();
        void ConnectCompleted();
        void SoundStatusChanged(CSoundStatus soundStatus);
        void OptionsChanged(CRemoteOptions options);
        void HandleAcpKey(AcpKeyInfo info);
        void HandleAcpEncoder(AcpEncoderInfo info);
    }
}
