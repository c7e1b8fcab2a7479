/*
 * Produces ReurTest results for each ear side from supplied PMM data containers. The abstract
 * generic store lets ReurDataParser build the test from the container content and referenced
 * audiogram id, and it takes the latest WxAr timestamp as the measurement date. The left and right
 * subclasses only fix the id types and declare their dependency-injection registrations.
 */
using System;
using System.Linq;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using IxbeVel.Pmm.TelbeNix.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.ReurModel.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Pmm.ExternalReportingDataProvider
{
    public abstract class ReurDataStore<TModelId, TSupplierId>
        :PmmDataStorageBase<TModelId, TSupplierId, ReurTest>, IReurDataStorage<TModelId>
        where TModelId : ModelIdWithEarSide, new()
        where TSupplierId : AggregateId
    {
        /// <summary>
        /// Stored only so it can be passed to ReurDataParser.
        /// </summary>
        private readonly IDebug _debug;

        public ReurDataStore(IMessenger messenger, IPmmStorageDataSupplier<TSupplierId> dataSupplier, IDebug debug, ILogger logger) 
            : base(messenger, dataSupplier, logger)
        {
            _debug = debug;
        }

        protected override ReurTest ExtractData(PmmDataContainer suppliedData)
        {
            // One parser per call, discarded once the test is returned.
            var reurTestParser = new ReurDataParser(suppliedData.Content, suppliedData.ReferencedAudiogramDataId, _debug);
            return reurTestParser.ParseReurTest();
        }

        protected override DateTime ExtractDateOfMeasurement(PmmDataContainer suppliedData)
        {
            // When no WxAr entries exist, the sort is skipped and the default date is returned.
            if (suppliedData.Content[BriteMex.Plugin.Rem.Data.StateStore.TestType.WxAr].Any())
            {
                // Sorting by descending timestamp puts the latest entry first; entries at 07:00,
                // 12:00 and 09:30 give 12:00.
                var latest = suppliedData
                    .Content[BriteMex.Plugin.Rem.Data.StateStore.TestType.WxAr]
                    .OrderByDescending(x => x.Value.Timestamp).FirstOrDefault().Value;

                if (latest != null)
                    return latest.Timestamp;
            }
            // DateTime.MinValue stands for no usable WxAr timestamp, including a newest entry
            // whose value is null.
            return default(DateTime);
        }
    }

    /// <summary>
    /// This left store is registered under the open IReurDataStorage&lt;&gt; as well as under
    /// IReurDataStorage&lt;ReurLId&gt;, while the right store has only its closed registration.
    /// </summary>
    [RegisterType(typeof(IReurDataStorage<>))]
    [RegisterType(typeof(IReurDataStorage<ReurLId>))]
    public class GndReurLDataStore: ReurDataStore<ReurLId, LeftSupplierId>
    {
        public GndReurLDataStore(IMessenger messenger, IPmmStorageDataSupplier<LeftSupplierId> dataSupplier, IDebug debug, ILogger logger) 
            : base(messenger, dataSupplier, debug, logger)
        {
        }
    }

    [RegisterType(typeof(IReurDataStorage<ReurRId>))]
    public class GndReurRDataStore: ReurDataStore<ReurRId, RightSupplierId>
    {
        public GndReurRDataStore(IMessenger messenger, IPmmStorageDataSupplier<RightSupplierId> dataSupplier, IDebug debug, ILogger logger) 
            : base(messenger, dataSupplier, debug, logger)
        {
        }
    }
}
