namespace BriteMex.Plugin.Aud
{
    /// <summary> Test types for audiometry </summary>
    public enum TestType
    {
        /// <summary> All</summary>
        All,
        /// <summary> AC</summary>
        AC,
        /// <summary> BC</summary>
        BC,
        /// <summary> SF</summary>
        SF,
        /// <summary> MCL</summary>
        MCL,
        /// <summary> UCL</summary>
        UCL,
        // names 430's tone view filters the compared curves with (other version), one to one with the compare box's list (All, AC, BC, SF) and MCL/UCL
        Both = All, AirOnly = AC, BoneOnly = BC, FreeField = SF, MclOnly = MCL, UclOnly = UCL,
        // names 431's tone compare legend uses
        AirConduction = AC, BoneConduction = BC, SoundField = SF, MostComfortableLevel = MCL, UnComfortableLevel = UCL
    }
}
