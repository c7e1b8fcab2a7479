using System.ComponentModel;
using NorsaVel.BinarySerializer;

namespace BriteMex.Plugin.Rem.DataTypes
{
    /// <summary>
    /// Vent sizes carry a leading underscore because identifiers cannot start with a digit.
    /// </summary>
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum NalNl2VentingType
    {
        Tight,
        Occluded,
        Closed,
        _1mm,
        _2mm,
        _3mm,
        Open,
        // names the fitting details of data versions 200_2 and 200_5 (478, 037) use
        Leaky,
    }
}
