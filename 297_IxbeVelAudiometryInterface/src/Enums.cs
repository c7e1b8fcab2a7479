using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.Interface
{
    /// <summary>
    /// Numeric values are explicit, so saved numbers keep their meaning if members are reordered.
    /// </summary>
    [DataContract]
    public enum Aided
    {
        [EnumMember]
        UnAided = 0,

        [EnumMember]
        Aided1 = 1,

        [EnumMember]
        Aided2 = 2,

        // The names of the audiometer data
        Unaided = UnAided,
        AidedLeft = Aided1,
        AidedRight = Aided2,

        // The pediatric front page (301) pages responses aided or in the field
        AidedOrFieldTest = 3,
        // Names the speech presentation (306) gives (aid number 1 and 2)
        Aid = Aided1,
        HearingAid2 = Aided2,
        // Names the audiometry external reporting (287) uses (other version): aided; the sound-activated aid has no counterpart
        Aided = Aided1, SoundActivatedAid = 49219
    }

    /// <summary>
    /// Not a data contract, unlike Ears; values 0 and 1 are fixed.
    /// </summary>
    public enum Ear
    {
        Left = 0,
        Right = 1,
        LEFT = Left,
        RIGHT = Right
    }

    public enum QuickSinTestType
    {
        Standard,
        Omni,
        Directional,
        HFE,

        HFELP,

        Practice,

        // How the sentence lists were chosen, as the audiometer data records it
        qstUserMonitoredND,
        qstListPasswordUnknown,
        qstListSequential,
        qstListRandom,
        qstUnknownND,
        qstForceNoRandomSeed,
        // Names the audiometry external reporting (287) uses (other version): no counterpart
        TargetMale_SnrOneToFive_Online = 49152, TargetMale_SnrFiveToZero_Online = 49153, TargetMale_SnrZeroToM5_Online = 49154, TargetMale_SnrOneToFive_Offline = 49155, TargetMale_SnrFiveToZero_Offline = 49156, TargetMale_SnrZeroToM5_Offline = 49157
    }

    [DataContract]
    public enum SpecialSignals
    {
        [EnumMember]
        BothChannelStimulus,
        [EnumMember]
        BothChannelsMasking,

        // What the other channel played during a speech-in-noise point
        [EnumMember]
        Silence,
        [EnumMember]
        RandomNoise,
        // Names the speech presentation (306) gives; no counterpart
        None = 49212,
        AsymmetricTest = 49213,
        Ipsi = 49214,
        Contra = 49215,
        HL = 49216,
        ZeroAdapter = 49217,
        UnconnectedMaskingTransducer = 49218,
        // Names the audiometry external reporting (287) uses (other version): the stimulus in both channels, in neither (masking in both)
        BothEars = BothChannelStimulus, NoEars = BothChannelsMasking
    }

    [DataContract]
    public enum SpeechPointMethod
    {
        [EnumMember]
        Standard,
        [EnumMember]
        Spiq,
        [EnumMember]
        Spin,
        MetricA = Standard,
        // Names the speech presentation (306) gives (speech in quiet / in noise)
        Normal = Standard,
        Quiet = Spiq,
        Noise = Spin
    }

    [DataContract]
    public enum Ears
    {
        [EnumMember]
        Unspecified,
        [EnumMember]
        Right,
        [EnumMember]
        Left,
        [EnumMember]
        Binaural,
        [EnumMember]
        LeftRight,

        // The names the action deserializers use
        right = Right,
        left = Left,
        none = Unspecified,
        LEFT = Left,
        RIGHT = Right,
        BINAURAL = Binaural,
        LeftEar = Left,
        RightEar = Right,
        BinauralEar = Binaural,
        Bi = Binaural,
        Both = Binaural,
        None = Unspecified,
        Unknown = Unspecified,
        // no aided ear
        Unaided = Unspecified,
        // Names the speech presentation (306) gives; Bone (the speech graph's third curve) and BothSameTransducer have no counterpart
        NeitherEar = Unspecified,
        BothEars = Binaural,
        BE = Binaural,
        L = Left,
        R = Right,
        BinauralPresentationForLeftAndRight = LeftRight,
        Bone = 49212,
        BothSameTransducer = 49213
    }
}
