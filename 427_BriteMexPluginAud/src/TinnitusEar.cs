namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Usage of ears
    /// </summary>
    public enum TinnitusEar
    {
        /// <summary>
        /// Left Ear
        /// </summary>
        Left,

        /// <summary>
        /// Right Ear
        /// </summary>
        Right,

        /// <summary>
        /// Both Ears
        /// </summary>
        Both,
        // the name 423 uses (other version) for both ears
        Binaural = Both
    }

}
