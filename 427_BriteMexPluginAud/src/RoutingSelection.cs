using System.ComponentModel;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Defines values for routing selection by user
    /// </summary>
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum RoutingSelection
    {
        /// <summary>
        /// Selects Left
        /// </summary>
        Left,

        /// <summary>
        /// Selects Right
        /// </summary>
        Right,

        /// <summary>
        /// Selects Left And Right
        /// </summary>
        Left_and_Right
    }
}
