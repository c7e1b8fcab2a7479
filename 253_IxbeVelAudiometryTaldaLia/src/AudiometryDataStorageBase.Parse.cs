using IxbeVel.Audiometry.ActionDeserializer.Interface;
using BriteMex.Data.Audiogram.Aud200_12XML;

namespace IxbeVel.Audiometry.TaldaLia
{
    public abstract partial class AudiometryDataStorageBase<TModelId, TIDataItem>
    {
        private readonly IAudiometryActionDeserializer _actionDeserializer;

        /// <summary>
        /// Makes the store's item from a deserialized audiometry session.
        /// </summary>
        protected abstract TIDataItem Parse(TAudioSession audSession);
    }
}
