using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.MinorTestsModel.Interface.Enums
{
    [DataContract]
    public enum Result
    {
        /// <summary>
        /// Empty is the default value, so unset fields read as Empty rather than Minus.
        /// </summary>
        [EnumMember]
        Empty,
        [EnumMember]
        Plus,
        [EnumMember]
        Minus,

        // The names the session parser uses
        Positive = Plus,
        Negative = Minus,
        Undefined = Empty,

        // The names the minor tests presentation (299) uses for Rinne and Stenger
        NotTested = Empty,
        Normal = Plus,
        NotNormal = Minus,
        None = Empty,
        PositiveResult = Plus,
        NegativeResult = Minus,
    }
}
