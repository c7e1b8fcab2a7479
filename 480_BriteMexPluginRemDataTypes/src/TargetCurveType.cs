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
        REAR,
        // names the fitting details of data versions 200_2 and 200_5 (478, 037) use
        Meas649,
        // name the manual target rule (491) uses for a gain target
        TargetGain = Reig,
    }
}
