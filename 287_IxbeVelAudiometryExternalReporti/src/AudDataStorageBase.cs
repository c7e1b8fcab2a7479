/*
 * Shared read-only base for storages that expose parsed audio tests. It creates model ids with the
 * parameterless constructor, marks every supplied item read-only, and rejects Open and Close.
 * Derived storages only add data extraction and the date lookup.
 */
using System;

using NorsaVel.DataStorage;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using NorsaVel.DataStorage.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Audiometry.ExternalReportingDataProvider
{
    public abstract class AudDataStorageBase<TModelId, TIdataItem, TIDataSupplier> : DataStorageBase<TModelId, DateTime, TIdataItem, AudDataContainer>
        where TIDataSupplier : IStorageDataSupplier<AudDataContainer>
        where TModelId : AggregateId, new()
    {
        public AudDataStorageBase(IMessenger messenger, IAudStorageDataSupplier<TModelId> dataSupplier, ILogger logger)
            : base(messenger, dataSupplier, logger)
        {
        }

        protected override TModelId CreateNewModelId()
        {
            return new TModelId();
        }

        protected override bool ExtractReadOnly(AudDataContainer suppliedData)
        {
            return true;
        }

        /// <summary>
        /// Data comes from the external supplier and cannot be edited here, so any attempt to open
        /// or close it throws NotSupportedException.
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
