using System.ComponentModel;
using NorsaVel.BinarySerializer;

namespace BriteMex.Plugin.Rem.DataTypes
{
    /// <summary>
    /// Converted through the shared local enum converter for display text.
    /// </summary>
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum TargetCurveType
    {
        /// <summary>
        /// Reig
        /// </summary>
        Reig,
        /// <summary>
        /// REAR
        /// </summary>
        REAR
    }
}
