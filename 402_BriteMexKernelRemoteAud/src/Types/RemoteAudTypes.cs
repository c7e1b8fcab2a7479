using System;

namespace BriteMex.Kernel.RemoteAud.Types
{
    // The remote audiometer's contract. Each enum holds the numbers of the plug-in's enum of the same meaning
    // (TypeConverter casts between them); the members named are those the remote clients use.

    /// <summary>A channel's source; the numbers are the RST_ codes of the COM interface (545).</summary>
    public enum RSignalType
    {
        NoSignal = -1, Tone = 0, Warble = 1, NBN_Stimulus = 2, NBN_Masking = 3, WhiteNoise = 4, Mic = 5, SpeechNoise = 8,
        SourceA_Streaming = 22, SourceB_Streaming = 23, SourceA_Line = 54, SourceB_Line = 55, TEN_Masking = 56, Other = 57
    }

    public enum AudiometerTestMode
    {
        Audiometry = 1, Speech = 2
    }

    public enum TransducerSelection
    {
        InsertPhone, Phone, HF_Phone, BoneConductor, SoundField,
        Transducer_Phone = Phone
    }

    public enum RoutingSelection
    {
        Left, Right, Binaural, None
    }

    [Flags]
    public enum SpeakerSelection
    {
        None = 0, FrontLeft = 1, FrontRight = 2, Socket3 = 4, Socket4 = 8,
        Socket1 = FrontLeft, Socket2 = FrontRight
    }

    public enum SoundStatus
    {
        SoundOff, SoundOn
    }

    public enum FrequencyResolution
    {
        Standard, LowStandard, Oct6th, Oct12th, Oct24th, Oct48th, Hertz
    }

    // carried as numbers: no client names their members
    public enum RAudiometers { }
    public enum RPointStatus { }
    public enum RCondition { }
    public enum RToneMeasurementType { }
    public enum RPresentType { }
    public enum RTransType { }
    public enum RMicrophoneSelection { }
    public enum RMaskingNoiseType { }
    public enum RStepSize { }
    public enum RArrowKeys { }
    public enum Symbols { }
    public enum RemoteControledFeatures { }

    [Serializable]
    public class FrequencyRanges
    {
        public short? BoneMinFreq, BoneMaxFreq, HFPhoneMinFreq, HFPhoneMaxFreq, InsertPhoneMinFreq, InsertPhoneMaxFreq,
            PhoneMinFreq, PhoneMaxFreq, SpeakerMinFreq, SpeakerMaxFreq;
    }

    /// <summary>
    /// The audiometer's settings as the remote clients see them; a null field is not sent or not changed.
    /// </summary>
    [Serializable]
    public class CRemoteMeasSettings
    {
        public RAudiometers? Audiometer;
        public AudiometerTestMode? AudiometerTestMode;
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
        public FrequencyRanges FrequencyRanges;
        public RTransType? TransType1, TransType2;
        public bool? SoundcardMode;
        public short? LevelStep;
    }

    [Serializable]
    public class CRemoteOptions
    {
        public RMaskingNoiseType MaskingNoiseType;
        public RStepSize StepSize;
        public FrequencyResolution FrequencyResolution;
        public RArrowKeys StimulusLevelArrowKeys;
        public bool GoTo1000Hz20dBonEarChange, TurnMaskingOffOnStore, DualResponders, ManualEntry;
    }

    /// <summary>A key of the audiometer's control panel; EventId numbers the events of one server.</summary>
    [Serializable]
    public class AcpKeyInfo
    {
        public int EventId;
        public int ScanCode;
        public int KeyAction;
    }

    /// <summary>A turn of an encoder of the audiometer's control panel.</summary>
    [Serializable]
    public class AcpEncoderInfo
    {
        public int EventId;
        public int ScanCode;
        public int EncoderChannel;
        public int Count;
    }

    /// <summary>What the remote audiometer server (RemoteAud) calls back on each attached client.</summary>
    public interface IRemoteAudCallback
    {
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
