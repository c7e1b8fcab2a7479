using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.MinorTestsModel.Interface
{
    [DataContract]
    public enum ToneDecayTestResult
    {
        /// <summary>
        /// Empty is the default for values never set.
        /// </summary>
        [EnumMember]
        Empty,
        [EnumMember]
        Normal,
        [EnumMember]
        Marked,
        [EnumMember]
        Mild,
        [EnumMember]
        Moderate,
        [EnumMember]
        Negative,
        [EnumMember]
        Positive,
    }
}
