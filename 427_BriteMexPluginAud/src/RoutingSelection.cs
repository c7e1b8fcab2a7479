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
        Left_and_Right,
        // names the configuration defaults use
        Binaural = Left_and_Right, RightOnly = Right, T2L = Left, Sound = Right,
        _HA_2 = Left_and_Right, _SpecialTest = Right,
        // names the configuration uses
        LeftOnly = Left, LeftRight = Left_and_Right,
        // names of the version 424 uses
        Contralateral = 12288, Diotic = 12289, Front = 12290, Monaural = 12291
    }
}
