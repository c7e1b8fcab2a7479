/*
 * Supplies FreeStyle test data for one ear to the PMM storage base. ExtractData hands a supplied
 * container's record and referenced audiogram id to FreeStyleDataParser, and
 * ExtractDateOfMeasurement reports the timestamp of the newest FreeStyle entry. The left and right
 * subclasses only fix the model and supplier id types and register the store for dependency
 * injection.
 */
using System;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Pmm.FreeStyleModel.Interface;
using IxbeVel.Pmm.CynoNo.Interface;
using IxbeVel.Pmm.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;
using BriteMex.Plugin.Rem.Data.StateStore;
using static BriteMex.Plugin.Rem.Data.Storage;

namespace IxbeVel.Pmm.ExternalReportingDataProvider
{
    public abstract class FreeStyleDataStore<TModelId, TSupplierId> : PmmDataStorageBase<TModelId, TSupplierId, FreeStyleTest>,
        IFreeStyleDataStorage<TModelId> 
        where TModelId : ModelIdWithEarSide, new()
        where TSupplierId : AggregateId
    {
        /// <summary>
        /// This is kept only so it can be passed to each FreeStyleDataParser that ExtractData
        /// creates.
        /// </summary>
        private readonly IDebug _debug;


        public FreeStyleDataStore(IMessenger messenger, IPmmStorageDataSupplier<TSupplierId> dataSupplier, IDebug debug, ILogger logger) : base(messenger, dataSupplier, logger)
        {
            _debug = debug;
        }

        protected override FreeStyleTest ExtractData(PmmDataContainer suppliedData)
        {
            return new FreeStyleDataParser(suppliedData.Content, suppliedData.ReferencedAudiogramDataId, _debug).ParseFreeStyleTest();
        }

        protected override DateTime ExtractDateOfMeasurement(PmmDataContainer suppliedData)
        {
            if (suppliedData.Content[TestType.FreeStyle].Any())
            {
                // Entries are sorted newest first, so with entries at 09:00 and 10:15 the 10:15
                // one is returned. Any() was true, so FirstOrDefault always finds an entry, but
                // that entry's Value can still be null, which the next check handles.
                var recordEntry = suppliedData.Content[TestType.FreeStyle].OrderByDescending(x => x.Value.Timestamp)
                    .FirstOrDefault().Value;
                if (recordEntry != null)
                {
                    return recordEntry.Timestamp;
                }
            }

            // When there are no FreeStyle entries, or the newest entry is null, the date falls
            // back to DateTime.MinValue.
            return new DateTime();
        }
    }

    /// <summary>
    /// This registers the class as IFreeStyleDataStorage for FreeStyleLId and pairs that model id
    /// with LeftSupplierId. The right-side class below mirrors it with RightSupplierId.
    /// </summary>
    [RegisterType(typeof(IFreeStyleDataStorage<FreeStyleLId>))]
    public class GndFreeStyleLDataStore : FreeStyleDataStore<FreeStyleLId, LeftSupplierId>
    {
        public GndFreeStyleLDataStore(IMessenger messenger, IPmmStorageDataSupplier<LeftSupplierId> dataSupplier, IDebug debug, ILogger logger) : base(messenger, dataSupplier, debug, logger)
        {
        }
    }

    [RegisterType(typeof(IFreeStyleDataStorage<FreeStyleRId>))]
    public class GndFreeStyleRDataStore : FreeStyleDataStore<FreeStyleRId, RightSupplierId>
    {
        public GndFreeStyleRDataStore(IMessenger messenger, IPmmStorageDataSupplier<RightSupplierId> dataSupplier, IDebug debug, ILogger logger) : base(messenger, dataSupplier, debug, logger)
        {
        }
    }
}
