using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// List of transducer levels
    /// </summary>
    public interface ITransducerList
    {
        /// <summary>
        /// Valid indices run from 0 to Count - 1; GetTransducer looks a transducer up by type
        /// instead.
        /// </summary>
        int Count { get; }
        ITransducer this[int index] { get; }

        /// <summary>
        /// Get transducer based on its type
        /// </summary>
        /// <param name="type">Transducer type</param>
        /// <returns>Returned transducer.</returns>
        ITransducer GetTransducer(TTransType type);
    }
}
