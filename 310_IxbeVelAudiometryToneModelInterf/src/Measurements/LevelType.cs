using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.ToneModel.Interface.Measurements
{
    /// <summary>
    /// Members are serialized by name, so renaming one breaks data that was already stored.
    /// </summary>
    [DataContract]
    public enum LevelType
    {
        [EnumMember]
        Threshold,
        [EnumMember]
        UCL,
        [EnumMember]
        MCL,
        // modules-pmm: the name the Pmm presentations (349) use
        Ptf,

        // Aliases last, so that the members above keep values of their own.
        // The names of the audiometer data
        THR = Threshold,

        // modules-pmm: the names the Pmm presentations (349) use
        HearingLevel = Threshold,
        Htl = Threshold,
        Hl = Threshold,
        UncomfortableLevel = UCL,
        Ucl = UCL,
        Ul = UCL,

        // modules-audiometry: the name the Bekesy presentation (284) uses
        Hearing = Threshold,

        // report-367b: the names the tone presentation (311) uses for the same levels (its level
        // editor labels ThresholdAdjusted "Threshold", MostComfortable "MCL", UncomfortableLoudness
        // "UCL"; the tables and the legend select thresholds by the others)
        ClinicalThreshold = Threshold,
        ThresholdLevel = Threshold,
        HTL = Threshold,
        ThresholdAdjusted = Threshold,
        MostComfortable = MCL,
        UncomfortableLoudness = UCL,
        // modules-287: names the audiometry external reporting (287) uses (other version)
        LoudnessMatchedComfortLevel = MCL, UncomfortableLoudnessLevel = UCL
    }
}
