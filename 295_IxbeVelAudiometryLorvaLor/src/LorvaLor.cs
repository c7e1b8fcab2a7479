/*
 * Supplies tinnitus data as the registered ITinnitusDataStorage global singleton. The constructor
 * hands its messenger, deserializer, data supplier and logger to AudiometryDataStorageBase, and
 * the Parse override turns each audiometry session into a Tinnitus model through TinnitusParser.
 */
using Jalvetro.Framework.DI;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.ActionDeserializer.Interface;
using IxbeVel.Audiometry.TaldaLia;
using IxbeVel.Audiometry.LorvaLor.Interface;
using IxbeVel.Audiometry.TinnitusModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Audiometry.LorvaLor
{
    [RegisterType(typeof(ITinnitusDataStorage))]
    public class LorvaLor : AudiometryDataStorageBase<TinnitusId, Tinnitus>, ITinnitusDataStorage, IGlobalSingletonDependency
    {
        public LorvaLor(ISolnotiaAudActionSupplier dataSupplier, IAudiometryActionDeserializer actionDeserializer, IMessenger messenger, ILogger logger)
            : base(messenger, actionDeserializer, dataSupplier, logger)
        {
        }

        /// <summary>
        /// A fresh parser is built for every call because TinnitusParser appends to a list that it
        /// never clears, so reusing one would mix results.
        /// </summary>
        protected override Tinnitus Parse(BriteMex.Data.Audiogram.Aud200_12XML.TAudioSession audSession)
        {
            TinnitusParser parser = new TinnitusParser(audSession);
            return parser.ParseTinnitus();
        }
    }
}
