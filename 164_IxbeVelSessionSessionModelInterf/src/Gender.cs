/*
 * Serializable gender values; NotAssigned is an alias that shares value 0 with Unknown, so the two
 * compare equal.
 */
using System.Runtime.Serialization;

namespace IxbeVel.Session.SessionModel.Interface
{
    [DataContract]
    public enum Gender
    {
        [EnumMember]
        Unknown,
        [EnumMember]
        Male,
        [EnumMember]
        Female,
        NotAssigned = Unknown
    }
}
