/*
 * Describes a data change carrying a tone decay object.
 */
using BriteMex.Data.Audiogram.Aud200_2;

namespace BriteMex.Plugin.Aud.Logic {
    public interface IToneDecayChange : IDataChange {
        ToneDecay ToneDecayObj { get; }
    }
}
