/*
 * Base for consumers that register themselves with the shared data-consumer registry when
 * constructed and cache data the subclass derives from supplied actions. Callers read the cache
 * through GetSuppliedData, which raises RequestDataUpdate with the consumed data types on first
 * use or after ResetAll. A later UpdateData call marks the instance initialised and rebuilds the
 * cache through UpdateTheData.
 */
using System;
using System.Collections.Generic;
using NorsaVel.DataStorage.Interface;
using NorsaVel.NoahDataTypeCodes;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using BriteMex.Plugin;

namespace BriteMex.DiDependentTypes
{
    public abstract class ExternalDataConsumerBase<TModelId, TDataContainer> : IExternalDataConsumer
        where TModelId : AggregateId, new()
    {
        /// <summary>
        /// Random per instance; it is sent in every SuppliedDataChangedEvent and exposed as
        /// DataStoreId, so listeners can tell which consumer changed.
        /// </summary>
        private Guid id = Guid.NewGuid();
        private readonly IMessenger _messenger;
        private bool _initialised;
        private readonly List<DataType> _consumedDataTypes;

        public ExternalDataConsumerBase(IMessenger messenger, IExternalDataConsumers externalDataConsumers, List<DataType> consumedDataTypes)
        {
            _messenger = messenger;
            _consumedDataTypes = consumedDataTypes;
            // Registration runs here, before any derived constructor body has run.
            externalDataConsumers.RegisterConsumer(this);
        }
        
        IEnumerable<DataType> IExternalDataConsumer.ConsumedDataTypes => _consumedDataTypes;

        protected abstract IEnumerable<TDataContainer> UpdateTheData (IEnumerable<IAction> data, IEnumerable<DataType> consumedDataTypes);

        private EventHandler<EventArgs<IEnumerable<DataType>>> _requestDataUpdate;

        event EventHandler<EventArgs<IEnumerable<DataType>>> IExternalDataConsumer.RequestDataUpdate
        {
            add => _requestDataUpdate += value;
            remove =>  _requestDataUpdate -= value;
        }

        void IExternalDataConsumer.UpdateData (IEnumerable<IAction> data)
        {
            // The flag is set before the subclass call, so if UpdateTheData throws, the instance
            // still counts as initialised and keeps its previous cache.
            _initialised = true;
            _theData = UpdateTheData (data, _consumedDataTypes);
        }

        void IExternalDataConsumer.DataUpdated()
        {
            // Only notifies listeners; the cache is left as UpdateData set it.
            _messenger.Send (new SuppliedDataChangedEvent (id));
        }

        private void RequestDataUpdate()
        {
            _requestDataUpdate?.Invoke (this, new EventArgs<IEnumerable<DataType>>(_consumedDataTypes));
        }
        
        public Guid DataStoreId => id;

        IEnumerable<TDataContainer> _theData;
        public IEnumerable<TDataContainer> GetSuppliedData()
        {
            // With no handler attached, nothing is requested, and the return is null until
            // UpdateData has run at least once.
            if (!_initialised) RequestDataUpdate ();
            return _theData;
        }
        
        public void ResetAll()
        {
            // Clearing the flag makes the next GetSuppliedData request fresh data.
            _initialised = false;
            _theData = null;
            _messenger.Send(new SuppliedDataChangedEvent(id));
        }
    }
}
