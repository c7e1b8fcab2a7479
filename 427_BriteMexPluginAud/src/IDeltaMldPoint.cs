using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Partial update of an MLD point; each null member means that value is not specified and stays
    /// as it is.
    /// </summary>
    public interface IDeltaMldPoint
    {
        /// <summary>
        /// The frequency of the signal; Gating is always Hann100 ms; Defaults to 1000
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
        /// Determines which type of presentation, quiet-, symmetric or spatial separation, to use; Defaults to SpatialSeparation
        /// </summary>
        MldPresentationMode? MldPresentationMode { get; set; }
    }
}
