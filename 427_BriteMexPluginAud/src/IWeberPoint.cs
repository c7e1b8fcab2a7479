using System;
using BriteMex.Data.Audiogram.Aud200_2;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Weber point interface.
    /// </summary>
    public interface IWeberPoint : IComparable<IWeberPoint>
    {
        /// <summary>
        /// Get frequency.
        /// <remarks>Only left ear test frequencies for equal intensities are used.
        /// Other test frequencies are for audiologist compute interaural differences to help diagnosting.
        /// </remarks>
        /// </summary>
        short Freq { get; }

        /// <summary>Get weber result.</summary>
        WeberResult Result { get; }
    }
}
