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
        // The name the Pmm presentations (349) use
        Ptf,

        // Aliases last, so that the members above keep values of their own.
        // The names of the audiometer data
        THR = Threshold,

        // The names the Pmm presentations (349) use
        HearingLevel = Threshold,
        Htl = Threshold,
        Hl = Threshold,
        UncomfortableLevel = UCL,
        Ucl = UCL,
        Ul = UCL,

        // The name the Bekesy presentation (284) uses
        Hearing = Threshold,

        // The names the tone presentation (311) uses for the same levels (its level
        // editor labels ThresholdAdjusted "Threshold", MostComfortable "MCL", UncomfortableLoudness
        // "UCL"; the tables and the legend select thresholds by the others)
        ClinicalThreshold = Threshold,
        ThresholdLevel = Threshold,
        HTL = Threshold,
        ThresholdAdjusted = Threshold,
        MostComfortable = MCL,
        UncomfortableLoudness = UCL,
        // Names the audiometry external reporting (287) uses (other version)
        LoudnessMatchedComfortLevel = MCL, UncomfortableLoudnessLevel = UCL
    }
}
