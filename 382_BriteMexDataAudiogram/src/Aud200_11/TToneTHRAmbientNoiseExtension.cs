using BriteMex.Data.Common;

namespace BriteMex.Data.Audiogram.Aud200_11
{
    /// <summary>
    /// Detailed 24-band octave ambient noise test results for Tone THR
    /// </summary>
    public class TToneTHRAmbientNoiseExtension : IBaseElement
    {
        /// <summary>
        /// Constructor initalizes AmbientNoiseCurve
        /// </summary>
        public TToneTHRAmbientNoiseExtension()
        {
            // Created up front so that IsValid and callers never see a null curve.
            AmbientNoiseCurve = new TAmbientNoiseCurve24();
        }

        /// <summary>
        /// Gets or sets ambient noise curve status
        /// </summary>
        public TAmbientNoiseCurve24 AmbientNoiseCurve { get; set; }

        /// <summary>
        /// Returns true if this structure has valid data
        /// </summary>
        /// <returns>True if this structure has valid data</returns>
        public bool IsValid()
        {
            // Inherits the curve's rule, so this always returns true unless AmbientNoiseCurve has
            // been set to null, in which case it throws.
            return AmbientNoiseCurve.IsValid();
        }
	}
}
