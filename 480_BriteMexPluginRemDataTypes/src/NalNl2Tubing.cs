using System.ComponentModel;
using NorsaVel.BinarySerializer;

namespace BriteMex.Plugin.Rem.DataTypes
{
    /// <summary>
    /// Tubing choices for NAL-NL2, with None for setups that have no tubing.
    /// </summary>
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum NalNl2Tubing
    {
        Libby4,
        Libby3,
        N13,
        ThinTube,
        RITC,
        None,
        // names the fitting details of data versions 200_2 and 200_5 (478, 037) use
        VeryShort,
    }
}
