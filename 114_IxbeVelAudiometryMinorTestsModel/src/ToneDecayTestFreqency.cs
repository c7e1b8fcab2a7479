/*
 * Only three distinct frequency values exist (0, 1, 2). Every other name is an alias of one of
 * them.
 */
using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.MinorTestsModel.Interface
{
    [DataContract]
    public enum ToneDecayTestFreqency
    {
        [EnumMember]
        Frequency05Khz,
        [EnumMember]
        Frequency1Khz,
        [EnumMember]
        Frequency2Khz,

        /// <summary>
        /// Aliases share a value, so _0_5_KHZ, halfK and Frequency05Khz are equal and act as the
        /// same dictionary key.
        /// </summary>
        _0_5_KHZ = Frequency05Khz,
        _1_KHZ = Frequency1Khz,
        _2_KHZ = Frequency2Khz,

        // The names the minor tests presentation (299) uses
        halfK = Frequency05Khz,
        oneK = Frequency1Khz,
        twoK = Frequency2Khz,
    }
}
