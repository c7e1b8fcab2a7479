using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Partial update of a tone point; Freq2, the statuses and MaskingWarning are read only here
    /// while the other values can be set.
    /// </summary>
    public interface IDeltaTonePoint
    {
        /// <summary>
        /// The frequency of the signal; Defaults to 1000
        /// </summary>
        short? Freq1 { get; set; }

        /// <summary>
        /// The optional second frequency of the signal; Defaults to 1000
        /// </summary>
        short? Freq2 { get; }

        /// <summary>
        /// The intensity of the signal in dB HTL; Defaults to -10
        /// </summary>
        short? Intensity1 { get; set; }

        /// <summary>
        /// The intensity of the SPL intensity of the signal; Defaults to 75
        /// </summary>
        short? Intensity2 { get; set; }

        /// <summary>
        /// The intensity of the inter-octave intensity of the signal; Defaults to -10
        /// </summary>
        short? IntensitySecondary { get; set; }

        /// <summary>
        /// The intensity of the masking signal in dB; The resolution of the modality should be 1 dB for air-conduction and 5 dB for bone-conduction
        /// </summary>
        short? MaskingThreshold { get; set; }

        /// <summary>
        /// Wheter or not the result of the measurment was satisfactory or not; Defaults to Undefined
        /// </summary>
        TPointStatus? Status { get; }

        /// <summary>
        /// Whether or not the result of the inter-octave measurment was satisfactory or not; Defaults to Undefined
        /// </summary>
        TPointStatus? StatusSecondary { get; }

        /// <summary>
        /// Determines wheter the masking level is exceed, which indictates a screening result might not be reliable
        /// </summary>
        bool? MaskingWarning { get; }
    }
}
