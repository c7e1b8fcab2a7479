/*
 * Abstract base for storages that read PMM records through DataStorageBase, keyed by DateTime and
 * fed with PmmDataContainer items. Every item is reported read-only, and opening or closing data
 * for editing throws.
 */
using System;
using NorsaVel.DataStorage;
using NorsaVel.DataStorage.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;
using IxbeVel.Pmm.Interface;

namespace IxbeVel.Pmm.ExternalReportingDataProvider
{
    public abstract class PmmDataStorageBase<TModelId, TSupplierId, TIdataItem> : DataStorageBase<TModelId, DateTime, TIdataItem, PmmDataContainer> where TModelId : ModelIdWithEarSide, new() where TSupplierId : AggregateId
    {
        /// <summary>
        /// The supplier is cast to IStorageDataSupplier&lt;PmmDataContainer&gt;. A supplier that
        /// does not implement that interface throws InvalidCastException here.
        /// </summary>
        public PmmDataStorageBase(IMessenger messenger, IPmmStorageDataSupplier<TSupplierId> dataSupplier, ILogger logger) :base(messenger, (IStorageDataSupplier<PmmDataContainer>)dataSupplier, logger)
        {
        }

        protected override TModelId CreateNewModelId()
        {
            return new TModelId();
        }

        /// <summary>
        /// Every supplied container is treated as read-only, whatever it holds.
        /// </summary>
        protected override bool ExtractReadOnly(PmmDataContainer suppliedData)
        {
            return true;
        }

        /// <summary>
        /// Callers must not open or close models on these storages, because both calls always
        /// throw.
        /// </summary>
        public override bool Open(TModelId modelId)
        {
            throw new NotSupportedException("We do not support open and close of data for editing.");
        }

        public override bool Close(TModelId modelId)
        {
            throw new NotSupportedException("We do not support open and close of data for editing.");
        }
    }
}
