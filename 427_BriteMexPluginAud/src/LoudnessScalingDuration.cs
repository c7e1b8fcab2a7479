using System.ComponentModel;

namespace BriteMex.Plugin.Aud
{
    /// <summary>Describes loudness scaling duration.</summary>
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum LoudnessScalingDuration
    {
        /// <summary>
        /// Values run from 1 s to 5 s in 0.5 s steps, so each ordinal step adds half a second.
        /// </summary>
        _1s,
        _1_5s,
        _2s,
        _2_5s,
        _3s,
        _3_5s,
        _4s,
        _4_5s,
        _5s,
        // names the configuration defaults use
        Short = _1s
    }
}
