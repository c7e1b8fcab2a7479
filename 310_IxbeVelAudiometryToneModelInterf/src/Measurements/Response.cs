using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.ToneModel.Interface.Measurements
{
    /// <summary>
    /// Unknown comes first, so it is the default value. DidNotTest and CouldNotTest record that no
    /// response was measured, which differs from NoResponse. Members are serialized by name, so
    /// renames break stored data.
    /// </summary>
    [DataContract]
    public enum Response
    {
        /// <summary>
        ///     Response unknown
        /// </summary>
        [EnumMember]
        Unknown,
        /// <summary>
        ///     Response normal
        /// </summary>
        [EnumMember]
        Normal,
        /// <summary>
        ///     Response always
        /// </summary>
        [EnumMember]
        AlwaysResponse,
        /// <summary>
        ///     No test
        /// </summary>
        [EnumMember]
        DidNotTest,
        /// <summary>
        ///     Could not test
        /// </summary>
        [EnumMember]
        CouldNotTest,
        /// <summary>
        ///     Response no response
        /// </summary>
        [EnumMember]
        NoResponse,

        // The responses of the audiometer data
        Heard = Normal,
        Yes = Normal,
        NotHeard = NoResponse,
        Uncomfortable = 100,
        PowerLimit,
        UnmaskableNoResponse,
        Absent,

        // The names the Pmm presentations (349) use
        In = Normal,
        None = Unknown,

        // The names the Bekesy presentation (284) uses
        Present = Normal,
        ResponsePressed = Normal,
        NoResponsePressed = NoResponse,

        // The names the tone presentation (311) uses (Ok: the heard response its
        // audiogram gives speech threshold points). Its tables label NoStatus
        // "No Status" beside "Always Response" and "No Response", and the SII counts a
        // SatisfactoryResponse level; FalseResponse and OutsideScale have no counterpart.
        NoStatus = Normal,
        Ok = Normal,
        SatisfactoryResponse = Normal,
        Always = AlwaysResponse,
        FalseResponse = 49152,
        OutsideScale = 49153,
        // Names the audiometry external reporting (287) uses (other version): uncomfortable, unknown; masked has no counterpart
        Discomfort = Uncomfortable, Unspecified = Unknown, Masked = 49154
    }
}
