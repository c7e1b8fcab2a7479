namespace BriteMex.Plugin.Aud
{
    /// <summary>Distinguishes stimulus from masking</summary>
    public enum StimulusMasking
    {
        /// <summary>Stimulus</summary>
        Stimulus,

        /// <summary>Masking</summary>
        Masking,
        // names 432 uses (other version)
        Unmasked = Stimulus, Masked = Masking
    }
}
