namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// sub category to be used in TinnitusAssessmentMeasurementResults. Defines which measurement result will be saved
    /// </summary>
    public enum TinnitusInhibChar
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
        /// Reduced
        /// </summary>
        Reduced,

        /// <summary>
        /// Absent
        /// </summary>
        Absent,
        // names 423 uses (other version)
        NoValue = 12289, NotInhibitedMasker = 12291, CompleteInhibition = Complete, NotInhibited = Absent, PartInhibition = Partial
    }
}
