/*
 * Data-contract enum for curve point density; Resolution21 and Resolution161 are aliases for the
 * two members.
 */
using System.Runtime.Serialization;

namespace IxbeVel.Pmm.FreeStyleModel.Interface
{
    [DataContract]
    public enum CurveResolution
    {
        [EnumMember]
        ThreePointsPerOctave,
        [EnumMember]
        TwentyFourPointsPerOctave,

        /// <summary>
        /// Aliases share underlying values, so they compare equal to the members they name.
        /// </summary>
        Resolution21 = ThreePointsPerOctave,

        Resolution161 = TwentyFourPointsPerOctave
    }
}
