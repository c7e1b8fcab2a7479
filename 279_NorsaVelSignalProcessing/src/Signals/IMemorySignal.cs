using System;
using System.Linq;

namespace NorsaVel.SignalProcessing.Signals
{
    /// <summary>
    /// Signals that have previously sampled values that can be read from memory.
    /// </summary>
    public interface IMemorySignal : ISignal
    {
        /// <summary>
        /// Stored samples read back in place of regenerating them.
        /// </summary>
        double[] Memory { get; set; }
    }
}
