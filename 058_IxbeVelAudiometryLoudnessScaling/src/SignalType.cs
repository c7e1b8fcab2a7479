using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.LoudnessScalingModel.Interface
{
    [DataContract]
    public enum SignalType
    {
        /// <summary>
        /// Unknown is first and so the default value when a member is not set.
        /// </summary>
        [EnumMember]
        Unknown,
        [EnumMember]
        Tone,
        [EnumMember]
        Warble,
        [EnumMember]
        NarrowBandNoise,
        [EnumMember]
        FreshNoise,
        [EnumMember]
        ISTS,
        [EnumMember]
        SpeechNoise,
        [EnumMember]
        WhiteNoise
    }
}
