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

        // modules-audiometry: the pediatric front page (301) pages responses aided or in the field
        AidedOrFieldTest = 3,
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
        qstForceNoRandomSeed
    }

    /// <summary>
    /// No EnumMember marks, unlike Aided and Ears.
    /// </summary>
    [DataContract]
    public enum SpecialSignals
    {
        BothChannelStimulus,
        BothChannelsMasking,

        // What the other channel played during a speech-in-noise point
        Silence,
        RandomNoise
    }

    [DataContract]
    public enum SpeechPointMethod
    {
        Standard,
        Spiq,
        Spin,
        MetricA = Standard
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
        Unaided = Unspecified
    }
}
