/*
 * Replays stored samples of a source signal in a repeating loop.
 */
using System;
using System.Numerics;

namespace NorsaVel.SignalProcessing.Signals
{
    public class RepeatSignal : MemorySignal
    {
        public RepeatSignal(ISignal source, long repeatLength)
            :base(source, repeatLength)
        { }

        public override double Amplitude(long index)
        {
            // Wraps the index into the stored samples; for example Length 4 and index 9 read
            // Memory[1].
            long modIndex = index % this.Length;
            return this.Memory[modIndex];
        }
    }
}
