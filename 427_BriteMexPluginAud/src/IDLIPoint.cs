using System;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// DLI point
    /// </summary>
    public interface IDLIPoint : IComparable<IDLIPoint>
    {
        /// <summary>
        /// Frequency 1 in Hz
        /// </summary>
        short Freq1 { get; }
        /// <summary>
        /// Intensity 1
        /// </summary>
        short Intensity1 { get; }
        /// <summary>
        /// Intensity 2
        /// </summary>
        short Intensity2 { get; }
        /// <summary>
        /// Modulation size
        /// </summary>
        short ModSize { get; }
        /// <summary>
        /// Undefined point?
        /// </summary>
        bool IsUndefined { get; }
    }

    /// <summary>
    /// Partial counterpart of IDLIPoint: only the members that are not null are applied.
    /// </summary>
    public interface IDeltaDLIPoint
    {
        short? Freq1 { get; set; }
        short? Intensity1 { get; set; }
        short? Intensity2 { get; set; }
        short? ModSize { get; set; }
    }

}
