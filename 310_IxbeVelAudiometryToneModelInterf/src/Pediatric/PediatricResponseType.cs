using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.ToneModel.Interface.Pediatric
{
    /// <summary>
    /// Members are serialized by name, so renaming one breaks data that was already stored.
    /// </summary>
    [DataContract]
    public enum PediatricResponseType
    {
        [EnumMember]
        Positive,
        [EnumMember]
        Negative,
        [EnumMember]
        Uncertain,

        // The names of the audiometer data
        Response = Positive,
        NoResponse = Negative,
        UnsureResponse = Uncertain,
        // Names the audiometry external reporting (287) uses (other version)
        Accepted = Positive, Rejected = Negative, Postponed = Uncertain
    }
}
