/*
 * Describes a data change carrying a Stenger test result.
 */
using BriteMex.Data.Audiogram.Aud200_2;

namespace BriteMex.Plugin.Aud.Logic {
    public interface IStengerChange : IDataChange {
        StengerResult Result { get; }
    }
}
