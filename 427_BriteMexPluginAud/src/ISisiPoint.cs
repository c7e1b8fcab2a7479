using System;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// SISI point interface
    /// </summary>
    public interface ISisiPoint : IComparable<ISisiPoint>
    {
        /// <summary>
        /// The frequency of the signal; Defaults to 1000 Hz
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
        /// The modulation size in dB (0-100%); Defaults to 30 %
        /// </summary>
        short ModSize { get; }

        /// <summary>
        /// The number of masking noise hits; Defaults to 10
        /// </summary>
        short NoOfHits { get; }

        /// <summary>
        /// The number of steps before a masking noise hit is played; Defaults to 4
        /// </summary>
        short NoOfIncrements { get; }

        /// <summary>
        /// Determines if this ISisiPoint is undefined or not
        /// </summary>
        bool IsUndefined { get; }
    }
}
