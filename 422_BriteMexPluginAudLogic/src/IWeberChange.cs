/*
 * Describes a data change carrying a Weber result and its frequency.
 */
using BriteMex.Data.Audiogram.Aud200_2;

namespace BriteMex.Plugin.Aud.Logic {
    public interface IWeberChange : IDataChange {
        WeberResult Result { get; }
        short Freq { get; }
    }
}
