namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Partial update of a SISI point; a null member means not specified, so only the non-null
    /// values are applied.
    /// </summary>
    public interface IDeltaSisiPoint
    {
        /// <summary>
        /// The frequency of the signal; Defaults to 1000 Hz
        /// </summary>
        short? Freq1 { get; set; }

        /// <summary>
        /// The intensity of the signal in dB HTL; Defaults to -10
        /// </summary>
        short? Intensity1 { get; set; }

        /// <summary>
        /// The intensity of the SPL intensity of the signal; Defaults to 75
        /// </summary>
        short? Intensity2 { get; set; }

        /// <summary>
        /// The modulation size in dB (0-100%); Defaults to 30 %
        /// </summary>
        short? ModSize { get; set; }

        /// <summary>
        /// The number of masking noise hits; Defaults to 10
        /// </summary>
        short? NoOfHits { get; set; }

        /// <summary>
        /// The number of steps before a masking noise hit is played; Defaults to 4
        /// </summary>
        short? NoOfIncrements { get; set; }
    }
}
