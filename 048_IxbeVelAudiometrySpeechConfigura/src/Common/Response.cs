/*
 * Lists the response kinds a speech symbol condition can match. Undefined has no EnumMember
 * attribute and shares value 0 with Normal, so it serializes as Normal.
 */
namespace IxbeVel.Audiometry.SpeechConfigurationModel.Interface.Common
{
    using System.Runtime.Serialization;

    [DataContract]
    public enum Response
    {
        [EnumMember]
        Normal = 0,
        [EnumMember]
        AlwaysResponse = 1,
        [EnumMember]
        NoResponse = 2,
        [EnumMember]
        CouldNotTest = 3,
        [EnumMember]
        DidNotTest = 4,
        // names the speech configuration model (304) uses
        Undefined = Normal
    }
}
