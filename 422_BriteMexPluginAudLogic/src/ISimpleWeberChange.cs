/*
 * Describes a data change carrying a simple Weber result.
 */
using BriteMex.Data.Audiogram.Aud200_2;

namespace BriteMex.Plugin.Aud.Logic {
    public interface ISimpleWeberChange : IDataChange {
        WeberResult Result { get; }
    }
}
