using System.Runtime.Serialization;

namespace IxbeVel.VideoOtoscopy.Interface
{
    /// <summary>
    /// Enum values are serialized by member name, so renaming a member breaks stored data.
    /// </summary>
    [DataContract]
    public enum Ear
    {
        [EnumMember]
        Left,
        [EnumMember]
        Right,
        [EnumMember]
        Both,

        // The name the camera image table editor (372) gives both ears
        Default = Both
    }
}
