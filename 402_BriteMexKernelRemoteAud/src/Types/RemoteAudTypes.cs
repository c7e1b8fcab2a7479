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
}
