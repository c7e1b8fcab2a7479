namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// TinnitusAftereffectDataField, the internal dataitem id for different data in a TinnitusEval object
    /// </summary>
    public enum TinnitusEvalField
    {
        /// <summary>
        /// PitchMatching
        /// </summary>
        PitchMatching,

        /// <summary>
        /// LoudnessMatching
        /// </summary>
        LoudnessMatching,

        /// <summary>
        /// HearingThreshold
        /// </summary>
        HearingThreshold,

        /// <summary>
        /// MaskingNoiseThreshold
        /// </summary>
        MaskingNoiseThreshold,

        /// <summary>
        /// MinimumMaskingLevel
        /// </summary>
        MinimumMaskingLevel,

        /// <summary>
        /// ResidualInhibitionMeasCond
        /// </summary>
        ResidualInhibitionMeasCond,

        /// <summary>
        /// Maskability
        /// </summary>
        Maskability,

        /// <summary>
        /// ResidualInhibition
        /// </summary>
        ResidualInhibition,

        /// <summary>
        /// InhibitionCharacteristic
        /// </summary>
        InhibitionCharacteristic,
        // names 423 uses (other version); InhibChar is the inhibition characteristic (423's
        // TinnitusHelper shows the InhibChar value under it), so it is an alias, not a field of its own
        InhibChar = InhibitionCharacteristic,
        // names 433's tinnitus evaluation grid uses for the same fields
        PitchMatch = PitchMatching, LoudnessMatch = LoudnessMatching, InhibitionCharactersitics = InhibitionCharacteristic,
        // names 431's report values use for the matched pitch and loudness
        PitchMatchingResult = PitchMatching, LoudnessMatchingResult = LoudnessMatching
    }
}
