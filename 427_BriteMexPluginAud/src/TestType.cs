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
    }
}
