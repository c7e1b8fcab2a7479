/*
 * Holds a signal as an array of samples, either read from another ISignal over indices
 * 0..length−1, taken from a given array, or zero-filled. Reads outside 0..Length−1 return 0.
 */
namespace NorsaVel.SignalProcessing.Signals
{
    public class MemorySignal : IMemorySignal
    {

        public MemorySignal(ISignal source, long length)
        {
            Length = length;
            Memory = new double[Length];
            for (uint i = 0; i < Length; i++)
            {
                Memory[i] = source.Amplitude(i);
            }
        }
        /// <summary>
        /// Keeps the caller's array itself, so later writes to that array show through Amplitude.
        /// </summary>
        public MemorySignal(double[] memory)
        {
            Length = memory.Length;
            Memory = memory;
        }
        public MemorySignal(long length)
        {
            Length = length;
            Memory = new double[length];
        }
        public long Length { get; private set; }

        public virtual double Amplitude(long index)
        {
            if ((index >= 0) && (index < Length))
                return Memory[index];
            return 0;
        }


        /// <summary>
        /// Setting Memory does not update Length, and Amplitude bounds its index by Length.
        /// </summary>
        public double[] Memory
        {
            get;
            set;
        }
    }
}
