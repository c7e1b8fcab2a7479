/*
 * Enumerates five transducer options whose text conversion is delegated to LocalEnumTypeConverter.
 */
using System.ComponentModel;

namespace BriteMex.Plugin.Rem.DataTypes
{
    [TypeConverter(typeof(LocalEnumTypeConverter))]    
    public enum ShownNalNl1Transducer
    {
        SupraAuralHeadphone,
        InsertEarphone,
        InsertEarphonePlusMold,
        Ls0,
        Ls45
    }
}
