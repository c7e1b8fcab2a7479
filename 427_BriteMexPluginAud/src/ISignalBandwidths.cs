using System;
using System.Collections.Generic;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// ISTS signal bandwidths interface.
    /// </summary>
    public interface ISignalBandwidths : ICloneable
    {
        /// <summary>
        /// Widths of signal bandwidths of ISTS signal for frequencies.
        /// </summary>
        List<BandWidth> Widths { get; }
    }
}
