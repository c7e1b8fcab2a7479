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
        // names of the version 424 uses (Diotic: both ears, as Left_and_Right)
        Contralateral = 12288, Diotic = Left_and_Right, Front = 12290, Monaural = 12291,
        // names 423 uses (other version)
        Invalid = 12292, Lateral = 12293, Route1 = 12294, Route2 = 12295, RouteCombined = 12296, SpeakerCh1 = 12297, SpeakerCh2 = 12298, SpeakerIT = 12299,
        // other spellings 433 uses for the ears (both ears is Left_and_Right, as Binaural)
        Both = Left_and_Right, left = Left, right = Right, binaural = Left_and_Right, LeftAndRight = Left_and_Right,
        // names 433's routing calculator and pediatric view use (other version): no counterpart
        Ac = 22721, Bc = 22722, Ipsilateral = 22723, NoneOrSoundField = 22724,
        // names the audiometry external reporting (287) uses (other version): the center (both ears)
        rsLeft = Left, rsRight = Right, rsCenter = Left_and_Right
    }
}
