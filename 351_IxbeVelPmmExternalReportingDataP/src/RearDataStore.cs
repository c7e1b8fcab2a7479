/*
 * Turns supplied PMM data containers into RearTest results, one store per ear side. The generic
 * store fills the two base-class hooks: RearDataParser builds the test from the container content,
 * and the newest WxReflex timestamp becomes the measurement date. Each subclass pairs one model id
 * with its supplier id and registers under the matching storage interface.
 */
using System;
using System.Linq;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using IxbeVel.Pmm.GndRearDataStore.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.RearModel.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Pmm.ExternalReportingDataProvider
{
    /// <summary>
    /// Abstract, so only the side-specific subclasses below can be created.
    /// </summary>
    public abstract class RearDataStore<TModelId, TSupplierId>
        : PmmDataStorageBase<TModelId, TSupplierId, RearTest>, IRearDataStorage<TModelId>
        where TModelId : ModelIdWithEarSide, new()
        where TSupplierId : AggregateId
    {
        /// <summary>
        /// Only handed on to each parser this store creates.
        /// </summary>
        private readonly IDebug _debug;

        public RearDataStore(IMessenger messenger, IPmmStorageDataSupplier<TSupplierId> dataSupplier, IDebug debug, ILogger logger) 
            : base(messenger, dataSupplier, logger)
        {
            _debug = debug;
        }

        protected override RearTest ExtractData(PmmDataContainer suppliedData)
        {
            // A new parser is built on every call, so no parse state carries over between
            // containers.
            var rearTestParser = new RearDataParser(suppliedData.Content, suppliedData.ReferencedAudiogramDataId, _debug);
            return rearTestParser.ParseRearTest();
        }

        protected override DateTime ExtractDateOfMeasurement(PmmDataContainer suppliedData)
        {
            // Checking for entries first means an empty WxReflex set goes straight to the default
            // date.
            if (suppliedData.Content[BriteMex.Plugin.Rem.Data.StateStore.TestType.WxReflex].Any())
            {
                // Entries are sorted newest first, so for timestamps 09:00 and 10:30 the 10:30
                // entry is taken.
                var latest = suppliedData
                    .Content[BriteMex.Plugin.Rem.Data.StateStore.TestType.WxReflex].
                    OrderByDescending(x => x.Value.Timestamp).FirstOrDefault().Value;

                if (latest != null)
                    return latest.Timestamp;
            }
            // Gives DateTime.MinValue when there is no entry, or when the newest entry has a null
            // value.
            return default(DateTime);
        }
    }

   
    /// <summary>
    /// Pairs RearLId with LeftSupplierId, and the attribute registers this class as
    /// IRearDataStorage&lt;RearLId&gt;.
    /// </summary>
    [RegisterType(typeof(IRearDataStorage<RearLId>))]
    public class GndRearLDataStore : RearDataStore<RearLId, LeftSupplierId>
    {
        public GndRearLDataStore(IMessenger messenger, IPmmStorageDataSupplier<LeftSupplierId> dataSupplier, IDebug debug, ILogger logger)
            : base(messenger, dataSupplier, debug, logger)
        {
        }
    }

    [RegisterType(typeof(IRearDataStorage<RearRId>))]
    public class GndRearRDataStore : RearDataStore<RearRId, RightSupplierId>
    {
        public GndRearRDataStore(IMessenger messenger, IPmmStorageDataSupplier<RightSupplierId> dataSupplier, IDebug debug, ILogger logger)
            : base(messenger, dataSupplier, debug, logger)
        {
        }
    }
}
