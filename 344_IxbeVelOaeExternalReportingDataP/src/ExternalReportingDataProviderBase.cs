/*
 * Adapts the storage base class to OAE data supplied for external reporting. It fixes the date
 * type to DateTime and the supplied data to OaeDataContainer<TSourceDataType>. Subclasses add only
 * data extraction and date extraction.
 */
using System;
using NorsaVel.DataStorage;
using NorsaVel.DataStorage.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;
using BriteMex.Plugin.Oae.Common.Types;

namespace IxbeVel.Oae.ExternalReportingDataProvider
{
    public abstract class ExternalReportingDataProviderBase<TModelId, TIdataItem, TIDataSupplier, TSourceDataType>
        :
        DataStorageBase<TModelId, DateTime, TIdataItem, OaeDataContainer<TSourceDataType>>
        where TModelId : AggregateId, new()
        where TIDataSupplier : IStorageDataSupplier<OaeDataContainer<TSourceDataType>>
        where TSourceDataType : class, ICurve, new()
    {
        /// <summary>
        /// The supplier is handed to the base class as given. It must deliver
        /// OaeDataContainer&lt;TSourceDataType&gt; for the constraint on TIDataSupplier.
        /// </summary>
        public ExternalReportingDataProviderBase(IMessenger messenger, IOaeDataSupplier<TModelId, TSourceDataType> dataSupplier, ILogger logger) 
            : base(messenger, dataSupplier, logger) { }

        public override bool Close(TModelId modelId)
        {
            throw new NotImplementedException();
        }

        public override bool Open(TModelId modelId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// A new ID comes from the parameterless constructor that the new() constraint on TModelId
        /// guarantees.
        /// </summary>
        protected override TModelId CreateNewModelId()
        {
            return new TModelId(); 
        }

        /// <summary>
        /// Every supplied container is reported as read-only, whatever it holds.
        /// </summary>
        protected override bool ExtractReadOnly(OaeDataContainer<TSourceDataType> suppliedData) { return true; }
    }
}
