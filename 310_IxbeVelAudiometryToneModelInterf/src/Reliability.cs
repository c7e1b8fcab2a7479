using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.ToneModel.Interface
{
    /// <summary>
    /// Undetermined comes first, so it is the default value. Members are serialized by name.
    /// </summary>
    [DataContract]
    public enum Reliability
    {
        [EnumMember]
        Undetermined,
        [EnumMember]
        Good,
        [EnumMember]
        Fair,
        [EnumMember]
        Poor,

        // The names of the audiometer data
        Valid = Good,
        Invalid = Poor,
        Unreliable = Undetermined,

        // The tone presentation's (311) reliability table treats NONE as no data
        NONE = Undetermined,
        // Names the audiometry external reporting (287) uses (other version)
        Yes = Good, Doubtful = Fair, No = Poor, Unspecified = Undetermined
    }
}
