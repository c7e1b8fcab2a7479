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

        // The names the session parser uses: a positive tone decay fails the test
        Fails = Positive,
        PassUnmasked = Negative,

        // The name the minor tests presentation (299) uses
        None = Empty,
        PassMaskingAlways = 100,
        PassMaskingBelow,
        PassMaskingStandard,
        PassUnmaskedUnilateralInferior,
        PassUnmaskedUnilateralSuperior,
    }
}
