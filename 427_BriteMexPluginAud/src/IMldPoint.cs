using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Full MLD point; defaults are the same as in IDeltaMldPoint, and IsUndefined marks a point
    /// with no value.
    /// </summary>
    public interface IMldPoint
    {
        /// <summary>
        /// The frequency of the signal; Gating is always Hann100 ms; Defaults to 1000
        /// </summary>
        short Freq1 { get; }
 
        /// <summary>
        /// The intensity of the signal in dB HTL; Defaults to -10
        /// </summary>
        short Intensity1 { get; }

        /// <summary>
        /// The intensity of the SPL intensity of the signal; Defaults to 75
        /// </summary>
        short Intensity2 { get; }

        /// <summary>
        /// Determines which type of presentation, quiet-, symmetric or spatial separation, to use; Defaults to SpatialSeparation
        /// </summary>
        MldPresentationMode MldPresentationMode { get; }

        /// <summary>
        /// Determines if this IMldPoint is undefined or not
        /// </summary>
        bool IsUndefined { get; }
    }
}
