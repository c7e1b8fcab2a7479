namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// possible values for the maskability of a tinnitus of a patient
    /// </summary>
    public enum TinnitusMaskability
    {
        /// <summary>
        /// Complete
        /// </summary>
        Complete,

        /// <summary>
        /// Partial
        /// </summary>
        Partial,

        /// <summary>
        /// None
        /// </summary>
        None,

        /// <summary>
        /// Exacerbation
        /// </summary>
        Exacerbation,
        // names 423 uses (other version)
        NoValue = 12289, OnsetAndOffset = 12290, CompletelySuppressed = Complete, PartlySuppressed = Partial, Unmaskable = None
    }
}
