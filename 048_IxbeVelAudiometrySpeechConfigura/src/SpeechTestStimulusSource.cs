/*
 * Names where the stimulus of a speech test comes from. Unknown is 0, so it is the value of an
 * unset field.
 */
namespace IxbeVel.Audiometry.SpeechConfigurationModel.Interface
{
    using System.Runtime.Serialization;

    [DataContract]
    public enum SpeechTestStimulusSource
    {
        [EnumMember]
        Unknown = 0,
        [EnumMember]
        Live = 1,
        [EnumMember]
        LineIn = 2,
        [EnumMember]
        Cd = 3,
        [EnumMember]
        File = 4,
        // Names the speech presentation (306) gives; ImportantKeywords has no counterpart
        CD = Cd,
        /// <summary>
        /// This member has no EnumMember attribute.
        /// </summary>
        ImportantKeywords = 49212
    }
}
