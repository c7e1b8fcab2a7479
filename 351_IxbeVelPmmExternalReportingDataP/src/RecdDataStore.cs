/*
 * Supplies Recd test data for one ear side to the shared PMM storage base. ExtractData turns a
 * supplied container's record and referenced audiogram id into a RecdTest through RecdDataParser,
 * and ExtractDateOfMeasurement returns the newest Recd timestamp. The two subclasses fix the left
 * or right id types and register the store for dependency injection.
 */
using System;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Pmm.GndRecdDataStore.Interface;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.RecdModel.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;
using BriteMex.Plugin.Rem.Data.StateStore;
using static BriteMex.Plugin.Rem.Data.Storage;

namespace IxbeVel.Pmm.ExternalReportingDataProvider
{
    public abstract class RecdDataStore<TModelId, TSupplierId> : PmmDataStorageBase<TModelId, TSupplierId, RecdTest>,
        IRecdDataStorage<TModelId> 
        where TModelId : ModelIdWithEarSide, new()
        where TSupplierId : AggregateId
    {
        /// <summary>
        /// This is only passed on to the RecdDataParser that is built in ExtractData.
        /// </summary>
        private readonly IDebug _debug;


        public RecdDataStore(IMessenger messenger, IPmmStorageDataSupplier<TSupplierId> dataSupplier, IDebug debug, ILogger logger) : base(messenger, dataSupplier, logger)
        {
            _debug = debug;
        }

        protected override RecdTest ExtractData(PmmDataContainer suppliedData)
        {
            return new RecdDataParser(suppliedData.Content, suppliedData.ReferencedAudiogramDataId, _debug).ParseRecdTest();
        }

        protected override DateTime ExtractDateOfMeasurement(PmmDataContainer suppliedData)
        {
            if (suppliedData.Content[TestType.Recd].Any())
            {
                // The entry with the latest timestamp comes first. Because Any() passed, an entry
                // always exists, but its Value may be null, so it is checked before use.
                var recordEntry = suppliedData.Content[TestType.Recd].OrderByDescending(x => x.Value.Timestamp)
                    .FirstOrDefault().Value;
                if (recordEntry != null)
                {
                    return recordEntry.Timestamp;
                }
            }

            // With no Recd entries, or a null newest entry, the method returns DateTime.MinValue.
            return new DateTime();
        }
    }

    /// <summary>
    /// This registers the store as IRecdDataStorage for RecdLId, backed by the LeftSupplierId data
    /// supplier.
    /// </summary>
    [RegisterType(typeof(IRecdDataStorage<RecdLId>))]
    public class GndRecdLDataStore : RecdDataStore<RecdLId, LeftSupplierId>
    {
        public GndRecdLDataStore(IMessenger messenger, IPmmStorageDataSupplier<LeftSupplierId> dataSupplier, IDebug debug, ILogger logger) : base(messenger, dataSupplier, debug, logger)
        {
        }
    }

    [RegisterType(typeof(IRecdDataStorage<RecdRId>))]
    public class GndRecdRDataStore : RecdDataStore<RecdRId, RightSupplierId>
    {
        public GndRecdRDataStore(IMessenger messenger, IPmmStorageDataSupplier<RightSupplierId> dataSupplier, IDebug debug, ILogger logger) : base(messenger, dataSupplier, debug, logger)
        {
        }
    }
}
