/*
 * Exposes tone audiogram storage to dependency injection as IToneDataStorage, reusing the generic
 * audiometry storage base keyed by ToneId with Tone values. Its only logic of its own is the Parse
 * override, which turns one audio session into a Tone.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.TaldaLia;
using IxbeVel.Audiometry.LanmeLia.Interface;
using IxbeVel.Audiometry.ActionDeserializer.Interface;
using IxbeVel.Audiometry.ToneModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Audiometry.LanmeLia
{
    [RegisterType(typeof(IToneDataStorage))]
    public class LanmeLia : AudiometryDataStorageBase<ToneId, Tone>, IToneDataStorage
    {
        public LanmeLia(ISolnotiaAudActionSupplier dataSupplier, IAudiometryActionDeserializer actionDeserializer, IMessenger messenger,
            ILogger logger)
            : base(messenger, actionDeserializer, dataSupplier, logger)
        {
        }

        /// <summary>
        /// A new ToneParser is built on every call because the parser collects tests and attributes
        /// in its instance fields.
        /// </summary>
        protected override Tone Parse(BriteMex.Data.Audiogram.Aud200_12XML.TAudioSession audSession)
        {
            var parser = new ToneParser(audSession);
            return parser.ParseTone();
        }
    }
}
