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
        UCL = UncomfortableLevel,
        // Names the speech presentation (306) gives; its default rows' SingularTest, ComparisonTest, StenBergTest have no counterpart
        WRS = WordRecognitionScore,
        SingularTest = 49212,
        ComparisonTest = 49213,
        StenBergTest = 49214
    }
}
