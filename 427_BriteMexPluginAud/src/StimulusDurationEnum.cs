using System.ComponentModel;

namespace BriteMex.Plugin.Aud
{
    /// <summary>Duration of a stimulus presentation</summary>
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum StimulusDurationEnum
    {
        /// <summary>Manual duration</summary>
        Manual,
        /// <summary>
        /// Each step adds half a second, so a member's value is its duration times 2, e.g. _2_5s =
        /// 5 and _10s = 20. Manual = 0 has no duration.
        /// </summary>
        _0_5s,
        _1s,
        _1_5s,
        _2s,
        _2_5s,
        _3s,
        _3_5s,
        _4s,
        _4_5s,
        _5s,
        _5_5s,
        _6s,
        _6_5s,
        _7s,
        _7_5s,
        _8s,
        _8_5s,
        _9s,
        _9_5s,
        _10s,
        // names the configuration defaults use
        Varies = Manual,
        // names 423 uses (other version)
        Normal = 12288,
        // names the audiometer driver (413) uses
        Continuous = 20480,
    }
}
