/*
 * Defines a read-only pair of frequency and level: the interface exposes the two getters and the
 * struct sets both once in its constructor.
 */
using BriteMex.Utility;

namespace BriteMex.Plugin.Shared.Vsm.Types
{
    public interface IFreqAndLevel
    {
        int Frequency { get; }
        int Level { get; }
    }

    public struct FreqAndLevel : IFreqAndLevel
    {
        public FreqAndLevel(int frequency, int level) : this()
        {
            Frequency = frequency;
            Level = level;
        }

        public int Frequency { get; }

        public int Level { get; }
    }
}
