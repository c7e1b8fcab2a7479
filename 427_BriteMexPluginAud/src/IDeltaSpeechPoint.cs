using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Partial update of a speech point; all members are read only and null means not specified.
    /// </summary>
    public interface IDeltaSpeechPoint
    {
        /// <summary>
        /// The intensity of the speech signal in dB; Defaults to -10
        /// </summary>
        short? Intensity1 { get; }

        /// <summary>
        /// The intensity of the SPL intensity of the signal; Defaults to 75
        /// </summary>
        short? Intensity2 { get; }

        /// <summary>
        /// The score of the test; Defaults to 0 %
        /// </summary>
        short? Score { get; }

        /// <summary>
        /// The number of presented words; Defaults to 0
        /// </summary>
        short? Words { get; }

        /// <summary>
        /// The method used to calculate the score
        /// </summary>
        SpeechPointMethod? Method { get; }

        /// <summary>
        /// The measurement status of the point
        /// </summary>
        TPointStatus? Status { get; }
    }
}
