using System.ComponentModel;

namespace BriteMex.Plugin.Rem.DataTypes
{
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum UseBoneConduction
    {
        //Specify whether bone conduction transducers
        //may be requested as output transducers, or only
        //air conduction transducers are supported.
        Yes,
        /// <summary>
        /// Yes comes first, so it is the default value of this enum.
        /// </summary>
        No
    }
}
