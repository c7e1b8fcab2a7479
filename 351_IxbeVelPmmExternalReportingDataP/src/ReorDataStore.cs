/*
 * Builds ReorTest results from supplied PMM data containers for each ear side. The generic store
 * hands container content, the referenced audiogram id and the debug service to ReorDataParser,
 * and it dates a measurement by the newest WxTymp entry. The two subclasses fix the model and
 * supplier id pair for each side and register themselves for dependency injection.
 */
using System;
using System.Linq;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using IxbeVel.Pmm.FendeMex.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.ReorModel.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Pmm.ExternalReportingDataProvider
{
    /// <summary>
    /// Not abstract, so it can also be created directly for any ModelIdWithEarSide id that has a
    /// parameterless constructor.
    /// </summary>
    public class ReorDataStore<TModelId, TSupplierId>
        : PmmDataStorageBase<TModelId, TSupplierId, ReorTest>, IReorDataStorage<TModelId>
        where TModelId : ModelIdWithEarSide, new()
        where TSupplierId : AggregateId
    {
        /// <summary>
        /// Used only when this store creates a parser.
        /// </summary>
        private readonly IDebug _debug;

        public ReorDataStore(IMessenger messenger, IPmmStorageDataSupplier<TSupplierId> dataSupplier, IDebug debug, ILogger logger)
            : base(messenger, dataSupplier, logger)
        {
            _debug = debug;
        }

        protected override ReorTest ExtractData(PmmDataContainer suppliedData)
        {
            // A fresh parser for each container keeps one parse from affecting the next.
            var reorTestParser = new ReorDataParser(suppliedData.Content, suppliedData.ReferencedAudiogramDataId, _debug);
            return reorTestParser.ParseReorTest();
        }

        protected override DateTime ExtractDateOfMeasurement(PmmDataContainer suppliedData)
        {
            // An empty WxTymp entry set skips the sort and yields the default date.
            if (suppliedData.Content[BriteMex.Plugin.Rem.Data.StateStore.TestType.WxTymp].Any())
            {
                // The newest entry wins: of entries stamped 08:15 and 14:40, the one stamped 14:40
                // is returned.
                var latest = suppliedData
                    .Content[BriteMex.Plugin.Rem.Data.StateStore.TestType.WxTymp]
                    .OrderByDescending(x => x.Value.Timestamp).FirstOrDefault().Value;

                if (latest != null)
                    return latest.Timestamp;
            }
            // DateTime.MinValue marks that no dated WxTymp entry was found.
            return default(DateTime);
        }
    }

    /// <summary>
    /// Pairs ReorLId with LeftSupplierId under IReorDataStorage&lt;ReorLId&gt;; the right-side
    /// class below does the same with ReorRId and RightSupplierId.
    /// </summary>
    [RegisterType(typeof(IReorDataStorage<ReorLId>))]
    public class GndReorLDataStore : ReorDataStore<ReorLId, LeftSupplierId>
    {
        public GndReorLDataStore(IMessenger messenger, IPmmStorageDataSupplier<LeftSupplierId> dataSupplier, IDebug debug, ILogger logger)
            : base(messenger, dataSupplier, debug, logger)
        {
        }
    }

    [RegisterType(typeof(IReorDataStorage<ReorRId>))]
    public class GndReorRDataStore : ReorDataStore<ReorRId, RightSupplierId>
    {
        public GndReorRDataStore(IMessenger messenger, IPmmStorageDataSupplier<RightSupplierId> dataSupplier, IDebug debug, ILogger logger)
            : base(messenger, dataSupplier, debug, logger)
        {
        }
    }
}
