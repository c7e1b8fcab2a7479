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
        Hearing = Threshold
    }
}
