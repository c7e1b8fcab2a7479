using System.ComponentModel;
using NorsaVel.BinarySerializer;

namespace BriteMex.Plugin.Rem.DataTypes
{
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum NalNl2dbOption
    {
        //Select between using HL or SPL as the reference 
        //for the measured Output and Targets.
        dbHL,
        /// <summary>
        /// dbHL comes first, so it is the default for a new value.
        /// </summary>
        dbSPL
    }
}
