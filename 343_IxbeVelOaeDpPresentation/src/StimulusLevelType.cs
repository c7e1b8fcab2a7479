namespace IxbeVel.Oae.DpPresentation
{
    /// <summary>
    ///     Enumeration for Stimulus Type
    /// </summary>
    public enum StimulusLevelType
    {
        /// <summary>
        ///     Defines the first level of the distortion product.
        /// </summary>
        L1,

        /// <summary>
        ///     Defines the second level of the distortion product.
        /// </summary>
        L2
    }
}
