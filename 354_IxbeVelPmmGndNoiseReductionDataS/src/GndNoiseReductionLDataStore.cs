/*
 * Closes the generic store over the left side: the model id is NoiseReductionLId and the supplier
 * type is LeftSupplierId. It is marked with RegisterType for
 * INoiseReductionDataStorage<NoiseReductionLId>, so CreateNewModelId takes its first branch.
 */
using IxbeVel.Pmm.ActionDeserializer.Interface;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.NoiseReductionModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.GndNoiseReductionDataStore.Interface;

namespace IxbeVel.Pmm.GndNoiseReductionDataStore
{
    [RegisterType( typeof( INoiseReductionDataStorage<NoiseReductionLId> ) )]
    public class GndNoiseReductionLDataStore : GndNoiseReductionDataStore<NoiseReductionLId, LeftSupplierId>
    {
        /// <summary>
        /// Adds no logic of its own; the left supplier and the deserializer pass unchanged to the
        /// generic base.
        /// </summary>
        public GndNoiseReductionLDataStore(IMessenger messenger, ISolnotiaPmmActionSupplier<LeftSupplierId> dataSupplier, IPmmActionDeserializer pmmActionDeserializer, ILogger logger)
            :
            base(messenger, dataSupplier, pmmActionDeserializer, logger)
        { }
    }
}
