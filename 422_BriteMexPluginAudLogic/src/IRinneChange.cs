/*
 * Describes a data change carrying a Rinne test object.
 */
using BriteMex.Data.Audiogram.Aud200_2;

namespace BriteMex.Plugin.Aud.Logic {
    public interface IRinneChange : IDataChange {
        Rinne RinneObj { get; }
    }
}
