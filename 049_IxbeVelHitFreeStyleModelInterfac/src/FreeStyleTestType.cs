using System.Runtime.Serialization;

namespace IxbeVel.Hit.FreeStyleModel.Interface
{
    /// <summary>
    /// Enum members are serialized by name, so renaming one breaks data written earlier.
    /// </summary>
    [DataContract]
    public enum FreeStyleTestType
    {
        /// <summary>
        /// Zero is the default, so an unset value reads as Unknown.
        /// </summary>
        [EnumMember]
        Unknown = 0,

        [EnumMember]
        Sweep = 1,

        [EnumMember]
        FftAverage = 2,

        [EnumMember]
        SingleTone = 3,

        [EnumMember]
        InputOutput = 4,

        [EnumMember]
        Live = 5,
        // names the HIT free-style parser (317) uses
        [EnumMember] Curve, [EnumMember] Tone, [EnumMember] Speech, [EnumMember] Ntr, [EnumMember] Mpo,
        // names the HIT presentation (319) uses
        Broadband = FftAverage, IOCurveVsFrequency = InputOutput,
        // Names the HIT external reporting data provider (316) uses
        None = Unknown, PureTone = SingleTone
    }
}
