namespace IxbeVel.Audiometry.SpeechConfigurationModel.Interface.Common
{
    using System.Runtime.Serialization;

    [DataContract]
    public enum SpeechTestType
    {
        /// <summary>
        /// Values follow declaration order, so adding a member anywhere but the end changes stored
        /// numbers.
        /// </summary>
        [EnumMember]
        SpeechDetectionThreshold,
        [EnumMember]
        SpeechRecognisionThreshold,
        [EnumMember]
        MostComfortableLevel,
        [EnumMember]
        UncomfortableLevel,
        [EnumMember]
        WordRecognitionScore,
        // names the speech configuration model (304) uses
        Other,
        SDT = SpeechDetectionThreshold,
        SRT = SpeechRecognisionThreshold,
        MCL = MostComfortableLevel,
        UCL = UncomfortableLevel
    }
}
