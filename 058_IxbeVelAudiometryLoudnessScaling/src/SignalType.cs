/*
 * Stimulus signal types; only members marked EnumMember can be written by the data contract
 * serializer, and the rest are aliases and extra values.
 */
using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.LoudnessScalingModel.Interface
{
    [DataContract]
    public enum SignalType
    {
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
        WhiteNoise,

        // The signals of the loudness scaling data
        Sine = Tone,
        Narrowband = NarrowBandNoise,
        Voice = SpeechNoise,
        /// <summary>
        /// Own starts at 100, clear of the serialized values 0 to 7, and Stimuli, Pulsatin and
        /// Harmonic follow as 101 to 103.
        /// </summary>
        Own = 100,
        Stimuli,
        Pulsatin,
        Harmonic
    }
}
