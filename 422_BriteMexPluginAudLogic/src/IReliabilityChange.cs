/*
 * Describes a data change carrying a new reliability result.
 */
using BriteMex.Data.Audiogram.Aud200_2;

namespace BriteMex.Plugin.Aud.Logic {
    public interface IReliabilityChange : IDataChange {
        ReliabilityResult Result { get; }
    }
}
