using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.MinorTestsModel.Interface.Enums
{
    [DataContract]
    public enum WeberType
    {
        /// <summary>
        /// Empty is the default; Unmeasurable marks a test attempted without a result.
        /// </summary>
        [EnumMember]
        Empty,
        [EnumMember]
        Left,
        [EnumMember]
        Right,
        [EnumMember]
        Center,
        [EnumMember]
        Unmeasurable,

        // The names the session parser uses
        Symmetrical = Center,
        Undefined = Empty,

        // The names the minor tests presentation (299) uses
        CENTER = Center,
        LEFT = Left,
        RIGHT = Right,
        UNMEASURABLE = Unmeasurable,
        EMPTY = Empty,
        Inconsistent = 100,
        InconsistentBad,
        InconsistentGood,
    }
}
