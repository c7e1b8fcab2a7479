/*
 * Describes a data change that carries a newly chosen tone audiogram method.
 */
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud.Logic {
    public interface IAudMethodChange : IDataChange {
        ToneAudiogramType NewAudMethod { get; }
    }
}
