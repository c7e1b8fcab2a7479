/*
 * Enumerates seven tubing options whose text conversion is delegated to LocalEnumTypeConverter.
 */
using System.ComponentModel;

namespace BriteMex.Plugin.Rem.DataTypes
{
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum ShownNalNl1Tubing
    {
        Libby4,
        Libby3,
        Cfa2Horn,
        Cfa3SteppedBore,
        N13,
        _6C5,
        _6C10

    }
}
